/*
 * Base class for the game's tests: the constructor gives each test a new temporary data folder,
 * passed on through GAME_DATA_DIR, and a reset engine loop, helpers step frames and add
 * components, and Dispose resets the loop again and deletes the folder. Parallel runs are off
 * because the engine loop and the environment variable are shared by the whole process.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh player with its own persistent data folder.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataDir;

    protected GameTest()
    {
        dataDir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataDir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        EngineLoop.Reset();
        // Exceptions raised while frames run are thrown to the test.
        EngineLoop.ThrowExceptions = true;
        UnityEngine.SceneManagement.SceneManager.sceneBuilder = null;
    }

    protected static void Frames(int n, float dt = 0.02f)
    {
        // With the default dt of 0.02 s, 50 frames make one second of game time, which the tests'
        // frame counts rely on.
        for (int i = 0; i < n; i++) EngineLoop.RunFrame(dt);
    }

    protected static T Add<T>(string name, bool active = true) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(active);
        return go.AddComponent<T>();
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        // An IOException while deleting is ignored, so cleanup never fails a test.
        try { Directory.Delete(dataDir, true); } catch (IOException) { }
    }
}
