using System.Collections.Generic;
using Lanrovel.Engineering.Customization.Contracts.Model;

namespace Lanrovel.Engineering.Customization.Lanrovel
{
    /// <summary>
    /// The built-in package manager: no own server address, no disabled features, no licence
    /// report, and all packages rather than company-specific ones.
    /// </summary>
    internal class PackageManager : Program, IPackageManager
    {
        public PackageManager(string title)
            : base(title)
        {
        }

        /// <summary>
        /// Null, so the package manager keeps the server address of its own settings.
        /// </summary>
        public string PackageServerAddress => null;

        public bool IsServerAddressEditable => true;

        public IEnumerable<PackageManagerFeature> DisabledFeatures => new List<PackageManagerFeature>();

        public bool ShowToolsState => true;

        public bool SendLicenseReport => false;

        public string LicenseInformationServerAddress => null;

        public bool UseOnlyCompanySpecificPackages => false;
    }
}
