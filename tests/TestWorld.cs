using System;
using System.IO;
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

    public virtual void Dispose()
    {
        EngineHost.Reset();
        Environment.SetEnvironmentVariable("SLAM_PERSISTENT_DATA_PATH", null);
        if (Directory.Exists(DataPath))
        {
            Directory.Delete(DataPath, true);
        }
    }
}
