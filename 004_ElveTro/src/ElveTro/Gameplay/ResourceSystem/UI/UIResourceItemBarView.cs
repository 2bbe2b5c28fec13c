/*
 * One slot of a resource bar, with an icon, a count text and a "+N" gain label. SetInfo makes the
 * slot visible. When the count rose since the last call, it writes the difference to the gain
 * label and fires the OnGiveResources animator trigger, leaving the count text as it was.
 * Otherwise it writes the new count at once through ApplyTextCount. The named overload also stores
 * the value in UIResourcesView's dictionary and sets resName, which the views use to find this
 * slot.
 */
using UnityEngine;
using UnityEngine.UI;
using ElveTro.Common.Attributes;

namespace ElveTro.Gameplay.ResourceSystem.UI
{
    [RequireComponent(typeof(Animator))]
    public class UIResourceItemBarView : MonoBehaviour
    {
        [SerializeField] private Image icon;
        [SerializeField] private Text countText;
        [SerializeField] private Text plusCountText;
        private int m_count;

        [ReadOnlyInInspector] public string resName = "";

        public void SetInfo(int count, Sprite sprite, string _name)
        {
            SetInfo(count, sprite);

            UIResourcesView.SetResourceInDict(_name, count);
            
            this.resName = _name;
        }

        public void SetInfo(int count, Sprite sprite)
        {
            gameObject.SetActive(true);
            
            icon.sprite = sprite;
            
            // m_count starts at 0, so the first positive count also plays the gain animation:
            // going from 0 to 12 shows +12.
            if (count > m_count)
            {
                plusCountText.text = $"+{count - m_count}";
                m_count = count;
                
                GetComponent<Animator>().SetTrigger("OnGiveResources");
            }
            else
            {
                m_count = count;
                ApplyTextCount();
            }
        }

        public void ApplyTextCount()
        {
            countText.text = m_count.ToString();
        }
        
        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public Color GetColor()
        {
            return icon.color;
        }

        public void SetColor(Color color)
        {
            icon.color = color;
        }

    }
}
