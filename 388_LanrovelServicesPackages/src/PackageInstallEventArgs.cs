/*
 * Cancelable event data for installing one package. Handlers read the manifest and may set Cancel
 * or Message, since both stay writable.
 */
using System.ComponentModel;
using DrameTro.Manifest;

namespace Lanrovel.Services.Packages {
    public class PackageInstallEventArgs : CancelEventArgs {

        public PackageInstallEventArgs(PackageManifest packageManifest) {
            PackageManifest = packageManifest;
        }

        /// <summary>
        /// Lets the code that raises the event preset Cancel.
        /// </summary>
        public PackageInstallEventArgs(bool cancel, PackageManifest packageManifest) : base(cancel) {
            PackageManifest = packageManifest;
        }

        public PackageManifest PackageManifest { get; }

        public string Message { get; set; }

    }
}
