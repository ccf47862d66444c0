namespace Lanrovel.Engineering.Parameter.Contracts.Model
{
    /// <summary>
    /// Describes a linear value option.
    /// </summary>
    /// <remarks>This interface extends <see cref="IParameterOption"/>.</remarks>
    public interface ILinearValue : IParameterOption
    {
        /// <summary>
        /// The minimum value.
        /// </summary>
        IParameterValue LowLimit { get; }

        /// <summary>
        /// The maximum value.
        /// </summary>
        IParameterValue HighLimit { get; }

        /// <summary>
        /// The number of digits after the comma which can be used for example for UI formatting.
        /// </summary>
        int AfterCommaDigits { get; }

        /// <summary>
        /// The numerator.
        /// </summary>
        int Numerator { get; }

        /// <summary>
        /// The denominator.
        /// </summary>
        int Denominator { get; }

        /// <summary>
        /// Indicates whether the linear value use a crooked factor for conversion.
        /// <see cref="Model.NumberFormat.TruncatedForCrooked" />
        /// </summary>
        bool IsCrooked { get; }
    }
}
