using UnityEngine;

/// <summary>
/// Holds three variant objects; Start does nothing with them yet.
/// </summary>
public class CopyrightVariants : MonoBehaviour
{
    [SerializeField]
    private GameObject elsaVikObject;

    [SerializeField]
    private GameObject ralsaTraObject;

    [SerializeField]
    private GameObject mitaViaObject;
    // Start is called before the first frame update
    private void Start()
    {
    }
}
