namespace Lanrovel.Engineering.Parameter.Contracts.Model
{
    /// <summary>
    /// Describes an array option.
    /// </summary>
    /// <remarks>This interface extends <see cref="IParameterOption"/>.</remarks>
    public interface IArrayOption : IParameterOption
    {
        /// <summary>
        /// Gets the length of the array.
        /// </summary>
        int Length { get; }
    }
}
