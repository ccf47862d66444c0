using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Import;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
    /// <summary>
    /// The controller handles the online status view based on the PNIO configuration and the state of watchpoints.
    /// </summary>
    internal class DiagController : IStatusPageController
    {
        /// <summary>
        /// Manager for watchpoints.
        /// </summary>
        private readonly WatchpointManager wm = new WatchpointManager();
        /// <summary>
        /// Monitors watchpoints related to the online status.
        /// </summary>
        private WatchpointMonitor watchpointMonitor;
        /// <summary>
        /// sends  record data read commands
        /// </summary>
        private RecordDataReadService recordDataReadService;
        /// <summary>
        /// The handle of the project containing the device associated with this controller.
        /// </summary>
        private int projectHandle;
        /// <summary>
        /// The guid of the device associated with the connector associated with this controller.
        /// </summary>
        private Guid objectGuid;
        /// <summary>
        /// The connector Id of the connector associated with this controller.
        /// </summary>
        private int connectorID;
        /// <summary>
        /// Contains the internal submodules that were found in the configuration.
        /// </summary>
        private List<Submodule> internalSubmodules = new List<Submodule>();
        /// <summary>
        /// The module present at the connector.
        /// <remarks>Not containing values may mean that no module is attached, or that the device does not have been configured yet.</remarks>
        /// </summary>
        private Module module;
        /// <summary>
        /// The module type of the connector. Selects the index used for reading diagnostics.
        /// </summary>
        public int ModuleType
        {
            get; private set;
        }
        /// <summary>
        /// The flags indicating the state of the device object.
        /// </summary>
        internal class ConFlags
        {
            internal bool configured;
            internal bool active;
            internal bool found;
            internal bool diag;
            internal bool error;
        }
        /// <summary>
        /// The device states an instance of a device object may have.
        /// </summary>
        public enum DeviceStates
        {
            /// <summary>
            /// The device object is not configured or not monitored.
            /// </summary>
            Off = 0,
            /// <summary>
            /// The device object is configured but not active.
            /// </summary>
            Configured = 1,
            /// <summary>
            /// The device object is active but has an error or was not found.
            /// </summary>
            ModuleError = 2,
            /// <summary>
            /// The device object is not active, has an error and was not found.
            /// </summary>
            Aborted = 3,
            /// <summary>
            /// The device object is active, was found and has diagnostics.
            /// </summary>
            Diagnosis = 4,
            /// <summary>
            /// The device is fine.
            /// </summary>
            OK = 5
        }
        /// <summary>
        /// The state of the device object.
        /// </summary>
        private DeviceStates DeviceState
        {
            get; set;
        }
        /// <summary>
        /// Update all module states.
        /// </summary>
        private void UpdateModuleStates()
        {
            // While set, incoming state callbacks only store their value and do not trigger
            // diagnosis loading or view refresh, so the batch of watchpoint reads cannot start
            // several loads.
            inModuleStateUpdate = true;
            try
            {
                // reset all flags [IE-14298]
                ResetModuleStateFlags();
                // read current watchpoint values
                this.wm.UpdateWatchpoints();
            }
            catch (Exception) { }
            finally { inModuleStateUpdate = false; }
        }
        /// <summary>
        /// The state of the module at the connector.
        /// </summary>
        public ushort ModuleState { get; set; } = ushort.MaxValue;
        /// <summary>
        /// Receives updates of the module state.
        /// </summary>
        /// <param name="moduleState">The state of the module</param>
        private void UpdateModuleState(ushort moduleState)
        {
            // ModuleState starts at ushort.MaxValue after a reset, so any received value,
            // including zero, marks a real update.
            this.ModuleState = moduleState;
            this.moduleStateUpdated = true;
            // Reacts only once the connector flags have been read at least once, so diagnosis is
            // never requested before active and found are known.
            if (!inModuleStateUpdate && deviceStateUpdated)
            {
                if (conFlags.active && conFlags.found && CheckModuleStateNeedDiag())
                {
                    LoadDiag();
                }
                else { view.RefreshModuleStates(); }
            }
        }
        /// <summary>
        /// Receives updates of the submodule state.
        /// </summary>
        /// <param name="submoduleNr">The submodule number of the submodule to which the state belongs to.</param>
        /// <param name="submoduleState">The state of the submodule</param>
        private void UpdateSubmoduleState(int submoduleNr, ushort submoduleState)
        {
            // Keyed by submodule number; a repeated update overwrites the entry, so the count
            // compared in CheckDiagStatesUpdated grows only once per submodule.
            this.submoduleStates[submoduleNr] = submoduleState;
            if (!inModuleStateUpdate && deviceStateUpdated)
            {
                if (conFlags.active && conFlags.found && CheckModuleStateNeedDiag())
                {
                    LoadDiag();
                }
                else { view.RefreshModuleStates(); }
            }
        }
        /// <summary>
        /// Check whether the current states of the module require new diagnostics loaded from the stack.
        /// </summary>
        /// <returns>True if the presence or absence of an error submodule state shall trigger loading diagnostics, else false.</returns>
        private bool CheckModuleStateNeedDiag()
        {
            // need diag only if all states for which reception is announced have been received
            if (CheckDiagStatesUpdated() && ModuleState != 0)
            {
                // check for individual submodule state 
                foreach (ushort state in submoduleStates.Values)
                {
                    // Zero and 0x7fff are skipped and never trigger loading diagnostics on their
                    // own.
                    if (state != 0 && state != 0x7fff)
                    {
                        SubmoduleState submoduleState = new SubmoduleState(state);
                        // The format indicator selects how the rest of the state word is read:
                        // extended states carry separate diagnosis and maintenance bits, simple
                        // states a single detail code.
                        if (submoduleState.FormatIndicator)
                        {
                            // extended format
                            if (submoduleState.IdentInfo != SubmoduleState.IdentInfos.NoSubmodule &&
                                (submoduleState.DiagInfo || submoduleState.MaintenanceDemanded ||
                                submoduleState.MaintenanceRequired || submoduleState.QualifiedInfo))
                            {
                                return true;
                            }
                        }
                        else
                        {
                            //simple format
                            switch (submoduleState.Detail)
                            {
                                case SubmoduleState.Details.Wrong_submodule:
                                case SubmoduleState.Details.ApplicationReadyPending:
                                case SubmoduleState.Details.Substitute:
                                    return true;
                            }
                        }
                    }
                }
            }
            // Also returned when any announced state is still missing, so a partial set of updates
            // never starts a load.
            return false;
        }
        /// <summary>
        /// Check whether the state of the first submodule or the module state indicate that no submodules can be associated.
        /// </summary>
        /// <returns>A boolean value that indicates whether a submodule status update may be requested.</returns>
        private bool CheckStateNoModule()
        {
            // check module state
            bool noModule = HasModule && (ModuleState == 0);
            // check submodule state
            bool noSubmodules = false;
            // Only the first internal submodule is checked; when none is known, submodules cannot
            // make this return false.
            if (internalSubmodules != null && internalSubmodules.Count > 0)
            {
                // look first subslot only
                ushort state = 0;
                if (submoduleStates.TryGetValue(internalSubmodules[0].subslotNumber, out state))
                {
                    SubmoduleState submoduleState = new SubmoduleState(state);
                    noSubmodules = (submoduleState.FormatIndicator && submoduleState.IdentInfo == SubmoduleState.IdentInfos.NoSubmodule) ||
                        (!submoduleState.FormatIndicator && submoduleState.Detail == SubmoduleState.Details.No_submodule);
                }
            }
            // True means a submodule status update may be requested.
            return !(noModule || noSubmodules);
        }
        /// <summary>
        /// Reset all flags for received module states.
        /// </summary>
        private void ResetModuleStateFlags()
        {
            // Restores the "nothing received" marker and empties the map, so
            // CheckDiagStatesUpdated stays false until all announced states arrive again.
            ModuleState = ushort.MaxValue;
            hasModuleState = false;
            moduleStateUpdated = false;
            submoduleStates.Clear();
        }
        /// <summary>
        /// The online status view.
        /// </summary>
        private readonly StatusPageControl view;
        /// <summary>
        /// Service requesting online data
        /// </summary>
        private OnlineServices.ProfinetServices service = new ProfinetServices();
        /// <summary>
        /// Indicates that a module state update is handled by the controller.
        /// </summary>
        private bool inModuleStateUpdate;
        /// <summary>
        /// Indicates that an update from a device object has been received.
        /// </summary>
        private bool deviceStateUpdated;
        /// <summary>
        /// Indicates that a device object has a module state.
        /// </summary>
        private bool hasModuleState;
        /// <summary>
        /// Indicates that the module state has been updated.
        /// </summary>
        private bool moduleStateUpdated;
        /// <summary>
        /// The number of submodules of the device object.
        /// </summary>
        /// <remarks>Contains the number of module states.</remarks>
        private int submoduleStateCount;
        /// <summary>
        /// Contains the submodule numbers and the associated state of a module.
        /// </summary>
        private Dictionary<int, ushort> submoduleStates = new Dictionary<int, ushort>();
        /// <summary>
        /// Flags indicating the state of the device object.
        /// </summary>
        private ConFlags conFlags = new ConFlags();
        /// <summary>
        /// Indicates that all module alarms will be requested with a single service request.
        /// </summary>
        private bool allModuleAlarms = true;
        /// <summary>
        /// Indicates that the device is a CIFX.
        /// </summary>
        public bool IsCIFX { get; private set; } = false;
        /// <summary>
        /// The diag indicator flag of the module.
        /// Error associated with a submodule.
        /// </summary>
        private bool diagIndicator;
        /// <summary>
        /// The alarm / diag data for all modules of the device (but not accumulated).
        /// </summary>
        private readonly List<AlarmModel> alarmModels = new List<AlarmModel>();
        /// <summary>
        /// Alarms that already have been retrieved.
        /// </summary>
        private readonly List<AlarmModel> processedAlarms = new List<AlarmModel>();
        /// <summary>
        /// Indicates whether the device object as an associated device that holds a module with the required flags.
        /// </summary>
        public bool HasModule { get; set; }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="view">The view of the Online Status view.</param>
        internal DiagController(StatusPageControl view)
        {
            this.view = view;
        }
        /// <summary>
        /// Indicates that diagnostics for the module are currenty being loaded.
        /// </summary>
        private bool loadingDiag;
        /// <summary>
        /// Indicates that the requested diagnostics data has been received.
        /// </summary>
        private bool receivedDiagData;
        /// <summary>
        /// Update the diagnostics indicator.
        /// </summary>
        private void DiagIndicatorUpdated(object sender, EventArgs e)
        {
            // Indicator changes are ignored unless the monitor exists and is running, so no
            // services are sent while offline.
            if (this.watchpointMonitor != null && this.watchpointMonitor.IsMonitoring)
            {
                if (sender is AlarmModel)
                {
                    //special diag indicator handling 
                    var alarmModel = (sender as AlarmModel);
                    var ms = new AlarmSpecifier(alarmModel.DiagIndicator);
                    var diag = ms.ARDiagnosisState || ms.SubmoduleDiagnosisState || ms.ChannelDiagnosis || ms.ManufacturerSpecificDiagnosis;
                    // Once record data has been received, the indicator stays set even if the new
                    // word has no diagnosis bit, so diagnosis is reloaded after the alarm service.
                    this.diagIndicator = diag || (!diag && this.receivedDiagData);
                }

                try
                {
                    // check for diagnostics reception
                    this.LoadAlarms(sender as AlarmModel);
                }
                catch (Exception ex)
                {
                    // Any failure sending the alarm request leaves an empty alarm table with the
                    // error shown.
                    view.ShowError(ex.Message);
                    view.ClearAlarms();
                }
            }
        }
        /// <summary>
        /// Load all alarms.
        /// </summary>
        private void LoadAlarms(AlarmModel alarmModel)
        {
            if (alarmModel != null)
            {
                Core.IProject prj = APEnvironment.Engine.Projects.PrimaryProject;
                if (prj != null)
                {
                    try
                    {
                        // An alarm model already waiting for a response does not send a second
                        // request.
                        if (!processedAlarms.Contains(alarmModel))
                        {
                            // In all-module mode every model is marked pending at once, because
                            // one request with subslot 0 returns the alarms of the whole module.
                            if (allModuleAlarms) { this.processedAlarms.AddRange(alarmModels); }
                            else
                            {
                                this.processedAlarms.Add(alarmModel);
                            }
                            var cmd = new GetDiagCommand();
                            cmd.API = 0;
                            cmd.Slot = module.slotNumber;
                            cmd.Subslot = allModuleAlarms ? (ushort)0 : alarmModel.Submodule.subslotNumber;
                            // When the request cannot be sent, the service is closed at once since
                            // no callback will close it.
                            if (!this.service.SendGetDiagService(cmd, GetAlarmsServiceFinished))
                            {
                                this.service.CloseService();
                                if (allModuleAlarms) { this.processedAlarms.RemoveAll(alarmModels.Contains); }
                                else { this.processedAlarms.Remove(alarmModel); }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        this.service.CloseService();
                        if (allModuleAlarms) { this.processedAlarms.RemoveAll(alarmModels.Contains); }
                        else { this.processedAlarms.Remove(alarmModel); }
                        // Rethrown for DiagIndicatorUpdated, which shows the message; "throw ex"
                        // resets the stack trace.
                        throw ex;
                    }
                }
            }
        }
        /// <summary>
        /// Receives the result of the get diag service.
        /// </summary>
        /// <param name="result">The result to retrieve the object to be set.</param>
        public void GetAlarmsServiceFinished(IAsyncResult result)
        {
            GetDiagCommand command = null;
            ProfinetOnlineService pnService = null;
            if (result != null)
            {
                pnService = result.AsyncState as ProfinetOnlineService;
                if (pnService != null) { command = pnService.service as GetDiagCommand; }
            }

            // The service is closed before the result is evaluated, whether or not a command can
            // be recovered.
            if (this.service != null) { this.service.CloseService(); }

            if (command != null)
            {
                List<AlarmNotification> notifications = null;
                // In all-module mode the response already holds every alarm, so the pending list
                // is emptied as a whole.
                if (allModuleAlarms)
                {
                    notifications = command.Alarms;
                    processedAlarms.Clear();
                }
                else
                {
                    foreach (var am in alarmModels)
                    {
                        // Every model with the response subslot is updated and released from the
                        // pending list; duplicate subslots get the same list.
                        if (am.Submodule.subslotNumber == command.Subslot)
                        {
                            processedAlarms.Remove(am);
                            am.Alarms = command.Alarms;
                        }
                    }
                    //build diag data in order as specified by AlarmModel instances
                    notifications = new List<AlarmNotification>();
                    // Collecting in model order keeps the display stable before sorting; models
                    // without alarms contribute nothing.
                    foreach (var am in this.alarmModels) { if(am.Alarms != null) { notifications.AddRange(am.Alarms); } }
                }

                if (notifications != null)
                {
                    // sort alarms according to time of occurence.
                    notifications.Sort(new Comparison<AlarmNotification>(delegate (AlarmNotification a1, AlarmNotification a2)
                    {
                        // Sorting is by alarm time first and then by the 11-bit sequence number
                        // from the specifier, e.g. specifier 0x8805 gives sequence 5.
                        int cmp = a1.AlarmTime.CompareTo(a2.AlarmTime);
                        if (cmp != 0) { return cmp; }
                        AlarmSpecifier as1 = new AlarmSpecifier(a1.AlarmSpecifier);
                        AlarmSpecifier as2 = new AlarmSpecifier(a2.AlarmSpecifier);
                        return as1.SequenceNumber.CompareTo(as2.SequenceNumber);
                    }));
                    // show result in alarm table
                    view.DisplayAlarms(notifications);
     
                }
                // present error or continue in UpdateAfterAlarmService
                if (pnService.ServiceException != null)
                {
                    view.ShowError(pnService.ServiceException.Message);
                    view.ClearAlarms();
                }
                else { this.UpdateAfterAlarmService(); }
            }
        }
        /// <summary>
        /// Updates the view after the alarm servicd has been executed.
        /// </summary>
        private void UpdateAfterAlarmService()
        {
            // Module states are read again after alarms change, because the submodule states may
            // have changed with them.
            this.UpdateModuleStates();
            view.RefreshModuleStates();
            // Diagnosis is loaded only when all announced states are present and the device is
            // active and found.
            if (CheckDiagStatesUpdated() && this.conFlags.active && this.conFlags.found)
            {
                if (this.diagIndicator || CheckModuleStateNeedDiag()) { LoadDiag(); }
            }
        }
        /// <summary>
        /// Clear all alarms.
        /// </summary>
        public void ClearAlarms()
        {
            try
            {
                Core.IProject prj = APEnvironment.Engine.Projects.PrimaryProject;
                if (prj != null)
                {
                    // In all-module mode every model sends an acknowledge with subslot 0, so the
                    // same request goes out once per model.
                    foreach (var am in alarmModels)
                    {
                        var cmd = new AckDiagCommand();
                        cmd.API = 0;
                        cmd.Slot = module.slotNumber;
                        cmd.Subslot = (allModuleAlarms) ? (ushort)0 : am.Submodule.subslotNumber;
                        if (!this.service.SendAckDiagService(cmd, AckDiagServiceFinished))
                        {
                            this.service.CloseService();
                        }
                    }


                }
            }
            catch { this.service.CloseService(); }
        }
        /// <summary>
        /// Receives the result of the acknowledge diagnoses service.
        /// </summary>
        /// <param name="result">The result to retrieve the object that was acknowledged.</param>
        public void AckDiagServiceFinished(IAsyncResult result)
        {
            AckDiagCommand command = null;
            if (result != null)
            {
                ProfinetOnlineService pnService = result.AsyncState as ProfinetOnlineService;
                if (pnService != null) { command = pnService.service as AckDiagCommand; }
            }

            if (this.service != null) { this.service.CloseService(); }
            if (command != null)
            {
                foreach(var am in alarmModels)
                {
                    // Alarms of models whose subslot matches the acknowledged one are cleared;
                    // with subslot 0 only models on subslot 0 match, yet the whole view is
                    // cleared.
                    if(am.Submodule.subslotNumber == command.Subslot) { am.Alarms.Clear(); }
                }
                view.ClearAlarms();
            }
        }
        /// <summary>
        /// Load diagnostics.
        /// </summary>
        private void LoadDiag()
        {
            // Only one read may be in flight; the flag is cleared in RecvDiagData or when sending
            // fails.
            if (loadingDiag) { return; }
            loadingDiag = true;
            // The indicator is consumed by this request, so a later change has to set it again to
            // trigger another load.
            diagIndicator = false;
            try
            {
                var cmd = new RecordDataReadCommand();
                cmd.API = 0;
                cmd.Slot = module.slotNumber;
                cmd.Subslot = 1;
                cmd.Index = 0xC00C; // by default request diagnosis information

                // The first internal submodule replaces the default subslot 1.
                if (internalSubmodules != null && internalSubmodules.Count > 0)
                {
                    cmd.Subslot = internalSubmodules[0].subslotNumber;
                }

                // DiagnosisGate support: overwrite index 
                if (this.ModuleType == 81) { cmd.Index = 0xC00C; }
                else if (this.ModuleType == 82) { cmd.Index = 0xC00C; }
                else if (this.ModuleType == 84) { cmd.Index = 0x800C; }


                recordDataReadService.ReadRecordData(cmd, new RecordDataReadCallback(RecvDiagData));
            }
            catch (Exception ex)
            {
                // On a send failure no response will arrive, so the guard is released here.
                loadingDiag = false;
                view.ShowError(DiagRes.ErrorFailedSendigRequest + " " + ex.Message);
            }
        }
        /// <summary>
        /// Receives the data transmitted in a PNIO service response and set them for the module.
        /// </summary>
        /// <param name="result">The result received with the response.</param>
        internal void RecvDiagData(RecordDataReadResult result)
        {
            try
            {
                if (result.error)
                {
                    view.ShowError(result.errorMessage);
                }
                else
                {
                    int resultLen = result.recordData.Bytes.Length;
                    // An empty record counts as no received diagnosis, which DiagIndicatorUpdated
                    // uses to decide whether the indicator stays set.
                    receivedDiagData = resultLen > 0;
                    if (resultLen > 0)
                    {
                        // there's something in the result
                        try
                        {
                            // read all input data
                            var diagList = new List<DiagnosisData>();
                            var dd = DiagnosisData.Read(result.recordData);
                            diagList.Add(dd);
                            // A non-empty record holds one or more consecutive diagnosis blocks;
                            // reading continues until the read position reaches the record length.
                            while (result.recordData.Pos < resultLen)
                            {
                                dd = DiagnosisData.Read(result.recordData);
                                diagList.Add(dd);
                            }

                            view.DisplayDiag(diagList);
                        }
                        catch
                        {
                            // Blocks already parsed are dropped when a later block cannot be read,
                            // and only the error is shown.
                            view.ShowError(DiagRes.ErrorCorruptDiagData);
                        }
                    }
                    else { view.ClearDiag(true); }

                }
            }
            catch (Exception) { }
            finally { loadingDiag = false; }
        }
        /// <summary>
        /// Register for updates regarding changes in the device description.
        /// </summary>
        /// <param name="deviceObject">The active device object.</param>
        /// <param name="con">The connector associated with this page controller.</param>
        public void Register(IDeviceObject deviceObject, IConnector con)
        {
            projectHandle = deviceObject.MetaObject.ProjectHandle;
            objectGuid = deviceObject.MetaObject.ObjectGuid;
            connectorID = con.ConnectorId;
            ModuleType = con.ModuleType;
            var pncfg = GetPNConfig();
            if (pncfg != null)
            {
                //CIFX checks
                this.IsCIFX = (pncfg.masterConfig.ethernetAdpaterGUID == System.Guid.Empty);

                PNIODevice dev = null;
                // Module type 80 is the master itself: its module and submodules come from the
                // connector and the address from the master configuration.
                if (con.ModuleType == 80)
                {
                    //master 
                    this.module = ModuleData.LoadModule(con);
                    this.HasModule = true;

                    //get internal submodules
                    var sudata = new SubModuleData2();
                    this.internalSubmodules = sudata.ReadSubmodules(con);

                    //evaluate possible Hilscher FW exception [FENVAVEL-58833]
                    this.allModuleAlarms = true;
                    service.SlaveAddress = IPTool.ConvertIPBytes(pncfg.masterConfig.IPAddress);

                    service.MasterGuid = pncfg.guid;
                    recordDataReadService = new RecordDataReadService(service);
                }
                else if (pncfg.index.TryGetValue(this.objectGuid, out dev))
                {
                    SlaveConfig slave = null;
                    ModuleConfig module = null;
                    if (dev is SlaveConfig)
                    {
                        //get configured submodules
                        slave = dev as SlaveConfig;
                        this.module = slave.module;
                        this.HasModule = true;

                        //get internal submodules
                        this.internalSubmodules = slave.internalSubmodules;

                        //evaluate possible Hilscher FW exception [FENVAVEL-58833]
                        this.allModuleAlarms = pncfg.masterConfig.onlineServiceVersion >= 0x03050300u;
                    }
                    else if (dev is ModuleConfig)
                    {
                        module = dev as ModuleConfig;
                        slave = pncfg.GetParent(module.guid) as SlaveConfig;
                        this.module = module.module;
                        this.HasModule = true;

                        //get internal submodules
                        this.internalSubmodules = module.internalSubmodules;

                        //evaluate possible Hilscher FW exception [FENVAVEL-58833]
                        this.allModuleAlarms = pncfg.masterConfig.onlineServiceVersion >= 0x03050300u;
                    }
                    else if (dev is SubmoduleConfig)
                    {
                        var sm = dev as SubmoduleConfig;
                        PNIODevice parent = pncfg.GetParent(sm.guid);
                        if (parent is ModuleConfig)
                        {
                            module = parent as ModuleConfig;
                            slave = pncfg.GetParent(module.guid) as SlaveConfig;
                            this.module = module.module;
                        }
                        else if (parent is SlaveConfig)
                        {
                            slave = parent as SlaveConfig;
                            this.module = slave.module;
                        }
                        // Only the configured submodule is monitored, so states and alarms cover a
                        // single subslot.
                        this.internalSubmodules = new List<Submodule>();
                        this.internalSubmodules.Add(sm.submodule);
                    }
                    // Without a slave parent the slave address is left unchanged.
                    if (slave != null)
                    {
                        service.SlaveAddress = IPTool.ConvertIPBytes(slave.slaveCom.IPAddress);
                    }
                    service.MasterGuid = pncfg.guid;
                    //for downloading diag / getting alarms
                    recordDataReadService = new RecordDataReadService(service);
                }
                // One alarm model per internal submodule, in configuration order; this order sets
                // the order of alarms shown in per-subslot mode.
                foreach (var subm in this.internalSubmodules)
                {
                    var am = new AlarmModel();
                    am.DiagIndicatorUpdated += new EventHandler(this.DiagIndicatorUpdated);
                    am.SubmoduleNr = (ushort)subm.submoduleNr;
                    am.Submodule = subm;
                    alarmModels.Add(am);
                }
            }
        }
        public void RegisterWatchpoints()
        {
            // The connector flags are read once at once, so the device state is shown before the
            // first change event.
            APEnvironment.DeviceController.ModuleStatusChanged += new ModuleStatusEventHandler(OnConnectorFlagsChanged);
            UpdateConnectorFlags();

            watchpointMonitor = new WatchpointMonitor(this.projectHandle, this.objectGuid);
            watchpointMonitor.StartMonitoring += new WatchpointMonitor.MonitoringEventHandler(StartMonitoring);
            watchpointMonitor.StopMonitoring += new WatchpointMonitor.MonitoringEventHandler(StopMonitoring);
            watchpointMonitor.Start();
        }
        /// <summary>
        /// Unregister from updates.
        /// </summary>
        public void Unregister()
        {
            // The handler is removed by delegate equality, so a new delegate for the same method
            // detaches the one added on registration.
            APEnvironment.DeviceController.ModuleStatusChanged -= new ModuleStatusEventHandler(OnConnectorFlagsChanged);
            if (watchpointMonitor != null)
            {
                watchpointMonitor.Stop();
            }

            GsdmlBuffer.RemoveEditor(view.ConnectorEditorFrame.Editor);
        }
        /// <summary>
        /// Start monitoring online state.
        /// </summary>
        /// <remarks>Called as a call back by the watch point monitor.</remarks>
        private void StartMonitoring(object sender, EventArgs e)
        {
            ResetModuleStateFlags();
            diagIndicator = false;
            IConnector con = view.ConnectorEditorFrame.GetConnector(connectorID, false);
            // A device without the module state parameter never waits for a module state in
            // CheckDiagStatesUpdated.
            IParameter parameter = con.HostParameterSet.GetParameter(ConfigParamID.moduleStateID);
            if (parameter != null)
            {
                //device has module state
                hasModuleState = true;
                wm.CreateWatchpoint(parameter, varRef =>
                {
                    ushort ms = wm.GetValue<ushort>(varRef);
                    UpdateModuleState(ms);
                });
            }
            foreach (var submodule in internalSubmodules)
            {
                parameter = con.HostParameterSet.GetParameter(ParamIDFactory.CreateSubmoduleDiagID(submodule.submoduleNr));
                if (parameter != null)
                {
                    //to check whether updates are received for all submodules 
                    submoduleStateCount++;
                    // create the local variable because of the capture in the lambda, see CreateWatchpoint(parameter, (varRef) => { ...
                    var snr = submodule.submoduleNr;
                    wm.CreateWatchpoint(parameter, varRef =>
                    {
                        ushort ss = wm.GetValue<ushort>(varRef);
                        UpdateSubmoduleState(snr, ss);
                    });
                }
            }
            // set watchpoints for alarms
            foreach (var am in this.alarmModels) { am.CreateWatchpoints(con); }
        }
        /// <summary>
        /// Stop monitoring online state.
        /// </summary>
        private void StopMonitoring(object sender, EventArgs e)
        {
            // Everything is reset so a restart of monitoring waits for new connector flags and
            // states before loading diagnosis.
            deviceStateUpdated = false;
            // The count must be cleared here because StartMonitoring only adds to it.
            submoduleStateCount = 0;
            ResetModuleStateFlags();
            diagIndicator = false;
            receivedDiagData = false;
            conFlags.active = false;
            conFlags.found = false;
            conFlags.diag = false;
            conFlags.error = false;
            view.ChangeDeviceState(DeviceStates.Off, false);
            wm.RemoveWatchpoints();
            foreach (var am in alarmModels) { am.Reset(); }
        }
        /// <summary>
        /// Returns the PNIO configuration associated with this instance. 
        /// </summary>
        /// <returns>The PNIO configuration associated with this instance.</returns>
        internal PNIOConfig GetPNConfig()
        {
            return APEnvironment.ConfigController.FindPNConfigByDevice(projectHandle, objectGuid);
        }

        /// <summary>
        /// Create submodule node collections.
        /// </summary>
        /// <returns>The list of submodule nodes for the device associated device object.</returns>
        public List<SubmoduleNode> CreateSubmoduleNodes()
        {
            var subms = new List<SubmoduleNode>();
            PNIOConfig pncfg = GetPNConfig();
            if (pncfg != null)
            {
                PNIODevice dev = null;
                // The master is recognised by the configuration GUID being the object GUID, not by
                // the module type.
                if (pncfg.guid == objectGuid)
                {
                    // submodules of master (iodriver) device
                    foreach (var sm in internalSubmodules)
                    {
                        var node = new SubmoduleNode(pncfg, sm);
                        node.Slot = module.slotNumber;
                        subms.Add(node);
                    }
                }
                else if (pncfg.index.TryGetValue(objectGuid, out dev))
                {
                    // submodules of slave device
                    SlaveConfig slave = null;
                    ModuleConfig module = null;
                    if (dev is SlaveConfig)
                    {
                        slave = dev as SlaveConfig;
                        foreach (var sm in slave.internalSubmodules)
                        {
                            var node = new SubmoduleNode(slave, sm);
                            subms.Add(node);
                        }
                    }
                    else if (dev is ModuleConfig)
                    {
                        module = dev as ModuleConfig;
                        slave = pncfg.GetParent(module.guid) as SlaveConfig;
                        foreach (var sm in module.internalSubmodules)
                        {
                            var node = new SubmoduleNode(module, sm);
                            subms.Add(node);
                        }
                    }
                    else if (dev is SubmoduleConfig)
                    {
                        var sm = dev as SubmoduleConfig;
                        module = pncfg.GetParent(sm.guid) as ModuleConfig;
                        var node = new SubmoduleNode(module, sm.submodule);
                        subms.Add(node);
                    }
                }
            }

            // set states
            foreach (var subm in subms)
            {
                ushort state;
                // Looked up by submodule number, matching the key set in the state watchpoints;
                // submodules without a received state keep their default.
                if (submoduleStates.TryGetValue(subm.Submodule.submoduleNr, out state))
                {
                    subm.ChangeState(state);
                }
            }

            return subms;
        }
        /// <summary>
        /// Called as a callback receiving updates for connectors.
        /// </summary>
        /// <param name="sender">The object sending the update event.</param>
        /// <param name="e">Informations about the update event.</param>
        private void OnConnectorFlagsChanged(object sender, IModuleStatusEventArgs e)
        {
            // The event is raised for all connectors, so only this device and connector are
            // handled.
            if (e.ObjectGuid == objectGuid && e.ConnectorId == connectorID)
            {
                UpdateConnectorFlags();
            }
        }
        private void UpdateConnectorFlags()
        {
            //protect against engine not connected
            if (APEnvironment.Engine.Projects.PrimaryProject == null) { return; }

            int handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            ModuleStatus flags;
            if (APEnvironment.DeviceController.GetModuleStatus(handle, objectGuid, connectorID, out flags))
            {
                // set device state
                var state = DeviceStates.Off;
                const ModuleStatus configMask = ModuleStatus.Enabled | ModuleStatus.Registered | ModuleStatus.Configured;
                // Configured only when all three bits are set; otherwise the state stays Off and
                // all other flags are cleared.
                conFlags.configured = (flags & configMask) == configMask;
                // The flags are cleared here; the previous active flag is kept for the comparison
                // below.
                bool wasActive = conFlags.active;
                conFlags.active = false;
                conFlags.found = false;
                conFlags.diag = false;
                conFlags.error = false;
                if (conFlags.configured)
                {
                    state = DeviceStates.Configured;
                    var active = flags.HasFlag(ModuleStatus.Active);
                    var found = flags.HasFlag(ModuleStatus.Found);
                    var diag = flags.HasFlag(ModuleStatus.Diag);
                    var error = flags.HasFlag(ModuleStatus.PlugError) || flags.HasFlag(ModuleStatus.Error);
                    bool becameActive = false;

                    if (wasActive != active)
                    {
                        becameActive = active;
                        if (becameActive)
                        {
                            UpdateModuleStates();
                        }
                        else
                        {
                            ResetModuleStateFlags();
                            diagIndicator = false;
                        }
                    }

                    conFlags.active = active;
                    conFlags.found = found;
                    conFlags.diag = diag;
                    conFlags.error = error;
                    // Later checks override earlier ones: OK, then Diagnosis, then ModuleError;
                    // Aborted applies only when inactive.
                    if (active) { state = DeviceStates.OK; }
                    if (active && diag && found)
                    {
                        state = DeviceStates.Diagnosis;
                    }
                    if (active)
                    {
                        if (error || !found)
                        {
                            state = DeviceStates.ModuleError;
                        }
                    }
                    if (!active && error && !found)
                    {
                        state = DeviceStates.Aborted;
                    }
                    // Diagnosis is loaded on activation only when the device reports diagnosis and
                    // was found.
                    if (becameActive && diag && found)
                    {
                        if (diagIndicator || CheckModuleStateNeedDiag())
                        {
                            LoadDiag();
                        }
                    }
                }
                DeviceState = state;
                deviceStateUpdated = true;
                // The second argument tells the view whether all announced states have been
                // received.
                view.ChangeDeviceState(DeviceState, CheckDiagStatesUpdated());
            }
        }
        /// <summary>
        /// Check whether all states announced to be received are actually received.
        /// </summary>
        /// <returns>False if some state variables are not received!</returns>
        private bool CheckDiagStatesUpdated()
        {
            bool stateUpdated =
                // module state case:
                !hasModuleState || (hasModuleState && moduleStateUpdated);
            bool subStateUpdated =
                // All submodules have their state updated.
                submoduleStateCount == submoduleStates.Count;
            return stateUpdated && subStateUpdated;
        }
    }
}
