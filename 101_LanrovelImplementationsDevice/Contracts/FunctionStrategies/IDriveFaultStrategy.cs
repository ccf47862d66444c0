using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Device.Contracts.FunctionStrategies
{
    /// <summary>
    /// Function strategy of a device family that reads the drive fault state of the device.
    /// </summary>
    public interface IDriveFaultStrategy : IFunctionStrategy
    {
        bool HasDriveFaultState { get; }

        IDevice Device { get; set; }

        IDriveFaultResult ReadDriveFaultState();
    }
}
