namespace Lanrovel.Engineering.PackageManagement.Contracts.Services
{
    using System.ComponentModel;
    using Lanrovel.Engineering.Lpk.Manifest;
    using Lanrovel.Engineering.PackageManagement.Contracts.Services;

    /// <summary>
    /// Whether a package can be installed and how it compares to the installed one.
    /// </summary>
    public class InstallationState
    {
        public InstallationState()
        {
            this.IsInstallable = true;
            this.PackageCompareType = PackageCompareType.PackageIdentification;
        }

        [DefaultValue(true)]
        public bool IsInstallable { get; set; }

        public bool IsInstalled { get; set; }

        public PackageManifest InstalledPackage { get; set; }

        public string Message { get; set; }

        public PackageCompareType PackageCompareType { get; set; }
    }
}
