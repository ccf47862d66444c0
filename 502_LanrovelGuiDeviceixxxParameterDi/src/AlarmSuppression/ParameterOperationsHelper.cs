/*
 * Wraps the parameter manager for one device: lookups go by parameter id, and a write first looks
 * up the parameter, then builds a value from a plain uint.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.AlarmSuppression
{
    /// <summary>
    /// Finds and writes the alarm suppression parameters of one device through the parameter
    /// manager.
    /// </summary>
    internal class ParameterOperationsHelper
    {
        private readonly IDevice device;
        /// <summary>
        /// The service is fetched once, when the helper is created.
        /// </summary>
        private readonly IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();

        public ParameterOperationsHelper(IDevice device)
        {
            this.device = device;
        }

        public IParameter GetParameter(ParameterId parameterId)
        {
            return this.parameterManager.GetParameter(this.device, parameterId);
        }

        public IParameterResult WriteParameter(ParameterId parameterId, uint value)
        {
            IParameter parameter = this.GetParameter(parameterId);
            // The result is returned unchecked; callers must inspect it themselves.
            return this.parameterManager.Write(this.parameterManager.CreateParameterValue(parameter, value, null));
        }
    }
}
