/*
 * Relays an InteractableMechanic's approval to a UnityEvent set in the inspector, subscribing in
 * Start to the required mechanic on the same object.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ElveTro.Gameplay.ObjectSystem.Mechanics
{
	[RequireComponent(typeof(InteractableMechanic))]
	public class ApprovedAction : MonoBehaviour
	{
		[SerializeField] private UnityEvent onApproved;

		private void Start()
		{
			var mechanic = GetComponent<InteractableMechanic>();
			mechanic.onActionApproved += OnApproved;
		}

		private void OnApproved()
		{
			onApproved.Invoke();
		}
	}
}
