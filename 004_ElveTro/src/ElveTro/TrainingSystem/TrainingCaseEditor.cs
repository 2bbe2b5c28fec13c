/*
 * An empty component marked to run in edit mode, without behaviour.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ElveTro.TrainingSystem
{
    [ExecuteInEditMode]
    public class TrainingCaseEditor : MonoBehaviour
    {
    }
}
