/*
 * Invokes the inspector onDone event whenever StartLevelDialogClose is raised, which
 * ClickToContinueDialog.Close does.
 */
using UnityEngine;
using UnityEngine.Events;
using ElveTro.Base;

public class ClickToContinueDialogAction : MonoBehaviour
{
    [SerializeField] private UnityEvent onDone;

    private void Awake()
    {
        EM.StartListening(EventTypes.StartLevelDialogClose, OnSlideDone);
    }

    private void OnSlideDone()
    {
        onDone?.Invoke();
    }
}
