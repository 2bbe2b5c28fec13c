/*
 * Base class for sprite buttons in the world. Unity's mouse callbacks swap the main sprite between
 * normal, hover and disabled icons, tint it when changeColor is set, and then call the subclass
 * hooks OnEnter, OnExit and OnDown. Unless disableBackground is set, Awake builds a child
 * SpriteRenderer whose background sprites follow the same states. The interactable setter applies
 * the normal or disabled look at once. While the button is not interactable, hover and click skip
 * their icon changes, but the hooks and the tint still run.
 */
using UnityEngine;


public abstract class WorldUIButton : MonoBehaviour
{
    [SerializeField]
    private bool _interactable;

    public bool interactable
    {
        get
        {
            return _interactable;
        }
        set
        {
            // Each icon is swapped only when that sprite and the renderer exist, but the flag is
            // stored either way.
            if (value)
            {
                if (normalIcon != null && spriteRenderer != null)
                {
                    spriteRenderer.sprite = normalIcon;
                    if (backgroundIcon != null)
                    {
                        backgroundIcon.sprite = normalIconBackground;
                    }
                }
            }
            else
            {
                if (disableIcon != null && spriteRenderer != null)
                {
                    spriteRenderer.sprite = disableIcon;
                    if (backgroundIcon != null)
                    {
                        backgroundIcon.sprite = disableIconBackground;
                    }
                }
            }
            _interactable = value;

        }
    }

    public Sprite disableIcon;
    public Sprite normalIcon;
    public Sprite hoverIcon;
    private GameObject backgroundIconObject;
    private SpriteRenderer backgroundIcon;

    public bool disableBackground;
    public bool changeColor;
    public bool changeLayer;

    Sprite disableIconBackground;
    Sprite normalIconBackground;
    Sprite hoverIconBackground;

    [SerializeField]
    private SpriteRenderer spriteRenderer;

    private void Awake()
    {
        // Replaces any renderer set in the inspector with the one on this object.
        spriteRenderer = GetComponent<SpriteRenderer>();

        if (changeLayer)
        {
            spriteRenderer.sortingLayerName = "SceneUI";
            spriteRenderer.sortingOrder = 21;
        }

        if (!disableBackground)
        {
            backgroundIconObject = new GameObject("Background Icon");
            backgroundIconObject.transform.SetParent(gameObject.transform, false);
            // The small z offset separates the background from the main sprite, which shares its
            // sorting order.
            backgroundIconObject.transform.localPosition = new Vector3(0, 0, 0.001f);
            backgroundIconObject.transform.localScale = new Vector3(1, 1, 1);
            backgroundIcon = backgroundIconObject.AddComponent(typeof(SpriteRenderer)) as SpriteRenderer;

            if (changeLayer)
            {
                backgroundIcon.sortingLayerName = "SceneUI";
                backgroundIcon.sortingOrder = 21;
            }
            
            normalIconBackground = ImageBuffer.GetSprite("radial_menu/potion_default");
            hoverIconBackground = ImageBuffer.GetSprite("radial_menu/potion_active");
            disableIconBackground = ImageBuffer.GetSprite("radial_menu/potion_disable"); 

            backgroundIcon.sprite = normalIconBackground;
        }
    }

    private void OnMouseEnter()
    {
        if (changeColor)
        {
            // The hover tint is 0.8 grey, and it goes back to white on exit and on click.
            spriteRenderer.color = new Color(0.8f, 0.8f, 0.8f);
        }
        OnEnter();

        if (!interactable)
        {
            return;
        }
        if (hoverIcon != null)
        {
            spriteRenderer.sprite = hoverIcon;
            if (!disableBackground)
            {
                backgroundIcon.sprite = hoverIconBackground;
            }
        }

    }

    private void OnMouseExit()
    {
        if (changeColor)
        {
            spriteRenderer.color = new Color(1, 1, 1);
        }
        OnExit();
        if (!disableBackground)
        {
            // Only the hover background is reverted here, so a disabled background set by
            // interactable stays in place.
            if (backgroundIcon?.sprite == hoverIconBackground)
            {
                backgroundIcon.sprite = normalIconBackground;
            }
        }

        if (!interactable)
        {
            return;
        }
        if (normalIcon != null)
        {
            spriteRenderer.sprite = normalIcon;
            if (!disableBackground)
            {
                backgroundIcon.sprite = normalIconBackground;
            }
        }
    }

    private void OnMouseDown()
    {
        if (changeColor)
        {
            spriteRenderer.color = new Color(1, 1, 1);
        }
        OnDown();
        if (!disableBackground)
        {
            if (backgroundIcon?.sprite == hoverIconBackground)
            {
                backgroundIcon.sprite = normalIconBackground;
            }
        }

        if (!interactable)
        {
            return;
        }
        // After a click the normal icon comes back, even while the pointer is still over the
        // button.
        if (normalIcon != null)
        {
            spriteRenderer.sprite = normalIcon;
            if (!disableBackground)
            {
                backgroundIcon.sprite = normalIconBackground;
            }
        }
    }

    protected abstract void OnEnter();
    protected abstract void OnExit();
    protected abstract void OnDown();
}
