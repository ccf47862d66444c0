/*
 * Loads, caches and hands out generated visualization assemblies for a visualization profile and
 * its extension profiles. VisualizationGeneratedAccess picks a profile in its constructor,
 * depending on the usage. Each public getter then calls AssureLoaded, which asks the cache
 * singleton for an access object. On a miss, the loader singleton copies the profile's content DLL
 * to a temp file and loads it, and SetAssembly creates the AssemblyAccess type by reflection and
 * stores it. Extensions take the same path but are keyed by extension name plus the owning
 * profile's key, and each getter registers every extension's part with the main one under a
 * sanitized name. Cache keys contain the content DLL's last write time, so a rewritten DLL misses
 * the cache and is loaded again.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text;

using PELTELOR.ElreVia;
using Core = PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core;
using CoConvIEC = PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>Contains versions of visualization profiles.</summary>
    static class VisualizationProfileVersions
    {
        // Legacy Feature ProfileOverlay are implemented starting with version 3.5.14
        internal static bool GE_V35_14 { get { return APEnvironment.VisualizationProfileMgr.VisualizationProfileVersionGreaterEq(3, 5, 14, 0); } }

        /// <summary>
        /// Read-only feature flag that forwards to GE_V35_14, so the profile manager's version
        /// comparison runs again on every read instead of being cached.
        /// </summary>
        internal static bool OVERLAY { get { return GE_V35_14; } }
    }

    #region Assembly loading

    /// <summary>Responsible for loading a generated visualization assembly from the DLL.</summary>
    public class VisualizationGeneratedAssemblyLoader
    {
        #region Singleton

        /// <summary>
        /// Created lazily by the Singleton getter the first time it is read.
        /// </summary>
        private static VisualizationGeneratedAssemblyLoader s_singleton;

        /// <summary>Do not create new objects, only internal accessing-class.</summary>
        public VisualizationGeneratedAssemblyLoader()
        {
            // Once the singleton exists, any further construction throws, which keeps extra
            // instances from adding more AssemblyResolve handlers.
            if (s_singleton != null)
                throw new System.InvalidOperationException("This constructor is for internal use only. Please use the VisualizationGeneratedAssemblyLoader.Singleton property instead.");

            // The handler is static and stays registered for the life of the app domain; it
            // consults whatever profile is active at the time of each resolve request.
            System.AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
        }

        /// <summary>
        /// Runs when the runtime cannot find an assembly by normal probing; returning null leaves
        /// the request to other handlers or lets it fail.
        /// </summary>
        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Only requests whose name starts with "visualelements" are answered; lowercasing
            // first makes the prefix test case-insensitive.
            if (!args.Name.ToLowerInvariant().StartsWith("visualelements"))
                return null;

            // Only the active profile is consulted here, not a profile chosen for offline
            // painting.
            IVisualizationProfile profileToUse = ((IVisualizationProfileManager)APEnvironment.VisualProfileMgr).ActiveProfile;
            if (profileToUse == null)
                return null;

            // Answers only from the cache and never loads, so the result is null unless
            // AssureLoaded has already stored the assembly under the active profile's current key.
            return VisualizationGeneratedAssemblyCache.Singleton.GetAssembly(profileToUse);
        }

        /// <summary>Returns the one and only instance. Do not create new objects.</summary>
        public static VisualizationGeneratedAssemblyLoader Singleton
        {
            get
            {
                if (s_singleton == null)
                    s_singleton = new VisualizationGeneratedAssemblyLoader();
                return s_singleton;
            }
        }
        #endregion

        /// <summary>Loads a generated visualization assembly from a DLL.</summary>
        /// <returns>an Assembly instance</returns>
        /// <exception cref="GeneratedAssemblyLoadingFailedException"></exception>
        public Assembly LoadGeneratedAssembly(IVisualizationProfile profile)
        {
            // Declared outside the try so the catch can report the path reached so far; it is
            // still empty if validation fails before the content path is read.
            string stDebugAssemblyLocation = string.Empty;

            // Every failure inside, including the argument checks below, reaches the catch and is
            // rethrown as GeneratedAssemblyLoadingFailedException with the original as inner
            // exception.
            try
            {
                if (profile == null)
                    throw new ArgumentNullException("profile");
                if (!(profile is IVisualizationProfile2))
                    throw new ArgumentException("Implementation of IVisualizationProfile2 required", "profile");
                IRepositoryProfile repositoryProfile = ((IVisualizationProfile2)profile).RepositoryProfile;
                if (repositoryProfile == null)
                    throw new Exception("Invalid profile; no RepositoryProfile returned");
                IRepositoryContent2 repContent = repositoryProfile.Content;
                if (repContent == null)
                    throw new Exception("Invalid profile; no RepositoryContent returned");

                stDebugAssemblyLocation = repContent.ContentAssembly;
                // A null content path means the profile has no generated assembly; the path is
                // reset to empty so the wrapping exception reports an empty location.
                if (stDebugAssemblyLocation == null)
                {
                    stDebugAssemblyLocation = string.Empty;

                    throw new GeneratedAssemblyNotLoadedDueToOldProfileException(profile.Name);
                }
                // From here on the path is a temp copy, so the trace message and any load error
                // name the copy, not the repository file.
                stDebugAssemblyLocation = GetEffectiveFileNameForLoading(stDebugAssemblyLocation);

                Trace.WriteLine(string.Format("Loading visualization assembly for profile '{0}' from '{1}'", profile.Name, stDebugAssemblyLocation));

                // Each call loads a new temp copy under a new GUID name, so calling this twice for
                // one profile loads two assemblies; callers go through the cache to avoid that.
                Assembly generatedAssembly = Assembly.LoadFile(stDebugAssemblyLocation);

                return generatedAssembly;
            }
            catch (Exception ex)
            {
                throw new GeneratedAssemblyLoadingFailedException(stDebugAssemblyLocation, ex);
            }
        }

        /// <summary>
        /// Returns the path of a temp copy of the given file; the GUID in the name keeps copies
        /// from different calls apart.
        /// </summary>
        private string GetEffectiveFileNameForLoading(string stPath)
        {
            // Temporary DLL copy; when loading, the DLL is locked in the temp dir. Therefore we have to
            // create a copy of this temp DLL and to load this separate one.
            string tempFile = ((Core.IEngine8)APEnvironment.Engine).TemporaryFileService.GetTempFile("visugeneratedassembly_" + Guid.NewGuid().ToString(), "dll");
            // The assertion only acts in debug builds; in release a null temp path is passed on to
            // the copy.
            System.Diagnostics.Debug.Assert(tempFile != null, "tempFile != null");
            PELTELOR.ElreVia.Utilities.AuthFile.Copy(stPath, tempFile, true);

            return tempFile;
        }
    }

    /// <summary>Caches generated visualization assemblies.</summary>
    public class VisualizationGeneratedAssemblyCache
    {
        #region Singleton

        /// <summary>
        /// Created lazily by the Singleton getter; the constructor is private, so this getter is
        /// the only way to obtain an instance.
        /// </summary>
        private static VisualizationGeneratedAssemblyCache s_singleton;

        /// <summary>Use the Singleton property for accessing the object of this class.</summary>
        private VisualizationGeneratedAssemblyCache()
        {
            if (s_singleton != null)
                throw new System.InvalidOperationException("This constructor is for internal use only. Please use the VisualizationGeneratedAssemblyCache.Singleton property instead.");
        }

        /// <summary>Returns the one and only instance. Do not create new objects.</summary>
        public static VisualizationGeneratedAssemblyCache Singleton
        {
            get
            {
                if (s_singleton == null)
                    s_singleton = new VisualizationGeneratedAssemblyCache();
                return s_singleton;
            }
        }

        #endregion

        /// <summary>
        /// Assemblies keyed by profile key; extension assemblies are also stored here under their
        /// own profile key.
        /// </summary>
        Dictionary<KeyValuePair<string, string>, Assembly> _dictAssemblyCache = new Dictionary<KeyValuePair<string, string>, Assembly>();
        /// <summary>
        /// Access objects for main profiles only, under the same key form as the assembly cache.
        /// </summary>
        Dictionary<KeyValuePair<string, string>, CoConvIEC.IGeneratedAssemblyAccess> _dictProfileAccessCache = new Dictionary<KeyValuePair<string, string>, CoConvIEC.IGeneratedAssemblyAccess>();
        /// <summary>
        /// Access objects for extensions, keyed by owning profile key and extension name, so one
        /// extension used with two profiles gets two entries.
        /// </summary>
        Dictionary<ExtensionKey, CoConvIEC.IGeneratedAssemblyAccess> _dictExtensionAccessCache = new Dictionary<ExtensionKey, CoConvIEC.IGeneratedAssemblyAccess>();

        /// <summary>Returns the specified assembly access from the cache</summary>
        /// <param name="profile">The version of the assembly to return</param>
        /// <returns>The required assembly access, null if the object for the specified profile version is not present in the cache.</returns>
        public CoConvIEC.IGeneratedAssemblyAccess GetAssemblyAccess(IVisualizationProfile profile)
        {
            if (profile == null)
                throw new ArgumentNullException("profile");

            CoConvIEC.IGeneratedAssemblyAccess assemblyAccess = null;

            // On a miss, TryGetValue leaves the variable null, and the null return tells
            // AssureLoaded to load.
            _dictProfileAccessCache.TryGetValue(GetProfileKeyValuePair(profile), out assemblyAccess);

            return assemblyAccess;
        }

        /// <summary>Returns the specified assembly access for a profile extension from the cache.</summary>
        /// <param name="extension">The version of the extension to return.</param>
        /// <param name="profile">The profile for which the assembly is required.</param>
        /// <returns>The required assembly access, null if the object for the specified profile and extension version is not present in the cache.</returns>
        public CoConvIEC.IGeneratedAssemblyAccess GetExtensionAssemblyAccess(IVisualizationProfile extension, IVisualizationProfile profile)
        {
            CoConvIEC.IGeneratedAssemblyAccess assemblyAccess = null;

            // Builds the same ExtensionKey that SetAssembly stores under, so a hit needs the same
            // extension name and the owning profile's current DLL write time.
            _dictExtensionAccessCache.TryGetValue(GetExtensionKey(extension, profile), out assemblyAccess);

            return assemblyAccess;
        }

        /// <summary>Returns the specified assembly for a profile from the cache.</summary>
        /// <param name="profile">The version of the assembly to return.</param>
        /// <returns>The required assembly, null if the object for the specified profile version is not present in the cache.</returns>
        public Assembly GetAssembly(IVisualizationProfile profile)
        {
            if (profile == null)
                throw new ArgumentNullException("profile");

            Assembly asmInCache = null;

            // Uses the key form that SetAssembly writes to the assembly cache; the AssemblyResolve
            // handler depends on this match.
            _dictAssemblyCache.TryGetValue(GetProfileKeyValuePair(profile), out asmInCache);

            return asmInCache;
        }

        /// <summary>Adds the required assembly and an assembly access object to the cache. If an object is already present, it will be updated (overwritten).</summary>
        /// <param name="profile">The version of the assembly to add.</param>
        /// <param name="assembly">The assembly to add.</param>
        /// <param name="profileIfExtension">null if adding a normal profile, if adding a visualization extension, this is the profile for which the extension is intended.</param>
        /// <returns>the new access class instance</returns>
        public CoConvIEC.IGeneratedAssemblyAccess SetAssembly(IVisualizationProfile profile, Assembly assembly, IVisualizationProfile profileIfExtension)
        {
            try
            {
                if (profile == null)
                    throw new ArgumentNullException("profile");
                if (assembly == null)
                    throw new ArgumentNullException("assembly");

                // For an extension, the profile's own name is appended to the type name; for
                // example an extension named Foo is looked up as
                // PELTELOR.ElreVia.VisuGenerated.AssemblyAccessFoo, a main profile as
                // ...AssemblyAccess. The name is used raw, unlike GetExtensionObjectName.
                string stProfOrExt = string.Empty;
                if (profileIfExtension != null)
                    stProfOrExt = profile.Name;

                // throwOnError is false, so a missing type gives null and the specific message
                // below instead of a generic exception.
                Type assemblyAccessType = assembly.GetType("PELTELOR.ElreVia.VisuGenerated.AssemblyAccess" + stProfOrExt, false);
                if (assemblyAccessType == null)
                    throw new GeneratedAssemblyLoadingFailedException(assembly.CodeBase, Strings.IntegratedVisu_AccessTypeMissing);
                // An empty type array asks for a public parameterless constructor.
                ConstructorInfo constructorInfo = assemblyAccessType.GetConstructor(new Type[] { });
                if (constructorInfo == null)
                    throw new GeneratedAssemblyLoadingFailedException(assembly.CodeBase, Strings.IntegratedVisu_AccessTypeNoEmptyConstructor);
                // If the created type does not implement IGeneratedAssemblyAccess, the cast
                // throws, and the general catch below wraps that.
                CoConvIEC.IGeneratedAssemblyAccess assemblyAccess = (CoConvIEC.IGeneratedAssemblyAccess)constructorInfo.Invoke(new object[] { });

                // The assembly is always stored under the profile's own key, also for extensions,
                // while the access object goes to exactly one of the two access caches.
                KeyValuePair<string, string> profileKVP = GetProfileKeyValuePair(profile);
                _dictAssemblyCache[profileKVP] = assembly;
                // Indexer assignment overwrites an existing entry for the same key instead of
                // throwing on duplicates.
                if (profileIfExtension != null)
                    _dictExtensionAccessCache[GetExtensionKey(profile, profileIfExtension)] = assemblyAccess;
                else
                    _dictProfileAccessCache[profileKVP] = assemblyAccess;

                return assemblyAccess;
            }
            catch (System.ArgumentNullException)
            {
                throw;
            }
            catch (GeneratedAssemblyLoadingFailedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Reached only after both null checks passed, so assembly is non-null here; only
                // the message of the caught exception is carried over.
                throw new GeneratedAssemblyLoadingFailedException(assembly.CodeBase, ex.Message);
            }
        }

        /// <summary>
        /// The Key part is always the empty string, so identity rests entirely on the profile key
        /// in Value.
        /// </summary>
        private KeyValuePair<string, string> GetProfileKeyValuePair(IVisualizationProfile profile)
        {
            return new KeyValuePair<string, string>(string.Empty, GetProfileKey(profile));
        }

        /// <summary>
        /// Reads the content DLL's last write time on every call, so each cache lookup touches the
        /// file system.
        /// </summary>
        private string GetProfileKey(IVisualizationProfile profile)
        {
            System.Diagnostics.Debug.Assert(profile != null);
            IVisualizationProfile2 iVisuProfile2 = profile as IVisualizationProfile2;
            System.Diagnostics.Debug.Assert(iVisuProfile2 != null);
            // Requires an IVisualizationProfile2 with repository content; the casts are only
            // asserted, not handled.
            string lastWriteTime = PELTELOR.ElreVia.Utilities.AuthFile.GetLastWriteTime(iVisuProfile2.RepositoryProfile.Content.ContentAssembly).ToString();
            // Example: profile "MyProfile" gives "myprofile\" followed by the timestamp text.
            // Lowercasing makes names differing only in case share an entry.
            return profile.Name.ToLowerInvariant() + @"\" + lastWriteTime;
        }

        /// <summary>
        /// Pairs an extension with the profile it is loaded for.
        /// </summary>
        private ExtensionKey GetExtensionKey(IVisualizationProfile extension, IVisualizationProfile profile)
        {
            System.Diagnostics.Debug.Assert(extension != null, "extension != null");
            System.Diagnostics.Debug.Assert(profile != null, "profile != null");

            // Only the owning profile's DLL write time goes into the key; the extension's own DLL
            // time does not.
            string profileKey = GetProfileKey(profile);

            return new ExtensionKey(profile.Name, profileKey, extension.Name);
        }

        /// <summary>
        /// Debugger display only; it shows fields that do not take part in equality.
        /// </summary>
        [DebuggerDisplay("Profile {_profileNameForDebugging}, Extension {_extensionName}")]
        private class ExtensionKey
        {
            /// <summary>
            /// Holds the value passed as profileCodeBase, which GetExtensionKey fills with the
            /// profile key, name plus write time.
            /// </summary>
            string _profileCodeBase;
            string _extensionName;
            /// <summary>
            /// Not used by GetHashCode or Equals, so two keys differing only here are equal.
            /// </summary>
            string _profileNameForDebugging; // for debugging only

            internal ExtensionKey(string profileName, string profileCodeBase, string extensionName)
            {
                System.Diagnostics.Debug.Assert(profileName != null, "profileName != null");
                System.Diagnostics.Debug.Assert(profileCodeBase != null, "profileCodeBase != null");
                System.Diagnostics.Debug.Assert(extensionName != null, "extensionName != null");

                _profileNameForDebugging = profileName;
                _profileCodeBase = profileCodeBase;
                _extensionName = extensionName;
            }

            internal string ProfileCodeBase { get { return _profileCodeBase; } }

            /// <summary>
            /// Lowercasing both fields keeps case-only differences, which Equals ignores, from
            /// changing the hash.
            /// </summary>
            public override int GetHashCode()
            {
                return _profileCodeBase.ToLowerInvariant().GetHashCode() ^ _extensionName.ToLowerInvariant().GetHashCode();
            }

            public override bool Equals(object obj)
            {
                ExtensionKey other = obj as ExtensionKey;
                if (other == null)
                    return false;

                // Equality compares the profile key and the extension name ordinally, ignoring
                // case.
                return _profileCodeBase.Equals(other._profileCodeBase, StringComparison.OrdinalIgnoreCase)
                       && _extensionName.Equals(other._extensionName, StringComparison.OrdinalIgnoreCase);
            }
        }
    }

    /// <summary>Main access class to the generated assembly.</summary>
    public class VisualizationGeneratedAccess
    {
        /// <summary>
        /// Fixed by the constructor; every loading and lookup method below depends on it being set.
        /// </summary>
        private IVisualizationProfile _profileToUse;
        /// <summary>
        /// May be null; each method that walks extensions checks for null first and then skips all
        /// extension handling.
        /// </summary>
        private IVisualizationProfile[] _extensionsToUse;

        /// <summary>
        /// Constructor for this class
        /// </summary>
        /// <param name="usage">indicates where the generated assembly should be accessed for</param>
        public VisualizationGeneratedAccess(VisualizationGeneratedUsageType usage)
        {
            switch (usage)
            {
                // Distinguishes two failures: no profile loaded at all, or a loaded profile that
                // is not installed and so gives no active profile.
                case VisualizationGeneratedUsageType.IntegratedVisualization:
                    // Use active profile and potentially the active extension profiles. Don't use any overlaid profiles.
                    if (((IVisualizationProfileManager)APEnvironment.VisualProfileMgr).ActiveProfile == null)
                    {
                        if (((IVisualizationProfileManager)APEnvironment.VisualProfileMgr).LoadedProfile == null)
                            throw new System.InvalidOperationException(Strings.IntegratedVisu_AccessingAssemblyNoVisualizationProfile);
                        throw new System.InvalidOperationException(Strings.IntegratedVisu_AccessingAssemblyVisualizationProfileNotInstalled);
                    }
                    _profileToUse = ((IVisualizationProfileManager)APEnvironment.VisualProfileMgr).ActiveProfile;
                    _extensionsToUse = APEnvironment.VisualProfileMgr.ActiveExtensions;
                    break;

                // Falls back in two steps and throws only if neither gives a profile whose content
                // draws in ImageListOnly mode.
                case VisualizationGeneratedUsageType.OfflinePainting:
                    // Use the active profile if it supports offline painting, otherwise the oldest profile that does.
                    if (((IVisualizationProfileManager)APEnvironment.VisualProfileMgr).ActiveProfile != null && IsProfileSupportingOfflinePainting(((IVisualizationProfileManager)APEnvironment.VisualProfileMgr).ActiveProfile))
                    {
                        _profileToUse = ((IVisualizationProfileManager)APEnvironment.VisualProfileMgr).ActiveProfile;
                        _extensionsToUse = APEnvironment.VisualProfileMgr.ActiveExtensions;
                    }
                    // Still null means the active profile was missing or does not support offline
                    // painting.
                    if (_profileToUse == null)
                    {
                        // active profile cannot be used, try to find any profile with the ability to support offline painting
                        IVisualizationProfile2 profile = (IVisualizationProfile2)((IVisualizationProfileManager3)APEnvironment.VisualProfileMgr).FindOldestProfileWithFeature(VisualizationProfileFeatures.EditingWithoutRuntime);
                        // The profile found by the feature search is checked again for the drawing
                        // mode before use.
                        if (profile != null && IsProfileSupportingOfflinePainting(profile))
                        {
                            _profileToUse = profile;
                            // Even with a fallback profile, the active extensions are used, so
                            // they get keyed against the fallback profile.
                            _extensionsToUse = APEnvironment.VisualProfileMgr.ActiveExtensions;
                        }
                    }
                    if (_profileToUse == null)
                        throw new OfflinePaintingNotSupportedException();
                    break;
            }
            System.Diagnostics.Debug.Assert(_profileToUse != null);
        }

        /// <summary>
        /// Turns an extension name into an identifier: keeps only letters and digits and prefixes
        /// "_" if the result starts with a digit. Example: "3D-Ext v2" becomes "3DExtv2" and then
        /// "_3DExtv2". An empty name is returned unchanged, and an all-symbol name such as "--"
        /// becomes empty.
        /// </summary>
        private string GetExtensionObjectName(string stExtension)
        {
            string extensionObjectName = stExtension;
            StringBuilder sb = new StringBuilder(32);
            char[] chars = stExtension.ToCharArray();
            if (chars != null && chars.Length != 0)
            {
                for (int i = 0; i < chars.Length; i++)
                {
                    if (char.IsLetter(chars[i]) || char.IsDigit(chars[i]))
                        sb.Append(chars[i]);
                }

                extensionObjectName = sb.ToString();
                // The length check covers names that lost every character in the filter.
                if (0 < extensionObjectName.Length && char.IsDigit(extensionObjectName[0]))
                    extensionObjectName = "_" + extensionObjectName;
            }
            return extensionObjectName;
        }

        /// <summary>
        /// A profile counts as supporting offline painting only if it is an IVisualizationProfile2
        /// whose repository content uses DrawingMode ImageListOnly; otherwise the result is false.
        /// </summary>
        private bool IsProfileSupportingOfflinePainting(IVisualizationProfile profile)
        {
            System.Diagnostics.Debug.Assert(profile != null);

            IRepositoryProfile repositoryProfile = (profile as IVisualizationProfile2)?.RepositoryProfile;
            if (repositoryProfile == null)
                return false;
            return repositoryProfile.Content.DrawingMode == RepositoryDrawingMode.ImageListOnly;
        }

        /// <summary>Creates a visualization instance from a generated assembly and profiles.</summary>
        /// <returns>a new ElreVia.VisuGenerated.IGeneratedVisualizationInstance instance</returns>
        public IGeneratedVisualizationInstance CreateVisualizationInstance(IVisuSettingsMgr settingsMgr, IRequiredExternalMethods externalMethods,
                                                                           IVisuOnlineManager onlineManager, IVisualizationStyle style)
        {
            // All four collaborators are required and are passed to the generated instance.
            if (settingsMgr == null)
                throw new System.ArgumentNullException("settingsMgr");
            if (externalMethods == null)
                throw new System.ArgumentNullException("externalMethods");
            if (onlineManager == null)
                throw new System.ArgumentNullException("onlineManager");
            if (style == null)
                throw new System.ArgumentNullException("style");

            // AssureLoaded also loads every missing extension, which the cache-only
            // GetCachedExtensionAccess calls below depend on.
            CoConvIEC.IGeneratedAssemblyAccess generatedAssemblyAccess = AssureLoaded();
            // The generated instance gets its collaborators through this dictionary under these
            // fixed string keys.
            Dictionary<string, object> dictSettings = new Dictionary<string, object>();
            dictSettings.Add("VisuSettingsMgr", settingsMgr);
            dictSettings.Add("RequiredExternalMethods", externalMethods);
            dictSettings.Add("OnlineManager", onlineManager);
            dictSettings.Add("VisuStyles", style);
            // The access object must also implement IVisuGeneratedAssemblyAccess, or this cast
            // throws.
            IGeneratedVisualizationInstance generatedVisuInstance = ((IVisuGeneratedAssemblyAccess)generatedAssemblyAccess).CreateVisualizationInstance(dictSettings);
            // Without extensions or IGlobalContext2 support, the instance is returned as is, and
            // the UTF8 setting below is not applied either.
            if (_extensionsToUse != null && generatedVisuInstance.GlobalContext is CoConvIEC.IGlobalContext2)
            {
                CoConvIEC.IGeneratedAssemblyAccess extensionAccess = null;
                CoConvIEC.IGlobalContext2 coconvGlobalContext = (CoConvIEC.IGlobalContext2)generatedVisuInstance.GlobalContext;
                IVisuGlobalContextAccess7 globalContext = ((IVisuGlobalContextAccess7)generatedVisuInstance.GlobalContext);
                // Note: currently only the UTF8 setting of the global context is used.
                // We simply transfer this information from the project settings to the global context
                // Ideally this information would be read from the profile.
                bool useUTF8Encoding = APEnvironment.CreateVisualProjectSettings().UseUtf8Encoding;
                // The project setting is copied into the global context before any extension
                // context is created from it.
                globalContext.SetVisuGlobalsbUTF8String(useUTF8Encoding);
                foreach (IVisualizationProfile extension in _extensionsToUse)
                {
                    // Only reads the cache; AssureLoaded above stored every extension, so the
                    // entry is present.
                    extensionAccess = this.GetCachedExtensionAccess(extension);
                    // Extensions whose factory lacks the extension interface get no global
                    // context.
                    if (extensionAccess.ObjectFactory is CoConvIEC.IGeneratedAssemblyObjectFactoryExtension)
                    {
                        CoConvIEC.IGeneratedAssemblyObjectFactoryExtension factoryExtension = (CoConvIEC.IGeneratedAssemblyObjectFactoryExtension)extensionAccess.ObjectFactory;
                        // Each extension's global context is created from the main instance's
                        // global context and registered under the sanitized name.
                        coconvGlobalContext.AddExtensionInstance(GetExtensionObjectName(extension.Name), factoryExtension.CreateGlobalContext(generatedVisuInstance.GlobalContext));
                    }
                }
            }
            return generatedVisuInstance;
        }

        /// <summary>Returns the internal object factory</summary>
        /// <returns>a new ElreVia.ConvertedIECCode.IGeneratedAssemblyObjectFactory instance</returns>
        public CoConvIEC.IGeneratedAssemblyObjectFactory GetObjectFactory()
        {
            // Every call registers all extensions again on the factory returned by the access
            // object.
            CoConvIEC.IGeneratedAssemblyObjectFactory objectFactory = AssureLoaded().ObjectFactory;
            if (_extensionsToUse != null && objectFactory is CoConvIEC.IGeneratedAssemblyObjectFactoryExtensible)
            {
                CoConvIEC.IGeneratedAssemblyAccess extensionAccess = null;
                foreach (IVisualizationProfile extension in _extensionsToUse)
                {
                    extensionAccess = this.GetCachedExtensionAccess(extension);
                    ((CoConvIEC.IGeneratedAssemblyObjectFactoryExtensible)objectFactory).AddExtensionInstance(GetExtensionObjectName(extension.Name), extensionAccess.ObjectFactory);
                }
            }
            return objectFactory;
        }

        /// <summary>Returns the internal element factory class used for creating visualization and indexed elements</summary>
        /// <returns>a ElreVia.VisuGenerated.IGeneratedElementObjectFactory instance</returns>
        public IGeneratedElementObjectFactory GetElementFactory()
        {
            // Same pattern as GetObjectFactory, using the element factories of the main and
            // extension access objects; both must implement IVisuGeneratedAssemblyAccess.
            IGeneratedElementObjectFactory elemFactory = ((IVisuGeneratedAssemblyAccess)AssureLoaded()).ElementFactory;
            if (_extensionsToUse != null && elemFactory is IGeneratedElementObjectFactory2)
            {
                CoConvIEC.IGeneratedAssemblyAccess extensionAccess = null;
                foreach (IVisualizationProfile extension in _extensionsToUse)
                {
                    extensionAccess = GetCachedExtensionAccess(extension);
                    ((IGeneratedElementObjectFactory2)elemFactory).AddExtensionInstance(GetExtensionObjectName(extension.Name), ((IVisuGeneratedAssemblyAccess)extensionAccess).ElementFactory);
                }
            }

            return elemFactory;

        }

        /// <summary>Returns the internal enum value lookup class</summary>
        /// <returns>a new ElreVia.ConvertedIECCode.IEnumValueLookup instance</returns>
        public CoConvIEC.IEnumValueLookup GetEnumValueLookup()
        {
            // Same pattern again, adding each extension's enum lookup to the main lookup under the
            // sanitized name.
            CoConvIEC.IEnumValueLookup enumValueLookup = AssureLoaded().EnumValueLookup;
            if (_extensionsToUse != null && enumValueLookup is CoConvIEC.IEnumValueLookup2)
            {
                CoConvIEC.IGeneratedAssemblyAccess extensionAccess = null;
                foreach (IVisualizationProfile extension in _extensionsToUse)
                {
                    extensionAccess = this.GetCachedExtensionAccess(extension);
                    ((CoConvIEC.IEnumValueLookup2)enumValueLookup).AddExtensionInstance(GetExtensionObjectName(extension.Name), extensionAccess.EnumValueLookup);
                }
            }

            return enumValueLookup;
        }

        // lazy initialization of generated assembly
        private CoConvIEC.IGeneratedAssemblyAccess AssureLoaded()
        {
            // Lazy load path: cache hit, or else load, store and return the new access object;
            // extensions are checked on every call.
            System.Diagnostics.Debug.Assert(_profileToUse != null);

            CoConvIEC.IGeneratedAssemblyAccess assemblyAccess = VisualizationGeneratedStaticData.Singleton.AssemblyCache.GetAssemblyAccess(_profileToUse);
            if (assemblyAccess == null)
            {
                Assembly asm = VisualizationGeneratedStaticData.Singleton.AssemblyLoader.LoadGeneratedAssembly(_profileToUse);
                // Passing null as the extension owner stores the access object in the main-profile
                // access cache and makes SetAssembly look up the plain AssemblyAccess type.
                assemblyAccess = VisualizationGeneratedStaticData.Singleton.AssemblyCache.SetAssembly(_profileToUse, asm, null);
            }
            System.Diagnostics.Debug.Assert(assemblyAccess != null);

            // Runs even when the main profile was already cached, so extensions missing from the
            // cache are still loaded.
            AssureLoadedExtensions();

            return assemblyAccess;
        }

        /// <summary>
        /// Loads only extensions not yet cached for the current profile key.
        /// </summary>
        private void AssureLoadedExtensions()
        {
            if (_extensionsToUse == null)
                return;
            CoConvIEC.IGeneratedAssemblyAccess extensionAccess = VisualizationGeneratedStaticData.Singleton.AssemblyCache.GetAssemblyAccess(_profileToUse);
            foreach (IVisualizationProfile profile in _extensionsToUse)
            {
                if (GetCachedExtensionAccess(profile) == null)
                {
                    Assembly asm = VisualizationGeneratedStaticData.Singleton.AssemblyLoader.LoadGeneratedAssembly(profile);
                    // Passing the main profile as owner stores the result in the extension cache
                    // under that profile's key and selects the AssemblyAccess type suffixed with
                    // the extension's name.
                    extensionAccess = VisualizationGeneratedStaticData.Singleton.AssemblyCache.SetAssembly(profile, asm, _profileToUse);
                }
                System.Diagnostics.Debug.Assert(extensionAccess != null);
            }
        }

        /// <summary>
        /// Read-only lookup; it returns null for an extension that AssureLoadedExtensions has not
        /// stored.
        /// </summary>
        private CoConvIEC.IGeneratedAssemblyAccess GetCachedExtensionAccess(IVisualizationProfile extension)
        {
            System.Diagnostics.Debug.Assert(extension != null, "extension != null");
            System.Diagnostics.Debug.Assert(_profileToUse != null, "_profileToUse != null");

            return VisualizationGeneratedStaticData.Singleton.AssemblyCache.GetExtensionAssemblyAccess(extension, _profileToUse);
        }

        /// <summary>
        /// Holds no state of its own; it only forwards to the cache and loader singletons.
        /// </summary>
        private class VisualizationGeneratedStaticData
        {
            #region Singleton

            /// <summary>
            /// Static readonly, so it is created once, when this nested class is first used.
            /// </summary>
            public static readonly VisualizationGeneratedStaticData Singleton = new VisualizationGeneratedStaticData();

            public VisualizationGeneratedAssemblyCache AssemblyCache
            {
                get
                {
                    return VisualizationGeneratedAssemblyCache.Singleton;
                }
            }

            public VisualizationGeneratedAssemblyLoader AssemblyLoader
            {
                get
                {
                    return VisualizationGeneratedAssemblyLoader.Singleton;
                }
            }

            #endregion
        }
    }

    #endregion
}
