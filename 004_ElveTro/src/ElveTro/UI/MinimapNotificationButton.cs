/*
 * An empty component that only marks its object as a UI controller.
 */
using UnityEngine;
using ElveTro.Common.Profile;
using ElveTro.Common.UI;
using static ElveTro.Common.UI.UIManager;

namespace ElveTro.UI
{
    public class MinimapNotificationButton : MonoBehaviour, IUIController
    {
        
    }
}
