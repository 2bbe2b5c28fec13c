/*
 * Integer identifiers for quest events, kept as constants so the code that raises an event and the
 * code that handles it compare the same numbers.
 */
using SYROVIO.Common;
using UnityEngine;

namespace ElveTro.Gameplay.QuestSystem
{
    public static class QuestEventTypes
    {
        /// <summary>
        /// The seven values are consecutive; keep any new one distinct.
        /// </summary>
        public const int QuestComplete = 8193;
        public const int AllQuestComplete = 8194;
        public const int QuestsUpdate = 8195;
        public const int PartialQuestUpdate = 8196;
        public const int CollectResourcesQuestUpdate = 8197;
        public const int QuestPointerEnter = 8198;
        public const int QuestPointerExit = 8199;
    }
}
