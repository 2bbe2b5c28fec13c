/*
 * On scene start, asks the DialogueManager to play the map dialogue, and when that finishes it
 * schedules StartTrainingIfNeed half a second later. That method chooses which map training to
 * run. The choice depends on whether a first puzzle or a first paint was just collected and on
 * counts in the profile. It then clears both first-collected flags, so each collection leads to at
 * most one check. OnMinimapTutorialComplete marks the minimap training as finished in the profile.
 */
using System;
using UnityEngine;
using ElveTro.Comics;
using ElveTro.Common;
using ElveTro.Common.Profile;
using ElveTro.Dialogues;
using ElveTro.Minimap;
using ElveTro.Puzzle;
using ElveTro.TrainingSystem;

[Serializable]
public class DialogueOnMap : MonoBehaviour
{
    private void Start()
    {
        LevelBuffer.GetManager<DialogueManager>().StartMapDialog(delegate
        {
            base.Invoke("StartTrainingIfNeed", 0.5f);
        });
    }
    private void StartTrainingIfNeed()
    {
        ProfileManager.GetProfileData<MinimapProfileSettings>();
        ComicsProfileData profileData = ProfileManager.GetProfileData<ComicsProfileData>();
        PuzzleProfileSettings puzzleProfileData = ProfileManager.GetProfileData<PuzzleProfileSettings>();
        PuzzleProfileSubpieceSettings subpieceProfileData = ProfileManager.GetProfileData<PuzzleProfileSubpieceSettings>();
        // When both were collected and paint is in stock, case_map_5 then case_map_3 run only if
        // puzzle or subpiece pieces are held. Otherwise nothing runs, because the else branches
        // are not tried.
        if (PuzzleController.FirstPuzzleCollected && ComicsManager.FirstPaintCollected && profileData.paintCount > 0)
        {
            if (puzzleProfileData.collectPieces.Count > 0 || subpieceProfileData.collectPieces.Count > 0)
            {
                TrainingSystem.StartTraining("case_map_5", delegate
                {
                    TrainingSystem.StartTraining("case_map_3");
                });
            }
        }
        else if (ComicsManager.FirstPaintCollected && profileData.paintCount > 0)
        {
            TrainingSystem.StartTraining("case_map_2");
        }
        else if (PuzzleController.FirstPuzzleCollected && (puzzleProfileData.collectPieces.Count > 0 || subpieceProfileData.collectPieces.Count > 0))
        {
            TrainingSystem.StartTraining("case_map_6", delegate
            {
                TrainingSystem.StartTraining("case_map_1");
            });
        }
        PuzzleController.FirstPuzzleCollected = false;
        ComicsManager.FirstPaintCollected = false;
    }
    public void OnMinimapTutorialComplete()
    {
        ProfileManager.GetProfileData<MinimapProfileSettings>().minimapTrainingComplete = true;
    }
}
