using System.Collections.Generic;
using Lanrovel.Engineering.EasyLicense.Contracts.Model;

namespace Lanrovel.Engineering.EasyLicense.Implementations
{
    public interface ILicenseStore
    {
        bool HasLicenseRegistration { get; }

        /// <summary>
        /// Reads the LicenseLevel from the storage medium.
        /// LicenseLevel containing the license level. Reads No_License if none exists.
        /// </summary>
        ILicense ReadLicense();

        /// <summary>
        /// Reads the LicenseId from the storage medium.
        /// LicenseLevel containing the license level. Reads No_License if none exists.
        /// </summary>
        ILicense ReadLegacyLicense();

        /// <summary>
        /// Enumerates the legacy licenses from the storage medium.
        /// Enumeration containing any legacy licenses or an empty enumeration if none exist.
        /// </summary>
        IEnumerable<ILicense> ReadLegacyLicenses();

        /// <summary>
        /// Writes the LicenseLevel to the storage medium.
        /// LicenseLevel The license level to be written.
        /// </summary>
        void WriteLicense(ILicense license);

        /// <summary>
        /// Updates the license information. CompanyName and UserName could change.
        /// </summary>
        void UpdateLicense(string userName, string companyName);

        /// <summary>
        /// Writes the test license to the storage medium.
        /// </summary>
        void WriteTestLicense(ITestLicense testLicense);

        void RemoveLicense();

        string ReadTestLicenseValue();
        void WriteTestLicenseValue(string value);
    }
}
