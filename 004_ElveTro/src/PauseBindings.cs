/*
 * Re-raises each dialog visibility change as a Pause event with the same payload.
 */
using ElveTro.Common.Bindings;
using ElveTro.Common.Times;

public class PauseBindings : Binding
{
	public override void Bind()
	{
		EM.StartListening(UIEventTypes.UIDialogVisibileChanged, (data) => { EM.Trigger(TimeEvents.Pause, data); });
	}
}
