/*
 * Shows, hides or unlocks a map button each time RefreshMapButton is triggered, depending on which
 * inspector flags mark its kind. Comics buttons need painted pictures, and puzzle buttons need
 * collected pieces or subpieces. Guide buttons are made clickable instead.
 */
using UnityEngine.UI;
using ElveTro.Comics;
using ElveTro.Common.Profile;
using ElveTro.Puzzle;

public class DisableMapButton : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField] bool fullyInactive;
    [UnityEngine.SerializeField] bool puzzleButton;
    [UnityEngine.SerializeField] bool comicsButton;
    [UnityEngine.SerializeField] bool guideButton;
    [UnityEngine.SerializeField] bool minimapButton;

    /// <summary>
    /// Nothing is refreshed here; the button keeps its scene state until RefreshMapButton fires.
    /// </summary>
    void Awake()
    {
        EM.StartListening(EventTypes.RefreshMapButton, RefreshMapButton);
    }

    void OnDestroy()
    {
        EM.StopListening(EventTypes.RefreshMapButton, RefreshMapButton);
    }

    void RefreshMapButton()
    {
        // Each flag is checked independently, so if both comicsButton and puzzleButton are set,
        // the puzzle check runs last and its SetActive wins.
        if (comicsButton)
        {
            var comicsProfile = ProfileManager.GetProfileData<ComicsProfileData>();

            // A missing comics profile counts as zero paints, so the button is hidden.
            var paints = 0;
            if (comicsProfile != null)
            {
                paints = comicsProfile.paintCount;
            }

            if (paints > 0)
            {
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        if (puzzleButton)
        {
            var puzzleProfile = ProfileManager.GetProfileData<PuzzleProfileSettings>();
            var subpuzzleProfile = ProfileManager.GetProfileData<PuzzleProfileSubpieceSettings>();

            var puzzles = 0;
            var subpuzzles = 0;
            if (puzzleProfile != null && puzzleProfile.collectPieces != null)
            {
                puzzles = puzzleProfile.collectPieces.Count;
            }
            if (subpuzzleProfile != null && subpuzzleProfile.collectPieces != null)
            {
                subpuzzles = subpuzzleProfile.collectPieces.Count;
            }

            // Either list holding at least one piece shows the button; when both are empty or
            // missing, the button is hidden.
            if (puzzles > 0)
            {
                gameObject.SetActive(true);
            }
            else if (subpuzzles > 0)
            {
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        if (guideButton)
        {
            // Guide buttons are never hidden here: their Button becomes interactable and the
            // TooltipUIGraphic is disabled. GetComponentInChildren also searches this object
            // itself.
            gameObject.GetComponentInChildren<Button>().interactable = true;
            gameObject.GetComponentInChildren<TooltipUIGraphic>().disabled = true;
        }
    }
}
