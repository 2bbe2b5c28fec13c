using ElveTro.Common.Bindings;
using ElveTro.Gameplay.LevelSystem;

/// <summary>
/// Passes the GUI pause event on as the gameplay pause event with the same payload.
/// </summary>
public class PauseBindings : Binding
{
	public override void Bind()
	{
		EM.StartListening(EventsData.ON_GUI_GAME_PAUSE, (data) => { EM.Trigger(EventsData.ON_GAME_PAUSE, data); });
	}
}
