// Stand-in for the engine (not the real UnityEngine): the host-facing Engine (scenes, frame loop, lifecycle, Instantiate, Destroy, coroutines, contacts).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> comps = new List<Component>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly Dictionary<string, (int index, Action build)> scenes = new Dictionary<string, (int, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static List<Component> built; // components made while a scene builder runs
        static string sceneName = "";
        static int sceneIndex = -1;
        static string pendingScene;
        static AsyncOperation pendingOp;
        static double fixedTime;

        // ---- host-facing ----

        public static void Reset()
        {
            foreach (GameObject g in objects) g.destroyed = true;
            foreach (Component c in comps) c.destroyed = true;
            objects.Clear(); comps.Clear(); toDestroy.Clear(); routines.Clear(); scenes.Clear();
            built = null; sceneName = ""; sceneIndex = -1; pendingScene = null; pendingOp = null; fixedTime = 0;
            Time.Reset();
            Input.Clear();
            Screen.width = 1280; Screen.height = 720;
            Application.identifier = "";
            Application.quitRequested = false;
            PlayerPrefs.Drop();
        }

        public static void RegisterScene(string name, int buildIndex, Action build) { scenes[name] = (buildIndex, build); }

        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out var scene)) throw new ArgumentException("Scene not registered: " + name);
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && !g.prefab && !g.kept && g._transform._parent == null) DestroyNow(g);
            Sweep();
            sceneName = name; sceneIndex = scene.index;
            List<Component> made = built = new List<Component>();
            try { scene.build(); }
            finally { built = null; }
            foreach (Component c in made)
                if (!c.destroyed && !c._gameObject.prefab && c._gameObject.activeInHierarchy) Awake(c);
        }

        public static string SceneName { get { return sceneName; } }

        public static void RunFrames(int frames)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        public static GameObject MakePrefab(GameObject root)
        {
            root.prefab = true;
            foreach (Transform child in root._transform.children) MakePrefab(child.gameObject);
            return root;
        }

        public static IEnumerable<GameObject> LiveObjects { get { return objects.Where(g => !g.destroyed && !g.prefab).ToList(); } }

        // As physics gives a contact: to both objects in the same frame.
        public static void DeliverTrigger(GameObject a, GameObject b)
        {
            a.SendMessage("OnTriggerEnter2D", b.GetComponent<Collider2D>());
            b.SendMessage("OnTriggerEnter2D", a.GetComponent<Collider2D>());
        }

        public static void DeliverCollision(GameObject a, GameObject b, Vector2 point)
        {
            Collision2D withB = Hit(b, point), withA = Hit(a, point);
            a.SendMessage("OnCollisionEnter2D", withB);
            b.SendMessage("OnCollisionEnter2D", withA);
            // Exit is sent right after Enter in the same frame; in Unity OnCollisionExit2D comes
            // only in a later physics step, once the bodies part, with OnCollisionStay2D in the
            // steps between.
            a.SendMessage("OnCollisionExit2D", withB);
            b.SendMessage("OnCollisionExit2D", withA);
        }

        static Collision2D Hit(GameObject other, Vector2 point)
        {
            return new Collision2D { gameObject = other, contacts = new[] { new ContactPoint2D { point = point } } };
        }

        // ---- frame ----

        static void Frame()
        {
            Time.Advance(1f / 60f);
            RunStarts();
            fixedTime += Time.deltaTime;
            while (fixedTime >= Time.fixedDeltaTime - 1e-6)
            {
                fixedTime -= Time.fixedDeltaTime;
                CallAll("FixedUpdate");
                foreach (Component c in comps.ToArray())
                    if (c is Rigidbody2D body && !c.destroyed && !c._gameObject.prefab && c._gameObject.activeInHierarchy) body.Step(Time.fixedDeltaTime);
            }
            // This frame runs no LateUpdate; Unity calls LateUpdate on enabled scripts after
            // Update and the coroutines of each frame.
            CallAll("Update");
            int frame = Time.frameCount;
            foreach (Coroutine co in routines.ToArray())
            {
                if (co.done || co.startFrame == frame) continue;
                if (Object.IsNull(co.owner) || !co.owner._gameObject.activeInHierarchy) { co.done = true; routines.Remove(co); continue; }
                if (Ready(co.waitFor)) Step(co);
            }
            Input.Clear();
            while (toDestroy.Count > 0)
            {
                Object[] list = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
            Sweep();
            if (pendingScene != null)
            {
                string name = pendingScene;
                AsyncOperation op = pendingOp;
                pendingScene = null; pendingOp = null;
                LoadScene(name);
                op.isDone = true;
            }
        }

        static bool Runs(Component c)
        {
            return !c.destroyed && !c._gameObject.prefab && c._gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
        }

        static void RunStarts()
        {
            while (true)
            {
                List<Component> pending = comps.Where(c => c is MonoBehaviour && c.awoken && !c.started && Runs(c)).ToList();
                if (pending.Count == 0) return;
                foreach (Component c in pending)
                {
                    if (c.started || !Runs(c)) continue;
                    c.started = true;
                    Invoke(c, "Start");
                }
            }
        }

        static void CallAll(string method)
        {
            foreach (Component c in comps.ToArray())
                if (c is MonoBehaviour && c.started && Runs(c)) Invoke(c, method);
        }

        // ---- lifecycle helpers ----

        internal static bool Building { get { return built != null; } }

        internal static void Register(GameObject g) { objects.Add(g); }

        internal static Component Attach(GameObject g, Component c)
        {
            c._gameObject = g;
            g.components.Add(c);
            comps.Add(c);
            built?.Add(c);
            return c;
        }

        internal static void Awake(Component c)
        {
            if (c.awoken) return;
            c.awoken = true;
            Invoke(c, "Awake");
        }

        // Runs pending Awakes when an object becomes active at run time.
        internal static void AwakeHierarchy(GameObject g)
        {
            if (Building || g.prefab || !g.activeInHierarchy) return;
            foreach (Component c in g.components.ToArray())
                if (!c.destroyed) Awake(c);
            foreach (Transform child in g._transform.children.ToArray()) AwakeHierarchy(child.gameObject);
        }

        // Most derived type declaring a method of that name, private or public.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name);
            return methods[(type, name)] = found;
        }

        static void Invoke(Component c, string name, params object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m != null) Call(c, m, m.GetParameters().Length == 0 ? null : args);
        }

        // As the engine does, an exception in a script is logged and the frame goes on.
        internal static void Call(object target, MethodInfo m, object[] args)
        {
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
        }

        internal static GameObject Find(string path)
        {
            string[] parts = path.Split('/');
            foreach (GameObject g in objects)
            {
                if (g.destroyed || g.prefab || g.name != parts[0] || !g.activeInHierarchy) continue;
                if (parts.Length == 1) return g;
                Transform t = g._transform.Find(path.Substring(parts[0].Length + 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        internal static IEnumerable<Component> Components { get { return comps.Where(c => !c.destroyed && !c._gameObject.prefab); } }

        // ---- scenes ----

        internal static AsyncOperation RequestLoad(string name)
        {
            pendingScene = name;
            return pendingOp = new AsyncOperation();
        }

        internal static string SceneByIndex(int index) { return scenes.First(s => s.Value.index == index).Key; }
        internal static int SceneIndex { get { return sceneIndex; } }

        // ---- destroy ----

        internal static void Destroy(Object o)
        {
            if (o == null || o is Transform) return;
            if (!toDestroy.Contains(o)) toDestroy.Add(o);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                g._transform.SetParent(null, false);
                List<Component> all = new List<Component>();
                Collect(g, all);
                foreach (Component c in all)
                    if (!c.destroyed && c.awoken) Invoke(c, "OnDestroy");
                foreach (Component c in all) c.destroyed = true;
                MarkTree(g);
            }
            else if (o is Component c)
            {
                if (c.awoken) Invoke(c, "OnDestroy");
                c.destroyed = true;
                c._gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Collect(GameObject g, List<Component> all)
        {
            all.AddRange(g.components);
            foreach (Transform child in g._transform.children) Collect(child.gameObject, all);
        }

        static void MarkTree(GameObject g)
        {
            g.destroyed = true;
            foreach (Transform child in g._transform.children) MarkTree(child.gameObject);
        }

        static void Sweep()
        {
            objects.RemoveAll(g => g.destroyed);
            comps.RemoveAll(c => c.destroyed);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine, startFrame = Time.frameCount };
            routines.Add(co);
            Step(co);
            return co;
        }

        /// <summary>
        /// Only a pending AsyncOperation holds a coroutine back, so any other yielded value resumes
        /// it on the next frame; Unity would instead wait out the seconds of a WaitForSeconds or
        /// the end of a yielded nested coroutine.
        /// </summary>
        static bool Ready(object wait)
        {
            return !(wait is AsyncOperation op) || op.isDone;
        }

        static void Step(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Console.Error.WriteLine(e); more = false; }
            if (more) co.waitFor = co.routine.Current;
            else { co.done = true; routines.Remove(co); }
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<(Component from, Component to)> pairs = new List<(Component, Component)>();
            GameObject copy = CopyTree(src, map, pairs);
            copy._name = src.name + "(Clone)";
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            Transform t = copy._transform;
            if (parent != null) t.SetParent(parent, false);
            if (place) { t.position = position; t.rotation = rotation; }
            if (!Building)
                foreach (var (_, to) in pairs)
                    if (!to.destroyed && to._gameObject.activeInHierarchy) Awake(to);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            GameObject g = new GameObject(src.name, src._transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            g.tag = src.tag;
            g.activeFlag = src.activeFlag;
            map[src] = g;
            map[src._transform] = g._transform;
            pairs.Add((src._transform, g._transform));
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = Attach(g, (Component)Activator.CreateInstance(c.GetType(), true));
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (Transform child in src._transform.children)
                CopyTree(child.gameObject, map, pairs)._transform.SetParent(g._transform, false);
            return g;
        }

        static bool IsEngine(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); }

        // The kinds of value the engine's serializer keeps (of those the cloned scripts hold).
        static bool Serializable(Type t)
        {
            // Lists and a script's own [Serializable] classes and structs count as not
            // serializable here, so an Instantiate copy keeps whatever its constructor and field
            // initializers gave such fields, where Unity copies List<T> and [Serializable] values
            // from the original.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            return IsEngine(t);
        }

        // Engine stand-in fields: all but [NonSerialized]; script fields: public or [SerializeField], of a serializable kind.
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    // A public readonly field is copied here too; Unity's serializer skips
                    // readonly fields, so in Unity the copy would keep its initializer value.
                    if (!IsEngine(t) && (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !Serializable(f.FieldType))) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        // References into the copied hierarchy point at the copies; everything else is kept.
        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object) return map.TryGetValue(v, out object copy) ? copy : v;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
                return n;
            }
            if (Serializable(t))
            {
                object n = memberwiseClone.Invoke(v, null);
                CopyFields(v, n, map);
                return n;
            }
            return v;
        }
    }
}
