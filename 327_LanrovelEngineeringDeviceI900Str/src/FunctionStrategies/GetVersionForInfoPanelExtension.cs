using System;
using System.Globalization;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.DeviceI900.Strategies.Properties;

namespace Lanrovel.Engineering.DeviceI900.Strategies.FunctionStrategies
{
    /// <summary>
    /// Implementation of <see cref="IGetVersionForInfoPanelExtension"/>
    /// </summary>
    public class GetVersionForInfoPanelExtension : IGetVersionForInfoPanelExtension
    {
        #region IFunctionStrategy members

        /// <summary>
        /// Gets or sets the function strategy context.
        /// This is typically the instance given by the function extension (function property extension).
        /// </summary>
        public object Context { get; set; }

        /// <summary>
        /// Determines the device version to be displayed on the info panel based on the EDS identity object version.
        /// </summary>
        /// <param name="encodedType">Device encoded type.</param>
        /// <param name="version">Standard device version as retrieved from the device EDS file.</param>
        /// <returns>
        /// Device version string for info panel display: the minor version is replaced by its nominal value
        /// (high byte) and, depending on the encoded type, the TA version (low byte) is appended.
        /// </returns>
        public string GetVersionForInfoPanel(string encodedType, Version version)
        {
            // Full text is the fallback for a null, malformed or unparsable encoded type.
            string defaultVersionText = version.ToString();

            if (encodedType == null)
            {
                return defaultVersionText;
            }

            // Exactly three '#'-separated fields are required; the third decides whether the TA
            // version is shown.
            string[] codeTypeSplit = encodedType.Split(new char[] { '#' });

            if (3 != codeTypeSplit.Length)
            {
                return defaultVersionText;
            }

            int nominalValue = (version.Minor & 0xFF00) >> 8;
            // A missing build or revision reads as -1, so those parts are left out of the new
            // version.
            Version temporaryVersion = version.Build < 0
                ? new Version(version.Major, nominalValue)
                : version.Revision < 0
                    ? new Version(version.Major, nominalValue, version.Build)
                    : new Version(version.Major, nominalValue, version.Build, version.Revision);
            int tAVersion = version.Minor & 0xFF;

            string acknowledge = codeTypeSplit[2];
            if (acknowledge.Equals("Neutral"))
            {
                // "Neutral" shows the TA part only when it is non-zero.
                return tAVersion > 0 ?
                    string.Format("{0}, {1} {2:D}", temporaryVersion, Resources.TAversion, tAVersion) : temporaryVersion.ToString();
            }
            else
            {
                int customerNumber;
                if (int.TryParse(acknowledge, NumberStyles.Integer, CultureInfo.InvariantCulture, out customerNumber))
                {
                    // Numeric third fields 0 to 99 hide the TA part; other numbers always show it,
                    // even when it is 0.
                    return 0 <= customerNumber && 100 > customerNumber ?
                        temporaryVersion.ToString() : string.Format("{0}, {1} {2:D}", temporaryVersion, Resources.TAversion, tAVersion);
                }

                return defaultVersionText;
            }
        }

        #endregion IFunctionStrategy members
    }
}
