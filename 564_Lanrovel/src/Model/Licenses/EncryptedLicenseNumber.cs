namespace Lanrovel.Model.Licenses
{
    /// <summary>
    /// Provides a snapshot of the license data.
    /// </summary>
    internal class EncryptedLicenseNumber
    {
        /// <summary>
        /// ControlValue, because blow fish has a minimum length.
        /// </summary>
        private const byte BlowFishControlValue = 90;
        
        /// <summary>
        /// Licensng version for PC-Tools version 8.
        /// </summary>
        private const byte LicenseVersionPcTools = 2;

        /// <summary>
        /// Initializes a new instance of the <see cref="EncryptedLicenseNumber"/> class.
        /// </summary>
        /// <param name="licenseLevel">The license level.</param>
        /// <param name="licenseType">Type of the license.</param>
        /// <param name="licenseVersion">The license version.</param>
        /// <param name="controlValue">The control value.</param>
        public EncryptedLicenseNumber(byte licenseLevel, byte licenseType, byte licenseVersion, byte controlValue)
        {
            this.LicenseLevel = licenseLevel;
            this.LicenseType = licenseType;
            this.LicenseVersion = licenseVersion;
            this.ControlValue = controlValue;
        }

        /// <summary>
        /// Gets the license level.
        /// </summary>
        /// <value>The license level.</value>
        public byte LicenseLevel { get; private set; }

        /// <summary>
        /// Gets the type of the license.
        /// </summary>
        /// <value>The type of the license.</value>
        public byte LicenseType { get; private set; }

        /// <summary>
        /// Gets the license version.
        /// </summary>
        /// <value>The license version.</value>
        public byte LicenseVersion { get; private set; }

        /// <summary>
        /// Gets the control value.
        /// </summary>
        /// <value>The control value.</value>
        public byte ControlValue { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </value>
        public bool IsValid
        {
            get
            {
                bool result = (this.ControlValue == BlowFishControlValue) && (this.LicenseVersion == LicenseVersionPcTools) && (this.LicenseLevel >= 0) && (this.LicenseType >= 0);
                return result;
            }
        }
    }
}
