/*
 * Runs a slide-by-slide cutscene dialog. Init supplies sprites, texts, fade flags and optional
 * per-slide ids, and it must run before the dialog is enabled, because OnEnable reads the texts. A
 * local timer turns pages after a delay, and Next, Previous and Pause cancel or reschedule it. On
 * each page change the outgoing slide stays on an overlay for 0.4 s, and isFliping blocks
 * navigation until OnPageFliped runs. In comics mode, slide ids drive casesObject.Show and Hide;
 * Finish closes the dialog, and OnClosed rewinds it to page 0.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using ElveTro.Common.UI;
using ElveTro.Cutscene;
using ElveTro.Common.Times;

[Serializable]
public class SlideData
{
    public string description;
    public Sprite image;
}

public class CutsceneUIControl : UIDialog, IUIController
{
    /// <summary>
    /// Turns on the id-driven case panels, the extra last-slide play button and its backgrounds.
    /// </summary>
    [SerializeField]
    private bool comicsType;

    [SerializeField]
    float pagesDelay = 6f;

    [SerializeField]
    CutsceneCases casesObject;

    [SerializeField]
    Button nextButton;

    /// <summary>
    /// Keeps Next enabled on the last slide, where pressing it calls Finish instead of turning the
    /// page.
    /// </summary>
    [SerializeField]
    private bool playOnLastSprite;

    [SerializeField]
    Button previousButton;

    [SerializeField]
    Button startGameButton;

    [SerializeField]
    Button lastSlidePlayButton;

    [SerializeField]
    GameObject startGameBackground;

    [SerializeField]
    GameObject lastSlidePlayBackground;

    [SerializeField]
    Text clickToContinue;

    [SerializeField]
    Button finishButton;

    [SerializeField]
    Text textLabel;

    LocalTimeManager timeManager;

    TimeActionAlterable timeAction;

    /// <summary>
    /// The length of sprites sets the page count; texts, ids and casesObject.cases are indexed by
    /// the same page number.
    /// </summary>
    private Sprite[] sprites;
    private string[] texts;
    /// <summary>
    /// Set when a page turn starts and cleared 0.4 s later by DeactivateChangeImage through
    /// OnPageFliped.
    /// </summary>
    private bool isFliping = false;

    private int currentPage = 0;

    bool isPause = false;

    public override string DialogId
    {
        get
        {
            return "Cutscene";
        }
    }

    private string[] ids;

    [SerializeField]
    private Image cutsceneImage;

    [SerializeField]
    private Image changeImage;

    [SerializeField]
    private Text changeText;

    bool isFadeIn;
    bool isFadeOut;

    protected override bool IsFadeIn
    {
        get
        {
            return isFadeIn;
        }
    }

    protected override bool IsFadeOut
    {
        get
        {
            return isFadeOut;
        }
    }

    public void Init(Sprite[] sprites, string[] texts, bool fadeIn = true, bool fadeOut = true, String[] ids = null)
    {
        this.sprites = sprites;
        this.texts = texts;
        isFadeIn = fadeIn;
        isFadeOut = fadeOut;
        this.ids = ids;
    }

    private void Awake()
    {
        nextButton.onClick.AddListener(NextPage);
        previousButton.onClick.AddListener(PreviousPage);
        finishButton.onClick.AddListener(Skip);
        startGameButton.onClick.AddListener(Finish);
        startGameButton.gameObject.SetActive(true);

        if (comicsType)
        {
            startGameBackground.SetActive(true);
            lastSlidePlayButton.onClick.AddListener(Finish);
            lastSlidePlayBackground.SetActive(false);
            clickToContinue.gameObject.SetActive(false);
        }

        previousButton.interactable = false;
        nextButton.interactable = true;
    }

    protected override void Start()
    {
        base.Start();
        timeManager = new LocalTimeManager();
        // Page 0 uses its case's custom delay only when that delay is enabled and above zero; a
        // custom delay of 0 falls back to pagesDelay, 6 s by default.
        if (casesObject != null && casesObject.cases[0].useCustomDelay && casesObject.cases[0].customDelay > 0f)
        {
            timeAction = timeManager.PutAlterable(casesObject.cases[0].customDelay, AutoNextPage);
        }
        else
        {
            timeAction = timeManager.PutAlterable(pagesDelay, AutoNextPage);
        }
    }

    private void OnStart()
    {
        if (currentPage < sprites.Length)
        {
            cutsceneImage.sprite = sprites[currentPage];
            // On the first page the case panel is shown 0.05 s later through Invoke; later pages
            // show it at once.
            if (currentPage == 0)
            {
                Invoke(nameof(OnStartCutsceneCase), 0.05f);
            }
            else
            {
                OnStartCutsceneCase();
            }
        }
    }

    private void OnStartCutsceneCase()
    {
        if (comicsType && casesObject != null)
        {
            string id = ids[currentPage];
            casesObject.Show(id);
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        textLabel.text = Regex.Unescape(texts[currentPage]);
        OnStart();
    }

    void Update()
    {
        // Pumps the local timer each frame, and the scheduled AutoNextPage is driven from here.
        timeManager.Update();
    }

    protected void OnPageFliped()
    {
        isFliping = false;
        
        if (currentPage < texts.Length)
        {
            textLabel.text = Regex.Unescape(texts[currentPage]);
        }


        // Reached only through Skip, because normal navigation stops at sprites.Length - 1.
        if (currentPage == sprites.Length)
        {
            startGameButton.gameObject.SetActive(true);
            if (comicsType)
            {
                lastSlidePlayButton.gameObject.SetActive(true);
            }
        }
    }

    void AutoNextPage()
    {
        // Cleared first so that NextPage does not cancel the action that is firing right now.
        timeAction = null;
        if (!isFliping)
        {
            NextPage();
        }
    }

    public void NextPage()
    {
        if (isFliping)
        {
            return;
        }

        EM.Trigger(EventTypes.ButtonClick);

        if (timeAction != null)
        {
            timeAction.Cancel();
        }

        // With 3 sprites the pages go 0→1→2; on page 2 Next either calls Finish (playOnLastSprite)
        // or does nothing.
        if (currentPage < sprites.Length - 1)
        {
            isFliping = true;

            currentPage += 1;

            if (currentPage == sprites.Length - 1)
            {
                previousButton.interactable = true;
                if (!playOnLastSprite)
                {
                    nextButton.interactable = false;
                }
            }

            if (currentPage > 0)
            {
                previousButton.interactable = true;
            }

            if (currentPage < texts.Length)
            {
                textLabel.text = Regex.Unescape(texts[currentPage]);
            }

            OnChangeSlideNextPage();

            // While paused, no new timer is set; Pause(false) starts one again for the current
            // page.
            if (!isPause)
            {
                // The delay is chosen the same way as in Start, but for the new page's case entry.
                if (casesObject != null && casesObject.cases[currentPage].useCustomDelay && casesObject.cases[currentPage].customDelay > 0f)
                {
                    timeAction = timeManager.PutAlterable(casesObject.cases[currentPage].customDelay, AutoNextPage);
                }
                else
                {
                    timeAction = timeManager.PutAlterable(pagesDelay, AutoNextPage);
                }
            }
        }
        else
        {
            if (playOnLastSprite)
            {
                Finish();
            }
        }
    }

    public void PreviousPage()
    {
        // Next is re-enabled even when the click is ignored during a page turn.
        nextButton.interactable = true;

        if (isFliping)
        {
            return;
        }

        EM.Trigger(EventTypes.ButtonClick);

        if (timeAction != null)
        {
            timeAction.Cancel();
        }

        if (currentPage > 0)
        {
            isFliping = true;
            currentPage -= 1;
            OnChangeSlidePreviousPage();

            if (currentPage == 0)
            {
                previousButton.interactable = false;
            }
        }
    }

    public void Skip()
    {
        EM.Trigger(EventTypes.ButtonClick);

        if (isFliping)
        {
            return;
        }

        if (timeAction != null)
        {
            timeAction.Cancel();
        }

        nextButton.gameObject.SetActive(false);
        previousButton.gameObject.SetActive(false);
        finishButton.gameObject.SetActive(false);
        // Setting the page one past the last slide makes OnPageFliped reveal the start button.
        currentPage = sprites.Length;
        OnPageFliped();
    }

    public void Pause(bool isOn)
    {
        EM.Trigger(EventTypes.ButtonClick);

        isPause = isOn;

        if (isPause)
        {
            if (timeAction != null)
            {
                timeAction.Cancel();
            }
        }
        else
        {
            // Resuming starts a fresh full delay for the current page, not the time that was left.
            if (casesObject != null && casesObject.cases[currentPage].useCustomDelay && casesObject.cases[currentPage].customDelay > 0f)
            {
                timeAction = timeManager.PutAlterable(casesObject.cases[currentPage].customDelay, AutoNextPage);
            }
            else
            {
                timeAction = timeManager.PutAlterable(pagesDelay, AutoNextPage);
            }
        }
    }

    public void Finish()
    {
        EM.Trigger(CutsceneEventTypes.Close);
        if (comicsType)
        {
            lastSlidePlayBackground.SetActive(false);
            startGameBackground.SetActive(true);
            clickToContinue.gameObject.SetActive(false);
        }
        Close();
    }

    protected override void OnClosed()
    {
        previousButton.interactable = false;
        nextButton.interactable = true;

        // Rewinds to the first page and restores the first-page button states, so reopening starts
        // from the beginning.
        currentPage = 0;
        
        if (comicsType && casesObject != null)
        {
            string id = ids[currentPage];
            
            // Hides every CutsceneCase panel under casesObject.
            foreach (var c in casesObject.GetComponentsInChildren<CutsceneCase>())
            {
                c.gameObject.SetActive(false);
            }
        }
        
        EM.Trigger(CutsceneEventTypes.Finished);
    }

    private void OnChangeSlideNextPage()
    {
        ChangeImageNext();
        if (comicsType && casesObject != null)
        {
            // If the new page has no id, the comics cutscene finishes.
            if (currentPage < ids.Length)
            {
                string id = ids[currentPage];
                casesObject.Hide(id);
            } else
            {
                Finish();
            }
        }
        OnStart();
    }

    private void OnChangeSlidePreviousPage()
    {
        ChangeImagePrev();
        OnStart();
    }

    private void ChangeImageNext()
    {
        // Copies the old sprite before OnStart replaces cutsceneImage.sprite, so the overlay shows
        // the slide just left.
        changeImage.sprite = cutsceneImage.sprite;
        if (currentPage > 0)
        {
            // The slide just left is currentPage - 1 when moving forward and currentPage + 1 when
            // moving back.
            changeText.text = Regex.Unescape(texts[currentPage - 1]);
        }
        changeImage.gameObject.SetActive(true);
        // After 0.4 s the overlay hides and OnPageFliped clears isFliping.
        Invoke(nameof(DeactivateChangeImage), 0.4f);
    }

    private void ChangeImagePrev()
    {
        changeImage.sprite = cutsceneImage.sprite;
        if (currentPage + 1 < texts.Length)
        {
            changeText.text = Regex.Unescape(texts[currentPage + 1]);
        }
        textLabel.text = Regex.Unescape(texts[currentPage]);
        changeImage.gameObject.SetActive(true);
        Invoke(nameof(DeactivateChangeImage), 0.4f);
    }

    private void DeactivateChangeImage()
    {
        changeImage.gameObject.SetActive(false);
        OnPageFliped();
    }
}
