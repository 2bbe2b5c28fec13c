using UnityEngine;
using ElveTro.Common.Generic;

namespace ElveTro.Gameplay.ResourceSystem.UI
{
    public class UIResourcesManager : SingleObjectInScene<UIResourcesManager>
    {
        [SerializeField] private UIResourcesView resourcesView;
        [SerializeField] private UIResourcesView specialResourcesView;
        
        /// <summary>
        /// The regular bar is checked first. A resource shown in both bars reports isSpecial as
        /// false.
        /// </summary>
        public static Vector3? GetResourcePosition(string resourceId, out bool isSpecial)
        {
            var result = instance.resourcesView.GetResourcePosition(resourceId);
            var result2 = instance.specialResourcesView.GetResourcePosition(resourceId);

            if (result.HasValue)
            {
                isSpecial = false;
                return result;
            }

            if (result2.HasValue)
            {
                isSpecial = true;
                return result2;
            }
            
            isSpecial = false;
            return null;
        }
    }
}
