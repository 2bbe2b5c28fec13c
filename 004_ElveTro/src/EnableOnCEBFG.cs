/*
 * Deactivates its own game object as soon as it awakes, unconditionally.
 */
using UnityEngine;

public class EnableOnCEBFG : MonoBehaviour
{

    private void Awake()
    {
        gameObject.SetActive(false);
    }

}
