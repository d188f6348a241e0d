/*
 * Tests drive the game frame by frame through EngineHost and check the map scene that ExampleMap
 * builds, the award panel and the credits. OpenMap sets up a profile and moves straight to
 * MapScene, and the tests then count frames and read what was drawn, by name, through _map.Drawn.
 * Marker positions are compared in canvas space: OnCanvas projects a corner of ExampleMap through
 * Camera.main, and Near allows a small distance.
 */
using System.Linq;
using DG.Tweening;
using game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The world map of ExampleMap (road, markers), the award panel and the credits.
public class MapTests : GameTest
{
    private readonly ExampleMap _map = new ExampleMap();

    // A profile that has completed the levels before `reached`; the map is loaded, not yet started.
    private void OpenMap(int reached)
    {
        StartGame();
        EngineHost.Scenes["MapScene"] = _map.Build;
        Profiles.CreateProfile("p");
        EngineHost.Frame(5);
        // OpenMap(3) completes levels 1 and 2, so level 3 is the one just opened; OpenMap(1)
        // completes none.
        for (int n = 1; n < reached; n++)
        {
            Profiles.SetLevelStats(n, new LevelStatistics(n) { CompleteCount = 1 });
        }
        // Passing true skips LoadingScene, so one frame is enough to make the map active.
        Scenes.MoveToScene("MapScene", true);
        EngineHost.Frame();
    }

    private static void Near(Vector2 expected, Vector2 actual, float by = 6) => Assert.True((expected - (Vector3)actual).magnitude <= by, $"{actual.x},{actual.y}");

