// Stand-in for Unity's player loop: the host's handle (Start, Step, Quit, Reset), the lifecycle messages, Invoke, Destroy.
// Application.isPlaying (stubs/Runtime) returns EngineHost.IsRunning; Application.Quit() calls EngineHost.Quit().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum RuntimeInitializeLoadType
    {
        AfterSceneLoad = 0, BeforeSceneLoad = 1, AfterAssembliesLoaded = 2, BeforeSplashScreen = 3, SubsystemRegistration = 4
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute() : this(RuntimeInitializeLoadType.AfterSceneLoad) { }
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { this.loadType = loadType; }
        public RuntimeInitializeLoadType loadType { get; }
    }

    public static class EngineHost
    {
        internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<Object> s_DestroyQueue = new List<Object>();
        internal static readonly List<KeyValuePair<Object, float>> s_TimedDestroys = new List<KeyValuePair<Object, float>>();
        static readonly List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
        static readonly List<InvokeCall> s_Invokes = new List<InvokeCall>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        static bool s_Started, s_InFrame, s_QuitRequested;

        sealed class InvokeCall
        {
            public MonoBehaviour target;
            public string name;
            public float due, rate;
            public bool done;
        }

        // True from Start (or Reset) until Quit.
        public static bool IsRunning { get; private set; } = true;
        public static bool HasFocus { get; private set; } = true;

        // Build-settings scene names; Start loads the first one.
        public static string[] BuildScenes { get; set; } = new string[0];

        // Raised by Reset so other parts clear their static state.
        public static event Action OnReset;

        // Raised while a scene is loaded, before sceneLoaded: objects the handler creates belong to that scene.
        public static event Action<string> SceneLoading;

        // Per-frame hooks for other stand-in parts: after time advances (before Start/Update), and after LateUpdate.
        internal static event Action PreUpdate, PostLateUpdate;

        internal static void RaiseSceneLoading(string name) => SceneLoading?.Invoke(name);

        // Runs the [RuntimeInitializeOnLoadMethod] methods (BeforeSceneLoad and earlier kinds, the first build
        // scene, then AfterSceneLoad), as the player does at launch.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Start()
        {
            var caller = Assembly.GetCallingAssembly();
            if (s_Started) return;
            s_Started = true;
            IsRunning = true;
            var methods = FindInitMethods(caller);
            foreach (var kind in new[] { RuntimeInitializeLoadType.SubsystemRegistration, RuntimeInitializeLoadType.AfterAssembliesLoaded,
                                         RuntimeInitializeLoadType.BeforeSplashScreen, RuntimeInitializeLoadType.BeforeSceneLoad })
                RunInit(methods, kind);
            if (BuildScenes.Length > 0) SceneManager.LoadNow(BuildScenes[0], LoadSceneMode.Single);
            RunInit(methods, RuntimeInitializeLoadType.AfterSceneLoad);
        }

        static List<KeyValuePair<MethodInfo, RuntimeInitializeLoadType>> FindInitMethods(Assembly caller)
        {
            foreach (var root in new[] { Assembly.GetEntryAssembly(), caller })
                if (root != null)
                    foreach (var name in root.GetReferencedAssemblies())
                        try { Assembly.Load(name); } catch (Exception) { }
            var engine = typeof(Object).Assembly.GetName().Name;
            var list = new List<KeyValuePair<MethodInfo, RuntimeInitializeLoadType>>();
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm.IsDynamic || Array.Find(asm.GetReferencedAssemblies(), n => n.Name == engine) == null) continue;
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var t in types)
                {
                    if (t == null) continue;
                    foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var attr = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        if (attr != null) list.Add(new KeyValuePair<MethodInfo, RuntimeInitializeLoadType>(m, attr.loadType));
                    }
                }
            }
            return list;
        }

        static void RunInit(List<KeyValuePair<MethodInfo, RuntimeInitializeLoadType>> methods, RuntimeInitializeLoadType kind)
        {
            foreach (var m in methods) if (m.Value == kind) Call(null, m.Key, null);
        }

        // One frame: time, pending scene loads, Start, Update, Invoke, coroutines, LateUpdate,
        // end-of-frame coroutines, then the destroys of the frame.
        public static void Step(float dt)
        {
            s_InFrame = true;
            try
            {
                Time.Advance(dt);
                SceneManager.Tick();
                PreUpdate?.Invoke();
                for (int i = 0; i < s_StartQueue.Count; i++)
                {
                    var b = s_StartQueue[i];
                    if (b.m_Started || !b.m_OnEnabled || b.m_Destroyed) continue;
                    b.m_Started = true;
                    Message(b, "Start");
                }
                s_StartQueue.Clear();
                // This loop sends no FixedUpdate or OnGUI, while Unity's player loop sends
                // FixedUpdate before Update.
                RunMessage("Update");
                RunInvokes();
                Coroutine.RunAll(false);
                RunMessage("LateUpdate");
                PostLateUpdate?.Invoke();
                Coroutine.RunAll(true);
                RunDestroys();
            }
            finally { s_InFrame = false; }
            if (s_QuitRequested) DoQuit();
        }

        public static void RunFrames(int frames, float dt)
        {
            for (int i = 0; i < frames && IsRunning; i++) Step(dt);
        }

        // OnApplicationQuit to all, then the scene is torn down (OnDisable/OnDestroy). Inside a frame it
        // happens when the frame ends.
        public static void Quit()
        {
            if (!IsRunning) return;
            if (s_InFrame) s_QuitRequested = true;
            else DoQuit();
        }

        static void DoQuit()
        {
            s_QuitRequested = false;
            foreach (var b in s_Behaviours.ToArray())
                if (!b.m_Destroyed && b.m_GameObject.activeInHierarchy) Message(b, "OnApplicationQuit");
            DestroyAll();
            IsRunning = false;
        }

        // Sends OnApplicationFocus(hasFocus) to the scripts of active objects, as a window focus change does.
        public static void SetFocus(bool hasFocus)
        {
            HasFocus = hasFocus;
            var arg = new object[] { hasFocus };
            foreach (var b in s_Behaviours.ToArray())
                if (!b.m_Destroyed && b.m_GameObject.activeInHierarchy) Message(b, "OnApplicationFocus", arg);
        }

        // A clean engine for tests: everything destroyed (OnDisable/OnDestroy run), time, scenes, timers
        // and SceneManager events cleared; the engine counts as running; Start may run the init methods
        // again. Host settings (BuildScenes, SceneLoading/OnReset handlers) are kept.
        public static void Reset()
        {
            // Objects that OnDisable/OnDestroy create while everything goes (lazy singletons) go too.
            for (int i = 0; i < 3 && s_GameObjects.Exists(g => !g.m_Destroyed); i++)
                DestroyAll();
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_DestroyQueue.Clear();
            s_TimedDestroys.Clear();
            s_StartQueue.Clear();
            s_Invokes.Clear();
            Time.Reset();
            SceneManager.Reset();
            s_Started = s_QuitRequested = false;
            IsRunning = HasFocus = true;
            OnReset?.Invoke();
        }

        static void DestroyAll()
        {
            foreach (var go in s_GameObjects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null) DestroyNow(go);
            s_GameObjects.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
        }

        internal static void Attach(Component c, GameObject go)
        {
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (c is MonoBehaviour b) s_Behaviours.Add(b);
        }

        // Brings the scripts of a hierarchy in line with its active state: Awake once active, OnEnable/OnDisable.
        internal static void Sync(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray()) if (c is MonoBehaviour b) SyncBehaviour(b);
            foreach (var child in go.m_Transform.m_Children.ToArray()) Sync(child.m_GameObject);
        }

        internal static void SyncBehaviour(MonoBehaviour b)
        {
            if (b.m_Destroyed || b.m_Dying) return;
            if (!b.m_Awoken && b.m_GameObject.activeInHierarchy)
            {
                b.m_Awoken = true;
                Message(b, "Awake");
            }
            bool active = b.m_GameObject.activeInHierarchy;
            if (!active) b.StopAllCoroutines();
            bool on = b.m_Awoken && !b.m_Destroyed && !b.m_Dying && b.m_Enabled && active;
            if (on == b.m_OnEnabled) return;
            b.m_OnEnabled = on;
            if (on && !b.m_Started) s_StartQueue.Add(b);
            Message(b, on ? "OnEnable" : "OnDisable");
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.m_Destroyed || obj.m_Dying) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            if (obj is GameObject go)
            {
                var all = new List<GameObject>();
                Gather(go, all);
                foreach (var g in all) { g.m_Dying = true; foreach (var c in g.m_Components) c.m_Dying = true; }
                foreach (var g in all) foreach (var c in g.m_Components.ToArray()) if (c is MonoBehaviour b) Disable(b);
                foreach (var g in all) foreach (var c in g.m_Components.ToArray()) if (c is MonoBehaviour b) Destroyed(b);
                var parent = go.m_Transform.m_Parent;
                if (parent != null) parent.m_Children.Remove(go.m_Transform);
                foreach (var g in all) { g.m_Destroyed = true; foreach (var c in g.m_Components) c.m_Destroyed = true; }
            }
            else if (obj is Component comp)
            {
                comp.m_Dying = true;
                if (comp is MonoBehaviour b) { Disable(b); Destroyed(b); }
                // The component is removed even when another component on the object needs it
                // through RequireComponent, while Unity refuses that destroy and logs an error.
                comp.m_GameObject.m_Components.Remove(comp);
                comp.m_Destroyed = true;
            }
            else
            {
                obj.m_Dying = true;
                if (obj is ScriptableObject) { Message(obj, "OnDisable"); Message(obj, "OnDestroy"); }
                obj.m_Destroyed = true;
            }
        }

        static void Gather(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (var child in go.m_Transform.m_Children) Gather(child.m_GameObject, all);
        }

        static void Disable(MonoBehaviour b)
        {
            b.StopAllCoroutines();
            if (!b.m_OnEnabled) return;
            b.m_OnEnabled = false;
            Message(b, "OnDisable");
        }

        static void Destroyed(MonoBehaviour b)
        {
            b.StopAllCoroutines();
            CancelInvokes(b, null, true);
            if (b.m_Awoken) Message(b, "OnDestroy");
        }

        static void RunDestroys()
        {
            for (int i = 0; i < s_TimedDestroys.Count; i++)
                if (Time.time >= s_TimedDestroys[i].Value) { s_DestroyQueue.Add(s_TimedDestroys[i].Key); s_TimedDestroys.RemoveAt(i--); }
            while (s_DestroyQueue.Count > 0)
            {
                var batch = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
            s_GameObjects.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
        }

        // Update/LateUpdate for scripts that are enabled, active and started.
        static void RunMessage(string name)
        {
            foreach (var b in s_Behaviours.ToArray())
                if (b.m_OnEnabled && b.m_Started && !b.m_Destroyed) Message(b, name);
        }

        internal static void AddInvoke(MonoBehaviour target, string name, float time, float rate)
            => s_Invokes.Add(new InvokeCall { target = target, name = name, due = Time.time + time, rate = rate });

        // Cancels (or, with cancel false, only looks for) pending invokes of a target; null name = all.
        internal static bool CancelInvokes(MonoBehaviour target, string name, bool cancel)
        {
            bool found = false;
            foreach (var c in s_Invokes)
            {
                if (c.done || c.target != target || (name != null && c.name != name)) continue;
                found = true;
                if (cancel) c.done = true;
            }
            return found;
        }

        static void RunInvokes()
        {
            int n = s_Invokes.Count;
            for (int i = 0; i < n; i++)
            {
                var c = s_Invokes[i];
                if (c.done || Time.time < c.due) continue;
                if (c.target.m_Destroyed) { c.done = true; continue; }
                if (c.rate > 0f) c.due += c.rate;
                else c.done = true;
                var m = FindMethod(c.target.GetType(), c.name, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + c.target.GetType().Name + "." + c.name + " couldn't be called.");
                else Call(c.target, m, null);
            }
            s_Invokes.RemoveAll(c => c.done);
        }

        // A message method of the script's class or its bases, private ones included.
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (s_Methods.TryGetValue(key, out var found)) return found;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == args) { found = m; break; }
            s_Methods[key] = found;
            return found;
        }

        // Exceptions from game code are logged and the loop goes on, as in Unity.
        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogError(e); }
            return null;
        }

        // A returned IEnumerator (e.g. IEnumerator Start) runs as a coroutine.
        internal static void Message(object target, string name, object[] args = null)
        {
            var m = FindMethod(target.GetType(), name, args == null ? 0 : args.Length);
            if (m == null) return;
            if (Call(target, m, args) is IEnumerator e && target is MonoBehaviour b && b.m_GameObject.activeInHierarchy) b.StartCoroutine(e);
        }
    }
}
