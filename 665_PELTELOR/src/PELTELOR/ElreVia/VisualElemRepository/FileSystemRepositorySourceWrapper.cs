/*
 * Keeps a visualization element repository in its folder layout under the source's root folder: a
 * root formatinfo file, profiles/<name>, extensions/<company>/<name>/<version> and, for checking
 * only, html5controls/<company>/<name>/<version>. Element installs and uninstalls are only queued
 * per profile by InstallElement and UninstallElement; Update later turns the queues into
 * duplicated profiles with merged element and input lists, writes each through
 * FileSystemRepositorySourceProfileWrapper, rewrites formatinfo and moves the queued elements into
 * the installed and uninstalled lists. Every disk change runs through an UndoManager, so a failure
 * rolls back the steps already done. ReadStructural and ReadStructuralExtension scan the folders
 * into profile lists, and the static CheckConsistency walks the same layout to collect messages.
 */
namespace PELTELOR.ElreVia.VisualElemRepository
{
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.VisualElemRepository.Profiles;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Text;

    /// <summary>
    /// Helper for <see cref="RepositorySource"/> to wrap file system representation.
    /// </summary>
    public class FileSystemRepositorySourceWrapper
    {
        #region "members"

        /// <summary>Encoding used for any files in repository.</summary>
        public static readonly Encoding ENCODING = System.Text.Encoding.UTF8;

        /// <summary>
        /// Folder names below the root folder; profiles sit directly under the first, while
        /// extensions and HTML5 controls are nested three levels deep as company, name and version.
        /// </summary>
        internal const string PROFILES_ROOT_FOLDER = "profiles";
        internal const string EXTENSIONS_ROOT_FOLDER = "extensions";
        internal const string HTML5_CONTROLS_ROOT_FOLDER = "html5controls";
        /// <summary>
        /// Readers compare the root formatinfo major version with this value and skip a repository
        /// that differs; CheckConsistency reports it as incompatible instead. Update writes this
        /// major version together with MINOR_VERSION.
        /// </summary>
        public const Int32 MAJOR_VERSION = 1;
        public const Int32 MINOR_VERSION = 0;
        public const Int32 MINOR_VERSION_INCLUDING_HTML5_CONTROLS = 1;
        /// <summary>File <c>formatinfo</c> in file system representation containing format version of repository.</summary>
        public const string FORMAT_INFO_FILENAME = "formatinfo";

        /// <summary>File <c>timestamp</c> in profile folder of repository.</summary>
        public const string TIMESTAMP_FILENAME = "timestamp";

        /// <summary>File <c>profileinfo</c> in profile folder of repository.</summary>
        public const string PROFILEINFO_FILENAME = "profileinfo";

        /// <summary>File <c>interfaceversioninfo</c> in profile folder of repository.</summary>
        public const string INTERFACEVERSIONINFO_FILENAME = "interfaceversioninfo";


        /// <summary>
        /// Source whose RootFolder anchors every path built here; set by the public constructor or
        /// by ForReading.
        /// </summary>
        private RepositorySource _mySrc;
        /// <summary>
        /// Stays false until ReadStructural or ReadStructuralExtension gets past the format version
        /// checks and calls CheckForLegacy.
        /// </summary>
        private Boolean _bContainsLegacy;
        /// <summary>
        /// Seeded by the public constructor with the source's preloaded profiles and appended to by
        /// the read methods; an instance from ForReading starts with this list empty.
        /// </summary>
        private List<VisualizationProfile> _profiles = new List<VisualizationProfile>();
        private List<VisualizationProfile> _extensions = new List<VisualizationProfile>();

        /// <summary>
        /// Pending installs keyed by profile; each value carries the profile's RepositoryProfile
        /// and the queued identifications. Update reads this and clears it only after all writes
        /// succeed.
        /// </summary>
        private Dictionary<VisualizationProfile, ChangeInstallationInformation> _dictElemsToInstallByProfile =
            new Dictionary<VisualizationProfile, ChangeInstallationInformation>();
        /// <summary>
        /// Pending uninstalls, kept and consumed exactly like the install queue.
        /// </summary>
        private Dictionary<VisualizationProfile, ChangeInstallationInformation> _dictElemsToUninstallByProfile =
            new Dictionary<VisualizationProfile, ChangeInstallationInformation>();
        private Dictionary<RepositoryProfile, IDynamicArrayInformation> _dictProfilesToChangedDynamicArrays =
            new Dictionary<RepositoryProfile, IDynamicArrayInformation>();
        /// <summary>
        /// Main library per profile, fixed by the first InstallElement call for that profile. It is
        /// not cleared by Update, so later installs for the same profile must keep naming the same
        /// library.
        /// </summary>
        private Dictionary<VisualizationProfile, String> _dictProfilesToMainLib =
            new Dictionary<VisualizationProfile, string>();

        /// <summary>
        /// Replaced by Update with every element that was queued for install (or, for the next
        /// list, uninstall) when the last successful update ran.
        /// </summary>
        private List<IVisualElementIdentification> _lstInstalledElements =
            new List<IVisualElementIdentification>();
        private List<IVisualElementIdentification> _lstUninstalledElements =
            new List<IVisualElementIdentification>();

