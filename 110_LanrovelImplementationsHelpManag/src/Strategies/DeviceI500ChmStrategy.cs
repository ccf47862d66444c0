using System;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities.Strategies;

namespace Lanrovel.Implementations.HelpManager.Utilities.Strategies
{
    /// <summary>
    /// Help strategy for the i500 series.
    /// </summary>
    public class DeviceI500ChmStrategy : IDeviceChmStrategy 
    {
        /// <summary>
        /// There is no isModule field because this series never reports module parameters.
        /// </summary>
        private string deviceEncodedType;
        private string deviceModuleEncodedType;
        private IParameter actualParameter;

        // ReSharper disable once InconsistentNaming
        private const string EncodedTypePrefixFori500 = "IOFW5";

        // ReSharper disable once InconsistentNaming
        private const string EncodedTypePrefixForiSeriesMotec = "IOFW6";

        /// <summary>
        /// True if encodedType belongs to the i500 series.
        /// </summary>
        public bool IsProductLineForStrategy(string encodedType)
        {
            if (string.IsNullOrEmpty(encodedType)) return false;
            // The type matches when it starts with either prefix or with "i500", case ignored.
            return encodedType.StartsWith(EncodedTypePrefixFori500, StringComparison.OrdinalIgnoreCase) || encodedType.StartsWith(EncodedTypePrefixForiSeriesMotec, StringComparison.OrdinalIgnoreCase) || encodedType.StartsWith("i500", StringComparison.OrdinalIgnoreCase);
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
            return false;
        }

        /// <summary>
        /// Gets the encoded type for device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        public string GetEncodedTypeForDevice(IDevice device, IParameter parameter)
        {
            // The cache is keyed by parameter reference. The device is read only when the
            // parameter changes.
            if (this.actualParameter == null || this.actualParameter != parameter)
            {
                this.FindEncodedTypes(device);
                this.actualParameter = parameter;
            }
            return deviceEncodedType;
        }

        /// <summary>
        /// Gets the encoded type for device module.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="errorCode">The errorCode.</param>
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
                this.FindEncodedTypes(device);
                this.actualParameter = parameter;
            }
            return deviceModuleEncodedType;
        }

        /// <summary>
        /// Gets the offset for the device module.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        public int GetModuleOffset(IDevice device, IParameter parameter)
        {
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
            // The result is null when there is no LXD, no error list, or no matching entry with a
            // TID.
            var lxdDevice = SystemManager.GetService<ILxdDescriptionManager>().GetLxd(device);
            if (lxdDevice == null || lxdDevice.ErrorList == null) return null;
            foreach (DorsaVo.LXDError error in lxdDevice.ErrorList.Errors)
            {
                // The first entry with a matching number and a TID decides. A TID that does not
                // parse gives null, and later entries are not checked.
                if (error != null && error.Number == (int)errorCode && !string.IsNullOrEmpty(error.TID))
                {
                    int tid;
                    return int.TryParse(error.TID, out tid) ? tid : (int?)null;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the device and device module encoded types.
        /// </summary>
        private void FindEncodedTypes(IDevice device)
        {
            var descriptionService = SystemManager.GetService<IDescriptionManager>();
            this.deviceEncodedType = descriptionService.GetDescription(device).Identity.EncodedType;
            // The module type is always empty, in line with IsModuleParameter returning false.
            this.deviceModuleEncodedType = string.Empty;
        }
    }
}
