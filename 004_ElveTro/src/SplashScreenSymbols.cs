/*
 * Fetches its SpriteRenderer on Start; neither sprite field is read in this class.
 */
using UnityEngine;

public class SplashScreenSymbols : MonoBehaviour
{
    [SerializeField] private Sprite screenBFG;
    [SerializeField] private Sprite screenGH;

    void Start()
    {
        SpriteRenderer sr = gameObject.GetComponent<SpriteRenderer>();
    }

}
