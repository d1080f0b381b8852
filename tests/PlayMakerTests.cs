/*
 * Runs two FSM actions directly through OnEnter. The first loads a scene and finishes. The second
 * copies stored VSave booleans into FSM variables, key by key.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

public class PlayMakerTests : TestWorld
{
    [Fact]
    public void SendLoadLevelPMLoadsTheSceneAndFinishes()
    {
        SlamGame game = new GameObject("SlamGame").AddComponent<SlamGame>();
        GameObject menu = new GameObject("Menu");
        GameObject court = null;
        EngineHost.RegisterScene("Court", () => court = new GameObject("Court"));
        // Two frames let SlamGame finish starting before the action loads a scene.
        Frames(2);
        SendLoadLevelPM action = new SendLoadLevelPM { LevelName = "Court" };

        action.OnEnter();

        // The action loads the scene at once, destroying the menu and keeping the game object.
        Assert.True(court != null && menu == null && SlamGame.Instance == game);
        Assert.True(action.Finished);
    }

    [Fact]
    public void VSaveGetBoolReadsStoredKeysAndLeavesTheOthers()
    {
        VSave.UserPrefs.SetBool("Stored", true);
        VSaveGetBool action = new VSaveGetBool();
        action.Reset();
        // The second key was never stored, and the third is marked none even though it names a
        // stored key.
        action.keys = new[]
        {
            new FsmString { Value = "Stored" },
            new FsmString { Value = "Missing" },
            new FsmString { Value = "Stored", IsNone = true },
        };
        action.variables = new[] { new FsmBool(), new FsmBool { Value = true }, new FsmBool() };

        action.OnEnter();

        // A stored key sets its variable, and a missing key leaves the earlier true in place. A
        // key marked none is skipped, leaving false.
        Assert.True(action.variables[0].Value);
        Assert.True(action.variables[1].Value);
        Assert.False(action.variables[2].Value);
        Assert.True(action.Finished);
    }
}
