/*
 * Dialogue window with the same side alternation as DialogueUIController, but it hands all drawing
 * to two UIDialoguePanel components. StartDialog sets the fade flags and the starting side without
 * touching the panels. Next throttles through clickBlocker like the newer controller but raises no
 * ClickNextDialogue event, and there is no pointer-click handler here.
 */
using UnityEngine;
using ElveTro.Base.Profile;
using ElveTro.Common;
using ElveTro.Common.Profile;
using ElveTro.Common.UI;
using ElveTro.Dialogues;
using ElveTro.UI;

public class DialogueUIControllerOld : UIDialog, IUIController
{
    #region Fields
    private const float CLICK_BLOCK_DELAY = 0.2f;

    [SerializeField]
    private UIDialoguePanel leftPanel;
    [SerializeField]
    private UIDialoguePanel rightPanel;

    /// <summary>
    /// True when the next ShowNode fills leftPanel.
    /// </summary>
    private bool currentSideLeft;

    // Если true, значит вызывается метод Fade in диалога
    private bool isFadeIn;
    // Если true, значит вызывается метод Fade out диалога
    private bool isFadeOut;
    private bool clickBlocker;
    #endregion Fields

    #region Properties
    protected override bool IsFadeIn
    {
        get
        {
            return this.isFadeIn;
        }
    }
    protected override bool IsFadeOut
    {
        get
        {
            return this.isFadeOut;
        }
    }
    public override string DialogId
    {
        get
        {
            return "Dialogue";
        }
    }
    #endregion Properties

    #region Public methods
    public void StartDialog(CharacterPosition characterPosition, bool fadeIn = true, bool fadeOut = true)
    {
        this.isFadeIn = fadeIn;
        this.isFadeOut = fadeOut;
        this.CanClose = false;
        this.currentSideLeft = characterPosition == CharacterPosition.LEFT;

        base.gameObject.SetActive(true);
    }

    public void ShowMiniature(Sprite characterIcon, string characterName)
    {
        // SetMiniatureData on the opposite panel sets its image and closes that panel's text.
        if (this.currentSideLeft)
        {
            rightPanel.SetMiniatureData(characterIcon, characterName);
        }
        else
        {
            leftPanel.SetMiniatureData(characterIcon, characterName);
        }
    }

    public void ShowNode(Sprite characterIcon, string characterName, string dialogueText)
    {
        if (this.currentSideLeft)
        {
            // The other panel is hidden each time, so after ShowNode exactly one text panel is
            // active.
            leftPanel.SetDialogData(characterIcon, characterName, dialogueText);
            rightPanel.HidePanel();
        }
        else
        {
            rightPanel.SetDialogData(characterIcon, characterName, dialogueText);
            leftPanel.HidePanel();
        }

        // Alternation follows node order, not speaker identity.
        this.currentSideLeft = !this.currentSideLeft;
    }

    public void Next()
    {
        // Same throttle as DialogueUIController.Next: a call within 0.2 s of an accepted call is
        // dropped but still queues a ResetBlocker.
        if (!this.clickBlocker)
        {
            var dialogueManager = LevelBuffer.GetManager<DialogueManager>();
            dialogueManager.Next();
        }
        this.clickBlocker = true;
        this.Invoke("ResetBlocker", CLICK_BLOCK_DELAY);
    }

    private void ResetBlocker()
    {
        this.clickBlocker = false;
    }

    public void HideAllDialogs()
    {
        var yesNoDialog = UIManager.GetController<MessageYesNoDialog>();
        // Only the prompt's action sets disableDialogs in the profile, closes the dialogue and
        // broadcasts the changed visibility.
        yesNoDialog.Show(Localization.Get("DISABLE_DIALOGS_QUESTION"), Localization.Get("Information"),
            new UnityEngine.Events.UnityAction(
                delegate
                {
                    CommonSettings commonSettings = ProfileManager.GetProfileData<CommonSettings>();
                    commonSettings.disableDialogs = true;

                    var dialogueManager = LevelBuffer.GetManager<DialogueManager>();
                    dialogueManager.Close();
                    EM.Trigger(EventTypes.DialogsVisibilityChanged, commonSettings.disableDialogs);
                }
            ));
    }
    /// <summary>
    /// Closes the dialogue and leaves disableDialogs as it was.
    /// </summary>
    public void Skip()
    {
        var dialogueManager = LevelBuffer.GetManager<DialogueManager>();
        dialogueManager.Close();
    }
    #endregion Public methods
}
