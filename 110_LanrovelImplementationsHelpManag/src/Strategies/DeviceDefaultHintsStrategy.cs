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
    /// Help strategy for neutral devices..
    /// </summary>
    public class DeviceDefaultHintsStrategy : IDeviceHintsStrategy
    {
        /// <summary>
        /// This field is shared state. The dictionary shows the value from the last GetProductLine
        /// or short-type call on this instance.
        /// </summary>
        private string _dictionaryCodeHelper;

        /// <summary>
        /// Gets the product line of the device type.
        /// </summary>
        /// <param name="encodedType">The encoded type.</param>
        /// <returns></returns>
        public string GetProductLine(string encodedType)
        {
            if (!string.IsNullOrEmpty(encodedType))
            {
                // Any type that is not empty is stored and reported as "unknown". An empty type
                // leaves the stored value unchanged.
                _dictionaryCodeHelper = encodedType;
                return "unknown";
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the TD deviceType encoded string of the device type.
        /// </summary>
        /// <param name="encodedType">The encoded type.</param>
        /// <returns></returns>
        public string GetTDInfoDeviceType(string encodedType)
        {
            // Types shorter than 3 characters are stored and give an empty string. Longer types
            // are returned unchanged.
            if (string.IsNullOrEmpty(encodedType) || encodedType.Length < 3)
            {
                _dictionaryCodeHelper = encodedType;
                return string.Empty;
            }

            return encodedType;
        }

        /// <summary>
        /// Gets the dictionary holding TD_DeviceTypes defined by IDevice.EncodedType
        /// </summary>
        public Dictionary<string, string> TDInfoDeviceTypeDictionary
        {
            get
            {
                // When the stored value is null, an empty dictionary is returned.
                if (_dictionaryCodeHelper == null)
                {
                    return new Dictionary<string, string>();
                }
                return new Dictionary<string, string>{{_dictionaryCodeHelper, _dictionaryCodeHelper}};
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
            return 0;
        }
    }
}