        #endregion

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="src"><see cref="RepositorySource"/> to wrap.</param>
        public FileSystemRepositorySourceWrapper(RepositorySource src)
        {
            // Debug.Assert only fires in debug builds; in release a null source fails on the next
            // line's member access.
            Debug.Assert(src != null);
            _mySrc = src;
            // The preloaded profiles and extensions are copied into this wrapper's own lists, so
            // later reads append to them.
            this._profiles.AddRange(this._mySrc.PreloadedProfiles(false));
            this._extensions.AddRange(this._mySrc.PreloadedExtensions());
        }

        /// <summary>
        /// Used only by ForReading, which sets _mySrc through an object initializer; the field
        /// initializers still run, so the lists and dictionaries exist but hold nothing.
        /// </summary>
        private FileSystemRepositorySourceWrapper()
        {
        }

        #region repository content modificating

        /// <summary>
        /// Queues one element for installation into a profile without touching the disk; it becomes
        /// visible only after Update. The main library is recorded or checked before the duplicate
        /// type check, so a rejected duplicate still leaves the library fixed for the profile.
        /// </summary>
        internal IVisualElementIdentification InstallElement(
            String stLibDisplayName, 
            VisualizationProfile profile, 
            ISignature signElement, 
            string stMainElementLibrary,
            string[] stsLibsToLoad)
        {
            Debug.Assert(stMainElementLibrary != null, "stMainElementLibrary != null");
            string stOldMainLib;
            // Main library names are compared ignoring case: after a first install with "LibA", a
            // call with "liba" passes, while a call with "LibB" throws
            // AmbigousMainLibrariesException.
            if (_dictProfilesToMainLib.TryGetValue(profile, out stOldMainLib))
            {
                if (!stOldMainLib.Equals(stMainElementLibrary, StringComparison.OrdinalIgnoreCase))
                {
                    throw new AmbigousMainLibrariesException(stOldMainLib, stMainElementLibrary);
                }
            }
            else
            {
                _dictProfilesToMainLib.Add(profile, stMainElementLibrary);
            }
            
            Debug.Assert(profile != null);
            // The internal RepositoryProfile holds the current content that the duplicate check
            // scans and becomes the Profile of the queue entry.
            RepositoryProfile _profile = profile.RepositoryProfileInternal;
            Debug.Assert(_profile.Profile == profile);
            VisualElementIdentification ident = new VisualElementIdentification(signElement, stLibDisplayName, stsLibsToLoad);
            
            // Duplicate check against both the stored content and the pending installs; entries
            // from the same installation library are skipped, so reinstalling a library's own
            // types is allowed.
            if (ContainsElementType(_profile, ident.TypeName, stLibDisplayName))
            {
                throw new VisualElementRepositoryNoTwoSameElementTypesException(ident.TypeName);
            }
            ChangeInstallationInformation install;
            // The queue entry for a profile is created lazily on its first install.
            if (!_dictElemsToInstallByProfile.TryGetValue(profile, out install))
            {
                install = new ChangeInstallationInformation(_profile);
                _dictElemsToInstallByProfile[profile] = install;
            }
            install.Elements.Add(ident);
            // The returned object is the same instance held in the queue, and it later appears in
            // InstalledElements once Update succeeds.
            return ident;
        }
        
        /// <summary>
        /// Queues an element for removal without touching the disk and without any check;
        /// DeriveChangedProfile later removes it from the profile by its type name.
        /// </summary>
        internal void UninstallElement(
            VisualizationProfile profile,
            IVisualElementIdentification identification)
        {
            Debug.Assert(profile != null);
            RepositoryProfile _profile = profile.RepositoryProfileInternal;
            Debug.Assert(_profile.Profile == profile);
            ChangeInstallationInformation uninstall;
            if (!_dictElemsToUninstallByProfile.TryGetValue(profile, out uninstall))
            {
                uninstall = new ChangeInstallationInformation(_profile);
                _dictElemsToUninstallByProfile[profile] = uninstall;
            }
            uninstall.Elements.Add(identification);
        }
        
