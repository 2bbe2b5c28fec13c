/*
 * Watches keyboard input for a typed code and toggles the debug menu when it matches. CheatManager
 * collects lowercased characters into a buffer each frame, clearing it after a pause with no key
 * held, and compares the whole buffer against two accepted codes. DebugMenu turns the
 * DebugUIController on or off through the UI manager, refreshing its level list before showing it.
 */
using UnityEngine;
using ElveTro.Common.Generic;
using ElveTro.Common.UI;

namespace ElveTro.Debuging
{
    public class CheatManager : SingleObjectDontDestroy<CheatManager>
    {
        [SerializeField] string debugKey = "devconsole";
        /// <summary>
        /// Second accepted code, compared against the buffer the same way as debugKey.
        /// </summary>
        [SerializeField] string debugKeyRus = "вумсщтыщду";
        [SerializeField] float clearDelay = 2;
        private string keys = "";
        private float lastKeyTime;

        [RuntimeInitializeOnLoadMethod]
        static void OnRuntimeMethodLoad()
        {

            // Reads instance as soon as the runtime loads, discarding the value, so it is touched
            // before any scene code runs.
            _ = instance;
        }

        void Start()
        {
            lastKeyTime = Time.time;
        }
        void Update()
        {
            if (Input.anyKey)
            {
                lastKeyTime = Time.time;
            }
            else
            {
                // With clearDelay 2, holding no key for more than 2 seconds empties the buffer, so
                // the code must be typed without such a pause.
                if (Time.time - lastKeyTime > clearDelay)
                {
                    keys = "";
                }
            }
            // The whole buffer must equal a code, so stray characters typed first block a match
            // until the buffer is cleared by a pause.
            keys += Input.inputString.ToLower();
            if(keys == debugKey || keys == debugKeyRus)
            {
                Debug.Log($"Code Activated: {keys}");
                OnDebugKey();
                keys = "";
            }
        }

        static void OnDebugKey()
        {
            DebugMenu.SetEnabled(!DebugMenu.IsEnabled);
        }
    }
    /// <summary>
    /// IsEnabled changes only when a DebugUIController is found; any exception in the lookup or
    /// toggling is swallowed and leaves the state as it was.
    /// </summary>
    public static class DebugMenu
    {
        public static bool IsEnabled = false;
        public static void SetEnabled(bool enabled)
        {
            try
            {
                var dbgMenu = UIManager.GetController<DebugUIController>();
                if (dbgMenu != null)
                {
                    if (enabled)
                    {
                        dbgMenu.OnUpdateLevels();
                    }
                    IsEnabled = enabled;
                    dbgMenu.gameObject.SetActive(enabled);
                }
            }
            catch { }
        }
    }
}
