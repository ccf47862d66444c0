namespace Lanrovel.Engineering.Parameter.Contracts.Model
{
    /// <summary>
    /// Describes a linear value option that shows a time counter as a date counted from a base time.
    /// </summary>
    /// <remarks>This interface extends <see cref="ILinearValue"/>.</remarks>
    public interface IUtcTimeSpanOption : ILinearValue
    {
    }
}
