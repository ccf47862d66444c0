/*
 * Keeps the process data (PDO) and service data (SDO) configuration of modular EtherCAT slave
 * devices in line with the profiles their profile factories generate. One instance holds a device
 * buffer filtered by CheckModularDevice and listens for primary project switches, compiles and
 * saves. When a transaction in the primary project completes, it looks for added or removed
 * devices and connectors on or under a tracked device, or removed above it, and marks that device
 * dirty. Dirty devices are rebuilt before compile and save, or sooner through an open connector
 * editor or PerformPendingUpdate. A rebuild merges the generated SDOs and PDOs with the values,
 * mappings and comments already stored, then writes them back into the device configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.EthercatModularDevice;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.MessageService;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Ethercat.ModularDevice
{
    #region class ModularDeviceManager
    /// <summary>
    /// Only one instance may be constructed: the first one becomes Instance and any later
    /// construction throws. Instance is null until that first construction.
    /// </summary>
    internal class ModularDeviceManager
    {
        #region Singleton
        private static ModularDeviceManager instance;
        internal static ModularDeviceManager Instance
        {
            get { return instance; }
            private set { instance = value; }
        }
        #endregion Singleton

        #region Member
        /// <summary>
        /// Maps a device object GUID to its open connector editor. It is static, so it is shared by
        /// every caller of AddEditor and RemoveEditor. When a dirty device has an entry here,
        /// updates go through that editor's device object instead of loading the object with
        /// UpdateObject.
        /// </summary>
        private static readonly Dictionary<Guid, EthercatSlaveConnectorEditor> editorRefs = new Dictionary<Guid, EthercatSlaveConnectorEditor>();
        /// <summary>
        /// The device manager fills this buffer using the CheckModularDevice predicate, so
        /// DeviceGuids holds only devices that have a profile factory. Callers copy DeviceGuids
        /// into a local list before they loop over it.
        /// </summary>
        private readonly IDeviceManagerBuffer modularDevices = null;
        /// <summary>
        /// GUIDs of devices whose profile must be rebuilt. Contains checks keep out duplicates, and
        /// an entry is removed only when an update reports success.
        /// </summary>
        private readonly List<Guid> dirtyDevices = new List<Guid>();
        /// <summary>
        /// GUID of the device whose pending update is running, or Guid.Empty. A
        /// PerformPendingUpdate call for the same GUID during that update returns false without
        /// doing any work.
        /// </summary>
        private Guid currentUpdateGuid = Guid.Empty;
        /// <summary>
        /// Project structure of the primary project whose TransactionCompleted event is subscribed.
        /// It is null while no primary project is loaded.
        /// </summary>
        private IProjectStructure ps;
        /// <summary>
        /// Set while ProcessChanges runs, so transactions raised by the updates themselves do not
        /// start another round of change processing.
        /// </summary>
        private bool _bIsInRecursion;
        #endregion Member

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        internal ModularDeviceManager()
        {
            // Initialization of Member
            modularDevices = APEnvironment.DeviceMgr.CreateDeviceBuffer(new Predicate<IDeviceManagerInfo>(CheckModularDevice));

            // Initialization of Events
            this.InitEvents();

            // Init Singleton
            if (instance == null)
            {
                // The buffer and the event handlers are already set up before this check, so a
                // rejected second instance still has its handlers registered.
                instance = this;
            }
            else
            {
                throw new ArgumentException("Duplicate Instance of MDP");
            }
        }
        #endregion Constructor

        #region Subscribe Editor
        /// <summary>
        /// Registers or replaces the editor for the device. If the device is already dirty, it is
        /// updated at once through the GUID overload of PerformPendingUpdate. This requires
        /// Instance to exist.
        /// </summary>
        internal static void AddEditor(Guid deviceGuid, EthercatSlaveConnectorEditor editor)
        {
            editorRefs[deviceGuid] = editor;

            if (ModularDeviceManager.Instance.dirtyDevices.Contains(deviceGuid))
                ModularDeviceManager.Instance.PerformPendingUpdate(deviceGuid);
        }

        /// <summary>
        /// After removal, updates for this device go through UpdateObject rather than through an
        /// editor.
        /// </summary>
        internal static void RemoveEditor(Guid deviceGuid)
        {
            editorRefs.Remove(deviceGuid);
        }
        #endregion Subscribe Editor

        #region Check ModularDevice
        /// <summary>
        /// Builds device manager info for the object and uses the info overload, so both overloads
        /// give the same answer.
        /// </summary>
        internal bool CheckModularDevice(IDeviceObject device)
        {
            IDeviceManagerInfo deviceInfo = APEnvironment.DeviceMgr.CreateInfo(device);
            return CheckModularDevice(deviceInfo);
        }

        internal bool CheckModularDevice(IDeviceManagerInfo info)
        {
            // Any exception while the factory is resolved, for example a parameter value that is
            // not a GUID, counts as "not modular" and gives false.
            try
            {
                return GetModularDeviceProfileFactory(info) != null;
            }
            catch (System.Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Child connectors of module type 65 are tried first, and type 68 only when 65 yields no
        /// factory.
        /// </summary>
        internal IModularDeviceProfileFactory GetModularDeviceProfileFactory(IDeviceManagerInfo info)
        {
            IModularDeviceProfileFactory factory = CheckModularDevice(info, 65);
            if (factory == null)
                factory = CheckModularDevice(info, 68);
            return factory;
        }

        private static IModularDeviceProfileFactory CheckModularDevice(IDeviceManagerInfo info, int iModuleType)
        {
            // The first child connector that has parameter 1000 decides the result. Its value is
            // parsed as a GUID and passed to TryCreateModularDeviceProfileFactory, and no later
            // connector is checked even if that call returns null. A value that is not a valid
            // GUID string makes the Guid constructor throw.
            foreach (IConnector connector in info.FindConnectors(iModuleType, ConnectorRole.Child))
            {
                IParameter parameter = connector.HostParameterSet.GetParameter(1000L);
                if (parameter != null)
                {
                    return APEnvironment.TryCreateModularDeviceProfileFactory(new Guid(parameter.Value));
                }
            }
            return null;
        }
        #endregion Check ModularDevice

        #region Init Events
        /// <summary>
        /// The explicit cast needs the language model manager to implement ILanguageModelManager21;
        /// otherwise the constructor throws an InvalidCastException.
        /// </summary>
        private void InitEvents()
        {
            APEnvironment.Engine.Projects.AfterPrimaryProjectSwitched += this.OnPrimaryProjectSwitched;
            ((PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21)APEnvironment.LanguageModelMgr).BeforeCompile += this.OnBeforeCompile;
            APEnvironment.ObjectMgr.ProjectSaving += this.OnProjectSaving;
        }

        /// <summary>
        /// Unsubscribes from the previous project structure before subscribing to the new one, so
        /// at most one TransactionCompleted handler is attached. The new structure is looked up
        /// through the current PrimaryProject handle, not through newProject.
        /// </summary>
        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (ps != null)
            {
                (ps as IProjectStructure2).TransactionCompleted -= ModularDeviceManager_TransactionCompleted;
                ps = null;
            }
            if (newProject != null && APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                int primaryProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                ps = APEnvironment.ObjectMgr.GetProjectStructure(primaryProject);
                (ps as IProjectStructure2).TransactionCompleted += ModularDeviceManager_TransactionCompleted;
            }
        }
        #endregion Init Events

        #region Perform Updates
        /// <summary>
        /// Reacts to completed project transactions and hands the relevant add and remove changes
        /// to ProcessChanges.
        /// </summary>
        private void ModularDeviceManager_TransactionCompleted(object sender, PSChangedEventArgs e)
        {
            // Transactions triggered while ProcessChanges is running are ignored.
            if (_bIsInRecursion)
                return;
            try
            {
                // With no tracked modular devices, no change can concern one, so the change list
                // is not even filtered.
                if (this.modularDevices != null && this.modularDevices.DeviceGuids.Count > 0)
                {
                    // The first filter keeps adds and removes of device objects or explicit
                    // connectors. The second keeps only those changes for which FindChanges on the
                    // same node, by object GUID and with the same action, returns an empty array.
                    // The result holds adds as well as removes.
                    IPSChange[] removes = Array.FindAll(Array.FindAll(e.Changes, delegate(IPSChange match)
                    {
                        return ((match.Action == PSChangeAction.Remove || match.Action == PSChangeAction.Add)
                                && (typeof(IDeviceObject).IsAssignableFrom(match.AffectedNode.ObjectType)
                                    || typeof(IExplicitConnector).IsAssignableFrom(match.AffectedNode.ObjectType)));
                    }), delegate(IPSChange match)
                    {
                        return e.FindChanges(match.AffectedNode, FindChangesFlags.FindByObjectGuid, match.Action).Length == 0;
                    });

                    try
                    {
                        // The flag is cleared in the finally block, so an exception in
                        // ProcessChanges does not leave change processing switched off.
                        _bIsInRecursion = true;
                        ProcessChanges(removes);
                    }
                    finally
                    {
                        _bIsInRecursion = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are reported through the message service and not rethrown, so the
                // transaction itself is not affected.
                APEnvironment.MessageService.Error("Error adjusting MDP Config: " + ex.Message, "ErrorAdjustingMDPConfig");
            }
        }

        /// <summary>
        /// Checks every tracked device against the changes. If at least one device became newly
        /// dirty, it rebuilds all dirty devices, including those marked by earlier transactions.
        /// </summary>
        private void ProcessChanges(IPSChange[] changes)
        {
            // The flag is passed through each ProcessChangesInner call. Once one device sets it,
            // it stays true, because the inner method only ever sets it.
            bool flag = false;

            List<Guid> list = new List<Guid>();
            list.AddRange(modularDevices.DeviceGuids);
            IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;

            foreach (Guid item in list)
            {
                flag = ProcessChangesInner(changes, flag, primaryProject, item);
            }

            if (flag)
            {
                RebuildProfiles();
            }
        }

        /// <summary>
        /// Marks mdpGuid dirty on the first change that concerns it and returns true in that case.
        /// Otherwise it returns bRebuildRequired unchanged.
        /// </summary>
        private bool ProcessChangesInner(IPSChange[] changes, bool bRebuildRequired, IProject project, Guid mdpGuid)
        {
            foreach (IPSChange ipsChange in changes)
            {
                // Only changes in the primary project count. Nodes without a project or from
                // another project are skipped.
                if ((ipsChange.AffectedNode != null) && (project != null) && (ipsChange.AffectedNode.ProjectHandle == project.Handle))
                {
                    Guid objectGuid = ipsChange.AffectedNode.ObjectGuid;
                    bool inSibling = false;
                    // For removals, CheckChild(objectGuid, mdpGuid) is true when the removed
                    // object is an ancestor of the tracked device.
                    if (ipsChange.Action == PSChangeAction.Remove && this.CheckChild(objectGuid, mdpGuid))
                        inSibling = true;

                    // A change also counts when the changed object lies below the tracked device
                    // or is the device itself. For example, adding a connector under device D
                    // marks D dirty.
                    if (inSibling || this.CheckChild(mdpGuid, objectGuid) || mdpGuid == objectGuid)
                    {
                        // A device that is already dirty is neither marked again nor counted as
                        // needing a rebuild, and the loop goes on to the remaining changes.
                        if (!dirtyDevices.Contains(mdpGuid))
                        {
                            dirtyDevices.Add(mdpGuid);
                            bRebuildRequired = true;
                            EthercatSlaveConnectorEditor eSlaveConEditor;
                            // The editor is asked to run its pending update right away. At this
                            // point the device is already in dirtyDevices, so that update can find
                            // the mark.
                            editorRefs.TryGetValue(mdpGuid, out eSlaveConEditor);
                            if (eSlaveConEditor != null)
                            {
                                eSlaveConEditor.PerformPendingUpdate();
                            }
                            // One matching change is enough to mark the device, so the other
                            // changes are not examined.
                            break;
                        }
                    }
                }
            }
            return bRebuildRequired;
        }

        /// <summary>
        /// Saving a project first applies all pending device rebuilds.
        /// </summary>
        private void OnProjectSaving(object sender, ProjectSavingEventArgs e)
        {
            RebuildProfiles();
        }

        /// <summary>
        /// Compiling first applies all pending device rebuilds, so the compiler sees the current
        /// PDO and SDO configuration.
        /// </summary>
        private void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            RebuildProfiles();
        }

        /// <summary>
        /// Updates every tracked device that is marked dirty. With an open editor, the update works
        /// on the editor's device object and the editor is saved afterwards. Without an editor,
        /// UpdateObject loads the object for modification and writes it back.
        /// </summary>
        internal void RebuildProfiles()
        {
            List<Guid> lGuids = new List<Guid>();
            lGuids.AddRange(modularDevices.DeviceGuids);

            foreach (Guid mdpGuid in lGuids)
            {
                if (dirtyDevices.Contains(mdpGuid))
                {
                    // The mark is removed only after a successful update, so a device that could not
                    // be updated is retried on the next compile or save.
                    EthercatSlaveConnectorEditor slaveEditor;
                    if (editorRefs.TryGetValue(mdpGuid, out slaveEditor))
                    {
                        IDeviceObject device = slaveEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(true);
                        if (this.UpdateDevice(device))
                            dirtyDevices.Remove(mdpGuid);
                        // The editor is saved whether or not UpdateDevice reported success.
                        if (slaveEditor.ConnectorEditorFrame?.Editor != null)
                            slaveEditor.ConnectorEditorFrame.Editor.Save(true);
                    }
                    else
                    {
                        if (this.UpdateObject(mdpGuid))
                            dirtyDevices.Remove(mdpGuid);
                    }
                }
            }
        }
        #endregion Perform Updates

        #region CheckChild
        /// <summary>
        /// Walks the ParentObjectGuid chain upward from guid in the primary project until
        /// Guid.Empty, and returns true if mdpGuid is one of the ancestors. For example, with A
        /// above B above C, CheckChild(A, C) visits B and then A and returns true, while
        /// CheckChild(C, A) returns false. guid itself is never compared, so CheckChild(X, X) is
        /// false.
        /// </summary>
        internal bool CheckChild(Guid mdpGuid, Guid guid)
        {
            int primaryProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid parent = APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProject, guid).ParentObjectGuid;
            while (parent != Guid.Empty)
            {
                if (parent == mdpGuid)
                {
                    return true;
                }
                parent = APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProject, parent).ParentObjectGuid;
            }
            return false;
        }
        #endregion CheckChild

        #region PerformPendingUpdate
        /// <summary>
        /// Performs a schedules update by the editor for the given device instance.
        /// Checks whether the given device is flagged (scheduled).
        /// Flag is removed in case of successful update operation.
        /// </summary>
        /// <param name="device">Device to check and maybe update</param>
        /// <returns>True when an update was performed, otherwise false</returns>
        internal bool PerformPendingUpdate(IDeviceObject device)
        {
            // If this GUID is the one already being updated, the call returns false at once. This
            // stops an update from re-entering itself through editor callbacks.
            Guid currentGuid = device.MetaObject.ObjectGuid;
            if (currentGuid != this.currentUpdateGuid)
            {
                this.currentUpdateGuid = currentGuid;
                if (this.dirtyDevices.Contains(currentGuid))
                {
                    try
                    {
                        // If UpdateDevice throws, the finally block still clears
                        // currentUpdateGuid, the device stays marked, and the exception reaches
                        // the caller.
                        if (this.UpdateDevice(device))
                            this.dirtyDevices.Remove(currentGuid);
                    }
                    finally
                    {
                        this.currentUpdateGuid = Guid.Empty;
                    }

                    // The result is true whenever the device was dirty, even if it is still marked
                    // afterwards.
                    return true;
                }
                // nothing to do
                return false;
            }
            
            return false;
        }

        /// <summary>
        /// Works like the device overload, but updates through UpdateObject, which loads the object
        /// by GUID. Because UpdateObject catches its own exceptions, a failed update only leaves
        /// the mark in place, and the call still returns true.
        /// </summary>
        internal bool PerformPendingUpdate(Guid guid)
        {
            if (guid != this.currentUpdateGuid)
            {
                this.currentUpdateGuid = guid;
                if (this.dirtyDevices.Contains(guid))
                {
                    try
                    {
                        // Update Modularconfig
                        if (this.UpdateObject(guid))
                            this.dirtyDevices.Remove(guid);
                    }
                    finally
                    {
                        this.currentUpdateGuid = Guid.Empty;
                    }

                    return true;
                }
                return false;
            }

            return false;
        }
        #endregion PerformPendingUpdate

        #region UpdateObject
        /// <summary>
        /// Loads the device of the primary project by GUID, creates its profile and writes the
        /// update through the four-parameter overload with a null editor. Unlike
        /// UpdateDevice(device), it returns false when no factory exists, so the device stays
        /// dirty.
        /// </summary>
        internal bool UpdateObject(Guid mdpGuid)
        {
            try
            {
                int primaryProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                // request device info for the appropriate device, without querying its runtime properties

                IDeviceManagerInfo info = APEnvironment.DeviceMgr.CreateInfo(primaryProject, mdpGuid);
                IModularDeviceProfileFactory modularDeviceProfileFactory = GetModularDeviceProfileFactory(info);
                if (modularDeviceProfileFactory != null)
                {
                    IDeviceObject device = info.Object as IDeviceObject;
                    IModularDeviceProfile profile = modularDeviceProfileFactory.CreateProfile(device);
                    /* Update the EthercatModularConfigs Connector, Port and device */
                    UpdateObject(primaryProject, mdpGuid, profile, null);
                    return true;
                }
            }
            catch (ObjectAlreadyInUseException)
            {
                // An object held by someone else gives false without a message; the device stays
                // dirty and is retried on the next compile or save.
                return false;
            }
            catch (System.Exception)
            {
                // Any other failure is reported to the user and also gives false.
                APEnvironment.MessageService.Error("error updating MDP device", "ErrorUpdatingMDP");
            }
            return false;
        }

        /// <summary>
        /// Performs device update within provided editor context (persistent parameter writing, etc.)
        /// </summary>
        /// <param name="editor">Target editor (null = root context)</param>
        internal void UpdateObject(int nProjectHandle, Guid objectGuid, IModularDeviceProfile profile, IEditor editor)
        {
            // The object is written back with SetObject in the finally block whenever it was
            // obtained as IsToModify, even if UpdateDevice threw part way through.
            IMetaObject objectToModify = null;
            try
            {
                objectToModify = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, objectGuid);
                if (objectToModify != null && objectToModify.IsToModify)
                {
                    IDeviceObject device = objectToModify.Object as IDeviceObject;
                    this.UpdateDevice(device, profile);
                }
            }
            finally
            {
                if (objectToModify != null && objectToModify.IsToModify)
                {
                    APEnvironment.ObjectMgr.SetObject(objectToModify, true, editor);
                }
            }
        }

        /// <summary>
        /// Performs device update in the current context (without any nested operation or transaction).
        /// </summary>
        /// <returns>True on success, otherwise false</returns>
        private bool UpdateDevice(IDeviceObject device)
        {
            // request device info for the appropriate device, without querying its runtime properties
            IDeviceManagerInfo info = APEnvironment.DeviceMgr.CreateInfo(device);
            // Both branches return true. A failure shows up only as an exception from the factory
            // lookup or from the update itself.
            IModularDeviceProfileFactory modularDeviceProfileFactory = GetModularDeviceProfileFactory(info);
            if (modularDeviceProfileFactory != null)
            {
                IModularDeviceProfile profile = modularDeviceProfileFactory.CreateProfile(device);
                this.UpdateDevice(device, profile);
                return true;
            }
            // Consider update as successfull in case of not existing factory.
            // Dependent devices could be evaluated later when they have unlocked the editor.
            return true;
        }

        /// <summary>
        /// Rebuilds the device configuration from the profile. SDOs are generated, merged with the
        /// stored ones and saved. PDOs are generated and adjusted for IO-Link export and hidden
        /// mappings. The stored PDOs are then loaded and deleted, their mappings are copied over,
        /// user-defined PDOs missing from the profile are carried over, everything is added again,
        /// and MDP offsets are saved when such PDOs exist.
        /// </summary>
        private void UpdateDevice(IDeviceObject device, IModularDeviceProfile profile)
        {
            if (profile == null)
                return;

            List<SDOITEM> generatedSDOs = this.GenerateSDOList(profile.SDOList);
            XMLFileHelper xMLFileHelper = new XMLFileHelper(device);
            xMLFileHelper.LoadSDOFromConfig();

            ArrayList alSDOs = CreateSdos(generatedSDOs, xMLFileHelper);

            // The stored list is replaced by the merged result, which already contains every
            // writable stored SDO that the profile does not generate.
            xMLFileHelper.GetSDOList.Clear();
            xMLFileHelper.GetSDOList.AddRange(alSDOs);
            xMLFileHelper.SaveSDOToConfig();

            LList<PDOITEM> generatedPDOs = GeneratePDOList(profile.PDOList);

            /* Change PDO configuration if device must be exported (IoLinkInEni) */
            ChangePDOForIoLink(device, generatedPDOs);

            /* hide the plug buttons in the Coe Io tabpage*/
            HideChannelsforPdo(generatedPDOs);

            LoadSavePDOData loadSavePDOData = new LoadSavePDOData(xMLFileHelper);
            // The connector is the first child connector of module type 65 or 68, and it may be
            // null when the device has neither.
            var slaveConnector = this.GetEthercatModuleConnector(device);
            ArrayList currentPDOsConfiguredInDevice = new ArrayList();
            loadSavePDOData.LoadDataFromConfig(currentPDOsConfiguredInDevice, slaveConnector);
            // The stored PDOs are loaded before they are deleted, so DoMapping and the loop below
            // can still read their mappings, comments and flags.
            loadSavePDOData.DeleteAllPdos(slaveConnector, currentPDOsConfiguredInDevice);

            DoMapping(generatedPDOs, currentPDOsConfiguredInDevice);
            bool bHasMixedChannels = false;

            foreach (PDOITEM oldPDO in currentPDOsConfiguredInDevice)
            {
                // A PDO flagged as module-defined but not overwritten by the module is the
                // user-defined case described below. A match is by PDO index only, and the inner
                // loop keeps scanning after the first match.
                if (oldPDO.bOverwrittenByModuleDefined && !oldPDO.bOverwrittenByModule)
                {
                    bool exists = false;
                    foreach (PDOITEM pdo in generatedPDOs)
                    {
                        if (pdo.uiIndex == oldPDO.uiIndex)
                        {
                            exists = true;
                        }
                    }
                    if (!exists)
                    {
                        // value is mixed (not from module defined and not from xml but user defined)
                        PDOITEM newPdo = new PDOITEM();
                        newPdo.Clone(oldPDO);
                        generatedPDOs.Add(newPdo);
                        bHasMixedChannels = true;
                    }
                }
            }

            // All generated PDOs, including the carried-over clones, are added to the connector
            // one by one through AddPDOItem.
            ArrayList alPDOs = new ArrayList();
            alPDOs.AddRange(generatedPDOs);
            foreach (PDOITEM item in alPDOs)
            {
                loadSavePDOData.AddPDOItem(alPDOs, item, slaveConnector);
            }

            // MDP offsets are written only when at least one user-defined PDO was carried over.
            DoMixxedChannels(device, generatedPDOs, bHasMixedChannels);
        }

        /// <summary>
        /// Marks each PDO whose mapping is not visible as having no channels and sets both
        /// overwrite flags. With both flags true, the PDO is not treated as user-defined, and
        /// SaveMDPOffset includes it in the offset sums.
        /// </summary>
        private static void HideChannelsforPdo(LList<PDOITEM> generatedPDOs)
        {
            foreach (var pdoItem in generatedPDOs)
            {
                if (!pdoItem.bIsMappingVisable)
                {
                    pdoItem.bNoChannels = true;
                    pdoItem.bOverwrittenByModule = true;
                    pdoItem.bOverwrittenByModuleDefined = true;
                }
            }
        }

        /// <summary>
        /// Does nothing unless mixed channels were found. Offsets are then saved on every connector
        /// of module type 65; type 68 connectors are left out.
        /// </summary>
        private static void DoMixxedChannels(IDeviceObject device, LList<PDOITEM> generatedPDOs, bool bHasMixedChannels)
        {
            if (bHasMixedChannels)
            {
                foreach (IConnector con in device.Connectors)
                {
                    if (con.ModuleType == 65)
                    {
                        ModularDeviceManager.SaveMDPOffset(con, generatedPDOs);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the generated SDOs first, then every writable stored SDO whose index and
        /// subindex the profile does not generate. A generated writable SDO takes the stored value
        /// when that value differs from the generated default. For example, with default "0" and
        /// stored "5", the result is "5". With generated value "1", default "0" and stored "0", the
        /// generated "1" is kept. Read-only SDOs, generated or stored, keep their generated values
        /// or are dropped.
        /// </summary>
        private static ArrayList CreateSdos(List<SDOITEM> generatedSDOs, XMLFileHelper xmlFileHelper)
        {
            ArrayList alSDOs = new ArrayList();

            List<SDOITEM> existingSDOs = new List<SDOITEM>();
            foreach (SDOITEM item in xmlFileHelper.GetSDOList)
            {
                existingSDOs.Add(item);
            }

            foreach (SDOITEM generatedSDO in generatedSDOs)
            {
                if (!generatedSDO.bReadOnly)
                {
                    var matchingSdo = existingSDOs.Find((SDOITEM sdoItem) => sdoItem.uiIndex == generatedSDO.uiIndex && sdoItem.usSubIndex == generatedSDO.usSubIndex);
                    if (matchingSdo != null)
                    {
                        if (!matchingSdo.bReadOnly && matchingSdo.sValue != generatedSDO.sDefaultValue)
                        {
                            // user value overrides default value
                            generatedSDO.sValue = matchingSdo.sValue;
                        }
                    }
                }
                alSDOs.Add(generatedSDO);
            }

            foreach (SDOITEM existingSDO in existingSDOs)
            {
                if (!existingSDO.bReadOnly)
                {
                    var generatedSDO = generatedSDOs.Find((SDOITEM sdoItem) => sdoItem.uiIndex == existingSDO.uiIndex && sdoItem.usSubIndex == existingSDO.usSubIndex);
                    if (generatedSDO == null)
                    {
                        // keep additional SDO user values
                        alSDOs.Add(existingSDO);
                    }
                }
            }
            return alSDOs;
        }

        /// <summary>
        /// Compares every generated entry with every stored entry across all PDOs, so a mapping
        /// carries over even if its entry now belongs to a different PDO.
        /// </summary>
        private static void DoMapping(LList<PDOITEM> generatedPDOs, ArrayList existingPDOs)
        {
            foreach (PDOITEM pdo in generatedPDOs)
            {
                foreach (PDOITEMENTRY entry in pdo.Entry)
                {
                    foreach (PDOITEM oldPDO in existingPDOs)
                    {
                        foreach (PDOITEMENTRY oldEntry in oldPDO.Entry)
                        {
                            DoMappingInner(entry, oldEntry);
                        }
                    }
                }
            }
        }

        private static void DoMappingInner(PDOITEMENTRY entry, PDOITEMENTRY oldEntry)
        {
            // Entries match by object index and subindex only, ignoring names and sizes.
            if (oldEntry.uiIndex == entry.uiIndex && oldEntry.usSubIndex == entry.usSubIndex)
            {
                foreach (var mapping in oldEntry._dictMappingVariable)
                {
                    // Mappings and comments use the indexer, so a key already present from another
                    // old entry with the same index and subindex is overwritten.
                    entry._dictMappingVariable[mapping.Key] = mapping.Value;
                }
                foreach (var comment in oldEntry._dictComments)
                {
                    entry._dictComments[comment.Key] = comment.Value;
                }
            }
        }

        /// <summary>
        /// Finds the EtherCAT master of the device and returns when there is none. The first master
        /// connector whose IO-Link ENI export parameter parses as true triggers the IO-Link PDO
        /// change, and the loop then stops. A value that fails to parse counts as false, and the
        /// search goes on.
        /// </summary>
        private static void ChangePDOForIoLink(IDeviceObject device, LList<PDOITEM> generatedPDOs)
        {
            var master = ETCNotification.GetMaster(device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid);
            var deviceMaster = master?.Object as IDeviceObject;
            if (deviceMaster == null)
                return;
            foreach (IConnector masterCon in deviceMaster.Connectors)
            {
                if (masterCon.HostParameterSet.Contains(ETCConstants.ETC_MASTER_ENIEXPORTFORIOLINK))
                {
                    bool bEniExportForIoLink;
                    bool.TryParse(masterCon.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_ENIEXPORTFORIOLINK).Value, out bEniExportForIoLink);
                    if (bEniExportForIoLink)
                    {
                        IoLinkInEni.ChangePDOItemsForIoLink(device, generatedPDOs, null);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Sums the bit sizes of the PDOs that count toward the MDP input and output offsets and
        /// stores each sum as a read-only parameter in the General section of the connector. It
        /// returns without writing when the section or the string table is missing.
        /// </summary>
        internal static void SaveMDPOffset(IConnector savecon, IList<PDOITEM> liPDOItems)
        {
            IParameterSection2 section;
            IParameterSet2 set = null;
            IStringTable strings = null;
            try
            {
                set = savecon?.HostParameterSet as IParameterSet2;
                strings = set?.StringTable;
            }
            catch (System.Exception ex)
            {
                // Errors while the parameter set or string table is read are only traced. The null
                // checks below then end the method.
                System.Diagnostics.Trace.TraceError(ex.Message);
            }

            section = SectionHelper.GetOrCreateSection(set, null, "General");
            if (section == null || strings == null)
                return;

            var sorted = new SortedList<uint, PDOITEM>();
            foreach (PDOITEM pdoItem in liPDOItems)
            {
                // The sort key puts the low 8 bits of the sync manager into bits 16 to 23 and ORs
                // in the PDO index. For example, sync manager 2 with index 0x1600 gives 0x21600,
                // so PDOs are ordered by sync manager and then by index. SortedList.Add throws
                // when two PDOs produce the same key.
                sorted.Add((uint)((pdoItem.iSm & 0xff) << 16 | pdoItem.uiIndex), pdoItem);
            }
            // Single-element arrays match the "ARRAY [0..0] OF UINT" parameter type and the array
            // form that ConvertArrayToString expects.
            uint[] uiInputOffsetCalculated = new uint[1];
            uint[] uiOutputOffsetCalculated = new uint[1];
            foreach (PDOITEM aPDO in sorted.Values)
            {
                // A PDO counts only if it has a valid sync manager, is not user-defined and has an
                // invisible mapping, which is the case HideChannelsforPdo marks.
                if (aPDO.iSm < 0)
                    continue;
                if (aPDO.bOverwrittenByModuleDefined && !aPDO.bOverwrittenByModule)
                    continue;
                if (aPDO.bIsMappingVisable)
                    continue;
                foreach (PDOITEMENTRY aEntry in aPDO.Entry)
                {
                    // TX PDOs add to the input offset and all others to the output offset. For
                    // example, hidden TX entries of 16 and 8 bits give an input offset of 24.
                    if (aPDO.Type == PDOTYPE.TX)
                        uiInputOffsetCalculated[0] += aEntry.uiSize;
                    else
                        uiOutputOffsetCalculated[0] += aEntry.uiSize;
                }
            }

            // Removing the parameter before adding it lets each call recreate it with the new
            // value.
            set.RemoveParameter(ETCConstants.ETC_MDPINPUTSOFFSET);
            var emptyStrRef = strings.CreateStringRef("", "", "");
            var valueInputStrRef = strings.CreateStringRef("", "", "MDP_InputOffsets");
            set.AddParameter(ETCConstants.ETC_MDPINPUTSOFFSET, valueInputStrRef, emptyStrRef, AccessRight.Read, AccessRight.Read, 0, "std:ARRAY [0..0] OF UINT", section).Value = ConvertHelper.ConvertArrayToString(uiInputOffsetCalculated, DisplayMode.DecimalUnsigned);

            set.RemoveParameter(ETCConstants.ETC_MDPOUTPUTSOFFSET);
            emptyStrRef = strings.CreateStringRef("", "", "");
            var valueOutputStrRef = strings.CreateStringRef("", "", "MDP_OutputOffsets");
            set.AddParameter(ETCConstants.ETC_MDPOUTPUTSOFFSET, valueOutputStrRef, emptyStrRef, AccessRight.Read, AccessRight.Read, 0, "std:ARRAY [0..0] OF UINT", section).Value = ConvertHelper.ConvertArrayToString(uiOutputOffsetCalculated, DisplayMode.DecimalUnsigned);
        }
        #endregion UpdateObject
        /// <summary>
        /// Creates one PDO item per profile PDO, in profile order.
        /// </summary>
        private LList<PDOITEM> GeneratePDOList(List<IPDO> pdos)
        {
            var generatedPDOs = new LList<PDOITEM>();

            foreach (IPDO pdo in pdos)
            {
                var generatedPDO = this.CreatePDO(pdo);
                generatedPDOs.Add(generatedPDO);
            }

            return generatedPDOs;
        }

        /// <summary>
        /// Converts a profile PDO into a PDO item. RX PDOs get sync manager 2 and all others sync
        /// manager 3, with configuration index -1 and sync unit 0.
        /// </summary>
        private PDOITEM CreatePDO(IPDO pdo)
        {
            var item = new PDOITEM()
            {
                iConfigIndex = -1,
                iSm = pdo.IOType == EthercatPDOType.RX ? 2 : 3,
                iSyncUnit = 0,
                sName = pdo.Name,
                Type = pdo.IOType == EthercatPDOType.RX ? PDOTYPE.RX : PDOTYPE.TX,
                uiIndex = pdo.Index,
            };
            item.bDependOnSlot = (pdo as IPDO4)?.DependOnSlot ?? false;
            item.bDependOnSlotGroup = (pdo as IPDO4)?.DependOnSlotGroup ?? false;

            foreach (var entry in pdo.Entries)
            {
                var pdoEntry = new PDOITEMENTRY
                {
                    sName = entry.Name,
                    uiIndex = entry.Index,
                    usSubIndex = entry.SubIndex,
                    uiSize = entry.BitSize,
                };
                int iBitSize;
                pdoEntry.sDataType = GetDataTypeString(entry.Type, out iBitSize);
                // A bit size different from the base type's size turns the type into an array. For
                // example, UINT (16 bits) with BitSize 64 gives 64/16-1 = 3, so "ARRAY [0..3] OF
                // UINT". Integer division truncates, so BitSize 40 gives "ARRAY [0..1] OF UINT".
                if (iBitSize != entry.BitSize && iBitSize != 0 && entry.BitSize > 1)
                {
                    int length = ((int)entry.BitSize / iBitSize) - 1;
                    pdoEntry.sDataType = string.Format("ARRAY [0..{0}] OF {1}", length, pdoEntry.sDataType);
                }
                // This branch applies only to BIT_ARRAY, whose type string is empty. For example,
                // BitSize 24 gives "ARRAY [0..2] OF BYTE", and BitSize 5 gives "ARRAY [0..4] OF
                // BOOL". With BitSize 0 the type stays empty.
                if (string.IsNullOrEmpty(pdoEntry.sDataType) && iBitSize != entry.BitSize && entry.BitSize > 0)
                {
                    if (entry.BitSize % 8 == 0)
                    {
                        var length = (int)entry.BitSize / 8 - 1;
                        pdoEntry.sDataType = string.Format("ARRAY [0..{0}] OF BYTE", length);
                    }
                    else
                    {
                        pdoEntry.sDataType = string.Format("ARRAY [0..{0}] OF BOOL", entry.BitSize - 1);
                    }
                }
                pdoEntry.bDependOnSlot = (entry as IDictionaryObject2)?.DependOnSlot ?? false;
                pdoEntry.bDependOnSlotGroup = (entry as IDictionaryObject2)?.DependOnSlotGroup ?? false;

                item.Entry.Add(pdoEntry);
            }

            // PDOs that do not implement IPDO2 count as both fixed and mandatory.
            if (pdo is IPDO2)
            {
                item.bFixed = (pdo as IPDO2).IsFixed;
                item.bMandatory = (pdo as IPDO2).IsMandatory;
            }
            else
            {
                item.bFixed = true;
                item.bMandatory = true;
            }
            // Without IPDO3 the mapping counts as invisible, so HideChannelsforPdo hides the PDO.
            item.bIsMappingVisable = (pdo as IPDO3)?.IsMappingVisible ?? false;
            item.iPdoEntryCount = item.Entry.Count;
            return item;
        }

        /// <summary>
        /// Creates one SDO item per profile SDO, in profile order.
        /// </summary>
        private List<SDOITEM> GenerateSDOList(List<ISDO> sdos)
        {
            List<SDOITEM> generatedSDOs = new List<SDOITEM>();
            foreach (ISDO sdo in sdos)
            {
                var generatedSDO = CreateSDO(sdo);
                generatedSDOs.Add(generatedSDO);
            }

            return generatedSDOs;
        }

        /// <summary>
        /// Converts a profile SDO into an SDO item. It is read-only unless it implements ISDO2 and
        /// reports itself as changeable. The default value comes from ResetValue and is empty
        /// without ISDO2.
        /// </summary>
        private SDOITEM CreateSDO(ISDO sdo)
        {
            var item = new SDOITEM() { uiIndex = sdo.Index, usSubIndex = sdo.SubIndex, sName = sdo.Name, bCompleteAccess = sdo.IsCompleteAccess };
            int iBitSize;
            item.sDataType = GetDataTypeString(sdo.Type, out iBitSize);
            // Uses the same array rule as CreatePDO, but has no BIT_ARRAY fallback, so a BIT_ARRAY
            // SDO keeps an empty data type.
            if (iBitSize != sdo.BitSize && iBitSize != 0 && sdo.BitSize > 1)
            {
                int length = (int)(sdo.BitSize / iBitSize) - 1;
                item.sDataType = string.Format("ARRAY [0..{0}] OF {1}", length, item.sDataType);
            }
            item.uiSize = sdo.BitSize;
            item.sValue = GetValueString(sdo, sdo.Data);
            item.bReadOnly = true;
            var factory = sdo as ISDO2;
            if (factory != null)
            {
                item.bReadOnly = !factory.Changeable;
            }
            item.sDefaultValue = GetValueString(sdo, (sdo as ISDO2)?.ResetValue);
            item.bIsWritable = false;
            item.bIsReadable = false;
            item.bDependsOnSlot = (sdo as ISDO2)?.DependOnSlot ?? false;

            // Only the concrete SDO class provides a comment; other ISDO implementations leave
            // sComment unset.
            if (!string.IsNullOrEmpty((sdo as SDO)?.Comment))
            {
                item.sComment = (sdo as SDO).Comment;
            }

            return item;
        }

        /// <summary>
        /// A null value gives an empty string. BIT_ARRAY data is written as comma-separated byte
        /// values, and everything else uses ToString.
        /// </summary>
        private string GetValueString(ISDO sdo, object data)
        {
            if (data == null)
                return string.Empty;
            if (sdo.Type == EthercatType.BIT_ARRAY)
            {
                return this.CreateCommaSeparatedString(data as byte[]);
            }
            return data.ToString();
        }

        /// <summary>
        /// Returns the type name and its size in bits. BOOL counts as 8 bits, and BIT_ARRAY gives
        /// an empty name and size 0. Any other type throws, and the exception reaches whoever
        /// started the update.
        /// </summary>
        private string GetDataTypeString(EthercatType ethercatType, out int iBitSize)
        {
            switch (ethercatType)
            {
                case EthercatType.BIT:
                    iBitSize = 1;
                    return "BIT";
                case EthercatType.BOOL:
                    iBitSize = 8;
                    return "BOOL";
                case EthercatType.USINT:
                    iBitSize = 8;
                    return "USINT";
                case EthercatType.UINT:
                    iBitSize = 16;
                    return "UINT";
                case EthercatType.UDINT:
                    iBitSize = 32;
                    return "UDINT";
                case EthercatType.BIT_ARRAY:
                    iBitSize = 0;
                    return string.Empty;
                case EthercatType.ULINT:
                    iBitSize = 64;
                    return "ULINT";
                default:
                    throw new ArgumentException("Unkown dataytew");
            }
        }

        /// <summary>
        /// For example, {1, 2, 255} becomes "1,2,255", and an empty array becomes an empty string.
        /// </summary>
        private string CreateCommaSeparatedString(byte[] array)
        {
            StringBuilder builder = new StringBuilder();
            string cursep = string.Empty;
            string sep = ",";
            foreach (var ba in array)
            {
                builder.Append(cursep);
                builder.Append(ba);
                cursep = sep;
            }
            return builder.ToString();
        }
        /// <summary>
        /// Returns the first child connector of module type 65 or 68 in connector order. Unlike
        /// GetModularDeviceProfileFactory, it does not prefer type 65 over 68.
        /// </summary>
        private IConnector GetEthercatModuleConnector(IDeviceObject device)
        {
            foreach (IConnector con in device.Connectors)
            {
                if (con.ModuleType == 65 && con.ConnectorRole == ConnectorRole.Child)
                {
                    return con;
                }
                if (con.ModuleType == 68 && con.ConnectorRole == ConnectorRole.Child)
                {
                    return con;
                }
            }
            return null;
        }
        #region Helper
        // Hide generated SDOs in DataModel tab
        internal bool CheckGeneratedSDO(SDOITEM item)
        {
            if (item.uiIndex == 0xF800) // E_Ecat_GeneratedSdo
                return true;

            return false;
        }
        #endregion Helper
    }
    #endregion class ModularDeviceManager
}
