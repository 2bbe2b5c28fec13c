/*
 * Empty UI controller component that marks a minimap object as an IUIController.
 */
using UnityEngine;

namespace ElveTro.Minimap
{
    using Common.UI;
    
    public class MinimapItem : MonoBehaviour, IUIController
    {
    }
}
