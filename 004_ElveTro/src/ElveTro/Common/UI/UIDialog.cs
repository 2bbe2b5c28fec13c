/*
 * Base for closable dialogs. Enabling one raises UIManager's open-dialog count, fades its
 * CanvasGroup in and announces OpenDialog with DialogId. Close fades out, then Hide runs OnClosed,
 * lowers the count and deactivates the object. The close button and the Escape key both lead to
 * Close.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ElveTro.Common.UI
{
	public abstract class UIDialog : MonoBehaviour, IUIController
	{
		[SerializeField]
		protected Button close;
		public bool playDefaultCloseSound = true;

		private CanvasAlphaLerp windowAlphaLerp;
		private bool canClose = true;
		private const float FADE_DELAY = 0.3f;

		public abstract string DialogId { get; }

		/// <summary>
		/// Setting this also switches the close button's interactability, and Escape is ignored
		/// while it is false.
		/// </summary>
		public bool CanClose
		{
			get
			{
				return canClose;
			}
			set
			{
				canClose = value;

				if (close != null)
				{
					close.interactable = value;
				}
			}
		}

		virtual protected bool IsFadeIn
		{
			get
			{
				return true;
			}
		}

		virtual protected bool IsFadeOut
		{
			get
			{
				return true;
			}
		}

		protected virtual void Start()
		{
			if (close != null)
			{
				close.onClick.AddListener(() =>
				{
					if (playDefaultCloseSound)
					{
						EM.Trigger(EventTypes.CloseClick);
					}
					
					Close();
				});
			}
		}

		protected virtual void OnEnable()
		{
			UIManager.RegisterActiveUI(true);

			// The CanvasGroup is looked up only once. Without one the dialog opens and closes with
			// no fade.
			if (windowAlphaLerp == null)
			{
				var group = GetComponent<CanvasGroup>();

				if (group != null)
				{
					group.alpha = 0f;
					windowAlphaLerp = new CanvasAlphaLerp(group, FADE_DELAY);
				}
			}

			if (windowAlphaLerp != null)
			{
				if (IsFadeIn)
				{
					windowAlphaLerp.SetAlpha(1f);
				}
				else
				{
					windowAlphaLerp.SetAlphaWithoutLerp(1f);
				}
			}
			
			EM.Trigger(UIEventTypes.OpenDialog, DialogId);
		}

		protected virtual void OnClosed()
		{
			
		}

		/// <summary>
		/// OnClosed runs while the object is still active, before the count drops.
		/// </summary>
		private void Hide()
		{
			OnClosed();
			UIManager.RegisterActiveUI(false);
			gameObject.SetActive(false);
		}

		/// <summary>
		/// The parent argument is ignored here. Activation triggers OnEnable, which does the
		/// opening work.
		/// </summary>
		public virtual void Show(UIDialog parent = null) 
		{
			gameObject.SetActive(true);
		}

		public virtual void Close()
		{
			if (IsFadeOut)
			{
				if (windowAlphaLerp != null)
				{
					windowAlphaLerp.SetAlpha(0f);
				}

				// Invoke calls Hide by name, so renaming Hide breaks fade-out closing; Close
				// called again during the fade leaves the queued Hide as the only one.
				if (!IsInvoking("Hide"))
				{
					Invoke("Hide", FADE_DELAY);
				}
			}
			else
			{
				if (windowAlphaLerp != null)
				{
					windowAlphaLerp.SetAlphaWithoutLerp(0f);
				}

				Hide();
			}
		}

		void OnGUI()
		{
			var e = Event.current;
			if (e.isKey && e.type == EventType.KeyUp && e.keyCode == KeyCode.Escape && gameObject.activeSelf && CanClose)
			{
				Close();
			}
		}
	}
}
