using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.HelpManager.Utilities.Strategies
{
    /// <summary>
    /// HintsStrategy for i900.
    /// </summary>
    public class DeviceI900HintsStrategy : IDeviceHintsStrategy
    {
        private const string EncodedTypePrefixFori900 = "190";

        /// <summary>
        /// Gets the ProductLine for the given Device.
        /// </summary>
        /// <param name="encodedType">The encoded Device.</param>
        /// <returns>The productline.</returns>
        public string GetProductLine(string encodedType)
        {
            // An empty or null encodedType returns empty here rather than throwing.
            if (string.IsNullOrEmpty(encodedType))
            {
                return string.Empty;
            }

            // i900 and i950 have the same EncodedTypes, while i900 uses greater than i24 and i950 greater than i25
            // The SDK still uses i900 EncodedType, therefore the HintManager must also use this uniform existing EncodedType for now, see ADF-92
            if (encodedType.StartsWith(EncodedTypePrefixFori900, StringComparison.OrdinalIgnoreCase) || encodedType.StartsWith("i900", StringComparison.OrdinalIgnoreCase))
            {
                return "i950";
            }

            return string.Empty;
        }

        /// <summary>
        /// Get TDInfo deviceType for the given Device.
        /// </summary>
        /// <param name="encodedType">The encoded Device.</param>
        /// <returns>The deviceType.</returns>
        public string GetTDInfoDeviceType(string encodedType)
        {
            if (string.IsNullOrEmpty(encodedType))
            {
                return string.Empty;
            }

            // Only the exact endings "#100" and "#0" are recognised. Endings such as "#10" or
            // "#Neutral", and any other non-empty code, give "unknown i900".
            switch (encodedType)
            {
                case string code when code.EndsWith("#100"):
                    return "i900 TA BasicMotion";
                case string code when code.EndsWith("#0"):
                    return "i900 TA CiA402";
            }

            return "unknown i900";
        }

        /// <summary>
        /// Property to hold the possible i900 devices. The key is stored in chm hint files.
        /// </summary>
        public Dictionary<string, string> TDInfoDeviceTypeDictionary =>
            new Dictionary<string, string>
            {
                { "i900_TA_BasicMotion", "i900 TA BasicMotion" },
                { "i900_TA_CiA402", "i900 TA CiA402" },
                { "unknown_i500", "unknown i500" }
            };

        /// <summary>
        /// Get the EncodedType part of the chm hint file ID.
        /// </summary>
        /// <param name="device">Device that should be used.</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns>Cleaned encoded type.</returns>
        public string GetEncodedTypeForHint(IDevice device, IParameter parameter)
        {
            // A null device, description or identity throws here, because no guard is applied.
            var encodedType = SystemManager.GetService<IDescriptionManager>().GetDescription(device).Identity.EncodedType;

            // Handling Devices with more types
            var encodedTypeParts = encodedType.Split('#');

            // This differs from the chm strategy: only three-part codes with a numeric type of 100
            // or more are folded. For example "190#TC#120" becomes "190#TC#Neutral", while
            // "190#TC#0", "190#TC#abc" and two-part codes stay unchanged.
            if (encodedTypeParts.Length == 3 && int.TryParse(encodedTypeParts[2], out int deviceType) && deviceType >= 100)
            {
                encodedType = encodedTypeParts[0] + "#" + encodedTypeParts[1] + "#Neutral";
            }

            return encodedType;
        }

        /// <summary>
        /// Get the module offset.
        /// </summary>
        /// <param name="device">Device that should be used.</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns>Offset of a module. 0 if none or module of.</returns>
        public int GetModuleOffset(IDevice device, IParameter parameter)
        {
            return 0;
        }
    }
}
