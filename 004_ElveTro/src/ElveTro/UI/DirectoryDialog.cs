/*
 * Declares a UI dialog whose DialogId is "DirectoryDialog", adding no other behaviour.
 */
using ElveTro.Common.UI;

namespace ElveTro.UI
{
    public class DirectoryDialog : UIDialog
    {
        public override string DialogId => "DirectoryDialog";
    }
}
