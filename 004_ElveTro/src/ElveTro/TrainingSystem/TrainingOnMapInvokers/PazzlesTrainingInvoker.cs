/*
 * Map-training step for puzzles. It skips to closeAction when the map training is already done or
 * no first puzzle has been collected. Otherwise it starts the training once any complete piece or
 * subpiece is recorded.
 */
using UnityEngine;

namespace ElveTro.TrainingSystem.TrainingOnMapInvokers
{
    using Common.Profile;
    using Common;
    using Common.Times;
    using Minimap;
    using Puzzle;
    using Dialogues;
    using Comics;
    using Common.Generic;
    using Gameplay;

    public class PazzlesTrainingInvoker : TrainingOnMapInvoker
    {
        public override void StartTrainingIfNeed()
        {
            var pCommon = ProfileManager.GetProfileData<PuzzleProfileSettings>();
            var pSub = ProfileManager.GetProfileData<PuzzleProfileSubpieceSettings>();

            if(pCommon.isTrainingOnMapComplite == true)
            {
                closeAction?.Invoke();
                return;
            }

            if(PuzzleController.FirstPuzzleCollected == false)
            {
                closeAction?.Invoke();
                return;
            }
            // Either profile is enough; e.g. an empty common list with subpiece list [2] still
            // starts the training.
            if (pCommon.collectPieces.Count > 0 || pSub.collectPieces.Count>0)
            {
                pCommon.isTrainingOnMapComplite = true;
                TrainingSystem.StartTraining(trainingCase.TrainingId, closeAction);
            }
            else
            {
                closeAction?.Invoke();
            }            
        }
    }
} 
