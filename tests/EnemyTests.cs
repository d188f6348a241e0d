/*
 * Tests that each kind of enemy in the example level behaves as the game expects: which workers it
 * claims, scares, stuns, infects or charms, how a hero fights it, and how it reacts to clicks,
 * bonuses and spells. Each test builds its enemies and objects inside the callback given to
 * StartLevel, then steps the engine with EngineHost.Frame and EngineHost.RunUntil, asserting that
 * RunUntil returns true. Many tests first let 70 frames pass before clicking an enemy or reading
 * its claims. The helpers make the level's worker stay at the tree, build the holder object that
 * stun and stone effects leave, and state when the worker's work counts as dropped.
 */
using System.Collections.Generic;
using System.Linq;
using game;
using Interactable;
using UnityEngine;
using Xunit;

public class EnemyTests : LevelTest
{
    /// <summary>
    /// The holder is built as an asset at the door, with one state needing one worker; enemies and
    /// the level use it as the object that appears where a worker is stunned or turned to stone.
    /// </summary>
    InteractableObject Holder() => EngineHost.Asset(() => ExampleLevel.AddObject("Holder", "holder", L.Door, -1, new StateData { RequiredWorkers = { new RequiredWorker() } }));

    // The worker works at the tree, for long.
    void WorkAtTheTree()
    {
        // A work time of 100 keeps the worker in WorkingState long enough for an enemy to find it
        // there.
        L.Tree.CurrentStateData.WorkTime = 100;
        EngineHost.Click(L.Tree.gameObject);
        Assert.True(EngineHost.RunUntil(() => Worker.StateMachine.CurrentState is WorkingState));
    }

    Vampire Vampire(Point at)
    {
        // A vision of 10 lets the vampire see the worker from anywhere in the level, and speed 2
        // shortens its flights.
        var vampire = Enemy<Vampire>(at, vision: 10);
        vampire.CharacterController.Speed = 2;
        // The private bag field is filled with an empty object, which the vampire needs when it
        // carries a worker off.
        EngineHost.SetField(vampire, "bag", new GameObject("Bag"));
        return vampire;
    }

    /// <summary>
    /// Work counts as dropped only when both hold: the worker has no target and the tree's
    /// WorkerController no longer reports work in progress.
    /// </summary>
    bool IsWorkDropped => Worker.Target == null && !L.Tree.GetComponent<WorkerController>().IsWorkInProgress;

    [Fact]
    public void AClickedEnemyIsFoughtByTheHeroThatComesAndIsDefeated()
    {
        Wolf wolf = null;
        var defeated = new List<IEnemy>();
        StartLevel(() =>
        {
            AddWorker<Hero>("Hero", E_PEOPLE_TYPE.E_HERO);
            wolf = Enemy<Wolf>(L.Forest);
            wolf.CharacterController.Speed = 1;
            // The wolf costs 4 food to target; the level starts with 10 food, the count the next
            // assertion expects.
            wolf.Config.SetTargetPrice = new ResourceList { [L.Food] = 4 };
            Level.OnEnemyDefeated.AddListener(defeated.Add);
        });
        // This click comes before 70 frames have passed, and the food staying at 10 shows that it
        // neither targets the wolf nor charges its price.
        EngineHost.Click(wolf.gameObject);
        Assert.Equal(10, Held(L.Food));
        EngineHost.Frame(70);
        Assert.Contains(wolf, L.Units.GetActiveEnemies());
        // Two clicks after the wake-up still take 4 food only once, leaving 6, so clicking an
        // enemy that is already targeted costs nothing more.
        EngineHost.Click(wolf.gameObject);
        EngineHost.Click(wolf.gameObject);
        Assert.Equal(6, Held(L.Food));
        var hero = (Worker)L.Units.GetWorkerByType(E_PEOPLE_TYPE.E_HERO);
        Assert.Same(wolf, hero.Target);
        Assert.True(EngineHost.RunUntil(() => hero.StateMachine.CurrentState is FightingState));
        // The wolf counts as gone once its object is destroyed, because a destroyed engine object
        // compares as false.
        Assert.True(EngineHost.RunUntil(() => !wolf));
        Assert.Single(defeated);
        Assert.Empty(L.Units.GetActiveEnemies());
        // A defeat fires OnEnemyDefeated once, clears the active enemies and raises the
        // defeated-enemies collectable to 1.
        Assert.Equal(1, Profiles.GetCollectable(AwardCollectableType.ENEMIES_X_DEFEATED));
        Assert.True(EngineHost.RunUntil(() => hero.IsFree));
    }

