/*
 * Each Iterate runs actions only when the profile's hints setting is off, callCounter is zero and
 * the component is not disabled; nothing here changes callCounter, so it fires on every call that
 * qualifies.
 */
using ElveTro.Common.Attributes;
using UnityEngine;
using UnityEngine.Events;
using ElveTro.Base.Profile;
using ElveTro.Common.Profile;

public class InvokeEventIfHintsDisabled : MonoBehaviour
{
	[SerializeField]
	private UnityEvent actions;

	[SerializeField]
	private bool disabled;

	[ReadOnlyInInspector]
	[SerializeField]
	private int callCounter;

	public void Iterate()
	{
		CommonSettings settings = ProfileManager.GetProfileData<CommonSettings>();

		if (settings.hints)
		{
			return;
		}

		if (callCounter != 0)
		{
			return;
		}

		if (actions != null && !disabled)
		{
			actions.Invoke();
		}
	}

	public void Disable(bool value)
	{
		disabled = value;
	}
}
