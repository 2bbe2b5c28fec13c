/*
 * Shows one SpriteSwap icon per character slot: sprite 1 for filled slots, sprite 0 for empty
 * slots below the parent character's MaxCharacterIndex, and hidden beyond that.
 */
using UnityEngine;
using ElveTro.Gameplay.CharacterSystem;

namespace ElveTro.Gameplay.Indicators
{
    public class CharacterIconsIndicator : MonoBehaviour
    {
        [SerializeField] private SpriteSwap[] icons;
        /// <summary>
        /// Stays 1 when no CharacterBase is found in the parents on enable.
        /// </summary>
        private int maxCharacters = 1;

        private void OnEnable() {
            var character = GetComponentInParent<CharacterBase>();
            if(character != null)
                this.maxCharacters = character.MaxCharacterIndex;
        }

        /// <summary>
        /// For example, with 5 icons, max 3 and current 2: icons 0 and 1 get sprite 1, icon 2 gets
        /// sprite 0, and icons 3 and 4 are hidden.
        /// </summary>
        public void UpdateCharacters(int currentCharacters)
        {
            for (var i = 0; i < icons.Length; ++i)
            {
                icons[i].SetEnabled(true);
                
                if (i < currentCharacters)
                {
                    icons[i].Swap(1);
                }
                else
                {
                    if (i >= this.maxCharacters)
                    {
                        icons[i].SetEnabled(false);
                    }
                    else
                    {
                        icons[i].Swap(0);
                    }
                }
            }
        }
    }
}