    [Fact]
    public void AWolfChasesAWorkingWorkerThatNoOtherWolfClaimedAndScaresIt()
    {
        Wolf first = null, second = null;
        StartLevel(() =>
        {
            first = Enemy<Wolf>(L.Crossing, vision: 10);
            second = Enemy<Wolf>(L.Door, vision: 10);
        });
        EngineHost.Frame(70);
        // Both wolves are frozen so neither walks off while the worker starts working; the claims
        // are then read with the wolves standing still.
        first.Freeze(100);
        second.Freeze(100);
        WorkAtTheTree();
        // Only the first wolf claims the working worker; the second finds it already taken.
        Assert.Same(Worker, first.GetWorkerTarget());
        Assert.Null(second.GetWorkerTarget());
        // Releasing a worker that this wolf never claimed leaves everything unchanged.
        second.ReleaseWorkerTarget(Worker);
        Assert.Null(second.GetWorkerTarget());
        Object.Destroy(first.gameObject);
        // One frame after the first wolf is destroyed, its claim is free and the second wolf takes
        // the worker.
        EngineHost.Frame();
        Assert.Same(Worker, second.GetWorkerTarget());
        second.ReleaseWorkerTarget(Worker);
        second.CharacterController.Speed = 2;
        // With its claim released and a speed of 2, the second wolf goes back to its main
        // behaviour and walks to the forest, where it scares the worker off its work.
        second.GoToMainState();
        Assert.True(EngineHost.RunUntil(() => IsWorkDropped));
        Assert.Equal(L.Forest, second.CharacterController.CurrentRoadPoint);
        second.Freeze(100);
        // The wolf is frozen again and the worker sent back to the tree, so the wolf claims it
        // once more.
        WorkAtTheTree();
        Assert.Same(Worker, second.GetWorkerTarget());
    }

    [Fact]
    public void AWerewolfCursesAndScaresTheWorkersInItsZoneAndFreesItsClaimOnReset()
    {
        Werewolf werewolf = null, other = null;
        StartLevel(() =>
        {
            werewolf = Enemy<Werewolf>(L.Forest, threat: 1, vision: 10);
            other = Enemy<Werewolf>(L.Door, vision: 10);
        });
        EngineHost.Frame(70);
        werewolf.Freeze(100);
        other.Freeze(100);
        WorkAtTheTree();
        Assert.Same(Worker, werewolf.GetWorkerTarget());
        Assert.Null(other.GetWorkerTarget());
        // Reset on the claiming werewolf hands the worker straight to the other werewolf, without
        // waiting for a frame.
        werewolf.Reset();
        Assert.Same(Worker, other.GetWorkerTarget());
        EngineHost.Frame();
        // One frame later the worker carries a WerewolfEffect and the werewolf plays its animated
        // scare, after which the worker drops its work.
        Assert.True(Worker.CharacterController.HasActiveEffect(typeof(WerewolfEffect)));
        Assert.IsType<EnemyAnimatedScareState>(werewolf.CharacterController.StateMachine.CurrentState);
        Assert.True(EngineHost.RunUntil(() => IsWorkDropped));
    }

