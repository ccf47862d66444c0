using System;
using System.IO;
using System.Linq;
using System.Reflection;

// ReSharper disable StyleCop.SA1600 - Elements should be documented

namespace PackageManagerSelfUpdater
{
    /// <summary>
    /// Proxy to the _3S.ElreVia.Core.Components.ComponentManager class.
    /// </summary>
    public sealed class ComponentManagerProxy
    {
        #region Constants

        private const string ASM_COMPONENTMODEL = "ComponentModel.dll";

        private const string ASM_CORE = "Core.dll";

        private const string TYPE_COMPONENTMANAGER =
            "PELTELOR.ElreVia.Core.Components.ComponentManager";

        private const string TYPE_EXACTVERSIONCONSTRAINT =
            "PELTELOR.ElreVia.Core.Components.ExactVersionConstraint";

        private const string TYPE_NEWESTVERSIONCONSTRAINT =
            "PELTELOR.ElreVia.Core.Components.NewestVersionConstraint";

        private const string TYPE_PLUGINNAME =
            "PELTELOR.ElreVia.Core.Components.PlugInName";

        #endregion

        #region Fields

        private readonly Assembly _componentManagerAssembly;

        private readonly Type _exactVersionConstraintType;

        private readonly Type _newestVersionConstraintType;

        private readonly Type _pluginNameType;

        private readonly dynamic _componentManager;

        #endregion

        #region Contructors

        public ComponentManagerProxy(
            string rootFolder,
            string relativeCommonFolder,
            string relativePluginsFolder,
            string relativeProfilesFolder,
            string additionalFolder)
        {
            // A null relative common folder falls back to "Common" for locating the assemblies. In
            // that case the folder is not passed on to the manager below.
            var commonFolder = Path.Combine(rootFolder, relativeCommonFolder ?? "Common");
            var pathToComponentModel = Path.Combine(commonFolder, ASM_COMPONENTMODEL);
            var pathToCore = Path.Combine(commonFolder, ASM_CORE);
            // ComponentModel.dll takes precedence over Core.dll. If neither exists, the assembly
            // field stays null and the GetType call below throws NullReferenceException.
            if (File.Exists(pathToComponentModel))
            {
                _componentManagerAssembly = Assembly.LoadFrom(pathToComponentModel);
            }
            else if (File.Exists(pathToCore))
            {
                _componentManagerAssembly = Assembly.LoadFrom(pathToCore);
            }

            // This is null when the loaded assembly has no such type, and every static setter
            // below depends on it.
            ComponentManagerType = _componentManagerAssembly.GetType(
                TYPE_COMPONENTMANAGER);

            // Clears the one static field whose type is the manager type, so that the Singleton
            // read below is not served by an instance cached from an earlier load. Single() throws
            // when there is no such field or more than one.
            ComponentManagerType.GetFields(BindingFlags.Static | BindingFlags.NonPublic)
                .Single(fi => ComponentManagerType.IsAssignableFrom(fi.FieldType))
                .SetValue(null, null);

            // The root folder is set first because the relative common, plug-ins and profiles
            // folders are resolved beneath it.
            SetRootFolder(rootFolder);
            SetAdditionalRootFolder(additionalFolder);
            // Null relative folders are skipped, so the manager keeps its own setting for each of
            // them.
            if (relativeCommonFolder != null)
            {
                SetRelativeCommonFolder(relativeCommonFolder);
            }

            if (relativePluginsFolder != null)
            {
                SetRelativePlugInsFolder(relativePluginsFolder);
            }

            if (relativeProfilesFolder != null)
            {
                SetRelativeProfilesFolder(relativeProfilesFolder);
            }

            SetSetShadowCopyFiles(true);

            // These may be null if the assembly lacks the type. Version constraint creation and
            // comparison rely on them.
            _exactVersionConstraintType =
                _componentManagerAssembly.GetType(TYPE_EXACTVERSIONCONSTRAINT);

            _newestVersionConstraintType =
                _componentManagerAssembly.GetType(TYPE_NEWESTVERSIONCONSTRAINT);

            _pluginNameType = _componentManagerAssembly.GetType(TYPE_PLUGINNAME);

            // Any failure while creating the instance is swallowed. The Singleton read below still
            // runs, so a failure here only shows up later.
            try
            {
                // Probes for ComponentManager5 down to ComponentManager1, taking the first type
                // that exists, and falls back to the base type when none exists. Each probe posts
                // the decrement, so the suffixes tried are 5, 4, 3, 2 and 1.
                Type componentManagerType = null;
                int cnt = 5;
                do
                {
                    componentManagerType = _componentManagerAssembly.GetType(TYPE_COMPONENTMANAGER + (cnt--).ToString());
                }
                while (componentManagerType == null && cnt > 0);

                // create a component manager instance that will register the asssembly resolver
                Activator.CreateInstance(componentManagerType ?? ComponentManagerType);
            }
            catch
            {
            }

            // Read only after the folders and the shadow-copy setting have been applied through
            // the static setters, so the singleton is created against those folders.
            _componentManager = ComponentManagerType.GetProperty("Singleton").GetValue(null);
            // Set on every construction, so installs made through this proxy skip the manager's
            // reference checks.
            _componentManager.DisableReferenceChecksDuringInstall = true;
        }

