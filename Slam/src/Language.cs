using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts, read from the Strings data file in Resources/.
/// </summary>
public static class Language
{
    private static Dictionary<string, object> myStrings;

    /// <summary>
    /// The text of a key; an unknown key gives itself back.
    /// </summary>
    public static string Get(string aKey)
    {
        if (myStrings == null)
        {
            TextAsset file = Resources.Load<TextAsset>("Strings");
            myStrings = (file == null ? null : file.text.dictionaryFromJson() as Dictionary<string, object>) ?? new Dictionary<string, object>();
        }
        object text;
        return myStrings.TryGetValue(aKey, out text) ? (string)text : aKey;
    }
}