    [Fact]
    public void AWerewolfHoldsOneClaimAtATimeAndFreesItWhenItReachesItsWorker()
    {
        Werewolf werewolf = null, other = null;
        StartLevel(() =>
        {
            werewolf = Enemy<Werewolf>(L.Crossing, vision: 10);
            other = Enemy<Werewolf>(L.Door, vision: 10);
        });
        EngineHost.Frame(70);
        other.Freeze(100);
        WorkAtTheTree();
        // GoToMainState, Freeze and GoToMainState again leave the werewolf walking at speed 2
        // toward the worker it claimed.
        werewolf.GoToMainState();
        werewolf.Freeze(100);
        werewolf.CharacterController.Speed = 2;
        werewolf.GoToMainState();
        // Once the werewolf reaches the forest it is frozen there, and the frozen other werewolf
        // now holds the worker, so reaching a worker frees the first claim.
        Assert.True(EngineHost.RunUntil(() => werewolf.CharacterController.CurrentRoadPoint == L.Forest));
        werewolf.Freeze(100);
        Assert.Same(Worker, other.GetWorkerTarget());
    }

    [Fact]
    public void AVampireInfectsAWorkerItSeesAndFliesItToTheGoblinBase()
    {
        Vampire vampire = null;
        GoblinBase goblins = null;
        StartLevel(() =>
        {
            vampire = Vampire(L.Yard);
            goblins = new GameObject("Goblins").AddComponent<GoblinBase>();
            // The goblin base stands at (6, 0, 0); the captured worker is expected to end up on
            // exactly that point.
            goblins.transform.position = new Vector3(6, 0, 0);
        });
        EngineHost.Click(L.Tree.gameObject);
        Assert.True(EngineHost.RunUntil(() => Worker.IsInfected));
        // Right after infecting, the vampire is in its bite cooldown.
        Assert.True(vampire.IsBiteCooldown);
        // RunUntil is given 1200 here, a larger limit than the default, for the vampire to fly the
        // worker off and disappear.
        Assert.True(EngineHost.RunUntil(() => !vampire, 1200));
        Assert.Equal(new[] { Worker }, goblins.CapturedWorkers);
        Assert.Equal(goblins.transform.position, Worker.transform.position);
        Assert.True(IsWorkDropped);
    }

    [Fact]
    public void OnlyOneOfTwoVampiresCatchesAWorkerAndItLeavesTheActiveEnemies()
    {
        GoblinBase goblins = null;
        StartLevel(() =>
        {
            Vampire(L.Yard);
            Vampire(L.Crossing);
            goblins = new GameObject("Goblins").AddComponent<GoblinBase>();
        });
        EngineHost.Click(L.Tree.gameObject);
        Assert.True(EngineHost.RunUntil(() => goblins.CapturedWorkers.Count > 0, 1200));
        // After the first capture, another 300 frames pass so that the second vampire has time to
        // catch the worker too; the base must still hold a single worker.
        EngineHost.Frame(300);
        Assert.Equal(new[] { Worker }, goblins.CapturedWorkers);
        // The vampire that delivered its worker is no longer an active enemy, leaving one.
        Assert.Single(L.Units.GetActiveEnemies());
    }

    [Fact]
    public void AScorpionStunsAWorkerInItsZoneUntilItsHolderIsWorked()
    {
        // The scorpion's stun prefab is the holder, so stunning the worker leaves a holder where
        // the worker stands.
        StartLevel(() => Enemy<Scorpion>(L.Forest, threat: 1).StunPrefab = Holder());
        EngineHost.Click(L.Tree.gameObject);
        Assert.True(EngineHost.RunUntil(() => Worker.StateMachine.CurrentState is WorkerStonedState));
        Assert.True(IsWorkDropped);
        // Exactly one holder is expected to exist in the level.
        var holder = Object.FindObjectsOfType<InteractableObject>().Single(o => o.Tag == "holder");
        Assert.Equal(Worker.transform.position, holder.transform.position);
        // One unit of progress on the holder's transition completes its only state; two frames
        // later the holder is destroyed and the worker becomes free again.
        holder.CurrentStateData.Transition.AddProgress(1);
        EngineHost.Frame(2);
        Assert.False(holder);
        Assert.True(EngineHost.RunUntil(() => Worker.IsFree));
    }

