/*
 * A one-button message dialog. Show fills in the header and text, stores an optional callback and
 * turns off the default close sound. Close raises a button click event and then runs the callback,
 * if one was given.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ElveTro.Common.UI;

namespace ElveTro.UI
{
    public class MessageDialog : UIDialog, IUIController
    {
        public override string DialogId { get { return "MessageDialog"; } }

        [SerializeField] private Text header;
        [SerializeField] private Text content;

        private UnityAction _onClose;

        public void Show(string message, string header, UnityAction onClose = null, UIDialog parent = null)
        {            
            base.Show(parent);

            playDefaultCloseSound = false;
            this.header.text = header;
            content.text = message;
            _onClose = onClose;
        }

        public override void Close()
        {
            base.Close();
            EM.Trigger(EventTypes.ButtonClick);
            _onClose?.Invoke();
        }

        
    }
}
