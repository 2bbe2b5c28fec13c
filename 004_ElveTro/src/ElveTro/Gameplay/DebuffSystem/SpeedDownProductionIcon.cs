using UnityEngine;
using ElveTro.Common;

namespace ElveTro.Gameplay.DebuffSystem
{
    /// <summary>
    /// Shows the production debuff icon between the ProductionSpeedDown and ProductionSpeedUp
    /// events.
    /// </summary>
    public class SpeedDownProductionIcon : MonoBehaviour
    {
        public GameObject debuffIcon;
        void Awake()
        {
            EM.StartListening((int)Events.ProductionSpeedDown, this.Show);
            EM.StartListening((int)Events.ProductionSpeedUp, this.Hide);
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
