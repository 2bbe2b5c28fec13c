/*
 * Internal timed action, polled with the current time, that returns a flag.
 */
namespace ElveTro.Common.Times
{
	internal interface ITimeAction
	{
		bool OnUpdate(float timeNow);
	}
}
