/*
 * Reads and writes the on-disk folder of one visualization profile inside a repository source. The
 * folder depends on the profile kind: legacy profiles use the repository root, extensions use
 * "extensions/company/name/version", and all others use "profiles/name". Reading rebuilds a
 * RepositoryContent from the serialized repository info, inputs and texts files plus one folder
 * per element type, and falls back to empty content on any error. Update rebuilds that folder from
 * a RepositoryProfile's content. It routes every file and state change through UndoManager
 * actions, reports progress through a divided callback, and ends with code conversion that yields
 * the interface version. Static helpers compute write targets for element descriptions and icons
 * from each element's own installation profile.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Drawing;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.IECCodeConverter;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// Only instances built by the two-argument constructor hold a RepositoryProfile and can run
    /// Update. Instances from ForReading support reading and path queries. The parameterless
    /// constructor leaves the source and profile unset as well.
    /// </summary>
    public class FileSystemRepositorySourceProfileWrapper
    {
        /// <summary>
        /// Forwards each progress report divided by the number of changed profiles. With
        /// iNumChanged 4, a report of 20 becomes 5. Integer division truncates, so 22 with 3
        /// becomes 7.
        /// </summary>
        private class SplitPercentageHelper
        {
            private int _iNum;
            private PercentageLongRunningCallback _callback;
            public SplitPercentageHelper(PercentageLongRunningCallback callback, int iNumChanged)
            {
                // iNumChanged is the divisor in Callback; a zero value would make every progress
                // report throw DivideByZeroException.
                Debug.Assert(iNumChanged != 0);
                Debug.Assert(callback != null);

                _iNum = iNumChanged;
                _callback = callback;
            }
            public void Callback(int iPercent)
            {
                // Integer division, so results round toward zero; for example 15 divided by 2
                // reports 7.
                _callback(iPercent / _iNum);
            }
        }

        /// <summary>
        /// Repository whose RootFolder anchors every path this class builds through
        /// ProfileRelativePath.
        /// </summary>
        private IRepositorySource _mySrc;
        /// <summary>
        /// Profile that selects the folder layout in the static ProfileRelativePath and receives
        /// the profile and interface version information assigned during Update.
        /// </summary>
        private VisualizationProfile _profile;
        /// <summary>
        /// Carries the content written by Update; it stays null for instances from ForReading, and
        /// every update step asserts on it.
        /// </summary>
        private RepositoryProfile _reposProfile;

        /// <summary>
        /// Formatted with the repository application name derived from the source name;
        /// BootprojectPath places the result in the profile folder, so an application named "X"
        /// gives "X.app".
        /// </summary>
        public const string BootprojectFilePattern = "{0}.app";
        public const string CompileInfoFileName = "compileinfo";
        /// <summary>
        /// Serialized element description inside each element folder; IsElementFolder accepts this
        /// name in any letter case.
        /// </summary>
        public const string ElementDescriptionFileName = "description";

        public const string RepositoryInfoFileName = "repositoryinfo";
        /// <summary>
        /// The icon prefixes are followed by an index and IconExtension, giving names such as
        /// "smallicon0.bmp" and "largeicon2.bmp".
        /// </summary>
        public const string SmallIconBase = "smallicon";
        public const string LargeIconBase = "largeicon";
        public const string IconExtension = "bmp";
        public const string InputsFileName = "inputs";
        public const string PersistantTextsTable = "translatedtexts";
        public const string ProfileInfo = "profileinfo";
        
        /// <summary>
        /// The timestamp file receives DateTime.Now.Ticks each time WriteTimestamp runs.
        /// </summary>
        public const string TimeStamp = "timestamp";

        // profile format info
        public const int MAJOR_VERSION_OFFLINEPAINTINGBYRUNTIME = 1;    // earlier profiles not compatible 
        public const int MAJOR_VERSION_WITHWEBVISU_CLIENT = 2;          // Profiles are generated with Web-Client -.NET 2.0, profiles are now compiled for the profile library and not for the runtime             
        /// <summary>
        /// WriteFormatInfo always writes this major version together with
        /// MINOR_VERSION_LOCALIZEDTEXTS as the formatinfo content.
        /// </summary>
        public const int MAJOR_VERSION_RECENT = 3;       // redefine only in cases of changed profile format
        public const int MINOR_VERSION_INITIAL = 0;											        
        public const int MINOR_VERSION_OFFLINEPAINTINGBYRUNTIME_WITHCONVERTEDCODE = 1;  // earlier profiles not compatible 
        public const int MINOR_VERSION_INTERFACEVERSIONINFO = 2;    // since 26.01.2005
        public const int MINOR_VERSION_LOCALIZEDTEXTS = 3;          // since 19.03.2005
        public const int MINOR_VERSION_HTML5_CONTROLS = 4;          // since 1.8.2014

        /// <summary>
        /// Takes the visualization profile from the RepositoryProfile, so path building and Update
        /// work on the same profile that owns the content.
        /// </summary>
        public FileSystemRepositorySourceProfileWrapper(IRepositorySource src, RepositoryProfile profile)
        {
            Debug.Assert(src != null);
            Debug.Assert(profile != null);

            _mySrc = src;
            _profile = profile._Profile;
            _reposProfile = profile;
        }

        /// <summary>
        /// Leaves all three fields null; ProfileRelativePath asserts on a null source and profile.
        /// </summary>
        public FileSystemRepositorySourceProfileWrapper()
        {
        }

        /// <summary>
        /// Leaves _reposProfile null, so the result serves reading methods and path members only;
        /// Update and the write steps assert on that field.
        /// </summary>
        public static FileSystemRepositorySourceProfileWrapper ForReading(IRepositorySource src, VisualizationProfile profile)
        {
            Debug.Assert(src != null);
            Debug.Assert(profile != null);
            
            return new FileSystemRepositorySourceProfileWrapper
            {
                _mySrc = src, 
                _profile = profile
            };
        }

        /// <summary>
        /// Pairs the profile with empty content bound to the source, without reading any file from
        /// disk.
        /// </summary>
        public RepositoryProfile LoadPreProfile()
        {
            return new RepositoryProfile(
                _profile, 
                new RepositoryContent(_mySrc, new IVisualElementIdentification[0], new IVisualElementInputInformation[0]));
        }

        /// <summary>
        /// True only when the boot project file named by BootprojectPath exists; nothing else in
        /// the folder is checked.
        /// </summary>
        public bool BootprojectAvailable
        {
            get { return AuthFile.Exists(BootprojectPath); }
        }

        /// <summary>
        /// Restores content in a fixed order: repository info (type map, categories, drawing mode
        /// and the list of element type names), then inputs, texts and finally element folders.
        /// Without readable repository info the type name list stays empty, so no elements load
        /// even when element folders exist.
        /// </summary>
        public RepositoryContent ReadRepositoryProfile()
        {
            try
            {
                RepositoryContent cont = new RepositoryContent(_mySrc, new IVisualElementIdentification[0], new IVisualElementInputInformation[0]);
                string[] ElementTypes = new string[0];

                // fill repository infos
                RepositoryPersistentInfo prepos = ReadRepositoryInfo();
                if (prepos != null)
                {
                    // The stored types table is wrapped in a new CodegenerationTypesMap; the
                    // categories map is built from the stored categories and their default values.
                    cont.TypesMap = new CodegenerationTypesMap(prepos.TypesMap);
                    ElementTypes = prepos.ElementsIndex.RegisteredTypeNames;
                    cont.ConvertedCodeDrawingMode = prepos.ConvertedCodeDrawingMode;
                    cont.CategoriesMap = new PredefinedPropertiesCategoriesMap(prepos.CategoriesMap, prepos.CategoryDefaultValues);
                    // Library paths and localization keys are optional in the stored info and are
                    // copied onto the categories map only when present.
                    if (prepos.CategoriesLibraryPaths != null)
                    {
                        cont.CategoriesMap.CategoriesLibraryPaths = prepos.CategoriesLibraryPaths;
                    }

                    if (prepos.CategoriesLocalizationKeys != null)
                    {
                        cont.CategoriesMap.CategoriesLocalizationKeys = prepos.CategoriesLocalizationKeys;
                    }
                }

                // Fill inputs info
                AllInputsPersistentInfo pinputs = ReadInputsInfo();
                // Each of the three read helpers returns null for a missing or unreadable file;
                // the content then keeps what its constructor set for that part.
                if (pinputs != null)
                {
                    cont.Inputs = pinputs.AllInputs;
                }

                // Fill persistant texts table
                PersistantTextsTable texts = ReadTextsTable();
                if (texts != null)
                {
                    cont.PersistantTexts = texts;
                }

                // Fill list of elements
                ArrayList alElements = new ArrayList();
                // Only type names listed in the repository info are tried. A folder must exist,
                // pass IsElementFolder and hold a readable description; otherwise it is skipped
                // instead of failing the whole read.
                foreach (string stElement in ElementTypes)
                {
                    string stElementFolder = ProfileRelativePath(stElement);
                    if (Directory.Exists(stElementFolder) && IsElementFolder(stElementFolder))
                    {
                        VisualElementIdentification elem = ReadElementFromFolder(stElementFolder);
                        if (elem != null)
                        {
                            // Links the element to the input information loaded above, so inputs
                            // must be filled before elements are read.
                            elem.AssignInputs(cont.Inputs);
                            alElements.Add(elem);
                        }
                    }
                }
                // The ArrayList is copied into a typed array because the content exposes its
                // elements as IVisualElementIdentification[].
                IVisualElementIdentification[] elements = new IVisualElementIdentification[alElements.Count];
                alElements.CopyTo(elements);
                cont.Elements = elements;
                return cont;
            }
            catch (Exception e)
            {
                // Any exception, including one raised while reading element folders, discards the
                // partial result and returns empty content for the source.
                Debug.WriteLine(e.Message);
                return RepositoryContent.GetEmpty(_mySrc);
            }
        }

        /// <summary>
        /// Checks, if the main library used by the profile is new enough
        /// </summary>
        /// <param name="profile">the profile to be checked</param>
        /// <returns>true, if _profile uses main library v.3.4 or explicitly newer.</returns>
        /// <remarks>This method also returns false, if test of version numbers fails due to malformed numbers.</remarks>
        private bool UsesSupportedLibraryVersions(VisualizationProfile profile)
        {
            Debug.Assert(profile != null);

            // Only the first library marked MainElementLibrary decides the result. For example, a
            // main library at 3.3.x returns false, while 3.4 or later returns true.
            foreach (SingleLibraryInformation lib in profile.ProfileInfo.Libraries._Libraries)
            {
                if (lib.UsageType == VisuLibraryUsage.MainElementLibrary)
                {
                    // v3.2 and earlier are no more supported
                    if (lib.Version < new Version(3, 4))
                    {
                        return false;
                    }
                    return true;
                }
            }

            // no main element library found? it seems, these repository info files are not generated via Update(UndoManager,...)
            return false;
        }

        /// <summary>
        /// Rewrites the profile folder from _reposProfile's content, with every change done through
        /// undoMan so the whole update can be undone. With no elements it resets the folder to an
        /// empty profile. Otherwise it checks libraries, then regenerates profile info, tables,
        /// inputs, element folders, texts and converted code. iNumChanged divides every progress
        /// value. placeHolders, when given, enable placeholder resolution only while the files are
        /// written.
        /// </summary>
        internal void Update
        (
            UndoManager undoMan,
            PercentageLongRunningCallback callback,
            int iNumChanged,
            LibraryPlaceholderDefinitions placeHolders,
            bool bExtension,
            string stProfilePathToLink,
            string stLibraryPlaceholderPath
        )
        {
            Debug.Assert(undoMan != null);
            Debug.Assert(_reposProfile != null);
            Debug.Assert(_reposProfile._Content != null);

            // A no-op target keeps every later callback invocation free of null checks.
            if (callback == null)
            {
                // do not expect all dependencies: callback may be null
                callback = new PercentageLongRunningCallback(Dummy);
            }

            // Wrapped after the null check so the divider always has a target. Every progress
            // value below reaches the caller divided by iNumChanged; for two profiles, 24 becomes
            // 12.
            callback = new PercentageLongRunningCallback(new SplitPercentageHelper(callback,iNumChanged).Callback);

            // The root folder must exist before ClearRepository or DeleteNonElementFolders list
            // its contents.
            if (!Directory.Exists(ProfileRootPath))
            {
                undoMan.DoAction(new CreateFolderAction(ProfileRootPath));
            }
            // An empty content resets the folder: all files and subfolders go, and only format
            // info, timestamp and empty profile information are written.
            if (_reposProfile.Content.Elements.Length == 0)
            {
                this.ClearRepository(undoMan);     
                     
                // write essential infos
                this.WriteFormatInfo(undoMan);
                this.WriteTimestamp(undoMan);

                // The empty profile information is both assigned to the profile and written to the
                // profileinfo file, so memory and disk agree and both revert together on undo.
                VisualElemRepository.Profiles.ProfileInformation pi = VisualElemRepository.Profiles.ProfileInformation.CreateEmpty();
                undoMan.DoAction(new AssignProfileInformationAction(_profile, pi));                
                WriteProfileInformation(pi, undoMan);
            }
            else
            {
                // requirement for IsPersonalVisu catches
                undoMan.DoAction(new LoadNeededLibrariesAction(_reposProfile.Content, placeHolders));

                callback(20);
                // Old files and stale element folders are removed before anything new is written;
                // a subfolder survives only when it is named after a current element type.
                FileUtilities.DeleteOldFiles(ProfileRootPath, undoMan);
                this.DeleteNonElementFolders(undoMan);
                callback(22);

                // derived profiles do not override inherited project information
                // -> write profileinfo file in both cases
                bool bDoCodeConversion;
                // Must run before the version check below. It queues an
                // AssignProfileInformationAction for _profile, and UsesSupportedLibraryVersions
                // reads the main library version from _profile.ProfileInfo.
                this.UpdateAndWriteProfileInformation(_reposProfile.Content, undoMan, placeHolders, out bDoCodeConversion);
                // The update stops with ProfileOnlyWithNewerLibrariesException, after the
                // profileinfo file is already written, when the main library is missing or older
                // than 3.4 or when no library requests code conversion.
                if (!this.UsesSupportedLibraryVersions(this._profile) || !bDoCodeConversion) 
                {
                    throw new ProfileOnlyWithNewerLibrariesException();
                }
                callback(24);    
                
                try
                {
                    // Placeholders are defined and installation-time resolution is enabled only
                    // inside this try. The finally block disables it again, so a failure in any
                    // step below does not leave it switched on.
                    if (placeHolders != null)
                    {
                        VisuRepositoryInstallationResolver.Singleton.DefinePlaceholders(placeHolders);
                        VisuLibraryResolver.EnableDuringInstallation();
                    }
                    // The type and category maps are rebuilt before WriteRepositoryInfo serializes
                    // the content that holds them; ReadRepositoryProfile later restores both maps
                    // from that file.
                    FillSpecialTablesFromLibraries(undoMan);
                    callback(10);
                    WriteInputInformation(undoMan);
                    callback(15);
                    this.WriteElementFolders(undoMan);
                    callback(17);
                    // Converted code drawing mode is always true here, both in the written
                    // repository info and, through the undo action, in the content itself.
                    bool bConvertedCodeDrawingMode = true;

                    this.WriteRepositoryInfo(undoMan, bConvertedCodeDrawingMode);
                    callback(18);
                    undoMan.DoAction(new AssignUseConvertedCodeAction(_reposProfile._Content, bConvertedCodeDrawingMode));

                    this.WriteTimestamp(undoMan);
                    callback(19);

                    this.WriteFormatInfo(undoMan);
                    callback(20);


                    // Text collection runs after the element folders and repository info are
                    // written and before code conversion.
                    this.WritePersistantTexts(undoMan);

                    callback(25);    

                    string stInterfaceVersion;
                    // Code conversion runs after all other files are written. The interface
                    // version it reports is assigned to the profile and then written to the
                    // interfaceversioninfo file.
                    this.DoCodeConversion(undoMan, callback, bExtension, stProfilePathToLink, stLibraryPlaceholderPath, out stInterfaceVersion);
                    undoMan.DoAction(new AssignInterfaceVersionAction(_profile, stInterfaceVersion));
                    this.WriteInterfaceVersionInfo(undoMan, stInterfaceVersion);
                }
                finally
                {
                    if (placeHolders != null)
                    {
                        VisuLibraryResolver.DisableDuringInstallation();
                    }
                    // Failed resolutions are reset whether or not placeholders were given and
                    // whether or not the update succeeded.
                    VisuRepositoryInstallationResolver.Singleton.ResetFailedResolutions();
                }
            }
            this.AfterUpdate();                
        }

        /// <summary>
        /// Generates the conversion application for all installable elements and inputs of the
        /// content into the profile root, with results copied there and error messages shown. Only
        /// the interface version is returned to the caller; the output guid is discarded.
        /// </summary>
        private void DoCodeConversion(UndoManager undoMan, PercentageLongRunningCallback callback, bool bGenerateExtension, string stProfilePathToLink, string stLibraryPlaceholderPath, out string stInterfaceVersion)
        {
            // Base flags for a normal profile; they include the virtual device and FBD libraries,
            // which extension generation removes below.
            ConversionFlags flags = ConversionFlags.FlagOverwriteAcceptedResults
                                    | ConversionFlags.FlagRecompile
                                    | ConversionFlags.FlagArchive
                                    | ConversionFlags.FlagForVisuCodeGeneration
                                    | ConversionFlags.FlagClearRuntimeFiles
                                    | ConversionFlags.FlagNoSourceFile
                                    | ConversionFlags.FlagTextualOptOff
                                    | ConversionFlags.FlagUseVirtualDevice
                                    | ConversionFlags.FlagUseFBDLibraries;

            if (bGenerateExtension)
            {
                // Extension profiles switch to extension code generation, and the two removals
                // that follow make that mode run without the virtual device or FBD libraries.
                flags |= ConversionFlags.FlagForVisuExtensionCodeGeneration;

                // make sure that the virtual device is not even added temporarily
                flags &= ~ConversionFlags.FlagUseVirtualDevice;

                // make sure that no FBD->ST conversion can take place
                flags &= ~ConversionFlags.FlagUseFBDLibraries;
            }

            // ExtensionName is empty for non-extension profiles, so the generator receives an
            // extension name only for extensions.
            ConversionApplicationGenerator gen = new ConversionApplicationGenerator(undoMan);
            Guid guidOutput;
            gen.Generate(new GenerationArguments() 
                { 
                    VisualElements = InstallableVisualElement.CreateInstances(_reposProfile.Content), 
                    Inputs = _reposProfile.Content.Inputs, 
                    ProfileRootPath = ProfileRootPath,
                    Extension = ExtensionName,
                    ProfilePathToLink = stProfilePathToLink,
                    Callback = callback,
                    Flags = flags,
                    CopyResult = true,
                    ShowErrorMessages = true,
                    IsCommand = false,
                    LibraryPlaceholderPath = stLibraryPlaceholderPath
                }, out guidOutput, out stInterfaceVersion);
        }

        /// <summary>
        /// Derives the profile information from every library the content depends on and writes it.
        /// Libraries come from element installation libraries (with their element type names),
        /// input libraries and the main library. Their properties are combined, and placeholder
        /// resolutions are added as replacement libraries. bDoCodeConversion becomes true when any
        /// of those libraries requests code conversion.
        /// </summary>
        private void UpdateAndWriteProfileInformation(IRepositoryContent2 content, UndoManager undoMan, LibraryPlaceholderDefinitions placeholdersToDefine, out bool bDoCodeConversion)
        {
            Debug.Assert(content != null, "content != null");
            Debug.Assert(undoMan != null, "undoMan != null");
            Debug.Assert(placeholdersToDefine != null, "placeholdersToDefine != null");

            bDoCodeConversion = false;

            // assemble list of libraries which must be contained in profileinfo
            Dictionary<string, List<string>> dicLibraries = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

            // add all element libraries together with its visu elements
            foreach (IVisualElementIdentification elem in content.Elements)
            {
                List<string> lstTypeNames;
                // Library names are compared without case, so elements from "Lib" and "lib" share
                // one entry that lists both type names.
                if (!dicLibraries.TryGetValue(elem.InstallationLibrary, out lstTypeNames))
                {
                    lstTypeNames = new List<string>();
                    dicLibraries.Add(elem.InstallationLibrary, lstTypeNames);
                }
                lstTypeNames.Add(elem.TypeName);
            }

            foreach (IVisualElementInputInformation input in content.Inputs)
            {
                // Input libraries not already present get a null type list, so no per-element
                // updates are gathered for them. Each must be open in a project, otherwise the
                // update fails with InputLibraryNotLoaded.
                if (!dicLibraries.ContainsKey(input.InstallationLibrary))
                {
                    int dummyhandle;
                    if (!Utilities.ProjectHandleIfOpened(input.InstallationLibrary, out dummyhandle))
                    {
                        throw new UpdateAnythingNecessaryException(Strings.InputLibraryNotLoaded);
                    }
                    dicLibraries[input.InstallationLibrary] = null;
                }
            }

            // The main library is listed even when it supplies no element, so its properties and
            // its MainElementLibrary role still reach the profile information.
            if (placeholdersToDefine != null)
            {
                if (!dicLibraries.ContainsKey(placeholdersToDefine.MainLibDisplayName))
                {
                    // main library is not empty, but contains no visu elements
                    // add it nevertheless
                    dicLibraries.Add(placeholdersToDefine.MainLibDisplayName, null);
                }
            }

            // Across libraries, device placeholders, code conversion and loading into the project
            // turn true if any library sets them. The language model version is the first non-null
            // one met in dictionary enumeration order.
            bool bDevicePlaceholdersUsed = false;
            string stLanguageModelVersion = null;

            bool bLoadLibrariesIntoProject = false;

            // add dependencies
            PluginConstraintHelper pluginConstraintHelper = new PluginConstraintHelper();
            ProfileGlobalUpdatesAttributeHelper libUpdateAttributeHelper = new ProfileGlobalUpdatesAttributeHelper();
            VisualElementUpdatesHelper visuUpdateAttributeHelper = new VisualElementUpdatesHelper();
            ProfileSwitchUpdateInformation switchUpdateInfo = new ProfileSwitchUpdateInformation();

            foreach (KeyValuePair<string, List<string>> kvpLib in dicLibraries) 
            {
                string stLibraryDisplayName = kvpLib.Key;
                // Properties are looked up by display name; the same name is parsed below into
                // category, version and company.
                LibraryPropertiesInformation libPropInfo = LibrariesInformationUtil.GetLibraryPropertyInformation(stLibraryDisplayName);
                Debug.Assert(libPropInfo != null);

                // union the libPropInfo.DevicePlaceholdersUsed
                if (!bDevicePlaceholdersUsed)
                {
                    bDevicePlaceholdersUsed = libPropInfo.DevicePlaceholdersUsed;
                }

                // if libPropInfo.LanguageModelVersion is not empty, use it
                if ((stLanguageModelVersion == null) && (libPropInfo.LanguageModelVersion != null))
                {
                    stLanguageModelVersion = libPropInfo.LanguageModelVersion;
                }

                if (libPropInfo.DoCodeConversion) 
                {
                    bDoCodeConversion = true;
                }

                // if any library demands to be loaded into the project, this setting is used
                if (!bLoadLibrariesIntoProject)
                {
                    bLoadLibrariesIntoProject = libPropInfo.LoadLibrariesIntoProject;
                }

                // if the library provides profile switch update information, find the library's
                // guids for each visu version and add the information to the switch update info
                if (libPropInfo.UpdateProviderGuid != Guid.Empty)
                {
                    string stLibCategoryId;
                    string stLibVersion;
                    string stLibCompanyId;
                    // The display name must split into category, version and company. The version
                    // text is then parsed by System.Version, which throws on text without at least
                    // a major and minor part.
                    if (!APEnvironment.LibraryLoader.ParseDisplayName(stLibraryDisplayName, out stLibCategoryId, out stLibVersion, out stLibCompanyId))
                    {
                        throw new ArgumentException("invalid library display name", "kvpLib.Key");
                    }
                    // The provider is registered per category and company, not per version.
                    switchUpdateInfo.AddProvider(stLibCategoryId, stLibCompanyId, libPropInfo.UpdateProviderGuid);

                    // add necessary updates from the library's ProfileUpdatesAttribute
                    Version ver = new Version(stLibVersion);
                    libUpdateAttributeHelper.AddUpdatesFromAttribute(
                        stLibCategoryId,
                        stLibCompanyId,
                        ver,
                        libPropInfo.NecessaryVisuUpdates,
                        libPropInfo.NecessaryLibUpdates
                        );

                    // add necessary updates from all enumerators used in this library
                    if (kvpLib.Value != null)
                    {
                        // Only libraries with an update provider and a type name list get
                        // per-element updates; each type's signature is looked up in its own
                        // library.
                        foreach (string stTypeName in kvpLib.Value)
                        {
                            ISignature sign = Utilities.FindSignatureInLibrary(stLibraryDisplayName, stTypeName);
                            Debug.Assert(sign != null);
                            visuUpdateAttributeHelper.AddUpdatesFromSignature(stLibCategoryId, stLibCompanyId, ver, sign);
                        }
                    }
                }

                // Version constraints are gathered from every library, whether or not it has an
                // update provider.
                pluginConstraintHelper.AddConstraintsFromAttribute(libPropInfo.VersionConstraintsAttributeValue);
            }

            // Pairs each library with its role in the profile. The main library is recognized by a
            // case-sensitive == comparison with MainLibDisplayName, unlike the case-insensitive
            // dictionary lookups.
            List<KeyValuePair<string, VisuLibraryUsage>> allLibDisplayNames = new List<KeyValuePair<string, VisuLibraryUsage>>();

            // add all dependant libraries
            foreach (string stLibraryDisplayName in dicLibraries.Keys)
            {
                // by default, used libraries are element libraries
                VisuLibraryUsage libUsageType = VisuLibraryUsage.ElementLibrary;
                if (stLibraryDisplayName == placeholdersToDefine.MainLibDisplayName)
                {
                    libUsageType = VisuLibraryUsage.MainElementLibrary;
                }

                allLibDisplayNames.Add(new KeyValuePair<string, VisuLibraryUsage>(stLibraryDisplayName, libUsageType));
            }
            // Each placeholder's resolution library is listed as PlaceholderReplacementLibrary
            // unless the dictionary already holds it, in which case its element or main role is
            // kept.
            foreach (LibraryPlaceholderDefinition placeholderDef in placeholdersToDefine)
            {
                // if placeholder replacement library is already in list, keep it, because a normal library means always a normal visu
                string stOriginalLibraryDisplayName = placeholderDef.Resolution;

                if (dicLibraries.ContainsKey(stOriginalLibraryDisplayName))
                {
                    continue;
                }

                allLibDisplayNames.Add(new KeyValuePair<string, VisuLibraryUsage>(stOriginalLibraryDisplayName, VisuLibraryUsage.PlaceholderReplacementLibrary));
            }

            // assemble the profile_libdict
            LibrariesInformation libinfo = new VisualElemRepository.Profiles.LibrariesInformation();
            // Libraries enter the information in list order: dictionary entries first, then
            // replacement libraries.
            foreach (KeyValuePair<string, VisuLibraryUsage> kvpLibName in allLibDisplayNames)
            {
                libinfo.Add(new SingleLibraryInformation(kvpLibName.Key, kvpLibName.Value));
            }

            // combine updates retrieved from Attributes with the manually recognized updates
            // libraries may report switching conflicts via ProfileUpdatesAttribute
            foreach (ProfileSwitchGlobalChangeDescription globalUpdate in libUpdateAttributeHelper.ResultingUpdates)
            {
                // Global switch updates from library attributes and element updates from
                // signatures are merged into the provider information gathered in the loop.
                switchUpdateInfo.AddNecessaryUpdate(globalUpdate);
            }
            foreach (ProfileSwitchElementChangeDescription elementUpdate in visuUpdateAttributeHelper.ResultingElementUpdates)
            {
                switchUpdateInfo.AddNecessaryUpdate(elementUpdate);
            }

            // write profile information file
            var profileInfo = new VisualElemRepository.Profiles.ProfileInformation(libinfo, switchUpdateInfo, pluginConstraintHelper.ResultingConstraints);

            // The combined flags are copied onto the information; the language model version is
            // set only when some library supplied one.
            profileInfo.DevicePlaceholdersUsed = bDevicePlaceholdersUsed;
            if (stLanguageModelVersion != null)
            {
                profileInfo.LanguageModelVersionInfo = new VersionInfo(stLanguageModelVersion);
            }

            profileInfo.LoadLibrariesIntoProject = bLoadLibrariesIntoProject;

            // The information is assigned to the profile before the file is written, both as
            // undoable actions, so profile and profileinfo file revert together.
            undoMan.DoAction(new AssignProfileInformationAction(_profile, profileInfo));

            WriteProfileInformation(profileInfo, undoMan);            
        }

        /// <summary>
        /// Writes the given information to the profileinfo file in the profile folder as an
        /// undoable action.
        /// </summary>
        private void WriteProfileInformation(VisualElemRepository.Profiles.ProfileInformation profileInfo, UndoManager undoMan)
        {
            Debug.Assert(profileInfo != null);
            Debug.Assert(undoMan != null);

            undoMan.DoAction(new WriteProfileInfoFileAction(ProfileRelativePath(ProfileInfo), profileInfo));
        }

        /// <summary>
        /// Rebuilds the content's types map and categories map from library signatures. Collects
        /// the element installation libraries and everything they depend on, scans the precompile
        /// contexts of those libraries for signatures tagged as visu tables, and loads the tables
        /// from their comment texts. Both maps replace the old ones through undoable actions.
        /// </summary>
        private void FillSpecialTablesFromLibraries(UndoManager undoMan)
        {
            Debug.Assert(undoMan != null);
            Debug.Assert(_reposProfile != null);
            Debug.Assert(_reposProfile.Content != null);

            // Installation libraries of all elements, deduplicated with case-sensitive keys; only
            // the keys are used.
            Dictionary<string, object> dictAllBuildingLibraries = new Dictionary<string, object>();
            foreach (IVisualElementIdentification elem in this._reposProfile.Content.Elements)
            {
                if (!dictAllBuildingLibraries.ContainsKey(elem.InstallationLibrary))
                {
                    dictAllBuildingLibraries.Add(elem.InstallationLibrary, null);
                }
            }

            // Display names of those libraries and of every library they depend on, deduplicated
            // without case.
            Dictionary<string, object> dictAllDepLibraries =  new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, object> kvp in dictAllBuildingLibraries)
            {
                IManagedLibraryRepository dummy;
                // A name that FindLibrary cannot resolve adds no display name of its own.
                IManagedLibrary lib = APEnvironment.ManagedLibraryMgr.FindLibrary(kvp.Key, out dummy);
                if (lib != null)
                {
                    if (!dictAllDepLibraries.ContainsKey(lib.DisplayName))
                    {
                        dictAllDepLibraries.Add(lib.DisplayName, null);
                    }
                }
                foreach (IManagedLibrary dependentLib in LibraryCollector.CollectDependantLibraries(new IManagedLibrary[] { lib }))
                {
                    if (dependentLib != null && !dictAllDepLibraries.ContainsKey(dependentLib.DisplayName))
                    {
                        dictAllDepLibraries.Add(dependentLib.DisplayName, null);
                    }
                }
            }

            List<KeyValuePair<string, string>> allTypesTableContents = new List<KeyValuePair<string, string>>();
            List<KeyValuePair<ISignature, string>> allCategoryTableContents = new List<KeyValuePair<ISignature, string>>();

            // Only precompile contexts whose library path is in the collected set contribute,
            // compared without case through the set's comparer.
            foreach (IPreCompileContext precon in APEnvironment.LanguageModelMgr.AllPreCompileContexts(false, true))
            {
                if (!dictAllDepLibraries.ContainsKey(precon.LibraryPath))
                {
                    continue;
                }
                foreach (ISignature sig in precon.AllSignatures)
                {
                    // A signature needs both the table attribute and a comment, whose text is the
                    // table content. VisuTypesTable is tested first, so a signature carrying both
                    // table attributes lands only in the types table.
                    if (sig.HasAttribute("VisuTypesTable") && sig.HasAttribute(CompileAttributes.ATTRIBUTE_COMMENT))
                    {
                        allTypesTableContents.Add(new KeyValuePair<string, string>(sig.OrgName, sig.GetAttributeValue(CompileAttributes.ATTRIBUTE_COMMENT)));
                    }
                    else if (sig.HasAttribute("VisuCategoryTable") && sig.HasAttribute(CompileAttributes.ATTRIBUTE_COMMENT))
                    {
                        allCategoryTableContents.Add(new KeyValuePair<ISignature, string>(sig, sig.GetAttributeValue(CompileAttributes.ATTRIBUTE_COMMENT)));
                    }
                }
            }

            // The fresh maps replace the content's maps rather than merging into them. The generic
            // action receives the old map, so undo can put it back.
            CodegenerationTypesMap typesMap = new CodegenerationTypesMap();
            typesMap.LoadFromComments(allTypesTableContents);
            undoMan.DoAction(new AssignGenericAction<CodegenerationTypesMap>(
                this._reposProfile._Content,
                this._reposProfile._Content.TypesMap,
                typesMap,
                delegate(RepositoryContent content, CodegenerationTypesMap newTypesMap)
                {
                    content.TypesMap = newTypesMap;
                }));

            PredefinedPropertiesCategoriesMap categoriesMap = new PredefinedPropertiesCategoriesMap();
            categoriesMap.LoadFromComments(allCategoryTableContents);
            undoMan.DoAction(new AssignGenericAction<PredefinedPropertiesCategoriesMap>(
                this._reposProfile._Content,
                this._reposProfile._Content.CategoriesMap,
                categoriesMap,
                delegate(RepositoryContent content, PredefinedPropertiesCategoriesMap profileCategoriesMap)
                {
                    content.CategoriesMap = profileCategoriesMap;
                }));
        }

        /// <summary>
        /// Copies a file into place as an undoable action only when needed. Both paths must
        /// normalize to absolute paths or an ArgumentException is thrown. Identical paths and
        /// destinations already matching the source's write time are left alone.
        /// </summary>
        private void AssureFileInDestination(string stPathSource, string stPathDestination, UndoManager undoMan)
        {
            bool bIsAbsolute;
            string stFullSource = Utilities.NormalizePath(stPathSource, out bIsAbsolute);
            if (!bIsAbsolute)
            {
                throw new ArgumentException("stPathSource");
            }

            string stFullDestination = Utilities.NormalizePath(stPathDestination, out bIsAbsolute);
            if (!bIsAbsolute)
            {
                throw new ArgumentException("stPathDestination");
            }

            // otherwise, if the source and destination are equal: copy not
            if (stFullSource == stFullDestination)
            {
                return;
            }

            // Is the file already up to date in destination, copy not
            if (AuthFile.Exists(stFullDestination) && AuthFile.GetLastWriteTime(stFullSource) == AuthFile.GetLastWriteTime(stFullDestination))
            {
                return;
            }

            // Any other case copies, including a destination whose write time differs from the
            // source in either direction.
            FileCopyAction action = new FileCopyAction(stFullSource, stFullDestination);
            
            undoMan.DoAction(action);
        }

        private void AfterUpdate()
        {

        }

        /// <summary>
        /// One undoable action per element writes that element's folder under the profile root; the
        /// action also receives undoMan.
        /// </summary>
        private void WriteElementFolders(UndoManager undoMan)
        {
            Debug.Assert(_reposProfile != null);
            Debug.Assert(_reposProfile.Content != null);
            Debug.Assert(_mySrc != null);

            foreach (IVisualElementIdentification elem in _reposProfile.Content.Elements)
            {
                undoMan.DoAction(new WriteElementFolderAction(ProfileRootPath, elem , undoMan));
            }
        }

        /// <summary>
        /// Always writes format version 3.3 (MAJOR_VERSION_RECENT and MINOR_VERSION_LOCALIZEDTEXTS)
        /// into the formatinfo file.
        /// </summary>
        private void WriteFormatInfo(UndoManager undoMan)
        {
            const int iMajor = MAJOR_VERSION_RECENT;
            const int iMinor = MINOR_VERSION_LOCALIZEDTEXTS;
            undoMan.DoAction(
                new WriteFormatInfoFileAction(ProfileRelativePath("formatinfo"),
			        iMajor,
			        iMinor));
		}

        /// <summary>
        /// Stores the interface version reported by code conversion in the interfaceversioninfo
        /// file of the profile folder.
        /// </summary>
        private void WriteInterfaceVersionInfo(UndoManager undoMan, string stVersion)
        {
            undoMan.DoAction(
                new WriteInterfaceVersionInfoFileAction(ProfileRelativePath(
					"interfaceversioninfo"),
                        stVersion));
        }

        /// <summary>
        /// Ticks of the local current time, so each update leaves a new value in the timestamp
        /// file.
        /// </summary>
        private void WriteTimestamp(UndoManager undoMan)
        {
            undoMan.DoAction(new WriteTimeStampFileAction(ProfileRelativePath(TimeStamp), DateTime.Now.Ticks));
        }

        /// <summary>
        /// Serializes the content with the given drawing mode into the repositoryinfo file that
        /// ReadRepositoryInfo reads back.
        /// </summary>
        private void WriteRepositoryInfo(UndoManager undoMan, bool bConvertedCodeDrawingMode)
        {
            Debug.Assert(_reposProfile != null);
            Debug.Assert(_reposProfile.Content != null);

            undoMan.DoAction(new WriteRepositoryInfoAction(RepositoryInfoFile, _reposProfile.Content, bConvertedCodeDrawingMode));
        }

        /// <summary>
        /// Serializes the content's input information into the inputs file that ReadInputsInfo
        /// reads back.
        /// </summary>
        private void WriteInputInformation(UndoManager undoMan)
        {
            Debug.Assert(_reposProfile != null);
            Debug.Assert(_reposProfile.Content != null);
            undoMan.DoAction(
                new WriteInputInformationAction(InputsFile, _reposProfile.Content));
        }

        /// <summary>
        /// Finds the signature and precompile context of one element or input type in its library.
        /// It lets a LocalizationChecker add the texts that type needs to the shared table, so all
        /// types accumulate into one table.
        /// </summary>
        private void CheckForNecessaryTexts(PersistantTextsTable texts, ITypeNodeTree tnt, string stTypeName, string stLibraryId)
        {
            Debug.Assert(texts != null, "texts != null");
            Debug.Assert(tnt != null, "tnt != null");
            Debug.Assert(stTypeName != null, "stTypeName != null");
            Debug.Assert(stLibraryId != null, "stLibraryId != null");

            IPreCompileContext comcon;
            ISignature sign = Utilities.FindSignatureInLibrary(stLibraryId, stTypeName, out comcon);
            Debug.Assert(sign != null, "sign != null");
            Debug.Assert(comcon != null, "comcon != null");
            
            LocalizationChecker checker = new LocalizationChecker(tnt, stLibraryId, sign, comcon);
            checker.CheckForNecessaryTexts(texts);
        }

        /// <summary>
        /// Adds a reference to every object of type ITextListObject in each library listed in the
        /// profile. Objects are enumerated through the library's project handle.
        /// </summary>
        private void AddTextlistsFromElementLibraries(PersistantTextsTable texts)
        {
            IEnumerable<SingleLibraryInformation> slis = _reposProfile._Profile._Libraries;
            if (slis != null)
            {
                foreach (SingleLibraryInformation elementLib in slis)
                {
                    int handle;
                    // Every listed library must be open in a project; the handle obtained here is
                    // used to enumerate its objects.
                    Trace.Assert(Utilities.ProjectHandleIfOpened(elementLib.DisplayName, out handle), "Utilities.ProjectHandleIfOpened(elementLib.DisplayName, out handle)");
                    foreach (Guid objectId in APEnvironment.ObjectMgr.GetAllObjects(handle))
                    {
                        IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, objectId);
                        if (typeof(ITextListObject).IsAssignableFrom(stub.ObjectType))
                        {
                            texts.AddReference(elementLib.DisplayName, handle, objectId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the persistent texts table from all elements and inputs plus the text lists of
        /// the profile's libraries. It assigns the table to the content and then writes it, both as
        /// undoable actions.
        /// </summary>
        private void WritePersistantTexts(UndoManager undoMan)
        {
            Debug.Assert(_reposProfile != null);
            Debug.Assert(_reposProfile.Content != null);

            PersistantTextsTable texts = new PersistantTextsTable();
            foreach (IVisualElementIdentification elem in _reposProfile.Content.Elements)
            {
                CheckForNecessaryTexts(texts, elem.GenericElementTree, elem.TypeName, elem.InstallationLibrary);
            }
            foreach (IVisualElementInputInformation input in _reposProfile.Content.Inputs)
            {
                CheckForNecessaryTexts(texts, input.GenericInputTree, input.TypeName, input.InstallationLibrary);
            }
            AddTextlistsFromElementLibraries(texts);

            // FillTable runs only after every check and text list reference has been collected.
            texts.FillTable();
            undoMan.DoAction(
                new AssignGenericAction<PersistantTextsTable>(
                    this._reposProfile._Content,
                    this._reposProfile._Content.PersistantTexts,
                    texts,
                    delegate(RepositoryContent content, PersistantTextsTable textsToAssign)
                    {
                        content.PersistantTexts = textsToAssign;
                    }));

            // Written after the assignment, because the action serializes the texts held by the
            // content.
            undoMan.DoAction(new WritePersistantTextsAction(this.PersistentTextsFile, this._reposProfile._Content));
        }

        /// <summary>
        /// Deletes, as undoable actions, every subfolder of the profile root whose name matches no
        /// element type of the content; files in the root are not touched here.
        /// </summary>
        private void DeleteNonElementFolders(UndoManager undoMan)
        {
            Debug.Assert(_reposProfile != null);
            Debug.Assert(_reposProfile.Content != null);

            // make a easy-to-use type name -> VisualElement table
            Hashtable htAllTypeNames = new CaseInsensitiveHashtable();
            foreach (IVisualElementIdentification elem in _reposProfile.Content.Elements)
            {
                htAllTypeNames[elem.TypeName] = null;
            }

            // look for all directories in extension folder
            string[] subDirectories = Directory.GetDirectories(ProfileRootPath);
            foreach (string stSubdir in subDirectories)
            {
                // Matching uses the folder name only and ignores case, so a folder "Button"
                // survives for element type "button".
                if (!htAllTypeNames.Contains(Path.GetFileName(stSubdir)))
                {
                    undoMan.DoAction(new DeleteFolderAction(ProfileRelativePath(stSubdir)));
                }
            }
        }

        /// <summary>
        /// A folder counts as an element folder only when it has no subfolders and every file is
        /// the description or starts with an icon prefix. For example, "description" plus
        /// "smallicon0.bmp" passes, while an added "readme.txt" fails.
        /// </summary>
        protected virtual bool IsElementFolder(string stElementFolder)
        {
            // visu element folders must not contain subfolders
            DirectoryInfo di = new DirectoryInfo(stElementFolder);
            if (di.GetDirectories().Length != 0)
            {
                return false;
            }

            // check whether there are files in this folder which do not belong to visu element foldering
            FileInfo[] fi = di.GetFiles();
            foreach (FileInfo f in fi)
            {
                string fileName = f.Name;
                if (string.Compare(fileName, ElementDescriptionFileName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    continue;
                }
                // Unlike the description name, the icon prefixes are compared case-sensitively, so
                // "SmallIcon0.bmp" makes the folder fail.
                if (fileName.StartsWith(SmallIconBase))
                {
                    continue;
                }
                if (fileName.StartsWith(LargeIconBase))
                {
                    continue;
                }

                // found a file which does not belong to visu element: do not assume this folder is a visu element
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns null when the repositoryinfo file is missing, cannot be deserialized, or holds
        /// another type, because the cast also runs inside the try.
        /// </summary>
        private RepositoryPersistentInfo ReadRepositoryInfo()
        {
            if (AuthFile.Exists(RepositoryInfoFile))
            {
                using (AuthFileStream afs = new AuthFileStream(RepositoryInfoFile, FileMode.Open, FileAccess.Read))
                {
                    try
                    {
                        return (RepositoryPersistentInfo)LoadSaveHelper.LoadObject(afs);
                    }
                    catch
                    {
                        // ignore excpetions
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null when the inputs file is missing, unreadable or of another type; the caller
        /// then keeps its default inputs.
        /// </summary>
        private AllInputsPersistentInfo ReadInputsInfo()
        {
            if (AuthFile.Exists(InputsFile))
            {
                using (AuthFileStream afs = new AuthFileStream(InputsFile, FileMode.Open, FileAccess.Read))
                {
                    try
                    {
                        return (AllInputsPersistentInfo)LoadSaveHelper.LoadObject(afs);
                    }
                    catch
                    {
                        // ignore exceptions
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null when the texts file is missing, unreadable or of another type.
        /// </summary>
        private PersistantTextsTable ReadTextsTable()
        {
            if (AuthFile.Exists(this.PersistentTextsFile))
            {
                using (AuthFileStream afs = new AuthFileStream(PersistentTextsFile, FileMode.Open, FileAccess.Read))
                {
                    
                    try
                    {
                        return (PersistantTextsTable)LoadSaveHelper.LoadObject(afs);
                    }
                    catch
                    {
                        // ignore exceptions
                        return null;
                    }
                }
            }
            return null;
        }

        internal void SaveTextsTable(PersistantTextsTable persistantTextsTable)
        {
            // FileMode.Truncate requires the file to exist and discards its old content before
            // the table is written.
            using (AuthFileStream afs = new AuthFileStream(PersistentTextsFile, FileMode.Truncate, FileAccess.Write))
            {
                LoadSaveHelper.SaveObject(persistantTextsTable, afs);
            }
        }
        
        /// <summary>
        /// Runs the write action's Redo directly, so the inputs file is written at once and no undo
        /// entry is recorded.
        /// </summary>
        internal void SaveInputsInfo(RepositoryContent repositoryContent)
        {
            Debug.Assert(repositoryContent != null, "repositoryContent != null");
            WriteInputInformationAction action = new WriteInputInformationAction(InputsFile, repositoryContent);
            action.Redo();
        }        

        /// <summary>
        /// Like SaveInputsInfo, it writes at once without an undo entry, using the drawing mode
        /// already stored in the content.
        /// </summary>
        internal void SaveRepositoryInfo(RepositoryContent repositoryContent)
        {
            Debug.Assert(repositoryContent != null, "repositoryContent != null");
            WriteRepositoryInfoAction action = new WriteRepositoryInfoAction(this.RepositoryInfoFile, repositoryContent, repositoryContent.ConvertedCodeDrawingMode);
            action.Redo();
        }
        
        /// <summary>
        /// Builds an element from a folder: the type name is the folder's last path segment, and
        /// its description supplies the persistent data. A missing or unreadable description
        /// returns null, which the caller skips.
        /// </summary>
        private VisualElementIdentification ReadElementFromFolder(string stElementFolder)
        {
            Debug.Assert(IsElementFolder(stElementFolder));

            VisualElementIdentification elem = new VisualElementIdentification();
            elem.Source = _mySrc;
            elem.TypeName = Path.GetFileName(stElementFolder);

            VisualElementPersistentInfo pinfo = ReadElementPersistentInfo(elem);
            if (pinfo != null)
            {
                elem.ForPersistency = pinfo;
            }
            else
            {
                return null;
            }

            // One icon pair per sub-element type, or a single pair when there are none. For
            // example, three sub-element types read indices 0 to 2, that is smallicon0.bmp through
            // smallicon2.bmp and the matching large icons.
            int number = elem.SubElementTypes.Length == 0 ? 1 : elem.SubElementTypes.Length;
            elem.SmallIcons = new Icon[number];
            elem.LargeIcons = new Icon[number];

            for (int i = 0; i < number; i++)
            {
                // The bitmap is disposed right after conversion; the icon made from it is kept.
                try
                {
                    using (Bitmap bitmap = new Bitmap(SmallIconFileName(elem, i)))
                    {
                        elem.SmallIcons[i] = ImageHelper.IconFromBitmap(bitmap);
                    }
                }
                catch
                {
                    // Any failure to load a bitmap, including a missing file, substitutes the
                    // default icon, so a missing icon never drops the element.
                    elem.SmallIcons[i] = Common.Icons.VisualElemSmall;
                }
                try
                {
                    using (Bitmap bitmap = new Bitmap(LargeIconFileName(elem, i)))
                    {
                        elem.LargeIcons[i] = ImageHelper.IconFromBitmap(bitmap);
                    }
                }
                catch
                {
                    // The large icon falls back separately, so one missing size does not replace
                    // the other.
                    elem.LargeIcons[i] = Common.Icons.VisualElemLarge;
                }
            }
            return elem;
        }

        /// <summary>
        /// Reads the element's description file, located through the overridable ElementFolder,
        /// returning null when it is missing, unreadable or of another type.
        /// </summary>
        private VisualElementPersistentInfo ReadElementPersistentInfo(IVisualElementIdentification info)
        {
            if (AuthFile.Exists(GetDescriptionFileName(info)))
            {
                using (AuthFileStream afs = new AuthFileStream(GetDescriptionFileName(info), FileMode.Open, FileAccess.Read))
                {
                    try
                    {
                        return (VisualElementPersistentInfo)LoadSaveHelper.LoadObject(afs);
                    }
                    catch
                    {
                        // ignore exceptions
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Deletes every file and every subfolder directly under the profile root as undoable
        /// actions. It relies on the root existing, which Update ensures through CreateFolderAction
        /// beforehand.
        /// </summary>
        private void ClearRepository(UndoManager undoMan)
        {
            DirectoryInfo di = new DirectoryInfo(ProfileRootPath);

            FileInfo[] afi = di.GetFiles();
            foreach (FileInfo fi in afi)
            {
                undoMan.DoAction(new DeleteFileAction(fi.FullName));
            }
            DirectoryInfo[] adi = di.GetDirectories();
            foreach (DirectoryInfo d in adi)
            {
                undoMan.DoAction(new DeleteFolderAction(d.FullName));
            }
        }

        private string CompileInfoPath
        {
            get 
            {
                return ProfileRelativePath(CompileInfoFileName);
            }
        }

        /// <summary>
        /// The application name comes from the source name; the boot project file lies directly in
        /// the profile folder.
        /// </summary>
        private string BootprojectPath
        {
            get 
            {
                return ProfileRelativePath(string.Format(BootprojectFilePattern, Utilities.RepositoryApplicationName(_mySrc.Name)));
            }
        }

        private string RepositoryInfoFile
        {
            get
            {
                return ProfileRelativePath(RepositoryInfoFileName);
            }
        }

        private string InputsFile
        {
            get 
            {
                return ProfileRelativePath(InputsFileName);
            }
        }

        private string PersistentTextsFile
        {
            get { return ProfileRelativePath(PersistantTextsTable); }
        }

        /// <summary>
        /// Path.Combine with an empty file name returns the folder path itself, so this is the
        /// profile folder.
        /// </summary>
        private string ProfileRootPath
        {
            get 
            {
                return ProfileRelativePath(string.Empty);
            }
        }

        private string ProfileRelativePath(string stFileName)
        {
            return ProfileRelativePath(_mySrc, _profile, stFileName);
        }

        /// <summary>
        /// Non-empty only for extension profiles; DoCodeConversion passes it to the generator.
        /// </summary>
        private string ExtensionName
        {
            get
            {
                if (_profile is IVisualizationExtension)
                {
                    return _profile.Name;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// No-op progress target used by Update when no callback is supplied.
        /// </summary>
        private void Dummy(int x)
        {
            
        }

        /// <summary>
        /// Maps a source, profile and file name to a path. For root R, an extension with company C,
        /// name N and version V, and file "description", the result is
        /// R/extensions/C/N/V/description. A normal profile P gives R/profiles/P/description.
        /// </summary>
        internal static string ProfileRelativePath(IRepositorySource src, IVisualizationProfile profile, string stFileName)
        {
            Debug.Assert(profile != null);
            Debug.Assert(src != null);

            string folderPath; 
            // LegacyProfile is tested first, so a legacy profile that also implements
            // IVisualizationExtension still uses the root folder.
            if (profile is LegacyProfile)
            {
                // legacy profiles are stored directly in the repository root folder
                folderPath = src.RootFolder;
            }
            else if (profile is IVisualizationExtension)
            {
                IVisualizationExtension ext = (IVisualizationExtension)profile;
                folderPath = Path.Combine(Path.Combine(Path.Combine(Path.Combine(src.RootFolder, "extensions"), ext.Company), ext.Name), ext.Version);
            }
            else
            {
                folderPath = Path.Combine(Path.Combine(src.RootFolder, "profiles"), profile.Name);
            }            
            return Path.Combine(folderPath, stFileName);
        }

        /// <summary>
        /// Joins a path to the element's folder as returned by the overridable ElementFolder.
        /// </summary>
        private string ElementRelativePath(IVisualElementIdentification elem, string stPath)
        {
            return Path.Combine(this.ElementFolder(elem), stPath);
        }

        protected string GetDescriptionFileName(IVisualElementIdentification elem)
        {
            return this.ElementRelativePath(elem, ElementDescriptionFileName);
        }

        /// <summary>
        /// By default an element's folder is named after its type name inside this profile's
        /// folder; derived classes may place it elsewhere.
        /// </summary>
        protected virtual string ElementFolder(IVisualElementIdentification elem)
        {
            if (elem == null)
            {
                throw new System.ArgumentNullException("elem");
            }

            return ProfileRelativePath(elem.TypeName);
        }

        protected string SmallIconFileName(IVisualElementIdentification elem, int iIndex)
        {
            return this.ElementRelativePath(elem, IconFileName(iIndex, true));
        }

        protected string LargeIconFileName(IVisualElementIdentification elem, int iIndex)
        {
            return this.ElementRelativePath(elem, IconFileName(iIndex, false));
        }

        /// <summary>
        /// For index 2 and a small icon, "smallicon2" is formatted first and ChangeExtension then
        /// yields "smallicon2.bmp".
        /// </summary>
        protected static string IconFileName(int iIndex, bool bSmall)
        {
            return Path.ChangeExtension(string.Format("{0}{1}", (bSmall)?SmallIconBase:LargeIconBase, iIndex), IconExtension);            
        }

        /// <summary>
        /// Gets the target location of description file of the specified VisualElementIdentification
        /// </summary>
        /// <param name="elem">The VisualElementIdentification of which target location is to be returned</param>
        /// <returns>the path of the description file for this element type</returns>
        /// <remarks>takes the installation profile cache in account</remarks>
        public static string GetDescriptionFileNameWritingOnly(IVisualElementIdentification elem)
        {
            if (elem == null)
            {
                throw new System.ArgumentNullException("elem");
            }

            // Resolves the folder from the element itself, so no wrapper instance is needed.
            return Path.Combine(ElementFolderWritingOnly(elem), ElementDescriptionFileName);
        }

        /// <summary>
        /// Gets the target location of the description file
        /// </summary>
        /// <param name="elem">The VisualElementIdentification of which target location is to be returned</param>
        /// <returns>the path of the description file for this element type</returns>
        /// <remarks>takes the installation profile cache in account</remarks>
        public static string ElementFolderWritingOnly(IVisualElementIdentification elem)
        {
            if (elem == null)
            {
                throw new System.ArgumentNullException("elem");
            }

            var elem4 = elem as IVisualElementIdentification4;
            Debug.Assert(elem4 != null);

            // HTML5 elements are routed to the other wrapper before InstallationProfile is
            // consulted, so they need no installation profile here.
            if (elem is IHtml5VisualElementIdentification)
            {
                return Htlm5ControlsFileSystemRepositorySourceWrapper.GetElementFolder(elem);
            }

            Debug.Assert(elem4.InstallationProfile != null);

            // Uses the element's own source and installation profile instead of any wrapper's
            // fields, so write targets can be computed for elements of any profile.
            return ProfileRelativePath(elem.Source, elem4.InstallationProfile.Profile, elem.TypeName);
        }

        /// <summary>
        /// Gets the target location of the  specified SmallIconFile
        /// </summary>
        /// <param name="elem">The VisualElementIdentification of which target location is to be returned</param>
        /// <param name="iIndex">the file index</param>
        /// <returns>the path of the icon file for this element type</returns>
        /// <remarks>takes the installation profile cache in account</remarks>
        public static string SmallIconFileNameWritingOnly(IVisualElementIdentification elem, int iIndex)
        {
            if (elem == null)
            {
                throw new System.ArgumentNullException("elem");
            }
            // The icon name comes from the same IconFileName scheme that reading uses, so written
            // icons are found again by index.
            return Path.Combine(ElementFolderWritingOnly(elem), IconFileName(iIndex, true));
        }

        /// <summary>
        /// Gets the target location of the specified LargeIconFile
        /// </summary>
        /// <param name="elem">The VisualElementIdentification of which target location is to be returned</param>
        /// <param name="iIndex">the file index</param>
        /// <returns>the path of the icon file for this element type</returns>
        /// <remarks>takes the installation profile cache in account</remarks>
        public static string LargeIconFileNameWritingOnly(IVisualElementIdentification elem, int iIndex)
        {
            if (elem == null)
            {
                throw new System.ArgumentNullException("elem");
            }

            return Path.Combine(ElementFolderWritingOnly(elem), IconFileName(iIndex, false));
        }        
    }
}
