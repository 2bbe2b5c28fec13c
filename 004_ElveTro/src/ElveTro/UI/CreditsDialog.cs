/*
 * A dialog that fills its label with Application.version when it starts, after the base dialog's
 * own setup has run.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ElveTro.Common.UI;

namespace ElveTro.UI
{
    public class CreditsDialog : UIDialog
    {
        public override string DialogId { get { return "CreditsDialog"; } }
        [SerializeField] private Text buildVersionLabel;

        protected override void Start()
        {
            base.Start();
            buildVersionLabel.text = Application.version;
        }


    } 
}
