/*
 * Per-scene registry of UI controllers and counter of open dialogs. On Awake and after every scene
 * load it gathers all IUIController objects, zeroes the dialog count and drops the cached orbit
 * restrictions. Dialogs call RegisterActiveUI as they open and hide, and other code looks
 * controllers up by type or dialog id and reads the lazily found main canvas.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using ElveTro.Common.Generic;
using ElveTro.Common.Helpers;

namespace ElveTro.Common.UI
{
    public class UIManager : SingleObjectInScene<UIManager>
    {
		private Canvas currentCanvas;
		private RectTransform canvasTransform;
		private List<UIOrbitRestriction> orbitRestrictions;
		public static bool IsBlockedOnMap;
		public static bool IsBlockedScroll;
		private IUIController[] controllers;
		/// <summary>
		/// Static, so it outlives a scene; OnInitScene sets it back to zero.
		/// </summary>
		public static int CountActiveDialogs { get; private set; }
		public static bool IsUIDialogVisible => CountActiveDialogs > 0;

        public static Canvas Canvas
        {
            get
            {
                // Found by the object name MAIN_CANVAS. If no such object exists, the GetComponent
                // call throws NullReferenceException.
                if (instance.currentCanvas == null)
					instance.currentCanvas = GameObject.Find("MAIN_CANVAS").GetComponent<Canvas>();

				return instance.currentCanvas;
            }
		}

		public static RectTransform CanvasTransform
        {
            get
            {
                if (instance.canvasTransform == null)
					instance.canvasTransform = Canvas.GetComponent<RectTransform>();

				return instance.canvasTransform;
            }
		}

		public static List<UIOrbitRestriction> OrbitRestrictions
        {
			get
            {
                // The list is built once per scene and cleared when the scene's controllers are
                // found again.
                if (instance.orbitRestrictions == null)
					instance.orbitRestrictions = GetControllers<UIOrbitRestriction>().ToList();

				return instance.orbitRestrictions;
			}
		}

		/// <summary>
		/// The event fires on every call, not only on changes. Going from 1 to 2 still sends true,
		/// going from 1 to 0 sends false, and a close at 0 keeps the count at 0 and sends false.
		/// </summary>
		public static void RegisterActiveUI(bool isActive)
        {
			if (isActive)
            {
                CountActiveDialogs++;
            }
            else
            {
                CountActiveDialogs--;

                if (CountActiveDialogs < 0)
                    CountActiveDialogs = 0;
            }

            if (CountActiveDialogs == 0)
            {
				EM.Trigger(UIEventTypes.UIDialogVisibileChanged, false);
            }
            else
            {
				EM.Trigger(UIEventTypes.UIDialogVisibileChanged, true);
			}
        }

        protected override void OnAwake()
        {
            OnInitScene();
            SceneManager.sceneLoaded += (s, l) => OnInitScene();
            // With both hooks in place, a scene load that also raises SceneLoaded rebuilds the
            // lists twice.
            EM.StartListening(EventTypes.SceneLoaded, s => OnInitScene());
		}

        private void OnInitScene()
        {
			CountActiveDialogs = 0;
			instance.controllers = InterfaceHelper.FindObjects<IUIController>().ToArray();
			instance.orbitRestrictions = null;
		}

        public static TController GetController<TController>() where TController : Component, IUIController
        {
            for(int i = 0; i < instance.controllers.Length; i++)
            {
                if(instance.controllers[i] is TController)
                {
                    // Returns the first match in the order FindObjects gave, or null if there is
                    // none.
                    return (TController) instance.controllers[i];
                }
            }

            return null;
        }

        /// <summary>
        /// A deferred iterator: controllers are read only when the result is enumerated, so
        /// enumerating after a scene change sees the new scene's controllers.
        /// </summary>
        public static IEnumerable<TController> GetControllers<TController>() where TController : Component, IUIController
        {
			for (int i = 0; i < instance.controllers.Length; i++)
			{
				if (instance.controllers[i] is TController)
				{
					yield return (TController)instance.controllers[i];
				}
			}
		}

		public static UIDialog GetDialog(string id)
		{
            foreach (var i in instance.controllers)
            {
                // The != null check uses Unity's comparison, which also rejects destroyed dialogs.
                if(i is UIDialog dialog && dialog != null)
                {
                    if (dialog.DialogId == id)
                        return dialog;
                }
            }

            return null;
		}

		public static void ResetCanvas()
        {
            instance.currentCanvas = null;
            instance.canvasTransform = null;
        }

		public static bool IsPointerOverUIObject()
		{
			var eventDataCurrentPosition = new UnityEngine.EventSystems.PointerEventData(
				UnityEngine.EventSystems.EventSystem.current);
			eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			var results = new List<UnityEngine.EventSystems.RaycastResult>();
			// Any hit at the mouse position from the current EventSystem's raycasters counts, so
			// EventSystem.current must exist.
			UnityEngine.EventSystems.EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
			return results.Count > 0;
		}
	}
}
