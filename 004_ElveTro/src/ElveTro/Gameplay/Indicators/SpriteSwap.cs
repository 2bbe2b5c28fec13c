/*
 * Sets or toggles the sibling SpriteRenderer's sprite by index into a serialized array;
 * RequireComponent makes sure the renderer exists.
 */
using UnityEngine;

namespace ElveTro.Gameplay.Indicators
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class SpriteSwap : MonoBehaviour
    {   
        [SerializeField] private Sprite[] sprites;

        /// <summary>
        /// index must be within sprites. The renderer is looked up again on every call.
        /// </summary>
        public void Swap(int index)
        {
            GetComponent<SpriteRenderer>().sprite = sprites[index];
        }

        public void SetEnabled(bool enabled)
        {
            GetComponent<SpriteRenderer>().enabled = enabled;
        }
    }
}
