/*
 * Manages push notifications through OneSignal. Start initializes the SDK without its automatic
 * permission prompt and fetches the device's user ID and push token; permission counts as given
 * once a token is known. Reminders are scheduled and cancelled through game-server requests rather
 * than the SDK. When the app loses focus it asks for a daily reward notification and possibly an
 * energy-full one, and on regaining focus it cancels both. Every server request needs a push token
 * and a prior login, and each scheduling call also needs its user preference switched on.
 */
using OneSignalPush.MiniJSON;
using HutongGames.PlayMaker;
using UnityEngine.SceneManagement;
using System;
using UnityEngine;
using System.Collections.Generic;
using Slam;

public class OneSignalManager : SingletonMonoBehaviour<OneSignalManager>
{
    /// <summary>
    /// Member names are sent to the server as NotificationType through ToString, so renaming a
    /// member changes the value sent.
    /// </summary>
    private enum NotificationType
    {
        SeasonStart,
        EnergyFull,
        DailyReward,
        SeasonEnd,
        SeasonReward,
    };
    public delegate void RequestPermissionsCallback(bool success);
    /// <summary>
    /// Used both to initialize the SDK and as AppId in each server request.
    /// </summary>
    public string ApiKey = "YOUR_ONESIGNAL_APP_ID";
    /// <summary>
    /// Template IDs for each notification kind, passed to the server as TemplateId.
    /// </summary>
    public string DailyRewardID = string.Empty;
    public string EnergyFullID = string.Empty;
    public string SeasonStartID = string.Empty;
    public string SeasonEndID = string.Empty;
    public string SeasonRewardID = string.Empty;

    /// <summary>
    /// Set while a permission request is open, so the next focus gain fetches the IDs again.
    /// </summary>
    bool waitingForPushPermissions = false;
    private RequestPermissionsCallback permissionsCallback = null;
    private static OneSignal.NotificationOpened m_notificationOpenedDelegate;

    public bool HasGivenPermission
    {
        get
        {
            // For example, a null or empty token gives false.
            return !String.IsNullOrEmpty(PushToken);
        }
    }

    public string UserID
    {
        get;
        set;
    }

    public string PushToken
    {
        get;
        set;
    }

    public SlamUser User
    {
        get
        {
            return SlamGame.Instance.Data.User;
        }
    }

    protected override bool IsPersistent()
    {
        return true;
    }

    // Use this for initialization
    void Start()
    {
        // AutoPrompt false stops the SDK from showing the permission prompt at startup, and the
        // display option None hides notifications that arrive while the app is in front.
        OneSignal.StartInit(ApiKey, null)
        .InFocusDisplaying(OneSignal.OSInFocusDisplayOption.None)
        .HandleNotificationOpened(HandleNotificationOpened)
        .Settings(new Dictionary<string, bool>() { { "kOSSettingsAutoPrompt", false }, { "kOSSettingsInAppLaunchURL", true } })
        .EndInit();

        // The IDs arrive asynchronously in IdsAvailableCallback.
        OneSignal.IdsAvailable(IdsAvailableCallback);
    }

