using UnityEngine;

/// <summary>
/// After delay seconds from Start, sets this object's active state to isActive; with isActive false
/// it hides itself.
/// </summary>
public class SetActiveAfterTime : MonoBehaviour
{
    [SerializeField]
    private float delay;

    [SerializeField]
    private bool isActive;

    // Start is called before the first frame update
    void Start()
    {
        Invoke("SetActive", delay);
    }

    private void SetActive()
    {
        gameObject.SetActive(isActive);
    }
}
