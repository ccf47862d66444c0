/*
 * Keeps an in-memory cache of controller (master) configurations and standalone slave-device
 * configurations for the primary project, and keeps that cache in step with the project by
 * reacting to object manager, device manager and language model events.
 * OnAllSystemInstancesAvailable subscribes every handler and builds the two device buffers that
 * decide which devices count as masters or slave devices. ReloadPNConfigs and ReloadPNDevices add
 * and drop cache entries to match those buffers. Structure changes flow from ProjectChanged into
 * ProcessChanges2: CheckChange flags nodes, RefreshPNConfig reloads them, and corrections are
 * written back inside one compound undo action guarded by transActionStarted. Device updates run
 * in two phases: OnDeviceUpdating saves a snapshot and OnDeviceUpdated restores it. OnCompile
 * validates the configuration and computes IRT data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ProfinetIO.OnlineStatus;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.GSDML_Schema;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.IM;
using PELTELOR.ElreVia.ProfinetIO.FSU;
using PELTELOR.ElreVia.ProfinetIO.DeviceIdentification;
using PELTELOR.ElreVia.ProfinetIO.IRTPlanning;
using PELTELOR.ElreVia.DeviceRepositoryObject;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.IOMapping;
using PELTELOR.ElreVia.ExternalConverter;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter.Config;
using PELTELOR.ElreVia.SafeLogicController.Config;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.ProfinetIO.IOLink;
using PELTELOR.ElreVia.ProfinetIO.ConfigControls;
// The safety connector's configuration XML classes are the EtherCAT editor's (035).
using SafetyConfig = PELTELOR.ElreVia.Ethercat.SafetyConfig;
using SafetyConfigParameter = PELTELOR.ElreVia.Ethercat.SafetyConfigParameter;
using MappingParameter = PELTELOR.ElreVia.Ethercat.MappingParameter;
using Component = PELTELOR.ElreVia.Ethercat.Component;
using Section = PELTELOR.ElreVia.Ethercat.Section;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// Event handlers, device buffers and configManager are only set up in
    /// OnAllSystemInstancesAvailable. Members that read masterGuids, pnSlaveDeviceGuids or
    /// ConfigManager therefore depend on that call having run first.
    /// </summary>
    [TypeGuid("{F5DD0250-DC02-4906-B025-DBC3BC450B27}")]
    [SystemInterface("PELTELOR.ElreVia.ProfinetIO.Config.IConfigController")]
    public class ConfigController: IConfigController, ISystemInstanceRequiresInitialization
    {

        /// <summary>
        /// Holds the same value as the TypeGuid attribute. OnCompile uses it as the owner key when
        /// it clears and adds messages in the device manager's message storage, so messages from
        /// one compile can be cleared on the next.
        /// </summary>
        public static readonly Guid TypeGuid = new Guid("{F5DD0250-DC02-4906-B025-DBC3BC450B27}");

        /// <summary>
        /// Created at the end of OnAllSystemInstancesAvailable and used by nearly every handler to
        /// load, check and update connector data.
        /// </summary>
        private ConfigManager configManager;
        /// <summary>
        /// Cache keyed by master device object guid. ReloadPNConfigs adds and removes entries so
        /// the keys follow masterGuids. Each entry owns a DiagManager, and every removal path calls
        /// ResetMonitoring on it before the entry is dropped.
        /// </summary>
        internal Dictionary<Guid, PNIOConfig> PNConfigs { get; private set; } = new Dictionary<Guid, PNIOConfig>();
        /// <summary>
        /// Cache of standalone slave devices keyed by object guid and synchronised with
        /// pnSlaveDeviceGuids by ReloadPNDevices. A device only gets an entry when its device
        /// connector is found and LoadDeviceConfig returns a config.
        /// </summary>
        internal Dictionary<Guid, DeviceConfig> PNDeviceConfigs { get; private set; } = new Dictionary<Guid, DeviceConfig>();
        /// <summary>
        /// Device manager buffer whose DeviceGuids holds every device for which CheckIsMaster
        /// returned true, meaning the device has at least one connector of MODULETYPE_MASTER.
        /// </summary>
        private IDeviceManagerBuffer masterGuids;
        /// <summary>
        /// OnDeviceUpdating reads this through APEnvironment.ConfigController rather than through
        /// the field, so both must refer to the same buffer for its master test to be consistent.
        /// </summary>
        public IDeviceManagerBuffer MasterGuids
        {
            get { return masterGuids; }
            set { masterGuids = value; }
        }

        /// <summary>
        /// Filtered by CheckIsPNSlaveDevice, which requires a MODULETYPE_DEVICE connector.
        /// ProcessChanges2 uses it to find devices to adjust, and OnCompile uses it to find devices
        /// to validate.
        /// </summary>
        private IDeviceManagerBuffer pnSlaveDeviceGuids;
        public IDeviceManagerBuffer PNSlaveDeviceGuids
        {
            get { return pnSlaveDeviceGuids; }
            set { pnSlaveDeviceGuids = value; }
        }

        /// <summary>
        /// Replaced with a fresh ManufacturerIDData each time OnAllSystemInstancesAvailable runs.
        /// </summary>
        private ManufacturerIDData manufacturerID;
        internal ManufacturerIDData ManufacturerID
        {
            get { return manufacturerID; }
            set { manufacturerID = value; }
        }

        /// <summary>
        /// Update snapshots taken by OnDeviceUpdating. OnDeviceUpdated acts on the first non-null
        /// one in the order master, slave, module, and then clears all three in its finally block.
        /// </summary>
        private PNIOConfig _config;
        private SlaveConfig _slaveConfig;
        private ModuleConfig _moduleConfig;
        /// <summary>
        /// Set while OnDeviceUpdated writes a snapshot back. ProjectChanged and OnDevicePlugged
        /// skip their work while it is set, so the changes made by the restore are not processed a
        /// second time.
        /// </summary>
        private bool inUpdate;
        /// <summary>
        /// Set by OnDeviceUpdating once a snapshot has been taken. OnDeviceUpdated only does
        /// anything while it is set, and it resets the flag afterwards.
        /// </summary>
        private bool preparingUpdate;
        /// <summary>
        /// Set while UpdateManager2.UpdateDevdesc updates a subdevice during a master migration.
        /// Both update handlers ignore the events raised for that nested update.
        /// </summary>
        private bool inSubDeviceUpdate;
        /// <summary>
        /// Project structure of the current primary project, subscribed to ProjectChanged. The
        /// subscription is moved from one project to the next in OnPrimaryProjectSwitched.
        /// </summary>
        private IProjectStructure ps;
        /// <summary>
        /// Handle of the project last made primary. UpdateSubmoduleConfig reads this field, and
        /// OnPrimaryProjectSwitched compares a closed project against it.
        /// </summary>
        private int projectHandle;
        /// <summary>
        /// True while a "PN Update" compound undo action is open. Several adjustment steps can then
        /// share one action, and ProjectChanged returns early so the changes made inside the action
        /// do not start another adjustment pass.
        /// </summary>
        private bool transActionStarted;

        /// <summary>
        /// Second pair of update handlers. They are subscribed next to this class's own handlers,
        /// and only when createPNIO2 is set.
        /// </summary>
        private readonly UpdateProfinetIO updateIO = new UpdateProfinetIO();

        /// <summary>
        /// <see cref="ISystemInstanceRequiresInitialization.OnAllSystemInstancesAvailable"/>
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {

            // When the primary project finishes loading, the handler rebuilds both caches from
            // scratch and runs validation.
            APEnvironment.ObjectMgr.ProjectLoadFinished += new ProjectLoadFinishedEventHandler(objectManager_ProjectLoadFinished);

            // The compile and task configuration events are the later versions' of the language model manager.
            ILanguageModelManager21 compileEvents = APEnvironment.LanguageModelMgr as ILanguageModelManager21;
            // The cast is optional. If the language model manager does not implement
            // ILanguageModelManager21, no BeforeCompile handler is attached and OnCompile never
            // runs.
            if (compileEvents != null)
                compileEvents.BeforeCompile += new CompileEventHandler(OnCompile);
            // The device manager evaluates the predicate per device and keeps the matching guids
            // in DeviceGuids. ReloadPNConfigs and ReloadPNDevices treat these buffers as the
            // authoritative device lists.
            masterGuids = APEnvironment.DeviceMgr.CreateDeviceBuffer(delegate(IDeviceManagerInfo deviceInfo)
            { return CheckIsMaster(deviceInfo); });
            pnSlaveDeviceGuids = APEnvironment.DeviceMgr.CreateDeviceBuffer(delegate (IDeviceManagerInfo deviceInfo)
            { return CheckIsPNSlaveDevice(deviceInfo); });

            // On a primary project switch, the handler moves the project-structure subscription to
            // the new project and resets monitoring in the cached entries.
            APEnvironment.Engine.Projects.AfterPrimaryProjectSwitched +=
                new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);

            // OnDevicePlugging has an empty body. Only the plugged event leads to a cache refresh.
            APEnvironment.DeviceMgr.DevicePlugged += new DeviceEventHandler(OnDevicePlugged);
            APEnvironment.DeviceMgr.DevicePlugging += new DeviceCancelEventHandler(OnDevicePlugging);

            // Like the compile events, the task configuration event is only subscribed when the
            // manager implements the interface.
            ILanguageModelManagerTaskConfigEvents taskConfigEvents = APEnvironment.LanguageModelMgr as ILanguageModelManagerTaskConfigEvents;
            if (taskConfigEvents != null)
                taskConfigEvents.TaskConfigChanged += new CompileEventHandler(OnTaskConfigChanged);

            // createPNIO2 is read once, at subscription time. If it is false here, neither this
            // class's update handlers nor updateIO's are attached, and changing the flag later has
            // no effect on that.
            if (GsdmlDeviceDescriptionConverter.createPNIO2)
            {
                APEnvironment.DeviceMgr.DeviceUpdated += new DeviceEventHandler(OnDeviceUpdated);
                APEnvironment.DeviceMgr.DeviceUpdating += new DeviceCancelEventHandler(OnDeviceUpdating);

                // Delegates run in subscription order, so this class's OnDeviceUpdating and
                // OnDeviceUpdated run before updateIO's handlers for the same event.
                APEnvironment.DeviceMgr.DeviceUpdated += new DeviceEventHandler(updateIO.OnDeviceUpdated);
                APEnvironment.DeviceMgr.DeviceUpdating += new DeviceCancelEventHandler(updateIO.OnDeviceUpdating);
            }

            // ConfigManager is created after all subscriptions. It is the instance used by every
            // handler and exposed through the ConfigManager property.
            configManager = new ConfigManager();
            ManufacturerID = new ManufacturerIDData();
        }

        /// <summary>
        /// Exposes the instance created in OnAllSystemInstancesAvailable. It is null before that
        /// call.
        /// </summary>
        internal ConfigManager ConfigManager
        { get { return this.configManager; } }

        /// <summary>
        /// Handlers compare the project handle from an event with this value so that events from
        /// non-primary projects are ignored.
        /// </summary>
        private static int PrimaryProjectHandle
        {
            get
            {
                return APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }
        }

        /// <summary>
        /// First phase of a device update. It only acts for the primary project, when no snapshot
        /// is pending and no nested subdevice update is running. It covers three cases: a master
        /// whose event identification passes CheckIsPNIO2Master while its current info does not; a
        /// slave whose child connector is not PNIO2 under a PNIO2 master; and a module whose
        /// connector is not PNIO2 under a PNIO2 slave connector. Each case stores a snapshot and
        /// sets preparingUpdate.
        /// </summary>
        internal void OnDeviceUpdating(object sender, DeviceCancelEventArgs e)
        {
            Guid objectGuid = e.ObjectGuid;
            int projectHandle = e.ProjectHandle;
            if ((PrimaryProjectHandle == projectHandle) && (!preparingUpdate && !inSubDeviceUpdate))
            {
                // With no master in the project, nothing is prepared, for slaves and modules as
                // well as masters.
                if (APEnvironment.ConfigController.MasterGuids.DeviceGuids.Count > 0)
                {
                    // Only used in the master branch, to inspect and migrate the slaves below the
                    // master.
                    var updateManager = new UpdateManager2();
                    if (APEnvironment.ConfigController.MasterGuids.DeviceGuids.Contains(objectGuid))
                    {
                        //master
                        bool wasPNIO2 = ConfigManager.CheckIsPNIO2Master(e.DeviceIdentification);
                        // Info for the object as currently stored, compared against the
                        // identification carried in the event args.
                        var deviceInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, objectGuid);
                        bool isPNIO2 = ConfigManager.CheckIsPNIO2Master(deviceInfo);

                        // Migration case: the event identification qualifies as a PNIO2 master and
                        // the current device does not.
                        if (wasPNIO2 && !isPNIO2)
                        {
                            // Marks that _config will be filled, so OnDeviceUpdated restores it
                            // after the update.
                            preparingUpdate = true; //in update

                            // Full snapshot of the master, including its slaveDevices.
                            // UpdateManager2.RestoreConfig writes it back in OnDeviceUpdated once
                            // the new connectors exist.
                            _config = configManager.LoadUpdateConfig(deviceInfo);

                            //standard to pnio2 migrate
                            foreach (SlaveConfig sl in _config.slaveDevices)
                            {
                                // Slaves that already have a PNIO2 connector are left alone. Only
                                // slaves without one have their device description checked.
                                if (!updateManager.CheckHasPNIO2Connector(projectHandle, sl))
                                {
                                    //im traditional conector
                                    IDeviceDescription devdesc = APEnvironment.DeviceRepository.GetDevice(sl.deviceID);
                                    // If the repository has no description for the slave's
                                    // deviceID, the slave is not changed.
                                    if (devdesc != null)
                                    {
                                        // If the repository description is not PNIO2, a reimport
                                        // is attempted. Only when either check succeeds is the
                                        // subdevice updated from the repository.
                                        var isPNIO2Devdesc_ = updateManager.CheckIsPNIO2Devdesc(sl.deviceID, devdesc);
                                        if (!isPNIO2Devdesc_)
                                        {
                                            isPNIO2Devdesc_ = updateManager.TryReImport(projectHandle, sl, true);
                                        }
                                        if (isPNIO2Devdesc_)
                                        {
                                            //update subdevice with new data from DB
                                            try
                                            {
                                                // The flag makes both update handlers ignore the
                                                // events raised by this nested update. The finally
                                                // block clears it even if UpdateDevdesc throws.
                                                inSubDeviceUpdate = true;
                                                UpdateManager2.UpdateDevdesc(projectHandle, sl.guid, sl.deviceID);
                                            }
                                            finally
                                            {
                                                inSubDeviceUpdate = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        //slave //module
                        IDeviceManagerInfo devinfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, objectGuid);


                        //slave
                        IConnector conPN = this.ConfigManager.GetSlaveChildConnector(devinfo);
                        // The slave case needs a slave child connector that is not PNIO2, whose
                        // parent master is PNIO2.
                        if (conPN != null && !ConfigManager.CheckPNIO2Config(conPN))
                        {
                            // The connector's parent is the master that the slave hangs under. Its
                            // PNIO2 state decides whether the slave is migrated.
                            IDeviceManagerInfo parent = APEnvironment.DeviceMgr.GetParent(conPN);
                            bool isPNIO2 = ConfigManager.CheckIsPNIO2Master(parent);
                            if (isPNIO2)
                            {
                                preparingUpdate = true; //in update
                                // Snapshot of the slave together with its position under the
                                // master and its modules, so UpdateSlaveConfig can restore all of
                                // them after the update.
                                _slaveConfig = this.ConfigManager.LoadSlaveConfig(devinfo);
                                _slaveConfig.deviceIndex = ConfigManager.GetDeviceIndex(parent, devinfo.ObjectGuid);
                                _slaveConfig.moduleDevices = this.ConfigManager.LoadModules(devinfo);
                                // Only slaves whose portNameLen equals 14 have their module ports
                                // remapped. RefreshPNConfig applies the same test.
                                if (_slaveConfig.portNameLen == 14)
                                {
                                    PDevConfig.UpdateModulePorts(_slaveConfig); //update mapping
                                }
                            }
                        }

                        //alternative //module
                        IConnector moduleCon = this.ConfigManager.GetModuleChildConnector(devinfo);
                        // The module check runs independently of the slave check above. If both
                        // match, both snapshots are set, but OnDeviceUpdated only handles
                        // _slaveConfig because it is tested first.
                        if (moduleCon != null && !ConfigManager.CheckPNIO2Config(moduleCon))
                        {
                            IDeviceManagerInfo parentSlot = APEnvironment.DeviceMgr.GetParent(moduleCon);
                            IConnector parentCon = this.ConfigManager.GetSlaveChildConnector(parentSlot);
                            // The slot's parent must have a PNIO2 slave child connector. A missing
                            // connector counts as not PNIO2.
                            bool isPNIO2 = parentCon != null && ConfigManager.CheckPNIO2Config(parentCon);
                            if (isPNIO2)
                            {
                                preparingUpdate = true; //in update
                                _moduleConfig = this.ConfigManager.LoadModule(devinfo);
                                // The deviceIndex is taken relative to the parent slot, not to the
                                // master.
                                _moduleConfig.deviceIndex = ConfigManager.GetDeviceIndex(parentSlot, devinfo.ObjectGuid);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the node followed by all of its descendants in depth-first pre-order. For
        /// example, node A with children B (which holds C) and D yields A, B, C, D.
        /// </summary>
        private List<IPSNode> GetChildrenRecursive(IPSNode node)
        {
            List<IPSNode> result = new List<IPSNode>();
            result.Add(node);
            foreach (IPSNode child in node.GetNodes())
            {
                result.AddRange(this.GetChildrenRecursive(child));
            }
            return result;
        }

        private void AbortUpdate(DeviceCancelEventArgs e)
        {
        }

        /// <summary>
        /// Second phase of a device update. It runs only for the primary project while a snapshot
        /// is pending and no nested subdevice update is running. It sets inUpdate for its duration,
        /// and the finally block clears all snapshots and flags even when a restore throws, so a
        /// failed update does not leak into the next one.
        /// </summary>
        internal void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            int projectHandle = e.ProjectHandle;
            if ((PrimaryProjectHandle == projectHandle) && (this.preparingUpdate && !inSubDeviceUpdate))
            {
                this.inUpdate = true;
                try
                {
                    // The master snapshot takes precedence. The slave and module snapshots are
                    // only looked at when it is null.
                    if (_config != null)
                    {
                        Guid guid = e.ObjectGuid;
                        var updateManager = new UpdateManager2();

                        //activate new slave connectors
                        var info = APEnvironment.DeviceMgr.CreateInfo(projectHandle, guid);
                        // Looks up the updated device's master connectors with a null role, as
                        // CheckIsMaster does. Slave connectors are only switched when one of them
                        // is PNIO2.
                        IList<IConnector> cons1 = info.FindConnectors(ConfigManager.MODULETYPE_MASTER, null);
                        foreach (IConnector con1 in cons1)
                        {
                            if (ConfigManager.CheckPNIO2Config(con1))
                            {
                                //for each subdevice look for slaveConnectors that should be active
                                foreach (SlaveConfig dev in _config.slaveDevices)
                                {
                                    IDeviceManagerInfo subInfo =
                                        APEnvironment.DeviceMgr.CreateInfo(projectHandle, dev.guid);
                                    IList<IConnector> cons =
                                        subInfo.FindConnectors(ConfigManager.MODULETYPE_SLAVE, ConnectorRole.Child);
                                    foreach (IConnector con in cons)
                                    {
                                        // Activates a PNIO2 slave connector only when
                                        // GetParentDeviceGuid is empty, meaning no slot adapter
                                        // under that connector holds a module.
                                        if (ConfigManager.CheckPNIO2Config(con) &&
                                            GetParentDeviceGuid(con) == Guid.Empty)
                                            //dont activate in modules
                                        {
                                            ((IDeviceManager3)APEnvironment.DeviceMgr).ChangeActiveChildConnector(
                                                projectHandle, dev.guid, con.ConnectorId);
                                        }
                                    }
                                }
                            }
                        }

                        // Runs after the slave connectors have been switched, so the restored data
                        // lands on the newly active connectors.
                        updateManager.RestoreConfig(projectHandle, guid, _config);
                    }
                    else if (this._slaveConfig != null)
                    {

                        var updateManager = new UpdateManager2();

                        //activate new slave connectors
                        var info = APEnvironment.DeviceMgr.CreateInfo(projectHandle, _slaveConfig.guid);
                        // In the slave case, every PNIO2 child slave connector is activated.
                        // Unlike the master case, there is no check on slot adapters.
                        IList<IConnector> cons = info.FindConnectors(ConfigManager.MODULETYPE_SLAVE, ConnectorRole.Child);
                        foreach (IConnector con in cons)
                        {
                            if (ConfigManager.CheckPNIO2Config(con))
                            {
                                ((IDeviceManager3)APEnvironment.DeviceMgr).ChangeActiveChildConnector(projectHandle, _slaveConfig.guid, con.ConnectorId);
                            }
                        }
                        // The event's DeviceIdentification is passed along with the snapshot so
                        // UpdateSlaveConfig knows the identification the device was updated to.
                        updateManager.UpdateSlaveConfig(projectHandle, _slaveConfig, e.DeviceIdentification);
                    }
                    else if (this._moduleConfig != null)
                    {
                        //activate new module connectors
                        var info = APEnvironment.DeviceMgr.CreateInfo(projectHandle, _moduleConfig.guid);
                        IList<IConnector> cons = info.FindConnectors(ConfigManager.MODULETYPE_MODULE, ConnectorRole.Child);
                        foreach (IConnector con in cons)
                        {
                            // For modules the test is the reverse of the master case: only
                            // connectors whose slot adapter holds a module are activated.
                            if (ConfigManager.CheckPNIO2Config(con) && GetParentDeviceGuid(con) != Guid.Empty)
                            {
                                ((IDeviceManager3)APEnvironment.DeviceMgr).ChangeActiveChildConnector(
                                    projectHandle, _moduleConfig.guid, con.ConnectorId);
                            }
                        }

                        var updateManager = new UpdateManager2();
                        updateManager.UpdateModuleConfig(projectHandle, _moduleConfig, e.DeviceIdentification);
                    }
                }
                finally
                {
                    // Clearing every snapshot here guarantees each snapshot is used by at most one
                    // OnDeviceUpdated call.
                    _config = null;
                    _slaveConfig = null;
                    _moduleConfig = null;
                    preparingUpdate = false;
                    this.inUpdate = false;
                }
            }
        }

        /// <summary>
        /// Scans the connector's adapters in order and returns the first guid from the first slot
        /// adapter whose first module entry is not empty. It returns Guid.Empty when no such
        /// adapter exists, and callers use that to tell plain connectors from connectors that sit
        /// in a slot.
        /// </summary>
        internal static Guid GetParentDeviceGuid(IConnector connector)
        {
            foreach (IAdapter adapter in connector.Adapters)
            {
                if (adapter is ISlotAdapter && adapter.Modules.Length > 0 && adapter.Modules[0] != Guid.Empty)
                {
                    return adapter.Modules[0];
                }
            }
            return Guid.Empty;
        }

        private void OnDevicePlugging(object sender, DeviceCancelEventArgs e)
        {
        }

        /// <summary>
        /// Runs only for the primary project and not during an update restore. It first syncs the
        /// master cache so a freshly plugged master gets an entry, then marks the device that
        /// received the plug for reload, and finally syncs the slave-device cache. The reload flag
        /// is consumed later by RefreshPNConfig.
        /// </summary>
        private void OnDevicePlugged(object sender, DeviceEventArgs e)
        {

            int projectHandle = e.ProjectHandle;
            Guid guid = e.ObjectGuid;
            if ((PrimaryProjectHandle == projectHandle) && !this.inUpdate)
            {
                ReloadPNConfigs(projectHandle, false);

                IMetaObjectStub ms = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
                if (ms != null)
                {
                    // FindPNDevice searches the index of every cached master. A null result means
                    // the parent is not a known device.
                    PNIODevice device = FindPNDevice(ms.ParentObjectGuid);
                    if (device == null)
                    {
                        // If the direct parent is unknown and is itself an explicit connector, the
                        // grandparent is tried as the owning device.
                        IMetaObjectStub msp = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, ms.ParentObjectGuid);
                        //hack: device was just plugged into module;
                        if (msp != null && typeof(IExplicitConnector).IsAssignableFrom(msp.ObjectType))
                        {
                            device = FindPNDevice(msp.ParentObjectGuid);
                        }
                    }
                    if (device != null)
                    {
                        device.reload = true;
                    }
                }

                ReloadPNDevices(projectHandle, false);
            } 
        }

        /// <summary>
        /// Only a load of the primary project triggers a forced rebuild. ReloadPNConfigs runs
        /// before ValidateConfig because validation walks PNConfigs. Any exception is swallowed,
        /// which can leave the caches partly filled.
        /// </summary>
        private void objectManager_ProjectLoadFinished(object sender, ProjectLoadFinishedEventArgs e)
        {
            if ((APEnvironment.Engine.Projects.PrimaryProject != null)
                && (e.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle))
            {
                try
                {
                    ReloadPNConfigs(e.ProjectHandle, true);
                    ValidateConfig(e.ProjectHandle);
                    ReloadPNDevices(e.ProjectHandle, true);
                }
                catch { }
            }
        }

        /// <summary>
        /// Drops the structure subscription of the old project and resets monitoring in every
        /// cached entry. With a new project it calls InitMonitoring on the cached entries,
        /// subscribes to the new structure, and calls ClearConfigs if an old project existed. Later
        /// reloads refill the caches. When only a project closes, the caches are cleared only if it
        /// was the tracked project.
        /// </summary>
        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {

            //switch off old project ps monitoring
            if (ps != null)
            {
                // Removing with a new delegate instance works because delegates compare equal when
                // they share the same target and method.
                ps.Changed -= new PSChangedEventHandler(ProjectChanged);
                ps = null;
            }

            foreach (KeyValuePair<Guid, PNIOConfig> entry in PNConfigs)
            {
                if (entry.Value.diagManager != null)
                {
                    entry.Value.diagManager.ResetMonitoring();
                }
            }
            foreach (KeyValuePair<Guid, DeviceConfig> entry in PNDeviceConfigs)
            {
                if (entry.Value.diagManager != null)
                {
                    entry.Value.diagManager.ResetMonitoring();
                }
            }

            if (newProject != null)
            {
                //switch on new project ps monitoring
                {
                    foreach (KeyValuePair<Guid, PNIOConfig> entry in PNConfigs)
                    {
                        if (entry.Value.diagManager != null)
                        {
                            entry.Value.diagManager.InitMonitoring();
                        }
                    }
                    foreach (KeyValuePair<Guid, DeviceConfig> entry in PNDeviceConfigs)
                    {
                        if (entry.Value.diagManager != null)
                        {
                            entry.Value.diagManager.InitMonitoring();
                        }
                    }
                    // Stored for UpdateSubmoduleConfig and for the closing check in the else
                    // branch below.
                    projectHandle = newProject.Handle;
                    ps = APEnvironment.ObjectMgr.GetProjectStructure(newProject.Handle);
                    ps.Changed += new PSChangedEventHandler(ProjectChanged);
                    if (oldProject != null)
                    {
                        ClearConfigs();
                    }
                }
            }
            else if ((oldProject != null) && (oldProject.Handle == this.projectHandle))
            {
                ClearConfigs();
            }
        }

        /// <summary>
        /// Resets monitoring on every entry before both dictionaries are emptied, so no DiagManager
        /// keeps monitoring after its entry is gone.
        /// </summary>
        private void ClearConfigs()
        {
            //release old buffer
            foreach (KeyValuePair<Guid, PNIOConfig> entry in PNConfigs)
            {
                if (entry.Value.diagManager != null)
                {
                    entry.Value.diagManager.ResetMonitoring();
                }
            }
            foreach (KeyValuePair<Guid, DeviceConfig> entry in PNDeviceConfigs)
            {
                if (entry.Value.diagManager != null)
                {
                    entry.Value.diagManager.ResetMonitoring();
                }
            }
            PNConfigs.Clear();
            PNDeviceConfigs.Clear();
        }

        /// <summary>
        /// Raised through FireStatusChange, with the reporting diagManager object as the sender.
        /// </summary>
        public event EventHandler<DeviceStatusEventArgs> DeviceStatusChanged;

        /// <summary>
        /// Any exception thrown by a subscriber is swallowed, so a failing listener cannot break
        /// the diagnostic code that reports the status.
        /// </summary>
        internal void FireStatusChange(object diagManager, DeviceStatusEventArgs args)
        {
            try
            {
                if (DeviceStatusChanged != null)
                {
                    this.DeviceStatusChanged(diagManager, args);
                }
            }
            catch { }
        }


        /// <summary>
        /// Ignores changes while a compound adjustment is open or an update is being restored, and
        /// when there is no primary project. It keeps changes that are not deletions and whose node
        /// is a device object or an explicit connector in the primary project, and passes them to
        /// ProcessChanges2. Errors are reported through the message service instead of being
        /// thrown.
        /// </summary>
        private void ProjectChanged(object sender, PSChangedEventArgs e)
        {

            if (transActionStarted)
                return;
            if (!inUpdate)
                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                {
                    int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

                    // The project handle test only restricts explicit connectors. A device object
                    // node passes the filter whatever project it belongs to.
                    var changes = Array.FindAll(e.Changes, match =>
                                                               match.Action != PSChangeAction.Deleted
                                                               && (
                                                                   typeof(IDeviceObject).IsAssignableFrom(match
                                                                       .AffectedNode.ObjectType)
                                                                   ||
                                                                   (typeof(IExplicitConnector).IsAssignableFrom(
                                                                        match.AffectedNode.ObjectType) &&
                                                                    match.AffectedNode.ProjectHandle == projectHandle)
                                                               )
                                                           );
                    try
                    {
                        if (changes.Length > 0)
                        {
                            ProcessChanges2(projectHandle, changes);
                        }
                    }
                    catch (Exception ex)
                    {
                        APEnvironment.MessageService.Error("Error adjusting config: " + ex.Message,
                            "Exception.AdjustConfig");
                    }
                }
        }

        /// <summary>
        /// Runs only once every open project has finished loading. It syncs the master cache,
        /// reloads the master-level data (master config, PNIO2 state, pdevs, domains) of every
        /// cached master in place, then revalidates and syncs slave devices. All exceptions are
        /// swallowed.
        /// </summary>
        private void OnTaskConfigChanged(object sender, CompileEventArgs e)
        {
            try
            {
                if (ProjectLoadFinished)
                    if (APEnvironment.Engine.Projects.PrimaryProject != null)
                    {
                        int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

                        List<Guid> updated = ReloadPNConfigs(projectHandle, false);
                        foreach (KeyValuePair<Guid, PNIOConfig> entry in PNConfigs)
                        {
                            PNIOConfig pnConfig = entry.Value;
                            var deviceInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, pnConfig.guid);
                            IConnector master = this.ConfigManager.GetMasterConnector(deviceInfo);
                            pnConfig.masterConfig = MasterData.LoadMasterConfig(master);
                            pnConfig.isPNIO2 = ConfigManager.CheckIsPNIO2Master(deviceInfo);
                            // LoadMasterPDev is called twice: the false result is stored in pdevs
                            // and the true result in pdevsR.
                            pnConfig.pdevs = PDevConfig.LoadMasterPDev(master, false);
                            pnConfig.pdevsR = PDevConfig.LoadMasterPDev(master, true);
                            pnConfig.domainConfigs = MRPConfigController.LoadDomains(master);
                        }
                        ValidateConfig(projectHandle);
                        ReloadPNDevices(projectHandle, false);

                    }
            }
            catch { }
        }

        /// <summary>
        /// True only when IsLoadProjectFinished reports completion for every open project. With no
        /// projects open, the loop does nothing and the result is true.
        /// </summary>
        static public bool ProjectLoadFinished
        {
            get
            {
                IProject[] projects = APEnvironment.Engine.Projects.Projects;
                foreach (IProject project in projects)
                {
                    int progress;
                    if (!APEnvironment.ObjectMgr.IsLoadProjectFinished(project.Handle, out progress))
                    {
                        return false;
                    }
                }
                return true;
            }
        }


        /// <summary>
        /// Removes every message in the Profinet category that has Validation set, even when
        /// validation is disabled, so stale issues disappear. It then collects ConfigManager and
        /// IOLink issues for every master not excluded from build, and sets Validation on each so
        /// the next call removes them again.
        /// </summary>
        void ValidateConfig(int projectHandle)
        {
            // always remove validation issues
            APEnvironment.MessageStorage.RemoveMessages(ProfinetMessageCategory.Instance, delegate (IMessage m) { return (CheckValidationMessage(m)); });
              
            if (ProfinetCustomization.IsValidationEnabled)
            {
                foreach (KeyValuePair<Guid, PNIOConfig> entry in PNConfigs)
                {
                    PNIOConfig pnConfig = entry.Value;
                    if (!pnConfig.exclude)
                    {
                        List<CompileError> issues = ConfigManager.CheckPNConfig(projectHandle, pnConfig);
                        foreach (CompileError e in issues)
                        {
                            e.Validation = true;

                            APEnvironment.MessageStorage.AddMessage(ProfinetMessageCategory.Instance, e);
                        }

                        List<CompileError> issues2 = IOLinkConfigController.CheckPNConfig(projectHandle, pnConfig);
                        foreach (CompileError e in issues2)
                        {
                            e.Validation = true;
                            APEnvironment.MessageStorage.AddMessage(ProfinetMessageCategory.Instance, e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Selects messages for removal. Only a CompileError with Validation set matches. Other
        /// message types and non-validation errors are kept.
        /// </summary>
        private bool CheckValidationMessage(IMessage m)
        {
            if (m is CompileError)
            {
                CompileError c = m as CompileError;
                return c.Validation;
            }
            return false;
        }
        /// <summary>
        /// Collects ValidationResults for each given slave device: an invalid non-empty station
        /// name, an ethernet adapter without an interface name, a change-IP warning, input or
        /// output length above 1440, and task configuration checks. It then converts them to
        /// CompileErrors, replaces the whole ProfinetDevice message category with them, and returns
        /// them. The category afterwards holds only issues for the devices passed in.
        /// </summary>
        List<CompileError> ValidateDeviceConfig(int projectHandle, ICollection<Guid> pnSlaveDevices)
        {
            var notifications = new List<ValidationResult>();
            foreach (Guid pnSlaveDevice in pnSlaveDevices)
            {
                IDeviceManagerInfo devInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, pnSlaveDevice);
                DeviceData deviceData = new DeviceData();
                // Devices without a device connector are skipped entirely, including the task
                // configuration check further down.
                IConnector deviceCon = deviceData.GetDeviceConnector(devInfo);
                if (deviceCon != null)
                {
                    DeviceConfig deviceConfig = DeviceData.LoadDeviceConfig(deviceCon);
                    if (deviceConfig != null)
                    {
                        deviceConfig.module = deviceData.LoadModule(devInfo, deviceCon);

                        //station name
                        if (!string.IsNullOrEmpty(deviceConfig.StationName) &&
                            !StationNameValidator.CheckStationName(deviceConfig.StationName))
                        {
                            // An empty station name is not reported. Only a non-empty name that
                            // StationNameValidator rejects is.
                            string msg = Strings.ErrorStationName;
                            var n =
                                new ValidationResult(devInfo.ObjectGuid, msg,
                                    ValidationPos.StationName);
                            notifications.Add(n);
                        }

                        //ip settings
                        if (deviceConfig.ethernetAdpaterGUID != Guid.Empty)
                        {
                            // An interface name made only of whitespace counts as missing, because
                            // it is trimmed before the emptiness test.
                            if(deviceConfig.interfaceName == null || string.IsNullOrEmpty(deviceConfig.interfaceName.Trim()))
                            {
                                var n = new ValidationResult(deviceConfig.ethernetAdpaterGUID,
                                    Strings.ErrorNoEthernetInterface,
                                    ValidationPos.IP);
                                notifications.Add(n);
                            }
                        }
                        // Reported with Severity.Warning. The checks above use the
                        // ValidationResult constructor without a severity.
                        if (deviceConfig.ethernetAdapterChangeIP)
                        {
                            var n = new ValidationResult(deviceConfig.ethernetAdpaterGUID,
                                Strings.ErrorEthernetAdpaterChangeIP,
                                ValidationPos.IP, Severity.Warning);
                            notifications.Add(n);
                        }
                        // IO length
                        List<DeviceModule> modules = deviceData.LoadModules(devInfo);
                        // The device's own module is inserted at index 0 so GetIODataLen adds its
                        // data to that of the plugged modules.
                        if (deviceConfig.module != null)
                        {
                            modules.Insert(0, deviceConfig.module);
                        }
                        var iodata = deviceData.GetIODataLen(modules);

                        // Example: an inputLen of 1500 exceeds 1440, so the message is formatted
                        // with 1500, the inIOxS value and 1440. A total of exactly 1440 passes.
                        if (iodata.inputLen > 1440)
                        {
                            var msg = String.Format(ValidationRes.ErrorMaxInputLength, iodata.inputLen, iodata.inIOxS, 1440);
                            var n =
                               new ValidationResult(devInfo.ObjectGuid, msg,
                                   ValidationPos.None);
                            notifications.Add(n);
                        }

                        if (iodata.outputLen > 1440)
                        {
                            var msg = String.Format(ValidationRes.ErrorMaxOutputLength, iodata.outputLen, iodata.outIOxS, 1440);
                            var n =
                                new ValidationResult(devInfo.ObjectGuid, msg,
                                    ValidationPos.None);
                            notifications.Add(n);
                        }
                    }

                    // This call is outside the null check on deviceConfig, so it runs for every
                    // device that has a connector. Its results are appended to the same
                    // notifications list.
                    TaskConfigValidatorDevice validator = new TaskConfigValidatorDevice();
                    validator.Validate(deviceConfig, notifications);
                }
            }

            var issues = new List<CompileError>();
            //copy notifications into output messages
            foreach (var n in notifications)
            {
                // The object guid is used both as the message's object and as its master guid, and
                // the ValidationPos value is cast to long as the position.
                var issue = new CompileError(n.objectGuid, n.message, n.severity, n.objectGuid, (long)n.position);
                issues.Add(issue);
            }
            //copy to buffer
            APEnvironment.MessageStorage.ClearMessages(ProfinetDeviceMessageCategory.Instance);
            foreach (CompileError e in issues)
            {
                APEnvironment.MessageStorage.AddMessage(ProfinetDeviceMessageCategory.Instance, e);
            }

            return issues;
        }    

        /// <summary>
        /// Raised by ReloadPNConfigs when new masters were loaded, and by RefreshPNConfig when
        /// anything in a master changed.
        /// </summary>
        internal event EventHandler<EventArgs> PNConfigReloaded;
        /// <summary>
        /// Syncs the master cache, then sorts each change. CheckChange flags cached nodes for
        /// reload or in-place modification. Changes to other nodes can mark a master whose ethernet
        /// adapter changed, or collect slave devices found up to two levels above the node. Every
        /// master is then refreshed. If anything changed and adapting is enabled, corrections are
        /// written inside one compound undo action and validation follows.
        /// </summary>
        private void ProcessChanges2(int projectHandle, IPSChange[] changes)
        {
            List<Guid> updated = ReloadPNConfigs(projectHandle, false);
            List<IPSChange> modifications = new List<IPSChange>();
            List<Guid> deviceChanges = new List<Guid>();
            foreach (IPSChange change in changes)
            {
                if (CheckChange(change))
                {
                    modifications.Add(change);

                    //init new config to prevend creation of multiple configs
                    if (change.Action == PSChangeAction.Created && updated.Contains(change.AffectedNode.ObjectGuid))
                    {
                        PNIOConfig config = null;
                        if (PNConfigs.TryGetValue(change.AffectedNode.ObjectGuid, out config))
                        {
                            config.needInit = true;
                        }
                    }
                }
                else
                {
                    // A node that is not a cached device may be a master's ethernet adapter. The
                    // owning master is then marked modified so its master data is reloaded in
                    // place.
                    foreach (KeyValuePair<Guid, PNIOConfig> entry in PNConfigs)
                    {
                        PNIOConfig pnio = entry.Value;
                        if (pnio.masterConfig.ethernetAdpaterGUID == change.AffectedNode.ObjectGuid)
                        {
                            pnio.modified = true;
                        }
                    }
                    // Called once for each such change inside the loop, so newly detected slave
                    // devices are cached before their guids are looked up below.
                    ReloadPNDevices(projectHandle, false);

                    // Checks the node, its parent and its grandparent against the slave-device
                    // buffer and records each match once. For example, a change to a node two
                    // levels below a slave device records the device through the grandparent test.
                    if (pnSlaveDeviceGuids.DeviceGuids.Count > 0)
                    {
                        Guid g = change.AffectedNode.ObjectGuid;
                        if (pnSlaveDeviceGuids.DeviceGuids.Contains(g) && !deviceChanges.Contains(g))
                        {
                            deviceChanges.Add(g);
                        }
                        IPSNode p = change.AffectedNode.ParentNode;
                        if (p != null)
                        {
                            if (pnSlaveDeviceGuids.DeviceGuids.Contains(p.ObjectGuid) && !deviceChanges.Contains(p.ObjectGuid))
                            {
                                deviceChanges.Add(p.ObjectGuid);
                            }
                            IPSNode pp = p.ParentNode;
                            if (pp != null)
                            {
                                if (pnSlaveDeviceGuids.DeviceGuids.Contains(pp.ObjectGuid) && !deviceChanges.Contains(pp.ObjectGuid))
                                {
                                    deviceChanges.Add(pp.ObjectGuid);
                                }
                            }
                        }

                    }
                }
            }


            //reload and analyse
            bool somethingHasToBeDone = false;

            // The keys are copied first because RefreshPNConfig assigns PNConfigs[guid] while this
            // loop runs.
            List<Guid> keys = new List<Guid>(this.PNConfigs.Keys);
            foreach (Guid key in keys)
            {
                PNIOConfig pnConfig = PNConfigs[key];

                if (RefreshPNConfig(projectHandle, pnConfig))
                {
                    somethingHasToBeDone = true;
                }
            }
            // Both the adjustments and the two validation calls below run only when adapting is
            // enabled. Without that, the refreshed cache is the only effect.
            if (somethingHasToBeDone || deviceChanges.Count > 0)
            {
                if (ProfinetCustomization.IsAdaptConfigEnabled)
                {
                    IUndoManager undo = APEnvironment.ObjectMgr.GetUndoManager(projectHandle);
                    try
                    {
                        if (somethingHasToBeDone)
                        {
                            foreach (KeyValuePair<Guid, PNIOConfig> entry in PNConfigs)
                            {
                                PNIOConfig pnConfig = entry.Value;
                                // needInit is cleared before InitMaster runs, so a master is
                                // initialised at most once even if InitMaster throws.
                                if (pnConfig.checkReload && pnConfig.needInit)
                                {
                                    pnConfig.needInit = false;
                                    InitMaster(projectHandle, pnConfig, undo);
                                }

                                //do adjustments
                                bool createSwappingInfo = pnConfig.masterConfig.createSwappingInfo;
                                IOxSSettings ioxSSetting = pnConfig.masterConfig.ioxs;
                                foreach (SlaveConfig slave in pnConfig.slaveDevices)
                                {
                                    // Flags are inherited downwards and cleared on the slave once
                                    // read. For example, a master with checkReload set and a slave
                                    // with nothing set still has the slave checked in this pass,
                                    // but not in the next.
                                    bool checkReload = pnConfig.checkReload || slave.checkReload;
                                    bool checkModified = pnConfig.checkModified || slave.checkModified;
                                    slave.checkReload = false;
                                    slave.checkModified = false;

                                    // create identification
                                    SlaveIdentification identification = null;
                                    bool updateSlaveIdentification = false;
                                    // A slave identification is only created for slaves not yet
                                    // initialised. A null result means nothing is written.
                                    if (!slave.isInitialized)
                                    {
                                        identification =
                                            this.ConfigManager.CreateInitialSlaveIdentification(pnConfig.masterConfig,
                                                pnConfig.slaveDevices, slave);
                                        updateSlaveIdentification = identification != null;
                                    }

                                    //check io xS
                                    bool updateIOInfoXS = false;
                                    bool updateIOxS = false;
                                    bool updateOnlineChange = false;
                                    bool updateLibraryVersion = false;
                                    bool updateLogialMappingInfo = false;
                                    // The consistency checks run only for PNIO2 slaves that were
                                    // reloaded or modified in this pass. Other slaves keep all
                                    // update flags false.
                                    if (slave.isPNIO2 && (checkReload || checkModified))
                                    {
                                        var deviceInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, slave.guid);
                                        IConnector con = ConfigManager.GetSlaveChildConnector(deviceInfo);
                                        if (!ConfigManager.CheckIOInfo(con, createSwappingInfo))
                                        {
                                            updateIOInfoXS = true;
                                        }
                                        if (!ConfigManager.CheckIOxS(slave.internalSubmodules, ioxSSetting))
                                        {
                                            updateIOxS = true;
                                        }
                                        if (!ConfigManager.CheckOnlineChange(con, pnConfig.masterConfig.onlineChangeSupported))
                                        {
                                            updateOnlineChange = true;
                                        }

                                        updateLibraryVersion = !ConfigManager.CheckFB(con as IConnector2,
                                            pnConfig.masterConfig.requiredLib, pnConfig.masterConfig.slaveFB, slave.deviceName);
                                       

                                        updateLogialMappingInfo = !CheckLogialMapping(slave, slave.internalSubmodules, con);
                                    }

                                    // If any check failed, the compound action is opened once for
                                    // the whole pass, and the slave object is then checked out,
                                    // changed and written back.
                                    if (updateLogialMappingInfo || updateSlaveIdentification || updateIOInfoXS || updateIOxS ||
                                         updateLibraryVersion || updateOnlineChange)
                                    {
                                        if (!transActionStarted)
                                        {
                                            transActionStarted = true;
                                            undo.BeginCompoundAction("PN Update");
                                        }
                                        IMetaObject meta = null;
                                        bool commit = false;
                                        try
                                        {
                                            // GetObjectToModify and SetObject always come as a
                                            // pair. The finally block returns the object even when
                                            // a step throws, and commit stays false unless the
                                            // connector was found and every requested update
                                            // finished.
                                            meta = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, slave.guid);
                                            var info = APEnvironment.DeviceMgr.CreateInfo(meta.Object);
                                            IConnector con = ConfigManager.GetSlaveChildConnector(info);
                                            if (con != null)
                                            {
                                                if (updateSlaveIdentification)
                                                {
                                                    // During a PLCopenXML import the identification and
                                                    // communication settings are left as they are, but
                                                    // the object is still marked initialised below.
                                                    if (!APEnvironment.DeviceMgr.IsPLCOpenXMLImport)
                                                    {
                                                        SlaveData.UpdateSlaveIdentification(con, identification);

                                                        // Communication settings are reset to defaults when
                                                        // the watchdog interval is below 3, or when
                                                        // NeedAdjustComSettings reports that the slave's
                                                        // send clock and reduction ratio do not fit the
                                                        // master. A watchdog interval of 2, for example,
                                                        // takes this path.
                                                        if (slave.slaveParams.WatchdogInterval < 3 ||
                                                            CommunicationModel.NeedAdjustComSettings(
                                                                pnConfig.masterConfig,
                                                                slave.slaveParams.SendClock,
                                                                slave.slaveParams.ReductionRatio))
                                                        {
                                                            //read the default com settings

                                                            try
                                                            {
                                                                // Default settings come from the device access point
                                                                // through CommunicationModel and are adjusted
                                                                // against the master. They then replace RTClass,
                                                                // send clock, reduction ratio and watchdog interval
                                                                // before being saved. Any failure is swallowed and
                                                                // the current parameters are kept.
                                                                DeviceAccessPointItemT dap = GSDML_Schema.GsdmlUtil.GetDAP(con);
                                                                CommunicationModel cm = new CommunicationModel();
                                                                cm.Init(dap);
                                                                cm.UpdateDefaults();

                                                                // check if values are invalid
                                                                cm.AdjustDefaultComSettings(pnConfig.masterConfig);

                                                                // restore the data
                                                                slave.slaveParams.RTClass = (ushort)cm.RTClass;
                                                                slave.slaveParams.SendClock =
                                                                    cm.SendClock;
                                                                slave.slaveParams.ReductionRatio = cm.Reduction;
                                                                slave.slaveParams.WatchdogInterval =
                                                                    cm.DataholdFactor;
                                                                SlaveData.SaveSlaveParamters(con,
                                                                    slave.slaveParams);
                                                            }
                                                            catch (Exception)
                                                            {
                                                            }
                                                        }

                                                    }

                                                    // Marking the object as initialised stops later
                                                    // passes from creating another identification for
                                                    // the same slave.
                                                    DeviceInitStatus.MarkInitialized(meta);
                                                }
                                                if (updateIOInfoXS)
                                                {
                                                    ConfigManager.UpdateIOInfo(con, createSwappingInfo);
                                                }
                                                if (updateIOxS)
                                                {
                                                    ConfigManager.UpdateIOxS(con, slave.internalSubmodules, ioxSSetting);
                                                }
                                                if (updateOnlineChange)
                                                {
                                                    ConfigManager.UpdateOnlineChange(con,
                                                        slave.internalSubmodules, pnConfig.masterConfig.onlineChangeSupported);
                                                }
                                                if (updateLogialMappingInfo)
                                                {
                                                    AdjustLogicalMapping(slave, meta, con);
                                                }
                                                if (updateLibraryVersion)
                                                {
                                                    ConfigManager.UpdateFB(con as IConnector2, pnConfig.masterConfig.requiredLib,
                                                        pnConfig.masterConfig.slaveFB, slave.deviceName);
                                                }

                                                commit = true;
                                            }
                                        }
                                        catch
                                        {
                                            //ignore error
                                        }
                                        finally
                                        {
                                            if (meta != null)
                                            {
                                                APEnvironment.ObjectMgr.SetObject(meta, commit, null);
                                            }
                                        }
                                    }
                                    // Submodules plugged directly into the slave inherit the
                                    // slave's flags in the same way and are checked against the
                                    // slave's subslot list.
                                    foreach (SubmoduleConfig submodule in slave.submoduleDevices)
                                    {
                                        bool checkReload2 = checkReload || submodule.checkReload;
                                        bool checkModified2 = checkModified || submodule.checkModified;
                                        submodule.checkReload = false;
                                        submodule.checkModified = false;

                                        // The expected subslot comes from the slave's subslots. A
                                        // difference only counts as a required update when the
                                        // submodule was reloaded.
                                        ushort slotNr = CheckSubslot(submodule, slave.subslots);
                                        bool updateSubslot = checkReload2 && (slotNr != submodule.submodule.subslotNumber);

                                        //check io xS
                                        bool updateIOInfoXS2 = false;
                                        bool updateIOxS2 = false;
                                        bool updateOnlineChange2 = false;
                                        bool updateLogialMappingInfo2 = false;
                                        if (submodule.isPNIO2 && (checkReload2 || checkModified2))
                                        {
                                            var deviceInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, submodule.guid);
                                            IConnector con = ConfigManager.GetSubmoduleChildConnector(deviceInfo);
                                            if (!ConfigManager.CheckIOInfo(con, createSwappingInfo))
                                            {
                                                updateIOInfoXS2 = true;
                                            }
                                            if (!ConfigManager.CheckIOxS(submodule.submodule, ioxSSetting))
                                            {
                                                updateIOxS2 = true;
                                            }
                                            if (!ConfigManager.CheckOnlineChange(con, pnConfig.masterConfig.onlineChangeSupported))
                                            {
                                                updateOnlineChange2 = true;
                                            }
                                            List<Submodule> submodules22 =
                                                new List<Submodule>();
                                            submodules22.Add(submodule.submodule);
                                            updateLogialMappingInfo2 = !CheckLogialMapping(submodule, submodules22, con);
                                        }

                                        if (updateLogialMappingInfo2 || updateSubslot || updateIOInfoXS2 || updateIOxS2)
                                        {
                                            if (!transActionStarted)
                                            {
                                                transActionStarted = true;
                                                undo.BeginCompoundAction("PN Update");
                                            }
                                            try
                                            {
                                                // UpdateSubmoduleConfig compares the subslot again
                                                // itself and checks out and writes back the
                                                // submodule object. Any exception is swallowed so
                                                // the remaining items are still processed.
                                                UpdateSubmoduleConfig(submodule, slotNr, updateIOInfoXS2, updateIOxS2, ioxSSetting, updateLogialMappingInfo2, createSwappingInfo, updateOnlineChange2, pnConfig.masterConfig.onlineChangeSupported);
                                            }
                                            catch
                                            {
                                                //ignore error
                                            }
                                        }
                                    }
                                    foreach (ModuleConfig module in slave.moduleDevices)
                                    {
                                        bool checkReload3 = checkReload || module.checkReload;
                                        bool checkModified3 = checkModified || module.checkModified;
                                        module.checkReload = false;
                                        module.checkModified = false;

                                        // The expected slot comes from CheckSlot. As with
                                        // subslots, a difference only leads to a write when the
                                        // module was reloaded.
                                        ushort slotNr = CheckSlot(module, slave);
                                        bool updateSlot = checkReload3 && (slotNr != module.module.slotNumber);

                                        //check io xS
                                        bool updateIOInfoXS3 = false;
                                        bool updateIOxS3 = false;
                                        bool updateOnlineChange3 = false;
                                        bool updateLogialMappingInfo3 = false;
                                        if (module.isPNIO2 && (checkReload3 || checkModified3))
                                        {
                                            var deviceInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, module.guid);
                                            IConnector con = ConfigManager.GetModuleChildConnector(deviceInfo);
                                            if (!ConfigManager.CheckIOInfo(con, createSwappingInfo))
                                            {
                                                updateIOInfoXS3 = true;
                                            }
                                            if (!ConfigManager.CheckIOxS(module.internalSubmodules, ioxSSetting))
                                            {
                                                updateIOxS3 = true;
                                            }
                                            if (!ConfigManager.CheckOnlineChange(con, pnConfig.masterConfig.onlineChangeSupported))
                                            {
                                                updateOnlineChange3 = true;
                                            }
                                            updateLogialMappingInfo3 = !CheckLogialMapping(module, module.internalSubmodules, con);
                                        }

                                        if (updateLogialMappingInfo3 || updateSlot || updateIOInfoXS3 || updateIOxS3 || updateOnlineChange3)
                                        {
                                            if (!transActionStarted)
                                            {
                                                transActionStarted = true;
                                                undo.BeginCompoundAction("PN Update");
                                            }

                                            IMetaObject meta = null;
                                            bool commit = false;
                                            try
                                            {
                                                // Same checkout and write-back pattern as for the
                                                // slave above. Here the slot number, IO info, IOxS,
                                                // online change and logical mapping of the module
                                                // connector can be written.
                                                meta = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, module.guid);
                                                var info = APEnvironment.DeviceMgr.CreateInfo(meta.Object);
                                                IConnector con = ConfigManager.GetModuleChildConnector(info);
                                                if (con != null)
                                                {
                                                    if (updateSlot)
                                                    {
                                                        ModuleData.UpdateSlotNumber(con, slotNr);
                                                    }
                                                    if (updateIOInfoXS3)
                                                    {
                                                        ConfigManager.UpdateIOInfo(con, createSwappingInfo);
                                                    }
                                                    if (updateIOxS3)
                                                    {
                                                        ConfigManager.UpdateIOxS(con, module.internalSubmodules, ioxSSetting);
                                                    }
                                                    if (updateOnlineChange3)
                                                    {
                                                        ConfigManager.UpdateOnlineChange(con,
                                                            module.internalSubmodules, pnConfig.masterConfig.onlineChangeSupported);
                                                    }
                                                    if (updateLogialMappingInfo3)
                                                    {
                                                        AdjustLogicalMapping(module, meta, con);
                                                    }
                                                    commit = true;
                                                }
                                            }
                                            catch
                                            {
                                                //ignore error
                                            }
                                            finally
                                            {
                                                if (meta != null)
                                                {
                                                    APEnvironment.ObjectMgr.SetObject(meta, commit, null);
                                                }
                                            }
                                        }
                                        // Submodules of a module inherit the module's combined
                                        // flags and are checked against the module's subslot list.
                                        foreach (SubmoduleConfig submodule in module.submoduleDevices)
                                        {
                                            bool checkReload2 = checkReload3 || submodule.checkReload;
                                            bool checkModified2 = checkModified3 || submodule.checkModified;
                                            submodule.checkReload = false;
                                            submodule.checkModified = false;

                                            ushort subslotNr = CheckSubslot(submodule, module.subslots);
                                            bool updateSubslot = checkReload2 && (subslotNr != submodule.submodule.subslotNumber);

                                            //check io xS
                                            bool updateIOInfoXS2 = false;
                                            bool updateIOxS2 = false;
                                            bool updateOnlineChange2 = false;
                                            bool updateLogialMappingInfo2 = false;
                                            if (submodule.isPNIO2 && (checkReload2 || checkModified2))
                                            {
                                                var deviceInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, submodule.guid);
                                                IConnector con = ConfigManager.GetSubmoduleChildConnector(deviceInfo);
                                                if (!ConfigManager.CheckIOInfo(con, createSwappingInfo))
                                                {
                                                    updateIOInfoXS2 = true;
                                                }
                                                if (!ConfigManager.CheckIOxS(submodule.submodule, ioxSSetting))
                                                {
                                                    updateIOxS2 = true;
                                                }
                                                if (!ConfigManager.CheckOnlineChange(con, pnConfig.masterConfig.onlineChangeSupported))
                                                {
                                                    updateOnlineChange2 = true;
                                                }
                                                List<Submodule> submodules22 =
                                                    new List<Submodule>();
                                                submodules22.Add(submodule.submodule);
                                                updateLogialMappingInfo2 = !CheckLogialMapping(submodule, submodules22, con);
                                            }

                                            if (updateLogialMappingInfo2 || updateSubslot || updateIOInfoXS2 || updateIOxS2 ||
                                             updateOnlineChange2)
                                            {
                                                if (!transActionStarted)
                                                {
                                                    transActionStarted = true;
                                                    undo.BeginCompoundAction("PN Update");
                                                }
                                                try
                                                {
                                                    UpdateSubmoduleConfig(submodule, subslotNr, updateIOInfoXS2, updateIOxS2, ioxSSetting, updateLogialMappingInfo2, createSwappingInfo, updateOnlineChange2, pnConfig.masterConfig.onlineChangeSupported);
                                                }
                                                catch
                                                {
                                                    //ignore error
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                        }
                        //update is devices with changes
                        foreach (Guid deviceGuid in deviceChanges)
                        {
                            // AdjustConfig receives the undo manager. A true result sets
                            // transActionStarted, so the finally block calls EndCompoundAction.
                            IDeviceManagerInfo deviceInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, deviceGuid);
                            DeviceData deviceData = new DeviceData();
                            if (deviceData.AdjustConfig(deviceInfo, undo))
                            {
                                transActionStarted = true;
                            }
                        }
                    }
                    finally
                    {
                        // Closes the compound action exactly once, and clears the flag so
                        // ProjectChanged processes changes again.
                        if (transActionStarted)
                        {
                            transActionStarted = false;
                            undo.EndCompoundAction();
                        }
                    }
                    try
                    {
                        // Validation runs after the undo action is closed. Errors from either
                        // validation call are swallowed.
                        ValidateConfig(projectHandle);
                    }
                    catch
                    {
                    }

                    try
                    {
                        // Only the slave devices collected from this batch of changes are
                        // validated, so the ProfinetDevice category afterwards holds only their
                        // issues.
                        ValidateDeviceConfig(projectHandle, deviceChanges);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Maps the module's position under the slave to a slot number. When the slave has an
        /// explicit connector, one is subtracted first to skip the identification device. For
        /// example, with hasExplicitCon and deviceIndex 3, the index 2 reads slots[2] if slots has
        /// at least 3 entries, and otherwise gives 2 + 1 = 3.
        /// </summary>
        internal static ushort CheckSlot(ModuleConfig moduleConfig, SlaveConfig slaveConfig)
        {
            int deviceIndex = moduleConfig.deviceIndex;
            ushort slotNr = 0;
            if (slaveConfig.hasExplicitCon)
            {
                // ignore identification device
                deviceIndex--;
            }
            if (deviceIndex < slaveConfig.slots.Length)
            {
                slotNr = slaveConfig.slots[deviceIndex];
            }
            else
            {
                slotNr = (ushort) (deviceIndex + 1);
            }
            return slotNr;
        }

        /// <summary>
        /// Reads subslots[deviceIndex] when the index is in range, and otherwise uses deviceIndex +
        /// 1. For example, with subslots {1, 2}, index 1 gives 2 and index 4 gives 5.
        /// </summary>
        private ushort CheckSubslot(SubmoduleConfig submoduleConfig, ushort[] subslots)
        {

            ushort subslotNr = 0;
            if (submoduleConfig.deviceIndex < subslots.Length)
            {
                subslotNr = subslots[submoduleConfig.deviceIndex];
            }
            else
            {
                subslotNr = (ushort)(submoduleConfig.deviceIndex + 1);
            }
            return subslotNr;
        }

        /// <summary>
        /// Checks out the submodule object and writes only the requested parts. The subslot is
        /// compared again here rather than taken from the caller. It uses the projectHandle field
        /// set on project switch, and exceptions are not caught here, so they reach the caller.
        /// </summary>
        private void UpdateSubmoduleConfig(SubmoduleConfig submoduleConfig, int subslotNr, bool updateSwappingInfo, bool updateIOxS, IOxSSettings ioxs, bool updateLogialMappingInfo, bool createSwappingInfo, bool updateOnlineChangeModule, bool enableOnlineChange)
        {

            bool updateSubslot = (subslotNr != submoduleConfig.submodule.subslotNumber);
            if (updateSubslot || updateSwappingInfo || updateIOxS || updateOnlineChangeModule || updateLogialMappingInfo)
            {


                IMetaObject meta = null;
                bool commit = false;
                try
                {
                    meta = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, submoduleConfig.guid);
                    var info = APEnvironment.DeviceMgr.CreateInfo(meta.Object);
                    IConnector con = ConfigManager.GetSubmoduleChildConnector(info);
                    if (con != null)
                    {
                        if (updateSubslot)
                        {
                            SubModuleData2.UpdateSubslotNumber(con, subslotNr);
                        }
                        if (updateSwappingInfo)
                        {
                            ConfigManager.UpdateIOInfo(con, createSwappingInfo);
                        }
                        if (updateIOxS)
                        {
                            // UpdateIOxS takes a list, so the single submodule is wrapped in one.
                            List<Submodule> submodules22 =
                                new List<Submodule>();
                            submodules22.Add(submoduleConfig.submodule);
                            ConfigManager.UpdateIOxS(con, submodules22, ioxs);
                        }
                        if (updateOnlineChangeModule)
                        {
                            ConfigManager.UpdateOnlineChange(con,
                                submoduleConfig.submodule, enableOnlineChange);
                        }
                        if (updateLogialMappingInfo)
                        {
                            AdjustLogicalMapping(submoduleConfig, meta, con);
                        }
                        commit = true;
                    }
                }
                finally
                {
                    if (meta != null)
                    {
                        APEnvironment.ObjectMgr.SetObject(meta, commit, null);
                    }
                }
            }
        }

        /// <summary>
        /// Collects every master under the same PLC together with its slaves as the set of names
        /// already taken. It asks ConfigManager for a station name and applies default controller
        /// IP settings. If anything changed, it opens the compound action when needed and writes
        /// the master config back.
        /// </summary>
        private void InitMaster(int projectHandle, PNIOConfig pnConfig, IUndoManager undo)
        {

            // Masters are grouped by PLC, so station names only have to be unique among devices
            // under the same PLC.
            Guid plcGuid = ConfigManager.GetPLCGuid(projectHandle, pnConfig.guid);

            // find all masters that belong to the same PLC
            List<IPNIODevice> masters = new List<IPNIODevice>();
            List<Guid> keys = new List<Guid>(this.PNConfigs.Keys);
            foreach (Guid key in keys)
            {
                PNIOConfig config = PNConfigs[key];
                if (ConfigManager.GetPLCGuid(projectHandle, config.guid) == plcGuid)
                {
                    masters.Add(config);
                    masters.AddRange(config.slaveDevices);
                }
            }
            //find unused station name
            {
                IMasterConfig master = pnConfig.masterConfig;
                {
                    bool changed = false;
                    //find unused station name
                    {
                        string stationName = this.ConfigManager.CreateStationName(pnConfig.guid, masters);
                        if (!string.IsNullOrEmpty(stationName))
                            if (
                                !string.IsNullOrEmpty(
                                    pnConfig.masterConfig.StationName) &&
                                !pnConfig.masterConfig.StationName.Equals(stationName, StringComparison.OrdinalIgnoreCase))
                        {
                            changed = true;
                            master.StationName = stationName;
                        }

                        //set ip settings
                        changed |= ConfigManager.AdjustControllerDefaultIPSettings(master, true);

                        // The undo action is opened lazily, so a master that needs no change does
                        // not start an empty compound action.
                        if (changed)
                        {
                            if (!transActionStarted)
                            {
                                transActionStarted = true;
                                undo.BeginCompoundAction("PN Update");
                            }
                            this.ConfigManager.UpdateMasterConfig(projectHandle, pnConfig.guid, master);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks the master, its slaves, their submodules, their modules and the modules'
        /// submodules. A reload flag replaces the node with a freshly loaded object and sets
        /// checkReload. A modified flag reloads data into the existing object and sets
        /// checkModified. It returns whether anything changed. When changed is set, UpdateIndex
        /// rebuilds the lookup used by FindPNDevice; the in-place module and module-submodule
        /// reloads leave changed unset.
        /// </summary>
        private bool RefreshPNConfig(int projectHandle, PNIOConfig pnConfig)
        {
            bool globalChange = false;
            bool changed = false;

            Guid guid = pnConfig.guid;
            if (pnConfig.reload)
            {
                globalChange = true;
                changed = true; //next config has to be reloaded next call
                var deviceInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, guid);
                // The DiagManager and the pending needInit move to the new object so monitoring
                // and the one-time initialisation survive the reload.
                DiagManager diagManager = pnConfig.diagManager; //store diag
                PNIOConfig newConfig = this.ConfigManager.LoadUpdateConfig(deviceInfo);
                newConfig.diagManager = diagManager; //restore diag
                newConfig.needInit = pnConfig.needInit; //restory init
                // The local variable now points to the new config, so the slave loops below and
                // the returned state apply to it.
                pnConfig = newConfig;
                PNConfigs[guid] = pnConfig;

                pnConfig.checkReload = true;
            }
            else
            {

                if (pnConfig.modified)
                {
                    globalChange = true;
                    changed = true; //next config has to be reloaded next call
                    pnConfig.modified = false;

                    var deviceInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, pnConfig.guid);

                    IConnector master = this.ConfigManager.GetMasterConnector(deviceInfo);
                    pnConfig.masterConfig = MasterData.LoadMasterConfig(master);
                    pnConfig.isPNIO2 = ConfigManager.CheckIsPNIO2Master(deviceInfo);
                    // The exclude flag is refreshed here, on the modified path. On the reload path
                    // it comes from LoadUpdateConfig.
                    pnConfig.exclude = APEnvironment.LanguageModelMgr.IsExcludedFromBuild(pnConfig.projectHandle, pnConfig.guid);
                    pnConfig.pdevs = PDevConfig.LoadMasterPDev(master, false);
                    pnConfig.pdevsR = PDevConfig.LoadMasterPDev(master, true);
                    pnConfig.domainConfigs = MRPConfigController.LoadDomains(master);
                    pnConfig.checkModified = true; //used in adjust call..
                }
            }
            for (int i = 0; i < pnConfig.slaveDevices.Count; i++)
            {
                {
                    SlaveConfig slave = pnConfig.slaveDevices[i];
                    if (slave.reload)
                    {
                        globalChange = true;
                        changed = true; //next config has to be reloaded next call
                        // Master info is needed so GetDeviceIndex can find the slave's position
                        // under its master.
                        var deviceInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, pnConfig.guid);

                        var subInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, slave.guid);
                        SlaveConfig config = this.ConfigManager.LoadSlaveConfig(subInfo);
                        config.deviceIndex = ConfigManager.GetDeviceIndex(deviceInfo, subInfo.ObjectGuid);

                        config.moduleDevices = this.ConfigManager.LoadModules(subInfo);

                        // The new slave object replaces the old one in the list, and the local
                        // variable follows it so the submodule and module loops walk the new
                        // object.
                        pnConfig.slaveDevices[i] = config;
                        slave = config;
                        slave.checkReload = true;
                    }
                    else
                    {
                        if (slave.modified)
                        {
                            globalChange = true;
                            slave.modified = false;
                            changed = true; //next config has to be reloaded next call

                            var subInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, slave.guid);
                            IConnector con = this.ConfigManager.GetSlaveChildConnector(subInfo);
                            this.ConfigManager.ReloadSlaveData(subInfo, con, slave);
                            slave.checkModified = true;
                        }
                    }
                    for (int j = 0; j < slave.submoduleDevices.Count; j++)
                    {
                        {
                            SubmoduleConfig submodule = slave.submoduleDevices[j];
                            if (submodule.reload)
                            {
                                globalChange = true;
                                changed = true; //next config has to be reloaded next call
                                // A flagged submodule of a slave causes the slave's data to be
                                // reloaded through ReloadSlaveData. The submodule object itself
                                // stays in the list and only gets its check flag.
                                var subInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, slave.guid);
                                IConnector con = this.ConfigManager.GetSlaveChildConnector(subInfo);
                                this.ConfigManager.ReloadSlaveData(subInfo, con, slave);
                                submodule.checkReload = true;
                            }
                            else
                            {
                                if (submodule.modified)
                                {
                                    globalChange = true;
                                    submodule.modified = false;
                                    changed = true; //next config has to be reloaded next call

                                    var subInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, slave.guid);
                                    IConnector con = this.ConfigManager.GetSlaveChildConnector(subInfo);
                                    this.ConfigManager.ReloadSlaveData(subInfo, con, slave);

                                    submodule.checkModified = true;
                                }
                            }
                        }
                    }
                    for (int j = 0; j < slave.moduleDevices.Count; j++)
                    {
                        {
                            ModuleConfig module = slave.moduleDevices[j];
                            if (module.reload)
                            {
                                globalChange = true;
                                changed = true; //next config has to be reloaded next call

                                var deviceInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, slave.guid);

                                var subInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, module.guid);
                                // The module is replaced by a freshly loaded one and its
                                // deviceIndex is recomputed under the slave, so CheckSlot later
                                // works with the current position.
                                ModuleConfig config = this.ConfigManager.LoadModule(subInfo);

                                config.deviceIndex = ConfigManager.GetDeviceIndex(deviceInfo, subInfo.ObjectGuid);

                                slave.moduleDevices[j] = config;

                                module = config;
                                module.checkReload = true;
                            }
                            else
                            {
                                if (module.modified)
                                {
                                    globalChange = true;
                                    module.modified = false;
                                    var subInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, module.guid);
                                    IConnector con = this.ConfigManager.GetModuleChildConnector(subInfo);
                                    this.ConfigManager.ReloadModuleData(con, module);
                                    // The modified path reloads module data and logical device
                                    // info into the existing module object without replacing it.
                                    this.ConfigManager.ReloadLogicalDeviceInfo(subInfo, con.ConnectorId, module);

                                    module.checkModified = true;
                                }
                            }
                            for (int k = 0; k < module.submoduleDevices.Count; k++)
                            {
                                {
                                    SubmoduleConfig submodule = module.submoduleDevices[k];
                                    if (submodule.reload)
                                    {
                                        globalChange = true;
                                        changed = true; //next config has to be reloaded next call
                                        var deviceInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, module.guid);

                                        var subInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, submodule.guid);
                                        // The submodule is replaced by a freshly loaded one, with
                                        // its deviceIndex taken under its module.
                                        SubmoduleConfig config = this.ConfigManager.LoadSubmodule(subInfo);

                                        config.deviceIndex = ConfigManager.GetDeviceIndex(deviceInfo, subInfo.ObjectGuid);

                                        module.submoduleDevices[k] = config;

                                        submodule = config;
                                        submodule.checkReload = true;
                                    }
                                    else
                                    {
                                        if (submodule.modified)
                                        {
                                            globalChange = true;
                                            submodule.modified = false;
                                            var subInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, submodule.guid);
                                            IConnector con = this.ConfigManager.GetSubmoduleChildConnector(subInfo);
                                            this.ConfigManager.ReloadSubmoduleData(con, submodule);
                                            this.ConfigManager.ReloadLogicalDeviceInfo(subInfo, con.ConnectorId, submodule);

                                            submodule.checkModified = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (changed)
            {
                // Rebuilds the index after objects were replaced, so FindPNDevice returns the new
                // instances.
                pnConfig.UpdateIndex();
            }
            if (globalChange)
            {
                foreach(SlaveConfig slave in pnConfig.slaveDevices)
                {
                    // After any change, slaves whose portNameLen equals 14 have their module ports
                    // remapped. refreshCount is then increased and PNConfigReloaded raised.
                    if (slave.portNameLen == 14)
                    {
                        PDevConfig.UpdateModulePorts(slave); //update mapping
                    }
                    
                }

                pnConfig.refreshCount++;
                if (PNConfigReloaded != null)
                {
                    this.PNConfigReloaded(this, new EventArgs());
                }
            }
            return globalChange;
        }

        /// <summary>
        /// Returns true when the change hits a cached device and flags it. A Modified change marks
        /// the node as modified, and marks the parent for reload when a slot device now has no
        /// device. Renamed, Created and Moved changes mark the parent for reload, skipping an
        /// explicit connector in between. Created and Moved also mark the node itself, and Moved
        /// also marks the old parent. Other actions return false.
        /// </summary>
        private bool CheckChange(IPSChange change)
        {
            Guid guid = change.AffectedNode.ObjectGuid;
            PSChangeAction action = change.Action;
            bool isDeviceChanged = false;

            if (action == PSChangeAction.Modified)
            {
                if (typeof(ISlotDeviceObject2).IsAssignableFrom(change.AffectedNode.ObjectType))
                {
                    // The object is read with GetObject(false). The slot test only applies when
                    // the loaded object implements ISlotDeviceObject2.
                    var o = change.AffectedNode.GetObject(false);
                    if (o is ISlotDeviceObject2 device3)
                    {
                        var hasDevice = device3.HasDevice;
                        if (!hasDevice)
                        {
                            var parent = change.AffectedNode.ParentNode;
                            if (parent != null)
                            {
                                PNIODevice pnDevice = FindPNDevice(parent.ObjectGuid);
                                if (pnDevice != null)
                                {
                                    pnDevice.reload = true;
                                    isDeviceChanged = true;
                                }
                            }
                        }
                    }
                }

                // Independent of the slot test above: a modified node that is itself cached is
                // reloaded in place later rather than replaced.
                PNIODevice pnDevice2 = FindPNDevice(guid);
                if (pnDevice2 != null)
                {
                    pnDevice2.modified = true;
                    isDeviceChanged = true;
                }
            }
            else if (action == PSChangeAction.Renamed || action == PSChangeAction.Created || action == PSChangeAction.Moved)
            {
                IPSNode parent = change.AffectedNode.ParentNode;
                if (parent != null)
                {
                    //hack to take care of device changes
                    if (typeof(IExplicitConnector).IsAssignableFrom(parent.ObjectType))
                    {
                        parent = parent.ParentNode;
                    }

                    PNIODevice pnDevice = FindPNDevice(parent.ObjectGuid);
                    if (pnDevice != null)
                    {
                        pnDevice.reload = true;

                        isDeviceChanged = true;
                    }
                }
                if (action == PSChangeAction.Created
                    || action == PSChangeAction.Moved)
                {
                    PNIODevice pnDevice = FindPNDevice(guid);
                    if (pnDevice != null)
                    {
                        pnDevice.reload = true;

                        isDeviceChanged = true;
                    }
                }
                if (change.Action == PSChangeAction.Moved)
                {
                    // The cast uses as. A Moved change is expected to implement IPSMove, which
                    // supplies the old parent.
                    IPSMove move = change as IPSMove;

                    //find old parent reload
                    IPSNode oldParent = move.OldParentNode;
                    if (oldParent != null)
                    {
                        PNIODevice pnDevice = FindPNDevice(oldParent.ObjectGuid);
                        if (pnDevice != null)
                        {
                            pnDevice.reload = true;

                            isDeviceChanged = true;
                        }
                    }
                }
            }
            return isDeviceChanged;
        }

        /// <summary>
        /// Optionally clears the cache first. It then loads masters present in the buffer but not
        /// cached, each with a new DiagManager, removes cached masters no longer in the buffer,
        /// refreshes the redundancy flags and raises PNConfigReloaded if anything was added. For
        /// example, buffer {A, B} and cache {B, C} load A, drop C, and return [A].
        /// </summary>
        private List<Guid> ReloadPNConfigs(int projectHandle, bool force)
        {
            List<Guid> news = new List<Guid>();
            if (force)
            {
                //release old buffer
                foreach (KeyValuePair<Guid, PNIOConfig> entry in PNConfigs)
                {
                    if (entry.Value.diagManager != null)
                    {
                        entry.Value.diagManager.ResetMonitoring();
                    }
                }

                PNConfigs.Clear();
            }

            //initialize new configs
            foreach (Guid g in masterGuids.DeviceGuids)
            {
                if (!PNConfigs.ContainsKey(g))
                {
                    var deviceInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, g);
                    PNIOConfig pnConfig = this.ConfigManager.LoadUpdateConfig(deviceInfo);
                    pnConfig.diagManager = new DiagManager(projectHandle, g);
                    PNConfigs[g] = pnConfig;
                    news.Add(g);
                }
            }

            // The keys are copied because entries are removed inside the loop.
            List<Guid> keys = new List<Guid>(this.PNConfigs.Keys);
            foreach (Guid key in keys)
            {
                if (!masterGuids.DeviceGuids.Contains(key))
                {
                    if(PNConfigs[key].diagManager != null)
                        PNConfigs[key].diagManager.ResetMonitoring();

                    PNConfigs.Remove(key);
                }
            }

            // Runs on every call, so redundancy flags are refreshed even for masters that were not
            // reloaded.
            CheckRedundanyConfig(projectHandle);

            if (news.Count > 0)
            {
                if (this.PNConfigReloaded != null)
                {
                    this.PNConfigReloaded(this, new EventArgs());
                }
            }
            return news;
        }

        /// <summary>
        /// Resolves each master to its PLC and the PLC to its application, then stores
        /// ConfigManager's redundancy check for that application on the master config.
        /// </summary>
        private void CheckRedundanyConfig(int projectHandle)
        {
            foreach (PNIOConfig pnConfig in PNConfigs.Values)
            {
                Guid masterGuid = pnConfig.guid;
                Guid plcGuid = ConfigManager.GetPLCGuid(projectHandle, masterGuid);
                Guid applicationGuid = ConfigManager.GetAppGuid(projectHandle, plcGuid);

                pnConfig.IsPlcRedundancyActive = ConfigManager.CheckRedundancyConfig(projectHandle, applicationGuid);
            }
        }
        /// <summary>
        /// Same synchronisation as ReloadPNConfigs, applied to slave devices. Devices whose
        /// connector or DeviceConfig cannot be loaded get no entry, and are tried again on the next
        /// call. No event is raised and no redundancy is computed.
        /// </summary>
        private List<Guid> ReloadPNDevices(int projectHandle, bool force)
        {
            List<Guid> news = new List<Guid>();
            if (force)
            {
                //release old buffer
                foreach (KeyValuePair<Guid, DeviceConfig> entry in PNDeviceConfigs)
                {
                    if (entry.Value.diagManager != null)
                    {
                        entry.Value.diagManager.ResetMonitoring();
                    }
                }

                PNDeviceConfigs.Clear();
            }

            //initialize new configs
            foreach (Guid g in pnSlaveDeviceGuids.DeviceGuids)
            {
                if (!PNDeviceConfigs.ContainsKey(g))
                {
                    var deviceInfo = APEnvironment.DeviceMgr.CreateInfo(projectHandle, g);
                    DeviceData data = new DeviceData();
                    IConnector connector = data.GetDeviceConnector(deviceInfo);
                    if (connector != null)
                    {
                        DeviceConfig pnConfig = DeviceData.LoadDeviceConfig(connector);
                        if (pnConfig != null)
                        {
                            pnConfig.module = data.LoadModule(deviceInfo, connector);
                            pnConfig.diagManager = new DiagManager(projectHandle, g);
                            PNDeviceConfigs[g] = pnConfig;
                            news.Add(g);
                        }
                    }
                }
            }
            List<Guid> keys = new List<Guid>(this.PNDeviceConfigs.Keys);
            foreach (Guid key in keys)
            {
                if (!pnSlaveDeviceGuids.DeviceGuids.Contains(key))
                {
                    if (PNDeviceConfigs[key].diagManager != null)
                    {
                        PNDeviceConfigs[key].diagManager.ResetMonitoring();
                    }

                    PNDeviceConfigs.Remove(key);
                }
            }

            return news;
        }

        /// <summary>
        /// Loads the safety configs of the mapped devices and asks ConfigManager to rewrite the
        /// logical mapping on the checked-out object. hasLogicalMapping is true when at least one
        /// device is mapped. The boolean result is not used by the callers in this class.
        /// </summary>
        private bool AdjustLogicalMapping(PNIODevice pnDevice, IMetaObject meta, IConnector con)
        {
            int projectHandle = meta.ProjectHandle;
            List<SafetyConfig> configs = ConfigManager.LoadSafetyConfigs(projectHandle, con.ConnectorId, pnDevice.mappedDevices);
            bool hasLogicalMapping = pnDevice.mappedDevices.Count > 0;
            return this.ConfigManager.AdjustLogicalMapping(meta.Object as IDeviceObject, con, hasLogicalMapping, configs);
        }

        /// <summary>
        /// Returns true when the mapping is consistent. Mapped devices without mappingPossible, or
        /// mappingPossible with no mapped devices, give false. With neither, the result is true.
        /// With both, the result comes from ConfigManager.CheckLogicalMapping. For example, 2
        /// mapped devices and mappingPossible false return false, which leads to
        /// AdjustLogicalMapping.
        /// </summary>
        private bool CheckLogialMapping(PNIODevice device, List<Submodule> internalSubmodules, IConnector con)
        {
            bool adjust = (device.mappedDevices.Count > 0 && !device.mappingPossible) || (device.mappedDevices.Count == 0 && device.mappingPossible);
            if (!adjust)
            {
                if (device.mappedDevices.Count > 0 || device.mappingPossible)
                {
                    bool hasLogicalMapping = device.mappedDevices.Count > 0;
                    List<SafetyConfig> configs = ConfigManager.LoadSafetyConfigs(device.projectHandle, con.ConnectorId,
                        device.mappedDevices);
                    return this.ConfigManager.CheckLogicalMapping(internalSubmodules, hasLogicalMapping, configs);
                }
            }
            return !adjust;

        }

        /// <summary>
        /// Returns the device from the first master whose index contains the guid, or null. It does
        /// not reload the cache, so it only sees what the last ReloadPNConfigs and UpdateIndex
        /// produced.
        /// </summary>
        internal PNIODevice FindPNDevice(Guid changeGuid)
        {
            foreach (KeyValuePair<Guid, PNIOConfig> entry in PNConfigs)
            {
                PNIOConfig pnIO = entry.Value;
                PNIODevice device = null;
                if (pnIO.index.TryGetValue(changeGuid, out device))
                {
                    return device;
                }
            }
            return null;
        }


        /// <summary>
        /// Unlike FindPNDevice, this syncs the master cache first, then returns the master config
        /// whose index holds the guid, or null when none does.
        /// </summary>
        internal PNIOConfig FindPNConfigByDevice(int projectHandle, Guid objectGuid)
        {
            ReloadPNConfigs(projectHandle, false);

            foreach (KeyValuePair<Guid, PNIOConfig> entry in PNConfigs)
            {
                PNIOConfig pnIO = entry.Value;
                PNIODevice device = null;
                if (pnIO.index.TryGetValue(objectGuid, out device))
                {
                    return pnIO;
                }
            }
            return null;
        }

        /// <summary>
        /// Buffer predicate: a device counts as a master as soon as it has one connector of
        /// MODULETYPE_MASTER, whatever its role.
        /// </summary>
        private bool CheckIsMaster(IDeviceManagerInfo deviceInfo)
        {
            var connectors = deviceInfo.FindConnectors(ConfigManager.MODULETYPE_MASTER, null);
            return connectors.Count > 0;
        }

        /// <summary>
        /// Buffer predicate for standalone slave devices, based on MODULETYPE_DEVICE connectors.
        /// </summary>
        private bool CheckIsPNSlaveDevice(IDeviceManagerInfo deviceInfo)
        { 
            var connectors = deviceInfo.FindConnectors(ConfigManager.MODULETYPE_DEVICE, null);
            return connectors.Count > 0;
        }

        /// <summary>
        /// Runs before compiling an application. It clears this class's messages for the
        /// application, force-reloads cached masters and devices that belong to it, validates
        /// masters under the same PLC, and computes IRT data for them. When adapting is enabled it
        /// writes changed IRT data in one undo action, then validates all slave devices. Any
        /// failure is reported through the message service.
        /// </summary>
        private void OnCompile(object sender, CompileEventArgs e)
        {
            try
            {
                IProject prim = APEnvironment.Engine.Projects.PrimaryProject;
                if (prim == null)
                {
                    return;
                }
                Guid plcGuid = ConfigManager.GetPLCGuid(prim.Handle, e.ApplicationGuid);


                Guid masterGuid = Guid.Empty;
                {
                    // Without IDeviceManagerMessageStorage on the device manager, none of the
                    // reload, validation or IRT steps run.
                    IDeviceManagerMessageStorage ims = APEnvironment.DeviceMgr as IDeviceManagerMessageStorage;
                    if (ims != null)
                    {
                       
                        // Messages are stored under the application guid, although the variable is
                        // named masterGuid.
                        masterGuid = e.ApplicationGuid;
                        ims.ClearMessages(masterGuid, TypeGuid);
                        if (APEnvironment.Engine.Projects.PrimaryProject != null)
                        {
                            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                            //reload config
                            try
                            {
                                List<Guid> keys = new List<Guid>(this.PNConfigs.Keys);
                                bool changed = false;
                                foreach (Guid key in keys)
                                {
                                    
                                    Guid pLCGuid = ConfigManager.GetPLCGuid(projectHandle, key);
                                    Guid applicationGuid = ConfigManager.GetAppGuid(projectHandle, pLCGuid);
                                    if (applicationGuid == e.ApplicationGuid)
                                    {
                                        changed = true;
                                        PNIOConfig pnIO;
                                        if (PNConfigs.TryGetValue(key, out pnIO))
                                        {
                                            if (pnIO.diagManager != null)
                                            {
                                                pnIO.diagManager.ResetMonitoring();
                                            }

                                            PNConfigs.Remove(key);
                                        }
                                    }
                                }
                                if (changed)
                                {
                                    // A forced reload rebuilds the whole master cache, not only
                                    // the entries just removed, and resets monitoring on every
                                    // entry.
                                    ReloadPNConfigs(projectHandle, true);
                                }

                                List<Guid> pndeviceKeys = new List<Guid>(this.PNDeviceConfigs.Keys);
                                changed = false;
                                foreach (Guid key in pndeviceKeys)
                                {

                                    Guid pLCGuid = ConfigManager.GetPLCGuid(projectHandle, key);
                                    Guid applicationGuid = ConfigManager.GetAppGuid(projectHandle, pLCGuid);
                                    if (applicationGuid == e.ApplicationGuid)
                                    {
                                        changed = true;
                                        DeviceConfig pnDevice;
                                        if (PNDeviceConfigs.TryGetValue(key, out pnDevice))
                                        {
                                            if (pnDevice.diagManager != null)
                                            {
                                                pnDevice.diagManager.ResetMonitoring();
                                            }

                                            PNDeviceConfigs.Remove(key);
                                        }
                                    }
                                }
                                if (changed)
                                {
                                    // Likewise, a forced device reload rebuilds every slave-device
                                    // entry.
                                    ReloadPNDevices(projectHandle, true);
                                }
                            }
                            catch
                            {
                                //nothing todo
                            }
                            // IRT results are collected per master here and written back later
                            // inside a single undo action.
                            Dictionary<PNIOConfig, List<IRTOutputData>> irtOutputData = new Dictionary<PNIOConfig, List<IRTOutputData>>();
                            foreach (Guid g in masterGuids.DeviceGuids)
                            {
                                Guid pLCGuid = ConfigManager.GetPLCGuid(prim.Handle, g);
                                // Only masters under the PLC of the compiled application are
                                // validated and planned.
                                if (pLCGuid == plcGuid)
                                {
                                    PNIOConfig pnIO = null;
                                    if (PNConfigs.TryGetValue(g, out pnIO))
                                    {
                                        if (ProfinetCustomization.IsValidationEnabled)
                                        {
                                            List<CompileError> issues = ConfigManager.CheckPNConfig(projectHandle, pnIO);
                                            foreach (CompileError e2 in issues)
                                            {
                                                ims.AddMessage(masterGuid, e2.MasterGuid, TypeGuid, e2);
                                            }
                                            List<CompileError> issues2 = IOLinkConfigController.CheckPNConfig(projectHandle, pnIO);
                                            foreach (CompileError e2 in issues2)
                                            {
                                                ims.AddMessage(masterGuid, e2.MasterGuid, TypeGuid, e2);
                                            }
                                        }
                                        //IRT
                                            
                                        bool needsIRTData = pnIO.IsIRT;

                                        // IRT planning runs when either validation or adapting is
                                        // enabled. Non-IRT masters get an empty list, so
                                        // CheckIRTDataChanged still sees them.
                                        if (ProfinetCustomization.IsValidationEnabled || ProfinetCustomization.IsAdaptConfigEnabled)
                                            {

                                                try
                                                {
                                                    IRTDataFactory irtDataFactory = new IRTDataFactory();
                                                    // AddEditor and RemoveEditor bracket the IRT
                                                    // calculation. The finally block ensures the editor
                                                    // is removed even when planning throws.
                                                    GsdmlBuffer.AddEditor(this);
                                                    try
                                                    {
                                                        IrtPlanningResult irtResult;
                                                        List<IRTMessage> irtMessages;
                                                        if (needsIRTData)
                                                        {
                                                            
                                                            List<IRTOutputData> irtOutput =
                                                                irtDataFactory.CreateIRTData(projectHandle, pnIO, this.ConfigManager,
                                                                    out irtResult, out irtMessages);

                                                            irtOutputData[pnIO] = irtOutput;
                                                            // A planning result other than ALL_OK gives one
                                                            // summary message prefixed "IRT-Planning: ",
                                                            // followed by each detail message indented by four
                                                            // spaces and reported as Error.
                                                            if (irtResult != IrtPlanningResult.ALL_OK)
                                                            {
                                                                IRTMessage irtMessage = IRTErrorInterpreter.CreateCommonError(irtResult);
                                                                CompileError issue1 = new CompileError(pnIO.guid, "IRT-Planning: " + irtMessage.Text, irtMessage.Severity, pnIO.guid, 0);
                                                                ims.AddMessage(masterGuid, issue1.MasterGuid, TypeGuid, issue1);
                                                                foreach (IRTMessage ip in irtMessages)
                                                                {
                                                                    CompileError issue2 = new CompileError(pnIO.guid, "    " + ip.Text, Severity.Error, pnIO.guid, 0);
                                                                    ims.AddMessage(masterGuid, issue2.MasterGuid, TypeGuid, issue2);
                                                                }

                                                            }

                                                        }
                                                        else
                                                        {
                                                            irtOutputData[pnIO] = new List<IRTOutputData>();
                                                        }

                                                    }
                                                    catch (Exception exc)
                                                    {
                                                        // On failure the master gets an empty list so the
                                                        // write step still has an entry for it. The
                                                        // exception is rethrown to the outer catch, which
                                                        // reports it, and the loop continues with the next
                                                        // master.
                                                        irtOutputData[pnIO] = new List<IRTOutputData>();
                                                        throw exc;
                                                    }
                                                    finally
                                                    {
                                                    GsdmlBuffer.RemoveEditor(this);
                                                }

                                            }
                                                catch (Exception exc)
                                                {
                                                    APEnvironment.MessageService.Error("Error calculating IRT Data: " + exc.Message, "ErrorValidateOnCompile");
                                                }

                                            }
                                    }
                                }
                            }
                            // IRT data is written inside a compound undo action with
                            // transActionStarted set, so ProjectChanged ignores the resulting
                            // changes. The finally block ends the action and clears the flag even
                            // on error.
                            if (ProfinetCustomization.IsAdaptConfigEnabled)
                            {
                                IUndoManager undo = APEnvironment.ObjectMgr.GetUndoManager(prim.Handle);
                                undo.BeginCompoundAction("PN Update");
                                transActionStarted = true;
                                try
                                {
                                    foreach (KeyValuePair<PNIOConfig, List<IRTOutputData>> entry in irtOutputData)
                                    {
                                        PNIOConfig pnIO = entry.Key;
                                        List<IRTOutputData> mixedDataList = entry.Value;
                                        // Only masters whose IRT data differs from what is stored
                                        // are written.
                                        if (this.ConfigManager.CheckIRTDataChanged(PrimaryProjectHandle, mixedDataList, pnIO))
                                        {
                                            this.ConfigManager.UpdateIRTData(PrimaryProjectHandle, mixedDataList, pnIO);
                                        }
                                    }
                                }
                                catch (Exception exc)
                                {
                                    APEnvironment.MessageService.Error("Error calculating IRT Data: " + exc.Message, "ErrorValidateOnCompile");
                                }
                                finally
                                {
                                    transActionStarted = false;
                                    undo.EndCompoundAction();
                                }
                            }

                            {
                                // Validates every slave device, which also refills the
                                // ProfinetDevice message category, and copies the issues into the
                                // compile messages for the application.
                                List<CompileError> issues2 = ValidateDeviceConfig(projectHandle, this.pnSlaveDeviceGuids.DeviceGuids);
                                foreach (CompileError e2 in issues2)
                                {
                                    ims.AddMessage(masterGuid, e2.MasterGuid, TypeGuid, e2);
                                }
                            }


                        }
                    }

                }
            }
            catch (Exception exc)
            {
                APEnvironment.MessageService.Error("Error validating config: " + exc.Message, "ErrorValidateOnCompile");
            }
        }

        /// <summary>
        /// Rewrites peer station names after a rename. For the master's pdevs and each slave's
        /// pdevs, the first port per PDevConfig whose peer name equals the old name, ignoring case,
        /// is updated with the new name while keeping peer port number, slot and name length.
        /// Failures on slave ports are swallowed, failures on master ports propagate, and a null
        /// config does nothing.
        /// </summary>
        internal void ChangeStationName(PNIOConfig pnConfig, string stOldStationName, string stNewStationName)
        {
            if (pnConfig != null)
            {
                // modify all ports that may have changed towards devices
                foreach (PDevConfig PDevConfig in pnConfig.pdevs)
                {
                    // List.Find returns only the first matching port, so a second port in the same
                    // PDevConfig that names the old station keeps it.
                    PortData port = PDevConfig.ports.Find(
                        x => string.Equals(x.PeerStationName, stOldStationName, StringComparison.InvariantCultureIgnoreCase));
                    if (port != null)
                    {
                        ConfigManager.UpdatePortConfig(pnConfig.projectHandle, pnConfig.guid,
                            port, stNewStationName, port.PeerPortNr, port.peerPort.peerSlot, port.peerPort.peerPortNameLen, null);
                    }
                }
                // iterate through all IO Devices
                foreach (SlaveConfig slaveConfig in pnConfig.slaveDevices)
                {
                    // modify all ports that may have changed towards devices
                    foreach (PDevConfig PDevConfig in slaveConfig.pdevs)
                    {
                        PortData port = PDevConfig.ports.Find(
                            x => string.Equals(x.PeerStationName, stOldStationName, StringComparison.InvariantCultureIgnoreCase));
                        if (port != null)
                        {
                            try
                            {
                                ConfigManager.UpdatePortConfig(pnConfig.projectHandle, slaveConfig.guid,
                                    port, stNewStationName, port.PeerPortNr, port.peerPort.peerSlot, port.peerPort.peerPortNameLen, null);
                            }
                            catch { };
                        }
                    }
                } // end for each IO Device
            }
        }

    }
}
