/*
 * Checks that profile bonuses and equipment bonuses change a level's values: work times, prices,
 * attack radii, cycle lengths, walking speeds and the time freeze. Each test activates its bonuses
 * and builds its objects inside the callback given to StartLevel, then compares what it reads
 * afterwards with known starting values. The helpers give every state the same base, a work time
 * of 10 and a price of 30 in each resource, so every expected number can be read as a change from
 * that base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using game;
using Interactable;
using UnityEngine;
using Xunit;

public class BonusTests : LevelTest
{
    /// <summary>
    /// Every state gets a work time of 10, one required worker and a price of 30 in each of the
    /// four resources, the base that the price and time expectations start from.
    /// </summary>
    static StateData State(string name) => new StateData { StateName = name, WorkTime = 10, RequiredWorkers = { new RequiredWorker() }, Price = { Resources = new ResourceList(30, 30, 30, 30) } };

    /// <summary>
    /// This helper named Object hides UnityEngine.Object inside the class, which is why the tests
    /// write UnityEngine.Object in full.
    /// </summary>
    static InteractableObject Object(string name, string tag, params string[] states) => ExampleLevel.AddObject(name, tag, null, -1, states.Select(State).ToArray());

    static float WorkTime(InteractableObject o, string state) => o.StatesApi.GetStateByName(state).WorkTime;

    /// <summary>
    /// The price is read once per base resource, in ResourceList.BaseResources order, so an
    /// untouched price reads 30, 30, 30, 30.
    /// </summary>
    static int[] Price(InteractableObject o, string state) => ResourceList.BaseResources.Select(r => o.StatesApi.GetStateByName(state).Price.Resources[r]).ToArray();

    [Fact]
    public void EveryActiveLevelBonusChangesItsObjectsAtTheStart()
    {
        var states = new[] { "cooldown", "cast_duration", "activate", "free", "water", "open", "build", "workshop", "buff" };
        var o = new Dictionary<string, InteractableObject>();
        SpellCycle negative = null;
        StartLevel(() =>
        {
            // Every BonusTypes value is activated, so each object below meets whichever bonus aims
            // at its tag or component.
            foreach (BonusTypes bonus in Enum.GetValues(typeof(BonusTypes)))
            {
                Profiles.ActivateBonus(bonus);
            }
            foreach (var tag in new[] { "field", "altar", "boiler_of_growth", "trap", "fire", "spirit_flame", "chest", "bridge_magic", "workshop", "mill", "tower", "tent", "book" })
            {
                // Each tag gets an object holding all nine states, so any of them can be checked
                // on it.
                o[tag] = Object(tag, tag, states);
            }
            o["mill"].gameObject.AddComponent<YankeeBuilding>().WorkCycleLength = 10;
            o["tower"].gameObject.AddComponent<TowerWeapon>().AttackRadius = 4;
            o["tent"].gameObject.AddComponent<MilitaryTent>().AttackRadius = 4;
            o["book"].gameObject.tag = "BoostedBySpellbook";
            o["book"].gameObject.AddComponent<AddBookBuffState>().BuffStateName = "buff";
            negative = new GameObject { tag = "NegativeEffect" }.AddComponent<SpellCycle>();
            negative.CycleLength = 20;
            foreach (WeatherTypes type in Enum.GetValues(typeof(WeatherTypes)))
            {
                L.Config.WeatherCycles.Add(new WeatherCycle { Type = type, WeatherCycleLength = 30 });
            }
        });
        // Against the base of 10: the field's cooldown drops to 9, the altar's cast duration rises
        // to 11, the chest's open halves to 5, the workshop drops to 9 and the book's buff rises
        // to 12.5, while the field's open stays 10, so a bonus changes only the state it aims at.
        Assert.Equal(new[] { 9f, 11, 5, 9, 12.5f, 10 }, new[] { WorkTime(o["field"], "cooldown"), WorkTime(o["altar"], "cast_duration"), WorkTime(o["chest"], "open"), WorkTime(o["workshop"], "workshop"), WorkTime(o["book"], "buff"), WorkTime(o["field"], "open") });
        // The mill's cycle goes from 10 to 9, both attack radii from 4 to 6 and the negative
        // spell's cycle from 20 to 18.
        Assert.Equal(new[] { 9f, 6, 6, 18, 70 }, new[] { o["mill"].GetComponent<YankeeBuilding>().WorkCycleLength, o["tower"].GetComponent<TowerWeapon>().AttackRadius, o["tent"].GetComponent<MilitaryTent>().AttackRadius, negative.CycleLength, L.Timer.GoldTime });
        // Only the first resource of the boiler's activate price moves, from 30 to 10.
        Assert.Equal(new[] { 10, 30, 30, 30 }, Price(o["boiler_of_growth"], "activate"));
        // The trap's free price loses 10 in its first and fourth resources, and the altar's
        // activate only in its fourth.
        Assert.Equal(new[] { 20, 30, 30, 20 }, Price(o["trap"], "free"));
        Assert.Equal(new[] { 30, 30, 30, 20 }, Price(o["altar"], "activate"));
        Assert.All(new[] { Price(o["fire"], "water"), Price(o["spirit_flame"], "water"), Price(o["bridge_magic"], "build") }, p => Assert.Equal(new[] { 30, 30, 30, 20 }, p));
        // Every weather cycle, added at 30, is expected at 25.
        Assert.Equal(new[] { 25f, 25, 25 }, L.Config.WeatherCycles.Select(w => w.WeatherCycleLength));
    }

    [Fact]
    public void SpeedBonusesChangeHowFastTheirUnitsWalkAndTheSandwatchLasts()
    {
        Wolf wolf = null;
        StartLevel(() =>
        {
            foreach (var bonus in new[] { BonusTypes.WORKER_SPEED_UP, BonusTypes.SKELETON_WOLF_SPEED_DOWN, BonusTypes.FREEZE_TIME_UP })
            {
                Profiles.ActivateBonus(bonus);
            }
            AddWorker<Worker>("Human", E_PEOPLE_TYPE.E_HUMAN);
            wolf = Enemy<Wolf>(L.Door);
        });
        var human = L.Units.GetWorkerByType(E_PEOPLE_TYPE.E_HUMAN);
        var bonuses = Level.BonusesController;
        // The human walks with a bonus of 10, the default worker with none and the wolf with -10.
        Assert.Equal((10f, 0f, -10f), (bonuses.GetCharacterSpeedBonus(human.CharacterController), bonuses.GetCharacterSpeedBonus(Worker.CharacterController), bonuses.GetCharacterSpeedBonus(wolf.CharacterController)));
        human.StateMachine.SetState(new MoveToPointState(human.CharacterController, L.Forest, 0, false));
        Worker.StateMachine.SetState(new MoveToPointState(Worker.CharacterController, L.Forest, 0, false));
        // After 21 frames the human has reached the forest while the default worker is still on
        // the way, at an x of about 0.7.
        EngineHost.Frame(21);
        Assert.Equal((L.Forest.transform.position, 0.7f), (human.transform.position, (float)Math.Round(Worker.transform.position.x, 1)));

        Level.AddResources(new ResourceList { [L.Mana] = 1 });
        Level.ApplyTimeFreeze(L.Mana);
        var time = L.Timer.GameMainTimer;
        // With the freeze applied, the main timer must read the same after 24 * 60 frames.
        EngineHost.Frame(24 * 60);
        Assert.Equal(time, L.Timer.GameMainTimer);
    }

    [Fact]
    public void EquipmentBonusesChangeTheLevelOnlyWhileTheirEquipmentIsActive()
    {
        InteractableObject anvil = null, rock = null, button = null;
        SpellCycle silence = null;
        StartLevel(() =>
        {
            foreach (var equipment in new[] { EquipmentBonuses.ANTI_SPELL_AURA_REDUCE, EquipmentBonuses.ANVIL_SPEED_UP, EquipmentBonuses.ATTACK_PRICE_REDUCE, EquipmentBonuses.BIG_GREMLIN_DESTROY_STONE })
            {
                Profiles.ActiveEquipmentBonus(equipment);
            }
            // ButtonPressFree is configured but not activated, so the button's price stays 30 in
            // each resource.
            L.Config.EquipmentBonuses.AddRange(new EquipmentBonus[] { new AntiSpellAuraReduce(), new AnvilSpeedUp(), new AttackPriceReduce(), new BigGremlinDestroyStone(), new ButtonPressFree() });
            anvil = Object("anvil", "Anvil", "forge");
            rock = Object("rock", "BigGremlinDestroy", "break");
            button = Object("button", "button", "activate");
            silence = new GameObject { tag = "SilenceAltarCast" }.AddComponent<SpellCycle>();
            silence.CycleLength = 30;
            var spawn = new GameObject("Spawn").AddComponent<EnemySpawnPoint>();
            spawn.transform.position = L.Yard.transform.position;
            spawn.EnemyPrefab = EngineHost.Asset(() => Enemy<Wolf>(L.Door).gameObject);
            // The spawned wolf's target price starts at 25 and 5 in its first two resources.
            spawn.EnemyPrefab.GetComponent<Wolf>().Config.SetTargetPrice = new ResourceList(25, 5, 0, 0);
            UnityEngine.Object.Instantiate(spawn);
        });
        // The anvil's forge and the rock's break halve from 10 to 5, and the silence cycle falls
        // from 30 to 20.
        Assert.Equal(new[] { 5f, 5, 20 }, new[] { WorkTime(anvil, "forge"), WorkTime(rock, "break"), silence.CycleLength });
        Assert.Equal(new[] { 30, 30, 30, 30 }, Price(button, "activate"));
        var wolf = UnityEngine.Object.FindObjectOfType<Wolf>();
        Assert.Equal(L.Yard.transform.position, wolf.transform.position);
        // The attack price cut takes 25 to 15 and 5 to 0, so the reduction stops at zero.
        Assert.Equal(new[] { 15, 0, 0, 0 }, ResourceList.BaseResources.Select(r => wolf.Config.SetTargetPrice[r]));
    }
}
