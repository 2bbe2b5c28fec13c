using UnityEngine;
using ElveTro.Common.UI;
using ElveTro.Cutscene;

using static ElveTro.Common.UI.UIManager;

namespace ElveTro.UI
{
    public class CutsceneItemUIController : MonoBehaviour, IUIController
    {
        public Color mouseEnterColor = Color.gray;
        [SerializeField] private string cutsceneKey;        
        [SerializeField] private SpriteRenderer background;        
        [SerializeField] private bool blockIfMinimapVisible;        
        Vector3 mouseStartPos;

        private void ChangeColor(Color color)
        {
            background.color = color;
        }

        private void OnMouseEnter()
        {
#if !UNITY_WEBGL || UNITY_EDITOR
            if (UIManager.IsPointerOverUIObject())
                return;
#endif
            if (UIManager.IsUIDialogVisible) return;

            if (UIManager.IsBlockedOnMap) return;

            ChangeColor(mouseEnterColor);
        }
        private void OnMouseExit()
        {
            if (UIManager.IsUIDialogVisible) return;
            if (UIManager.IsBlockedOnMap) return;
            ChangeColor(Color.white);
        }
        private void OnMouseDown()
        {
#if !UNITY_WEBGL || UNITY_EDITOR
            if (UIManager.IsPointerOverUIObject())
                return;
#endif
            if (UIManager.IsBlockedOnMap) return;
            mouseStartPos = Input.mousePosition;
            ChangeColor(Color.white);
        }

        private void OnMouseUpAsButton()
        {
#if !UNITY_WEBGL || UNITY_EDITOR
            if (UIManager.IsPointerOverUIObject())
                return;
#endif
            if (UIManager.IsUIDialogVisible)
                return;
            if (UIManager.IsBlockedOnMap) return;
            if (mouseStartPos == Input.mousePosition)
            {
                EM.Trigger(EventTypes.CutsceneIconClick);
                CutsceneSystem.ShowOnMap(cutsceneKey, true, true);
            }
        }
    }
}
