/*
 * Activates every ObjectControl on this object and its children, inactive ones included, and plays
 * the enable effect of each one's Collect or Exchange component when present.
 */
using UnityEngine;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.Gameplay.ObjectSystem.Mechanics;


public class HoverMultipleObjectEnabler : MonoBehaviour
{
    public void Enable()
    {
        var childObjs = GetComponentsInChildren<ObjectControl>(true);

        foreach (var childObj in childObjs)
        {
            childObj.gameObject.SetActive(true);

            Collect collect = childObj.GetComponent<Collect>();
            Exchange exchange = childObj.GetComponent<Exchange>();

            if (collect != null)
            {
                collect.ShowEnableEffect();
            }

            if (exchange != null)
            {
                exchange.ShowEnableEffect();
            }
        }
    }
}
