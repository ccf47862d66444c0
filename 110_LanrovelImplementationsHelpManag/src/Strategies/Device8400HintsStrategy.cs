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
    /// Help strategy for the 8400 platform.
    /// </summary>
    public class Device8400HintsStrategy : IDeviceHintsStrategy
    {
        /// <summary>
        /// Gets the product line of the device type.
        /// </summary>
        /// <param name="encodedType">The encoded type.</param>
        /// <returns></returns>
        public string GetProductLine(string encodedType)
        {
            // This is the only method in the class that does not check the input for null. A null
            // type throws here.
            return encodedType.StartsWith("E84", StringComparison.OrdinalIgnoreCase) ? "8400" : string.Empty;
        }

        /// <summary>
        /// Gets the TD deviceType encoded string of the device type.
        /// </summary>
        /// <param name="encodedType">The encoded type.</param>
        /// <returns></returns>
        public string GetTDInfoDeviceType(string encodedType)
        {
            // At least 8 characters are needed; the code below reads the characters at
            // index 5 and 6.
            if (string.IsNullOrEmpty(encodedType) || encodedType.Length < 8)
            {
                return string.Empty;
            }

            // Index 3 picks the family branch. For example, "E84AVBDE" gives 'A', then "BD", and
            // so returns "BaseLine_D".
            string lowerOrder = encodedType.ToUpperInvariant().Substring(3, 1);
            if (lowerOrder == "A")
            {
                string upperOrder = encodedType.ToUpperInvariant().Substring(5, 2);

                // The two-character codes are tried first. Only when none of them matches does the
                // single character at index 5 decide, e.g. "Hx" gives "HighLine_C".
                switch (upperOrder)
                {
                    case "BC": return "BaseLine_C";
                    case "BD": return "BaseLine_D";
                    case "SC": return "StateLine";
                    case "SD": return "StateLine";
                    case "TC": return "TopLine";
                    case "TA": return "TopLine";
                    case "TP": return "TopLine";
                    default:
                        upperOrder = encodedType.ToUpperInvariant().Substring(5, 1);
                        switch (upperOrder)
                        {
                            case "H": return "HighLine_C";
                            case "T": return "TopLine";
                            default: return string.Empty;
                        }
                }
            }

            // Branch 'D' reads only the character at index 6. Any other letter at index 3 gives an
            // empty string.
            if (lowerOrder == "D")
            {
                switch (encodedType.ToUpperInvariant().Substring(6, 1))
                {
                    case "H": return "Protec_HL";
                    case "S": return "Protec_SL";
                    case "E": return "Protec_EMS";
                    case "V": return "Motec";
                    default: return string.Empty;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the dictionary holding TD_DeviceTypes defined by IDevice.EncodedType
        /// </summary>
        public Dictionary<string, string> TDInfoDeviceTypeDictionary
        {
            // Each call builds a new dictionary, so a caller that changes the result does not
            // affect later calls. Keys are matched case-sensitively.
            get { return new Dictionary<string, string>
                {
                    {"baseline_d", "BaseLine_D"},
                    {"baseline_c", "BaseLine_C"},
                    {"motec", "Motec"},  
                    {"stateline", "StateLine"},
                    {"protec_sl","Protec_SL"},
                    {"protec_hl","Protec_HL"},
                    {"highline", "HighLine_C"},
                    {"Topline","TopLine"},
                    {"topline","TopLine"}
                }; }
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
            // For a module parameter, the module's type is used instead of the device's type.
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
            var deviceModule = SystemManager.GetService<IParameterManager>().GetDeviceModule(parameter);
            if (deviceModule != null)
            {
                var slot = SystemManager.GetService<IDeviceModuleManager>().GetSlot(deviceModule);
                return slot != null ? slot.Offset : 0;
            }

            return 0;
        }
    }
}
