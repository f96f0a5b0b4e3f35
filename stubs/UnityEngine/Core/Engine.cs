// Stand-in for Unity's player loop and scene manager: the host registers scenes, loads them and steps frames.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> rigidbodies = new List<Rigidbody>();
        internal static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<KeyValuePair<Object, double>> destroyLater = new List<KeyValuePair<Object, double>>();
        internal static readonly List<AsyncOperation> sceneOperations = new List<AsyncOperation>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<string> sceneOrder = new List<string>();
        static readonly HashSet<Assembly> initializedAssemblies = new HashSet<Assembly>();
        internal static int suspendAwake;
        internal static bool inFrame;
        internal static string activeSceneName = "";
        static bool loadingScene;
        static string pendingScene;
        static bool initializersRan;

        public static event Action FrameStarted;
        public static event Action LateFrame;
        public static event Action Resetting;
        public static event Action<string> SceneLoaded;

        public static bool IsBuildingScene { get; private set; }

        internal static int SceneIndex(string name) => sceneOrder.IndexOf(name);

        internal static void Register(Component c)
        {
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
            }
            else if (c is Collider col)
            {
                colliders.Add(col);
            }
            else if (c is Rigidbody rb)
            {
                rigidbodies.Add(rb);
            }
        }

        public static void RegisterScene(string name, Action build)
        {
            if (!scenes.ContainsKey(name))
            {
                sceneOrder.Add(name);
            }
            scenes[name] = build;
        }

        // Loads now, or at the end of the current frame when called during one.
        public static void LoadScene(string name)
        {
            if (inFrame || loadingScene)
            {
                pendingScene = name;
                return;
            }
            LoadSceneNow(name);
        }

        static void LoadSceneNow(string name)
        {
            if (!initializersRan)
            {
                RunInitializers();
            }
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            loadingScene = true;
            try
            {
                foreach (GameObject go in gameObjects.ToArray())
                {
                    if (!go.isDestroyed && go.transform.parentTransform == null && !go.dontDestroyOnLoad && !go.IsPrefab)
                    {
                        DestroyNow(go, true);
                    }
                }
                activeSceneName = name;
                IsBuildingScene = true;
                suspendAwake++;
                try
                {
                    build();
                }
                finally
                {
                    suspendAwake--;
                    IsBuildingScene = false;
                }
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    mb.Activate();
                }
            }
            finally
            {
                loadingScene = false;
            }
            Compact();
            Raise(SceneLoaded, name);
            foreach (AsyncOperation op in sceneOperations.ToArray())
            {
                op.CompleteInternal();
            }
            sceneOperations.Clear();
            if (pendingScene != null && !inFrame)
            {
                string next = pendingScene;
                pendingScene = null;
                LoadSceneNow(next);
            }
        }

        // One frame, in Unity's order.
        public static void Step(float deltaTime)
        {
            if (!initializersRan)
            {
                RunInitializers();
            }
            inFrame = true;
            try
            {
                Time.Advance(deltaTime);
                Input.BeginFrame();
                RunStarts();
                Raise(FrameStarted);
                Broadcast(m => m.FixedUpdate);
                Physics.Simulate(Time.deltaTime);
                Broadcast(m => m.Update);
                Coroutines.Resume(false);
                RunInvokes();
                Broadcast(m => m.LateUpdate);
                Raise(LateFrame);
                Coroutines.Resume(true);
                ProcessDestroys();
            }
            finally
            {
                inFrame = false;
            }
            if (pendingScene != null)
            {
                string next = pendingScene;
                pendingScene = null;
                LoadSceneNow(next);
            }
            Compact();
        }

        // Steps until Application.Quit or until `seconds` of game time; realTime keeps frames on the wall clock.
        public static void Run(float seconds = float.PositiveInfinity, float step = 1f / 60f, bool realTime = true)
        {
            var clock = Stopwatch.StartNew();
            double elapsed = 0;
            long frames = 0;
            while (!Application.QuitRequested && elapsed < seconds - 1e-9)
            {
                Step(step);
                elapsed += step;
                frames++;
                if (realTime)
                {
                    double ahead = frames * (double)step - clock.Elapsed.TotalSeconds;
                    if (ahead > 0)
                    {
                        Thread.Sleep(TimeSpan.FromSeconds(ahead));
                    }
                }
            }
        }

        // Destroys everything and clears all engine state so the next test starts from a clean world.
        public static void Reset()
        {
            Raise(Resetting);
            inFrame = false;
            loadingScene = false;
            pendingScene = null;
            suspendAwake = 0;
            IsBuildingScene = false;
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (!go.isDestroyed && go.transform.parentTransform == null)
                {
                    DestroyNow(go, !go.IsPrefab);
                }
            }
            foreach (Component c in components)
            {
                c.isDestroyed = true;
            }
            gameObjects.Clear();
            components.Clear();
            behaviours.Clear();
            colliders.Clear();
            rigidbodies.Clear();
            startQueue.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            destroyLater.Clear();
            sceneOperations.Clear();
            Coroutines.Clear();
            scenes.Clear();
            sceneOrder.Clear();
            activeSceneName = "";
            Physics.ResetState();
            Input.Clear();
            Time.ResetTime();
            Screen.Reset();
            QualitySettings.Reset();
            Application.QuitRequested = false;
            Application.OpenedUrls.Clear();
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }

        // Runs every [RuntimeInitializeOnLoadMethod] static method of the loaded (and referenced) non-system assemblies, once each.
        public static void RunInitializers()
        {
            // In this stub every parameterless method marked with the attribute runs here,
            // whatever its RuntimeInitializeLoadType. LoadSceneNow and Step call this before any
            // scene is built, while Unity runs the default AfterSceneLoad methods only after the
            // first scene has loaded.
            initializersRan = true;
            var pending = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            var seen = new HashSet<string>();
            var found = new List<Assembly>();
            while (pending.Count > 0)
            {
                Assembly asm = pending.Dequeue();
                string name = asm.GetName().Name;
                if (asm.IsDynamic || IsSystem(name) || !seen.Add(name))
                {
                    continue;
                }
                found.Add(asm);
                foreach (AssemblyName reference in asm.GetReferencedAssemblies())
                {
                    if (!IsSystem(reference.Name) && !seen.Contains(reference.Name))
                    {
                        try
                        {
                            pending.Enqueue(Assembly.Load(reference));
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            foreach (Assembly asm in found)
            {
                if (!initializedAssemblies.Add(asm))
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = asm.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type type in types)
                {
                    if (type == null || type.ContainsGenericParameters)
                    {
                        continue;
                    }
                    foreach (MethodInfo m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false) && m.GetParameters().Length == 0)
                        {
                            try
                            {
                                m.Invoke(null, null);
                            }
                            catch (TargetInvocationException e)
                            {
                                Debug.LogException(e.InnerException ?? e);
                            }
                        }
                    }
                }
            }
        }

        static bool IsSystem(string name)
        {
            return name.StartsWith("System", StringComparison.Ordinal) || name.StartsWith("Microsoft", StringComparison.Ordinal)
                || name == "mscorlib" || name == "netstandard" || name.StartsWith("xunit", StringComparison.Ordinal)
                || name.StartsWith("testhost", StringComparison.Ordinal) || name.StartsWith("NuGet", StringComparison.Ordinal);
        }

        static void Raise(Action handler)
        {
            try
            {
                handler?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        static void Raise(Action<string> handler, string argument)
        {
            try
            {
                handler?.Invoke(argument);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        static void RunStarts()
        {
            MonoBehaviour[] batch = startQueue.ToArray();
            startQueue.Clear();
            foreach (MonoBehaviour mb in batch)
            {
                mb.startQueued = false;
                if (!mb.isDestroyed && mb.enableCalled && !mb.started)
                {
                    mb.started = true;
                    mb.Send(mb.messages.Start);
                }
            }
        }

        static void Broadcast(Func<Messages, MethodInfo> pick)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && mb.enableCalled && !mb.isDestroyed)
                {
                    MethodInfo m = pick(mb.messages);
                    if (m != null)
                    {
                        mb.Send(m);
                    }
                }
            }
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.cancelled)
                {
                    continue;
                }
                if (i.owner.isDestroyed)
                {
                    i.cancelled = true;
                    continue;
                }
                if (Time.timeAsDouble + 1e-6 >= i.due)
                {
                    if (i.repeat > 0f)
                    {
                        i.due += i.repeat;
                    }
                    else
                    {
                        i.cancelled = true;
                    }
                    i.owner.Send(i.method);
                }
            }
            invokes.RemoveAll(i => i.cancelled);
        }

        static void ProcessDestroys()
        {
            for (int i = destroyLater.Count - 1; i >= 0; i--)
            {
                if (Time.timeAsDouble + 1e-6 >= destroyLater[i].Value)
                {
                    destroyQueue.Add(destroyLater[i].Key);
                    destroyLater.RemoveAt(i);
                }
            }
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch)
                {
                    DestroyNow(o, true);
                }
            }
        }

        static void Compact()
        {
            gameObjects.RemoveAll(o => o.isDestroyed);
            components.RemoveAll(o => o.isDestroyed);
            behaviours.RemoveAll(o => o.isDestroyed);
            colliders.RemoveAll(o => o.isDestroyed);
            rigidbodies.RemoveAll(o => o.isDestroyed);
        }

        internal static void ActivateAll(List<GameObject> objects)
        {
            foreach (GameObject go in objects)
            {
                foreach (Component c in go.components.ToArray())
                {
                    (c as MonoBehaviour)?.Activate();
                }
            }
        }

        internal static void DeactivateAll(List<GameObject> objects)
        {
            foreach (GameObject go in objects)
            {
                foreach (Component c in go.components.ToArray())
                {
                    (c as MonoBehaviour)?.Deactivate();
                }
            }
        }

        internal static void DestroyNow(Object o, bool messages)
        {
            if (o is null || o.isDestroyed)
            {
                return;
            }
            switch (o)
            {
                case GameObject go:
                    DestroyGameObject(go, messages);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c is MonoBehaviour mb)
                    {
                        mb.Deactivate();
                        if (mb.awoken && messages)
                        {
                            mb.Send(mb.messages.OnDestroy);
                        }
                    }
                    c.isDestroyed = true;
                    c.gameObject.components.Remove(c);
                    break;
                default:
                    o.isDestroyed = true;
                    break;
            }
        }

        static void DestroyGameObject(GameObject go, bool messages)
        {
            var all = new List<GameObject>();
            go.CollectAll(all);
            if (go.activeInHierarchy)
            {
                DeactivateAll(go.CollectActive());
            }
            if (messages)
            {
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.awoken && !mb.isDestroyed)
                        {
                            mb.Send(mb.messages.OnDestroy);
                        }
                    }
                }
            }
            go.transform.parentTransform?.children.Remove(go.transform);
            foreach (GameObject g in all)
            {
                g.isDestroyed = true;
                foreach (Component c in g.components)
                {
                    c.isDestroyed = true;
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }
        public int buildIndex { get; }
        public bool isLoaded => !string.IsNullOrEmpty(name);
        public bool IsValid() => !string.IsNullOrEmpty(name);
    }

    public enum LoadSceneMode
    {
        Single,
        Additive,
    }

    public static class SceneManager
    {
        /// <summary>
        /// In this stub the scene is built before this call returns when no frame is running, or
        /// right after the current Step's frame when called during one. Unity's
        /// SceneManager.LoadScene never loads at once; the scene loads in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);

        /// <summary>
        /// The returned operation completes as soon as Engine.LoadSceneNow finishes building the
        /// scene, so outside a frame it is already done when returned, and a completed handler
        /// added then runs at once. Unity loads asynchronously and completes the operation in a
        /// later frame.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Engine.sceneOperations.Add(op);
            Engine.LoadScene(sceneName);
            return op;
        }

        public static Scene GetActiveScene() => new Scene(Engine.activeSceneName, Engine.SceneIndex(Engine.activeSceneName));
    }
}
