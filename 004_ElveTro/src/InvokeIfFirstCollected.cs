/*
 * Counts Invoke calls and, only on the call that makes the count equal countCalls, fires onEvent
 * when the profile shows progress: at least one collected puzzle piece if puzzleEvent is set,
 * otherwise a positive paintCount if comicsEvent is set.
 */
using ElveTro.Common.Attributes;
using UnityEngine;
using UnityEngine.Events;
using ElveTro.Comics;
using ElveTro.Common.Profile;
using ElveTro.Puzzle;


public class InvokeIfFirstCollected : MonoBehaviour
{
    [Header("Количество вызовов метода Iterate")]
    [SerializeField]
    private int countCalls;

    [SerializeField]
    private UnityEvent onEvent;

    [SerializeField]
    private bool puzzleEvent;

    [SerializeField]
    private bool comicsEvent;

    [ReadOnlyInInspector]
    [SerializeField]
    private int callCounter;

    public void Invoke()
    {
        callCounter++;

        if (callCounter == countCalls)
        {
            if (onEvent != null)
            {
                // puzzleEvent takes precedence when both flags are set; with neither set, nothing
                // fires. A failed check is not retried, because later calls move past countCalls.
                if (puzzleEvent)
                {
                    PuzzleProfileSettings settings = ProfileManager.GetProfileData<PuzzleProfileSettings>();

                    if (settings.collectPieces.Count > 0)
                    {
                        onEvent.Invoke();
                    }
                }
                else if(comicsEvent)
                {
                    ComicsProfileData comicsSettings = ProfileManager.GetProfileData<ComicsProfileData>();

                    if (comicsSettings.paintCount > 0)
                    {
                        onEvent.Invoke();
                    }
                }
            }
        }
    }
}
