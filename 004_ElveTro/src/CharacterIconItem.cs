/*
 * Drives a character icon through the SpriteSwap on the same object, choosing the sprite by
 * IconType and toggling a separate bonus marker. Both public methods catch any exception, such as
 * a missing SpriteSwap or an unassigned bonusIcon, and log a warning instead of throwing.
 */
using UnityEngine;
using ElveTro.Gameplay.Indicators;

public class CharacterIconItem : MonoBehaviour
{
    /// <summary>
    /// The enum values are used as SpriteSwap indices: Disabled 0, Enabled 1, Debuffed 2. The
    /// SpriteSwap's sprite order must match.
    /// </summary>
    public enum IconType
    {
        Disabled,
        Enabled,
        Debuffed
    }

    private SpriteSwap icon;

    [SerializeField]
    private SpriteRenderer bonusIcon;

    private void Awake()
    {
        icon = GetComponent<SpriteSwap>();
    }

    public void SetEnabled(bool enabled)
    {
        try
        {
            icon.SetEnabled(enabled);

            // Disabling also hides the bonus marker. Enabling leaves the marker unchanged until
            // Show sets it.
            if (!enabled)
            {
                bonusIcon.enabled = false;
            }
        }
        catch
        {
            Debug.LogWarning("Couldn't update character icons!");
        }
    }

    public void Show(IconType type, bool isBonus)
    {
        try
        {
            switch (type)
            {
                case IconType.Enabled:
                    icon.Swap((int)IconType.Enabled);
                    break;
                case IconType.Disabled:
                    icon.Swap((int)IconType.Disabled);
                    break;
                case IconType.Debuffed:
                    icon.Swap((int)IconType.Debuffed);
                    break;
            }

            bonusIcon.enabled = isBonus;
        }
        catch
        {
            Debug.LogWarning("Couldn't update character icons!");
        }
    }
}
