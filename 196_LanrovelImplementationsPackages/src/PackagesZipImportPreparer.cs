/*
 * Prepares an import from a package archive and hands a PrepareImportResult to the completion
 * callback. DoPrepare first extracts an optional dictionary view file. It then collects the
 * package entries, opens each one as an LPK package, flags invalid ones and resolves conflicts.
 * The fileSupplements list is shared by these steps: SearchImportFiles fills it, ReadFiles reads
 * it, and at the end it is attached to the result. Each step reports failure by returning a
 * message string and success by returning null, and IsOperationSuccessful turns a message into an
 * early failed result. Cancellation is checked between the steps and inside their loops.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Compression.FileSystem.Folder;
using Lanrovel.Engineering.Compression.Zip;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.PackageDictionaries.Dictionary;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Implementations.Packages.Model;
using Lanrovel.Implementations.Packages.Properties;
using Lanrovel.SystemManagement.Utilities;
using Lanrovel.SystemManagement.Utilities.ProgressManagement;
using Microsoft.Practices.Unity;

namespace Lanrovel.Implementations.Packages
{
    internal class PackagesZipImportPreparer : ImportPreparerBase
    {
        /// <summary>
        /// Either a single .lpk file or a .zip holding several packages; SearchImportFiles rejects
        /// any other extension.
        /// </summary>
        private readonly FileInfo packagesZipFile;
        /// <summary>
        /// Receives copies of archive entries that are too large to keep as archive references,
        /// each under a new GUID file name.
        /// </summary>
        private readonly DirectoryInfo temporaryDirectory;
        /// <summary>
        /// Receives either the failure result built by IsOperationSuccessful or the final result at
        /// the end of DoPrepare.
        /// </summary>
        private readonly Action<IPrepareImportResult> onCompleteAction;
        private readonly Engineering.ITracing tracing;
        /// <summary>
        /// Rebuilt at the start of each DoPrepare run and replaced by a failure result when a step
        /// fails.
        /// </summary>
        private PrepareImportResult result;
        private Engineering.PackageManagement.Contracts.Services.IPackageManager packageManager;
        /// <summary>
        /// Shared by all steps and guarded by the lock in DoPrepare, which also clears it so a
        /// repeated run starts empty.
        /// </summary>
        private readonly List<FileSupplementBase> fileSupplements = new List<FileSupplementBase>();

        public PackagesZipImportPreparer(FileInfo packagesZipFile, DirectoryInfo temporaryDirectory, Action<IPrepareImportResult> onCompleteAction)
        {
            this.packagesZipFile = packagesZipFile;
            this.temporaryDirectory = temporaryDirectory;
            this.onCompleteAction = onCompleteAction;

            tracing = Engineering.SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Filled by property injection: while the field is still null, the getter asks
        /// SystemManager.InjectServices to populate this instance, and the Unity Dependency
        /// attribute marks this setter as the injection target.
        /// </summary>
        [Dependency]
        public IPackageManager PackageManager
        {
            get
            {
                if (packageManager == null)
                {
                    Engineering.SystemManager.InjectServices(this);
                }

                return packageManager;
            }
            set
            {
                packageManager = value;
            }
        }

        public override void DoPrepare()
        {
            tracing.EnterMethod();

            // Runs outside the lock; a missing view entry or any failure leaves the view file null
            // in the result.
            var fileInfo = ImportViewFile();
            // Serializes concurrent runs so the supplement list and the result are not reset while
            // another run is still filling them.
            lock (fileSupplements)
            {
                result = new PrepareImportResult { PackageDictionaryViewFile = fileInfo };

                fileSupplements.Clear();
                ResetErrors();

                // A cancellation inside SearchImportFiles returns null, so it passes as success
                // here. The CancellationPending checks that follow then skip reading and conflict
                // processing, and the result is sent with Canceled set.
                if (!IsOperationSuccessful(SearchImportFiles()))
                {
                    return;
                }

                // ReadFiles returns string.Empty when cancelled, and because that value is
                // non-null, IsOperationSuccessful sends a failed result with an empty message
                // instead of reaching the Canceled flag below.
                if (!CancellationPending && !IsOperationSuccessful(ReadFiles()))
                {
                    return;
                }

                if (!CancellationPending)
                {
                    ProcessConflicts(fileSupplements, result);
                }

                // Supplements are attached even after cancellation, so the callback sees whatever
                // was collected up to that point.
                result.SetFiles(fileSupplements);
                result.Canceled = CancellationPending;
                onCompleteAction(result);
            }

            tracing.LeaveMethod();
        }

        /// <summary>
        /// Null means the step succeeded. Any other string ends the run: a new failed result with
        /// the message and the files gathered so far goes to the callback. The trace is closed here
        /// because DoPrepare returns right after.
        /// </summary>
        private bool IsOperationSuccessful(string message)
        {
            if (message == null)
            {
                return true;
            }

            result = new PrepareImportResult(false, message);
            result.SetFiles(fileSupplements);

            onCompleteAction(result);

            tracing.LeaveMethod(result);

            return false;
        }
        
        /// <summary>
        /// Copies the archive's PackageDictionaryView.xml entry, if present, into the download
        /// manager's temp folder and returns that file; any exception is only traced and yields
        /// null.
        /// </summary>
        private FileInfo ImportViewFile()
        {
            tracing.EnterMethod();
            FileInfo importedView = null;
            try
            {
                var view = new ZipArchive(new DiskFile(packagesZipFile.FullName)).GetFile("PackageDictionaryView.xml");
                if (view.Exists)
                {
                    importedView = Engineering.SystemManager.GetService<IDownloadManager>().TempFolder.AddFileName("PackageDictionaryView.xml");
                    var source = new DiskFile(importedView.FullName);

                    // Overwrites any earlier copy; Refresh then updates the cached FileInfo so
                    // Exists reflects the new file.
                    view.CopyTo(source, true);
                    importedView.Refresh();
                }
            }
            catch (Exception e)
            {
                tracing.Exception(e);
            }

            tracing.LeaveMethod(importedView);
            return importedView;
        }


        private string SearchImportFiles()
        {
            tracing.EnterMethod();

            if (!packagesZipFile.Exists)
            {
                tracing.LeaveMethod(Resources.FileDoesNotExists);
                return Resources.FileDoesNotExists;
            }

            // An .lpk input becomes a single-entry list, and a .zip input is expanded to the
            // entries the archive returns for PackagePattern.
            List<AbstractFile> files = new List<AbstractFile>();

            try
            {
                if (packagesZipFile.Extension.Equals(".lpk", StringComparison.OrdinalIgnoreCase))
                {
                    DiskFile manifestFile = new DiskFile(packagesZipFile.FullName);
                    files.Add(manifestFile);
                }
                else if (packagesZipFile.Extension.Equals(".zip", StringComparison.OrdinalIgnoreCase))
                {
                    files = new ZipArchive(new DiskFile(packagesZipFile.FullName)).GetFiles(true, PackagePattern).ToList();
                }
                else
                {
                    tracing.LeaveMethod(Resources.InvalidFileFormat);
                    return Resources.InvalidFileFormat;
                }
            }
            catch (Exception e)
            {
                tracing.Exception(e);
                tracing.LeaveMethod(Resources.InvalidFileFormat);
                return Resources.InvalidFileFormat;
            }

            try
            {
                // Progress runs from 0 to the number of found files and advances once per
                // processed file.
                using (Progress progress = Progress.Start(0, files.Count, Resources.SearchingFiles))
                {
                    foreach (AbstractFile file in files)
                    {
                        // Returning null here counts as success; DoPrepare detects the
                        // cancellation itself.
                        if (CancellationPending)
                        {
                            tracing.Debug("Cancellation pending");
                            tracing.LeaveMethod();
                            return null;
                        }

                        // Entries up to 100000 in size stay as references into the archive and are
                        // read later in memory. Larger ones are copied to the temporary directory
                        // first; for example, a 100001-size entry becomes a disk file under a GUID
                        // name, with its original name passed to the supplement.
                        if (file.Size <= 100000)
                        {
                            fileSupplements.Add(new ArchiveFileSupplement(file));
                        }
                        else
                        {
                            var fileInfo = temporaryDirectory.AddFileName(Guid.NewGuid().ToString());

                            DiskFile target = new DiskFile(fileInfo.FullName);
                            file.CopyTo(target, true);
                            new HashValue();
                            fileSupplements.Add(new FileSupplement(fileInfo, true, file.Name));
                        }

                        result.IncrementProcessedFiles(GetExtension(PackagePattern));

                        progress.Increment();
                    }
                }
            }
            catch (Exception e)
            {
                // An out-of-memory condition is reported as lack of disk space, and every other
                // failure as a missing file.
                var message = ExceptionService.CheckOutOfMemoryException(e) ? Resources.NotEnoughSpaceOnDisk : Resources.FileDoesNotExists;

                tracing.Exception(e);
                tracing.LeaveMethod(message);
                return message;
            }

            tracing.LeaveMethod(null);
            return null;
        }

        /// <summary>
        /// Opens each collected supplement as an LPK package and marks packages that cannot be
        /// installed; returns null on success, a message on failure and string.Empty on
        /// cancellation.
        /// </summary>
        private string ReadFiles()
        {
            tracing.EnterMethod();
            try
            {
                using (Progress progress = Progress.Start(0, fileSupplements.Count, Resources.ReadingFiles))
                {
                    // Resolved once per run and used to check every package manifest.
                    IPackagesFilterProvider filter = Engineering.SystemManager.GetService<IPackagesFilterProvider>();

                    foreach (FileSupplementBase fileSupplement in fileSupplements)
                    {
                        if (CancellationPending)
                        {
                            tracing.Debug("Cancellation pending");
                            tracing.LeaveMethod();
                            return string.Empty;
                        }

                        LPK packageFile = null;
                        ArchiveFileSupplement archiveFileSupplement = fileSupplement as ArchiveFileSupplement;
                        if (archiveFileSupplement != null)
                        {
                            // The archive entry is buffered completely into memory and rewound to
                            // position 0, so OpenPackage reads a seekable stream from its start.
                            using (var source = archiveFileSupplement.File.OpenRead())
                            {
                                try
                                {
                                    using (var destination = new MemoryStream())
                                    {
                                        source.CopyTo(destination);
                                        destination.Position = 0;

                                        packageFile = PackageManager.OpenPackage(destination);
                                    }
                                }
                                catch (IOException reason)
                                {
                                    tracing.Exception(reason);
                                    tracing.LeaveMethod(reason.Message);
                                    return Resources.FileDoesNotExists;
                                }
                            }
                        }

                        FileSupplement diskFileSupplement = fileSupplement as FileSupplement;
                        if (diskFileSupplement != null)
                        {
                            // Disk supplements are opened directly from the copied temporary file
                            // with read access.
                            packageFile = LPK.Open(diskFileSupplement.File, FileAccess.Read);
                        }

                        if (packageFile != null)
                        {
                            fileSupplement.Package = packageFile;
                            // A package is invalid when its name is empty, it has no modules, or
                            // the filter provider rejects its manifest. It keeps its Package but
                            // is marked not installable and gets the invalid-package text.
                            if (string.IsNullOrEmpty(packageFile.PackageManifest.PackageName.Text) || !packageFile.Modules.Any() || !filter.IsValidPackage(packageFile.PackageManifest))
                            {
                                fileSupplement.Text = Resources.PackageFileInvalid;
                                fileSupplement.InstallationState = new InstallationState { IsInstallable = false, Message = Resources.PackageFileInvalid };
                            }
                        }

                        // Called for every supplement, including one whose package could not be
                        // opened.
                        ReadOnlineIdentification(fileSupplement);
                        progress.Increment();
                    }
                }
            }
            catch (Exception e)
            {
                var message = ExceptionService.CheckOutOfMemoryException(e) ? Resources.NotEnoughSpaceOnDisk : Resources.FileDoesNotExists;

                tracing.Exception(e);
                tracing.LeaveMethod(message);
                return message;
            }

            tracing.LeaveMethod();
            return null;
        }
    }
}
