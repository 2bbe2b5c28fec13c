/*
 * Turns a character's bonus on and off for the span of a bonus-worker magic. Start calls
 * ActivateBonus on the listener's CharacterBase and refreshes ActionQueue, and End calls
 * DisableBonus. Objects without a CharacterBase are skipped, and CheckPosibility is not consulted.
 */
using ElveTro.Gameplay.CharacterSystem;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.Gameplay.ProcessorSystem;

namespace ElveTro.Gameplay.MagicSystem
{
   public class BonusWorkerProcessor: Processor<ObjectMagicListener>
   {
   
      public override void End(ObjectMagicListener obj)
      {
         CharacterBase character = obj.GetComponent<CharacterBase>();
         if (character != null)
         {
            character.DisableBonus();
         }
      }

      public override void Start(ObjectMagicListener obj)
      {
         CharacterBase character = obj.GetComponent<CharacterBase>();
         if (character != null)
         {
            character.ActivateBonus();
            ActionQueue.UpdateQueue();
         }
      }
   }
}
