/*
 * Load starts from defaults and fills them from the Settings text asset when its text parses as a
 * JSON object. A non-empty SLAM_SERVER_URL environment variable then replaces ServerURL, even over
 * the file.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's settings, read from the Settings data file that ships in Resources/. The server
/// address may be set on this machine through SLAM_SERVER_URL.
/// </summary>
public class SlamSettings
{
    public class UserSettings
    {
        public int EnergyLowNotificationThreshold;
    }

    public class SettingsData
    {
        public UserSettings Users = new UserSettings();
        public float FOVOffset;
        public string ServerURL = string.Empty;
    }

    public SettingsData Data { get; private set; }

    public static SlamSettings Load()
    {
        SlamSettings settings = new SlamSettings();
        settings.Data = new SettingsData();
        TextAsset file = Resources.Load<TextAsset>("Settings");
        // A missing asset or unparsable text leaves the defaults: threshold 0, FOVOffset 0 and an
        // empty ServerURL.
        Dictionary<string, object> json = file == null ? null : file.text.dictionaryFromJson() as Dictionary<string, object>;
        if (json != null)
        {
            // Once the JSON object is read, all four keys must be present, because the dictionary
            // indexer throws for a missing one.
            Dictionary<string, object> users = json["Users"] as Dictionary<string, object>;
            settings.Data.Users.EnergyLowNotificationThreshold = Convert.ToInt32(users["EnergyLowNotificationThreshold"]);
            settings.Data.FOVOffset = Convert.ToSingle(json["FOVOffset"]);
            settings.Data.ServerURL = Convert.ToString(json["ServerURL"]);
        }
        string serverURL = Environment.GetEnvironmentVariable("SLAM_SERVER_URL");
        if (!string.IsNullOrEmpty(serverURL))
        {
            settings.Data.ServerURL = serverURL;
        }
        return settings;
    }
}
