/*
 * Before the first scene loads, spawns the GameController prefab from Resources and keeps it
 * across scene loads. It also creates the object carrying MouseLocker, which keeps itself alive in
 * its own Awake.
 */
using UnityEngine;
using game;

public class Main
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    public static void LoadMain()
    {
        var resource = Object.Instantiate(Resources.Load("GameController")) as GameObject;

        var gameobject = new GameObject("MouseLocker");
        gameobject.AddComponent<MouseLocker>();

        Object.DontDestroyOnLoad(resource);
    }
}
