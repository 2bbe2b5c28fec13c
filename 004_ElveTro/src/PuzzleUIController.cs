/*
 * Turns UI button calls into PuzzleHint and PuzzleSave events.
 */
using UnityEngine;


public class PuzzleUIController : MonoBehaviour
{
    public void Hint () {
        EM.Trigger(EventTypes.PuzzleHint);
    }

    public void SavePuzzle () {
        EM.Trigger(EventTypes.PuzzleSave);
    }
}
