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
    /// Hints Strategy for i700.
    /// </summary>
    public class DeviceI700HintsStrategy : IDeviceHintsStrategy
    {
        /// <summary>
        /// Gets the ProductLine for the given Device.
        /// </summary>
        /// <param name="encodedType">The encoded Device.</param>
        /// <returns>The productline.</returns>
        public string GetProductLine(string encodedType)
        {
            // A null encodedType throws here. The prefix must match
            // Devicei700ChmStrategy.IsProductLineForStrategy so both strategies accept the same
            // devices.
            if (encodedType.StartsWith("6907000", StringComparison.OrdinalIgnoreCase))
            {
                return "i700";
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
            // Codes shorter than 6 characters return empty. Only the two exact codes in the switch
            // give a device type, so any other length also ends in empty.
            if (string.IsNullOrEmpty(encodedType) || encodedType.Length < 6)
            {
                return string.Empty;
            }

            // Upper-casing makes the match ignore case. For the all-digit codes listed, it changes
            // nothing.
            switch (encodedType.ToUpperInvariant())
            {
                case "69070001":
                    return "SingleAxis";
                case "69070002":
                    return "DoubleAxis";
            }

            return string.Empty;
        }

        /// <summary>
        /// Property to hold the possible i700 devices. The key is stored in chm hint files.
        /// </summary>
        public Dictionary<string, string> TDInfoDeviceTypeDictionary =>
            new Dictionary<string, string>
            {
                { "singleAxis", "SingleAxis" },
                { "doubleAxis", "DoubleAxis" }
            };

        /// <summary>
        /// Get the EncodedType part of the chm hint file ID.
        /// </summary>
        /// <param name="device">Device that should be used.</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns>Cleaned encoded type.</returns>
        public string GetEncodedTypeForHint(IDevice device, IParameter parameter)
        {
            // This returns the encoded type unchanged, with no "#Neutral" folding as i900 does. A
            // null description or identity throws.
            return SystemManager.GetService<IDescriptionManager>().GetDescription(device).Identity.EncodedType;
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
