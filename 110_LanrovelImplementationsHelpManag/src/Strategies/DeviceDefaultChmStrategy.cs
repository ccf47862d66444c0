using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Services;

namespace Lanrovel.Implementations.HelpManager.Utilities.Strategies
{
    /// <summary>
    /// Help strategy for neutral devices.
    /// </summary>
    public class DeviceDefaultChmStrategy : IDeviceChmStrategy
    {
        /// <summary>
        /// These fields cache the lookup for the last parameter reference. The instance holds state
        /// for one parameter at a time.
        /// </summary>
        private string deviceEncodedType;
        private string deviceModuleEncodedType;
        private IParameter actualParameter;
        private bool isModule;

        /// <summary>
        /// True in any product line.
        /// </summary>
        public bool IsProductLineForStrategy(string encodedType)
        {
            // This strategy matches every type, including null. It must therefore be checked after
            // all other strategies, or it hides them.
            return true;
        }

        /// <summary>
        /// Determines whether [is module parameter] [the specified device].
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        ///   <c>true</c> if [is module parameter] [the specified device]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsModuleParameter(IDevice device, IParameter parameter)
        {
            // The cache is keyed by parameter reference only. The same parameter with another
            // device returns stale types.
            if (this.actualParameter == null || this.actualParameter != parameter)
            {
                this.FindEncodedTypes(device, parameter);
                this.actualParameter = parameter;
            }
            return this.isModule;
        }

        /// <summary>
        /// Gets the encoded type for device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        public string GetEncodedTypeForDevice(IDevice device, IParameter parameter)
        {
            if (this.actualParameter == null || this.actualParameter != parameter)
            {
                this.FindEncodedTypes(device, parameter);
                this.actualParameter = parameter;
            }
            return this.deviceEncodedType;
        }

        /// <summary>
        /// Gets the encoded type for device module.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public string GetEncodedTypeForDeviceModule(IDevice device, uint errorCode)
        {
            return string.Empty;
        }


        /// <summary>
        /// Gets the encoded type for device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="errorCode">The errorCode.</param>
        /// <returns></returns>
        public string GetEncodedTypeForDevice(IDevice device, uint errorCode)
        {
            if (device == null) return string.Empty;
            return SystemManager.GetService<IDescriptionManager>().GetDescription(device).Identity.EncodedType;
        }

        /// <summary>
        /// Gets the encoded type for device module.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        public string GetEncodedTypeForDeviceModule(IDevice device, IParameter parameter)
        {
            if (this.actualParameter == null || this.actualParameter != parameter)
            {
                this.FindEncodedTypes(device, parameter);
                this.actualParameter = parameter;
            }
            return this.deviceModuleEncodedType;
        }

        /// <summary>
        /// Gets the offset for the device module.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        public int GetModuleOffset(IDevice device, IParameter parameter)
        {
            // Modules get no offset here, even when the parameter belongs to one.
            return 0;
        }

        /// <summary>
        /// Gets the topicid from an device error.
        /// </summary>
        /// <param name="device">The target device.</param>
        /// <param name="errorCode">The error code.</param>
        /// <returns></returns>
        public int? GetTopicIdFromErrorCode(IDevice device, uint errorCode)
        {
            // The cast is unchecked by default. A code above int.MaxValue wraps to a negative
            // number.
            return (int?)errorCode;
        }

        /// <summary>
        /// Finds the device and device module encoded types.
        /// </summary>
        private void FindEncodedTypes(IDevice device, IParameter parameter)
        {
            // The device type is always set. The module type is set only when the parameter
            // belongs to a module, and is empty otherwise.
            var descriptionService = SystemManager.GetService<IDescriptionManager>();
            IDeviceModule module = SystemManager.GetService<IParameterManager>().GetDeviceModule(parameter);
            this.deviceEncodedType = descriptionService.GetDescription(device).Identity.EncodedType;

            if (module != null)
            {
                this.isModule = true;
                this.deviceModuleEncodedType = descriptionService.GetDescription(module).Identity.EncodedType;
            }
            else
            {
                this.isModule = false;
                this.deviceModuleEncodedType = string.Empty;
            }
        }
    }
}
