using UnityEngine;
using ElveTro.Common;

namespace ElveTro.Gameplay.DebuffSystem
{
    /// <summary>
    /// Shows the production debuff icon between the SpeedDownIconOn and SpeedDownIconOff
    /// events.
    /// </summary>
    public class SpeedDownProductionIcon : MonoBehaviour
    {
        public GameObject debuffIcon;
        void Awake()
        {
            EM.StartListening(EventTypes.SpeedDownIconOn, this.Show);
            EM.StartListening(EventTypes.SpeedDownIconOff, this.Hide);
        }

        public void Show()
        {
            debuffIcon.gameObject.SetActive(true);
        }

        public void Hide()
        {
            debuffIcon.gameObject.SetActive(false);
        }
    }
}
