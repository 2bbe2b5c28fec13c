/*
 * One magic slot button. Show looks up the magic's MagicData in MagicSettings and takes its icons
 * and time. It also stores the callback, marks the slot ready, plays the shutter animation forward
 * and enables the button. OnReset disables the button, plays the same clip backwards and clears
 * the ready flag. A click passes the slot to the callback given to Show. Hovering over a ready,
 * interactable slot shows the localized tooltip at the stored position.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ElveTro.UI;

namespace ElveTro.Gameplay.MagicSystem.UI
{
    public class MagicUIProcessorSelector : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] bool backgroundDisableByDefault;
        [SerializeField] Image backgroundImage;
        [SerializeField] Image image;
        [SerializeField] UnityEngine.Animation suttersAnimation;

        UnityAction<MagicUIProcessorSelector> onProcessorSelected;

        [HideInInspector] public bool isReady = false;

        float time;
        string magicId;
        Vector2 tooltipPos;
        string tooltip;


        public float Time { get { return time; } }
        public string MagicId { get { return magicId; } }


        void Awake()
        {
            // The slot needs a Button on the same object; the button stays non-interactable until
            // Show.
            var button = GetComponent<Button>();
            button.onClick.AddListener(OnClick);
            button.interactable = false;
        }

        void Init(string magicId, Vector2 tooltipPos, UnityAction<MagicUIProcessorSelector> onProcessorSelected)
        {
            var data = SGContainer.Get<MagicSettings>().Get(magicId);
            // An unknown id throws ApplicationException. Inside MagicUIController.OnRenewal, this
            // leaves the later slots of that renewal unfilled.
            if (data == null)
                throw new System.ApplicationException("Не удалось найти магию c id:" + magicId);

            tooltip = data.Tooltip;
            image.sprite = data.Sprite;
            backgroundImage.sprite = data.SpriteDisabled;
            time = data.Time;
            this.magicId = magicId;
            this.tooltipPos = tooltipPos;
            this.onProcessorSelected = onProcessorSelected;
            isReady = true;
        }

        public void Show(string magicId, Vector2 tooltipPos, UnityAction<MagicUIProcessorSelector> onProcessorSelected)
        {
            Init(magicId, tooltipPos, onProcessorSelected);
            // The icon starts full, and SetProgress lowers it while the magic is used.
            image.fillAmount = 1;
            if (backgroundDisableByDefault)
                backgroundImage.gameObject.SetActive(true);
            // Speed 1 plays the shutters forward; OnReset reuses the same clip at speed -1 to play
            // it backwards.
            suttersAnimation["MagicShuttersAnimation"].speed = 1;
            suttersAnimation.Play("MagicShuttersAnimation", PlayMode.StopAll);
            GetComponent<Button>().interactable = true;
        }

        public void ChangeTooltipPos(Vector2 tooltipPos)
        {
            this.tooltipPos = tooltipPos;
        }

        public void OnClick()
        {
            // The callback runs first. When the controller resets all ready slots for an instant
            // magic, this slot is closed too, because isReady is still true.
            onProcessorSelected.Invoke(this);
            GetComponent<Button>().interactable = false;
            Tooltip<TooltipText>.ForceDeactivate();
        }

        public void OnReset()
        {
            GetComponent<Button>().interactable = false;

            suttersAnimation["MagicShuttersAnimation"].speed = -1;
            suttersAnimation.Play("MagicShuttersAnimation", PlayMode.StopAll);
            isReady = false;
            if (backgroundDisableByDefault)
                backgroundImage.gameObject.SetActive(false);
        }

        public void OnFullReset()
        {
            // Emptying the fill first is the only difference between a full reset and OnReset.
            image.fillAmount = 0;
            OnReset();
        }

        public void OnPointerEnter(PointerEventData pointerEventData)
        {
            if (isReady && GetComponent<Button>().interactable)
            {
                // Center and offset both get the same stored position, which ChangeTooltipPos
                // updates when the resolution changes.
                TooltipText.ShowByScreen(new TooltipText.Data()
                {
                    tooltip = Localization.Get(magicId),
                    transformData = new TooltipTransformData()
                    {
                        centerPosition = tooltipPos,
                        offsetPosition = tooltipPos
                    }
                });
            }
        }

        public void OnPointerExit(PointerEventData pointerEventData)
        {
            Tooltip<TooltipText>.ForceDeactivate();

        }

        public void SetProgress(float progress)
        {
            image.fillAmount = progress;
        }
    }
}
