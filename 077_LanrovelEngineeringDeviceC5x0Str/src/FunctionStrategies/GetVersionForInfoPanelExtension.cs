using System;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;

namespace Lanrovel.Engineering.DeviceC5x0.Strategies.FunctionStrategies
    {
    /// <summary>
    /// Gets the displayed version for the info panel
    /// </summary>
    internal class GetVersionForInfoPanelExtension : IGetVersionForInfoPanelExtension
        {
        public object Context { get; set; }

        #region Implementation of IGetVersionForInfoPanelExtension

        /// <summary>
        /// Returns the version which will be displayed in the info panel
        /// </summary>
        /// <param name="encodedType">The encoded type of the deive</param>
        /// <param name="version">Version to be displayed</param>
        /// <returns>version to be displayed</returns>
        public string GetVersionForInfoPanel(string encodedType, Version version)
            {
            // Only the high byte of Minor is shown; 0x0305 shows as 3. The minor value is then a
            // number from 0 to 255.
            var minor = (version.Minor & 0xFF00) >> 8;
            // A missing build or revision reads as -1, so those parts are left out of the new
            // version.
            var newVersion = version.Build < 0
                ? new Version(version.Major, minor)
                : version.Revision < 0
                    ? new Version(version.Major, minor, version.Build)
                    : new Version(version.Major, minor, version.Build, version.Revision);
            // encodedType is not used; every device is formatted the same way.
            return newVersion.ToString();
            }

        #endregion

        }
    }
