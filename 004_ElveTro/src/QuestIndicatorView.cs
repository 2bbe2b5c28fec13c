/*
 * Toggles a help indicator: ShowHelp turns it on only while no token is held, DisableHelp clears
 * the token and turns it off, and OnDestroy cancels any held token.
 */
using UnityEngine;
using ElveTro.Common.Times;
using ElveTro.Common.UI;

public class QuestIndicatorView : MonoBehaviour
{
    [SerializeField] private GameObject helpIndicator = default;
    
    private TimeActionAlterable token;

    private const int helpIndicatorShowingTime = 3;

    void OnDestroy()
    {
        if (token != null)
            token.Cancel();
    }
    
    public void ShowHelp()
    {
        if (token == null)
        {
            helpIndicator.SetActive(true);
        }
    }

    public void DisableHelp()
    {
        token = null;
        helpIndicator.SetActive(false);
    }
}
