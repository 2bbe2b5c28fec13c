/*
 * One puzzle-bar slot holding the icon and the subpiece index PuzzleBarView assigns.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElveTro.Puzzle
{

    public class PuzzleItemBarView : MonoBehaviour
    {

        [SerializeField] public Image icon;
        [SerializeField] public int index = 0;

    }
}
