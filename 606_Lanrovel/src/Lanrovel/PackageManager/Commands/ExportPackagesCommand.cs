/*
 * Exports installed packages into a prepared list of target files, either as package files or as
 * motor data exchange files. PrepareExport must run first: it builds exportList through the module
 * repository, and Execute reads that list. Execute runs on a pool thread. For files that already
 * exist, it asks the user through a modal dialog marshalled to the owner window's thread whether
 * to overwrite, and it remembers "yes to all" and "no to all" answers. A failure for one package
 * is reported and the loop continues, so one run can both export packages and record errors.
 */
namespace Lanrovel.PackageManager.Commands
{
    using Lanrovel.Engineering.Lpk.Manifest;
    using Lanrovel.Engineering.PackageDictionaries.DictionaryView;
    using Lanrovel.Engineering.PackageManagement.Contracts.Model;
    using Lanrovel.Engineering.PackageManagement.Contracts.Services;

    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;

    using Xceed.Zip;

    using Res = Lanrovel.PackageManager.Properties.Resources;

    internal class ExportPackagesCommand : IPackagesCommand
    {
        /// <summary>
        /// Parent window for the overwrite dialog; when it is a Control, its thread is the one that
        /// shows the dialog.
        /// </summary>
        private readonly IWin32Window owner;

        private readonly IModuleRepository moduleRepository;

        private readonly IEnumerable<PackageManifest> packages;

        private readonly PackageDictionaryView packageDictionaryView;

        /// <summary>
        /// Picks the export format in PrepareExport: motor data exchange when true, package
        /// otherwise.
        /// </summary>
        private readonly bool exportMotorDescriptions;

        /// <summary>
        /// Null until PrepareExport succeeds; Execute dereferences it without a check.
        /// </summary>
        private IPackageExportList exportList;

        public ExportPackagesCommand(IWin32Window owner, IModuleRepository moduleRepository, IEnumerable<PackageManifest> packages, PackageDictionaryView packageDictionaryView, bool exportMotorDescriptions)
        {
            this.owner = owner;
            this.moduleRepository = moduleRepository;
            this.packages = packages;
            this.packageDictionaryView = packageDictionaryView;
            this.exportMotorDescriptions = exportMotorDescriptions;
        }

        public string Name => Res.ExportingPackages;

        public bool CanBeCanceled => true;

