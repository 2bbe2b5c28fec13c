/*
 * Shows or hides the selectable parts of every ObjectControl under this object, inactive ones
 * included. For each control with a Template, Enable and Disable set the alpha of the
 * SelectionIndicator colours and of its sprite to 1 or 0. They also switch the template's
 * BoxCollider2D and PolygonCollider2D on or off. The two methods mirror each other and differ only
 * in those values.
 */
using UnityEngine;
using ElveTro.Gameplay.Indicators;
using ElveTro.Gameplay.ObjectSystem;

public class MultipleSelectionAndColliderEnabler : MonoBehaviour
{
    public void Enable()
    {
        var objectControls = GetComponentsInChildren<ObjectControl>(true);

        for (int i = 0; i < objectControls.Length; i++)
        {
            var template = objectControls[i].Template;
            // Controls without a Template are skipped entirely, their selection indicator
            // included.
            if (template != null)
            {
                var boxCollider = template.GetComponent<BoxCollider2D>();
                var polygonCollider = template.GetComponent<PolygonCollider2D>();
                // The indicator is searched under the control itself, not under the template; true
                // also finds inactive indicators.
                var selection = objectControls[i].GetComponentInChildren<SelectionIndicator>(true);

                if (selection != null)
                {
                    // Only the alpha changes and RGB is kept, so repeated calls toggle visibility
                    // without altering the tint. The sprite takes the normal colour.
                    var setupColor = new Color(selection.normalColor.r, selection.normalColor.g, selection.normalColor.b, 1);
                    selection.blockedColor = new Color(selection.blockedColor.r, selection.blockedColor.g, selection.blockedColor.b, 1);
                    selection.normalColor = setupColor;
                    selection.gameObject.GetComponent<SpriteRenderer>().color = setupColor;
                }

                if (boxCollider != null)
                    boxCollider.enabled = true;

                if (polygonCollider != null)
                    polygonCollider.enabled = true;
            }
        }
    }

    public void Disable()
    {
        var objectControls = GetComponentsInChildren<ObjectControl>(true);

        for (int i = 0; i < objectControls.Length; i++)
        {
            var template = objectControls[i].Template;
            if (template != null)
            {
                var boxCollider = template.GetComponent<BoxCollider2D>();
                var polygonCollider = template.GetComponent<PolygonCollider2D>();
                var selection = objectControls[i].GetComponentInChildren<SelectionIndicator>(true);
                
                if (selection != null)
                {
                    // Alpha 0 hides the indicator while keeping its colours, so Enable can restore
                    // them with alpha 1.
                    var setupColor = new Color(selection.normalColor.r, selection.normalColor.g, selection.normalColor.b, 0);
                    selection.blockedColor = new Color(selection.blockedColor.r, selection.blockedColor.g, selection.blockedColor.b, 0);
                    selection.normalColor = setupColor;
                    selection.gameObject.GetComponent<SpriteRenderer>().color = setupColor;
                }

                if (boxCollider != null)
                    boxCollider.enabled = false;

                if (polygonCollider != null)
                    polygonCollider.enabled = false;
            }
        }
    }
}
