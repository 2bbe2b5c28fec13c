/*
 * Holds one inspector flag, flipMenu, for a construction's radial menu.
 */
using UnityEngine;

namespace ElveTro.Gameplay.ObjectSystem.Mechanics
{
    public class ConstructionFlipRadialMenu : MonoBehaviour
    {
        [SerializeField] public bool flipMenu;
    }
}
