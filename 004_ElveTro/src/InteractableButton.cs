/*
 * Holds a button and sets its interactable flag on request; notInteractableInDemo is not read in
 * this class.
 */
using UnityEngine;
using UnityEngine.UI;
using ElveTro.Common.UI;
using ElveTro.UI;

public class InteractableButton : MonoBehaviour
{
    public Button button;
    public bool notInteractableInDemo;

    public void SwitchInteractable(bool value)
    {
        button.interactable = value;
    }

}