        /// <summary>
        /// Applies all queued changes plus an optional forced profile: derives new profile objects,
        /// writes each one, rewrites formatinfo and then moves the queues into the result lists.
        /// Any exception rolls back every recorded action and is rethrown, leaving the queues
        /// intact so the call can be repeated.
        /// </summary>
        internal RepositoryProfile[] Update(
            PercentageLongRunningCallback callback, 
            RepositoryProfile forcedUpdateProfile,
            String stLibraryPlaceholderPath)
        {
            // Each file action is run through this manager so RestoreState in the catch block can
            // undo it.
            UndoManager undoMan = new UndoManager();
            try
            {
                // Returns an empty array when nothing is queued and no forced profile is given;
                // then no file is written and the queues stay as they are.
                RepositoryProfile[] profilesToUpdate = DeriveNewProfiles(forcedUpdateProfile, undoMan);

                if (profilesToUpdate.Length > 0)
                {
                    // Path.Combine with an empty second part returns the first part, so this is
                    // the profiles root folder itself.
                    String stProfilesPath = this.ProfilesRelativePath(String.Empty);
                    if (!Directory.Exists(stProfilesPath))
                    {
                        undoMan.DoAction(new CreateFolderAction(stProfilesPath));
                    }

                    foreach (RepositoryProfile profile in profilesToUpdate)
                    {
                        // Main Lib
                        string stMainLib = UpdateDetermineMainLibForProfile(profile);
                        Debug.Assert(stMainLib != null, "stMainLib != null");
                        
                        LibraryPlaceholderDefinitions placeholders = LibrariesInformationUtil.CreateVisuLibraryPlaceholderDefinitionsIf(
                            stMainLib);
                        Debug.Assert(placeholders != null, "placeholders != null");

                        // Now Update ...
                        FileSystemRepositorySourceProfileWrapper updater =
                                new FileSystemRepositorySourceProfileWrapper(_mySrc, profile);
                        
                        // Extensions are written with the creation-time placeholders only and
                        // their link path; ordinary profiles first merge in the placeholder
                        // definitions from their current content and pass no link path.
                        if (profile.Profile is IVisualizationExtension)
                        {
                            updater.Update(
                                undoMan, 
                                callback,
                                profilesToUpdate.Length,
                                placeholders, 
                                true,
                                ((IVisualizationExtension)profile.Profile).ProfilePathToLink,
                                stLibraryPlaceholderPath);
                        }
                        else
                        {

                            LibraryPlaceholderDefinitions existing =
                                new LibraryPlaceholderDefinitions(stMainLib, profile.Content);
                            placeholders.Merge(existing);

                            updater.Update(
                                undoMan,
                                callback,
                                profilesToUpdate.Length,
                                placeholders,
                                false,
                                String.Empty,
                                stLibraryPlaceholderPath);
                        }
                    }

                    // Format Version
                    if (AuthFile.Exists(this.RepositoryRelativePath(FORMAT_INFO_FILENAME)))
                    {
                        undoMan.DoAction(
                            new DeleteFileAction(this.RepositoryRelativePath(FORMAT_INFO_FILENAME)));
                    }
                    undoMan.DoAction(
                        new WriteFormatInfoFileAction(
                        this.RepositoryRelativePath(FORMAT_INFO_FILENAME),
                        MAJOR_VERSION,
                        MINOR_VERSION));

                    // Runs only after every profile write succeeded; CollectElementsFromDictionary
                    // clears each list first, so it reflects this update alone.
                    CollectElementsFromDictionary(this._lstInstalledElements, _dictElemsToInstallByProfile);
                    CollectElementsFromDictionary(this._lstUninstalledElements, _dictElemsToUninstallByProfile);
                    this._dictElemsToInstallByProfile.Clear();
                    this._dictElemsToUninstallByProfile.Clear();
                }
                return profilesToUpdate;
            }
            catch (Exception e)
            {
                // Rollback happens before the rethrow, so callers see the original exception with
                // the disk already restored.
                Debug.WriteLine(e.Message);
                undoMan.RestoreState();
                throw;
            }
            finally
            {
                // Finish runs on success and failure alike; afterwards the primary project's own
                // undo history, if a project is open, is cleared.
                undoMan.Finish();
                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                {
                    APEnvironment.ObjectMgr.GetUndoManager(APEnvironment.Engine.Projects.PrimaryProject.Handle).Clear();
                }
            }
        }

        /// <summary>
        /// Falls back to the library derived from the profile when no install named one for it.
        /// </summary>
        private string UpdateDetermineMainLibForProfile(RepositoryProfile profile)
        {
            String stMainLib;
            if (!_dictProfilesToMainLib.TryGetValue(profile._Profile, out stMainLib))
            {
                stMainLib = Utilities.GetMainLibraryDisplayNameFromProfile(profile.Profile);
            }
            return stMainLib;
        }
        
        /// <summary>
        /// Deletes the root folder's contents directly, not through an UndoManager, so this cannot
        /// be rolled back.
        /// </summary>
        internal void DestroyRepository()
        {
            FileUtilities.DeleteFolderContents(_mySrc.RootFolder);
        }

        /// <summary>
        /// Returns a fresh array each time, so callers cannot change the internal list.
        /// </summary>
        internal IVisualElementIdentification[] InstalledElements
        {
            get
            {
                return _lstInstalledElements.ToArray();
            }
        }

        internal IVisualElementIdentification[] UninstalledElements
        {
            get
            {
                return _lstUninstalledElements.ToArray();
            }
        }

        /// <summary>
        /// Empties the target list and refills it with the elements of every queue entry in
        /// dictionary enumeration order.
        /// </summary>
        private static void CollectElementsFromDictionary(
            List<IVisualElementIdentification> idents,
            Dictionary<VisualizationProfile, ChangeInstallationInformation> dict)
        {
            Debug.Assert(dict != null);
            Debug.Assert(idents != null);
            idents.Clear();
            foreach (KeyValuePair<VisualizationProfile, ChangeInstallationInformation> pair in dict)
            {
                foreach (IVisualElementIdentification element in pair.Value.Elements)
                {
                    idents.Add(element);
                }
            }
        }

        /// <summary>
        /// One queue entry: the RepositoryProfile being changed plus the identifications to install
        /// or remove. Elements hands out the live list, which the callers add to directly; the
        /// parameterless constructor leaves Profile null.
        /// </summary>
        private class ChangeInstallationInformation
        {
            private RepositoryProfile _profile;
            private List<IVisualElementIdentification> _elementsToWorkOn =
                new List<IVisualElementIdentification>();

            public ChangeInstallationInformation(RepositoryProfile profileToChange)
            {
                Debug.Assert(profileToChange != null);
                _profile = profileToChange;
            }

            public ChangeInstallationInformation()
            {
            }
            
            public RepositoryProfile Profile
            {
                get
                {
                    return _profile;
                }
            }
            
            public List<IVisualElementIdentification> Elements
            {
                get
                {
                    return _elementsToWorkOn;
                }
            }
        }

        #endregion

        #region repository reading

        #region entire repository

