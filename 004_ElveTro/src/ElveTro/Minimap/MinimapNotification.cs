/*
 * Empty MonoBehaviour that only marks its object as an IUIController.
 */
using UnityEngine;
using ElveTro.Common.UI;

namespace ElveTro.Minimap
{
    public class MinimapNotification : MonoBehaviour, IUIController
    {
    }
}
