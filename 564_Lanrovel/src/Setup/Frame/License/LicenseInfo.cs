/*
 * Mutable holder for one license's names, number, dates, test period, read-only flag and State
 * flags, which LicenseAccess fills in Read and CreateLicense.
 */
using System;
using Lanrovel.Setup.Frame.Contracts.License;

namespace Lanrovel.Setup.Frame.License
{
    internal class LicenseInfo : ILicenseInfo
    {
        #region Interface Implementations

        public string CompanyName { get; set; }

        public DateTime InstallationDate { get; set; }

        public bool IsReadonly { get; set; }

        public DateTime LastStartDate { get; set; }

        public string LicenseNumber { get; set; }

        public LicenseState State { get; set; }

        public int TestPeriod { get; set; }

        public string UserName { get; set; }

        #endregion
    }
}
