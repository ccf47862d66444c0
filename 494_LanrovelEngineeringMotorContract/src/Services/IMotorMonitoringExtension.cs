/*
 * Declares a function strategy holding the device-free forms of both IMotorMonitoring I2xt
 * queries.
 */
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Engineering.Motor.Contracts.Services
{
    public interface IMotorMonitoringExtension : IFunctionStrategy
    {
        bool UserMustDecideAboutI2XtMonitoring();

        IAllowedValueList GetAllowedValueListOfI2XtMonitoringParameter();
    }
}
