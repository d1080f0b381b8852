using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// The user's preferences, kept in a SaveData file under persistentDataPath.
/// </summary>
public static class VSave
{
    [Serializable]
    public class Prefs : SaveData
    {
        public const string FileName = "UserPrefs.sav";

        private Dictionary<string, bool> myBools = new Dictionary<string, bool>();

        public Prefs()
        {
        }

        public Prefs(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        protected override void OnWriteSave(SerializationInfo info, StreamingContext ctxt)
        {
            SerializeDict("Bools", myBools, info);
        }

        protected override void OnReadSave(SerializationInfo info, StreamingContext ctxt)
        {
            myBools = UnserializeDict<string, bool>("Bools", info);
        }

        public bool GetBool(string aKey, bool aDefault)
        {
            bool value;
            return myBools.TryGetValue(aKey, out value) ? value : aDefault;
        }

        public void SetBool(string aKey, bool aValue)
        {
            myBools[aKey] = aValue;
            SaveToFile(this, FileName);
        }
    }

    /// <summary>
    /// Read from its file on each use, so that it always holds what was last saved.
    /// </summary>
    public static Prefs UserPrefs
    {
        get
        {
            return SaveData.LoadFromFile<Prefs>(Prefs.FileName);
        }
    }
}
