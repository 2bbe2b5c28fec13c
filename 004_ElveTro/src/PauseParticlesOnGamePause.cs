/*
 * Pauses this object's ParticleSystem and its children on a pause event and remembers whether it
 * was playing. On resume, it plays again only if it had been playing or is set to play on awake.
 */
using UnityEngine;
using ElveTro.Common.Times;

public class PauseParticlesOnGamePause : MonoBehaviour {

	private bool wasPlaying = false;
	void Awake()
	{
		if (GetComponent<ParticleSystem>() != null)
		{
			EM.StartListening(TimeEvents.Pause, OnPause);
		}
	}
	
	void OnDestroy()
	{
		if (GetComponent<ParticleSystem>() != null)
		{
			EM.StopListening(TimeEvents.Pause, OnPause);
		}
	}

	void OnPause(object data)
	{
		bool paused = (bool) data;
		ParticleSystem particleSystem = GetComponent<ParticleSystem>();
		if (!paused)
		{
			if (wasPlaying || particleSystem.main.playOnAwake)
				particleSystem.Play(true);
		}
		else
		{
			// Saved before pausing, because isPlaying is false afterwards.
			wasPlaying = particleSystem.isPlaying;
			particleSystem.Pause(true);
		}
	}
}