        /// <summary>
        /// Loads the ordinary profiles. A legacy-only format reads the whole root as one legacy
        /// profile, or nothing if the root folder is missing; another major version returns
        /// silently with no profiles added. Otherwise each profile folder is read, and with
        /// searchAllProfiles false only profiles relevant to the running assembly's version are
        /// kept.
        /// </summary>
        public void ReadStructural(Boolean searchAllProfiles)
        {
            VersionInfo repositoryVersionInfo =
                new VersionInfo(this.RepositoryRelativePath(FORMAT_INFO_FILENAME), ENCODING);

            if (repositoryVersionInfo.LegacyOnly)
            {
                if (!Directory.Exists(_mySrc.RootFolder))
                {
                    return;
                }
                ReadLegacy();
                return;
            }

            if (repositoryVersionInfo.MajorVersion != MAJOR_VERSION)
            {
                return;
            }

            // Directory.GetDirectories throws when the profiles folder is missing; this call sits
            // outside the per-folder try block, so that exception reaches the caller.
            string[] profileFolders = GetProfileFolders();
            Version vAssembly = Assembly.GetExecutingAssembly().GetName().Version;
            foreach (string stProfileFolder in profileFolders)
            {
                string stProfileName = Path.GetFileName(stProfileFolder);
                // The catch swallows any error for one folder, such as an unparsable timestamp, so
                // that profile is skipped and the remaining ones still load.
                try
                {
                    Int64 lTimeStamp;
                    ProfileInformation profileInformation;
                    VersionInfo interfaceVersionInfo;

                    ReadProfileInformation(stProfileFolder, out lTimeStamp, out interfaceVersionInfo, out profileInformation);
                    // Only profiles whose folder formatinfo reports a major version of 3 or less
                    // are taken; one reporting 4 is silently left out. The interface version is
                    // then read from its own file.
                    if (interfaceVersionInfo.MajorVersion <= 3)
                    {
                        profileInformation.InterfaceVersionInfo =
                            new VersionInfo(
                            RepositoryRelativePath(
                                stProfileFolder, INTERFACEVERSIONINFO_FILENAME),
                            ENCODING);


                        VisualizationProfile profile =
                            new VisualizationProfile(stProfileName, _mySrc, profileInformation);

                        
                        Version vProfile = profile.ProfileVersion;
                        if (searchAllProfiles || Utilities.IsVisuProfileRelevantForAssemblyVersion(vAssembly, vProfile))
                        {
                            _profiles.Add(profile);
                        }

                    }
                }
                catch
                {
                    // ignored
                }
            }
            // The legacy flag follows the presence of a legacy info file in the root even though
            // the current format was read.
            this._bContainsLegacy = CheckForLegacy();
        }

        /// <summary>
        /// Loads extensions from extensions/&lt;company&gt;/&lt;name&gt;/&lt;version&gt;, taking
        /// company, name and version from the folder names. Format checks match ReadStructural;
        /// there is no assembly version filter, and a missing extensions folder simply yields no
        /// extensions.
        /// </summary>
        public void ReadStructuralExtension()
        {
            VersionInfo repositoryVersionInfo = new VersionInfo(this.RepositoryRelativePath(FORMAT_INFO_FILENAME), ENCODING);

            if (repositoryVersionInfo.LegacyOnly)
            {
                if (!Directory.Exists(this._mySrc.RootFolder))
                {
                    return;
                }
                ReadLegacy();
                return;
            }

            if (repositoryVersionInfo.MajorVersion != MAJOR_VERSION)
            {
                return;
            }

            string[] companyFolders = GetExtensionCompanies();
            if (companyFolders != null)
            {
                foreach (string companyFolder in companyFolders)
                {
                    string stCompanyName = Path.GetFileName(companyFolder);
                    foreach (string extensionNameFolder in GetExtensionNames(companyFolder))
                    {
                        // Enumerating names and versions happens outside the try block, so a
                        // folder that cannot be listed aborts the whole read.
                        string[] versionFolders = GetExtensionVersions(extensionNameFolder);
                        string stExtensionName = Path.GetFileName(extensionNameFolder);
                        foreach (string versionFolder in versionFolders)
                        {
                            try
                            {
                                Int64 lTimeStamp;
                                ProfileInformation profileInformation;
                                VersionInfo interfaceVersionInfo;
                                String stVersion = Path.GetFileName(versionFolder);

                                ReadProfileInformation(versionFolder, out lTimeStamp, out interfaceVersionInfo, out profileInformation);
                                if (interfaceVersionInfo.MajorVersion <= 3)
                                {
                                    profileInformation.InterfaceVersionInfo =
                                        new VersionInfo(
                                        RepositoryRelativePath(
                                            versionFolder, INTERFACEVERSIONINFO_FILENAME),
                                        ENCODING);

                                    _extensions.Add(
                                        new VisualizationExtension(
                                        stCompanyName,
                                        stExtensionName,
                                        stVersion,
                                        _mySrc,
                                        profileInformation));
                                }
                            }
                            catch
                            {
                                // ignored
                            }
                        }
                    }
                }
            }

            this._bContainsLegacy = CheckForLegacy();
        }

