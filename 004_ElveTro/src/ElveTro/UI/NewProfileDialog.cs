/*
 * A dialog for creating a named player profile. OK stays disabled until the typed name still has
 * text once listed special characters and leading spaces are removed. Pressing OK creates the
 * profile, may start the complexity tutorial, opens the game mode dialog and closes this one. A
 * duplicate name shows an error message and leaves the dialog open.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ElveTro.Common.Profile;
using ElveTro.Common.UI;

namespace ElveTro.UI
{
    public class NewProfileDialog : UIDialog
    {
        public override string DialogId { get { return "NewProfileDialog"; } }

        [SerializeField] private InputField profileName;
        [SerializeField] private Button ok;
        [SerializeField] private UIDialog gameModeDialog;

        bool isError;

        protected override void Start()
        {
            base.Start();

            ok.onClick.AddListener(OnOK);
            ok.interactable = false;

            profileName.onValueChanged.AddListener(OnTextChanged);
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // The dialog can be dismissed only when a profile already exists, so the first profile
            // cannot be skipped.
            CanClose = ProfileManager.HasProfile;
            EventSystem.current.SetSelectedGameObject(profileName.gameObject, null);
            // Clears a name typed during an earlier showing.
            profileName.text = "";
        }

        void OnOK()
        {
            isError = false;
            EM.Trigger(EventTypes.ButtonClick);
            try
            {
                // Counted before the new profile, whose file is written on another thread.
                var lenght = ProfileManager.GetProfileNames().Length;
                ProfileManager.CreateNewProfile(profileName.text);
                // Starts the complexity tutorial for the first profile while that tutorial is
                // unfinished.
                if (lenght == 0 && !ProfileManager.GetMainData<TrainingMainData>().complexityTrainingCompleted) {
                    EM.Trigger(EventTypes.ShowComplexityTraining);
                }
                // The game mode dialog is opened with this dialog as parent before this one
                // closes.
                gameModeDialog.Show(this);
                Close();

            }
            catch (ProfileAlreadyExistException e)
            {
                UIManager.GetController<MessageDialog>().Show(e.Message, string.Format(Localization.Get("ERROR"), new object[] { }));
                isError = true;
            }
        }


        private void OnTextChanged(string source)
        {
            // The cleaned name only decides whether OK is enabled; CreateNewProfile receives the
            // raw field text. For example, " #." cleans to an empty string, so OK stays disabled.
            var cleanedName = Regex.Replace(source, "[\\*\\/\\.\\&\\^\\<\\>\\|\\+\\(\\)\\\\\\@\\\\%\\?\\`\\\"\\'\\;\\:\\,\\#]", "");
            cleanedName = cleanedName.TrimStart();            
            ok.interactable = !string.IsNullOrEmpty(cleanedName);
        }

    }
} 
