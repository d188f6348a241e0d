/*
 * Tests CScreenResolutionController: the game starts at a given screen resolution and waits until
 * the controller's window-height coroutine has finished. The tests then check size, full screen
 * and sleep timeout against the common data.
 */
using game;
using UnityEngine;
using Xunit;

public class ScreenTests : GameTest
{
    CScreenResolutionController StartOn(int width, int height)
    {
        StartGame(new Resolution { width = width, height = height });
        var controller = GameController.Instance.GetComponent<CScreenResolutionController>();
        Assert.True(EngineHost.RunUntil(() => controller.IsCheckWindowHeightCoroutineFinished, 300));
        EngineHost.Frame();
        return controller;
    }

    void AssertScreen(int width, int height, bool fullScreen)
    {
        Assert.Equal((width, height, fullScreen), (Screen.width, Screen.height, Screen.fullScreen));
    }

    [Fact]
    public void FullScreenComesFromTheCommonDataAndFollowsAToggle()
    {
        StartOn(1920, 1080);
        AssertScreen(1920, 1080, true);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Assert.True(Profiles.CommonGameData.IsWindowModeAllowed);

        EngineHost.ToggleFullScreen();
        EngineHost.Frame();
        // The window is 1440 by 810, three quarters of the 1920 by 1080 screen. Leaving full
        // screen is stored in the common data and lets the screen sleep again.
        AssertScreen(1440, 810, false);
        Assert.False(Profiles.CommonGameData.IsFullScreen);
        Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);

        Restart();
        EngineHost.Frame(5);
        AssertScreen(1440, 810, false);
    }

    [Theory]
    [InlineData(1280, 1024, 1280, 960)]
    [InlineData(2560, 1080, 1920, 1080)]
    public void TheFullScreenIsBroughtWithin4To3And16To9(int width, int height, int fullWidth, int fullHeight)
    {
        StartOn(width, height);
        AssertScreen(fullWidth, fullHeight, true);
    }

    [Fact]
    public void AScreenUpTo500PixelsHighInAWindowStaysFullScreen()
    {
        StartOn(800, 600);
        // An 800 by 600 screen does not allow window mode, so the toggle leaves it at full screen.
        Assert.False(Profiles.CommonGameData.IsWindowModeAllowed);
        EngineHost.ToggleFullScreen();
        EngineHost.Frame();
        AssertScreen(800, 600, true);
    }
}