    [Fact]
    public void ALivingScrollScaresAWorkerInItsZoneWithItsAnimation()
    {
        LivingScroll scroll = null;
        StartLevel(() => scroll = Enemy<LivingScroll>(L.Crossing, threat: 1));
        EngineHost.Click(L.Tree.gameObject);
        Assert.True(EngineHost.RunUntil(() => scroll.CharacterController.StateMachine.CurrentState is EnemyAnimatedScareState));
        Assert.True(EngineHost.RunUntil(() => IsWorkDropped));
        // After its scare the scroll returns to patrolling.
        Assert.True(EngineHost.RunUntil(() => scroll.CharacterController.StateMachine.CurrentState is EnemyPatrolState));
    }

    [Fact]
    public void ASpiritTurnsAWorkerThatItSeesToStone()
    {
        StartLevel(() =>
        {
            Enemy<Spirit>(L.Yard, vision: 10);
            // The level's stone prefab is the holder, and a single holder appears once the spirit
            // turns the worker to stone.
            Level.StonedInteractablePrefab = Holder();
        });
        EngineHost.Click(L.Tree.gameObject);
        Assert.True(EngineHost.RunUntil(() => Worker.StateMachine.CurrentState is WorkerStonedState));
        Assert.Single(Object.FindObjectsOfType<InteractableObject>().Where(o => o.Tag == "holder"));
    }

    [Fact]
    public void ATumbleweedKicksWorkersHomeAndAFighterHoldsIt()
    {
        Tumbleweed tumbleweed = null;
        var particles = new GameObject("Particles");
        StartLevel(() =>
        {
            AddWorker<Hero>("Hero", E_PEOPLE_TYPE.E_HERO);
            tumbleweed = Enemy<Tumbleweed>(L.Forest, threat: 1);
            // The private particle field is filled so the test can see whether the detention shows
            // its particles.
            EngineHost.SetField(tumbleweed, "_particleSystem", particles);
            // A detention time of 1 keeps the tumbleweed held only briefly, so the test can wait
            // for it to be targetable again.
            tumbleweed.DetentionTime = 1;
        });
        EngineHost.Click(L.Tree.gameObject);
        // The tumbleweed kicks the worker back to the door, and its work is dropped there.
        Assert.True(EngineHost.RunUntil(() => Worker.transform.position == L.Door.transform.position && IsWorkDropped));
        EngineHost.Frame(70);
        EngineHost.Click(tumbleweed.gameObject);
        Assert.True(EngineHost.RunUntil(() => tumbleweed.CharacterController.StateMachine.CurrentState is TumblewedDetainedState));
        // While detained, the particles are shown and the tumbleweed cannot be targeted; after the
        // detention ends it can be targeted again and patrols.
        Assert.True(particles.activeSelf && !tumbleweed.CanBeTarget());
        Assert.True(EngineHost.RunUntil(() => tumbleweed.CanBeTarget()));
        Assert.IsType<EnemyPatrolState>(tumbleweed.CharacterController.StateMachine.CurrentState);
    }

