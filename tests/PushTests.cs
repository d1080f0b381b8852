using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PushTests : TestWorld
{
    private GameServerStandIn myServer;
    private OneSignalManager myManager;
    private readonly List<string> myExceptions = new List<string>();

    /// <summary>
    /// The server's stand-in, the prefs allowing every reminder, the push manager with template IDs
    /// and the game's root, not yet logged in.
    /// </summary>
    private SlamGame Setup()
    {
        myServer = StartServer();
        // Each Setup adds another handler, and only exception-level messages are kept;
        // NothingIsSent later requires this list to be empty.
        Application.logMessageReceived += (aText, aStack, aType) =>
        {
            if (aType == LogType.Exception)
            {
                myExceptions.Add(aText);
            }
        };
        VSave.UserPrefs.SetBool("AllowDailySpinNotifications", true);
        VSave.UserPrefs.SetBool("AllowEnergyRegeneratedNotifications", true);
        VSave.UserPrefs.SetBool("AllowSeasonNotifications", true);
        myManager = new GameObject("OneSignalManager").AddComponent<OneSignalManager>();
        myManager.DailyRewardID = "daily-template";
        myManager.EnergyFullID = "energy-template";
        SlamGame game = new GameObject("SlamGame").AddComponent<SlamGame>();
        Frames(1);
        return game;
    }

    /// <summary>
    /// Asks for permission; the prompt takes focus and gives it back. Tells what the callback said.
    /// </summary>
    private bool? GrantPermission()
    {
        bool? granted = null;
        myManager.RequestPushNotificationPermission(aSuccess => granted = aSuccess);
        EngineHost.SetFocus(false);
        // The callback must not fire while focus is away; it only reports once focus comes back on
        // the next line.
        Assert.Null(granted);
        EngineHost.SetFocus(true);
        return granted;
    }

    /// <summary>
    /// Waits for the server to log this many requests, and no more; gives them.
    /// </summary>
    private List<string> Sent(int aCount)
    {
        // The first wait needs at least aCount lines. The second asserts that no extra line
        // arrives within its limit of 30, so the count is exact. The whole log is returned, so
        // callers skip the lines they already counted.
        Assert.True(RunUntil(() => myServer.Log.Count >= aCount));
        Assert.False(RunUntil(() => myServer.Log.Count > aCount, 30));
        return myServer.Log;
    }

    [Fact]
    public void PermissionIsGrantedOnceFocusComesBack()
    {
        Setup();

        Assert.True(GrantPermission());
    }

    [Fact]
    public void FocusLossAsksForTheRemindersAndFocusGainCancelsThem()
    {
        SlamGame game = Setup();
        RunUntil(() => game.Data.User != null);
        game.Data.User.Energy = 6;
        GrantPermission();
        // Consumes the two requests that follow login and permission, so the focus-driven requests
        // below are counted from 2.
        Sent(2);

        EngineHost.SetFocus(false);
        List<string> added = Sent(4).Skip(2).ToList();
        EngineHost.SetFocus(true);
        List<string> cancelled = Sent(6).Skip(4).ToList();

        // Prefix shared by every expected add and cancel line for this user and app.
        string user = "UserID=" + game.Data.User.UserID + ", AppId=" + myManager.ApiKey;
        Assert.Contains("GameServer: AddNotification " + user + ", PlayerId=" + myManager.UserID + ", TemplateId=daily-template, NotificationType=DailyReward -> OK", added);
        Assert.Contains("GameServer: AddNotification " + user + ", PlayerId=" + myManager.UserID + ", TemplateId=energy-template, NotificationType=EnergyFull -> OK", added);
        Assert.Contains("GameServer: CancelNotification " + user + ", NotificationType=DailyReward -> OK", cancelled);
        Assert.Contains("GameServer: CancelNotification " + user + ", NotificationType=EnergyFull -> OK", cancelled);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void NothingIsSentWithoutPermissionOrBeforeTheFirstLogin(bool aPermissionBeforeLogin)
    {
        SlamGame game = Setup();
        // Either permission without waiting for login, or a login with no permission; each branch
        // lacks one of the two conditions.
        if (aPermissionBeforeLogin)
        {
            Assert.True(GrantPermission());
        }
        else
        {
            RunUntil(() => game.Data.User != null);
            game.Data.User.Energy = 0;
        }

        EngineHost.SetFocus(false);
        EngineHost.SetFocus(true);

        // Sent(0) asserts that no request reaches the server at all after the focus round trip.
        Assert.Empty(Sent(0));
        Assert.Empty(myExceptions);
    }

    /// <summary>
    /// Each row turns one pref off, or with null keeps all prefs on and sets energy to 7; the named
    /// type must not be among the adds.
    /// </summary>
    [Theory]
    [InlineData("AllowDailySpinNotifications", 0, "DailyReward")]
    [InlineData("AllowEnergyRegeneratedNotifications", 0, "EnergyFull")]
    [InlineData("AllowSeasonNotifications", 0, "SeasonStart")]
    [InlineData(null, 7, "EnergyFull")]
    public void AReminderThatAPrefOrTheEnergyRulesOutIsNotAskedFor(string aPrefOff, int aEnergy, string aLeftOut)
    {
        SlamGame game = Setup();
        RunUntil(() => game.Data.User != null);
        game.Data.User.Energy = aEnergy;
        if (aPrefOff != null)
        {
            VSave.UserPrefs.SetBool(aPrefOff, false);
        }
        GrantPermission();
        Sent(2);

        EngineHost.SetFocus(false);
        // Season start is asked for explicitly, so three reminder types are possible and exactly
        // two adds must appear, one type being left out.
        myManager.MakeSeasonStartRequest();

        List<string> added = Sent(4).Skip(2).ToList();
        Assert.All(added, line => Assert.StartsWith("GameServer: AddNotification ", line));
        Assert.DoesNotContain(added, line => line.Contains("NotificationType=" + aLeftOut));
    }
}
