// Stand-in for MasterAudio, the audio plug-in: nothing is heard.
public static class MasterAudio
{
    public static void PlaySound(string sType) { }
    public static void PlaySound(string sType, float volumePercentage, float? pitch, float delaySoundTime, string variationName) { }
    public static void StopAllOfSound(string sType) { }
}
