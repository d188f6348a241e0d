/*
 * Builds quest and scene-helper components on a test level and checks them by driving clicks and
 * frames and then asserting what is visible. Each test creates its objects inside the StartLevel
 * or StartGame callback, so they exist before play begins, and its assertions run afterwards.
 * Private fields are filled through Set, and event fields through On, instead of through inspector
 * data. Counters and lists captured by lambdas record which events fired, so the test can check
 * them later.
 */
using System.Collections.Generic;
using System.Linq;
using game;
using Interactable;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using static ExampleLevel;
using static UnityEngine.EngineHost;

public class QuestTests : LevelTest
{
    /// <summary>
    /// Writes each (name, value) pair through SetField in array order, so a repeated name keeps its
    /// last value. It returns the same target so a component can be added and configured in one
    /// expression.
    /// </summary>
    private static T Set<T>(T target, params (string, object)[] fields)
    {
        fields.ToList().ForEach(f => SetField(target, f.Item1, f.Item2));
        return target;
    }

    /// <summary>
    /// Creates a fresh UnityEvent with exactly one listener, which Set can assign to a private
    /// event field.
    /// </summary>
    private static UnityEvent On(UnityAction call)
    {
        var e = new UnityEvent();
        e.AddListener(call);
        return e;
    }

    [Fact]
    public void AQuickQuestIsShownAndDoneOnlyWhileThePlayerCanPay()
    {
        QuickQuestController quests = null;
        QuickQuestBubble bubble = null;
        var weathersEnded = 0;
        StartLevel(() =>
        {
            var ui = Level.gameObject;
            var go = Child(ui, "Bubble");
            bubble = go.AddComponent<QuickQuestBubble>();
            var giver = bubble.BubbleHolder = Child(ui, "Giver");
            giver.transform.position = Vector3.one;
            (bubble.SelfCollider, bubble.SelfImage, bubble.ExclamationImage) = (go.AddComponent<BoxCollider2D>(), go.AddComponent<Image>(), Child(giver, "!").AddComponent<Image>());
            var frame = bubble.ImageHolder = Child(go, "Frame");
            bubble.CompleteButton = frame.AddComponent<Button>();
            // Inside a row, GetComponentsInChildren returns the row's own Text first and the
            // Cell's Text second. Shown relies on that order when it takes index 1.
            GameObject Row()
            {
                var row = Child(frame, "Row");
                row.AddComponent<Text>();
                Child(row, "Cell").AddComponent<Text>().gameObject.AddComponent<Image>();
                return row;
            }
            (bubble.NeedRow, bubble.IncomeRow) = (Row(), Row());
            go.AddComponent<MouseEvents>();
            giver.AddComponent<MouseEvents>();
            var sign = ui.AddComponent<UI.LevelUI.WeatherIndicator>();
            sign.Icon = ui.AddComponent<Image>();
            // The first quest costs 3 wood, pays 2 gold and is repeatable. The second costs
            // nothing and pays 3 mana.
            quests = Set(ui.AddComponent<QuickQuestController>(), ("weatherIndicator", sign), ("quickQuestBubble", bubble), ("quests", new List<QuestData>
            {
                new QuestData { questGiverSprite = L.Mana, requiredResources = new ResourceList { [L.Wood] = 3 }, rewardResources = new ResourceList { [L.Gold] = 2 }, IsRepeatable = true },
                new QuestData { questGiverSprite = L.Food, requiredResources = new ResourceList(), rewardResources = new ResourceList { [L.Mana] = 3 } }
            }));
            bubble.CompleteButton.onClick.AddListener(quests.QuestButtonActivate);
            ui.GetComponent<WeatherController>().OnWeatherEnded.AddListener(() => weathersEnded++);
        });
        // The bubble is expected to have moved to the giver's position, Vector3.one, before the
        // first assertion.
        Assert.Equal(Vector3.one, bubble.transform.position);
        Click(bubble.BubbleHolder);
        Click(bubble.gameObject);
        Assert.True(bubble.ImageHolder.activeSelf && bubble.SelfImage.enabled);
        // Clicking on no object is expected to close the frame and disable the bubble's collider.
        Click(null);
        Assert.False(bubble.ImageHolder.activeSelf || bubble.SelfCollider.enabled);

        // "!": a red count.
        var cells = new[] { bubble.NeedRow, bubble.IncomeRow }.Select(row => row.GetComponentsInChildren<Text>(true)[1]);
        // For each cell, shows its sprite and text, then whether the button is interactable and
        // whether the giver's exclamation image is active.
        string Shown() => string.Join(" ", cells.Select(t => $"{t.GetComponent<Image>().sprite} {t.text}{(t.color.g == 0 ? "!" : "")}"))
            + $" {bubble.CompleteButton.interactable} {bubble.ExclamationImage.gameObject.activeSelf}";
        quests.StartNewQuest();
        // With no wood held, the 3-wood cost shows as red, the button is disabled and the
        // exclamation is hidden. Adding 3 wood flips all three.
        Assert.Equal("wood 3! gold 2 False False", Shown());
        Level.AddResources(new ResourceList { [L.Wood] = 3 });
        Assert.Equal("wood 3 gold 2 True True", Shown());
        bubble.CompleteButton.onClick.Invoke();
        // Completing the quest takes wood from 3 to 0, adds 2 gold and ends one weather, which the
        // listener counts.
        Assert.Equal((0, 2, 1), (Held(L.Wood), Held(L.Gold), weathersEnded));
        // A free quest: no cost row, its reward row.
        quests.StartNewQuest();
        // The free quest hides the cost row and puts its giver sprite on the level's Image, the
        // weather indicator's Icon.
        Assert.Equal((false, true, "food"), (bubble.NeedRow.activeSelf, bubble.IncomeRow.activeSelf, Level.GetComponent<Image>().sprite.name));
        Assert.EndsWith("mana 3 True True", Shown());
        // Select is lazy, so both StartNewQuest calls run while string.Join enumerates it. Both
        // are expected to pick the repeatable quest again, not the one already done.
        var givers = new int[2].Select(_ => { quests.StartNewQuest(); return Level.GetComponent<Image>().sprite.name; });
        Assert.Equal("mana mana", string.Join(" ", givers));
        // Emptying the quest list checks that starting a quest with nothing to choose leaves no
        // quest active.
        SetField(quests, "quests", new List<QuestData>());
        quests.StartNewQuest();
        Assert.Equal((false, 2), (quests.isQuestActive, weathersEnded));
    }

