// Stand-in for the Unity 4.6 engine (UnityEngine): objects, components, messages, frames and levels.
// Unity can't run here; this plain stand-in runs the game's scripts, and a host program drives it through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool Dead(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        internal Object Clone() => (Object)MemberwiseClone();

        /// <summary>
        /// Only GameObjects can be copied: a component fails the cast here, while Unity copies the
        /// component's object and returns the copied component.
        /// </summary>
        public static Object Instantiate(Object original) => Engine.Copy((GameObject)original, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Copy((GameObject)original, position);
        public static void Destroy(Object obj) { if (obj != null) Engine.doomed.Add(obj); }
        public static void DestroyImmediate(Object obj) => Engine.Kill(obj);
        /// <summary>
        /// Only a GameObject is accepted; Unity also takes a component and keeps its object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
        public static Object[] FindObjectsOfType(Type type) => Engine.live.Where(o => o.activeInHierarchy).SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true, kept;
        public string tag = "Untagged";

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Engine.live.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Animation animation => GetComponent<Animation>();
        public Renderer renderer => GetComponent<Renderer>();

        public void SetActive(bool value) => active = value;
        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SendMessage(string methodName, object value = null)
        {
            // A message no script answers is dropped silently, whereas Unity by default logs an
            // error, and it still reaches an inactive object, which Unity skips.
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
                Engine.Call(behaviour, methodName, value);
        }

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.live.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();

        Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public Animation animation => GetComponent<Animation>();
        public AudioSource audio => GetComponent<AudioSource>();
        public Renderer renderer => GetComponent<Renderer>();
        public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();
        public Camera camera => GetComponent<Camera>();

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.Tree().SelectMany(o => o.components.OfType<T>()).ToArray();
    }

    public class Transform : Component
    {
        public Vector3 position, eulerAngles, localScale = new Vector3(1, 1, 1);
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get { return parentTransform; }
            // Setting the parent keeps every position as it is, and moving a parent later leaves
            // its children in place, because positions here are world values only; Unity carries
            // children along.
            set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        }

        public Transform GetChild(int index) => children[index];
    }

    public class RectTransform : Transform { }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine)
        {
            var running = new Routine { owner = this, steps = routine };
            Engine.routines.Add(running);
            running.Resume();
        }
    }

    class Routine
    {
        internal MonoBehaviour owner;
        internal IEnumerator steps;
        internal object wait;
        double until;
        int frame;

        internal bool Due() => wait is WaitForSeconds ? Engine.time >= until - 1e-5 : frame < Time.frameCount;

        internal void Resume()
        {
            // A routine ends only when its owner is destroyed or its steps end or throw; unlike
            // Unity, deactivating the owner's object does not stop it.
            if (owner == null || !Engine.Run(steps.MoveNext))
            {
                Engine.routines.Remove(this);
                return;
            }
            wait = steps.Current;
            frame = Time.frameCount;
            if (wait is WaitForSeconds seconds)
                until = Engine.time + seconds.seconds;
        }
    }

    /// <summary>
    /// The host's side of the engine: it starts level 0 with the host's level builder, steps frames of
    /// 1/60 s and feeds input.
    /// </summary>
    public static class Engine
    {
        internal static List<GameObject> live = new List<GameObject>();
        internal static List<Object> doomed = new List<Object>();
        internal static List<Routine> routines = new List<Routine>();
        internal static double time;
        internal static int level = -1;
        static Action<int> build;
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        public static bool quit;

        public static void Start(Action<int> builder)
        {
            live.Clear();
            doomed.Clear();
            routines.Clear();
            build = builder;
            Load(0);
        }

        /// <summary>Keeps a prefab out of the scene: it gets no messages and is only copied.</summary>
        public static void Prefab(GameObject prefab)
        {
            foreach (var o in prefab.Tree())
                live.Remove(o);
        }

        public static void Tap(Vector3 screenPosition)
        {
            Input.mousePosition = screenPosition;
            Input.mouseFrame = Time.frameCount + 1;
        }

        public static void Key(string name)
        {
            Input.key = name;
            Input.keyFrame = Time.frameCount + 1;
        }

        public static void Frame()
        {
            Time.frameCount++;
            Time.deltaTime = Time.timeScale / 60f;
            Time.realtimeSinceStartup += 1 / 60f;
            time += Time.deltaTime;
            var running = Behaviours().ToArray();
            foreach (var b in running)
                if (!b.started && Enabled(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            // Only Start and Update are called each frame; FixedUpdate, LateUpdate and OnEnable,
            // which Unity also calls, never are.
            foreach (var b in running)
                if (b.started && Enabled(b))
                    Call(b, "Update");
            foreach (var body in Object.FindObjectsOfType(typeof(Rigidbody2D)))
                ((Rigidbody2D)body).Step();
            foreach (var r in routines.ToArray())
                if (!(r.wait is WaitForEndOfFrame) && r.Due())
                    r.Resume();
            foreach (var r in routines.ToArray())
                if (r.wait is WaitForEndOfFrame)
                    r.Resume();
            foreach (var o in doomed.ToArray())
                Kill(o);
            doomed.Clear();
            if (level >= 0)
                Load(level);
        }

        static void Load(int index)
        {
            level = -1;
            foreach (var o in live.ToArray())
                if (!o.kept)
                    Kill(o);
            build(index);
            // Awake goes to every script of the new level, also on inactive objects, which Unity
            // wakes only once they become active.
            foreach (var b in Behaviours().ToArray())
                Awake(b);
        }

        static IEnumerable<MonoBehaviour> Behaviours() => live.ToArray().SelectMany(o => o.components.OfType<MonoBehaviour>());
        static bool Enabled(MonoBehaviour b) => b != null && b.enabled && b.gameObject.activeInHierarchy;

        static void Awake(MonoBehaviour b)
        {
            if (b != null && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
        }

        internal static void Call(MonoBehaviour b, string name, object value = null)
        {
            var key = (b.GetType(), name);
            if (!methods.TryGetValue(key, out var method))
                methods[key] = method = b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            if (method != null)
                Run(() =>
                {
                    method.Invoke(b, method.GetParameters().Length == 0 ? null : new[] { value });
                    return true;
                });
        }

        /// <summary>As in Unity, an exception in a script is logged and the frame goes on.</summary>
        internal static bool Run(Func<bool> step)
        {
            try { return step(); }
            catch (Exception e)
            {
                Debug.LogError((e is TargetInvocationException ? e.InnerException : e).ToString());
                return false;
            }
        }

        internal static void Kill(Object obj)
        {
            if (obj == null)
                return;
            obj.destroyed = true;
            if (obj is Component component)
                component.gameObject.components.Remove(component);
            else if (obj is GameObject gameObject)
                foreach (var o in gameObject.Tree())
                {
                    o.destroyed = true;
                    live.Remove(o);
                    o.components.ForEach(c => c.destroyed = true);
                }
        }

        internal static GameObject Copy(GameObject original, Vector3? position)
        {
            var copies = new Dictionary<Object, Object>();
            var root = CopyTree(original, copies);
            foreach (var component in copies.Values.OfType<Component>())
                Remap(component, copies);
            root.name = original.name + "(Clone)";
            if (position.HasValue)
                root.transform.position = position.Value;
            foreach (var b in root.transform.GetComponentsInChildren<MonoBehaviour>())
                Awake(b);
            return root;
        }

        static GameObject CopyTree(GameObject original, Dictionary<Object, Object> copies)
        {
            var copy = (GameObject)original.Clone();
            copies[original] = copy;
            copy.components = original.components.Select(c =>
            {
                // The clone keeps every field of the original, private and unserialized ones too,
                // where Unity copies only serialized fields. Remap gives each Object array field a
                // new array, but other reference fields, such as lists, stay shared with the
                // original.
                var k = (Component)c.Clone();
                k.gameObject = copy;
                if (k is MonoBehaviour b)
                    b.awoken = b.started = false;
                return (Component)(copies[c] = k);
            }).ToList();
            copy.transform.children = new List<Transform>();
            live.Add(copy);
            foreach (var child in original.transform.children)
                CopyTree(child.gameObject, copies).transform.parent = copy.transform;
            return copy;
        }

        /// <summary>References into the copied hierarchy point at the copies, as Unity does.</summary>
        static void Remap(Component component, Dictionary<Object, Object> copies)
        {
            for (var type = component.GetType(); type != typeof(Object); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = field.GetValue(component);
                    if (value is Object o && copies.TryGetValue(o, out var copy))
                        field.SetValue(component, copy);
                    else if (value is Object[] array)
                    {
                        var mapped = (Object[])array.Clone();
                        for (int i = 0; i < mapped.Length; i++)
                            if ((object)mapped[i] != null && copies.TryGetValue(mapped[i], out var element))
                                mapped[i] = element;
                        field.SetValue(component, mapped);
                    }
                }
        }
    }
}
