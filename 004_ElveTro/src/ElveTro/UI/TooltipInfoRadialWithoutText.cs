/*
 * Tooltip that shows a text plus the resources an action takes and gives, as icon items with an
 * arrow between them. Each static Show method works on the single _instance: PrepareTooltip runs
 * first, then PrepareTooltipData caches the data and fills the items through UpdateData, then the
 * base class places the tooltip. UpdateData also runs on every resource update event, so
 * completion marks follow the current stock. Missing mode lists only lacking resources and ends by
 * itself once nothing is missing.
 */
using SYROVIO.Common;
using UnityEngine;
using ElveTro.Gameplay.ResourceSystem;
using ElveTro.Gameplay.ResourceSystem.UI;
using UnityEngine.UI;
using ElveTro.Common;

namespace ElveTro.UI
{
	public class TooltipInfoRadialWithoutText : Tooltip<TooltipInfoRadialWithoutText>
	{
		public struct Data
		{
			public GameObject callObject;
			public ObjectResources takeResources;
			public ObjectResources givesResources;
			public string tooltip;
			public TooltipTransformData transformData;
		}

		[SerializeField] private Text toolTip;
		[SerializeField] private UITextSizeFilter textSizeFilter;
		[SerializeField] private Vector2 margin;
		/// <summary>
		/// Width the content needs: the item width for each shown item, plus the arrow. Every
		/// UpdateData recomputes it.
		/// </summary>
		private float minWidth;

		[SerializeField] private RectTransform contentTr;
		[SerializeField] private GameObject arrowObj;
		[SerializeField] private UIResourceItemView[] needs_items;
		[SerializeField] private UIResourceItemView[] gives_items;
		private GameObject currentObject;
		private ResourceSettings resourceSettings;
		private bool isMissingMode;
		CanvasAlphaLerp alphaLerp;
		/// <summary>
		/// Set once the missing-resources event has fired for the current data, so later resource
		/// updates do not fire it again.
		/// </summary>
		bool blinked;
		float resourceItemSize;
		float arrowSize;

		/// <summary>
		/// Static copy of the last shown data, used to rebuild the tooltip when missing mode ends;
		/// only the parameterless Deactivate clears it.
		/// </summary>
		static Data? lastData = null;
		string cacheOrigTooltip;
		ObjectResources cacheTakes;
		ObjectResources cacheGives;

