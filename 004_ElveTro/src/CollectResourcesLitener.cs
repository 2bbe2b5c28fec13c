/*
 * Feeds each received resource event to the collect-resources quests that are neither complete nor
 * inactive. The quest list is snapshotted once in Start, so it only holds the quests present in
 * QuestSystem.Quests at that moment.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ElveTro.Gameplay.QuestSystem;
using Quest = ElveTro.Gameplay.QuestSystem.Quest;
using ElveTro.Gameplay.ResourceSystem;

public class CollectResourcesLitener : MonoBehaviour
{
	private List<CollectResourcesQuest> collectQuests;

	// Use this for initialization
	void Start ()
	{
		EM.StartListening(ResourceEventTypes.Recieve, OnResourcesRecieved);
		collectQuests = QuestSystem.Quests.Where((x) => x is CollectResourcesQuest).Select(x => x as CollectResourcesQuest).ToList();
	}

	private void OnResourcesRecieved(object data)
	{
		// Payloads that are not ObjectResources are ignored.
		var res = data as ObjectResources;
		if (res != null)
		{
			foreach(CollectResourcesQuest quest in collectQuests.Where(x => x.State != Quest.States.Complete && x.State!= Quest.States.Inactive))
			{
				quest.AddResources(res);
			}
		}
	}
}
