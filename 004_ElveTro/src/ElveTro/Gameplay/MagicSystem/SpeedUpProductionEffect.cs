/*
 * Scales its object back and forth while a magic is active, then eases it back to its original
 * scale afterwards. StartPinpong and StopPinpong switch between these two modes by setting
 * isFinishing and enabling the behaviour. They also show or hide the optional glow particle
 * object. The magic processors call them from their Start and End. OnUpdate does nothing while the
 * game timer is paused.
 */
using UnityEngine;
using ElveTro.Common;
using ElveTro.Common.Helpers;
using ElveTro.Gameplay.GameTimerSystem;

namespace ElveTro.Gameplay.MagicSystem
{
    public class SpeedUpProductionEffect : UpdateBehaviour
    {
        [SerializeField] float speed = 1f;
        [SerializeField] Vector2 minMaxSize = Vector2.one;
        [SerializeField] Vector3 axis;
        [SerializeField] bool enabledByDefault;
        [SerializeField] bool useGlowEffect;
        [SerializeField] ParticleSystem glowEffect;

        private Transform m_Transform;
        private Vector3 startScale;
        private float pinpong;
        private Vector3 scale;
        private bool isFinishing;

        void Awake()
        {
            m_Transform = GetComponent<Transform>();
            startScale = m_Transform.localScale;
            // Starts disabled so OnUpdate runs only after StartPinpong or StopPinpong below; the
            // ease-back disables it again once the start scale is reached.
            enabled = false;

            if (enabledByDefault)
            {
                StartPinpong();
                return;
            }

            StopPinpong();
        }

        public override void OnUpdate(float dt)
        {
            if (GameTimerSystem.GameTimerSystem.IsPaused) return; 

            if (!isFinishing)
            {
                // The phase comes from Time.time, not from when StartPinpong ran, so effects with
                // the same speed move in step.
                pinpong = MathW.PingPong(minMaxSize.x, minMaxSize.y, Time.time * speed);
                scale = m_Transform.localScale;
                // Only axes with a positive component follow the ping-pong value, multiplied by
                // that component; the other axes keep their current scale. For axis (1, 0, 1) and
                // a value of 1.2, x and z become 1.2 and y is left alone.
                m_Transform.localScale = new Vector3(axis.x > 0 ?
                                                 pinpong * axis.x : scale.x, 
                                                 axis.y > 0 ? 
                                                 pinpong * axis.y : scale.y,
                                                 axis.z > 0 ?
                                                 pinpong * axis.z : scale.z);
            }
            else
            {
                // Each frame moves a dt*speed share of the remaining way back, so the approach
                // slows as it nears startScale.
                m_Transform.localScale = Vector3.Lerp(m_Transform.localScale, startScale, dt * speed);

                // A threshold of 0.025 on the squared distance means the ease-back stops within
                // about 0.16 of the start scale, and the behaviour then disables itself.
                if ((startScale - m_Transform.localScale).sqrMagnitude < 0.025f)
                {
                    isFinishing = false;
                    enabled = false;
                }
            }
        }

        public void StartPinpong()
        {
            enabled = true;
            isFinishing = false;

            if (useGlowEffect && glowEffect != null)
            {
                glowEffect.gameObject.SetActive(true);
            }
        }

        public void StopPinpong()
        {
            // The behaviour must stay enabled so OnUpdate can run the ease-back.
            enabled = true;
            isFinishing = true;

            if (useGlowEffect && glowEffect != null)
            {
                glowEffect.gameObject.SetActive(false);
            }
        }
    }
}
