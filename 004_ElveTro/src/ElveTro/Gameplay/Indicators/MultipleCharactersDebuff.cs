/*
 * Disables the configured characters for a set time. ActivateDebuff flags each listed Character as
 * disabledByDebuff, records it, schedules DeactivateDebuff through TimeManager, and raises the
 * update events. DeactivateDebuff clears the flags and the list and raises the same events.
 */
using System.Collections.Generic;
using UnityEngine;
using ElveTro.Common.Times;
using ElveTro.Gameplay.CharacterSystem;
using Character = ElveTro.Gameplay.CharacterSystem.Character;

namespace ElveTro.Gameplay.Indicators
{
    public class MultipleCharactersDebuff  : MonoBehaviour
    {
        public List<Character> debuffCharacters = new List<Character>();

        [SerializeField]
        public List<Character> characters;

        public void ActivateDebuff(float time)
        {
            if (characters != null)
            {
                foreach (var item in characters)
                {
                    // Each activation adds the characters again and schedules another
                    // deactivation. Whichever deactivation runs first clears every recorded
                    // character.
                    debuffCharacters.Add(item);
                    item.disabledByDebuff = true;
                }

                TimeManager.PutTimeAction(time, DeactivateDebuff);
            }

            // Both events are raised even when characters is null and nothing changed.
            EM.Trigger(EventTypes.UpdateBaseAfterDebuff);
            
            EM.Trigger(EventTypes.UpdateCharacters);
        }

        public void DeactivateDebuff()
        {
            if (debuffCharacters != null)
            {
                foreach (var item in debuffCharacters)
                {
                    item.disabledByDebuff = false;
                }
                debuffCharacters.Clear();
            }

            EM.Trigger(EventTypes.UpdateBaseAfterDebuff);
            
            EM.Trigger(EventTypes.UpdateCharacters);
        }
    }
}
