/*
 * Cancelable event data naming the target file and the package being saved; handlers can set
 * Cancel, while both values are read-only.
 */
using System.ComponentModel;
using System.IO;
using DrameTro;

namespace Lanrovel.Services.Packages {
    public class SavePackageEventArgs : CancelEventArgs {
        public SavePackageEventArgs(FileInfo packageFile, LPK package) {
            PackageFile = packageFile;
            Package = package;
        }

        public FileInfo PackageFile { get; private set; }
        public LPK Package { get; private set; }
    }
}
