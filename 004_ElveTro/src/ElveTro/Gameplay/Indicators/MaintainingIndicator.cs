/*
 * Shows a whole-number percent on a TextMesh as, for example, "42%", and remembers the last value
 * set.
 */
using UnityEngine;

namespace ElveTro.Gameplay.Indicators
{
    public class MaintainingIndicator : MonoBehaviour
    {
        [SerializeField] private TextMesh text;
        private int percent;

        public void SetPercent(int _percent)
        {
            text.text = string.Format("{0}%", _percent);
            this.percent = _percent;
        }

        public int GetPercent()
        {
            return this.percent;
        }

        /// <summary>
        /// Changes only the text; GetPercent still returns the value from the last SetPercent.
        /// </summary>
        public void SetZero()
        {
            text.text = "0%";
        }
    }
}
