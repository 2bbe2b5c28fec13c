/*
 * Shows a bar by writing a value clamped to 0..1 into the material's "_Progress" and activating
 * the object. Start hides the bar, so a ShowProgressBar call made before Start is undone.
 */
using UnityEngine;

namespace ElveTro.Gameplay.Indicators
{
    public class ProgressBarIndicator : MonoBehaviour
    {
        private Material material;
        private float value;
        private bool isActive;

        private void Awake()
        {
            material = GetComponent<SpriteRenderer>().material;
        }

        private void Start()
        {
            gameObject.SetActive(false);
        }

        public void ShowProgressBar(float progress)
        {
            gameObject.SetActive(true);
            // Writes only on change, after clamping; for example, -0.2 becomes 0.
            if (value != progress)
            {
                value = progress;
                if (value > 1f)
                    value = 1f;
                if (value < 0f)
                    value = 0f;
                material.SetFloat("_Progress", value);
            }
        }

        public void HideProgressBar()
        {
            // Hiding deactivates the object but keeps value, so showing the same progress again
            // skips the material write.
            isActive = false;
            gameObject.SetActive(false);
        }
    }
}
