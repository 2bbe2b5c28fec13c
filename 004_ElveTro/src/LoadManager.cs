using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using ElveTro.Common.Profile;
using ElveTro.Gameplay.LevelResultSystem;
using ElveTro.Level.Settings;
using ElveTro.UI;
using SYROVIO.Container;

/// <summary>
/// Loads scenes by the names the game uses ("MainMenu" is the "UI" scene, "MapFromMenu" the "Map"
/// scene, levels by their LevelSettings key) behind the LoadWindow.
/// </summary>
public static class LoadManager
{
    /// <summary>
    /// The scene now shown: a level key, "Map" or "UI".
    /// </summary>
    public static string CurrentLevel => SceneManager.GetActiveScene().name;

    /// <summary>
    /// The puzzle levels are the "LVL_P-n" ones.
    /// </summary>
    public static bool IsPuzzle => CurrentLevel.StartsWith("LVL_P");

    /// <summary>
    /// The first level of LevelSettings without a result in the profile, else the last one.
    /// </summary>
    public static LevelData NextOrLastLavel
    {
        get
        {
            var levels = SGContainer.Get<LevelSettings>().LevelDatas;
            var results = ProfileManager.GetProfileData<LevelProfileData>();
            return levels.FirstOrDefault(x => results.GetLevelResult(x.key) == null) ?? levels.LastOrDefault();
        }
    }

    /// <summary>
    /// The level after the current one in LevelSettings, or null.
    /// </summary>
    public static LevelData ActualNextLevel()
    {
        var levels = SGContainer.Get<LevelSettings>().LevelDatas;
        int index = levels.FindIndex(x => x.key == CurrentLevel);
        return index >= 0 && index + 1 < levels.Count ? levels[index + 1] : null;
    }

    public static void Reload()
    {
        Load(CurrentLevel);
    }

    public static void Load(string name)
    {
        string scene = name == "MainMenu" ? "UI" : name == "MapFromMenu" ? "Map" : name;
        var operation = SceneManager.LoadSceneAsync(scene);
        if (operation == null)
            return;

        operation.completed += o => EM.Trigger(EventTypes.SceneLoaded, scene);
        var window = Object.FindObjectOfType<LoadWindow>();
        if (window == null)
            return;

        // The scene comes in once the window's bar has reached its end.
        operation.allowSceneActivation = false;
        window.InitProgress();
        window.onProgressFinished = () => operation.allowSceneActivation = true;
        Runner.Instance.StartCoroutine(Progress(operation, window));
    }

    private static IEnumerator Progress(AsyncOperation operation, LoadWindow window)
    {
        while (!operation.isDone)
        {
            window.SetProgress(operation.progress);
            yield return null;
        }
        // A window of the scene that was replaced is gone with it.
        if (window != null)
            window.Hide();
    }

    /// <summary>
    /// Runs the load coroutines across scene changes.
    /// </summary>
    private class Runner : MonoBehaviour
    {
        private static Runner instance;

        public static Runner Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("LoadManager").AddComponent<Runner>();
                    DontDestroyOnLoad(instance.gameObject);
                }
                return instance;
            }
        }
    }
}
