/*
 * Shows a world-space tooltip with the description while the mouse is over this object, placed
 * half the sprite's height above its position. Init sets the text and fires onNew when isNew is
 * true. Unity's mouse callbacks need a collider on the object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ElveTro.Common.UI;
using ElveTro.UI;

public class BonusObjectController : MonoBehaviour
{
    [SerializeField] private UnityEvent onNew;

    private SpriteRenderer spriteRenderer;
    private string description;

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void Init(string descr, bool isNew)
    {
        description = descr;

        if (isNew && onNew != null)
            onNew.Invoke();
    }

    private void OnMouseEnter()
    {
        // Hover is ignored while the pointer is over a UI element.
        if (UIManager.IsPointerOverUIObject()) return;

        TooltipText.ShowByWorld(new TooltipText.Data()
        {
            tooltip = description,
            transformData = new TooltipTransformData()
            {
                centerPosition = transform.position,
                offsetPosition = transform.position + new Vector3(0, spriteRenderer.bounds.size.y * 0.5f, 0)
            }
        });
    }

    private void OnMouseExit()
    {
        Tooltip<TooltipText>.ForceDeactivate();
    }
}
