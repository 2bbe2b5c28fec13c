/*
 * Starts this object's music clip when the scene starts and picks the menu ambience from two
 * flags. It also ties the pause, unpause and cancel music-delay events to the fade-out and play
 * time actions. While those actions are unset, the null-conditional calls on them do nothing.
 */
using UnityEngine;
using ElveTro.Audio;
using ElveTro.Common.Times;

public class AudioMusicInvoker : MonoBehaviour
{
	[SerializeField]
	private AudioClip clip;
	[SerializeField]
	private bool playMenuAmbience;
	[SerializeField]
	private bool playMenuAmbience2;
	private TimeActionAlterable fadeOutAction;
	private TimeActionAlterable playAction;

	public void Start()
	{
		fadeOutAction?.Cancel();
		playAction?.Cancel();

		Play();

		// playMenuAmbience wins when both flags are set; with neither set, menu ambience is
		// stopped.
		if (playMenuAmbience)
		{
			EM.Trigger(EventTypes.PlayAmbience, "Ambient_2");
		}
		else if (playMenuAmbience2)
		{
			EM.Trigger(EventTypes.PlayAmbience, "Ambient");
		}
		else
		{
			EM.Trigger(EventTypes.StopMenuAmbience);
		}

		EM.StartListening(EventTypes.PauseMusicDelay, () =>
		{
			fadeOutAction?.Pause(true);
			playAction?.Pause(true);
		});

		EM.StartListening(EventTypes.UnpauseMusicDelay, () =>
		{
			fadeOutAction?.Pause(false);
			playAction?.Pause(false);
		});

		EM.StartListening(EventTypes.CancelMusicDelay, () =>
		{
			fadeOutAction?.Cancel();
			playAction?.Cancel();
		});
	}

	public void Play()
	{
		AudioManager.PlayMusic(clip, true);
		// A muted player still gets the clip started, then paused at once, and PauseMusicDelay is
		// raised for the event's listeners.
		if (AudioManager.IsMusicMuted())
		{
			AudioManager.PauseMusic();
			EM.Trigger(EventTypes.PauseMusicDelay);
			fadeOutAction?.Pause(true);
			playAction?.Pause(true);
		}
	}
}
