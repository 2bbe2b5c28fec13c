/*
 * Finds the first ParticleSystem on this object or its children on Awake and exposes it as glow.
 * Start deactivates glow's object so it begins inactive.
 */
using UnityEngine;

namespace ElveTro.Gameplay.Indicators
{
    public class GlowMagicIndicator : MonoBehaviour
    {
        [HideInInspector]
        public ParticleSystem glow;

        private void Awake() {
            glow = GetComponentInChildren<ParticleSystem>();
        }

        private void Start() {
            glow.gameObject.SetActive(false);
        }

        private void OnEnable() {
            
        }
    }
}
