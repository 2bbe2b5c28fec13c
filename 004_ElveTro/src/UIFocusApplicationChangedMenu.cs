/*
 * Turns focus changes into events: AppFocusOff when focus is lost, and on regaining focus
 * AppFocusOn if the menu dialog is not active, otherwise AppFocusOnMusic.
 */
using UnityEngine;
using ElveTro.Common.UI;
using ElveTro.UI;

public class UIFocusApplicationChangedMenu : MonoBehaviour
{
    private void OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus)
        {
            EM.Trigger(EventTypes.AppFocusOff);
        }
        else 
        {
            if (!UIManager.GetController<MenuDialog>().isActiveAndEnabled)
            {
                EM.Trigger(EventTypes.AppFocusOn);
            }
            else
            {
                EM.Trigger(EventTypes.AppFocusOnMusic);
            }
        }
    }
}
