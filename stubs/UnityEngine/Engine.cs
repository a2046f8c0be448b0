// Stand-in for the Unity engine (UnityEngine.dll), which can't be had here: only what src/ and
// example/ call. One scene of GameObjects in memory, components with Unity's lifecycle calls,
// coroutines run to their end at once. No frames, game time, physics or rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class SpaceAttribute : Attribute { }
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public record struct Vector2(float x, float y);
    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }
    public struct Quaternion
    {
        public static Quaternion identity => default;
    }
    public record struct Color(float r, float g, float b, float a = 1f);

    public static class Mathf
    {
        public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
    }

    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>A copy of the original named "name(Clone)", at that position.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var clone = new GameObject(original.name + "(Clone)");
            clone.transform.position = position;
            return clone;
        }

        /// <summary>At once for t = 0; a later destroy waits for game time, which the stand-in does not run.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (t <= 0f && obj is GameObject gameObject)
            {
                gameObject.Remove();
            }
        }
    }

    public sealed class GameObject : Object
    {
        private static readonly List<GameObject> Scene = new List<GameObject>();
        private readonly List<Component> _components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = Attach(new Transform());
            Scene.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        private bool ActiveInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.ActiveInHierarchy);
        internal IEnumerable<Component> Components => _components;

        public static GameObject Find(string name) => Scene.FirstOrDefault(o => o.name == name && o.ActiveInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        /// <summary>Adds the component and calls its Awake, OnEnable and Start.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = Attach(new T());
            if (component is MonoBehaviour behaviour)
            {
                behaviour.Call("Awake");
                behaviour.Call("OnEnable");
                behaviour.Call("Start");
            }
            return component;
        }

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();

        private T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            _components.Add(component);
            return component;
        }

        /// <summary>Leaves the scene with its children; its behaviours get OnDisable.</summary>
        internal void Remove()
        {
            foreach (Transform child in transform.Cast<Transform>().ToList())
            {
                child.gameObject.Remove();
            }
            foreach (var behaviour in _components.OfType<MonoBehaviour>())
            {
                behaviour.Call("OnDisable");
            }
            transform.parent = null;
            Scene.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>The components of this object and of every object below it.</summary>
        public T[] GetComponentsInChildren<T>() => Below(transform).SelectMany(t => t.gameObject.Components.OfType<T>()).ToArray();

        private static IEnumerable<Transform> Below(Transform transform) => new[] { transform }.Concat(transform.Cast<Transform>().SelectMany(Below));
    }

    public sealed class Transform : Component, IEnumerable
    {
        private readonly List<Transform> _children = new List<Transform>();
        private Transform _parent;

        public Vector3 position { get; set; }

        public Transform parent
        {
            get => _parent;
            set
            {
                _parent?._children.Remove(this);
                _parent = value;
                value?._children.Add(this);
            }
        }

        public IEnumerator GetEnumerator() => _children.GetEnumerator();
    }

    public class MonoBehaviour : Component
    {
        /// <summary>Runs the coroutine, nested ones included, to its end at once: whatever it yields goes on at once.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            var running = new Stack<IEnumerator>();
            running.Push(routine);
            while (running.Count > 0)
            {
                if (!running.Peek().MoveNext())
                {
                    running.Pop();
                }
                else if (running.Peek().Current is IEnumerator nested)
                {
                    running.Push(nested);
                }
            }
        }

        internal void Call(string method) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    public static class Application
    {
        public static event Func<bool> wantsToQuit;
        public static event Action quitting;

        /// <summary>Quits, firing quitting, only when every wantsToQuit handler answers true.</summary>
        public static void Quit()
        {
            if (wantsToQuit == null || wantsToQuit.GetInvocationList().Cast<Func<bool>>().All(handler => handler()))
            {
                quitting?.Invoke();
            }
        }
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, string> Values = new Dictionary<string, string>();

        public static string GetString(string key, string defaultValue) => Values.GetValueOrDefault(key, defaultValue);
        public static void SetString(string key, string value) => Values[key] = value;
    }

    /// <summary>Not Unity: sets what a scene file or the Inspector would set on a component's field.</summary>
    public static class Inspector
    {
        public static void Set(Object component, string field, object value) =>
            component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
    }
}
