/*
 * Switches between two indicator objects so that, after either call, exactly one of them is
 * active.
 */
using UnityEngine;

public class ExchangeIndicatorControl : MonoBehaviour
{
    [SerializeField]
    private GameObject enabledIndicator;

    [SerializeField]
    private GameObject disabledIndicator;

    public void Enable()
    {
        enabledIndicator.SetActive(true);
        disabledIndicator.SetActive(false);
    }

    public void Disable()
    {
        enabledIndicator.SetActive(false);
        disabledIndicator.SetActive(true);
    }
}
