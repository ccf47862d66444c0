using System.Collections.Generic;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Engineering.DeviceApplication.Contracts.FunctionStrategies
{
    /// <summary>
    /// Device-specific strategy for reading parameter values from a binary parameter set inside a
    /// package.
    /// </summary>
    public interface IDeviceApplicationParameterValues : IFunctionStrategy
    {
        /// <summary>
        /// Checks if a binary parameter set file is present in the given device application.
        /// </summary>
        /// <param name="deviceApplication">Device application which contains possibly a binary parameter set file</param>
        /// <returns>True if a binary parameter set is present, otherwise False.</returns>
        bool BinaryParameterSetFileExists(IDeviceApplication deviceApplication);

        /// <summary>
        /// Provides the parameter set (configuration parameter) of the device.
        /// </summary>
        /// <param name="deviceApplication">parameter set (binary format)</param>
        /// <returns>Collection of parameter values</returns>
        IEnumerable<IParameterValue> GetParameterValuesFromBinaryParameterSetFile(
            IDeviceApplication deviceApplication);

        /// <summary>
        /// Returns if the downloaded parameters have an effect to the communication even if the parameter group attribute is undefined
        /// </summary>
        bool DownloadDataAffectsCommunicationEvenIfParameterGroupIsUndefined { get; }

        /// <summary>
        /// Returns if the downloaded parameters have an effect to the motor even if the parameter group attribute is undefined
        /// </summary>
        bool DownloadDataAffectsMotorEvenIfParameterGroupIsUndefined { get; }
    }
}
