/*
 * Drives the debug panel: buttons switch between minimized and expanded views and between the
 * level list and the cheat toggles, and a button loads the next level. On start the toggles are
 * filled from DebugHelperConsts; afterwards every update copies the toggles and the time slider
 * back into DebugHelperConsts and refreshes the FPS and resolution text. The level list is built
 * from the scenes in the build settings, once per controller, either on start when the menu is
 * already enabled or when DebugMenu shows it.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ElveTro.Common;
using ElveTro.Common.UI;
using ElveTro.Level.Settings;

namespace ElveTro.Debuging
{
    public class DebugUIController : UpdateBehaviour, IUIController
    {
        [SerializeField] UIDebugListView listView;
        [SerializeField] Button minimizeButton;
        [SerializeField] Button maximizeButton;
        [SerializeField] Button levelsButton;
        [SerializeField] GameObject levelsView;
        [SerializeField] Button nextLevelButton;
        [SerializeField] GameObject selectorsView;
        [SerializeField] Button backButton;
        [SerializeField] Text debugText;
        [SerializeField] Button clearButton;
        [SerializeField] Toggle SuperSpeedActivateModeToggle;
        [SerializeField] Toggle SuperRechargeModeToggle;
        [SerializeField] Toggle SuperSpeedMoveModeToggle;
        [SerializeField] Toggle EndlessResourcesToggle;
        [SerializeField] Toggle IgnoreBlocksToggle;
        [SerializeField] Slider SpeedUpTimeSlider;
        [SerializeField] GameObject expandedObject;

        /// <summary>
        /// debugLevelText holds the last info string, isMinimized tracks the panel view, and
        /// isLevelsUpdated guards the one-time build of the level list.
        /// </summary>
        string debugLevelText;
        bool isMinimized;
        bool isLevelsUpdated;

        public override void OnStart()
        {
            isMinimized = true;
            // Minimize hides the expanded part and shows the maximize button; maximize does the
            // reverse.
            minimizeButton.onClick.AddListener(() =>
            {
                isMinimized = true;
                expandedObject.SetActive(false);
                maximizeButton.gameObject.SetActive(true);
            });
            // Levels and back swap the level list with the toggles, each showing the other's
            // button.
            levelsButton.onClick.AddListener(() =>
            {
                levelsView.SetActive(true);
                selectorsView.SetActive(false);
                backButton.gameObject.SetActive(true);
                levelsButton.gameObject.SetActive(false);
            });
            backButton.onClick.AddListener(() =>
            {
                levelsView.SetActive(false);
                selectorsView.SetActive(true);
                backButton.gameObject.SetActive(false);
                levelsButton.gameObject.SetActive(true);
            });
            maximizeButton.onClick.AddListener(() =>
            {
                isMinimized = false;
                expandedObject.SetActive(true);
                maximizeButton.gameObject.SetActive(false);
            });
            try
            {
                // Loads the key returned by LoadManager.ActualNextLevel; a null result leaves the
                // scene as it is.
                nextLevelButton.onClick.AddListener(() =>
                {
                    var data = LoadManager.ActualNextLevel();
                    if (data != null)
                    {
                        LoadManager.Load(data.key);
                    }
                });
            }
            catch { }
            // Toggles start from the current DebugHelperConsts values; from then on
            // UpdateDebugInfo writes them back every frame, so the toggles become the source of
            // those flags.
            SuperSpeedActivateModeToggle.isOn = DebugHelperConsts.IsSuperSpeedActivateMode;
            SuperRechargeModeToggle.isOn = DebugHelperConsts.IsSuperRechargeMode;
            SuperSpeedMoveModeToggle.isOn = DebugHelperConsts.IsSuperSpeedMoveMode;
            EndlessResourcesToggle.isOn = DebugHelperConsts.IsEndlessResources;
            IgnoreBlocksToggle.isOn = DebugHelperConsts.IsIgnoreBlocks;
            // Covers a menu already enabled before this controller started, since DebugMenu only
            // calls OnUpdateLevels when it shows the panel.
            if (DebugMenu.IsEnabled)
            {
                OnUpdateLevels();
            }
        }

        public void OnUpdateLevels()
        {
            // Once built, the list is not rebuilt, so later calls return at once.
            if (!isLevelsUpdated)
            {
                listView.Clear();

                int levelCount = SceneManager.sceneCountInBuildSettings;
                for (int i = 0; i < levelCount; i++)
                {
                    string path = SceneUtility.GetScenePathByBuildIndex(i);
                    // A build path such as "Assets/Scenes/Level1.unity" gives the button label and
                    // scene name "Level1".
                    string sceneName = Path.GetFileNameWithoutExtension(path);
                    // sceneName is declared inside the loop, so each button's callback captures
                    // its own scene name.
                    listView.Add(sceneName, () =>
                    {
                        // The scene named "UI" is never loaded directly; its button loads
                        // "MainMenu" instead.
                        if (sceneName != "UI")
                        {
                            LoadManager.Load(sceneName);
                        }
                        else
                        {
                            LoadManager.Load("MainMenu");
                        }
                    });
                }
                isLevelsUpdated = true;
            }
        }

        void UpdateDebugInfo()
        {
            DebugHelperConsts.IsSuperSpeedActivateMode = SuperSpeedActivateModeToggle.isOn;
            DebugHelperConsts.IsSuperRechargeMode = SuperRechargeModeToggle.isOn;
            DebugHelperConsts.IsSuperSpeedMoveMode = SuperSpeedMoveModeToggle.isOn;
            DebugHelperConsts.IsEndlessResources = EndlessResourcesToggle.isOn;
            DebugHelperConsts.IsIgnoreBlocks = IgnoreBlocksToggle.isOn;
            // The slider value is written to DebugHelperConsts.timeScale every frame, overwriting
            // any other change made to it.
            DebugHelperConsts.timeScale = SpeedUpTimeSlider.value;
            
            // The FPS shown is the average since start, not the current rate: 3000 frames after 60
            // seconds shows 50.
            debugLevelText = string.Format("FPS: {0} \nResolution: {1}x{2}", (int)(Time.frameCount / Time.time), Screen.width, Screen.height);
            debugText.text = debugLevelText;
        }

        public override void OnUpdate(float deltaTime)
        {
            UpdateDebugInfo();
        }
    }
}
