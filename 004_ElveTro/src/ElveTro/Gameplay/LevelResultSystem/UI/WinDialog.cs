/*
 * Win dialog that captures the last LevelResult event payload and, on Show, reveals the earned
 * stars one by one and writes the run time. The replay and map buttons unpause the timer, raise
 * LevelClosedFromDialog and then reload the level or load the "Map" scene. Close is overridden to
 * do nothing and CanClose is false, so the Close calls in the button handlers have no effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using ElveTro.Common.UI;
using ElveTro.Common.UI.Controls;
using UnityEngine.Events;
using ElveTro.Common.Times;
using ElveTro.Gameplay.GameTimerSystem;

namespace ElveTro.Gameplay.LevelResultSystem.UI
{
    public class WinDialog : UIDialog
    {
        [SerializeField] private TimeTextWriter timeWriter;
        [SerializeField] private GameObject[] stars;
        
        [SerializeField] private Button replay;
        [SerializeField] private Button map;

        private LevelResult levelResult;

        private GameObject fireworks;
        
        [SerializeField] private UnityEvent onShowAction;
        [SerializeField] private UnityEvent onCloseAction;
        

        public override string DialogId => "WinDialog";

        private void Awake()
        {
            CanClose = false;
            
            replay.onClick.AddListener(OnReplay);
            map.onClick.AddListener(OnMap);
            
            // Subscribed from Awake so the result is captured even while the dialog is inactive.
            // The payload must be a LevelResult, or the cast throws.
            EM.StartListening(LevelResultEventTypes.LevelResult, data => levelResult = (LevelResult)data);
        }

        protected override void Start()
        {
            base.Start();
            // Starts hidden and runs onCloseAction so its initial state matches a closed dialog.
            gameObject.SetActive(false);
            onCloseAction?.Invoke();
        }

        private void OnReplay()
        {
            onCloseAction?.Invoke();
            // Unpauses before leaving, because the timer keeps the pause flag in a static field
            // that outlives this scene.
            EM.Trigger(GameTimerEventTypes.Pause, false);
            Close();
            EM.Trigger(EventTypes.LevelClosedFromDialog);
            LoadManager.Reload();
        }

        private void OnMap()
        {
            onCloseAction?.Invoke();
            EM.Trigger(GameTimerEventTypes.Pause, false);
            Close();
            EM.Trigger(EventTypes.LevelClosedFromDialog);
            LoadManager.Load("Map");
        }

        public override void Show(UIDialog parent = null)
        {
            EM.Trigger(EventTypes.OpenWinDialog, this);
            onShowAction?.Invoke();
            gameObject.SetActive(true);
            EM.Trigger(TimeEvents.WinDialog);
            // With no captured result, the dialog opens with its star objects and time left as
            // they were.
            if (levelResult == null)
                return;
            
            foreach (var star in stars)
                star.SetActive(false);

            // stars needs at least starsCount entries. The coroutine waits 0.3 seconds before the
            // first star and after each one, so 3 stars appear at about 0.3, 0.6 and 0.9 seconds.
            StartCoroutine(ShowStars(levelResult.stars));
         
            // time holds whole elapsed seconds taken from the game timer.
            timeWriter.SetSeconds(levelResult.time);
        }

        private IEnumerator ShowStars(int starsCount)
        {
            yield return new WaitForSeconds(0.3f);
            for (var i = 0; i < starsCount; ++i)
            {
                stars[i].SetActive(true);
                EM.Trigger(EventTypes.PlayStarSound);
                yield return new WaitForSeconds(0.3f);
            }
        }

        public override void Close()
        {
        }
    }
}
