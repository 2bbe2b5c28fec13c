/*
 * Shows an enable or a disable hints button, depending on the saved hints flag, and only on levels
 * that support training. Enabling is immediate. Disabling asks for confirmation, then also fires
 * DisableHintsButtonClicked and closes the training. Visibility is recomputed on OnEnable,
 * StartLevel and user settings changes; DisableHintsButton hides both buttons until the next
 * recompute. The same flag gates training-only comics pieces.
 */
using UnityEngine;
using ElveTro.Common.Profile;
using ElveTro.Base.Profile;
using UnityEngine.UI;
using ElveTro.UI;
using ElveTro.Common.UI;
using ElveTro.Common.UserSettingsSystem;

namespace ElveTro.Modules.Training.Scripts.UI
{
    public class HintsButton : MonoBehaviour
    {
        [SerializeField]
        private Button enableHintsButton;
        [SerializeField]
        private Button disableHintsButton;
        [SerializeField]
        private bool hideEnableButton;

        private void Awake()
        {
            EM.StartListening(EventTypes.StartLevel, OnVisibilityUpdate);
            EM.StartListening(UserSettingsEventTypes.Changed, OnVisibilityUpdate);
            EM.StartListening(EventTypes.DisableHintsButton, DisableButtonOnEvent);

            // When set, the enable button stays hidden, and the visibility update leaves it alone.
            if (hideEnableButton)
                enableHintsButton.gameObject.SetActive(false);

            enableHintsButton.onClick.AddListener(() =>
            {
                EM.Trigger(EventTypes.ButtonClick);
                var data = ProfileManager.GetProfileData<CommonSettings>();
                data.hints = true;
                // Listeners are notified before the save that follows.
                EM.Trigger(EventTypes.TrainingVisibilityUpdate);

                ProfileManager.Save();
                OnVisibilityUpdate();
            });

            disableHintsButton.onClick.AddListener(() =>
            {
                UIManager.GetController<MessageYesNoDialog>().Show(Localization.Get("DISABLE_HINTS_QUESTION"), Localization.Get("Information"),
                () =>
                {
                    var data = ProfileManager.GetProfileData<CommonSettings>();
                    data.hints = false;
                    EM.Trigger(EventTypes.TrainingVisibilityUpdate);
                    EM.Trigger(EventTypes.DisableHintsButtonClicked);

                    ProfileManager.Save();
                    OnVisibilityUpdate();

                    // Runs after the save and the visibility refresh.
                    ElveTro.TrainingSystem.TrainingSystem.CloseTraining();

                });
            });
        }

        private void OnEnable()
        {
            OnVisibilityUpdate();
        }

        private void OnVisibilityUpdate()
        {
            var data = ProfileManager.GetProfileData<CommonSettings>();
            if (!hideEnableButton)
                enableHintsButton.gameObject.SetActive(TrainingSystem.TrainingSystem.LevelSupportTraining && !data.hints);
            // Example: on a supported level with hints on, only the disable button shows; on an
            // unsupported level both are hidden.
            disableHintsButton.gameObject.SetActive(TrainingSystem.TrainingSystem.LevelSupportTraining && data.hints);
        }

        // Приватные методы
        private void OnVisibilityChanged(object data)
        {
            bool hintsEnable = (bool)data;
            gameObject.SetActive(hintsEnable);
        }

        /// <summary>
        /// Both stay hidden until the next visibility update shows one again based on the flags.
        /// </summary>
        public void DisableButtonOnEvent()
        {
            enableHintsButton.gameObject.SetActive(false);
            disableHintsButton.gameObject.SetActive(false);
        }
    }
}
