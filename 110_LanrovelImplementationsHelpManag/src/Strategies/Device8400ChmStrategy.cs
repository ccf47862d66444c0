using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using System;

namespace Lanrovel.Implementations.HelpManager.Utilities.Strategies
{
    /// <summary>
    /// Help strategy for the 8400 platform.
    /// </summary>
    public class Device8400ChmStrategy : IDeviceChmStrategy
    {
        /// <summary>
        /// These fields cache the last lookup. The instance therefore holds state for one parameter
        /// at a time.
        /// </summary>
        private string deviceEncodedType;
        private string deviceModuleEncodedType;
        private IParameter actualParameter;
        private bool isModule;

        /// <summary>
        /// True if encodedType belongs to 8400 family.
        /// </summary>
        public bool IsProductLineForStrategy(string encodedType)
        {
            // The comparison ignores case, so "e84..." matches as well. A null or empty type never
            // matches.
            return !string.IsNullOrEmpty(encodedType) && encodedType.StartsWith("E84", StringComparison.OrdinalIgnoreCase);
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
            // The cache is keyed by parameter reference only. A different device with the same
            // parameter object returns the cached values.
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
        /// <param name="errorCode">The errorCode.</param>
        /// <returns></returns>
        public string GetEncodedTypeForDeviceModule(IDevice device, uint errorCode)
        {
            // Module help is not looked up for error codes here. An empty string makes the caller
            // use the device file.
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
            // Any type that is not null is resolved through the description service. A null device
            // gives an empty string, not an exception.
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
            // Parameters that do not belong to a module, or a module with no slot, get offset 0.
            var deviceModule = SystemManager.GetService<IParameterManager>().GetDeviceModule(parameter);
            if (deviceModule != null)
            {
                var slot = SystemManager.GetService<IDeviceModuleManager>().GetSlot(deviceModule);
                if (slot != null)
                {
                    return slot.Offset;
                }
                else
                    return 0;
            }
            else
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
            // The error code becomes the topic ID unchanged. A code above int.MaxValue makes
            // Convert throw an OverflowException.
            return Convert.ToInt32(errorCode);
        }

        /// <summary>
        /// Finds the device and device module encoded types.
        /// </summary>
        private void FindEncodedTypes(IDevice device, IParameter parameter)
        {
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
