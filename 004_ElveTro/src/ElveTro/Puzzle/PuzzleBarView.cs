/*
 * Shows a level's puzzle subpieces after a level result. Once every subpiece of that level is
 * collected, it records the level's complete piece and slides the bars aside. Awake subscribes
 * UpdatePuzzleBar to the level-result event and reuses OnDisable for StartLevel, which cancels the
 * slide and resets the panels. OnEnable captures the begin positions that OnDisable and the slide
 * later return to, so those vectors stay at zero until the component has been enabled once.
 * Subpiece progress decides which icons look collected, while the common puzzle profile stores
 * complete pieces.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ElveTro.Puzzle
{
    using Common.Profile;
    using Common.Times;
    using Common.UI;
    using Gameplay.LevelResultSystem;

    public class PuzzleBarView : MonoBehaviour, IUIController
    {
        /// <summary>
        /// Set by whichever of Awake or Start runs first while it is still null; this class never
        /// resets it.
        /// </summary>
        static PuzzleBarView _instance;

        /// <summary>
        /// Needs at least as many slots as the level has subpieces, since UpdatePuzzleBar fills
        /// them by position.
        /// </summary>
        [SerializeField] List<PuzzleItemBarView> puzzleView;

        /// <summary>
        /// normalPuzzle and disabledPuzzle are toggled opposite each other: normal when every
        /// subpiece is collected, disabled otherwise.
        /// </summary>
        [SerializeField] Image normalPuzzle;
        [SerializeField] Image disabledPuzzle;

        [SerializeField] PuzzleNormalBarView normalBarView;
        [SerializeField] PuzzleTotemBarView threeItemsTotem;
        [SerializeField] PuzzleTotemBarView fiveItemsTotem;

        [SerializeField] RectTransform normalBarViewTransform;
        [SerializeField] RectTransform threeItemsTotemTransform;
        [SerializeField] RectTransform fiveItemsTotemTransform;

        /// <summary>
        /// Offsets added to the initial X values to get the end positions; with defaults the normal
        /// bar ends at 0 + 95 = 95 and each totem at 0 + -95 = -95, so they move in opposite
        /// directions.
        /// </summary>
        [SerializeField] float normalBarEndPosX = 95;
        [SerializeField] float threeItemsTotemEndPosX = -95;
        [SerializeField] float fiveItemsTotemEndPosX = -95;
        [SerializeField] float normalBarInitialPosX = 0;
        [SerializeField] float threeItemsTotemInitialPosX = 0;
        [SerializeField] float fiveItemsTotemInitialPosX = 0;

        /// <summary>
        /// Handle to the running one-second slide, kept so OnDisable can cancel it; null until a
        /// level is first completed.
        /// </summary>
        TimeActionAlterable  swapPanelsAction;
        Vector3 normalBarViewBegin;
        Vector3 threeItemsTotemBegin;
        Vector3 fiveItemsTotemBegin;
        Vector3 normalBarViewEnd;
        Vector3 threeItemsTotemEnd;
        Vector3 fiveItemsTotemEnd;


        void Awake()
        {
            EM.StartListening(LevelResultEventTypes.LevelResult, UpdatePuzzleBar);
            EM.StartListening(EventTypes.StartLevel, OnDisable);
            if (_instance == null)
                _instance = this;
        }

        void OnEnable()
        {
            // Begin positions keep the current layout Y and take X from the configured initial
            // value; adding 0 leaves it unchanged.
            normalBarViewBegin = new Vector3(normalBarInitialPosX+0, normalBarViewTransform.anchoredPosition.y, 0);
            threeItemsTotemBegin = new Vector3(threeItemsTotemInitialPosX + 0, threeItemsTotemTransform.anchoredPosition.y, 0);
            fiveItemsTotemBegin = new Vector3(fiveItemsTotemInitialPosX + 0, fiveItemsTotemTransform.anchoredPosition.y, 0);

            normalBarViewTransform.anchoredPosition = normalBarViewBegin;
            threeItemsTotemTransform.anchoredPosition = threeItemsTotemBegin;
            fiveItemsTotemTransform.anchoredPosition = fiveItemsTotemBegin;
            // Normal bar shown and both totems hidden; UpdatePuzzleBar re-shows a totem only for
            // 3- or 5-piece levels.
            normalBarView.gameObject.SetActive(true);
            threeItemsTotem.gameObject.SetActive(false);
            fiveItemsTotem.gameObject.SetActive(false);
        }


        /// <summary>
        /// Also runs on StartLevel: it cancels the slide and resets the panels and item views.
        /// </summary>
        void OnDisable()
        {
            // Null until the first complete level starts a slide.
            if (swapPanelsAction != null)
                swapPanelsAction.Cancel();
            normalBarViewTransform.anchoredPosition = normalBarViewBegin;
            threeItemsTotemTransform.anchoredPosition = threeItemsTotemBegin;
            fiveItemsTotemTransform.anchoredPosition = fiveItemsTotemBegin;
            normalBarView.gameObject.SetActive(true);
            threeItemsTotem.gameObject.SetActive(false);
            fiveItemsTotem.gameObject.SetActive(false);
            foreach (PuzzleItemBarView item in puzzleView)
            {
                item.gameObject.SetActive(false);
            }
        }
        void Start()
        {
            OnContentResize();
            if (_instance == null)
                _instance = this;
        }

        /// <summary>
        /// Handles the level result; the bar shows the pieces of the result's level.
        /// </summary>
        void UpdatePuzzleBar(object data)
        {
            // The cast assumes the event payload is a LevelResult; any other type throws
            // InvalidCastException.
            var levelName = ((LevelResult)data).levelKey;
            var subpieces = SGContainer.Get<PuzzleSubpieceSettings>();
            // Subpiece progress, not the common puzzle profile, decides which icons count as
            // collected.
            var puzzleProgress = ProfileManager.GetProfileData<PuzzleProfileSubpieceSettings>();

            // If either settings object is missing, the bar is left as it is.
            if (puzzleProgress != null && subpieces != null)
            {
                // Deferred LINQ query: every Count() and foreach re-filters the subpiece list,
                // including each time the slide callback runs.
                var levelPieces = subpieces._subpieces.Where(x => x.levelName == levelName);

                // A level with no subpieces hides the normal bar and every slot and stops here.
                if (levelPieces.Count() == 0)
                {
                    normalBarView.gameObject.SetActive(false);
                    foreach (PuzzleItemBarView item in puzzleView)
                    {
                        item.gameObject.SetActive(false);
                    }
                    return;
                }

                // Holds this level's subpiece indexes that are already in the profile.
                var markedPieces = new List<int>();


                foreach (var piece in levelPieces)
                {
                    if (puzzleProgress.collectPieces.Contains(piece.subpieceIndex))
                    {
                        markedPieces.Add(piece.subpieceIndex);
                    }
                }

                // Complete only when every level subpiece is collected; e.g. 3 of 3 takes this
                // path, while 2 of 3 shows the disabled puzzle image.
                if (markedPieces.Count == levelPieces.Count())
                {
                    // End positions keep the current Y and shift X by the configured offset from
                    // the initial X.
                    normalBarViewEnd = new Vector3(normalBarInitialPosX + normalBarEndPosX, normalBarViewTransform.anchoredPosition.y, 0);
                    threeItemsTotemEnd = new Vector3(threeItemsTotemInitialPosX+ threeItemsTotemEndPosX, threeItemsTotemTransform.anchoredPosition.y, 0);
                    fiveItemsTotemEnd = new Vector3(fiveItemsTotemInitialPosX + fiveItemsTotemEndPosX, fiveItemsTotemTransform.anchoredPosition.y, 0);
                    normalBarView.gameObject.SetActive(true);
                    normalPuzzle.gameObject.SetActive(true);
                    disabledPuzzle.gameObject.SetActive(false);
                    // Records the first subpiece's completePieceIndex in the common profile;
                    // AddCompletePiece ignores an index already stored, but the slide below still
                    // runs.
                    AddCompletePiece(levelPieces.FirstOrDefault().completePieceIndex);

                    // Only 3- and 5-piece levels show a totem; other counts slide just the normal
                    // bar.
                    if (levelPieces.Count() == 3)
                    {
                        threeItemsTotemTransform.anchoredPosition = threeItemsTotemBegin;
                        threeItemsTotem.gameObject.SetActive(true);
                    }
                    if (levelPieces.Count() == 5)
                    {
                        fiveItemsTotemTransform.anchoredPosition = fiveItemsTotemBegin;
                        fiveItemsTotem.gameObject.SetActive(true);
                    }

                    // Over one second TimeManager passes p into the lambda; Vector3.Lerp clamps p
                    // to 0..1, so with defaults p = 0.5 puts the normal bar at X 47.5.
                    swapPanelsAction = TimeManager.PutTimeActionAlterable(1.0f,
                    (p) =>
                    {
                        this.normalBarViewTransform.anchoredPosition = Vector3.Lerp(normalBarViewBegin, normalBarViewEnd, p);
                        if (levelPieces.Count() == 3)
                        {
                            threeItemsTotemTransform.anchoredPosition = Vector3.Lerp(threeItemsTotemBegin, threeItemsTotemEnd, p);

                        }
                        if (levelPieces.Count() == 5)
                        {
                            fiveItemsTotemTransform.anchoredPosition = Vector3.Lerp(fiveItemsTotemBegin, fiveItemsTotemEnd, p);
                        }
                    }, null);

                }
                else
                {
                    normalBarView.gameObject.SetActive(true);
                    normalPuzzle.gameObject.SetActive(false);
                    disabledPuzzle.gameObject.SetActive(true);
                }

                // j is the slot index: the k-th level subpiece goes to puzzleView[k].
                var j = 0;
                foreach (var piece in levelPieces)
                {
                    if (puzzleProgress.collectPieces.Contains(piece.subpieceIndex))
                    {                        
                       // Both branches show the slot and store the subpiece index; only the sprite
                       // differs, normal for collected and disabled otherwise.
                       puzzleView[j].gameObject.SetActive(true);                        
                       puzzleView[j].index = piece.subpieceIndex;
                       puzzleView[j].icon.sprite = piece.normalSprite;
                    }
                    else
                    {
                        puzzleView[j].gameObject.SetActive(true);
                        puzzleView[j].index = piece.subpieceIndex;
                        puzzleView[j].icon.sprite = piece.disabledSprite;
                    }
                    j++;
                }
                // Runs from j + 1 up to Count - 2; e.g. 3 pieces and 6 slots give j = 3 and hide
                // slot 4.
                for (int i = j + 1; i < puzzleView.Count() - 1; i++)
                {
                    puzzleView[i].gameObject.SetActive(false);
                }
            }


        }
        /// <summary>
        /// Empty body; Start calls it.
        /// </summary>
        public void OnContentResize() { }


        /// <summary>
        /// Adds pieceIndex to the common puzzle profile once, saves, and triggers
        /// PuzzleCollectedEntirePiece; an index that is already present does nothing at all.
        /// </summary>
        public void AddCompletePiece(int pieceIndex)
        {
            var puzzleProgress = ProfileManager.GetProfileData<PuzzleProfileSettings>();
            if (!puzzleProgress.collectPieces.Contains(pieceIndex))
            {
                // The first complete piece while the tutorial is unfinished, or piece 0 at any
                // time, sets the tutorial flag and PuzzleController.FirstPuzzleCollected, which
                // PazzlesTrainingInvoker checks before the map training.
                if (puzzleProgress.isTutorialComplete == false||pieceIndex == 0) // проеряет первый пазл на подбор любого )
                {
                    puzzleProgress.isTutorialComplete = true;
                    PuzzleController.FirstPuzzleCollected = true;
                }

                puzzleProgress.collectPieces.Add(pieceIndex);
                // The profile is saved before PuzzleCollectedEntirePiece is triggered.
                ProfileManager.Save();
                EM.Trigger(EventTypes.PuzzleCollectedEntirePiece);

            }
        }
    }
}
