/*
 * Downloads and installs the selected package manifests one at a time on a thread-pool thread,
 * driven by the download manager service's events. For each package the loop starts a download,
 * then blocks on an auto-reset event until the completion handler has installed the downloaded
 * file, recorded any failure in currentError and deleted the file. Progress is a percentage of an
 * estimated byte total, where each package counts as its server file size plus 250000. It is
 * updated both between packages and from download progress events. However the loop ends, the
 * package dictionary file is updated and the event handlers are detached.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.PackageManager.Properties;

namespace Lanrovel.PackageManager.Commands
{
    internal class InstallPackagesCommand : IPackagesCommand
    {
        private readonly IModuleRepository moduleRepository;
        private readonly InstallSelection installSelection;
        /// <summary>
        /// The completion handler signals this once per package, and DoInstall waits on it before
        /// moving to the next package.
        /// </summary>
        private readonly AutoResetEvent autoResetEvent = new AutoResetEvent(false);
        /// <summary>
        /// Holds the estimated bytes of finished packages, the base that download progress events
        /// add to.
        /// </summary>
        private long downloadedBytes;
        private IProgress<ProgressBase> installProgress;
        private long totalBytesToDownload;
        /// <summary>
        /// Written by the completion handler and read by the loop after the wait. It is cleared
        /// before each package so an earlier failure is not carried over.
        /// </summary>
        private Exception currentError;

        public InstallPackagesCommand(IModuleRepository moduleRepository, InstallSelection installSelection)
        {
            this.moduleRepository = moduleRepository;
            this.installSelection = installSelection;
        }

        #region Implementation of IPackagesCommand

        public string Name
        {
            get { return Resources.InstallingPackages; }
        }

        public bool CanBeCanceled
        {
            get { return true; }
        }

        public async Task<ExecuteResult> Execute(CancellationToken cancellationToken, IProgress<ProgressBase> progress)
        {
            // Stored in a field because the download event handlers report through it.
            installProgress = progress;
            ExecuteResult result = new ExecuteResult();
            await Task.Run(() =>
                           {
                               // DoInstall's result replaces the empty one created above.
                               result = DoInstall(cancellationToken);
                           },  cancellationToken);

            return result;
        }
        #endregion

        private ExecuteResult DoInstall(CancellationToken cancellationToken)
        {
            var downloadManager = SystemManager.GetService<IDownloadManager>();
            // Handlers are attached for each run and removed in the outer finally, so a later run
            // does not report twice.
            downloadManager.DownloadProgressChanged += downloadManager_DownloadProgressChanged;
            downloadManager.DownloadCompleted += downloadManager_DownloadCompleted;

            installProgress?.Report(new ProgressValue(0, Resources.StartInstallingPackages, installSelection.Packages.Count()));
            ExecuteResult result = new ExecuteResult();
            try
            {
                downloadedBytes = 0;
                totalBytesToDownload = GetTotalBytesToDownload();
                int installedPackages = 0;
                try
                {
                    foreach (PackageManifest package in installSelection.Packages)
                    {
                        // Returning here still runs both finally blocks, so the dictionary file is
                        // updated and the handlers are detached.
                        if (cancellationToken.IsCancellationRequested)
                        {
                            result.IsCancelled = true;
                            return result;
                        }
                        currentError = null;
                        installProgress?.Report(new ProgressValue(Resources.InstallingPackage, package.PackageName.Text));

                        downloadManager.DownloadPackage(installSelection.ServerRepositoryDictionary, package, downloadManager.TempFolder);

                        // Blocks with no timeout until downloadManager_DownloadCompleted calls Set
                        // for this package's download.
                        WaitHandle.WaitAll(new WaitHandle[] { autoResetEvent });

                        if (currentError != null)
                        {
                            installProgress?.Report(new ProgressMessage(string.Format(CultureInfo.InvariantCulture, "{0}: {1}", package.PackageName.Text, currentError.Message)));
                            result.HasError = true;
                        }
                        else
                        {
                            installedPackages++;
                        }

                        // Adds the same estimate used in GetTotalBytesToDownload, so after the
                        // last package downloadedBytes equals the total. Example: sizes 1000000
                        // and 500000 give a total of 2000000, and after the first package 1250000
                        // / 2000000 floors to 62 percent.
                        long estimatedWebZipTextManifestBytesToDownload = installSelection.ServerRepositoryDictionary.GetPackageFileInfo(package).Size + 250000;
                        downloadedBytes += estimatedWebZipTextManifestBytesToDownload;
                        int packageDownloadProgressInPercent = Convert.ToInt32(Math.Floor(downloadedBytes / (double)totalBytesToDownload * 100));
                        installProgress?.Report(new ProgressValue(packageDownloadProgressInPercent));
                    }

                    installProgress?.Report(new ProgressMessage(Resources.PackagesInstalled, installedPackages));
                    installProgress?.Report(new ProgressValue(100, string.Empty));
                }
                finally
                {
                    moduleRepository.UpdatePackageDictionaryFile();
                }
                return result;
            }
            finally
            {
                downloadManager.DownloadProgressChanged -= downloadManager_DownloadProgressChanged;
                downloadManager.DownloadCompleted -= downloadManager_DownloadCompleted;
            }
        }

        /// <summary>
        /// With no packages the total is 0, but then the install loop never runs and nothing
        /// divides by it.
        /// </summary>
        private long GetTotalBytesToDownload()
        {
            long sumPackageFileSize = 0;

            foreach (PackageManifest package in installSelection.Packages)
            {
                var packageFileInfo = installSelection.ServerRepositoryDictionary.GetPackageFileInfo(package);
                sumPackageFileSize += packageFileInfo.Size + 250000;
            }

            return sumPackageFileSize;
        }

        private void downloadManager_DownloadProgressChanged(object sender, DownloadEventArgs e)
        {
            // Adds the bytes received so far for the current package to those counted for finished
            // ones. For example, 1250000 plus 250000 received, out of 2000000, floors to 75.
            int packageDownloadProgressInPercent = Convert.ToInt32(Math.Floor(((double)(downloadedBytes + e.BytesReceived)) / totalBytesToDownload * 100));
            installProgress?.Report(new ProgressValue(packageDownloadProgressInPercent));
        }

        private void downloadManager_DownloadCompleted(object sender, DownloadEventArgs e)
        {
            // A successful download is installed from the local file together with the server
            // address. A non-null return becomes a PackageManagementException that the loop
            // reports.
            if (e.Error == null)
            {
                try
                {
                    string wrongModuleVersion = moduleRepository.InstallPackage(e.DownloadedFile, false, e.ServerAddress);
                    if (wrongModuleVersion != null)
                    {
                        currentError = new Engineering.PackageManagement.Contracts.Model.PackageManagementException(wrongModuleVersion);
                    }
                }
                catch (Exception ex)
                {
                    currentError = ex;
                }
            }
            else
            {
                // When the service classes the error as out-of-memory, it is replaced by an
                // OutOfMemoryException carrying the disk-full resource text. Otherwise the
                // download's own error is kept.
                currentError = Engineering.PackageManagement.Contracts.Services.ExceptionService.CheckOutOfMemoryException(e.Error) ? new OutOfMemoryException(Resources.ErrorDiskFull) : e.Error;
            }

            // Set sits in a finally so the waiting loop is released even if checking or deleting
            // the file throws.
            try
            {
                if (e.DownloadedFile.Exists)
                {
                    e.DownloadedFile.Delete();
                }
            }
            finally
            {
                autoResetEvent.Set();
            }
        }

        /// <summary>
        /// Closes the event DoInstall waits on, so call this only when no install is running.
        /// </summary>
        public void Dispose()
        {
            autoResetEvent.Close();
        }
    }
}
