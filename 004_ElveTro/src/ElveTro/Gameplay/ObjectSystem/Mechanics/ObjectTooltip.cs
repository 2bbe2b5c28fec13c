/*
 * Holds a tooltip's count text and icon, and destroys its own game object after the time given to
 * Init.
 */
using TMPro;
using UnityEngine;

namespace ElveTro.Gameplay.ObjectSystem.Mechanics
{
    public class ObjectTooltip : MonoBehaviour
    {
        [SerializeField]
        public TextMeshPro resourceCount;
        [SerializeField]
        public SpriteRenderer resourceIcon;

        public void Init(float time)
        {
            Destroy(gameObject, time);
        }
    }
}
