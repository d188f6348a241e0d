// A small level built in code, as its scene file would hold it: roads from the door to a forest and a
// yard, a worker, a tree to cut (its wood comes home in the worker's bag, then the stump grows back) and a
// house to build for 5 wood, whose end completes the level. The tests build on it too.
using System.Collections.Generic;
using game;
using Interactable;
using UnityEngine;
using UnityEngine.UI;
using CharacterController = game.CharacterController;

public class ExampleLevel
{
    public readonly Sprite Food = new Sprite { name = "food" }, Wood = new Sprite { name = "wood" };
    public readonly Sprite Gold = new Sprite { name = "gold" }, Mana = new Sprite { name = "mana" };
    public Point Door, Crossing, Forest, Yard;
    public CLevelConfig Config;
    public LevelTimer Timer;
    public CUnitController Units;
    public CLevelController Level;
    public CLevelResult Result;
    public InteractableObject Tree, House;

    /// <summary>
    /// Roads are built first because objects and the unit controller take their points.
    /// </summary>
    public void Build()
    {
        var roads = new GameObject("Roads").AddComponent<CWaypoints>();
        // Door (0,0), Crossing (2,0), Forest (4,0) and Yard (2,2). Each new point links back to an
        // earlier one, so Forest and Yard are reached only through Crossing.
        Door = AddPoint(roads, "Door", 0, 0);
        Crossing = AddPoint(roads, "Crossing", 2, 0, Door);
        Forest = AddPoint(roads, "Forest", 4, 0, Crossing);
        Yard = AddPoint(roads, "Yard", 2, 2, Crossing);

        Config = new GameObject("LevelConfig").AddComponent<CLevelConfig>();
        Config.MusicClipName = "forest_theme";
        Config.StartDialog = new Dialog { Phrases = { "level_start" } };
        // The level starts with 10 food and no wood.
        Config.StartResources = new ResourceList { [Food] = 10 };
        Timer = new GameObject("Timer").AddComponent<LevelTimer>();
        Timer.GoldTime = 60;
        Timer.SilverTime = 120;
        Units = new GameObject("Units").AddComponent<CUnitController>();
        Units.DoorPoint = Door;
        // There is one initial worker, of type E_WORKER, built as a prefab for the unit controller
        // to instantiate.
        Units.InitialWorkers.Add(EngineHost.Asset(() => Worker<Worker>("Worker", E_PEOPLE_TYPE.E_WORKER)));

        var canvas = new GameObject("LevelCanvas");
        canvas.AddComponent<Canvas>();
        Level = canvas.AddComponent<CLevelController>();
        canvas.AddComponent<BonusesController>();
        canvas.AddComponent<WeatherController>();
        // The order of the base resources is food, wood, gold, mana.
        EngineHost.SetField(Level, "BaseResources", new[] { Food, Wood, Gold, Mana });
        Level.EndLevelClip = new AudioClip { name = "fanfare" };
        Level.IncomeParent = Child(canvas, "Incomes").transform;
        Level.IncomeTextPrefab = EngineHost.Asset(() => Text(new GameObject("IncomeText")).gameObject.AddComponent<CIncomeText>());
        // Text and Icon are wired after the prefab exists, because the Text component is added by
        // the factory and the Image only here.
        Level.IncomeTextPrefab.Text = Level.IncomeTextPrefab.GetComponent<Text>();
        Level.IncomeTextPrefab.Icon = Level.IncomeTextPrefab.gameObject.AddComponent<Image>();
        Level.DefaultCheckMark = EngineHost.Asset(() => new GameObject("CheckMarker"));
        // The lock overlay starts hidden.
        Child(canvas, "ui_lock").SetActive(false);
        Child(canvas, "Bubble").AddComponent<CBubble>();
        var dialog = Child(canvas, "Dialog");
        dialog.AddComponent<CDialog>().Text = Text(dialog);
        dialog.SetActive(false);
        var result = Child(canvas, "Result");
        Result = result.AddComponent<CLevelResult>();
        Result.ScoreText = Text(result);
        result.SetActive(false);

        // The tree grows in 2 with one default worker and yields 5 wood. Its stump needs an E_TIME
        // worker for 5. With cycle index 0 rather than -1, its states do not simply end.
        Tree = AddObject("Tree", "tree", Forest, 0,
            new StateData { StateName = "grow", WorkTime = 2, RequiredWorkers = { new RequiredWorker() }, Income = { Resources = new ResourceList { [Wood] = 5 } } },
            new StateData { StateName = "stump", WorkTime = 5, RequiredWorkers = { new RequiredWorker { WorkerType = E_PEOPLE_TYPE.E_TIME } } });
        // The house costs exactly the 5 wood that one cut of the tree brings, so the tree has to
        // be cut first.
        House = AddObject("House", "house", Yard, -1,
            new StateData { StateName = "build", WorkTime = 3, RequiredWorkers = { new RequiredWorker() }, Price = { Resources = new ResourceList { [Wood] = 5 } } });
        var end = House.gameObject.AddComponent<StateFinishedTrigger>();
        end.TargetObject = House;
        end.TargetStateName = "build";
        // The level completes when the house's "build" state finishes.
        end.OnTriggered.AddListener(Level.SetLevelComplete);
    }