    [Fact]
    public void ALeopardIsOnlyAnActiveEnemyAndAPaperGolemWalksToTheEndOfItsGraph()
    {
        Leopard leopard = null;
        PaperGolem golem = null, idle = null;
        StartLevel(() =>
        {
            leopard = Enemy<Leopard>(L.Door);
            golem = new GameObject("Golem").AddComponent<PaperGolem>();
            golem.Speed = 2;
            // The golem's graph has two points, (2, 0, 0) and (2, 1.8, 0); the final assertion
            // expects it to stop on L.Yard, so the last point must be where L.Yard stands.
            golem.gameObject.AddComponent<Graph>().Points.AddRange(new[] { new GraphPoint { Point = new Vector3(2, 0, 0) }, new GraphPoint { Point = new Vector3(2, 1.8f, 0) } });
            // A golem without a graph is expected to stay in EmptyState.
            idle = new GameObject("Idle").AddComponent<PaperGolem>();
        });
        // The golems are not among the active enemies; only the leopard is, and the leopard has no
        // state at all.
        Assert.Equal(new CEnemy[] { leopard }, L.Units.GetActiveEnemies());
        Assert.Null(leopard.CharacterController.StateMachine.CurrentState);
        Assert.IsType<EmptyState>(idle.StateMachine.CurrentState);
        Assert.True(EngineHost.RunUntil(() => golem.transform.position == L.Yard.transform.position));
    }

    [Fact]
    public void TheFreezeSpellStopsEveryActiveEnemyForTheCastDuration()
    {
        Wolf wolf = null;
        FreezeEnemiesSpell spell = null;
        StartLevel(() =>
        {
            wolf = Enemy<Wolf>(L.Forest);
            // The altar's cast duration has a work time of 2; the freeze spell on it uses that
            // state.
            var altar = ExampleLevel.AddObject("Altar", "altar", L.Yard, -1, new StateData { StateName = "cast_duration", WorkTime = 2, RequiredWorkers = { new RequiredWorker() } });
            spell = altar.gameObject.AddComponent<FreezeEnemiesSpell>();
        });
        EngineHost.Frame(70);
        spell.Activate();
        Assert.IsType<EnemyFrozenState>(wolf.CharacterController.StateMachine.CurrentState);
        // The wolf is still frozen 110 frames after the cast and back in WolfBehaviorState 20
        // frames later, so the freeze ends between those two counts.
        EngineHost.Frame(110);
        Assert.IsType<EnemyFrozenState>(wolf.CharacterController.StateMachine.CurrentState);
        EngineHost.Frame(20);
        Assert.IsType<WolfBehaviorState>(wolf.CharacterController.StateMachine.CurrentState);
    }

    [Fact]
    public void AGoblinWaitsThenScaresAndAHeroHoldsItTillItRunsHome()
    {
        GoblinThief goblin = null;
        int scared = 0;
        StartLevel(() =>
        {
            AddWorker<Hero>("Hero", E_PEOPLE_TYPE.E_HERO);
            goblin = Enemy<GoblinThief>(L.Forest, threat: 1);
            goblin.gameObject.AddComponent<Collider>();
            goblin.Config.SetTargetPrice = new ResourceList { [L.Food] = 1 };
            (goblin.InitialDelay, goblin.CycleCooldown, goblin.DetentionTime) = (3, 5, 1);
            goblin.OnGoblinScared.AddListener(() => scared++);
        });
        WorkAtTheTree();
        EngineHost.Frame(60);
        // Sixty frames in, the goblin is still in its initial wait.
        Assert.IsType<GoblinThiefWaitState>(goblin.CharacterController.StateMachine.CurrentState);
        Assert.True(EngineHost.RunUntil(() => IsWorkDropped));
        EngineHost.Click(goblin.gameObject);
        Assert.True(EngineHost.RunUntil(() => goblin.CharacterController.StateMachine.CurrentState is GoblinDetainedState));
        // While detained, the goblin's collider is off, so it cannot be clicked through that
        // collider.
        Assert.False(goblin.collider.enabled);
        EngineHost.Click(goblin.gameObject);
        // The goblin's price of 1 food is taken once: 10 falls to 9 even though the goblin was
        // clicked twice.
        Assert.Equal(9, Held(L.Food));
        Assert.True(EngineHost.RunUntil(() => scared == 1));
        Assert.True(EngineHost.RunUntil(() => goblin.CharacterController.StateMachine.CurrentState is GoblinThiefWaitState));
        // Once it runs home, the goblin is waiting again at the forest, its collider is back on
        // and its first delay counts as passed.
        Assert.True(goblin.collider.enabled && goblin.FirstDelayPassed);
        Assert.Equal(L.Forest, goblin.CharacterController.CurrentRoadPoint);
    }

