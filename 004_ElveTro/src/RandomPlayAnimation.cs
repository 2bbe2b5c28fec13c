/*
 * Sets the Animator's "start" trigger at random delays drawn from range. Each firing schedules the
 * next, so the animation repeats with no way to stop it.
 */
using UnityEngine;
using ElveTro.Common.Times;

public class RandomPlayAnimation : MonoBehaviour
{
    [SerializeField]
    private Vector2 range;

    Animator animator;
    
    void Awake()
    {
        animator = GetComponent<Animator>();
    }
    
    void Start()
    {
        StartRandomAnimation();
    }

    void StartRandomAnimation()
    {
        TimeManager.PutTimeAction(Random.Range(range.x, range.y), () =>
        {
            animator.SetTrigger("start");
            StartRandomAnimation();
        });
    }
}