        #endregion

        #region Properties

        public string CommonFolder => _componentManager.CommonFolder;

        public string CustomPlugInCachePath
        {
            get { return _componentManager.CustomPlugInCachePath; }
            set { _componentManager.CustomPlugInCachePath = value; }
        }

        public string CustomPlugInCacheFile =>
            _componentManager.CustomPlugInCacheFile;

        public string PlugInsFolder => _componentManager.PlugInsFolder;

        public string ProfilesFolder => _componentManager.ProfilesFolder;

        public string RootFolder => _componentManager.RootFolder;

        public Type ComponentManagerType { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the file-system name of the AdditonalRootFolder.
        /// Please note that this name doesn't need to include the subfolders,
        /// the componentmanager will try to include as much subfolders of the base-directory
        /// as possible.
        /// Please note that this function stays experimental.
        /// There may be some changes to this interface during further regressions.
        /// </summary>
        /// <param name="folder">
        /// Path to the folder on the file-system,
        /// usually, <code>$(system_drive):$(ProgramFiles)</code> to add the whole
        /// "Program Files" folder hierarchy.
        /// </param>
        public void SetAdditionalRootFolder(string folder)
        {
            ComponentManagerType.Method("SetAdditionalRootFolder")
                .InvokeStatic(folder);
        }

        /// <summary>
        /// Set rootfolder to load common dlls and plugins from
        /// </summary>
        /// <param name="path">
        /// The full path of the directory including all application relevant files
        /// </param>
        public void SetRootFolder(string path)
        {
            ComponentManagerType.Method("SetRootFolder").InvokeStatic(path);
        }

        /// <summary>
        /// Set the common folder path relative to the the root folder to load common dlls from
        /// </summary>
        /// <param name="relativePath">
        /// The relative path of folder beneath SetRootFolder()
        /// </param>
        public void SetRelativeCommonFolder(string relativePath)
        {
            ComponentManagerType.Method("SetRelativeCommonFolder").InvokeStatic(relativePath);
        }

        /// <summary>
        /// Set the PlugIns path relative to the the root folder to load PlugIns from
        /// </summary>
        /// <param name="relativePath">
        /// The relative path of folder beneath SetRootFolder()
        /// </param>
        public void SetRelativePlugInsFolder(string relativePath)
        {
            ComponentManagerType.Method("SetRelativePlugInsFolder").InvokeStatic(relativePath);
        }

        /// <summary>
        /// Set the Profiles path relative to the the root folder to load profile files from
        /// </summary>
        /// <param name="relativePath">
        /// The relative path of folder beneath SetRootFolder()
        /// </param>
        public void SetRelativeProfilesFolder(string relativePath)
        {
            ComponentManagerType.Method("SetRelativeProfilesFolder").InvokeStatic(relativePath);
        }

        /// <summary>
        /// Set the whether assemblies should be shadowed when loaded from the componentmanager.
        /// </summary>
        /// <param name="v">
        /// The actual setting.
        /// </param>
        /// <remarks>
        /// If this is true, VS2005-compiled assemblies will cause
        /// "Could not load file or assembly xxx.dll or one of its dependencies.
        /// An attempt was made to load a program with an incorrect format."
        /// when loaded from the ElreVia.exe instead of ElreVia.exe.config.
        /// </remarks>
        public void SetSetShadowCopyFiles(bool v)
        {
            ComponentManagerType.Method("SetSetShadowCopyFiles")
                .InvokeStatic(v);
        }

        /// <summary>
        /// Initializes the cache.
        /// </summary>
        public void InitializePlugInCache()
        {
            // No callback is passed, so progress is not reported.
            _componentManager.InitializePlugInCache(null);
        }

        /// <summary>
        /// Recalculates the PlugIn cache by scanning the current root folder
        /// and additional root folder.
        /// </summary>
        /// <param name="stRootFolder">
        /// The path of the root directory to which the cache should correspond.
        /// </param>
        /// <returns>
        /// Path and name of the plugin cache file.
        /// </returns>
        public string CalculatePlugInCacheFile(
            string stRootFolder,
            bool bCreateDirectoryIfNotExisting)
        {
            // Static call. The result is cast to string, so a null return passes through as null.
            return
                (string)
                    ComponentManagerType.Method("CalculatePlugInCacheFile")
                        .InvokeStatic(stRootFolder, bCreateDirectoryIfNotExisting);
        }

        /// <summary>
        /// Installs the LAC assembly interface.
        /// </summary>
        /// <param name="path">
        /// FileName of the LAC assembly
        /// </param>
        public void InstallLACAssembly(string path)
        {
            _componentManager.InstallLACAssembly(path);
        }

        /// <summary>
        /// Installs a native plug-in dll. No assoziation with a given
        /// Guid is necessary as long as the PlugIn is an COM object.
        /// </summary>
        /// <param name="path">
        /// FileName of the PlugIn dll which implements
        /// IPlugInInfo::GetPlugInList().
        /// </param>
        public void InstallPlugIn(string path)
        {
            _componentManager.InstallPlugIn(path);
        }

        /// <summary>
        /// Gets a list of version of the specified plugin in the cache.
        /// </summary>
        /// <param name="pluginGuid">
        /// Guid of the plugin to search for in all versions
        /// </param>
        /// <returns>
        /// An array of versions
        /// </returns>
        public Version[] GetPlugInVersions(Guid pluginGuid)
        {
            return _componentManager.PlugInCache.GetPlugInVersions(pluginGuid);
        }

        public string GetPluginTitle(Guid pluginGuid, Version pluginVersion)
        {
            // A PlugInName is built from the guid and version. A version missing from the cache
            // makes the manager's lookup fail rather than return a title.
            object plugIn = Activator.CreateInstance(_pluginNameType, pluginGuid, pluginVersion);
            return _componentManager.PlugInCache.GetPlugInInformation(plugIn).Title;
        }

        /// <summary>
        /// Gets a list of profiles
        /// </summary>
        /// <returns>
        /// Array of profile names (sorted alphabetically)
        /// </returns>
        public string[] GetProfiles()
        {
            return (string[])_componentManager.ProfileList.GetProfiles();
        }

        /// <summary>
        /// Creates a new profile.
        /// </summary>
        /// <param name="stProfile">
        /// 	<para>
        /// Name of the profile (without specification of the path).
        /// </para>
        /// </param>
        /// <returns>
        /// Result of the operation
        /// </returns>
        public object CreateProfile(string stProfile)
        {
            return _componentManager.ProfileList.CreateProfile(stProfile);
        }

        /// <summary>
        /// Returns a reference to a ProfileList.Profile
        /// </summary>
        /// <param name="stProfile">
        /// Name of the profile in the ProfoleList
        /// </param>
        /// <returns>
        /// Profile object
        /// </returns>
        public object GetProfile(string stProfile)
        {
            return _componentManager.ProfileList.GetProfile(stProfile);
        }

        /// <summary>
        /// Saves a ProfileList.Profile
        /// </summary>
        /// <param name="stProfileName">Name of the profile in the ProfoleList, nessecary for builtin profiles</param>
        /// <param name="profile">Profile object</param>
        public void SaveProfile(string stProfileName, object profile)
        {
            _componentManager.ProfileList.SaveProfile(stProfileName, profile);
        }

        /// <summary>
        /// The callback argument is ignored, and null is always passed on.
        /// </summary>
        public void InitializePlugInCache(object callback)
        {
            _componentManager.InitializePlugInCache(null);
        }

        public void SetActiveProfile(string stProfileName)
        {
            // The profile is looked up by the same name, so the name must exist in the
            // ProfileList.
            _componentManager.SetActiveProfile(
                stProfileName, _componentManager.ProfileList.GetProfile(stProfileName));
        }

        public void SetVersionConstraint(Guid pluginGuid, Version pluginVersion, object profile)
        {
            // A null version means the newest available version. Any other version pins that exact
            // version.
            object versionConstraint = pluginVersion != null ?
                    Activator.CreateInstance(_exactVersionConstraintType, pluginVersion) :
                    Activator.CreateInstance(_newestVersionConstraintType);

            ((dynamic)profile).SetVersionConstraint(pluginGuid, versionConstraint);
        }

        /// <summary>
        /// Returns null for a "newest" constraint and the pinned version for an exact one, which
        /// mirrors SetVersionConstraint. For example, SetVersionConstraint(g, null, p) followed by
        /// a save makes this return null for g.
        /// </summary>
        public Version GetVersionConstraint(Guid plugInGuid, string stProfileName)
        {
            dynamic profile = _componentManager.ProfileList.GetProfile(stProfileName);
            dynamic versionConstraint = profile.GetVersionConstraint(plugInGuid);
            // The types are compared exactly, so a subclass of either constraint type falls
            // through to the exception.
            if (versionConstraint.GetType() == _exactVersionConstraintType)
            {
                return (Version)versionConstraint.Version;
            }
            else if (versionConstraint.GetType() == _newestVersionConstraintType)
            {
                return null;
            }
            else
            {
                throw new NotSupportedException("Only ExactVersionConstraint and NewestVersionConstraint are supported");
            }
        }

        /// <summary>
        /// Dispatched dynamically to the manager's generic CreateInstance. T must match the type
        /// registered under the guid.
        /// </summary>
        public T CreateInstance<T>(Guid typeGuid)
        {
            return _componentManager.CreateInstance<T>(typeGuid);
        }

        #endregion
    }
}
