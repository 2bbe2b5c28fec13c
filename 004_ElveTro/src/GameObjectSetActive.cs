/*
 * Wraps GameObject.SetActive in a public method that takes the desired active flag.
 */
using UnityEngine;

public class GameObjectSetActive : MonoBehaviour
{
    public void SetGameObjectActive(bool activeSelf)
    {
        gameObject.SetActive(activeSelf);
    }
}
