/*
 * Exports a list of IODD leaflets into a ZIP archive on a thread-pool thread. The repository
 * exports each leaflet into its own subfolder of a time-stamped folder under the temporary
 * directory. That folder is then copied into the target archive with Xceed Zip and deleted.
 * Progress runs from 0 to 90 percent over the leaflets and reaches 100 after the archive is
 * written. The locals leafletName and isZipPhase record which stage was running, so a failure gets
 * a fitting message.
 */
namespace Lanrovel.PackageManager.Commands
{
    using Iodd.Abstractions;
    using Iodd.Repository;

    using Lanrovel.Engineering.PackageManagement.Contracts.Model;

    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;

    using Xceed.FileSystem;
    using Xceed.Zip;

    using Res = Lanrovel.PackageManager.Properties.Resources;

    internal class ExportIoddsCommand : IPackagesCommand
    {
        private readonly IoddRepository repository;

        private readonly DirectoryInfo tempDirectory;

        private readonly IList<IoddLeaflet> leafletsToBeExported;

        private readonly FileInfo targetZipArchiveFile;

        public ExportIoddsCommand(
            IoddRepository repository,
            DirectoryInfo tempDirectory,
            IList<IoddLeaflet> leafletsToBeExported,
            FileInfo targetZipArchiveFile)
        {
            this.repository = repository;
            this.tempDirectory = tempDirectory;
            this.leafletsToBeExported = leafletsToBeExported;
            this.targetZipArchiveFile = targetZipArchiveFile;
        }

        public string Name => Res.ExportIoLinkDeviceDescriptions;

        public bool CanBeCanceled => false;

        public async Task<ExecuteResult> Execute(CancellationToken cancellationToken, IProgress<ProgressBase> progress)
        {
            ExecuteResult result = new ExecuteResult();

            await Task.Run(
                () =>
                    {
                    progress?.Report(new ProgressValue(0));

                    var exportedCount = 0;
                    string leafletName = null;
                    // Set only while the archive is being written, so a failure at that stage gets
                    // the generic archive error instead of e.Message.
                    var isZipPhase = false;
                    var processedCount = 0;

                    try
                    {
                        // The name uses hours, minutes, seconds and ten-thousandths of a second,
                        // so separate runs normally get separate folders. Any existing folder of
                        // that name is removed and recreated below so it starts empty.
                        var exportFolder = this.tempDirectory.CreateSubdirectory(DateTime.Now.ToString("hhmmssffff"));
                        if (exportFolder.Exists)
                        {
                            exportFolder.Delete(true);
                        }

                        exportFolder.Create();

                        foreach (IoddLeaflet leaflet in this.leafletsToBeExported)
                        {
                            leafletName = Path.GetFileName(leaflet.MainFilePath);
                            progress?.Report(new ProgressValue(null, leafletName));

                            // On cancellation the loop stops, but the leaflets already exported
                            // are still zipped below.
                            if (cancellationToken.IsCancellationRequested)
                            {
                                progress?.Report(new ProgressMessage(Res.ExportCancelled));
                                result.IsCancelled = true;
                                break;
                            }

                            // The folder name combines vendor id, device id, profile revision text
                            // and document version, which keeps leaflets of different devices or
                            // versions apart in the archive.
                            var leafletFolderName = leaflet.VendorId + "_" + leaflet.DeviceId + "_" +
                                                    IoddIdentifier.GetProfileRevisionText(leaflet.Revision) + "_" +
                                                    leaflet.DocumentVersion;
                            var leafletExportFolder =
                                exportFolder.CreateSubdirectory(leafletFolderName);

                            if (leafletExportFolder.Exists)
                            {
                                leafletExportFolder.Delete(true);
                            }

                            leafletExportFolder.Create();

                            this.repository.Export(leaflet, leafletExportFolder);

                            exportedCount++;

                            progress?.Report(new ProgressMessage(Res.Exported_0, leafletName));

                            processedCount++;

                            #region Prozentualen Fortschritt melden

                            // 90 percent is spread over the leaflets and the rest is left for
                            // archiving; for example, 3 of 4 gives floor(0.75 * 90) = 67.
                            var currentPercent =
                                Convert.ToInt32(Math.Floor((double)processedCount / (double)this.leafletsToBeExported.Count * 90));
                            progress?.Report(new ProgressValue(currentPercent));

                            #endregion
                        }

                        // Cleared so an exception during archiving is not blamed on the last
                        // leaflet.
                        leafletName = null;

                        // Covers a cancellation that arrived after the last leaflet was checked.
                        if (cancellationToken.IsCancellationRequested && ! result.IsCancelled)
                        {
                            result.IsCancelled = true;
                        }

                        isZipPhase = true;

                        DiskFile diskFile = new DiskFile(this.targetZipArchiveFile.FullName);
                        // An existing target file is deleted first, so the archive is built fresh
                        // rather than merged into old content.
                        if (diskFile.Exists)
                        {
                            diskFile.Delete();
                        }

                        var zipArchive = new ZipArchive(diskFile);
                        // AutoBatchUpdate groups the copies into one update of the archive, which
                        // is written when the using block ends.
                        using (new AutoBatchUpdate(zipArchive))
                        {
                            // The two true arguments ask for a recursive copy of the export folder
                            // and for replacing items of the same name in the archive.
                            new DiskFolder(exportFolder.FullName).CopyFilesTo(zipArchive, true, true);
                        }

                        progress?.Report(new ProgressMessage(Res.ExportFileCreated));

                        isZipPhase = false;

                        exportFolder.Delete(true);

                        if (result.HasError)
                        {
                            progress?.Report(new ProgressMessage(Res.ExportFinishedWithErrors));
                        }
                        else
                        {
                            // The success message gives the exported count against the list size,
                            // for example 2 of 4 when cancelled after two leaflets.
                            var msg = string.Format(CultureInfo.InvariantCulture, Res._0_Of_1_IoLinkDeviceDescriptionsSuccessfullyExported, exportedCount, this.leafletsToBeExported.Count);
                            progress?.Report(new ProgressMessage(msg));
                        }

                        progress?.Report(new ProgressValue(100, string.Empty));
                    }
                    catch (Exception e)
                    {
                        // Any exception ends the whole export, archiving included, so one failing
                        // leaflet means no archive is written.
                        result.HasError = true;

                        var msg = e.Message;
                        // The message is chosen in this order: a named leaflet first, then the
                        // archiving phase, otherwise the raw exception text.
                        if (leafletName != null)
                        {
                            msg = string.Format(CultureInfo.CurrentCulture, Res.Iodd_0_CanNotBeExported_1, leafletName, e.Message);
                        }
                        else if (isZipPhase)
                        {
                            msg = Res.ErrorWhileCreatingExportFile;
                        }

                        progress?.Report(new ProgressMessage(msg));
                    }
                    }, cancellationToken);
            return result;
        }
    }
}
