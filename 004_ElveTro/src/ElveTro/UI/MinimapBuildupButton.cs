using UnityEngine;
using UnityEngine.Events;
using ElveTro.Common.UI;
using static ElveTro.Common.UI.UIManager;

namespace ElveTro.UI
{
    public class MinimapBuildupButton : MonoBehaviour, IUIController
    {
        public Color mouseEnterColor = Color.gray;
        [SerializeField] private SpriteRenderer background;
        [SerializeField] public bool interactable = true;
        [SerializeField] public UnityEvent onClick;
        Vector3 mouseStartPos;

        public void ChangeColor(Color color)
        {
            background.color = color;
        }

        private void OnMouseEnter()
        {
            if (!interactable)
                return;
#if !UNITY_WEBGL || UNITY_EDITOR
            if (UIManager.IsPointerOverUIObject())
                return;
#endif
            if (UIManager.IsUIDialogVisible) return;

            ChangeColor(mouseEnterColor);
        }
        private void OnMouseExit()
        {
            if (!interactable)
                return;
            if (UIManager.IsUIDialogVisible) return;
            ChangeColor(Color.white);
        }
        private void OnMouseDown()
        {
            if (!interactable)
                return;
#if !UNITY_WEBGL || UNITY_EDITOR
            if (UIManager.IsPointerOverUIObject())
                return;
#endif
            mouseStartPos = Input.mousePosition;
            ChangeColor(Color.white);

        }

        private void OnMouseUpAsButton()
        {
            if (!interactable)
                return;
#if !UNITY_WEBGL || UNITY_EDITOR
            if (UIManager.IsPointerOverUIObject())
                return;
#endif
            if (mouseStartPos == Input.mousePosition)
            {
                onClick.Invoke();
                EM.Trigger(EventTypes.MinimapButtonBuildupClick);
            }
        }
    }
}