    [Fact]
    public void APumpkinHeadWakesAtItsTriggerThenPoisonsAndIsTargetedOnlyWithItsResource()
    {
        PumpkinHead pumpkin = null;
        int woken = 0;
        StartLevel(() =>
        {
            AddWorker<Hero>("Hero", E_PEOPLE_TYPE.E_HERO);
            pumpkin = Enemy<PumpkinHead>(L.Forest, threat: 1);
            pumpkin.gameObject.AddComponent<GameEventTrigger>();
            pumpkin.PropertyBlockHolder = pumpkin.gameObject.AddComponent<PropertyBlockHolder>();
            pumpkin.Interaction = pumpkin.gameObject.AddComponent<InteractionController>();
            (pumpkin.HiddenTex, pumpkin.ActiveTex) = (new Texture2D(), new Texture2D());
            (pumpkin.StartWithTrigger, pumpkin.StartDuration, pumpkin.AdditionalEffect) = (true, 1, PumpkinHead.PumpkinHeadAdditionalEffect.POISON);
            ExampleLevel.Child(pumpkin.gameObject, "poison_puff").AddComponent<ParticleSystem>();
            pumpkin.Config.SpecialRequirementsSprite = new Sprite();
            // Besides its price of 2 food, the pumpkin can be targeted only while the level holds
            // its special requirement sprite as a resource.
            pumpkin.Config.SetTargetPrice = new ResourceList { [L.Food] = 2 };
            pumpkin.OnWakeUp.AddListener(() => woken++);
        });
        EngineHost.Frame(70);
        Assert.Same(pumpkin.HiddenTex, pumpkin.PropertyBlockHolder.MainTex);
        // While asleep the pumpkin shows its hidden texture and its animator is stopped at speed
        // 0.
        Assert.Equal(0, pumpkin.CharacterController.Animator.speed);
        pumpkin.GetComponent<GameEventTrigger>().OnTriggerActivated.Invoke();
        // The trigger fires the wake-up; 62 frames later the active texture is shown and OnWakeUp
        // has been heard once.
        EngineHost.Frame(62);
        Assert.Same(pumpkin.ActiveTex, pumpkin.PropertyBlockHolder.MainTex);
        Assert.Equal(1, woken);
        EngineHost.Click(L.Tree.gameObject);
        // The poison shows as a SlowEffect on the worker, and the pumpkin's poison_puff child
        // plays its particles.
        Assert.True(EngineHost.RunUntil(() => Worker.CharacterController.HasActiveEffect(typeof(SlowEffect))));
        Assert.True(pumpkin.transform.Find("poison_puff").GetComponent<ParticleSystem>().isPlaying);
        // Without the special resource, clicking does not stop the pumpkin.
        EngineHost.Click(pumpkin.gameObject);
        Assert.False(pumpkin.IsStopped);
        // Resources are keyed by sprite, so one unit of the requirement sprite itself is added.
        Level.AddResources(new ResourceList { [pumpkin.Config.SpecialRequirementsSprite] = 1 });
        EngineHost.Click(pumpkin.gameObject);
        Assert.True(pumpkin.IsStopped);
        // With the resource held, the click stops the pumpkin and charges its price: 10 food less
        // 2 leaves 8.
        Assert.Equal(8, Held(L.Food));
    }

