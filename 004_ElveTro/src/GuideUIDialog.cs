/*
 * Pages through guide sprites. Init sets the sprite list and page count, the page selector's
 * change event swaps the shown sprite, and enabling the dialog jumps to page 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElveTro.Common.UI;

public class GuideUIDialog : UIDialog
{
    [SerializeField] private Button hintButton;
    [SerializeField] private Image image;
    [SerializeField] private PageSelectorControl pageSelector;
    private List<Sprite> sprites;
    public override string DialogId => "Guide";

    protected override void Start()
    {
        base.Start();
        pageSelector.onPageChanged.AddListener(OnPageChanged);
    }

    public void Init(List<Sprite> images)
    {
        sprites = images;
        pageSelector.SetPageCount(sprites.Count);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // This reads sprites.Count, so Init must run before the dialog is enabled.
        // GuideUIController.Show keeps that order.
        OnPageChanged(0);
    }

    private void OnPageChanged(int index)
    {
        // An index past the list leaves the current sprite in place.
        if (index < sprites.Count)
        {
            image.sprite = sprites[index];
        }
    }

    public override void Close()
    {
        base.Close();
        // Closing makes the hint button clickable again.
        hintButton.interactable = true;
    }
}
