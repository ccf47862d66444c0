/*
 * Mutable result that states whether a package can be installed, whether and which package is
 * installed, a message, and how the packages were compared.
 */
using System.ComponentModel;
using DrameTro.Manifest;

namespace Lanrovel.Services.Packages {
    public class InstallationState {
        public InstallationState() {
            IsInstallable = true;
            PackageCompareType = PackageCompareType.PackageIdentification;
        }
        /// <summary>
        /// DefaultValue only informs designers and serializers; the value true actually comes from
        /// the constructor.
        /// </summary>
        [DefaultValue(true)]
        public bool IsInstallable { get; set; }
        public bool IsInstalled { get; set; }
        public PackageManifest InstalledPackage { get; set; }
        public string Message { get; set; }
        public PackageCompareType PackageCompareType { get; set; }
    }
}
