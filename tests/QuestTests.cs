using System.Collections.Generic;
using System.Linq;
using game;
using Interactable;
using UI.LevelUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public class QuestTests : LevelTest
{
    // Serialized fields as the scene file holds them.
    private static T Set<T>(T target, params (string, object)[] fields)
    {
        fields.ToList().ForEach(f => EngineHost.SetField(target, f.Item1, f.Item2));
        return target;
    }

    // The bubble over its holder: a row with a cell (icon and count) for the cost, one for the reward.
    [Fact]
    public void AQuickQuestIsShownAndDoneOnlyWhileThePlayerCanPay()
    {
        Sprite a = new Sprite(), b = new Sprite();
        QuickQuestController quests = null;
        QuickQuestBubble bubble = null;
        var weathersEnded = 0;
        StartLevel(() =>
        {
            var ui = Level.gameObject;
            var go = ExampleLevel.Child(ui, "Bubble");
            bubble = go.AddComponent<QuickQuestBubble>();
            (bubble.SelfCollider, bubble.SelfImage, bubble.BubbleHolder) = (go.AddComponent<BoxCollider2D>(), go.AddComponent<Image>(), ExampleLevel.Child(ui, "Giver"));
            bubble.BubbleHolder.transform.position = Vector3.one;
            bubble.ExclamationImage = ExampleLevel.Child(bubble.BubbleHolder, "!").AddComponent<Image>();
            bubble.ImageHolder = ExampleLevel.Child(go, "Frame");
            bubble.CompleteButton = bubble.ImageHolder.AddComponent<Button>();
            (bubble.NeedRow, bubble.IncomeRow) = (ExampleLevel.Child(bubble.ImageHolder, "Need"), ExampleLevel.Child(bubble.ImageHolder, "Income"));
            foreach (var row in new[] { bubble.NeedRow, bubble.IncomeRow })
            {
                row.AddComponent<Text>();
                ExampleLevel.Child(row, "Cell").AddComponent<Image>().gameObject.AddComponent<Text>();
            }
            go.AddComponent<MouseEvents>();
            bubble.BubbleHolder.AddComponent<MouseEvents>();
            var sign = ui.AddComponent<WeatherIndicator>();
            sign.Icon = ui.AddComponent<Image>();
            quests = Set(ui.AddComponent<QuickQuestController>(), ("weatherIndicator", sign), ("quickQuestBubble", bubble), ("quests", new List<QuestData>
            {
                new QuestData { questGiverSprite = a, requiredResources = new ResourceList { [L.Wood] = 3 }, rewardResources = new ResourceList { [L.Gold] = 2 }, IsRepeatable = true },
                new QuestData { questGiverSprite = b, requiredResources = new ResourceList { [L.Food] = 1 }, rewardResources = new ResourceList() }
            }));
            bubble.CompleteButton.onClick.AddListener(quests.QuestButtonActivate);
            ui.GetComponent<WeatherController>().OnWeatherEnded.AddListener(() => weathersEnded++);
        });
        bool Open() => bubble.SelfImage.enabled && bubble.ImageHolder.activeSelf && bubble.SelfCollider.enabled;
        Assert.Equal(Vector3.one, bubble.transform.position);
        EngineHost.Click(bubble.BubbleHolder);
        EngineHost.Click(bubble.gameObject);
        Assert.True(Open());
        EngineHost.Click(null);
        Assert.False(Open() || bubble.ImageHolder.activeSelf);

        // The counts, "!" where red, then the button and the exclamation mark.
        var cells = new[] { bubble.NeedRow, bubble.IncomeRow }.Select(row => row.GetComponentsInChildren<Text>(true)[1]);
        string Shown() => string.Join(" ", cells.Select(t => t.text + (t.color.g == 0 ? "!" : ""))) + $" {bubble.CompleteButton.interactable} {bubble.ExclamationImage.gameObject.activeSelf}";
        quests.StartNewQuest();
        Assert.Equal((a, "3! 2 False False"), (Level.GetComponent<Image>().sprite, Shown()));
        Assert.Equal(new[] { L.Wood, L.Gold }, cells.Select(t => t.GetComponent<Image>().sprite));
        Level.AddResources(new ResourceList { [L.Wood] = 3 });
        Assert.Equal("3 2 True True", Shown());
        bubble.CompleteButton.onClick.Invoke();
        bubble.CompleteButton.onClick.Invoke();
        Assert.Equal((0, 2, 1, "3! 2 False False"), (Held(L.Wood), Held(L.Gold), weathersEnded, Shown()));
        var givers = Enumerable.Range(0, 3).Select(_ => { quests.StartNewQuest(); return Level.GetComponent<Image>().sprite; });
        Assert.Equal(new[] { b, a, a }, givers.ToList());
        EngineHost.SetField(quests, "quests", new List<QuestData>());
        quests.StartNewQuest();
        Assert.Equal((false, 2), (quests.isQuestActive, weathersEnded));
    }

    [Fact]
    public void MaryCastsEachTimeHerTimerRunsOutThatPausesWhileTheCastleIsWorked()
    {
        InteractableObject castle = null;
        Animator mary = null;
        var fired = new List<int>();
        StartLevel(() =>
        {
            var help = new[] { 1, 2 }.Select(_ => new StateData { WorkTime = 2, RequiredWorkers = { new RequiredWorker() } }).ToArray();
            castle = ExampleLevel.AddObject<QuestWorkerController>("Castle", "", L.Crossing, -1, help);
            mary = castle.gameObject.AddComponent<Animator>();
            var quest = Set(castle.gameObject.AddComponent<MarysCastleQuest>(), ("mary", castle.gameObject.AddComponent<MaryRunAndCast>()),
                ("timer", ExampleLevel.Child(castle.gameObject, "Timer").AddComponent<CountDownTimer>()), ("timeToCycle", 2f), ("animationTime", 0.5f));
            quest.OnFirstAblilityActivated.AddListener(() => fired.Add(1));
            quest.OnSecondAblilityActivated.AddListener(() => fired.Add(2));
        });
        EngineHost.Click(castle.gameObject);
        Assert.True(EngineHost.RunUntil(() => Worker.StateMachine.CurrentState is WorkingState));
        EngineHost.Frame(110);
        Assert.Null(EngineHost.AnimatorState(mary));
        Assert.True(EngineHost.RunUntil(() => EngineHost.AnimatorState(mary) == "run_and_cast", 70));
        Assert.Empty(fired);
        EngineHost.Frame(31);
        Assert.Equal(new[] { 1 }, fired);
        EngineHost.Frame(150);
        Assert.Equal(new[] { 1, 2 }, fired);
        castle.CurrentStateData.Transition.AddProgress(2);
        Assert.False(castle.transform.Find("Timer").gameObject.activeSelf);
    }

    [Fact]
    public void TheWaterSpellFreezesEveryLakeForTheCastDurationAndALakeInTransitionStartsOver()
    {
        FreezeWaterSpell spell = null;
        InteractableObject[] lakes = null;
        StartLevel(() =>
        {
            spell = ExampleLevel.AddObject("Altar", "", L.Yard, -1, new StateData { StateName = "cast_duration", WorkTime = 2 }).gameObject.AddComponent<FreezeWaterSpell>();
            lakes = new[] { 1, 2 }.Select(_ => ExampleLevel.AddObject("Lake", "", L.Forest, -1,
                new StateData { WorkTime = 4, ManualStart = true, RequiredWorkers = { new RequiredWorker { WorkerType = E_PEOPLE_TYPE.E_TIME } } })).ToArray();
            lakes.ToList().ForEach(lake => lake.gameObject.tag = "FrozenLake");
        });
        lakes[1].ActivateManualTimeState();
        EngineHost.Frame(60);
        spell.Activate();
        Assert.All(lakes, lake => Assert.Equal(2, lake.CurrentStateData.WorkTime));
        EngineHost.Frame(30);
        Assert.All(lakes, lake => Assert.Equal(0.25f, lake.CurrentStateData.Transition.Progress, 2));
        EngineHost.Frame(91);
        Assert.All(lakes, lake => Assert.Null(lake.CurrentStateData));
    }

    [Fact]
    public void TrainsAreOffTillActivatedAndTheAwardComesWhenEveryTrainHasReported()
    {
        var sprites = new[] { new Sprite(), new Sprite(), new Sprite() };
        var trains = new List<Collider2D>();
        LoadLevel(() =>
        {
            var award = Set(Level.gameObject.AddComponent<AwardsInterface>(), ("_award", AwardType.WOOD_X));
            var activator = Level.gameObject.AddComponent<TrainActivatorController>();
            foreach (var train in new[] { L.Tree, L.House })
            {
                trains.Add(train.gameObject.AddComponent<BoxCollider2D>());
                var trigger = train.gameObject.AddComponent<StateFinishedTrigger>();
                trigger.TargetObject = train;
                trigger.OnTriggered.AddListener(activator.CheckAchievement);
            }
            Set(activator, ("_trains", trains), ("_awardsInterface", award));
            Level.OnLevelStarted.AddListener(activator.ActivateTrains);
            EngineHost.Validate(Set(L.Tree.gameObject.AddComponent<TrainSpriteSwapper>(), ("_type", TrainPartType.Tender),
                ("_trainSprites", sprites.Select(s => new TrainSprite { _destroy = s, _repair = sprites[0] }).ToList()),
                ("_breakState", L.Tree.gameObject.AddComponent<SpriteRenderer>()), ("_repairState", L.House.gameObject.AddComponent<SpriteRenderer>())));
            var rail = new GameObject("Rail");
            EngineHost.Validate(Set(rail.AddComponent<RailController>(), ("_spriteRenderer", rail.AddComponent<SpriteRenderer>()), ("_type", RailType.Piece_0), ("_sprites", sprites.ToList())));
        });
        Assert.Equal((sprites[1], sprites[1], sprites[0], "Tender", "Tender"), (Object.FindObjectOfType<RailController>().GetComponent<SpriteRenderer>().sprite,
            L.Tree.GetComponent<SpriteRenderer>().sprite, L.House.GetComponent<SpriteRenderer>().sprite, L.Tree.gameObject.name, L.Tree.NameTitle));
        Assert.DoesNotContain(trains, t => t.enabled);
        EngineHost.RunUntil(() => L.Units.GetWorkers().Count > 0);
        EngineHost.Click(null);
        Assert.All(trains, t => Assert.True(t.enabled));
        L.Tree.CurrentStateData.Transition.AddProgress(2);
        Assert.False(Profiles.IsAwardCompleted(AwardType.WOOD_X));
        L.House.CurrentStateData.Transition.AddProgress(3);
        Assert.True(Profiles.IsAwardCompleted(AwardType.WOOD_X));
    }

    private static UnityEvent On(UnityAction call)
    {
        var e = new UnityEvent();
        e.AddListener(call);
        return e;
    }

    [Fact]
    public void TheSceneHelpersCountClicksSwapSpritesPickAnimationsAndShowTheirParts()
    {
        var sprites = new[] { new Sprite(), new Sprite() };
        GameObject lever = null;
        StartGame(firstScene: () =>
        {
            lever = new GameObject("Lever");
            var changer = Set(lever.AddComponent<SpriteChanger>(), ("sprites", sprites.ToList()));
            var trigger = Set(lever.AddComponent<MultipleManualEventTrigger>(), ("countToDone", 2), ("onComplete", On(() => changer.SetSprite(1))));
            Set(lever.AddComponent<OnMouseEventHolder>(), ("OnMouseUpEvent", On(trigger.DecCounter)));
            lever.AddComponent<SpriteRenderer>();
            EngineHost.AddStateBehaviour(lever.AddComponent<Animator>(), "idle", new RandomNextAnimation { probabilities = { 0, 2, 0 } });
            ExampleLevel.Child(lever, "bg_3d").SetActive(false);
            lever.AddComponent<BG>();
            Set(lever.AddComponent<\u0421utSceneKostyl>(), ("_particleSystem", lever.AddComponent<ParticleSystem>()));
        });
        Assert.True(lever.GetComponent<ParticleSystem>().isPlaying);
        EngineHost.Frame();
        Assert.True(lever.transform.Find("bg_3d").gameObject.activeSelf);
        var renderer = lever.GetComponent<SpriteRenderer>();
        EngineHost.Click(lever);
        Assert.Null(renderer.sprite);
        EngineHost.Click(lever);
        Assert.Equal(sprites[1], renderer.sprite);
        lever.GetComponent<SpriteChanger>().SetSprite(2);
        Assert.Equal(sprites[1], renderer.sprite);
        lever.GetComponent<SpriteChanger>().SetSprite(sprites[0]);
        Assert.Equal(sprites[0], renderer.sprite);
        var animator = lever.GetComponent<Animator>();
        for (var i = 0; i < 20; i++)
        {
            animator.Play("idle");
            Assert.Equal(2, EngineHost.AnimatorInteger(animator, "transitionIndex"));
        }
    }
}