    private static Vector2 OnCanvas(int corner)
    {
        var canvas = Object.FindObjectOfType<Canvas>().GetComponent<RectTransform>();
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas, RectTransformUtility.WorldToScreenPoint(Camera.main, ExampleMap.Corners[corner]), Camera.main, out var local);
        return local;
    }

    [Fact]
    public void TheMapDrawsTheRoadToTheLastLevelReachedAndRevealsTheStretchToALevelJustOpened()
    {
        OpenMap(3);
        EngineHost.Frame();
        Assert.Equal(new[] { 1f, 2, 3, 4, 5 }, _map.Drawn("RoadPoint").Select(t => t.position.x));
        // The road points are all there at once, but the dashes leading to level 3 appear over
        // time: one at first, three after 60 frames and five after 120.
        Assert.Single(_map.Drawn("RoadDash"));
        EngineHost.Frame(60);
        Assert.Equal(3, _map.Drawn("RoadDash").Length);
        EngineHost.Frame(60);
        Assert.Equal(new[] { 1f, 2, 3, 4, 5 }, _map.Drawn("RoadDash").Select(t => t.position.y));
        Assert.All(_map.Drawn("RoadDash"), t => Assert.Equal(90, t.rotation.z, 3));

        // Loading the map again draws the revealed stretch in full within two frames.
        Scenes.MoveToScene("MapScene", true);
        EngineHost.Frame(2);
        Assert.Equal((5, 5), (_map.Drawn("RoadPoint").Length, _map.Drawn("RoadDash").Length));
    }

    [Fact]
    public void TheRoadEndsAtTheLastButtonThoughItsLevelIsFollowedByADashedStretch()
    {
        OpenMap(6);
        EngineHost.Frame();
        // From the next MoveToScene on, this builder takes the place of the one OpenMap
        // registered, and it adds index 5 to pointDotte after Build.
        EngineHost.Scenes["MapScene"] = () =>
        {
            _map.Build();
            _map.Road.pointDotte.Add(5);
        };
        Scenes.MoveToScene("MapScene", true);
        EngineHost.Frame(2);
        Assert.Equal((16, 5), (_map.Drawn("RoadPoint").Length, _map.Drawn("RoadDash").Length));
        Assert.DoesNotContain(EngineHost.Log, line => line.StartsWith("Exception: "));
    }

    [Fact]
    public void ShowToPointDotsThePathUpToTheClosestPointAndClearRoadPointsTakesAllAway()
    {
        OpenMap(1);
        EngineHost.Frame();
        Assert.Empty(_map.Drawn("RoadPoint"));
        // ShowToPoint draws without waiting for a frame, giving nine points up to the road point
        // closest to (7, 3).
        _map.Road.ShowToPoint(new Vector2(7, 3));
        Assert.Equal(9, _map.Drawn("RoadPoint").Length);
        _map.Road.ClearRoadPoints();
        EngineHost.Frame();
        Assert.Empty(_map.Drawn("RoadPoint"));
    }

    [Fact]
    public void TheWalkerMovesThroughItsPointsOnTheScreenTwoSecondsEachAndJumpsBackToTheFirst()
    {
        OpenMap(1);
        var p0 = OnCanvas(0);
        float Far(Vector2 at) => (at - (Vector3)p0).magnitude;
        EngineHost.Frame();
        // Frames advance until the walker is at least 100 units closer to p0 than it was a frame
        // before, which means it jumped back to the first point; frame 300 bounds the loop.
        for (var last = p0; Far(last) - Far(_map.Walker.anchoredPosition) < 100 && Time.frameCount < 300; EngineHost.Frame())
        {
            last = _map.Walker.anchoredPosition;
        }
        Near(p0, _map.Walker.anchoredPosition);
        // From the first point, 60 frames bring the walker halfway to corner 1 and 120 frames all
        // the way there.
        EngineHost.Frame(60);
        Near(((Vector3)p0 + (Vector3)OnCanvas(1)) * 0.5f, _map.Walker.anchoredPosition);
        EngineHost.Frame(60);
        Near(OnCanvas(1), _map.Walker.anchoredPosition);
    }

    [Theory]
    [InlineData(LoopType.Restart, 3, 4)]
    [InlineData(LoopType.Yoyo, 4, 3)]
    public void TheGhostFadesInAtEachPointWaitsFadesOutAndJumpsOnLoopingByItsLoopType(LoopType loop, int afterLoop, int next)
    {
        OpenMap(1);
        _map.Ghost.GetComponent<PointsTeleportTween>().LoopType = loop;
        var group = _map.Ghost.GetComponent<CanvasGroup>();
        // Counted from the start, at 31 frames the ghost is fading in at corner 3, at 181 it is
        // fully shown, at 391 it is fading out and at 451 it is fading in at corner 4. At 871 and
        // 1291 frames, Restart gives corner 3 and then 4, while Yoyo gives 4 and then 3, going
        // back the way it came.
        foreach (var (frames, corner, alpha) in new[] { (31, 3, 0.5f), (150, 3, 1f), (210, 3, 0.5f), (60, 4, 0.5f), (420, afterLoop, 0.5f), (420, next, 0.5f) })
        {
            EngineHost.Frame(frames);
            Near(OnCanvas(corner), _map.Ghost.anchoredPosition, 0.01f);
            Assert.Equal(alpha, group.alpha, 1);
        }
    }

    [Fact]
    public void AwardsCompletedForTheFirstTimeFadeInOnTheAwardPanelAndOutOneAfterTheOther()
    {
        StartGame();
        Profiles.CreateProfile("p");
        var panel = GameController.Instance.GetComponentInChildren<AwardPanel>(true);
        var awards = GameController.Instance.GetAwardsController();
        awards.SetAwardCompleted(AwardType.ALL_BONUSES);
        awards.SetAwardCompleted(AwardType.COLLECT_ALL_EQIPMENT);
        // Both awards are first completions, and after 30 frames the first one is on the panel.
        EngineHost.Frame(30);
        Assert.Equal(("award_all_bonuses", "New award!", "All bonuses", "Take every bonus"),
            (panel.AwardImage.sprite.name, panel.TitleAchivment.text, panel.AwardTitle.text, panel.AwardDescription.text));
        // From frame 30, the alpha is 0.5 while fading in, 1 at frame 90 and 0.5 again while
        // fading out at frame 270.
        foreach (var (frames, alpha) in new[] { (0, 0.5f), (60, 1f), (180, 0.5f) })
        {
            EngineHost.Frame(frames);
            Assert.True(panel.gameObject.activeSelf);
            Assert.Equal(alpha, panel.CanvasGroup.alpha, 1);
        }
        // Then the second award, for its full time; one seen already, or with no entry, is not shown.
        EngineHost.Frame(60);
        Assert.Equal("All equipment", panel.AwardTitle.text);
        Assert.Equal(0.5f, panel.CanvasGroup.alpha, 1);
        EngineHost.Frame(300);
        Assert.False(panel.gameObject.activeSelf);
        awards.SetAwardCompleted(AwardType.ALL_BONUSES);
        awards.SetAwardCompleted(AwardType.WOOD_X);
        EngineHost.Frame();
        Assert.False(panel.gameObject.activeSelf);
    }

    [Fact]
    public void TheCreditsListTheAuthorsStringsUnderTheirHeadersAndScrollUpFromTheBottomAgain()
    {
        CreditsPanel credits = null;
        StartGame(firstScene: () =>
        {
            credits = new GameObject("Credits", typeof(RectTransform)).AddComponent<CreditsPanel>();
            (credits.HeaderText, credits.BodyText, credits.HeaderSpacing, credits.BodySpacing) = (Line(credits, 40), Line(credits, 30), 10, 5);
        });
        EngineHost.Frame(61);
        var list = credits.GetComponent<RectTransform>();
        // The lines step down by 35 or 50, that is 30 + 5 or 40 + 10, the height and spacing of
        // each kind of line.
        Assert.Equal(new[] { ("Credits", 0f), ("The Development Team", -35f), ("Programming, art and sound", -85f), ("The Developers", -120f), ("Version 1.0", -170f) },
            credits.GetComponentsInChildren<Text>(true).Select(t => (t.text, t.rectTransform.anchoredPosition.y)));
        // The list starts at -600 and rises 100 units every 60 frames, so after 61 frames it is at
        // -600 + 6100 / 60, about -498.33.
        Assert.Equal(-600 + 6100 / 60f, list.anchoredPosition.y, 2);
        Assert.True(EngineHost.RunUntil(() => list.anchoredPosition.y > 205));
        // Once past 205 the list returns to the bottom, and one frame later it is one frame's step
        // above -600.
        EngineHost.Frame();
        Assert.Equal(-600 + 100 / 60f, list.anchoredPosition.y, 2);
    }

    private static Text Line(CreditsPanel credits, float height)
    {
        var line = ExampleLevel.Child(credits.gameObject, "Line", typeof(RectTransform));
        ((RectTransform)line.transform).sizeDelta = new Vector2(0, height);
        return line.AddComponent<Text>();
    }
}
