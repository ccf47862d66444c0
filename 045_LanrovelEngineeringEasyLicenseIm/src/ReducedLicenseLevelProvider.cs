using System;
using System.Globalization;
using Lanrovel.Engineering.EasyLicense.Contracts.Model;
using Lanrovel.Engineering.EasyLicense.Implementations.Model;

namespace Lanrovel.Engineering.EasyLicense.Implementations
{
    /// <summary>
    /// Provides the functionality to evaluate and store a reduced license
    /// </summary>
    internal class ReducedLicenseLevelProvider
    {
        private readonly ILicenseStore licenseStore;

        /// <summary>
        /// Null means no reduced license is known; ReducedLicense, ReducedLicenseLevel and
        /// IsReducedLicenseActive all report that case.
        /// </summary>
        private ReducedLicense reducedLicense;

        /// <summary>
        /// default constructor
        /// </summary>
        public ReducedLicenseLevelProvider(ILicenseStore licenseStore)
        {
            this.licenseStore = licenseStore;
        }

        /// <summary>
        /// The content of the reduce license, if any exists
        /// otherwise this is empty.
        /// </summary>
        public ReducedLicense ReducedLicense
        {
            get { return reducedLicense; }
        }

        /// <summary>
        /// Returns an optionally reduced license level (different from activated license level)
        /// caused by an usage violation should be used.
        /// If there is no reduced license level, it is empty.
        /// </summary>
        public LicenseLevel? ReducedLicenseLevel
        {
            get { return reducedLicense?.ReducedLicenseLevel; }
        }

        /// <summary>
        /// Indicates if there is currently an active reduced license level issue.
        /// </summary>
        public bool IsReducedLicenseActive
        {
            get { return reducedLicense != null && reducedLicense.IsActive; }
        }

        /// <summary>
        /// Creates a reduced license entry for the current date
        /// </summary>
        /// <param name="licenseLevel">license level to use as reduced license level</param>
        public void CreateReducedLicense(LicenseLevel licenseLevel)
        {
            // The entry lives only in memory until Store is called.
            reducedLicense = new ReducedLicense(licenseLevel, DateTime.Now);
        }

        /// <summary>
        /// Read the reduced license information from the license file
        /// </summary>
        public void ReadReducedLicense()
        {
            // Cleared first so that a missing store or an unparsable entry leaves no stale reduced
            // license behind.
            reducedLicense = null;
            if (licenseStore != null)
            {
                var reducedLicenseLevel = licenseStore.ReadReducedLicenseLevel();
                var reducedLicenseDate  = licenseStore.ReadReducedLicenseDate();
                // Both values must parse, or nothing is loaded; the level is matched ignoring case
                // and the date is read with the invariant culture, independent of the user's
                // regional settings.
                if (Enum.TryParse(reducedLicenseLevel, true, out LicenseLevel level) &&
                    DateTime.TryParse(reducedLicenseDate,
                                      CultureInfo.InvariantCulture,
                                      DateTimeStyles.None,
                                      out DateTime date))
                {
                    reducedLicense = new ReducedLicense(level, date);
                }
            }
        }

        /// <summary>
        /// Stores the reduced license information in the license file
        /// from this instance. Or overwrites the current information
        /// in the license file with data from memory.
        /// </summary>
        internal void Store()
        {
            // A provider built without a store can read and create entries but cannot persist
            // them.
            if (licenseStore == null)
            {
                throw new ApplicationException("No license store is registered to store the reduced license information.");
            }

            // Writes the current time, not the date kept in memory, so storing a license read from
            // an earlier day moves its date to today. Calling this while no reduced license exists
            // throws a NullReferenceException.
            licenseStore.WriteReducedLicense(reducedLicense.ReducedLicenseLevel, DateTime.Now);
        }
    }
}
