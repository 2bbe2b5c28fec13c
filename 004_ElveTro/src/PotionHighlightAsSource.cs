/*
 * Collects the Give Resources of the objects listed in ExchangeWithChoice.SpecialList. On each
 * MissingResources event that shares a key with them, it broadcasts OnMissingResources down this
 * object's hierarchy. The broadcast carries whether the CharacterActivationProcessor reports that
 * activation is not possible.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ElveTro.Gameplay.ObjectBehaviourSystem;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.Gameplay.ObjectSystem.Mechanics;
using ElveTro.Gameplay.ResourceSystem;

[RequireComponent(typeof(ExchangeWithChoice))]
public class PotionHighlightAsSource : ObjectBehaviour {
	private List<ObjectResources> listOfGiveResources;
	public override void OnStart()
	{
		EM.StartListening(ResourceEventTypes.MissingResources, OnMissingResourcesProcess);
		listOfGiveResources = new List<ObjectResources>();
		// Ids are split on commas without trimming. Ids with no settings or no Give Resources
		// entry are skipped.
		var ids = GetComponent<ExchangeWithChoice>().SpecialList.Split(',').ToList();
		var settings = SGContainer.Get<ObjectSettings>();
		foreach(string id in ids)
		{
			var data = settings.Get(id);
			if (data != null)
			{
				var res = data["Give Resources"] as ObjectResources;
				if(res != null)
					listOfGiveResources.Add(res);
			}
		}
	}

	private void OnDestroy()
	{
		EM.StopListening(ResourceEventTypes.MissingResources, OnMissingResourcesProcess);
	}

	private void OnMissingResourcesProcess(object data)
	{
		if (data == null) return;
		var res = (ObjectResources) data;

		if(listOfGiveResources != null)
		{
			bool ResourceMissing = false;
			bool triggered = false;
			foreach (ObjectResources give in listOfGiveResources)
			{
				if (give != null)
				{
					// A give list matches when any of its keys is among the missing ones. With
					// several matches, ResourceMissing keeps the result of the last check.
					if (give.Keys.Any(x => res.ContainsKey(x))){
						var check = GetComponent<CharacterActivationProcessor>();
						if (check != null)
						{
							ResourceMissing = !check.CheckActivationPosibility();
						}

						triggered = true;
					}
				}
			}
			if (triggered)
			{
				// Nothing is sent unless some give list matched. Receivers are optional.
				gameObject.BroadcastMessage("OnMissingResources", ResourceMissing, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
