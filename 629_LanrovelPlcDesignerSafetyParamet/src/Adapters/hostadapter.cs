using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using Lanrovel.Model.Device;
using Lanrovel.Safety.Integration.Adapters;

namespace Lanrovel.PlcDesigner.SafetyParameterList.Plugin.Adapters
{
    /// <summary>
    /// Supplies device names, option texts and parameter checks to the safety editor. The help
    /// methods do nothing, and serial number and checksums are always "-".
    /// </summary>
    public class HostAdapter : IHostAdapter
    {
#region Fields
        private readonly IMetaObject metaObject;

        private IDevice device;
#endregion

#region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="HostAdapter"/> class.
        /// </summary>
        /// <param name="metaObject">Meta-Object of the device.</param>
        /// <param name="device">Device object containing devices parameter files.</param>
        public HostAdapter(IMetaObject metaObject, IDevice device)
        {
            this.metaObject = metaObject;
            this.device = device;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Open help page for the Safety Editor.
        /// </summary>
        public void ShowHelp()
        {
        }

        /// <summary>
        /// Open help page for a special parameter or property.
        /// </summary>
        /// <param name="engineeringDevice">Engineering device for identification of help.</param>
        /// <param name="parameterId">Parameter ID of the parameter or property.</param>
        public void ShowHelp(object engineeringDevice, string parameterId)
        {
        }

        /// <summary>
        /// Open help page for tooltip.
        /// </summary>
        /// <param name="engineeringDevice">Engineering device for identification of help.</param>
        /// <param name="topicId">Id for the mapping of the tooltip to the help page.</param>
        public void ShowTopicHelp(object engineeringDevice, string topicId)
        {
        }

        /// <summary>
        /// Gets the serial number of the device.
        /// </summary>
        /// <param name="engineeringDevice">engineering device object</param>
        /// <returns>The serial number of the device.</returns>
        public string GetSerialNumber(object engineeringDevice)
        {
            // Always "-"; no serial number is read from the device.
            return "-";
        }

        /// <summary>
        /// Gets the name of the device.
        /// </summary>
        /// <param name="engineeringDevice">Engineering device.</param>
        /// <returns>Name of the device.</returns>
        public string GetDeviceName(object engineeringDevice)
        {
            // "-" when there is no meta object or it has no name.
            return this.metaObject?.Name ?? "-";
        }

        /// <summary>
        /// Gets the checksum from controller that was saved within last transfer.
        /// </summary>
        /// <param name="engineeringDevice">Engineering device object</param>
        /// <returns>CRC from controller.</returns>
        public string GetChecksum(object engineeringDevice)
        {
            return "-";
        }

        /// <summary>
        /// Gets the second checksum of PLC parameter, only needed for APC SM safety.
        /// </summary>
        /// <param name="engineeringDevice">Engineering device</param>
        /// <returns>CRC2 from controller</returns>
        public string GetChecksum2(object engineeringDevice)
        {
            return "-";
        }

        /// <summary>
        /// Gets the text for the parameter value in options of some parameters.
        /// </summary>
        /// <param name="parameterAddress">Parameter address.</param>
        /// <param name="subIndex">Subindex.</param>
        /// <param name="value">Value of the parameter.</param>
        /// <returns>The text which should be shown.</returns>
        public string GetSelectText(int parameterAddress, int subIndex, object value)
        {
            try
            {
                // Looks up by index ID only, unlike CommunicationAdapter, which tries a code ID
                // first.
                var parameter = APEnvironment.EngineeringSystemProvider.ParameterManager.GetParameter(
                    this.device,
                    new Lanrovel.Engineering.Parameter.Contracts.Model.IndexId(parameterAddress, subIndex));
                if (parameter?.Option is Lanrovel.Engineering.Parameter.Contracts.Model.IAllowedValueList allowedValueList)
                {
                    foreach (var allowedValue in allowedValueList.AllowedValues)
                    {
                        // Boxed values only compare equal when they have the same type; converting
                        // first makes an int 2 match a byte key 2. Values that cannot be converted
                        // throw and are caught below.
                        var convertedValue = System.Convert.ChangeType(value, allowedValue.Key.Value.GetType());
                        if (allowedValue.Key.Value.Equals(convertedValue))
                        {
                            return allowedValue.Value;
                        }
                    }
                }
            }               
            catch 
            { 
            }

            // Fallback when the parameter is missing, has no allowed-value list, no key matches,
            // or an exception was thrown. A null value throws here, because this line is outside
            // the try.
            return value.ToString();
        }

        /// <summary>
        /// Determines whether the given parameter exists. 
        /// </summary>
        /// <param name="index">Parameter index</param>
        /// <param name="subIndex">Parameter subindex</param>
        /// <returns>Returns whether the parameter exists or not.</returns>
        public bool ExistsParameter(int index, int subIndex)
        {
            // Index ID only, so a parameter that can only be found by code ID gives false.
            var parameter = APEnvironment.EngineeringSystemProvider.ParameterManager.GetParameter(
                    this.device,
                    new Lanrovel.Engineering.Parameter.Contracts.Model.IndexId(index, subIndex));

            if (parameter != null)
            {
                return true;
            }
            
            return false;
        }
        #endregion
    }
}
