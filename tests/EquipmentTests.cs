/*
 * Checks the equipment feature through the test host: a level's tree offering an item as income,
 * the equipment scene's panels, slots, clicks, drags, hover bubble and tutorial, and the map's
 * equipment button. The private helpers look up objects in the scene that E builds, by bonus, hero
 * and body part. Each lookup uses First, so it throws if the built scene has no match. OpenScene
 * seeds the shared profile before it moves to the equipment scene, and the tests then drive
 * buttons and pointer events directly and read the results back through the same helpers.
 */
using System.Linq;
using Game;
using game;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using static Game.BodyPart;
using static game.E_PEOPLE_TYPE;
using static game.EquipmentBonuses;

public class EquipmentTests : LevelTest
{
    /// <summary>
    /// xUnit creates a new test class instance for each test, so every test builds its scenes from
    /// a fresh ExampleEquipment.
    /// </summary>
    readonly ExampleEquipment E = new ExampleEquipment();

    /// <summary>
    /// Read through GameController.Instance on each use, so it gives the profile current after
    /// StartGame and CreateProfile rather than one captured before them.
    /// </summary>
    static IPlayerProfile Profile => GameController.Instance.Profile;

    /// <summary>
    /// The sprite configured for a bonus in E.Data; the tree income uses the same sprite as its
    /// resource key.
    /// </summary>
    Sprite Icon(EquipmentBonuses bonus) => E.Data.EquipmentData.First(e => e.Bonus == bonus).Icon;

    /// <summary>
    /// Income of the tree's "grow" state; in the first test an equipment icon is expected here next
    /// to wood.
    /// </summary>
    ResourceList TreeIncome => L.Tree.StatesApi.GetStateByName("grow").Income.Resources;

    /// <summary>
    /// The inventory cell of a bonus. The cell stays in the inventory while its View can be
    /// reparented onto a slot, as the click and drag tests check.
    /// </summary>
    Equipment Item(EquipmentBonuses bonus) => E.Inventory.CurrentEquipment.First(e => e.Bonus == bonus);

    GameObject View(EquipmentBonuses bonus) => Item(bonus).View.gameObject;

    /// <summary>
    /// First finds the character with the hero, then the holder on that character with the body
    /// part.
    /// </summary>
    EquipmentHolder Slot(E_PEOPLE_TYPE hero, BodyPart part) => E.Characters.Characters.First(c => c.Hero == hero).Holders.First(h => h.Part == part);

    Sprite SlotSprite(E_PEOPLE_TYPE hero, BodyPart part) => Slot(hero, part).GetComponent<UnityEngine.UI.Image>().sprite;

    /// <summary>
    /// Inventory children named "E_…", in sibling order, with "*" added to the active ones. For
    /// example {"E_HERO*","E_WIFE","E_GREMLIN"} means only the hero's panel is shown.
    /// </summary>
    string[] Panels => E.Inventory.transform.Children().Where(t => t.name.StartsWith("E_")).Select(t => t.name + (t.gameObject.activeSelf ? "*" : "")).ToArray();

    // Boots, gives the profile its items (those after None also put on) and opens the equipment scene.
    void OpenScene(System.Action build, params EquipmentBonuses[] owned)
    {
        StartGame();
        Profiles.CreateProfile("Ann");
        // Once None is seen, worn stays true (|=), so every later bonus is also activated. None
        // itself is never collected but is still passed to ActiveEquipmentBonus. For (ANVIL, None,
        // ANTI): ANVIL and ANTI are collected, and None and ANTI are activated.
        bool worn = false;
        foreach (var bonus in owned)
        {
            worn |= bonus == None;
            if (bonus != None)
            {
                Profile.SetEquipmentCollect(bonus);
            }
            if (worn)
            {
                Profiles.ActiveEquipmentBonus(bonus);
            }
        }
        // The builder runs when the scene loads, after E.Build, so a test's build callback can
        // patch the objects that were just built.
        EngineHost.Scenes["EquipmentScene"] = () =>
        {
            E.Build();
            build?.Invoke();
        };
        // Registered so that Back, and any move to the map, has a scene to load.
        EngineHost.Scenes["MapScene"] = E.BuildMap;
        Scenes.MoveToScene("EquipmentScene", true);
        EngineHost.Frame(2);
    }

