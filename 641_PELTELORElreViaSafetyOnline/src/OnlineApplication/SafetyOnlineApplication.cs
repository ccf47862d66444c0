/*
 * Manages the online side of one safety application: it logs the application in and out on its
 * device, downloads the code in CRC-checked chunks, starts, stops and cold-resets it, writes and
 * forces variables, and can create a boot application. A timer calls OnTimerElapsed, which polls
 * the application status, the monitored values and the flow values through asynchronous
 * ApplicationMonitoringService requests. Each kind of outstanding request is kept in its own
 * IAsyncResult field, and each callback drops any result that is not the stored one. The
 * Add/Remove methods collect expressions into up-to-date lists and set a dirty flag, which tells
 * the next poll to rebuild the per-call lists. Login must run BeforeLogin, ExecuteLogin,
 * SetAppLogin and a first blocking status update in that order, and commands such as Start, Stop,
 * Reset and Write first pass through EnsureDebugMode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.SafetyOnline;
using PELTELOR.ElreVia.SafetyOnline.OnlineDevice;
using PELTELOR.ElreVia.SafetyOnline.SK1;
using PELTELOR.ElreVia.Safety;

using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.SafetyOnline.OnlineApplication {
    /// <summary>
    /// Holds all online state for one application. Initialize must run first, because DeviceGuid,
    /// the online device and every project lookup depend on the application GUID it stores.
    /// </summary>
    [TypeGuid("{428AAA22-1553-4cd4-BA07-28E8DD2652EE}")]
    public class SafetyOnlineApplication : ICustomOnlineApplication, IOnlineApplication, IOnlineApplication13, IOnlineApplication12, IOnlineApplication11,
                                           IOnlineApplication10, IOnlineApplication9, IOnlineApplication8, IOnlineApplication7, IOnlineApplication6,
                                           IOnlineApplication5, IOnlineApplication4, IOnlineApplication3, IOnlineApplication2, ISafetyOnlineApplication {

        internal const string CSTCATEGORY_SAFETYONLINE = "SafetyOnline";
        internal const string CSTVALUE_SETMONITORINGINTERVAL = "MonitoringInterval";

        /// <summary>
        /// Provides for management and project context a online device wrapper.
        /// </summary>
        protected SafetyOnlineDevice MyFixOnlineDevice {
            // Resolves the device wrapper lazily and caches it in _onldevice. An online device
            // already registered for DeviceGuid is reused; otherwise one is created. In both cases
            // it must be a SafetyOnlineDevice, and a created device of any other type raises an
            // SrtsOnlineException. The message names the device object and, when the device
            // carries a type identifier, that identifier too. Once the wrapper is cached, later
            // reads return it without asking the online manager again.
            get {

                if (_onldevice == null) {
                    IOnlineDevice dev = APEnvironment.OnlineMgr.GetOnlineDevice(DeviceGuid);
                    if (dev is SafetyOnlineDevice) {
                        _onldevice = (SafetyOnlineDevice)dev;
                    } else {
                        IOnlineDevice onlinedevice = APEnvironment.OnlineMgr.CreateOnlineDevice(DeviceGuid);

                        if (!(onlinedevice is SafetyOnlineDevice)) {
                            // A device without a type identifier gets the "misses" message; one
                            // with a different identifier gets the "needs ... instead of" message
                            // that quotes it.
                            TypeGuidAttribute tg = TypeGuidAttribute.FromObject(onlinedevice);
                            IMetaObject mo = CommHelper.GetMetaDeviceObject(DeviceGuid);

                            System.Diagnostics.Debug.Assert(mo != null);

                            if (tg == null)
                                throw new SrtsOnlineException(
                                    "Device description of SafetyPLC " + mo.Name + " misses OnlineDevice type {0F780A54-791A-4a38-87AE-C0E2F8CAB926} - unable to go online");
                            else
                                throw new SrtsOnlineException("Device description of SafetyPLC " + mo.Name + " needs OnlineDevice type {0F780A54-791A-4a38-87AE-C0E2F8CAB926} instead of {" + tg.ToString() +
                                                              "} - unable to go online");
                        }

                        _onldevice = onlinedevice as SafetyOnlineDevice;

                    }
                }

                return _onldevice;
            }
        }

        /// <summary>
        /// Valid only while logged in; otherwise it throws InvalidOperationException. It returns
        /// the device while it is connected and null once the connection has dropped, so callers
        /// must still handle null after the login check.
        /// </summary>
        internal IOnlineDevice GetDevice() {
            if (!this.IsLoggedIn)
                throw new System.InvalidOperationException(); // should only be called by ourself

            return MyFixOnlineDevice.IsConnected ? MyFixOnlineDevice : null;
        }
        #region IOnlineApplication,ICustomOnlineApplication Members
        /// <summary>
        /// Both conditions must hold: SetAppLogin has marked the session valid, and the device is
        /// still connected. A dropped connection makes this false without changing _appSession.
        /// </summary>
        public bool IsLoggedIn {
            get {
                return _appSession == AppSession.VALID_APPSESSION && MyFixOnlineDevice.IsConnected;
            }
        }

        public Guid CodeId {

            get {
                return Guid.Empty;
            }
        }

        public Guid DataId {

            get {
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Casts the session enum, so the value is 0 while no session is valid and 1 from
        /// SetAppLogin until DoAppLogout.
        /// </summary>
        public int ApplicationSessionId {
            get {
                return (int)_appSession;
            }
        }

        public IOnlineDevice OnlineDevice {
            get {
                return MyFixOnlineDevice;
            }
        }

        /// <summary>
        /// Read through ApplicationObject, so it is only meaningful after Initialize has stored the
        /// application GUID.
        /// </summary>
        public Guid DeviceGuid {
            get { return this.ApplicationObject.DeviceGuid; }
        }

        public Guid ApplicationGuid {
            get {
                return _guidSafetyApplicationObject;
            }
        }

        /// <summary>
        /// The reconstructed onlineappobject (internal use only)
        /// </summary>
        internal IOnlineApplicationObject ApplicationObject {
            // Looked up again through CommHelper on each access instead of being cached, so every
            // read of DeviceGuid repeats the lookup.
            get {
                return CommHelper.GetOnlineAppObject(ApplicationGuid);
            }
        }

        /// <summary>
        /// Project handle of the device object, set by Initialize. Every object-manager lookup of
        /// the safety application object uses it, except NormalizeInstPath, which uses the primary
        /// project.
        /// </summary>
        int _nProjectOfDeviceObject = 0;

        SafetyOnlineDevice _onldevice = null;
        Guid _guidSafetyApplicationObject = Guid.Empty;


        /// <summary>
        /// Last known device and application logger handles. UpdateAppStatus compares the fresh
        /// values from each status reply with these to decide whether to open the logger message
        /// view.
        /// </summary>
        uint _uiDevLogHandle;   // for communication with online message viewer
        uint _uiAppLogHandle;
        /// <summary>
        /// CRC over the combined head-plus-code buffer of the last download. SetAppLogin resets it
        /// to zero.
        /// </summary>
        uint _uiLastDownloadCRC32;
        /// <summary>
        /// Set while a logger message view is showing, so a status update that arrives meanwhile
        /// does not open a second one.
        /// </summary>
        bool _bActiveLogMessageView = false;

        /// <summary>
        /// Only VALID_APPSESSION together with a live connection counts as logged in. The
        /// declaration order gives ApplicationSessionId its values 0 and 1.
        /// </summary>
        enum AppSession {
            INVALID_APPSESSION, VALID_APPSESSION
        }

        AppSession _appSession = AppSession.INVALID_APPSESSION;
        /// <summary>
        /// Category under which the warning about unsupported flow control goes into the message
        /// storage.
        /// </summary>
        readonly IMessageCategory _safetyOnlineMessCategory = new SafetyOnlineMessageCategory();


        /// <summary>
        /// The application GUID is stored first, because DeviceGuid resolves through
        /// ApplicationObject, which needs that GUID. The device object's project handle is recorded
        /// next and scopes the later lookups. The method throws if the device object, or the safety
        /// application object in that project, cannot be found. Only after these checks is the
        /// timer wired to OnTimerElapsed, so a failed Initialize leaves polling unwired.
        /// </summary>
        public void Initialize(IOnlineApplicationObject oapplobj) {
            System.Diagnostics.Debug.WriteLine("SafetyOnlineApplication: Initialize");
            if (oapplobj == null)
                throw new ArgumentNullException("OnlineApplicationObject");
            this._guidSafetyApplicationObject = oapplobj.ApplicationGuid;
            Guid thisdevice = DeviceGuid;
            IMetaObject mod = CommHelper.GetMetaDeviceObject(thisdevice);
            if (mod == null)
                throw new ArgumentException("SafetyOnlineApplication for an application whose device is neither IDevice nor IResource");
            _nProjectOfDeviceObject = mod.ProjectHandle;

            if (!APEnvironment.ObjectMgr.ExistsObject(this._nProjectOfDeviceObject, this._guidSafetyApplicationObject))
                throw new SrtsOnlineException("SafetyOnlineApplication object does not exist");


            _timer.Initialize(new EventHandler(OnTimerElapsed));

            CommHelper.InitializeSosHelper();
        }

        #region FlowControl

        /// <summary>
        /// Flow entries of the POU instance shown in the front editor, sorted by network index.
        /// UpdateCurrentCallFlowList rebuilds this list; the flow request and SetFlowValues read
        /// it.
        /// </summary>
        List<FlowVar> _listFlowCurrentPouSortedByNwIx = new List<FlowVar>();
        /// <summary>
        /// Every registered flow expression with its normalized instance path, network index and
        /// stack position, whichever editor is in front.
        /// </summary>
        List<FlowVar> _listFlowUptodateList = new List<FlowVar>();
        /// <summary>
        /// Set whenever the registered flow set changes or flow is switched off. It tells
        /// BackgroundAsyncFlow to rebuild the current list and the network range before its next
        /// request.
        /// </summary>
        bool _bFlowCurrentCallIsOutOfDate = false;
        bool _bFlowControlEnabled = false;
        /// <summary>
        /// Binary instance path of the POU instance being flowed. It is resolved once per rebuild
        /// and sent with every flow request.
        /// </summary>
        int[] _aiFlowedCurrentPOUInst = null;

        public bool FlowControlEnabled {
            get {
                return _bFlowControlEnabled;
            }
            // Only a real change raises FlowControlEnabledChanged and asks the timer for a short
            // cycle, so the first flow request follows quickly. Switching off always marks the
            // flow call out of date, even when flow was already off, so the next enable rebuilds
            // the list and network range instead of reusing old ones.
            set {
                if (value != _bFlowControlEnabled) {
                    _bFlowControlEnabled = value;
                    OnFlowControlEnabledChanged(System.EventArgs.Empty);
                    _timer.TriggerShortCycle();
                }

                if (!value)
                    _bFlowCurrentCallIsOutOfDate = true;
            }
        }

        /// <summary>
        /// Raises FlowControlEnabledChanged when it has subscribers. The setter calls it only when
        /// the value really changed.
        /// </summary>
        protected virtual void OnFlowControlEnabledChanged(EventArgs e) {
            if (FlowControlEnabledChanged != null)
                FlowControlEnabledChanged(this, e);
        }

        public event EventHandler FlowControlEnabledChanged;

        /// <summary>
        /// Registers an expression for flow display after a chain of checks. An expression already
        /// in ILLEGALEXPR state is left as it is; any other failed check marks it DEVICENOTCAPABLE
        /// and leaves the lists untouched. A registered expression is replaced in place with
        /// freshly computed position data, a new one is appended, and in both cases the current
        /// flow call is marked out of date. The state REQUESTED is not set here but by
        /// UpdateCurrentCallFlowList on the next rebuild.
        /// </summary>
        public void AddFlowExpression(IMonitoringExpression monexp) {
            if (monexp.State == VarRefState.ILLEGALEXPR) return;

            if (!(monexp is IMonitoringExpression3)) {
                monexp.State = VarRefState.DEVICENOTCAPABLE;
                return;
            }
            IMonitoringExpression3 monexpr = (IMonitoringExpression3)monexp;

            // Only flow variable references carry the instance path and source position needed to
            // locate a network and a stack slot.
            IFlowVarRef flowvarref = monexp.VarRef as IFlowVarRef;
            if (flowvarref == null) {
                monexp.State = VarRefState.DEVICENOTCAPABLE; //is of no use for us
                return;
            }

            // The instance path is cut so that it starts at the application name. An empty result
            // means the name does not occur in the path or could not be read.
            string stInstPath = NormalizeInstPath(flowvarref.InstancePath);

            if (stInstPath == null || stInstPath == string.Empty) {
                monexp.State = VarRefState.DEVICENOTCAPABLE;    //unknown instance --> symbol used outside of editor (?)
                return;
            }

            int iNetworkIx, iStackPosition;
            // A negative network index or stack position from the application object means the
            // source position cannot be mapped to compiled code.
            GetNetworkAndStackIndex(flowvarref, out iNetworkIx, out iStackPosition);

            if (iNetworkIx < 0 || iStackPosition < 0) {
                monexp.State = VarRefState.DEVICENOTCAPABLE;
                return;
            }

            bool bo = false;
            // The loop does not stop at the first match, so every entry that holds this expression
            // is replaced.
            for (int ii = 0; ii < _listFlowUptodateList.Count; ii++) {
                if (_listFlowUptodateList[ii].MonitoringExpression == monexpr) {
                    _listFlowUptodateList[ii] = new FlowVar(monexpr, stInstPath, iNetworkIx, iStackPosition);
                    bo = true;
                }
            }

            if (!bo) {
                _listFlowUptodateList.Add(new FlowVar(monexpr, stInstPath, iNetworkIx, iStackPosition));
            }

            _bFlowCurrentCallIsOutOfDate = true;
        }

        /// <summary>
        /// Removes only the first entry for the expression, and marks the flow call out of date
        /// only when something was removed. An unregistered expression is ignored.
        /// </summary>
        public void RemoveFlowExpression(IMonitoringExpression monexp) {
            int index = -1;
            for (int ii = 0; ii < _listFlowUptodateList.Count; ii++) {
                if (_listFlowUptodateList[ii].MonitoringExpression == monexp) {
                    index = ii;
                    break;
                }
            }

            if (index != -1) {
                _listFlowUptodateList.RemoveAt(index);
                _bFlowCurrentCallIsOutOfDate = true;
            }
        }

        /// <summary>
        /// Deleting an expression in the editor unregisters it exactly like RemoveFlowExpression.
        /// </summary>
        public void SuspendFlowExpression(IMonitoringExpression monexp) {
            // called for delete
            RemoveFlowExpression(monexp);
        }

        /// <summary>
        /// Undoing a delete runs all the checks of AddFlowExpression again, so the restored
        /// expression can now be rejected.
        /// </summary>
        public void ResumeFlowExpression(IMonitoringExpression monexp) {
            // called for undelete
            AddFlowExpression(monexp);
        }

        /// <summary>
        /// Get the binary path to the variable of a IMonitoringExpression.
        /// Converts the path from the project path 
        /// (as it occurs in the editor) into the binary path.
        /// </summary>
        /// <param name="monexpr">monitoring expression</param>
        /// <returns>The binary instance path as returned by the safety application object.</returns>
        private int[] GetBinaryVarPath(IMonitoringExpression3 monexpr) {
            // Without a flow reference, the plain watch expression text is looked up. With a flow
            // reference that has an instance path, the path is prefixed with a dot: instance path
            // App.PRG and expression x give App.PRG.x. The application object is re-read from the
            // device object's project on each call and must implement ISafetyApplicationObject,
            // otherwise ArgumentException is thrown.
            string stVarName = monexpr.VarRef.WatchExpression.ToString();

            IFlowVarRef flowvarref = monexpr.VarRef as IFlowVarRef;
            if (flowvarref != null && flowvarref.InstancePath != null) {
                stVarName = flowvarref.InstancePath + "." + flowvarref.WatchExpression.ToString();
            }


            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(this._nProjectOfDeviceObject, this._guidSafetyApplicationObject);
            if (mo == null || !(mo.Object is ISafetyApplicationObject))
                throw new ArgumentException("No valid SafetyApplicationObject");
            ISafetyApplicationObject so = (ISafetyApplicationObject)mo.Object;

            int[] aiList = so.GetBinaryInstancePath(stVarName);
            return aiList;
        }

        /// <summary>
        /// Same lookup as GetBinaryVarPath, but for a POU instance path given as text.
        /// BackgroundAsyncFlow passes the normalized path of the front editor.
        /// </summary>
        private int[] GetBinaryInstPath(string stInst) {

            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(this._nProjectOfDeviceObject, this._guidSafetyApplicationObject);
            if (mo == null || !(mo.Object is ISafetyApplicationObject))
                throw new ArgumentException("No valid SafetyApplicationObject");
            ISafetyApplicationObject so = (ISafetyApplicationObject)mo.Object;

            int[] aiList = so.GetBinaryInstancePath(stInst);
            return aiList;
        }

        /// <summary>
        /// Get index of network and index of variable in the corresponding stack.
        /// </summary>
        /// <param name="flowvarref">Variable Reference</param>
        /// <param name="iNetworkIx">Network Index to be returned</param>
        /// <param name="iStackPosition">Index in the corresponding stack</param>
        private void GetNetworkAndStackIndex(IFlowVarRef flowvarref, out int iNetworkIx, out int iStackPosition) {
            // Builds the same instance-plus-expression text as GetBinaryVarPath and hands it, with
            // the reference's source offset, to the application object, which fills both out
            // values. This needs ISafetyApplicationObject3; an application object without it
            // raises ArgumentException instead of returning negative indices.
            string stInst = string.Empty;

            if (flowvarref != null && flowvarref.InstancePath != null) {
                stInst = flowvarref.InstancePath + "." + flowvarref.WatchExpression.ToString();
            }

            long lOffset = flowvarref.Position.Position;


            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(this._nProjectOfDeviceObject, this._guidSafetyApplicationObject);

            if (mo == null || !(mo.Object is ISafetyApplicationObject3))
                throw new ArgumentException("No valid SafetyApplicationObject");
            ISafetyApplicationObject3 so = (ISafetyApplicationObject3)mo.Object;

            so.GetNetworkAndStackPosition(lOffset, stInst, out iNetworkIx, out iStackPosition);

        }

        #endregion FlowControl

        /// <summary>
        /// Snapshot sent in one monitoring request and parsed in its callback. It stays null until
        /// the first poll creates it.
        /// </summary>
        List<MonSVar> _listMonsCurrentCall = null;
        /// <summary>
        /// All monitored expressions with their binary paths, kept in the insertion order that
        /// AddMonitoringExpression applies.
        /// </summary>
        List<MonSVar> _listMonsUptodateList = new List<MonSVar>();
        /// <summary>
        /// Starting as true makes the first poll create _listMonsCurrentCall before any later poll
        /// tries to clear it.
        /// </summary>
        bool _bMonsCurrentCallIsOutOfDate = true;

        /// <summary>
        /// Registers an expression for value monitoring. An expression in ILLEGALEXPR state is
        /// returned untouched. An expression is rejected as DEVICENOTCAPABLE if it lacks
        /// IMonitoringExpression3, or if its binary path is null, shorter than 2 elements or longer
        /// than 256. Accepted expressions become REQUESTED and mark the next monitoring call out of
        /// date.
        /// </summary>
        public void AddMonitoringExpression(IMonitoringExpression monNew) {
            if (monNew.State == VarRefState.ILLEGALEXPR) return;

            if (!(monNew is IMonitoringExpression3)) {
                monNew.State = VarRefState.DEVICENOTCAPABLE;
                return;
            }
            IMonitoringExpression3 monSorter = (IMonitoringExpression3)monNew;
            int[] aiList;
            aiList = GetBinaryVarPath(monSorter);

            // if aiList == null, then this varexpr is unaddressable.

            if (aiList == null || aiList.Length < 2 || aiList.Length > 256) {
                monNew.State = VarRefState.DEVICENOTCAPABLE; ;
                return;
            }


            // Adding an expression again replaces every existing entry for it and keeps its
            // position in the list.
            bool bo = false;
            for (int ii = 0; ii < _listMonsUptodateList.Count; ii++) {
                if (_listMonsUptodateList[ii].MonitoringExpression == monSorter) {
                    _listMonsUptodateList[ii] = new MonSVar(monSorter, aiList);
                    bo = true;
                }
            }

            // A new entry goes before the first listed entry whose path is longer, or whose path
            // has the same length and, at some index, an element larger than the new path's
            // element. Otherwise it is appended. Example: with [1,2] and [1,2,3] listed, a new
            // [1,4] passes [1,2], since no element of [1,2] is larger, and is inserted before
            // [1,2,3] because that path is longer.
            if (!bo) {
                // find possition for insert   
                bool bi = false;
                for (int ii = 0; !bi && ii < _listMonsUptodateList.Count; ii++) {
                    int[] aiPos = _listMonsUptodateList[ii].GetVariablePath();
                    if (aiPos.Length > aiList.Length) {
                        _listMonsUptodateList.Insert(ii, new MonSVar(monSorter, aiList));
                        bi = true;
                    } else if (aiPos.Length == aiList.Length) {
                        for (int jj = 0; jj < aiList.Length; jj++) {
                            if (aiPos[jj] > aiList[jj]) {
                                _listMonsUptodateList.Insert(ii, new MonSVar(monSorter, aiList));
                                bi = true;
                                break;
                            }
                        }
                    }

                }
                if (!bi) {
                    _listMonsUptodateList.Add(new MonSVar(monSorter, aiList));
                }
            }

            monNew.State = VarRefState.REQUESTED;
            _bMonsCurrentCallIsOutOfDate = true;
        }

        /// <summary>
        /// Removes the first entry for the expression and makes the next poll take a full fresh
        /// snapshot. An unregistered expression changes nothing.
        /// </summary>
        public void RemoveMonitoringExpression(IMonitoringExpression monexp) {
            int index = -1;
            for (int ii = 0; ii < _listMonsUptodateList.Count; ii++) {
                if (_listMonsUptodateList[ii].MonitoringExpression == monexp) {
                    index = ii;
                    break;
                }
            }

            if (index != -1) {
                _listMonsUptodateList.RemoveAt(index);
                _bMonsCurrentCallIsOutOfDate = true;
            }
        }

        /// <summary>
        /// Counts the monitored expressions that have a prepared value, creates a watch for each,
        /// and fills the array from its end, so the result lists them in reverse order. Example:
        /// with three entries of which the first and third have prepared values, cnt is 2, the
        /// first goes to index 1 and the third to index 0.
        /// </summary>
        public IOnlineVarRef[] PreparedVarRefs {
            get {
                int cnt = 0;
                foreach (MonSVar m in _listMonsUptodateList) {
                    if (m.MonitoringExpression.PreparedValue != null) cnt++;
                }
                IOnlineVarRef[] vrs = new IOnlineVarRef[cnt];
                foreach (MonSVar m in _listMonsUptodateList) {
                    if (m.MonitoringExpression.PreparedValue != null && cnt > 0) {
                        cnt--;
                        vrs[cnt] = APEnvironment.OnlineMgr.CreateWatch(m.MonitoringExpression.VarRef);
                    }
                }
                return vrs;
            }
        }

        #endregion

        #region timer
        /// <summary>
        /// Drives polling and holds the timestamps that decide when an outstanding asynchronous
        /// request counts as stalled.
        /// </summary>
        private LocalTimer _timer = new LocalTimer();
        /// <summary>
        /// One outstanding request per kind: status, monitoring and flow. A non-null field means a
        /// request is in flight. ResetCall ends it and clears the field, and each callback ignores
        /// any result other than the one stored here.
        /// </summary>
        private IAsyncResult _appstatAsyncResult = null;
        private IAsyncResult _monitoringAsyncResult = null;
        private IAsyncResult _flowAsyncResult = null;

        /// <summary>
        /// Range of network indices requested for flow. It is taken from the first and last entries
        /// of the sorted current list on each rebuild.
        /// </summary>
        int _iFlowCurrentFirstNetworkNumber = int.MaxValue;
        int _iFlowCurrentLastNetworkNumber = 0;

        /// <summary>
        /// Instance path flowed at the last rebuild. A different front-editor path forces a rebuild
        /// even when no expression changed.
        /// </summary>
        string _stLastFlowedPouInst = String.Empty;

        /// <summary>
        /// Runs on each timer tick. When logged out, or when the primary project is gone, it hands
        /// the monitoring list to the timer's NotLoggedIn, sets the device state to undefined and
        /// the application state to invalid, and raises both state events on every such tick.
        /// Otherwise, unless the timer is suspended, it issues the status, monitoring and flow
        /// requests in that order between BeginCycle and EndCycle. Exceptions are only traced, so
        /// EndCycle still runs.
        /// </summary>
        private void OnTimerElapsed(object sender, EventArgs e) {
            if (!IsLoggedIn || !CommHelper.CheckIfPrimaryProjectIsExisting()) {
                _timer.NotLoggedIn(_listMonsUptodateList);
                _onlineDeviceState = SrtsOnlineDeviceState.UNDEFINED;
                _onlineAppState = SrtsOnlineApplicationState.INVALID;
                if (ApplicationStateChanged != null)
                    ApplicationStateChanged(this, new OnlineEventArgs(ApplicationGuid));
                if (OperatingStateChanged != null)
                    OperatingStateChanged(this, new OnlineEventArgs(ApplicationGuid));
                return;
            }
            // While the timer is suspended, for example by SuspendDuringDownload, ticks do
            // nothing. The logged-out branch above runs regardless.
            if (_timer.IsSuspended) return;

            _timer.BeginCycle();
            try {
                if (IsLoggedIn) {
                    BackgroundAsyncAppStatus();
                    BackgroundAsyncMonitoring();
                    BackgroundAsyncFlow();
                }
            } catch (Exception exc) {
                System.Diagnostics.Debug.WriteLine(exc);
            }
            _timer.EndCycle();
        }

        /// <summary>
        /// Abandons an outstanding request. The service stored as the async state is asked to end
        /// the request, any reply or exception is discarded, and the field is set to null. The next
        /// poll may then start a new request, and a late callback no longer matches. A result whose
        /// state is not an ApplicationMonitoringService returns early and leaves the field set.
        /// </summary>
        private void ResetCall(ref IAsyncResult rAsyncResult) {
            
            if (rAsyncResult != null) {
                try {
                    ApplicationMonitoringService service = rAsyncResult.AsyncState as ApplicationMonitoringService;
                    if (service == null)
                        return;
                    SosSrtsReply srReply = null;
                    SrtsFrameError error = SrtsFrameError.NO_ERROR;
                    
                    service.EndExecute(ref rAsyncResult, out srReply, out error);
                } catch {
                }
                rAsyncResult = null;
            }
        }

        #region Application Driven

        /// <summary>
        /// Raw device and application states from the last status reply. UpdateAppStatus raises
        /// OperatingStateChanged and ApplicationStateChanged only when these change.
        /// </summary>
        SrtsOnlineDeviceState _onlineDeviceState = SrtsOnlineDeviceState.UNDEFINED;

        SrtsOnlineApplicationState _onlineAppState = SrtsOnlineApplicationState.INVALID;

        /// <summary>
        /// The operating mode text and the debug, tele and debug-boot flags are copied from each
        /// status reply. Debug mode starts as true until the first reply says otherwise.
        /// </summary>
        string _stOperatingModeInfo = string.Empty;

        bool _bIsDebugMode = true;

        bool _bIsTeleMode = false;

        bool _bIsbDebugBootApplication = false;

        /// <summary>
        /// Starts a status request unless one is still outstanding and younger than PING_TIMEOUT,
        /// measured from LatestPingTime; an older one is abandoned. The ping time is stamped before
        /// sending, so the timeout covers the whole round trip. If the send completed
        /// synchronously, the callback runs directly. A DeviceNotConnectedException while sending
        /// releases this object's share of the connection if the device still reports connected.
        /// </summary>
        internal void BackgroundAsyncAppStatus() {
            // get from device : plc info

            // if outstanding sync call
            if (_appstatAsyncResult != null) {
                // if not too much time elapsed
                if (DateTime.Now - _timer.LatestPingTime < LocalTimer.PING_TIMEOUT) {
                    // report no change to time out
                    return;
                }

                // else kill call
                ResetCall(ref _appstatAsyncResult);
            }

            // update timer in device object
            _timer.LatestPingTime = DateTime.Now;

            // new part: async call

            try {
                ApplicationMonitoringService service = new ApplicationMonitoringService(MyFixOnlineDevice);

                service.StatusRequest();

                _appstatAsyncResult = service.AsyncSend(new AsyncCallback(AppStatusCallback));
                // can happen (in case of error)
                if (_appstatAsyncResult.CompletedSynchronously)
                    AppStatusCallback(_appstatAsyncResult);

            } catch (Exception e) {
                System.Diagnostics.Debug.WriteLine(e);
                ResetCall(ref _appstatAsyncResult);
                if (e is DeviceNotConnectedException && MyFixOnlineDevice.IsConnected)
                    MyFixOnlineDevice.SharedDisconnect(this);
            }

        }

        /// <summary>
        /// Handles the status reply. A result other than the stored one is stale and dropped, and
        /// so is a reply that arrives after logout or disconnection. The reply codes for an
        /// inappropriate runtime or an unconnected device become DeviceNotConnectedException, which
        /// logs out, disconnects and shows an error unless the test manager is the caller.
        /// Connection failures and system errors also log out; other exceptions are only traced.
        /// Whatever happens inside the try, the finally block passes the stored request to
        /// ResetCall, so the next tick can send again.
        /// </summary>
        private void AppStatusCallback(IAsyncResult asyncResult) {

            if (asyncResult != _appstatAsyncResult) {
                // e.g. after shutdown, event wrongly occurs
                return;
            }

            System.Diagnostics.Debug.Assert(MyFixOnlineDevice != null);
            if (!IsLoggedIn || !MyFixOnlineDevice.IsConnected) {
                ResetCall(ref _appstatAsyncResult);
                return;
            }

            try {
                ApplicationMonitoringService service = _appstatAsyncResult.AsyncState as ApplicationMonitoringService;
                if (service == null)
                    return;
                SosSrtsReply srReply = null;
                SrtsFrameError error = SrtsFrameError.NO_ERROR;
                service.EndExecute(ref _appstatAsyncResult, out srReply, out error);
                if (srReply == null || error != SrtsFrameError.NO_ERROR)
                    return;
                // These reply codes are treated as a lost connection even though the frame itself
                // arrived without a frame error.
                if (srReply.ReplyCode == (ushort)SrProtocolDefinition.ReplyValues.FAIL_RTS_INAPPROPRIATE || 
                    srReply.ReplyCode == (uint)SrProtocolDefinition.ReplyValues.FAIL_DEV_NOT_CONNECTED ) {	
                    throw new DeviceNotConnectedException(PELTELOR.ElreVia.SafetyOnline.SK1.ResourcesSK1.FeedbackErrConnection);
                }

                // Passing the service and the reply reuses the asynchronous answer instead of
                // issuing another blocking request.
                UpdateAppStatus(service, srReply, false);

            } catch (DeviceNotConnectedException) {
                ErrorLogoutAndDisconnect();
                if (!Helper.CheckIfCallingPluginIsTestManager()) {
                    SosMessageService.ShowMessage(_onldevice.GetNodeName(true),
                                            ResourcesSK1.FeedbackErrConnection, "AppStatusCallback_ConnectionAborted",
                                            Severity.Error, PromptChoice.OK, true);
                }

            } catch (DeviceConnectFailedException) {
                ErrorLogoutAndDisconnect();


            } catch (SrtsSystemErrorException exc) {
                ErrorLogoutAndDisconnect();
                SosMessageService.ShowMessage(_onldevice.GetNodeName(true),
                                            exc.Message, "AppStatusCallback_SystemError",
                                            Severity.Error, PromptChoice.OK, true);



            } catch (Exception exc) {
                System.Diagnostics.Debug.WriteLine(exc);


            } finally {
                ResetCall(ref _appstatAsyncResult);

            }
        }

        /// <summary>
        /// Synchronous status refresh: with no service passed in, the private overload sends its
        /// own request and waits for the reply.
        /// </summary>
        internal void UpdateAppStatus(bool bInit) {
            UpdateAppStatus(null, null, bInit);
        }

        /// <summary>
        /// Turns one status reply into the cached states. When call is null it first performs a
        /// blocking status request; otherwise srReply is the asynchronous reply already received. A
        /// parse failure reported as ArgumentException becomes SrtsCommunicationException and other
        /// exceptions pass through; in both cases no cached state is touched. State events fire
        /// only when the raw device or application state differs from the previous one, while the
        /// converted ApplicationState and OperatingState are overwritten on every call.
        /// </summary>
        private void UpdateAppStatus(ApplicationMonitoringService call, SosSrtsReply srReply, bool bInit) {

            SrtsOnlineDeviceState devstate = SrtsOnlineDeviceState.UNDEFINED;
            SrtsOnlineApplicationState appstate = SrtsOnlineApplicationState.INVALID;
            bool bExecutingLockingApp = false;
            bool bDebugMode = true;
            bool bIsTeleMode = false;
            bool bIsbDebugBootApplication = false;

            string stInfoMode = string.Empty;
            uint uiDevLogHandle = 0;
            uint uiAppLogHandle = 0;

            try {
                if (call == null) {
                    srReply = null;
                    SrtsFrameError error = SrtsFrameError.PROTOCOL_ID_INVALID;
                    ApplicationMonitoringService svc = new ApplicationMonitoringService(MyFixOnlineDevice);
                    svc.StatusRequest();
                    svc.SyncExecute(out srReply, out error);
                }
                SosSrtsStateHandler.ParseApplicationStatusReply(srReply, out devstate, out appstate, out bExecutingLockingApp, out bDebugMode, out bIsTeleMode, out bIsbDebugBootApplication,
                                                    out stInfoMode, out uiDevLogHandle, out uiAppLogHandle);


            } catch (Exception e) {
                System.Diagnostics.Debug.WriteLine(e.Message + " " + e.StackTrace);
                if (e is ArgumentException) {
                    throw new SrtsCommunicationException(e.Message);
                }

                throw;
            }

            _stOperatingModeInfo = stInfoMode;
            _bIsDebugMode = bDebugMode;
            _bIsTeleMode = bIsTeleMode;
            _bIsbDebugBootApplication = bIsbDebugBootApplication;
            // The converted state is stored before the change event is raised, so handlers that
            // read ApplicationState or OperatingState already see the new value.
            _appState = CommHelper.ConvertSrtsAppStateToAppState(appstate);
            if (_onlineAppState != appstate) {
                _onlineAppState = appstate;
                if (ApplicationStateChanged != null)
                    ApplicationStateChanged(this, new OnlineEventArgs(ApplicationGuid));
            }

            _opState = CommHelper.ConvertSrtsOpStateToOpState(devstate);
            // A running locking boot application is reported by adding the LockedByBootApplication
            // flag to the converted operating state.
            if (bExecutingLockingApp) {
                _opState |= OperatingState.LockedByBootApplication;
            }
            if (_onlineDeviceState != devstate) {
                _onlineDeviceState = devstate;
                if (OperatingStateChanged != null)
                    OperatingStateChanged(this, new OnlineEventArgs(ApplicationGuid));
            }

            // At login the handles from the reply become the baseline, so logger entries that
            // already existed do not open the message view.
            if (bInit) {
                _bActiveLogMessageView = false; // invalidate old window
                _uiDevLogHandle = uiDevLogHandle;
                _uiAppLogHandle = uiAppLogHandle;
            }

            // A changed handle opens the logger view, which is told which of the two logs changed
            // and receives both stored handles by reference. The active flag keeps a nested call
            // from opening a second view while this one runs.
            if (uiDevLogHandle != _uiDevLogHandle || uiAppLogHandle != _uiAppLogHandle) {

                if (!_bActiveLogMessageView) {
                    _bActiveLogMessageView = true;
                    SafetyLoggerMessageView msgview = new SafetyLoggerMessageView(MyFixOnlineDevice,
                                                                                 uiDevLogHandle != _uiDevLogHandle,
                                                                                 uiAppLogHandle != _uiAppLogHandle);
                    msgview.ViewLoggerMessages(ref _uiDevLogHandle, ref _uiAppLogHandle);
                    _bActiveLogMessageView = false; // invalidate old window
                }
            }
        }

        /// <summary>
        /// Starts a monitoring read unless the previous one is still within
        /// MAXIMUM_MONITORING_SEQUENCE of its start; an older one is abandoned. After a registry
        /// change the whole up-to-date list is copied into the call list and the dirty flag is
        /// cleared. On later polls the call list is refilled with only the expressions whose
        /// monitoring is not suspended. Nothing is sent when that list is empty or when building
        /// the request returns zero. Connection errors log out and disconnect;
        /// DeviceConnectFailedException and other exceptions propagate to OnTimerElapsed, which
        /// traces them.
        /// </summary>
        private void BackgroundAsyncMonitoring() {

            if (_monitoringAsyncResult != null) {
                if (DateTime.Now - _timer.MonitoringSequenceBeginTime < LocalTimer.MAXIMUM_MONITORING_SEQUENCE)
                    return;
                ResetCall(ref _monitoringAsyncResult);

            }

            _timer.MonitoringSequenceBeginTime = DateTime.Now;


            if (_bMonsCurrentCallIsOutOfDate) {
                _listMonsCurrentCall = new List<MonSVar>(_listMonsUptodateList);
                _bMonsCurrentCallIsOutOfDate = false;
            } else {
                // Suspended expressions are left out of this request but stay registered, so
                // resuming them needs no new registration.
                _listMonsCurrentCall.Clear();
                foreach (MonSVar m in _listMonsUptodateList) {
                    if (!m.MonitoringExpression.MonitoringSuspended)
                        _listMonsCurrentCall.Add(m);
                }
            }

            if (_listMonsCurrentCall.Count == 0) {
                return;
            }

            Guid codeTimeStamp, dataTimeStamp;

            ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetDownloadIds(ApplicationGuid, out dataTimeStamp, out codeTimeStamp);
            ApplicationMonitoringService monitoringSrv = new ApplicationMonitoringService(MyFixOnlineDevice);
            try {
                // combines the variables to be requested
                uint uiReq = monitoringSrv.MonitoringVariablesReadRequest(_listMonsCurrentCall, MyFixOnlineDevice.PlcObjectName);

                System.Diagnostics.Debug.Assert(_monitoringAsyncResult == null);

                if (uiReq != 0)
                    _monitoringAsyncResult = monitoringSrv.AsyncSend(new AsyncCallback(IncrementalMonitoringCallback));

                if (_monitoringAsyncResult != null && _monitoringAsyncResult.CompletedSynchronously)
                    IncrementalMonitoringCallback(_monitoringAsyncResult);
            } catch (Exception e) {
                System.Diagnostics.Debug.WriteLine(e.Message + " " + e.StackTrace);
                if (e is DeviceNotConnectedException) {
                    ResetCall(ref _monitoringAsyncResult);
                    ErrorLogoutAndDisconnect();
                    SosMessageService.ShowMessage(string.Empty, e.Message, "OnlineApp_DeviceNotConnected",
                     													Severity.Error, PromptChoice.OK, true);

                } else if (e is DeviceConnectFailedException) {
                    ResetCall(ref _monitoringAsyncResult);
                    ErrorLogoutAndDisconnect();
                    throw new DeviceConnectFailedException(PELTELOR.ElreVia.SafetyOnline.SK1.ResourcesSK1.FeedbackErrConnection);
                } else {
                    throw e;
                }
            }
        }

        /// <summary>
        /// Completes a monitoring read. Stale results are dropped, and a lost connection only
        /// clears the request. A missing reply or a frame error still calls ParseVariableValues,
        /// with a null reply, for the same snapshot. Parse failures (ArgumentException or
        /// SrtsCommunicationException) and a not-logged-in reply mark every expression of the
        /// snapshot DEVICENOTCAPABLE and call UpdateMonitoredValues(0) on the application object.
        /// An inappropriate runtime logs out. Of all the exceptions caught here, only
        /// DeviceConnectFailedException is rethrown, after logging out.
        /// </summary>
        private void IncrementalMonitoringCallback(IAsyncResult asyncResult) {
            if (asyncResult != _monitoringAsyncResult) {
                // e.g. after shutdown, event wrongly occurs
                return;
            }
            string stCodeFile = string.Empty;

            System.Diagnostics.Debug.Assert(MyFixOnlineDevice != null);
            if (!MyFixOnlineDevice.IsConnected) {
                ResetCall(ref _monitoringAsyncResult);
                return;
            }

            try {
                ApplicationMonitoringService mon = _monitoringAsyncResult.AsyncState as ApplicationMonitoringService;
                if (mon == null) {
                    ResetCall(ref _monitoringAsyncResult);
                    return;
                }
                // The PLC object name is read before the request is ended and is handed to the
                // parser together with the snapshot list.
                stCodeFile = MyFixOnlineDevice.PlcObjectName;
                SosSrtsReply srReply = null;
                SrtsFrameError error = SrtsFrameError.NO_ERROR;
                mon.EndExecute(ref _monitoringAsyncResult, out srReply, out error);
                if (srReply == null || error != SrtsFrameError.NO_ERROR) {
                    mon.ParseVariableValues(null, _guidSafetyApplicationObject, 
                                           stCodeFile, _listMonsCurrentCall);
                    ResetCall(ref _monitoringAsyncResult);
                    return;
                }
                if (srReply.ReplyCode == (ushort)SrProtocolDefinition.ReplyValues.FAIL_RTS_INAPPROPRIATE || 
                    srReply.ReplyCode == (uint)SrProtocolDefinition.ReplyValues.FAIL_DEV_NOT_CONNECTED ) {						
                    throw new DeviceNotConnectedException(PELTELOR.ElreVia.SafetyOnline.SK1.ResourcesSK1.FeedbackErrConnection);
                }

                mon.ParseVariableValues(srReply, _guidSafetyApplicationObject,
                                        stCodeFile,  _listMonsCurrentCall);
                ResetCall(ref _monitoringAsyncResult);

            } catch (Exception exc) {
                System.Diagnostics.Debug.WriteLine(exc.Message + " " + exc.StackTrace);

                if (exc is DeviceNotConnectedException) {
                    ResetCall(ref _monitoringAsyncResult);
                    ErrorLogoutAndDisconnect();
                    // suppress another error message: 
                    if (!Helper.CheckIfCallingPluginIsTestManager()) {
                    	SosMessageService.ShowMessage(_onldevice.GetNodeName(true),
                                                ResourcesSK1.FeedbackErrConnection, "MonitoringCallback_ConnectionAborted",
                                                Severity.Error, PromptChoice.OK, true);
                    }
                } else if (exc is DeviceConnectFailedException) {
                    ResetCall(ref _monitoringAsyncResult);
                    ErrorLogoutAndDisconnect();
                    throw new DeviceConnectFailedException(PELTELOR.ElreVia.SafetyOnline.SK1.ResourcesSK1.FeedbackErrConnection);
                } else if (exc is ArgumentException || exc is SrtsCommunicationException) {
                    foreach (MonSVar m in _listMonsCurrentCall) {
                        m.MonitoringExpression.State = VarRefState.DEVICENOTCAPABLE;
                    }
                    ISafetyApplicationObject so = CommHelper.GetSafetyAppObject(_guidSafetyApplicationObject);
                    so.UpdateMonitoredValues(0);
                } else if (exc is SrtsServiceFailedException) {
                    SrtsServiceFailedException rexc = (SrtsServiceFailedException)exc;
                    switch (rexc.ReplyCode) {

                        case (ushort)SrProtocolDefinition.ReplyValues.FAIL_RTS_INAPPROPRIATE:
                            ErrorLogoutAndDisconnect();
                            break;

                        case (ushort)SrProtocolDefinition.ReplyValues.FAIL_NOT_LOGGED_IN:
                            foreach (MonSVar m in _listMonsCurrentCall) {
                                m.MonitoringExpression.State = VarRefState.DEVICENOTCAPABLE;
                            }
                            ISafetyApplicationObject so = CommHelper.GetSafetyAppObject(_guidSafetyApplicationObject);
                            so.UpdateMonitoredValues(0);
                            break;

                        default:
                            System.Diagnostics.Debug.WriteLine(exc);
                            break;
                    }
                }

                ResetCall(ref _monitoringAsyncResult);
            }
        }

        /// <summary>
        /// Sends one flow request per tick for the POU instance in the front editor. The stall
        /// check runs and the sequence time is stamped even while flow is disabled. The current
        /// list, the binary instance path and the network range are rebuilt only when the registry
        /// changed or another instance came to the front. An empty list returns before the dirty
        /// flag is cleared, so the rebuild repeats on each tick until something matches. Example:
        /// expressions in networks 3, 7 and 5 sort to 3, 5, 7 and give the requested range 3 to 7.
        /// </summary>
        private void BackgroundAsyncFlow() {

            if (_flowAsyncResult != null) {
                if (DateTime.Now - _timer.FlowSequenceBeginTime < LocalTimer.MAXIMUM_MONITORING_SEQUENCE)
                    return;
                ResetCall(ref _flowAsyncResult);

            }

            _timer.FlowSequenceBeginTime = DateTime.Now;

            if (!_bFlowControlEnabled)
                return;

            string stCurrentPouInstPathOrName = GetPOUEditorToFlow();

            // Switching editors forces a rebuild, because the current list holds only the
            // expressions of the instance being flowed.
            if (_bFlowCurrentCallIsOutOfDate || stCurrentPouInstPathOrName != _stLastFlowedPouInst) {

                _stLastFlowedPouInst = stCurrentPouInstPathOrName;

                // update _listFlowCurrentPouSortedByNwIx depending on PouEditor and _listFlowUptodateList
                UpdateCurrentCallFlowList(stCurrentPouInstPathOrName);

                // nothing to be done
                if (_listFlowCurrentPouSortedByNwIx.Count == 0)
                    return;

                // The binary instance path and the network range are recomputed only here, so
                // unchanged ticks send the same request again.
                _aiFlowedCurrentPOUInst = GetBinaryInstPath(stCurrentPouInstPathOrName);
                _iFlowCurrentFirstNetworkNumber = _listFlowCurrentPouSortedByNwIx[0].NetworkIndex;
                _iFlowCurrentLastNetworkNumber = _listFlowCurrentPouSortedByNwIx[_listFlowCurrentPouSortedByNwIx.Count - 1].NetworkIndex;


                _bFlowCurrentCallIsOutOfDate = false;
            }

            Guid codeTimeStamp, dataTimeStamp;

            ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetDownloadIds(ApplicationGuid, out dataTimeStamp, out codeTimeStamp);
            ApplicationMonitoringService monitoringSrv = new ApplicationMonitoringService(MyFixOnlineDevice);
            try {
                // combines the variables to be requested
                monitoringSrv.FlowVariablesReadRequest(_aiFlowedCurrentPOUInst, _iFlowCurrentFirstNetworkNumber, _iFlowCurrentLastNetworkNumber);

                System.Diagnostics.Debug.Assert(_flowAsyncResult == null);

                _flowAsyncResult = monitoringSrv.AsyncSend(new AsyncCallback(IncrementalFlowCallback));

                if (_flowAsyncResult != null && _flowAsyncResult.CompletedSynchronously)
                    IncrementalFlowCallback(_flowAsyncResult);

            } catch (Exception e) {
                System.Diagnostics.Debug.WriteLine(e.Message + " " + e.StackTrace);
                if (e is DeviceNotConnectedException) {
                    ResetCall(ref _flowAsyncResult);
                    ErrorLogoutAndDisconnect();
                    SosMessageService.ShowMessage(string.Empty, e.Message, "OnlineApp_DeviceNotConnected",
                                                                        Severity.Error, PromptChoice.OK, true);

                } else if (e is DeviceConnectFailedException) {
                    ResetCall(ref _flowAsyncResult);
                    ErrorLogoutAndDisconnect();
                    throw new DeviceConnectFailedException(PELTELOR.ElreVia.SafetyOnline.SK1.ResourcesSK1.FeedbackErrConnection);
                } else {
                    throw e;
                }
            }
        }
        /// <summary>
        /// Update the content of _listFlowCurrentPouSortedByNwIx depending on PouEditor and the member _listFlowUptodateList.
        /// - Shows State REQUESTED for each IMonitoringExpression in _listFlowUptodateList.
        /// - Removes tag Reached from each IMonitoringExpression in _listFlowUptodateList.
        /// - Each FlowVar of _listFlowUptodateList that comprises the current POU in its InstPath is appended to _listFlowCurrentPouSortedByNwIx.
        /// - _listFlowCurrentPouSortedByNwIx is sorted by NetworkIndex.
        /// </summary>
        /// <param name="stPouInst">POU instance</param>
        private void UpdateCurrentCallFlowList(string stPouInst) {

            // Every registered expression is reset, including those of other POU instances, so
            // expressions outside the shown instance do not keep old flow results. Matching
            // compares the stored normalized path with the editor path case-insensitively, so
            // App.prg and APP.PRG select the same expressions. An empty editor path returns after
            // the reset and leaves the current list empty.
            _listFlowCurrentPouSortedByNwIx.Clear();

            if (_listFlowUptodateList.Count == 0)
                return;

            // show state of all in _listFlowUptodateList as REQUESTED 
            //   and remove tag Reached

            for (int ii = 0; ii < _listFlowUptodateList.Count; ii++) {
                _listFlowUptodateList[ii].MonitoringExpression.State = VarRefState.REQUESTED;
                // Both the flow reference and the expression carry a Reached flag. Both are
                // cleared, so a later flow reply has to set them again.
                if (_listFlowUptodateList[ii].MonitoringExpression.VarRef is IFlowVarRef)
                    ((IFlowVarRef)_listFlowUptodateList[ii].MonitoringExpression.VarRef).Reached = false;
                if (_listFlowUptodateList[ii].MonitoringExpression != null)
                    ((IMonitoringExpression2)_listFlowUptodateList[ii].MonitoringExpression).Reached = false;
            }

            if (stPouInst == string.Empty)
                return;

            for (int ii = 0; ii < _listFlowUptodateList.Count; ii++) {
                if ((_listFlowUptodateList[ii].InstPath).ToLowerInvariant() == stPouInst.ToLowerInvariant()) {
                    _listFlowCurrentPouSortedByNwIx.Add(_listFlowUptodateList[ii]);
                }
            }

            // Sorting lets BackgroundAsyncFlow take the requested network range from the first and
            // last entries.
            _listFlowCurrentPouSortedByNwIx.Sort(CompareByNwIx);

        }

        /// <summary>
        /// Orders by network index only. List.Sort is not stable, so entries in the same network
        /// may end up in any order.
        /// </summary>
        private static int CompareByNwIx(FlowVar x, FlowVar y) {
            return x.NetworkIndex.CompareTo(y.NetworkIndex);
        }

        /// <summary>
        /// Returns the normalized instance path of the front editor when it is a safety POU editor
        /// with an online mode. Any other editor gives an empty string, which leaves the current
        /// flow list empty and so sends no flow request.
        /// </summary>
        private string GetPOUEditorToFlow() {
            IEditorView focusedDocumentView = (IEditorView)APEnvironment.Engine.Frame.EditorViewInFront;

            if (focusedDocumentView is ISafetyPOUEditorExtension) {
                IHasOnlineMode iHasOnlineMode = focusedDocumentView as IHasOnlineMode;
                if (iHasOnlineMode != null) {
                    return NormalizeInstPath(iHasOnlineMode.OnlineState.InstancePath);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Cuts an instance path so that it starts at the first case-insensitive occurrence of the
        /// safety application's name in the primary project, keeping the original casing. With the
        /// application name SafeApp, Dev.SafeApp.Prg becomes SafeApp.Prg. An empty string comes
        /// back when the name does not occur in the path, or when it cannot be read, because
        /// exceptions during the project lookup are swallowed.
        /// </summary>
        private string NormalizeInstPath(string stInstPath) {

            string stRes = string.Empty;
            string stAppName = string.Empty;

            try {
                int nPrj = CommHelper.GetPrimaryProjectHandle();

                if (APEnvironment.ObjectMgr.ExistsObject(nPrj, this._guidSafetyApplicationObject)) {
                    // static application object        
                    IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nPrj, this._guidSafetyApplicationObject);
                    stAppName = mo.Name.ToLowerInvariant();
                }
            } catch {
            }

            if (stAppName != string.Empty && stInstPath.ToLowerInvariant().Contains(stAppName))
                stRes = stInstPath.Substring(stInstPath.ToLowerInvariant().IndexOf(stAppName));

            return stRes;
        }

        /// <summary>
        /// Completes a flow read. After the stale and connection checks, a FAIL_NOT_SUPPORTED reply
        /// becomes UnknownCommandException. The runtime-inappropriate and not-connected codes are
        /// treated as a lost connection. A valid reply is parsed into per-network data, applied by
        /// SetFlowValues, and then the application object is asked to refresh its flow values. The
        /// finally block passes the stored request to ResetCall on every path through the try,
        /// including the early returns.
        /// </summary>
        private void IncrementalFlowCallback(IAsyncResult asyncResult) {
            if (asyncResult != _flowAsyncResult) {
                // e.g. after shutdown, event wrongly occurs
                return;
            }
            string stCodeFile = string.Empty;

            System.Diagnostics.Debug.Assert(MyFixOnlineDevice != null);
            if (!MyFixOnlineDevice.IsConnected) {
                ResetCall(ref _flowAsyncResult);
                return;
            }

            try {
                ApplicationMonitoringService mon = _flowAsyncResult.AsyncState as ApplicationMonitoringService;
                if (mon == null) {
                    return;
                }
                SosSrtsReply srReply = null;
                SrtsFrameError error = SrtsFrameError.NO_ERROR;
                mon.EndExecute(ref _flowAsyncResult, out srReply, out error);
                if (srReply == null || error != SrtsFrameError.NO_ERROR) {
                    return;
                }
                if (srReply.ReplyCode == (ushort)SrProtocolDefinition.ReplyValues.FAIL_NOT_SUPPORTED) {
                    throw new UnknownCommandException(Strings.CmdFlowControlNotSupported, false);
                }
                
                if (srReply.ReplyCode == (ushort)SrProtocolDefinition.ReplyValues.FAIL_RTS_INAPPROPRIATE || 
                    srReply.ReplyCode == (uint)SrProtocolDefinition.ReplyValues.FAIL_DEV_NOT_CONNECTED ) {						
                    throw new DeviceNotConnectedException(PELTELOR.ElreVia.SafetyOnline.SK1.ResourcesSK1.FeedbackErrConnection);
                }


                List<FlowedNetwork> listFlowedNetworks;
                mon.ParseFlowValues(srReply, out listFlowedNetworks);
                
			    
                SetFlowValues(listFlowedNetworks);

                // signal unchanged variables (alt: track variables, make a copy of those that reached and invoke
                // event)
                ISafetyApplicationObject3 so3 = CommHelper.GetSafetyAppObject(_guidSafetyApplicationObject) as ISafetyApplicationObject3;
                if (so3 != null) {
                    so3.UpdateFlowValues();
                }
                
            } catch (Exception exc) {
                System.Diagnostics.Debug.WriteLine(exc.Message + " " + exc.StackTrace);

                if (exc is DeviceNotConnectedException) {
                    ErrorLogoutAndDisconnect();
                    if (!Helper.CheckIfCallingPluginIsTestManager()) {
                    	SosMessageService.ShowMessage(_onldevice.GetNodeName(true),
                                                ResourcesSK1.FeedbackErrConnection, "MonitoringCallback_ConnectionAborted",
                                                Severity.Error, PromptChoice.OK, true);
                    }
                } else if (exc is DeviceConnectFailedException) {
                    ErrorLogoutAndDisconnect();
                    throw new DeviceConnectFailedException(PELTELOR.ElreVia.SafetyOnline.SK1.ResourcesSK1.FeedbackErrConnection);
                } else if (exc is ArgumentException || exc is SrtsCommunicationException) {
                    foreach (FlowVar m in _listFlowCurrentPouSortedByNwIx) {
                        m.MonitoringExpression.State = VarRefState.DEVICENOTCAPABLE;
                    }
                    ISafetyApplicationObject3 so3 = CommHelper.GetSafetyAppObject(_guidSafetyApplicationObject) as ISafetyApplicationObject3;
                    if (so3 != null) {
                        so3.UpdateFlowValues();
                    }
                } else if (exc is SrtsServiceFailedException) {
                    SrtsServiceFailedException rexc = (SrtsServiceFailedException)exc;
                    switch (rexc.ReplyCode) {

                        case (ushort)SrProtocolDefinition.ReplyValues.FAIL_RTS_INAPPROPRIATE:
                            ErrorLogoutAndDisconnect();
                            break;

                        case (ushort)SrProtocolDefinition.ReplyValues.FAIL_NOT_LOGGED_IN:
                            foreach (FlowVar m in _listFlowCurrentPouSortedByNwIx) {
                                m.MonitoringExpression.State = VarRefState.DEVICENOTCAPABLE;
                            }
                            ISafetyApplicationObject3 so3 = CommHelper.GetSafetyAppObject(_guidSafetyApplicationObject) as ISafetyApplicationObject3;
                            if (so3 != null) {
                                so3.UpdateFlowValues();
                            }
                            break;

                        default:
                            System.Diagnostics.Debug.WriteLine(exc);
                            break;
                    }
                } else if (exc is UnknownCommandException) {
                    // Flow is switched off on the application that CommHelper reports as active.
                    // The warning is stored only if that application still had flow enabled, so
                    // repeated unsupported replies add it once per enable.
                    IOnlineApplication13 iApp = CommHelper.GetActiveSafetyOnlineApp();
                    if (iApp != null && iApp.FlowControlEnabled) {
                        iApp.FlowControlEnabled = false;
                        APEnvironment.MessageStorage.AddMessage(_safetyOnlineMessCategory,
                                                                new SafetyOnlineMessage(Strings.CmdFlowControlNotSupported, Severity.Warning));
                    }
                }

            } finally {
                ResetCall(ref _flowAsyncResult);
            }
        }

        /// <summary>
        /// First clears the flow tag, sets REQUESTED and clears both Reached flags on every entry
        /// of the current list, so networks missing from the reply show as not reached. Each entry
        /// is then matched against the reply by network index. It becomes VALID with a raw value, a
        /// decoded FlowTag and Reached set only if its network ran, its CallIndex lies inside that
        /// network's flowed values, and its type size is 1 to 4 bytes and equal to its address
        /// size.
        /// </summary>
        private void SetFlowValues(List<FlowedNetwork> listFlowedNetworks) {

            foreach (FlowVar m in _listFlowCurrentPouSortedByNwIx) {
                m.MonitoringExpression.SetMonitoringExpressionTag(AppCommon.FLOWVALUETAG, null);
                m.MonitoringExpression.State = VarRefState.REQUESTED; // default
                if (m.MonitoringExpression.VarRef is IFlowVarRef)
                    ((IFlowVarRef)m.MonitoringExpression.VarRef).Reached = false;
                if (m.MonitoringExpression != null) {
                    ((IMonitoringExpression2)m.MonitoringExpression).Reached = false;
                }
            }


            if (listFlowedNetworks.Count == 0) {
                return;
            }

            foreach (FlowVar fvar in _listFlowCurrentPouSortedByNwIx) {
                int ix = -1;
                // The reply's first network is taken as its lowest index, so entries in earlier
                // networks are skipped without searching.
                if (fvar.NetworkIndex < listFlowedNetworks[0].FlowedNetworkIndex)
                    continue; // no update
                for (int ii = 0; ii < listFlowedNetworks.Count; ii++) {
                    if (fvar.NetworkIndex == listFlowedNetworks[ii].FlowedNetworkIndex) {
                        ix = ii;
                        break;
                    }

                }

                if (ix == -1)
                    continue;

                uint uiSize = Helper.GetMonitoringTypeSize(fvar.MonitoringExpression.VarRef.WatchExpression.Type);
                // Sizes of 0 or above 4 bytes are not decoded; an entry with an 8-byte type, for
                // example, stays REQUESTED.
                if (uiSize == 0 || uiSize > sizeof(uint))
                    continue;

                if (fvar.MonitoringExpression.VarRef.AddressInfo == null ||
                    fvar.MonitoringExpression.VarRef.AddressInfo.Size != uiSize)
                    continue;

                // A network that the runtime reports as not executed leaves its entries REQUESTED
                // and not reached.
                if (listFlowedNetworks[ix].NetworkExecuted) {

                    // A CallIndex past the end of the network's flowed values leaves the entry
                    // REQUESTED.
                    if (fvar.CallIndex < listFlowedNetworks[ix].FlowedVars.Count) {
                        fvar.MonitoringExpression.State = VarRefState.VALID;
                        fvar.MonitoringExpression.RawValue = listFlowedNetworks[ix].FlowedVars[fvar.CallIndex].GetRawValue(uiSize);

                        object oValue = GetFlowValue(listFlowedNetworks[ix].FlowedVars[fvar.CallIndex].GetRawValue(uiSize),
                                      Helper.GetMonitoringType(fvar.MonitoringExpression.VarRef.WatchExpression.Type),
                                      Helper.GetMonitoringBitSize(fvar.MonitoringExpression.VarRef.WatchExpression.Type));
                        fvar.MonitoringExpression.SetMonitoringExpressionTag(AppCommon.MONITORINGVALUETAG, null); // remove MonitoringValueTag to assure updateMonitoringExpression
                        fvar.MonitoringExpression.SetMonitoringExpressionTag(AppCommon.FLOWVALUETAG, new FlowTag(oValue));
                        if (fvar.MonitoringExpression.VarRef is IFlowVarRef) {
                            ((IFlowVarRef)fvar.MonitoringExpression.VarRef).Reached = true;
                        }

                        if (fvar.MonitoringExpression != null) {
                            ((IMonitoringExpression2)fvar.MonitoringExpression).Reached = true;
                        }

                    }
                }
            }

        }

        /// <summary>
        /// Decodes little-endian raw bytes by monitoring type and checks both the byte count and
        /// the bit size. BOOL needs 1 byte and 1 bit and is true for any nonzero byte; INT and WORD
        /// need 2 bytes; DINT, DWORD and TIME need 4. Example: the bytes 0x34, 0x12 give 0x1234,
        /// which is 4660, and the bytes 0xFF, 0xFF give -1 as INT but 65535 as WORD. A length or
        /// bit-size mismatch, or any other type, returns null. TIME comes back as ulong.
        /// </summary>
        private static object GetFlowValue(byte[] raw, uint uiMonitoringDataType, int nBits) {

            MonitoringDataType dataType = (MonitoringDataType)uiMonitoringDataType;
            
            object oValue = null;

            switch (dataType) {
                case MonitoringDataType.BOOL:
                    if (raw.Length == 1 && nBits == 1) {
                        bool bTruth = false;
                        if (raw[0] == 0){
                            bTruth = false;
                        } else {
                            bTruth = true;
                        }
                        oValue = bTruth;
                    }
                    break;

                case MonitoringDataType.INT:
                    if (raw.Length == 2 && nBits == 16) {
                        oValue = (short)(raw[0] | (raw[1] << 8));
                    }
                    break;

                case MonitoringDataType.DINT:
                    if (raw.Length == 4 && nBits == 32) {
                        int iVal = 0;
                        for (int ii = 0; ii < (sizeof(int))     // sizeof(DINT)
                            ; ii++) {
                            // The last byte is shifted by 24 into the sign bit, so four 0xFF bytes
                            // give -1.
                            iVal |= raw[ii] << (8 * ii);
                        }
                        oValue = iVal;
                    }
                    break;

                case MonitoringDataType.WORD:
                    if (raw.Length == 2 && nBits == 16) {
                        oValue = (ushort)(raw[0] | (raw[1] << 8));
                    }
                    break;

                case MonitoringDataType.BYTE:
                    if (raw.Length == 1 && nBits == 8) {
                        oValue = (byte)(raw[0]);
                    }
                    break;

                case MonitoringDataType.DWORD:
                    if (raw.Length == 4 && nBits == 32) {
                        uint uiVal = 0;
                        for (int ii = 0; ii < (sizeof(uint))    //sizeof(DWORD)
                            ; ii++) {
                            // The int shift result is cast to uint before the OR, so 0xFF shifted
                            // by 24 sets the top bit and yields 0xFF000000.
                            uiVal |= (uint)(raw[ii] << (8 * ii));
                        }
                        oValue = uiVal;
                    }
                    break;

                case MonitoringDataType.TIME:
                    if (raw.Length == 4 && nBits == 32) {
                        ulong ulVal = 0;
                        for (int ii = 0; ii < (sizeof(uint)) // sizeof(TIME)
                            ; ii++) {
                            ulVal |= (uint)(raw[ii] << (8 * ii));
                        }
                        oValue = ulVal;
                    }
                    break;

                default:
                    break;
            }

            return oValue;

        }

        #endregion Application Driven

        #region User Driven

        #region Online State

        /// <summary>
        /// Setting these raw states raises no event.
        /// </summary>
        internal SrtsOnlineDeviceState SafetyOnlineDeviceState {
            get {
                return _onlineDeviceState;
            }
            set {
                _onlineDeviceState = value;
            }
        }

        internal SrtsOnlineApplicationState SafetyOnlineAppState {
            get {
                return _onlineAppState;
            }
            set {
                _onlineAppState = value;
            }
        }

        internal string OperatingModeInfo {
            get {
                return _stOperatingModeInfo;
            }
        }

        /// <summary>
        /// True until a status reply says otherwise. EnsureDebugMode uses it to skip the
        /// authentication prompt.
        /// </summary>
        public bool IsDebugMode {
            get {
                return _bIsDebugMode;
            }
        }

        public bool IsTeleMode {
            get {
                return _bIsTeleMode;
            }
        }

        /// <summary>
        /// Can be set from outside, but the next status reply overwrites it.
        /// </summary>
        public bool IsDebugBootApplication {
            get {
                return _bIsbDebugBootApplication;
            }
            set {
                _bIsbDebugBootApplication = value;
            }
        }
        #endregion OnlineState
        #endregion User Driven

        #region Not Supported Properties & Methods
        /// <summary>
        /// Only the synchronous Login is available. The asynchronous pair throws
        /// NotImplementedException.
        /// </summary>
        public IAsyncResult BeginLogin(AsyncCallback callback, object state) {
            throw new NotImplementedException("Async login: Will be implemented soon...");
        }

        public void EndLogin(IAsyncResult asyncResult) {
            throw new NotImplementedException("Async login: Will be implemented soon...");
        }
        #endregion Not Supported Properties & Methods
        #endregion

        #region IOnlineApplication4/13 Members

        #region Login
        
        /// <summary>
        /// Converted states exposed to the environment. UpdateAppStatus sets them, and DoAppLogout
        /// returns them to undefined.
        /// </summary>
        ApplicationState _appState = ApplicationState.APPLICATIONSTATE_UNDEFINED;
        OperatingState _opState = OperatingState.OPERATINGSTATE_UNDEFINED;

        public ApplicationState ApplicationState {
            get {
                return _appState;
            }
        }

        public OperatingState OperatingState {
            get {
                return _opState;
            }
        }

        /// <summary>
        /// Runs the login in order: BeforeLogin prepares the code and connects, ExecuteLogin
        /// confirms with the user and logs in on the runtime, SetAppLogin marks the session valid,
        /// and a first blocking status update sets the logger baseline. Then an optional boot
        /// application is begun, a download runs if confirmation asked for one (otherwise
        /// monitoring restarts directly), the online UI is told about the login, and the boot
        /// application is finished last. Each failure after the runtime login logs out, and several
        /// also release the connection share.
        /// </summary>
        public bool Login(bool bTest) {
            Dictionary<int, byte[]> dictCode = null;

            string stErrorMessage = null;

            if (!BeforeLogin(this, out dictCode, out stErrorMessage)) {
                return false;
            }

            System.Diagnostics.Debug.Assert(dictCode != null);

            System.Diagnostics.Debug.Assert(MyFixOnlineDevice.IsConnected);

            bool bApplicationDownload = false;
            bool bDoBootApplication = false;

            if (!ExecuteLogin(this, ref dictCode, out bApplicationDownload, out bDoBootApplication)) {
                return false;
            }

            // The session becomes valid only after the runtime login succeeded, because
            // IsLoggedIn, and with it every command check, depends on it.
            SetAppLogin();

            CommHelper.StartOnlineCall("Command Login: service appstate");
            try {
                // With bInit true, the logger handles from this reply become the baseline.
                UpdateAppStatus(null, null, true);
            } catch (Exception exc) {
                System.Diagnostics.Debug.WriteLine(exc.Message + " " + exc.StackTrace);
                DoAppLogout(false);
                MyFixOnlineDevice.SharedDisconnect(this);
                throw exc;
            }

            
            CommHelper.CompletedOnlineCall("Command Login: service appstate");

            CreateBootapplication createBA = null;

            // The boot application is begun before any download and finished only after the UI
            // login. A false result, or a true out value, from BeginCreateBootapplication ends the
            // login with logout and disconnect.
            if (bDoBootApplication) {
				try{
	                createBA = new CreateBootapplication(MyFixOnlineDevice, _guidSafetyApplicationObject, dictCode, false);
	
	                bool bUserClickedOk = true;
	                bool bl = createBA.BeginCreateBootapplication(out bUserClickedOk);
	                if (!bl || bUserClickedOk) {
	                    createBA = null;
	
	                    DoAppLogout(false);
	                    MyFixOnlineDevice.SharedDisconnect(this);
	                    return false;
	                }
				} catch (Exception exc) {
                    // A boot application that was already begun is ended before the exception is
                    // passed on.
                    if (createBA != null) {
                        createBA.EndCreateBootapplication();
                    }

                    System.Diagnostics.Debug.WriteLine(exc.Message + " " + exc.StackTrace);
                    DoAppLogout(false);
                    MyFixOnlineDevice.SharedDisconnect(this);
                    throw exc;
                }
            }

            // With a download, ExecuteDownlaod restarts monitoring itself; without one, the timer
            // is told about the fresh login here.
            if (bApplicationDownload) {
                if (!ExecuteDownlaod(dictCode)) {
                    if (createBA != null) {
                        createBA.EndCreateBootapplication();
                    }
                    DoAppLogout(false);
                    MyFixOnlineDevice.SharedDisconnect(this);
                    return false;
                }
            } else {  
                    try {
                        // exception within JustLoggedIn needs to be cleaned up before
                        _timer.JustLoggedIn(_listMonsUptodateList);
                    } catch {
                        if (createBA != null) {
                        	createBA.EndCreateBootapplication();
                        }
                        DoAppLogout(false);
                        throw new SrtsOnlineException("Monitoring not possible, exception within timer");
                    }
            }

            // A missing UI service of the expected type aborts with a runtime logout but does not
            // release the connection share.
            IOnlineUIServices3 oUiView = APEnvironment.OnlineUIServicesOrNull;


            if (oUiView == null) {
                if (createBA != null) {
                    createBA.EndCreateBootapplication();
                }
                DoAppLogout(false);
                throw new SrtsOnlineException("OnlineUIManager not of type IOnlineUIServices3");
            }

            oUiView.Login(ApplicationGuid);

            if (bDoBootApplication && createBA != null) {
                try {
                    // Errors while finishing the boot application are only traced, and the login
                    // still reports success.
                    createBA.DoCreateBootapplication();
                } catch (Exception exc) {
                    System.Diagnostics.Debug.WriteLine(exc.Message + " " + exc.StackTrace);
                }
            }
            return true;
        }

        /// <summary>
        /// Looks for compiler messages of severity Error, and only when there are none, for
        /// FatalError. Any message found counts as a failed build. Without a compiler message
        /// category, no errors are reported.
        /// </summary>
        private static bool CheckNoStdBuildErrors() {
            IMessageCategory category = APEnvironment.TryCreateCompilerMessageCategory();
            IMessage[] messages = null;

            if (category != null) {
                messages = APEnvironment.MessageStorage.GetMessages(category, Severity.Error);
                if (messages == null || messages.Length == 0) {
                    messages = APEnvironment.MessageStorage.GetMessages(category, Severity.FatalError);
                }
            }

            if (messages != null && messages.Length != 0) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Performs all tasks necessary before login.
        /// Note: Exceptions are also thrown within the ApplicationObjects
        /// </summary>
        /// <param name="objConnectOwner">Login owner</param>
        /// <param name="dictAppCode">Dictionary of application code (read from ApplicationObject)</param>
        /// <param name="stErrorMessage">OUT: Failure reason</param>
        /// <returns>TRUE - Login allowed / FALSE - Login failed</returns>
        internal bool BeforeLogin(object objConnectOwner, out Dictionary<int, byte[]> dictAppCode, out string stErrorMessage) {
            // When the device is not yet connected, a connect followed by a disconnect checks that
            // it is reachable before any code generation starts. A BeforeApplicationLogin
            // subscriber can stop the login by placing an exception in the event arguments, which
            // is thrown here. Code is generated only if the language model is not up to date. A
            // failed generation, or any compiler error, clears the download context and aborts
            // with a message. Once the shared connection has been taken, later failures return
            // with dictAppCode null.
            dictAppCode = null;
            stErrorMessage = null;
            System.Diagnostics.Debug.Assert(MyFixOnlineDevice != null);
            SafetyOnlineDevice onyx = MyFixOnlineDevice;

            System.Diagnostics.Debug.Assert(onyx != null);
            if (!onyx.IsConnected) {
                // DeviceCheck
                onyx.DoOnlDevConnect();
                onyx.DoOnlDevDisconnect();
            }

            if (BeforeApplicationLogin != null) {
                OnlineCancelEventArgs eventargs = new OnlineCancelEventArgs(ApplicationGuid);
                BeforeApplicationLogin(this, eventargs);
                if (eventargs.Exception != null)
                    throw eventargs.Exception;
            }

            bool bCleanLM;
            if (!((ILanguageModelManager21)APEnvironment.LanguageModelMgr).IsUpToDate(ApplicationGuid, out bCleanLM)) {
                CommHelper.StartOnlineCall("Command Login: call LanguageModelManager");
                bool bResult = false;
                try {
					((ILanguageModelManager21)APEnvironment.LanguageModelMgr).ClearDownloadContext(ApplicationGuid);
                    bResult = APEnvironment.LanguageModelMgr.GenerateCode(ApplicationGuid, false, false);
                    // check for compiler errors
					bResult = bResult && CheckNoStdBuildErrors();
                } finally {
                    CommHelper.CompletedOnlineCall("Command Login: call LanguageModelManager");
                }

                if (!bResult) {
					((ILanguageModelManager21)APEnvironment.LanguageModelMgr).ClearDownloadContext(ApplicationGuid);
                    stErrorMessage = ResourcesSK1.FeedbackErrOnlineOperationAborted;
					SosMessageService.ShowMessage(MyFixOnlineDevice.GetNodeName(false),
						                         ResourcesSK1.FeedbackErrOnlineOperationAborted, "OnlineApplication_LoginFailedCompileError",
						                         Severity.Error, PromptChoice.OK, true);
                    return false;
                }

                try {
                    // Updating the download context can fail after a successful build. The login
                    // then aborts without a message.
                    APEnvironment.LanguageModelMgr.UpdateDownloadContextWithoutWriteContext(ApplicationGuid);
                } catch {
                    stErrorMessage = ResourcesSK1.FeedbackErrOnlineOperationAborted;
                    return false;
                }

            }

            CommHelper.StartOnlineCall("Command Login: call GetApplicationCode (includes SafetyChecker)");
            dictAppCode = GetApplicationCode();
            CommHelper.CompletedOnlineCall("Command Login: call GetApplicationCode (includes SafetyChecker)");
            
            try {
                MyFixOnlineDevice.SharedConnect(objConnectOwner);

            } catch (Exception e) {
                System.Diagnostics.Debug.WriteLine(e.Message + " " + e.StackTrace);
                stErrorMessage = Strings.ErrorConnectionPathOrConnectionConfirmationFailed;
                MyFixOnlineDevice.SharedDisconnect(objConnectOwner);

                if (!(e is DeviceConnectFailedException)) {
                	SosMessageService.ShowMessage(string.Empty, ResourcesSK1.FeedbackErrConnection, "OnlineApplication_ErrLogin",
                                                                         Severity.Error, PromptChoice.OK, true);
                }
                dictAppCode = null;
                return false;
            }

            if (!MyFixOnlineDevice.IsConnected) {
                stErrorMessage = Strings.ErrorConnectionPathOrConnectionConfirmationFailed;
                dictAppCode = null;
                return false;
            }

            // A device already in system error refuses the application login, so the connection
            // share is released at once.
            if (MyFixOnlineDevice.State.SrtsDeviceState == SrtsOnlineDeviceState.SYSTEMERROR) {
                MyFixOnlineDevice.SharedDisconnect(objConnectOwner);
                stErrorMessage = Strings.ErrorAppLoginSystemError;
                SosMessageService.ShowMessage(MyFixOnlineDevice.GetNodeName(true),
                                                Strings.ErrorAppLoginSystemError, "SafetyOnline_ErrorAppLoginWithSystemError",
                                                      Severity.Error, PromptChoice.OK, true);
                dictAppCode = null;
                return false;
            }

            // A tele access session may only attach to a device in state OPERATION_BA. Otherwise
            // the tele session is reset and the login refused.
            if (MyFixOnlineDevice.TeleAccessSession && MyFixOnlineDevice.State.SrtsDeviceState != SrtsOnlineDeviceState.OPERATION_BA) {
                stErrorMessage = Strings.ErrorTeleConnectNoAppOnDevice;
                SosMessageService.ShowMessage(MyFixOnlineDevice.GetNodeName(false),
                                                Strings.ErrorTeleConnectNoAppOnDevice, "OnlineApplicationLogin_ErrorTeleConnectNoAppOnDevice",
                                                Severity.Error, PromptChoice.OK, true);
                MyFixOnlineDevice.ResetTeleAccessSession();

                MyFixOnlineDevice.SharedDisconnect(objConnectOwner);
                dictAppCode = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs the user confirmation, asks for credentials when a download is needed and none are
        /// stored, then logs in on the runtime. An exception from these steps calls
        /// EndApplicationLogin and is rethrown. AfterApplicationLogin is raised here only when the
        /// runtime login succeeded; by then UserConfirmationLogin has already raised it once.
        /// </summary>
        private bool ExecuteLogin(object objConnectOwner, ref Dictionary<int, byte[]> dictCode,
                                  out bool bDoDownload, out  bool bDoCreateBootApp) {
            bDoDownload = false;
            bDoCreateBootApp = false;
            bool bUserCancel = false;
            bool bCommunicated = false;
            string stError;

            try {


                // Consistency checks, confirmations etc.
                if (UserConfirmationLogin(objConnectOwner, ref dictCode, out bUserCancel, out bDoDownload, out bDoCreateBootApp, out stError)) {

                    if (bDoDownload && MyFixOnlineDevice.GetAuthentication() == null) {
                        // if no authentication available request for user
                        try {
                            // Cancelling the credential prompt ends the login bookkeeping,
                            // releases the connection and reports failure without an error
                            // message.
                            MyFixOnlineDevice.GetUserAuthentication();
                        } catch {
                            SosApplicationLogin.EndApplicationLogin(DeviceGuid);
                            MyFixOnlineDevice.SharedDisconnect(objConnectOwner);
                            return false;
                        }
                    }

                    bCommunicated = ExecuteLoginOnSrts(objConnectOwner, false, out stError);
                }
            } catch (Exception) {
                SosApplicationLogin.EndApplicationLogin(DeviceGuid);
                throw;
            }

            if (bCommunicated && AfterApplicationLogin != null) {
                OnlineEventArgs eventargs = new OnlineEventArgs(ApplicationGuid);
                AfterApplicationLogin(this, eventargs);
            }
            return bCommunicated;
        }

        /// <summary>
        /// Marks the application session valid, which together with a live connection makes
        /// IsLoggedIn true, and clears the stored download CRC.
        /// </summary>
        internal void SetAppLogin() {
            // no reusage after crc check failed at startup
            _appSession = AppSession.VALID_APPSESSION;

            _uiLastDownloadCRC32 = 0;
        }


        // bUserCancel and bDoDownload are OUT,
        // because the login (without peviously leaving the app) can or cannot
        // trigger a download
        internal bool UserConfirmationLogin(object objConnectOwner, ref Dictionary<int, byte[]> dictCode,
                                            out bool bUserCancel, out bool bDoDownload,
                                            out bool bDoCreateBootApp,
                                            out string stErrorMessage) {
            // SosApplicationLogin compares the device with the code dictionary and asks the user;
            // its out values decide whether Login downloads and whether it creates a boot
            // application. A device in OPERATION_BA must first deliver its application list, and a
            // failure there disconnects and is rethrown. A user cancel, or a download requested
            // during a tele access session, ends the login bookkeeping, disconnects and returns
            // false. ArgumentException and SrtsOnlineException become a message and false; other
            // exceptions are rethrown after the same cleanup.
            bUserCancel = false;
            bDoDownload = false;
            bDoCreateBootApp = false;
            stErrorMessage = null;

            if (!MyFixOnlineDevice.IsConnected) {
                stErrorMessage = ResourcesSK1.FeedbackErrConnection;
                return false;
            }
            // Release bootapplicationparameter, auto close all editors,...
            SosApplicationLogin.BeforeApplicationLogin();
            // Get app-list if in BA.
            if (MyFixOnlineDevice.State.SrtsDeviceState == SrtsOnlineDeviceState.OPERATION_BA) {
                try {
                    byte[] applist, appinfos;
                    MyFixOnlineDevice.GetAppListAndInfo(out applist, out appinfos);
                } catch {
                    MyFixOnlineDevice.SharedDisconnect(objConnectOwner);
                    SosApplicationLogin.EndApplicationLogin(DeviceGuid);
                    throw;
                }
            }

            string stAppName = ((this.ApplicationObject as IOnlineApplicationObject2).ApplicationName);

            try {
				// A registered test data manipulator can alter the code dictionary before it is
				// checked.
				if (SrtsTestHelper.DataManipulationManager != null) {
					SrtsTestHelper.DataManipulationManager.ManipulateIncomingObject(dictCode, "dictCode");
				}

                if (!SosApplicationLogin.ApplicationLogin(DeviceGuid, MyFixOnlineDevice.GetNodeName(false), dictCode, out bDoDownload, out bDoCreateBootApp)) {
                    bUserCancel = true;
                    // do not change (old) downloadinfo and bootinfo
                    SosApplicationLogin.EndApplicationLogin(DeviceGuid);
                    MyFixOnlineDevice.SharedDisconnect(objConnectOwner);
                    return false;
                }
                if (bDoDownload && MyFixOnlineDevice.TeleAccessSession) {
                    stErrorMessage = Strings.ErrorTeleConnectAppDownload;
                    SosMessageService.ShowMessage(MyFixOnlineDevice.GetNodeName(false),
                                                    Strings.ErrorTeleConnectAppDownload, "OnlineApplicationLogin_ErrorTeleAccessAppDownload,",
                                                    Severity.Error, PromptChoice.OK, true);
                    MyFixOnlineDevice.ResetTeleAccessSession();

                    SosApplicationLogin.EndApplicationLogin(DeviceGuid);
                    MyFixOnlineDevice.SharedDisconnect(objConnectOwner);
                    return false;
                }

            } catch (Exception exc) {
                System.Diagnostics.Debug.WriteLine(exc.Message + " " + exc.StackTrace);
                System.Diagnostics.Debug.Assert(MyFixOnlineDevice != null);
                SosApplicationLogin.EndApplicationLogin(DeviceGuid);
                MyFixOnlineDevice.SharedDisconnect(objConnectOwner);
                if (exc is ArgumentException || exc is SrtsOnlineException) {
                    SosMessageService.ShowMessage(MyFixOnlineDevice.GetNodeName(true),
                                                  ResourcesSK1.FeedbackErrOnlineOperationAborted, "SafetyOnlineException_LoginFailed",
                                                  Severity.Error, PromptChoice.OK, true);
                    stErrorMessage = ResourcesSK1.FeedbackErrOnlineOperationAborted;
                    return false;
                }
                throw;
            }

            // unique position for AfterApplicationLogin: the validation data is prepared for usage. 
            // Does not necessarily state that the login has actually occured.
            if (AfterApplicationLogin != null) {
                OnlineEventArgs eventargs = new OnlineEventArgs(ApplicationGuid);
                AfterApplicationLogin(this, eventargs);
            }

            return true;

        }
        /// <summary>
        /// Sends the blocking login request, marked as tele access when the device session is one.
        /// A rejected reply is reported either as a system-error refusal or as a general abort,
        /// unless bSuppressMessage is set, and objConnectOwner's connection share is released. On
        /// an exception, the error text is the abort message with the exception message appended
        /// when the two differ. ArgumentException and SrtsOnlineException return false; other
        /// exceptions are rethrown unless messages are suppressed. The finally block calls
        /// EndApplicationLogin in every case.
        /// </summary>
        internal bool ExecuteLoginOnSrts(object objConnectOwner, bool bSuppressMessage, out string stErrorMessage) {
            stErrorMessage = null;

            try {
                CommHelper.StartOnlineCall("Command Login: service login");
                SosSrtsReply srReply = null;
                bool bSystemError = false;
                SrtsFrameError error = SrtsFrameError.NO_ERROR;
                ApplicationMonitoringService svc = new ApplicationMonitoringService(MyFixOnlineDevice);
                svc.LoginRequest(MyFixOnlineDevice.TeleAccessSession);
                svc.SyncExecute(out srReply, out error);
                // message/feedback code for appstate will be set by UpdateAppState once. 
                // ApplicationSession is established now

                if (!svc.ParseAppLoginReply(srReply, out bSystemError) || error != SrtsFrameError.NO_ERROR) {

                    if (bSystemError) {
                        // Safety-Application-Login was rejected, because Device is in Error
                        stErrorMessage = Strings.ErrorAppLoginSystemError;
                        if (!bSuppressMessage) {
							SosMessageService.ShowMessage(MyFixOnlineDevice.GetNodeName(true),
								                                 Strings.ErrorAppLoginSystemError, "SafetyOnline_ErrorAppLoginWithSystemError",
								                                 Severity.Error, PromptChoice.OK, true);
                        }

                    } else {
                        stErrorMessage = ResourcesSK1.FeedbackErrOnlineOperationAborted;
                        if (!bSuppressMessage) {
                            SosMessageService.ShowMessage(MyFixOnlineDevice.GetNodeName(true),
                                                          ResourcesSK1.FeedbackErrOnlineOperationAborted,
                                                          "SafetyOnlineException_LoginFailed", Severity.Error, PromptChoice.OK, true);
                        }
                    }

                    System.Diagnostics.Debug.Assert(MyFixOnlineDevice != null);
                    MyFixOnlineDevice.SharedDisconnect(objConnectOwner);
                    return false;
                }

                CommHelper.CompletedOnlineCall("Command Login: service login");

            } catch (Exception exc) {
                System.Diagnostics.Debug.WriteLine(exc.Message + " " + exc.StackTrace);
                System.Diagnostics.Debug.Assert(MyFixOnlineDevice != null);
                MyFixOnlineDevice.SharedDisconnect(objConnectOwner);

                stErrorMessage = ResourcesSK1.FeedbackErrOnlineOperationAborted;
                if (exc.Message != null && exc.Message != stErrorMessage) {
                    stErrorMessage = stErrorMessage + exc.Message;
                }

                if (exc is ArgumentException || exc is SrtsOnlineException) {
                    if (!bSuppressMessage) {
                        SosMessageService.ShowMessage(MyFixOnlineDevice.GetNodeName(true),
                                                      ResourcesSK1.FeedbackErrOnlineOperationAborted,
                                                      "SafetyOnlineException_LoginFailed", Severity.Error, PromptChoice.OK, true);
                    }
                    return false;
                }
				if (bSuppressMessage) {
					return false;
				}
                throw;
            } finally {
                SosApplicationLogin.EndApplicationLogin(DeviceGuid);
            }
            return true;
        }

        /// <summary>
        /// Wraps SafetyAppDownload for Login; bReturnValue is true when the download aborted.
        /// Authentication failures return false, with a no-write-access message only for
        /// SrtsAuthenticationFailedException. Any other exception shows a general abort message.
        /// After the transfer the timer is told about the fresh login. An aborted download
        /// refreshes the status, shows a load error and returns false; a completed one raises
        /// AfterApplicationDownload2 and returns true.
        /// </summary>
        private bool ExecuteDownlaod(Dictionary<int, byte[]> dictCode) {
            bool bReturnValue = false;

            // Start appdownload if it is necessary.
            CommHelper.StartOnlineLengthyOperation("App download");

            try {
                bReturnValue = !SafetyAppDownload(dictCode);
            } catch (Exception ex) {                
                System.Diagnostics.Debug.WriteLine(ex.Message + " " + ex.StackTrace);
                if (ex is SrtsAuthenticationFailedException || ex is AuthenticationFailedException) {

                    if (ex is SrtsAuthenticationFailedException) {
                        SosMessageService.ShowMessage(MyFixOnlineDevice.GetNodeName(true),
                            ResourcesSK1.FeedbackErrNoWriteAccess, "OnlineCommands_MissingAuthWhileSettingPwd",
                            Severity.Error, PromptChoice.OK, true);
                    }

                    return false;
                }
                SosMessageService.ShowMessage(MyFixOnlineDevice.GetNodeName(true),
                                              ResourcesSK1.FeedbackErrOnlineOperationAborted, "SafetyOnlineException_DownloadFailed",
                                              Severity.Error, PromptChoice.OK, true);
                return false;
            }

            CommHelper.CompletedOnlineLengthyOperation("App download");
            
            try {
                _timer.JustLoggedIn(_listMonsUptodateList);
            } catch {
                throw new SrtsOnlineException("Monitoring not possible, exception within timer");
            }

            if (bReturnValue) {
                try {
                    UpdateAppStatus(null, null, false);
                    SosMessageService.ShowMessage(_onldevice.GetNodeName(false),
                        ResourcesSK1.DialogFeedbackLoadAppError, "SrtsDialogHelper_FeedbackDlError",
                        Severity.Error, PromptChoice.OK, true);

                } catch {
                }
                return false;
            } else {
                if (AfterApplicationDownload2 != null) {
                    OnlineEventArgs eventargs = new OnlineEventArgs(ApplicationGuid);
                    AfterApplicationDownload2(this, eventargs);
                }

            }
            return true;
        }
        #endregion Login

        #region Logout

        public IAsyncResult BeginLogout(AsyncCallback callback, object state) {
            throw new NotImplementedException("Async logout: Will be implemented soon...");
        }

        public void EndLogout(IAsyncResult asyncResult) {
        }

        /// <summary>
        /// Public logout, with the dialog and user feedback enabled.
        /// </summary>
        public void Logout() {
            Logout(false, false);
        }

        /// <summary>
        /// Flow is switched off first, so no flow values are drawn during logout. Without a
        /// connection or a session id, only the local state is cleared. In debug mode, when
        /// GetBAInfo reports an application name, the user may be asked whether to restart it after
        /// logout: Cancel aborts, Yes restarts. Credentials are requested if none are stored, and
        /// cancelling that prompt returns without logging out. With bSuppressLogoutDialog set,
        /// exceptions propagate.
        /// </summary>
        internal void Logout(bool bSuppressLogoutDialog, bool bSuppressUserFeedback) {
            bool bDoRestart = false;

            // no draw of new flow values
            FlowControlEnabled = false;

            try {
                System.Diagnostics.Debug.Assert(MyFixOnlineDevice != null);

                if (!MyFixOnlineDevice.IsConnected || MyFixOnlineDevice.SessionId == -1) {
                    // no application logged in
                    // just to be sure, no harm because of null results
                    ErrorLogoutAndDisconnect();
                    return;
                }

                if (IsDebugMode) {

                    if (!bSuppressLogoutDialog) {

                        IAppInfo ia = MyFixOnlineDevice.GetBAInfo();

                        if (ia != null && ia.ValueAppName != string.Empty) {

                            DialogResult result = SosDialogs.PromptApplicationLogout(_onldevice.DeviceObjectGuid,
                                                                                     MyFixOnlineDevice.GetNodeName(false), ia);
                            if (result == DialogResult.Cancel)
                                // User decides not to discard the application
                                return;

                            System.Diagnostics.Debug.Assert(result == DialogResult.Yes || result == DialogResult.No);

                            bDoRestart = (result == DialogResult.Yes);
                        }
                    }
                    // get authentication if terminate is NOT performed by autologout
                    if (MyFixOnlineDevice.GetAuthentication() == null) {
                        try {
                            MyFixOnlineDevice.GetUserAuthentication();
                        } catch {
                            if (bDoRestart) {
                                SosOnlineController.ClearDialogConfirmations(MyFixOnlineDevice.DeviceObjectGuid);
                            }
                            // Autologout is next exitdebug
                            return;
                        }
                    }
                    MyFixOnlineDevice.EnsureExitedApplication(!bSuppressUserFeedback);
                }

                DoAppLogout(false);
                // The restart chosen in the dialog happens after the runtime logout and before the
                // connection share is released.
                if (bDoRestart) {
                    MyFixOnlineDevice.RestartBootApp(true);
                }
                MyFixOnlineDevice.SharedDisconnect(this);

            } catch (Exception exc) {
                System.Diagnostics.Debug.WriteLine(exc.Message + " " + exc.StackTrace);

                if (bSuppressLogoutDialog) {
                    throw exc;
                }

                // The condition groups as (an OnlineManagerException that is not an
                // AuthenticationFailedException) or an SrtsCommunicationException. Those cases end
                // in a local logout and disconnect; other errors, except authentication failures,
                // are shown to the user.
                if (exc is OnlineManagerException && !(exc is AuthenticationFailedException) || exc is SrtsCommunicationException) {
                    try {
                        ErrorLogoutAndDisconnect();

                    } catch {
                    }
                } else {

                    if (!(exc is AuthenticationFailedException)) {
                        SosMessageService.ShowMessage(string.Empty,
                                               exc.Message, "SafetyApp_PopupLogoutException",
                                                                         Severity.Error, PromptChoice.OK, true);
                    }
                }
            }
        }

        /// <summary>
        /// Shared teardown for every logout path. A BeforeApplicationLogout subscriber can abort it
        /// by setting an exception, which is thrown before any state changes. Unless bNoConnection
        /// is set, a logout request is sent, and its failures only produce a message. Then flow is
        /// disabled without raising FlowControlEnabledChanged, and the monitoring list is handed to
        /// the timer's NotLoggedIn. The session becomes invalid, all outstanding requests are
        /// abandoned, both converted states return to undefined, and the state events and
        /// AfterApplicationLogout are raised.
        /// </summary>
        private void DoAppLogout(bool bNoConnection) {
            System.Diagnostics.Debug.Assert(MyFixOnlineDevice != null);

            if (BeforeApplicationLogout != null) {
                OnlineCancelEventArgs eventargs = new OnlineCancelEventArgs(ApplicationGuid);
                BeforeApplicationLogout(this, eventargs);
                if (eventargs.Exception != null)
                    throw eventargs.Exception;
            }

            if (!bNoConnection) {

                try {
                    SosSrtsReply srReply = null;
                    SrtsFrameError error = SrtsFrameError.NO_ERROR;
                    ApplicationMonitoringService svc = new ApplicationMonitoringService(MyFixOnlineDevice);
                    svc.LogoutRequest(MyFixOnlineDevice.TeleAccessSession);
                    svc.SyncExecute(out srReply, out error);

                    // parse result irrelevant, if not successful (FailureObj) then logout
                    svc.ParseOKNoData(srReply, error);

                } catch (Exception exc) {
                    System.Diagnostics.Debug.WriteLine(exc.Message + " " + exc.StackTrace);
                    if (exc is ArgumentException || exc is SrtsOnlineException) {
                        SosMessageService.ShowMessage(MyFixOnlineDevice.GetNodeName(true),
                                                      ResourcesSK1.FeedbackErrOnlineOperationAborted,
                                                      "SafetyOnlineException_LogoutFailed", Severity.Error, PromptChoice.OK, true);
                    }
                }
            }
            _bFlowControlEnabled = false;

            _timer.NotLoggedIn(_listMonsUptodateList);
            _appSession = AppSession.INVALID_APPSESSION;

            if (_flowAsyncResult != null)
                ResetCall(ref _flowAsyncResult);
            if (_monitoringAsyncResult != null)
                ResetCall(ref _monitoringAsyncResult);
            if (_appstatAsyncResult != null)
                ResetCall(ref _appstatAsyncResult);

            _appState = ApplicationState.APPLICATIONSTATE_UNDEFINED;
            _opState = OperatingState.OPERATINGSTATE_UNDEFINED;
            if (ApplicationStateChanged != null)
                ApplicationStateChanged(this, new OnlineEventArgs(ApplicationGuid));
            if (OperatingStateChanged != null)
                OperatingStateChanged(this, new OnlineEventArgs(ApplicationGuid));

            if (this.AfterApplicationLogout != null)
                AfterApplicationLogout(this, new OnlineEventArgs(ApplicationGuid));
        }

        /// <summary>
        /// Local logout without a device request, followed by release of this object's connection
        /// share. It is used when the connection is already unusable.
        /// </summary>
        private void ErrorLogoutAndDisconnect() {
            DoAppLogout(true);
            MyFixOnlineDevice.SharedDisconnect(this);
        }

        /// <summary>
        /// Helper function to be able to handle dependant objects which does not 
        /// exactly know when to disconnect even in error cases.
        /// Defensive implementation: may be called more than times.
        /// </summary>
        /// <param name="objConnectOwner"></param>
        internal void ErrorLogoutAndDisconnect(object objConnectOwner) {
            DoAppLogout(true);
            MyFixOnlineDevice.SharedDisconnect(objConnectOwner);
        }

        #endregion Logout
        #region CreateBootapplication

        /// <summary>
        /// Creates a boot application from the code last downloaded, and refuses when no operating
        /// state is known. The current code dictionary is compared key by key with the copy saved
        /// by SafetyAppDownload, skipping key 1. Entries that are both null or both empty match;
        /// non-empty entries need equal lengths and equal bytes; anything else throws
        /// ArgumentException. Example: a saved 10-byte entry against a current 12-byte one fails
        /// the length test and throws.
        /// </summary>
        public void CreateBootProject() {
            if (_opState == OperatingState.OPERATINGSTATE_UNDEFINED)
                throw new ArgumentException("No Debug-Application loaded");

            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(this._nProjectOfDeviceObject, this._guidSafetyApplicationObject);
            if (mo == null || !(mo.Object is ISafetyApplicationObject))
                throw new ArgumentException("No valid SafetyApplicationObject");

            Dictionary<int, byte[]> dictCode = GetApplicationCode();

            // avoid switch because code may change
            foreach (KeyValuePair<int, byte[]> kv in dictCode) {
                if (kv.Key == 1) {
                    continue;
                }

                if (dictCode[kv.Key] == null && m_dictLastAppDownload[kv.Key] == null) {
                    continue;	// ok
                }

                if (dictCode[kv.Key].Length == 0 && m_dictLastAppDownload[kv.Key].Length == 0) {
                    continue; // ok
                }

                if (dictCode[kv.Key] != null && m_dictLastAppDownload[kv.Key] != null
                    && dictCode[kv.Key].Length != 0 && m_dictLastAppDownload[kv.Key].Length != 0
                     && m_dictLastAppDownload[kv.Key].Length == dictCode[kv.Key].Length) {

                    for (int ii = 0; ii < dictCode[kv.Key].Length; ++ii) {
                        if (m_dictLastAppDownload[kv.Key][ii] != dictCode[kv.Key][ii])
                            throw new ArgumentException("SafetyOnline, command CreateBootapplication not executed, internal error: application code different to last download");
                    }
                    continue;
                }
				throw new ArgumentException("SafetyOnline, command CreateBootapplication not executed, internal error: application code different to last download");

            }

            CreateBootapplication createBA = new CreateBootapplication(MyFixOnlineDevice,
                                                                        _guidSafetyApplicationObject, dictCode, false);


            bool bUserClickedOk = true;
            // Creation proceeds only when BeginCreateBootapplication returns true with its out
            // value false. _bUserClickedOK records this outcome for BootApplicationUserOK, and a
            // false return with a true out value throws CancelledByUserException.
            bool bl = createBA.BeginCreateBootapplication(out bUserClickedOk);
            _bUserClickedOK = bl && !bUserClickedOk;

            if (_bUserClickedOK) {
                createBA.DoCreateBootapplication();
            }

            if (!bl && bUserClickedOk) {
                throw new CancelledByUserException();
            }

        }

        #endregion CreateBootapplication

        #region downloadcode
        /// <summary>
        ///    Downloads the byte codes for the Safety Controller, if logged in.
        /// </summary>
        /// <param name="bOnlineChange">
        ///    Specifies if the download is an online change operation, and therefore only
        ///    implementation items need to be downloaded.
        /// </param>
        public void Download(bool bOnlineChange) {

            // If debug mode cannot be entered, the method returns without sending anything.
            if (!EnsureDebugMode())
                return;

            Dictionary<int, byte[]> dictCode = GetApplicationCode();

            SafetyAppDownload(dictCode);

        }


       

        /// <summary>
        ///    Asynchronously downloads the byte codes only, if logged in.
        /// </summary>
        /// <param name="callback">
        ///    An optional asynchronous callback.
        /// </param>
        /// <param name="state">
        ///    A user-provided object that distinguishes this particular asynchronous request from other requests.
        /// </param>
        /// <param name="bOnlineChange">
        ///    Specifies if the download is an online change operation, and therefore only
        ///    implementation items need to be downloaded.
        /// </param>
        /// <returns>
        ///    An System.IAsyncResult that indicates the status of the asynchronous request.
        /// </returns>
        public IAsyncResult BeginDownload(AsyncCallback callback, object state, bool bOnlineChange) {
            throw new NotImplementedException();
        }

        /// <summary>
        ///    Marks the end of the asynchronous download of the byte codes, if logged in.
        /// </summary>
        /// <param name="asyncResult">
        ///    An System.IAsyncResult that indicates the status of the asynchronous request.
        /// </param>
        public void EndDownload(IAsyncResult asyncResult) {
            throw new NotImplementedException();
        }

        /// <summary>
        ///    Writes a stream of byte codes to a given System.IO.BinaryWriter instance.
        /// </summary>
        /// <param name="bw">
        ///    A System.IO.BinaryWriter instance for writing a byte stream.
        /// </param>
        public void StreamDownloadCommand(BinaryWriter bw) {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Reads the download dictionary, keyed by integer code part, from the safety application
        /// object. A missing object or a null dictionary throws, so callers never receive null.
        /// </summary>
        private Dictionary<int, byte[]> GetApplicationCode() {

            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(this._nProjectOfDeviceObject, this._guidSafetyApplicationObject);
            if (mo == null || !(mo.Object is ISafetyApplicationObject))
                throw new ArgumentException("No valid SafetyApplicationObject");
            ISafetyApplicationObject so = (ISafetyApplicationObject)mo.Object;

			Dictionary<int, byte[]> dictRes = so.GetDownloadInfo();
			if (dictRes == null) {
				throw new InvalidOperationException();
			}
			return dictRes;
        }

        /// <summary>
        /// Copy of the dictionary last sent by SafetyAppDownload, which CreateBootProject compares
        /// against. It is cleared at the start of each download attempt, including one that later
        /// aborts.
        /// </summary>
        private Dictionary<int, byte[]> m_dictLastAppDownload = new Dictionary<int, byte[]>();

        /// <summary>
        /// Downloads the code in parts. It requires a login and a dictionary, obtains credentials,
        /// and lets a BeforeApplicationDownload subscriber abort with an exception before anything
        /// is saved. The entry under key 6 is placed before the entry under key 0, and the combined
        /// buffer is sent in chunks whose size WriteDownload chooses. A chunk counts as confirmed
        /// only when the CRC returned by the device equals the locally computed one; otherwise the
        /// same start address is sent again. Returns true when the device did not signal an abort.
        /// </summary>
        internal bool SafetyAppDownload(Dictionary<int, byte[]> dictAppCode) {
            bool bAbort;

            if (!IsLoggedIn) {
                throw new ApplicationNotLoggedInException(ResourcesSK1.FeedbackErrOnlineOperationAborted);
            }

            if (dictAppCode == null) {
                throw new InvalidOperationException(ResourcesSK1.FeedbackErrOnlineOperationAborted);
            }

            MyFixOnlineDevice.GetUserAuthentication();

            if (BeforeApplicationDownload != null) {
                OnlineCancelEventArgs eventargs = new OnlineCancelEventArgs(ApplicationGuid);
                BeforeApplicationDownload(this, eventargs);
                if (eventargs.Exception != null)
                    throw eventargs.Exception;
            }

            // Each array is cloned, so later changes to the caller's arrays do not alter the saved
            // copy.
            m_dictLastAppDownload.Clear();

            foreach (KeyValuePair<int, byte[]> kv in dictAppCode) {
                if (kv.Value != null) {
                    m_dictLastAppDownload.Add(kv.Key, (byte[])kv.Value.Clone());
                } else {
                    m_dictLastAppDownload.Add(kv.Key, null);
                }
            }

            // Starting as true makes an empty buffer, for which no chunk is sent, count as
            // aborted, so the method returns false.
            bAbort = true;
            try {
                MyFixOnlineDevice.EnsureExitedApplication(false);
                // Monitoring is suspended so the timer does not poll during the transfer. The
                // finally block resumes it even when a chunk fails.
                _timer.SuspendDuringDownload(_listMonsUptodateList);

                byte[] baHeadBytes = dictAppCode[6];
                byte[] baCodeBytes = dictAppCode[0];
                int iCodeLength = baHeadBytes.Length + baCodeBytes.Length;
                byte[] baAllCodeBytes = new byte[iCodeLength];
				// A registered test data manipulator can replace the head bytes before they are
				// copied into the buffer.
				if (SrtsTestHelper.DataManipulationManager != null) {
					baHeadBytes = SrtsTestHelper.DataManipulationManager.ManipulateIncomingData(baHeadBytes, "CODE_HEAD_DURING_APP_DOWNLOAD"); 
				}
                baHeadBytes.CopyTo(baAllCodeBytes, 0);
                baCodeBytes.CopyTo(baAllCodeBytes, baHeadBytes.Length);

                uint uiPartCnt = 0x00;
                uint uiStartAddress = 0x00;
                uint uiOldCrc = 0x00;
                uint uiCrc = 0x00;
                // The CRC of the whole buffer is computed once up front and stored as the last
                // download CRC after the loop.
                uint uiReloccrc = SosHelper.CrcCalculator.CalculateEther32Crc(0, baAllCodeBytes);
                while (iCodeLength > 0 && uiStartAddress < iCodeLength) {
                    CommHelper.StartOnlineCall(string.Format("Download of {0} Bytes", iCodeLength));
                    UInt16 iByteCnt = 0x00;

                    ApplicationMonitoringService svc = new ApplicationMonitoringService(MyFixOnlineDevice);
                    svc.WriteDownload(baAllCodeBytes, uiStartAddress, uiOldCrc, out iByteCnt, out uiCrc);

                    try {
                        SosSrtsReply srReply = null;
                        SrtsFrameError error = SrtsFrameError.NO_ERROR;
                        uint uiReceivedCrc = 0;
                        svc.SyncExecute(out srReply, out error);

                        if (svc.ParseAppDownloadReply(srReply, out uiReceivedCrc, out bAbort)) {
                            if (uiCrc == uiReceivedCrc) {
                                // Example: a first chunk of 200 bytes confirmed with a matching
                                // CRC moves the start address from 0 to 200, and its CRC is passed
                                // as the previous CRC with the next chunk.
                                uiStartAddress += iByteCnt;
                                uiOldCrc = uiCrc;
                                uiPartCnt++;
                                CommHelper.CompletedOnlineCall(string.Format("download Part {0}, {1} Bytes sended", uiPartCnt, uiStartAddress));
                            }
                        }
                        // A device abort ends the loop early. Any exception within one chunk
                        // becomes SrtsOnlineException, which leaves the loop and skips the
                        // download events.
                        if (bAbort)
                            break;
                    } catch {
                        throw new SrtsOnlineException(ResourcesSK1.FeedbackErrOnlineOperationAborted);
                    }
                }

                // Set after the loop, whether it ran to the end or was ended by a device abort.
                _uiLastDownloadCRC32 = uiReloccrc;

                if (DuringApplicationDownload != null) {
                    OnlineEventArgs eventargs = new OnlineEventArgs(ApplicationGuid);
                    DuringApplicationDownload(this, eventargs);
                }

                if (AfterApplicationDownload != null) {
                    OnlineEventArgs eventargs = new OnlineEventArgs(ApplicationGuid);
                    AfterApplicationDownload(this, eventargs);
                }

            } finally {
                _timer.ContinueAfterDownload();
            }

            return !bAbort;
        }

        #endregion downloadcode
        #region Not Supported Properties & Methods

        /// <summary>
        /// Only makes sure the device has left its application; no code is sent here.
        /// </summary>
        public void CreateAppOnDevice(string stParentApplication) {
			// no AppDownload on Create command
            MyFixOnlineDevice.EnsureExitedApplication(false);
        }

        #endregion Not Supported Properties & Methods
        #endregion

        #region IOnlineApplication5 Members

        /// <summary>
        /// Needs a login and debug mode; if debug mode cannot be entered, it returns without
        /// sending. Parse failures show a message and return, and other exceptions are rethrown. On
        /// success a short timer cycle picks up the new state quickly.
        /// </summary>
        public void Start() {
            if (!IsLoggedIn) {
                throw new ApplicationNotLoggedInException(ResourcesSK1.FeedbackErrOnlineOperationAborted);
            }

            if (!EnsureDebugMode()) {
                return;
            }

            CommHelper.StartOnlineCall("Command Start");
            try {
				SosSrtsReply srReply = null;
				SrtsFrameError error = SrtsFrameError.NO_ERROR;
				ApplicationMonitoringService svc = new ApplicationMonitoringService(MyFixOnlineDevice);
				svc.StartRequest();
				svc.SyncExecute(out srReply, out error);

				svc.ParseOKNoData(srReply, error);
            } catch (Exception exc) {
                System.Diagnostics.Debug.WriteLine(exc.Message + " " + exc.StackTrace);
                if (exc is ArgumentException || exc is SrtsOnlineException) {
                    SosMessageService.ShowMessage(MyFixOnlineDevice.GetNodeName(true),
                                                  ResourcesSK1.FeedbackErrOnlineOperationAborted,
                                                  "SafetyOnlineException_StartAppFailed", Severity.Error, PromptChoice.OK, true);
                    return;
                }
                throw;
            }

            _timer.TriggerShortCycle();

            CommHelper.CompletedOnlineCall("Command Start");
        }

        /// <summary>
        /// Same pattern as Start, with a stop request.
        /// </summary>
        public void Stop() {
            if (!IsLoggedIn) {
                throw new ApplicationNotLoggedInException(ResourcesSK1.FeedbackErrOnlineOperationAborted);
            }

            if (!EnsureDebugMode()) {
                return;
            }

            CommHelper.StartOnlineCall("Command: Stop");
            
            try {
				SosSrtsReply srReply = null;
				SrtsFrameError error = SrtsFrameError.NO_ERROR;
				ApplicationMonitoringService svc = new ApplicationMonitoringService(MyFixOnlineDevice);
				svc.StopRequest();
				svc.SyncExecute(out srReply, out error);

				svc.ParseOKNoData(srReply, error);
				
            } catch (Exception exc) {
                System.Diagnostics.Debug.WriteLine(exc.Message + " " + exc.StackTrace);
                if (exc is ArgumentException || exc is SrtsOnlineException) {
                    SosMessageService.ShowMessage(MyFixOnlineDevice.GetNodeName(true),
                                                  ResourcesSK1.FeedbackErrOnlineOperationAborted,
                                                  "SafetyOnlineException_StopAppFailed", Severity.Error, PromptChoice.OK, true);
                    return;
                }
                throw;
            }

            _timer.TriggerShortCycle();

            CommHelper.CompletedOnlineCall("Command: Stop");
        }

        /// <summary>
        /// Returns true at once if the last status reported debug mode. Otherwise the user is
        /// prompted for credentials, as a new login when none are stored, and cancelling throws
        /// CancelledByUserException. The entered bytes are kept only for a new login. An
        /// enter-debug request follows: authentication failures reset the stored credentials and
        /// return false, and parse failures show the message and return false. After success, a
        /// blocking status refresh decides the result, so the method still returns false if the
        /// device did not switch.
        /// </summary>
        internal bool EnsureDebugMode() {
            if (!IsLoggedIn) {
                throw new ApplicationNotLoggedInException(ResourcesSK1.FeedbackErrOnlineOperationAborted);
            }

            if (IsDebugMode) {
                return true;
            }

            string stNodeName = MyFixOnlineDevice.GetNodeName(false);


            // Null and zero-length stored credentials both count as no credentials.
            bool bNewDebugLogin = (MyFixOnlineDevice.GetAuthentication() == null || MyFixOnlineDevice.GetAuthentication().Length == 0);

            byte[] ba;
            if (!SosDialogs.PromptAuthentification(MyFixOnlineDevice.SafetyOnlineDeviceInterfaceGuid,
                                                stNodeName, bNewDebugLogin, true, out ba)) {
                throw new CancelledByUserException();
            }

            if (bNewDebugLogin) {
                MyFixOnlineDevice.SetAuthentication(ba);
            }

            try {

                try {
                    SosSrtsReply srReply = null;
                    SrtsFrameError error = SrtsFrameError.NO_ERROR;
                    ApplicationMonitoringService svc = new ApplicationMonitoringService(MyFixOnlineDevice);
                    svc.EnterOpDebugRequest(MyFixOnlineDevice.GetAuthentication(), Helper.GetElreviaUserName());
                    svc.SyncExecute(out srReply, out error);
                    svc.ParseOKNoData(srReply, error);

                } catch (Exception exc) {
                    System.Diagnostics.Debug.WriteLine(exc.Message + " " + exc.StackTrace);
                    if (exc is SrtsAuthenticationFailedException || exc is AuthenticationFailedException) {
						if (exc is SrtsAuthenticationFailedException) {
	                        SosMessageService.ShowMessage(stNodeName, ResourcesSK1.FeedbackErrNoWriteAccess,
											"SafetyOnlineException_EnterDebugFailed", 
	                                              Severity.Error, PromptChoice.OK, true);
						}
                        MyFixOnlineDevice.ResetAuthentication();
                        return false;
                    }
                    if (exc is ArgumentException || exc is SrtsOnlineException) {
                        SosMessageService.ShowMessage(stNodeName, exc.Message,
                                                    "SafetyOnlineException_EnterDebugFailed", Severity.Error, PromptChoice.OK, true);
                        return false;
                    }
                    throw;
                }
            } finally {
                // Dialog confirmations for the device are cleared whether the request succeeded,
                // failed or threw.
                SosOnlineController.ClearDialogConfirmations(DeviceGuid);
            }

            // assure state update; necessary if client has forgotten authentification, because after entering op-mode forgotten authentification could not be in app for a while
            UpdateAppStatus(null, null, false);
            return IsDebugMode;
        }
        #endregion

        #region IOnlineApplication6 Members
        /// <summary>
        /// As defined in IOnlineApplication6.
        /// </summary>
        /// <param name="option"></param>
        public void Reset(ResetOption option) {
            // Only a cold reset is accepted; any other option throws, after debug mode has already
            // been ensured. After a successful reset every monitored expression is marked as not
            // forced, and a short timer cycle refreshes the display.
            if (!EnsureDebugMode()) {
                return;
            }

            if (option != ResetOption.Cold) {
                throw new SrtsOnlineException(string.Format("The value {0} for parameter 'option' is invalid", option));
            }

            try {
                SosSrtsReply srReply = null;
                SrtsFrameError error = SrtsFrameError.NO_ERROR;
                ApplicationMonitoringService svc = new ApplicationMonitoringService(MyFixOnlineDevice);
                svc.ResetColdRequest();
                svc.SyncExecute(out srReply, out error);
                svc.ParseOKNoData(srReply, error);
            } catch (Exception exc) {
                System.Diagnostics.Debug.WriteLine(exc.Message + " " + exc.StackTrace);
                if (exc is ArgumentException || exc is SrtsOnlineException) {
                    SosMessageService.ShowMessage(MyFixOnlineDevice.GetNodeName(true),
                                                  ResourcesSK1.FeedbackErrOnlineOperationAborted,
                                                  "SafetyOnlineException_ResetCold", Severity.Error, PromptChoice.OK, true);
                    return;
                }
                throw;
            }

            foreach (MonSVar m in _listMonsUptodateList) {
                m.MonitoringExpression.Forced = false;
            }

            _timer.TriggerShortCycle();
        }

        public void SingleCycle() {
            throw new NotImplementedException("Command SingleCycle not supported by Safety-RTS");
        }

        /// <summary>
        /// Writing and forcing both require debug mode. Without it nothing is sent and no event is
        /// raised.
        /// </summary>
        public void WriteVariables(IOnlineVarRef[] variables) {
            bool bCanWrite = EnsureDebugMode();
            if (bCanWrite) {
                WriteForceVariables(false, variables);
            }
        }

        public void ForceVariables(IOnlineVarRef[] variables) {
            bool bCanWrite = EnsureDebugMode();
            if (bCanWrite) {
                WriteForceVariables(true, variables);
            }
        }


        /// <summary>
        /// An expression qualifies when it has a prepared value and either a prepared raw value
        /// whose length equals the variable's address size, or a prepared Unforce or
        /// UnforceAndRestore. A plain write to a variable that is already forced is refused.
        /// Example: a 2-byte variable with a 2-byte prepared raw value qualifies; one with a 4-byte
        /// raw value does not.
        /// </summary>
        private bool IsToWrite(bool bForce, IMonitoringExpression mon) {
            if (mon.PreparedValue == null) {
                return false;
            }

            // cannot set Forcevalue if already forced with other value
            // (may not supported by runtimes, retain: command order is critical at run time)
            if (!bForce && mon.Forced) {
                return false;
            }

            if (mon.PreparedRawValue != null && mon.PreparedRawValue.Length == mon.VarRef.AddressInfo.Size) {
                return true;
            }

            if (mon.PreparedValue == PreparedValues.Unforce || mon.PreparedValue == PreparedValues.UnforceAndRestore
              ) {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Forces or writes a list of variables.
        /// The write values have to be prepared with IMonitoringExpression.PreparedValue.
        /// </summary>
        /// <param name="bForce">true: force, false: write</param>
        /// <param name="variables">the list of variable references for writing</param>
        private void WriteForceVariables(bool bForce, IOnlineVarRef[] variables) {
            // Collects every variable that qualifies and has a binary path into one write or force
            // request. A skipped variable, a request-building error, a parse error or an exception
            // each set bError without stopping the others. The forcing or writing event is raised
            // even when errors occurred, a single message reports any error, and a short timer
            // cycle refreshes the displayed values.
            if (!IsLoggedIn) {
                throw new ApplicationNotLoggedInException(ResourcesSK1.FeedbackErrOnlineOperationAborted);
            }

            bool bError = false;
            string stCodeFile = string.Empty;

            IMonitoringExpression[] monl = APEnvironment.OnlineMgr.GetMonitoringExpressions(variables);

            List<MonSVar> m_listWvCurrentCall = new List<MonSVar>();
            foreach (IMonitoringExpression mon in monl) {
                if (mon is IMonitoringExpression3) {
                    IMonitoringExpression3 monx = (IMonitoringExpression3)mon;

                    if (IsToWrite(bForce, monx)) {

                        int[] aiWvlist;
                        aiWvlist = GetBinaryVarPath(monx);

                        if (aiWvlist != null) {
                            m_listWvCurrentCall.Add(new MonSVar(monx, aiWvlist));
                        } else {
                            bError = true;
                        }
                    } else {
                        bError = true;
                    }
                } else {
                    bError = true;
                }

            }

            if (m_listWvCurrentCall.Count != 0) {
                try {
                    SosSrtsReply srReply = null;
                    SrtsFrameError error = SrtsFrameError.NO_ERROR;
                    ApplicationMonitoringService service = new ApplicationMonitoringService(MyFixOnlineDevice);
                    // combines the variables to be requested
                    bError = (service.MonitoringWriteForceListRequest(bForce, m_listWvCurrentCall) || bError);
                    service.SyncExecute(out srReply, out error);
                    bError = service.ParseWriteForce(srReply, bForce, m_listWvCurrentCall) || bError;

                } catch {
                    bError = true;
                }
            }

            // invoca events even in error case
            if (bForce && OnForcingVariables != null) {
                OnlineEventArgs eventargs = new OnlineEventArgs(ApplicationGuid);
                OnForcingVariables(this, eventargs);
            }

            if (!bForce && OnWritingVariables != null) {
                OnlineEventArgs eventargs = new OnlineEventArgs(ApplicationGuid);
                OnWritingVariables(this, eventargs);
            }

            if (bError) {
                SosMessageService.ShowMessage(MyFixOnlineDevice.GetNodeName(true),
                                              ResourcesSK1.FeedbackErrOnlineOperationAborted,
                                              "SafetyOnlineException_ForceWriteFailed", Severity.Error, PromptChoice.OK, true);
            }

            _timer.TriggerShortCycle();

        }

        /// <summary>
        /// Needs debug mode, then sends one unforce-all request. On success every monitored
        /// expression is marked not forced, prepared Unforce and UnforceAndRestore values are
        /// cleared, and OnWritingVariables is raised only if such a value was cleared. Any failure
        /// shows a message and returns false.
        /// </summary>
        public bool ReleaseForceValues() {
            // e.g. BugFix: window-deactivate not forward to documents during write dialog (while write by user choosing dialog)
            bool bForceEnabled = EnsureDebugMode();

            if (!bForceEnabled) {
                return false;
            }

            try {
                CommHelper.StartOnlineCall("Command: release force values");
                SosSrtsReply srReply = null;
                SrtsFrameError error = SrtsFrameError.NO_ERROR;
                ApplicationMonitoringService monSrv = new ApplicationMonitoringService(MyFixOnlineDevice);
                monSrv.MonitoringUnforceAllRequest();
                monSrv.SyncExecute(out srReply, out error);
				monSrv.ParseOKNoData(srReply, error);

                bool bChange = false;
                foreach (MonSVar m in _listMonsUptodateList) {
                    m.MonitoringExpression.Forced = false;
                    if (m.MonitoringExpression.PreparedValue == PreparedValues.Unforce ||
                         m.MonitoringExpression.PreparedValue == PreparedValues.UnforceAndRestore) {

                        m.MonitoringExpression.PreparedValue = null;
                        bChange = true;
                    }
                }
                if (bChange && OnWritingVariables != null) {
                    OnlineEventArgs eventargs = new OnlineEventArgs(ApplicationGuid);
                    OnWritingVariables(this, eventargs);
                }

                CommHelper.CompletedOnlineCall("Command: release force values");

                _timer.TriggerShortCycle();
                return true;
            } catch {
                SosMessageService.ShowMessage(MyFixOnlineDevice.GetNodeName(true),
                                              ResourcesSK1.FeedbackErrOnlineOperationAborted,
                                              "SafetyOnlineException_UnforcingFailed", Severity.Error, PromptChoice.OK, true);
                return false;
            }


        }


        /// <summary>
        /// Breakpoints and stepping do not exist for safety applications; these members only throw.
        /// </summary>
        public void SetPermanentBreakpoint(ICompiledPOU cpou, IBreakpoint bp, string stPOUObjectOrInstancePath, string[] ssInTasks,
                                           HitCountCondition hccComparator, int iComparand) {
            throw new SrtsOnlineException("SafetySP does not support SetPermanentBreakpoint");
        }

        public void ClearPermanentBreakpoint(ICompiledPOU cpou, IBreakpoint bp) {
            throw new SrtsOnlineException("SafetySP does not support ClearPermanentBreakpoint");
        }

        public void SetNextStatement(IBreakpoint bp, ICompiledPOU cpou) {
            throw new InvalidOperationException("No stepping possible in safety applications");
        }

        public void SetTemporaryBreakpoint(ICompiledPOU cpou, IBreakpoint bp, string s, string[] ss) {
            throw new InvalidOperationException("No stepping possible in safety applications");
        }

        #endregion

        #region IOnlineApplication9 Members

        /// <summary>
        /// Besides BeforeApplicationLogout and BeforeApplicationDownload, this is the only event
        /// whose arguments are checked for an exception that stops the operation. The other events
        /// are plain notifications.
        /// </summary>
        public event BeforeApplicationLoginEventHandler BeforeApplicationLogin;

        /// <summary>
        /// Raises BeforeApplicationLogin but, unlike BeforeLogin, does not throw an exception
        /// placed in the arguments.
        /// </summary>
        protected virtual void OnBeforeApplicationLogin(OnlineCancelEventArgs e) {
            if (BeforeApplicationLogin != null) {
                this.BeforeApplicationLogin(this, e);
            }
        }

        public event AfterApplicationLoginEventHandler AfterApplicationLogin;


        protected virtual void OnAfterApplicationLogin(OnlineEventArgs e) {
            if (this.AfterApplicationLogin != null) {
                this.AfterApplicationLogin(this, e);
            }
        }

        public event BeforeApplicationLogoutEventHandler BeforeApplicationLogout;

        protected virtual void OnBeforeApplicationLogout(OnlineCancelEventArgs e) {
            if (this.BeforeApplicationLogout != null) {
                this.BeforeApplicationLogout(this, e);
            }
        }

        public event AfterApplicationLogoutEventHandler AfterApplicationLogout;



        protected virtual void OnAfterApplicationLogout(OnlineEventArgs e) {
            if (this.AfterApplicationLogout != null) {
                this.AfterApplicationLogout(this, e);
            }
        }

        public event ApplicationStateChangedEventHandler ApplicationStateChanged;


        protected virtual void OnApplicationStateChanged(OnlineEventArgs e) {
            if (this.ApplicationStateChanged != null) {
                this.ApplicationStateChanged(this, e);
            }
        }

        public event OperatingStateChangedEventHandler OperatingStateChanged;

        protected virtual void OnOperatingStateChanged(OnlineEventArgs e) {
            if (this.OperatingStateChanged != null) {
                this.OperatingStateChanged(this, e);
            }
        }

        /// <summary>
        /// Starting with an empty handler keeps the event non-null, so it can be raised without
        /// subscribers.
        /// </summary>
        public event CurrentPositionChangedEventHandler CurrentPositionChanged = delegate { };

        protected virtual void OnCurrentPositionChanged(OnlineEventArgs e) {
            if (this.CurrentPositionChanged != null) {
                this.CurrentPositionChanged(this, e);
            }
        }

        #endregion

        #region IOnlineApplication10 Members
        /// <summary>
        /// Raised after every download loop in SafetyAppDownload that did not throw, even one ended
        /// by a device abort. AfterApplicationDownload2 is raised only on the login download path,
        /// and only when that download did not abort.
        /// </summary>
        public event AfterApplicationDownloadEventHandler AfterApplicationDownload;

        protected virtual void OnAfterApplicationDownload(OnlineEventArgs e) {
            if (this.AfterApplicationDownload != null) {
                this.AfterApplicationDownload(this, e);
            }
        }


        public event AfterApplicationDownload2EventHandler AfterApplicationDownload2;

        protected virtual void OnAfterApplicationDownload2(OnlineEventArgs e) {
            if (this.AfterApplicationDownload2 != null) {
                this.AfterApplicationDownload2(this, e);
            }
        }


        public event BeforeApplicationDownloadEventHandler BeforeApplicationDownload;

        protected virtual void OnBeforeApplicationDownload(OnlineCancelEventArgs e) {
            if (this.BeforeApplicationDownload != null) {
                this.BeforeApplicationDownload(this, e);
            }
        }

        /// <summary>
        /// Raised right after the transfer loop, immediately before AfterApplicationDownload.
        /// </summary>
        public event DuringApplicationDownloadEventHandler DuringApplicationDownload;

        protected virtual void OnDuringApplicationDownload(OnlineEventArgs e) {
            if (this.DuringApplicationDownload != null) {
                this.DuringApplicationDownload(this, e);
            }
        }

        /// <summary>
        /// As defined in IOnlineApplication10.
        /// </summary>
        /// <param name="uiCRC"></param>
        /// <param name="uiLength"></param>
        public void GetPersistentInfo(out uint uiCRC, out uint uiLength) {
            // Reports a CRC and a length of zero; no persistent data information is kept.
            uiLength = 0;

            uiCRC = 0;
        }




        #endregion

        #region IOnlineApplication11 Members

        public void ReinitAppOnDevice(string stParentAppName, bool bForceCreate) {
            throw new InvalidOperationException("ReinitAppOnDevice not implemented in safety applications");
        }


        #endregion

        #region IOnlineApplication12 Members

        /// <summary>
        /// Same counting and reverse filling as PreparedVarRefs, but for forced expressions.
        /// </summary>
        public IOnlineVarRef[] GetForcedVarRefs() {
            int cnt = 0;
            foreach (MonSVar m in _listMonsUptodateList) {
                if (m.MonitoringExpression.Forced) cnt++;
            }
            IOnlineVarRef[] vrs = new IOnlineVarRef[cnt];
            foreach (MonSVar m in _listMonsUptodateList) {
                if (m.MonitoringExpression.Forced && cnt > 0) {
                    cnt--;
                    vrs[cnt] = APEnvironment.OnlineMgr.CreateWatch(m.MonitoringExpression.VarRef);
                }
            }
            return vrs;
        }

        public event OnForcingVariablesEventHandler OnForcingVariables;

        public event OnWritingVariablesEventHandler OnWritingVariables;

        protected virtual void OnOnWritingVariables(OnlineEventArgs e) {
            if (this.OnWritingVariables != null) {
                this.OnWritingVariables(this, e);
            }
        }

        protected virtual void OnOnForcingVariables(OnlineEventArgs e) {
            if (this.OnForcingVariables != null) {
                this.OnForcingVariables(this, e);
            }
        }
        #endregion

        #region Not supported/implemented methods
        public void DownloadSystemApplication(string stLibraryId) {
            throw new InvalidOperationException("DownloadSystemApplication not implemented in safety applications");
        }
        public void CheckFileConsistency(out bool bBootProjectUpToDate, out bool bArchiveUpToDate) {
            throw new InvalidOperationException("CheckFileConsistency not implemented in safety applications");
        }
        #endregion

        #region IOnlineApplication13 Members

        /// <summary>
        /// Like CurrentPositionChanged, these events start with an empty handler and so are never
        /// null.
        /// </summary>
        public event BeforeOfflineBootApplicationEventHandler BeforeOfflineBootapplication = delegate {};

        protected  virtual void OnBeforeOfflineBootApplication(OnlineCancelEventArgs e) 
        {
           if (this.BeforeOfflineBootapplication != null)
           {
              this.BeforeOfflineBootapplication(this, e);
           }
        }

        

        public event AfterOfflineBootApplicationEventHandler AfterOfflineBootapplication = delegate {};

        protected virtual void OnAfterOfflineBootapplication(OnlineEventArgs e)
        {
           if (this.AfterOfflineBootapplication != null)
           {
              this.AfterOfflineBootapplication(this, e);
           }
        }

        public event AfterApplicationResetEventHandler AfterApplicationReset = delegate {};


        protected virtual void OnAfterApplicationReset(OnlineResetEventArgs e)
        {
           if (this.AfterApplicationReset != null)
           { 
              this.AfterApplicationReset(this, e);
           }
        }
        #endregion


        #region IOnlineApplication13 Members

        #region Unimplemented IApplicationInfo
        private string ProjectName 
        {
           get 
           {
			   return "Not supported in safety applications";
           }

        }
        private string Version 
        {
           get
           {
			   return "Not supported in safety applications";
           }
        }
        private string Author 
        {
           get 
           {
			   return "Not supported in safety applications";
           }


        }
        private string Description 
        {
           get 
           {
			   return "Not supported in safety applications";
           }


        }
        private string Profile 
        {
           get 
           {
			   return "Not supported in safety applications";
           }


        }
        private DateTime LastModification 
        {
           get 
           {
			   return new DateTime(1970,1,1,0,0,0);
           }


        }
        #endregion



        public IOnlineApplicationInfo ReadApplicationInfo()
        {
            throw new InvalidOperationException("ReadApplicationInfo not implemented in safety applications");
        }

        public void StreamDownloadCommandForHexFile(BinaryWriter writer)
        {
            throw new InvalidOperationException("StreamDownloadCommandForHexFile not implemented in safety applications");
        }


        public void DownloadNoGenerateCode(bool bOnlineChange)
        {
            throw new InvalidOperationException("DownloadNoGenerateCode not implemented in safety applications");
        }


        #endregion
      

        #region Unimplemented IDebugSourcePositionInformation members
        /// <summary>
        /// Call stack and current position data do not exist for safety applications. These
        /// properties return null, and CurrentHitCount returns -1.
        /// </summary>
        public ICallStackEntry[] CallStack 
        {
           get 
           {
              return null;
           }
        }

        public IDataLocation CurrentPosition
        {
           get 
           {
              return null;
           }
        }

        public int CurrentHitCount
        {
           get 
           {
              return -1;
           }
        }

        public string CurrentInstancePath
        {
           get 
           {
              return null;
           }
        }

        public IVarRef CurrentInstanceVarRef
        {
           get 
           {
              return null;
           }
        }

        #endregion

        #region IOnlineApplication6 Members
        /// <summary>
        /// Set by CreateBootProject to whether the boot application was actually created; false
        /// until then.
        /// </summary>
        private bool _bUserClickedOK = false;

        public bool BootApplicationUserOK {
           get 
           {
              return _bUserClickedOK;
           }
        }
        #endregion
    }
}
