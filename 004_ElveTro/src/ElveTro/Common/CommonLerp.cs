/*
 * Base for tween helpers: it holds the duration, 0.5 seconds by default, and the single running
 * time action.
 */
using ElveTro.Common.Times;

namespace ElveTro.Common {
	public class CommonLerp {
		protected readonly float time;
		protected TimeActionAlterable timeAction;

		public CommonLerp(float time = 0.5f)
		{
			this.time = time;
		}
	}
}
