/*
 * Map-training step that starts nothing and hands control straight to the next step.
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

    public class ScrollTrainingInvoker : TrainingOnMapInvoker
    {
        public override void StartTrainingIfNeed()
        {
            // There is no null check here, so StartListening must have run first.
            closeAction.Invoke();
        }
    }
} 
