using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Gui.Information.WarningSections;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;
using Lanrovel.Model.ProjectManager;
using System.Collections.Generic;

namespace Lanrovel.Engineering.Device9300.Strategies.FunctionExtension
{
    /// <summary>
    /// Device descriptions status extension
    /// </summary>
    class DeviceDescriptionStatusExtension : IDeviceDescriptionStatusExtension
    {
        #region IDeviceInformationFunctionStrategy Member

        /// <summary>
        /// Gets or sets the device.
        /// </summary>
        /// <value>The device.</value>
        public IDevice Device { get; set; }
        public object Context { get; set; }


        #endregion //IDeviceInformationFunctionStrategy Member

        #region IDeviceDescriptionStatusExtension Members
        /// <summary>
        /// Gets the device description warning sections.
        /// </summary>
        /// <value>The device description warning sections.</value>
        public ICollection<IWarningSection> WarningSections
        {
            // A new list is built on every read, so callers may modify it; an empty list means no
            // warnings, never null.
            get 
            {
                //create collection
                List<IWarningSection> warningSections = new List<IWarningSection>();

                //get identification result
                IIdentificationResult result = SystemManager.GetService<IConnectionManager>().GetIdentificationResult((IConnectableElement)Device);
                // Without an identification result there is nothing to compare the description
                // against, so even the servo PLC check is skipped.
                if (result == null)
                    return warningSections;

                //get device description
                IDescriptionManager descriptionManager = SystemManager.GetService<IDescriptionManager>();
                // The description may be null; IsServoPlc then returns false and the
                // outdated-description check runs instead.
                IDeviceDescription description = descriptionManager.GetDescription(Device);

                // Servo PLCs are only checked for user data, while all other 9300 drives are
                // checked for an outdated description; the module check below applies to both.
                if (IsServoPlc(description))
                {
                    if (!NoUserPdbDescriptionSection.IsUserPdbDescription(description))
                        warningSections.Add(new NoUserPdbDescriptionSection());
                }
                else
                {
                    //add a warning section if device description is older than device
                    OldDeviceDescriptionSection section = OldDeviceDescriptionSection.CreateWarningSection(Device, result);
                    if (section != null)
                        warningSections.Add(section);
                }

                //add a warning section if different device module is assigned than expected
                DeviceModuleDescriptionSection moduleSection = DeviceModuleDescriptionSection.CreateWarningSection(Device, result);
                if (moduleSection != null)
                    warningSections.Add(moduleSection);

                return warningSections;
            }
        }

        /// <summary>
        /// Determines whether the Device is a servo PLC
        /// </summary>
        /// <param name="description">The description.</param>
        /// <returns>
        ///   <c>true</c> if the device is a servo PLC; otherwise <c>false</c>.
        /// </returns>
        private bool IsServoPlc(IDeviceDescription description)
        {
            if (description == null)
                return false;

            //check type indicator
            string encodedType = description.Identity.EncodedType;
            if (string.IsNullOrEmpty(encodedType))
                return false;

            // This narrows the broader "9300" prefix used by EncodedTypeEquator9300 to its servo
            // PLC variant.
            return encodedType.StartsWith("9300I_", System.StringComparison.OrdinalIgnoreCase);
        }

        #endregion
    }
}
