/*
 * A dialog for picking the game's complexity mode. A mode button's index is cast to
 * LevelComplexity and stored in the gameplay profile data, and then GameModeChanged is raised.
 * Whenever the dialog is enabled, or after a mode is picked, UpdateData disables the button of the
 * current mode and shows that mode's localized description. The other buttons stay clickable.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ElveTro.Common.Profile;
using ElveTro.Common.UI;
using ElveTro.Gameplay;

namespace ElveTro.UI
{
    public class GameModeDialog : UIDialog
    {
        public override string DialogId { get { return "GameModeDialog"; } }
        [SerializeField] Text descriptionText;
        /// <summary>
        /// Read at the index of the current mode, so there must be an entry for each button index
        /// that can be current.
        /// </summary>
        [SerializeField] string[] descriptionTags = { "Game-Mode-Decr-1", "Game-Mode-Decr-2", "Game-Mode-Decr-3" };
        [SerializeField] Button okBtn;
        [SerializeField] Button[] modeBtns;
                
        protected override void Start()
        {
            base.Start();
            okBtn.onClick.AddListener(() => {
                EM.Trigger(EventTypes.ButtonClick);
                Close();
            });

            for (int i = 0; i < modeBtns.Length; i++)
            {
                // Copies the loop variable so each listener captures its own index rather than the
                // final value of i.
                int idx = i;
                modeBtns[i].onClick.AddListener(() => {
                    EM.Trigger(EventTypes.ButtonClick);
                    SetMode(idx);
                });                
            }
        }

        private void UpdateData()
        {
            // Without a profile, mode 1 is treated as current.
            int level = 1;
            if (ProfileManager.HasProfile)
            {
                level = (int)ProfileManager.GetProfileData<GameplayProfileData>().levelComplexity;
            }
            for (int i = 0; i < modeBtns.Length; i++)
            {
                // For example, with levelComplexity 2, button 2 is disabled and the text of tag 2
                // is shown. If the mode number is not below modeBtns.Length, no button is disabled
                // and the description keeps its old text.
                if (i == level)
                {
                    modeBtns[i].interactable = false;
                    descriptionText.text = Localization.Get(descriptionTags[i]);
                } else
                {
                    modeBtns[i].interactable = true;
                }                
            }
          
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            
            UpdateData();
        }

        private void OnDisable()
        {
            // Closes any text tooltip that is still showing when the dialog goes away.
            Tooltip<TooltipText>.ForceDeactivate();
        }

        private void SetMode(int index)
        {
            // Changes the profile data in place; listeners of GameModeChanged react to the new
            // value.
            ProfileManager.GetProfileData<GameplayProfileData>().levelComplexity = (LevelComplexity)index;            
            EM.Trigger(EventTypes.GameModeChanged);
            UpdateData();
        }

        
    }
}
