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
        private void Awake()
        {
            // The event's payload is a bool that sets this button's visibility.
            EM.StartListening(32770, OnVisibilityChanged);

            // On level start, the button is shown only while dialogs are disabled in the saved
            // settings.
            EM.StartListening(12290, OnLevelStart);
            EM.StartListening(32771, OnLevelStart);

            GetComponent<Button>().onClick.AddListener(() =>
            {
                EM.Trigger(4097);
                UIManager.GetController<MessageYesNoDialog>().Show(Localization.Get("ENABLE_DIALOGS_QUESTION"), Localization.Get("Information"),
                () =>
                {
                    var settings = ProfileManager.GetProfileData<CommonSettings>();
                    settings.disableDialogs = false;
                    ProfileManager.Save();

                    // Sends false, which hides this button and any other listener on the same
                    // event.
                    EM.Trigger(32770, settings.disableDialogs);
                });
            });
        }

        private void OnDestroy()
        {
            EM.StopListening(32770, OnVisibilityChanged);
            EM.StopListening(12290, OnLevelStart);
            EM.StopListening(32771, OnLevelStart);
        }

        private void OnLevelStart()
        {
            var settings = ProfileManager.GetProfileData<CommonSettings>();
            gameObject.SetActive(settings.disableDialogs);
        }

        private void OnVisibilityChanged(object data) {
            bool hintsEnable = (bool)data;
            gameObject.SetActive(hintsEnable);
        }
    }
}
