/*
 * A scene singleton that spawns copies of a configured AnimatedSkinEnabler under its own
 * transform. The static ShowTooltip forwards to the shared instance, so it needs that instance to
 * exist in the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using ElveTro.Gameplay.Indicators;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.Gameplay.ResourceSystem;

namespace ElveTro.Gameplay.ObjectSystem.Mechanics
{
    public class AnimatedSkinEnablerManager : Common.Generic.SingleObjectInScene<AnimatedSkinEnablerManager>
    {
        [SerializeField]
        AnimatedSkinEnabler animatedSkinEnabler;

        public static void ShowTooltip(string resourceId, string count, Vector3 position)
        {
            instance._ShowTooltip(resourceId, count, position);
        }

        public void _ShowTooltip(string resourceId, string count, Vector3 position)
        {
            // Looks up the resource entry for the id from the settings container.
            var resourceSettings = SGContainer.Get<ResourceSettings>();
            var resource = resourceSettings.Get(resourceId);

            // The copy keeps the prefab's rotation, is placed at the given position and is
            // parented to this manager.
            var animatedSkinEnablerInstance = Instantiate(animatedSkinEnabler, position, animatedSkinEnabler.transform.rotation, gameObject.transform);
        }
    }
}