        public async Task<ExecuteResult> Execute(CancellationToken cancellationToken, IProgress<ProgressBase> progress)
        {
            ExecuteResult result = new ExecuteResult();

            await Task.Run(() =>
                {
                var exportedCount = 0;
                var processedCount = 0;

                // Starts at Yes, which is neither YesAll nor NoAll, so the first existing file
                // brings up the dialog. The user's answer then carries over to later packages.
                OverwriteResult overwriteResult = OverwriteResult.Yes;

                progress?.Report(new ProgressMessage(Res.ExportingPackagesMessage, this.exportList.Count));
                progress?.Report(new ProgressValue(5));

                foreach (PackageManifest package in this.exportList.Packages)
                {
                    progress?.Report(new ProgressValue(null, package.PackageName.Text));

                    FileInfo exportFile = this.exportList.GetPackageFileInfo(package);

                    // This is the default for a file not yet on disk. After "no to all" it is the
                    // only value left, so new files are still exported and only existing ones are
                    // skipped.
                    var doExport = !exportFile.Exists;
                    if (overwriteResult == OverwriteResult.YesAll)
                    {
                        // dialog already showed and clicked to yes all - force overwrite ...
                        doExport = true;
                    }
                    else
                    {
                        // only check if this option hasn't been choosen yet
                        if (overwriteResult != OverwriteResult.NoAll)
                        {
                            // After a Yes or No answer, the question is asked again at the next
                            // existing file.
                            if (exportFile.Exists)
                            {
                                // The modal dialog is shown on the owner's thread, with owner as
                                // its parent window.
                                Action showDialog = () =>
                                {
                                    var dlg = new PackageOverwriteForm(exportFile.Name);
                                    dlg.BringToFront();
                                    dlg.ShowDialog(this.owner);
                                    overwriteResult = dlg.DialogResult;
                                };
                                // Execute runs on a pool thread, so a Control owner gets the
                                // dialog through Invoke. Invoke blocks until the dialog closes and
                                // overwriteResult is set.
                                if (this.owner is Control ownerControl && ownerControl.InvokeRequired)
                                {
                                    ownerControl.Invoke(showDialog);
                                }
                                else
                                {
                                    showDialog();
                                }

                                #region Export wird abgebrochen

                                // Cancel in the dialog stops the whole export at once; the current
                                // package is not exported and earlier ones remain.
                                if (overwriteResult == OverwriteResult.Cancel)
                                {
                                    progress?.Report(new ProgressMessage(Res.ExportCancelled));
                                    result.IsCancelled = true;
                                    break;
                                }

                                #endregion

                                if (overwriteResult == OverwriteResult.Yes || overwriteResult == OverwriteResult.YesAll)
                                {
                                    doExport = true;
                                }

                                if (overwriteResult == OverwriteResult.No || overwriteResult == OverwriteResult.NoAll)
                                {
                                    doExport = false;
                                }
                            }
                            else
                            {
                                doExport = true;
                            }
                        }
                    }

                    if (!doExport)
                    {
                        continue;
                    }

                    try
                    {
                        // In motor format, a package whose Content is not a motor type fails with
                        // a PackageManagementException, which the first catch reports like any
                        // other failure.
                        if (this.exportList.ExportFormat == ExportFormat.MotorDataExchange)
                        {
                            if ( ! IsMotorContentType(package.Content) )
                            {
                                throw new PackageManagementException(package.Id, Res.PackageDoesNotContainAMotorDescription);
                            }

                            this.moduleRepository.ExportMotorDataExchangeFile(package, exportFile, this.packageDictionaryView);
                            exportedCount++;
                        }
                        else
                        {
                            this.moduleRepository.ExportPackage(package, exportFile, this.packageDictionaryView);
                            exportedCount++;
                        }
                    }
                    catch (PackageManagementException ex)
                    {
                        result.HasError = true;
                        var errorMsg = string.Format(CultureInfo.CurrentCulture, Res.ExportPackageFailed, package.PackageName.Text, ex.Message);
                        progress?.Report(new ProgressMessage(errorMsg));
                    }
                    catch (QuickZipException ex)
                    {
                        result.HasError = true;

                        // Goes down to the innermost exception, because the zip library wraps the
                        // file-system error that decides the message.
                        Exception innerMost = ex.InnerException ?? ex;

                        while (innerMost?.InnerException != null)
                        {
                            innerMost = innerMost.InnerException;
                        }

                        string errorMsg;
                        // Matching by full type name also covers the Xceed exception type; an
                        // empty string falls through to the default message.
                        switch (innerMost?.GetType().FullName ?? "")
                        {
                            // A missing directory and an over-long path both get the path-too-long
                            // text.
                            case "System.IO.DirectoryNotFoundException":
                            case "System.IO.PathTooLongException":
                                errorMsg = string.Format(
                                    CultureInfo.CurrentCulture,
                                    Res.ExportPackageFailed,
                                    package.PackageName.Text,
                                    Res.FilePathTooLong);
                                break;

                            case "Xceed.FileSystem.ItemIsRootFolderException":
                                errorMsg = string.Format(
                                    CultureInfo.CurrentCulture,
                                    Res.ExportPackageFailed,
                                    package.PackageName.Text,
                                    Res.StorageDriveNotAccessible);
                                break;

                            default:
                                errorMsg = string.Format(
                                    CultureInfo.CurrentCulture,
                                    Res.ExportPackageFailed,
                                    package.PackageName.Text,
                                    Res.ExportDefaultErrorMessage);
                                break;
                        }

                        progress?.Report(new ProgressMessage(errorMsg));
                    }
                    catch (Exception ex)
                    {
                        result.HasError = true;
                        var errorMsg = string.Format(CultureInfo.CurrentCulture, Res.ExportPackageFailed, package.PackageName.Text, ex.Message);
                        progress?.Report(new ProgressMessage(errorMsg));
                    }

                    #region Prozentualen Fortschritt melden

                    // Counts packages that were attempted, failed or not. Packages skipped by the
                    // overwrite choice leave through continue above and don't advance the
                    // percentage.
                    processedCount++;
                    // The first 5 percent is reported before the loop and the remaining 95 is
                    // spread over the list; for example, 2 of 4 gives floor(0.5 * 95) + 5 = 52.
                    var currentPercent = Convert.ToInt32(
                        Math.Floor((double)processedCount / (double)this.exportList.Count * 95)
                        + 5);
                    progress?.Report(new ProgressValue(currentPercent));

                    #endregion

                    #region Export wird abgebrochen

                    // Checked after each attempted export, so an export that has started finishes
                    // first; packages skipped with continue bypass this check.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        progress?.Report(new ProgressMessage(Res.ExportCancelled));
                        result.IsCancelled = true;
                        break;
                    }

                    #endregion
                }

                #region Exportergebnis melden

                // On error, the summary gives the exported count against the total, and no 100
                // percent value is reported.
                if (result.HasError)
                {
                    var errorMsg = string.Format(CultureInfo.InvariantCulture, Res.ExportPackagesFailed, exportedCount, this.exportList.Count);
                    progress?.Report(new ProgressMessage(errorMsg));
                }
                else
                {
                    progress?.Report(new ProgressMessage(Res.ExportPackagesComplete, exportedCount, this.exportList.Count));
                    progress?.Report(new ProgressValue(100));
                }

                #endregion
                }, cancellationToken);
            return result;
        }

        /// <summary>
        /// Returns false when the repository throws PathTooLongException and leaves exportList
        /// null, so Execute must not be called then. Other exceptions propagate to the caller.
        /// </summary>
        public bool PrepareExport(DirectoryInfo exportDirectory)
        {
                try
                {
                    exportList = moduleRepository.PreparePackageExport(moduleRepository.InstalledPackagesDictionary, packages,
                        exportDirectory, this.exportMotorDescriptions ? ExportFormat.MotorDataExchange : ExportFormat.Package);
                }
                catch (PathTooLongException)
                {
                    exportList = null;
                    return false;
                }

            return true;
        }

        /// <summary>
        /// A motor package has Content exactly "MotorDescription" or "UserMotorDescription".
        /// string.Equals here compares ordinally and case-sensitively, and null or empty gives
        /// false.
        /// </summary>
        private static bool IsMotorContentType(string candidate)
        {
            return IsLanrovelMotorContentType(candidate) || IsUserMotorContentType(candidate);
        }

        private static bool IsUserMotorContentType(string candidate)
        {
            return !string.IsNullOrEmpty(candidate) && candidate.Equals("UserMotorDescription");
        }

        private static bool IsLanrovelMotorContentType(string candidate)
        {
            return !string.IsNullOrEmpty(candidate) && candidate.Equals("MotorDescription");
        }
    }
}
