namespace Lanrovel.Engineering.Parameter.Contracts.Model
{
    /// <summary>
    /// Describes a string option.
    /// </summary>
    /// <remarks>This interface extends <see cref="IParameterOption"/>.</remarks>
    public interface IStringOption : IParameterOption
    {
        /// <summary>
        /// Gets the length of a string.
        /// </summary>
        int Length { get; }
    }
}
