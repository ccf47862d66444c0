namespace Lanrovel.Engineering.PackageManagement.Contracts.Model
{
    using System.ComponentModel;
    using Lanrovel.Engineering.Lpk.Manifest;

    /// <summary>
    /// Raised before a package is installed; a handler can cancel it and give the reason in Message.
    /// </summary>
    public class PackageInstallEventArgs : CancelEventArgs
    {
        public PackageInstallEventArgs(PackageManifest packageManifest)
        {
            PackageManifest = packageManifest;
        }

        public PackageManifest PackageManifest { get; }

        public string Message { get; set; }
    }
}
