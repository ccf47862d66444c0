/*
 * Declares per-device queries about I2xt monitoring; IMotorMonitoringExtension offers the same two
 * queries without a device argument.
 */
using Lanrovel.Engineering;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Engineering.Motor.Contracts.Services
{
    [Service]
    public interface IMotorMonitoring
    {
        bool UserMustDecideAboutI2XtMonitoring(IDevice device);
        IAllowedValueList GetAllowedValueListOfI2XtMonitoringParameter(IDevice device);
    }
}
