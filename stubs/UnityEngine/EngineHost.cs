// The host's side of the engine stand-in, for example/ and tests/ only: what the Unity player does for
// the game (start it, build the scenes it loads, step frames, click and press keys, give or take focus, set
// the screen, quit).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        // The scenes that the game can load, each built in code as its scene file would be.
        public static Dictionary<string, Action> Scenes => Engine.SceneBuilders;

        public static IReadOnlyList<string> Log => Engine.Log;

        public static string DataPath
        {
            get => Application.DataPath;
            set => Application.DataPath = value;
        }

        public static Resolution Monitor
        {
            get => Screen.Monitor;
            set => Screen.Monitor = value;
        }

        public static Texture2D CursorTexture => Cursor.Texture;

        public static bool QuitRequested => Application.QuitRequested;

        public static string ActiveSceneName => Engine.ActiveScene.Name;

        // A fresh engine: no objects, scenes, settings or listeners are left from before.
        public static void Reset()
        {
            Engine.Reset();
            Time.Reset();
            Screen.Reset();
            SceneManager.Reset();
            Resources.Loaded.Clear();
            PlayerPrefs.Ints.Clear();
            Cursor.Texture = null;
            Application.QuitRequested = false;
            Application.DataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Program");
        }

        // Starts the game as the player does: the BeforeSceneLoad methods, the first scene, then the focus.
        public static void Start(Assembly game, string firstScene)
        {
            RunInitializers(game, RuntimeInitializeLoadType.BeforeSceneLoad);
            Engine.LoadNow(firstScene);
            RunInitializers(game, RuntimeInitializeLoadType.AfterSceneLoad);
            Focus(true);
        }

        private static void RunInitializers(Assembly game, RuntimeInitializeLoadType when)
        {
            var methods = game.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(m => m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()?.loadType == when);
            foreach (var method in methods)
            {
                method.Invoke(null, null);
            }
        }

        public static void Frame(int count = 1)
        {
            for (int i = 0; i < count; i++)
            {
                Engine.Frame();
            }
        }

        // Steps frames until the condition holds; false if it still does not after maxFrames.
        public static bool RunUntil(Func<bool> condition, int maxFrames = 600)
        {
            for (int i = 0; i < maxFrames && !condition(); i++)
            {
                Engine.Frame();
            }
            return condition();
        }

        // Builds a prefab in code: it stays out of the scenes and gets no messages until it is instantiated.
        public static T Asset<T>(Func<T> build)
        {
            Engine.AssetMode = true;
            try
            {
                return build();
            }
            finally
            {
                Engine.AssetMode = false;
            }
        }

        // The player clicks an object (null: nothing) with a mouse button, as the engine's raycast finds it:
        // the pointer moves onto it, the left button sends OnMouseDown, and the button is down for one frame,
        // then let go (OnMouseUp).
        public static void Click(GameObject target, int button = 0)
        {
            // The raycast passes through an object whose collider is off.
            if (target && target.GetComponent<Collider>() is Collider collider && !collider.enabled)
            {
                target = null;
            }
            Engine.Hover(target);
            Input.Buttons.Add(button);
            if (button == 0)
            {
                Engine.SendTo(target, "OnMouseDown");
            }
            Engine.Frame();
            if (button == 0)
            {
                Engine.SendTo(target, "OnMouseUp");
            }
        }

        // The pointer over the UI, as the scene's EventSystem passes it on (null: over nothing), then a frame: it
        // moves onto an object; it clicks one; it drags an item by a move and lets it go over another.
        public static void PointerMove(GameObject target) => Then(() => PointerInput.Hover(target));

        public static void PointerClick(GameObject target) => Then(() => PointerInput.Click(target));

        public static void Drag(GameObject item, Vector2 move, GameObject dropOn) => Then(() => PointerInput.Drag(item, move, dropOn));

        private static void Then(Action pointer)
        {
            pointer();
            Engine.Frame();
        }

        // The player presses a key for one frame.
        public static void Press(KeyCode key)
        {
            Input.Keys.Add(key);
            Engine.Frame();
        }

        public static void Focus(bool focus) => Engine.Broadcast("OnApplicationFocus", focus);

        // The user toggles full screen (Alt+Enter).
        public static void ToggleFullScreen() => Screen.fullScreen = !Screen.fullScreen;

        // Quits: OnApplicationQuit, then every object is destroyed.
        public static void Quit()
        {
            Engine.Broadcast("OnApplicationQuit");
            Engine.ActiveScene.Roots.Concat(Engine.DontDestroy.Roots).ToList().ForEach(Engine.DestroyNow);
        }

        // The editor's check after the designer sets a field in the inspector (OnValidate): the scene file
        // keeps what it sets.
        public static void Validate(MonoBehaviour script) => Engine.Send(script, "OnValidate");

        // A behaviour on a state of the animator's controller, made (Awake) as the engine loads the controller.
        public static void AddStateBehaviour(Animator animator, string state, StateMachineBehaviour behaviour)
        {
            behaviour.GetType().GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
            if (!animator.Behaviours.TryGetValue(state, out var behaviours))
            {
                animator.Behaviours[state] = behaviours = new List<StateMachineBehaviour>();
            }
            behaviours.Add(behaviour);
        }

        // What an animator plays and an integer parameter of it, as the editor's animator window shows them.
        public static string AnimatorState(Animator animator) => animator.State;

        public static int AnimatorInteger(Animator animator, string name) => animator.Integers.TryGetValue(name, out var value) ? value : 0;

        // Sets a serialized field as the engine does when it loads a scene, then OnAfterDeserialize.
        public static void SetField(object target, string field, object value)
        {
            Engine.SerializedFields(target.GetType()).First(f => f.Name == field).SetValue(target, value);
            (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }
    }
}
