/*
 * Dialogue window that draws one speaker at a time, alternating between left and right, using two
 * character images, two text panels and two text fields. StartDialog sets the fade flags the
 * UIDialog base reads, hides the left side and picks the first side. Each ShowNode fills the
 * current side, hides the other text panel and flips the side. Next, Skip, pointer clicks and the
 * disable-dialogs prompt all forward to the level's DialogueManager, with short throttles so one
 * tap does not advance twice.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using ElveTro.Base.Profile;
using ElveTro.Common;
using ElveTro.Common.Profile;
using ElveTro.Common.UI;
using ElveTro.Dialogues;
using ElveTro.UI;

public class DialogueUIController : UIDialog, IUIController
{
    #region Fields
    private const float CLICK_BLOCK_DELAY = 0.2f;

    [SerializeField]
    private Image leftCharacter;
    [SerializeField]
    private Image rightCharacter;
    [SerializeField]
    private Image leftTextPanel;
    [SerializeField]
    private Image rightTextPanel;
    [SerializeField]
    private TextMeshProUGUI leftText;
    [SerializeField]
    private TextMeshProUGUI rightText;

    /// <summary>
    /// True when the next ShowNode draws on the left. It is flipped after every node.
    /// </summary>
    private bool currentSideLeft;
    /// <summary>
    /// Time.time of the last pointer click that advanced the dialogue. It starts at 0.
    /// </summary>
    private float lastNextClick;

    // Если true, значит вызывается метод Fade in диалога
    private bool isFadeIn;
    // Если true, значит вызывается метод Fade out диалога
    private bool isFadeOut;
    /// <summary>
    /// Set by every Next call and cleared CLICK_BLOCK_DELAY seconds later by ResetBlocker.
    /// </summary>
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
        // Only the left side is hidden here. The right image and right panel keep whatever state
        // they had.
        leftCharacter.enabled = false;
        leftTextPanel.enabled = false;
        this.currentSideLeft = characterPosition == CharacterPosition.LEFT;

        base.gameObject.SetActive(true);
    }

    public void ShowMiniature(Sprite characterIcon, string characterName)
    {
        // The icon goes to the side opposite currentSideLeft, and the image is not enabled here.
        if (this.currentSideLeft)
        {
            rightCharacter.sprite = characterIcon;
        }
        else
        {
            leftCharacter.sprite = characterIcon;
        }
    }

    public void ShowNode(Sprite characterIcon, string characterName, string dialogueText)
    {
        if (this.currentSideLeft)
        {
            rightText.text = "";
            leftText.text = dialogueText;
            leftCharacter.sprite = characterIcon;
            leftCharacter.enabled = true;
            leftTextPanel.enabled = true;
            rightTextPanel.enabled = false;
        }
        else
        {
            leftText.text = "";
            rightText.text = dialogueText;
            rightCharacter.sprite = characterIcon;
            rightCharacter.enabled = true;
            leftTextPanel.enabled = false;
            rightTextPanel.enabled = true;
        }

        // Sides alternate by node order, not by speaker: node 0 uses the start side and node 1 the
        // other side.
        this.currentSideLeft = !this.currentSideLeft;
    }

    public void Next()
    {
        // The blocker is set even when a call is ignored, and every call queues its own
        // ResetBlocker, so the earliest queued reset clears it. A call at 0 s advances, a call at
        // 0.1 s is ignored, and a call at 0.25 s advances again.
        if (!this.clickBlocker)
        {
            var dialogueManager = LevelBuffer.GetManager<DialogueManager>();
            dialogueManager.Next();
            // Raised only by calls that actually advanced the dialogue.
            EM.Trigger(EventTypes.ClickNextDialogue);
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
        // Only the prompt's action changes anything: it sets disableDialogs in the profile, closes
        // the current dialogue and broadcasts the new visibility value.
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
    public void Skip()
    {
        var dialogueManager = LevelBuffer.GetManager<DialogueManager>();
        dialogueManager.Close();
    }
    #endregion Public methods

    #region Event Handlers
    public void OnPointerClick(PointerEventData eventData)
    {
        // A time-based throttle, separate from clickBlocker. With lastNextClick at 5.0, a click at
        // 5.1 is ignored and a click at 5.3 advances. Unlike Next, it raises no ClickNextDialogue
        // event.
        if (Time.time > lastNextClick + CLICK_BLOCK_DELAY)
        {
            lastNextClick = Time.time;
            var dialogueManager = LevelBuffer.GetManager<DialogueManager>();
            dialogueManager.Next();
        }
    }
    #endregion Event Handlers
}
