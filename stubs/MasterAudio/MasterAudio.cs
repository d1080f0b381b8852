// Stand-in for MasterAudio, the audio plug-in: nothing is heard; it keeps which sounds play, by
// name, a sound staying until StopAllOfSound stops it.
using System.Collections.Generic;

public static class MasterAudio
{
    /// <summary>No plug-in API: the sounds playing, one entry a play, for the host's part to see.</summary>
    public static readonly List<string> Playing = new List<string>();

    public static void PlaySound(string sType) { Playing.Add(sType); }

    public static void StopAllOfSound(string sType) { Playing.RemoveAll(s => s == sType); }
}
