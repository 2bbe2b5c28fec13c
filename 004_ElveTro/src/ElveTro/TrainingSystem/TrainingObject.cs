/*
 * Clicking this object's collider closes its training; only a successful close removes the
 * component, and never its GameObject.
 */
using UnityEngine;

namespace ElveTro.TrainingSystem
{
    public class TrainingObject : MonoBehaviour
    {
        public string trainingId;

        private void OnMouseDown()
        {
            if (TrainingSystem.CloseTraining(trainingId))
            {
                Destroy(this);
            }
        }

    }
}
