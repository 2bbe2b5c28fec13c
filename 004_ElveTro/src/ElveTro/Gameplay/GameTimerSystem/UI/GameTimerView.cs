/*
 * Drives the level timer bar. InitTimer sets the scale and places the star and double markers, and
 * the Time setter turns a time value into bar fill through the same nonlinear curve. Because of
 * that shared curve, a marker sits where the fill will be when Time is set to time minus that
 * marker's time. It also shows a time-freeze overlay while MagicTimeFreeze is active, whether that
 * starts through MagicData or through an invoker id, and drops those listeners on destroy.
 */
using ElveTro.Common.UI;
using ElveTro.Common.UI.Controls;
using ElveTro.Gameplay.MagicSystem;
using UnityEngine;
using UnityEngine.Events;

namespace ElveTro.Gameplay.GameTimerSystem.UI
{
    public class GameTimerView : MonoBehaviour, IUIController
    {

        [SerializeField] private BluredProgressBar progressBar;

        [SerializeField] private RectTransform starPointsPanel;

        [SerializeField] private RectTransform starPoint1;
        [SerializeField] private RectTransform starPoint2;
        [SerializeField] private RectTransform doublePoint;

        [SerializeField] private GameObject timeFreeze;
        
        /// <summary>
        /// Reciprocal of the full level time, so value * m_time is a fraction of it.
        /// </summary>
        private float m_time;
        private float starPointsPanelWidth;
        /// <summary>
        /// Kept so OnDestroy can pass the same delegate instances to StopListening.
        /// </summary>
        private UnityAction<object> onStartUsing, onEndUsing, onStartUsingByInvoker, onEndUsingByInvoker;
        
        public float Time
        {
            // With a 120-second level, Time = 60 gives 0.5, which maps to 0.4375, plus 0.005 for a
            // fill of 0.4425.
            set => progressBar.Value = GetActualTime(value * m_time) + 0.005f;
        }

        private void Awake()
        {
            // Direct uses send MagicData while invoker uses send a bare id string, so each pair of
            // handlers checks the id its own way.
            EM.StartListening(MagicEventTypes.StartUsing, onStartUsing = (data) =>
            {
                if (((MagicData)data).Id == "MagicTimeFreeze")
                {
                    timeFreeze.SetActive(true);
                }
            });

            EM.StartListening(MagicEventTypes.EndUsing, onEndUsing = (data) =>
            {
                if (((MagicData)data).Id == "MagicTimeFreeze")
                {
                    timeFreeze.SetActive(false);
                }
            });

            EM.StartListening(MagicEventTypes.StartUsingByInvoker, onStartUsingByInvoker = (data) =>
            {
                if ((string)data == "MagicTimeFreeze")
                {
                    timeFreeze.SetActive(true);
                }
            });

            EM.StartListening(MagicEventTypes.EndUsingByInvoker, onEndUsingByInvoker = (data) =>
            {
                if ((string)data == "MagicTimeFreeze")
                {
                    timeFreeze.SetActive(false);
                }
            });
            
            starPointsPanelWidth = starPointsPanel.GetComponent<RectTransform>().sizeDelta.x;
        }

        private void OnDestroy()
        {
            EM.StopListening(MagicEventTypes.StartUsing, onStartUsing);
            EM.StopListening(MagicEventTypes.EndUsing, onEndUsing);
            EM.StopListening(MagicEventTypes.StartUsingByInvoker, onStartUsingByInvoker);
            EM.StopListening(MagicEventTypes.EndUsingByInvoker, onEndUsingByInvoker);
        }
        
        /// <summary>
        /// Piecewise linear: the first 20% of progress fills the first 10% of the bar and the rest
        /// fills the other 90%. 0.1 gives 0.05, 0.2 gives 0.1, 0.6 gives 0.55 and 1 gives 1.
        /// </summary>
        private float GetActualTime(float progress)
        {
            if (progress < 0.2f)
            {
                return 0.1f * progress / 0.2f;
            }
            return 0.1f + 0.9f * (progress-0.2f) / 0.8f;
        }

        /// <summary>
        /// Timer without markers: both stars, the double point and the freeze overlay are hidden.
        /// </summary>
        public void InitTimer(float time)
        {
            progressBar.Value = 1f;
            gameObject.SetActive(true);
            
            m_time = 1f / time;

            starPoint1.gameObject.SetActive(false);
            starPoint2.gameObject.SetActive(false);
            timeFreeze.gameObject.SetActive(false);
            doublePoint?.gameObject.SetActive(false);
        }
        
        /// <summary>
        /// With time 120 and s1Time 60, (120 - 60) / 120 = 0.5 maps to 0.4375, so star 1 sits at
        /// 0.4375 of the panel width.
        /// </summary>
        public void InitTimer(float time, float s1Time, float s2Time, float doubleTime)
        {

            progressBar.Value = 1f;
            gameObject.SetActive(true);
            
            m_time = 1f / time;

            float start1 = GetActualTime((time - s1Time) / time);
            float start2 = GetActualTime((time - s2Time) / time);
            
            starPoint1.anchoredPosition = new Vector3( start1 * starPointsPanelWidth, 0,0);
            starPoint2.anchoredPosition = new Vector3( start2 * starPointsPanelWidth, 0,0);

            // A doubleTime of 0 means there is no double marker.
            if ( doubleTime != 0 )
            {
                float d = GetActualTime((time - doubleTime) / time);
                
                if ( doublePoint != null )
                {
                    doublePoint.anchoredPosition = new Vector3( d * starPointsPanelWidth, 0,0);
                    doublePoint.gameObject.SetActive(true);
                }
            }
            else
            {
                if ( doublePoint != null)
                    doublePoint.gameObject.SetActive(false);
            }
            
            starPoint1.gameObject.SetActive(true);
            starPoint2.gameObject.SetActive(true);
            timeFreeze.gameObject.SetActive(false);
        }
        
    }
}
