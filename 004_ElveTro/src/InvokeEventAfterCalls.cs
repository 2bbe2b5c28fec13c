/*
 * Counts Iterate calls while not disabled and fires onEvent once, on the call that makes the count
 * equal countCalls; with countCalls 3, the third counted call fires and later calls do not.
 */
using ElveTro.Common.Attributes;
using UnityEngine;
using UnityEngine.Events;

public class InvokeEventAfterCalls : MonoBehaviour
{
	[Header("Количество вызовов метода Iterate")]
	[SerializeField]
	private int countCalls;

	[SerializeField]
	private UnityEvent onEvent;

	[SerializeField]
	private bool disabled;

	[ReadOnlyInInspector]
	[SerializeField]
	private int callCounter;

	public void Iterate()
	{
		if (disabled)
		{
			return;
		}

		++callCounter;

		if (callCounter == countCalls)
		{
			onEvent?.Invoke();
		}
	}

	public void Disable(bool value)
	{
		disabled = value;
	}
}
