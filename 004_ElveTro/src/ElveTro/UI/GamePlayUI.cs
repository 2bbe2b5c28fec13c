/*
 * Switches the gameplay screen on or off, and in each direction fires a serialized UnityEvent
 * after the screen's own active state has changed.
 */
using UnityEngine;
using UnityEngine.Events;
using ElveTro.Common.UI;
using ElveTro.Level.Settings;
using ElveTro.Level;
using UnityEngine.UI;

namespace ElveTro.UI
{
	public class GamePlayUI : MonoBehaviour, IUIController
	{
		[SerializeField]
		private UnityEvent onGamePlayActivate;
		[SerializeField]
		private UnityEvent onGamePlayDeactivate;

		public void Activate()
		{
			// Both tooltip types and the menu dialog are hidden first, so none of them stays over
			// the gameplay view.
			Tooltip<TooltipText>.ForceDeactivate();
			Tooltip<TooltipInfo>.ForceDeactivate();
			UIManager.GetController<MenuDialog>().gameObject.SetActive(false);
			gameObject.SetActive(true);
			if (onGamePlayActivate != null)
			{
				onGamePlayActivate.Invoke();
			}
		}

		public void Deactivate()
		{
			gameObject.SetActive(false);
			if (onGamePlayDeactivate != null)
			{
				onGamePlayDeactivate.Invoke();
			}
		}
	}
}
