/*
 * Plays this GameObject's particle system every time MagicEventTypes.StartRenewal is broadcast,
 * which MagicSystem does when a magic interval opens; the handler is removed when the object is
 * destroyed.
 */
using UnityEngine;
using ElveTro.Common.Events;

namespace ElveTro.Gameplay.MagicSystem
{
   public class MagicRecoveryEffect : MonoBehaviour
   {
      private ParticleSystem particles;
      
      private void Start()
      {
         EM.StartListening(MagicEventTypes.StartRenewal, MagicRenewal);
         particles = GetComponent<ParticleSystem>();
      }

      private void OnDestroy()
      {
         EM.StopListening(MagicEventTypes.StartRenewal, MagicRenewal);
      }

      private void MagicRenewal(object data)
      {
         particles.Play();
      }
   }
}
