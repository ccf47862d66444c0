namespace Lanrovel.Engineering.PackageManagement.Contracts.Model
{
    using System.ComponentModel;
    using System.IO;
    using Lanrovel.Engineering.Lpk;

    /// <summary>
    /// Event data for saving a package; the save can be cancelled.
    /// </summary>
    public class SavePackageEventArgs : CancelEventArgs
    {
        public SavePackageEventArgs(FileInfo packageFile, LPK package)
        {
            this.PackageFile = packageFile;
            this.Package = package;
        }

        public FileInfo PackageFile { get; private set; }

        public LPK Package { get; private set; }
    }
}
