/*
 * Empty component used as the type of PuzzleBarView's normal bar panel.
 */
using UnityEngine;

namespace ElveTro.Puzzle
{
    using Common.UI;

    public class PuzzleNormalBarView : MonoBehaviour
    {

    }
}