		protected override void OnAwake()
		{
			// Item and arrow widths are read once, so needs_items must have at least one entry.
			resourceItemSize = needs_items[0].GetComponent<RectTransform>().sizeDelta.x;
			arrowSize = arrowObj.GetComponent<RectTransform>().sizeDelta.x;
			resourceSettings = SGContainer.Get<ResourceSettings>();
		}
		void Start()
		{
			EM.StartListening(ResourceEventTypes.Update, UpdateData);
		}
		void PrepareTooltipData(Data data)
		{
			blinked = false;
			currentObject = data.callObject;
			// Missing mode shows the localized NEED_MORE text, but the original text is still
			// cached for when that mode ends.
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

			UpdateData(ElveTro.Gameplay.ResourceSystem.ResourceSystem.Resources);
			// This runs after UpdateData because that call sets minWidth.
			TooltipHelper.UpdateSizeByText(m_Transform, textSizeFilter, toolTip.text, margin, minWidth);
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
		/// <summary>
		/// Same as ShowByWorld, but only the take resources the player lacks are listed.
		/// </summary>
		public static void ShowMissingByWorld(Data data)
		{
			_instance.PrepareTooltip();
			_instance.isMissingMode = true;
			_instance.PrepareTooltipData(data);
			_instance._ShowByWorld(data.transformData);
		}
		/// <summary>
		/// Hides the tooltip only when no object owns it, and also forgets lastData.
		/// </summary>
		public static void Deactivate()
		{
			if (_instance != null)
				if (_instance.currentObject == null)
				{
					_instance.gameObject.SetActive(false);
					lastData = null;
				}
		}
		/// <summary>
		/// Ignores any object other than the current owner. For the owner, it resets the cursor and
		/// releases ownership but keeps lastData.
		/// </summary>
		public static void Deactivate(GameObject obj)
		{
			if (_instance != null)
				if (_instance.currentObject == obj)
				{
					CursorManager.SetCursor("");
					_instance.currentObject = null;
					if (_instance.gameObject != null)
					{
						_instance.gameObject.SetActive(false);
					}
				}
		}
		/// <summary>
		/// Receives the current stock as an object so it can serve as the event handler. Each run
		/// hides all items and refills them.
		/// </summary>
		public void UpdateData(object data)
		{
			ObjectResources resources = (ObjectResources)data;
			ResourceData resourceData;
			bool hasTakes;
			bool hasGives;

			for (int i = 0; i < needs_items.Length; i++) needs_items[i].Hide();
			for (int i = 0; i < gives_items.Length; i++) gives_items[i].Hide();

			minWidth = 0;

			// Needs resources
			hasTakes = cacheTakes != null;
			if (hasTakes)
			{
				ObjectResources requiredResources = new ObjectResources();

				if (isMissingMode)
				{
					// Only what GetMissedResources returns for the cost is listed, and the event
					// fires once per prepared data.
					requiredResources = ElveTro.Gameplay.ResourceSystem.ResourceSystem.GetMissedResources(cacheTakes);

					if (!blinked)
					{
						EM.Trigger(ResourceEventTypes.MissingResources, requiredResources);
						blinked = true;
					}
				}
				else
				{
					requiredResources = cacheTakes;
				}

				// When nothing is missing any more, the tooltip switches back to normal mode,
				// rebuilds from lastData, and renders and resizes again before leaving this pass.
				if (isMissingMode && requiredResources.Count == 0)
				{
					isMissingMode = false;
					toolTip.text = cacheOrigTooltip;
					if (lastData != null)
					{
						PrepareTooltipData(lastData.Value);
					}
					UpdateData(resources);
					TooltipHelper.UpdateSizeByText(m_Transform, textSizeFilter, toolTip.text, margin, minWidth);
					return;
				}

				bool endlessResources = DebugHelperConsts.IsEndlessResources;
				int count = 0;
				foreach (var pair in requiredResources)
				{
					if (count >= needs_items.Length) break;

					resourceData = resourceSettings.Get(pair.Key);
					if (resourceData == null) Debug.LogError($"Не найдены настройки ресурса {pair.Key} для отображения в тултипе!");
					else if (resourceData.Icon == null) Debug.LogError($"Не найдена иконка ресурса {pair.Key} для отображения в тултипе!");

					// Items in missing mode are never marked complete. Otherwise an item is
					// complete when the endless debug flag is set or when the stock covers the
					// amount; holding 3 of a needed 5 leaves it incomplete.
					bool isComplete = !isMissingMode && (endlessResources || (resources.ContainsKey(pair.Key) && resources[pair.Key] >= pair.Value));
					needs_items[count].SetInfo(pair.Value, resourceData != null ? resourceData.Icon : null, isComplete, isMissingMode);
					count++;
				}
				minWidth += resourceItemSize * count;
			}

			// Gives resources
			hasGives = cacheGives != null && !isMissingMode;
			// Gives are never shown in missing mode.
			if (hasGives)
			{
				int count = 0;
				foreach (var pair in cacheGives)
				{
					if (count >= gives_items.Length) break;

					resourceData = resourceSettings.Get(pair.Key);
					if (resourceData == null) Debug.LogError($"Не найдены настройки ресурса {pair.Key} для отображения в тултипе!");
					else if (resourceData.Icon == null) Debug.LogError($"Не найдена иконка ресурса {pair.Key} для отображения в тултипе!");
					gives_items[count].SetInfo(pair.Value, resourceData != null ? resourceData.Icon : null, true, false);
					count++;
				}
				// Two takes and one give with 40-wide items and a 20-wide arrow give minWidth 40 ×
				// 3 + 20 = 140.
				minWidth += resourceItemSize * count;
			}

			arrowObj.SetActive(hasTakes && hasGives);
			if (hasTakes && hasGives) minWidth += arrowSize;

			if (!hasTakes && !hasGives)
			{
				// Deactivate tooltip if hasn't content
				ForceDeactivate();
			}

		}

		public static string GetTooltipText() { return _instance.toolTip.text; }
		public static bool IsTooltipActive() { return _instance.gameObject.activeSelf; }
	}
}
