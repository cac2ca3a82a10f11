// Stand-in for the game engine's scene graph: objects, components, transforms and the
// Awake/Start/Update/LateUpdate cycle with Invoke timers, run one frame at a time by Engine.Step.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        // As in the engine, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Engine.CloneTree(source, map);
            // This stub always makes the clone active, whereas Unity gives the clone the same
            // active state as the original.
            copy.active = true;
            foreach (Component c in map.Values.OfType<Component>()) Engine.Remap(c, map);
            copy.transform.SetParentInternal(parent);
            Engine.Wake(copy);
            return (T)map[original];
        }

        /// <summary>
        /// This stub destroys at once, removing components and flagging objects as equal to null
        /// immediately, whereas Unity delays the destruction until the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj) => Engine.Destroy(obj);

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component).gameObject;
            go.persistent = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool persistent;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new RectTransform();
            Attach(transform);
            Engine.roots.Add(this);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            c.id = Engine.NextId();
            components.Add(c);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy =>
            active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            // Activation sends only Awake here; neither OnEnable nor OnDisable is ever sent,
            // unlike Unity, which sends both messages when an object's active state changes.
            if (value) Engine.Wake(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default;
        }

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            Attach(c);
            if (activeInHierarchy) Engine.Wake(this);
            return c;
        }

        public void SendMessage(string methodName)
        {
            // A method that no script has is ignored here without any message, whereas Unity's
            // default SendMessage logs an error when there is no receiver.
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
                Engine.Call(b, methodName);
        }
    }

    public class Component : Object
    {
        internal long id;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void Invoke(string methodName, float time) => Engine.AddTimer(this, methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.AddTimer(this, methodName, time, repeatRate);
        public void CancelInvoke() => Engine.timers.RemoveAll(t => t.owner == this);
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        // Kept and turned by Rotate/LookAt; not applied to points.
        public Vector3 eulerAngles;

        internal void SetParentInternal(Transform newParent)
        {
            if (parent != null) parent.children.Remove(this);
            else Engine.roots.Remove(gameObject);
            parent = newParent;
            if (parent != null) parent.children.Add(this);
            else Engine.roots.Add(gameObject);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public void SetParent(Transform newParent) => SetParentInternal(newParent);

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition);
            set => localPosition = parent == null ? value : Vector3.Unscale(value - parent.position, parent.lossyScale);
        }

        public Vector3 InverseTransformPoint(Vector3 point) => Vector3.Unscale(point - position, lossyScale);

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void Rotate(Vector3 eulers) => eulerAngles = eulerAngles + eulers;

        public void LookAt(Transform target)
        {
            Vector3 d = target.position - position;
            double yaw = Math.Atan2(d.x, d.z) * 180 / Math.PI;
            double pitch = -Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * 180 / Math.PI;
            eulerAngles = new Vector3((float)pitch, (float)yaw, 0);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time => (float)Engine.time;
    }

    /// <summary>The engine's player loop, stepped by the host one frame at a time.</summary>
    public static class Engine
    {
        internal class Timer { public MonoBehaviour owner; public string method; public double due; public float rate; }

        static long lastId;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Timer> timers = new List<Timer>();
        internal static double time;
        internal static string pendingScene;
        public static Action<string> SceneBuilder;
        public static System.IO.TextWriter Output = Console.Out;
        public static bool QuitRequested;

        internal static long NextId() => ++lastId;

        public static IEnumerable<GameObject> Roots => roots.ToList();

        public static void Log(string line) => Output.WriteLine(line);

        /// <summary>Destroys every object and timer: a fresh process for the next run.</summary>
        public static void Reset()
        {
            foreach (GameObject go in roots.ToList()) Destroy(go);
            timers.Clear();
            time = 0;
            pendingScene = null;
            QuitRequested = false;
            Input.Reset();
        }

        public static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform c in go.transform.children.ToList())
                foreach (GameObject d in Tree(c.gameObject)) yield return d;
        }

        static IEnumerable<T> All<T>() => roots.ToList().SelectMany(Tree).SelectMany(g => g.components.OfType<T>());

        /// <summary>Awakes the components of an object now active in the hierarchy, then its children.</summary>
        internal static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (b.awoken || !go.activeInHierarchy) continue;
                b.awoken = true;
                Call(b, "Awake");
            }
            foreach (Transform c in go.transform.children.ToList()) Wake(c.gameObject);
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
            return methods[(type, name)] = m;
        }

        internal static void Call(MonoBehaviour b, string name)
        {
            MethodInfo m = Method(b.GetType(), name);
            if (m == null) return;
            try { m.Invoke(b, null); }
            catch (TargetInvocationException e) { Log($"[exception] {b.GetType().Name}.{name}: {e.InnerException}"); }
        }

        internal static void AddTimer(MonoBehaviour owner, string method, float delay, float rate) =>
            timers.Add(new Timer { owner = owner, method = method, due = time + delay, rate = rate });

        /// <summary>One frame: clock, starts, updates, due invokes, late updates, a pending scene load.</summary>
        public static void Step(float dt)
        {
            time += dt;
            Time.deltaTime = dt;
            List<MonoBehaviour> waiting;
            while ((waiting = All<MonoBehaviour>().Where(b => b.awoken && !b.started && b.isActiveAndEnabled).OrderBy(b => b.id).ToList()).Count > 0)
                foreach (MonoBehaviour b in waiting)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            foreach (MonoBehaviour b in All<MonoBehaviour>().Where(b => b.started).ToList())
                if (!b.destroyed && b.isActiveAndEnabled) Call(b, "Update");
            Timer next;
            while ((next = timers.Where(t => t.due <= time + 1e-6).OrderBy(t => t.due).FirstOrDefault()) != null)
            {
                if (next.rate < 0) timers.Remove(next);
                else next.due += next.rate;
                if (next.owner.destroyed) timers.Remove(next);
                else if (next.owner.gameObject.activeInHierarchy) Call(next.owner, next.method);
            }
            foreach (MonoBehaviour b in All<MonoBehaviour>().Where(b => b.started).ToList())
                if (!b.destroyed && b.isActiveAndEnabled) Call(b, "LateUpdate");
            Input.EndFrame();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                foreach (GameObject go in roots.Where(r => !r.persistent).ToList()) Destroy(go);
                SceneBuilder?.Invoke(scene);
            }
        }

        internal static void Destroy(Object obj)
        {
            if (!(obj is GameObject) && !(obj is Component))
            {
                obj.destroyed = true;
                return;
            }
            if (obj is Component c && !(obj is Transform))
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                timers.RemoveAll(t => t.owner == c);
                return;
            }
            GameObject go = obj as GameObject ?? (obj as Component).gameObject;
            foreach (GameObject d in Tree(go).ToList())
            {
                d.destroyed = true;
                foreach (Component k in d.components) k.destroyed = true;
                timers.RemoveAll(t => t.owner.gameObject == d);
            }
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            roots.Remove(go);
        }

        internal static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name + (map.Count == 0 ? "(Clone)" : "")) { active = src.active };
            map[src] = go;
            var t = (RectTransform)go.transform;
            var s = (RectTransform)src.transform;
            map[s] = t;
            t.localPosition = s.localPosition;
            t.localScale = s.localScale;
            t.eulerAngles = s.eulerAngles;
            t.sizeDelta = s.sizeDelta;
            foreach (Component c in src.components.Where(c => !(c is Transform)))
            {
                // This stub copies every field shallowly, so array and list fields are shared
                // between the original and the copy, and private non-serialized fields are copied
                // too; Unity instead duplicates only serialized fields and gives the copy its own
                // arrays and lists.
                var copy = (Component)MemberwiseCopy(c);
                if (copy is MonoBehaviour b) b.awoken = b.started = false;
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in s.children) CloneTree(child.gameObject, map).transform.SetParentInternal(t);
            return go;
        }

        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static object MemberwiseCopy(object o) => memberwise.Invoke(o, null);

        /// <summary>Points a copied component's references into its own copied tree, as the engine does.</summary>
        internal static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object n)) f.SetValue(c, n);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads at the end of the current frame, as the engine does.</summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}
