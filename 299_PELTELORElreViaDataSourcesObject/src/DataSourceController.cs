/*
 * Tracks the runtime state of data sources in the primary project's applications by watching
 * online variables, and decides which compiled code counts as user code for licensing. Once all
 * system instances exist, the controller subscribes to project, online and object events. On
 * login, download or application state change, it rebuilds the ApplicationController for the
 * affected application. That controller finds the data sources object, creates watches on license,
 * monitoring-state and error expressions, and stores them under StateKey values. Each watch change
 * raises DataSourceStateChanged, and GetDataSourceState reads the watched values back into a
 * DataSourceState, while the exclusion filter classifies signatures by walking up their parent
 * chain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.DataSourcesObject
{
    /// <summary>
    /// Keeps one watch set per application in _applications and answers state queries only for the
    /// primary project's handle.
    /// </summary>
    [TypeGuid("{768D0716-805A-4F13-BEFE-06B9EE9BE9FE}")]
    [SystemInterface("PELTELOR.ElreVia.DataSourcesObject.IDataSourceController")]
    public class DataSourceController
        : IDataSourceController, ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Creates an ApplicationController per application GUID on demand; its backing dictionary
        /// is static, so every ApplicationCollection instance sees the same entries.
        /// </summary>
        private ApplicationCollection _applications;
        /// <summary>
        /// Application GUIDs recorded by the login handler when their controller is not yet
        /// initialized, and by the download handler while events are paused; emptied on a primary
        /// project switch.
        /// </summary>
        private LList<Guid> _appsToUpdate = new LList<Guid>();
        /// <summary>
        /// While true, downloads only record the GUID in _appsToUpdate, and state-change and login
        /// events skip their rebuild; it starts false.
        /// </summary>
        private bool _bPauseApplicationEvents = false;

        #region IDataSourceController

        public DataSourceController()
        {
            _applications = new ApplicationCollection(this);
        }

        /// <summary>
        /// Always reports true; no staleness is tracked here.
        /// </summary>
        public bool UpToDate
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region ISystemInstanceRequiresInitialization implementation

        /// <summary>
        /// called by core after the datasource controller is created an registered as system interface.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            // Subscriptions are made here rather than in the constructor, which only builds the
            // collection; the core calls this once every system instance is available.
            APEnvironment.Engine.Projects.BeforePrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnBeforePrimaryProjectSwitched);
            APEnvironment.OnlineMgr.AfterApplicationLogin += new AfterApplicationLoginEventHandler(OnAfterApplicationLogin);
            APEnvironment.OnlineMgr.AfterApplicationDownload += OnAfterApplicationDownload;
            APEnvironment.OnlineMgr.ApplicationStateChanged += OnAfterApplicationStateChanged;
            APEnvironment.OnlineMgr.BeforeApplicationLogout += OnlineMgr_BeforeApplicationLogout;
            APEnvironment.ObjectMgr.ObjectRemoved += OnObjectRemoved;
        }

        private void OnlineMgr_BeforeApplicationLogout(object sender, OnlineCancelEventArgs e)
        {
            // The indexer creates a controller on a miss, so a logout for an unseen application
            // clears an empty one. Clear raises a change for every watch and then releases it.
            this._applications[e.GuidObject].Clear();
        }
        #endregion

        /// <summary>
        /// Controllers are built with the primary project's handle, so any other handle, or having
        /// no primary project, yields Undefined and false.
        /// </summary>
        public bool GetDataSourceState(int nProjectHandle, Guid guidObject, out DataSourceState state)
        {
            if (!IsPrimaryProject(nProjectHandle))
            {
                state = DataSourceState.Undefined;
                return false;
            }
            return _applications.GetDataSourceState(guidObject, out state);
        }

        public event EventHandler<DataSourceStateEventArgs> DataSourceStateChanged;

        /// <summary>
        /// The event args carry the project handle, object GUID and application GUID but not
        /// stateId, so subscribers call GetDataSourceState to learn the new state.
        /// </summary>
        internal void RaiseDataSourceStateChanged(int nProjectHandle, Guid guidObject, int stateId, Guid guidApplication )
        {
            if (DataSourceStateChanged != null)
                DataSourceStateChanged(this, new DataSourceStateEventArgs(nProjectHandle,guidObject, guidApplication));
        }

        /// <summary>
        /// Returns -1 when no primary project is open; controllers created then keep -1 as their
        /// handle.
        /// </summary>
        internal int ProjectHandle
        {
            get
            {
                IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
                if (primaryProject == null)
                    return -1;
                return primaryProject.Handle;
            }
        }

        private bool IsPrimaryProject(int nProjectHandle)
        {
            IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
            if (primaryProject == null)
                return false;
            return primaryProject.Handle == nProjectHandle;
        }

        /// <summary>
        /// Dropping every controller before the switch releases the watches made against the old
        /// project's handle, so state lookups do not reach them afterwards.
        /// </summary>
        private void OnBeforePrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            _applications.Clear();
            _appsToUpdate.Clear();
        }

        /// <summary>
        /// Only objects that implement IApplicationObject cause a removal; other object types and
        /// null metadata are ignored.
        /// </summary>
        private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            if (e.MetaObject != null)
                if (e.MetaObject.Object != null)
                    if (e.MetaObject.Object is IApplicationObject)
                        RemoveApplication(e.MetaObject.ObjectGuid);
        }

        private void OnAfterApplicationDownload(object sender, OnlineEventArgs e)
        {
            // A download that carries an exception leaves the existing watches untouched. Only
            // OnlineDownloadEventArgs2 can report one, so other argument types always go on.
            if (e is OnlineDownloadEventArgs2 && ((OnlineDownloadEventArgs2) e).DownloadException != null)
                return; // don't update on error
            if (_bPauseApplicationEvents)
            {
                if (_appsToUpdate.Contains(e.GuidObject) == false)
                    _appsToUpdate.Add(e.GuidObject);
                return;
            }
            try
            {
                if (e is OnlineDownloadEventArgs)
                {
                    KindOfDownloadCommand kind = (e as OnlineDownloadEventArgs).KindOf;
                }
                // Rebuild clears and recreates this application's watches. Any exception is
                // swallowed, leaving the controller as far as Rebuild got.
                _applications[e.GuidObject].Rebuild();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same rebuild as after a download, but with no download-error check, and the GUID is not
        /// recorded while paused.
        /// </summary>
        private void OnAfterApplicationStateChanged(object sender, OnlineEventArgs e)
        {
            if (_bPauseApplicationEvents)
                return;
            try
            {
                if (e is OnlineDownloadEventArgs)
                {
                    KindOfDownloadCommand kind = (e as OnlineDownloadEventArgs).KindOf;
                }
                _applications[e.GuidObject].Rebuild();
            }
            catch
            {
            }
        }

        private void OnAfterApplicationLogin(object sender, OnlineEventArgs e)
        {
            try
            {
                // The uninitialized controller is recorded in _appsToUpdate before the pause
                // check, so it is noted even when the rebuild below is skipped.
                ApplicationController ctrl = _applications[e.GuidObject];
                if (ctrl != null && !ctrl.IsInitialized && !_appsToUpdate.Contains(e.GuidObject))
                    _appsToUpdate.Add(e.GuidObject);
                if (_bPauseApplicationEvents)
                    return;
                ctrl.Rebuild();
            }
            catch
            {
            }
        }

        internal void RemoveApplication(Guid guidApp)
        {
            _applications.Remove(guidApp);
        }

        #region classes

        /// <summary>
        /// Wraps the static GUID-to-controller map; enumerating yields the ApplicationController
        /// values.
        /// </summary>
        class ApplicationCollection : IEnumerable
        {
            static LDictionary<Guid, ApplicationController> s_htAppGuidToAppController = new LDictionary<Guid, ApplicationController>();

            private DataSourceController _dataSourceController;
            public ApplicationCollection(DataSourceController dataSourceController)
            {
                this._dataSourceController = dataSourceController;
            }

            /// <summary>
            /// Get-or-create: the first access for a GUID builds a controller with the current
            /// primary project handle and stores it, and later accesses return that same instance.
            /// </summary>
            public ApplicationController this[Guid guidApp]
            {
                get
                {
                    ApplicationController ctrl;
                    s_htAppGuidToAppController.TryGetValue(guidApp, out ctrl);
                    if (ctrl == null)
                    {
                        ctrl = new ApplicationController(guidApp, this._dataSourceController.ProjectHandle, this._dataSourceController);
                        s_htAppGuidToAppController[guidApp] = ctrl;
                    }
                    return ctrl;
                }
            }

            /// <summary>
            /// Releases the controller's watches before removing it; an unknown GUID is ignored.
            /// </summary>
            public void Remove(Guid guidApp)
            {
                ApplicationController ctrl;
                s_htAppGuidToAppController.TryGetValue(guidApp, out ctrl);
                if (ctrl != null)
                {
                    ctrl.Clear();
                    s_htAppGuidToAppController.Remove(guidApp);
                }
            }

            /// <summary>
            /// Each controller is cleared first, so its watches are released and change events
            /// fire, and only then is the map emptied.
            /// </summary>
            public void Clear()
            {
                foreach (ApplicationController c in s_htAppGuidToAppController.Values)
                {
                    c.Clear();
                }
                s_htAppGuidToAppController.Clear();
            }

            /// <summary>
            /// Scans controllers until one owns the object and has watches for it; that first match
            /// decides. A license watch takes precedence and maps its boolean to Running or
            /// NoLicense. Otherwise the State and Error pair is used: error 0 with state text Busy
            /// gives Running, and error 5 gives Error whatever the state. A watch that is not OK
            /// gives Undefined and false. No match, or any exception, returns false.
            /// </summary>
            public bool GetDataSourceState(Guid guidObject, out DataSourceState state)
            {
                state = DataSourceState.Undefined;
                try
                {
                    foreach (ApplicationController c in s_htAppGuidToAppController.Values)
                    {
                        Guid guidApp = Common.GetApplicationGuid(c.ProjectHandle, guidObject);
                        // An empty application GUID for the object lets it match any controller.
                        if (guidApp == Guid.Empty || guidApp == c.ApplicationGuid)
                        {
                            IOnlineVarRef ovrValidLicense = c.GetOnlineVarRef(guidObject, DataSourceStateId.License);
                            IOnlineVarRef ovrState = c.GetOnlineVarRef(guidObject, DataSourceStateId.State);
                            IOnlineVarRef ovrError = c.GetOnlineVarRef(guidObject, DataSourceStateId.Error);

                            if (ovrValidLicense != null)
                            {
                                if (ovrValidLicense.State != VarRefState.OK)
                                {
                                    state = DataSourceState.Undefined;
                                    return false;
                                }
                                // The value is cast directly to bool; a value of another type
                                // throws, and the catch below returns false.
                                if ((bool)ovrValidLicense.Value)
                                    state = DataSourceState.Running;
                                else
                                    state = DataSourceState.NoLicense;
                                return true;
                            }
                            else if (ovrState != null && ovrError != null)
                            {
                                if (ovrState.State != VarRefState.OK || ovrError.State != VarRefState.OK)
                                {
                                    state = DataSourceState.Undefined;
                                    return false;
                                }
                                string strState = ovrState.Value.ToString();
                                // The error value is unboxed as uint; another boxed type throws
                                // and ends in the catch.
                                uint error = (uint)ovrError.Value;
                                if (error == 0)
                                {
                                    // Compares the text form of the monitoring state; any text
                                    // other than these three, with no error, counts as Offline.
                                    if (strState.Equals("DataSourceMonitoringState.Ready") || strState.Equals("DataSourceMonitoringState.Busy") || strState.Equals("DataSourceMonitoringState.Connected"))
                                        state = DataSourceState.Running;
                                    else
                                        state = DataSourceState.Offline;
                                }
                                else
                                    state = DataSourceState.Error;
                                return true;
                            }
                        }
                    }
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
            }

            #region IEnumerable Members

            public IEnumerator GetEnumerator()
            {
                return s_htAppGuidToAppController.Values.GetEnumerator();
            }

            #endregion
        }

        #endregion
    }

    /// <summary>
    /// Owns the watches of a single application, keyed by StateKey, and turns their changes into
    /// controller events. _bInitialized becomes true once a rebuild finds the data sources object
    /// and creates its watches without an exception; Clear does not reset it.
    /// </summary>
    internal class ApplicationController
    {
        DataSourceController _dataSourceController;
        Guid _guidApplication;
        /// <summary>
        /// Maps (object GUID, state id) to the watch for that value.
        /// </summary>
        LDictionary<StateKey, IOnlineVarRef2> _htStateKeyToVarRef = new LDictionary<StateKey, IOnlineVarRef2>();
        int _nProjectHandle = -1;
        bool _bInitialized = false;

        public ApplicationController(Guid guidApplication, int nProjectHandle, DataSourceController dataSourceController)
        {
            this._guidApplication = guidApplication;
            this._nProjectHandle = nProjectHandle;
            this._dataSourceController = dataSourceController;
        }

        public bool IsInitialized
        {
            get
            {
                return _bInitialized;
            }
        }

        /// <summary>
        /// The change is raised before the map is emptied, so a subscriber that queries during the
        /// event can still find the watch being released.
        /// </summary>
        public void Clear()
        {
            foreach (IOnlineVarRef ovr in _htStateKeyToVarRef.Values)
            {
                OnOvrChanged(ovr);
                ovr.Release();
            }
            _htStateKeyToVarRef.Clear();
        }

        /// <summary>
        /// Clearing first makes repeated rebuilds replace the watches rather than add to them. A
        /// failed creation leaves the earlier initialized flag as it was.
        /// </summary>
        public void Rebuild()
        {
            Clear();
            if (CreateVarRefs())
                _bInitialized = true;
        }

        public Guid ApplicationGuid { get { return _guidApplication; } }
        public int ProjectHandle { get { return _nProjectHandle; } }

        /// <summary>
        /// Returns null when no watch exists for that object and state pair.
        /// </summary>
        public IOnlineVarRef GetOnlineVarRef(Guid guidObject, DataSourceStateId stateId)
        {
            StateKey key = new StateKey(guidObject, stateId);
            IOnlineVarRef2 ovr;
            _htStateKeyToVarRef.TryGetValue(key, out ovr);
            return ovr;
        }

        /// <summary>
        /// Returns false when no child of the application implements IDataSourcesObject, or when
        /// watch creation throws; watches created before the throw are kept. Expressions that fail
        /// to resolve or have no address are skipped without failing.
        /// </summary>
        private bool CreateVarRefs()
        {
            IMetaObjectStub dsApplicationFolderMetaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _guidApplication);
            Guid datasourcesGuid = Guid.Empty;
            // Only the first child implementing IDataSourcesObject is used.
            foreach (Guid guidSub in dsApplicationFolderMetaObj.SubObjectGuids)
            {
                IMetaObjectStub sub = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, guidSub);
                if (typeof(IDataSourcesObject).IsAssignableFrom(sub.ObjectType))
                {
                    datasourcesGuid = guidSub;
                    break;
                }
            }
            if (datasourcesGuid != Guid.Empty)
            {
                IMetaObjectStub datasourcesObject = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, datasourcesGuid);
                // Counts data sources in enumeration order, so the Nth data source reads element
                // N-1 of the runtime array.
                int nDatasourceIndex = 0;
                {
                    // create valid license watch
                    string strValidLicenseExpr = "__datasourcesInstances.dsInst._xValidLicense";
                    try
                    {
                        IVarRef varRef = null;
                        try
                        {
                            // A resolution failure is swallowed, leaving varRef null, so the
                            // license watch is simply not created.
                            varRef = APEnvironment.LanguageModelMgr.GetVarReference(_guidApplication, strValidLicenseExpr);
                        }
                        catch (Exception )
                        {
                        }
                        if (varRef != null && varRef.AddressInfo != null)
                        {
                            // Tag holds the key so OnOvrChanged can tell which object changed. The
                            // license watch is keyed by the data sources object, not by a single
                            // data source.
                            IOnlineVarRef2 ovr = (IOnlineVarRef2)APEnvironment.OnlineMgr.CreateWatch(varRef);
                            StateKey sk = new StateKey(datasourcesObject.ObjectGuid, DataSourceStateId.License);
                            ovr.Changed += new OnlineVarRefEventHandler(OnOvrChanged);
                            ovr.Tag = sk;
                            _htStateKeyToVarRef[sk] = ovr;
                            // Raised once at creation so subscribers learn the initial state
                            // without waiting for a value change.
                            OnOvrChanged(ovr);
                        }
                    }
                    catch (Exception )
                    {
                        return false;
                    }
                }

                // The order of Datasources defines each data source's index in the runtime array
                // expressions.
                foreach (Guid guidDs in ((DataSourcesObject)APEnvironment.ObjectMgr.GetObjectToRead(datasourcesObject.ProjectHandle, datasourcesObject.ObjectGuid).Object).Datasources.Select(ds => ds.MetaObject.ObjectGuid))
                {
                    try
                    {
                        string strStateExpr = string.Format("__datasourcesInstances.allDatasources[{0}]._monitoringState", nDatasourceIndex);
                        string strErrorExpr = string.Format("__datasourcesInstances.allDatasources[{0}]._error", nDatasourceIndex);

                        IVarRef varRef = null;
                        IVarRef varRefError = null;
                        try
                        {
                            varRef = APEnvironment.LanguageModelMgr.GetVarReference(_guidApplication, strStateExpr);
                            varRefError = APEnvironment.LanguageModelMgr.GetVarReference(_guidApplication, strErrorExpr);
                        }
                        catch (Exception )
                        {
                        }
                        // Both watches are created only when both expressions resolve with an
                        // address, so GetDataSourceState never sees just one of the pair.
                        if (varRef != null && varRef.AddressInfo != null && varRefError != null && varRefError.AddressInfo != null)
                        {
                            IOnlineVarRef2 ovrState = (IOnlineVarRef2)APEnvironment.OnlineMgr.CreateWatch(varRef);
                            IOnlineVarRef2 ovrError = (IOnlineVarRef2)APEnvironment.OnlineMgr.CreateWatch(varRefError);

                            StateKey sk1 = new StateKey(guidDs, DataSourceStateId.State);
                            ovrState.Changed += new OnlineVarRefEventHandler(OnOvrChanged);
                            ovrState.Tag = sk1;
                            _htStateKeyToVarRef[sk1] = ovrState;

                            StateKey sk2 = new StateKey(guidDs, DataSourceStateId.Error);
                            ovrError.Changed += new OnlineVarRefEventHandler(OnOvrChanged);
                            ovrError.Tag = sk2;
                            _htStateKeyToVarRef[sk2] = ovrError;

                            // The args carry no state id, so one notification per data source is
                            // enough for subscribers to re-read both values.
                            OnOvrChanged(ovrError); // send "Error" changed -> that also updates "State"
                        }
                    }
                    catch (Exception )
                    {
                        return false;
                    }
                    // The index advances even when the expressions did not resolve, keeping later
                    // data sources aligned with their array positions.
                    nDatasourceIndex++;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the StateKey from Tag and forwards its object GUID and state id; watches that are
        /// not IOnlineVarRef2 are ignored, and any exception is swallowed.
        /// </summary>
        private void OnOvrChanged(IOnlineVarRef ovr)
        {
            try
            {
                IOnlineVarRef2 ovr2 = ovr as IOnlineVarRef2;
                if (ovr2 != null)
                {
                    StateKey sk = (StateKey)ovr2.Tag;
                    _dataSourceController.RaiseDataSourceStateChanged(_nProjectHandle, sk.ObjectGuid, (int)sk.StateId, this._guidApplication );
                }
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Composite dictionary key: equality and hashing both use the object GUID and the state id.
    /// </summary>
    internal class StateKey
    {
        private Guid _guidObject;
        private DataSourceStateId _stateId;

        internal StateKey(Guid guidObject, DataSourceStateId stateId)
        {
            this._guidObject = guidObject;
            this._stateId = stateId;
        }

        public override bool Equals(object obj)
        {
            // Equal when both parts match, so the fresh key built in GetOnlineVarRef finds the
            // watch stored under an equal key.
            StateKey sk = (StateKey)obj;
            return this._guidObject == sk._guidObject && this._stateId == sk._stateId;
        }

        public override int GetHashCode()
        {
            // XOR of both part hashes; keys that are Equal always hash the same.
            return this._guidObject.GetHashCode() ^ this._stateId.GetHashCode();
        }

        public Guid ObjectGuid { get { return _guidObject; } }
        public DataSourceStateId StateId { get { return _stateId; } }
    }

    /// <summary>
    /// This codeExclusionFilter detects, if an internal usage inside the datasource library or the datasources object is made.
    /// Examples of "do not notify" internal usages:
    /// - usage of runtime types from inside the datasource library (getLogData.eval)
    /// - call functions/action of datasources object (show)
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{36B76382-D441-4840-9B99-432BE73677F3}")]
    class DataSourceLicensedCodeExclusionFilter : ILicensedCodeExclusionFilter
    {
        /// <summary>
        /// do not notify usages in functions/actions of well known datasource libraries
        /// </summary>
        private readonly Dictionary<string, string> _htWellKnownDataSourceLibs;

        /// <summary>
        /// create the filter
        /// </summary>
        public DataSourceLicensedCodeExclusionFilter()
        {
            // Keys are library names as ParseDisplayName returns them; values are the company
            // names those libraries must carry, compared case-insensitively.
            _htWellKnownDataSourceLibs = new Dictionary<string, string>();
            _htWellKnownDataSourceLibs.Add("CDSV3ProtocolUtils.library", "system");
            _htWellKnownDataSourceLibs.Add("Datasource ApplicationV3 Access.library", "system");
            _htWellKnownDataSourceLibs.Add("Datasource Symbolic Access.library", "system");
            _htWellKnownDataSourceLibs.Add("Datasources.library", "PELTELOR - Smart Software Solutions GmbH");
            _htWellKnownDataSourceLibs.Add("Datasources_Itfs.library", "PELTELOR - Smart Software Solutions GmbH");
        }

        /// <summary><see cref="PELTELOR.ElreVia.LicenseManagement.ILicensedCodeExclusionFilter.IsUserCode"/></summary>
        public bool IsUserCode(ISignature sign, ICompiledPOU pou, ILMCompiledApplicationSet comcon)
        {
            // Code counts as user code only when it neither comes from a listed library nor traces
            // back to a data source related object.
            if (BelongsToWellKnownDataSourceLibrary(sign, comcon))
                return false;
            if (IsCodeFromDataSourceObject(sign, comcon))
                return false;
            return true;
        }

        /// <summary>
        /// Is the signature used in the datasources object?
        /// </summary>
        /// <param name="sign">the signature to check</param>
        /// <param name="comcon">compiled code for checking</param>
        /// <returns>true, if the signature is used in the datasources object</returns>
        private bool IsCodeFromDataSourceObject(ISignature sign, ILMCompiledApplicationSet comcon)
        {
            // The message object is looked up in the primary project.
            int nProjHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            // An empty message GUID, or one not present in the project, skips the type test and
            // goes straight to the parent.
            if (Guid.Empty != sign.MessageGuid && APEnvironment.ObjectMgr.ExistsObject(nProjHandle, sign.MessageGuid))
            {
                IMetaObjectStub msg = APEnvironment.ObjectMgr.GetMetaObjectStub( nProjHandle, sign.MessageGuid );
                if (typeof(IDataSourceObject).IsAssignableFrom(msg.ObjectType) 
                 || typeof(IDataSourcesObject).IsAssignableFrom(msg.ObjectType)
                 || typeof(PELTELOR.ElreVia.DataSourcesObject.Provider.IProvider).IsAssignableFrom(msg.ObjectType)
                 || ObjHelper.IsAutoGenerated(msg))
                    return true;
            }
            // -1 means no parent. Otherwise the walk recurses upward, so a signature nested inside
            // a data source object's method matches once it reaches the signature whose message
            // GUID is that object.
            if (-1 != sign.ParentSignatureId)
            {
                ISignature signParent = comcon.GetSignatureById(sign.ParentSignatureId);
                if (signParent != null)
                {
                    if (IsCodeFromDataSourceObject(signParent, comcon))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Belongs the signatures of the well known datasources libraries?
        /// </summary>
        /// <param name="sign">the signature to check</param>
        /// <param name="comcon">compiled code for checking</param>
        /// <returns>true, if the signature belongs to the library of the datasources object</returns>
        private bool BelongsToWellKnownDataSourceLibrary(ISignature sign, ILMCompiledApplicationSet comcon)
        {
            string strName;
            string strVersion;
            string strCompanyName;
            // Only library paths that ParseDisplayName can split into name, version and company
            // are checked; the version is not used.
            if (!string.IsNullOrEmpty(sign.LibraryPath) && ((ILibraryLoader3)APEnvironment.LibraryLoader).ParseDisplayName(sign.LibraryPath, out strName, out strVersion, out strCompanyName))
            {
                // Lowercasing has no effect on the result, since the comparison below ignores case
                // anyway.
                strCompanyName = strCompanyName.ToLowerInvariant();
                string strNameFromHash;
                // Both the name and the company must match; a library with a listed name but
                // another company does not count.
                if (_htWellKnownDataSourceLibs.TryGetValue(strName, out strNameFromHash)
                    && strNameFromHash.Equals(strCompanyName, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            // Walks up the parent signatures in the same way, so nested signatures inherit the
            // library of an enclosing one.
            if (-1 != sign.ParentSignatureId)
            {
                ISignature signParent = comcon.GetSignatureById(sign.ParentSignatureId);
                if (signParent != null)
                {
                    if (BelongsToWellKnownDataSourceLibrary(signParent, comcon))
                        return true;
                }
            }
            return false;
        }
    }
}
