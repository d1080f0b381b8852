// Stand-in for the OneSignal push notification plug-in, a push service: only what the scripts call.
// This device has one player ID and answers yes to the permission prompt, so once
// RegisterForPushNotifications has asked, IdsAvailable also gives a push token. Each StartInit starts
// as a fresh install, with permission not asked yet.
using System;
using System.Collections.Generic;

public class OSNotificationOpenedResult { }

public class OneSignal
{
    public enum OSInFocusDisplayOption { None, InAppAlert, Notification }

    public delegate void NotificationOpened(OSNotificationOpenedResult result);
    public delegate void IdsAvailableCallback(string playerID, string pushToken);
    public delegate void OnPostNotificationSuccess(Dictionary<string, object> response);
    public delegate void OnPostNotificationFailure(Dictionary<string, object> response);

    private static readonly string playerID = Guid.NewGuid().ToString();
    private static bool permissionAsked;

    public class UnityBuilder
    {
        public UnityBuilder InFocusDisplaying(OSInFocusDisplayOption display) { return this; }
        public UnityBuilder HandleNotificationOpened(NotificationOpened handler) { return this; }
        public UnityBuilder Settings(Dictionary<string, bool> settings) { return this; }
        public void EndInit() { }
    }

    public static UnityBuilder StartInit(string appID, string googleProjectNumber = null)
    {
        permissionAsked = false;
        return new UnityBuilder();
    }

    public static void IdsAvailable(IdsAvailableCallback callback)
    {
        callback(playerID, permissionAsked ? "token-" + playerID : null);
    }

    public static void RegisterForPushNotifications() { permissionAsked = true; }

    public static void PostNotification(Dictionary<string, object> data, OnPostNotificationSuccess onSuccess, OnPostNotificationFailure onFailure)
    {
        onSuccess(new Dictionary<string, object> { { "id", Guid.NewGuid().ToString() } });
    }
}

namespace OneSignalPush.MiniJSON
{
    public static class Json
    {
        public static string Serialize(object obj) { return System.Text.Json.JsonSerializer.Serialize(obj); }
    }
}
