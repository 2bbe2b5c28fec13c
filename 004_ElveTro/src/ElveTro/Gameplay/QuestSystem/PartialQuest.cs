/*
 * A quest split into a set number of parts. currentParts is a public field, so PartialQuestTrigger
 * can advance it and listeners can read it.
 */
using Newtonsoft.Json;
using UnityEngine;
using ElveTro.Common.Attributes;

namespace ElveTro.Gameplay.QuestSystem
{
    public class PartialQuest : Quest
    {
        [SerializeField] private int numberOfParts;

        public int currentParts;

        public int NumberOfParts => numberOfParts;
    }    
}
