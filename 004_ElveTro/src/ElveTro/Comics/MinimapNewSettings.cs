/*
 * Editor-creatable asset holding page costs, registered as a container object.
 */
using UnityEngine;

namespace ElveTro.Comics
{
    [CreateAssetMenu(fileName = "MinimapNewSettings", menuName = "ZENRITRO Engine/Minimap New Settings")]
    public class MinimapNewSettings: ScriptableObject, SYROVIO.Container.IContainerObject
    {
        public int[] pageCosts;
    }
}
