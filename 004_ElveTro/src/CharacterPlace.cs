using UnityEngine;

/// <summary>
/// Empty component; it has no behaviour of its own.
/// </summary>
public class CharacterPlace : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
