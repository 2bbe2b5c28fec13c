/*
 * A marker naming an AnimationStates member that Character parses when a unit arrives at its
 * target.
 */
using UnityEngine;

namespace ElveTro.Gameplay.CharacterSystem
{
    public class CharacterCustomActivationAnimation : MonoBehaviour
    {
        [SerializeField]
        public string animationName = "";
    }
}
