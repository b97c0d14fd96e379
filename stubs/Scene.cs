// Stand-in for the Unity engine, not the engine: the scene objects, with only the members that
// src/, the example and the tests call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// The GameObject goes at the end of the frame, and its routines stop then.
        /// </summary>
        public static void Destroy(Object obj)
        {
            EngineLoop.destroyed.Add((GameObject)obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).keptOnLoad = true;
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> live = new List<GameObject>();

        internal bool keptOnLoad;

        readonly List<Component> components = new List<Component>();

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            AddComponent<Transform>();
            live.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public bool activeSelf { get; private set; }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return GetComponents<T>().FirstOrDefault();
        }

        /// <summary>
        /// Any T, interfaces included; a node's Transform is one of its components.
        /// </summary>
        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        /// <summary>
        /// An active live object of that name, or null.
        /// </summary>
        public static GameObject Find(string name)
        {
            return live.FirstOrDefault(go => go.activeSelf && go.name == name);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.GetComponents<T>();
        }
    }

    public class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();

        Transform _parent;

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public Transform parent
        {
            get => _parent;
            set
            {
                _parent?.children.Remove(this);
                _parent = value;
                _parent?.children.Add(this);
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// A path of child names such as "a/b" under this node, inactive children included; null
        /// where a name is not found.
        /// </summary>
        public Transform Find(string path)
        {
            Transform node = this;
            foreach (string part in path.Split('/'))
            {
                node = node?.children.FirstOrDefault(child => child.name == part);
            }

            return node;
        }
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

        public override string ToString()
        {
            return $"({x}, {y}, {z})";
        }
    }
}