        /// <summary>
        /// Reads one profile's content, optionally reloading its profile information from disk
        /// first. The information is assigned through an undoable action, so if reading the content
        /// then fails, the profile gets its previous information back before the exception is
        /// rethrown.
        /// </summary>
        internal RepositoryProfile ReadProfile(VisualizationProfile profile, bool bLoadVisuProfileInformation)
        {
            Debug.Assert(profile != null);
            UndoManager undoman = new UndoManager();
            try
            {
                if (bLoadVisuProfileInformation)
                {
                    VersionInfo interfaceVersionInfo;
                    ProfileInformation profileInformation;
                    Int64 lTimeStamp;
                    String profilePath = String.Empty;
                    
                    if (profile is IVisualizationExtension)
                    {
                        // Extensions live under company, name and version folders; ordinary
                        // profiles under their name.
                        profilePath = this.ExtensionsRelativePath((IVisualizationExtension)profile);
                    }
                    else
                    {
                        profilePath = this.ProfilesRelativePath(profile.Name);
                    }

                    ReadProfileInformation(profilePath, out lTimeStamp, out interfaceVersionInfo, out profileInformation);
                    // Interface versions above major 3 keep the information as loaded, without the
                    // separate interface version file being applied.
                    if (interfaceVersionInfo.MajorVersion <= 3)
                    {
                        profileInformation.InterfaceVersionInfo =
                            new VersionInfo(
                            RepositoryRelativePath(profilePath, INTERFACEVERSIONINFO_FILENAME),
                            ENCODING);
                    }

                    undoman.DoAction(
                        new AssignProfileInformationAction(profile, profileInformation));
                }

                RepositoryContent content =
                    FileSystemRepositorySourceProfileWrapper.ForReading(_mySrc, profile).ReadRepositoryProfile();
                return new RepositoryProfile(profile, content);
            }
            catch
            {
                undoman.RestoreState();
                throw;
            }
            finally
            {
                undoman.Finish();
            }
        }

        /// <summary>
        /// Creates a new wrapper to read from a <see cref="RepositorySource"/>.
        /// </summary>
        /// <param name="src">Source to read from.</param>
        /// <returns>A new instance.</returns>
        public static FileSystemRepositorySourceWrapper ForReading(RepositorySource src)
        {
            if (src == null)
            {
                throw new ArgumentNullException("src");
            }
            // Produces a wrapper with no preloaded profiles, unlike the public constructor.
            return new FileSystemRepositorySourceWrapper() { _mySrc = src };
        }

        public Boolean ContainsLegacyRepositoryContent
        {
            get
            {
                return this._bContainsLegacy;
            }
        }

        /// <summary>
        /// Returns the live list, so changes made through it affect this wrapper.
        /// </summary>
        internal ICollection<VisualizationProfile> PreLoadedProfiles
        {
            get
            {
                return this._profiles;
            }
        }

        internal ICollection<VisualizationProfile> PreLoadedExtensions
        {
            get
            {
                return this._extensions;
            }
        }