    static private void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
    }

    /// <summary>
    /// Runs at start and again after a permission request. A waiting permission callback is told
    /// whether a token now exists and is then cleared, so it fires only once.
    /// </summary>
    private void IdsAvailableCallback(string userID, string pushToken)
    {
        CustomUtility.Log("UserID:" + userID);
        CustomUtility.Log("pushToken:" + pushToken);

        UserID = userID;
        PushToken = pushToken;

        if (permissionsCallback != null)
        {
            bool success = false;
            if (HasGivenPermission)
                success = true;
            permissionsCallback(success);
            permissionsCallback = null;
        }
    }

    /// <summary>
    /// Posts a notification directly through the OneSignal SDK with the given payload. The reply is
    /// only logged.
    /// </summary>
    public void RegisterFutureNotification(Dictionary<string, object> data)
    {
        string response = "none";
        // The callbacks run asynchronously, so each logs the server reply when it comes.
        OneSignal.PostNotification(data, (responseSuccess) =>
        {
            response = Json.Serialize(responseSuccess);
            CustomUtility.Log("Post Notification Response: " + response);
        },
        (responseFailure) =>
        {
            response = Json.Serialize(responseFailure);
            CustomUtility.Log("Post Notification Response: " + response);
        });
    }

    /// <summary>
    /// A later call replaces an earlier callback. The result comes on the next focus gain, when
    /// HandlePermissionResponse fetches the IDs again and IdsAvailableCallback invokes the
    /// callback.
    /// </summary>
    public void RequestPushNotificationPermission(RequestPermissionsCallback callback)
    {
        permissionsCallback = callback;
        waitingForPushPermissions = true;
        OneSignal.RegisterForPushNotifications();
    }

    /// <summary>
    /// On focus gain it settles any open permission request and cancels the energy-full and daily
    /// reward notifications. On focus loss it schedules them.
    /// </summary>
    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            HandlePermissionResponse();
            CancelEnergyFullRequest();
            CancelDailyRewardRequest();
        }
        else
        {
            //Make All requests
            MakeDailyRewardRequest();

            // Skips the energy check when the game, user or settings data is not yet present.
            if(SlamGame.Instance != null && User != null && SlamGame.Instance.Settings != null 
                && SlamGame.Instance.Settings.Data != null)
            {
                // For example, with NewMaxEnergy 10 and a threshold of 3, energy 6 schedules the
                // notification but energy 7 does not.
                if(User.Energy < User.NewMaxEnergy - SlamGame.Instance.Settings.Data.Users.EnergyLowNotificationThreshold)
                {
                    MakeEnergyFullRequest();
                }
            }
        }
    }

    private void HandlePermissionResponse()
    {
        if (waitingForPushPermissions)
        {
            waitingForPushPermissions = false;
            OneSignal.IdsAvailable(IdsAvailableCallback);
        }
    }

    /// <summary>
    /// Each Make method schedules only if its VSave preference key is true, with false as the
    /// default. The three season kinds share AllowSeasonNotifications.
    /// </summary>
    private void MakeDailyRewardRequest()
    {
        if(VSave.UserPrefs.GetBool("AllowDailySpinNotifications", false))
            CreateRequest(DailyRewardID, NotificationType.DailyReward);
    }

    /// <summary>
    /// Cancel methods check no preference; only CanSendRequest limits them.
    /// </summary>
    public void CancelDailyRewardRequest()
    {
        CancelRequest(NotificationType.DailyReward);
    }

    public void MakeEnergyFullRequest()
    {
        if (VSave.UserPrefs.GetBool("AllowEnergyRegeneratedNotifications", false))
            CreateRequest(EnergyFullID, NotificationType.EnergyFull);
    }

    public void CancelEnergyFullRequest()
    {
        CancelRequest(NotificationType.EnergyFull);
    }

    public void MakeSeasonStartRequest()
    {
        if (VSave.UserPrefs.GetBool("AllowSeasonNotifications", false))
            CreateRequest(SeasonStartID, NotificationType.SeasonStart);
    }

    public void CancelSeasonStartRequest()
    {
        CancelRequest(NotificationType.SeasonStart);
    }

    public void MakeSeasonEndRequest()
    {
        if (VSave.UserPrefs.GetBool("AllowSeasonNotifications", false))
            CreateRequest(SeasonEndID, NotificationType.SeasonEnd);
    }

    public void CancelSeasonEndRequest()
    {
        CancelRequest(NotificationType.SeasonEnd);
    }

    public void MakeSeasonRewardRequest()
    {
        if (VSave.UserPrefs.GetBool("AllowSeasonNotifications", false))
            CreateRequest(SeasonRewardID, NotificationType.SeasonReward);
    }

    public void CancelSeasonRewardRequest()
    {
        CancelRequest(NotificationType.SeasonReward);
    }

    /// <summary>
    /// Sends the OneSignal player ID from IdsAvailableCallback and the enum name, for example
    /// "EnergyFull". The completion callback is null, so the result is not handled here.
    /// </summary>
    private void CreateRequest(string templateID, NotificationType notificationType)
    {
        if(CanSendRequest())
        {
            SlamServerRequest_AddNotification request = new SlamServerRequest_AddNotification(User, null);
            request.AppId = ApiKey;
            request.PlayerId = UserID;
            request.TemplateId = templateID;
            request.NotificationType = notificationType.ToString();
            request.SendRequest();
        }
    }

    /// <summary>
    /// Cancels by app ID and type name only; no player ID is sent.
    /// </summary>
    private void CancelRequest( NotificationType notificationType)
    {
        if(CanSendRequest())
        {
            SlamServerRequest_CancelNotification request = new SlamServerRequest_CancelNotification(User, null);
            request.AppId = ApiKey;
            request.NotificationType = notificationType.ToString();
            request.SendRequest();
        }
    }

    /// <summary>
    /// Needs both a push token and the HasLoggedInOnce preference.
    /// </summary>
    private bool CanSendRequest()
    {
        //Not logged in yet.
        if (HasGivenPermission && VSave.UserPrefs.GetBool("HasLoggedInOnce", false))
            return true;
        return false;
    }
}
