using System.Collections.Generic;
using System.Windows.Forms;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.DeviceApplication.Contracts.FunctionStrategies
{
    /// <summary>
    /// Device-specific strategy for exporting a package and checking its safety data.
    /// </summary>
    public interface IDeviceApplicationTransfer : IFunctionStrategy
    {
        /// <summary>
        /// Name of the Device Application option
        /// </summary>
        string DeviceApplicationOptionName { get; }

        /// <summary>
        /// UI control with set of specialized export options that are possible for the device and to be shown in the Device Application Export dialog
        /// </summary>
        IExportOptionsControl ExportOptionsControl { get; set; }

        /// <summary>
        /// Returns whether the device contains safety data
        /// </summary>
        /// <returns>Boolean TRUE if safety data is available. FALSE if safety data is not available</returns>
        bool ContainsSafetyData(IDevice device);

        /// <summary>
        /// Checks if the device safety and safety-independent parameter values are compatible. If the check result is null, verification cannot be performed.
        /// </summary>
        /// <param name="device">A device</param>
        /// <param name="parameterValues">Given device application parameter values, which shall be verified</param>
        /// <returns>An optional information about the device safety verification result</returns>
        IResult<bool> VerifySafetyData(IDevice device, IEnumerable<IParameterValue> parameterValues);
    }
}
