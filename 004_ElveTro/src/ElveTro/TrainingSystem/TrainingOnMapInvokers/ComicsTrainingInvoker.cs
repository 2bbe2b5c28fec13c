/*
 * Map-training step for comics. It runs the training once, only after
 * ComicsManager.FirstPaintCollected and when the profile has paints. Otherwise it passes control
 * to the next step through closeAction.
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

    public class ComicsTrainingInvoker : TrainingOnMapInvoker
    {
        public override void StartTrainingIfNeed()
        {
            var comicsProgress = ProfileManager.GetProfileData<ComicsProfileData>();
            if(comicsProgress.isTrainingOnMapComplite == true)
            {
                closeAction?.Invoke();
                return;
            }

            if(ComicsManager.FirstPaintCollected == false)
            {
                closeAction?.Invoke();
                return;
            }

            if (comicsProgress.paintCount > 0)
            {
                // The flag is set in memory before the training starts; this method does not save
                // the profile.
                comicsProgress.isTrainingOnMapComplite = true;
                TrainingSystem.StartTraining(trainingCase.TrainingId, closeAction);
            }
            else
            {
                closeAction?.Invoke();
            }
        }
    }
} 