    [Fact]
    public void APumpkinHeadStunsAWorkerOnceAndNotTheHeroSentToFightIt()
    {
        PumpkinHead pumpkin = null;
        StartLevel(() =>
        {
            AddWorker<Hero>("Hero", E_PEOPLE_TYPE.E_HERO);
            pumpkin = Enemy<PumpkinHead>(L.Forest, threat: 1);
            pumpkin.PropertyBlockHolder = pumpkin.gameObject.AddComponent<PropertyBlockHolder>();
            pumpkin.Interaction = pumpkin.gameObject.AddComponent<InteractionController>();
            (pumpkin.StartDuration, pumpkin.AdditionalEffect) = (0, PumpkinHead.PumpkinHeadAdditionalEffect.STUN);
            Level.StunInteractablePrefab = Holder();
        });
        EngineHost.Click(L.Tree.gameObject);
        Assert.True(EngineHost.RunUntil(() => Worker.StateMachine.CurrentState is WorkerStonedState));
        var stun = Worker.StateMachine.CurrentState;
        EngineHost.Frame();
        // A frame later the worker is still in the same stun state object, so the stun is not
        // applied again.
        Assert.Same(stun, Worker.StateMachine.CurrentState);
        EngineHost.Click(pumpkin.gameObject);
        var hero = L.Units.GetWorkerByType(E_PEOPLE_TYPE.E_HERO);
        // The hero sent against the pumpkin reaches FightingState instead of being stunned.
        Assert.True(EngineHost.RunUntil(() => hero.StateMachine.CurrentState is FightingState));
    }

    [Fact]
    public void AMummyBlocksTheNearestFreeBuildingThatNoOtherMummyHolds()
    {
        Mummy first = null, second = null;
        YankeeBuilding mill = null;
        StartLevel(() =>
        {
            first = Enemy<Mummy>(L.Crossing);
            first.CharacterController.Speed = 2;
            second = Enemy<Mummy>(L.Door);
            mill = new GameObject("Mill").AddComponent<YankeeBuilding>();
            // The mill drops its resources at the yard, the point a mummy walks to in order to
            // block it.
            mill.ResourcesDropPoint.Point = L.Yard;
        });
        Assert.True(EngineHost.RunUntil(() => mill.IsBlocked));
        Assert.Equal(L.Yard, first.CharacterController.CurrentRoadPoint);
        // While the first mummy blocks the mill, the second finds no free building.
        Assert.Null(second.SetBuildingTarget());
        // Freezing the blocking mummy frees the mill at once, and the second mummy then picks it.
        first.Freeze(10);
        Assert.False(mill.IsBlocked);
        Assert.Same(mill, second.SetBuildingTarget());
    }

    [Fact]
    public void ASuccubusCharmsTheWorkersThatItSeesAfterItsCastAndItsBonusPauseTillItLeavesItsState()
    {
        Succubus succubus = null;
        StartLevel(() =>
        {
            Profiles.ActivateBonus(BonusTypes.SUCCUBUS_CHARM_SPEED_DOWN);
            succubus = Enemy<Succubus>(L.Yard, vision: 10);
            succubus.CharmCastingTime = 1;
        });
        // After 4 * 60 frames nobody is charmed yet; after 70 more the worker is charmed and waits
        // in its animation state.
        EngineHost.Frame(4 * 60);
        Assert.Empty(succubus.CharmedWorkers);
        EngineHost.Frame(70);
        Assert.Equal(new IWorker[] { Worker }, succubus.CharmedWorkers);
        Assert.IsType<WorkerAnimationWaitState>(Worker.StateMachine.CurrentState);
        // Reset clears the charmed list, and within 2 the worker is free again.
        succubus.Reset();
        Assert.Empty(succubus.CharmedWorkers);
        Assert.True(EngineHost.RunUntil(() => Worker.IsFree, 2));
    }

