using System;
using Lanrovel.Engineering.Communication.Contracts.Model;

namespace Lanrovel.Engineering.Parameter.Contracts.Model
{
    /// <summary>
    /// Describes a parameter.
    /// </summary>
    public interface IParameter
    {
        /// <summary>
        /// Gets the unique ID of this parameter which could be for example a <see cref="CodeId">CodeId</see> or an <see cref="IndexId">IndexId</see>.
        /// </summary>
        ParameterId Id { get; }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// This is the longer form of DisplayName, and the formatter returns it for a full name.
        /// For an unknown id the formatter may give null.
        /// </summary>
        string FullName { get; }

        /// <summary>
        /// Gets the default value.
        /// </summary>
        IParameterValue DefaultValue { get; }

        /// <summary>
        /// The data type of the parameter value
        /// </summary>
        Type ValueDataType { get; }

        /// <summary>
        /// Gets the transfer data type of this parameter.
        /// </summary>
        ItemDataType ItemDataType { get; }

        /// <summary>
        /// Gets the unit of this parameter.
        /// </summary>
        string Unit { get; }

        /// <summary>
        /// Gets the parameter attributes (read/write, plcstop dependent, cinh dependent...).
        /// </summary>
        ParameterAttributes Attributes { get; }

        /// <summary>
        /// Gives access to the option for this parameter if the corresponding option has been found.
        /// </summary>
        IParameterOption Option { get; }
    }
}
