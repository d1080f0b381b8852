using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests that use the engine stand-in's one static world: each test starts in a fresh
/// world, with persistentDataPath in a folder of its own.
/// </summary>
public abstract class TestWorld : IDisposable
{
    protected readonly string DataPath;
    private GameServerStandIn myServer;

    protected TestWorld()
    {
        EngineHost.Reset();
        DataPath = Path.Combine(Path.GetTempPath(), "slam-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("SLAM_PERSISTENT_DATA_PATH", DataPath);
    }

    /// <summary>
    /// Runs frames of a sixtieth of a second.
    /// </summary>
    protected static void Frames(int count, float frameTime = 1f / 60f)
    {
        for (int i = 0; i < count; i++)
        {
            EngineHost.RunFrame(frameTime);
        }
    }

    /// <summary>
    /// Runs frames, letting real time pass for network answers, until the condition holds or the
    /// frames run out; tells whether it held.
    /// </summary>
    protected static bool RunUntil(Func<bool> aCondition, int aMaxFrames = 1000)
    {
        for (int i = 0; i < aMaxFrames && !aCondition(); i++)
        {
            EngineHost.RunFrame(1f / 60f);
            Thread.Sleep(5);
        }
        return aCondition();
    }

    /// <summary>
    /// Starts the game's root and runs frames until it has logged in.
    /// </summary>
    protected static SlamGame StartGame()
    {
        SlamGame game = new GameObject("SlamGame").AddComponent<SlamGame>();
        RunUntil(() => game.Data.User != null);
        return game;
    }

    /// <summary>
    /// The user data of each message of that type that is sent from now on.
    /// </summary>
    protected static List<object> Heard(PMMessageType aType)
    {
        List<object> heard = new List<object>();
        Postmaster.GetInstance().AddSubsriber(m => heard.Add(m.UserData), aType);
        return heard;
    }

    protected static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// Starts the game server's stand-in on a free port and points the game's settings at it; call
    /// before the game starts. It stops with the test.
    /// </summary>
    protected GameServerStandIn StartServer()
    {
        int port = FreePort();
        myServer = new GameServerStandIn(port);
        myServer.Start();
        Environment.SetEnvironmentVariable("SLAM_SERVER_URL", "http://127.0.0.1:" + port + "/");
        return myServer;
    }

    public virtual void Dispose()
    {
        if (myServer != null)
        {
            myServer.Stop();
        }
        Environment.SetEnvironmentVariable("SLAM_SERVER_URL", null);
        EngineHost.Reset();
        Environment.SetEnvironmentVariable("SLAM_PERSISTENT_DATA_PATH", null);
        if (Directory.Exists(DataPath))
        {
            Directory.Delete(DataPath, true);
        }
    }
}
