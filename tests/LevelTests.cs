/*
 * Tests for the example level: its start sequence, resource payments, the state machine of
 * interactable objects, triggers and upgrade limits, workers doing clicked jobs, road danger,
 * moving objects, and the end of the level with its awards and score. LevelTest holds the shared
 * helpers. Its builders run inside the Level_1 scene loader, so each test can change L's objects
 * and config before the level starts. StartLevel waits for the first worker and dismisses the
 * start dialog, so most tests begin with a playable level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using game;
using Interactable;
using UnityEngine;
using UnityEngine.Playables;
using Xunit;

// The small level of the example, played from the start: boot, profile, level scene.
public abstract class LevelTest : GameTest
{
    protected readonly ExampleLevel L = new ExampleLevel();

    protected CLevelController Level => L.Level;

    /// <summary>
    /// Indexes the first worker, so it throws until the level has spawned one; StartLevel waits for
    /// that.
    /// </summary>
    protected Worker Worker => (Worker)L.Units.GetWorkers()[0];

    /// <summary>
    /// The tests call it from build callbacks, so the worker is in InitialWorkers when the level
    /// spawns its workers.
    /// </summary>
    protected void AddWorker<T>(string name, E_PEOPLE_TYPE type) where T : Worker => L.Units.InitialWorkers.Add(EngineHost.Asset(() => ExampleLevel.Worker<T>(name, type)));

    protected void LoadLevel(Action build = null)
    {
        StartGame();
        Profiles.CreateProfile("Ann");
        EngineHost.Scenes["Level_1"] = () =>
        {
            L.Build();
            build?.Invoke();
        };
        Scenes.MoveToScene("Level_1", true);
        // Only one frame is run; the start sequence continues in later frames (see StartLevel).
        EngineHost.Frame();
    }

    protected void StartLevel(Action build = null)
    {
        LoadLevel(build);
        EngineHost.RunUntil(() => L.Units.GetWorkers().Count > 0);
        // A click on nothing closes the start dialog, which is what raises OnLevelStarted in the
        // start test.
        EngineHost.Click(null);
    }

    protected int Held(Sprite res) => Level.GetResourceCount(res);

    // An enemy of the scene that stands at a point (speed 0), for the hero, with zones of the given radii (0: none).
    protected T Enemy<T>(Point at, float threat = 0, float vision = 0) where T : CEnemy
    {
        // Speed 0 keeps the enemy in place. SetField fills the private "_config"; a radius of 0
        // leaves that zone null.
        var enemy = ExampleLevel.Unit<T>(typeof(T).Name, 0);
        enemy.gameObject.AddComponent<MouseEvents>();
        enemy.transform.position = at.transform.position;
        EngineHost.SetField(enemy, "_config", new EnemyConfig
        {
            CanBeTargetedBy = E_PEOPLE_TYPE.E_HERO, BaseHp = 1, SetTargetPrice = new ResourceList(),
            ThreatZoneCollider = Zone(enemy, threat), VisionZoneCollider = Zone(enemy, vision)
        });
        return enemy;
    }

    protected static SphereCollider Zone(Component enemy, float radius)
    {
        if (radius == 0)
        {
            return null;
        }
        var zone = ExampleLevel.Child(enemy.gameObject, "zone").AddComponent<SphereCollider>();
        zone.radius = radius;
        return zone;
    }
}

public class LevelTests : LevelTest
{
    [Fact]
    public void ALevelStartsBehindItsLockAndCutsceneThenGivesWorkersResourcesAndTheDialog()
    {
        int startEvents = 0, started = 0;
        LoadLevel(() =>
        {
            // The bonus activated here is expected to give GoldTime 70.
            Profiles.ActivateBonus(BonusTypes.GOLD_TIME_UP);
            L.Config.LevelStartAnimationTimeout = 0.5f;
            L.Config.CutsceneDirector = L.Config.gameObject.AddComponent<PlayableDirector>();
            // The cutscene length is set through the director's private field, so skipping it can
            // be checked as a jump to 2.0.
            EngineHost.SetField(L.Config.CutsceneDirector, "m_Duration", 2.0);
            Level.SkipCutsceneButton = ExampleLevel.Child(Level.gameObject, "Skip");
            Level.SkipCutsceneButton.SetActive(false);
            L.Config.StartLevelEvent.AddListener(() => startEvents++);
            Level.OnLevelStarted.AddListener(() => started++);
        });
        var uiLock = Level.transform.Find("ui_lock").gameObject;
        EngineHost.Frame(2);
        Assert.Equal(70, L.Timer.GoldTime);
        Assert.True(L.Yard.IsReachable && uiLock.activeSelf && !Level.SkipCutsceneButton.activeSelf);
        // Frame counts in these tests are written as seconds times 60. After these frames, past
        // the 0.5 timeout, the skip button shows while the lock stays.
        EngineHost.Frame(40);
        Assert.True(uiLock.activeSelf && Level.SkipCutsceneButton.activeSelf);
        Assert.Equal(PlayState.Playing, L.Config.CutsceneDirector.state);
        Level.SkipCutscene();
        EngineHost.Frame(2);
        Assert.False(uiLock.activeSelf || Level.SkipCutsceneButton.activeSelf);
        Assert.Equal(2.0, L.Config.CutsceneDirector.time);
        // No worker exists yet right after the skip; ten more frames bring the dialog, one worker
        // and ten food.
        Assert.Empty(L.Units.GetWorkers());
        EngineHost.Frame(10);
        Assert.Equal("level_start", Level.GetComponentInChildren<CDialog>().Text.text);
        Assert.Single(L.Units.GetWorkers());
        Assert.Equal(10, Held(L.Food));
        // StartLevelEvent has already fired, but OnLevelStarted waits until the dialog is clicked
        // away.
        Assert.Equal((1, 0), (startEvents, started));
        EngineHost.Click(null);
        Assert.Equal(1, started);
        Assert.Null(Level.GetComponentInChildren<CDialog>());
    }

    [Fact]
    public void ResourcesArePaidAllOrNothingAndShowTheirIncome()
    {
        StartLevel(() => L.Units.InitialWorkers.Add(EngineHost.Asset(() =>
        {
            var wife = ExampleLevel.Worker<Hero>("Wife", E_PEOPLE_TYPE.E_WIFE);
            // The wife starts with palka_01 hidden and palka_02 shown. OnIceSphereReceived, at the
            // end of the test, is expected to swap them.
            ExampleLevel.Child(wife.transform.Find("image").gameObject, "palka_01").SetActive(false);
            ExampleLevel.Child(wife.transform.Find("image").gameObject, "palka_02");
            return wife;
        })));
        int changes = 0, sandwatches = 0;
        Level.OnResourceCountChange.AddListener(() => changes++);
        Level.OnSandwatchUse.AddListener(() => sandwatches++);
        var sand = new Sprite();
        Level.AddResources(new ResourceList { [L.Wood] = 4, [L.Gold] = 0, [sand] = 1 }, Vector3.zero);
        // Three entries are added but two income texts are expected.
        Assert.Equal(new[] { "+10", "+4" }, Level.IncomeParent.GetComponentsInChildren<CIncomeText>(true).Select(t => t.Text.text));

        var price = new ResourceList { [L.Wood] = 3, [L.Mana] = 1 };
        // Mana is lacking, so nothing is paid and the wood stays at 4. LackingResources returns
        // only the short part, one mana.
        Assert.False(Level.PayPrice(price));
        Assert.Equal(4, Held(L.Wood));
        Assert.Equal(new ResourceList { [L.Mana] = 1 }, Level.LackingResources(price));
        // A zero amount counts as enough for the level's resources, but not for a sprite the level
        // does not know.
        Assert.True(Level.EnoughResource(L.Mana, 0) && Level.EnoughResources(new ResourceList(0, 0, 0, 0)));
        Assert.False(Level.EnoughResource(new Sprite(), 0));
        price.Remove(L.Mana);
        Assert.True(Level.PayPrice(price));
        // With the mana removed the price is paid: 4 − 3 = 1 wood. The changes are 2, one for the
        // add and one for this payment, because the failed payment raised none.
        Assert.Equal((1, 2), (Held(L.Wood), changes));

        var income = new ResourceList { [L.Food] = 7 };
        Assert.Equal(income, Level.ApplyAllResourceBonuses(income));
        // With no bonuses the result equals its input but is a new list; a null input gives an
        // empty one.
        Assert.NotSame(income, Level.ApplyAllResourceBonuses(income));
        Assert.Empty(Level.ApplyAllResourceBonuses(null));

        Level.ApplyTimeFreeze(sand);
        Level.ApplyTimeFreeze(sand);
        // One sandwatch is held, so only the first freeze uses it: none left, one event, one usage
        // counted.
        Assert.Equal((0, 1, 1), (Held(sand), sandwatches, Profiles.GetCollectable(AwardCollectableType.CLOCK_X_USAGES)));
        var time = L.Timer.GameMainTimer;
        // The timer is frozen for 1140 frames and is expected to have moved by 1220.
        EngineHost.Frame(60 * 19);
        Assert.Equal(time, L.Timer.GameMainTimer);
        EngineHost.Frame(80);
        Assert.True(L.Timer.GameMainTimer > time);

        Level.OnIceSphereReceived(sand);
        var wife = L.Units.GetWorkerByType(E_PEOPLE_TYPE.E_WIFE).transform;
        Assert.True(wife.Find("image/palka_01").gameObject.activeSelf && !wife.Find("image/palka_02").gameObject.activeSelf);
    }

    [Fact]
    public void StatesAdvanceByWorkTimeThenCycleOrEnd()
    {
        StartLevel();
        var states = L.Tree.StatesApi;
        var entered = new List<string>();
        states.OnNewCurrentState.AddListener(info => entered.Add(info.State.StateName));
        var grow = states.CurrentStateData;
        // Growing takes two units of work: 1 gives progress 0.5, and a second 1 finishes it and
        // enters "stump".
        Assert.False(grow.Transition.AddProgress(1));
        Assert.Equal(0.5f, grow.Transition.Progress);
        Assert.True(grow.Transition.AddProgress(1));
        Assert.Equal("stump", states.CurrentStateData.StateName);
        // "stump" still holds after 240 frames and is expected back at "grow" by 310.
        EngineHost.Frame(4 * 60);
        Assert.Equal("stump", states.CurrentStateData.StateName);
        EngineHost.Frame(70);
        Assert.Equal(new[] { "stump", "grow" }, entered);

        states.ChangeStateDuration("grow", -5);
        // A negative change is expected to leave WorkTime at 0, not below.
        Assert.Equal(0, grow.WorkTime);
        states.SetCycleIndex(2);
        states.SetCycleIndex(-1);
        states.ForwardToState("stump");
        states.SetStateByName("stump");
        // Of these four calls, two add entries, both "stump". Index 2 is rejected with the logged
        // error, since only two states exist.
        Assert.Equal(new[] { "stump", "grow", "stump", "stump" }, entered);
        int finished = 0;
        states.OnAllStatesFinished.AddListener(() => finished++);
        // Within 360 frames every state finishes once and no state is current, until ResetMe
        // restarts at "grow".
        EngineHost.Frame(6 * 60);
        Assert.Equal(1, finished);
        Assert.Null(states.CurrentStateData);
        states.ResetMe();
        Assert.Equal("grow", states.CurrentStateData.StateName);
        Assert.Contains("Error: StateController->SetCycleIndex passed index is incorrect. Index: 2. States count: 2.", EngineHost.Log);
    }

    [Fact]
    public void TriggersFollowTheStatesAndTheLimiterKeepsTheAllowedUpgrades()
    {
        int progressed = 0, failed = 0;
        StartLevel(() =>
        {
            var tree = L.Tree.gameObject;
            // With the allowed upgrade levels set to { 0 } and the limiter added, the tree is
            // expected to keep a single state.
            L.Config.MaxUpgradeLevels = new[] { 0 };
            tree.AddComponent<UpgradeLimiter>();
            var progress = tree.AddComponent<StateProgressTrigger>();
            (progress.TargetObject, progress.TargetStateName) = (L.Tree, "grow");
            progress.NormalizedStepMarks.AddRange(new[] { 0.25f, 0.5f });
            progress.OnTriggered.AddListener(() => progressed++);
            var failure = tree.AddComponent<InteractionFailureTrigger>();
            failure.TargetObject = L.Tree;
            failure.OnTriggered.AddListener(() => failed++);
            var finished = tree.AddComponent<StateFinishedTrigger>();
            finished.TargetObject = L.Tree;
            finished.OnTriggered.AddListener(finished.ApplyGremlinEnlargedState);
            AddWorker<Hero>("Gremlin", E_PEOPLE_TYPE.E_GREMLIN);
        });
        var grow = L.Tree.CurrentStateData;
        Assert.Single(L.Tree.StatesApi.GetStates);
        // Since growing takes 2 units, the three additions give 0.15, 0.3 (passes the 0.25 mark)
        // and 0.8 (passes 0.5), so progressed is 2.
        grow.Transition.AddProgress(0.3f);
        grow.Transition.AddProgress(0.3f);
        grow.Transition.AddProgress(1f);
        Assert.Equal(2, progressed);
        grow.Transition.AddProgress(1f);
        // Finishing the single state starts "grow" again.
        Assert.Equal("grow", L.Tree.CurrentStateData.StateName);
        EngineHost.Frame(62);
        // The finished trigger enlarges the gremlin to scale 2.
        Assert.Equal(2, L.Units.GetWorkerByType(E_PEOPLE_TYPE.E_GREMLIN).transform.localScale.x);
        EngineHost.Click(L.Tree.gameObject);
        EngineHost.Click(L.Tree.gameObject);
        Assert.Equal(1, failed);
    }

    [Fact]
    public void AClickedObjectIsPaidAndWorkedAndItsIncomeComesHomeInTheBag()
    {
        // The house costs all five wood, so the first click leaves 0 wood and makes it the
        // worker's target.
        StartLevel(() => L.Config.StartResources[L.Wood] = 5);
        EngineHost.Click(L.House.gameObject);
        Assert.Equal((0, L.House), (Held(L.Wood), Worker.Target));
        // A click with argument 1 on the same object is expected to refund the wood and clear the
        // target.
        EngineHost.Click(L.House.gameObject, 1);
        Assert.Equal(5, Held(L.Wood));
        Assert.Null(Worker.Target);
        EngineHost.RunUntil(() => Worker.IsFree);

        Worker.CharacterController.SpeedPercentBuff = 100;
        EngineHost.Click(L.Tree.gameObject);
        Assert.True(EngineHost.RunUntil(() => Worker.StateMachine.CurrentState is WorkingState));
        // The doubled speed brings the worker to the forest's position, where it works.
        Assert.Equal(L.Forest.transform.position, Worker.transform.position);
        EngineHost.Click(L.Tree.gameObject, 1);
        EngineHost.Frame(61);
        Assert.Equal("stump", L.Tree.CurrentStateData.StateName);
        // The tree is already a stump but the wood is unchanged; the income is added only when the
        // worker reaches the door: 5 + 5 = 10.
        Assert.Equal(5, Held(L.Wood));
        Assert.True(EngineHost.RunUntil(() => Worker.IsFree));
        Assert.Equal((10, L.Door.transform.position), (Held(L.Wood), Worker.transform.position));
    }

    [Fact]
    public void TwoWorkersArrivingForOneStateWorkItOnceAndAreBothLetGo()
    {
        StartLevel(() => AddWorker<Worker>("Second", E_PEOPLE_TYPE.E_HUMAN));
        var second = (Worker)L.Units.GetWorkers()[1];
        L.Tree.OnWorkerArrived(Worker);
        L.Tree.OnWorkerArrived(second);
        Assert.True(EngineHost.RunUntil(() => Worker.IsFree && second.IsFree));
        // Both workers arriving at once give one grow income of 5 wood, and both are freed.
        Assert.Equal(("stump", 5), (L.Tree.CurrentStateData.StateName, Held(L.Wood)));
    }

    [Fact]
    public void AnObjectBehindADangerIsRefusedAndTheDangerRaisesTheAlarm()
    {
        // A stone with danger weight 1 at the crossing blocks the forest behind it.
        StartLevel(() => ExampleLevel.AddObject("Stone", "stone", L.Crossing, -1, new StateData { RequiredWorkers = { new RequiredWorker() } }).DangerWeight = 1);
        Assert.True(L.Crossing.IsReachable && !L.Forest.IsReachable);
        EngineHost.Click(L.Tree.gameObject);
        // The click is refused and the worker stays free.
        Assert.True(Worker.IsFree);
        Assert.Contains("Alarm: Stone blocks the road", EngineHost.Log);
    }

    [Fact]
    public void AMovingObjectTakesNoClicksAndChangesTheDangerWhereItStops()
    {
        InteractableObjectMoveHelper mover = null;
        int dangerChanges = 0;
        StartLevel(() =>
        {
            mover = L.House.gameObject.AddComponent<InteractableObjectMoveHelper>();
            mover.MoveSpeed = 2;
            L.Config.StartResources[L.Wood] = 5;
            Level.OnRoadDangerChange.AddListener(() => dangerChanges++);
        });
        var to = ExampleLevel.Child(L.Yard.gameObject, "Spot").transform;
        to.position = new Vector3(2, 0, 5);
        mover.MoveObjectToPoint(to);
        EngineHost.Frame(30);
        EngineHost.Click(L.House.gameObject);
        // While the house moves it takes no click, so the wood stays 5 and its danger is 0, with
        // one change so far.
        Assert.Equal((5, 0f, 1), (Held(L.Wood), L.House.DangerWeight, dangerChanges));
        EngineHost.Frame(40);
        // After it stops, its danger is 1 and a second change was raised, so the next click pays.
        Assert.Equal((new Vector3(2, 0, 0), 1f, 2), (L.House.transform.position, L.House.DangerWeight, dangerChanges));
        EngineHost.Click(L.House.gameObject);
        Assert.Equal(0, Held(L.Wood));
    }

    [Fact]
    public void ABuildingWhoseStatesAllFinishedCountsAnUpgradeForEachStateAfterTheFirst()
    {
        InteractableObject mill = null;
        StartLevel(() =>
        {
            mill = ExampleLevel.AddObject("Mill", "mill", L.Yard, -1, new[] { "build", "upgrade", "upgrade" }.Select(n => new StateData { StateName = n, RequiredWorkers = { new RequiredWorker() } }).ToArray());
            mill.gameObject.AddComponent<UpgradeCounter>();
        });
        // Forwarding to index 3, past the last of the three states, finishes them all; Enter then
        // ends the level.
        mill.StatesApi.ForwardToState(3);
        EngineHost.Press(KeyCode.KeypadEnter);
        EngineHost.Frame(3 * 60 + 2);
        // Compared with the 10050 of the completion test, the two states after "build" add 2000.
        Assert.Equal("12050", L.Result.ScoreText.text);
    }

    [Fact]
    public void TheLevelIsCompletedOnceWithItsAwardsAndItsResultIsRecorded()
    {
        int ends = 0;
        // Replaced inside the build callback by the real tutorial object.
        var tutorial = new GameObject();
        StartLevel(() =>
        {
            L.Config.EndLevelEvent.AddListener(() => ends++);
            tutorial = new GameObject("Tutorial");
            tutorial.AddComponent<CTutorialControl>();
            GameController.Instance.AwardsConfig.AddRange(new[]
            {
                new AwardInfo { Name = AwardType.FOOD_X, CollectableAmount = 10 },
                new AwardInfo { Name = AwardType.GOLD_X, CollectableAmount = 1 },
                new AwardInfo { Name = AwardType.CUT_X_WOOD_LEVEL_Y, CollectableAmount = 1, IntParam = 1 },
                new AwardInfo { Name = AwardType.WORKERS_X_LEVEL_Y, CollectableAmount = 2, IntParam = 1 },
                new AwardInfo { Name = AwardType.NO_REPEAT_EQUIPMENT }
            });
        });
        EngineHost.Press(KeyCode.KeypadEnter);
        // The second Enter is expected not to end the level again, so ends stays at 1.
        EngineHost.Press(KeyCode.KeypadEnter);
        var time = L.Timer.GameMainTimer;
        Assert.Equal(1, ends);
        Assert.False(tutorial.activeSelf || L.Result.gameObject.activeSelf);
        Assert.Equal(Level.EndLevelClip, Level.GetComponent<AudioSource>().clip);
        var awards = new[] { AwardType.FOOD_X, AwardType.GOLD_X, AwardType.CUT_X_WOOD_LEVEL_Y, AwardType.WORKERS_X_LEVEL_Y, AwardType.NO_REPEAT_EQUIPMENT };
        // Of the five awards, only FOOD_X and CUT_X_WOOD_LEVEL_Y are expected to be completed.
        Assert.Equal(new[] { true, false, true, false, false }, awards.Select(Profiles.IsAwardCompleted));
        EngineHost.Frame(3 * 60 + 2);
        // The main timer no longer runs once the level has ended.
        Assert.Equal(time, L.Timer.GameMainTimer);
        Assert.Equal("10050", L.Result.ScoreText.text);
        var stats = Profiles.GetLevelStats(1);
        // The recorded stats take the same score, one completion and medal 3, and the total score
        // equals it.
        Assert.Equal((10050, 1, 3, 10050), (stats.BestScore, stats.CompleteCount, stats.Medal, Profiles.TotalScore));
    }
}
