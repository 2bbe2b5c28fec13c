/*
 * Deactivates its GameObject as soon as it wakes, so it starts hidden.
 */
using UnityEngine;

public class DisableOnCE : MonoBehaviour
{
    void Awake()
    {
        gameObject.SetActive(false);
    }
}
