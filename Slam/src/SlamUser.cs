/*
 * Holds the local user's fields and maps them to SaveData serialization. OnWriteSave stores each
 * field under its own name, and OnReadSave reads them back with defaults for missing entries.
 * InitSave fills a new user with a fresh GUID and a random A or B test group.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Slam;

/// <summary>
/// The local user, kept in a SaveData file under persistentDataPath; the first run makes a new
/// UserID.
/// </summary>
[Serializable]
public class SlamUser : SaveData
{
    public const string FileName = "User.sav";

    public string UserID = string.Empty;
    public string ABTestingID = string.Empty;
    public int Energy = 10;
    public int NewMaxEnergy = 10;
    public int Focus = 50;
    public Dictionary<int, int> AbilityLevels = new Dictionary<int, int>();

    public SlamUser()
    {
    }

    public SlamUser(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    public override void InitSave()
    {
        UserID = Guid.NewGuid().ToString();
        // Next(2) returns 0 or 1, so each group is equally likely.
        ABTestingID = new Random().Next(2) == 0 ? "A" : "B";
    }

    protected override void OnWriteSave(SerializationInfo info, StreamingContext ctxt)
    {
        Serialize(info, "UserID", UserID);
        Serialize(info, "ABTestingID", ABTestingID);
        Serialize(info, "Energy", Energy);
        Serialize(info, "NewMaxEnergy", NewMaxEnergy);
        Serialize(info, "Focus", Focus);
        SerializeDict("AbilityLevels", AbilityLevels, info);
    }

    protected override void OnReadSave(SerializationInfo info, StreamingContext ctxt)
    {
        UserID = Unserialize(info, "UserID", string.Empty);
        ABTestingID = Unserialize(info, "ABTestingID", string.Empty);
        // Passing the current value as the default keeps the initializers' 10, 10 and 50 when an
        // entry is missing.
        Energy = Unserialize(info, "Energy", Energy);
        NewMaxEnergy = Unserialize(info, "NewMaxEnergy", NewMaxEnergy);
        Focus = Unserialize(info, "Focus", Focus);
        AbilityLevels = UnserializeDict<int, int>("AbilityLevels", info);
    }

    public int GetAbilityLevel(Tricks aTrick)
    {
        int level;
        // Keyed by the trick's int value; a trick with no stored level gives 0.
        return AbilityLevels.TryGetValue((int)aTrick, out level) ? level : 0;
    }
}
