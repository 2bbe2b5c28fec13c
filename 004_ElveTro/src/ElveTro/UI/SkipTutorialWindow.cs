/*
 * Dialog that offers to turn tutorial hints off for the current level. Show decides whether the
 * dialog appears at all. Either way, the caller's onClose runs once: through Close when the dialog
 * is dismissed, or directly from Show when it is skipped. The skip button turns hints off in the
 * profile, closes the running training, announces the settings change, and saves.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ElveTro.Base.Profile;
using ElveTro.Common;
using ElveTro.Common.Profile;
using ElveTro.Common.UI;
using ElveTro.Gameplay.LevelResultSystem;
using ElveTro.TrainingSystem;
using ElveTro.Common.UserSettingsSystem;

namespace ElveTro.UI
{
    public class SkipTutorialWindow : UIDialog, IUIController
    {
        [SerializeField] private Text header;
        [SerializeField] private Text content;
        [SerializeField] private Button skip;
        
        public override string DialogId
        {
            get { return "SkipTutorialDialog";}
        }

        private Action _onClose;
        

        private void OnDisableClick()
        {
            EM.Trigger(EventTypes.ButtonClick);
            
            ProfileManager.GetProfileData<CommonSettings>().hints = false;
            TrainingSystem.TrainingSystem.CloseTraining();
            EM.Trigger(UserSettingsEventTypes.Changed);
            ProfileManager.Save();

            // Close, called last, also runs the stored onClose.
            Close();
        }
        
        private void Awake()
        {
            this.header.text = Localization.Get("Information");
            this.content.text = Localization.Get("SKIP_TUTORIAL_MESSAGE");
            
            skip.onClick.AddListener(OnDisableClick);
        }

        /// <summary>
        /// The dialog appears only while hints are on and the current level has no result or zero
        /// completions; otherwise onClose runs at once and nothing is shown. Both texts are read
        /// again here, not only in Awake.
        /// </summary>
        public void Show(Action onClose = null, UIDialog parent = null)
        {
            this.header.text = Localization.Get("Information");
            this.content.text = Localization.Get("SKIP_TUTORIAL_MESSAGE");
            
            this._onClose = onClose;
            
            var commonSettings = ProfileManager.GetProfileData<CommonSettings>();
            var degree = ProfileManager.GetProfileData<LevelProfileData>().GetLevelResult(LoadManager.CurrentLevel);
            if (commonSettings.hints)
            {
              
                if (degree == null || degree.completeCount == 0)
                {
                    base.Show(parent);
                    return;
                }
            }
            
            if (this._onClose != null) 
                this._onClose();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
           
        }

        public override void Close()
        {
            // onClose runs after base.Close on every call, including the close from
            // OnDisableClick.
            base.Close();
            
            if (this._onClose != null) 
                this._onClose();
        }

        
      
    }
}
