/*
 * A read-write float that scales an object's using time.
 */
namespace ElveTro.Gameplay.ObjectSystem.Mechanics
{
	public interface IUsingTimeMultiplier
	{
		float UsingTimeMultiplier
		{
			get;
			set;
		}
	}
}
