// Stand-in for UnityEngine.EventSystems: UIBehaviour, the EventSystem (current, selection, UI raycast),
// the event data and the pointer handler interfaces the game implements.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        static EventSystem() => EngineHost.OnReset += () => s_Systems.Clear();

        // The first enabled one, as in Unity.
        public static EventSystem current => s_Systems.Count > 0 ? s_Systems[0] : null;

        GameObject m_CurrentSelected;

        public GameObject currentSelectedGameObject => m_CurrentSelected;

        void OnEnable() => s_Systems.Add(this);

        void OnDisable() => s_Systems.Remove(this);

        /// <summary>
        /// Only stores the object; Unity's EventSystem also sends deselect and select events to the
        /// old and new selection.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) => m_CurrentSelected = selected;

        // Hits every active raycast-target Graphic under a Canvas whose rect holds the pointer position
        // (a screen-space overlay canvas: world units are screen pixels).
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            // Hits come in FindObjectsOfType order and need no raycaster; Unity's RaycastAll asks
            // the active raycasters and sorts the hits front to back.
            foreach (var graphic in FindObjectsOfType<Graphic>())
            {
                var rt = graphic.rectTransform;
                if (rt == null || !graphic.raycastTarget || !graphic.IsActive() || graphic.GetComponentInParent<Canvas>() == null)
                    continue;
                var corners = new Vector3[4];
                rt.GetWorldCorners(corners);
                Vector2 p = eventData.position;
                if (p.x >= corners[0].x && p.x <= corners[2].x && p.y >= corners[0].y && p.y <= corners[2].y)
                    raycastResults.Add(new RaycastResult { gameObject = graphic.gameObject, screenPosition = p });
            }
        }
    }

    public class BaseEventData
    {
        protected readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem) => m_EventSystem = eventSystem;
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public Vector2 screenPosition;
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
}
