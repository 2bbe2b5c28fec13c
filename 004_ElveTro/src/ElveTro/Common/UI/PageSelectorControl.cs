/*
 * Makes an array of toggles act as page tabs. The toggle turned on becomes the current page and is
 * locked against clicks, and onPageChanged reports its index.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ElveTro.Common.UI
{
	[System.Serializable]
	public class PageSelectorEvent : UnityEvent<int>
	{
	}

	public class PageSelectorControl : MonoBehaviour, IUIController
	{
		[SerializeField]
		private Toggle[] items;
		public PageSelectorEvent onPageChanged;

		private int currentPageIndex = 0;

		public int PageCount => items.Length;

		void Start()
		{
			for(int i = 0; i < items.Length; i++)
            {
				// A per-iteration copy, so each listener reports its own index.
				int index = i;
				items[i].onValueChanged.AddListener(v =>
				{
					if(v)
						ChangePage(index);
				});
            }
		}

		void OnEnable()
        {
			ResetSelector();
        }

		/// <summary>
		/// Turning the old toggle off calls its listener with false, which the listener ignores.
		/// </summary>
		private void ChangePage(int index)
        {
			if (index == currentPageIndex)
				return;

			items[currentPageIndex].isOn = false;
			items[currentPageIndex].interactable = true;
			currentPageIndex = index;
			items[currentPageIndex].interactable = false;

			onPageChanged?.Invoke(index);
        }

		/// <summary>
		/// Shows the first pageCount toggles and hides the rest. A count above items.Length throws.
		/// </summary>
		public void SetPageCount(int pageCount)
        {
			int i = 0;

			for(; i < pageCount; i++)
            {
				items[i].gameObject.SetActive(true);
            }

			for(; i < items.Length; i++)
            {
				items[i].gameObject.SetActive(false);
            }
		}

		public void ResetSelector()
        {
			for(int i = 0; i < items.Length; i++)
            {
				items[i].isOn = false;
				items[i].interactable = true;
            }

			// Once Start has added the listeners, turning toggle 0 on runs ChangePage(0), which
			// moves currentPageIndex back if another page was current.
			items[0].isOn = true;
			items[0].interactable = false;
        }
    }
}
