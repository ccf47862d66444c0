namespace Lanrovel.Engineering.Parameter.Contracts.Model
{
    /// <summary>
    /// Describes a date parameter option.
    /// </summary>
    public interface IDateOption
    {
        /// <summary>
        /// Gets the length of the date value.
        /// </summary>
        int Length { get; }
    }
}
