/*
 * Finds a resource's slot on screen across the normal and special resource bars.
 * GetResourcePosition asks both views and prefers the normal bar when both match, reporting
 * through isSpecial which bar answered. When neither bar has a slot named after the resource, it
 * returns null with isSpecial false.
 */
using UnityEngine;
using ElveTro.Common.Generic;

namespace ElveTro.Gameplay.ResourceSystem.UI
{
    public class UIResourcesManager : SingleObjectInScene<UIResourcesManager>
    {
        [SerializeField] private UIResourcesView resourcesView;
        [SerializeField] private UIResourcesView specialResourcesView;
        
        public static Vector3? GetResourcePosition(string resourceId, out bool isSpecial)
        {
            var position = instance.resourcesView.GetResourcePosition(resourceId);
            var specialPosition = instance.specialResourcesView.GetResourcePosition(resourceId);

            if (position.HasValue)
            {
                isSpecial = false;
                return position;
            }

            if (specialPosition.HasValue)
            {
                isSpecial = true;
                return specialPosition;
            }
            
            isSpecial = false;
            return null;
        }
    }
}
