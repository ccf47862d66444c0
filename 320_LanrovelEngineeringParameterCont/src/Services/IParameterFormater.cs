using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Parameter.Contracts.Services
{
    /// <summary>
    /// This interface provides functionality for displaying parameters in a textual manner.
    /// </summary>
    [Service]
    public interface IParameterFormater
    {
        /// <summary>
        /// Gets a formatted textual representation of a parameter.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="parameterId"></param>
        /// <remarks>A textual representation is in the format: "{ParameterId}: {DisplayName}".</remarks>
        string GetParameterDisplayNameAfterColon(IDevice device, ParameterId parameterId);

        /// <summary>
        /// Gets a formatted textual representation of a parameter.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="parameterId"></param>
        /// <remarks>A textual representation is in the format: "{DisplayName}".</remarks>
        string GetParameterDisplayNameInFrontOfColon(IDevice device, ParameterId parameterId);

        /// <summary>
        /// Gets a textual representation of the specified bit field entry.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="parameterId"></param>
        /// <param name="bitIndex"></param>
        string GetParameterBitValueName(IDevice device, ParameterId parameterId, int bitIndex);

        /// <summary>
        /// Gets a textual representation of the unit of the specified parameter.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="parameterId"></param>
        string GetParameterUnit(IDevice device, ParameterId parameterId);

        /// <summary>
        /// Gets a textual representation of the specified parameter value.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="parameterId"></param>
        /// <param name="value"></param>
        string GetParameterValueName(IDevice device, ParameterId parameterId, int value);

        /// <summary>
        /// Determines if there is a textual parameter value representation.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="parameterId"></param>
        /// <param name="value"></param>
        bool ExistsParameterValue(IDevice device, ParameterId parameterId, int value);

        /// <summary>
        /// Determines if there is a textual parameter representation.
        /// </summary>
        /// <returns><c>true</c> if the specified parameter exists otherwise <c>false</c>.</returns>
        bool ExistsParameter(IDevice device, ParameterId parameterId);

        /// <summary>
        /// Gets a textual representation of the parameter names.
        /// </summary>
        /// <returns>A string description of the parameter names or <c>null</c> if the specified parameter does not exist.</returns>
        string GetParameterDisplayName(IDevice device, ParameterId parameterId);

        /// <summary>
        /// Gets the full parameter names.
        /// </summary>
        /// <returns>A string representation of the full parameter name or <c>null</c> if the specified parameter does not exist.</returns>
        string GetParameterFullName(IDevice device, ParameterId parameterId);
    }
}
