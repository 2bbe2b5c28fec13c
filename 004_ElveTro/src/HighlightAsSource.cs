/*
 * Makes an object signal that it is a resource source when a MissingResources event names a
 * resource the object gives. It compares the missing keys with its "Give Resources" parameter. On
 * a match it broadcasts OnMissingResources with a flag saying whether character activation is
 * currently impossible. HighlightAsSourceEffect turns that flag into a normal or a red blink.
 */
using System.Linq;
using UnityEngine;
using ElveTro.Gameplay.ObjectBehaviourSystem;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.Gameplay.ResourceSystem;

[RequireComponent(typeof(ObjectControl))]
public class HighlightAsSource : ObjectBehaviour
{
    public override void OnStart()
    {
        EM.StartListening(ResourceEventTypes.MissingResources, OnMissingResourcesProcess);
    }

    private void OnDestroy()
    {
        EM.StopListening(ResourceEventTypes.MissingResources, OnMissingResourcesProcess);
    }

    private void OnMissingResourcesProcess(object data) 
    {
        if(data == null )
        {
            return;
        }

        var missingResources = (ObjectResources)data;
        // The as cast yields null when the parameter is not an ObjectResources, which skips the
        // highlight.
        ObjectResources resources = GetComponent<ObjectControl>().Params["Give Resources"] as ObjectResources;

        if(resources != null && resources.Keys.Any(x=>missingResources.ContainsKey(x)))
        {
            bool isBlocked = false;

            CharacterActivationProcessor characterActivation = GetComponent<CharacterActivationProcessor>();

            if (characterActivation != null)
            {
                // An object without a CharacterActivationProcessor is treated as not blocked.
                isBlocked = !characterActivation.CheckActivationPosibility();
            }

            gameObject.BroadcastMessage("OnMissingResources", isBlocked, SendMessageOptions.DontRequireReceiver);
        }
    }
}
