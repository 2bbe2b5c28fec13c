/*
 * Shows one shared tooltip with text plus icons for the resources an object takes and gives,
 * reached through static Show and Deactivate calls. A Show call prepares the base tooltip, sets
 * missing mode, caches the request, fills the resource slots, resizes the rect to fit and then
 * positions it in world or screen space. UpdateData also runs on every resource update event and
 * marks which costs the current stock covers. In missing mode the tooltip lists only what is
 * lacking and returns to normal mode once nothing is missing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ElveTro.Common;
using ElveTro.Common.UI;
using ElveTro.Gameplay.ResourceSystem;
using ElveTro.Gameplay.ResourceSystem.UI;


namespace ElveTro.UI
{
	public class TooltipInfo : Tooltip<TooltipInfo>
	{
		
		[SerializeField]
		private Text toolTip;
		[SerializeField]
		private UITextSizeFilter textSizeFilter;
		[SerializeField]
		private Vector2 margin;
		/// <summary>
		/// Width floor for the text: the summed width of the shown slots plus the arrow, rebuilt by
		/// each UpdateData.
		/// </summary>
		private float minWidth = 0;
		[SerializeField]
		private RectTransform contentTr;
		[SerializeField]
		private GameObject arrowObj;
		[SerializeField]
		private UIResourceItemView[] needs_items;
		[SerializeField]
		private UIResourceItemView[] gives_items;

		private GameObject currentObject;
		
		private ResourceSettings resourceSettings;
		
		private bool isMissingMode;
		
		private CanvasAlphaLerp alphaLerp;
		
		private bool blinked;
		
		private float resourceItemSize;
		
		private float arrowSize;

		/// <summary>
		/// Static, so the last request persists between calls; only the parameterless Deactivate
		/// clears it.
		/// </summary>
		private static Data? lastData;
		
		private string cacheOrigTooltip;
		private ObjectResources cacheTakes;
		private ObjectResources cacheGives;
		
		protected override void OnAwake()
		{
			// Every slot is assumed to share the first needs slot's width, so needs_items must not
			// be empty.
			resourceItemSize = needs_items[0].GetComponent<RectTransform>().sizeDelta.x;
			arrowSize = arrowObj.GetComponent<RectTransform>().sizeDelta.x;
			resourceSettings = SGContainer.Get<ResourceSettings>();
		}

		private void Start()
		{
			EM.StartListening(ResourceEventTypes.Update, UpdateData);
		}

		private void PrepareTooltipData(Data data)
		{
			blinked = false;
			currentObject = data.callObject;
			if (isMissingMode)
			{
				toolTip.text = Localization.Get("NEED_MORE");
			}
			else
			{
				toolTip.text = data.tooltip;
			}
			cacheOrigTooltip = data.tooltip;
			cacheTakes = data.takeResources;
			cacheGives = data.givesResources;
			lastData = data;

			// Slots are filled before resizing because UpdateData computes minWidth, which the
			// size step then uses.
			UpdateData(ElveTro.Gameplay.ResourceSystem.ResourceSystem.Resources);
			
			m_Transform.UpdateSizeByText(textSizeFilter, toolTip.text, margin, minWidth);
		}

		public static void ShowByWorld(Data data)
		{
			_instance.PrepareTooltip();
			_instance.isMissingMode = false;
			_instance.PrepareTooltipData(data);
			_instance._ShowByWorld(data.transformData);
		}

		public static void ShowByScreen(Data data)
		{
			_instance.PrepareTooltip();
			_instance.isMissingMode = false;
			_instance.PrepareTooltipData(data);
			_instance._ShowByScreen(data.transformData);
		}

		public static void ShowMissingByWorld(Data data)
		{
			_instance.PrepareTooltip();
			_instance.isMissingMode = true;
			_instance.PrepareTooltipData(data);
			_instance._ShowByWorld(data.transformData);
		}

		public static void Deactivate()
		{
			// Hides only when no object owns the tooltip; owners call the overload that takes
			// their GameObject instead.
			if (_instance != null && _instance.currentObject == null)
			{
				_instance.gameObject.SetActive(false);
				lastData = null;
			}
		}

		public static void Deactivate(GameObject obj)
		{
			// Requests from any object other than the current owner are ignored, so an earlier
			// owner cannot hide a tooltip that a newer object now shows.
			if (_instance != null && _instance.currentObject == obj)
			{
				CursorManager.SetCursor("");
				_instance.currentObject = null;
				if (_instance.gameObject != null)
				{
					_instance.gameObject.SetActive(false);
				}
			}
		}

		public struct Data
		{
			public GameObject callObject;
			public ObjectResources takeResources;
			public ObjectResources givesResources;
			public string tooltip;
			public TooltipTransformData transformData;
		}

		public void UpdateData(object data)
		{
			if (data == null)
			{
				return;
			}

			var resources = (ObjectResources)data;

			for (int i = 0; i < needs_items.Length; i++)
			{
				needs_items[i].Hide();
			}

			for (int i = 0; i < gives_items.Length; i++)
			{
				gives_items[i].Hide();
			}

			minWidth = 0.0f;

			var needsExist = cacheTakes != null;
			if (needsExist)
			{
                ObjectResources rss = new ObjectResources();

                if (isMissingMode)
                {
                    // blinked makes the MissingResources event fire once per PrepareTooltipData,
                    // not on every resource update.
                    rss = ElveTro.Gameplay.ResourceSystem.ResourceSystem.GetMissedResources(cacheTakes);
                    if (!blinked)
                    {
                        EM.Trigger(ResourceEventTypes.MissingResources, rss);
                        blinked = true;
                    }
                }
                else
                {
                    rss = cacheTakes;
                }

				// Nothing is missing any more: leave missing mode, restore the original text,
				// rebuild from the cached request, then refresh the slots and the size.
				if (isMissingMode && rss.Count == 0)
				{
					isMissingMode = false;
					toolTip.text = cacheOrigTooltip;
					if (lastData != null)
					{
						PrepareTooltipData((Data)lastData);
					}
					UpdateData(resources);
					m_Transform.UpdateSizeByText( textSizeFilter, toolTip.text, margin, minWidth);
					return;
				}
               
                bool endlessResMode = DebugHelperConsts.IsEndlessResources;
				int extIndex = 0;
				foreach (var res in rss)
				{
					if (extIndex >= needs_items.Length) break;
					
					var resData = resourceSettings.Get(res.Key);
					// In missing mode every item is shown unavailable; otherwise an item is
					// available when stock covers its value or endless resources is on. Example: a
					// cost of 5 with a stock of 3 is unavailable.
					var available = (endlessResMode || resources.ContainsKey(res.Key) && resources[res.Key] >= res.Value) && !isMissingMode;
					
					if (resData == null)
						Debug.LogError("Не найдены настройки ресурса " + res.Key + " для отображения в тултипе!");
					else if (resData.Icon == null)
						Debug.LogError("Не найдена иконка ресурса " + res.Key + " для отображения в тултипе!");
					
					needs_items[extIndex].SetInfo(res.Value, resData != null ? resData.Icon : null, available, isMissingMode);

					extIndex++;
				}
				// Example: two cost icons of width 40 add 80 to minWidth.
				minWidth += resourceItemSize * extIndex;
			}

			var givesExist = cacheGives != null && !isMissingMode;
			if (givesExist)
			{
				int extIndex = 0;
				foreach (var res in cacheGives)
				{
					if (extIndex >= gives_items.Length) break;
					
					var resData = resourceSettings.Get(res.Key);
					
					if (resData == null)
						Debug.LogError("Не найдены настройки ресурса " + res.Key + " для отображения в тултипе!");
					else if (resData.Icon == null)
						Debug.LogError("Не найдена иконка ресурса " + res.Key + " для отображения в тултипе!");

					gives_items[extIndex].SetInfo(res.Value, resData != null ? resData.Icon : null, true, false);

					extIndex++;
				}
				minWidth += resourceItemSize * extIndex;
			}

			// The arrow appears only between a cost row and a gain row, and gains are hidden in
			// missing mode.
			arrowObj.SetActive(needsExist && givesExist);
			if (needsExist && givesExist)
			{
				minWidth += arrowSize;
			}

			// With neither list there is nothing to show, so the tooltip is closed.
			if (!needsExist && !givesExist)
			{
				ForceDeactivate();
			}
		}

		public static string GetTooltipText()
		{
            return _instance.toolTip.text;
		}

        public static bool IsTooltipActive()
        {
            return _instance.gameObject.activeSelf;
        }
    }
}
