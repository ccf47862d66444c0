/*
 * Holds the cancel flag, the error list and lazily injected repository services for import
 * preparation, and decides which prepared import files may be installed. A derived class fills a
 * list of FileSupplementBase entries, then calls PreBlockAmbiguities and ProcessConflicts.
 * ProcessConflicts disables duplicates and older versions, asks the module repository for each
 * installation state, counts installable packages and sets display text. It then adds warnings for
 * shared online identification attributes and for display names that clash with installed or other
 * imported packages. Entries are changed in place, and counts go into the PrepareImportResult
 * passed in.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Engineering.PackageManagement.Contracts.Services.Strategies;
using Lanrovel.Implementations.Packages.Model;
using Lanrovel.Implementations.Packages.Properties;
using Lanrovel.SystemManagement.Utilities;
using Microsoft.Practices.Unity;

namespace Lanrovel.Implementations.Packages
{
    abstract class ImportPreparerBase
    {
        /// <summary>
        /// Glob for package files; GetExtension turns it into "lpk" for the per-extension counts.
        /// </summary>
        protected const string PackagePattern = "*.lpk";

        private readonly ITracing tracing;

        /// <summary>
        /// Filled through AddError and exposed as Errors; ResetErrors empties it at the start of a
        /// run.
        /// </summary>
        private readonly List<string> errorList = new List<string>();
        private IModuleRepository moduleRepository;
        private IRepositoryView repositoryView;

        protected ImportPreparerBase()
        {
            tracing = SystemManager.GetTracing(this);
        }

        public abstract void DoPrepare();

        /// <summary>
        /// When the field is null, the getter calls SystemManager.InjectServices on this instance
        /// before returning the field; RepositoryView below works the same way.
        /// </summary>
        [Dependency]
        public IModuleRepository ModuleRepository
        {
            get
            {
                if (moduleRepository == null)
                {
                    SystemManager.InjectServices(this);
                }

                return moduleRepository;
            }
            set { moduleRepository = value; }
        }

        [Dependency]
        public IRepositoryView RepositoryView
        {
            get
            {
                if (repositoryView == null)
                {
                    SystemManager.InjectServices(this);
                }

                return repositoryView;
            }
            set { repositoryView = value; }
        }

        /// <summary>
        /// Only raises the flag; running loops notice it at their next check. The setter is private
        /// and nothing here resets it, so a canceled instance stays canceled.
        /// </summary>
        public void Cancel()
        {
            tracing.EnterMethod();
            CancellationPending = true;
            tracing.LeaveMethod();
        }

        public IEnumerable<string> Errors
        {
            get { return errorList; }
        }

        protected bool CancellationPending { get; private set; }

        protected void AddError(string error)
        {
            errorList.Add(error);
        }

        protected void ResetErrors()
        {
            errorList.Clear();
        }

        /// <summary>
        /// Path.GetExtension on "*.lpk" gives ".lpk", and removing the dot gives "lpk"; a pattern
        /// without an extension gives an empty string.
        /// </summary>
        protected static string GetExtension(string pattern)
        {
            var extension = Path.GetExtension(pattern);
            if (!string.IsNullOrEmpty(extension))
            {
                return extension.Replace(".", string.Empty);
            }

            return string.Empty;
        }

        /// <summary>
        /// Asks the install strategy for the package's manifest for its online identification
        /// attributes. With no package or no strategy, the entry's attributes stay unchanged.
        /// </summary>
        protected static void ReadOnlineIdentification(FileSupplementBase fileSupplement)
        {
            if (fileSupplement.Package != null)
            {
                IInstallPackageStrategy installPackageStrategy = PackageStrategyManager.GetStrategy(fileSupplement.Package.PackageManifest);
                if (installPackageStrategy != null)
                {
                    fileSupplement.OnlineIdentificationAttributes =
                        installPackageStrategy.GetOnlineIdentificationAttributes(fileSupplement.Package);
                }
            }
        }

        /// <summary>
        /// Groups installable entries by install strategy, but only for strategies that support
        /// blocking ambiguities before the installation check, and lets each strategy choose the
        /// files to ignore. Entries share a group only when GetStrategy returns equal strategy
        /// objects for them.
        /// </summary>
        protected void PreBlockAmbiguities(IList<FileSupplementBase> fileSupplements, PrepareImportResult result)
        {
            Dictionary<IInstallPackageStrategy, IList<IImportFileSupplement>> dict =
                new Dictionary<IInstallPackageStrategy, IList<IImportFileSupplement>>();

            foreach (var fileSupplement in fileSupplements)
            {
                if (fileSupplement.IsInstallable)
                {
                    IInstallPackageStrategy strategy = PackageStrategyManager.GetStrategy(fileSupplement.Package.PackageManifest);
                    if (strategy != null && strategy.SupportsBlockingAmbiguitiesBeforeInstallationCheck(fileSupplement.Package.PackageManifest))
                    {
                        if (!dict.ContainsKey(strategy))
                        {
                            dict.Add(strategy, new List<IImportFileSupplement>());
                        }

                        dict[strategy].Add(fileSupplement);
                    }
                }
            }

            if (dict.Count == 0)
            {
                return;
            }

            foreach (var strategy in dict.Keys)
            {
                var options = strategy.BlockAmbiguitiesBeforeInstallationChecks(dict[strategy]);
                // Item2 of the strategy's tuple holds the ignored files; only those that are
                // FileSupplementBase instances are changed.
                foreach (var ignoredFile in options.Item2)
                {
                    if (ignoredFile is FileSupplementBase tmp)
                    {
                        // Each ignored file becomes not installable, gets a text naming its
                        // identification attributes, and is counted as skipped under this message.
                        tmp.InstallationState = new InstallationState { IsInstallable = false, Message = Resources.PreBlockAmbiguitiesNonUniqueIdentificationAttributes };
                        tmp.Text = string.Format(Resources.PreBlockAmbiguitiesImportFilesWillBeIgnored, tmp.OnlineIdentificationAttributes.GetAttributeText);
                        result.IncrementSkippedFiles(tmp.InstallationState.Message);
                    }
                }
            }
        }

        /// <summary>
        /// In the first pass, each installable entry is checked in list order: first its identity
        /// against the entries seen before it, then, only if that passes, its installation state.
        /// Entries that pass both go into installableFiles.
        /// </summary>
        protected void ProcessConflicts(IList<FileSupplementBase> fileSupplements, PrepareImportResult result)
        {
            List<FileSupplementBase> processedFiles = new List<FileSupplementBase>();
            List<FileSupplementBase> installableFiles = new List<FileSupplementBase>();

            foreach (FileSupplementBase fileSupplement in fileSupplements)
            {
                if (fileSupplement.IsInstallable)
                {
                    bool result1 = VerifyPackageIdentity(processedFiles, fileSupplement, result);
                    if (result1)
                    {
                        result1 = VerifyPackageInstallationState(fileSupplement, result);
                    }

                    if (result1)
                    {
                        installableFiles.Add(fileSupplement);
                    }

                    // Every installable entry is added here whatever the outcome, so later files
                    // are compared against it; VerifyPackageIdentity ignores entries that are no
                    // longer installable.
                    processedFiles.Add(fileSupplement);
                }
            }

            // it must be done in a second round after all files are processed. Sometimes the "PackageSameNameFound" hint can be overwritten by "NewerFoundOrProcessed".
            foreach (FileSupplementBase fileSupplement in fileSupplements)
            {
                // An entry is counted only if it is still installable now, because a later newer
                // version may have disabled an entry that passed earlier.
                if (fileSupplement.IsInstallable && installableFiles.Contains(fileSupplement))
                {
                    result.IncrementInstallablePackages();
                }

                if (fileSupplement.IsInstallable && string.IsNullOrEmpty(fileSupplement.Text))
                {
                    // Entries that are still installable and have no message get the plain
                    // package-found text.
                    fileSupplement.Text = PrepareImportResource.PackageFound.FormatInvariant(GetPackageDisplayName(fileSupplement.Package.PackageManifest));
                }
            }

            // These two checks run last and mainly add warnings on top of the texts set above.
            VerifyOnlineIdentificationAttributes(fileSupplements);
            VerifyPackageNames(fileSupplements);
        }

        /// <summary>
        /// Compares the entry with every earlier installable entry that has the same manifest Id,
        /// and returns true for an entry without a package. Example with one earlier file of the
        /// same Id: earlier 2.0 against this 2.0 or this 1.0 disables this entry and returns false.
        /// Earlier 1.0 against this 2.0 disables the earlier entry, and the loop goes on to return
        /// true.
        /// </summary>
        private bool VerifyPackageIdentity(IEnumerable<FileSupplementBase> processedFiles,
                                           FileSupplementBase fileSupplement, PrepareImportResult result)
        {
            if (fileSupplement.Package == null)
            {
                return true;
            }

            foreach (FileSupplementBase processedFile in processedFiles)
            {
                if (processedFile.IsInstallable && processedFile.Package != null)
                {
                    if (processedFile.Package.PackageManifest.Id.Equals(fileSupplement.Package.PackageManifest.Id))
                    {
                        if (processedFile.Package.PackageManifest.Version ==
                            fileSupplement.Package.PackageManifest.Version)
                        {
                            fileSupplement.InstallationState = new InstallationState { IsInstallable = false };
                            fileSupplement.Text = string.Format(CultureInfo.InvariantCulture,
                                                                PrepareImportResource.PackageAlreadyFoundInFile,
                                                                GetPackageDisplayName(fileSupplement.Package.PackageManifest), processedFile.PackageFullName);
                            result.IncrementSkippedFiles(PrepareImportResource.SkipReasonDuplicate);
                            return false;
                        }

                        if (processedFile.Package.PackageManifest.Version >
                            fileSupplement.Package.PackageManifest.Version)
                        {
                            fileSupplement.InstallationState = new InstallationState { IsInstallable = false };
                            fileSupplement.Text = string.Format(CultureInfo.InvariantCulture,
                                                                PrepareImportResource
                                                                    .PackageNewerVersionFoundInFile,
                                                                GetPackageDisplayName(fileSupplement.Package.PackageManifest),
                                                                processedFile.Package.PackageManifest.Version,
                                                                processedFile.PackageFullName);
                            result.IncrementSkippedFiles(PrepareImportResource.SkipReasonDuplicate);
                            return false;
                        }

                        processedFile.InstallationState = new InstallationState { IsInstallable = false };
                        processedFile.Text = string.Format(CultureInfo.InvariantCulture,
                                                           PrepareImportResource.PackageNewerVersionFoundInFile,
                                                           GetPackageDisplayName(processedFile.Package.PackageManifest),
                                                           fileSupplement.Package.PackageManifest.Version,
                                                           fileSupplement.PackageFullName);
                        // Counted as a duplicate skip, even though this earlier entry may already
                        // have passed its own checks in an earlier round of the loop.
                        result.IncrementSkippedFiles(PrepareImportResource.SkipReasonDuplicate);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false for an entry without a package, so such entries never count as
        /// installable. Otherwise, the repository's InstallationState replaces the entry's state,
        /// and the result is read back through IsInstallable.
        /// </summary>
        private bool VerifyPackageInstallationState(FileSupplementBase fileSupplement, PrepareImportResult result)
        {
            if (fileSupplement.Package == null)
            {
                return false;
            }

            InstallationState state = ModuleRepository.GetInstallationState(fileSupplement.Package);
            fileSupplement.InstallationState = state;

            if (!state.IsInstallable)
            {
                // A specific message needs an installed package to name; without one, only the
                // skip count changes.
                if (state.InstalledPackage != null)
                {
                    PackageManifest packageManifest = fileSupplement.Package.PackageManifest;

                    // For a ProductName comparison, equal versions give the already-installed
                    // message; any other version gives the message that quotes the installed
                    // version.
                    if (state.PackageCompareType == PackageCompareType.ProductName)
                    {
                        if (packageManifest.Version == state.InstalledPackage.Version)
                        {
                            fileSupplement.Text = PrepareImportResource.PackageAlreadyInstalled.FormatInvariant(GetPackageDisplayName(packageManifest));
                        }
                        else
                        {
                            fileSupplement.Text = PrepareImportResource.PackageAlreadyInstalledNewerVersion.FormatInvariant(GetPackageDisplayName(packageManifest), state.InstalledPackage.Version);
                        }
                    }
                    else if (fileSupplement.InstallationState.PackageCompareType == PackageCompareType.OnlineIdentification)
                    {
                        fileSupplement.Text = PrepareImportResource.OnlineIdentificationAlreadyInstalled.FormatInvariant(GetPackageDisplayName(packageManifest), GetPackageDisplayName(state.InstalledPackage));
                    }
                }

                // Counted as already installed whether or not a message was set above.
                result.IncrementSkippedFiles(PrepareImportResource.SkipReasonAlreadyInstalled);
            }

            return fileSupplement.IsInstallable;
        }

        /// <summary>
        /// Groups installable entries that have online identification attributes by those
        /// attributes, relying on their equality as dictionary keys. Every member of a group of two
        /// or more is flagged ambiguous, has its text replaced, and gets a warning carrying the
        /// group size. For example, three files with equal attributes each get a warning with 3.
        /// </summary>
        private void VerifyOnlineIdentificationAttributes(IList<FileSupplementBase> fileSupplements)
        {
            Dictionary<IOnlineIdentificationAttributes, List<FileSupplementBase>> dict = new Dictionary
                                                                                            <IOnlineIdentificationAttributes, List<FileSupplementBase>>();
            foreach (var fileSupplement in fileSupplements)
            {
                if (fileSupplement.IsInstallable && fileSupplement.OnlineIdentificationAttributes != null)
                {
                    List<FileSupplementBase> list;
                    if (!dict.ContainsKey(fileSupplement.OnlineIdentificationAttributes))
                    {
                        list = new List<FileSupplementBase>();
                        dict.Add(fileSupplement.OnlineIdentificationAttributes, list);
                    }
                    else
                    {
                        list = dict[fileSupplement.OnlineIdentificationAttributes];
                    }

                    list.Add(fileSupplement);
                }
            }

            foreach (var keyValuePair in dict)
            {
                if (keyValuePair.Value.Count > 1)
                {
                    foreach (var fileSupplement in keyValuePair.Value)
                    {
                        fileSupplement.IsAmbiguous = true;
                        fileSupplement.Text = PrepareImportResource.OnlineIdentificationFoundInFile.FormatInvariant(GetPackageDisplayName(fileSupplement.Package.PackageManifest));
                        fileSupplement.AddWarning(PrepareImportResource.WarningAmbiguousPackage.FormatInvariant(keyValuePair.Value.Count));
                    }
                }
            }
        }

        /// <summary>
        /// Warns about display name clashes, skipping entries whose manifest Content appears in
        /// modulesToIgnore. A clash with an installed package needs the same Content and the same
        /// display name; a clash among imported files only needs the same display name, whatever
        /// the Content.
        /// </summary>
        private void VerifyPackageNames(IList<FileSupplementBase> fileSupplements)
        {
            List<string> modulesToIgnore = new List<string>
            {
                "ApplicationTemplate",
                "EncoderDescription",
                "Firmware",
                "Help",
                "DeviceDescription",
                "DeviceModuleDescription",
                "MotorDescription",
                "Libraries",
                "FASTProfile",
                "EngineeringToolsEnvironment"
            };

            var installedPackageDic = ModuleRepository.GetInstalledPackagesDictionary(false);

            // Maps each Content value to the display names of installed packages with that
            // Content; for example, two installed manifests sharing one Content give one key with
            // two names.
            Dictionary<string, List<string>> installedPackages = new Dictionary<string, List<string>>();
            foreach (var packageManifest in installedPackageDic.PackageManifests)
            {
                if (!installedPackages.ContainsKey(packageManifest.Content))
                {
                    installedPackages.Add(packageManifest.Content, new List<string>());
                }

                installedPackages[packageManifest.Content].Add(GetPackageDisplayName(packageManifest));
            }

            Dictionary<string, List<FileSupplementBase>> importPackages = new Dictionary<string, List<FileSupplementBase>>();
            foreach (var fileSupplement in fileSupplements)
            {
                if (fileSupplement.IsInstallable && fileSupplement.Package != null)
                {
                    PackageManifest packageManifest = fileSupplement.Package.PackageManifest;
                    if (!modulesToIgnore.Contains(packageManifest.Content))
                    {
                        string currentName = GetPackageDisplayName(packageManifest);
                        if (installedPackages.ContainsKey(packageManifest.Content) && installedPackages[packageManifest.Content].Contains(currentName))
                        {
                            // Existing text, such as the ambiguity message, is kept; the warning
                            // is added in every case.
                            if (string.IsNullOrEmpty(fileSupplement.Text))
                            {
                                fileSupplement.Text = PrepareImportResource.PackageSameNameFound.FormatInvariant(GetPackageDisplayName(packageManifest));
                            }

                            fileSupplement.AddWarning(PrepareImportResource.WarningPackageSameNameInstalled);
                        }

                        if (!importPackages.ContainsKey(currentName))
                        {
                            importPackages.Add(currentName, new List<FileSupplementBase>());
                        }

                        importPackages[currentName].Add(fileSupplement);
                    }
                }
            }

            foreach (var package in importPackages)
            {
                // Only a display name shared by two or more imported entries adds the same-name
                // warning, and then it goes to each of them.
                if (package.Value.Count > 1)
                {
                    foreach (var fileSupplement in package.Value)
                    {
                        if (string.IsNullOrEmpty(fileSupplement.Text))
                        {
                            fileSupplement.Text = PrepareImportResource.PackageSameNameFound.FormatInvariant(GetPackageDisplayName(fileSupplement.Package.PackageManifest));
                        }

                        fileSupplement.AddWarning(PrepareImportResource.WarningPackageSameNameFound);
                    }
                }
            }
        }

        /// <summary>
        /// Display names come from the module repository, so every message and name comparison in
        /// this class uses the repository's rendering of the manifest.
        /// </summary>
        private string GetPackageDisplayName(Lanrovel.Engineering.Lpk.Manifest.PackageManifest packageManifest)
        {
            return ModuleRepository.GetDisplayName(packageManifest);
        }
    }
}
