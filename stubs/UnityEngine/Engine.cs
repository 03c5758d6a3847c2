// Stand-in for the Unity engine (UnityEngine): the objects, components and attributes the game's
// scripts use. It renders nothing; a GameObject only keeps its name, state and components.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
    }

    public class Object
    {
        public string name { get; set; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T { name = typeof(T).Name };
    }

    public class Transform
    {
        public Transform parent { get; private set; }
        public void SetParent(Transform parent) => this.parent = parent;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class MonoBehaviour : Component { }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> Scene = new List<GameObject>();
        private readonly List<Component> _components = new List<Component>();

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            Scene.Add(this);
        }

        public Transform transform { get; } = new Transform();
        public bool activeSelf { get; private set; } = true;
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this, name = name };
            _components.Add(component);
            Call(component, "Awake");
            return component;
        }

        public static GameObject Find(string name) => Scene.Find(x => x.name == name && x.activeSelf);

        public void SendMessage(string methodName, object value)
        {
            foreach (var component in _components) Call(component, methodName, value);
        }

        private static void Call(Component component, string method, params object[] args)
        {
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            component.GetType().GetMethod(method, flags)?.Invoke(component, args);
        }
    }

    public static class Random
    {
        private static readonly System.Random _random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => _random.Next(minInclusive, maxExclusive);
    }
}
