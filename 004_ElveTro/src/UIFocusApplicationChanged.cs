/*
 * Opens the menu dialog when the application loses focus and toggles it with Escape, but opens it
 * only while no other dialog is visible and the load window is hidden.
 */
using UnityEngine;
using ElveTro.Common.UI;
using ElveTro.UI;

public class UIFocusApplicationChanged : MonoBehaviour
{
    private void OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus)
        {
            if (!UIManager.IsUIDialogVisible && !LoadWindow.IsDisplayed)
            {
                UIManager.GetController<MenuDialog>().Show(null);
            }
        }
    }
    
    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            var controller = UIManager.GetController<MenuDialog>();
            
            if (!UIManager.IsUIDialogVisible && 
                !LoadWindow.IsDisplayed &&
                !controller.isActiveAndEnabled)
            {
                controller.Show(null);
            }
            else
            {
                // In every other case the menu is hidden, including when a different dialog is
                // visible.
                controller.gameObject.SetActive(false);
            }
        }

    }
}
