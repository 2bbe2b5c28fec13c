/*
 * Screenshot thumbnail that turns grey on hover. On press it shows its maximized view and hides
 * the button, and a tenth of a second later it tells ServeyUICntroller that a miniature was
 * selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ElveTro.Survey
{
	using Common.UI;
    public class ScreenShortItemUIController : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler, IPointerExitHandler
    {
        [SerializeField] Image miniatureImage;
        [SerializeField] GameObject maximizeObject;
        [SerializeField] GameObject button;
        public void OnPointerDown(PointerEventData eventData)
        {
            maximizeObject.gameObject.SetActive(true);
            button.gameObject.SetActive(false);
            // Invoke finds the method by its name string, so renaming OnSelect breaks this call
            // without a compile error.
            Invoke("OnSelect", 0.1f);
        }
        private void OnSelect()
        {
            UIManager.GetController<ServeyUICntroller>().OnSelectMiniature();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            miniatureImage.color = Color.gray;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            miniatureImage.color = Color.white;
        }
    }
         
}
