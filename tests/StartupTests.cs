/*
 * Checks that game startup creates a GameController carrying profile, scene and resolution
 * components, plus a MouseLocker, and that these survive a scene change. After a restart, the
 * controller is a new instance and the last profile is current again.
 */
using game;
using UnityEngine;
using Xunit;

public class StartupTests : GameTest
{
    [Fact]
    public void StartMakesTheServicesThatSurviveSceneLoadsAndReloadsTheLastProfile()
    {
        bool controllerBeforeFirstScene = false;
        // Unity's implicit bool conversion records whether a live controller already existed when
        // the first scene callback ran.
        StartGame(firstScene: () => controllerBeforeFirstScene = GameController.Instance);
        var controller = GameController.Instance;
        var locker = Object.FindObjectOfType<MouseLocker>();
        Assert.NotNull(locker);
        Assert.NotNull(controller.GetProfileManager());
        Assert.Same(controller.GetComponent<CSceneManager>(), controller.GetSceneManager());
        Assert.NotNull(controller.GetComponent<CScreenResolutionController>());

        Assert.True(Profiles.CreateProfile("Ann"));
        Scenes.MoveToScene("MapScene", true);
        EngineHost.Frame();
        Assert.Equal("MapScene", EngineHost.ActiveSceneName);
        Assert.True(controllerBeforeFirstScene);
        // The same conversion is false for destroyed objects, so this shows both survived the
        // load.
        Assert.True(controller && locker);
        Assert.Same(controller, GameController.Instance);

        Restart();
        Assert.NotSame(controller, GameController.Instance);
        Assert.Equal("Ann", Profiles.CurrentProfileName);
    }

    [Fact]
    public void TheProfileLoadedLastIsTheOneLoadedAtTheNextStart()
    {
        StartGame();
        Profiles.CreateProfile("Ann");
        Profiles.CreateProfile("Bob");
        // Loading Ann after creating Bob separates last-loaded from last-created.
        Profiles.LoadProfile("Ann");
        Restart();
        Assert.Equal("Ann", Profiles.CurrentProfileName);
    }
}
