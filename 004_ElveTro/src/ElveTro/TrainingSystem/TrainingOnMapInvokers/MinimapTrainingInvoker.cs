/*
 * Map-training step for the minimap. On its first run it sets the profile flag and starts the
 * training, passing closeAction so the chain continues when it closes. Later runs only call
 * closeAction.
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
    using Level;

    public class MinimapTrainingInvoker : TrainingOnMapInvoker
    {
        public override void StartTrainingIfNeed()
        {
            var minimapProfile = ProfileManager.GetProfileData<MinimapProfileSettings>();
            if(minimapProfile.isTrainingOnMapComplite == true)
            {
                closeAction?.Invoke();
                return;
            }
            minimapProfile.isTrainingOnMapComplite = true;
            TrainingSystem.StartTraining(trainingCase.TrainingId, closeAction);
        }
    }
} 
