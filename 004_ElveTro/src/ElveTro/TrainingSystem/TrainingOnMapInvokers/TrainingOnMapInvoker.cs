/*
 * Base for chained map-training steps. StartListening stores the sibling TrainingCase and the
 * callback that continues the chain. StartTrainingIfNeed must end by starting a training with that
 * callback or by calling it directly.
 */
using System;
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

    [RequireComponent(typeof(TrainingCase))]
    public abstract class TrainingOnMapInvoker : MonoBehaviour
    {
        protected TrainingCase trainingCase;
        protected Action closeAction;
        public virtual void StartListening(Action closeActionArg) {
            trainingCase = GetComponent<TrainingCase>();
            closeAction = closeActionArg;
        }
        public abstract void StartTrainingIfNeed();
    }
} 
