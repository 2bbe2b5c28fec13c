/*
 * On Awake, sets TrainingSystem.LevelSupportTraining for qualifying levels, and offers training
 * calls that UnityEvents can target.
 */
using UnityEngine;

namespace ElveTro.TrainingSystem
{
    public class TrainingLauncher : MonoBehaviour
    {
        #region Public Methods
        private void Awake()
        {
            /// Prepare training support for game levels
            try
            {
                var l = LoadManager.CurrentLevel;
                Debug.Log(l);
                // Names starting with "LVL-0", such as "LVL-05", qualify, as do exactly LVL-10,
                // LVL-11, LVL-16 and Map; LVL-12 does not, and nothing here sets the flag back to
                // false.
                if (l.StartsWith("LVL-0") || l == "LVL-10" || l == "LVL-11" || l == "LVL-16" || l == "Map")
                {
                    Debug.Log("LevelSupportTraining = true");
                    TrainingSystem.LevelSupportTraining = true;
                }
            }
            catch
            {
                // Any failure to read or test the level name, such as a null name, is only logged.
                Debug.LogWarning("Can't retrieve level name");
            }
        }

        public void StartTraining(string id)
        {
            TrainingSystem.StartTraining(id);
        }

        public void CloseTraining(string id)
        {
            TrainingSystem.CloseTraining(id);
        }

        public void DisableHintsButton()
        {
            EM.Trigger(EventTypes.DisableHintsButton);
        }
        #endregion
    }
}
