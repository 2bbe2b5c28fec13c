/*
 * Base for scripts updated by UpdateSystem: joins its list at Start, before OnStart runs, and
 * leaves it when destroyed.
 */
using UnityEngine;

namespace ElveTro.Common
{
	public abstract class UpdateBehaviour : MonoBehaviour
	{
		private void Start()
		{
			UpdateSystem.RegisterBehaviour(this);
			OnStart();
		}

		private void OnDestroy()
		{
			UpdateSystem.UnregisterBehaviour(this);
		}

		public virtual void OnStart()
		{
		}

		public virtual void OnUpdate(float deltaTime)
		{
		}
	}
}
