/*
 * Backs the installation directory page. The path lives on the controller, and setting it through
 * InstallationPath recalculates free and required space in MB when the first three characters, the
 * drive root, change. WPF validation through the IDataErrorInfo indexer checks the path and sets
 * IsValidPath as a side effect. Required space sums the installed sizes of packages requested
 * Present or Update, or of all packages when none is requested. The folder picker command writes
 * the chosen folder back through the same setter.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Lanrovel.Setup.Frame.Contracts;
using Lanrovel.Setup.Frame.Gui.Common;
using Lanrovel.Setup.Frame.Gui.Contracts;
using Prism.Commands;
using Prism.Mvvm;

namespace Lanrovel.Setup.Frame.Gui.Content.InstallDirectory
{
    public class InstallDirectoryViewModel : BindableBase, IDataErrorInfo
    {
        private readonly ISetupController controller;

        private readonly IDialogService dialogService;

        /// <summary>
        /// Holds megabytes rather than bytes once CalculateDiskSpace has run.
        /// </summary>
        private long bytesAvailable;

        private long bytesRequired;

        private bool isValidPath;

        public InstallDirectoryViewModel(ISetupController controller, IDialogService dialogService)
        {
            this.controller = controller;
            this.dialogService = dialogService;
            this.OpenFolderCommand = new DelegateCommand<object>(_ =>
            {
                this.OpenFolderDialog();
            });
        }

        public long BytesAvailable
        {
            get => this.bytesAvailable;
            protected set => this.SetProperty(ref this.bytesAvailable, value, nameof(this.BytesAvailable));
        }

        public long BytesRequired
        {
            get => this.bytesRequired;
            protected set => this.SetProperty(ref this.bytesRequired, value, nameof(this.BytesRequired));
        }

        /// <summary>
        /// The format receives required space first, then available space, both in MB.
        /// </summary>
        public string DiskSpaceMessage => string.Format(TextData.MessageDiskSpaceUsage, this.BytesRequired, this.BytesAvailable);

        /// <summary>
        /// Only per-property errors from the indexer are reported; the object as a whole never has
        /// an error.
        /// </summary>
        public string Error => null;

        public string InstallationPath
        {
            // Without a controller the path reads as an empty string.
            get => this.controller?.InstallPath ?? "";
            set
            {
                // An unchanged value or a missing controller changes nothing and raises no event.
                if (value == this.InstallationPath || this.controller == null)
                {
                    return;
                }

                // The drive comparison must run before SetInstallPath, because afterwards
                // InstallationPath already returns the new value.
                var isNewDrive = InstallDirectoryViewModel.WasDriveChanged(value, this.InstallationPath);
                this.controller.SetInstallPath(value);
                this.RaisePropertyChanged(nameof(this.InstallationPath));

                if (isNewDrive)
                {
                    this.CalculateDiskSpace();
                }
            }
        }

        /// <summary>
        /// Values are in MB, so the disk counts as full with less than 10 MB of headroom: 500
        /// available and 495 required gives 5, which is full.
        /// </summary>
        public virtual bool IsDiskFull => this.BytesAvailable - this.BytesRequired < 10;

        public virtual bool IsValidPath
        {
            get => this.isValidPath;
            private set => this.SetProperty(ref this.isValidPath, value, nameof(this.IsValidPath));
        }

        public ICommand OpenFolderCommand { get; }

        public string this[string columnName]
        {
            get
            {
                string error = null;

                if (columnName == nameof(this.InstallationPath))
                {
                    error = this.GetPathError(this.InstallationPath);
                }

                // IsValidPath is recomputed from the returned error on every validation query.
                this.IsValidPath = string.IsNullOrWhiteSpace(error);

                return error;
            }
        }

        public void CalculateDiskSpace()
        {
            // Integer division truncates: 1,572,864 bytes becomes 1 MB.
            this.BytesAvailable = this.GetAvailableDiskSpace() / 1048576L; // bytes -> MB
            this.BytesRequired = this.GetRequiredSpace() / 1048576L;
            // IsDiskFull and DiskSpaceMessage are derived values without setters, so their change
            // events are raised here.
            this.RaisePropertyChanged(nameof(this.IsDiskFull));
            this.RaisePropertyChanged(nameof(this.DiskSpaceMessage));
        }

        /// <summary>
        /// Compares the first three characters, ignoring case. "C:\Program" and "c:\Data" count as
        /// the same drive, while "D:\x" counts as changed. Strings shorter than three characters
        /// are compared whole.
        /// </summary>
        private static bool WasDriveChanged(string pathA, string pathB)
        {
            var str1 = pathA ?? "";
            str1 = str1.Substring(0, Math.Min(3, str1.Length));
            var str2 = pathB ?? "";
            str2 = str2.Substring(0, Math.Min(3, str2.Length));

            return !string.Equals(str1, str2, StringComparison.InvariantCultureIgnoreCase);
        }

        private long GetAvailableDiskSpace()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(this.InstallationPath))
                {
                    return 0;
                }

                // "C:\Foo" yields "C:\"; a relative path yields an empty root, which reports 0.
                var rootPath = Path.GetPathRoot(this.InstallationPath);
                if (string.IsNullOrWhiteSpace(rootPath))
                {
                    return 0;
                }

                var allDrives = DriveInfo.GetDrives();

                // Matches a drive whose root directory equals the trimmed root, ignoring case, and
                // skips drives that are not ready.
                var drive = allDrives.Where(c => string.Equals(c.RootDirectory.FullName, rootPath.Trim(), StringComparison.InvariantCultureIgnoreCase) && c.IsReady);

                // When no drive matches, DefaultIfEmpty supplies 0.
                return drive.Select(c => c.TotalFreeSpace).DefaultIfEmpty(0).FirstOrDefault();
            }
            catch
            {
                // Any exception, such as from drive enumeration or invalid path characters, is
                // reported as 0 bytes available.
                return 0;
            }
        }

        /// <summary>
        /// Checks run in order and the first failure wins: empty, invalid characters, not rooted,
        /// too long. A null controller makes InstallationPath empty, so the empty check returns
        /// before the controller is dereferenced.
        /// </summary>
        private string GetPathError(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return TextData.ValidationErrorEmptyPath;
            }

            if (path.ToCharArray().Intersect(Path.GetInvalidPathChars()).ToArray().Any())
            {
                return TextData.ValidationErrorInvalidChars;
            }

            if (!Path.IsPathRooted(path))
            {
                return TextData.ValidationErrorNotRooted;
            }

            // The limit is exclusive: with a maximum of 260, a 260-character path is rejected and
            // 259 is accepted.
            if (path.Length >= this.controller.InstallPathMaxLength)
            {
                return TextData.ValidationErrorPathTooLong;
            }

            return null;
        }

        private long GetRequiredSpace()
        {
            if (this.controller?.Content?.Packages == null)
            {
                return 0;
            }

            // True when no package is requested Present or Update.
            var isNothingSelected = this.controller.Content.Packages.Any(c => c.RequestedState == RequestStateType.Present || c.RequestedState == RequestStateType.Update) == false;

            // Packages A of 100 requested Present and B of 50 requested Absent sum to 100; if
            // neither were requested, all are summed to 150.
            return this.controller.Content.Packages.Where(c => isNothingSelected || c.RequestedState == RequestStateType.Present || c.RequestedState == RequestStateType.Update).Sum(c => c.InstalledSize);
        }

        private async void OpenFolderDialog()
        {
            try
            {
                // A folder that does not exist is replaced by an empty start path.
                var path = Directory.Exists(this.InstallationPath) ? this.InstallationPath : "";
                // The dialog writes the chosen folder back into path through the ref argument.
                var result = this.dialogService.ShowOpenFolderDialogModal(ref path);
                if (result == DialogResult.OK)
                {
                    // Going through the setter keeps the change notification and the drive-change
                    // disk space recalculation.
                    this.InstallationPath = path;
                }
            }
            catch (Exception e)
            {
                this.controller.Log(e.ToString(), LogLevelType.Error);
                await this.dialogService.ShowErrorAsync(e);
            }
        }
    }

    /// <summary>
    /// A design-time view model with no controller or dialog service that always reports a valid
    /// path and a disk that is not full.
    /// </summary>
    internal class InstallDirectoryViewModelMockup : InstallDirectoryViewModel
    {
        public InstallDirectoryViewModelMockup()
        : base(null, null)
        {
        }
        public override bool IsDiskFull => false;

        /// <summary>
        /// This getter-only override hides the stored value; the base class's private setter still
        /// stores it, but reads always return true.
        /// </summary>
        public override bool IsValidPath => true;
    }
}
