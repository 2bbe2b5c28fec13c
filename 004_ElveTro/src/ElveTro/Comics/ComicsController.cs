/*
 * Shows one image of one comics page at a time. Start reads the page index from ComicsUIController
 * and that page's unlock step from the saved comics profile; later, OnComicsChanged events deliver
 * the same pair. Each switch hides the image shown last before showing the new one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using ElveTro.Common.Profile;
using ElveTro.Common.UI;

namespace ElveTro.Comics
{
    [System.Serializable]
    public class PageData
    {
        public SpriteRenderer[] images;
    }

    public class ComicsController : MonoBehaviour
    {
        public string Id
        {
            get
            {
                return "ComicsController";
            }
        }

        [SerializeField]
        private List<PageData> pages;

        private SpriteRenderer currentActive;

        /// <summary>
        /// Subscribed in Awake so events raised before Start are still handled; OnDestroy removes
        /// the same handler.
        /// </summary>
        private void Awake()
        {
            EM.StartListening(EventTypes.OnComicsChanged, SetActiveImage);
        }

        private void OnDestroy()
        {
            EM.StopListening(EventTypes.OnComicsChanged, SetActiveImage);
        }

        private void Start()
        {
            var data = ProfileManager.GetProfileData<ComicsProfileData>();
            var currentPageIndex = UIManager.GetController<ComicsUIController>().CurrentPageIndex;
            // The unlock step picks which image of the page is shown, e.g. step 1 on page 0 shows
            // pages[0].images[1]; both indices must be in range.
            _SetActiveImage(currentPageIndex, data.unlockedIndexs[currentPageIndex]);
        }

        public void SetActiveImage(object data)
        {
            // The payload must be a ComicsChangeEventData, or the cast throws.
            var parameters = (ComicsChangeEventData)data;
            _SetActiveImage(parameters.currentPageIndex, parameters.unlockedIndex);
        }

        private void _SetActiveImage(int pageIndex, int unlockedIndex)
        {
            if(currentActive != null)
            {
                currentActive.gameObject.SetActive(false);
            }

            var page = pages[pageIndex];
            var newActive = page.images[unlockedIndex];
            newActive.gameObject.SetActive(true);

            currentActive = newActive;
        }
    }
}
