/*
 * A single resource entry with an icon and a count that starts hidden. SetInfo shows it and hides
 * the count text when count is -1. It colours the count red when has is false and otherwise
 * restores the colour captured in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElveTro.Gameplay.ResourceSystem.UI
{
    public class UIResourceItemView : MonoBehaviour
    {
        [SerializeField] private Image icon;
        [SerializeField] private Text count;
        private Color m_color;

        private void Awake()
        {
            // The colour is captured before any SetInfo call, so the red state can later be
            // undone.
            m_color = count.color;
            gameObject.SetActive(false);
        }

        public void SetInfo(int count, Sprite icon, bool has, bool isMissing, Sprite iconDisabled = null)
        {
            gameObject.SetActive(true);

            this.icon.sprite = icon;

            if (count == -1)
            {
                this.count.enabled = false;
            }
            else
            {
                this.count.enabled = true;
                this.count.text = count.ToString();
            }

            if (!has)
                this.count.color = Color.red;
            else
                this.count.color = m_color;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
