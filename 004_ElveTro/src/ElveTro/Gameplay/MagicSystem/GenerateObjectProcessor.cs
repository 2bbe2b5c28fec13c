/*
 * Magic that shows one prebuilt object. The constructor demands loaded parameters and reads
 * 'objectId', and Start passes that id to the listener's GenerateObject. End is empty, so the
 * shown object stays active after the magic ends.
 */
using System;
using ElveTro.Common.Json;
using ElveTro.Gameplay.ProcessorSystem;

namespace ElveTro.Gameplay.MagicSystem
{
   public class GenerateObjectProcessor : Processor<GenerateObjectMagicListener>
   {
      private string objectId;

      public GenerateObjectProcessor(JsonParameters parameters)
      {
         if (parameters == null || !parameters.IsLoaded)
         {
            throw new ArgumentException
            ("Для магии GenerateObject не заданы параметры. Для этой магии обязателен параметр 'objectId'");
         }

         objectId = parameters.Get<string>("objectId");
      }

      public override void End(GenerateObjectMagicListener obj)
      {
      }

      public override void Start(GenerateObjectMagicListener obj)
      {
         obj.GenerateObject(objectId);
      }
   }
}