    [Fact]
    public void APenguinShowsItsRadarUnderTheMouseAndScaresAWorkerInReach()
    {
        Penguin penguin = null;
        StartLevel(() =>
        {
            penguin = Enemy<Penguin>(L.Forest);
            ExampleLevel.Child(penguin.gameObject, "radar_image").AddComponent<SpriteRenderer>().sprite = new Sprite();
            penguin.AttackRadius = 1;
        });
        EngineHost.Frame(70);
        var radar = penguin.transform.Find("radar_image").gameObject;
        // The expected scale of (2, 2, 1) is twice the attack radius of 1 in x and y, with sprites
        // one unit wide here; z stays 1.
        Assert.Equal(new Vector3(2, 2, 1), radar.transform.localScale);
        // A click with 1 on the penguin shows the radar, and a click with 1 on nothing hides it.
        EngineHost.Click(penguin.gameObject, 1);
        Assert.True(radar.activeSelf);
        EngineHost.Click(null, 1);
        Assert.False(radar.activeSelf);
        EngineHost.Click(L.Tree.gameObject);
        Assert.True(EngineHost.RunUntil(() => IsWorkDropped));
        // The scared worker is pushed past x = 2.5.
        Assert.True(Worker.transform.position.x > 2.5f);
    }

    [Fact]
    public void AShroomScaresTheWorkersInItsZone()
    {
        StartLevel(() => Enemy<Shroom>(L.Forest, threat: 1));
        EngineHost.Click(L.Tree.gameObject);
        Assert.True(EngineHost.RunUntil(() => IsWorkDropped));
    }

    [Fact]
    public void TheTigerBossBurnsInTheWifesTrapIsFoughtByAHeroClickedWhileItBurnsAndRunsOffWhenDefeated()
    {
        TigerBoss boss = null;
        GameObject fire = null, timer = null, end = null;
        int traps = 0;
        StartLevel(() =>
        {
            AddWorker<Hero>("Wife", E_PEOPLE_TYPE.E_WIFE);
            AddWorker<Hero>("Hero", E_PEOPLE_TYPE.E_HERO);
            boss = Enemy<TigerBoss>(L.Forest);
            // Only the wife can target the boss, and its special requirement is the level's gold.
            boss.Config.CanBeTargetedBy = E_PEOPLE_TYPE.E_WIFE;
            boss.Config.SpecialRequirementsSprite = L.Gold;
            (fire, timer, end) = (new GameObject("Fire"), new GameObject("Timer"), ExampleLevel.Child(L.Yard.gameObject, "End"));
            timer.AddComponent<CountDownTimer>();
            EngineHost.SetField(boss, "fireBlock", fire.transform);
            EngineHost.SetField(boss, "timer", timer.GetComponent<CountDownTimer>());
            EngineHost.SetField(boss, "onDeathPoint", end.transform);
            EngineHost.SetField(boss, "timeOnFire", 3f);
            boss.OnFireTrapActivated.AddListener(() => traps++);
        });
        var hero = L.Units.GetWorkerByType(E_PEOPLE_TYPE.E_HERO);
        // ClearSpecialRec removes the requirement and SetSpecialRec puts the gold back.
        boss.ClearSpecialRec();
        Assert.Null(boss.Config.SpecialRequirementsSprite);
        boss.SetSpecialRec();
        Assert.Same(L.Gold, boss.Config.SpecialRequirementsSprite);
        EngineHost.Frame(70);
        // A hero arriving at the boss now is only sent walking, not into a fight.
        boss.OnWorkerArrived(hero);
        Assert.IsType<MoveToPointState>(hero.StateMachine.CurrentState);
        EngineHost.Click(boss.gameObject);
        // The first click sends the wife, whose trap fires once and shows the fire and the timer.
        Assert.True(EngineHost.RunUntil(() => traps == 1));
        Assert.True(fire.activeSelf && timer.activeSelf);
        boss.CharacterController.Speed = 1;
        EngineHost.Click(boss.gameObject);
        // A second click, while the boss burns, sends the hero to fight it.
        Assert.True(EngineHost.RunUntil(() => hero.StateMachine.CurrentState is FightingState));
        Assert.True(EngineHost.RunUntil(() => boss.transform.position == L.Yard.transform.position));
        // Once defeated, the boss runs to its death point at the yard, the fire and timer are
        // hidden and no active enemies remain.
        Assert.False(fire.activeSelf || timer.activeSelf);
        Assert.Empty(L.Units.GetActiveEnemies());
    }
}
