/*
 * Downloads the packages of an InstallSelection into a target folder, one at a time, through the
 * shared IDownloadManager service. DoDownload runs on a pool thread and subscribes to the
 * manager's progress and completion events. It starts each download and blocks on an
 * AutoResetEvent until the completion handler signals it. The handlers and the loop share
 * downloadedBytes, totalBytesToDownload, currentError and the progress reporter, which together
 * turn per-file byte counts into an overall percentage. Dispose closes the wait handle.
 */
namespace Lanrovel.PackageManager.Commands
{
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Lpk.Manifest;
    using Lanrovel.Engineering.PackageDictionaries.Dictionary;
    using Lanrovel.Engineering.PackageManagement.Contracts.Model;
    using Lanrovel.Engineering.PackageManagement.Contracts.Services;

    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using Res = Lanrovel.PackageManager.Properties.Resources;

    internal class DownloadPackagesCommand : IPackagesCommand
    {
        /// <summary>
        /// Starts unsignaled. DownloadCompleted sets it once per package, and the auto-reset lets
        /// the next WaitAll block again.
        /// </summary>
        private readonly AutoResetEvent autoResetEvent = new AutoResetEvent(false);

        private readonly InstallSelection installSelection;

        private readonly DirectoryInfo targetFolder;

        /// <summary>
        /// Bytes credited for packages already finished; the progress handler adds the running
        /// file's BytesReceived to this value.
        /// </summary>
        private long downloadedBytes;

        private IProgress<ProgressBase> downloadProgress;

        private long totalBytesToDownload;

        /// <summary>
        /// Written by the completion handler before it signals and read by the loop after it wakes.
        /// It is cleared before each package so an earlier failure isn't reported twice.
        /// </summary>
        private Exception currentError;

        public DownloadPackagesCommand(InstallSelection installSelection, DirectoryInfo targetFolder)
        {
            this.installSelection = installSelection;
            this.targetFolder = targetFolder;
        }

        public string Name => Res.DownloadingPackages;

        public bool CanBeCanceled => true;

        public async Task<ExecuteResult> Execute(CancellationToken cancellationToken, IProgress<ProgressBase> progress)
        {
            // Kept in a field because the event handlers report through it.
            this.downloadProgress = progress;

            ExecuteResult result = new ExecuteResult();
            await Task.Run(
                () =>
                    {
                        result = this.DoDownload(cancellationToken);
                    }, cancellationToken);

            return result;
        }

        private ExecuteResult DoDownload(CancellationToken cancellationToken)
        {
            var downloadManager = SystemManager.GetService<IDownloadManager>();
            // The handlers are removed in the finally block so repeated runs don't leave this
            // command attached to the shared service.
            downloadManager.DownloadProgressChanged += this.downloadManager_DownloadProgressChanged;
            downloadManager.DownloadCompleted += this.downloadManager_DownloadCompleted;

            this.downloadProgress?.Report(new ProgressValue(0, Res.StartDownloadingPackages, this.installSelection.Packages.Count()));

            var result = new ExecuteResult();
            try
            {
                this.downloadedBytes = 0;
                // Computed once before the loop so every percentage uses the same denominator.
                this.totalBytesToDownload = this.GetTotalBytesToDownload();
                var newCount = 0;

                foreach (PackageManifest package in this.installSelection.Packages)
                {
                    // Cancellation is only checked between packages; a download that has started
                    // runs until its completion event.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        result.IsCancelled = true;
                        return result;
                    }

                    this.currentError = null;
                    this.downloadProgress?.Report(
                        new ProgressValue(
                            Res.DownloadingPackage,
                            package.PackageName.Text));
                    downloadManager.DownloadPackage(this.installSelection.ServerRepositoryDictionary, package, this.targetFolder);
                    // Blocks this worker thread until downloadManager_DownloadCompleted calls Set.
                    // The event must fire for every DownloadPackage call, or the loop does not
                    // continue.
                    WaitHandle.WaitAll(new WaitHandle[] { this.autoResetEvent });
                    if (this.currentError != null)
                    {
                        this.downloadProgress?.Report(
                            new ProgressMessage(
                                string.Format(CultureInfo.InvariantCulture, "{0}: {1}", package.PackageName.Text, this.currentError.Message)));
                        result.HasError = true;
                    }
                    else
                    {
                        newCount++;
                    }

                    // The size is added whether or not the download failed, so the percentage
                    // still moves past a failed package.
                    var size = this.installSelection.ServerRepositoryDictionary.GetPackageFileInfo(package).Size;

                    // FileInfo für die Entpackte Packet gibt size=0, wir müssen hier also zusätzlich berücksichtigen dass wir ein entpacktes Paket generieren.
                    this.downloadedBytes += size + 250000;
                    // With two packages of 1,000,000 bytes each, the total is 2,500,000. After the
                    // first package, 1,250,000 / 2,500,000 * 100 gives 50.
                    var currentPercent = Convert.ToInt32(Math.Floor((double)this.downloadedBytes / (double)this.totalBytesToDownload * 100d));
                    this.downloadProgress?.Report(new ProgressValue(currentPercent));
                }

                this.downloadProgress?.Report(new ProgressMessage(Res.PackagesDownloaded, newCount));
                this.downloadProgress?.Report(new ProgressValue(100, string.Empty));
                return result;
            }
            finally
            {
                downloadManager.DownloadProgressChanged -= this.downloadManager_DownloadProgressChanged;
                downloadManager.DownloadCompleted -= this.downloadManager_DownloadCompleted;
            }
        }

        private long GetTotalBytesToDownload()
        {
            long result = 0;
            foreach (PackageManifest package in this.installSelection.Packages)
            {
                PackageFileInfo pfi = this.installSelection.ServerRepositoryDictionary.GetPackageFileInfo(package);

                // FileInfo für die Entpackte Packet gibt size=0, wir müssen hier also zusätzlich berücksichtigen dass wir ein entpacktes Paket generieren.
                result += pfi.Size + 250000;
            }

            return result;
        }

        private void downloadManager_DownloadProgressChanged(object sender, DownloadEventArgs e)
        {
            // Adds the current file's received bytes to the completed total. Continuing the
            // example, 500,000 bytes into the second file gives floor(1,750,000 / 2,500,000 * 100)
            // = 70.
            var currentPercent = Convert.ToInt32(Math.Floor((double)(this.downloadedBytes + e.BytesReceived) / (double)this.totalBytesToDownload * 100d));
            this.downloadProgress?.Report(new ProgressValue(currentPercent));
        }

        private void downloadManager_DownloadCompleted(object sender, DownloadEventArgs e)
        {
            #region Fehlerbehandlung

            if (e.Error != null)
            {
                // An error that ExceptionService classifies as out-of-memory is replaced by an
                // OutOfMemoryException carrying the disk-full message; other errors are kept as
                // they are.
                this.currentError = ExceptionService.CheckOutOfMemoryException(e.Error) ? new OutOfMemoryException(Res.ErrorDiskFull) : e.Error;
            }

            #endregion

            this.autoResetEvent.Set();
        }

        public void Dispose()
        {
            this.autoResetEvent.Close();
        }
    }
}
