/*
 * Opens a dialogue block through the level's DialogueManager, either the inspector's blockId or a
 * given one, and passes onDialogClose.Invoke as the close callback.
 */
using UnityEngine;
using UnityEngine.Events;
using ElveTro.Common;
using ElveTro.Dialogues;


public class DialogueLauncher : MonoBehaviour
{
    [SerializeField]
    private string blockId;

    [SerializeField]
    private UnityEvent onDialogClose;


    public void Show()
    {
        Show(blockId);
    }
    
    public void Show(string blockId)
    {
        var dialogueManager = LevelBuffer.GetManager<DialogueManager>();
        dialogueManager.ShowDialog(blockId, onDialogClose.Invoke);
    }
}
