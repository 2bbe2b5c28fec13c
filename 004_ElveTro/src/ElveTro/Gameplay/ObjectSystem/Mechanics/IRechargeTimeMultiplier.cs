/*
 * A read-write float that scales an object's recharge time.
 */
namespace ElveTro.Gameplay.ObjectSystem.Mechanics
{
    public interface IRechargeTimeMultiplier
    {
        float RechargeTimeMultiplier
        {
            get;
            set;
        }
    }
}
