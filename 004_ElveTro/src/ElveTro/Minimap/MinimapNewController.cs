/*
 * Drives a minimap whose slices are bought with stars earned across levels. Earned stars are
 * summed from LevelProfileData results, minus the stars already spent in MinimapProfileSettings,
 * where collected slices are stored as decimal index strings. Start subscribes to EM events, so a
 * buy-button click reaches OnOpenButton, which records the next slice and charges its price from
 * MinimapNewSettings.pageCosts, then calls UpdateItems. UpdateItems fades out the previous slice,
 * shows the newest one, optionally flashes its arrow, and updates the button, star icon and both
 * counters.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using SYROVIO.Container;
using ElveTro.Comics;
using ElveTro.Common;
using ElveTro.Common.Times;
using ElveTro.Common.Profile;
using ElveTro.Common.UI;
using ElveTro.Gameplay.Indicators;
using ElveTro.Gameplay.LevelResultSystem;
using ElveTro.UI;
using System.Linq;

namespace ElveTro.Minimap
{
    public class MinimapNewController : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer[] images;

        [SerializeField]
        public List<GameObject> arrowAnimationsLevels;
        
        [SerializeField]
        private TextMeshPro fragmentCounter;

        [SerializeField]
        private TextMeshPro collectedStarsCounter;

        [SerializeField]
        private SpriteSwap star;

        private MinimapProfileSettings minimapProfileData;

        private LevelProfileData levelStatistics;

        private MinimapNewSettings minimapSettings;

        [SerializeField]
        private MinimapBuildupButton minimapOpenButton;

        /// <summary>
        /// Set while the two-unit fade in UpdateItems runs. OnOpenButton does nothing until the
        /// fade's completion callback clears it.
        /// </summary>
        private bool isButtonBlocked = false;

        public string Id => "MinimapNewController";

        private void Awake()
        {
            levelStatistics = ProfileManager.GetProfileData<LevelProfileData>();
            minimapProfileData = ProfileManager.GetProfileData<MinimapProfileSettings>();
            minimapSettings = SGContainer.Get<MinimapNewSettings>();
        }


        private void Start()
        {
            EM.StartListening(EventTypes.MinimapButtonClick, () => { EM.Trigger(EventTypes.ComicsLoadPopUp); });
            EM.StartListening(EventTypes.MinimapButtonBuildupClick, OnOpenButton);
            EM.StartListening(EventTypes.MinimapLastPiece, OnLastPiece);

            UpdateView(false);
        }

        /// <summary>
        /// Refetches profile data and settings before redrawing, so changes made since Awake are
        /// picked up.
        /// </summary>
        public void UpdateView(bool showArrows = true)
        {
            levelStatistics = ProfileManager.GetProfileData<LevelProfileData>();
            minimapProfileData = ProfileManager.GetProfileData<MinimapProfileSettings>();
            minimapSettings = SGContainer.Get<MinimapNewSettings>();
            UpdateItems(showArrows);
        }

        public void UpdateItems(bool showArrows = false)
        {
            if (minimapProfileData != null)
            {
                int allStars = 0;
                // If reading LevelResults throws, the error is logged and the partial sum reached
                // so far is used as the star total.
                try
                {
                    foreach(var levelResult in levelStatistics.LevelResults)
                    {
                        allStars = allStars + levelResult.stars;
                    }
                }
                catch
                {
                    Debug.LogError("Не удалось обновить счётчики на миникарте!");
                }
                
                // Example: levels with 3, 2 and 3 stars and usedStars 5 leave 3 available.
                var availableStars = allStars - minimapProfileData.usedStars;
                var firstElementHide = images[0];
                int index = 0;
                int lastindex = 0;
                // Walks slices from 0 while each index is collected, so lastindex ends on the
                // highest contiguous collected index. With "0", "1" and "2" collected the loop
                // stops at index 3 and lastindex is 2; with none collected lastindex stays 0.
                for (; index < images.Length && minimapProfileData.collectedSlices.Contains(index.ToString()); index++)
                {
                    lastindex = index;
                }
                // A non-zero lastindex means at least two slices are collected, since the first
                // purchase adds 0 and 1 together.
                if(lastindex != 0)
                {
                    // The slice below the newest is made fully opaque, then faded from alpha 1 to
                    // 0 over two time units and deactivated, while the newest slice is switched on
                    // beneath it.
                    images[lastindex - 1].color = new Color(images[lastindex - 1].color.r, images[lastindex - 1].color.g, images[lastindex - 1].color.b, 1);
                    isButtonBlocked = true;
                    images[lastindex].gameObject.SetActive(true);
                    TimeManager.PutTimeGlobalActionAlterable(2, (t) => {
                        images[lastindex - 1].color = new Color(images[lastindex-1].color.r, images[lastindex-1].color.g, images[lastindex-1].color.b, Mathf.Lerp(1, 0, t));
                        }, () => 
                        {
                        images[lastindex - 1].gameObject.SetActive(false);
                        isButtonBlocked = false;
                        });
                    
                    if (arrowAnimationsLevels != null && arrowAnimationsLevels.Any())
                    {
                        if (showArrows)
                        {
                            // The arrow for the newest slice stays on for three time units and is
                            // then hidden. arrowAnimationsLevels is indexed by slice index.
                            TimeManager.PutTimeGlobalActionAlterable(3, (t) =>
                            {
                                arrowAnimationsLevels[lastindex].gameObject.SetActive(true);
                            }, () =>
                            {
                                arrowAnimationsLevels[lastindex].gameObject.SetActive(false);
                            });
                        }
                    }
                }
                else
                {
                    // Nothing bought yet, so only image 0 is shown.
                    images[lastindex].gameObject.SetActive(true);
                }
                // i is the next slice to buy: with lastindex 2 it is 3, priced at pageCosts[3].
                var i = lastindex + 1;
                if(i <= images.Length - 1)
                {
                    // Enough stars gives star sprite 1 and a white, clickable button. Otherwise
                    // the star uses sprite 0 and the button gets mouseEnterColor and stops
                    // responding.
                    if ( availableStars >= minimapSettings.pageCosts[i])
                    {
                        star.Swap(1);
                        minimapOpenButton.ChangeColor(Color.white);
                        minimapOpenButton.interactable = true;
                    }
                    else
                    {
                        star.Swap(0);
                        minimapOpenButton.ChangeColor(minimapOpenButton.mouseEnterColor);
                        minimapOpenButton.interactable = false;
                    }
                }
                

                var lastCout = images.Length;
                // Shows i over the slice count, e.g. "3/5" after slices 0 to 2. This matches the
                // number collected because slices 0 and 1 arrive together.
                fragmentCounter.text = i + "/" + lastCout;

                // The counter shows progress toward the next price, capped at that price
                // (pageCosts[1] for the first purchase). With a cost of 10, 7 available stars show
                // "7/10" and 12 show "10/10".
                if (minimapProfileData.collectedSlices.Count == 0)
                {
                    if(availableStars >= minimapSettings.pageCosts[i])
                    {
                        collectedStarsCounter.text = minimapSettings.pageCosts[i] + "/" + minimapSettings.pageCosts[i];
                    }
                    else
                    {
                        collectedStarsCounter.text = availableStars + "/" + minimapSettings.pageCosts[i];
                    }
                }
                else
                {
                    // Once every slice index is in collectedSlices, the counter, the star and the
                    // buy button are hidden.
                    if (images.Length == minimapProfileData.collectedSlices.Count)
                    {
                        collectedStarsCounter.text = "";
                        star.gameObject.SetActive(false);
                        minimapOpenButton.gameObject.SetActive(false);
                    }
                    else
                    {
                        if (availableStars >= minimapSettings.pageCosts[i])
                        {
                            collectedStarsCounter.text = minimapSettings.pageCosts[i] + "/" + minimapSettings.pageCosts[i];
                        }
                        else
                        {
                            collectedStarsCounter.text = availableStars + "/" + minimapSettings.pageCosts[i];
                        }                      
                    }
                }
            }
        }

        public void OnOpenButton()
        {
            if (!isButtonBlocked)
            {
                int allStars = 0;
                try
                {
                    foreach (var levelResult in levelStatistics.LevelResults)
                    {
                        allStars = allStars + levelResult.stars;
                    }
                }
                catch
                {
                    Debug.LogError("Не удалось обновить счётчики на миникарте!");
                }

                var availableStars = allStars - minimapProfileData.usedStars;
                int index = 0;
                int lastindex = 0;
                for (; index < images.Length && minimapProfileData.collectedSlices.Contains(index.ToString()); index++)
                {
                    lastindex = index;
                }
                // Same walk as UpdateItems. Afterwards index is the first missing slice, and
                // lastindex + 1 equals index unless nothing is collected yet.
                if(lastindex + 1 <= images.Length - 1)
                {
                    if (availableStars >= minimapSettings.pageCosts[lastindex + 1])
                    {
                        // With nothing collected, index is 0 and slices 0 and 1 are added together
                        // for pageCosts[1]. Otherwise only index is added, e.g. "2" for
                        // pageCosts[2]. The price goes into usedStars before the redraw with
                        // arrows.
                        if (!minimapProfileData.collectedSlices.Contains(index.ToString()))
                        {
                            if (index == 0)
                            {
                                minimapProfileData.collectedSlices.Add("0");
                                minimapProfileData.collectedSlices.Add("1");
                            }
                            else
                            {
                                minimapProfileData.collectedSlices.Add(index.ToString());
                            }
                            minimapProfileData.usedStars = minimapProfileData.usedStars + minimapSettings.pageCosts[lastindex + 1];
                        }
                        UpdateItems(true);
                    }
                }
            }
        }

        /// <summary>
        /// Hides the fragment counter, the star counter and the star icon. The buy button is left
        /// unchanged.
        /// </summary>
        public void OnLastPiece()
        {
            fragmentCounter.gameObject.SetActive(false);
            collectedStarsCounter.gameObject.SetActive(false);
            star.gameObject.SetActive(false);
        }
    }
}