        /// <summary>
        /// Checks a repository folder without an instance and returns true only when no message was
        /// collected. A root folder that exists but holds no files and no folders counts as
        /// consistent; a missing root yields one message. In the current format the root, every
        /// profile folder, every extension version folder and every HTML5 control version folder
        /// each get their own checker.
        /// </summary>
        internal static Boolean CheckConsistency(
            string stRootfolder,
            string stReposName,
            Boolean mentionUnknownNewProfileVersions,
            out String[] messages)
        {
            Debug.Assert(stRootfolder != null);
            Debug.Assert(stReposName != null);
            List<String> msgs = new List<string>();

            if (!Directory.Exists(stRootfolder))
            {
                msgs.Add(
                    String.Format(
                    Strings.Consistency_RootfolderNotExisting,
                    stReposName));
            }
            else
            {
                if (Directory.GetFiles(stRootfolder).Length > 0 ||
                    Directory.GetDirectories(stRootfolder).Length > 0)
                {
                    VersionInfo repositoryVersionInfo;
                    repositoryVersionInfo =
                        new VersionInfo(
                        RepositoryRelativePath(stRootfolder, FORMAT_INFO_FILENAME),
                        ENCODING);

                    // Legacy repositories are checked as a whole at the root, with no per-profile
                    // walk.
                    if (repositoryVersionInfo.LegacyOnly)
                    {
                        FileSystemRepositoryProfileConsistencyChecker checker =
                            new FileSystemRepositoryProfileConsistencyChecker(
                            stReposName, true, false, true);
                        checker.CheckConsistency(stRootfolder, msgs, false);
                    }
                    else if (repositoryVersionInfo.MajorVersion != MAJOR_VERSION)
                    {
                        msgs.Add(
                            String.Format(
                            Strings.Consistency_IncompatibleVersion,
                            stReposName));
                    }
                    else
                    {
                        FileSystemRepositoryProfileConsistencyChecker checker =
                            new FileSystemRepositoryProfileConsistencyChecker(
                            stReposName, true, true, true);
                        checker.CheckConsistency(stRootfolder, msgs, false);

                        // Any minor version above zero marks HTML5 controls as present; for
                        // example, formatinfo with 1.0 gives false and 1.1 gives true, and the
                        // flag is passed to every nested checker.
                        Boolean bHtml5ControlsPresent = repositoryVersionInfo.MinorVersion > 0;

                        // Throws when the profiles folder is missing; nothing here catches it.
                        foreach (String stProfileFolder in GetProfileFolders(stRootfolder))
                        {
                            String stProfileName = Path.GetFileName(stProfileFolder);
                            checker =
                                new FileSystemRepositoryProfileConsistencyChecker(
                                stReposName,
                                stProfileName,
                                bHtml5ControlsPresent,
                                mentionUnknownNewProfileVersions);
                            checker.CheckConsistency(
                                stProfileFolder,
                                msgs,
                                false);

                        }

                        // Extensions and HTML5 controls are optional: their company lookups return
                        // null when the root subfolder is absent.
                        String[] extensionCompanyFolders = GetExtensionCompanies(stRootfolder);
                        if (extensionCompanyFolders != null)
                        {
                            foreach (String extensionCompanyFolder in extensionCompanyFolders)
                            {
                                foreach (String extensionNameFolder in GetExtensionNames(extensionCompanyFolder))
                                {
                                    foreach (String extensionVersionFolder in GetExtensionVersions(extensionNameFolder))
                                    {
                                        checker =
                                            new FileSystemRepositoryProfileConsistencyChecker(
                                            stReposName,
                                            extensionVersionFolder,
                                            bHtml5ControlsPresent,
                                            mentionUnknownNewProfileVersions);
                                        checker.CheckConsistency(
                                            extensionVersionFolder,
                                            msgs,
                                            false);
                                    }
                                }
                            }
                        }

                        string[] html5ControlCompanyFolders = GetHtml5ControlCompanies(stRootfolder);
                        if (html5ControlCompanyFolders != null)
                        {
                            foreach (String html5ControlCompanyFolder in html5ControlCompanyFolders)
                            {
                                foreach (String html5ControlNameFolder in GetHtml5ControlNames(html5ControlCompanyFolder))
                                {
                                    foreach (String html5ControlVersionFolder in GetHtml5ControlVersions(html5ControlNameFolder))
                                    {
                                        checker =
                                           new FileSystemRepositoryProfileConsistencyChecker(
                                           stReposName,
                                           html5ControlVersionFolder,
                                           bHtml5ControlsPresent,
                                           mentionUnknownNewProfileVersions);
                                        checker.CheckConsistency(
                                            html5ControlVersionFolder,
                                            msgs,
                                            false);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The out parameter is assigned on every path, including the missing-root case.
            messages =
                msgs.ToArray();
            return messages.Length == 0;
        }

        #endregion
        
        #region single profile

        /// <summary>
        /// Copies a profile folder under a new name through an undoable action, so a failed copy is
        /// rolled back. Only the disk changes; no profile list in this wrapper is updated.
        /// </summary>
        internal void DuplicateProfile(String stOldProfile, VisualizationProfile profileDest)
        {
            Debug.Assert(stOldProfile != null);
            Debug.Assert(profileDest != null);
            UndoManager undoman = new UndoManager();
            try
            {
                String stSource = this.ProfilesRelativePath(stOldProfile);
                String stDest = this.ProfilesRelativePath(profileDest.Name);

                undoman.DoAction(new CopyDirectoryRecursivelyAction(stSource, stDest));
            }
            catch
            {
                undoman.RestoreState();
                throw;
            }
            finally
            {
                undoman.Finish();               
            }
        }

        /// <summary>
        /// Copies one extension version folder to another extension's path; the casts throw
        /// InvalidCastException in release builds if either argument is not an extension.
        /// </summary>
        internal void DuplicateExtension(VisualizationProfile profileOld, VisualizationProfile profileDest)
        {
            Debug.Assert(profileOld != null);
            Debug.Assert(profileDest != null);
            Debug.Assert(profileOld is IVisualizationExtension);
            Debug.Assert(profileDest is IVisualizationExtension);
            UndoManager undoman = new UndoManager();
            try
            {
                String stSource = this.ExtensionsRelativePath((IVisualizationExtension)profileOld);
                String stDest = this.ExtensionsRelativePath((IVisualizationExtension)profileDest);

                undoman.DoAction(new CopyDirectoryRecursivelyAction(stSource, stDest));
            }
            catch
            {
                undoman.RestoreState();
                throw;
            }
            finally
            {
                undoman.Finish();
            }
        }

        /// <summary>
        /// Removes the folder of a profile or, when bExtension is true, of an extension; the
        /// caller's flag picks the path and the cast, so a non-extension with true throws. A folder
        /// that does not exist is a no-op.
        /// </summary>
        internal void DeleteProfile(VisualizationProfile profileToDelete, bool bExtension)
        {
            Debug.Assert(profileToDelete != null);
            UndoManager undoman = new UndoManager();
            try
            {
                string stDirectoryToDelete = string.Empty;
                if (bExtension)
                {
                    IVisualizationExtension extension = (IVisualizationExtension)profileToDelete;
                    stDirectoryToDelete = this.ExtensionsRelativePath(extension);
                }
                else
                {
                    stDirectoryToDelete = this.ProfilesRelativePath(profileToDelete.Name);
                }

                if (Directory.Exists(stDirectoryToDelete))
                {
                    undoman.DoAction(new DeleteFolderAction(stDirectoryToDelete));
                }
            }
            catch
            {
                undoman.RestoreState();
                throw;
            }
            finally
            {
                undoman.Finish();
            }
        }
        #endregion

        #endregion
        
        #region helpers

        /// <summary>
        /// Legacy content is detected only by the presence of a repositoryinfo file in the root
        /// folder.
        /// </summary>
        private Boolean CheckForLegacy()
        {
            return AuthFile.Exists(this.RepositoryRelativePath("repositoryinfo"));
        }

        /// <summary>
        /// Collects every profile touched by either queue, plus the forced profile even when it has
        /// no queued changes, and derives a new profile for each. The dictionary serves as a set,
        /// so a profile with both installs and uninstalls is derived once.
        /// </summary>
        private RepositoryProfile[] DeriveNewProfiles(RepositoryProfile forcedUpdateProfile, UndoManager undoMan)
        {
            Debug.Assert(undoMan != null);
            Dictionary<RepositoryProfile, object> dictModifiedProfiles =
                new Dictionary<RepositoryProfile, object>();
            foreach (ChangeInstallationInformation changes in _dictElemsToInstallByProfile.Values)
            {
                dictModifiedProfiles[changes.Profile] = null;
            }
            foreach (ChangeInstallationInformation changes in _dictElemsToUninstallByProfile.Values)
            {
                dictModifiedProfiles[changes.Profile] = null;
            }
            if (forcedUpdateProfile != null
                && !dictModifiedProfiles.ContainsKey(forcedUpdateProfile))
            {
                dictModifiedProfiles[forcedUpdateProfile] = null;
            }

            List<RepositoryProfile> lstNewProfiles = new List<RepositoryProfile>();
            foreach (RepositoryProfile profile in dictModifiedProfiles.Keys)
            {
                lstNewProfiles.Add(DeriveChangedProfile(profile, undoMan));
            }

            return lstNewProfiles.ToArray();
        }

        /// <summary>
        /// Builds the new element list by type name: start from the current elements, drop queued
        /// uninstalls, then add queued installs, so an install replaces an element of the same
        /// name. Example: content A, B with B uninstalled and B2 (also named B) and C installed
        /// gives A, B2, C. Keys here use the default case-sensitive comparer.
        /// </summary>
        private RepositoryProfile DeriveChangedProfile(RepositoryProfile profile, UndoManager undoMan)
        {
            Debug.Assert(profile != null);
            Debug.Assert(undoMan != null);
            Dictionary<String, IVisualElementIdentification> dictIdId =
                new Dictionary<string, IVisualElementIdentification>();
            foreach (IVisualElementIdentification ident in profile.Content.Elements)
            {
                dictIdId[ident.TypeName] = ident;
            }

            ChangeInstallationInformation uninstallCur;
            if (_dictElemsToUninstallByProfile.TryGetValue(profile._Profile, out uninstallCur))
            {
                foreach (IVisualElementIdentification ident in uninstallCur.Elements)
                {
                    dictIdId.Remove(ident.TypeName);
                }
            }
            ChangeInstallationInformation installCur;
            if (_dictElemsToInstallByProfile.TryGetValue(profile._Profile, out installCur))
            {
                foreach (IVisualElementIdentification ident in installCur.Elements)
                {
                    dictIdId[ident.TypeName] = ident;
                }
            }

            // The original profile is duplicated, and the element assignment goes through the undo
            // manager with the original content and its current elements passed alongside the new
            // array.
            RepositoryProfile profileNew = profile.Duplicate();

            IVisualElementIdentification[] newElements = new IVisualElementIdentification[dictIdId.Count];
            dictIdId.Values.CopyTo(newElements, 0);
            undoMan.DoAction(new AssignElementsToContentAction(profileNew._Content, profile._Content, newElements, profile.Content.Elements));

            // Inputs are rebuilt only after the new element list is in place, since they are
            // gathered from those elements.
            DeriveElementInputs(profileNew);

            return profileNew;
        }
        
        /// <summary>
        /// Replaces the profile's input list with the union of all inputs its elements offer, keyed
        /// by type name ignoring case, so "Mouse" and "mouse" collapse into one entry and the last
        /// one enumerated wins. Each element then gets the shared array; the cast requires the
        /// concrete VisualElementIdentification type.
        /// </summary>
        private void DeriveElementInputs(RepositoryProfile profile)
        {
            Dictionary<String, IVisualElementInputInformation> dictTypeToInput =
                new Dictionary<string, IVisualElementInputInformation>(StringComparer.OrdinalIgnoreCase);
            foreach (IVisualElementIdentification ident in profile.Content.Elements)
            {
                foreach (IVisualElementInputInformation input in ident.AvailableInputs)
                {
                    dictTypeToInput[input.TypeName] = input;
                }
            }
            IVisualElementInputInformation[] uniqueInputs = new IVisualElementInputInformation[dictTypeToInput.Count];
            dictTypeToInput.Values.CopyTo(uniqueInputs, 0);
            profile._Content.Inputs = uniqueInputs;

            foreach (IVisualElementIdentification ident in profile.Content.Elements)
            {
                ((VisualElementIdentification)ident).AssignInputs(profile.Content.Inputs);
            }
        }

        /// <summary>
        /// True when another library already provides the type in the stored content or in the
        /// pending installs. Library names are compared with case-sensitive string inequality and
        /// type names ignoring case: with "Button" from LibA stored, installing "button" from LibB
        /// returns true and from LibA returns false. Pending uninstalls are not taken into account.
        /// </summary>
        private Boolean ContainsElementType(RepositoryProfile profile, String stType, String stSourceLib)
        {
            foreach (IVisualElementIdentification ident in profile.Content.Elements)
            {
                if (stSourceLib != ident.InstallationLibrary
                    && String.Compare(stType, ident.TypeName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return true;
                }
            }
            ChangeInstallationInformation install;
            // The queues are keyed by VisualizationProfile, so the RepositoryProfile's Profile is
            // cast to find its entry.
            if (this._dictElemsToInstallByProfile.TryGetValue((VisualizationProfile)profile.Profile, out install))
            {
                foreach (IVisualElementIdentification ident in install.Elements)
                {
                    if (stSourceLib != ident.InstallationLibrary
                        && String.Compare(stType, ident.TypeName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Plain Path.Combine; an absolute second part would replace the root entirely.
        /// </summary>
        private static string RepositoryRelativePath(String stRootFoler, String stFile)
        {
            return Path.Combine(stRootFoler, stFile);
        }

        private string RepositoryRelativePath(String stFile)
        {
            return RepositoryRelativePath(this._mySrc.RootFolder, stFile);
        }

        /// <summary>
        /// Gives root/profiles/&lt;name&gt;; an empty name yields the profiles folder itself.
        /// </summary>
        private String ProfilesRelativePath(String stRightPath)
        {
            return Path.Combine(this.RepositoryRelativePath(PROFILES_ROOT_FOLDER), stRightPath);
        }

        /// <summary>
        /// Gives root/extensions/&lt;company&gt;/&lt;name&gt;/&lt;version&gt; from the extension's
        /// properties.
        /// </summary>
        private String ExtensionsRelativePath(IVisualizationExtension extension)
        {
            return
                Path.Combine(
                Path.Combine(
                Path.Combine(this.RepositoryRelativePath(EXTENSIONS_ROOT_FOLDER), extension.Company),
                extension.Name),
                extension.Version);
        }

        /// <summary>
        /// Runs the consistency checker over the whole root; if it reports anything, no legacy
        /// profile is added and the repository silently stays empty. Otherwise a single
        /// LegacyProfile stands for the entire source.
        /// </summary>
        private void ReadLegacy()
        {
            Debug.Assert(this._mySrc != null);

            List<String> msgs = new List<string>();
            FileSystemRepositoryProfileConsistencyChecker checker =
                       new FileSystemRepositoryProfileConsistencyChecker(this._mySrc.Name, true, false, true);
            checker.CheckConsistency(this._mySrc.RootFolder, msgs, true);

            if (msgs.Count > 0)
            {
                return;
            }
            this._profiles.Add(new LegacyProfile(this._mySrc));
        }

        /// <summary>
        /// Throws DirectoryNotFoundException when the profiles folder does not exist.
        /// </summary>
        private static string[] GetProfileFolders(String stRootFolder)
        {
            return Directory.GetDirectories(RepositoryRelativePath(stRootFolder, PROFILES_ROOT_FOLDER));
        }

        /// <summary>
        /// Returns null rather than an empty array when the extensions folder is absent, so callers
        /// check for null.
        /// </summary>
        private static string[] GetExtensionCompanies(String stRootFolder)
        {
            string stExtensionRootFolder = RepositoryRelativePath(stRootFolder, EXTENSIONS_ROOT_FOLDER);
            if (Directory.Exists(stExtensionRootFolder))
            {
                return Directory.GetDirectories(stExtensionRootFolder);
            }
            return null;
        }
        /// <summary>
        /// Extension names and versions are simply the subfolders one level down; the same holds
        /// for the HTML5 control helpers below.
        /// </summary>
        private static string[] GetExtensionNames(String stRootFolder)
        {
            return Directory.GetDirectories(stRootFolder);
        }
        private static string[] GetExtensionVersions(String stRootFolder)
        {
            return Directory.GetDirectories(stRootFolder);
        }

        private static string[] GetHtml5ControlCompanies(String stRootFolder)
        {
            string stHtml5ControlRootFolder = RepositoryRelativePath(stRootFolder, HTML5_CONTROLS_ROOT_FOLDER);
            if (Directory.Exists(stHtml5ControlRootFolder))
            {
                return Directory.GetDirectories(stHtml5ControlRootFolder);
            }
            return null;
        }
        private static string[] GetHtml5ControlNames(String stRootFolder)
        {
            return Directory.GetDirectories(stRootFolder);
        }
        private static string[] GetHtml5ControlVersions(String stRootFolder)
        {
            return Directory.GetDirectories(stRootFolder);
        }

        private string[] GetProfileFolders()
        {
            return GetProfileFolders(this._mySrc.RootFolder);
        }
        private string[] GetExtensionCompanies()
        {
            return GetExtensionCompanies(this._mySrc.RootFolder);
        }

        /// <summary>
        /// Reads the three descriptor files of one profile or extension folder: the timestamp text,
        /// parsed as Int64 so a non-numeric file throws FormatException; the profileinfo archive,
        /// which must load as a ProfileInformation or the cast throws; and the folder's own
        /// formatinfo as the version. Every failure propagates to the caller, and the structural
        /// readers catch it per folder.
        /// </summary>
        private void ReadProfileInformation(
            string stProfilePath,
            out Int64 lTimeStamp,
            out VersionInfo vi,
            out ProfileInformation profileInfo)
        {
            String stTimeStamp = AuthFile.ReadAllText(Path.Combine(stProfilePath, TIMESTAMP_FILENAME), ENCODING);
            lTimeStamp = Int64.Parse(stTimeStamp);
            IArchiveReader reader = APEnvironment.CreateBinaryArchiveReader();
            reader.Initialize(Path.Combine(stProfilePath, PROFILEINFO_FILENAME));
            profileInfo = (ProfileInformation)reader.Load();
            vi = new VersionInfo(Path.Combine(stProfilePath, FORMAT_INFO_FILENAME), ENCODING);
        }

        #endregion
    }
}
