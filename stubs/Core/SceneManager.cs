// Stand-in for UnityEngine.SceneManagement: scenes are names; a load replaces the objects of the scene it replaces.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Scenes are named records. Load and unload requests are queued as operations that Tick runs.
    /// LoadNow creates or renames the scene, sends new objects to it while the host raises loading,
    /// makes it active on a single load, then raises the events.
    /// </summary>
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal sealed class SceneData
    {
        internal string name;
        internal bool loaded;
        internal bool unnamed;   // the scene objects go to before any load; the first load names it
        internal SceneData(string name) { this.name = name; }
    }

    public struct Scene
    {
        internal SceneData m_Data;
        internal Scene(SceneData data) { m_Data = data; }

        public string name => m_Data?.name;
        public int buildIndex => m_Data == null ? -1 : Array.IndexOf(EngineHost.BuildScenes, m_Data.name);
        public bool isLoaded => m_Data != null && m_Data.loaded;

        public GameObject[] GetRootGameObjects()
        {
            var list = new List<GameObject>();
            foreach (var go in EngineHost.s_GameObjects)
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && go.m_Scene == m_Data) list.Add(go);
            return list.ToArray();
        }
    }

    public static class SceneManager
    {
        static readonly List<SceneData> s_Loaded = new List<SceneData>();
        static readonly List<AsyncOperation> s_Pending = new List<AsyncOperation>();
        static SceneData s_Active, s_Creating;
        internal static SceneData s_DontDestroy;

        static SceneManager() { Reset(); }

        // The scene new objects go to: the one being loaded, else the active one.
        internal static SceneData CreationScene => s_Creating ?? s_Active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static int sceneCount => s_Loaded.Count;
        public static int sceneCountInBuildSettings => EngineHost.BuildScenes.Length;

        public static Scene GetActiveScene() => new Scene(s_Active);
        public static Scene GetSceneAt(int index) => new Scene(s_Loaded[index]);

        public static Scene GetSceneByName(string name)
        {
            foreach (var s in s_Loaded) if (s.name == name) return new Scene(s);
            return default;
        }

        // As in Unity, the load happens at the start of the next frame.
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = Queue(sceneName, mode);
            if (op != null) op.progress = 0.9f;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Queue(sceneName, mode);

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var s = GetSceneByName(sceneName).m_Data;
            if (s == null) return null;
            if (s_Loaded.Count == 1)
            {
                Debug.LogError("Unloading the last loaded scene " + sceneName + " is not supported. Please use SceneManager.LoadScene() to switch to another scene.");
                return null;
            }
            var op = new AsyncOperation { m_Action = () => Unload(s) };
            s_Pending.Add(op);
            return op;
        }

        static AsyncOperation Queue(string name, LoadSceneMode mode)
        {
            // An empty build list lets any name load; Unity logs this error for every scene
            // missing from the build settings.
            if (EngineHost.BuildScenes.Length > 0 && Array.IndexOf(EngineHost.BuildScenes, name) < 0)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var op = new AsyncOperation { m_Action = () => LoadNow(name, mode) };
            s_Pending.Add(op);
            return op;
        }

        // Called by the host at the start of each frame.
        internal static void Tick()
        {
            foreach (var op in s_Pending.ToArray()) op.Tick();
            s_Pending.RemoveAll(op => op.isDone);
        }

        internal static void LoadNow(string name, LoadSceneMode mode)
        {
            var old = s_Active;
            SceneData data;
            if (mode == LoadSceneMode.Single && s_Active.unnamed)
            {
                data = s_Active;
                data.name = name;
                data.unnamed = false;
            }
            else
            {
                data = new SceneData(name);
                var previous = s_Creating;
                s_Creating = data;
                try { if (mode == LoadSceneMode.Single) foreach (var s in s_Loaded.ToArray()) Unload(s); }
                finally { s_Creating = previous; }
                s_Loaded.Add(data);
            }
            var outer = s_Creating;
            s_Creating = data;
            try { EngineHost.RaiseSceneLoading(name); }
            finally { s_Creating = outer; }
            data.loaded = true;
            if (mode == LoadSceneMode.Single && data != old)
            {
                s_Active = data;
                activeSceneChanged?.Invoke(new Scene(old), new Scene(data));
            }
            // As in Unity, a handler that throws is logged and the others still run.
            foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded?.GetInvocationList() ?? new Delegate[0])
                try { handler(new Scene(data), mode); }
                catch (Exception e) { Debug.LogError(e); }
        }

        static void Unload(SceneData s)
        {
            if (!s_Loaded.Contains(s)) return;
            foreach (var go in new Scene(s).GetRootGameObjects()) EngineHost.DestroyNow(go);
            s.loaded = false;
            s_Loaded.Remove(s);
            sceneUnloaded?.Invoke(new Scene(s));
            if (s_Active == s && s_Loaded.Count > 0 && s_Creating == null)
            {
                s_Active = s_Loaded[0];
                activeSceneChanged?.Invoke(new Scene(s), new Scene(s_Active));
            }
        }

        internal static void Reset()
        {
            s_Loaded.Clear();
            s_Pending.Clear();
            s_Active = new SceneData("") { loaded = true, unnamed = true };
            s_Loaded.Add(s_Active);
            s_Creating = null;
            s_DontDestroy = new SceneData("DontDestroyOnLoad") { loaded = true };
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }
    }

    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex)
        {
            var scenes = EngineHost.BuildScenes;
            // The path is built from a fixed Assets/Scenes folder and the name; Unity returns the
            // path stored in the build settings.
            return buildIndex >= 0 && buildIndex < scenes.Length ? "Assets/Scenes/" + scenes[buildIndex] + ".unity" : "";
        }
    }
}
