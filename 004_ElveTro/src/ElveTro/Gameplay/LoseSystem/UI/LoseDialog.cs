/*
 * Dialog that starts hidden, listens for Lose, and shows itself after invoking onShowAction. Each
 * of its three buttons sends Pause with false, closes the dialog, runs onCloseAction, and then
 * loads the main menu, the map or the current level again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ElveTro.Common.UI;
using ElveTro.Gameplay.GameTimerSystem;

namespace ElveTro.Gameplay.LoseSystem.UI
{
    public class LoseDialog : UIDialog
    {
        [SerializeField] Button mainMenu;
        [SerializeField] Button map;
        [SerializeField] Button replay;
        [SerializeField] Text contentText;

        [SerializeField] UnityEvent onShowAction;
        [SerializeField] UnityEvent onCloseAction;

        public override string DialogId { get { return "GameOverDialog"; } }


        void OnLose()
        {
            onShowAction?.Invoke();
            gameObject.SetActive(true);
        }

        void Awake()
        {
            CanClose = false;
            mainMenu.onClick.AddListener(() => { EM.Trigger(GameTimerEventTypes.Pause, false); Close(); onCloseAction?.Invoke(); LoadManager.Load("MainMenu"); });
            map.onClick.AddListener(() => { EM.Trigger(GameTimerEventTypes.Pause, false); Close(); onCloseAction?.Invoke(); LoadManager.Load("Map"); });
            replay.onClick.AddListener(() => { EM.Trigger(GameTimerEventTypes.Pause, false); Close(); onCloseAction?.Invoke(); LoadManager.Reload(); });
            
            // Subscribing in Awake, before the object is deactivated, lets OnLose arrive while the
            // dialog is hidden; OnLose then activates it.
            EM.StartListening(LoseEventTypes.Lose, OnLose);
            gameObject.SetActive(false);
            onCloseAction?.Invoke();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
        }
    }
}
