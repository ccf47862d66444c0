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
    /// Help strategy for the device controller.
    /// </summary>
    public class DeviceControllerChmStrategy : IDeviceChmStrategy
    {
        // ReSharper disable once InconsistentNaming
        private const string EncodedTypePrefixForC520 = "2520";

        // ReSharper disable once InconsistentNaming
        private const string EncodedTypePrefixForC550 = "2550";

        // ReSharper disable once InconsistentNaming
        private const string EncodedTypePrefixForC750 = "2750";

        /// <summary>
        /// True if encodedType belongs to Controller.
        /// </summary>
        public bool IsProductLineForStrategy(string encodedType)
        {
            if (string.IsNullOrEmpty(encodedType))
                return false;
            // The type matches when it starts with any of the three prefixes, case ignored. A null
            // or empty type never matches.
            return encodedType.StartsWith(EncodedTypePrefixForC520, StringComparison.OrdinalIgnoreCase) || encodedType.StartsWith(EncodedTypePrefixForC550, StringComparison.OrdinalIgnoreCase) ||
                   encodedType.StartsWith(EncodedTypePrefixForC750, StringComparison.OrdinalIgnoreCase);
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
            // Controllers never report module parameters, so ParameterHelpProvider never looks up
            // a module file for them.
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
            // This is not cached. Each call queries the description service again.
            return this.FindEncodedTypes(device);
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
            return string.Empty;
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
            // A null result means no topic: there is no LXD, no error list, or no matching entry.
            var lxdDevice = SystemManager.GetService<ILxdDescriptionManager>().GetLxd(device);
            if (lxdDevice == null || lxdDevice.ErrorList == null) return null;
            foreach (DorsaVo.LXDError error in lxdDevice.ErrorList.Errors)
            {
                // The first entry with the same number and a TID decides. If its TID does not
                // parse, the result is null and later entries are not checked.
                if (error != null && error.Number == (int)errorCode && !string.IsNullOrEmpty(error.TID))
                {
                    int tid;
                    return int.TryParse(error.TID, out tid) ? tid : (int?)null;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the neutral encoded type of the device.
        /// </summary>
        private string FindEncodedTypes(IDevice device)
        {
            var descriptionService = SystemManager.GetService<IDescriptionManager>();
            // A null type throws in Split. The catch then returns the null unchanged.
            string device2203 = descriptionService.GetDescription(device).Identity.EncodedType;
            try
            {
                // Types that already end in "#Neutral" are kept. Everything else becomes its first
                // segment plus "#Neutral". For example, "2520xx#V1" gives "2520xx#Neutral".
                var splits = device2203.Split('#');
                //Is it a standard product with #Neutral?
                if (splits.Length == 2 && splits[1].Equals("Neutral"))
                {
                    return device2203;
                }
                // extension product with #Neutral
                if (splits.Length == 3 && splits[2].Equals("Neutral"))
                {
                    return device2203;
                }
                return splits[0] + "#Neutral";
            }
            catch
            {
                return device2203;
            }
        }
    }
}
