/*
 * One subpiece entry, linking a level name to a complete-piece index and two sprites.
 */
using System;
using UnityEngine;

[Serializable]
public class PuzzleSubpieceData
{
    public int subpieceIndex;
    public string levelName;
    public int completePieceIndex;
    public Sprite normalSprite;
    public Sprite disabledSprite;
}
