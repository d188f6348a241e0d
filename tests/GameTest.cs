/*
 * Base for tests that run the game on the in-process EngineHost. StartGame resets the host, points
 * its data path at a temporary folder unique to the test instance, registers scenes built in code,
 * and starts the game's assembly at MainMenu. Dispose deletes that folder after each test.
 */
using System;
using System.IO;
using game;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the host as the Unity player does: a fresh engine, the scenes built in code, the game's own start.
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Unique per test instance ("N" gives the GUID without hyphens), so saved data from one test
    /// never reaches another.
    /// </summary>
    protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected static CProfileManager Profiles => GameController.Instance.GetProfileManager();

    protected static CSceneManager Scenes => GameController.Instance.GetSceneManager();

    protected void StartGame(Resolution? monitor = null, System.Action firstScene = null)
    {
        EngineHost.Reset();
        EngineHost.DataPath = DataDir;
        // A null monitor keeps whatever EngineHost.Monitor holds after Reset.
        EngineHost.Monitor = monitor ?? EngineHost.Monitor;
        EngineHost.Scenes["MainMenu"] = () =>
        {
            // In this class only MainMenu creates an EventSystem; the focus tests look it up.
            new GameObject("EventSystem").AddComponent<EventSystem>();
            firstScene?.Invoke();
        };
        EngineHost.Scenes["LoadingScene"] = () => new GameObject("Loading").AddComponent<CLoadingSceneController>();
        // Empty named scenes, so moves to these targets load without real content.
        foreach (var name in new[] { "MapScene", "Level_3", "Level_5" })
        {
            EngineHost.Scenes[name] = () => new GameObject(name);
        }
        EngineHost.Start(typeof(Main).Assembly, "MainMenu");
    }

    protected void Restart()
    {
        // The restarted game uses the same DataDir, so data saved before the restart is still
        // there.
        EngineHost.Quit();
        StartGame();
    }

    public void Dispose()
    {
        if (Directory.Exists(DataDir))
        {
            Directory.Delete(DataDir, true);
        }
    }
}
