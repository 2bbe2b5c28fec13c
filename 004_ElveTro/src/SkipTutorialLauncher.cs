/*
 * Opens the SkipTutorialWindow controller, passing the onClose field as its close callback.
 */
using UnityEngine;
using ElveTro.Common.UI;
using ElveTro.UI;

public class SkipTutorialLauncher : MonoBehaviour
{
    [SerializeField] private System.Action onClose;

    public void Show()
    {
        UIManager.GetController<SkipTutorialWindow>().Show(onClose);
    }
}
