/*
 * Switches a sprite between its normal and debuffed look. Activating sets the default sprite's
 * alpha to 0 while keeping its RGB and shows the debuff object. Disabling restores alpha 1 and
 * hides the debuff object.
 */
using UnityEngine;

public class BadHarvestSkinControl : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer defaultSkin;

    [SerializeField]
    private SpriteRenderer debuffSkin;

    public void ActivateDebuff()
    {
        defaultSkin.color = new Color(defaultSkin.color.r, defaultSkin.color.g, defaultSkin.color.b, 0f);
        debuffSkin.gameObject.SetActive(true);
    }

    public void DisableDebuff()
    {
        defaultSkin.color = new Color(defaultSkin.color.r, defaultSkin.color.g, defaultSkin.color.b, 1f);
        debuffSkin.gameObject.SetActive(false);
    }
}
