/*
 * Answers the I²xt monitoring questions for the device held in Context. It reads the parameter
 * with a fixed code id through the parameter manager service.
 */
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;

namespace Lanrovel.Engineering.Device9400.Strategies.FunctionStrategies
{
    internal class MotorMonitoringExtension : IMotorMonitoringExtension
    {
        /// <summary>
        /// Shared by both methods, so they query the same parameter.
        /// </summary>
        private static readonly CodeId MonitoringParameterId = new CodeId(606, 0);
        public object Context { get; set; }


        /// <summary>
        /// Checks whether the I²xt monitoring parameter is available on the device.
        /// </summary>
        public bool UserMustDecideAboutI2XtMonitoring()
        {
            IParameterManager parameterManager =
                SystemManager.GetService<IParameterManager>();

            IDevice device = this.Context as IDevice;

            if (device == null)
            {
                return false;
            }

            // A missing parameter manager gives null here, so the answer is false rather than an
            // exception.
            IParameter parameter = parameterManager?.GetParameter(device,
                MonitoringParameterId);

            return parameter != null;
        }

        public IAllowedValueList GetAllowedValueListOfI2XtMonitoringParameter()
        {
            IParameterManager parameterManager =
                SystemManager.GetService<IParameterManager>();

            IDevice device = this.Context as IDevice;

            // A Context that is not a device returns null before the parameter manager is used.
            if (device == null)
            {
                return null;
            }

            IParameter monitoringParameter = parameterManager
                ?.GetParameter(device, MonitoringParameterId);

            // Null when the parameter is absent or when its Option is not an allowed-value list.
            return monitoringParameter?.Option as IAllowedValueList;
        }

    }
}
