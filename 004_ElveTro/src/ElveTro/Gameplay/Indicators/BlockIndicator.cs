/*
 * Declares an empty component with no fields or behaviour of its own.
 */
namespace ElveTro.Gameplay.Indicators
{
    using UnityEngine;

    public class BlockIndicator : MonoBehaviour
    {
    }
}
