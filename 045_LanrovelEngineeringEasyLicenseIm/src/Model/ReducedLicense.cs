using System;
using Lanrovel.Engineering.EasyLicense.Contracts.Model;

namespace Lanrovel.Engineering.EasyLicense.Implementations.Model
{
    /// <summary>
    /// Implementation of a reduced license containing
    /// the reduced license level and the date the
    /// reduced license level was activated.
    /// </summary>
    internal class ReducedLicense : IReducedLicenseInformation
    {
        public ReducedLicense(LicenseLevel reducedLicenseLevel, DateTime reduceLicenseSetupDate)
        {
            ReducedLicenseLevel = reducedLicenseLevel;
            ReduceLicenseSetupDate = reduceLicenseSetupDate;
        }

        /// <summary>
        /// Gets the reduced license level.
        /// This license level is used, if the activated license level is higher than allowed.
        /// </summary>
        public LicenseLevel ReducedLicenseLevel { get; }

        /// <summary>
        /// Gets the date the reduced license level was activated
        /// </summary>
        public DateTime ReduceLicenseSetupDate { get; }

        /// <summary>
        /// Gets is a value indicating, if the reduced license level is still
        /// active or the grace period is exceeded.
        /// </summary>
        public bool IsActive
        {
            get
            {
                // Uses local time, the same clock CreateReducedLicense and Store use for the setup
                // date.
                var now = DateTime.Now;
                // Active only on the same calendar day as the setup date: set at 23:50, it ends
                // ten minutes later at midnight, while a date from any earlier day is inactive.
                return ReduceLicenseSetupDate.Year == now.Year &&
                       ReduceLicenseSetupDate.Month == now.Month &&
                       ReduceLicenseSetupDate.Day == now.Day;
            }
        }
    }
}