    [Fact]
    public void MaryCastsWhenHerTimerRunsOutUnlessTheCastleIsWorked()
    {
        InteractableObject castle = null;
        var fired = new List<int>();
        StartLevel(() =>
        {
            // The castle has two states, each needing one worker for 2 units of work.
            castle = AddObject<QuestWorkerController>("Castle", "", L.Crossing, -1,
                new[] { 1, 2 }.Select(_ => new StateData { WorkTime = 2, RequiredWorkers = { new RequiredWorker() } }).ToArray());
            var go = castle.gameObject;
            go.AddComponent<Animator>();
            var quest = Set(go.AddComponent<MarysCastleQuest>(), ("mary", go.AddComponent<MaryRunAndCast>()),
                ("timer", Child(go, "Timer").AddComponent<CountDownTimer>()), ("timeToCycle", 2f), ("animationTime", 1.5f));
            quest.OnFirstAblilityActivated.AddListener(() => fired.Add(1));
            quest.OnSecondAblilityActivated.AddListener(() => fired.Add(2));
        });
        bool Cast() => AnimatorState(castle.GetComponent<Animator>()) == "run_and_cast";
        // Runs up to 130 frames until the Animator enters run_and_cast. No ability may have fired
        // by then.
        Assert.True(RunUntil(Cast, 130) && fired.Count == 0);
        // The worker arrives during the cast, so the timer restarts while the castle is worked (2 s) and waits for it.
        Click(castle.gameObject);
        Frame(91);
        Assert.Equal(new[] { 1 }, fired);
        // The second ability must not fire during these 250 frames, and it must fire within the
        // next 50.
        Frame(250);
        Assert.Equal(new[] { 1 }, fired);
        Frame(50);
        Assert.Equal(new[] { 1, 2 }, fired);
        // Finishing the current state's work is expected to hide the Timer child.
        castle.CurrentStateData.Transition.AddProgress(2);
        Assert.False(castle.transform.Find("Timer").gameObject.activeSelf);
    }

    [Fact]
    public void TheWaterSpellFreezesEveryLakeForTheCastDuration()
    {
        FreezeWaterSpell spell = null;
        InteractableObject[] lakes = null;
        StartLevel(() =>
        {
            spell = AddObject("Altar", "", L.Yard, -1, new StateData { StateName = "cast_duration", WorkTime = 2 }).gameObject.AddComponent<FreezeWaterSpell>();
            lakes = new[] { 1, 2 }.Select(_ => AddObject("Lake", "", L.Forest, -1,
                new StateData { WorkTime = 4, ManualStart = true, RequiredWorkers = { new RequiredWorker { WorkerType = E_PEOPLE_TYPE.E_TIME } } })).ToArray();
            lakes.ToList().ForEach(lake => lake.gameObject.tag = "FrozenLake");
        });
        // Only the second lake is started manually. The assertion then expects both lakes to show
        // the same progress, to two decimal places.
        lakes[1].ActivateManualTimeState();
        Frame(60);
        spell.Activate();
        Frame(30);
        Assert.All(lakes, lake => Assert.Equal(0.25f, lake.CurrentStateData.Transition.Progress, 2));
    }

