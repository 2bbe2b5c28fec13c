using UnityEngine;

/// <summary>
/// Advances an animator float parameter through 0 to animationsCount - 1 and applies the next value
/// each time the state completes a loop.
/// </summary>
public class AnimationStateRandomize : StateMachineBehaviour
{
    public string parameter;

    public Vector2 rangeTime;

    public int animationsCount = 2;
    
    private float timer = 1;
    private float nextTime;

    private int nextState;

    public int stateProgress;
    
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateUpdate(animator, stateInfo, layerIndex);
        
        // normalizedTime keeps growing across loops, so comparing it with stateProgress detects
        // each new loop once; e.g. at 2.1 with stateProgress 2, the third loop has started. It
        // starts again at zero when the state is entered again, and so does the count.
        if (stateInfo.normalizedTime < stateProgress)
            stateProgress = 0;
        if (stateInfo.normalizedTime - stateProgress >= 1)
        {
            OnRestartAnimation(animator);
            stateProgress++;
        }
        
        // The index advances on a random timer but only takes effect at the next loop boundary.
        if (timer > nextTime)
        {
            nextTime = Random.Range(rangeTime.x, rangeTime.y);
            nextState++;
            if (nextState >= animationsCount)
            {
                nextState = 0;
            }

            timer = 0;
        }
        else
        {
            timer += Time.deltaTime;
        }
    }

    void OnRestartAnimation(Animator animator)
    {
        animator.SetFloat(this.parameter, nextState);
    }
}
