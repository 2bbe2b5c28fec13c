/*
 * Base component for object behaviours. Awake runs the subclass's OnAwake and then registers the
 * behaviour with ObjectBehaviourSystem, which later calls OnStart, OnStart2 and OnStart3 in that
 * order.
 */
using UnityEngine;

namespace ElveTro.Gameplay.ObjectBehaviourSystem
{
   ///<summary>
   /// Базовый класс для конкретного поведения объекта
   ///<summary>
   public class ObjectBehaviour : MonoBehaviour
   {
      private void Awake()
      {
         OnAwake();
         ObjectBehaviourSystem.RegisterBehaviour(this);
      }

      protected virtual void OnAwake()
      {
      }

      public virtual void OnStart()
      {
      }

      public virtual void OnStart2()
      {
      }

      public virtual void OnStart3()
      {
      }
   }
}
