// The host's part that the engine would play: it builds the game's boot scene from the game's own
// classes, as the editor would, and runs frames until it is stopped (Ctrl-C or the end of standard
// input). Settings (environment variables): SLAM_FRAME_TIME (seconds a frame, 0.033),
// SLAM_CONSOLE_PORT (the telnet console's port, 13323), SLAM_SERVER_PORT (where the game server's
// stand-in listens, 8085, the port of the settings' server address), SLAM_TEST_URL (what
// InternetConnectionTester asks, the server's stand-in), and those that the game reads (README.md).
using System;
using System.Globalization;
using System.Threading;
using UnityEngine;
using Slam;

public static class SlamHost
{
    private static volatile bool stopping;

    public static int Main()
    {
        float frameTime = float.Parse(Setting("SLAM_FRAME_TIME", "0.033"), CultureInfo.InvariantCulture);
        int consolePort = int.Parse(Setting("SLAM_CONSOLE_PORT", "13323"));
        int serverPort = int.Parse(Setting("SLAM_SERVER_PORT", "8085"));
        string testURL = Setting("SLAM_TEST_URL", "http://127.0.0.1:" + serverPort + "/");

        GameServerStandIn server = new GameServerStandIn(serverPort);
        server.Start();

        EngineHost.RegisterScene("Boot", () => BuildBootScene(consolePort, testURL));
        UnityEngine.SceneManagement.SceneManager.LoadScene("Boot");

        System.Console.CancelKeyPress += (sender, e) =>
        {
            e.Cancel = true;
            stopping = true;
        };
        Thread input = new Thread(() =>
        {
            while (System.Console.In.ReadLine() != null)
            {
            }
            stopping = true;
        });
        input.IsBackground = true;
        input.Start();

        while (!stopping)
        {
            EngineHost.RunFrame(frameTime);
            Thread.Sleep(TimeSpan.FromSeconds(frameTime));
        }
        EngineHost.Quit();
        server.Stop();
        return 0;
    }

    private static string Setting(string name, string fallback)
    {
        string value = Environment.GetEnvironmentVariable(name);
        return string.IsNullOrEmpty(value) ? fallback : value;
    }

    /// <summary>
    /// The boot scene, as the editor would build it from the game's classes.
    /// </summary>
    public static void BuildBootScene(int consolePort, string testURL)
    {
        new GameObject("SlamGame").AddComponent<SlamGame>();
        new GameObject("SlamPopupManager").AddComponent<SlamPopupManager>();
        GameObject analytics = new GameObject("AnalyticsManager");
        analytics.AddComponent<DontDestroyOnLoad>();
        analytics.AddComponent<AnalyticsManager>();

        IAPManager iap = new GameObject("IAPManager").AddComponent<IAPManager>();
        iap.CurrencySymbols = ScriptableObject.CreateInstance<CurrencySymbols>();
        iap.CurrencySymbols.GenerateSymbolsList();

        new GameObject("OneSignalManager").AddComponent<OneSignalManager>();

        GameObject facebook = new GameObject("SlamFacebookManager");
        facebook.AddComponent<DontDestroyOnLoad>();
        SlamFacebookPictureManager pictures = facebook.AddComponent<SlamFacebookPictureManager>();
        pictures.SlamFacebookManager = facebook.AddComponent<SlamFacebookManager>();

        GameObject tester = new GameObject("InternetConnectionTester");
        tester.AddComponent<DontDestroyOnLoad>();
        tester.AddComponent<InternetConnectionTester>().TestURL = testURL;

        GameObject console = new GameObject("Console");
        console.AddComponent<DontDestroyOnLoad>();
        console.AddComponent<TelnetDebugPipe>().debugPort = consolePort;
        console.AddComponent<Console>();
        console.AddComponent<ConsoleGUI>();

        // Built inactive, so that the inspector's values are in place before Awake, as in a scene.
        GameObject camera = new GameObject("Main Camera");
        camera.SetActive(false);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraEffects>();
        camera.AddComponent<CameraShake>();
        camera.AddComponent<CameraFOV>().myOriginalFOV = 60f;
        camera.AddComponent<CameraFOVChanger>();
        camera.SetActive(true);
    }
}
