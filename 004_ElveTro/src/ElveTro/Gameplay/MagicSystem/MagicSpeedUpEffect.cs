/*
 * Drives a particle trail by toggling the emission module instead of stopping the system, and it
 * remembers whether the magic is on. OnTeleportEnter pauses emission for 0.1 s. The delayed
 * restart checks isMagicActive again, so a StopEffect during that gap keeps the trail off.
 */
using UnityEngine;

namespace ElveTro.Gameplay.MagicSystem
{
   public class MagicSpeedUpEffect : MonoBehaviour
   {
      private bool isMagicActive = false;
      public void PlayEffect()
      {
         ParticleSystem.EmissionModule emission = GetComponent<ParticleSystem>().emission;
         emission.enabled = true;
         isMagicActive = true;
      }
      
      public void StopEffect()
      {
         ParticleSystem.EmissionModule emission = GetComponent<ParticleSystem>().emission;
         emission.enabled = false;
         isMagicActive = false;
      }

      public void OnTeleportEnter()
      {
         if (isMagicActive)
         {
            ParticleSystem.EmissionModule emission = GetComponent<ParticleSystem>().emission;
            emission.enabled = false;
            // The method is called by its name, so renaming PlayFromTeleport breaks this without a
            // compile error.
            Invoke("PlayFromTeleport", 0.1f);
         }
      }
      private void PlayFromTeleport()
      {
         if (isMagicActive)
         {
            ParticleSystem.EmissionModule emission = GetComponent<ParticleSystem>().emission;
            emission.enabled = true;
         }
      }
   }
}
