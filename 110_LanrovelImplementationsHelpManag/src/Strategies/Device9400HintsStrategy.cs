using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities.Strategies;
using Lanrovel.Engineering.Parameter.Contracts;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using System;
using System.Collections.Generic;

namespace Lanrovel.Implementations.HelpManager.Utilities.Strategies
{
    /// <summary>
    /// Help strategy for the 9400 platform.
    /// </summary>
    public class Device9400HintsStrategy : IDeviceHintsStrategy
    {
        /// <summary>
        /// Gets the product line of the device type.
        /// </summary>
        /// <param name="encodedType">The encoded type.</param>
        /// <returns></returns>
        public string GetProductLine(string encodedType)
        {
            // A null type throws here, and any type that does not start with "E94" gives an empty
            // string.
            return encodedType.StartsWith("E94", StringComparison.OrdinalIgnoreCase) ? "9400" : string.Empty;
        }

        /// <summary>
        /// Gets the TD deviceType encoded string of the device type.
        /// </summary>
        /// <param name="encodedType">The encoded type.</param>
        /// <returns></returns>
        public string GetTDInfoDeviceType(string encodedType)
        {
            // At least 6 characters are needed because index 5 is read.
            if (string.IsNullOrEmpty(encodedType) || encodedType.Length < 6)
            {
                return string.Empty;
            }

            // Only the character at index 5 decides. For example, "E94AxH..." gives "HighLine".
            // Unknown letters give an empty string.
            switch (encodedType.ToUpperInvariant().Substring(5, 1))
            {
                case "H": return "HighLine";
                case "P": return "PLC";
                case "S": return "StateLine";
                case "R": return "VRModul";
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Gets the dictionary holding TD_DeviceTypes defined by IDevice.EncodedType
        /// </summary>
        public Dictionary<string, string> TDInfoDeviceTypeDictionary
        {
            get
            {
                // A new dictionary is built on each call. Its values must match the names returned
                // by GetTDInfoDeviceType.
                return new Dictionary<string, string>{
                        {"stateline", "StateLine"},
                        {"highline", "HighLine"},
                        {"plc", "PLC"},
                        { "vrmodul" ,"VRModul"}
                };
            }
        }

        /// <summary>
        /// Gets the topic encoded type for a help parameter hint
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        public string GetEncodedTypeForHint(IDevice device, IParameter parameter)
        {
            var descriptionService = SystemManager.GetService<IDescriptionManager>();
            IDeviceModule module = SystemManager.GetService<IParameterManager>().GetDeviceModule(parameter);
            // A parameter that has a module uses the module's type, and otherwise the device's
            // type.
            return module != null ? descriptionService.GetDescription(module).Identity.EncodedType : descriptionService.GetDescription(device).Identity.EncodedType;
        }

        /// <summary>
        /// Gets the offset for the device module.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        public int GetModuleOffset(IDevice device, IParameter parameter)
        {
            // The result is 0 when there is no module, and also when the module has no slot.
            var deviceModule = SystemManager.GetService<IParameterManager>().GetDeviceModule(parameter);
            if (deviceModule != null)
            {
                var slot = SystemManager.GetService<IDeviceModuleManager>().GetSlot(deviceModule);
                if (slot != null)
                    return slot.Offset;
                else
                    return 0;
            }

            return 0;
        }
    }
}
