/*
 * Plays named animation states on the Animator of the first ObjectTemplate found among this
 * object's children.
 */
using UnityEngine;

public class PlayAnimationFromController : MonoBehaviour
{
    Animator animator;
    
    // Use this for initialization
    void Awake()
    {
        animator = transform.GetComponentInChildren<ObjectTemplate>().GetComponent<Animator>();
    }

    public void StartAnimation(string name)
    {
        // Does nothing if no Animator was found there.
        animator?.Play(name);
    }
}
