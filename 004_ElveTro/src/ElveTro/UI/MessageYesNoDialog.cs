/*
 * A confirmation dialog with yes and no buttons, each with an optional callback set by Show. Any
 * close runs the no callback, so the yes button clears it first. Yes runs only the yes action,
 * while the no button or any other close runs only the no action.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ElveTro.Common.UI;

namespace ElveTro.UI
{
    public class MessageYesNoDialog : UIDialog
    {
        public override string DialogId { get { return "MessageYesNoDialog"; } }

        [SerializeField] private Text header;
        [SerializeField] private Text content;
        [SerializeField] private Button yes;
        [SerializeField] private Button no;

        private UnityAction _yesAction;
        private UnityAction _noAction;

        protected override void Start()
        {
            base.Start();
            
            yes.onClick.AddListener(OnYes);
            no.onClick.AddListener(OnNo);
        }

        void OnYes()
        {
            EM.Trigger(EventTypes.ButtonClick);
            // Cleared before Close so that choosing yes does not also fire the no action.
            _noAction = null;
            _yesAction?.Invoke();            
            Close();
        }

        void OnNo()
        {
            EM.Trigger(EventTypes.ButtonBackClick);
            Close();
        }

        public override void Close()
        {
            base.Close();
            _noAction?.Invoke();            
        }

        public void Show(string message, string header, UnityAction yes = null, UnityAction no = null, UIDialog parent = null)
        {            
            base.Show(parent);

            this.header.text = header;
            content.text = message;
            _yesAction = yes;
            // Both callbacks are replaced on every Show, so a null argument drops one left from an
            // earlier call.
            _noAction = no;            
        }


    } 
}
