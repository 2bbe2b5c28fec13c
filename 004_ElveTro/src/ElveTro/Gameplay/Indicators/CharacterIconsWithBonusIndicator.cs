/*
 * Lays out character icons in three passes. First, slots below currentCharacters are shown
 * enabled, slots below maxCharacters are shown disabled, and the rest are hidden. Then one bonus
 * icon is placed just after the last visible slot. Last, the first debuffCharacter icons are
 * marked as debuffed, overriding what the earlier passes set.
 */
using UnityEngine;

namespace ElveTro.Gameplay.Indicators
{
    public class CharacterIconsWithBonusIndicator : MonoBehaviour
    {
        [SerializeField] private CharacterIconItem[] icons;

        public void UpdateCharacters(int currentCharacters, int bonusCharacter, int debuffCharacter, int maxCharacters)
        {
            
            // Ends as the index of the last visible slot, and stays 0 when no slot is visible.
            var currentPos = 0;
            for (var i = 0; i < icons.Length; ++i)
            {
                icons[i].SetEnabled(true);
                
                if (i < currentCharacters)
                {
                    icons[i].Show(CharacterIconItem.IconType.Enabled, false);
                    currentPos = i;
                }
                else
                {
                    if (i >= maxCharacters)
                    {
                        icons[i].SetEnabled(false);
                    }
                    else
                    {
                        icons[i].Show(CharacterIconItem.IconType.Disabled, false);
                        currentPos = i;
                    }

                }
            }

            // -1 means no bonus. A value of 1 gives the enabled look and any other value gives the
            // disabled look. For example, with maxCharacters 3 the last visible slot is 2, so icon
            // 3, hidden in the first pass, is re-enabled as the bonus. The bonus is skipped when
            // that index would fall outside the array.
            if (bonusCharacter != -1 && (currentPos + 1) < icons.Length)
            {
                icons[currentPos + 1].SetEnabled(true);
                if (bonusCharacter == 1)
                {
                    icons[currentPos + 1].Show(CharacterIconItem.IconType.Enabled, true);
                }
                else
                {
                    icons[currentPos + 1].Show(CharacterIconItem.IconType.Disabled, true);
                }
            }


            // Values 1 to 5 mark that many leading icons as debuffed, and any other value marks
            // none. The array must hold at least that many icons.
            if(debuffCharacter == 1)
            {
                icons[0].Show(CharacterIconItem.IconType.Debuffed, false);
            }

            if (debuffCharacter == 2)
            {
                icons[0].Show(CharacterIconItem.IconType.Debuffed, false);
                icons[1].Show(CharacterIconItem.IconType.Debuffed, false);
            }

            if (debuffCharacter == 3)
            {
                icons[0].Show(CharacterIconItem.IconType.Debuffed, false);
                icons[1].Show(CharacterIconItem.IconType.Debuffed, false);
                icons[2].Show(CharacterIconItem.IconType.Debuffed, false);
            }

            if (debuffCharacter == 4)
            {
                icons[0].Show(CharacterIconItem.IconType.Debuffed, false);
                icons[1].Show(CharacterIconItem.IconType.Debuffed, false);
                icons[2].Show(CharacterIconItem.IconType.Debuffed, false);
                icons[3].Show(CharacterIconItem.IconType.Debuffed, false);
            }

            if (debuffCharacter == 5)
            {
                icons[0].Show(CharacterIconItem.IconType.Debuffed, false);
                icons[1].Show(CharacterIconItem.IconType.Debuffed, false);
                icons[2].Show(CharacterIconItem.IconType.Debuffed, false);
                icons[3].Show(CharacterIconItem.IconType.Debuffed, false);
                icons[4].Show(CharacterIconItem.IconType.Debuffed, false);
            }

            

        }
    }
}
