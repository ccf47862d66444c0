using System;
using System.Collections.Generic;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.HelpManager.Utilities.Strategies
{
    /// <summary>
    /// Hint strategy for the i500 series.
    /// </summary>
    public class DeviceI500HintsStrategy : IDeviceHintsStrategy
    {
        // ReSharper disable once InconsistentNaming
        private const string EncodedTypePrefixFori500 = "IOFW5";

        /// <summary>
        /// Gets the product line of the device type.
        /// </summary>
        /// <param name="encodedType">The encoded type.</param>
        /// <returns></returns>
        public string GetProductLine(string encodedType)
        {
            if (string.IsNullOrEmpty(encodedType))
                return string.Empty;
            // "IOFW6" types fall outside this check, so they get an empty product line.
            return (encodedType.StartsWith(EncodedTypePrefixFori500, StringComparison.OrdinalIgnoreCase) || encodedType.StartsWith("i500", StringComparison.OrdinalIgnoreCase)) ? "i500" : string.Empty;
        }

        /// <summary>
        /// Gets the TD deviceType encoded string of the device type.
        /// </summary>
        /// <param name="encodedType">The encoded type.</param>
        /// <returns></returns>
        public string GetTDInfoDeviceType(string encodedType)
        {
            // At least 9 characters are needed because Substring(4, 5) reads indices 4 to 8.
            if (string.IsNullOrEmpty(encodedType) || encodedType.Length < 9)
            {
                return string.Empty;
            }

            // For example, "IOFW50AC1..." gives "50AC1", which maps to "i500 compact Can".
            // Unlisted codes give "unknown i500", not an empty string.
            switch (encodedType.ToUpperInvariant().Substring(4, 5))
            {
                case "50A01": return "i500 compact No Bus";
                case "50AC1": return "i500 compact Can";
                case "50AW1": return "i500 compact Modbus";
                case "51AC2": return "i500 Can application IO";
                case "51AC1": return "i500 Can standard IO";
                case "51AW2": return "i500 Modbus application IO";
                case "51A02": return "i500 No Bus application IO";
                case "51A01": return "i500 No Bus standard IO";
                case "51AP2": return "i500 Profibus application IO";
                case "51AP1": return "i500 Profibus standard IO";
                default: return "unknown i500";
            }
        }

        /// <summary>
        /// Gets the dictionary holding TD_DeviceTypes defined by IDevice.EncodedType
        /// </summary>
        public Dictionary<string, string> TDInfoDeviceTypeDictionary
        {
            get
            {
                // This table has entries with no match in the switch above, such as the Modbus
                // standard IO entry.
                return new Dictionary<string, string>
                {
                    {"i500_compact_No_Bus", "i500 compact No Bus"},
                    {"i500_compact_Can", "i500 compact Can"},
                    {"i500_compact_Modbus", "i500 compact Modbus"},
                    {"i500_Can_application_IO", "i500 Can application IO"},
                    {"i500_Modbus_application_IO", "i500 Modbus application IO"},
                    {"i500_Can_standard_IO", "i500 Can standard IO"},
                    {"i500_Modbus_standard_IO", "i500 Modbus standard IO"},
                    {"i500_No_Bus_application_IO", "i500 No Bus application IO"},
                    {"i500_No_Bus_standard_IO", "i500 No Bus standard IO"},
                    {"i500_Profibus_application_IO", "i500 Profibus application IO"},
                    {"i500_Profibus_standard_IO", "i500 Profibus standard IO"},
                    {"unknown_i500", "unknown i500"}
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
            // The module is ignored here, so hints always come from the device's own type.
            return descriptionService.GetDescription(device).Identity.EncodedType;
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
    }
}
