/*
 * A message dialog for longer text, shown in a TextMeshPro field. Show sets the header and body
 * and stores a callback. Close runs that callback after the base dialog closes, or skips it when
 * it is null.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ElveTro.Common.UI;

namespace ElveTro.UI
{
    public class MessageLongDialog : UIDialog, IUIController
    {
        public override string DialogId { get { return "MessageLongDialog"; } }

        [SerializeField] private Text header;
        [SerializeField] private TextMeshProUGUI content;
        UnityAction _onClose;

        public void Show(string message, string header, UnityAction onClose, UIDialog parent = null)
        {
            base.Show(parent);

            this.header.text = header;
            content.text = message;
            _onClose = onClose;
        }

        public override void Close()
        {
            base.Close();

            _onClose?.Invoke();
        }
    }
}
