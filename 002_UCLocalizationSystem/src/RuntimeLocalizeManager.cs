/*
 * Runs once before the first scene loads: it builds a persistent manager object, loads the runtime
 * data and creates the LocalizeObserver. This way the observer exists before scene components
 * register, and its sceneLoaded handler catches that first scene.
 */
using UnityEngine;
using UCLocalizationSystem;
using UCLocalizationSystem.Common;

public class RuntimeLocalizeManager : MonoBehaviour
{
    static RuntimeLocalizeManager _instance;
    RuntimeLocalizeManager() { }
    RuntimeData runtimeData;

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void OnBeforeSceneLoadRuntimeMethod()
    {
        if (_instance == null)
        {
            var managerObj = new GameObject("RuntimeLocalizeManager");
            _instance = managerObj.AddComponent<RuntimeLocalizeManager>();
            _instance.InitData();
            DontDestroyOnLoad(managerObj);
        }
    }

    void InitData()
    {
        var loader = new DataLoader();
        runtimeData = loader.Load(typeof(RuntimeData)) as RuntimeData;
        LocalizeObserver.Init();
    }
}
