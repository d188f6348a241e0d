/*
 * Tests how Scenes changes scenes. A normal move shows LoadingScene first and reports load
 * progress until the target becomes active, while a move at once goes straight there. Helper calls
 * lead to levels, the map and the scene that follows a cartoon.
 */
using System.Collections.Generic;
using game;
using UnityEngine;
using Xunit;

public class SceneTests : GameTest
{
    [Fact]
    public void MoveToSceneGoesThroughLoadingSceneAndActivatesTheSceneOnceLoaded()
    {
        StartGame();
        // Before any load, the progress reads -1.
        Assert.Equal(-1, Scenes.GetLoadProgress());
        // The move starts on the next frame, and until then MainMenu stays active.
        Scenes.MoveToScene("Level_3", false);
        Assert.Equal("MainMenu", EngineHost.ActiveSceneName);
        EngineHost.Frame();
        Assert.Equal("LoadingScene", EngineHost.ActiveSceneName);
        Assert.Equal("MainMenu", Scenes.PreviousSceneName);
        var progress = new List<float>();
        while (EngineHost.ActiveSceneName == "LoadingScene" && progress.Count < 10)
        {
            EngineHost.Frame();
            progress.Add(Scenes.GetLoadProgress());
        }
        // Progress rises 0.3 per frame up to 1, and the target becomes active in the frame that
        // reads 1; the loop stops after ten frames if it never does.
        Assert.Equal(new[] { 0.3f, 0.6f, 0.9f, 1f }, progress);
        Assert.Equal("Level_3", EngineHost.ActiveSceneName);
        Assert.Equal(3, Scenes.GetActiveLevelNumber());
    }

    [Fact]
    public void MoveToSceneAtOnceSkipsLoadingScene()
    {
        StartGame();
        Scenes.MoveToScene("MapScene", true);
        EngineHost.Frame();
        Assert.Equal("MapScene", EngineHost.ActiveSceneName);
        Assert.Equal("", Scenes.NextScene);
        Assert.Equal(0, Scenes.GetActiveLevelNumber());
    }

    [Fact]
    public void LevelsMapAndRestartsGoWhereTheyName()
    {
        StartGame();
        Scenes.LoadLevel(5);
        Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveSceneName == "Level_5"));
        // Kept so the test can check that restart and reload build the level anew: the object from
        // the first load is destroyed.
        var level = GameObject.FindObjectOfType<Transform>();

        Scenes.RestartCurrentScene();
        Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveSceneName == "LoadingScene"));
        Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveSceneName == "Level_5"));
        Scenes.ReloadCurrentScene();
        Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveSceneName == "LoadingScene"));
        Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveSceneName == "Level_5"));
        Assert.False(level);

        Scenes.MoveToRelatedMapScene();
        Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveSceneName == "MapScene"));
        Assert.False(Scenes.MapSceneCeViewFlag);
        Scenes.MoveToCeMapScene();
        Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveSceneName == "LoadingScene"));
        Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveSceneName == "MapScene"));
        Assert.True(Scenes.MapSceneCeViewFlag);
        // MapSceneCeViewFlag reads true only on the first read after MoveToCeMapScene.
        Assert.False(Scenes.MapSceneCeViewFlag);
    }

    [Fact]
    public void AfterACartoonComesItsLevelOnceThenTheMap()
    {
        StartGame();
        Scenes.LevelAfterCartoon = 5;
        Assert.Equal("Level_5", Scenes.GetAfterCartoonScene());
        // The level after a cartoon is given once, and the next request goes to the map.
        Assert.Equal("MapScene", Scenes.GetAfterCartoonScene());
    }
}
