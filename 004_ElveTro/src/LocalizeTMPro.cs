/*
 * Sets textObject to the localized text for localizeTag each time the object is enabled and on
 * every LanguageChanged event, which it subscribes to in Awake; a null textObject is skipped.
 */
using UnityEngine;
using TMPro;

public class LocalizeTMPro : MonoBehaviour
{
    /// <summary>
    /// Локализуемый объект
    /// </summary>
    [SerializeField] public TMP_Text textObject;

    /// <summary>
    /// Тег локализации
    /// </summary>
    [SerializeField] public string localizeTag;

    private void Awake()
    {
        EM.StartListening(EventTypes.LanguageChanged, Localize);
    }

    public void Localize()
    {
        if (textObject != null)
        {
            textObject.text = Localization.Get(localizeTag);
        }
    }

    private void OnEnable()
    {
        if (textObject != null)
        {
            textObject.text = Localization.Get(localizeTag);
        }
    }
}
