// Stand-in for the Unity engine: the player loop. One world of GameObjects, advanced a fixed
// 1/60 s of real time a frame: Start, trigger overlaps, clicks, Update, coroutines, Invoke, OnGUI,
// then destroys and scene loads at the end of the frame. Task continuations that the code attaches
// during a frame run on the loop before the next one. The public members are for the host alone
// (the example and the tests).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineHost
    {
        sealed class LoopScheduler : TaskScheduler
        {
            readonly Queue<Task> queue = new Queue<Task>();
            protected override void QueueTask(Task task) { queue.Enqueue(task); }
            protected override bool TryExecuteTaskInline(Task task, bool previouslyQueued) { return false; }
            protected override IEnumerable<Task> GetScheduledTasks() { return queue.ToArray(); }
            public void Drain() { while (queue.Count > 0) TryExecuteTask(queue.Dequeue()); }
        }

        sealed class Pending
        {
            public MonoBehaviour owner;
            public Object target;
            public string method;
            public double due;
        }

        const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly LoopScheduler scheduler = new LoopScheduler();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly List<GameObject> world = new List<GameObject>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Pending> invokes = new List<Pending>();
        static readonly List<Pending> destroys = new List<Pending>();
        static HashSet<(int, int)> overlaps = new HashSet<(int, int)>();
        static string pendingScene;
        static Button pendingClick;
        static string guiClick;
        static bool loading;

        public static readonly List<string> Log = new List<string>();
        public static List<string> GuiLabels { get; private set; } = new List<string>();
        public static string SceneName { get; private set; }
        public static IEnumerable<GameObject> Objects { get { return world.ToArray(); } }

        public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

        // Empties the world, resets time, input and the random seed, then loads the first scene.
        public static void Start(string scene)
        {
            foreach (GameObject go in world.ToArray()) DestroyNow(go);
            routines.Clear();
            invokes.Clear();
            destroys.Clear();
            overlaps.Clear();
            Log.Clear();
            Time.Reset();
            Input.Set(Vector3.zero, false);
            Random.Seed(1);
            pendingClick = null;
            pendingScene = null;
            guiClick = null;
            Run(() => Load(scene));
        }

        // Runs an action on the loop, as code called from a frame would run.
        public static void Run(Action action)
        {
            Task task = Task.Factory.StartNew(action, CancellationToken.None, TaskCreationOptions.None, scheduler);
            scheduler.Drain();
            if (task.IsFaulted) ExceptionDispatchInfo.Capture(task.Exception.InnerException).Throw();
        }

        public static void RunFrame()
        {
            Time.Advance();
            Run(Frame);
            Input.EndFrame();
        }

        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.Step);
            for (int i = 0; i < frames; i++) RunFrame();
        }

        public static void SetMouse(Vector3 position, bool held) { Input.Set(position, held); }

        // Clicks the active UI button on the object of that name, or the OnGUI button of that
        // label, then runs one frame; false when neither is on screen.
        public static bool Click(string name)
        {
            pendingClick = world.Where(go => go.name == name && go.activeInHierarchy)
                .Select(go => go.GetComponent<Button>()).FirstOrDefault(b => b != null && b.enabled);
            if (pendingClick == null)
            {
                if (!GuiLabels.Contains(name)) return false;
                guiClick = name;
            }
            RunFrame();
            return true;
        }

        // Takes a host-built hierarchy out of the world: a prefab gets no messages and Find
        // does not see it.
        public static void MakePrefab(GameObject root)
        {
            world.Remove(root);
            root.inWorld = false;
            foreach (Transform child in root.transform.children) MakePrefab(child.gameObject);
        }

        static void Frame()
        {
            List<MonoBehaviour> behaviours = Behaviours();
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.awoken && !b.started && Runs(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            Physics();
            if (pendingClick != null)
            {
                Button button = pendingClick;
                pendingClick = null;
                button.onClick.Invoke();
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.started && Runs(b)) Send(b, "Update");
            }
            foreach (Coroutine c in routines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.isDestroyed || !c.owner.gameObject.activeInHierarchy) Finish(c);
                else if (c.lastFrame < Time.frameCount && Ready(c)) Step(c);
            }
            foreach (Pending p in invokes.ToArray())
            {
                if (p.due > Time.now + 1e-6) continue;
                invokes.Remove(p);
                if (!p.owner.isDestroyed) Call(p.owner, p.method);
            }
            GuiLabels = new List<string>();
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started && Runs(b)) Send(b, "OnGUI");
            }
            guiClick = null;
            EndOfFrame();
        }

        static bool Runs(MonoBehaviour b) { return !b.isDestroyed && b.enabled && b.gameObject.activeInHierarchy; }

        static List<MonoBehaviour> Behaviours()
        {
            return world.SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
        }

        static void EndOfFrame()
        {
            ProcessDestroys();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                Load(scene);
            }
        }

        internal static void LoadScene(string name) { pendingScene = name; }

        // Destroys every object not kept by DontDestroyOnLoad, builds the scene with Awake held
        // back, then wakes its active objects in creation order.
        static void Load(string name)
        {
            if (!scenes.TryGetValue(name, out Action builder)) throw new ArgumentException("No scene named " + name);
            foreach (GameObject go in world.Where(g => g.transform.parent == null && !g.keep).ToArray()) DestroyNow(go);
            int first = world.Count;
            SceneName = name;
            loading = true;
            try { builder(); }
            finally { loading = false; }
            foreach (GameObject go in world.Skip(first).ToArray()) Wake(go);
            ProcessDestroys();
        }

        internal static void Register(GameObject go)
        {
            go.inWorld = true;
            world.Add(go);
        }

        // Awake for the not yet awoken behaviours of an active object in the world.
        internal static void Wake(GameObject go)
        {
            if (loading || !go.inWorld || !go.activeInHierarchy) return;
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (b.awoken || b.isDestroyed) continue;
                b.awoken = true;
                // Unity follows Awake with OnEnable, but this stub sends only Awake, so OnEnable
                // and OnDisable never reach a script.
                Send(b, "Awake");
            }
        }

        internal static void ActiveChanged(GameObject go)
        {
            if (go.activeInHierarchy)
            {
                WakeTree(go);
                return;
            }
            foreach (Coroutine c in routines.ToArray())
            {
                if (!c.owner.gameObject.activeInHierarchy) Finish(c);
            }
        }

        static void WakeTree(GameObject go)
        {
            if (!go.active) return;
            Wake(go);
            foreach (Transform child in go.transform.children.ToArray()) WakeTree(child.gameObject);
        }

        internal static GameObject Find(string name)
        {
            if (!name.Contains('/')) return world.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
            string[] parts = name.Split('/', StringSplitOptions.RemoveEmptyEntries);
            Transform t = world.FirstOrDefault(go => go.transform.parent == null && go.name == parts[0] && go.active)?.transform;
            for (int i = 1; i < parts.Length && t != null; i++)
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == parts[i]);
            }
            return t?.gameObject;
        }

        static void Physics()
        {
            List<Collider> colliders = world.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<Collider>()).Where(c => c.enabled).ToList();
            HashSet<(int, int)> now = new HashSet<(int, int)>();
            List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Unlike Unity, this stub needs no Rigidbody and no collider marked as
                    // trigger: any two enabled colliders within the sum of their radii overlap as
                    // spheres. Overlaps are checked once per frame, and only OnTriggerEnter is
                    // sent, never OnTriggerStay or OnTriggerExit.
                    if (Vector3.Distance(a.transform.position, b.transform.position) > a.radius + b.radius) continue;
                    (int, int) key = (Math.Min(a.id, b.id), Math.Max(a.id, b.id));
                    now.Add(key);
                    if (!overlaps.Contains(key)) entered.Add((a, b));
                }
            }
            overlaps = now;
            foreach ((Collider a, Collider b) in entered)
            {
                Trigger(a.gameObject, b);
                Trigger(b.gameObject, a);
            }
        }

        static void Trigger(GameObject go, Collider other)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!b.isDestroyed) Send(b, "OnTriggerEnter", other);
            }
        }

        // Finds a message on the most derived class that declares it, public or private.
        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(AllInstance | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name);
            }
            methods[(type, name)] = found;
            return found;
        }

        static object Send(MonoBehaviour b, string name, params object[] args)
        {
            MethodInfo m = Method(b.GetType(), name);
            if (m == null) return null;
            try
            {
                object result = m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
                // Unity does not run Awake, Update or OnGUI as coroutines. Here any message that
                // returns an IEnumerator starts one, and does so each time the message is sent.
                if (result is IEnumerator routine) StartCoroutine(b, routine);
                return result;
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
                return null;
            }
        }

        internal static object Call(MonoBehaviour b, string name)
        {
            MethodInfo m = Method(b.GetType(), name);
            if (m == null)
            {
                Debug.Log("Trying to call method " + b.GetType().Name + "." + name + " that does not exist");
                return null;
            }
            try { return m.Invoke(b, null); }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
                return null;
            }
        }

        /// <summary>
        /// Unity reports script exceptions as errors with their stack trace. Here each one becomes
        /// a plain log line of its type name and message, and the frame carries on.
        /// </summary>
        static void LogException(Exception e) { Debug.Log(e.GetType().Name + ": " + e.Message); }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            routines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in routines.Where(r => r.routine == routine).ToArray()) Finish(c);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in routines.Where(r => r.owner == owner).ToArray()) Finish(c);
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            routines.Remove(c);
        }

        static void Step(Coroutine c)
        {
            c.lastFrame = Time.frameCount;
            try
            {
                if (!c.routine.MoveNext())
                {
                    Finish(c);
                    return;
                }
            }
            catch (Exception e)
            {
                LogException(e);
                Finish(c);
                return;
            }
            c.wait = c.routine.Current;
            if (c.wait is WaitForSeconds scaled) c.resumeAt = Time.now + scaled.seconds;
            if (c.wait is WaitForSecondsRealtime real) c.resumeAt = Time.realNow + real.seconds;
        }

        static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.now >= c.resumeAt - 1e-6;
                case WaitForSecondsRealtime _: return Time.realNow >= c.resumeAt - 1e-6;
                case WaitUntil until: return until.predicate();
                case Coroutine other: return other.done;
                default: return true;
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new Pending { owner = owner, method = method, due = Time.now + delay });
        }

        internal static bool GuiButton(string label)
        {
            GuiLabels.Add(label);
            return label == guiClick;
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj is null) return;
            destroys.Add(new Pending { target = obj, due = delay <= 0 ? double.MinValue : Time.now + delay });
        }

        static void ProcessDestroys()
        {
            foreach (Pending p in destroys.ToArray())
            {
                if (p.due > Time.now + 1e-6) continue;
                destroys.Remove(p);
                if (p.target.isDestroyed) continue;
                if (p.target is GameObject go) DestroyNow(go);
                else if (p.target is Component c && !(c is Transform))
                {
                    c.gameObject.components.Remove(c);
                    c.isDestroyed = true;
                }
            }
        }

        static void DestroyNow(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
            go.transform.SetParent(null, false);
            go.isDestroyed = true;
            // Unity sends OnDisable and OnDestroy to the scripts of a destroyed object, but this
            // stub sends neither, and the object and its children leave the world at once.
            foreach (Component c in go.components) c.isDestroyed = true;
            world.Remove(go);
        }

        // Instantiate: copies the object's hierarchy with its components and their fields;
        // references into the copied hierarchy point at the copies. The copy wakes at once.
        internal static Object Copy(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = true;
            GameObject copy = CloneTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
            {
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            }
            copy.name = source.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, false);
            if (place)
            {
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
            loading = wasLoading;
            WakeTree(copy);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name) { tag = source.tag };
            go.active = source.active;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component clone = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.gameObject = go;
                go.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            }
            return go;
        }

        // Scripts keep their serialized fields (public or [SerializeField]); the engine's own
        // components keep all of their state.
        static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            if (source is Behaviour b) ((Behaviour)target).enabled = b.enabled;
            for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(AllInstance | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    // A public readonly field of a script is copied here too, though Unity does
                    // not serialize readonly fields.
                    if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    f.SetValue(target, Remap(f.GetValue(source), map, engine));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map, bool engine)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map, engine), i);
                return copy;
            }
            if (engine && value is IDictionary) return Activator.CreateInstance(value.GetType(), value);
            // Unity gives a copy its own instances of serialized lists, arrays and plain
            // serializable objects. Here only arrays of engine objects and the engine's own
            // dictionaries are rebuilt. For scripts, other lists, arrays and class instances stay
            // shared between the original and the copy, so changing one changes the other.
            return value;
        }
    }
}
