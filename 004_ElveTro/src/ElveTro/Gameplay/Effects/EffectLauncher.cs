/*
 * Shows a one-off disappear effect: a callback registered with UnityDispatcher loads the particle
 * prefab, spawns it at the position and destroys it after one second.
 */
using UnityEngine;
using ElveTro.Common;

namespace ElveTro.Gameplay.Effects
{
	public static class EffectLauncher
	{
		public static void ShowDisappearEffect(Vector3 position)
		{
			UnityDispatcher.Register(() =>
			{
				var effect = Resources.Load<ParticleSystem>("Effects/DisappearedEffect");
				ParticleSystem particle = Object.Instantiate(effect, position, effect.transform.rotation);
				Object.Destroy(particle.gameObject, 1f);
			});
		}
	}
}
