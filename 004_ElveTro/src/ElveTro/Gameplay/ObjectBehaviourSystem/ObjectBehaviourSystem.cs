/*
 * Gives object behaviours a three-phase start. Behaviours that register before this system's Start
 * are held in a list. Start then calls OnStart on all of them, then OnStart2 on all, then OnStart3
 * on all, so each phase can rely on the previous phase having finished everywhere. Behaviours that
 * register later get all three calls immediately. With no system in the scene, registration is
 * ignored and none of the start methods run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ElveTro.Gameplay.ObjectBehaviourSystem
{
   ///<summary>
   /// Менеджер-система, обрабатывает поведения всех объектов на уровне
   ///<summary>
   public class ObjectBehaviourSystem : MonoBehaviour
   {
      private static ObjectBehaviourSystem _instance;

      /// <summary>
      /// Found lazily with FindObjectOfType and cached; it stays null while no system exists.
      /// </summary>
      private static ObjectBehaviourSystem instance
      {
         get
         {
            if (_instance == null)
            {
               _instance = FindObjectOfType<ObjectBehaviourSystem>();
            }
            return _instance;
         }
      }

      private LinkedList<ObjectBehaviour> objectBehaviours = new LinkedList<ObjectBehaviour>();
      private bool isStarted = false;

      private void Start()
      {
         if (instance == null) return;
         // Set first, so behaviours that the passes enable are started at once instead of joining
         // the list being walked.
         isStarted = true;
         // An exception from one behaviour is logged against that behaviour, and the pass
         // continues with the next one.
         foreach (var behaviour in _instance.objectBehaviours)
            try
            {
               behaviour.OnStart();
            }
            catch (Exception e)
            {
               Debug.LogError(e, behaviour);
            }
         foreach (var behaviour in _instance.objectBehaviours)
            try
            {
               behaviour.OnStart2();
            }
            catch (Exception e)
            {
               Debug.LogError(e, behaviour);
            }
         foreach (var behaviour in _instance.objectBehaviours)
            try
            {
               behaviour.OnStart3();
            }
            catch (Exception e)
            {
               Debug.LogError(e, behaviour);
            }

         instance.objectBehaviours.Clear();
      }

      public static void RegisterBehaviour(ObjectBehaviour behaviour)
      {
         if (instance == null) return;
         if (!instance.isStarted)
            instance.objectBehaviours.AddLast(behaviour);
         else
         {
            behaviour.OnStart();
            behaviour.OnStart2();
            behaviour.OnStart3();
         }
      }

   }
}
