/*
 * Message panel that shows a header and text and quits the application when closed, either through
 * its optional close button or when Escape is released while the panel is active.
 */
using UnityEngine;
using UnityEngine.UI;
using ElveTro.Audio;

namespace ElveTro.UI
{
    public class SplashDialog : MonoBehaviour
    {
        [SerializeField] Text header;
        [SerializeField] Text content;
        [SerializeField] Button close;

        public void Start()
        {
            if (close != null)
            {
                close.onClick.AddListener(() => { Close(); });
            }
        }

        /// <summary>
        /// The message comes first and the header second.
        /// </summary>
        public void Show(string message, string header)
        {
            gameObject.SetActive(true);
            this.header.text = header;
            this.content.text = message;
        }

        public void Close()
        {
            Application.Quit();
        }


        void OnGUI()
        {
            Event e = Event.current;
            if (e.isKey)
            {
                if (e.type == EventType.KeyUp && e.keyCode == KeyCode.Escape && gameObject.activeSelf)
                {
                    Close();
                }
            }
        }
    }
}
