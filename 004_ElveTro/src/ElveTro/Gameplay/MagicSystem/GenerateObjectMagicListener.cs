/*
 * Keeps a set of ObjectControl objects under this listener and shows at most one of them on
 * request. OnStart collects the ObjectControl components on this object and its children and
 * deactivates them all. GenerateObject then activates the one whose GameObject name equals the id
 * and deactivates the rest.
 */
using System;
using ElveTro.Common.Profile;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.Gameplay.ProcessorSystem;
using ElveTro.PathFind;
using InstantRecoveryProcessor = ElveTro.Gameplay.MagicSystem.InstantRecoveryProcessor;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace ElveTro.Gameplay.MagicSystem
{
   ///<summary>
   /// Используется магие GenerateObjectProcessor. Работает совместно с GenerateObject
   ///<summary>
   public class GenerateObjectMagicListener : Listener
   {
      private ObjectControl[] childObjects;

      public override void OnStart()
      {
         childObjects = GetComponentsInChildren<ObjectControl>();

         foreach (var childObject in childObjects)
         {
            childObject.gameObject.SetActive(false);
         }
      }

      public void GenerateObject(string id)
      {
         // Needs OnStart to have filled childObjects first; when no name matches, every collected
         // object ends inactive.
         for (int i = 0; i < childObjects.Length; i++)
         {
            if (childObjects[i].name == id)
            {
               childObjects[i].gameObject.SetActive(true);
            }
            else
            {
               childObjects[i].gameObject.SetActive(false);
            }
         }
      }
   }
}
