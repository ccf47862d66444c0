namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    /// <summary>
    /// A trigger that fires at once, without a condition.
    /// </summary>
    public interface IForcedTrigger : ITrigger
    {
    }
}