    public static Point AddPoint(CWaypoints roads, string name, float x, float y, params Point[] links)
    {
        var point = Child(roads.gameObject, name).AddComponent<Point>();
        // The depth is taken from y. Yard at y 2 gets z = 2 × PlaneAngle, while points at y 0 stay
        // at z 0.
        point.transform.position = new Vector3(x, y, y * CommonIncludes.PlaneAngle);
        point.Links.AddRange(links);
        return point;
    }

    // An object of the level with its states; cycleIndex -1: none, they end.
    public static InteractableObject AddObject(string name, string tag, Point point, int cycleIndex, params StateData[] states) =>
        AddObject<WorkerController>(name, tag, point, cycleIndex, states);

    // The same, with its own kind of worker controller.
    public static InteractableObject AddObject<T>(string name, string tag, Point point, int cycleIndex, params StateData[] states) where T : WorkerController
    {
        var go = new GameObject(name);
        // A null point places the object at the origin.
        go.transform.position = point ? point.transform.position : Vector3.zero;
        var obj = go.AddComponent<InteractableObject>();
        obj.Tag = tag;
        obj.NameTitle = name;
        obj.RoadPoint = point;
        go.AddComponent<MouseEvents>();
        var stateController = go.AddComponent<StateController>();
        // The states are copied into a new list, so the params array is not stored.
        EngineHost.SetField(stateController, "states", new List<StateData>(states));
        EngineHost.SetField(stateController, "_cycleIndex", cycleIndex);
        // T adds the worker controller, which is WorkerController for the plain overload.
        go.AddComponent<T>();
        Child(go, "image").AddComponent<MainImage>();
        return obj;
    }

    // A unit with its picture (an animator) under "image".
    public static T Unit<T>(string name, float speed) where T : Component
    {
        var go = new GameObject(name);
        // This is the game's CharacterController from the alias, not Unity's component of the same
        // name.
        go.AddComponent<CharacterController>().Speed = speed;
        Child(go, "image").AddComponent<Animator>();
        return go.AddComponent<T>();
    }

    public static T Worker<T>(string name, E_PEOPLE_TYPE type) where T : Worker
    {
        // Every worker built here moves at speed 2.
        var worker = Unit<T>(name, 2f);
        EngineHost.SetField(worker, "_workerType", type);
        return worker;
    }

    // A child object; a UI one is made with typeof(RectTransform).
    public static GameObject Child(GameObject parent, string name, params System.Type[] components)
    {
        var child = new GameObject(name, components);
        // With worldPositionStays false, the child keeps its local transform values, so it sits at
        // its parent's origin.
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    private static Text Text(GameObject go) => go.AddComponent<Text>();
}
