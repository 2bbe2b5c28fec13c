/*
 * Zeroes one resource in an object's "Take Resources" table while the magic lasts and restores it
 * afterward. The constructor requires loaded parameters and reads the resource id from
 * 'resources'. Start saves the current amount into the listener's cacheCount and then writes 0;
 * End writes cacheCount back. Both steps run only when the listener's CheckPosibility accepts this
 * processor and the table holds the id.
 */
using System;
using ElveTro.Common.Json;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.Gameplay.ProcessorSystem;

namespace ElveTro.Gameplay.MagicSystem
{
   public class DisableResourcesProcessor : Processor<ObjectMagicListener>
   {
      private string resourceId;

      public DisableResourcesProcessor(JsonParameters parameters)
      {
         if (parameters == null || !parameters.IsLoaded)
         {
            throw new ArgumentException
            ("Для магии DisableResources не заданы параметры. Для этой магии обязателен параметр 'resources'");
         }

         resourceId = parameters.Get<string>("resources");
      }
      
      public override void End(ObjectMagicListener obj)
      {
         if (!obj.CheckPosibility(this))
         {
            return;
         }

         var resourcesObj = obj.GetComponent<ObjectControl>().Params["Take Resources"] as ObjectResources;
         if (resourcesObj != null && resourcesObj.ContainsKey(resourceId))
         {
            // Example: the table holds 4, so Start caches 4 and writes 0, and End writes 4 back,
            // replacing whatever the entry held in the meantime.
            resourcesObj[resourceId] = obj.cacheCount;
         }
      }

      public override void Start(ObjectMagicListener obj)
      {
         if (!obj.CheckPosibility(this))
         {
            return;
         }

         var resourcesObj = obj.GetComponent<ObjectControl>().Params["Take Resources"] as ObjectResources;
         if (resourcesObj != null && resourcesObj.ContainsKey(resourceId))
         {
            obj.cacheCount = resourcesObj[resourceId];
            resourcesObj[resourceId] = 0;
         }
      }
   }
}
