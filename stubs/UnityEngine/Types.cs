// Stand-in for the Unity engine's small types (vectors, assets, camera and canvas, yield instructions,
// attributes), written from the game's callers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0f, 0f);

        public float magnitude => (float)Math.Sqrt(x * x + y * y);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);

        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);

        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);

        public static Vector3 one => new Vector3(1f, 1f, 1f);

        public static Vector3 up => new Vector3(0f, 1f, 0f);

        public static Vector3 back => new Vector3(0f, 0f, -1f);

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static Vector3 operator *(float d, Vector3 a) => a * d;

        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;

        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        public override bool Equals(object other) => other is Vector3 v && this == v;

        public override int GetHashCode() => (x, y, z).GetHashCode();

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0f, 1f);

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            var distance = Distance(current, target);
            return distance <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / distance);
        }

        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        public void Scale(Vector3 scale) => this = Scale(this, scale);
    }

    public struct Color
    {
        public float r, g, b, a;

        public static Color blue => new Color { b = 1f, a = 1f };

        public static Color red => new Color { r = 1f, a = 1f };

        public static Color white => new Color { r = 1f, g = 1f, b = 1f, a = 1f };

        public static Color gray => new Color { r = 0.5f, g = 0.5f, b = 0.5f, a = 1f };
    }

    public struct Bounds
    {
        public Vector3 size { get; set; }
    }

    public class Texture : Object { }

    // A blank placeholder: the art is not here.
    public class Texture2D : Texture { }

    // Blank placeholders too: a sprite (one unit square) or a clip is known by its name.
    public class Sprite : Object
    {
        public Bounds bounds => new Bounds { size = Vector3.one };
    }

    public class AudioClip : Object { }

    // Nothing is heard: a source keeps the clip it is given and whether it was played.
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = clip != null;

        public void PlayOneShot(AudioClip clip) => isPlaying = clip != null;
    }

    public static class Shader
    {
        public static int PropertyToID(string name) => name.GetHashCode();
    }

    // Nothing is drawn: a renderer keeps the properties that it is given, and a sprite renderer its sprite.
    public class MaterialPropertyBlock
    {
        internal readonly Dictionary<int, object> Values = new Dictionary<int, object>();

        public void SetTexture(int nameID, Texture value) => Values[nameID] = value;

        public void SetColor(int nameID, Color value) => Values[nameID] = value;

        public Texture GetTexture(int nameID) => Values.TryGetValue(nameID, out var value) ? (Texture)value : null;

        public Color GetColor(int nameID) => Values.TryGetValue(nameID, out var value) ? (Color)value : default;
    }

    public class Renderer : Component
    {
        private readonly MaterialPropertyBlock _block = new MaterialPropertyBlock();

        public void GetPropertyBlock(MaterialPropertyBlock properties) => Copy(_block, properties);

        public void SetPropertyBlock(MaterialPropertyBlock properties) => Copy(properties, _block);

        private static void Copy(MaterialPropertyBlock from, MaterialPropertyBlock to)
        {
            to.Values.Clear();
            foreach (var pair in from.Values)
            {
                to.Values[pair.Key] = pair.Value;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    // Nothing is shown: a particle system keeps whether it was played.
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
    }

    // Rotation is not kept (Transform): a rotation is only stored, as its Euler angles.
    public struct Quaternion
    {
        public float x, y, z;

        public static Quaternion identity => new Quaternion();

        public static Quaternion Euler(float x, float y, float z) => new Quaternion { x = x, y = y, z = z };
    }

    // Nothing is animated: an animator keeps the state it was told to play and its parameters; entering a
    // state runs the OnStateEnter of that state's behaviours.
    public class Animator : Behaviour
    {
        internal string State;
        internal readonly Dictionary<string, int> Integers = new Dictionary<string, int>();
        internal readonly Dictionary<string, List<StateMachineBehaviour>> Behaviours = new Dictionary<string, List<StateMachineBehaviour>>();

        public float speed { get; set; } = 1f;

        public void Play(string stateName)
        {
            State = stateName;
            if (Behaviours.TryGetValue(stateName, out var behaviours))
            {
                behaviours.ForEach(b => b.OnStateEnter(this, default, 0));
            }
        }

        public void SetInteger(string name, int value) => Integers[name] = value;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;

        public float radius;
    }

    public class ScriptableObject : Object { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }

        public string fileName { get; set; }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectOfType<Camera>();
    }

    public class Canvas : Behaviour
    {
        // The outermost canvas above it (itself when it is not nested).
        public Canvas rootCanvas
        {
            get
            {
                var root = this;
                for (var t = transform.parent; t != null; t = t.parent)
                {
                    root = t.GetComponent<Canvas>() ?? root;
                }
                return root;
            }
        }

        [SerializeField] private Camera m_Camera;
        [SerializeField] private float m_ScaleFactor = 1f;

        // Screen pixels a canvas unit.
        public float scaleFactor => m_ScaleFactor;

        public Camera worldCamera
        {
            get => m_Camera;
            set => m_Camera = value;
        }
    }

    // The opacity of a UI group: it is kept, nothing is drawn.
    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;

        public float alpha
        {
            get => m_Alpha;
            set => m_Alpha = value;
        }
    }

    // Nothing is drawn. The camera is orthographic, 5 units from its centre to the top of the screen (the engine's
    // default); a canvas covers the screen, its centre at the screen's centre, one unit a pixel.
    public static class RectTransformUtility
    {
        private const float CameraSize = 5f;

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null)
            {
                return worldPoint;
            }
            var offset = (worldPoint - cam.transform.position) * (Screen.height / (2f * CameraSize));
            return new Vector2(Screen.width / 2f + offset.x, Screen.height / 2f + offset.y);
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = new Vector2(screenPoint.x - Screen.width / 2f - rect.position.x, screenPoint.y - Screen.height / 2f - rect.position.y);
            return true;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object Wait;
        internal int Frame;
        internal bool Done;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // Waits in scaled time.
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Until;

        public WaitForSeconds(float seconds)
        {
            Until = Time.time + seconds;
        }
    }

    // Waits in unscaled time (Time), at least to the next frame.
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float Until;

        public WaitForSecondsRealtime(float time)
        {
            Until = Time.time + time;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string SceneName;

        public bool isDone { get; internal set; }

        public float progress { get; internal set; }

        public bool allowSceneActivation { get; set; } = true;
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();

        void OnAfterDeserialize();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    // The components that AddComponent adds first, where the object lacks them.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
            Type = type;
        }

        internal Type Type { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public enum RuntimeInitializeLoadType
    {
        AfterSceneLoad,
        BeforeSceneLoad
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType)
        {
            this.loadType = loadType;
        }

        public RuntimeInitializeLoadType loadType { get; }
    }
}

namespace UnityEngine.Serialization
{
    // The old name of a serialized field: nothing here is renamed.
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}
