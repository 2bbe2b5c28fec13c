/*
 * Shows a replay button on the level result screen only when LevelSetup.StartCutsceneOnLevelResult
 * is set, and on click plays the current level's ending cutscene. Visibility is re-evaluated on
 * every enable, so the flag's value at that moment decides it.
 */
using ElveTro.Common;
using ElveTro.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace ElveTro.Cutscene
{
    [RequireComponent(typeof(Button))]
    public class CutsceneWinButtonPlay : MonoBehaviour, IUIController
    {
        private void Awake()
        {
            // Registered once in Awake, so repeated enables do not stack click handlers.
            GetComponent<Button>().onClick.AddListener(ShowCutscene);
        }

        private void OnEnable()
        {
            if (LevelSetup.StartCutsceneOnLevelResult)
            {
                // Only the Image and Button components are toggled; the GameObject stays active,
                // which keeps OnEnable firing on the next show.
                GetComponent<Image>().enabled = true;
                GetComponent<Button>().enabled = true;
            }
            else
            {
                GetComponent<Image>().enabled = false;
                GetComponent<Button>().enabled = false;
            }
        }

        void ShowCutscene()
        {
            // For CurrentLevel "Level5" this asks for id "Level5_end", fading in but not out.
            CutsceneSystem.Show(LoadManager.CurrentLevel + "_end", true, false);
        }
    }
}
