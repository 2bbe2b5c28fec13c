/*
 * Makes the sprite flicker. After the start delay, it waits a random time from randomTimeInterval
 * and toggles the SpriteRenderer. It toggles the renderer back after duration and then schedules
 * the next wait. Disable cancels the pending wait through the stored time action, and Enable
 * starts a new chain.
 */
using UnityEngine;
using ElveTro.Common.Times;

[RequireComponent(typeof(Animator))]
public class BlinkingAnimation : MonoBehaviour
{
    [SerializeField]
    private float duration = 0.1f;
    
    [SerializeField]
    private float delay = 0.1f;
    
    [SerializeField]
    private Vector2 randomTimeInterval;

    private TimeActionAlterable timeAction;

    void Start()
    {
        Invoke("OnNextInterval", delay);
    }
    
    void OnNextInterval()
    {
        var timeInterval = Random.Range(randomTimeInterval.x, randomTimeInterval.y);

        // Each callback reschedules itself and overwrites timeAction, so Disable always cancels
        // the most recent wait.
        timeAction = TimeManager.PutTimeActionAlterable(timeInterval, () =>
        {
            var rndr = gameObject.GetComponent<SpriteRenderer>();
            rndr.enabled = !rndr.enabled;

            Invoke("ChangeState", duration);
            OnNextInterval();
        });
    }

    public void OnDestroy()
    {
        Disable();
    }

    public void Disable()
    {
        if (timeAction != null)
        {
            timeAction.Cancel();
        }
    }
    
    public void Enable()
    {
        OnNextInterval();
    }

    void ChangeState()
    {
        var rndr = gameObject.GetComponent<SpriteRenderer>();
        rndr.enabled = !rndr.enabled;
    }
}
