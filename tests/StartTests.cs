/*
 * Loads the boot scene and waits for the store's initialization message. It then switches to a
 * plain Court scene and checks that the store products, currency symbol, debug pipe, popup manager
 * and analytics object survived the load, and that no main camera remains.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StartTests : TestWorld
{
    [Fact]
    public void TheBootSceneLogsInInitializesTheStoreAndKeepsItsObjectsThroughALoad()
    {
        List<string> log = new List<string>();
        Application.logMessageReceived += (aText, aTrace, aType) => log.Add(aText);
        // Products are cleared first, so the count of 4 reflects only this boot.
        IAPManager.Products.Clear();
        StartServer();
        EngineHost.RegisterScene("Boot", () => SlamHost.BuildBootScene(FreePort(), "http://127.0.0.1:" + FreePort() + "/"));
        EngineHost.RegisterScene("Court", () => new GameObject("Court"));
        UnityEngine.SceneManagement.SceneManager.LoadScene("Boot");

        Assert.True(RunUntil(() => log.Contains("Initialization Success")));
        SlamGame.Instance.LoadScene("Court");
        Frames(1);

        Assert.Equal(4, IAPManager.Products.Count);
        Assert.Equal("€", IAPManager.Instance.GetCurrencySymbol("EUR"));
        Assert.NotNull(TelnetDebugPipe.GetInstance());
        Assert.NotNull(SlamPopupManager.Instance);
        Assert.NotNull(Object.FindObjectOfType<AnalyticsManager>());
        Assert.Null(Camera.main);
        // Shuts the engine host down, ending the run that the boot scene started.
        EngineHost.Quit();
    }
}