    [Fact]
    public void TrainsAreOffTillActivatedAndAwardedOnceAllReported()
    {
        var sprites = new[] { L.Food, L.Wood, L.Gold };
        TrainActivatorController activator = null;
        List<Collider2D> trains = null;
        StartLevel(() =>
        {
            var award = Set(Level.gameObject.AddComponent<AwardsInterface>(), ("_award", AwardType.WOOD_X));
            // Each train's collider sits on a shared level object, and the activator receives both
            // colliders.
            trains = new[] { L.Tree, L.House }.Select(train => (Collider2D)train.gameObject.AddComponent<BoxCollider2D>()).ToList();
            activator = Set(Level.gameObject.AddComponent<TrainActivatorController>(), ("_trains", trains), ("_awardsInterface", award));
            // Every TrainSprite has a different break sprite but the same repair sprite,
            // sprites[0]. This makes it possible to tell which renderer got which sprite.
            Validate(Set(L.Tree.gameObject.AddComponent<TrainSpriteSwapper>(), ("_type", TrainPartType.Tender),
                ("_trainSprites", sprites.Select(s => new TrainSprite { _destroy = s, _repair = sprites[0] }).ToList()),
                ("_breakState", L.Tree.gameObject.AddComponent<SpriteRenderer>()), ("_repairState", L.House.gameObject.AddComponent<SpriteRenderer>())));
            var rail = new GameObject("Rail");
            Validate(Set(rail.AddComponent<RailController>(), ("_spriteRenderer", rail.AddComponent<SpriteRenderer>()), ("_type", RailType.Piece_0), ("_sprites", sprites.ToList())));
        });
        Sprite Shown(Component c) => c.GetComponent<SpriteRenderer>().sprite;
        // Validation is expected to show sprites[1] on the rail for Piece_0 and on the break
        // renderer, and sprites[0] on the repair renderer. It also renames the Tree object and its
        // title to Tender.
        Assert.Equal((sprites[1], sprites[1], sprites[0], "Tender", "Tender"), (Shown(Object.FindObjectOfType<RailController>()), Shown(L.Tree), Shown(L.House), L.Tree.gameObject.name, L.Tree.NameTitle));
        // Train colliders must start disabled, and ActivateTrains enables every one of them.
        Assert.DoesNotContain(trains, c => c.enabled);
        activator.ActivateTrains();
        Assert.All(trains, c => Assert.True(c.enabled));
        // With two trains, the award stays incomplete after the first report and completes only
        // after the second.
        activator.CheckAchievement();
        Assert.False(Profiles.IsAwardCompleted(AwardType.WOOD_X));
        activator.CheckAchievement();
        Assert.True(Profiles.IsAwardCompleted(AwardType.WOOD_X));
    }

    [Fact]
    public void SceneHelpersCountClicksSwapSpritesAndPickAnimations()
    {
        var sprites = new[] { L.Food, L.Wood };
        GameObject go = null;
        StartGame(firstScene: () =>
        {
            go = new GameObject("Lever");
            var changer = Set(go.AddComponent<SpriteChanger>(), ("sprites", sprites.ToList()));
            // The trigger needs two counts before onComplete switches the sprite to index 1. Each
            // mouse-up on the lever takes one count.
            var trigger = Set(go.AddComponent<MultipleManualEventTrigger>(), ("countToDone", 2), ("onComplete", On(() => changer.SetSprite(1))));
            Set(go.AddComponent<OnMouseEventHolder>(), ("OnMouseUpEvent", On(trigger.DecCounter)));
            go.AddComponent<SpriteRenderer>();
            // Only index 2 has a non-zero probability, so every play of idle must pick
            // transitionIndex 2.
            AddStateBehaviour(go.AddComponent<Animator>(), "idle", new RandomNextAnimation { probabilities = { 0, 2, 0 } });
            Child(go, "bg_3d").SetActive(false);
            go.AddComponent<BG>();
            Set(go.AddComponent<CutSceneKostyl>(), ("_particleSystem", go.AddComponent<ParticleSystem>()));
        });
        // One frame is expected to start the particle system and reactivate the inactive bg_3d
        // child.
        Frame();
        Assert.True(go.GetComponent<ParticleSystem>().isPlaying && go.transform.Find("bg_3d").gameObject.activeSelf);
        var renderer = go.GetComponent<SpriteRenderer>();
        Click(go);
        // After one click the count has not been reached, so the renderer still has no sprite.
        Assert.Null(renderer.sprite);
        Click(go);
        Assert.Equal(sprites[1], renderer.sprite);
        var changer = go.GetComponent<SpriteChanger>();
        // Index 2 is past the end of the two-sprite list, so the shown sprite must stay unchanged.
        // The Sprite overload sets the sprite directly.
        changer.SetSprite(2);
        Assert.Equal(sprites[1], renderer.sprite);
        changer.SetSprite(sprites[0]);
        Assert.Equal(sprites[0], renderer.sprite);
        var bird = go.GetComponent<Animator>();
        Assert.All(new int[20], _ => { bird.Play("idle"); Assert.Equal(2, AnimatorInteger(bird, "transitionIndex")); });
    }
}
