// Stand-in for the engine (not the real UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour, attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal string _name = "";
        [NonSerialized] internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        internal static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Clone(original, parent, false, default, default); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Clone(original, null, true, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Engine.Clone(original, parent, true, position, rotation); }

        // Deferred to the end of the frame.
        public static void Destroy(Object obj) { Engine.Destroy(obj); }
        /// <summary>
        /// Unlike Unity, which also accepts a component and keeps its whole GameObject, a component
        /// passed here fails the cast to GameObject and throws.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { ((GameObject)target).kept = true; }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal Transform _transform;
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeFlag = true, prefab, kept;

        /// <summary>
        /// Any string is taken as the tag here, while Unity throws when the tag is not defined in
        /// its tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            _name = name;
            Engine.Register(this);
            _transform = (Transform)Engine.Attach(this, Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeFlag; } }
        public bool activeInHierarchy { get { return activeFlag && (_transform._parent == null || _transform._parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (activeFlag == value) return;
            activeFlag = value;
            // Turning an object off calls nothing here, while Unity calls OnDisable on its enabled
            // behaviours.
            if (value) Engine.AwakeHierarchy(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (!c.destroyed && c is T t) return t;
            return default;
        }
        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
                if (!c.destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Engine.Attach(this, (Component)Activator.CreateInstance(typeof(T), true));
            if (!Engine.Building && !prefab && activeInHierarchy) Engine.Awake(c);
            return c;
        }

        // Live active objects only; "A/B" is child B of any object named A.
        public static GameObject Find(string name) { return Engine.Find(name); }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }
        public void SendMessage(string methodName, object value)
        {
            // When no component has the method, the call does nothing here, while Unity's default
            // SendMessage logs an error that the message has no receiver.
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray())
            {
                if (c.destroyed || !(c is MonoBehaviour)) continue;
                MethodInfo m = Engine.FindMethod(c.GetType(), methodName);
                if (m != null) Engine.Call(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject _gameObject;
        [NonSerialized] internal bool awoken, started;

        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject._transform; } }
        public override string name { get { return _gameObject.name; } }
        public string tag { get { return _gameObject.tag; } }

        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        /// <summary>
        /// The setter only stores the flag, while Unity calls OnEnable or OnDisable when the value
        /// changes.
        /// </summary>
        public bool enabled { get { return _enabled; } set { _enabled = value; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName);
            if (m == null) throw new MissingMethodException(GetType().Name, methodName);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public static void print(object message) { Debug.Log(message); }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitFor;
        internal int startFrame;
        internal bool done;
    }

    public sealed class SerializeField : Attribute { }
}
