using System;
using System.Collections.Generic;
using UnityEngine;

public class SlamData
{
    public SlamUser User;
    public SlamVirtualItemTable VirtualItemTable;
}

/// <summary>
/// The virtual items that the store sells, read from the VirtualItems data file in Resources/.
/// </summary>
public class SlamVirtualItemTable
{
    public class VirtualItemEntry
    {
        public string StoreID;
        public int VirtualItemID;
    }

    public List<VirtualItemEntry> Entries = new List<VirtualItemEntry>();

    public static SlamVirtualItemTable Load()
    {
        SlamVirtualItemTable table = new SlamVirtualItemTable();
        TextAsset file = Resources.Load<TextAsset>("VirtualItems");
        Dictionary<string, object> json = file == null ? null : file.text.dictionaryFromJson() as Dictionary<string, object>;
        if (json != null)
        {
            foreach (object item in (List<object>)json["Items"])
            {
                Dictionary<string, object> entry = (Dictionary<string, object>)item;
                table.Entries.Add(new VirtualItemEntry { StoreID = (string)entry["StoreID"], VirtualItemID = Convert.ToInt32(entry["VirtualItemID"]) });
            }
        }
        return table;
    }

    /// <summary>
    /// A store's ID is the table's ID behind the store's prefix, such as "com.privarel.slamdunk."; null
    /// when no entry matches.
    /// </summary>
    public VirtualItemEntry GetVirtualItemEntryWithStoreID(string aStoreID)
    {
        foreach (VirtualItemEntry entry in Entries)
        {
            if (aStoreID == entry.StoreID || aStoreID.EndsWith("." + entry.StoreID))
            {
                return entry;
            }
        }
        return null;
    }
}
