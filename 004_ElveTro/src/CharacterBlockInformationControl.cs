/*
 * Shows an arrow indicator whenever an OnBlocked message arrives and hides it after duration
 * seconds. A repeated message cancels the pending hide, so the countdown restarts from the latest
 * message.
 */
using UnityEngine;
using ElveTro.Common.Times;

public class CharacterBlockInformationControl : MonoBehaviour
{
    [SerializeField]
    private GameObject arrowIndicatorObj;

    [SerializeField]
    private float duration = 3f;

    private TimeActionAlterable timeActionAlterable;
    void OnBlocked()
    {
        if(timeActionAlterable != null)
        {
            timeActionAlterable.Cancel();
        }

        arrowIndicatorObj.SetActive(true);

        timeActionAlterable = TimeManager.PutTimeActionAlterable(duration, () =>
        {
            arrowIndicatorObj.SetActive(false);
        });
    }
}
