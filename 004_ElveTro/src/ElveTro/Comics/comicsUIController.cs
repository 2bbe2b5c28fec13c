/*
 * Drives the comics painting panel. The page selector sets CurrentPageIndex. OnEnable doubles as a
 * refresh: it shows unspent paint against the cost of the page's next step and enables painting
 * only when the cost is covered. Painting advances the page's unlock step, saves, and raises
 * OnComicsChanged so ComicsController swaps the shown image. A third picture brought to step 2
 * grants the a_artist achievement.
 */
using UnityEngine;
using UnityEngine.UI;
using ElveTro.Common.Profile;
using ElveTro.Common.UI;
using ElveTro.Gameplay.AchievementSystem;
using ElveTro.Gameplay.AchievementSystem.UI;
using ElveTro.UI;

namespace ElveTro.Comics
{
    /// <summary>
    /// Payload of OnComicsChanged, read by ComicsController.SetActiveImage.
    /// </summary>
    public class ComicsChangeEventData
    {
        public int currentPageIndex;
        public int unlockedIndex;
    }

    public class ComicsUIController : MonoBehaviour, IUIController
    {
        [SerializeField]
        private PageSelectorControl pageSelector;

        [SerializeField]
        private GameObject paintPanel;
        [SerializeField]
        private Button paintButton;
        [SerializeField]
        private Text paintCountText;

        /// <summary>
        /// Stays 0 until the selector reports a page; ComicsController.Start reads it.
        /// </summary>
        public int CurrentPageIndex
        {
            get;
            private set;
        }

        private void Start()
        {
            // Listeners are added once, in Start, so refreshes through OnEnable do not stack them.
            paintButton.onClick.AddListener(OnPaintClick);
            pageSelector.onPageChanged.AddListener(OnPageChanged);
        }

        private void OnEnable()
        {
            var settings = SGContainer.Get<ComicsSettings>();
            var data = ProfileManager.GetProfileData<ComicsProfileData>();

            var unlockedIndex = data.unlockedIndexs[CurrentPageIndex];

            // At the last step the panel is hidden. This refresh never shows it again;
            // OnPageChanged does.
            if (unlockedIndex == settings.pageCosts.Length - 1) {
                paintPanel.SetActive(false);
            }

            var costToPaint = settings.pageCosts[unlockedIndex];
            var targetPaintCount = settings.GetActualPaintCountByUnlockedIndex(data, CurrentPageIndex);

            // The count is capped at the cost, so equality means there is enough paint: "5/5"
            // enables the button and "3/5" does not.
            paintButton.interactable = costToPaint == targetPaintCount;
            paintCountText.text = string.Format("{0}/{1}", targetPaintCount, costToPaint);
        }

        private void OnPaintClick()
        {
            var data = ProfileManager.GetProfileData<ComicsProfileData>();
            // Writes the new step into the profile and keeps it, e.g. 0 becomes 1.
            var unlockedIndex = ++data.unlockedIndexs[CurrentPageIndex];
            ProfileManager.Save();

            EM.Trigger(EventTypes.OnComicsChanged, new ComicsChangeEventData() {
                currentPageIndex = CurrentPageIndex, 
                unlockedIndex = unlockedIndex
            });

            OnEnable();

            AchievementProfileData achievementData = ProfileManager.GetProfileData<AchievementProfileData>();
            // Step 2 counts as a finished picture. The collected check grants the achievement only
            // once.
            if (unlockedIndex == 2) { 
                achievementData.picturesPaintedCount++;
                if (achievementData.picturesPaintedCount == 3) {
                    AchievementMenuPopup achievementPopup = UIManager.GetController<AchievementMenuPopup>();

                    const int achievementId = (int)AchievenentTypes.a_artist;

                    if (achievementData.collected.Contains(achievementId) == false) {
                        achievementData.collected.Add(achievementId);
                        achievementPopup.OnNewAchievment(achievementId);
                    }
                }
                ProfileManager.Save();
            }
        }

        private void OnPageChanged(int pageIndex)
        {
            // Set before the refresh so the refresh reads the new page.
            CurrentPageIndex = pageIndex;
            OnEnable();

            var profile = ProfileManager.GetProfileData<ComicsProfileData>();

            var settings = SGContainer.Get<ComicsSettings>();
            var unlockedIndex = profile.unlockedIndexs[pageIndex];

            if (unlockedIndex == settings.pageCosts.Length - 1)
            {
                paintPanel.SetActive(false);
            }
            else
            {
                paintPanel.SetActive(true);
            }

            // Lets ComicsController show the new page's current image.
            EM.Trigger(EventTypes.OnComicsChanged, new ComicsChangeEventData() {
                currentPageIndex = pageIndex,
                unlockedIndex = unlockedIndex
            });
        }
    }
}
