// Stand-in-only entry of the Unity engine stand-in (not in Unity's API): the frame loop the Unity player runs
// (Start, Update, coroutines, Invoke, animators, LateUpdate, LateFrame, end-of-frame destroys), the scene, layer
// and resource registries, prefabs, screen and mouse input, and Unity's message dispatch by name.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        private sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
        }

        private static readonly List<GameObject> live = new List<GameObject>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static readonly Dictionary<int, string> layers = new Dictionary<int, string>();
        private static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        private static int deferDepth;
        private static bool inStep;
        private static bool loading;
        private static string pendingScene;
        internal static string activeScene = "";
        internal static int screenWidth = 1280;
        internal static int screenHeight = 720;
        internal static Vector3 mousePosition;
        internal static bool mouseHeld;
        internal static bool mousePrevHeld;
        private static bool mouseNextHeld;

        static EngineHost()
        {
            DefaultLayers();
        }

        public static event Action LateFrame;

        public static IEnumerable<GameObject> AllObjects
        {
            get
            {
                foreach (GameObject go in LiveSnapshot())
                {
                    if (!go.destroyed) yield return go;
                }
            }
        }

        public static void Step(float deltaTime)
        {
            inStep = true;
            try
            {
                Time.Advance(deltaTime);
                mousePrevHeld = mouseHeld;
                mouseHeld = mouseNextHeld;
                foreach (Behaviour b in LiveBehaviours())
                {
                    if (b.live && !b.started && !b.destroyed)
                    {
                        b.started = true;
                        Call(b, "Start");
                    }
                }
                // No FixedUpdate or physics step runs here, unlike Unity's player loop; each Step
                // runs Update, coroutines, Invokes, animators and LateUpdate once.
                RunMessage("Update");
                foreach (Coroutine c in coroutines.ToArray()) c.Tick();
                coroutines.RemoveAll(c => c.done);
                RunInvokes();
                foreach (Behaviour b in LiveBehaviours())
                {
                    if (b is Animator a && a.live && !a.destroyed) a.Advance(Time.deltaTime);
                }
                RunMessage("LateUpdate");
                LateFrame?.Invoke();
                FlushDestroys();
            }
            finally
            {
                inStep = false;
            }
            // A scene requested during a step loads right after that step ends, and a request made
            // outside a step loads at once. Unity finishes a single-mode load on the next frame.
            if (pendingScene != null) LoadScene(null);
        }

        public static void RegisterLayer(int index, string name) => layers[index] = name;

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static void RegisterResource(string path, Object asset) => resources[path] = asset;

        public static GameObject CreatePrefab(string name) => new GameObject(name, false, false) { isAsset = true };

        public static void SetScreenSize(int width, int height)
        {
            screenWidth = width;
            screenHeight = height;
        }

        public static void SetMouse(float x, float y, bool held)
        {
            mousePosition = new Vector3(x, y, 0f);
            mouseNextHeld = held;
        }

        /// <summary>
        /// Only OnApplicationQuit is sent; objects are not disabled or destroyed afterwards as they
        /// are when Unity quits.
        /// </summary>
        public static void Quit() => Broadcast("OnApplicationQuit", null, false);

        public static void Pause(bool paused) => Broadcast("OnApplicationPause", paused, true);

        public static void Reset()
        {
            // Objects are marked destroyed without OnDisable or OnDestroy, which Unity sends when
            // it unloads a scene.
            foreach (GameObject go in live)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            live.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            invokes.Clear();
            scenes.Clear();
            resources.Clear();
            DefaultLayers();
            SceneManager.ClearHandlers();
            Time.Reset();
            deferDepth = 0;
            loading = false;
            pendingScene = null;
            activeScene = "";
            screenWidth = 1280;
            screenHeight = 720;
            mousePosition = Vector3.zero;
            mouseHeld = mousePrevHeld = mouseNextHeld = false;
        }

        private static void DefaultLayers()
        {
            layers.Clear();
            layers[0] = "Default";
            layers[1] = "TransparentFX";
            layers[2] = "Ignore Raycast";
            layers[4] = "Water";
            layers[5] = "UI";
        }

        internal static GameObject[] LiveSnapshot() => live.ToArray();

        internal static Object FindResource(string path) => resources.TryGetValue(path, out Object o) && !Object.IsNull(o) ? o : null;

        private static List<Behaviour> LiveBehaviours()
        {
            var list = new List<Behaviour>();
            foreach (GameObject go in live)
            {
                foreach (Component c in go.components)
                {
                    if (c is Behaviour b) list.Add(b);
                }
            }
            return list;
        }

        private static void RunMessage(string message)
        {
            foreach (Behaviour b in LiveBehaviours())
            {
                if (b.live && b.started && !b.destroyed) Call(b, message);
            }
        }

        private static void Broadcast(string message, object value, bool hasValue)
        {
            foreach (Behaviour b in LiveBehaviours())
            {
                if (b.awoken && !b.destroyed && b.go.activeInHierarchy) Send(b, message, value, hasValue);
            }
        }

        internal static void AddTree(GameObject go, bool asset)
        {
            go.isAsset = asset;
            if (!asset && !go.listed)
            {
                go.listed = true;
                live.Add(go);
            }
            foreach (Transform child in go.transform.children) AddTree(child.gameObject, asset);
        }

        internal static void MakeAsset(GameObject go)
        {
            go.isAsset = true;
            if (go.listed)
            {
                go.listed = false;
                live.Remove(go);
            }
            foreach (Transform child in go.transform.children) MakeAsset(child.gameObject);
        }

        internal static void Sync(Behaviour b)
        {
            GameObject go = b.go;
            if (deferDepth > 0 || go == null || go.isAsset || b.destroyed || go.destroyed) return;
            bool active = go.activeInHierarchy;
            if (active && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
                if (b.destroyed || go.destroyed) return;
                active = go.activeInHierarchy;
            }
            bool want = active && b.enabledField;
            if (want && !b.live)
            {
                b.live = true;
                Call(b, "OnEnable");
            }
            else if (!want && b.live)
            {
                b.live = false;
                Call(b, "OnDisable");
            }
            if (!go.activeInHierarchy && b is MonoBehaviour m) m.StopAllCoroutines();
        }

        internal static void SyncTree(GameObject go)
        {
            if (deferDepth > 0 || go.isAsset || go.destroyed) return;
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b) Sync(b);
            }
            foreach (Transform child in go.transform.children.ToArray()) SyncTree(child.gameObject);
        }

        internal static MethodInfo FindMethod(Type type, string name, bool preferArgument)
        {
            var key = (type, name, preferArgument);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                MethodInfo zero = null, one = null;
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0) zero ??= m;
                    else if (n == 1) one ??= m;
                }
                found = preferArgument ? one ?? zero : zero ?? one;
            }
            methods[key] = found;
            return found;
        }

        /// <summary>
        /// A Start or other message declared as IEnumerator is called, but its iterator is
        /// discarded, so its body never runs; Unity runs such a message as a coroutine.
        /// </summary>
        internal static void Call(Component c, string name)
        {
            MethodInfo m = FindMethod(c.GetType(), name, false);
            if (m != null && m.GetParameters().Length == 0) Invoke(m, c, null);
        }

        internal static void Send(Component c, string name, object value, bool hasValue)
        {
            MethodInfo m = FindMethod(c.GetType(), name, hasValue);
            if (m == null) return;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                object v = value;
                if (!pt.IsInstanceOfType(v))
                {
                    v = v is IConvertible && typeof(IConvertible).IsAssignableFrom(pt) && !pt.IsEnum
                        ? Convert.ChangeType(v, pt) : pt.IsValueType ? Activator.CreateInstance(pt) : null;
                }
                args = new[] { v };
            }
            Invoke(m, c, args);
        }

        private static void Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        internal static void AddCoroutine(Coroutine c) => coroutines.Add(c);

        internal static void AddInvoke(MonoBehaviour owner, string method, float time) =>
            invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.time + time });

        internal static void CancelInvoke(MonoBehaviour owner, string method) =>
            invokes.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method));

        private static void RunInvokes()
        {
            List<InvokeEntry> due = invokes.FindAll(e => e.at <= Time.time);
            due.Sort((a, b) => a.at.CompareTo(b.at));
            foreach (InvokeEntry e in due)
            {
                if (!invokes.Remove(e) || Object.IsNull(e.owner)) continue;
                Call(e.owner, e.method);
            }
        }

        internal static void ScheduleDestroy(Object obj)
        {
            if (!Object.IsNull(obj)) pendingDestroy.Add(obj);
        }

        private static void FlushDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject g)
            {
                var all = new List<GameObject>();
                Gather(g, all);
                foreach (GameObject go in all)
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        if (c is Behaviour b && b.live)
                        {
                            b.live = false;
                            Call(b, "OnDisable");
                        }
                    }
                }
                foreach (GameObject go in all)
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        if (c is Behaviour b && b.awoken) Call(b, "OnDestroy");
                    }
                }
                g.transform.Attach(null);
                foreach (GameObject go in all)
                {
                    go.destroyed = true;
                    if (go.listed)
                    {
                        go.listed = false;
                        live.Remove(go);
                    }
                    foreach (Component c in go.components) Retire(c);
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b)
                {
                    if (b.live)
                    {
                        b.live = false;
                        Call(b, "OnDisable");
                    }
                    if (b.awoken) Call(b, "OnDestroy");
                }
                c.go?.components.Remove(c);
                Retire(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void Gather(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform.children) Gather(child.gameObject, all);
        }

        private static void Retire(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour m)
            {
                m.StopAllCoroutines();
                CancelInvoke(m, null);
            }
        }

        internal static void LoadScene(string name)
        {
            if (name != null)
            {
                pendingScene = name;
            }
            if (inStep || loading) return;
            loading = true;
            try
            {
                while (pendingScene != null)
                {
                    string next = pendingScene;
                    pendingScene = null;
                    LoadNow(next);
                }
            }
            finally
            {
                loading = false;
            }
        }

        private static void LoadNow(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            foreach (GameObject go in LiveSnapshot())
            {
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            }
            activeScene = name;
            deferDepth++;
            try
            {
                build();
            }
            finally
            {
                deferDepth--;
            }
            if (deferDepth == 0)
            {
                foreach (GameObject go in LiveSnapshot())
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        if (c is Behaviour b) Sync(b);
                    }
                }
            }
            SceneManager.RaiseLoaded(new Scene(name), LoadSceneMode.Single);
        }
    }
}
