/*
 * Base quest component that holds an id, a state, an icon and optional events. SetState remembers
 * the previous state. When the new state is Complete, it also records the game time, raises the
 * completion sound event and invokes onComplete. The short and full descriptions come from
 * localization keys built from the current level name and the id, with _full added for the long
 * text.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Debug = System.Diagnostics.Debug;

namespace ElveTro.Gameplay.QuestSystem
{
    public class Quest : MonoBehaviour
    {
        public enum States
        {
            Active,
            Complete,
            Inactive
        }
        
        [SerializeField] private string id;
        [SerializeField] private States state;

        private States lastState;
        
        
        [SerializeField] public bool alwaysShowInStartWindow;
        [SerializeField] private Sprite icon;
        
        [SerializeField] public UnityEvent onActivate;
        [SerializeField] private UnityEvent onComplete;

        private float completeTime;

        public string Id => id;

        public States LastState => lastState;

        public Sprite Icon => icon;

        public States State => state;

        public float CompleteTime => completeTime;

        public string ShortDescription => Localization.Get($"{LoadManager.CurrentLevel}_{id}");

        public string FullDescription => Localization.Get($"{LoadManager.CurrentLevel}_{id}_full");

        public void SetState(States state)
        {
            // lastState is overwritten on every call, even when the state does not change. It
            // therefore only reflects the state before the most recent SetState.
            lastState = this.state;
            this.state = state;
            
            if (state == States.Complete)
            {
                completeTime = Time.time;

                EM.Trigger(EventTypes.OnQuestCompleteSound);

                onComplete?.Invoke();
            }
        }
    }
}
