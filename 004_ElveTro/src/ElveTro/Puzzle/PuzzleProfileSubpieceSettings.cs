/*
 * Saved collected subpiece indexes, read by the puzzle bar, the puzzle hint gate and
 * PazzlesTrainingInvoker.
 */
using System.Collections.Generic;
using Newtonsoft.Json;


namespace ElveTro.Puzzle
{
    using Common.Profile;
    using Common;

    public class PuzzleProfileSubpieceSettings : IProfileData
    {
        public string ModuleName => nameof(PuzzleProfileSubpieceSettings);

        [JsonProperty]
        public List<int> collectPieces = new List<int>();
    }
}
