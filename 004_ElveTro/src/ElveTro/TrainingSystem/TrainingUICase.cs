/*
 * Training hint with a button that closes it. Close stops early for mapOnly hints outside the Map
 * level and for minimap hints once minimap training is complete. Otherwise it closes the training
 * in TrainingSystem, records complexity completion, and hides itself. It then runs customAction,
 * which carries the callbacks added by TrainingSystem.StartTraining, and afterAction.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElveTro.TrainingSystem
{
    using Common;
    using Common.Profile;
    using Minimap;

    public class TrainingUICase: TrainingCase
	{
        [SerializeField] bool minimapTraining;
        MinimapProfileSettings minimapProfile;

        void Awake()
        {
            var button = GetComponentInChildren<Button>();
            if (button != null)
            {
                // The first Button found among the children closes the hint; with no button, Close
                // must be called some other way.
                button.onClick.AddListener(Close);
            }

            minimapProfile = ProfileManager.GetProfileData<MinimapProfileSettings>();
        }

        public override void Close()
        {
            minimapProfile = ProfileManager.GetProfileData<MinimapProfileSettings>();
            if (LoadManager.CurrentLevel != "Map" && mapOnly)
                return;
            if (minimapTraining)
            {
              if (minimapProfile.minimapTrainingComplete)
                    return;
            }
            TrainingSystem.CloseTraining(TrainingId);
            if (complexityTraining)
                TrainingSystem.CloseComplexityTraining();
            gameObject.SetActive(false);
            if (customAction != null)
                customAction();

            afterAction.Invoke();
        }
    }
}
