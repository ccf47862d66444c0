/*
 * Scans an import directory, and optionally all its subfolders, for package files and for files
 * that match the patterns of the package manager's import strategies. Each readable file becomes a
 * FileSupplement carrying a package. DoPrepare runs the steps in order: search, then open or
 * import each file, then the base class's ambiguity and conflict checks, and finally it passes the
 * result to the completion callback. The fileSupplements list and the result object are rebuilt on
 * each run and filled by every step. Each step checks the base class's cancellation flag, so a
 * cancel yields a partial result marked Canceled.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Engineering.PackageManagement.Contracts.Services.Strategies;
using Lanrovel.Implementations.Packages.Model;
using Lanrovel.Implementations.Packages.Properties;
using Lanrovel.SystemManagement.Utilities;
using Lanrovel.SystemManagement.Utilities.ProgressManagement;
using Microsoft.Practices.Unity;

namespace Lanrovel.Implementations.Packages
{
    /// <summary>
    /// The constructor only stores its arguments; all the work happens when a caller invokes
    /// DoPrepare.
    /// </summary>
    class ImportPreparer : ImportPreparerBase
    {
        private readonly DirectoryInfo importDirectory;
        private readonly bool includeSubFolders;
        private readonly Action<IPrepareImportResult> onCompleteAction;
        /// <summary>
        /// Recreated at the start of each DoPrepare call; the search, read and conflict steps all
        /// write counters and flags into it.
        /// </summary>
        private PrepareImportResult result;
        /// <summary>
        /// Holds one entry per file that could be opened, and also serves as the lock object that
        /// serializes DoPrepare runs on this instance.
        /// </summary>
        private readonly List<FileSupplementBase> fileSupplements = new List<FileSupplementBase>();
        private readonly ITracing tracing;
        /// <summary>
        /// Set by any UnauthorizedAccessException while listing folders or opening files; nothing
        /// sets it back to false, so it stays true for later runs on the same instance.
        /// </summary>
        private bool accessDenied;
        private IPackageManager packageManager;

        /// <summary>
        /// onCompleteAction receives the result at the end of every DoPrepare call, canceled or
        /// not, and it runs while the lock on fileSupplements is held.
        /// </summary>
        public ImportPreparer(DirectoryInfo importDirectory, bool includeSubFolders, Action<IPrepareImportResult> onCompleteAction)
        {
            this.importDirectory = importDirectory;
            this.includeSubFolders = includeSubFolders;
            this.onCompleteAction = onCompleteAction;

            tracing = SystemManager.GetTracing(this);
        }

        public override void DoPrepare()
        {
            tracing.EnterMethod();

            lock (fileSupplements)
            {
                result = new PrepareImportResult();
                fileSupplements.Clear();
                // Clearing the base error list keeps messages from an earlier run out of this one.
                ResetErrors();

                // A false return only means some folder or file was refused; files that were
                // readable are still kept and processed.
                if (!SearchImportFiles())
                {
                    result.AccessDeniedForSomeFoldersorFiles = true;
                }

                if (!CancellationPending)
                {
                    ReadFiles();
                }

                if (!CancellationPending)
                {
                    // Runs before ProcessConflicts, whose checks only consider entries that still
                    // report IsInstallable.
                    PreBlockAmbiguities(fileSupplements, result);
                }

                if (!CancellationPending)
                {
                    ProcessConflicts(fileSupplements, result);
                }

                // Files are handed to the result even when later steps were skipped by
                // cancellation, so a canceled result can hold partly read entries.
                result.SetFiles(fileSupplements);

                result.Canceled = CancellationPending;

                // A PackageDictionaryView.xml in the import directory itself takes precedence;
                // otherwise the repository view's own file is used.
                FileInfo importDirFile = importDirectory.AddFileName("PackageDictionaryView.xml");
                if (!importDirFile.Exists)
                {
                    importDirFile = RepositoryView.PackageDictionaryViewFile;
                }

                result.PackageDictionaryViewFile = importDirFile;
                onCompleteAction(result);
            }

            tracing.LeaveMethod();
        }

        /// <summary>
        /// Turns the search hits into FileSupplement entries, keeping only files that can actually
        /// be opened for reading. Returns false when access was denied while listing folders or
        /// opening files.
        /// </summary>
        private bool SearchImportFiles()
        {
            tracing.EnterMethod();
            int currentProgress = 0;

            // SearchFiles returns null only when cancellation was seen at the start of a pattern;
            // that case returns true without looking at accessDenied.
            var searchFilesResults = SearchFiles();
            if (searchFilesResults == null)
            {
                return true;
            }

            List<ImportFile> importFiles = searchFilesResults.ToList();

            using (Progress progress =
                              Progress.Start(0, importFiles.Count,
                                             Resources.SearchingFiles))
                foreach (ImportFile importFile in importFiles)
                {
                    if (CancellationPending)
                    {
                        break;
                    }

                    // The comparison is with the pattern string that found the file, so only hits
                    // of the package pattern count as package files.
                    bool isPackageFile = importFile.FilePattern == PackagePattern;

                    try // check that the file can be opened
                    {
                        // Opening and closing right away proves read access without reading any
                        // content; a file that fails this is dropped and never appears in the
                        // result.
                        importFile.File.OpenRead().Close();
                    }
                    catch (UnauthorizedAccessException)
                    {
                        accessDenied = true;
                        continue;
                    }
                    catch (Exception)
                    {
                        // Other open failures, such as an IOException, drop the file silently
                        // without setting accessDenied.
                        continue;
                    }

                    fileSupplements.Add(new FileSupplement(importFile.File, isPackageFile));
                    ++currentProgress;
                    progress.Value = currentProgress;
                    // Counts per extension without the dot; for example, a hit from pattern
                    // "*.lpk" is counted under "lpk".
                    result.IncrementProcessedFiles(GetExtension(importFile.FilePattern));
                }

            tracing.LeaveMethod();

            if (accessDenied)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Collects matches for each pattern across the import directory and, when requested, all
        /// of its subfolders. The folder walk is repeated for every pattern.
        /// </summary>
        private IEnumerable<ImportFile> SearchFiles()
        {
            IList<string> filePatterns = GetStrategyFilePatterns();
            List<ImportFile> files = new List<ImportFile>();

            using (Progress progress = Progress.Start(0, 100, Resources.SearchingFiles))
                foreach (string pattern in filePatterns)
                {
                    if (CancellationPending)
                    {
                        tracing.Debug("Cancellation pending");
                        tracing.LeaveMethod();

                        // Null, not an empty list, tells the caller that the search was canceled.
                        return null;
                    }

                    List<string> srcPathList = new List<string>();
                    if (includeSubFolders)
                    {
                        srcPathList = GetDirectoriesList(importDirectory.FullName);
                    }

                    // The import directory itself goes first, ahead of the subfolders found by the
                    // walk.
                    srcPathList.Insert(0, importDirectory.FullName);

                    try
                    {
                        progress.Marquee = true;
                        foreach (string strSrcPath in srcPathList)
                        {
                            if (CancellationPending)
                            {
                                break;
                            }

                            try
                            {
                                DirectoryInfo currentDir = new DirectoryInfo(strSrcPath);
                                // TopDirectoryOnly is used because the subfolders are already in
                                // srcPathList; each hit remembers the pattern that matched it.
                                files.AddRange(currentDir.GetFiles(pattern, SearchOption.TopDirectoryOnly)
                                                         .Select(fileInfo => new ImportFile(fileInfo, pattern)));
                            }
                            catch (UnauthorizedAccessException)
                            {
                                // One unreadable folder only skips that folder; the loop carries
                                // on with the rest.
                                accessDenied = true;
                            }
                        }
                    }
                    catch (DirectoryNotFoundException)
                    {
                        AddError(Resources.ImportDirectoryNotFound);
                        // Leaves the pattern loop, so no later patterns are searched; files
                        // already found are still returned.
                        break; // Source directory not found -> stop
                    }
                    catch (Exception ex)
                    {
                        // Any other failure is recorded as an error for this pattern, and the
                        // search moves on to the next pattern.
                        AddError(string.Format(CultureInfo.InvariantCulture,
                                               Resources.SearchPackagesError, ex.Message));
                    }
                    finally
                    {
                        progress.Marquee = false;
                    }
                }

            return files;
        }

        /// <summary>
        /// Get all sub directories from the path
        /// </summary>
        /// <param name="path"></param>
        /// <returns>Returns the list of Directories</returns>
        private List<string> GetDirectoriesList(string path)
        {
            // The list grows while it is being walked, which gives a breadth-first walk. Example:
            // with root subfolders A and B, where A holds A1, index 0 appends A1 to give A, B, A1,
            // and the loop ends once every entry has been expanded.
            List<string> directoriesList = new List<string>(GetDirectories(path));

            for (int index = 0; index < directoriesList.Count; index++)
            {
                if (CancellationPending)
                {
                    break;
                }

                directoriesList.AddRange(GetDirectories(directoriesList[index]));
            }

            return directoriesList;



        }

        /// <summary>
        /// Lists direct subfolders only. Access refusal becomes an empty array plus the
        /// accessDenied flag; any other failure becomes an empty array alone.
        /// </summary>
        private string[] GetDirectories(string path)
        {
            try
            {
                return Directory.GetDirectories(path);
            }
            catch (UnauthorizedAccessException)
            {
                accessDenied = true;
                return new string[0];
            }
            catch (Exception)
            {
                return new string[0];
            }
        }

        /// <summary>
        /// Fills the Package of each entry: package files are opened directly, and other files are
        /// imported through the package manager. Every entry then has its online identification
        /// attributes read, which does nothing when no package was set.
        /// </summary>
        private void ReadFiles()
        {
            tracing.EnterMethod();
            using (Progress progress = Progress.Start(0, fileSupplements.Count, Resources.ReadingFiles))
            {
                IPackagesFilterProvider packagesFilterProvider =
                    SystemManager.GetService<IPackagesFilterProvider>();
                foreach (FileSupplementBase fileSupplementBase in fileSupplements)
                {
                    if (CancellationPending)
                    {
                        tracing.Debug("Cancellation pending");
                        tracing.LeaveMethod();
                        return;
                    }

                    if (fileSupplementBase is FileSupplement fileSupplement)
                    {
                        if (fileSupplement.IsPackageFile)
                        {
                            try
                            {
                                // Opened read-only; the package must also pass the filter
                                // provider's manifest check before it is accepted.
                                LPK package = LPK.Open(fileSupplement.File, FileAccess.Read);
                                if (packagesFilterProvider.IsValidPackage(package.PackageManifest))
                                {
                                    // Package is assigned before the content check below, so an
                                    // entry flagged invalid there still carries its package.
                                    fileSupplement.Package = package;

                                    // A package with an empty name or without any modules is
                                    // marked not installable with the invalid-file message.
                                    if (package == null || string.IsNullOrEmpty(package.PackageManifest.PackageName.Text) || !package.Modules.Any())
                                    {
                                        fileSupplement.Text = Resources.PackageFileInvalid;
                                        fileSupplement.InstallationState =
                                           new InstallationState {IsInstallable = false, Message = Resources.PackageFileInvalid};

                                    }
                                }
                                else
                                {
                                    fileSupplement.Text = Resources.PackageFileInvalid;
                                    fileSupplement.InstallationState =
                                        new InstallationState {IsInstallable = false, Message = Resources.PackageFileInvalid};
                                }
                            }
                            catch
                            {
                                // Any failure while opening or checking the package marks the
                                // entry invalid instead of aborting the whole read.
                                fileSupplement.Text = Resources.PackageFileInvalid;
                                fileSupplement.InstallationState =
                                    new InstallationState { IsInstallable = false, Message = Resources.PackageFileInvalid };
                            }
                        }
                        else
                        {
                            // Non-package files were found through a strategy pattern, so they are
                            // converted into a package instead of being opened as one.
                            DoImport(fileSupplement);
                        }

                        ReadOnlineIdentification(fileSupplement);
                        progress.Increment();
                    }
                }
            }
            tracing.LeaveMethod();
        }

        /// <summary>
        /// Imports the selected file containing software modules.
        /// </summary>
        /// <param name="fileSupplement">The file to import.</param>
        private void DoImport(FileSupplement fileSupplement)
        {
            LPK package;
            IImportResult importResult;

            // A fresh package with a new Guid receives the file's contents through the package
            // manager's import.
            try
            {
                package = PackageManager.CreatePackage(Guid.NewGuid());

                importResult = PackageManager.Import(package, fileSupplement.File);
            }
            catch (Exception exception)
            {
                // The message embeds the exception object itself, formatted through the resource
                // string.
                fileSupplement.Text = string.Format(CultureInfo.InvariantCulture,
                                                    Resources.UnexpectedErrorPackageImport,
                                                    fileSupplement.File.Name, exception);
                fileSupplement.Package = null;
                result.IncrementSkippedFiles(PrepareImportResource.SkipReasonInvalid);
                return;
            }

            // A Failure result is handled like an exception: the entry keeps no package and is
            // counted as skipped for being invalid.
            if (importResult.Result == ImportResult.Failure)
            {
                fileSupplement.Text = importResult.ErrorMessage;
                fileSupplement.Package = null;
                result.IncrementSkippedFiles(PrepareImportResource.SkipReasonInvalid);
                return;
            }

            // Only a successful import leaves the package on the entry.
            fileSupplement.Package = package;
        }

        /// <summary>
        /// The package pattern always comes first. Strategy patterns are added once each and empty
        /// ones are skipped; for example, strategies with "*.xml", "*.xml" and "" add only "*.xml".
        /// </summary>
        private IList<string> GetStrategyFilePatterns()
        {
            List<string> filePatterns = new List<string> { PackagePattern };
            foreach (IImportModuleStrategy strategy in PackageManager.GetImportStrategies(true))
            {
                if (CancellationPending)
                {
                    // On cancellation the patterns gathered so far are returned; the later steps
                    // then see CancellationPending and stop.
                    return filePatterns;
                }

                if (!string.IsNullOrEmpty(strategy.ImportFilePattern) && !filePatterns.Contains(strategy.ImportFilePattern))
                {
                    filePatterns.Add(strategy.ImportFilePattern);
                }
            }

            return filePatterns;
        }

        /// <summary>
        /// When the field is null, the getter calls SystemManager.InjectServices on this instance
        /// and returns whatever the field holds afterwards.
        /// </summary>
        [Dependency]
        public IPackageManager PackageManager
        {
            get
            {
                if (packageManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return packageManager;
            }
            set { packageManager = value; }
        }

        /// <summary>
        /// Pairs a found file with the pattern that found it; that pattern later decides between
        /// opening as a package or importing, and which extension counter is raised.
        /// </summary>
        private class ImportFile
        {
            public ImportFile(FileInfo file, string filePattern)
            {
                File = file;
                FilePattern = filePattern;
            }

            public FileInfo File { get; }
            public string FilePattern { get; }
        }
    }
}
