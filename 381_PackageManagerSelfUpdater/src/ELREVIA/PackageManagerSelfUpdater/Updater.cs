/*
 * Reads a .package zip and applies it to an installation through a ComponentManagerProxy, in two
 * calls that must come in order. GetPackageInfo checks the archive and its single manifest, and
 * rejects the package when the installer or installed plug-in versions don't fit. It then records
 * the manifest's entries in four lists and extracts the whole archive into the temp folder.
 * Install uses those lists: it installs LAC assemblies found in the extracted PlugIns folder,
 * copies files into placeholder-resolved target folders, installs plug-ins and writes version
 * constraints into every profile. Each manifest source path goes through CombineWithin, which
 * keeps the result inside its base folder.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.IO.Compression;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using _PackageManagerSelfUpdater.Properties;

namespace ELREVIA.PackageManagerSelfUpdater
{
    internal sealed class Updater
    {
        #region Constants
        /// <summary>
        /// Name of the marker entry that must sit at the archive root for a package to be installed
        /// on a 64-bit target.
        /// </summary>
        private const string FILE_64BITCOMPATIBLE = "64BitCompatible";
        /// <summary>
        /// Plug-in whose installed versions are checked against the manifest's
        /// RequiredInstallerVersion.
        /// </summary>
        private const string GUID_PLUGIN_PACKAGEMANAGEMENT = "90D7F9D2-27C9-4789-8250-6C18262B4A0E";
        #endregion

        #region Fields
        private readonly ComponentManagerProxy _componentManager;
        private readonly bool _isTargetX64;
        private readonly string _stTempFolder;
        /// <summary>
        /// Filled by GetPackageInfo and read by Install, which handles files, platform-specific
        /// files, plug-ins and profile changes in that order.
        /// </summary>
        private readonly IList<FileNode> _fileNodes = new List<FileNode>();
        private readonly IList<PlatformSpecificFileNode> _platformSpecificFileNodes = new List<PlatformSpecificFileNode>();
        private readonly IList<PlugInNode> _plugInNodes = new List<PlugInNode>();
        private readonly IList<ProfileChangeNode> _profileChangeNodes = new List<ProfileChangeNode>();
        #endregion

        #region Constructor
        public Updater(string rootFolder, string relativeCommonFolder, string relativePluginsFolder, string relativeProfilesFolder, string customPlugInCachePath, string stTempFolder, bool isTargetX64)
        {
            _stTempFolder = stTempFolder;
            _isTargetX64 = isTargetX64;

            Console.WriteLine(Strings.ConnectingToComponentManager);
            // Checked before the proxy is created; Program.AdjustAppDomain relaunches into a
            // shadow-copying domain before any Updater is built.
            if (!AppDomain.CurrentDomain.ShadowCopyFiles)
            {
                throw new InvalidOperationException(Strings.ErrorNoShadowCopyFiles);
            }

            _componentManager = new ComponentManagerProxy(rootFolder, relativeCommonFolder, relativePluginsFolder, relativeProfilesFolder);

            Console.WriteLine(Strings.InitializingPluginCache);
            if (customPlugInCachePath != null)
            {
                // Setting the cache path can throw RuntimeBinderException, which is reported as
                // the option being unsupported by the target installation.
                try { _componentManager.CustomPlugInCachePath = customPlugInCachePath; }
                catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) { throw new NotSupportedException(string.Format(Strings.OptionNotSupportedByTargetInstallation, "CustomPluginCachePath")); }
            }
            // The cache is initialized before GetPackageInfo asks for installed plug-in versions.
            _componentManager.InitializePlugInCache();
        }
        #endregion

        #region Public Methods
        [SuppressMessage("Automation Platform", "AP0035:Use constructors from _3S.ElreVia.Utilities.AuthFileStream when accessing a file.",
            Justification = "The PackageManagerSelfUpdater should only depend on  the ComponentModel")]
        [SuppressMessage("Automation Platform", "AP0034:Use static methods from _3S.ElreVia.Utilities.AuthFile instead of using System.IO.File.",
            Justification = "The PackageManagerSelfUpdater should only depend on  the ComponentModel")]
        public void GetPackageInfo(string packagePath)
        {
            Console.WriteLine(string.Format(Strings.ExtractingPackage, Path.GetFileName(packagePath)));
            bool packageIs64BitCompatible = false;

            using (ZipArchive archive = ZipFile.OpenRead(packagePath))
            {
                string manifestPath = null;
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    // Manifest detection is a case-sensitive suffix test on the entry's full path;
                    // a second match throws before it is extracted.
                    if (entry.FullName.EndsWith(".manifest"))
                    {
                        if (manifestPath != null)
                        {
                            throw new FormatException(string.Format(Strings.PackageHasMultipleManifests, Path.GetFileName(packagePath)));
                        }
                        // Only the file name is kept, so the manifest lands directly in the temp
                        // folder whatever its folder in the archive.
                        manifestPath = Path.Combine(_stTempFolder, Path.GetFileName(entry.FullName));

                        entry.ExtractToFile(manifestPath);
                    }
                    // FullName includes the entry's folders, so only a root-level 64BitCompatible
                    // entry counts; case is ignored.
                    if (entry.FullName.Equals(FILE_64BITCOMPATIBLE, StringComparison.OrdinalIgnoreCase))
                    {
                        packageIs64BitCompatible = true;
                    }
                }

                // A 64-bit target needs the marker, while 32-bit targets accept any package.
                if (_isTargetX64 && !packageIs64BitCompatible)
                {
                    throw new FormatException(Strings.PackageIsNot64BitCompatible);
                }

                if (manifestPath == null)
                {
                    throw new FormatException(string.Format(Strings.PackageHasNoManifests, Path.GetFileName(packagePath)));
                }

                using (XmlReader xmlReader = XmlReader.Create(manifestPath))
                {
                    XPathDocument xPathDocument = new XPathDocument(xmlReader);
                    XPathNavigator navigator = xPathDocument.CreateNavigator();

                    // A missing RequiredInstallerVersion element or a malformed version throws
                    // here.
                    Version requiredInstallerVersion = new Version(navigator.SelectSingleNode("//Package/General/RequiredInstallerVersion").Value);
                    foreach (Version installerVersion in _componentManager.GetPlugInVersions(new Guid(GUID_PLUGIN_PACKAGEMANAGEMENT)))
                    {
                        if (installerVersion < requiredInstallerVersion)
                        {
                            throw new InvalidOperationException(string.Format(Strings.RequiredInstallerVersionMismatch, requiredInstallerVersion, installerVersion));
                        }
                    }

                    // These // paths match elements anywhere in the manifest, while plug-ins count
                    // only as children of an Items element.
                    foreach (XPathNavigator fileNode in navigator.Select("//File"))
                    {
                        _fileNodes.Add(XmlUtils.GetFileNode(fileNode));
                    }

                    foreach (XPathNavigator platformSpecificFileNode in navigator.Select("//PlatformSpecificFile"))
                    {
                        _platformSpecificFileNodes.Add(XmlUtils.GetPlatformSpecificFileNode(platformSpecificFileNode));
                    }

                    foreach (XPathNavigator plugInNode in navigator.Select("//Items/PlugIn"))
                    {
                        _plugInNodes.Add(XmlUtils.GetPlugInNode(plugInNode));
                    }

                    foreach (XPathNavigator profileChangeNode in navigator.Select("//ProfileChange"))
                    {
                        ProfileChangeNode profileChange = XmlUtils.GetProfileChangeNode(profileChangeNode);
                        foreach (var version in _componentManager.GetPlugInVersions(profileChange.PlugInGuid))
                        {
                            if (version > profileChange.PlugInVersion)
                            {
                                throw new InvalidOperationException(string.Format(Strings.EqualOrHigherVersionAlreadyInstalled,
                                    _componentManager.GetPluginTitle(profileChange.PlugInGuid, version),
                                    version.ToString(),
                                    profileChange.PlugInVersion.ToString()));
                            }
                        }

                        _profileChangeNodes.Add(profileChange);
                    }
                }

                // The extracted manifest is removed first because ExtractToDirectory does not
                // overwrite existing files and would fail on it when the manifest sits at the
                // archive root.
                if (File.Exists(manifestPath))
                {
                    File.Delete(manifestPath);
                }

                // Extracts every entry into the temp folder, where Install looks for sources and
                // for the PlugIns folder.
                archive.ExtractToDirectory(_stTempFolder);
            }
        }

        [SuppressMessage("Automation Platform", "AP0034:Use static methods from _3S.ElreVia.Utilities.AuthFile instead of using System.IO.File.",
            Justification = "The PackageManagerSelfUpdater should only depend on  the ComponentModel")]
        private string GetPlatformDependendFilePath(FileNode fileNode)
        {
            // Get the 64-bit path by adding "x64" in the directory of the 32-bit file in the archive folder.
            string path64bit = CombineWithin(_stTempFolder, fileNode.SourcePathX64);
            string path32bit = CombineWithin(_stTempFolder, fileNode.SourcePath);

            // On an x64 target with the x64 file present, e.g. temp\bin\x64\a.dll for bin\a.dll,
            // that file is used; otherwise the 32-bit file is used, even on x64.
            if (_isTargetX64 && File.Exists(path64bit))
            {
                path32bit = path64bit;
            }

            return path32bit;
        }

        [SuppressMessage("Automation Platform", "AP0034:Use static methods from _3S.ElreVia.Utilities.AuthFile instead of using System.IO.File.",
            Justification = "The PackageManagerSelfUpdater should only depend on  the ComponentModel")]
        public void Install()
        {
            // Failures are reported and rethrown; steps that already finished stay applied
            // with no rollback.
            try
            {
                Console.WriteLine(Strings.InstallingLACBinaries);
                InstallLacBinaries();

                Console.WriteLine(Strings.InstallingFiles);
                foreach (FileNode fileNode in _fileNodes)
                {
                    // The source's relative path is kept below the target and must stay inside it;
                    // e.g. target %AP_ROOT%\Common with bin\a.dll gives the common folder's
                    // bin\a.dll.
                    string destinationPath = CombineWithin(ReplacePlaceholder(fileNode.TargetFolder), fileNode.SourcePath);
                    // Existing files are kept unless the manifest asks to overwrite; the copy
                    // always passes overwrite true so that an existing file can be replaced.
                    if (!File.Exists(destinationPath) || fileNode.ShouldOverride)
                    {
                        File.Copy(GetPlatformDependendFilePath(fileNode), destinationPath, true);
                    }
                }

                Console.WriteLine(Strings.InstallingPlatformSpecificFiles);
                foreach (PlatformSpecificFileNode platformSpecificFileNode in _platformSpecificFileNodes)
                {
                    // The target folder follows the target's bitness, but the source is always the
                    // path without an x64 subfolder.
                    string platformSpecificFolderPath = _isTargetX64 ? platformSpecificFileNode.TargetFolder64 : platformSpecificFileNode.TargetFolder32;
                    string destinationPath = CombineWithin(ReplacePlaceholder(platformSpecificFolderPath), platformSpecificFileNode.SourcePath);
                    if (!File.Exists(destinationPath) || platformSpecificFileNode.ShouldOverride)
                    {
                        File.Copy(CombineWithin(_stTempFolder, platformSpecificFileNode.SourcePath), destinationPath, true);
                    }
                }

                foreach (PlugInNode plugInNode in _plugInNodes)
                {
                    Console.WriteLine(string.Format(Strings.InstallingPlugin, Path.GetFileName(plugInNode.SourcePath)));
                    // The plug-in path is rebuilt from its folder and file name and must lie
                    // inside the temp folder.
                    _componentManager.InstallPlugIn(CombineWithin(_stTempFolder, Path.Combine(Path.GetDirectoryName(plugInNode.SourcePath), Path.GetFileName(plugInNode.SourcePath))));
                }

                Console.WriteLine(Strings.UpdatingProfile);
                foreach (ProfileChangeNode profileChangeNode in _profileChangeNodes)
                {
                    // Every profile is loaded, given the constraint and saved once per profile
                    // change, so n changes save each profile n times.
                    foreach (string profile in _componentManager.GetProfiles())
                    {
                        dynamic plugInMemento = _componentManager.GetProfile(profile);
                        _componentManager.SetVersionConstraint(profileChangeNode.PlugInGuid, profileChangeNode.PlugInVersion, plugInMemento);
                        _componentManager.SaveProfile(profile, plugInMemento);
                    }
                }
                Console.WriteLine(Strings.Done);
            }
            catch (Exception e)
            {
                Console.WriteLine(string.Format(Strings.PackageInstallFailed, e.Message));
                throw;
            }
        }

        private void InstallLacBinaries()
        {
            string plugInsPath = Path.Combine(_stTempFolder, "PlugIns");
            if(Directory.Exists(plugInsPath))
            {
                // A plug-in folder counts only if it has exactly one subfolder, whose name parses
                // as a version and which holds exactly one file; any other layout is skipped
                // without error.
                foreach (string path in Directory.GetDirectories(plugInsPath))
                {
                    // Search for version subfolder
                    if (Directory.GetDirectories(path).Length == 1)
                    {
                        string versionPath = Directory.GetDirectories(path)[0];
                        if (Version.TryParse(new DirectoryInfo(versionPath).Name, out Version version))
                        {
                            // Search for its binary
                            if (Directory.GetFiles(versionPath).Length == 1)
                            {
                                // That single file is handed to the component manager as a LAC
                                // assembly.
                                _componentManager.InstallLACAssembly(Directory.GetFiles(versionPath)[0]);
                            }
                        }
                    }
                }
            }

        }

        private static string CombineWithin(string baseFolder, string relativePath)
        {
            // An empty or null base means the current directory.
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            // Path.Combine returns relativePath unchanged when it is rooted, so absolute paths
            // face the same containment test.
            string fullPath = Path.GetFullPath(Path.Combine(basePath, relativePath));
            // The trailing separator keeps C:\Temp2\x from passing as inside C:\Temp.
            string prefix = basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? basePath : basePath + Path.DirectorySeparatorChar;
            // Example: base C:\T with ..\x.dll resolves to C:\x.dll and throws. The base itself,
            // reached through ., also throws because it lacks the trailing separator. Case is
            // ignored.
            if (!fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new FormatException(Strings.ManifestReadError);
            }
            return fullPath;
        }

        private string ReplacePlaceholder(string candidate)
        {
            if (candidate == null)
            {
                throw new ArgumentException(string.Format(Strings.ShouldNotBeNull, nameof(candidate)));
            }

            // Replacements are ordinal and case-sensitive. The specific %AP_ROOT%\Common, \PlugIns
            // and \Profiles forms are replaced before bare %AP_ROOT%, which would otherwise turn
            // them into paths under RootFolder. Example: %AP_ROOT%\Common\bin becomes the common
            // folder plus \bin.
            return candidate.Replace("%AP_PLUGINS%", _componentManager.PlugInsFolder)
                            .Replace(@"%AP_ROOT%\Common", _componentManager.CommonFolder)
                            .Replace(@"%AP_ROOT%\PlugIns", _componentManager.PlugInsFolder)
                            .Replace(@"%AP_ROOT%\Profiles", _componentManager.ProfilesFolder)
                            .Replace(@"%AP_ROOT%", _componentManager.RootFolder);
        }
        #endregion
    }
}
