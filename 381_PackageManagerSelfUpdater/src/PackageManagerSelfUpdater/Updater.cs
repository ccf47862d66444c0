/*
 * Installs a zipped update package into an existing installation through a component-manager
 * proxy. The constructor connects to the installation and builds its plug-in cache. CheckSignature
 * validates the archive's certificate. GetPackageInfo reads the single manifest into four lists
 * and unpacks the archive into the temp folder. Install then copies files, installs plug-in
 * binaries and plug-ins, and rewrites profile version constraints from those lists. The proxy in
 * _componentManager is shared by every step and is replaced while additional profile folders are
 * processed. Every manifest source path is resolved through CombineWithin so it stays under the
 * temp folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.XPath;

namespace PackageManagerSelfUpdater
{
    internal sealed class Updater
    {
        /// <summary>
        /// Accepted certificate common names; CheckSignature compares the signer against both,
        /// ignoring case.
        /// </summary>
        private const string COMMON_NAME_ELREVIA = "ELREVIA Development GmbH";
        private const string COMMON_NAME_ELREVIA_INTERNAL = "INTERNAL ELREVIA Development GmbH";
        /// <summary>
        /// Name of an archive entry whose presence alone marks the package as usable on a 64-bit
        /// target; its content is never read.
        /// </summary>
        private const string FILE_64BITCOMPATIBLE = "64BitCompatible";
        /// <summary>
        /// Identity of the package-management plug-in; every installed version of it is checked
        /// against the manifest's required installer version.
        /// </summary>
        private const string GUID_PLUGIN_PACKAGEMANAGEMENT = "90D7F9D2-27C9-4789-8250-6C18262B4A0E";

        /// <summary>
        /// Not readonly because Install swaps in a new proxy for each additional profile folder, so
        /// methods run afterwards act on the last proxy created.
        /// </summary>
        private ComponentManagerProxy _componentManager;
        private readonly bool _isTargetX64;
        /// <summary>
        /// Working folder that receives the extracted manifest and then the whole archive; every
        /// manifest source path is resolved beneath it.
        /// </summary>
        private readonly string _stTempFolder;
        /// <summary>
        /// Kept so Install can build proxies for additional folders with the same folder layout as
        /// the first proxy.
        /// </summary>
        private readonly string _relativeCommonFolder;
        private readonly string _relativeProfilesFolder;
        private readonly string _relativePluginsFolder;

        /// <summary>
        /// Filled by GetPackageInfo and read by Install; repeated GetPackageInfo calls append
        /// rather than replace.
        /// </summary>
        private readonly IList<FileNode> _fileNodes = new List<FileNode>();
        private readonly IList<PlatformSpecificFileNode> _platformSpecificFileNodes = new List<PlatformSpecificFileNode>();
        private readonly IList<PlugInNode> _plugInNodes = new List<PlugInNode>();
        private readonly IList<ProfileChangeNode> _profileChangeNodes = new List<ProfileChangeNode>();

        /// <summary>
        /// Throws before any proxy is made when the current AppDomain does not shadow-copy files.
        /// Pass null for customPlugInCachePath when the option is not used.
        /// </summary>
        public Updater(string rootFolder, string relativeCommonFolder, string relativePluginsFolder, string relativeProfilesFolder, string customPlugInCachePath, string stTempFolder, bool isTargetX64)
        {
            this._stTempFolder = stTempFolder;
            this._isTargetX64 = isTargetX64;

            this._relativeCommonFolder = relativeCommonFolder;
            this._relativePluginsFolder = relativePluginsFolder;
            this._relativeProfilesFolder = relativeProfilesFolder;

            Console.WriteLine(Strings.ConnectingToComponentManager);
            if (!AppDomain.CurrentDomain.ShadowCopyFiles)
            {
                throw new InvalidOperationException(Strings.ErrorNoShadowCopyFiles);
            }

            // The last argument selects the main profile root; Install later passes additional
            // folder paths in this position.
            _componentManager = new ComponentManagerProxy(rootFolder, relativeCommonFolder, relativePluginsFolder, relativeProfilesFolder, "<Essentials>");

            Console.WriteLine(Strings.InitializingPluginCache);
            if (customPlugInCachePath != null)
            {
                try
                {
                    // The assignment is bound at run time, so a target whose manager lacks this
                    // property raises RuntimeBinderException, reported below as an unsupported
                    // option.
                    _componentManager.CustomPlugInCachePath = customPlugInCachePath;
                }
                catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
                {
                    throw new NotSupportedException(string.Format(Strings.OptionNotSupportedByTargetInstallation, "CustomPluginCachePath"));
                }
            }
            // Builds the cache that the version and profile lookups in GetPackageInfo and Install
            // read from.
            this._componentManager.InitializePlugInCache();
        }

        /// <summary>
        /// Call after the constructor and before Install. It fails with FormatException for a
        /// missing or duplicate manifest, or for a package without the 64-bit marker on a 64-bit
        /// target. Version conflicts raise InvalidOperationException. The full archive is unpacked
        /// only after all these checks pass.
        /// </summary>
        public void GetPackageInfo(string packagePath)
        {
            Console.WriteLine(string.Format(Strings.ExtractingPackage, Path.GetFileName(packagePath)));
            bool isPackage64BitCompatible = false;
            using (ZipArchive archive = ZipFile.OpenRead(packagePath))
            {
                string manifestPath = null;
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    // Any entry ending in .manifest counts, in any subfolder. It is extracted flat
                    // into the temp folder by file name, and ExtractToFile fails if a file of that
                    // name already exists there.
                    if (entry.FullName.EndsWith(".manifest"))
                    {
                        if (manifestPath != null)
                        {
                            throw new FormatException(string.Format(Strings.PackageHasMultipleManifests, Path.GetFileName(packagePath)));
                        }
                        manifestPath = Path.Combine(_stTempFolder, Path.GetFileName(entry.FullName));
                        entry.ExtractToFile(manifestPath);
                    }
                    // Compares the full entry name, so the marker only counts at the archive root.
                    if (entry.FullName.Equals(FILE_64BITCOMPATIBLE, StringComparison.OrdinalIgnoreCase))
                    {
                        isPackage64BitCompatible = true;
                    }
                }

                // Checked before the missing-manifest case, so a package lacking both reports the
                // 64-bit problem.
                if (_isTargetX64 && !isPackage64BitCompatible)
                {
                    throw new FormatException(Strings.PackageIsNot64BitCompatible);
                }

                if (manifestPath == null)
                {
                    throw new FormatException(string.Format(Strings.PackageHasNoManifests, Path.GetFileName(packagePath)));
                }

                // The reader is disposed before the manifest copy is deleted below, so the file is
                // no longer open at that point.
                using (var reader = System.Xml.XmlReader.Create(manifestPath))
                {
                    XPathDocument doc = new XPathDocument(reader);
                    XPathNavigator navigator = doc.CreateNavigator();

                    //Check required installer version first:
                    Version requiredInstallerVersion = new Version(navigator.SelectSingleNode("//Package/General/RequiredInstallerVersion").Value);
                    // Every installed version must reach the required one. Example: with 2.1
                    // required and 2.0 and 2.3 installed, the loop throws on 2.0.
                    foreach (Version installedPMVersion in _componentManager.GetPlugInVersions(new Guid(GUID_PLUGIN_PACKAGEMANAGEMENT)))
                    {
                        if (installedPMVersion < requiredInstallerVersion)
                        {
                            throw new InvalidOperationException(string.Format(Strings.RequiredInstallerVersionMismatch, requiredInstallerVersion, installedPMVersion));
                        }
                    }

                    // The // queries match anywhere in the document. XmlUtils parses each node and
                    // turns malformed entries into ArgumentException.
                    foreach (XPathNavigator n in navigator.Select("//File"))
                    {
                        _fileNodes.Add(XmlUtils.GetFileNode(n));
                    }
                    foreach (XPathNavigator n in navigator.Select("//PlatformSpecificFile"))
                    {
                        _platformSpecificFileNodes.Add(XmlUtils.GetPlatformSpecificFileNode(n));
                    }

                    // Matches PlugIn elements that are children of an Items element, so the PlugIn
                    // child inside each ProfileChange is not picked up here.
                    foreach (XPathNavigator n in navigator.Select("//Items/PlugIn"))
                    {
                        _plugInNodes.Add(XmlUtils.GetPlugInNode(n));
                    }

                    foreach (XPathNavigator n in navigator.Select("//ProfileChange"))
                    {
                        ProfileChangeNode profileChangeNode = XmlUtils.GetProfileChangeNode(n);
                        // Rejects the change when any installed version of the plug-in is strictly
                        // higher than the manifest version; an equal version passes. Example:
                        // manifest 1.2 with 1.3 installed throws, while 1.2 installed is accepted.
                        foreach (Version installedPluginVersion in _componentManager.GetPlugInVersions(profileChangeNode.PlugInGuid))
                        {
                            //If the plugin version is <= the current version, its currently not possible
                            //to update the profiles for both versions simultaneously.
                            //This is on purpose to prevent inconsistent states in the profile.
                            if (installedPluginVersion > profileChangeNode.PlugInVersion)
                            {
                                throw new InvalidOperationException(string.Format(Strings.EqualOrHigherVersionAlreadyInstalled, _componentManager.GetPluginTitle(profileChangeNode.PlugInGuid, installedPluginVersion), installedPluginVersion.ToString(), profileChangeNode.PlugInVersion.ToString()));
                            }
                        }
                        _profileChangeNodes.Add(profileChangeNode);
                    }
                }
                // The manifest copy is removed before the full extraction, which would otherwise
                // collide with it when the manifest sits at the archive root.
                if (File.Exists(manifestPath))
                    File.Delete(manifestPath);

                // ExtractToDirectory does not overwrite, so leftover files of the same names in
                // the temp folder make it throw.
                archive.ExtractToDirectory(_stTempFolder);
            }
        }

        /// <summary>
        /// Picks the x64 variant only on a 64-bit target and only when that file was extracted;
        /// otherwise it returns the plain path. Both paths pass CombineWithin, so either one
        /// leaving the temp folder throws, even if it would not be used.
        /// </summary>
        private string GetPlatformDependendFilePath(FileNode fileNode)
        {
            string sourceFilePath64 = CombineWithin(_stTempFolder, fileNode.SourcePathX64);
            string sourceFilePath = CombineWithin(_stTempFolder, fileNode.SourcePath);
            //If its a 64-Bit system and the file is contained in the package, use the 64-Bit path
            if (_isTargetX64 && File.Exists(sourceFilePath64))
            {
                sourceFilePath = sourceFilePath64;
            }
            return sourceFilePath;
        }

        /// <summary>
        /// Resolves relativePath against baseFolder and throws FormatException when the result lies
        /// outside it. Example: base C:\Temp with ..\Windows\x.dll normalizes to C:\Windows\x.dll,
        /// which lacks the prefix C:\Temp\ and is rejected. A null or empty base means the current
        /// directory. A rooted relativePath replaces the base in Path.Combine and passes only if it
        /// lies inside.
        /// </summary>
        private static string CombineWithin(string baseFolder, string relativePath)
        {
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            string fullPath = Path.GetFullPath(Path.Combine(basePath, relativePath));
            // The trailing separator stops C:\Temp2 from passing as inside C:\Temp.
            string prefix = basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? basePath : basePath + Path.DirectorySeparatorChar;
            // The comparison ignores case, so C:\temp\ and C:\Temp\ count as the same folder.
            if (!fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new FormatException(Strings.ManifestReadError);
            }
            return fullPath;
        }

        /// <summary>
        /// Applies what GetPackageInfo collected, in a fixed order: plug-in binaries, files,
        /// platform-specific files, plug-ins, then the profiles of the main root and of each
        /// additional folder.
        /// </summary>
        public void Install()
        {
            try
            {
                Console.WriteLine(Strings.InstallingLACBinaries);
                InstallLacBinaries();

                Console.WriteLine(Strings.InstallingFiles);
                foreach (FileNode fileNode in _fileNodes)
                {
                    // The destination is the target folder plus the manifest's relative source
                    // path, with placeholders expanded afterwards. Any subfolders in that path
                    // must already exist at the destination for File.Copy to succeed.
                    string destinationPath = ReplacePlaceholder(Path.Combine(fileNode.TargetFolder, fileNode.SourcePath));
                    // An existing file is replaced only when the manifest asked for overwrite; a
                    // missing file is always copied.
                    if (!File.Exists(destinationPath) || fileNode.ShouldOverride)
                    {
                        File.Copy(GetPlatformDependendFilePath(fileNode), destinationPath, true);
                    }
                }

                Console.WriteLine(Strings.InstallingPlatformSpecificFiles);
                foreach (PlatformSpecificFileNode fileNode in _platformSpecificFileNodes)
                {
                    // Chooses the folder by target bitness; the source file is the same for both.
                    var targetFolder = _isTargetX64 ? fileNode.TargetFolder64 : fileNode.TargetFolder32;
                    string destinationPath = ReplacePlaceholder(Path.Combine(targetFolder, fileNode.SourcePath));
                    if (!File.Exists(destinationPath) || fileNode.ShouldOverride)
                    {
                        // Unlike ordinary file nodes, no x64 subfolder variant is looked up here.
                        File.Copy(CombineWithin(_stTempFolder, fileNode.SourcePath), destinationPath, true);
                    }
                }

                foreach (PlugInNode pluginNode in _plugInNodes)
                {
                    Console.WriteLine(string.Format(Strings.InstallingPlugin, Path.GetFileName(pluginNode.SourcePath)));
                    // Hands the extracted plug-in file, resolved under the temp folder, to the
                    // component manager.
                    this._componentManager.InstallPlugIn(CombineWithin(_stTempFolder, Path.Combine(Path.GetDirectoryName(pluginNode.SourcePath), Path.GetFileName(pluginNode.SourcePath))));
                }

                Console.WriteLine(Strings.UpdatingProfile);
                //handle additional folders
                string additionalFolderRootPath = Path.Combine(_componentManager.RootFolder, "AdditionalFolders"); //only needed for update-repository-scenario
                // Holds each additional folder whose profiles changed; the set drops repeats when
                // several profile changes touch the same folder.
                var profilesWithIncosistentPluginList = new HashSet<string>();
                // Each change is applied to every profile of the main root through the original
                // proxy.
                foreach (ProfileChangeNode profileChangeNode in _profileChangeNodes)
                {
                    foreach (string profileName in _componentManager.GetProfiles())
                    {
                        UpdateProfile(profileName, profileChangeNode);
                    }
                }

                // Each subdirectory of AdditionalFolders under the installation root is treated as
                // a separate profile root.
                if (Directory.Exists(additionalFolderRootPath))
                {
                    Console.WriteLine(Strings.UpdatingProfileForAdditionalFolders);
                    //additional profiles must be updates
                    foreach (ProfileChangeNode profileChangeNode in _profileChangeNodes)
                    {
                        foreach (string additionalFolderProfileRoot in Directory.EnumerateDirectories(additionalFolderRootPath))
                        {
                            profilesWithIncosistentPluginList.Add(additionalFolderProfileRoot);
                            // Creates a new proxy per folder and per change, keeping the
                            // installation root of the proxy it replaces; after the loops the
                            // field holds the last one.
                            this._componentManager = new ComponentManagerProxy(_componentManager.RootFolder, _relativeCommonFolder, _relativePluginsFolder, _relativeProfilesFolder, additionalFolderProfileRoot);
                            _componentManager.InitializePlugInCache(null);
                            //Has to be done because the second ComponentManager instance must be informed about installed plugins
                            foreach (string profileName in _componentManager.GetProfiles())
                            {
                                UpdateProfile(profileName, profileChangeNode);
                            }
                        }
                    }
                }
                //The plugin list has changed for the profiles, so a reinitialization of the plugin cache must be forced
                foreach (var rootFolder in profilesWithIncosistentPluginList)
                {
                    // Runs after all profiles are saved, using the last proxy created; a folder
                    // that already has a cache file is left as it is.
                    CreateEmptyCacheIfNotExisting(rootFolder);
                }
                Console.WriteLine(Strings.Done);
            }
            catch (Exception ex)
            {
                // The message is printed and the original exception is rethrown with its stack
                // intact.
                Console.WriteLine(string.Format(Strings.PackageInstallFailed, ex.Message));
                //the update repo is already unzipped at this point. This can lead to a inconsistent update state because one part of the update is no longer valid
                //Graceful rollback is currently not supported.
                throw;
            }
        }

        /// <summary>
        /// Verifies the package signature.
        /// The package is verified if it is signed by ELREVIA and the signature is valid.
        /// Otherwise the exception contains a message with information why the package signature is not valid
        /// </summary>
        /// <param name="packagePath">The path to the package file</param>
        public void CheckSignature(string packagePath)
        {
            Console.WriteLine(Strings.CheckingSignature);
            using (FileStream packageStream = new FileStream(packagePath, FileMode.Open, FileAccess.Read))
            using (ELREVIA.AuthZipArchive.AuthZipArchive authZip = new ELREVIA.AuthZipArchive.AuthZipArchive(packageStream))
            {
                // Certificate presence and common name are checked before verification. The common
                // name is the Subject part starting with CN=, minus those three characters, so
                // CN=Name,O=Org yields Name. First throws when no part starts with CN=.
                if (authZip.Certificate != null)
                {
                    //Extract common name
                    string cname = authZip.Certificate.Subject.Split(',').First(value => value.StartsWith("CN=")).Substring(3);
                    //Check if ELREVIA is trusted
                    if (!IsSignedByELREVIA(cname))
                    {
                        throw new ArgumentException(Strings.CommonNameIncorrect);
                    }
                }
                else
                {
                    throw new ArgumentException(string.Format(Strings.NoCertificateFound, packagePath));
                }

                //Check if the package is verified
                if (!authZip.IsVerified)
                {
                    throw new ArgumentException(string.Format(Strings.PackageNotVerified, packagePath));
                }
            }
            Console.WriteLine(Strings.Done);
        }

        /// <summary>
        /// Requires an exact match against one of the two common-name constants, ignoring case
        /// under the invariant culture; a null or empty name is rejected before comparing.
        /// </summary>
        private bool IsSignedByELREVIA(string cname)
        {
            if (string.IsNullOrEmpty(cname))
            {
                return false;
            }
            return cname.Equals(COMMON_NAME_ELREVIA, StringComparison.InvariantCultureIgnoreCase)
                || cname.Equals(COMMON_NAME_ELREVIA_INTERNAL, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Creates a zero-length cache file, only when none exists, at the path the current proxy
        /// computes for rootFolder. File.Create returns an open stream, which is disposed at once
        /// so the file is not left locked. Errors are swallowed, so one folder cannot stop the
        /// others or fail the install.
        /// </summary>
        private void CreateEmptyCacheIfNotExisting(string rootFolder)
        {
            try
            {
                string plugInCacheFile = _componentManager.CalculatePlugInCacheFile(rootFolder, false);
                if (!System.IO.File.Exists(plugInCacheFile))
                {
                    Console.WriteLine(string.Format("Creating empty plugin cache for {0}", rootFolder));
                    System.IO.File.Create(plugInCacheFile).Dispose();
                }
            }
            catch
            {
                //mainly illegal argument exceptions (file name / directory name must not be empty)
            }
        }

        private void DeletePlugInCache(string rootFolder)
        {
            try
            {
                string plugInCacheFile = _componentManager.CalculatePlugInCacheFile(rootFolder, false);
                if (System.IO.File.Exists(plugInCacheFile))
                {
                    System.IO.File.Delete(plugInCacheFile);
                }
            }
            catch
            {
                //mainly illegal argument exceptions (file name / directory name must not be empty)
            }
        }

        /// <summary>
        /// Loads the profile, sets the plug-in version constraint on it and saves it under the same
        /// name; without the save the change would stay in memory only.
        /// </summary>
        private void UpdateProfile(string profileName, ProfileChangeNode profileChangeNode)
        {
            dynamic profile = _componentManager.GetProfile(profileName);
            _componentManager.SetVersionConstraint(profileChangeNode.PlugInGuid, profileChangeNode.PlugInVersion, profile);
            _componentManager.SaveProfile(profileName, profile);
        }

        private void InstallLacBinaries()
        {
            //Reflective file loading would be checked by the security logic of the ComponentManager and fails with SecurityException if done on updater domain
            //Proxy with delegate is implemented in ComponentManagerProxy because this is is easier (less effort) than reflection.
            //This allows us to access the local available assemblies of each plugin
            string pluginBinaryPath = Path.Combine(_stTempFolder, "PlugIns");
            // A package without a PlugIns folder installs no binaries here.
            if (Directory.Exists(pluginBinaryPath))
            {
                foreach (string pluginSubDir in Directory.GetDirectories(pluginBinaryPath))
                {
                    if (Directory.GetDirectories(pluginSubDir).Length == 1)
                    {
                        string versionDir = Directory.GetDirectories(pluginSubDir)[0];
                        Version version;
                        if (Version.TryParse(new DirectoryInfo(versionDir).Name, out version))
                        {
                            if (Directory.GetFiles(versionDir).Length == 1)
                            {
                                _componentManager.InstallLACAssembly(Directory.GetFiles(versionDir)[0]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Expands installation placeholders using the current proxy's folders. The specific
        /// %AP_ROOT%\Common, \PlugIns and \Profiles forms must come before the bare %AP_ROOT%, or
        /// the bare replacement would consume them first. Example: %AP_ROOT%\PlugIns\x.dll becomes
        /// the plug-ins folder plus \x.dll rather than root\PlugIns\x.dll.
        /// </summary>
        private string ReplacePlaceholder(string candidate)
        {
            if (candidate == null)
            {
                //should never occur: If so, it is discovered while coding. The hard exception forces the issue fixing.
                throw new ArgumentException(string.Format(Strings.ShouldNotBeNull, "candidate"));
            }
            //Keep this order of replacements to prevent intermediate malformed paths.
            return candidate.Replace("%AP_PLUGINS%", _componentManager.PlugInsFolder)
                .Replace(@"%AP_ROOT%\Common", _componentManager.CommonFolder)
                .Replace(@"%AP_ROOT%\PlugIns", _componentManager.PlugInsFolder)
                .Replace(@"%AP_ROOT%\Profiles", _componentManager.ProfilesFolder)
                .Replace("%AP_ROOT%", _componentManager.RootFolder);
        }
    }
}
