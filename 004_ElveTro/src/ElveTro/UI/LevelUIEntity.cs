/*
 * Two plain data structs for UI code: one bundles a level's settings and profile data with its
 * puzzle's settings, and the other holds a tooltip's center and offset positions.
 */
using UnityEngine;
using ElveTro.Level.Settings;
using ElveTro.Gameplay.LevelResultSystem;
using ElveTro.Puzzle;

namespace ElveTro.UI
{
    public struct LevelItemData
    {
        public LevelSettings levelSettings;
        public LevelProfileData levelsStatistics;
        public PuzzleSettings puzzleSettings;
        public PuzzleProfileSettings puzzleProfileSetting;
    }


    public struct TooltipTransformData
    {
        public Vector3 centerPosition;
        public Vector3 offsetPosition;
    }
}
