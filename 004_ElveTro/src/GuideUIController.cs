/*
 * Loads the sprites into the guide dialog and activates the guide UI before raising GuideShown.
 * Hide only deactivates it and raises no event.
 */
using System.Collections.Generic;
using UnityEngine;
using ElveTro.Common.UI;

public class GuideUIController : MonoBehaviour, IUIController
{
    [SerializeField] private GuideUIDialog guideDialog;
	
    public void Show(List<Sprite> guideData)
    {
        guideDialog.Init(guideData);
        gameObject.SetActive(true);
        EM.Trigger(EventTypes.GuideShown);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
