/*
 * Checks the game's reaction to the window losing and regaining focus. On loss, the custom cursor
 * and every behaviour on the event system are turned off. After focus returns they come back only
 * one frame later, except that a profile that chose the system cursor keeps it.
 */
using System.Linq;
using game;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class FocusTests : GameTest
{
    /// <summary>
    /// An extra, empty behaviour on the event system, so the test checks that all of the object's
    /// behaviours are switched, not only the EventSystem.
    /// </summary>
    class InputModule : MonoBehaviour { }

    [Fact]
    public void LosingFocusShowsTheSystemCursorAndSwitchesTheEventSystemOffUntilAFrameAfterFocusReturns()
    {
        StartGame();
        var eventSystem = Object.FindObjectOfType<EventSystem>();
        eventSystem.gameObject.AddComponent<InputModule>();
        // Captured once, before any focus change, so the later checks cover the same components.
        var modules = eventSystem.GetComponents<MonoBehaviour>();
        EngineHost.Frame();
        Assert.Equal("cursor", EngineHost.CursorTexture.name);

        EngineHost.Focus(false);
        Assert.Null(EngineHost.CursorTexture);
        Assert.All(modules, m => Assert.False(m.enabled));

        EngineHost.Focus(true);
        // Focus returning is not enough on its own: the cursor and modules stay off until the next
        // frame.
        Assert.Null(EngineHost.CursorTexture);
        Assert.All(modules, m => Assert.False(m.enabled));
        EngineHost.Frame();
        Assert.Equal("cursor", EngineHost.CursorTexture.name);
        Assert.All(modules, m => Assert.True(m.enabled));
        // The same event system comes back; it is not rebuilt.
        Assert.Same(eventSystem, Object.FindObjectOfType<EventSystem>());
    }

    [Fact]
    public void RegainedFocusKeepsTheSystemCursorThatTheProfileChose()
    {
        StartGame();
        Profiles.CreateProfile("Ann");
        Profiles.IsSystemCursor = true;
        EngineHost.Focus(false);
        EngineHost.Focus(true);
        EngineHost.Frame();
        // A null cursor texture means the system cursor stays in use.
        Assert.Null(EngineHost.CursorTexture);
        Assert.True(Object.FindObjectOfType<EventSystem>().enabled);
    }
}
