// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform), written from the game's callers. It keeps the hierarchy, the active state and the
// components; the messages and their order are the engine's (Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Hierarchy and activation changes (SetActive, SetParent) go through Engine.ChangeHierarchy,
    /// and a script added to a live, active object outside scene building is woken through
    /// Engine.Wake, while a prefab's objects, which are not live, get no messages.
    /// </summary>
    public class Object
    {
        internal bool Destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object exists) => !(exists is null) && !exists.Destroyed;

        // A destroyed object equals null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool liveA = a, liveB = b;
            return liveA && liveB ? ReferenceEquals(a, b) : liveA == liveB;
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other is null && !this;

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Only the name is returned here, unlike Unity, where ToString gives the name followed by
        /// the type in parentheses.
        /// </summary>
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            var copy = Instantiate(original);
            (copy as GameObject ?? ((Component)(Object)copy).gameObject).transform.SetParent(parent, worldPositionStays);
            return copy;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var copy = Instantiate(original, parent);
            var transform = (copy as GameObject ?? ((Component)(Object)copy).gameObject).transform;
            transform.position = position;
            transform.rotation = rotation;
            return copy;
        }

        public static void Destroy(Object obj) => Engine.DestroyLater(obj);

        public static void DontDestroyOnLoad(Object target) => Engine.KeepOnLoad(target);

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.LoadedObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.Components).OfType<T>().ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        // A component's name is its object's.
        public override string name
        {
            get => gameObject?.name;
            set => gameObject.name = value;
        }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponents<T>() => gameObject.GetComponents<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                if (t.GetComponent<T>() is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (this is MonoBehaviour script && script.Awoken && gameObject.activeInHierarchy)
                {
                    Engine.Send(script, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Awoken, Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{gameObject.name}' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(routine);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool ActiveSelf = true;
        internal bool Live;                 // false for a prefab asset, which gets no messages
        internal Engine.SceneData Scene;    // the scene of a root object

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, Type.EmptyTypes) { }

        // A UI object is made with typeof(RectTransform): that takes the place of its Transform.
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Engine.Register(this);
            foreach (var type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                AddComponent(type);
            }
        }

        public Transform transform { get; }

        public GameObject gameObject => this;

        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which rejects a tag that is
        /// not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.LoadedObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();

        public bool activeSelf => ActiveSelf;

        public bool activeInHierarchy => ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (ActiveSelf != value)
            {
                Engine.ChangeHierarchy(this, () => ActiveSelf = value);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (var required in type.GetCustomAttributes(typeof(RequireComponent), true).Cast<RequireComponent>())
            {
                if (!Components.Any(required.Type.IsInstanceOfType))
                {
                    AddComponent(required.Type);
                }
            }
            var component = Attach((Component)Activator.CreateInstance(type, true));
            Engine.FillSerializedFields(component);
            if (component is MonoBehaviour script && Live && !Engine.Building && activeInHierarchy)
            {
                Engine.Wake(script);
            }
            return component;
        }

        private T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            component.name = name;
            Components.Add(component);
            return component;
        }

        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => Components.OfType<T>().ToArray();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Subtree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.Components).OfType<T>().ToArray();

        internal IEnumerable<GameObject> Subtree() =>
            new[] { this }.Concat(transform.Children.SelectMany(child => child.gameObject.Subtree()));
    }

    // Position and scale; rotation is only stored, not applied, so up is always the world's up.
    public class Transform : Component
    {
        internal readonly List<Transform> Children = new List<Transform>();

        public Transform parent { get; private set; }

        public Vector3 localPosition;

        public Quaternion rotation;

        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition);
            set => localPosition = parent == null ? value : Vector3.Scale(value - parent.position, Inverse(parent.lossyScale));
        }

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 up => Vector3.up;

        public int childCount => Children.Count;

        public Transform GetChild(int index) => Children[index];

        public Vector3 TransformPoint(Vector3 point) => position + Vector3.Scale(lossyScale, point);

        private static Vector3 Inverse(Vector3 v) => new Vector3(1f / v.x, 1f / v.y, 1f / v.z);

        // A path of child names, such as "image/palka_01"; inactive children are found too.
        public Transform Find(string path) =>
            path.Split('/').Aggregate(this, (t, name) => t?.Children.FirstOrDefault(c => c.gameObject.name == name));

        public void SetParent(Transform p) => SetParent(p, true);

        /// <summary>
        /// Only the world position is kept when worldPositionStays is true, unlike Unity, which
        /// also adjusts the local rotation and scale.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            var world = position;
            Engine.ChangeHierarchy(gameObject, () =>
            {
                if (parent != null)
                {
                    parent.Children.Remove(this);
                }
                else
                {
                    Engine.Unroot(gameObject);
                }
                parent = p;
                if (p != null)
                {
                    p.Children.Add(this);
                }
                else
                {
                    Engine.Root(gameObject, Engine.ActiveScene);
                }
            });
            if (worldPositionStays)
            {
                position = world;
            }
        }
    }

    // A UI object's transform: its anchored position is its local position on the canvas's plane.
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }
}
