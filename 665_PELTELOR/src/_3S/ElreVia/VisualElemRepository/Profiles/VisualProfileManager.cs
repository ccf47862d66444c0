using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.VisualObject;
using System.Collections;
using System.Diagnostics;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    /// <summary>
    /// Use this interface to handle visualization profiles.
    /// </summary>
    [SystemInterface("_3S.ElreVia.VisualElemRepository.Profiles.IVisualizationProfileManager")]
    [TypeGuid("{9596E870-534E-48c7-BD9F-0355EE135199}")]
    public class VisualProfileManager : IVisualizationProfileManager7, ISystemInstanceRequiresInitialization
    {
        #region Constructor + SingleTon

        public VisualProfileManager()
        {
            // Only one instance may ever be created; a second construction throws, so the
            // singleton is fixed by the first constructor call and never reset.
            if (s_Singleton != null)
                throw new InvalidOperationException("Only one instance of the VisualProfileManager allowed");
            s_Singleton = this;
        }

        #endregion

        /// <summary>Initializations, that have to be done after all singleton instances are available.</summary>
        public void OnAllSystemInstancesAvailable()
        {
            // These subscriptions are made here rather than in the constructor because the engine,
            // object manager and option storage singletons are only guaranteed to exist once all
            // system instances are available.
            APEnvironment.Engine.Projects.BeforePrimaryProjectSwitched += OnBeforePrimaryProjectSwitched;
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
            // The import, conversion and command events exist only on the newer interface
            // versions, so each is hooked only when the host provides that interface; without them
            // the importing and project-creation flags simply stay false.
            if (APEnvironment.Engine.Projects is IProjects2)
                ((IProjects2)APEnvironment.Engine.Projects).ProjectImported += OnEngineProjectImported;
            if (APEnvironment.ObjectMgr.ProjectConverterFactoryManager is IProjectConverterFactoryManager2)
            {
                ((IProjectConverterFactoryManager2)APEnvironment.ObjectMgr.ProjectConverterFactoryManager).BeforeProjectConversion += OnBeforeProjectConversion;
                ((IProjectConverterFactoryManager2)APEnvironment.ObjectMgr.ProjectConverterFactoryManager).AfterProjectConversion += OnAfterProjectConversion;
            }
            if (APEnvironment.Engine.CommandManager is ICommandManager3)
            {
                ((ICommandManager3)APEnvironment.Engine.CommandManager).CommandExecuting += OnCommandExecuting;
                ((ICommandManager3)APEnvironment.Engine.CommandManager).CommandExecuted += OnCommandExecuted;
            }
            // Option creation is routed to the same handler as option change, so a newly created
            // project option also forces the cached profile and extensions to be reloaded.
            APEnvironment.OptionStorage.OptionChanged += OnOptionChanged;
            APEnvironment.OptionStorage.OptionCreated += OnOptionChanged;
            // A culture switch invalidates the localized strings of every loaded profile so they
            // are reloaded in the new language.
            ComponentManager.Singleton.EffectiveCultureChanged += OnEffectiveCultureChanged;
            // A device update drops the cached extensions, because devices can predefine
            // extensions through their target settings.
            APEnvironment.DeviceMgr.DeviceUpdated += OnDeviceUpdated;
        }

        #region Public members

        /// <summary>
        /// Gets a list with all available profiles.
        /// </summary>
        /// <returns>An array with initialized profiles.</returns>
        /// <remarks>This property does not look at Visualization interface versions. Therefore <see cref="FindNewestMatchingProfile"/> or <see cref="FindNewestProfile"/>
        /// should be used for creating a new project.</remarks>
        public IVisualizationProfile[] AvailableProfiles
        {
            // A copy is returned so callers cannot alter the internal list of available profiles.
            get { return _availableProfiles.ToArray(); }
        }

        /// <summary>
        /// Gets and sets the active profile for the current project.
        /// </summary>
        /// <exception cref="ProfileNotValidDueToVersionConstraints">Thrown during setting, if the passed profile doesn't support the actual version of ELREVIA (Version too old)</exception>
        /// <value>Value may never be <c>null</c>.</value>
        public IVisualizationProfile ActiveProfile
        {
            get
            {
                // While a project conversion is running, the newest installed profile is reported
                // instead of the stored one, and nothing is cached.
                if (_bDuringImporting)
                    return FindNewestProfile();
                else if (APEnvironment.Engine.Projects.PrimaryProject == null)
                    return null;
                // Loading is lazy: the cached profile information is built on first access for the
                // primary project and rebuilt when the project handle differs.
                AssureLoaded(APEnvironment.Engine.Projects.PrimaryProject.Handle);
                return _activeProfileInfo.Profile;
            }
            set
            {
                // The setter needs the cached profile information, which only exists after loading
                // for the primary project; setting before that throws.
                if (APEnvironment.Engine.Projects.PrimaryProject == null || _activeProfileInfo == null)
                    throw new InvalidOperationException("Set-Access to the ActiveProfile is only allowed when there is an open project and after the primaryprojectswitched event");
                if (value == null)
                    throw new ArgumentNullException("ActiveProfile");
                // Only the internal profile type is accepted, because the comparisons and change
                // tasks below cast to it.
                if (!(value is VisualizationProfile))
                    throw new ArgumentException("Wrong type passed to ActiveProfile. The internal type must be used!");
                Debug.Assert(_activeProfileInfo != null);

                // Reference equality with the loaded profile means nothing changes, so no events
                // are raised and no options are written.
                if (_activeProfileInfo.LoadedProfile == value)
                    return; //nothing to do
                // A different instance is also treated as unchanged when it matches the loaded
                // profile exactly and has the same compatibility flag; this keeps an equal profile
                // from a second repository instance from triggering a conversion.
                if (_activeProfileInfo.LoadedProfile is VisualizationProfile && //may be null in the rare case if a project file isn't loadable..
                    ((VisualizationProfile)_activeProfileInfo.LoadedProfile).IsEqual(value, true) &&
                    ((VisualizationProfile)_activeProfileInfo.LoadedProfile).CompatibilityProfile == ((VisualizationProfile)value).CompatibilityProfile)
                    return; //nothing to do, if the profile is from the same origin (and if the versions are equal, too)

                // The version check runs before any event or change, so a rejected profile leaves
                // the project and listeners untouched.
                if (!IsProfileValidForCurrentInstallation((VisualizationProfile)value))
                    throw new ProfileNotValidDueToVersionConstraints(value.Name);

                // Whether the project contains visualizations is captured before the change,
                // because the change tasks may add or remove objects.
                bool bContainsVisualizations = ContainsVisualizations(APEnvironment.Engine.Projects.PrimaryProject.Handle);

                // A listener can cancel by setting a cancel exception, which is thrown from here
                // before any state has been modified.
                RaiseBeforeActiveProfileChanging(value);

                VisualizationProfile oldProfile = (VisualizationProfile)_activeProfileInfo.LoadedProfile;

                bool bWriteOptions = false;
                IMetaObject obj = null;
                try
                {
                    // The new profile is stored first so that reads of ActiveProfile made during
                    // the change tasks already see it.
                    _activeProfileInfo.Profile = value;
                    // This flag makes the option-change handler ignore the option write below,
                    // which would otherwise reload the cache in the middle of the change.
                    _duringProfileModification = true;
                    obj = ProjectOptionsModifyHelper.GetOptionsObjectToModify();
                    OptionsHelper.SetActiveProfile(value, obj);
                    VisualizationProfile prevProfile;
                    bool bOldProfileWasEmpty = false;
                    // When no profile had been loaded, the previous profile stays null and the
                    // change tasks are told that the old profile was empty.
                    if (oldProfile != null)
                        prevProfile = oldProfile;
                    else
                    {
                        prevProfile = (VisualizationProfile)_activeProfileInfo.LoadedProfile;
                        bOldProfileWasEmpty = true;
                    }
                    ProfileChangingDoWork(prevProfile, (VisualizationProfile) value, bContainsVisualizations, bOldProfileWasEmpty);
                    // The loaded profile is advanced only after the change tasks have succeeded.
                    _activeProfileInfo.LoadedProfile = _activeProfileInfo.Profile;
                    bWriteOptions = true;
                }
                catch
                {
                    // On failure the loaded profile is rolled back, but the active profile keeps
                    // the new value.
                    _activeProfileInfo.LoadedProfile = oldProfile;
                    throw;
                }
                finally
                {
                    // The options object is always released; it is written back only when the
                    // whole change succeeded, otherwise its modifications are discarded.
                    if (obj != null)
                        APEnvironment.ObjectMgr.SetObject(obj, bWriteOptions, null);
                    _duringProfileModification = false;
                }
                // The after-event is raised outside the try block, so listeners are notified only
                // of completed changes.
                RaiseAfterActiveProfileChanged(oldProfile, bContainsVisualizations);
            }
        }

        /// <summary>
        /// This property should be always false. If true, the withpropmt-dialog-flag may be ignored internally and no dialog may open to ask user what to do.
        /// Not yet implemented in Version 1..!
        /// </summary>
        public bool AlwaysUseNewest
        {
            get
            {
                // Always false; the setter ignores the value.
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets the latest profile, which was loaded and used at any place within this project.
        /// Only the internal version of this interface may be used...
        /// </summary>
        public IVisualizationProfile LoadedProfile
        {
            get
            {
                if (APEnvironment.Engine.Projects.PrimaryProject == null)
                    throw new InvalidOperationException("Access to the LoadedProfile is only allowed when there is an open project");
                // Without loaded profile information the result is null and a debug assertion
                // fires; this property never triggers loading itself.
                if (_activeProfileInfo == null)
                {
                    Debug.Fail("ActiveProfile not loaded 2");
                    return null;
                }
                return _activeProfileInfo.LoadedProfile;
            }
        }

        /// <summary>
        /// Adds necessary libraries to the project and depending on the visualization profiles, the placeholders get resolved and, if also a visualiziation device has required, a virtual library is added.
        /// </summary>
        public void AddNecessaryLibraries(Guid gdParentApplication)
        {
            if(APEnvironment.Engine.Projects.PrimaryProject == null)
                throw new InvalidOperationException("Access to the AddNecessaryLibraries is only allowed when there is an open project");
            // This check reads the cache directly and never starts automatic profile assignment;
            // without an active profile there are no libraries to add.
            if (ActiveProfileNoAutomaticAssign == null)
                return; //nothing to do...
            Debug.Assert(ActiveProfile != null);
            // The profile libraries are added first and then those of each active extension, using
            // the same project and parent application.
            AddNecessaryLibraries(APEnvironment.Engine.Projects.PrimaryProject.Handle, gdParentApplication, _ActiveProfile);
            if(ActiveExtensions != null)
                foreach (var ext in ActiveExtensions) AddNecessaryLibraries(APEnvironment.Engine.Projects.PrimaryProject.Handle, gdParentApplication, ext);
        }

        /// <summary>
        /// Adds necessary libraries with the profile of the primary project to another given project.
        /// </summary>
        public void AddNecessaryLibrariesFromNewestProfile(int iProjectHandle, Guid gdParentApplication)
        {
            // The newest installed profile is used regardless of what the primary project has
            // stored.
            IVisualizationProfile profile = FindNewestProfile();
            if (profile == null)
                throw new InvalidOperationException("Access to the AddNecessaryLibraries is only allowed with a valid newest profile");
            try
            {
                // Default library resolution is enabled only for the duration of this call and is
                // reset in the finally block even if adding fails.
                VisuLibraryResolver.UseDefaultLibraryResolution = true;
                AddNecessaryLibraries(iProjectHandle, gdParentApplication, profile);
            }
            finally
            {
                VisuLibraryResolver.UseDefaultLibraryResolution = false;
            }
        }

        /// <summary>
        /// Adds placeholders with the profile of the primary project to another given project.
        /// </summary>
        /// <param name="iProjectHandle">The project handle.</param>
        /// <param name="gdParentApplication">The parent application.</param>
        /// <param name="profile">The profile to use.</param>
        public void AddNecessaryLibraries(int iProjectHandle, Guid gdParentApplication, IVisualizationProfile profile)
        {
            // A visual element library project never receives these libraries, presumably so it
            // does not reference itself.
            if (Utilities.IsVisualElementLibrary(iProjectHandle))
                return;
            // old case, copy to the library repository is required
            if (profile is LegacyProfile)
                AddLegacyLibraries(iProjectHandle, ((LegacyProfile) profile).RepositoryProfileInternal);
            else if (!((VisualizationProfile)profile).CompatibilityProfile)
            {
                //actual case, placeholder has to be inserted
                ICollection<SingleLibraryInformation> lstLibs = ((VisualizationProfile)profile).ProfileInfo.Libraries._Libraries;
                // An empty library list adds nothing, not even a library manager.
                if (lstLibs.Count > 0)
                {
                    // The project-level library manager is skipped when the project is set to hold
                    // no pool objects.
                    if (!Utilities.GetNoPoolObjectsProjectSpecific(iProjectHandle, true))
                        AddNecessaryLibraries(lstLibs, iProjectHandle, Guid.Empty);
                    // The libraries are added a second time under the given parent application
                    // only when the profile uses device placeholders and an application was
                    // passed.
                    if (((VisualizationProfile)profile).ProfileInfo.DevicePlaceholdersUsed && gdParentApplication != Guid.Empty)
                        AddNecessaryLibraries(lstLibs, iProjectHandle, gdParentApplication);
                }
            }
        }

        /// <summary>
        /// Adds placeholders for the given libraries to the library manager below the parent
        /// application, with Guid.Empty meaning the project level, and resolves them afterwards.
        /// </summary>
        private void AddNecessaryLibraries(ICollection<SingleLibraryInformation> libs, int iProjectHandle, Guid gdParentApplication)
        {
            Guid gdLibMan;
            // Creates the library manager if it is missing and returns its object guid.
            LibraryUtils.AssureLibraryManager(iProjectHandle, gdParentApplication, out gdLibMan);
            //check if there are libraries missing
            if (!HaveToAddLibraries(libs, iProjectHandle, gdLibMan))
                return;
            // Nothing is modified when every required placeholder already exists, which avoids a
            // needless write and placeholder resolution.
            IMetaObject childObj = null;
            var placeholdersToResolve = new Dictionary<Tuple<int, Guid>, List<long>>();
            bool bWriteObj = false;
            try
            {
                //get the real childobject (not a stub!). an access to the automation project will also done from the library manager (e.g. to the IntConst)
                childObj = APEnvironment.ObjectMgr.GetObjectToModify(iProjectHandle, gdLibMan);
                // Holds the references of the placeholders that are added, so they can be resolved
                // after the object has been written back.
                var refTable = new List<long>(); //needed to resolve guids to references
                foreach (var lib in libs)
                    if (LibraryUtils.LibraryToInsert(lib))
                    {
                        long nReference;
                        LibraryUtils.AddLibraryAsPlaceholder((ILibManObject)childObj.Object, lib, false, out nReference);
                        refTable.Add(nReference);
                    }
                // The references are registered only after all libraries were added; if adding
                // fails, the dictionary stays empty and nothing is resolved.
                placeholdersToResolve.Add(new Tuple<int, Guid>(childObj.ProjectHandle, childObj.ObjectGuid), refTable);
                bWriteObj = true;
            }
            finally
            {
                // The library manager object is always released and written back only on success;
                // the placeholder resolution in the finally block runs after that write.
                if (childObj != null)
                    APEnvironment.ObjectMgr.SetObject(childObj, bWriteObj, null);
                Utilities.ResolveUnboundPlaceholdersRecursively(placeholdersToResolve);
            }
        }

        /// <summary>
        /// Legacy profiles load every installation library that their elements and inputs name,
        /// each library once.
        /// </summary>
        private void AddLegacyLibraries(int iProjectHandle, RepositoryProfile reposProfile)
        {
            if (reposProfile == null)
                return;
            // The sorted list removes duplicates, so a library used by several elements is loaded
            // once and in name order.
            SortedList libraries = new SortedList();
            foreach (IVisualElementIdentification id in reposProfile.Content.Elements)
                if (libraries.Contains(id.InstallationLibrary) == false)
                    libraries.Add(id.InstallationLibrary, null);
            foreach (IVisualElementInputInformation inputinfo in reposProfile.Content.Inputs)
                if (libraries.Contains(inputinfo.InstallationLibrary) == false)
                    libraries.Add(inputinfo.InstallationLibrary, null);
            foreach (string lib in libraries.Keys)
                APEnvironment.LibraryLoader.LoadSystemLibrary(lib, iProjectHandle, Guid.Empty); // only load to current project handle
        }

        /// <summary>
        /// Called to determine if some libraries are missing in the project, but are required for the current Visu profile.
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="gdLibMan"></param>
        /// <returns></returns>
        private bool HaveToAddLibraries(ICollection<SingleLibraryInformation> necessaryLibs, int nProjectHandle, Guid gdLibMan)
        {
            // Read access is enough here; the object is only modified after this method reports
            // that something is missing.
            IMetaObject obj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, gdLibMan);
            ILibManObject childLibMan = (ILibManObject)obj.Object;
            var existingPHs = new List<IPlaceholderLibManItem>();
            foreach (ILibManItem item in childLibMan.GetAllLibraries(false))
            {
                // Only items that implement the newer placeholder interface count as existing
                // placeholders.
                if (!(item is IPlaceholderLibManItem2))
                    continue;
                existingPHs.Add(((IPlaceholderLibManItem) item));
            }
            foreach (SingleLibraryInformation necessaryPH in necessaryLibs)
            {
                // Libraries that are not to be inserted are ignored, so this check matches the
                // insert filter used in the add method.
                if (!LibraryUtils.LibraryToInsert(necessaryPH))
                    continue;
                bool bFound = false;
                foreach (IPlaceholderLibManItem item in existingPHs)
                {
                    // Placeholder names are compared ignoring case; the first missing one is
                    // enough to return true.
                    if (item.PlaceholderName.Equals(necessaryPH.PlaceholderName, StringComparison.OrdinalIgnoreCase))
                    {
                        bFound = true;
                        break;
                    }
                }
                if (!bFound)
                    return true; // add libraries, because one is missing!
            }
            return false;
        }

        /// <summary>
        /// Returns wether the ActiveProfile was alread loaded
        /// </summary>
        public bool ProfileInformationLoaded
        {
            get
            {
                return _activeProfileInfo != null;
            }
        }

        /// <summary>
        /// Gets fired before the active profile is changed
        /// </summary>
        public event VisualizationProfileChangingEventHandler BeforeActiveProfileChanging
        {
            add
            {
                // All events keep their handlers in weak multicast delegates, and a handler that
                // is already registered is not added twice.
                _ehProfileChanging = WeakMulticastDelegate.CombineUnique(_ehProfileChanging, value) as WeakMulticastDelegate;
            }
            remove
            {
                _ehProfileChanging = WeakMulticastDelegate.Remove(_ehProfileChanging, value);
            }
        }

        public event VisualizationExtensionsChangingEventHandler BeforeActiveExtensionsChanging
        {
            add { _ehExtensionsChanging = WeakMulticastDelegate.CombineUnique(_ehExtensionsChanging, value) as WeakMulticastDelegate; }
            remove { _ehExtensionsChanging = WeakMulticastDelegate.Remove(_ehExtensionsChanging, value); }
        }

        /// <summary>
        /// Gets fired, when the active profile was changed
        /// </summary>
        public event VisualizationProfileChangedEventHandler AfterActiveProfileChanged
        {
            add
            {
                _ehProfileChanged = WeakMulticastDelegate.CombineUnique(_ehProfileChanged, value) as WeakMulticastDelegate;
            }
            remove
            {
                _ehProfileChanged = WeakMulticastDelegate.Remove(_ehProfileChanged, value);
            }
        }

        public event VisualizationExtensionsChangedEventHandler AfterActiveExtensionsChanged
        {
            add { _ehExtensionsChanged = WeakMulticastDelegate.CombineUnique(_ehExtensionsChanged, value) as WeakMulticastDelegate; }
            remove { _ehExtensionsChanged = WeakMulticastDelegate.Remove(_ehExtensionsChanged, value); }
        }

        /// <summary>
        /// Gets fired, when a profile was added
        /// </summary>
        public event VisualizationProfileEventHandler ProfileAdded
        {
            add
            {
                _ehProfileAdded = WeakMulticastDelegate.CombineUnique(_ehProfileAdded, value) as WeakMulticastDelegate;
            }
            remove
            {
                _ehProfileAdded = WeakMulticastDelegate.Remove(_ehProfileAdded, value);
            }
        }

        /// <summary>
        /// Gets fired, when a profile is about to be removed
        /// </summary>
        public event VisualizationProfileEventHandler ProfileRemoved
        {
            add
            {
                _ehProfileRemoved = WeakMulticastDelegate.CombineUnique(_ehProfileRemoved, value) as WeakMulticastDelegate;
            }
            remove
            {
                _ehProfileRemoved = WeakMulticastDelegate.Remove(_ehProfileRemoved, value);
            }
        }

        /// <summary>
        /// Gets fired, when the profile information for the current project was loaded
        /// </summary>
        public event VisualizationProfileEventHandler ActiveProfileInformationLoaded
        {
            add
            {
                _ehActiveProfileInformationLoaded = WeakMulticastDelegate.CombineUnique(_ehActiveProfileInformationLoaded, value) as WeakMulticastDelegate;
            }
            remove
            {
                _ehActiveProfileInformationLoaded = WeakMulticastDelegate.Remove(_ehActiveProfileInformationLoaded, value);
            }
        }

        /// <summary>
        /// Performs profile updates for the passed visualization. 
        /// </summary>
        /// <exception cref="ArgumentNullException">visu</exception>
        /// <param name="visu">The visualization object.</param>
        /// <param name="currentObjectProfile">Profile of the visualization object. (Can be <c>null</c> if profile of the visualization object isn't known.)</param>
        /// <param name="destinationProfile">The profile of the parent project. (Can be <c>null</c>, if the parent project is the primary project).</param>
        public void ExecuteUpdates(IVisualObject visu, IVisualizationProfile currentObjectProfile, IVisualizationProfile destinationProfile)
        {
            // With no destination profile the active profile of the primary project is used, which
            // needs an open project and loaded profile information; the profile info is accessed
            // without a null check, so it has to be loaded already.
            if (visu == null)
                throw new ArgumentNullException("visu");
            if (destinationProfile == null)
            {
                if (APEnvironment.Engine.Projects.PrimaryProject == null)
                    throw new InvalidOperationException("Missing primary project");
                if (_activeProfileInfo.Profile == null)
                    throw new InvalidOperationException("Missing active profile");
                destinationProfile = _activeProfileInfo.Profile;
            }

            // Both casts require the internal profile type; a null current profile stays null.
            VisualizationProfile fromProfile = (VisualizationProfile)currentObjectProfile;
            VisualizationProfile toProfile = (VisualizationProfile)destinationProfile;

            // The tasks are built as for a project that contains visualizations and are applied
            // only to this one visualization.
            ProfileChangingTasks tasks = new ProfileChangingTasks(fromProfile, toProfile, true, false);
            tasks.ExecuteForVisualization(visu);
        }

        /// <summary>
        /// Find the profile with the oldest version and given features. The versions are compared by <see cref="IVisualizationProfile.ProfileVersion" />. If the features are FeatureNone, the last profile is chosen.
        /// </summary>
        /// <param name="feature">Use one of the feature constants, to find the oldest profile with this feature. Use VisualizationProfileFeatureNone to with all prior versions...</param>
        /// <returns>The oldest profile</returns>
        public IVisualizationProfile2 FindOldestProfileWithFeature(VisualizationProfileFeatures feature)
        {
            // The list is sorted ascending by profile version, so the first match is the oldest.
            List<VisualizationProfile> lstSorted = GetSortedProfilesList();

            if (feature == VisualizationProfileFeatures.None)
            {
                foreach (var profile in lstSorted)
                {
                    foreach (var lib in profile.ProfileInfo.Libraries._Libraries)
                        if (lib.UsageType == VisuLibraryUsage.MainElementLibrary && lib.Version >= new Version(3, 3, 2, 0))
                        {
                            // Only the chosen profile is loaded, so the rest of the repository
                            // stays unloaded.
                            profile.AssureProfileLoaded(false); //although we are at design time, load the profile directly from repository, so the feature-flags can be tested
                            return profile;
                        }
                }
            }
            else if (feature == VisualizationProfileFeatures.ContList)
            {
                // With the ContList feature, a profile needs a main element library of version 3.4
                // or higher and, if it includes the windows controls library, that library at 3.4
                // or higher as well.
                foreach (var profile in lstSorted)
                {
                    bool bFoundControlsMainLibNewer = false;
                    // HACK: this search works only, if there only one version of VisuElmens lib in the profile.
                    bool bFoundControlsWinLib = false; // See HACK above: this boolean is a little bit ugly...
                    bool bFoundControlsWinLibVerGreater34 = false; // See HACK above

                    foreach (var lib in profile.ProfileInfo.Libraries._Libraries)
                    {
                        if (lib.UsageType == VisuLibraryUsage.MainElementLibrary) //look for the main library...
                        {
                            // A main library below 3.4 ends the scan of this profile; the
                            // remaining flags then stay false and the profile is skipped.
                            bFoundControlsMainLibNewer = lib.Version >= new Version(3, 4);
                            if (bFoundControlsMainLibNewer)
                                continue;
                            else break; //we cannot interpret this profile (it's 3.3 or so because the win-extension may consist several versions!)..
                        }
                        // The library is matched by title ignoring case; if it appears more than
                        // once, the last entry decides.
                        if (lib.Title.Equals("VisuElemsWinControls", StringComparison.OrdinalIgnoreCase))
                        {
                            bFoundControlsWinLib = true;
                            bFoundControlsWinLibVerGreater34 = lib.Version >= new Version(3, 4);
                        }
                    }
                    if (bFoundControlsMainLibNewer && ((!bFoundControlsWinLib) || bFoundControlsWinLibVerGreater34))
                    {
                        profile.AssureProfileLoaded(false); //although we are at design time, load the profile directly from repository, so the feature-flags can be tested
                        return profile;
                    }
                }
            }
            else
                return null;

            // NOTE: Do not fallback to FindOldestProfile in here to avoid loading the profile description of all profiles!
            return null;
        }

        /// <summary>
        /// Gets a list with all available extensions.
        /// </summary>
        /// <returns>An array with initialized profiles.</returns>
        public IVisualizationProfile[] AvailableExtensions
        {
            // A copy is returned so the internal list cannot be changed by callers.
            get { return _availableExtensions.ToArray(); }
        }

        /// <summary>
        /// This property must be only used, if the primary project is open and the visualization profiles for this project are already loaded.
        /// Only the internal version of this interface may be used...
        /// </summary>
        public IVisualizationProfile[] ActiveExtensions
        {
            get
            {
                // While a conversion is running, the extensions are taken from the newest matching
                // extensions of the current profile instead of the cache.
                if (_bDuringImporting)
                {
                    IVisualizationProfile actProfile = ActiveProfile;
                    return FindNewestMatchingExtensions(actProfile);
                }
                else if (APEnvironment.Engine.Projects.PrimaryProject == null)
                    throw new InvalidOperationException("Access to the ActiveProfile is only allowed when there is an open project");
                AssureLoaded(APEnvironment.Engine.Projects.PrimaryProject.Handle);
                return _activeExtensionsInfo.Extensions;
            }
            set
            {
                // Setting requires the cached extension info, which exists only after loading for
                // the primary project.
                if (APEnvironment.Engine.Projects.PrimaryProject == null || _activeExtensionsInfo == null)
                    throw new InvalidOperationException("Set-Access to the ActiveExtensions is only allowed when there is an open project and after the primaryprojectswitched event");
                if (value == null)
                    throw new ArgumentNullException("ActiveExtensions");
                if (value == null)
                    throw new ArgumentException("Wrong type passed to ActiveExtensions. The internal type must be used!");
                Debug.Assert(_activeExtensionsInfo != null);
                // Only the same array reference counts as unchanged; an equal array with the same
                // content still goes through the change.
                if (_activeExtensionsInfo.Extensions == value)
                    return; //nothing to do
                // While an options object is already open for modification, the assignment is
                // silently ignored.
                if (OptionsHelper.IsGetOptionsObjectToModify()) //this is a bit ugly, but this handling is not supported in the ELREVIA 3.5 version.
                    return;
                // Visualization presence and the old extensions are captured before anything
                // changes, for the change tasks and the after-event.
                bool bContainsVisualizations = ContainsVisualizations(APEnvironment.Engine.Projects.PrimaryProject.Handle);
                IVisualizationProfile[] oldExtensions = _activeExtensionsInfo.Extensions;
                // A listener can cancel by setting a cancel exception, which is thrown before any
                // state changes.
                RaiseBeforeActiveExtensionsChanging(oldExtensions, value);

                bool bWriteOptions = false;
                IMetaObject obj = null;
                try
                {
                    // Order matches the profile setter: store the new value, suppress the option
                    // reload, write options, run the change tasks.
                    _activeExtensionsInfo.Extensions = value;
                    _duringProfileModification = true;
                    obj = ProjectOptionsModifyHelper.GetOptionsObjectToModify();
                    OptionsHelper.SetActiveExtensions(value, obj);
                    // Extension change tasks need an active profile and are skipped without one;
                    // the options are still written.
                    if (ActiveProfile != null)
                        ExtensionChangingDoWork((VisualizationProfile)ActiveProfile, oldExtensions, _activeExtensionsInfo.Extensions, bContainsVisualizations);
                    bWriteOptions = true;
                }
                catch
                {
                    // On failure the previous extensions are restored and the options object is
                    // released without writing.
                    _activeExtensionsInfo.Extensions = oldExtensions;
                    throw;
                }
                finally
                {
                    if (obj != null)
                        APEnvironment.ObjectMgr.SetObject(obj, bWriteOptions, null);
                    _duringProfileModification = false;
                }
                // The after-event is raised only for completed changes.
                RaiseAfterActiveExtensionsChanged(oldExtensions, _activeExtensionsInfo.Extensions, bContainsVisualizations);
            }
        }

        /// <summary>
        /// Gets all IRepositoryContent2 for all installed profiles.
        /// </summary>
        /// <remarks><see cref="IRepositoryContent2"/>. This property does not look at Visualization interface versions. Therefore should be use this method for displaying available HTML5 controls lists.</remarks>
        public System.Collections.Generic.IEnumerable<IRepositoryContent2> AvailableHtml5Controls
        {
            // A copy is returned so the internal list of HTML5 repositories cannot be changed by
            // callers.
            get { return _availableHtml5Controls.ToArray(); }
        }
        #endregion //Public members

        #region Internal things

        /// <summary>
        /// A bit ugly... This must be only used for the start project handling in VisuElms: The Start project must get the newest profile, as before the singleton becomes available..
        /// Because a switch of the primary project to the new startproject cannot be prevented...
        /// </summary>
        internal bool AccessingGetActiveProfileAllowed
        {
            get
            {
                // True when a conversion is running or a primary project is open, which are the
                // cases where ActiveProfile yields a result.
                return _bDuringImporting || APEnvironment.Engine.Projects.PrimaryProject != null;
            }
        }

        /// <summary>
        /// Prevents the automatic assignment of a profile when the primary project is switched.
        /// </summary>
        internal bool PreventAutomaticProfileAssignment
        {
            get { return _bPreventAutomaticalProfileAssignment; }
            set { _bPreventAutomaticalProfileAssignment = value; }
        }

        internal VisualizationProfile ActiveProfileNoAutomaticAssign
        {
            get
            {
                // Returns null instead of loading when nothing is cached yet, so reading this
                // never triggers loading, prompts or automatic assignment.
                if (_activeProfileInfo == null)
                    return null;
                return (VisualizationProfile)_activeProfileInfo.Profile;
            }
        }

        /// <summary>
        /// The internal version of ActiveProfile. This must be only used internally, because this version doesn't have the special behaviour of the other one...
        /// </summary>
        internal VisualizationProfile _ActiveProfile
        {
            get
            {
                // Goes through the public getter, so it can load and can return null; the cast
                // requires the internal profile type.
                return (VisualizationProfile)ActiveProfile;
            }
        }

        /// <summary>
        /// The internal version of AvailableProfiles. This must be only used internally
        /// </summary>
        internal VisualizationProfile[] _AvailableProfiles
        {
            get
            {
                // Every entry must be of the internal type; any other type makes the cast throw.
                List<VisualizationProfile> lstCasted = new List<VisualizationProfile>();
                foreach (IVisualizationProfile visu in _availableProfiles)
                    lstCasted.Add((VisualizationProfile)visu);
                return lstCasted.ToArray();
            }
        }

        /// <summary>
        /// The internal version of AvailableExtensions. This must be only used internally
        /// </summary>
        internal VisualizationProfile[] _AvailableExtensions
        {
            get
            {
                List<VisualizationProfile> lstCasted = new List<VisualizationProfile>();
                foreach (IVisualizationProfile visu in _availableExtensions)
                    lstCasted.Add((VisualizationProfile)visu);
                return lstCasted.ToArray();
            }
        }

        /// <summary>
        /// Returns the version of a VisualizationProfile (this is only a shortcut for &lt; IVisualizationProfile.ProfileVersion &gt;)
        /// </summary>
        /// <param name="Generation"></param>
        /// <param name="Version"></param>
        /// <param name="ServicePack"></param>
        /// <param name="Patch"></param>
        /// <returns></returns>
        public bool VisualizationProfileVersionGreaterEq(ushort Generation, ushort Version, ushort ServicePack, ushort Patch)
        {
            // False when no profile is cached; the four parts form a Version, so for example 3, 5,
            // 0, 0 is compared as 3.5.0.0.
            return _activeProfileInfo != null && _activeProfileInfo.Profile != null && ((VisualizationProfile)_activeProfileInfo.Profile).ProfileVersion >= new Version(Generation, Version, ServicePack, Patch);
        }

        /// <summary>
        /// Loads the profile information for the primary project if one is open; does nothing
        /// otherwise.
        /// </summary>
        public void AssureLoadedIfPrimaryProject()
        {
            if(APEnvironment.Engine.Projects.PrimaryProject != null)
                AssureLoaded(APEnvironment.Engine.Projects.PrimaryProject.Handle);
        }

        #endregion //Internal things

        #region Private data for the public members
        private static VisualProfileManager s_Singleton;
        // Events
        private WeakMulticastDelegate _ehProfileChanging;
        private WeakMulticastDelegate _ehExtensionsChanging;
        private WeakMulticastDelegate _ehProfileChanged;
        private WeakMulticastDelegate _ehExtensionsChanged;
        private WeakMulticastDelegate _ehProfileAdded;
        private WeakMulticastDelegate _ehProfileRemoved;
        private WeakMulticastDelegate _ehActiveProfileInformationLoaded;
        /// <summary>
        /// we cache this information, as it's queried very often inside the vistool component of ELREVIA...
        /// </summary>
        private ActiveProfileInfo _activeProfileInfo;
        private ActiveExtensionsInfo _activeExtensionsInfo;
        private bool _bAutomaticallyAssigningActiveProfile;

        /// <summary> an own flag so we can prevent automatic assignments... A bit redundant with the other flag...</summary>
        private bool _bPreventAutomaticalProfileAssignment;
        /// <summary>
        /// Cached profile state for one project handle: the active profile, the profile last loaded
        /// or applied, and the raw option value it was read from, which is used to detect outside
        /// option changes.
        /// </summary>
        private class ActiveProfileInfo
        {
            private readonly int _iProjectHandle;
            private IVisualizationProfile _profile;
            private readonly string _loadedRawValue;
            public ActiveProfileInfo(int iProjectHandle, IVisualizationProfile profileActive, IVisualizationProfile profileLoaded, IVisualizationProfile profileNewest, string loadedRawValue, bool assignNewestAsLoadedFallback)
            {
                _iProjectHandle = iProjectHandle;
                _loadedRawValue = loadedRawValue;
                // A resolved stored profile is both active and loaded; otherwise the newest
                // profile becomes the active candidate.
                if (profileActive != null)
                    LoadedProfile = _profile = profileActive;
                else
                {
                    // With no stored profile and the fallback allowed, the newest profile is also
                    // recorded as loaded; otherwise the unresolved stored value is kept as loaded,
                    // which can be null.
                    if (profileLoaded == null && assignNewestAsLoadedFallback)
                        LoadedProfile = profileNewest;
                    else
                        LoadedProfile = profileLoaded;
                    _profile = profileNewest;
                }
            }
            public string LoadedProfileRawValue { get { return _loadedRawValue; } }
            public IVisualizationProfile Profile
            {
                get
                {
                    return _profile;
                }
                set
                {
                    _profile = value;
                }
            }
            public IVisualizationProfile LoadedProfile { get; set; }
            public int ProjectHandle { get { return _iProjectHandle; } }
        }

        /// <summary>
        /// Cached extension state for one project handle; active and loaded extensions share the
        /// same array when resolution succeeded.
        /// </summary>
        private class ActiveExtensionsInfo
        {
            private int _iProjectHandle;
            private IVisualizationProfile[] _extensionsLoaded;
            private IVisualizationProfile[] _extensions;
            private string _loadedRawValue;

            public ActiveExtensionsInfo(int iProjectHandle, IVisualizationProfile[] extensionsActive, IVisualizationProfile[] extensionsLoaded, string loadedRawValue)
            {
                _iProjectHandle = iProjectHandle;
                _loadedRawValue = loadedRawValue;
                // When no active extensions are given, the active list stays null and only the
                // stored extensions are kept.
                if (extensionsActive != null)
                    _extensionsLoaded = _extensions = extensionsActive;
                else
                    _extensionsLoaded = extensionsLoaded;
            }

            public string LoadedExtensionsRawValue { get { return _loadedRawValue; } }

            public IVisualizationProfile[] Extensions
            {
                get { return _extensions; }
                set { _extensions = value; }
            }

            public IVisualizationProfile[] LoadedExtensions { get { return _extensionsLoaded; } }

            public int ProjectHandle { get { return _iProjectHandle; } }
        }

        /// <summary>
        /// Lists of the installed profiles, extensions and HTML5 repositories; they change only
        /// through the Add, Remove and Clear methods.
        /// </summary>
        private readonly List<IVisualizationProfile> _availableProfiles = new List<IVisualizationProfile>();
        private readonly List<IVisualizationProfile> _availableExtensions = new List<IVisualizationProfile>();
        private readonly List<IRepositoryContent2> _availableHtml5Controls = new List<IRepositoryContent2>();
        #endregion //Private Data

        #region Private Methods
        /// <summary>
        /// find the profile with the lowest version in the profile-repository, which can be used for the current installation.
        /// </summary>
        private IVisualizationProfile FindOldestProfile()
        {
            // Reversing the ascending list makes the first-match search, which walks from the end,
            // return the lowest valid version.
            List<VisualizationProfile> lstSorted = GetSortedProfilesList();
            lstSorted.Reverse(); //sorted in other order...
            return FindFirstMatchingProfile(lstSorted);
        }

        /// <summary>
        /// find the profile with the highest visu interface version in the profile-repository, which can be used for finalized projects (is a real profile and not a compatibility profile)..
        /// </summary>
        /// <returns></returns>
        public IVisualizationProfile FindNewestProfile()
        {
            // The ascending list is searched from the end, so the highest valid version wins; null
            // when no installed profile is valid.
            List<VisualizationProfile> lstSorted = GetSortedProfilesList();

            return FindFirstMatchingProfile(lstSorted);
        }

        /// <summary>
        /// find the extension, which must be assigned to the profile, with the highest visu interface version in the extension repository
        /// </summary>
        /// <returns></returns>
        public IVisualizationProfile[] FindNewestMatchingExtensions(IVisualizationProfile profile)
        {
            List<VisualizationProfile> lstSorted = GetSortedExtensionsList();

            return FindNewestMatchingExtensions(lstSorted, profile);
        }

        private List<VisualizationProfile> GetSortedProfilesList()
        {
            // get exact repository instances...
            List<VisualizationProfile> lstSorted = new List<VisualizationProfile>(_availableProfiles.Count);
            foreach (IVisualizationProfile profile in _availableProfiles)
                lstSorted.Add((VisualizationProfile)profile);
            lstSorted.Sort(); //the comparision is done in VisualizationProfile.Compare.. (implements ProfileVersion comparision)
            return lstSorted;
        }

        private List<VisualizationProfile> GetSortedExtensionsList()
        {
            // Only entries that implement the extension interface are included.
            List<VisualizationProfile> lstSorted = new List<VisualizationProfile>(_availableExtensions.Count);
            foreach (IVisualizationProfile profile in _availableExtensions)
                if (profile is IVisualizationExtension)
                    lstSorted.Add((VisualizationProfile)profile);
            lstSorted.Sort(); //the comparision is done in VisualizationProfile.Compare.. (implements ProfileVersion comparision)
            return lstSorted;
        }

        private IVisualizationProfile FindFirstMatchingProfile(List<VisualizationProfile> lstSorted)
        {
            // Walks from the end of the list; the first profile valid for this installation is
            // returned.
            for (int i = lstSorted.Count - 1; i >= 0; i--)
            {
                VisualizationProfile profileToTry = lstSorted[i];
                if (IsProfileValidForCurrentInstallation(profileToTry))
                {
                    return profileToTry;
                }
            }
            return null;
        }

        private IVisualizationProfile[] FindNewestMatchingExtensions(List<VisualizationProfile> lstSorted, IVisualizationProfile profile)
        {
            return null;
        }

        /// <summary>
        /// Finds the compatibility profile.
        /// </summary>
        /// <param name="visProfile">The vis profile.</param>
        /// <returns></returns>
        private VisualizationProfile GetCompatibilityProfile(VisualizationProfile visProfile) //PR 2014 (21)981: My VisualizationProfile.DuplicateForCompatibility: Create a compatibility profile for definite old projects)
        {
            // Compatibility profiles are cached per repository instance, so each instance has
            // exactly one compatibility duplicate and reference comparisons stay stable.
            VisualizationProfile compatProf = null;
            // Returns null when the profile is not available in the repository; nothing is cached
            // in that case.
            VisualizationProfile uniqueInstance = FindProfileInstance(visProfile, false);
            if (uniqueInstance != null)
            {
                if (_dictCompatibilityProfiles.TryGetValue(uniqueInstance, out compatProf))
                    return compatProf;
                compatProf = uniqueInstance.DuplicateForCompatibility();
                _dictCompatibilityProfiles.Add(uniqueInstance, compatProf); //remember, so we get only one instance of each compatibility profile...
            }
            
            return compatProf;
        }

        /// <summary>
        /// Finds instance from profiles.
        /// </summary>
        internal VisualizationProfile FindProfileInstance(IVisualizationProfile profileToCompareWith, bool bCreateCompatibilityProfile)
        {
            if (profileToCompareWith == null)
                throw new ArgumentNullException("profileToCompareWith");
            // A compatibility profile is mapped to the single cached compatibility duplicate
            // instead of to the plain repository instance.
            if (bCreateCompatibilityProfile && profileToCompareWith is VisualizationProfile && ((VisualizationProfile)profileToCompareWith).CompatibilityProfile)
                return GetCompatibilityProfile((VisualizationProfile)profileToCompareWith);
            // The exact match, presumably including version, is tried first, then the looser
            // match, so an identical version wins over any other of the same origin.
            foreach (VisualizationProfile profile in _AvailableProfiles)
            {
                if (profileToCompareWith is VisualizationProfile && profile.IsEqual(profileToCompareWith, true))
                    return profile;
            }
            foreach (VisualizationProfile profile in _AvailableProfiles)
            {
                if (profileToCompareWith is VisualizationProfile && profile.IsEqual(profileToCompareWith))
                    return profile;
            }

            return null; //not available, so the profile may be e.g. damaged..
        }

        /// <summary>
        /// Collects the stubs of all device objects in the project by checking each object's type.
        /// </summary>
        private static IMetaObjectStub[] FindAllDeviceObjects(int iProjectHandle)
        {
            List<IMetaObjectStub> lstDevices = new List<IMetaObjectStub>();
            foreach (Guid objGuid in APEnvironment.ObjectMgr.GetAllObjects(iProjectHandle))
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, objGuid);
                if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                    lstDevices.Add(stub);
            }
            return lstDevices.ToArray();
        }

        /// <summary>
        /// Gathers the extensions that the target settings of each device activate, as
        /// '|'-separated names; duplicates across devices are kept.
        /// </summary>
        internal static string[] GetAllPredefinedDeviceExtensions(int iProjectHandle)
        {
            List<string> allPreDefinedDeviceExtensions = new List<string>();
            foreach (IMetaObjectStub deviceStub in FindAllDeviceObjects(iProjectHandle))
            {
                ITargetSettings settings = null;
                foreach (IObjectProperty prop in deviceStub.Properties)
                {
                    // Only the first device property is used; a device without an identification
                    // has no target settings and adds nothing.
                    if (prop is IDeviceProperty)
                    {
                        if (((IDeviceProperty)prop).DeviceIdentification == null)
                            break; //devices with an invalid device identification like an unknown 3s box don't have a target-setting..
                        settings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(((IDeviceProperty)prop).DeviceIdentification);
                        break;
                    }
                }
                if (settings != null)
                {
                    string preDefinedExtensions = LocalTargetSettings.ActivatedVisualizationExtensions.GetStringValue(settings);
                    if (!String.IsNullOrEmpty(preDefinedExtensions))
                        foreach (var strPreDefiendDevExt in preDefinedExtensions.Split('|'))
                            allPreDefinedDeviceExtensions.Add(strPreDefiendDevExt);
                }
            }
            return allPreDefinedDeviceExtensions.ToArray();
        }

        /// <summary>
        /// Resolves the extensions of a project: those predefined by devices are marked as
        /// activated by a device, stored extensions are mapped to installed instances, missing ones
        /// are reported as warnings, and those incompatible with the profile are dropped.
        /// </summary>
        internal IVisualizationProfile[] FindExtensionInstances(IVisualizationProfile[] extensionsToCompareWith, IVisualizationProfile profile, int nProjectHandle)
        {
            List<IVisualizationProfile> extensionInstances = new List<IVisualizationProfile>();
            List<IVisualizationProfile> notFoundExtensions = new List<IVisualizationProfile>();

            #region not found extensions issue
            // Any failure while resolving device extensions is swallowed, keeping whatever was
            // found up to that point.
            try
            {
                foreach (string preDefinedDeviceExtension in GetAllPredefinedDeviceExtensions(nProjectHandle))
                {
                    bool bFound = false;
                    foreach (VisualizationProfile profileToTry in _AvailableExtensions)
                    {
                        // A name match ignoring case adds every matching installed extension, not
                        // just the first.
                        if (profileToTry.ToString().Equals(preDefinedDeviceExtension, StringComparison.OrdinalIgnoreCase))
                        {
                            extensionInstances.Add(profileToTry);
                            bFound = true;
                        }
                    }
                    if (!bFound)
                    {
                        List<VisualizationProfile> profilesToTry = new List<VisualizationProfile>();
                        List<Version> lstCorrespondingVersions = new List<Version>();
                        foreach (VisualizationProfile profileToTry in _AvailableExtensions)
                        {
                            // Without an exact match, the entry is split at the first comma and
                            // the following '('; the part between is the version. Only a '*'
                            // version selects installed extensions with the same prefix and
                            // suffix, for example "Ext, * (x)" matching "Ext, 1.2 (x)".
                            int iCommaPos = preDefinedDeviceExtension.ToString().IndexOf(',');
                            int iParentPos = preDefinedDeviceExtension.ToString().IndexOf('(', iCommaPos);
                            string strVersion = preDefinedDeviceExtension.ToString().Substring(iCommaPos + 1, iParentPos - iCommaPos - 1).Trim().Trim();
                            //start-point not relevant for any compare check the versions
                            string strMinuend = preDefinedDeviceExtension.Substring(0, iCommaPos);
                            string strSubtrahend = preDefinedDeviceExtension.Substring(iParentPos);
                            if (profileToTry.ToString().StartsWith(strMinuend, StringComparison.OrdinalIgnoreCase) && profileToTry.ToString().EndsWith(strSubtrahend, StringComparison.OrdinalIgnoreCase) && strVersion.Equals("*"))
                            {
                                iCommaPos = profileToTry.ToString().IndexOf(',');
                                iParentPos = profileToTry.ToString().IndexOf('(', iCommaPos);
                                strVersion = profileToTry.ToString().Substring(iCommaPos + 1, iParentPos - iCommaPos - 1).Trim();
                                try
                                {
                                    // Candidates whose version text does not parse are skipped.
                                    Version tryToParseVersion = new Version(strVersion);
                                    profilesToTry.Add(profileToTry);
                                    lstCorrespondingVersions.Add(tryToParseVersion);
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }

                        // A single candidate is taken as is; otherwise the highest version wins,
                        // with the earliest one kept on ties.
                        if (profilesToTry.Count == 1)
                            extensionInstances.Add(profilesToTry[0]);
                        else if (lstCorrespondingVersions.Count > 0)
                        {
                            int iPos = 0;
                            Version maxVersion = lstCorrespondingVersions[0];
                            for (int i = 1; i < lstCorrespondingVersions.Count; i++)
                            {
                                if (lstCorrespondingVersions[i] > maxVersion)
                                {
                                    iPos = i;
                                    maxVersion = lstCorrespondingVersions[i];
                                }
                            }
                            extensionInstances.Add(profilesToTry[iPos]);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            #endregion

            // Only the extensions predefined by devices exist in the list at this point, so only
            // they are flagged.
            foreach (IVisualizationProfile extension in extensionInstances)
                ((IVisualizationExtension2)extension).ActivatedByDevice = true;

            // Stored extensions are matched first exactly and then loosely; at most one instance
            // is added per stored entry, and it may duplicate one a device already added.
            if (extensionsToCompareWith != null)
            {
                #region Find stored extensions
                foreach (IVisualizationProfile profileToTry in extensionsToCompareWith)
                {
                    bool bFound = false;
                    foreach (VisualizationProfile availableExtension in _AvailableExtensions)
                    {
                        if (profileToTry is VisualizationProfile && availableExtension.IsEqual(profileToTry, true) && !bFound)
                        {
                            extensionInstances.Add(availableExtension);
                            bFound = true;
                        }
                    }
                    foreach (VisualizationProfile availableExtension in _AvailableExtensions)
                    {
                        if (profileToTry is VisualizationProfile && availableExtension.IsEqual(profileToTry) && !bFound)
                        {
                            extensionInstances.Add(availableExtension);
                            bFound = true;
                        }
                    }
                    if (!bFound)
                        notFoundExtensions.Add(profileToTry);
                }
                #endregion
            }

            #region Not found act extensions issue
            // Each stored extension without an installed match becomes a warning message; the
            // project keeps running without it.
            foreach (IVisualizationExtension notFoundExtension in notFoundExtensions)
            {
                var actMsg = new VisualElementRepositoryMessage(String.Format(Strings.UsedExtensionNotFound, notFoundExtension.DisplayName), Severity.Warning);
                APEnvironment.MessageStorage.AddMessage(VisualElementRepositoryMessageCategory.Singleton, actMsg);
            }
            #endregion

            // Extensions are only compatible, if the main profile is compatible
            if (profile is IVisualizationProfile3 /*PR 2013 (24)1173: Interface-profile incompatibility must be checked not only at profile assignment to a project, but also by adding a visulisation device with parametrised extension to the project*/)
            {
                // The list is copied so incompatible extensions can be removed while iterating
                // over it.
                IVisualizationProfile3 prof3 = (IVisualizationProfile3)profile;
                List<IVisualizationProfile> extensionInstanceList = new List<IVisualizationProfile>();
                extensionInstanceList.AddRange(extensionInstances);
                foreach (IVisualizationExtension testExtension in extensionInstanceList)
                {
                    if (!prof3.IsInterfaceVersionCompatible(testExtension))
                        extensionInstances.Remove(testExtension);
                }
            }
            return extensionInstances.ToArray();
        }

        internal VisualizationProfile FindProfileInstance(IVisualizationProfile profileToCompareWith)
        {
            return FindProfileInstance(profileToCompareWith, true);
        }
        #endregion //Private Methods

        #region Internal Methods

        /// <summary>
        /// Returns a static instance of VisualProfileManager, which can be used to access the managered profiles.
        /// This method is internally used to access the singleton, when the Visual profile manager itself is not available (e.g. when the class is called from visu elements).
        /// </summary>
        internal static VisualProfileManager Singleton
        {
            get
            {
                return s_Singleton;
            }
        }

        //Don't use this property directly, especially not for checking, if a project is a special special old project..
        internal IVisualizationProfile ProfileFromOptions
        {
            get
            {
                Debug.Assert(_activeProfileInfo != null);
                return _activeProfileInfo.LoadedProfile;
            }
        }

        /// <summary>
        /// Adds the specified profile.
        /// </summary>
        internal void AddProfile(IVisualizationProfile profile)
        {
            // Duplicate additions are not prevented; the added event fires for each call.
            if (profile == null)
                throw new ArgumentNullException("profile");
            _availableProfiles.Add(profile);

            RaiseProfileAdded(profile);
        }

        /// <summary>
        /// Removes the specified profile.
        /// </summary>
        internal void RemoveProfile(IVisualizationProfile profile)
        {
            if (profile == null)
                throw new ArgumentNullException("profile");
            // The removed event fires even when the profile was not in the list.
            _availableProfiles.Remove(profile);

            RaiseProfileRemoved(profile);
        }

        /// <summary>
        /// Adds the specified extension.
        /// </summary>
        internal void AddExtension(IVisualizationProfile extension)
        {
            if (extension == null)
                throw new ArgumentNullException("extension");
            _availableExtensions.Add(extension);

            // Extensions raise the same added event as profiles.
            RaiseProfileAdded(extension);
        }

        /// <summary>
        /// Removes the specified extension.
        /// </summary>
        internal void RemoveExtension(IVisualizationProfile extension)
        {
            if (extension == null)
                throw new ArgumentNullException("extension");
            _availableExtensions.Remove(extension);

            RaiseProfileRemoved(extension);
        }

        /// <summary>
        /// Adds the HTML5 repository.
        /// </summary>
        /// <param name="content">The repository content.</param>
        /// <exception cref="System.ArgumentNullException">content</exception>
        internal void AddHtml5Repository(IRepositoryContent2 content)
        {
            if (content == null)
                throw new ArgumentNullException("content");
            _availableHtml5Controls.Add(content);
        }

        /// <summary>
        /// Removes the HTML5 repository.
        /// </summary>
        /// <param name="content">The repository content.</param>
        /// <exception cref="System.ArgumentNullException">content</exception>
        internal void RemoveHtml5Repository(IRepositoryContent2 content)
        {
            if (content == null)
                throw new ArgumentNullException("content");
            _availableHtml5Controls.Remove(content);
        }

        internal void ClearHtml5Repository()
        {
            _availableHtml5Controls.Clear();
        }

        /// <summary>
        /// Removes all profiles.
        /// </summary>
        internal void Clear()
        {
            // Iterates over a copy because removal modifies the list, and each removal raises its
            // own event.
            List<IVisualizationProfile> profiles = new List<IVisualizationProfile>();
            profiles.AddRange(_availableProfiles);
            foreach (VisualizationProfile profile in profiles)
                RemoveProfile(profile);
        }

       /// <summary>
       /// A profile is valid only if every plug-in constraint is met: the plug-in is installed, a
       /// version matching its constraint is found, and that version is at least the required
       /// minimum.
       /// </summary>
       internal bool IsProfileValidForCurrentInstallation(VisualizationProfile profile)
        {
            //PR 2013 (22)1024 check constraints
            foreach (PluginVersionConstraint constraint in profile.ProfileInfo.Constraints)
            {
                VersionConstraint versionConstraint = APEnvironment.Profile.GetVersionConstraint(constraint.PluginGuid);
                if (versionConstraint == null) //isn't installed, so we cannot work with the profile at all
                    return false;
                IEnumerable<Version> installedVersions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(constraint.PluginGuid);
                Version findVersion = versionConstraint.FindVersionFast(installedVersions); //e.g. if VisuElements 3.3.2.0 is not installed, 3.3.1.0 will be found, because VisuElements needs at least version 3.3.1.0
                if (findVersion == null)
                    return false;
                if (findVersion < constraint.MinimumVersion)
                    return false; //e.g. VisuElements 3.3.1.0 is installed, but profile needs at least VisuElems 3.3.2.0...
            }
            return true;
        }
        #endregion

        #region Private Change Methods

        /// <summary>
        /// contains visualizations in this Visualization (e.g. does the project contain any visualizations..)
        /// </summary>
        /// <returns></returns>
        private bool ContainsVisualizations(int nProjectHandle)
        {
            //PR 2014 (22)982: Multiple project transfer, visu profile conversion doesn't work if two profile dependent visu pictures included
            foreach (Guid gd in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
            {
                // Returns as soon as the first visual object is found.
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gd);
                if (typeof(IVisualObject).IsAssignableFrom(stub.ObjectType))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Performs all tasks, which have to be done, if the user switched between different profiles (e.g. delete and create picture objects)
        /// </summary>
        /// <param name="oldProfile"></param>
        private void ProfileChangingDoWork(VisualizationProfile oldProfile, VisualizationProfile newProfile, bool bContainsVisualizations, bool oldProfileWasEmpty = false)
        {
            ProfileChangingTasks tasks = new ProfileChangingTasks(oldProfile, newProfile, bContainsVisualizations, oldProfileWasEmpty);
            tasks.Execute();
        }

        /// <summary>
        /// Performs all tasks, which have to be done, if the user switched the extensions (e.g. delete and create picture objects)
        /// </summary>
        private void ExtensionChangingDoWork(VisualizationProfile activeProfile, IVisualizationProfile[] oldExtensions, IVisualizationProfile[] newExtensions, bool bContainsVisualizations)
        {
            ProfileChangingTasks tasks = new ProfileChangingTasks(activeProfile, oldExtensions, newExtensions, bContainsVisualizations);
            tasks.Execute();
        }

        void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (stub == null || !typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                return;

            // Only device objects matter; the extensions are reloaded on the next access.
            _activeExtensionsInfo = null;
        }

        void OnOptionChanged(object sender, OptionEventArgs e)
        {
            // Reacts only to the profile option of this project, and not to the writes this class
            // makes itself during a profile change.
            if (e.OptionKey.Name == "{40450F57-0AA3-4216-96F3-5444ECB29763}" &&
                e.OptionKey == OptionsHelper.GetProjectOptionKey() && !_duringProfileModification)
            {
                // The cache is rebuilt only when the stored raw value differs from the one it was
                // loaded from, so writing the same value back does not reload.
                if(_activeProfileInfo != null && OptionsHelper.ActiveProfileRawValue != _activeProfileInfo.LoadedProfileRawValue)
                {
                    int iProjectHandle = _activeProfileInfo.ProjectHandle;
                    _activeProfileInfo = null;
                    AssureLoaded(iProjectHandle);
                }
                if (_activeExtensionsInfo != null && OptionsHelper.ActiveExtensionsRawValue != _activeExtensionsInfo.LoadedExtensionsRawValue)
                {
                    int iProjectHandle = _activeExtensionsInfo.ProjectHandle;
                    _activeExtensionsInfo = null;
                    AssureLoaded(iProjectHandle);
                }
            }
        }

        private void OnEffectiveCultureChanged(object sender, EventArgs e)
        {
            // Only profiles that are already loaded are invalidated.
            InvalidateLoadedLocalizations();
        }

        // For every already loaded profile, invalid the localization so the strings will 
        // be reloaded with the new language file when the new culture is used...
        // This is needed to be able to switch the effective culture during runtime.
        private void InvalidateLoadedLocalizations()
        {
            foreach (VisualizationProfile profile in _AvailableProfiles)
                if (profile.IsProfileLoaded)
                    profile.RepositoryProfileInternal._Content.InvalidateLocalization();
            foreach (VisualizationExtension extension in _AvailableExtensions)
                if (extension.IsProfileLoaded)
                    extension.RepositoryProfileInternal._Content.InvalidateLocalization();
        }

        #endregion

        #region Private Events

        private void OnCommandExecuted(object sender, CommandExecutedEventArgs e)
        {
            if (e.CommandGuid == Guids.FileNewCommand)
                _bDuringCreatingProject = false;
        }

        private void OnCommandExecuting(object sender, CommandExecutingEventArgs e)
        {
            if (e.CommandGuid == Guids.FileNewCommand)
                _bDuringCreatingProject = true;
        }

        void OnAfterProjectConversion(object sender, ProjectAfterImportEventArgs e)
        {
            // Conversion has finished; the time is recorded so that project loading within the
            // next ten seconds counts as part of the import.
            _bDuringImporting = false; //in 3.5 this flag will not available anymore...
            _bProjectImported = true;
            _dtObjectManagerImportFinished = DateTime.Now;
        }

        void OnBeforeProjectConversion(object sender, ProjectBeforeImportEventArgs e)
        {
            _bDuringImporting = true; //in 3.5 this flag will not available anymore...
        }

         /// <summary>
         /// Once the engine reports the import, the import window ends.
         /// </summary>
         void OnEngineProjectImported(IProject project)
        {
            _bProjectImported = false;
        }

        /// <summary>
        /// True for ten seconds after a conversion, until the import event arrives; during that
        /// window the prompt and the newest-as-loaded fallback are suppressed.
        /// </summary>
        private bool ImportingProject { get { return _bProjectImported && DateTime.Now - _dtObjectManagerImportFinished < new TimeSpan(0, 0, 10); } }

        /// <summary>
        /// ensures, that the activeprofile is loaded...
        /// </summary>
        /// <param name="nProjectHandle"></param>
        private void AssureLoaded(int nProjectHandle)
        {
            IVisualizationProfile oldProfile = null;
            //PR 2014 (21)986: No usable VisualAssistent dialog: If not a newer visu profile exists, we must not automatically upgrade versions to an profile which does not exist - versions have to be restorable...!
            bool actualized = false;
            try
            {
                // Loads for a project handle that is not yet cached; a handle that is already
                // cached keeps its profile.
                if (_activeProfileInfo == null || _activeProfileInfo.ProjectHandle != nProjectHandle)
                {
                    LoadFromOptions(nProjectHandle);
                    actualized = true;

                    bool bProfileEmpty = _activeProfileInfo.Profile == null && _activeProfileInfo.LoadedProfile == null;
                    {
                        // The oldest profile is offered only for a project that stores no profile,
                        // is neither being created nor imported, and already contains
                        // visualizations.
                        bool bAssignOldestProfile = bProfileEmpty && _activeProfileInfo.Profile == null && _activeProfileInfo.LoadedProfile == null && !_bDuringCreatingProject && !ImportingProject && ContainsVisualizations(nProjectHandle);
                        if (bProfileEmpty)
                        {
                            // With no installed profiles the profile stays null and no assignment
                            // is scheduled.
                            if (_availableProfiles.Count == 0)
                                return; //leave _activeProfileInfo.Profile = null, if there are no profiles available!
                            // If the user declined before or declines now, a compatibility version
                            // of the oldest profile is used, so existing visualizations are kept;
                            // declining is remembered so the prompt is not shown again.
                            if (bAssignOldestProfile && (OptionsHelper.DontAskForProfileAssignInExistingProject || PromptAssignProfileForExistingProject() == PromptResult.No))//PR 2015 (10)2162 = PR 2013(13)875, case 4: //vis profile issue, a project without visu profile with visu elements is transferred into new project
                            {
                                OptionsHelper.DontAskForProfileAssignInExistingProject = true;
                                if (FindOldestProfile() is VisualizationProfile oldProf)
                                    oldProfile = GetCompatibilityProfile(oldProf);
                            }
                            else
                            {
                                //newest profile is chosen!
                                oldProfile = FindNewestProfile();
                            }

                            // This only records the candidate; the actual assignment runs through
                            // the ActiveProfile setter after the project switch.
                            _activeProfileInfo.Profile = oldProfile;
                            _bHaveToDoProfileAssignment = true;
                        }
                    }
                }
                else
                    oldProfile = _activeProfileInfo.Profile;

                // The extensions are resolved against the profile chosen above, which is null when
                // the profile cache was already current.
                if ((_activeExtensionsInfo == null || _activeExtensionsInfo.ProjectHandle != nProjectHandle))
                {
                    LoadExtensionsFromOptions(nProjectHandle, oldProfile);
                    actualized = true;
                }
            }
            finally
            {
                // The loaded event fires whenever either cache was rebuilt, even if an exception
                // followed.
                if (actualized)
                    RaiseActiveProfileInformationLoaded();
            }
        }

        private PromptResult PromptAssignProfileForExistingProject()
        {
            return Utilities.Prompt("AssignProfileForExistingProject",
                            "core.VisualEditor.Visualization.chm::/visualization_profiles.htm",
                            PromptChoice.YesNo,
                            PromptResult.Yes);
        }

        private void LoadFromOptions(int nProjectHandle)
        {
            // Profile may be found even when a profile is active in case the profile is already loaded before the options are applied
            VisualizationProfile visuProfile = null, visuOldestPrfile = null;
            // A stored profile that cannot be resolved to an installed instance falls back to the
            // newest profile.
            VisualizationProfile profileFromOptions = OptionsHelper.ActiveProfile as VisualizationProfile;
            if (profileFromOptions != null)
            {
                visuProfile = FindProfileInstance(profileFromOptions);
            }
            if (visuProfile == null)
            {
                visuOldestPrfile = (VisualizationProfile)FindNewestProfile();
            }
            // The newest profile is recorded as loaded only when no import is running.
            _activeProfileInfo = new ActiveProfileInfo(nProjectHandle, visuProfile, profileFromOptions, visuOldestPrfile, OptionsHelper.ActiveProfileRawValue , !ImportingProject);
        }

        private void LoadExtensionsFromOptions(int nProjectHandle, IVisualizationProfile activeProfile)
        {
            IVisualizationProfile[] extensions = null;
            IVisualizationProfile[] defaultExtensions = OptionsHelper.ActiveExtensions;
            extensions = FindExtensionInstances(defaultExtensions, activeProfile, nProjectHandle);
            _activeExtensionsInfo = new ActiveExtensionsInfo(nProjectHandle, extensions, defaultExtensions, OptionsHelper.ActiveExtensionsRawValue);
        }

        private void RaiseActiveProfileInformationLoaded()
        {
            // Listeners receive the active profile, which can be null.
            VisualizationProfileEventArgs args = new VisualizationProfileEventArgs(_activeProfileInfo.Profile);
            if (_ehActiveProfileInformationLoaded != null)
                _ehActiveProfileInformationLoaded.Invoke(new object[] { this, args });
        }

        private void RaiseBeforeActiveProfileChanging(IVisualizationProfile newProfile)
        {
            //PR 2014 (22)979: Automatic visu profile conversion if profile preset changed
            VisualizationProfileChangingEventArgs args = new VisualizationProfileChangingEventArgs(ActiveProfile, newProfile);
            if (_ehProfileChanging != null)
                _ehProfileChanging.Invoke(new object[] { this, args });
            // A cancel exception set by a listener is thrown to the caller of the setter.
            if (args.CancelException != null)
                throw args.CancelException;
        }

        private void RaiseBeforeActiveExtensionsChanging(IVisualizationProfile[] oldExtensions, IVisualizationProfile[] newExtensions)
        {
            VisualizationExtensionsChangingEventArgs args = new VisualizationExtensionsChangingEventArgs(oldExtensions, newExtensions);
            if (_ehExtensionsChanging != null)
                _ehExtensionsChanging.Invoke(new object[] { this, args });
            if (args.CancelException != null)
                throw args.CancelException;
        }

        private void RaiseAfterActiveProfileChanged(IVisualizationProfile oldProfile, bool bContainsVisualizations)
        {
            // The message is added only if the project contained visualizations before the change;
            // the choice of text depends on whether the profile is a compatibility one or was
            // assigned automatically.
            if ((ActiveProfile != null) & bContainsVisualizations) //Attention changes visu files!
            {
                string strProfileChangedMsg;
                if (_ActiveProfile.CompatibilityProfile)
                {
                    strProfileChangedMsg = String.Format(Strings.ActiveProfileChangedAutomaticallyCompatibility_Pattern, ActiveProfile.Name);
                }
                else if (_bAutomaticallyAssigningActiveProfile)
                {
                    strProfileChangedMsg = String.Format(Strings.ActiveProfileChangedAutomatically_Pattern, ActiveProfile.Name);
                }
                else
                {
                    strProfileChangedMsg = String.Format(Strings.ActiveProfileChanged_Pattern, ActiveProfile.Name);
                }

                var actMsg = new VisualElementRepositoryMessage(strProfileChangedMsg);
                // The category does not matter, because the messages window won't be opened.
                // Change the category for this message to e.g. ApplicationMessageCategory.Category to show it in the application messages category.
                var actCategory = VisualElementRepositoryMessageCategory.Singleton;

                APEnvironment.MessageStorage.AddMessage(actCategory, actMsg);
            }
            // Listeners are always notified, with or without visualizations.
            VisualizationProfileChangedEventArgs args = new VisualizationProfileChangedEventArgs(oldProfile, ActiveProfile);
            if (_ehProfileChanged != null)
                _ehProfileChanged.Invoke(new object[] { this, args });
        }

        private void RaiseAfterActiveExtensionsChanged(IVisualizationProfile[] oldExtensions, IVisualizationProfile[] newExtensions, bool bContainsVisualizations)
        {
            //PR 2013 (21)1130: Visu Device with stored extensions implementation
            VisualizationExtensionsChangedEventArgs args = new VisualizationExtensionsChangedEventArgs(oldExtensions, newExtensions);
            if (_ehExtensionsChanged != null)
                _ehExtensionsChanged.Invoke(new object[] { this, args });
        }

        private void RaiseProfileAdded(IVisualizationProfile profile)
        {
            if (_ehProfileAdded != null)
                _ehProfileAdded.Invoke(new object[] { this, new VisualizationProfileEventArgs(profile) });
        }

        private void RaiseProfileRemoved(IVisualizationProfile profile)
        {
            if (_ehProfileRemoved != null)
                _ehProfileRemoved.Invoke(new object[] { this, new VisualizationProfileEventArgs(profile) });
        }


        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            try
            {
                if (newProject != null)
                {
                    AssureLoaded(newProject.Handle);

                    // The scheduled assignment goes through the public setter so that the change
                    // tasks, the option write and the events all run.
                    if (_bHaveToDoProfileAssignment && !_bPreventAutomaticalProfileAssignment)
                    {
                        _bAutomaticallyAssigningActiveProfile = true;

                        var oldProfile = _activeProfileInfo.Profile;
                        // Clearing the profile first keeps the setter's no-change check from
                        // treating the same profile as already applied.
                        _activeProfileInfo.Profile = null; //clear it so the mandatory setter-assignment works..
                        ActiveProfile = oldProfile;
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are shown to the user instead of being passed on, so the project switch
                // itself still completes.
                APEnvironment.MessageService.Error(e.Message, "VisualElemRepository_ProfilesPrimaryProjectSwitched_Error");
            }
            finally
            {
                // Both flags are reset in every case, so a failed assignment is not repeated.
                _bAutomaticallyAssigningActiveProfile = false;
                _bHaveToDoProfileAssignment = false;
            }
        }

        private void OnBeforePrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            // Caches that belong to another project handle are dropped before the switch, so stale
            // data is never used for the new project.
            if (newProject == null || (_activeProfileInfo != null && newProject.Handle != _activeProfileInfo.ProjectHandle))
            {
                _activeProfileInfo = null; //Because an old value can be remain chached at the previous project handle..
            }
            if (newProject == null || (_activeExtensionsInfo != null && newProject.Handle != _activeExtensionsInfo.ProjectHandle))
            {
                _activeExtensionsInfo = null; //Because an old value can be remain chached at the previous project handle..
            }
        }
        #endregion

        private bool _duringProfileModification;
        private bool _bDuringImporting = false;
        private DateTime _dtObjectManagerImportFinished;
        private bool _bProjectImported = false; //necessary to suppress the questio "Existing visualizations found. Assign default visualization profile to project?"

        private bool _bDuringCreatingProject;
        private bool _bHaveToDoProfileAssignment;
        private readonly Dictionary<VisualizationProfile, VisualizationProfile> _dictCompatibilityProfiles = new Dictionary<VisualizationProfile, VisualizationProfile>();
        private readonly Dictionary<int, bool> _dictContainsVisualizationCache = new Dictionary<int, bool>();
    }
}
