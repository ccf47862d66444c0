using System.Collections.Generic;

namespace Lanrovel.Engineering.Parameter.Contracts.Model
{
    /// <summary>
    /// Describes a list of allowed values.
    /// </summary>
    /// <remarks>This interface extends <see cref="IParameterOption"/>.</remarks>
    public interface IAllowedValueList : IParameterOption
    {
        /// <summary>
        /// Gets the list of allowed values sorted by the <see cref="IParameterValue.DeviceValue">device values</see>.
        /// The key of the dictionary indicates the value and the value of the dictionary entry indicates its name.
        /// </summary>
        IDictionary<IParameterValue, string> AllowedValues { get; }

        /// <summary>
        /// The length of the longest allowed value as string.
        /// </summary>
        int StringLength { get; }
    }
}
