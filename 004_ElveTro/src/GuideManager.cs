/*
 * On Start, hands the serialized guide sprites to the GuideUIController to show, or hides the
 * guide when the list is null (an empty list is still shown).
 */
using System.Collections.Generic;
using UnityEngine;
using ElveTro.Common.UI;

public class GuideManager : MonoBehaviour
{
	[SerializeField] private List<Sprite> images;

    void Start ()
    {
	    var guideUIController = UIManager.GetController<GuideUIController>();
	    if (images != null)
	    {
		    guideUIController.Show(images);
	    }
	    else
	    {
		    guideUIController.Hide();
	    }
    }
}
