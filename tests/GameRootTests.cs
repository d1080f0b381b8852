/*
 * Starts the game with the SlamGame and IAPManager components and checks what outlasts a frame or
 * a restart: login, the store's product list, saved prefs and the saved user. It also checks four
 * other behaviours. A message queued with SendOnLoad waits for the next LoadScene. A corrupt save
 * file is replaced. The A/B test group comes from the logged-in user. An animation event toggles
 * only the SharedGUIObject it is given. The tests drive frames through the Frames and StartGame
 * helpers of TestWorld.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class GameRootTests : TestWorld
{
    [Fact]
    public void StartingTheGameLogsInAndFillsTheStoreProducts()
    {
        bool loggedIn = false;
        // The subscriber records whether the user already exists when the login message arrives,
        // so a message sent before the user is set would leave the flag false.
        Postmaster.GetInstance().AddSubsriber(m => loggedIn = SlamGame.Instance.Data.User != null, PMMessageType.PM_LOGIN_COMPLETE);
        // Products is a static list, so it is cleared first to show that the two frames below
        // refill it and that no earlier test did.
        IAPManager.Products.Clear();
        new GameObject("IAPManager").AddComponent<IAPManager>();
        new GameObject("SlamGame").AddComponent<SlamGame>();

        // Two frames let the new components run their start-up code and finish logging in.
        Frames(2);

        Assert.True(loggedIn);
        Assert.Contains("com.privarel.slamdunk.coins1", IAPManager.Products);
        Assert.True(VSave.UserPrefs.GetBool("HasLoggedInOnce", false));
    }

    [Fact]
    public void ARestartKeepsTheUserAndThePrefs()
    {
        string userID = StartGame().Data.User.UserID;
        VSave.UserPrefs.SetBool("AllowSeasonNotifications", true);

        // Reset ends the running game, so the second StartGame must find the user and prefs that
        // the first one saved.
        EngineHost.Reset();
        SlamGame game = StartGame();

        Assert.NotEmpty(userID);
        Assert.Equal(userID, game.Data.User.UserID);
        Assert.True(VSave.UserPrefs.GetBool("HasLoggedInOnce", false));
        Assert.True(VSave.UserPrefs.GetBool("AllowSeasonNotifications", false));
    }

    [Fact]
    public void LoadSceneDeliversTheQueuedMessagesAfterTheNewSceneIsBuilt()
    {
        SlamGame game = StartGame();
        GameObject old = new GameObject("Menu");
        GameObject court = null;
        bool courtBuiltFirst = false;
        EngineHost.RegisterScene("Court", () => court = new GameObject("Court"));
        Postmaster.GetInstance().AddSubsriber(m => courtBuiltFirst = court != null, PMMessageType.PM_GAME_TIMES_UP);
        // SendOnLoad holds the message, and the single frame below shows it is not delivered on
        // its own.
        new EventMessage { PMMessageType = PMMessageType.PM_GAME_TIMES_UP }.SendOnLoad();
        Frames(1);
        Assert.False(courtBuiltFirst);

        game.LoadScene("Court");

        Assert.True(courtBuiltFirst);
        // Unity's overloaded == reports a destroyed object as null, so this shows the old scene
        // was torn down.
        Assert.True(old == null);
        // The game object and the postmaster must both outlive the scene change.
        Assert.True(SlamGame.Instance == game && Postmaster.GetInstance().gameObject.activeInHierarchy);
    }

    [Fact]
    public void SaveDataMakesAMissingOrCorruptFileAnewAndDeletesIt()
    {
        string path = Path.Combine(Application.persistentDataPath, SlamUser.FileName);
        // With no save file, the first load makes a user with a fresh ID, and the second load
        // returning the same ID shows it was written.
        string firstID = SaveData.LoadFromFile<SlamUser>(SlamUser.FileName).UserID;
        Assert.NotEmpty(firstID);
        Assert.Equal(firstID, SaveData.LoadFromFile<SlamUser>(SlamUser.FileName).UserID);

        File.WriteAllText(path, "not a save");
        string warning = null;
        // The handler keeps the text of the latest warning and ignores other log types.
        Application.logMessageReceived += (text, stack, type) => warning = type == LogType.Warning ? text : warning;
        string newID = SaveData.LoadFromFile<SlamUser>(SlamUser.FileName).UserID;
        Assert.Equal("Failed To Load Save", warning);
        Assert.NotEmpty(newID);
        Assert.NotEqual(firstID, newID);
        Assert.Equal(newID, SaveData.LoadFromFile<SlamUser>(SlamUser.FileName).UserID);

        SaveData.DeleteSave(SlamUser.FileName);
        Assert.False(File.Exists(path));
    }

    [Fact]
    public void ABTestingIDIsUnknownUntilLoginThenTheUsers()
    {
        AnalyticsManager analytics = new GameObject("AnalyticsManager").AddComponent<AnalyticsManager>();
        Assert.Equal("unknown", analytics.ABTestingID);

        SlamGame game = StartGame();

        // Before login the group is "unknown", and afterwards it is the logged-in user's A or B.
        Assert.Contains(analytics.ABTestingID, new[] { "A", "B" });
        Assert.Equal(game.Data.User.ABTestingID, analytics.ABTestingID);
    }

    [Fact]
    public void AnAnimationEventHidesItsSharedGUIObjectAndShowsItAgain()
    {
        GameObject animated = new GameObject("Popup", typeof(Animation_PM_SGO_Message));
        SharedGUIObject shared = new GameObject("Panel").AddComponent<SharedGUIObject>();
        SharedGUIObject other = new GameObject("Other").AddComponent<SharedGUIObject>();
        Animation_PM_SGO_Message events = animated.GetComponent<Animation_PM_SGO_Message>();

        // EngineHost.Call invokes the animation event by name with the shared object as its
        // argument, and the other panel stays untouched.
        EngineHost.Call(events, "OnEventDeactivate", shared);
        Assert.False(shared.gameObject.activeSelf);
        Assert.True(other.gameObject.activeSelf);

        EngineHost.Call(events, "OnEventActivate", shared);
        Assert.True(shared.gameObject.activeSelf);
    }
}
