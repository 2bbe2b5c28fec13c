/*
 * Freezes the first Animator found on this object or its children while the game is paused. Normal
 * speed returns on unpause, or when the win dialog opens if hasWinAnimation is set. Listeners are
 * added only when an Animator was found.
 */
using UnityEngine;
using ElveTro.Common.Times;

public class PauseAnimatorOnGamePause : MonoBehaviour
{
	private Animator animator;
	[SerializeField] private bool hasWinAnimation;
	// Start is called before the first frame update
	void Start()
	{
		animator = GetComponentInChildren<Animator>();
		if (animator != null)
		{
			EM.StartListening(TimeEvents.Pause, OnPause);
			EM.StartListening(TimeEvents.WinDialog, WinDialog);
		}
	}
    
	void OnDestroy()
	{
		if (animator != null)
		{
			EM.StopListening(TimeEvents.Pause, OnPause);
			EM.StopListening(TimeEvents.WinDialog, WinDialog);
		}
	}

	void OnPause(object data)
	{
		// The Pause payload must be a bool, or this cast throws.
		bool state = (bool) data;
		if (animator != null)
		{
			animator.speed = state ? 0f : 1f;
		}
	}
	
	void WinDialog()
	{
		if (hasWinAnimation && animator != null)
		{
			animator.speed = 1f;
		}
	}
}
