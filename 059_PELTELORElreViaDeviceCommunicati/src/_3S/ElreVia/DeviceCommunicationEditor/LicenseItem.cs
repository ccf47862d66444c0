using System;
using System.Linq;
using System.Collections.Generic;
using PELTELOR.ElreVia.CodeMeter;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// Read-only licence data received from the device; members the device does not report return
    /// fixed empty values.
    /// </summary>
    internal class LicenseItem : ILicenseInfo3
    { 
        private readonly string _stActivationURL;

        #region Construction

        /// <summary>
        /// Constructor
        /// </summary>
        internal LicenseItem()
        {

        }

        internal LicenseItem(string stName, string stCompany, uint nFirmCode, uint nProductCode,
            uint nFeatureMap, LicenseState state, string stActivationURL, string stDescription,
            uint usagePeriodStartTimeInSeconds, uint usagePeriodInSeconds,
            uint maintenancePeriodStartInSeconds, uint maintenancePeriodEndInSeconds,
            uint expirationTimeActivationInSeconds, uint expirationDateInSeconds)
        {
            Name = stName;
            Company = stCompany;
            FirmCode = nFirmCode;
            ProductCode = nProductCode;
            FeatureMap = nFeatureMap;
            State = state;
            _stActivationURL = stActivationURL;
            Description = stDescription;

            // Zero and MaxValue both mean "not set" and map to DateTime.MinValue; other values are
            // Unix seconds shown in local time.
            ExpirationTime = (expirationDateInSeconds != 0 && expirationDateInSeconds != UInt32.MaxValue) ? DateTimeOffset.FromUnixTimeSeconds(expirationDateInSeconds).LocalDateTime : DateTime.MinValue;
            // Stored in whole days, truncated: 90000 seconds is 1 day and 1 hour, giving 1.
            UsagePeriod = (uint)((usagePeriodInSeconds != 0 && usagePeriodInSeconds != UInt32.MaxValue) ? Convert.ToUInt32((TimeSpan.FromSeconds(usagePeriodInSeconds)).Days) : 0);

            MaintenanceStart = (maintenancePeriodStartInSeconds != 0 && maintenancePeriodStartInSeconds != UInt32.MaxValue) ? DateTimeOffset.FromUnixTimeSeconds(maintenancePeriodStartInSeconds).LocalDateTime : DateTime.MinValue;
            MaintenanceEnd = (maintenancePeriodEndInSeconds != 0 && maintenancePeriodEndInSeconds != UInt32.MaxValue) ? DateTimeOffset.FromUnixTimeSeconds(maintenancePeriodEndInSeconds).LocalDateTime : DateTime.MinValue;
        }

        #endregion


        /// <summary>
        /// Mail-address from the responsible person for the activation
        /// </summary>
        public string ActivationMail
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Date of activation
        /// </summary>
        public DateTime ActivationTime
        {
            get
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Server-URL from the license server
        /// </summary>
        public string ActivationUrl
        {
            // An empty URL falls back to the default licence server for firm codes listed in
            // LicenseHelper.FIRMCODES_3S.
            get
            {
                if (string.IsNullOrEmpty(_stActivationURL) && LicenseHelper.FIRMCODES_3S.Contains(FirmCode))
                    return LicenseHelper.LICENSE_SERVER_3S;
                else
                    return _stActivationURL;
            }
        }

        /// <summary>
        /// Licensee company
        /// </summary>
        public string Company { get; }

        /// <summary>
        /// Further description of the license
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// Date of expiration for the license
        /// </summary>
        public DateTime ExpirationTime { get; }


        /// <summary>
        /// Creates a map from 32 different Features
        /// </summary>
        public uint FeatureMap { get; }

        /// <summary>
        /// The firm code is a globally unique, hardware-independent
        /// identification number for the license generator
        /// </summary>
        public uint FirmCode { get; }

        /// <summary>
        /// If true the content of the counter parameter is a valid number and describes how the protection key
        /// could be used. If the parameter doesn't contain a valid number false will be returned.
        /// </summary>
        /// <param name="nQuantity">The concurrent usage quantity (If no quantity can be retrieved, 0 is set)</param>
        /// <param name="stAddition">Additional information (If not set, string.Empty is set)</param>
        /// <returns>If no quantity can be retrieved, false is returned</returns>
        public bool GetQuantity(out uint nQuantity, out string stAddition)
        {
            nQuantity = 0;
            stAddition = string.Empty;
            return false;
        }


        /// <summary>
        /// Additional Information if false: not AP_xx: if true: AP_xx, else not 
        /// </summary>
        public bool IsAPLicense
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Licensee name
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The Product Code is assigned to the licensee by the firm code
        /// </summary>
        public uint ProductCode { get; }

        /// <summary>
        /// Returns the status of the license
        /// </summary>
        public LicenseState State { get; }

        /// <summary>
        /// Counter system integer: If the license is unlimited CmConstants.CmwLicenseCounterIsInfinite is returned. 
        /// </summary>
        public uint UnitCounter
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Time limitation of usage in days from the first activation of the license (starting at UsagePeriodStartTime)
        /// </summary>
        public uint UsagePeriod { get;  }

        /// <summary>
        /// Check of setting of flag CmwLicInfoFlagAllowNetwork
        /// </summary>
        public bool AllowNetwork { get { return false; } }

        /// <summary>
        /// Check of setting of flag CmwLicInfoMultiFirmCode
        /// </summary>
        public List<uint> FirmCodes { get { return new List<uint>(); } }

        /// <summary>
        /// Maintenance period start
        /// </summary>
        public DateTime MaintenanceStart {  get; }

        /// <summary>
        /// Maintenance period END
        /// </summary>
        public DateTime MaintenanceEnd {  get; }

    }
}
