using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.LibManObject;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.PlcLogic;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// Implementation of ILibraryLoader. There is a single instance which is available via the application environment.
    /// There are instance of this class responsible for each device application as well.
    /// 
    /// IMPORTANT:
    /// LibraryLoader now is a facade to the functionality of multiple specialized classes.
    /// Most of the following documentation is really the documentation of the specialized classes.
    /// Claiming Single Responsibility for LibraryLoader therefore is a bit hypocritical.
    /// The only important functionality, which still is *directly* provided by LibraryLoader is the partial
    /// implementation of the interfaces.
    ///</summary>
    [TypeGuid("{8A5A3F3D-73BE-4abe-9BD2-A75AD0CB8C53}")]
    [SystemInterface("PELTELOR.ElreVia.LibManObject.ILibraryLoader")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "LibraryLoader delegates most of its functionality to specialized classes. The coupling is still high, because of necessary interface implementations")]
    public class LibraryLoader : ILibraryLoader16, ILibraryLoader15, ILibraryLoader14, ILibraryLoader13, ILibraryLoader12, ILibraryLoader11, ILibraryLoader10, ILibraryLoader9, ILibraryLoader8, ILibraryLoader7, ILibraryLoader6, ILibraryLoader5, ILibraryLoader4, ILibraryLoader3, ILibraryLoader2, ILibraryLoader, ISystemInstanceRequiresInitialization, IDisplayNameParser, IVersionParser, IParseTreeStreamProvider
    {
        private int _nTemporaryPrimaryProjectRefCount;
        private string _stTemporaryPrimaryProjectPath;

        private readonly LHashSet<string> _currentlyLoading = new LHashSet<string>();

        private readonly LanguageModelProvider _languageModelProvider;
        private readonly LazyLibraryLoader _lazyLibraryLoader;
        private readonly DeviceUpdateListener _deviceUpdateListener;
        private readonly LibraryLoaderEventWatcher _eventWatcher;

        private readonly UnavailableLibraryCollector _unavailableLibsCollector = new UnavailableLibraryCollector();

        /// <summary>
        /// Inits a new instance of <see cref="LibraryLoader"/>.
        /// </summary>
        public LibraryLoader()
        {
            LibraryDependencies = new LibraryDependencies();
            _languageModelProvider = new LanguageModelProvider(this);
            _lazyLibraryLoader = new LazyLibraryLoader();
            _deviceUpdateListener = new DeviceUpdateListener();
            LibrariesPerApplicationTable = new LibrariesPerApplicationTable(this);
            _eventWatcher = new LibraryLoaderEventWatcher(this, _languageModelProvider);
            BasicLoadingService = new BasicLoadingService(this);
        }

        /// <summary>
        /// Implements the <see cref="ILibraryLoader4.LanguageModelProvider"/> property.
        /// </summary>
        public LanguageModelProvider LanguageModelProvider { get { return _languageModelProvider; } }

        /// <summary>
        /// Gets the <see cref="BasicLoadingService"/>.
        /// </summary>
        public BasicLoadingService BasicLoadingService { get; }

        /// <summary>
        /// Does All-Available-System-Instances-Initialization.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            _deviceUpdateListener.OnAllSystemInstancesAvailable();
            _lazyLibraryLoader.OnAllSystemInstancesAvailable();
            _eventWatcher.OnAllSystemInstancesAvailable();
            if (APEnvironment.VersionCompatibilityManager4OrNull != null)
            {
                APEnvironment.VersionCompatibilityManager4OrNull.EndUpdateEnvironmentStage +=
                    VersionCompatibilityManager4OrNull_EndUpdateEnvironmentStage;
            }
        }

        private void VersionCompatibilityManager4OrNull_EndUpdateEnvironmentStage(object sender, UpdateEnvironmentEventArgs e)
        {
            _unavailableLibsCollector.Reset();
        }

        /// <summary>
        /// Implements the ILibraryLoader.GetFileReference method.
        /// </summary>
        /// <param name="stPath">path</param>
        /// <returns>file reference</returns>
        public IFileReference GetFileReference(string stPath)
        {
            return LibrariesPerApplicationTable.GetFileReference(stPath);
        }

        /// <summary>
        /// Implements the ILibraryLoader.GetProjectHandle method.
        /// </summary>
        /// <param name="stPath">path</param>
        /// <returns>project handle</returns>
        public int GetProjectHandle(string stPath)
        {
            return LibrariesPerApplicationTable.GetProjectHandle(stPath);
        }

        private void LoadLibrary(IManagedLibrary library, string stPath, string stProjectId, bool loadLMImmediately)
        {
            var ex = TryLoadLibrary(library, stPath, stProjectId, loadLMImmediately);
            if (ex != null)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Tries to load a library.
        /// Returns <c>null</c> if successful, or an exception if the library could not be opened.
        /// </summary>
        /// <param name="library">managed library</param>
        /// <param name="stPath">path</param>
        /// <param name="stProjectId">project Id</param>
        /// <param name="loadLMImmediately">Load language model synchronously</param>
        /// <returns>the opening exception, or <c>null</c> if no errors occurred</returns>
        public Exception TryLoadLibrary(IManagedLibrary library, string stPath, string stProjectId, bool loadLMImmediately)
        {
            try
            {
                if (library == null)
                    return new ArgumentNullException("library");

                if (stPath == null)
                    return new ArgumentNullException("stPath");

                // The path is canonicalized before any lookup so that the loaded table, the
                // in-progress set and the later removal all use the same key; two spellings of one
                // file would otherwise load it twice.
                stPath = Common.CanonicalizePath(stPath);

                // A library that is already in the table counts as success and is not reopened, so
                // a second load does not refresh its language model or signature data.
                if (LibrariesPerApplicationTable.AlreadyLoaded(stPath))
                    return null;

                // A path that is being loaded further up the call stack returns null as well. This
                // stops recursion when a library's load leads back to itself through its
                // dependencies.
                if (_currentlyLoading.Contains(stPath))
                    return null;

                try
                {
                    // Added before the inner load and removed in the finally block, so a failed or
                    // throwing load never leaves the path marked as in progress.
                    _currentlyLoading.Add(stPath);
                    Exception ex;
                    bool bFromCache;
                    IProject project;
                    ex = ProjectLoaderService.TryLoadLibraryInternal(library, stPath, out bFromCache, out project);
                    if (ex != null)
                    {
                        return ex;
                    }

                    // Signature data can only be stored on the concrete ManagedLibrary type; other
                    // IManagedLibrary implementations skip this step.
                    var managedLibrary = library as ManagedLibrary;
                    if (managedLibrary != null)
                    {
                        var libraryProjectWithSignatureInfo = project as IProjectWithLibrarySignatureInformation;
                        if (libraryProjectWithSignatureInfo?.VerificationState != null)
                        {
                            managedLibrary.SetSignatureInformation(
                                libraryProjectWithSignatureInfo.VerificationState);
                        }
                    }

                    // This line uses project without a null check, so it relies on
                    // TryLoadLibraryInternal returning a project whenever it returns no exception.
                    System.Diagnostics.Debug.Assert(project.Handle >= 0);
                    // Without an explicit id, the lower-cased display name becomes the project id.
                    // Temporary libraries pass their "<TEMPORARY>:" id here instead.
                    project.Id = stProjectId ?? library.DisplayName.ToLowerInvariant();
                    // The path is recorded only after the project opened, so a failed open does
                    // not leave a table entry that would make later loads return null.
                    LibrariesPerApplicationTable.AddToTable(stPath);

                    // Dongle watching starts only for libraries that expose CodeMeter licence info
                    // through IManagedLibrary5. Reset stops all of it again.
                    var licenseInfo = (library as IManagedLibrary5)?.RequiredLicenseInfo as ICodeMeterLibraryLicenseInfo2;
                    if (licenseInfo != null)
                    {
                        Common.DongleWatcher.StartWatching(licenseInfo.FirmCode, licenseInfo.ProductCode, licenseInfo.AlternativeFirmCodes);
                    }

                    // The outcome of language model provision becomes the result, so a library
                    // that opened but whose model could not be provided still reports an
                    // exception.
                    return _languageModelProvider.HandleLanguageModelProvision(library, loadLMImmediately, project, bFromCache);
                }
                finally
                {
                    _currentlyLoading.Remove(stPath);
                }
            }
            catch (Exception ex)
            {
                return ex;
            }
        }

        /// <summary />
        public event LoadLibrariesEventHandler BeforeLoadingAllLibraries
        {
            add
            {
                // Handlers are held by WeakMulticastDelegate and CombineUnique skips a handler
                // that is already added, so subscribing twice does not raise the event twice.
                _ehBeforeLoadingAllLibraries = WeakMulticastDelegate.CombineUnique(_ehBeforeLoadingAllLibraries, value);
            }
            remove
            {
                _ehBeforeLoadingAllLibraries = WeakMulticastDelegate.Remove(_ehBeforeLoadingAllLibraries, value);
            }
        }
        WeakMulticastDelegate _ehBeforeLoadingAllLibraries;

        /// <summary />
        public event LoadLibrariesEventHandler AfterLoadingAllLibraries
        {
            add
            {
                _ehAfterLoadingAllLibraries = WeakMulticastDelegate.CombineUnique(_ehAfterLoadingAllLibraries, value);
            }
            remove
            {
                _ehAfterLoadingAllLibraries = WeakMulticastDelegate.Remove(_ehAfterLoadingAllLibraries, value);
            }
        }
        WeakMulticastDelegate _ehAfterLoadingAllLibraries;

        /// <summary />
        public void RaiseBeforeLoadingAllLibraries(int nProjectHandle)
        {
            this._ehBeforeLoadingAllLibraries?.Invoke(this, new LoadLibrariesEventArgs(nProjectHandle));
        }

        /// <summary />
        public void RaiseAfterLoadingAllLibraries(int nProjectHandle)
        {
            this._ehAfterLoadingAllLibraries?.Invoke(this, new LoadLibrariesEventArgs(nProjectHandle));
        }

        /// <summary>
        /// Static, so code that holds no loader instance can report a library it could not open.
        /// The message goes into the LibManObject message category.
        /// </summary>
        internal static void ReportUnavailableLibrary(UnavailableLibrary lib)
        {
            System.Diagnostics.Debug.Assert(lib != null);

            // IMPORTANT:
            // Do *NOT* call ProjectStructureHelper.FindLibraryInLibMan(), as the LibMan could currently be not visible.
            CouldNotOpenLibraryMessage msg = new CouldNotOpenLibraryMessage(lib, LibManObjectMessageCategory.Singleton);
            APEnvironment.MessageStorage.AddMessage(LibManObjectMessageCategory.Singleton, msg);
        }

        /// <summary>
        /// Unloads every library that the table reports as no longer used by the given project. It
        /// runs after library managers change and after repository changes.
        /// </summary>
        internal void CloseUnusedLibraryProjects(int nProjectHandle)
        {
            foreach (var stPath in LibrariesPerApplicationTable.GetUnusedLibrariesOfProject(nProjectHandle))
            {
                UnloadLibrary(stPath);
            }
        }

        /// <summary>
        /// The order matters: the table entry goes first, then the in-progress mark and the
        /// dependency record for the same path, so no stale state stays behind for a later reload.
        /// </summary>
        internal void UnloadLibrary(string stPath)
        {
            LibrariesPerApplicationTable.UnloadLibrary(stPath);
            _currentlyLoading.Remove(stPath);
            LibraryDependencies.RemoveDependency(stPath);
        }

        /// <summary>
        /// Drops every piece of loader state, including dongle watches, and marks libraries as not
        /// loaded, so the next OnApplicationIdle checks the primary project again.
        /// </summary>
        internal void Reset()
        {
            LibrariesPerApplicationTable.Clear();
            _currentlyLoading.Clear();
            LibraryDependencies.ClearDependencies();
            _unavailableLibsCollector.Reset();
            Common.DongleWatcher.StopWatchingAll();
            _deviceUpdateListener.CurrentMainDevice = null;
            _languageModelProvider.LibrariesLoaded = false;
        }

        /// <summary>
        /// Returns true only when the changed node is a library manager. Any such change closes
        /// libraries that became unused. On deletion, the table entries for the parent application
        /// are dropped as well, keyed by Guid.Empty when the node has no parent.
        /// </summary>
        internal bool HandleChangeInLibManObject(IPSChange change)
        {
            bool retVal = false;

            if (change.AffectedNode != null)
            {
                if (typeof(ILibManObject).IsAssignableFrom(change.AffectedNode.ObjectType))
                {
                    retVal = true;

                    CloseUnusedLibraryProjects(change.AffectedNode.ProjectHandle);

                    if (change.Action == PSChangeAction.Delete)
                    {
                        Guid appGuid = change.AffectedNode.ParentNode?.ObjectGuid ?? Guid.Empty;
                        LibrariesPerApplicationTable.RemoveLibrariesPerApplication(change.AffectedNode.ProjectHandle, appGuid);
                    }
                }
            }
            return retVal;
        }

        internal void HandleChangeInDeviceObject(IPSChange change)
        {
            _deviceUpdateListener.HandleChangeInDeviceObject(change, this);
        }

        /// <summary>
        /// Runs on every idle. Pending table changes and the message category are handled before
        /// the early return, so they go on after libraries count as loaded.
        /// </summary>
        internal void OnApplicationIdle()
        {
            // if the project for which application idle was received just has been closed, the callback
            // may have to be executed anyway ...
            LibrariesPerApplicationTable.HandlePendingLibraryChanges();

            _unavailableLibsCollector.UpdateLibManObjectMessageCategory();

            // Queued library precompile contexts are processed only once, on the first idle after
            // the primary project has finished loading. Reset clears the flag to allow it again.
            if (_languageModelProvider.LibrariesLoaded)
                return;

            IProject primary = APEnvironment.Engine.Projects.PrimaryProject;
            if (primary == null)
                return;

            int nID;
            if (APEnvironment.ObjectMgr.ExistsProject(primary.Handle) &&
                APEnvironment.ObjectMgr.IsLoadProjectFinished(primary.Handle, out nID))
            {
                _languageModelProvider.LibrariesLoaded = true;
                APEnvironment.LanguageModelMgr.ProcessQueuedLibraryPreCompileContexts(false);
            }
        }

        #region ILibraryLoader implementation

        /// <summary>
        /// Implements the ILibraryLoader.LoadSystemLibrary method.
        /// </summary>
        /// <param name="stDisplayName">display name of the library</param>
        /// <param name="nProjectHandle">project handle</param>
        /// <param name="applicationObjectGuid">guid of the application</param>
        /// <exception cref="ObjectManagerException">If manipulating the library project structure fails.</exception>
        public void LoadSystemLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid)
        {
            LoadLibrary(stDisplayName, nProjectHandle, applicationObjectGuid, true);
        }

        /// <summary>
        /// Implements the ILibraryLoader.LoadSystemLibrary method.
        /// </summary>
        /// <param name="stDisplayName">display name of the library</param>
        /// <param name="nProjectHandle">project handle</param>
        /// <param name="applicationObjectGuid">guid of the application</param>
        /// <param name="bLinkAll">indicates whether all content is to be linked</param>
        /// <exception cref="ObjectManagerException">If manipulating the library project structure fails.</exception>
        public void LoadSystemLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid, bool bLinkAll)
        {
            LoadLibrary(stDisplayName, nProjectHandle, applicationObjectGuid, true, bLinkAll);
        }


        /// <summary />
        public void LoadLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid, bool bSystemLibrary)
        {
            LoadLibrary(stDisplayName, nProjectHandle, applicationObjectGuid, bSystemLibrary, false);
        }

        /// <summary />
        public void LoadLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid, bool bSystemLibrary, bool bLinkAllContent)
        {
            LoadLibraryInternal(stDisplayName, nProjectHandle, applicationObjectGuid, CreateELoadLibraryParameters(bSystemLibrary, bLinkAllContent));
        }

        /// <summary>
        /// All public LoadLibrary and LoadSystemLibrary overloads end here. The bool flags are
        /// folded into ELoadLibraryParameters first.
        /// </summary>
        internal void LoadLibraryInternal(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid, ELoadLibraryParameters eLLParameters)
        {
            BasicLoadingService.LoadLibrary(stDisplayName, nProjectHandle, applicationObjectGuid, eLLParameters);
        }



        /// <summary />
        public void UnloadSystemLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid)
        {
            // Guid.Empty selects the project's top-level library manager; any other value selects
            // the manager of that application. A missing manager or library makes this a no-op.
            Guid guidLibMan = applicationObjectGuid == Guid.Empty
                                ? ProjectStructureHelper.GetTopLevelLibMan(nProjectHandle)
                                : ProjectStructureHelper.GetApplicationLibMan(nProjectHandle, applicationObjectGuid);
            if (guidLibMan == Guid.Empty)
                return;

            ILibManItem lmi = ProjectStructureHelper.FindLibraryInLibMan(nProjectHandle, guidLibMan, stDisplayName, false);
            if (lmi == null)
                return;

            // The modify/SetObject pair sits in try/finally so the library manager is written back
            // even if removal throws, which keeps the object from staying checked out.
            IMetaObject metaObject = null;
            try
            {
                metaObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guidLibMan);
                System.Diagnostics.Debug.Assert(metaObject != null);

                ILibManObject libManObject = metaObject.Object as ILibManObject;
                System.Diagnostics.Debug.Assert(libManObject != null);

                libManObject.Remove(lmi);

                ILibManObject8 libMan8 = libManObject as ILibManObject8;
                if (libMan8 != null)
                {
                    // Clear an unresolved IPlaceholderResolution.
                    IPlaceholderLibManItem plmi = lmi as IPlaceholderLibManItem;
                    if (plmi != null)
                    {
                        IPlaceholderRedirection redir = libMan8.PlaceholderRedirection;
                        string placeholderName = plmi.PlaceholderName;
                        // The placeholder redirection is cleared only if one exists and no other
                        // placeholder entry with the same name is left in the manager. A
                        // redirection that others still use is kept.
                        if (redir != null &&
                            redir.GetRedirectedPlaceholderResolution(placeholderName) != null &&
                            !libManObject.GetAllLibraries(true).OfType<IPlaceholderLibManItem>().Any(plmi2 => plmi2.PlaceholderName == placeholderName))
                        {
                            redir.SetRedirectedPlaceholderResolution(placeholderName, null);
                        }
                    }
                }
            }
            finally
            {
                if (metaObject != null)
                {
                    APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
                }
            }
        }

        /// <summary>
        /// Example: (true, true) gives SystemLibrary | LinkAllContent; (false, false) gives None.
        /// </summary>
        internal static ELoadLibraryParameters CreateELoadLibraryParameters(bool bSystemLibrary, bool bLinkAllContent)
        {
            ELoadLibraryParameters eParameters = ELoadLibraryParameters.None;

            if (bSystemLibrary)
                eParameters |= ELoadLibraryParameters.SystemLibrary;

            if (bLinkAllContent)
                eParameters |= ELoadLibraryParameters.LinkAllContent;

            return eParameters;
        }

        /// <summary>
        /// Repository installs only matter for paths inside a registered repository, and only
        /// libraries that are currently open are reloaded before dependent state is refreshed.
        /// </summary>
        internal void HandleInstalled(ReliableRepositoryEventArgs e)
        {
            string canonicalPath = Common.CanonicalizePath(e.Path);
            if (IsLibInActiveRepository(canonicalPath))
            {
                if (ReloadLibraryIfNecessary(canonicalPath, e.DisplayName))
                {
                    HandleRepositoryChange(canonicalPath);
                }
            }
        }

        /// <summary>
        /// An uninstalled library is unloaded whether or not it was open. UnloadLibrary takes a
        /// path that is not in the table.
        /// </summary>
        internal void HandleUninstalled(ReliableRepositoryEventArgs e)
        {
            string canonicalPath = Common.CanonicalizePath(e.Path);
            if (IsLibInActiveRepository(canonicalPath))
            {
                UnloadLibrary(canonicalPath);
                HandleRepositoryChange(canonicalPath);
            }
        }

        /// <summary>
        /// The steps run in order: update language models, close libraries that are now unused,
        /// raise content events, then resolve unbound placeholders. The progress is always
        /// finished, even if a step throws. A null primary project is also passed to the
        /// placeholder service.
        /// </summary>
        private void HandleRepositoryChange(string path)
        {
            var progress = APEnvironment.Engine.StartLengthyOperation();
            try
            {
                LanguageModelProvider.UpdateLanguageModelOfAllLibraryManagers(true);
                IProject primary = APEnvironment.Engine.Projects.PrimaryProject;
                if (primary != null)
                {
                    CloseUnusedLibraryProjects(primary.Handle);
                }

                ProjectStructureHelper.RaiseContentChangedEventsIfNecessary(path);
                APEnvironment.UnboundPlaceholderService.ResolveAllUnboundPlaceholdersForProject(primary);
            }
            finally
            {
                progress.Finish();
            }
        }

        internal void HandleDongleChanged(DongleWatcherEventArgs e)
        {
            DongleChangedHandler.HandleDongleChangedStatic(e, _languageModelProvider);
        }

        private bool IsLibInActiveRepository(string path)
        {
            return APEnvironment.ManagedLibraryMgr.GetAllRepositories().Any(repos => ProjectStructureHelper.IsInRepository(path, repos));
        }

        /// <summary>
        /// Returns true once an open library was found, even if the reload failed; the failure only
        /// becomes a warning, so the caller still refreshes dependent state.
        /// </summary>
        private bool ReloadLibraryIfNecessary(string path, string displayName)
        {
            System.Diagnostics.Debug.Assert(path != null);

            string stName;
            ILibraryVersion version;
            string stCompany;
            if (InternalDisplayNameParser.ParseDisplayName(displayName, out stName, out version, out stCompany) == false)
            {
                return false;
            }

            if (LibrariesPerApplicationTable.LibraryIsOpen(stName, stCompany))
            {
                try
                {
                    IManagedLibraryRepository containingRepos;
                    IManagedLibrary managedLib =
                        APEnvironment.ManagedLibraryMgr.FindLibrary(displayName, out containingRepos);
                    if (managedLib == null)
                    {
                        // E.g. if .project is placed manually in the file system
                        managedLib = new ManagedLibrary(path);
                    }
                    else
                    {
                        (managedLib as ManagedLibrary)?.InvalidateSignatureInfo();
                    }

                    // The library is unloaded first, because TryLoadLibrary returns at once for a
                    // path that is still in the table and would then not reload it.
                    UnloadLibrary(path);
                    LoadLibraryWithGracefulFileAccess(path, managedLib);
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Warning(ex.Message, "ReloadLibraryError", ex);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Retries the load for about five seconds while the file may still be locked, pumping
        /// Windows messages between tries so the UI stays responsive. The first failure after the
        /// deadline is rethrown. A success also posts a "library reloaded" message.
        /// </summary>
        private void LoadLibraryWithGracefulFileAccess(string path, IManagedLibrary managedLib)
        {
            DateTime startTime = DateTime.UtcNow;
            bool bRetry = true;

            while (true)
            {
                // The deadline is checked before each try, so one more attempt always runs after
                // five seconds have passed before giving up.
                if (DateTime.UtcNow.Ticks - startTime.Ticks >= TimeSpan.FromSeconds(5).Ticks)
                    bRetry = false;

                try
                {
                    LoadLibrary(managedLib, path, null, false);
                    LibraryReloadedMessage msg = new LibraryReloadedMessage(managedLib.DisplayName);
                    APEnvironment.MessageStorage.AddMessage(LibManObjectMessageCategory.Singleton, msg);
                    break;
                }
                catch
                {
                    if (!bRetry)
                        throw;
                }

                Application.DoEvents();
            }
        }

        #endregion
        #region IDisplayNameParser (ILibraryLoader8)

        /// <summary>
        /// Parses the specified string as library display name.
        /// </summary>
        public bool ParseDisplayName(string stDisplayName, out string stTitle, out string stVersion, out string stCompany)
        {
            stTitle = null;
            stVersion = null;
            stCompany = null;
            if (stDisplayName == null)
                return false;

            try
            {
                ILibraryVersion version;
                var result = InternalDisplayNameParser.ParseDisplayName(stDisplayName, out stTitle, out version, out stCompany);
                stVersion = version?.ToString();
                return result;
            }
            catch
            {
                return false;
            }
        }

        #endregion
        #region IVersionParser (ILibraryLoader9)

        /// <summary>
        /// Parses the specified string as library version.
        /// </summary>
        public bool TryParse(string st, out ILibraryVersion version)
        {
            EAbstractVersionParseErrorReason eNewVersionReason = AbstractVersion.TryParse(st, out version);
            return eNewVersionReason == EAbstractVersionParseErrorReason.Success;
        }

        #endregion
        #region ILibraryLoader4  // deprecated

        /// <summary>
        /// Implements the ILibraryLoader4.GetReferencedLibraries method.
        /// </summary>
        /// <returns>display names of the loaded libraries</returns>
        public string[] GetReferencedLibraries(int nProjectHandle, Guid applicationObjectGuid, string stTitle, string stCompany)
        {
            return GetReferencedLibraries(nProjectHandle, applicationObjectGuid, stTitle, stCompany, false, false);
        }

        /// <summary>
        /// Implements the ILibraryLoader4.GetReferencedLibraries method.
        /// </summary>
        /// <returns>display names of the loaded libraries</returns>
        public string[] GetReferencedLibraries(int nProjectHandle, Guid applicationObjectGuid, string stTitle, string stCompany, bool bRecursive, bool bDoResolution)
        {
            return ProjectStructureHelper.GetReferencedLibraries(nProjectHandle, applicationObjectGuid, stTitle, stCompany, bRecursive, bDoResolution);
        }

        /// <summary>
        /// Replaces a single library on an application (library manager) with another one.
        /// </summary>
        /// <param name="nProjectHandle">Project containing the application/library managr.</param>
        /// <param name="applicationObjectGuid">The GUID of the application containing the library manager. Specifiy Guid.Empty to use the library manager of the project.</param>
        /// <param name="stDisplayNameExisting">The display name of the existing library.</param>
        /// <param name="stDisplayNameNew">The display name of the new library.</param>
        /// <param name="bPromptUser">if true, message asking the user is enabled</param>
        /// <returns>true if library has been replaced.</returns>
        public bool ReplaceLibrary(int nProjectHandle, Guid applicationObjectGuid, string stDisplayNameExisting, string stDisplayNameNew, bool bPromptUser)
        {
            // A missing library manager is created here, unlike in the unload methods, so
            // replacing on an application without one still adds the new library.
            Guid guidLibManager = applicationObjectGuid == Guid.Empty
                                ? ProjectStructureHelper.GetTopLevelLibMan(nProjectHandle)
                                : ProjectStructureHelper.GetApplicationLibMan(nProjectHandle, applicationObjectGuid);
            if (guidLibManager == Guid.Empty)
            {
                guidLibManager = ProjectStructureHelper.CreateAndAddNewLibManObjectToApp(nProjectHandle, applicationObjectGuid);
            }

            ILibManItem lmi = ProjectStructureHelper.FindLibraryInLibMan(nProjectHandle, guidLibManager, stDisplayNameExisting, false);

            // A new library with nothing to replace is added as a system library. When one is
            // replaced, it takes over that library's SystemLibrary flag.
            bool bSystemLibrary = true;
            if (lmi != null)
            {
                if (bPromptUser)
                {
                    string szPromptMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PromptReplaceLibrary");
                    string szAppName = (applicationObjectGuid == Guid.Empty) ? "n.a." : APEnvironment.ObjectMgr.GetFullName(nProjectHandle, applicationObjectGuid);
                    string szMessage = string.Format(szPromptMessage, stDisplayNameExisting, stDisplayNameNew, szAppName);
                    PromptResult ePromptResult = APEnvironment.MessageService.Prompt(szMessage, PromptChoice.YesNo, PromptResult.Yes, "PromptReplaceLibrary", stDisplayNameExisting, stDisplayNameNew, szAppName);
                    // Only an explicit No cancels; any other prompt result goes on with the
                    // replacement.
                    if (ePromptResult == PromptResult.No)
                    {
                        return false;
                    }
                }

                bSystemLibrary = lmi.SystemLibrary;
                UnloadSystemLibrary(stDisplayNameExisting, nProjectHandle, applicationObjectGuid);
            }

            LoadLibrary(stDisplayNameNew, nProjectHandle, applicationObjectGuid, bSystemLibrary);
            return true;
        }

        /// <summary>
        /// Implements the ILibraryLoader4.LoadPlaceholderLibrary method.
        /// </summary>
        /// <param name="stPlaceholderName">Name of the placeholder to be added to the LibMan</param>
        /// <param name="stDefaultResolution">Default resolution of the placeholder</param>
        /// <param name="nProjectHandle">project handle</param>
        /// <param name="applicationObjectGuid">guid of the application</param>
        /// <param name="resolverGuid">guid of the placeholder resolver</param>
        /// <param name="bSystemLibrary">indicates whether a system library is to be resolved</param>
        /// <returns>display name of the loaded library</returns>
        public string LoadPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid, bool bSystemLibrary)
        {
            return LoadPlaceholderLibrary(stPlaceholderName, stDefaultResolution, nProjectHandle, applicationObjectGuid, resolverGuid, bSystemLibrary, false);
        }

        /// <summary>
        /// Implements the ILibraryLoader2.LoadPlaceholderLibrary method.
        /// </summary>
        /// <param name="stPlaceholderName">Name of the placeholder to be added to the LibMan</param>
        /// <param name="stDefaultResolution">Default resolution of the placeholder</param>
        /// <param name="nProjectHandle">project handle</param>
        /// <param name="applicationObjectGuid">guid of the application</param>
        /// <param name="resolverGuid">guid of the placeholder resolver</param>
        /// <param name="bSystemLibrary">indicates whether a system library is to be resolved</param>
        /// <param name="bLinkAll">indicates whether all content is to be linked</param>
        /// <returns>display name of the loaded library</returns>
        public string LoadPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid, bool bSystemLibrary, bool bLinkAll)
        {
            return LoadPlaceholderLibraryInternal(stPlaceholderName, stDefaultResolution, nProjectHandle, applicationObjectGuid, resolverGuid, CreateELoadLibraryParameters(bSystemLibrary, bLinkAll));
        }

        internal string LoadPlaceholderLibraryInternal(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid, ELoadLibraryParameters eLLParameters)
        {
            return BasicLoadingService.LoadPlaceholderLibraryInternal(stPlaceholderName, stDefaultResolution, nProjectHandle, applicationObjectGuid, resolverGuid, eLLParameters);
        }

        /// <summary>
        /// Implements the ILibraryLoader4.LoadSystemPlaceholderLibrary method.
        /// </summary>
        /// <param name="stPlaceholderName">Name of the placeholder to be added to the LibMan</param>
        /// <param name="stDefaultResolution">Default resolution of the placeholder</param>
        /// <param name="nProjectHandle">project handle</param>
        /// <param name="applicationObjectGuid">guid of the application</param>
        /// <param name="resolverGuid">guid of the placeholder resolver</param>
        /// <returns>display name of the loaded library</returns>
        public string LoadSystemPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid)
        {
            return LoadPlaceholderLibrary(stPlaceholderName, stDefaultResolution, nProjectHandle, applicationObjectGuid, resolverGuid, true, false);
        }

        /// <summary>
        /// Implements the ILibraryLoader2.LoadSystemPlaceholderLibrary method.
        /// </summary>
        /// <param name="stPlaceholderName">Name of the placeholder to be added to the LibMan</param>
        /// <param name="stDefaultResolution">Default resolution of the placeholder</param>
        /// <param name="nProjectHandle">project handle</param>
        /// <param name="applicationObjectGuid">guid of the application</param>
        /// <param name="resolverGuid">guid of the placeholder resolver</param>
        /// <param name="bLinkAll">indicates whether all content is to be linked</param>
        /// <returns>display name of the loaded library</returns>
        public string LoadSystemPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid, bool bLinkAll)
        {
            return LoadPlaceholderLibrary(stPlaceholderName, stDefaultResolution, nProjectHandle, applicationObjectGuid, resolverGuid, true, bLinkAll);
        }

        /// <summary>
        /// Implements the ILibraryLoader4.UnloadSystemPlaceholderLibrary method.
        /// </summary>
        /// <param name="stPlaceholderName">Name of the placeholder to be unloaded</param>
        /// <param name="nProjectHandle">project handle</param>
        /// <param name="applicationObjectGuid">guid of the application</param>
        /// <param name="resolverGuid">guid of the placeholder resolver</param>
        public void UnloadSystemPlaceholderLibrary(string stPlaceholderName, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid)
        {
            Guid guidLibMan = applicationObjectGuid == Guid.Empty
                                ? ProjectStructureHelper.GetTopLevelLibMan(nProjectHandle)
                                : ProjectStructureHelper.GetApplicationLibMan(nProjectHandle, applicationObjectGuid);
            if (guidLibMan == Guid.Empty)
                return;

            ILibManItem lmi = Common.FindPlaceholderLibraryInLibMan(nProjectHandle, guidLibMan, stPlaceholderName, resolverGuid);
            if (lmi == null)
                return;

            IMetaObject metaObject = null;
            try
            {
                metaObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guidLibMan);
                System.Diagnostics.Debug.Assert(metaObject != null);

                ILibManObject libManObject = metaObject.Object as ILibManObject;
                System.Diagnostics.Debug.Assert(libManObject != null);

                libManObject.Remove(lmi);
            }
            finally
            {
                if (metaObject != null)
                {
                    APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
                }
            }
        }

        /// <summary>
        /// Implements the ILibraryLoader4.ResolveAllLibraries method.
        /// </summary>
        /// <param name="nProjectHandle">project handle</param>
        /// <param name="applicationObjectGuid">guid of the application (library manager)</param>
        public void ResolveAllLibraries(int nProjectHandle, Guid applicationObjectGuid)
        {
            Guid guidLibMan = applicationObjectGuid == Guid.Empty
                                ? ProjectStructureHelper.GetTopLevelLibMan(nProjectHandle)
                                : ProjectStructureHelper.GetApplicationLibMan(nProjectHandle, applicationObjectGuid);
            // The library ids are taken from the manager without resolving. After placeholders are
            // resolved, open editors are reloaded (only when a UI frame exists), unused libraries
            // are closed and the language model is updated.
            if (guidLibMan != Guid.Empty)
            {
                IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidLibMan);
                var lmis = ((ILibManObject)metaObject.Object).GetAllLibraries(false).Select(lmi => lmi.Id).ToArray();
                APEnvironment.UnboundPlaceholderService.ResolveUnboundPlaceholdersRecursively(metaObject, lmis, new HashSet<string>(), null);
                if (APEnvironment.Engine.Frame != null)
                {
                    foreach (IEditorView view in APEnvironment.Engine.Frame.GetEditorViews(nProjectHandle, guidLibMan))
                    {
                        view.Editor.Reload();
                    }
                }
                CloseUnusedLibraryProjects(nProjectHandle);
                APEnvironment.ProjectLanguageModel.UpdateLanguageModel(metaObject, false);
            }
        }

        /// <summary>
        /// Ensures that a temporary primary project does exist.
        /// </summary>
        public void EnsureTemporaryPrimaryProject()
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                _stTemporaryPrimaryProjectPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), Path.ChangeExtension(Guid.NewGuid().ToString(), ".project"));
                APEnvironment.Engine.Projects.CreateProject(Path.GetDirectoryName(_stTemporaryPrimaryProjectPath), Path.GetFileName(_stTemporaryPrimaryProjectPath), new[] { ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel, ProjectAttributes.ReadOnly });
            }

            System.Diagnostics.Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null);
            if (APEnvironment.Engine.Projects.PrimaryProject.Path == _stTemporaryPrimaryProjectPath)
                ++this._nTemporaryPrimaryProjectRefCount;
        }

        /// <summary>
        /// Releases a reference to the temporary primary project.
        /// </summary>
        public void ReleaseTemporaryPrimaryProject()
        {
            // The temporary project is closed and its folder deleted when the count drops to zero
            // or below. The count is then set back to 0, so an extra release cannot leave it
            // negative.
            if (APEnvironment.Engine.Projects.PrimaryProject != null &&
                APEnvironment.Engine.Projects.PrimaryProject.Path == _stTemporaryPrimaryProjectPath)
            {
                --this._nTemporaryPrimaryProjectRefCount;
                if (this._nTemporaryPrimaryProjectRefCount <= 0)
                {
                    APEnvironment.Engine.Projects.PrimaryProject.Close();
                    AbstractFileBasedManagedLibraryRepository.DeleteDirectory(Path.GetDirectoryName(_stTemporaryPrimaryProjectPath));
                    _stTemporaryPrimaryProjectPath = null;
                    _nTemporaryPrimaryProjectRefCount = 0;
                }
            }
        }

        /// <summary>
        /// Loads a library on demand and with a local primary project. No resolver is called!
        /// </summary>
        /// <param name="library">The manage-able library.</param>
        /// <param name="stPath">The path to the library.</param>
        /// <param name="fr">If success, projet IFileReference.</param>
        /// <returns>Returns the id of the temporary loaded library.</returns>
        /// <exception cref="ArgumentNullException">If input parameter is null.</exception>
        public string LoadTemporaryLibrary(IManagedLibrary library, string stPath, out IFileReference fr)
        {
            EnsureTemporaryPrimaryProject();

            string stTempDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string stFile = Path.Combine(stTempDir, Path.GetFileName(stPath));
            if (LongPathFile.Exists(stPath))
            {
                LongPathDirectory.CreateDirectory(stTempDir, true, false);
                LongPathFile.Copy(stPath, stFile, true);
            }

            string stProjectId = "<TEMPORARY>:" + stFile;
            try
            {
                LoadLibrary(library, stFile, stProjectId, true);
            }
            catch (ManagedLibraryNotVerifiedException)
            {
            }

            fr = GetFileReference(stFile);
            return stProjectId;
        }

        /// <summary>
        /// Implements the ILibraryLoader4.UnloadTemporaryLibrary method.
        /// </summary>
        /// <param name="stTemporaryLibraryId">The id returned by a previous call to LoadTemporaryLibrary().</param>
        /// <exception cref="ArgumentNullException">If the first argument is null.</exception>
        /// <exception cref="ArgumentException">If the first argument was not obtained by a previous call to LoadTemporaryLibrary().</exception>
        public void UnloadTemporaryLibrary(string stTemporaryLibraryId)
        {
            if (stTemporaryLibraryId == null)
                throw new ArgumentNullException(nameof(stTemporaryLibraryId));
            if (!stTemporaryLibraryId.StartsWith("<TEMPORARY>:"))
                throw new ArgumentException("The specified library ID was not created by a call to LoadTemporaryLibrary().");

            string stPath = stTemporaryLibraryId.Substring("<TEMPORARY>:".Length);
            UnloadLibrary(stPath);
            try
            {
                AbstractFileBasedManagedLibraryRepository.DeleteDirectory(Path.GetDirectoryName(stPath));
            }
            catch (DirectoryNotFoundException)
            {
            }
            ReleaseTemporaryPrimaryProject();
        }

        /// <summary>
        /// Implements the ILibraryLoader4.LibrarySetChanged event.
        /// </summary>        
        public event EventHandler<LibrarySetChangedEventArgs> LibrarySetChanged;


        /// <summary>
        /// Allows inheriters to raise the LibrarySetChanged event.
        /// If you override this, make sure that you override ILibraryLoader4.OnLibrarySetChanged, too!
        /// </summary>
        /// <param name="e">Event arguments.</param>
        public virtual void OnLibrarySetChanged(LibrarySetChangedEventArgs e)
        {
            // The collector of unavailable libraries is reset before subscribers run, so libraries
            // that can no longer be opened are collected again for the new library set.
            _unavailableLibsCollector.Reset();

            LibrarySetChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Retrieves a stream to the compiled library.
        /// </summary>
        /// <param name="projectHandle">Project handle of the compiled library.</param>
        /// <returns>null if the compiled library does not exist.</returns>
        public Stream GetLanguageModelStreamOfCompiledLibrary(int projectHandle)
        {
            var project = APEnvironment.Engine.Projects.GetProjectByHandle(projectHandle);
            if (project == null)
            {
                return null;
            }

            // Newer compiled libraries store the language model under "__languagemodel2"; the
            // presence of that auxiliary entry decides which name to read. Any failure gives null.
            try
            {
                var lmPathInProject = "__languagemodel.auxiliary";
                if (CompiledLibrarySupportsLateLoadingOfParseTree(project.Handle))
                {
                    lmPathInProject = "__languagemodel2.auxiliary";
                }
                return LanguageModelProvider.GetLmmStream(projectHandle, project.Id, Path.GetFileNameWithoutExtension(lmPathInProject));
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Retrieves a stream to the compiled library POU.
        /// </summary>
        /// <param name="projectHandle">Project handle of the compiled library.</param>
        /// <param name="objectGuid"></param>
        /// <returns>null if the compiled library POU does not exist.</returns>
        public Stream GetParseTreeStreamOfCompiledLibraryPOU(int projectHandle, Guid objectGuid)
        {
            var project = APEnvironment.Engine.Projects.GetProjectByHandle(projectHandle);
            if (project == null)
            {
                return null;
            }

            try
            {
                // Each POU's parse tree is stored separately under "<objectGuid>.ilm". A missing
                // project or a read failure gives null.
                return LanguageModelProvider.GetLmmStream(projectHandle, project.Id, $"{objectGuid}.ilm");
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Determines whether the given compiled library supports the late loading of parse trees.
        /// </summary>
        public bool CompiledLibrarySupportsLateLoadingOfParseTree(int projectHandle)
        {
            return APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(projectHandle,
                Path.GetFileNameWithoutExtension("__languagemodel2.auxiliary"));
        }


        /// <summary>
        /// Creates a library resolution context.
        /// </summary>
        /// <returns>The library resolution context.</returns>
        public ILibraryResolutionContext CreateResolutionContext()
        {
            return new LibraryResolutionContext();
        }

        /// <summary>
        /// Resolves the given placeholder library.
        /// </summary>
        public string ResolvePlaceholderLibrary(int projectHandle, Guid appObjectGuid, string placeholderName,
            string defaultResolution, bool considerRedirection, Guid resolverGuid, out string resolutionInfo, out bool hasBeenRedirected)
        {
            string resultWithPreservedAsterisk;
            return ResolvePlaceholderLibrary(projectHandle, appObjectGuid, placeholderName,
                defaultResolution, considerRedirection, resolverGuid, out resolutionInfo, out hasBeenRedirected, out resultWithPreservedAsterisk);
        }

        /// <summary>
        /// Resolves the given placeholder library (with preserving asterisk).
        /// </summary>
        public string ResolvePlaceholderLibrary(int projectHandle, Guid appObjectGuid, string placeholderName,
            string defaultResolution, bool considerRedirection, Guid resolverGuid, out string resolutionInfo, out bool hasBeenRedirected, out string resultWithPreservedAsterisk)
        {
            // A new service is created for each call; its results are read back only after
            // ResolvePlaceholderLibrary has run.
            var service = new PlaceholderResolutionService(projectHandle, appObjectGuid, placeholderName,
                defaultResolution, considerRedirection, resolverGuid);

            var result = service.ResolvePlaceholderLibrary();
            resolutionInfo = service.ResolutionInfo;
            hasBeenRedirected = service.HasBeenRedirected;
            resultWithPreservedAsterisk = service.ResolutionWithPreservedAsterisk;

            return result;
        }

        /// <summary>
        /// Is the given placeholder and its resolution a device placeholder.
        /// </summary>
        public bool IsDevicePlaceholder(int projectHandle, Guid appObjectGuid, string placeholderName, Guid resolverGuid)
        {
            return ProjectStructureHelper.IsDevicePlaceholder(projectHandle, appObjectGuid, placeholderName, resolverGuid);
        }

        /// <summary>
        /// The default type guid of <see cref="IPlaceholderResolution"/> as used by the given object manager.
        /// </summary>
        public Guid DefaultPlaceholderResolverTypeGuid { get { return PlaceholderResolution.TypeGuid; } }


        #endregion

        #region ILibraryLoader3

        /// <summary />
        public LibraryDependencies LibraryDependencies { get; }

        #endregion

        #region ILibraryLoader7

        /// <summary />
        public LibrariesPerApplicationTable LibrariesPerApplicationTable { get; }

        #endregion

        #region ILibraryLoader13

        /// <summary />
        public void ResolveUnboundPlaceholdersRecursively(int projectHandle, Guid objectGuid, ILibManItem lmi, IList<string> filter = null)
        {
            ((IUnboundPlaceholderService)APEnvironment.UnboundPlaceholderService).ResolveUnboundPlaceholdersRecursively(projectHandle, objectGuid, lmi, filter);
        }

        /// <summary />
        public bool ProposeUnboundPlaceholderResolution(int projectHandle, Guid appObjectGuid, string placeholderName, string proposedResolution)
        {
            return APEnvironment.UnboundPlaceholderService.ProposeUnboundPlaceholderResolution(projectHandle, appObjectGuid, placeholderName, proposedResolution);
        }

        #endregion
    }
}
