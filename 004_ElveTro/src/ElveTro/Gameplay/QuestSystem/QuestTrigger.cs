/*
 * Sets the quest to a state chosen in the inspector. It calls only Quest.SetState, so no
 * QuestsUpdate or all-complete check follows.
 */
using UnityEngine;
using ElveTro.Gameplay.ObjectSystem;

namespace ElveTro.Gameplay.QuestSystem
{
    [RequireComponent(typeof(ObjectSystem.Mechanics.InteractableMechanic))]
    public class QuestTrigger : BaseQuestTrigger
    {
        [SerializeField] private Quest.States newState;

        protected override void OnQuestTriggered(Quest quest)
        {
            quest.SetState(newState);
        }
    }
}
