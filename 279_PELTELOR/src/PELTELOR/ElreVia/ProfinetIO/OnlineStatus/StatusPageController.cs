/*
 * Drives a status page view for one PROFINET device object: the IO-Link master connector, a slave,
 * a module or a submodule. Register resolves the object in the master's configuration to its slot
 * module, internal submodules and owning slave, and subscribes to device status events.
 * RegisterWatchpoints also follows the connector's module status flags and shows the slave's
 * stored status. Status events for the matching application or device switch the view between Off,
 * Aborted or the diagnosis, and trigger alarm loading. Alarm reads and acknowledgements are
 * asynchronous calls on one shared service, closed in their completion handlers; Unregister
 * removes both event subscriptions.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using PELTELOR.ElreVia.ProfinetIO.IOLink;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
    //  status page controller
    //////////////////////////////////////////////////////////////////////////
    internal class StatusPageController : IStatusPageController
    {
        private RecordDataReadService recordDataReadService;
        private int projectHandle;
        private Guid objectGuid;
        /// <summary>
        /// GUID that device-level status events must carry to reach this page: the owning slave's
        /// GUID, or the master configuration's GUID for the IO-Link master connector.
        /// </summary>
        private Guid deviceGuid;
        private int connectorID;
        /// <summary>
        /// Slot module whose slot number addresses alarm reads and acknowledgements; only Register
        /// sets it, so LoadAlarms and ClearAlarms need Register first.
        /// </summary>
        private Module module;
        private readonly IStatusPageView view;
        private bool _changeEventRegistered;
        /// <summary>
        /// True once alarms were loaded in the current online session; an offline event clears it
        /// so the next application-online event loads them again.
        /// </summary>
        private bool _initAlarms;

        /// <summary>
        /// Connector module type, taken from the connector in Register; ClearAlarms compares it
        /// with 84.
        /// </summary>
        public int ModuleType
        {
            get;
            private set;
        }
        public bool IsCIFX
        {
            get;
            private set;
        }

        public bool HasModule
        {
            get;
            set;
        }

        /// <summary>
        /// Submodules whose subslots pass the alarm filter and that CreateSubmoduleNodes lists.
        /// </summary>
        private List<Submodule> internalSubmodules = new List<Submodule>();

        private readonly ProfinetServices _service = new ProfinetServices();

        private Guid _plcGuid = Guid.Empty;

        /// <summary>
        /// Compared with application-level status events; stays empty until Register finds a
        /// configuration.
        /// </summary>
        private Guid _appGuid = Guid.Empty;

        /// <summary>
        /// Rewritten by UpdateConnectorFlags with the latest connector bits.
        /// </summary>
        private readonly DiagController.ConFlags conFlags = new DiagController.ConFlags();

        internal StatusPageController(IStatusPageView view)
        {
            this.view = view;
        }

        /// <summary>
        /// Last state derived by UpdateConnectorFlags.
        /// </summary>
        private DiagController.DeviceStates DeviceState { get; set; }

        public ushort ModuleState { get; set; }

        /// <summary>
        /// Requests diagnosis for the whole slot (API 0, subslot 0) of the registered module, with
        /// results arriving in GetAlarmsServiceFinished. Nothing is sent when no primary project is
        /// open.
        /// </summary>
        internal void LoadAlarms()
        {
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project != null)
            {
                try
                {
                    GetDiagCommand command = new GetDiagCommand();

                    command.API = 0x0;
                    command.Slot = module.slotNumber;
                    command.Subslot = 0;
                    // On a failed send or an exception the service is closed here; after a
                    // successful send, GetAlarmsServiceFinished closes it.
                    if (!_service.SendGetDiagService(command, GetAlarmsServiceFinished))
                    {
                        _service.CloseService();
                    }
                }
                catch (Exception ex)
                {
                    _service.CloseService();
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Keeps alarms for the slot itself (subslot 0) and for the registered submodules'
        /// subslots, orders them by time, then by sequence number, and shows them.
        /// </summary>
        public void GetAlarmsServiceFinished(IAsyncResult result)
        {
            GetDiagCommand command = null;
            ProfinetOnlineService service = null;
            if (result != null)
            {
                service = result.AsyncState as ProfinetOnlineService;
                if (service != null)
                {
                    command = service.service as GetDiagCommand;
                }
            }

            if (_service != null)
            {
                _service.CloseService();
            }
            if (command != null)
            {
                List<AlarmNotification> alarms = command.Alarms;
                if (alarms != null)
                {
                    List<ushort> subslots = new List<ushort>();

                    if (internalSubmodules != null)
                    {
                        foreach (var submodule in internalSubmodules)
                        {
                            subslots.Add(submodule.subslotNumber);
                        }
                    }
                    // Example: with internal submodules at subslots 1 and 2, alarms for subslots
                    // 0, 1 and 2 stay and an alarm for subslot 3 is dropped.
                    alarms = alarms.FindAll(
                        (a) => a.Subslot == 0 || subslots.Contains(a.Subslot));

                    // Alarms with equal AlarmTime are ordered by the sequence number decoded from
                    // their specifier word.
                    alarms.Sort((a1, a2) =>
                    {
                        var res = a1.AlarmTime.CompareTo(a2.AlarmTime);
                        if (res != 0)
                        {
                            return res;
                        }
                        var s1 = new AlarmSpecifier(a1.AlarmSpecifier);
                        var s2 = new AlarmSpecifier(a2.AlarmSpecifier);

                        return s1.SequenceNumber.CompareTo(s2.SequenceNumber);
                    });
                    view.DisplayAlarms(alarms);
                }
                // service is non-null here because command came from it; a service exception
                // replaces the displayed list with an error message and an empty view.
                if (service.ServiceException != null)
                {
                    view.ShowError(service.ServiceException.Message);
                    view.ClearAlarms();
                }
            }
        }

        /// <summary>
        /// Acknowledges diagnosis for the module slot; for module type 84 with internal submodules,
        /// the first submodule's subslot is used instead of 0. Exceptions close the service and are
        /// swallowed, whereas LoadAlarms rethrows.
        /// </summary>
        public void ClearAlarms()
        {
            try
            {
                IProject project = APEnvironment.Engine.Projects.PrimaryProject;
                if (project != null)
                {
                    AckDiagCommand command = new AckDiagCommand();

                    command.API = 0x0;
                    command.Slot = module.slotNumber;
                    command.Subslot = 0;
                    // Example: type 84 whose first internal submodule sits at subslot 1 sends
                    // subslot 1; every other type sends subslot 0.
                    if (ModuleType == 84 && internalSubmodules != null && internalSubmodules.Count > 0)
                    {
                        command.Subslot = internalSubmodules[0].subslotNumber;
                    }
                    if (!_service.SendAckDiagService(command, AckDiagServiceFinished))
                    {
                        _service.CloseService();
                    }
                }
            }
            catch (Exception)
            {
                _service.CloseService();
            }
        }

        /// <summary>
        /// The view is cleared whenever the acknowledgement command comes back; the service error
        /// is not checked here.
        /// </summary>
        public void AckDiagServiceFinished(IAsyncResult result)
        {
            AckDiagCommand command = null;
            if (result != null)
            {
                ProfinetOnlineService service = result.AsyncState as ProfinetOnlineService;
                if (service != null)
                {
                    command = service.service as AckDiagCommand;
                }
            }

            if (_service != null)
            {
                _service.CloseService();
            }

            if (command != null)
            {
                view.ClearAlarms();
            }
        }

        /// <summary>
        /// Must run before the other members. It records the object's identity, finds the master
        /// configuration and fills module, submodules, the target device GUID and the service
        /// address. Without a configuration none of this is set and no status events are received.
        /// </summary>
        public void Register(IDeviceObject deviceObject, IConnector con)
        {
            projectHandle = deviceObject.MetaObject.ProjectHandle;
            objectGuid = deviceObject.MetaObject.ObjectGuid;
            connectorID = con.ConnectorId;
            ModuleType = con.ModuleType;

            PNIOConfig pnConfig = GetPNConfig();
            if (pnConfig != null)
            {
                _plcGuid = ConfigManager.GetPLCGuid(projectHandle, pnConfig.guid);
                // The application GUID is found through the PLC that owns the master;
                // application-level events are matched against it.
                _appGuid = ConfigManager.GetAppGuid(projectHandle, _plcGuid);

                APEnvironment.ConfigController.DeviceStatusChanged += OnlineStatus_DeviceStatusChanged;
                _changeEventRegistered = true;

                // An empty Ethernet adapter GUID on the master marks the CIFX case.
                IsCIFX = (pnConfig.masterConfig.ethernetAdpaterGUID == Guid.Empty);

                PNIODevice pnDevice = null;
                // For the IO-Link master connector, module and submodules are read from the
                // connector itself and requests go to the master's IP address.
                if (con.ModuleType == IOLinkConstants.IOL_Master)
                {
                    module = ModuleData.LoadModule(con);
                    HasModule = true;

                    SubModuleData2 submodData = new SubModuleData2();
                    internalSubmodules = submodData.ReadSubmodules(con);
                    _service.SlaveAddress = IPTool.ConvertIPBytes(pnConfig.masterConfig.IPAddress);
                    _service.MasterGuid = pnConfig.guid;
                    deviceGuid = pnConfig.guid;
                    recordDataReadService = new RecordDataReadService(_service);
                }
                else if (pnConfig.index.TryGetValue(objectGuid, out pnDevice))
                {
                    SlaveConfig slave = null;
                    // This local ModuleConfig differs from the field this.module, which holds the
                    // slot Module.
                    ModuleConfig module = null;
                    if (pnDevice is SlaveConfig)
                    {
                        slave = pnDevice as SlaveConfig;
                        this.module = slave.module;
                        HasModule = true;
                        internalSubmodules = slave.internalSubmodules;
                    }
                    else if (pnDevice is ModuleConfig)
                    {
                        module = pnDevice as ModuleConfig;
                        slave = pnConfig.GetParent(module.guid) as SlaveConfig;
                        this.module = module.module;
                        HasModule = true;
                        internalSubmodules = module.internalSubmodules;
                    }
                    else if (pnDevice is SubmoduleConfig)
                    {
                        SubmoduleConfig submodConfig = pnDevice as SubmoduleConfig;
                        PNIODevice parent = pnConfig.GetParent(submodConfig.guid);
                        if (parent is ModuleConfig)
                        {
                            module = parent as ModuleConfig;
                            slave = pnConfig.GetParent(module.guid) as SlaveConfig;
                            this.module = module.module;
                        }
                        else if (parent is SlaveConfig)
                        {
                            slave = parent as SlaveConfig;
                            this.module = slave.module;
                        }
                        internalSubmodules = new List<Submodule>();
                        internalSubmodules.Add(submodConfig.submodule);
                        // For the IO-Link profile API, event entries are loaded from the IO-Link
                        // device found for this object, when there is one.
                        if (submodConfig.submodule.api == IOLinkConstants.IOL_Profile)
                        {
                            IDeviceManagerInfo deviceManagerInfo = APEnvironment.DeviceMgr.CreateInfo(deviceObject);
                            IDeviceManagerInfo ioddInfo = IOLinkData.GetIOLinkDevice(deviceManagerInfo);
                            if (ioddInfo != null)
                            {
                                Dictionary<int, ExtEnumerationValue<int>> ioddEvents = LoadIODDEvents(ioddInfo);
                                if (ioddEvents != null)
                                {
                                    IODDEvents = ioddEvents;
                                }
                            }
                        }
                    }
                    // Device events and requests are aimed at the owning slave, whichever level
                    // was registered; with no slave found, deviceGuid and the address stay unset.
                    if (slave != null)
                    {
                        deviceGuid = slave.guid;
                        _service.SlaveAddress = IPTool.ConvertIPBytes(slave.slaveCom.IPAddress);

                        _service.MasterGuid = pnConfig.guid;
                    }
                    recordDataReadService = new RecordDataReadService(_service);
                }
            }
        }

        internal Dictionary<int, ExtEnumerationValue<int>> IODDEvents { get; private set; }
        /// <summary>
        /// Builds a lookup from each LASTEVENT enumeration value to its entry; with duplicate
        /// values the last entry wins. Returns null when no IO-Link connector is found.
        /// </summary>
        internal static Dictionary<int, ExtEnumerationValue<int>> LoadIODDEvents(IDeviceManagerInfo ioddInfo)
        {
            IConnector con = IOLinkData.FindIOLinkConnector(ioddInfo);
            if (con != null)
            {
                ParameterSetAdapter adapter = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
                EnumerationParameter<int> eventParameter = adapter.ReadEnumeration<int>(IOLinkConstants.LASTEVENT);
                Dictionary<int, ExtEnumerationValue<int>> ioddEvents = new Dictionary<int, ExtEnumerationValue<int>>();
                foreach (var enumValue in eventParameter.EnumValues)
                {
                    ioddEvents[enumValue.Value] = enumValue;
                }
                return ioddEvents;
            }
            return null;
        }
        /// <summary>
        /// Handles application-level events (handle -1, empty device GUID, matching _appGuid) and
        /// device-level events (matching device GUID and project handle); others are ignored.
        /// </summary>
        private void OnlineStatus_DeviceStatusChanged(object sender, DeviceStatusEventArgs e)
        {
            if (e.ProjectHandle == -1 && e.DeviceGuid == Guid.Empty && e.ApplicationGuid == _appGuid)
            {
                if (e.Online)
                {
                    // Alarms load once per online session; repeated application-online events do
                    // nothing until an offline event resets the flag.
                    if (!_initAlarms)
                    {
                        _initAlarms = true;
                        LoadAlarms();
                    }
                }
                else
                {
                    _initAlarms = false;
                    view.ChangeDeviceState(DiagController.DeviceStates.Off, false);
                }
            }
            else if (e.DeviceGuid == deviceGuid && e.ProjectHandle == projectHandle)
            {
                if (e.Online)
                {
                    // Missing DeviceStatus leaves errorCode at 0xffffffff and goes to DisplayDiag
                    // with null. Only a nonzero code other than 0xffffffff shows Aborted: for
                    // example, 0 displays the diagnosis and 5 shows Aborted.
                    uint errorCode = 0xffffffff;
                    if (e.DeviceStatus != null)
                    {
                        errorCode = e.DeviceStatus.errorCode;
                    }
                    if (errorCode > 0 && errorCode != 0xffffffff)
                    {
                        view.ChangeDeviceState(DiagController.DeviceStates.Aborted, false);
                    }
                    else
                    {
                        view.DisplayDiag(e.DeviceStatus);                        
                    }
                    // Device-level online events reload alarms every time, unlike
                    // application-level ones.
                    _initAlarms = true;
                    LoadAlarms();
                }
                else
                {
                    _initAlarms = false;
                    view.ChangeDeviceState(DiagController.DeviceStates.Off, false);
                }
            }
        }

        /// <summary>
        /// Subscribes to connector module status changes and applies the current flags at once. It
        /// then shows Off if the master's diagnosis manager is offline; otherwise it displays the
        /// owning slave's stored status and loads alarms. It relies on Register having set
        /// objectGuid and connectorID.
        /// </summary>
        public void RegisterWatchpoints()
        {
            APEnvironment.DeviceController.ModuleStatusChanged += OnConnectorFlagsChanged;
            this.UpdateConnectorFlags();

            PNIOConfig pnConfig = GetPNConfig();
            if (pnConfig != null)
            {
                PNIODevice pnDevice = null;
                if (pnConfig.index.TryGetValue(objectGuid, out pnDevice))
                {
                    SlaveConfig slave = null;
                    ModuleConfig module = null;
                    if (pnDevice is SlaveConfig)
                    {
                        slave = pnDevice as SlaveConfig;
                    }
                    else if (pnDevice is ModuleConfig)
                    {
                        module = pnDevice as ModuleConfig;
                        slave = pnConfig.GetParent(module.guid) as SlaveConfig;
                    }
                    else if (pnDevice is SubmoduleConfig)
                    {
                        SubmoduleConfig submodConfig = pnDevice as SubmoduleConfig;
                        PNIODevice parent = pnConfig.GetParent(submodConfig.guid);
                        if (parent is ModuleConfig)
                        {
                            module = parent as ModuleConfig;
                            slave = pnConfig.GetParent(module.guid) as SlaveConfig;
                        }
                        else if (parent is SlaveConfig)
                        {
                            slave = parent as SlaveConfig;
                        }
                    }

                    // With no diagManager, the offline check is skipped and the stored status is
                    // shown.
                    if (pnConfig.diagManager != null && !pnConfig.diagManager.Online)
                    {
                        view.ChangeDeviceState(DiagController.DeviceStates.Off, false);
                        return;
                    }
                    if (slave != null)
                    {
                        // Filled by the diagnosis manager's status requests; null after a start or
                        // stop until a result arrives.
                        DeviceStatusData data = slave.onlineStatus;
                        view.DisplayDiag(data);

                        LoadAlarms();
                    }
                }
            }
        }

        /// <summary>
        /// The status-change handler is removed only if Register subscribed it; the module-status
        /// handler is removed on every call.
        /// </summary>
        public void Unregister()
        {
            if (_changeEventRegistered)
            {
                _changeEventRegistered = false;
                APEnvironment.ConfigController.DeviceStatusChanged -= OnlineStatus_DeviceStatusChanged;
            }
            APEnvironment.DeviceController.ModuleStatusChanged -= OnConnectorFlagsChanged;
        }

        /// <summary>
        /// Finds the master configuration holding this object; Register, RegisterWatchpoints and
        /// CreateSubmoduleNodes do nothing further on null.
        /// </summary>
        internal PNIOConfig GetPNConfig()
        {
            return APEnvironment.ConfigController.FindPNConfigByDevice(projectHandle, objectGuid);
        }


        /// <summary>
        /// Builds one node per internal submodule of the registered object. The master's
        /// configuration itself (its GUID equals the object GUID) uses the submodules and slot
        /// loaded in Register. Slaves and modules use their own lists, and a submodule yields a
        /// single node under its parent.
        /// </summary>
        public List<SubmoduleNode> CreateSubmoduleNodes()
        {
            List<SubmoduleNode> nodes = new List<SubmoduleNode>();
            PNIOConfig pnConfig = GetPNConfig();
            if (pnConfig != null)
            {
                PNIODevice pnDevice = null;
                if (pnConfig.guid == objectGuid)
                {
                    foreach (Submodule submodule in internalSubmodules)
                    {
                        SubmoduleNode node = new SubmoduleNode(pnConfig, submodule);
                        node.Slot = module.slotNumber;
                        nodes.Add(node);
                    }
                }
                else if (pnConfig.index.TryGetValue(objectGuid, out pnDevice))
                {
                    SlaveConfig slave = null;
                    ModuleConfig module = null;
                    if (pnDevice is SlaveConfig)
                    {
                        slave = pnDevice as SlaveConfig;
                        foreach (Submodule submodule in slave.internalSubmodules)
                        {
                            SubmoduleNode node = new SubmoduleNode(slave, submodule);
                            nodes.Add(node);
                        }
                    }
                    else if (pnDevice is ModuleConfig)
                    {
                        module = pnDevice as ModuleConfig;
                        slave = pnConfig.GetParent(module.guid) as SlaveConfig;
                        foreach (Submodule submodule in module.internalSubmodules)
                        {
                            SubmoduleNode node = new SubmoduleNode(module, submodule);
                            nodes.Add(node);
                        }
                    }
                    else if (pnDevice is SubmoduleConfig)
                    {
                        SubmoduleConfig submodConfig = pnDevice as SubmoduleConfig;
                        module = pnConfig.GetParent(submodConfig.guid) as ModuleConfig;
                        SubmoduleNode node = new SubmoduleNode(module, submodConfig.submodule);
                        nodes.Add(node);
                    }
                }
            }
            return nodes;
        }

        /// <summary>
        /// Only changes for this object and connector refresh the page.
        /// </summary>
        private void OnConnectorFlagsChanged(object sender, IModuleStatusEventArgs e)
        {
            if (e.ObjectGuid == this.objectGuid && e.ConnectorId == this.connectorID)
            {
                this.UpdateConnectorFlags();
            }
        }

        /// <summary>
        /// Reads the connector's module status bits in the primary project and maps them to one
        /// state for the view; if the status cannot be read, the view is left as it is.
        /// </summary>
        private void UpdateConnectorFlags()
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return;
            }
            int hProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            ModuleStatus moduleStatus;
            if (APEnvironment.DeviceController.GetModuleStatus(hProject, objectGuid, connectorID, out moduleStatus))
            {
                DiagController.DeviceStates deviceState = DiagController.DeviceStates.Off;
                // Every bit of 0x51 must be set for the connector to count as configured;
                // otherwise the state stays Off and all flags read false.
                ModuleStatus flagsToCheck = (ModuleStatus)0x51;
                conFlags.configured = (moduleStatus & flagsToCheck) == flagsToCheck;
                conFlags.active = false;
                conFlags.found = false;
                conFlags.diag = false;
                conFlags.error = false;
                if (conFlags.configured)
                {
                    deviceState = DiagController.DeviceStates.Configured;
                    bool active = moduleStatus.HasFlag(ModuleStatus.Active);
                    bool instanceFound = moduleStatus.HasFlag(ModuleStatus.InstanceFound);
                    bool diagnosisPresent = moduleStatus.HasFlag(ModuleStatus.Diagnosis);
                    bool error = moduleStatus.HasFlag(ModuleStatus.ErrorManual) || moduleStatus.HasFlag(ModuleStatus.ErrorNotFound);

                    bool changed = false;
                    if (conFlags.active != active)
                    {
                        changed = active;
                    }
                    conFlags.active = active;
                    conFlags.found = instanceFound;
                    conFlags.diag = diagnosisPresent;
                    conFlags.error = error;

                    // Later checks override earlier ones. The state becomes OK when active,
                    // Diagnosis when also found with diagnosis, ModuleError when active but in
                    // error or not found, and Aborted when inactive, in error and not found. For
                    // example, active, found, diagnosis and error ends as ModuleError, and
                    // inactive without error stays Configured.
                    if (active)
                    {
                        deviceState = DiagController.DeviceStates.OK;
                    }
                    if (active & diagnosisPresent & instanceFound)
                    {
                        deviceState = DiagController.DeviceStates.Diagnosis;
                    }
                    if (active)
                    {
                        if (error || !instanceFound)
                        {
                            deviceState = DiagController.DeviceStates.ModuleError;
                        }
                    }
                    if (!active && error && !instanceFound)
                    {
                        deviceState = DiagController.DeviceStates.Aborted;
                    }
                }
                // The view is refreshed on every successful read, even when the state is
                // unchanged.
                this.DeviceState = deviceState;

                this.view.ChangeDeviceState(this.DeviceState, false);
            }

        }

    }
}
