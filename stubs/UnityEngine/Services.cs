// Stand-in for the Unity engine's static services (Time, Debug, Input, Screen, PlayerPrefs, Application, Cursor,
// Resources, Random, Mathf, Gizmos), written from the game's callers. Nothing is drawn: the screen and the cursor
// keep what they are given, for the host to read back (EngineHost).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static float FrameLength;

        public static int frameCount { get; private set; }

        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        // Nothing in the game scales time: unscaled time runs as scaled time does.
        public static float unscaledDeltaTime => deltaTime;

        internal static void Reset()
        {
            FrameLength = 1f / 60f;
            frameCount = 0;
            time = deltaTime = 0f;
        }

        internal static void Advance()
        {
            frameCount++;
            deltaTime = FrameLength;
            time += deltaTime;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Write("", message);

        public static void LogWarning(object message) => Write("Warning: ", message);

        public static void LogError(object message) => Write("Error: ", message);

        public static void LogException(Exception exception) => Write("Exception: ", exception);

        private static void Write(string kind, object message)
        {
            var line = kind + message;
            Engine.Log.Add(line);
            Console.WriteLine(line);
        }
    }

    public enum KeyCode
    {
        KeypadEnter
    }

    // What the host pressed in this frame (EngineHost.Click, EngineHost.Press); it is let go at the end of the frame.
    public static class Input
    {
        internal static readonly HashSet<int> Buttons = new HashSet<int>();
        internal static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();

        public static bool GetMouseButtonDown(int button) => Buttons.Contains(button);

        public static bool GetKeyDown(KeyCode key) => Keys.Contains(key);
    }

    public struct Resolution
    {
        public int width { get; set; }

        public int height { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        internal static Resolution Monitor;

        public static int width { get; private set; }

        public static int height { get; private set; }

        // The player sets it too, when the user toggles full screen.
        public static bool fullScreen { get; set; }

        public static int sleepTimeout { get; set; }

        // In a window this is the desktop's resolution; in full screen, the one in use.
        public static Resolution currentResolution => fullScreen ? new Resolution { width = width, height = height } : Monitor;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void Reset()
        {
            Monitor = new Resolution { width = 1920, height = 1080 };
            width = 1024;
            height = 768;
            fullScreen = false;
            sleepTimeout = SleepTimeout.SystemSetting;
        }
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, int> Ints = new Dictionary<string, int>();

        public static void SetInt(string key, int value) => Ints[key] = value;
    }

    public static class Application
    {
        internal static bool QuitRequested;
        internal static string DataPath;

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(DataPath);
                return DataPath;
            }
        }

        public static void Quit() => QuitRequested = true;
    }

    public enum CursorMode
    {
        Auto,
        ForceSoftware
    }

    public static class Cursor
    {
        internal static Texture2D Texture;

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => Texture = texture;
    }

    // Loads from the Resources folder beside the game: a ".prefab" (the JSON that Prefab.cs reads) or a text.
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> Loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            if (Loaded.TryGetValue(path, out var asset))
            {
                return asset;
            }
            var full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            var dir = Path.GetDirectoryName(full);
            var files = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(full) + ".*") : new string[0];
            if (files.Length == 0)
            {
                return null;
            }
            var text = File.ReadAllText(files[0]);
            asset = files[0].EndsWith(".prefab") ? Prefab.Read(text) : new TextAsset { text = text };
            asset.name = Path.GetFileName(path);
            return Loaded[path] = asset;
        }
    }

    public static class Random
    {
        internal static System.Random Source = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive > minInclusive ? Source.Next(minInclusive, maxExclusive) : minInclusive;

        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (float)Source.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Mathf
    {
        public const float Rad2Deg = (float)(180.0 / Math.PI);

        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);

        public static int Min(int a, int b) => Math.Min(a, b);

        public static int Max(int a, int b) => Math.Max(a, b);

        public static float Max(float a, float b) => Math.Max(a, b);

        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);

        public static float Sign(float f) => f >= 0f ? 1f : -1f;

        public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);
    }

    // The editor's drawing is not rebuilt: the calls draw nothing.
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawSphere(Vector3 center, float radius) { }

        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
