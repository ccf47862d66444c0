using System.Collections.Generic;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.Contracts.FunctionStrategies
{
    /// <summary>
    /// Function strategy of a device family that tells what is wrong with the description of a
    /// device, as warning sections for the device information page.
    /// </summary>
    public interface IDeviceDescriptionStatusExtension : IFunctionStrategy
    {
        IDevice Device { get; set; }

        ICollection<IWarningSection> WarningSections { get; }
    }
}
