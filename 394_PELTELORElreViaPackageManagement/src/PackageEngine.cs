/*
 * Loads packages from an archive, an extracted folder or a downloaded manifest, and builds
 * installation contexts for them. Install, SimulateInstall, Uninstall, AddProfile and
 * ExecutePostInstallActions each wrap the context in an Installer or Uninstaller with an item
 * executor and a package database; the database is opened for that call and disposed when it ends.
 * Queries about installed packages open an EffectivePackageDatabase, look up an installation key
 * by id and version, and read the recorded data under that key; a null key means not installed. An
 * installed package is rebuilt by extracting the archive copy the database keeps. The only state
 * kept between calls is the log name of the last install or uninstall.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>
    /// The package engine: loads packages from their archives or folders, installs and uninstalls them
    /// through the installer and uninstaller, and answers what the package database knows about the
    /// installed packages.
    /// </summary>
    [TypeGuid("{0B1C6A4E-6D2F-4C55-9E3B-7A2F1D8C4E90}")]
    internal class PackageEngine : IPackageEngine16, IPackageEngineWithID2Support
    {
        /// <summary>
        /// Name of the manifest entry at the root of an archive, and of the manifest file in an
        /// extracted or download folder; every loader here looks for it under this exact name.
        /// </summary>
        private const string MANIFEST_FILE = "package.manifest";

        /// <summary>
        /// Set from context.Log after each Install or Uninstall, whether or not it succeeded; null
        /// until one of them has run. Both log-name properties return it.
        /// </summary>
        private string _stLogFileName;

        #region Loading packages

        /// <summary>
        /// Each call extracts into a new folder, so loading the same archive twice gives two
        /// independent copies on disk. The package is then built from the extracted manifest, with
        /// that folder as its base directory.
        /// </summary>
        public IPackage LoadCompressedPackage(Stream stream)
        {
            // The archive is extracted into a folder of its own, which becomes the package's base
            // directory; its files are read from there while the package is installed.
            string stFolder = LongPath.Combine(LongPath.Combine(System.IO.Path.GetTempPath(), "Packages"), Guid.NewGuid().ToString("N"));
            LongPathDirectory.CreateDirectory(stFolder, true, false);
            using (var archive = new AuthZipArchive(stream, ZipArchiveMode.Read, true))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    string stTarget = LongPath.Combine(stFolder, entry.FullName);
                    // Names ending in '/' are folder entries with no content. They are skipped, so
                    // an empty folder in the archive is not recreated; folders that hold files are
                    // created when their files are written.
                    if (entry.FullName.EndsWith("/"))
                        continue;
                    // The parent folder is created for every file, because a file entry may come
                    // before its folder entry or have none at all.
                    LongPathDirectory.CreateDirectory(LongPath.GetDirectoryName(stTarget), true, false);
                    // FileMode.Create truncates a file already at the target, so the file holds
                    // exactly the entry's bytes.
                    using (Stream input = entry.Open())
                    using (Stream output = LongPathFile.Open(stTarget, FileMode.Create, FileAccess.Write, FileShare.None))
                        input.CopyTo(output);
                }
            }
            // The manifest is read from the extracted copy, not from the archive, and must be at
            // the archive's root; there is no other place it is looked for.
            using (Stream manifest = LongPathFile.Open(LongPath.Combine(stFolder, MANIFEST_FILE), FileMode.Open, FileAccess.Read, FileShare.Read))
                return LoadExtractedPackage(manifest, stFolder);
        }

        public IPackage LoadExtractedPackage(Stream stream, string stBaseDir)
        {
            // Builds the package from the manifest's root element with the given base directory.
            // True is passed here, on the path used by LoadCompressedPackage; the inspection and
            // manifest-download loaders pass false.
            return new Package(LoadManifestDocument(stream).DocumentElement, stBaseDir, true);
        }

        public IPackage LoadCompressedPackageForInspection(Stream compressedStream)
        {
            // False is passed for bLeaveOpen, so the caller's stream is not left open.
            return LoadCompressedPackageForInspection(compressedStream, false);
        }

        /// <summary>
        /// Reads only the manifest of the archive: the package can be looked at, but not installed.
        /// </summary>
        public IPackage LoadCompressedPackageForInspection(Stream compressedStream, bool bLeaveOpen)
        {
            // Only the manifest entry is read and nothing is extracted, so the package gets an
            // empty base directory.
            using (var archive = new AuthZipArchive(compressedStream, ZipArchiveMode.Read, bLeaveOpen))
            using (Stream manifest = archive.GetEntry(MANIFEST_FILE).Open())
                return new Package(LoadManifestDocument(manifest).DocumentElement, string.Empty, false);
        }

        /// <summary>
        /// Loads the manifest that an update server offers (a URL or a file path) into the folder.
        /// </summary>
        internal IPackage LoadPackageFromManifest(string stManifestUrl, string stFolder)
        {
            // The manifest is saved into the given folder, which becomes the package's base
            // directory; WebClient.DownloadFile overwrites a manifest already saved there.
            string stManifestFile = LongPath.Combine(stFolder, MANIFEST_FILE);
            using (var client = new WebClient())
                client.DownloadFile(stManifestUrl, stManifestFile);
            using (Stream manifest = LongPathFile.Open(stManifestFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                return new Package(LoadManifestDocument(manifest).DocumentElement, stFolder, false);
        }

        /// <summary>
        /// Unlike LoadCompressedPackageForInspection, this returns only the parsed manifest, not a
        /// package; bLeaveOpen decides whether the caller's stream stays usable.
        /// </summary>
        public IPackageManifest LoadManifestFromCompressedPackage(Stream compressedStream, bool bLeaveOpen)
        {
            using (var archive = new AuthZipArchive(compressedStream, ZipArchiveMode.Read, bLeaveOpen))
            using (Stream manifest = archive.GetEntry(MANIFEST_FILE).Open())
                return PackageManifest.Create(manifest);
        }

        public IPackageManifest LoadManifestFromExtractedPackage(string manifestPath)
        {
            using (Stream manifest = LongPathFile.Open(manifestPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                return PackageManifest.Create(manifest);
        }

        /// <summary>
        /// Loads the whole manifest into a DOM, and callers use its DocumentElement. Malformed XML
        /// makes XmlDocument.Load throw an XmlException; no caller here catches it.
        /// </summary>
        private static XmlDocument LoadManifestDocument(Stream stream)
        {
            var doc = new XmlDocument();
            doc.Load(stream);
            return doc;
        }

        #endregion

        #region Contexts

        /// <summary>
        /// With no other arguments, the context is an Internal installation that is shown in the UI
        /// and has no package path.
        /// </summary>
        public IPackageInstallationContext CreateContext(IPackage package)
        {
            return new PackageInstallationContext(package, InstallationMode.Internal, false);
        }

        public IPackageInstallationContext CreateContext(IPackage package, InstallationMode mode, bool bHideInUI)
        {
            return new PackageInstallationContext(package, mode, bHideInUI);
        }

        public IPackageInstallationContext CreateContext(IPackage package, InstallationMode mode, bool bHideInUI, string packagePath)
        {
            return new PackageInstallationContext(package, mode, bHideInUI, packagePath);
        }

        public IPackageInstallationContext CreateContext(IPackage package, string packagePath)
        {
            return new PackageInstallationContext(package, InstallationMode.Internal, false, packagePath);
        }

        public IPackageInstallationContext CreateContext(IPackage package, InstallationMode mode, bool bHideInUI, string packagePath, string userEnvironmentVariableFile)
        {
            // The null fills a constructor slot between the package path and the
            // environment-variable file; none of these overloads sets that slot.
            return new PackageInstallationContext(package, mode, bHideInUI, packagePath, null, userEnvironmentVariableFile);
        }

        #endregion

        #region Installed packages

        public IPackageInstallationInfo[] GetInstalledPackages()
        {
            return GetInstalledPackages(null);
        }

        public IPackageInstallationInfo[] GetInstalledPackages(string rootFolder)
        {
            // Maps every installation key to its info. ToArray runs inside the using block, so all
            // infos are read while the database is still open.
            using (var database = new EffectivePackageDatabase(rootFolder))
                return database.GetInstallationKeys().Select(database.GetInstallationInfo).ToArray();
        }

        public IPackageInstallationInfo GetPackageInstallationInfo(Guid id, Version version)
        {
            using (var database = new EffectivePackageDatabase())
            {
                // A null key means this id and version are not installed; the method then returns
                // null instead of throwing.
                string stKey = database.GetInstallationKey(id, version);
                return stKey == null ? null : database.GetInstallationInfo(stKey);
            }
        }

        public IPackageInstallationInfo GetLastInstalledStorePackage()
        {
            using (var database = new EffectivePackageDatabase())
            {
                // Null when the database records no store installation.
                string stKey = database.GetLastInstalledStoreInstallationKey();
                return stKey == null ? null : database.GetInstallationInfo(stKey);
            }
        }

        public bool IsPackageInstalled(Guid id, Version version)
        {
            using (var database = new EffectivePackageDatabase())
                return database.GetInstallationKey(id, version) != null;
        }

        /// <summary>
        /// Same lookup as the Guid overload, but by the string identifier through the database's
        /// string-key overload.
        /// </summary>
        public bool IsPackageInstalled(string id2, Version version)
        {
            using (var database = new EffectivePackageDatabase())
                return database.GetInstallationKey(id2, version) != null;
        }

        public IPackageInstallationContext GetInstalledPackage(Guid id, Version version)
        {
            return GetInstalledPackage(id, version, null);
        }

        public IPackageInstallationContext GetInstalledPackage(string id, Version version)
        {
            using (var database = new EffectivePackageDatabase())
            {
                // Unlike the Guid overloads, this one always uses the default database and no root
                // folder.
                string stKey = database.GetInstallationKey(id, version);
                return stKey == null ? null : GetInstalledPackage(database, stKey, null);
            }
        }

        /// <summary>
        /// The context of an installed package, rebuilt from the copy of the package that the database
        /// keeps and from the selections recorded at its installation; null where it is not installed.
        /// </summary>
        public IPackageInstallationContext GetInstalledPackage(Guid id, Version version, string rootFolder)
        {
            using (var database = new EffectivePackageDatabase(rootFolder))
            {
                string stKey = database.GetInstallationKey(id, version);
                return stKey == null ? null : GetInstalledPackage(database, stKey, rootFolder);
            }
        }

        /// <summary>
        /// Extracts the stored archive again into a new temporary folder through
        /// LoadCompressedPackage. It then restores the choices recorded under the key: the hide
        /// flag, selected components, target profiles, target directories, the installation
        /// timestamp, the key itself, and the Install log (empty text if there is none).
        /// </summary>
        private IPackageInstallationContext GetInstalledPackage(EffectivePackageDatabase database, string stKey, string rootFolder)
        {
            // Path of the archive copy that the database kept for this key when the package was
            // installed.
            string stPackageFile = database.GetPackageFile(stKey);
            IPackage package;
            using (Stream stream = LongPathFile.Open(stPackageFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                package = LoadCompressedPackage(stream);
            // The cast to Package holds because LoadCompressedPackage always builds a Package; its
            // BaseDirectory is the fresh extraction folder.
            return new PackageInstallationContext(package, database.GetHideInUI(stKey), database.GetSelectedComponentIds(stKey),
                database.GetSelectedTargetProfiles(stKey), database.GetTargetDirectories(stKey), database.GetInstallationInfo(stKey).Timestamp,
                stKey, database.GetLog(stKey, "Install") ?? string.Empty, ((Package)package).BaseDirectory, rootFolder);
        }

        /// <summary>
        /// The installed packages that reference the package and would lose it by its deletion.
        /// </summary>
        public IEnumerable<IPackageInstallationContext> GetContextsAffectedByDeletion(IPackageInstallationContext context)
        {
            // Packages that implement IPackage8 are searched by Id2. Others fall back to the
            // Guid's default text, which has hyphens and no braces.
            string stId2 = (context.Package as IPackage8)?.Id2 ?? context.Package.Id.ToString();
            using (var database = new EffectivePackageDatabase())
            {
                // ToList builds every context before the using block disposes the database; a lazy
                // sequence would read a closed database. Keys are turned into text because
                // GetInstalledPackage takes the key as a string.
                return database.GetReferencingPackageKeys(stId2, context.Package.Version)
                    .Select(nKey => GetInstalledPackage(database, nKey.ToString(), null)).ToList();
            }
        }

        public IEnumerable<IPackageInstallationContext> GetReferencedContextsForInstallation(IPackageInstallationContext context)
        {
            // The context's own package path is the search folder. A context that does not
            // implement IPackageInstallationContext6 gives null, and the result is then an empty
            // list.
            return GetReferencedContextsForInstallation(context, (context as IPackageInstallationContext6)?.PackagePath);
        }

        /// <summary>
        /// The packages that the package references and that are not installed yet, found as package
        /// archives in the search folder.
        /// </summary>
        public IEnumerable<IPackageInstallationContext> GetReferencedContextsForInstallation(IPackageInstallationContext context, string stSearchDir)
        {
            var result = new List<IPackageInstallationContext>();
            IEnumerable<IReferenceInformation> references = (context.Package as IPackage8)?.ReferencedPackages;
            // Empty when the package does not implement IPackage8, has no references, or the
            // search folder is missing.
            if (references == null || string.IsNullOrEmpty(stSearchDir) || !LongPathDirectory.Exists(stSearchDir))
                return result;
            // Each reference is resolved on its own. A reference that has no matching archive adds
            // nothing, and the others are still resolved.
            foreach (IReferenceInformation reference in references)
            {
                // A database is opened for each reference and closed before the folder is
                // searched, so it is not held open while archives are extracted.
                using (var database = new EffectivePackageDatabase())
                {
                    // The reference is skipped when any installed version of its id satisfies its
                    // version constraint.
                    Version installed = reference.VersionConstraint.FindVersionFast(database.GetInstalledVersions(reference.Id));
                    if (installed != null)
                        continue;
                }
                // Only top-level *.package files are tried, in the order GetFiles returns them.
                // Because of the break below, the first match wins, so two archives that both
                // fulfil the reference give only one context.
                foreach (string stFile in LongPathDirectory.GetFiles(stSearchDir, "*.package", SearchOption.TopDirectoryOnly))
                {
                    IPackageManifest manifest;
                    using (Stream stream = LongPathFile.Open(stFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                        manifest = LoadManifestFromCompressedPackage(stream, false);
                    // Candidates are checked by their manifest alone, so archives that do not
                    // match are never extracted.
                    if (!manifest.FulfillsConstraint(reference.Id, reference.VersionConstraint))
                        continue;
                    // The archive is opened again because the first stream is already closed. The
                    // new context records the archive's path as its package path.
                    using (Stream stream = LongPathFile.Open(stFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                        result.Add(CreateContext(LoadCompressedPackage(stream), stFile));
                    break;
                }
            }
            return result;
        }

        public bool NewerVersionBlocksInstallation(IPackage package)
        {
            using (var database = new EffectivePackageDatabase())
                return database.GetInstalledVersions(package.Id).Any(v => v > package.Version);
        }

        #endregion

        #region Installing and uninstalling

        public bool Install(IPackageInstallationContext context)
        {
            return Install(context, false, false);
        }

        public bool Install(IPackageInstallationContext context, bool bSuppressReferenceInstallation)
        {
            return Install(context, bSuppressReferenceInstallation, false);
        }

        /// <summary>
        /// Installs the referenced packages first (unless suppressed), then the package; plug-ins that
        /// were deferred are installed at the end unless that is suppressed too.
        /// </summary>
        public bool Install(IPackageInstallationContext context, bool bSuppressReferenceInstallation, bool bSuppressCompleteDeferredInstallation)
        {
            // References are installed first, recursively with their own references. The first
            // reference that fails stops everything and returns false, and the package itself is
            // not installed.
            if (!bSuppressReferenceInstallation)
            {
                foreach (IPackageInstallationContext referenced in GetReferencedContextsForInstallation(context))
                {
                    // Referenced packages are installed with their typical component selection,
                    // not with a selection the caller made.
                    referenced.SelectTypical();
                    // Passing true for deferred completion keeps deferred plug-ins pending, so the
                    // outermost call completes them once, after all packages are installed.
                    if (!Install(referenced, false, true))
                        return false;
                }
            }
            bool bSuccess;
            using (var database = new EffectivePackageDatabase())
            {
                // The cast requires a context made by this engine; any other
                // IPackageInstallationContext implementation throws InvalidCastException.
                var installer = new Installer((PackageInstallationContext)context, new ItemExecutor(), database);
                bSuccess = installer.Execute("Install");
            }
            // The log name is kept even when the installer reports failure.
            _stLogFileName = context.Log;
            if (!bSuppressCompleteDeferredInstallation)
                ComponentManager.Singleton.CompleteDeferredPlugInInstallations(new List<Exception>());
            return bSuccess;
        }

        /// <summary>
        /// Runs against a simulating database and executor, so no target is changed. References are
        /// not installed, no log name is kept and no deferred plug-ins are completed.
        /// </summary>
        public bool SimulateInstall(IPackageInstallationContext context)
        {
            using (var database = new SimulatingPackageDatabase())
                return new Installer((PackageInstallationContext)context, new SimulatingItemExecutor(), database).Execute("Simulate");
        }

        public void Uninstall(IPackageInstallationContext context)
        {
            Uninstall(context, false, null);
        }

        public void Uninstall(IPackageInstallationContext context, bool bSuppressReferenceInstallation)
        {
            Uninstall(context, bSuppressReferenceInstallation, null);
        }

        public void Uninstall(IPackageInstallationContext context, bool bSuppressReferenceInstallation, string rootFolder)
        {
            // Only the given package is uninstalled, and no success value is returned; rootFolder
            // chooses which database records the removal.
            using (var database = new EffectivePackageDatabase(rootFolder))
            {
                new Uninstaller((PackageInstallationContext)context, new ItemExecutor(), database).Execute("Uninstall");
            }
            _stLogFileName = context.Log;
        }

        public bool AddProfile(IPackageInstallationContext context, string profile)
        {
            // Runs through the installer with "AddProfile" as the action name in the log.
            using (var database = new EffectivePackageDatabase())
                return new Installer((PackageInstallationContext)context, new ItemExecutor(), database).AddProfile("AddProfile", profile);
        }

        public bool AddProfile(IPackageInstallationContext context, string profile, string blackListFile)
        {
            // Short-circuits: any matching blacklist entry refuses with false, whether or not it
            // is marked "prevent", and the profile is then not added.
            return !PackageIsInBlacklist(context.Package.Id, context.Package.Version, blackListFile) && AddProfile(context, profile);
        }

        public bool ExecutePostInstallActions(IPackageInstallationContext context)
        {
            using (var database = new EffectivePackageDatabase())
                return new Installer((PackageInstallationContext)context, new ItemExecutor(), database).ExecutePostInstallActions("PostInstall");
        }

        /// <summary>
        /// User account control is Windows' (from Vista on); elsewhere nothing is elevated.
        /// </summary>
        public bool SupportsUAC()
        {
            // The major version must be 6 or more, so 6.1 passes and 5.1 does not; non-NT
            // platforms always give false.
            return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6;
        }

        public bool DoesPackageDBRequireElevation()
        {
            using (var database = new EffectivePackageDatabase())
                return database.DoesRequireElevation();
        }

        public bool UACAwareInstall(IPackageInstallationContext context, string packageFile)
        {
            return UACAwareInstall(context, packageFile, false);
        }

        /// <summary>
        /// Without user account control every installation runs in this process.
        /// </summary>
        public bool UACAwareInstall(IPackageInstallationContext context, string packageFile, bool bSuppressReferenceInstallation)
        {
            // Elevation is never obtained here. When UAC applies and either the database or a
            // selected component needs it, the method throws instead of installing; otherwise it
            // installs through Install, which also completes deferred plug-ins.
            if (SupportsUAC() && (DoesPackageDBRequireElevation() || RequiresElevation(context)))
                throw new NotSupportedException("The installation of " + packageFile + " requires elevation.");
            return Install(context, bSuppressReferenceInstallation);
        }

        private static bool RequiresElevation(IPackageInstallationContext context)
        {
            // A context that does not implement IPackageInstallationContext4 cannot report
            // elevation needs and counts as not needing it. Only selected components are checked,
            // at any depth of the tree.
            var context4 = context as IPackageInstallationContext4;
            return context4 != null && AllComponents(context.Package.Components).Any(c => context.IsComponentSelected(c.Id) && context4.DoesComponentRequireElevation(c.Id));
        }

        private static IEnumerable<IComponent> AllComponents(IEnumerable<IComponent> components)
        {
            // Flattens the component tree depth-first, each parent before its children; a null
            // list at any level counts as empty. For example, A with children B and C, where B has
            // child D, gives A, B, D, C.
            return (components ?? new IComponent[0]).SelectMany(c => new[] { c }.Concat(AllComponents(c.ChildComponents)));
        }

        public void UACAwareUninstall(IPackageInstallationContext context)
        {
            UACAwareUninstall(context, false);
        }

        public void UACAwareUninstall(IPackageInstallationContext context, bool bSuppressReferenceInstallation)
        {
            // Same check as UACAwareInstall; here the message names the package by its Guid.
            if (SupportsUAC() && (DoesPackageDBRequireElevation() || RequiresElevation(context)))
                throw new NotSupportedException("The uninstallation of " + context.Package.Id + " requires elevation.");
            Uninstall(context, bSuppressReferenceInstallation);
        }

        /// <summary>The log of the last installation or uninstallation.</summary>
        public string LogFileName => _stLogFileName;

        /// <summary>
        /// Returns the same name as LogFileName.
        /// </summary>
        public string UserLogFileName => _stLogFileName;

        #endregion

        #region Blacklist

        public bool PackageIsInBlacklist(Guid guid, Version version, out bool bPreventInstallation)
        {
            // Uses PackageBlacklist.txt in the Settings folder under the component manager's root
            // folder.
            return PackageIsInBlacklist(guid, version, LongPath.Combine(LongPath.Combine(ComponentManager.Singleton.RootFolder, "Settings"), "PackageBlacklist.txt"), out bPreventInstallation);
        }

        public bool PackageIsInBlacklist(Guid guid, Version version, string blackListFile)
        {
            bool bPreventInstallation;
            return PackageIsInBlacklist(guid, version, blackListFile, out bPreventInstallation);
        }

        /// <summary>
        /// The blacklist file has one entry a line: the package's guid, the version below which the
        /// package is blacklisted, and optionally "prevent" where such a package must not be installed.
        /// </summary>
        private static bool PackageIsInBlacklist(Guid guid, Version version, string blackListFile, out bool bPreventInstallation)
        {
            bPreventInstallation = false;
            // A missing or empty file name means nothing is blacklisted, and the prevent flag
            // stays false.
            if (string.IsNullOrEmpty(blackListFile) || !LongPathFile.Exists(blackListFile))
                return false;
            foreach (string stLine in File.ReadAllLines(blackListFile))
            {
                // Fields may be separated by spaces, tabs or semicolons, and a run of separators
                // counts as one. Lines with fewer than two fields, such as empty lines, are
                // skipped.
                string[] parts = stLine.Split(new[] { ' ', '\t', ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 2)
                    continue;
                // Guid or version text that cannot be parsed makes its constructor throw, and the
                // exception reaches the caller. Only a third field of exactly "prevent" sets the
                // flag; fields after the third are ignored.
                var entry = new BlackListEntry<Guid>(new Guid(parts[0]), new Version(parts[1]), parts.Length > 2 && parts[2] == "prevent");
                if (entry.Key == guid && version < entry.VersionOlderThan)
                {
                    bPreventInstallation = entry.PreventInstallation;
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Updates

        public void AutomaticUpdateSearch(bool enabled)
        {
            // Starts or stops the timer of the shared UpdateManager, which searches for updates
            // periodically.
            if (enabled)
                UpdateManager.Instance().StartTimer();
            else
                UpdateManager.Instance().StopTimer();
        }

        public IDictionary<string, IUpdateInfo> SearchForNewPackageUpdates()
        {
            return UpdateManager.Instance().SearchForNewPackageUpdates();
        }

        public IAsyncResult BeginSearchForNewPackageUpdates()
        {
            // BeginSearchForNewPackageUpdates and EndSearchForNewPackageUpdates form an
            // IAsyncResult pair: pass the result of the Begin call to the End call to get the
            // updates.
            return UpdateManager.Instance().BeginSearchForNewPackageUpdates();
        }

        public IDictionary<string, IUpdateInfo> EndSearchForNewPackageUpdates(IAsyncResult result)
        {
            return UpdateManager.Instance().EndSearchForNewPackageUpdates(result);
        }

        #endregion

        #region Import from another installation

        public IEnumerable<IPackageImportContext> GetPackagesForImport(string stRootPathSource)
        {
            // The packages of the other installation that this one has not installed yet.
            IPackageInstallationInfo[] installed = GetInstalledPackages();
            // Only infos that implement IPackageInstallationInfo5 are offered, each marked
            // ImportStatus.Ok. A package counts as present only when both id and version match, so
            // another version of an installed package is still offered.
            return GetInstalledPackages(stRootPathSource).OfType<IPackageInstallationInfo5>()
                .Where(info => !installed.Any(i => i.Id == info.Id && i.Version == info.Version))
                .Select(info => new PackageImportContext(info, ImportStatus.Ok, null)).ToList<IPackageImportContext>();
        }

        public IEnumerable<int> GetSelectedComponentsFromSource(string stRootPathSource, IPackageInstallationContext context)
        {
            using (var database = new EffectivePackageDatabase(stRootPathSource))
            {
                string stKey = database.GetInstallationKey(context.Package.Id, context.Package.Version);
                // Reads from the source installation's database; returns an empty array when the
                // package is not installed there.
                return stKey == null ? new int[0] : database.GetSelectedComponentIds(stKey);
            }
        }

        public IDictionary<int, string> GetTargetDirectoryDefinitionsFromSource(string stRootPathSource, IPackageInstallationContext context)
        {
            using (var database = new EffectivePackageDatabase(stRootPathSource))
            {
                string stKey = database.GetInstallationKey(context.Package.Id, context.Package.Version);
                // Returns an empty dictionary when the package is not installed in the source.
                return stKey == null ? new Dictionary<int, string>() : database.GetTargetDirectories(stKey);
            }
        }

        #endregion

        #region Archives and signatures

        public bool CreatePackageArchive(string packageDirectory, string targetFile)
        {
            // Only zips the folder and returns ZipUtil's result; signing is a separate step in
            // SignPackageFile.
            return ZipUtil.ZipDirectory(packageDirectory, targetFile, true);
        }

        public void SignPackageFile(string stUnsignedPath, string stSignedPath, X509Certificate2 certWithPrivateKey)
        {
            SignPackageFile(stUnsignedPath, stSignedPath, certWithPrivateKey, null);
        }

        /// <summary>
        /// Writes the entries of the unsigned archive into a signed one.
        /// </summary>
        public void SignPackageFile(string stUnsignedPath, string stSignedPath, X509Certificate2 certWithPrivateKey, string stTsaTimestampServiceUrl)
        {
            // The target file is created or truncated. The certificate must carry a private key,
            // and a null timestamp-service URL, as the shorter overload passes, is handed to
            // AuthZipArchive unchanged.
            using (Stream input = LongPathFile.Open(stUnsignedPath, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var unsigned = new ZipArchive(input, ZipArchiveMode.Read))
            using (Stream output = LongPathFile.Open(stSignedPath, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
            using (var signed = new AuthZipArchive(output, ZipArchiveMode.Create, false, stTsaTimestampServiceUrl) { Certificate = certWithPrivateKey })
            {
                // Entries are copied by name and content only; CreateEntry gives each copy the
                // current time as its last-write time.
                foreach (ZipArchiveEntry entry in unsigned.Entries)
                {
                    using (Stream from = entry.Open())
                    using (Stream to = signed.CreateEntry(entry.FullName).Open())
                        from.CopyTo(to);
                }
            }
        }

        public SignatureVerificationStates VerifyPackageFile(string stPath, out X509Certificate2 certificate, out DateTime tsaTimeStamp, out X509Certificate2 tsaCertificate)
        {
            using (Stream stream = LongPathFile.Open(stPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                return VerifyPackageFile(stream, out certificate, out tsaTimeStamp, out tsaCertificate);
        }

        public SignatureVerificationStates VerifyPackageFile(Stream stream, out X509Certificate2 certificate, out DateTime tsaTimeStamp, out X509Certificate2 tsaCertificate)
        {
            // The outputs are set first so every return path leaves them defined: null
            // certificates and DateTime.MinValue unless a verifiable archive fills them.
            certificate = null;
            tsaTimeStamp = DateTime.MinValue;
            tsaCertificate = null;
            AuthZipArchive archive;
            try
            {
                // Opening the archive runs the verification. A verification exception means the
                // archive is signed but failed verification, so it is reported as Signed without
                // Verified, and the outputs stay empty.
                archive = new AuthZipArchive(stream, ZipArchiveMode.Read, true);
            }
            catch (ArchiveSignatureVerificationException)
            {
                return SignatureVerificationStates.Signed;
            }
            using (archive)
            {
                // An archive that cannot be verified is reported as unsigned.
                if (!archive.SupportsVerification)
                    return SignatureVerificationStates.Unsigned;
                certificate = archive.Certificate;
                tsaTimeStamp = archive.Timestamp;
                tsaCertificate = archive.TSACertificate;
                // The states are flags combined with |=. For example, a verified package whose
                // signature has expired and is self-signed gives Signed | Verified | Expired |
                // SelfSigned.
                SignatureVerificationStates state = SignatureVerificationStates.Signed;
                if (archive.IsVerified)
                    state |= SignatureVerificationStates.Verified;
                // A null VerificationState is treated as Undefined.
                EAuthZipArchiveVerificationState verification = archive.VerificationState?.State ?? EAuthZipArchiveVerificationState.Undefined;
                if ((verification & EAuthZipArchiveVerificationState.Expired) != 0)
                    state |= SignatureVerificationStates.Expired;
                if ((verification & EAuthZipArchiveVerificationState.SelfSigned) != 0)
                    state |= SignatureVerificationStates.SelfSigned;
                return state;
            }
        }

        public SignatureVerificationStates VerifyInstalledPackage(Guid id, Version version, out X509Certificate2 certificate, out DateTime tsaTimeStamp, out X509Certificate2 tsaCertificate)
        {
            using (var database = new EffectivePackageDatabase())
            {
                string stKey = database.GetInstallationKey(id, version);
                // Unlike the lookup methods, a package that is not installed makes this throw
                // ArgumentException instead of returning null.
                if (stKey == null)
                    throw new ArgumentException("The package " + id + " " + version + " is not installed.");
                return VerifyPackageFile(database.GetPackageFile(stKey), out certificate, out tsaTimeStamp, out tsaCertificate);
            }
        }

        public IPackageSignatureData GetPackageSignatureInfo(Guid id, Version version)
        {
            X509Certificate2 certificate;
            DateTime tsaTimeStamp;
            X509Certificate2 tsaCertificate;
            SignatureVerificationStates state = VerifyInstalledPackage(id, version, out certificate, out tsaTimeStamp, out tsaCertificate);
            // The "as" cast yields null when the created object does not implement
            // IPackageSignatureData.
            return new AcceptedPackageSignatureService().Create(id, version, state, certificate, tsaTimeStamp, tsaCertificate) as IPackageSignatureData;
        }

        public IAcceptedPackageSignature[] GetSignatureVerificationInfos(IPackageSignatureData[] data)
        {
            var service = new AcceptedPackageSignatureService();
            // Every entry is given the state Signed. Certificates are rebuilt from their raw data,
            // and stay null where the data holds none.
            return data.Select(d => service.Create(d.Id, d.Version, SignatureVerificationStates.Signed,
                d.GetCertificate() == null ? null : new X509Certificate2(d.GetCertificate()), d.TSATimestamp,
                d.GetTSACertificate() == null ? null : new X509Certificate2(d.GetTSACertificate()))).ToArray();
        }

        #endregion

        #region The package designer (no longer part of the package manager)

        public string CreatePackageWizardWorkingDir(Guid packageId)
        {
            throw new NotSupportedException("The package designer is no longer part of the package manager.");
        }

        public IPackageDesignContext CreatePackageDesignContext()
        {
            throw new NotSupportedException("The package designer is no longer part of the package manager.");
        }

        public void CreatePackageManifest(IPackage4 package)
        {
            throw new NotSupportedException("The package designer is no longer part of the package manager.");
        }

        #endregion
    }
}
