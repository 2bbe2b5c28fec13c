/*
 * Sets the Animator's WAIT trigger again and again at random intervals from randomTimeInterval,
 * with each firing scheduling the next. Disable cancels the pending interval.
 */
using UnityEngine;
using ElveTro.Common.Times;
using ElveTro.Animation;

[RequireComponent(typeof(Animator))]
public class ChangeAnimationStateByInterval : MonoBehaviour
{
    [SerializeField]
    private Vector2 randomTimeInterval;

    private TimeActionAlterable timeAction;

    void Start()
    {
        OnNextInterval();
    }
    
    void OnNextInterval()
    {
        var timeInterval = Random.Range(randomTimeInterval.x, randomTimeInterval.y);

        timeAction = TimeManager.PutTimeActionAlterable(timeInterval, () =>
        {
            var animator = GetComponent<Animator>();
            // If the Animator is gone when the timer fires, nothing is rescheduled and the chain
            // ends.
            if (animator != null)
            {
                animator.SetTrigger(AnimationTriggers.WAIT);
                OnNextInterval();
            }
        });
    }

    public void OnDestroy()
    {
        Disable();
    }

    public void Disable()
    {
        // The check covers a Disable or OnDestroy call made before any interval was scheduled.
        if (timeAction != null)
        {
            timeAction.Cancel();
        }
    }
    
    public void Enable()
    {
        OnNextInterval();
    }
}
