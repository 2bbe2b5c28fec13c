namespace ElveTro.Puzzle
{
    /// <summary>
    /// Session flag of the puzzle: set on the first puzzle pickup, read and cleared by the map tutorials.
    /// </summary>
    public class PuzzleController
    {
        public static bool FirstPuzzleCollected;
    }
}
