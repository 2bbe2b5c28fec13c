/*
 * Labels a debug list button and wires its click action.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ElveTro.Debuging
{
    public class UIDebugButton : MonoBehaviour
    {
        private Button button;
        [SerializeField] private Text label;

        /// <summary>
        /// Each call adds another listener, so calling Init twice on one button runs both actions
        /// on click.
        /// </summary>
        public void Init(string label, UnityAction action)
        {
            this.label.text = label;
            button = GetComponent<Button>();
            button.onClick.AddListener(action);
        }
    }
}
