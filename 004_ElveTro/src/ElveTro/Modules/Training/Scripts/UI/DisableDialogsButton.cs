/*
 * A button that is visible only while dialogs are disabled in the saved common settings. A click
 * asks for confirmation; on yes it re-enables dialogs, saves, and broadcasts
 * DialogsVisibilityChanged with false. This object also hears that event and hides itself.
 * StartLevel and DialogsVisibilityUpdate re-read the saved flag.
 */
using UnityEngine;
using UnityEngine.UI;
using ElveTro.Base.Profile;
using ElveTro.Common.Profile;
using ElveTro.Common.UI;
using ElveTro.UI;

namespace ElveTro.Modules.Training.Scripts.UI
{
    [RequireComponent(typeof(Button))]
    public class DisableDialogsButton : MonoBehaviour
    {
        /// <summary>
        /// Listeners live from Awake to OnDestroy rather than OnEnable to OnDisable, so a hidden
        /// button still hears the event that shows it again.
        /// </summary>
        private void Awake()
        {
            EM.StartListening(EventTypes.DialogsVisibilityChanged, OnVisibilityChanged);

            EM.StartListening(EventTypes.StartLevel, OnLevelStart);
            EM.StartListening(EventTypes.DialogsVisibilityUpdate, OnLevelStart);

            GetComponent<Button>().onClick.AddListener(() =>
            {
                EM.Trigger(EventTypes.ButtonClick);
                UIManager.GetController<MessageYesNoDialog>().Show(Localization.Get("ENABLE_DIALOGS_QUESTION"), Localization.Get("Information"),
                () =>
                {
                    var settings = ProfileManager.GetProfileData<CommonSettings>();
                    settings.disableDialogs = false;
                    ProfileManager.Save();

                    EM.Trigger(EventTypes.DialogsVisibilityChanged, settings.disableDialogs);
                });
            });
        }

        private void OnDestroy()
        {
            EM.StopListening(EventTypes.DialogsVisibilityChanged, OnVisibilityChanged);
            EM.StopListening(EventTypes.StartLevel, OnLevelStart);
            EM.StopListening(EventTypes.DialogsVisibilityUpdate, OnLevelStart);
        }

        private void OnLevelStart()
        {
            var settings = ProfileManager.GetProfileData<CommonSettings>();
            gameObject.SetActive(settings.disableDialogs);
        }

        private void OnVisibilityChanged(object data) {
            // The payload must be a bool, or the cast throws.
            bool dialogsDisabled = (bool)data;
            gameObject.SetActive(dialogsDisabled);
        }
    }
}
