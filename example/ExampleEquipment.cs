// The equipment as the scenes hold it, built in code: the equipment data (John, Mary and the gremlin's
// items), the tree of the example level that gives one of them, the equipment scene in which the heroes put
// them on, and the map's equipment button. The tests build on it too.
using System.Collections.Generic;
using Game;
using game;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ExampleEquipment
{
    /// <summary>
    /// The first hero is the only one whose panel starts active, and the left and right arrows
    /// cycle through the heroes in this order.
    /// </summary>
    public static readonly E_PEOPLE_TYPE[] Heroes = { E_PEOPLE_TYPE.E_HERO, E_PEOPLE_TYPE.E_WIFE, E_PEOPLE_TYPE.E_GREMLIN };
    public readonly EquipmentSettingData Data = new EquipmentSettingData { name = "EquipmentData" };
    /// <summary>
    /// Every slot image shows Slot, and each holder view gets FullSlot as its active sprite.
    /// </summary>
    public readonly Sprite Slot = new Sprite { name = "slot" }, FullSlot = new Sprite { name = "slot_full" };
    public EquipmentSceneController Controller;
    public EquipmentInventory Inventory;
    public CharacterEquipment Characters;
    public EquipmentBubble Bubble;
    public EquipmentTutor Tutor;
    public Button Left, Right, Back;
    public GameObject TutorHint, MapButton, MapHint;
    public RectTransform TutorPointer;

    /// <summary>
    /// There are five items: two for the hero's hands, one for the wife's head, and two for the
    /// gremlin's hands and feet.
    /// </summary>
    public ExampleEquipment()
    {
        Item("anvil_speed_up", EquipmentBonuses.ANVIL_SPEED_UP, E_PEOPLE_TYPE.E_HERO, BodyPart.Hands);
        Item("attack_price_reduce", EquipmentBonuses.ATTACK_PRICE_REDUCE, E_PEOPLE_TYPE.E_HERO, BodyPart.Hands);
        Item("anti_spell_aura_reduce", EquipmentBonuses.ANTI_SPELL_AURA_REDUCE, E_PEOPLE_TYPE.E_WIFE, BodyPart.Head);
        Item("big_gremlin_destroy_stone", EquipmentBonuses.BIG_GREMLIN_DESTROY_STONE, E_PEOPLE_TYPE.E_GREMLIN, BodyPart.Hands);
        Item("press_button_free", EquipmentBonuses.PRESS_BUTTON_FREE, E_PEOPLE_TYPE.E_GREMLIN, BodyPart.Feet);
    }

    /// <summary>
    /// All keys come from one word. For "anvil_speed_up" the name is
    /// "equipment_anvil_speed_up_name", the description key is "equipment_anvil_speed_up" and the
    /// icon sprite is named "anvil_speed_up".
    /// </summary>
    private void Item(string key, EquipmentBonuses bonus, E_PEOPLE_TYPE hero, BodyPart part) => Data.EquipmentData.Add(new EquipmentSetting
    {
        name = $"equipment_{key}_name", DescriptionKey = $"equipment_{key}", Icon = new Sprite { name = key }, Bonus = bonus, HeroType = hero, BodyPart = part
    });

    // The tree of the level gives the item when it is cut.
    public GetEquipmentForLevel AddToLevel(ExampleLevel level, params E_PEOPLE_TYPE[] heroes)
    {
        // This reads level.Tree, so the level must have been built first.
        var get = level.Tree.gameObject.AddComponent<GetEquipmentForLevel>();
        // The given heroes are copied into a new list, so the params array is not stored.
        EngineHost.SetField(get, "_heroForLevel", new List<E_PEOPLE_TYPE>(heroes));
        EngineHost.SetField(get, "_levelNumber", 1);
        EngineHost.SetField(get, "_changeStateName", "grow");
        EngineHost.SetField(get, "_equipmentSettingData", Data);
        // GetEquipmentBonus runs each time an interaction with the tree's "grow" state ends.
        level.Tree.StatesApi.GetStateByName("grow").Interaction.EndInteraction.AddListener(get.GetEquipmentBonus);
        return get;
    }

    public void BuildMap()
    {
        // Each scene builds its own EventSystem, because UI clicks and pointer events need one.
        new GameObject("EventSystem").AddComponent<EventSystem>();
        var map = new GameObject("MapCanvas", typeof(RectTransform), typeof(Canvas));
        MapButton = UI(map, "EquipmentButton");
        // The button loads the equipment scene through the game's scene manager.
        MapButton.AddComponent<Button>().onClick.AddListener(() => GameController.Instance.GetSceneManager().MoveToScene("EquipmentScene", false));
        MapHint = UI(map, "EquipmentHint");
        // The hint starts hidden and is handed, together with the button, to the map tutor.
        MapHint.SetActive(false);
        var tutor = map.AddComponent<EquipmentTutorMap>();
        EngineHost.SetField(tutor, "_tutor", MapHint);
        EngineHost.SetField(tutor, "_button", MapButton);
    }

    public void Build()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        var canvas = new GameObject("EquipmentCanvas", typeof(RectTransform), typeof(Canvas));
        Bubble = UI(canvas, "Bubble").AddComponent<EquipmentBubble>();
        EngineHost.SetField(Bubble, "_nameEquipment", UI(Bubble.gameObject, "Name").AddComponent<TextMeshProUGUI>());
        EngineHost.SetField(Bubble, "_description", UI(Bubble.gameObject, "Description").AddComponent<TextMeshProUGUI>());
        // isEnable is set before the object is deactivated, so the bubble stays hidden until
        // something activates it.
        Bubble.isEnable = true;
        Bubble.gameObject.SetActive(false);

        Inventory = UI(canvas, "Inventory").AddComponent<EquipmentInventory>();
        EngineHost.SetField(Inventory, "EquipmentViewData", Data);
        // The inventory receives the item prefab built by ItemPrefab instead of an object from a
        // scene.
        EngineHost.SetField(Inventory, "_equipmentPrefab", EngineHost.Asset(ItemPrefab));
        EngineHost.SetField(Inventory, "_bubble", Bubble);

        Characters = UI(canvas, "Heroes").AddComponent<CharacterEquipment>();
        // The view is fetched, not added, so it is found only if adding CharacterEquipment brought
        // it along.
        var arrows = Characters.GetComponent<CharacterEquipmentView>();
        EngineHost.SetField(arrows, "_leftButton", Left = UI(Characters.gameObject, "Left").AddComponent<Button>());
        EngineHost.SetField(arrows, "_rightButton", Right = UI(Characters.gameObject, "Right").AddComponent<Button>());
        EngineHost.SetField(Characters, "_characterEquipmentView", arrows);
        foreach (var hero in Heroes)
        {
            var person = UI(Characters.gameObject, hero.ToString()).AddComponent<CharacterEquipmentPersonal>();
            var holders = new List<EquipmentHolder>();
            // There is one slot for each BodyPart value, in enum order Head, Body, Hands, Feet.
            // That makes four holders per hero and twelve in all.
            foreach (BodyPart part in System.Enum.GetValues(typeof(BodyPart)))
            {
                var slot = UI(person.gameObject, part.ToString());
                slot.AddComponent<Image>().sprite = Slot;
                EngineHost.SetField(slot.AddComponent<EquipmentHolderView>(), "_activeSprite", FullSlot);
                holders.Add(slot.AddComponent<EquipmentHolder>());
                // holders[holders.Count - 1] is the holder added on the line above.
                EngineHost.SetField(holders[holders.Count - 1], "_part", part);
            }
            EngineHost.SetField(person, "_hero", hero);
            EngineHost.SetField(person, "_holders", holders);
            Characters.Characters.Add(person);
            person.gameObject.SetActive(hero == Heroes[0]);
        }

        Controller = canvas.AddComponent<EquipmentSceneController>();
        EngineHost.SetField(Controller, "_characterEquipment", Characters);
        EngineHost.SetField(Controller, "_equipmentInventory", Inventory);
        // The character holder panel is made inactive, and both it and the empty cell are passed
        // as transforms.
        EngineHost.SetField(Controller, "_characterHolder", EngineHost.Asset(() => Inactive(new GameObject("Panel", typeof(RectTransform)))).transform);
        EngineHost.SetField(Controller, "_empthyCell", EngineHost.Asset(() => new GameObject("Cell", typeof(RectTransform))).transform);
        Back = UI(canvas, "Back").AddComponent<Button>();
        // Back returns to the map through the controller.
        Back.onClick.AddListener(Controller.ReturnMap);

        Tutor = UI(canvas, "Tutor").AddComponent<EquipmentTutor>();
        TutorHint = UI(Tutor.gameObject, "Hint");
        // The cast holds because UI always gives its children a RectTransform.
        TutorPointer = (RectTransform)UI(Tutor.gameObject, "Pointer").transform;
        EngineHost.SetField(Tutor, "_tutor", TutorHint);
        EngineHost.SetField(Tutor, "_inventory", Inventory);
        EngineHost.SetField(Tutor, "_equipment", Characters);
        EngineHost.SetField(Tutor, "_firstItem", TutorPointer);
    }

    // An item of the inventory: its view (the icon that is dragged) with a frame in it.
    private static Equipment ItemPrefab()
    {
        // The item and its view reference each other, and the Image sits on the view's own object,
        // not on the Frame child.
        var item = new GameObject("Equipment", typeof(RectTransform)).AddComponent<Equipment>();
        var view = UI(item.gameObject, "View").AddComponent<EquipmentView>();
        UI(view.gameObject, "Frame");
        EngineHost.SetField(view, "_image", view.gameObject.AddComponent<Image>());
        EngineHost.SetField(view, "_equipment", item);
        EngineHost.SetField(item, "_view", view);
        return item;
    }

    private static GameObject Inactive(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Every UI child gets a RectTransform and keeps local coordinates under its parent.
    /// </summary>
    public static GameObject UI(GameObject parent, string name) => ExampleLevel.Child(parent, name, typeof(RectTransform));
}
