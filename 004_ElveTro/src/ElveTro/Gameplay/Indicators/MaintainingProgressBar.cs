/*
 * Drives the "_Progress" float on this object's SpriteRenderer material with a value clamped to
 * 0..1. The material is fetched on first use because Awake does nothing.
 */
using UnityEngine;

namespace ElveTro.Gameplay.Indicators
{
    public class MaintainingProgressBar : MonoBehaviour
    {

        private Material material;
        private float value;
        private bool isActive;

        private void Awake()
        {
        }

        public void SetPercent(float percent)
        {
            if (this.material == null)
                this.material = GetComponent<SpriteRenderer>().material;

            gameObject.SetActive(true);
            // The clamped value is written to the material only when it differs from the stored
            // one, for example 1.4 is stored and written as 1.
            if (value != percent)
            {
                value = percent;
                if (value > 1f)
                    value = 1f;
                if (value < 0f)
                    value = 0f;
                material.SetFloat("_Progress", value);
            }
        }

        public float GetPercent()
        {
            return this.value;
        }

        /// <summary>
        /// Writes 0 to the material but leaves value unchanged, so GetPercent still returns the
        /// earlier value.
        /// </summary>
        public void SetZero()
        {
            if (this.material == null)
                this.material = GetComponent<SpriteRenderer>().material;

            material.SetFloat("_Progress", 0f);
        }
        
    }
}
