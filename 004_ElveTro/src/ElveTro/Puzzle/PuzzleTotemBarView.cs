/*
 * Empty component used as the type of the puzzle bar's three- and five-piece totem panels.
 */
using UnityEngine;

namespace ElveTro.Puzzle
{
    using Common.UI;

    public class PuzzleTotemBarView : MonoBehaviour
    {

    }
}
