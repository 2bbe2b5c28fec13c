/*
 * An in-game menu whose buttons lead to the help directory, the options, a level restart, the map
 * or the main menu. Help and options close this menu and open their dialog directly. Restart, map
 * and exit first ask for confirmation in a yes/no box with this menu as parent, and they close the
 * menu on either answer. Game sounds stay paused while the menu is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using ElveTro.Common.UI;

namespace ElveTro.UI
{
    public class MenuDialog : UIDialog
    {
        public override string DialogId { get { return "MenuDialog"; } }

        [SerializeField] Button options;
        [SerializeField] Button restart;
        [SerializeField] Button map;
        [SerializeField] Button help;
        [SerializeField] Button exit;

        /// <summary>
        /// Listeners are attached once in Awake, so they are in place before the menu is first
        /// enabled.
        /// </summary>
        private void Awake()
        {
            help.onClick.AddListener(() =>
            {
                EM.Trigger(EventTypes.ButtonClick);
                Close();
                UIManager.GetController<DirectoryDialog>().Show();
            });
            options.onClick.AddListener(() =>
            {
                EM.Trigger(EventTypes.ButtonClick);
                Close();
                UIManager.GetController<OptionsDialog>().Show();
            });

            restart.onClick.AddListener(() =>
            {
                EM.Trigger(EventTypes.SelectResetSprite);
                EM.Trigger(EventTypes.ButtonClick);
                // On yes, the current scene is reloaded before the menu closes; on no, the menu
                // only closes.
                MessageBox.ShowYesNo(string.Format(Localization.Get("RESTART_QUESTION"), new object[] { }), () => {
                    LoadManager.Reload();
                    Close();
                }, () => {
                    Close();
                }, this);
            });

            map.onClick.AddListener(() =>
            {
                EM.Trigger(EventTypes.ButtonClick);
                EM.Trigger(EventTypes.SelectMainMenuSprite);
                MessageBox.ShowYesNo(string.Format(Localization.Get("MAP_QUESTION"), new object[] { }), () => {
                    // The map and exit confirmations load a named scene instead of reloading the
                    // current one.
                    LoadManager.Load("MapFromMenu");                    
                    Close();
                }, () => {
                    Close();
                }, this);
            });

            exit.onClick.AddListener(() =>
            {
                EM.Trigger(EventTypes.ButtonClick);
                MessageBox.ShowYesNo(string.Format(Localization.Get("EXIT_QUESTION"), new object[] { }), () => {
                    LoadManager.Load("MainMenu");
                    Close();
                }, () => {
                    Close();
                }, this);
            });
        }

        /// <summary>
        /// Paired with OnDisable so every PauseSounds is followed by UnPauseSounds, however the menu
        /// gets hidden.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            EM.Trigger(EventTypes.PauseSounds);
        }
        protected void OnDisable()
        {
            EM.Trigger(EventTypes.UnPauseSounds);
        }


    } 
}
