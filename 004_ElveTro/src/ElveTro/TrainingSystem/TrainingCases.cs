/*
 * On start, registers every TrainingCase under this object, inactive ones included, with
 * TrainingSystem.
 */
using UnityEngine;

namespace ElveTro.TrainingSystem
{
    public class TrainingCases : MonoBehaviour
    {
        // Use this for initialization
        private void Start()
        {
            var cases = GetComponentsInChildren<TrainingCase>(true);
            foreach (var tr in cases)
            {
                TrainingSystem.RegisterCase(tr);
            }

        }
    }
}
