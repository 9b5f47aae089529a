// Stand-in for Unity's engine (part 6: Engine, the player loop the start and the tests drive).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static List<GameObject> objects = new List<GameObject>();          // creation order, live and asset
        static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();  // creation order
        static List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        static List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messageCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static int buildDepth;
        static int sceneCounter = 1;
        static string activeScene = "";
        static string pendingLoad;
        static AsyncOperation pendingLoadOp;

        internal static long frameCount;
        internal static double time;
        internal static bool inFrame;

        internal static HashSet<KeyCode> keysNext = new HashSet<KeyCode>(), keysNow = new HashSet<KeyCode>();
        internal static bool mouseUpNext, mouseUpNow;
        internal static Vector3 mousePosition;
        internal static readonly List<WWW> requests = new List<WWW>();

        public static bool QuitRequested { get; internal set; }
        public static NetworkReachability? Reachability { get; set; }
        public static string ActiveScene { get { return activeScene; } }

        public static void RegisterScene(string name, Action build) { builders[name] = build; }
        public static void RegisterResource(string path, Object asset) { resources[path] = asset; }
        internal static Object GetResource(string path) { Object o; return resources.TryGetValue(path, out o) ? o : null; }

        // ---- building ----
        public static void Build(Action build)
        {
            BeginBuild();
            try { build(); }
            finally { EndBuild(); }
        }

        internal static void BeginBuild() { buildDepth++; }

        internal static void EndBuild()
        {
            if (--buildDepth > 0) return;
            while (pendingAwake.Count > 0)
            {
                List<MonoBehaviour> batch = pendingAwake;
                pendingAwake = new List<MonoBehaviour>();
                foreach (MonoBehaviour b in batch) { b.deferred = false; TryActivate(b); }
            }
        }

        public static GameObject CreatePrefab(string name)
        {
            GameObject go = new GameObject(name);
            MakeAsset(go);
            return go;
        }

        internal static void MakeAsset(GameObject go)
        {
            foreach (GameObject g in Subtree(go)) { g.isAsset = true; g.sceneId = 0; }
        }

        internal static void RegisterObject(GameObject go)
        {
            go.sceneId = sceneCounter;
            objects.Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is Rigidbody2D) bodies.Add((Rigidbody2D)c);
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null) return;
            behaviours.Add(b);
            if (buildDepth > 0) { b.deferred = true; pendingAwake.Add(b); }
            else TryActivate(b);
        }

        public static IEnumerable<GameObject> AllObjects()
        {
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && !g.isAsset) yield return g;
        }

        internal static List<GameObject> Subtree(GameObject root)
        {
            var r = new List<GameObject>();
            AddTree(root, r);
            return r;
        }

        static void AddTree(GameObject g, List<GameObject> r)
        {
            r.Add(g);
            foreach (Transform k in g.transform.kids) AddTree(k.gameObject, r);
        }

        // ---- messages ----
        static bool Live(MonoBehaviour b)
        {
            return !b.destroyed && b.go != null && !b.go.destroyed && !b.go.isAsset;
        }

        internal static void TryActivate(MonoBehaviour b)
        {
            if (b.deferred || !Live(b) || !b.go.activeInHierarchy) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabledField && !b.onEnableSent && Live(b) && b.go.activeInHierarchy) { b.onEnableSent = true; Send(b, "OnEnable"); }
        }

        static void Deactivate(MonoBehaviour b)
        {
            if (!b.onEnableSent) return;
            b.onEnableSent = false;
            Send(b, "OnDisable");
        }

        internal static void RefreshBehaviour(MonoBehaviour b)
        {
            if (b.enabledField) TryActivate(b);
            else Deactivate(b);
        }

        internal static void RefreshActive(GameObject root)
        {
            foreach (GameObject g in Subtree(root))
            {
                bool active = g.activeInHierarchy;
                foreach (Component c in g.components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b == null) continue;
                    if (active) TryActivate(b);
                    else { Deactivate(b); Coroutines.StopOwner(b); }
                }
            }
        }

        static void Send(MonoBehaviour b, string message)
        {
            MethodInfo m = FindMessage(b.GetType(), message, null);
            if (m != null && m.GetParameters().Length == 0) Invoke(b, m, null);
        }

        /// Finds a method by name on the type or its bases, private too; prefers the overload that fits the argument.
        internal static MethodInfo FindMessage(Type type, string name, object arg)
        {
            Dictionary<string, MethodInfo> byName;
            if (!messageCache.TryGetValue(type, out byName)) messageCache[type] = byName = new Dictionary<string, MethodInfo>();
            string key = arg == null ? name : name + "|" + arg.GetType().FullName;
            MethodInfo found;
            if (byName.TryGetValue(key, out found)) return found;
            MethodInfo none = null, one = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.ContainsGenericParameters) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 && none == null) none = m;
                    else if (ps.Length == 1 && one == null && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) one = m;
                }
            }
            found = arg != null ? (one ?? none) : (none ?? one);
            byName[key] = found;
            return found;
        }

        /// Calls a message; an exception is printed like Unity's console and does not reach the caller.
        internal static void Invoke(MonoBehaviour b, MethodInfo m, object[] args)
        {
            object result;
            try { result = m.Invoke(b, args); }
            catch (TargetInvocationException ex) { LogException(ex.InnerException ?? ex); return; }
            System.Collections.IEnumerator routine = result as System.Collections.IEnumerator;
            if (routine != null) b.StartCoroutine(routine);
        }

        internal static void LogException(Exception ex) { Console.Error.WriteLine(ex.ToString()); }

        // ---- destroying ----
        internal static void QueueDestroy(Object o)
        {
            if (!Object.IsDead(o)) destroyQueue.Add(o);
        }

        static void DestroyNow(Object o)
        {
            if (Object.IsDead(o)) return;
            GameObject go = o as GameObject;
            if (go != null)
            {
                List<GameObject> all = Subtree(go);
                var bs = new List<MonoBehaviour>();
                foreach (GameObject g in all)
                    foreach (Component c in g.components) if (c is MonoBehaviour) bs.Add((MonoBehaviour)c);
                foreach (MonoBehaviour b in bs) Deactivate(b);
                foreach (MonoBehaviour b in bs) if (b.awoken && !b.destroyed) Send(b, "OnDestroy");
                foreach (GameObject g in all)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components) c.destroyed = true;
                }
                foreach (MonoBehaviour b in bs) Coroutines.StopOwner(b);
                Transform p = go.transform.p;
                if (p != null) p.kids.Remove(go.transform);
                return;
            }
            Component comp = o as Component;
            if (comp is Transform) { Console.Error.WriteLine("Destroying the transform component is not permitted."); return; }
            if (comp != null)
            {
                MonoBehaviour b = comp as MonoBehaviour;
                if (b != null)
                {
                    Deactivate(b);
                    if (b.awoken) Send(b, "OnDestroy");
                    Coroutines.StopOwner(b);
                }
                comp.destroyed = true;
                if (comp.go != null) comp.go.components.Remove(comp);
                return;
            }
            o.destroyed = true;
        }

        static void ProcessDestroys()
        {
            for (int guard = 0; destroyQueue.Count > 0 && guard < 100; guard++)
            {
                List<Object> batch = destroyQueue;
                destroyQueue = new List<Object>();
                foreach (Object o in batch) DestroyNow(o);
            }
            Compact();
        }

        static void Compact()
        {
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        // ---- scenes ----
        public static void LoadScene(string name)
        {
            Action build;
            if (!builders.TryGetValue(name, out build))
            {
                // As Unity does with a scene that is not in the build: an error, and no load.
                Debug.LogError("Scene '" + name + "' couldn't be loaded: the start builds no such scene.");
                return;
            }
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && !g.isAsset && g.sceneId != 0 && g.transform.p == null) DestroyNow(g);
            Compact();
            activeScene = name;
            sceneCounter++;
            Build(build);
        }

        internal static AsyncOperation RequestLoad(string name)
        {
            pendingLoad = name;
            pendingLoadOp = new AsyncOperation();
            return pendingLoadOp;
        }

        // ---- frames ----
        public static void Frame()
        {
            inFrame = true;
            try
            {
                WaitForRequests();
                keysNow = keysNext; keysNext = new HashSet<KeyCode>();
                mouseUpNow = mouseUpNext; mouseUpNext = false;
                if (pendingLoad != null)
                {
                    string name = pendingLoad;
                    AsyncOperation op = pendingLoadOp;
                    pendingLoad = null; pendingLoadOp = null;
                    LoadScene(name);
                    op.isDone = true;
                }
                for (int pass = 0; pass < 10; pass++)
                {
                    bool any = false;
                    foreach (MonoBehaviour b in behaviours.ToArray())
                        if (!b.started && b.awoken && Runnable(b)) { b.started = true; any = true; Send(b, "Start"); }
                    if (!any) break;
                }
                // Physics: a body that is not kinematic moves by its velocity.
                bodies.RemoveAll(r => r.destroyed);
                foreach (Rigidbody2D r in bodies)
                    if (!r.isKinematic && !r.go.isAsset && r.go.activeInHierarchy) r.transform.position += (Vector3)(r.velocity * FrameTime);
                foreach (MonoBehaviour b in behaviours.ToArray())
                    if (b.started && Runnable(b)) Send(b, "Update");
                Coroutines.Resume();
                foreach (MonoBehaviour b in behaviours.ToArray())
                    if (b.started && Runnable(b)) Send(b, "LateUpdate");
                Coroutines.EndOfFrame();
                ProcessDestroys();
                keysNow.Clear();
                mouseUpNow = false;
            }
            finally
            {
                inFrame = false;
                frameCount++;
                time = frameCount * (double)FrameTime;
            }
        }

        static bool Runnable(MonoBehaviour b)
        {
            return !b.deferred && b.enabledField && Live(b) && b.go.activeInHierarchy;
        }

        /// While requests are in flight, a frame takes about FrameTime of real time, so game time
        /// keeps pace with the network.
        static void WaitForRequests()
        {
            requests.RemoveAll(w => w.isDone);
            if (requests.Count == 0) return;
            var tasks = new List<System.Threading.Tasks.Task>();
            foreach (WWW w in requests) tasks.Add(w.task);
            System.Threading.Tasks.Task.WaitAll(tasks.ToArray(), TimeSpan.FromSeconds(FrameTime));
            requests.RemoveAll(w => w.isDone);
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < frames; i++) Frame();
        }

        // ---- input ----
        public static void PressKey(KeyCode key) { keysNext.Add(key); }

        public static void MouseUp(Vector3 screenPosition)
        {
            mouseUpNext = true;
            mousePosition = screenPosition;
        }

        // ---- tests ----
        public static void Reset()
        {
            foreach (Coroutine c in Coroutines.running) c.finished = true;
            Coroutines.running = new List<Coroutine>();
            foreach (GameObject g in objects) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
            objects = new List<GameObject>();
            behaviours = new List<MonoBehaviour>();
            pendingAwake = new List<MonoBehaviour>();
            bodies = new List<Rigidbody2D>();
            destroyQueue = new List<Object>();
            builders.Clear();
            resources.Clear();
            requests.Clear();
            buildDepth = 0;
            sceneCounter = 1;
            activeScene = "";
            pendingLoad = null;
            pendingLoadOp = null;
            frameCount = 0;
            time = 0;
            inFrame = false;
            keysNext.Clear(); keysNow.Clear();
            mouseUpNext = mouseUpNow = false;
            mousePosition = Vector3.zero;
            QuitRequested = false;
            Reachability = null;
            PlayerPrefs.Forget();
        }
    }
}
