/*
 * Fades a CanvasGroup's alpha from its current value to a target over the set time, keeping at
 * most one running fade per instance.
 */
using UnityEngine;
using ElveTro.Common.Times;

namespace ElveTro.Common
{
	public class CanvasAlphaLerp : CommonLerp
	{
		private CanvasGroup group;
		public CanvasAlphaLerp(CanvasGroup group, float time = 0.5f) : base(time)
		{
			this.group = group;
		}

		public void SetAlpha(CanvasGroup group, float alpha)
		{
			if (this.timeAction != null) this.timeAction.Cancel();
			float startAlpha = group.alpha;
			this.timeAction = TimeManager.PutTimeGlobalActionAlterable(this.time,
				(t) =>
				{
					group.alpha = Mathf.Lerp(startAlpha, alpha, t);
				},
				() =>
				{
					// The completion callback writes the exact target, so the fade ends precisely
					// there.
					group.alpha = alpha;
				});
		}
		public void SetAlpha(float alpha)
		{
			// With a null group, both single-argument calls do nothing.
			if (this.group != null)
			{
				this.SetAlpha(this.group, alpha);
			}
		}
		public void SetAlphaWithoutLerp(float alpha)
		{
			if (this.group != null)
			{
				this.group.alpha = alpha;
			}
		}

	}
}
