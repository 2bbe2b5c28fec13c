/*
 * Saved common puzzle progress: complete piece indexes plus tutorial and map-training flags,
 * serialized as JSON fields.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ElveTro.Puzzle
{
    using Common.Profile;

    public class PuzzleProfileSettings :IProfileData
    {
        public string ModuleName => nameof(PuzzleProfileSettings);

        /// <summary>
        /// Complete piece indexes added by PuzzleBarView.AddCompletePiece; index 0 blocks the
        /// puzzle hint in TrainingSystem.
        /// </summary>
        [JsonProperty]
        public List<int> collectPieces = new List<int>();
        [JsonProperty]
        public List<int> pieces = new List<int>();
        [JsonProperty]
        public bool isTutorialComplete = false;
        [JsonProperty]
        public bool isComplete = false;
        /// <summary>
        /// Set by PazzlesTrainingInvoker when it starts the map training, so that training runs
        /// once.
        /// </summary>
        [JsonProperty]
        public bool isTrainingOnMapComplite = false;
    }
}
