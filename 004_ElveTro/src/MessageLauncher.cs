/*
 * Shows a localized message box whose header and content come from stored localization tags or
 * from tags passed in. On close it invokes onMessageClose, either as a short box or as a long one.
 */
using UnityEngine;
using UnityEngine.Events;
using ElveTro;
using ElveTro.Analytics;
using ElveTro.Analytics.Data.Events;
using ElveTro.Common;
using ElveTro.Common.UI;

public class MessageLauncher : MonoBehaviour
{
    [LocalizeTag]
    [SerializeField] private string header;
    [LocalizeTag]
    [SerializeField] private string content;
    [SerializeField] private UnityEvent onMessageClose;

    public void Show()
    {
        Show(header, content);
    }

    public void ShowLong()
    {
        ShowLong(header, content);
    }

    /// <summary>
    /// The arguments are tags, not display text; both are run through Localization.Get before
    /// display.
    /// </summary>
    public void Show(string text, string content)
    {
        MessageBox.Show(Localization.Get(text), Localization.Get(content), onMessageClose.Invoke);
    }

    public void ShowLong(string text, string content)
    {
        MessageBox.ShowLong(Localization.Get(text), Localization.Get(content), onMessageClose.Invoke);
    }
}
