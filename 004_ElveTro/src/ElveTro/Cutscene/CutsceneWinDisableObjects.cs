/*
 * Shows or hides the Text and Image on its own GameObject each time it is enabled, following
 * LevelSetup.StartCutsceneOnLevelResult. Either component may be absent; a missing one is skipped.
 * The GameObject itself stays active, so the check runs again on every later enable.
 */
using UnityEngine;
using UnityEngine.UI;
using ElveTro.Common.UI;

namespace ElveTro.Cutscene
{
    public class CutsceneWinDisableObjects : MonoBehaviour, IUIController
    {
        private void OnEnable()
        {
            // The flag is read at enable time only; a change while the object stays enabled has no
            // effect until the next enable.
            if (LevelSetup.StartCutsceneOnLevelResult)
            {
                var text = GetComponent<UnityEngine.UI.Text>();
                var image = GetComponent<Image>();
                if (text != null)
                {
                    text.enabled = true;
                }
                if (image != null)
                {
                    image.enabled = true;
                }
            }
            else
            {
                var text = GetComponent<UnityEngine.UI.Text>();
                var image = GetComponent<Image>();
                if (text != null)
                {
                    text.enabled = false;
                }
                if (image != null)
                {
                    image.enabled = false;
                }
            }
        }
    }
}
