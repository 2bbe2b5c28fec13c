/*
 * Turns every direct child GameObject on or off; grandchildren keep their own active flag.
 */
using UnityEngine;

public class MultipleObjectEnabler : MonoBehaviour
{
    public void Enable()
    {
        foreach (Transform t in transform)
        {
            t.gameObject.SetActive(true);
        }
    }

    public void Disable()
    {
        foreach (Transform t in transform)
        {
            t.gameObject.SetActive(false);
        }
    }
}
