/*
 * Tweens a sprite's or UI graphic's colour from its current value to a target over the set time,
 * 0.5 seconds by default, through TimeManager.
 */
using SYROVIO.Common;
using UnityEngine;
using UnityEngine.UI;
using ElveTro.Common.Times;

namespace ElveTro.Common {
	public class ColorLerp : CommonLerp{

		public ColorLerp() : base(0.5f)
		{
			
		}

		public ColorLerp(float time) : base(time)
		{
		}

		public void SetColor(SpriteRenderer renderer, Color color)
		{
			// Both overloads share the one timeAction, so any new call cancels the previous tween,
			// even one that targeted a different object.
			if (this.timeAction != null) this.timeAction.Cancel();
			Color startColor = renderer.color;
			this.timeAction = TimeManager.PutTimeGlobalActionAlterable(this.time,
                (t) => 
                {
					renderer.color = Color.Lerp(startColor, color, t);
                },
                () => 
                {
					// The final callback sets the exact target colour.
					renderer.color = color;
                });
        }
		public void SetColor(MaskableGraphic image, Color color)
		{
			if (timeAction != null) timeAction.Cancel();
			Color startColor = image.color;
			this.timeAction = TimeManager.PutTimeGlobalActionAlterable(time,
				(t) =>
				{
					image.color = Color.Lerp(startColor, color, t);
				},
				() =>
				{
					image.color = color;
				});
		}
    }
}
