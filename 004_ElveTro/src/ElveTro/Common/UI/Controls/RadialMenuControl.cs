/*
 * Places RadialMenuButton children evenly around a circle, opens with Show, and closes when a
 * click lands outside its buttons. Init can be called several times: each call adds buttons,
 * respaces all of them, and records names and positions in parallel lists. When every button is an
 * upgrade, destroy or boost button, SortButtons moves them into fixed slots each time the menu is
 * enabled. Update ignores the first frame after opening, and a button's OnDown marks a child click
 * so that same click does not close the menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace ElveTro.Common.UI.Controls
{
    public class RadialMenuControl : MonoBehaviour
    {
        [SerializeField] private float radius = 1f;
        /// <summary>
        /// The offset is added before scaling by radius, so it is in radius units.
        /// </summary>
        [SerializeField] [Range(-10f, 10f)] private float buttonsYOffset;
        [SerializeField] [Range(-10f, 10f)] public float tooltipButtonsYOffset;
        [SerializeField] private RadialMenuButton buttonPrefab;
        [SerializeField] private UnityEvent onDownAction;
        [SerializeField] private UnityEvent onExitClick;
        /// <summary>
        /// Buttons in layout order. Indices match cacheNames and cachePositions.
        /// </summary>
        [SerializeField] private List<RadialMenuButton> cache = new List<RadialMenuButton>();
        private List<string> cacheNames = new List<string>();
        private List<Vector3> cachePositions = new List<Vector3>();
        public event Action onClosed;
        /// <summary>
        /// Icon names of upgrade, destroy and boost buttons. SortButtons runs only when every
        /// button is one of these.
        /// </summary>
        List<string> specialCacheNames = new List<string>();
        /// <summary>
        /// Set by a button press, so Update does not treat that same mouse press as a click outside
        /// the menu.
        /// </summary>
        bool isChildButtonClick;
        private bool isEnabled;
        public bool IsEnabled => isEnabled;

        /// <summary>
        /// False during the first frame after Show, so the click that opened the menu does not
        /// close it at once.
        /// </summary>
        bool nextFrameBool;

        private void OnEnable()
        {
            if (specialCacheNames.Count == cache.Count)
                SortButtons();
        }

        public void Init(RadialMenuItemData[] items)
        {
            int currentCacheItemCount = cache.Count;

            for (int i = 0; i < items.Length; i++)
            {
                string itemKey = items[i].iconName;
                RadialMenuButton item = Instantiate(buttonPrefab, transform);
                // With n buttons in total, button k (counting from 1) sits at angle -2πk/(n+1),
                // and the bottom slot (k=0) is left empty. Example with n=3: left, top, right.
                float a = -((2 * Mathf.PI) / (currentCacheItemCount + items.Length + 1)) *
                                        (currentCacheItemCount + i + 1);
                float x1 = Mathf.Sin(a);
                float y1 = -Mathf.Cos(a);
                // The layout uses x=sin, y=-cos. z is set to -0.1 and, like x and y, is scaled by
                // radius.
                item.transform.localPosition = new Vector3(x1, y1 + buttonsYOffset, -0.1f) * radius;
                item.Init(items[i]);

                cache.Add(item);
                cacheNames.Add(itemKey);
                cachePositions.Add(item.transform.localPosition);
                
                if (itemKey == "upgrade" || itemKey == "destroy" || itemKey.Contains("boost"))
                    specialCacheNames.Add(itemKey);
            }

            // Existing buttons are moved to the first slots for the new total, so the spacing
            // stays even after adding buttons.
            for (int i = 0; i < currentCacheItemCount; i++)
            {
                float a = -((2 * Mathf.PI) / (currentCacheItemCount + items.Length + 1)) * (i + 1);
                float x1 = Mathf.Sin(a);
                float y1 = -Mathf.Cos(a);
                cache[i].transform.localPosition = new Vector3(x1, y1 + buttonsYOffset, -0.1f) * radius;
                cachePositions[i] = cache[i].transform.localPosition;
            }
            // Init leaves the menu hidden. Call Show to open it.
            gameObject.SetActive(false);
        }

        public void Init(RadialMenuItemData item)
        {
            Init(new[] { item });
        }

        /// <summary>
        /// Deactivates the menu and resets its state, then raises onClosed and after that
        /// onExitClick.
        /// </summary>
        public void Close()
        {
            gameObject.SetActive(false);
            isEnabled = false;
            nextFrameBool = false;
            if (onClosed != null)
                onClosed();
            if (onExitClick != null)
                onExitClick.Invoke();
        }

        public void OnButtonDown()
        {
            if (onDownAction != null)
                onDownAction.Invoke();
        }

        public void OnButtonClick()
        {
            isChildButtonClick = true;
        }

        void Update()
        {
            if (isEnabled)
            {
                if (nextFrameBool)
                {
                    // Update runs only while the object is active. A mouse press in a frame where
                    // a child click was marked keeps the menu open and clears the flag.
                    if (Input.GetMouseButtonDown(0) && !isChildButtonClick)
                        Close();
                    else
                        isChildButtonClick = false;
                }
                else nextFrameBool = true;
            }
        }

        /// <summary>
        /// Raises FinishShowMenu and then activates the menu. Does nothing if it is already
        /// enabled.
        /// </summary>
        public void Show()
        {
            if (!IsEnabled)
            {
                EM.Trigger(EventTypes.FinishShowMenu);
                gameObject.SetActive(true);
                isEnabled = true;
            }
        }

        public void UpdateData()
        {
            foreach (RadialMenuButton data in cache)
            {
                data.UpdateData();
            }
        }

        /// <summary>
        /// Slots come from cachePositions: upgrade takes slot 0, boost the next free slot, and
        /// destroy the slot after both. Example: destroy, upgrade, boost_x give upgrade 0, boost 1
        /// and destroy 2.
        /// </summary>
        private void SortButtons()
        {
            foreach (RadialMenuButton data in cache)
            {
                var iconName = data.GetIconName();
                if (iconName == "upgrade")
                {
                    data.transform.localPosition = cachePositions[0];
                }
                else if (iconName.Contains("boost"))
                {
                    if (cacheNames.Contains("upgrade"))
                        data.transform.localPosition = cachePositions[1];
                    else
                        data.transform.localPosition = cachePositions[0];
                }
                else if (iconName == "destroy")
                {
                    if (cacheNames.Contains("upgrade"))
                    {
                        if (!string.IsNullOrEmpty(cacheNames.FirstOrDefault(s => s.Contains("boost"))))
                            data.transform.localPosition = cachePositions[2];
                        else
                            data.transform.localPosition = cachePositions[1];
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(cacheNames.FirstOrDefault(s => s.Contains("boost"))))
                            data.transform.localPosition = cachePositions[1];
                        else
                            data.transform.localPosition = cachePositions[0];
                    }
                }
            }
        }

        /// <summary>
        /// Indexes outside the list are ignored. Positions are not recomputed, so the hidden button
        /// leaves its slot empty, and the button stays inactive through later Show calls.
        /// </summary>
        public void HideItemByIndex(int index)
        {
            if(index < 0 || index >= cache.Count)
                return;
            cache[index].gameObject.SetActive(false);
        }
    }
}
