/*
 * One side of the older dialogue window, made of an image and a text panel. SetDialogData sets
 * both and opens the panel, adding leading spaces before the text. SetMiniatureData sets only the
 * image and closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIDialoguePanel : MonoBehaviour
{
    [SerializeField]
    private Image characterImage;
    [SerializeField]
    private TextMeshProUGUI storyText;
    [SerializeField]
    private GameObject panelObject;

    public void SetDialogData(Sprite image, string characterName, string text)
    {
        characterImage.sprite = image;
        storyText.text = "      " + text;
        panelObject.SetActive(true);
    }

    public void SetMiniatureData(Sprite image, string characterName)
    {
        characterImage.sprite = image;
        this.HidePanel();
    }

    public void HidePanel()
    {
        panelObject.SetActive(false);
    }
}
