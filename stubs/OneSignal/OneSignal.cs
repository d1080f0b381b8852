// Stand-in for the OneSignal push notification plug-in, a push service: only what the scripts call.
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

    public class UnityBuilder
    {
        public UnityBuilder InFocusDisplaying(OSInFocusDisplayOption display) { return this; }
        public UnityBuilder HandleNotificationOpened(NotificationOpened handler) { return this; }
        public UnityBuilder Settings(Dictionary<string, bool> settings) { return this; }
        public void EndInit() { }
    }

    public static UnityBuilder StartInit(string appID, string googleProjectNumber = null) { return new UnityBuilder(); }
    public static void IdsAvailable(IdsAvailableCallback callback) { }
    public static void RegisterForPushNotifications() { }
    public static void PostNotification(Dictionary<string, object> data, OnPostNotificationSuccess onSuccess, OnPostNotificationFailure onFailure) { }
}

namespace OneSignalPush.MiniJSON
{
    public static class Json
    {
        public static string Serialize(object obj) { return System.Text.Json.JsonSerializer.Serialize(obj); }
    }
}
