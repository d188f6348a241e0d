// The host's part: what the Unity player does for this game. It starts the game, builds in code the
// scenes that the game loads (the scene files are not here), steps frames and prints the game's log.
// With the scene "Level_1" it plays the small level of ExampleLevel: cut the tree, build the house.
// Usage: example <profile> [scene] [--data <folder for the profiles>]
using System;
using System.Collections.Generic;
using System.Linq;
using game;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

// The arguments are copied into a list so that --data and its folder can be removed before the
// positional words are read.
var words = new List<string>(args);
EngineHost.Reset();
int data = words.IndexOf("--data");
if (data >= 0)
{
    EngineHost.DataPath = words[data + 1];
    // The flag and the folder are removed together, so the profile stays the first word.
    words.RemoveRange(data, 2);
}
if (words.Count == 0)
{
    Console.WriteLine("Usage: example <profile> [scene] [--data <folder>]");
    // Missing the profile argument exits with code 1.
    return 1;
}
// Without a scene argument the run goes to the map.
string profile = words[0], target = words.Count > 1 ? words[1] : "MapScene";

var level = new ExampleLevel();
var equipment = new ExampleEquipment();
var map = new ExampleMap();
EngineHost.Scenes["MainMenu"] = () => new GameObject("EventSystem").AddComponent<EventSystem>();
EngineHost.Scenes["LoadingScene"] = () => new GameObject("Loading").AddComponent<CLoadingSceneController>();
// The map scene builds both the road and the equipment button with its hint.
EngineHost.Scenes["MapScene"] = () =>
{
    map.Build();
    equipment.BuildMap();
};
EngineHost.Scenes["EquipmentScene"] = equipment.Build;
if (target != "MapScene" && target != "EquipmentScene")
{
    // Level_1 builds the example level and puts the hero's item on its tree; any other name gets
    // only an empty object of that name.
    EngineHost.Scenes[target] = target == "Level_1" ? () => { level.Build(); equipment.AddToLevel(level, E_PEOPLE_TYPE.E_HERO); } : () => new GameObject(target);
}
SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine($"[frame {Time.frameCount}] scene loaded: {scene.name}");

EngineHost.Start(typeof(Main).Assembly, "MainMenu");
var profiles = GameController.Instance.GetProfileManager();
Console.WriteLine($"profiles: {string.Join(", ", profiles.CommonGameData.ProfileNames)}; loaded: '{profiles.CurrentProfileName}'");
// A known profile is loaded and an unknown one is created, and neither happens when it is already
// current.
if (profiles.CurrentProfileName != profile)
{
    bool known = profiles.CommonGameData.ProfileNames.Contains(profile);
    Console.WriteLine(known ? $"load '{profile}': {profiles.LoadProfile(profile)}" : $"create '{profile}': {profiles.CreateProfile(profile)}");
}
EngineHost.Frame(5);
Console.WriteLine($"screen: {Screen.width}x{Screen.height}, full screen: {Screen.fullScreen}");

// MoveToScene is called here, and RunUntil then reports whether the target became active.
GameController.Instance.GetSceneManager().MoveToScene(target, false);
bool arrived = EngineHost.RunUntil(() => EngineHost.ActiveSceneName == target);
Console.WriteLine($"active scene: {EngineHost.ActiveSceneName}, level number: {GameController.Instance.GetSceneManager().GetActiveLevelNumber()}");
if (arrived && target == "Level_1")
{
    string Stock() => string.Join(", ", level.Level.Resources.Select(r => $"{r.Key.name} {r.Value}"));
    // Workers exist only once the level has started, so the clicks wait for them.
    EngineHost.RunUntil(() => level.Units.GetWorkers().Count > 0);
    EngineHost.Click(null);
    Console.WriteLine($"[frame {Time.frameCount}] level started; resources: {Stock()}");
    // The tree comes first because the house costs the 5 wood it brings.
    foreach (var obj in new[] { level.Tree, level.House })
    {
        EngineHost.Click(obj.gameObject);
        // An object counts as done when every worker is free and its worker controller is no
        // longer working, with a limit of 2000.
        EngineHost.RunUntil(() => level.Units.GetWorkers().All(w => ((Worker)w).IsFree) && !obj.GetComponent<Interactable.WorkerController>().IsWorkInProgress, 2000);
        Console.WriteLine($"[frame {Time.frameCount}] {obj.NameTitle} done; resources: {Stock()}");
    }
    Console.WriteLine($"equipment collected on this level: {((IPlayerProfile)profiles).isCollectEquipmentForLevel(1)}; owned: {string.Join(", ", equipment.Data.EquipmentData.Where(e => profiles.IsHaveEquipment(e.Bonus)).Select(e => e.Bonus))}");
    // arrived becomes whether the result panel appeared within the limit.
    arrived = EngineHost.RunUntil(() => level.Result.gameObject.activeSelf, 1000);
    Console.WriteLine($"[frame {Time.frameCount}] result: score {level.Result.ScoreText.text}, time {profiles.GetLevelStats(1).LastCompleteTime}s, medal {profiles.GetLevelStats(1).Medal}; total score {profiles.TotalScore}");
}
if (arrived && target == "EquipmentScene")
{
    EngineHost.Frame();
    string Owned() => string.Join(", ", equipment.Inventory.ActiveEqipment.Select(e => $"{e.name} ({e.Hero}{(e.isEquipment ? ", worn" : "")})"));
    Console.WriteLine($"owned: {Owned()}; tutorial shown: {equipment.TutorHint.activeSelf}");
    // The first item that is not worn is put on: the arrows turn to its hero, a click puts it on.
    var item = equipment.Inventory.ActiveEqipment.FirstOrDefault(e => !e.isEquipment);
    // With three heroes, at most three right clicks bring any hero into view. The loop stops early
    // if there is no unworn item.
    for (int i = 0; item && equipment.Characters.Character.Hero != item.Hero && i < 3; i++)
    {
        equipment.Right.onClick.Invoke();
    }
    if (item)
    {
        // Clicking the item's view puts it on the hero now shown.
        EngineHost.PointerClick(item.View.gameObject);
        Console.WriteLine($"put on {item.name}: {Owned()}");
    }
    equipment.Back.onClick.Invoke();
    // Going back, arrived becomes whether the map scene was reached.
    arrived = EngineHost.RunUntil(() => EngineHost.ActiveSceneName == "MapScene");
}
// This runs both for a map target and after returning from the equipment scene.
if (arrived && EngineHost.ActiveSceneName == "MapScene")
{
    Console.WriteLine($"map: equipment button shown: {equipment.MapButton.activeSelf}, hint shown: {equipment.MapHint.activeSelf}");
    // 180 frames give the road time to be drawn and the walker time to move before they are
    // counted.
    EngineHost.Frame(180);
    Console.WriteLine($"[frame {Time.frameCount}] map road: {map.Drawn("RoadPoint").Length} dots, {map.Drawn("RoadDash").Length} dashes; walker at {map.Walker.anchoredPosition.x:0},{map.Walker.anchoredPosition.y:0}");
}
EngineHost.Quit();
// Exit code 0 means the last awaited step succeeded.
return arrived ? 0 : 1;
