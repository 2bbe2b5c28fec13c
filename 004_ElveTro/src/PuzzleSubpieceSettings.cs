/*
 * Asset listing every subpiece entry; PuzzleSettings searches it by level name when syncing
 * indices.
 */
using System.Collections.Generic;
using SYROVIO.Container;
using UnityEngine;

[CreateAssetMenu(fileName = "PuzzleSubpieceSettings", menuName = "ZENRITRO Engine/Puzzle Subpiece Settings")]
public class PuzzleSubpieceSettings : ScriptableObject, IContainerObject {
    public List<PuzzleSubpieceData> _subpieces = new List<PuzzleSubpieceData>();
}