    [Fact]
    public void ACutTreeGivesOneOfTheItemsThatTheLevelsHeroesLack()
    {
        StartLevel(() =>
        {
            Profile.SetEquipmentCollect(ANVIL_SPEED_UP);
            E.AddToLevel(L, E_HERO, E_GREMLIN);
            Profile.SetEquipmentCollect(BIG_GREMLIN_DESTROY_STONE);
            Profile.SetEquipmentCollect(PRESS_BUTTON_FREE);
        });
        // The setup collects three bonuses, one of them before AddToLevel. The offer is expected
        // to be ATTACK_PRICE_REDUCE, one unit after five wood, in that order.
        var icon = Icon(ATTACK_PRICE_REDUCE);
        Assert.Equal(new[] { (L.Wood, 5), (icon, 1) }, TreeIncome.Select(r => (r.Key, r.Value)));
        EngineHost.Click(L.Tree.gameObject);
        // The icon leaves the income soon after the click, but the profile is expected to get the
        // item only later, within the longer limit of 2000 given to RunUntil.
        Assert.True(EngineHost.RunUntil(() => !TreeIncome.ContainsKey(icon)));
        Assert.False(Profiles.IsHaveEquipment(ATTACK_PRICE_REDUCE));
        Assert.True(EngineHost.RunUntil(() => Profiles.IsHaveEquipment(ATTACK_PRICE_REDUCE), 2000));
        // Collecting the item also flags level 1 as having given its equipment.
        Assert.True(Profile.isCollectEquipmentForLevel(1));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void NothingIsOfferedOnceTheLevelsItemIsCollectedOrNoneIsLeft(bool collected)
    {
        StartLevel(() =>
        {
            Profile.SetEquipmentCollect(ANVIL_SPEED_UP);
            // With false, ATTACK_PRICE_REDUCE is owned, and with ANVIL_SPEED_UP that is expected
            // to leave E_HERO nothing to find. With true, a different bonus is owned and the level
            // is flagged as collected instead.
            Profile.SetEquipmentCollect(collected ? ANTI_SPELL_AURA_REDUCE : ATTACK_PRICE_REDUCE);
            if (collected)
            {
                Profile.SetCollectEquipmentLevel(1);
            }
            E.AddToLevel(L, E_HERO);
        });
        Assert.Equal(new[] { L.Wood }, TreeIncome.Keys);
        // Ends the interaction directly, without a worker. The next assertion only repeats the
        // setup values, so it proves the interaction granted nothing and set no flag.
        L.Tree.StatesApi.GetStateByName("grow").Interaction.EndInteraction.Invoke();
        Assert.Equal((collected, !collected), (Profile.isCollectEquipmentForLevel(1), Profile.IsHaveEquipment(ATTACK_PRICE_REDUCE)));
    }

    [Fact]
    public void TheSceneShowsEachHerosOwnedItemsOnItsPanelAndTurnsBetweenHeroes()
    {
        // Collects ANVIL_SPEED_UP and ANTI_SPELL_AURA_REDUCE and wears only the second (see
        // OpenScene).
        OpenScene(null, ANVIL_SPEED_UP, None, ANTI_SPELL_AURA_REDUCE);
        // Five cells exist although only two bonuses are owned. ActiveEqipment lists just the
        // owned two.
        Assert.Equal(5, E.Inventory.CurrentEquipment.Count);
        Assert.Equal(new[] { ANVIL_SPEED_UP, ANTI_SPELL_AURA_REDUCE }, E.Inventory.ActiveEqipment.Select(e => e.Bonus));
        // Only ANVIL_SPEED_UP's cell is expected to be active. A worn item's cell is hidden, as
        // the click test shows.
        Assert.Equal(new[] { ANVIL_SPEED_UP }, E.Inventory.CurrentEquipment.Where(e => e.gameObject.activeSelf).Select(e => e.Bonus));
        var john = E.Inventory.transform.Children().First(t => t.name == "E_HERO");
        Assert.Equal(new[] { ANVIL_SPEED_UP, ATTACK_PRICE_REDUCE }, john.GetComponentsInChildren<Equipment>(true).Select(e => e.Bonus));
        // The panel counts inactive items too (GetComponentsInChildren with true) and is expected
        // to hold eight cells.
        Assert.Equal(8, john.Children().Count(t => t.name == "Cell(Clone)"));
        // The wife's Head holds the worn item, so it shows FullSlot, while her empty Hands show
        // the plain Slot sprite.
        Assert.Equal((E.FullSlot, E.Slot), (SlotSprite(E_WIFE, Head), SlotSprite(E_WIFE, Hands)));
        Assert.True(Profile.isEquipmentActive(ANTI_SPELL_AURA_REDUCE));
        Assert.Equal(new[] { "E_HERO*", "E_WIFE", "E_GREMLIN" }, Panels);

        // Right from the hero goes to the wife. Two Lefts then go to the hero and wrap to the
        // gremlin, and a Right from the gremlin wraps back to the hero.
        E.Right.onClick.Invoke();
        Assert.Equal((E_WIFE, "E_WIFE*"), (E.Characters.Character.Hero, Panels[1]));
        E.Left.onClick.Invoke();
        E.Left.onClick.Invoke();
        Assert.Equal(new[] { "E_HERO", "E_WIFE", "E_GREMLIN*" }, Panels);
        // Only the selected character's object is expected to be active, in step with the panels.
        Assert.Equal(new[] { false, false, true }, E.Characters.Characters.Select(c => c.gameObject.activeSelf));
        E.Right.onClick.Invoke();
        Assert.Equal((E_HERO, "E_HERO*"), (E.Characters.Character.Hero, Panels[0]));
        // SetHero takes the hero's enum value as an int index.
        E.Characters.SetHero((int)E_WIFE);
        Assert.Equal((E_WIFE, "E_WIFE*"), (E.Characters.Character.Hero, Panels[1]));

        // Back is expected to load MapScene, which OpenScene registered.
        E.Back.onClick.Invoke();
        Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveSceneName == "MapScene"));
    }

    [Fact]
    public void AClickOrADropOnItsSlotPutsAnItemOnAndAClickOnTheSlotTakesItOff()
    {
        OpenScene(null, ANVIL_SPEED_UP, ATTACK_PRICE_REDUCE);
        var hands = Slot(E_HERO, Hands);
        // A click on an owned cell puts the item on its slot. The slot shows FullSlot, the view
        // moves under the holder, the cell hides and the profile marks the item active.
        EngineHost.PointerClick(View(ANVIL_SPEED_UP));
        Assert.Equal((E.FullSlot, hands.transform, false), (SlotSprite(E_HERO, Hands), View(ANVIL_SPEED_UP).transform.parent, Item(ANVIL_SPEED_UP).gameObject.activeSelf));
        Assert.True(Profile.isEquipmentActive(ANVIL_SPEED_UP));

        // The drag starts 30,40 away and is dropped on the hands. The dropped view snaps to local
        // zero under the holder.
        EngineHost.Drag(View(ATTACK_PRICE_REDUCE), new Vector2(30, 40), hands.gameObject);
        Assert.Equal((hands.transform, Vector3.zero), (View(ATTACK_PRICE_REDUCE).transform.parent, View(ATTACK_PRICE_REDUCE).transform.localPosition));
        // The slot holds one item: ATTACK_PRICE_REDUCE replaces ANVIL_SPEED_UP, whose view returns
        // to its own cell, and that cell shows again.
        Assert.Equal((true, false), (Profile.isEquipmentActive(ATTACK_PRICE_REDUCE), Profile.isEquipmentActive(ANVIL_SPEED_UP)));
        Assert.Equal((Item(ANVIL_SPEED_UP).transform, true), (View(ANVIL_SPEED_UP).transform.parent, Item(ANVIL_SPEED_UP).gameObject.activeSelf));

        // A click on a filled slot takes the item off. The slot sprite reverts and the view goes
        // back to its cell.
        EngineHost.PointerClick(hands.gameObject);
        Assert.Equal((E.Slot, Item(ATTACK_PRICE_REDUCE).transform, false), (SlotSprite(E_HERO, Hands), View(ATTACK_PRICE_REDUCE).transform.parent, Profile.isEquipmentActive(ATTACK_PRICE_REDUCE)));
    }

    [Fact]
    public void ADropOnAWrongSlotSendsTheItemBackAndTheBubbleShowsItsTextsButNotWhileDragging()
    {
        OpenScene(null, ANVIL_SPEED_UP, ATTACK_PRICE_REDUCE);
        // Hovering a cell shows the bubble with the item's name and description as its two texts.
        EngineHost.PointerMove(View(ANVIL_SPEED_UP));
        Assert.True(E.Bubble.gameObject.activeSelf);
        Assert.Equal(new[] { "Smith's gloves", "Anvils forge twice as fast" }, E.Bubble.GetComponentsInChildren<TMPro.TMP_Text>(true).Select(t => t.text));
        EngineHost.PointerMove(null);
        Assert.False(E.Bubble.gameObject.activeSelf);

        EngineHost.PointerClick(View(ANVIL_SPEED_UP));
        // ATTACK_PRICE_REDUCE is dropped on Head, a body part it does not fit. Its view returns to
        // its cell at local zero and it stays inactive.
        EngineHost.Drag(View(ATTACK_PRICE_REDUCE), new Vector2(30, 40), Slot(E_HERO, Head).gameObject);
        Assert.Equal((Item(ATTACK_PRICE_REDUCE).transform, Vector3.zero), (View(ATTACK_PRICE_REDUCE).transform.parent, View(ATTACK_PRICE_REDUCE).transform.localPosition));
        Assert.False(Profile.isEquipmentActive(ATTACK_PRICE_REDUCE));
        EngineHost.Drag(View(ATTACK_PRICE_REDUCE), new Vector2(30, 40), Slot(E_HERO, Hands).gameObject);
        // Right after the drop on Hands the bubble stays hidden, and it shows again only after the
        // pointer leaves and re-enters the slot.
        Assert.False(E.Bubble.gameObject.activeSelf);
        EngineHost.PointerMove(null);
        EngineHost.PointerMove(Slot(E_HERO, Hands).gameObject);
        // Hovering a filled slot shows the worn item's name, taken from the first text of the
        // bubble.
        Assert.Equal("Knight's gauntlets", E.Bubble.GetComponentInChildren<TMPro.TMP_Text>().text);
    }

    [Fact]
    public void TheTutorialPointsAtTheFirstItemOnceAndFollowsItOnAndOff()
    {
        int on = 0, off = 0;
        UnityEvent equipped = new UnityEvent(), removed = new UnityEvent();
        equipped.AddListener(() => on++);
        removed.AddListener(() => off++);
        OpenScene(() =>
        {
            // Replaces the tutor's private events named "_equap" and "_disEqup" with the counting
            // ones. This is done in the build callback, right after E.Build creates the tutor.
            EngineHost.SetField(E.Tutor, "_equap", equipped);
            EngineHost.SetField(E.Tutor, "_disEqup", removed);
        }, ANTI_SPELL_AURA_REDUCE);
        var view = Item(ANTI_SPELL_AURA_REDUCE).View.transform;
        // With only the wife's item owned, the tutorial is expected to switch to her panel and
        // attach its pointer to that item's view.
        Assert.Equal((true, view, E_WIFE, "E_WIFE*"), (E.TutorHint.activeSelf, E.TutorPointer.parent, E.Characters.Character.Hero, Panels[1]));
        EngineHost.PointerClick(view.gameObject);
        // Putting the item on fires the equip event once and moves the pointer to the view's first
        // child.
        Assert.Equal((1, view.GetChild(0)), (on, E.TutorPointer.parent));
        EngineHost.PointerClick(Slot(E_WIFE, Head).gameObject);
        // Taking the item off fires the remove event once and returns the pointer to the view.
        Assert.Equal((1, 1, view), (on, off, E.TutorPointer.parent));
        EngineHost.PointerClick(view.gameObject);
        EngineHost.PointerClick(Slot(E_WIFE, Head).gameObject);
        // A second on/off round fires neither event again.
        Assert.Equal((1, 1), (on, off));
        Assert.True(Profile.HasFlag("Show_equipment_tutor"));

        // Reloading the scene after the profile flag is set is expected to leave the hint hidden.
        Scenes.MoveToScene("EquipmentScene", true);
        EngineHost.Frame(2);
        Assert.False(E.TutorHint.activeSelf);
    }

    [Fact]
    public void TheMapShowsTheEquipmentButtonThatOpensTheEquipmentSceneOnlyOnceEquipmentIsCollectedAndItsHintOnce()
    {
        StartGame();
        Profiles.CreateProfile("Ann");
        EngineHost.Scenes["MapScene"] = E.BuildMap;
        // A bare object is enough here, since the test checks only that this scene becomes active.
        EngineHost.Scenes["EquipmentScene"] = () => new GameObject("Equipment");
        // With i = 0 no level is collected, so button and hint are hidden. With i = 1, after the
        // level is flagged, both show. With i = 2 the button stays but the hint is not shown
        // again.
        for (int i = 0; i < 3; i++)
        {
            if (i == 1)
            {
                Profile.SetCollectEquipmentLevel(1);
            }
            Scenes.MoveToScene("MapScene", true);
            EngineHost.Frame(2);
            Assert.Equal((i > 0, i == 1), (E.MapButton.activeSelf, E.MapHint.activeSelf));
        }
        E.MapButton.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Assert.True(EngineHost.RunUntil(() => EngineHost.ActiveSceneName == "EquipmentScene"));
    }
}

static class TransformChildren
{
    /// <summary>
    /// childCount is read once, when Range is called. GetChild runs lazily as the items are
    /// enumerated, in sibling order.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<Transform> Children(this Transform t) => Enumerable.Range(0, t.childCount).Select(t.GetChild);
}
