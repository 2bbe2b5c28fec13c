/*
 * Resets the parent chain when the magic starts. If this listener accepts the processor, the
 * nearest ChainControl on the object or its parents is set to state 0; End does nothing, so the
 * reset is not undone.
 */
using ElveTro.Gameplay.MagicSystem;
using ElveTro.Gameplay.ObjectSystem;

namespace ElveTro.Gameplay.MagicSystem
{
   public class ResetStorageProcessor : ProcessorSystem.Processor<ObjectMagicListener>
   {
      public override void End(ObjectMagicListener obj)
      {
      }

      public override void Start(ObjectMagicListener obj)
      {
         if (!obj.CheckPosibility(this))
         {
            return;
         }

         var chainControl = obj.GetComponentInParent<ChainControl>();
         chainControl.SetState(0);
      }
   }
}
