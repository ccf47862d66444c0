/*
 * Subscribes to object-manager, compiler, project and device-manager events once all system
 * instances exist, and builds four device buffers that sort devices by connector type. When a
 * device update finishes it switches mapping back on for qualifying physical logical slaves, and
 * for an updated master it re-runs the modular data update on that master's slaves. Slave init
 * commands and process data are produced by exporting the master's configuration and merging PDO
 * lists. SetEndCompound stores pending end actions per object GUID and compound type, and defers
 * them to undo-manager events while a compound action, undo or redo is running. The static buffers
 * stay null until OnAllSystemInstancesAvailable has run, so the static accessors and update
 * handlers depend on that call coming first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Ethercat;
using PELTELOR.ElreVia.Ethercat.ModularDevice;

namespace PELTELOR.ElreVia.Ethercat
{
	[TypeGuid("{F23B563B-A52C-4a43-96AC-16A42CD97D58}")]
	[SystemInterface("PELTELOR.ElreVia.Ethercat.IETCNotification4")]
	public partial class ETCNotification : PELTELOR.ElreVia.DeviceEditorEthercat.IETCNotification4, ISystemInstanceRequiresInitialization
	{
		#region ISystemInstanceRequiresInitialization Members

		/// <summary>
		/// Device-manager events are attached only after the four buffers exist, because
		/// DeviceMgr_DeviceUpdated reads the slave, module and master buffers as soon as it fires.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			APEnvironment.ObjectMgr.ObjectModificationRequested += new ObjectCancelEventHandler(ObjectMgr_ObjectModificationRequested);
            APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectModified);
			APEnvironment.ObjectMgr.ObjectAdded += new ObjectEventHandler(ObjectMgr_ObjectAdded);
			APEnvironment.ObjectMgr.ObjectRemoving += new ObjectCancelEventHandler(ObjectMgr_ObjectRemoving);
			APEnvironment.ObjectMgr.ObjectAdding += new ObjectAddingEventHandler(ObjectMgr_ObjectAdding);
			APEnvironment.ObjectMgr.ObjectRenamed += new ObjectRenamedEventHandler(ObjectMgr_ObjectRenamed);

			((PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21)APEnvironment.LanguageModelMgr).BeforeCompile += new PELTELOR.ElreVia.Core.LanguageModel.CompileEventHandler(OnCompile);

            APEnvironment.ObjectMgr.ProjectLoadFinished += new ProjectLoadFinishedEventHandler(ETCNotification_ProjectLoadFinished);
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);

			_modularDeviceManager = new ModularDeviceManager();

			// Each buffer is handed a predicate that the device manager applies to decide
			// membership; the handlers below only query DeviceGuids with Contains or enumerate it.
			_EtcMasterBuffer = APEnvironment.DeviceMgr.CreateDeviceBuffer(new Predicate<IDeviceManagerInfo>(IsMaster));
			_EtcSlaveBuffer = APEnvironment.DeviceMgr.CreateDeviceBuffer(new Predicate<IDeviceManagerInfo>(IsSlave));
			_EtcModuleBuffer = APEnvironment.DeviceMgr.CreateDeviceBuffer(new Predicate<IDeviceManagerInfo>(IsModule));
			_logicalDeviceBuffer = APEnvironment.DeviceMgr.CreateDeviceBuffer(new Predicate<IDeviceManagerInfo>(IsLogicalDevice));

			APEnvironment.DeviceMgr.DeviceUpdating += new DeviceCancelEventHandler(DeviceMgr_DeviceUpdating);
			APEnvironment.DeviceMgr.DeviceUpdated += new DeviceEventHandler(DeviceMgr_DeviceUpdated);
			APEnvironment.DeviceMgr.DevicePlugged += new DeviceEventHandler(DeviceMgr_DevicePlugged);
			APEnvironment.DeviceMgr.DevicePlugging += new DeviceCancelEventHandler(DeviceMgr_DevicePlugging);
		}

		/// <summary>
		/// Set when a device update begins and cleared when DeviceMgr_DeviceUpdated runs, so it is
		/// true only between those two events.
		/// </summary>
		private bool _bUpdating;
		void DeviceMgr_DeviceUpdating(object sender, DeviceCancelEventArgs e)
		{
			_bUpdating = true;
		}

		/// <summary>
		/// The same manual-configuration check runs both before and after plugging, with the
		/// plugged object's project handle and GUID.
		/// </summary>
		void DeviceMgr_DevicePlugged(object sender, DeviceEventArgs e)
		{
            CheckManualConfig(e.ProjectHandle, e.ObjectGuid);
		}

		void DeviceMgr_DevicePlugging(object sender, DeviceCancelEventArgs e)
		{
            CheckManualConfig(e.ProjectHandle, e.ObjectGuid);
		}

		/// <summary>
		/// Works in two independent phases: first the updated object itself may get its mapping
		/// flag restored, then, if it is a master, its slaves may be rebuilt.
		/// </summary>
		private void DeviceMgr_DeviceUpdated(object sender, DeviceEventArgs e)
		{
			_bUpdating = false;
			// refresh slave specific data
			if (_EtcSlaveBuffer.DeviceGuids.Contains(e.ObjectGuid) || _EtcModuleBuffer.DeviceGuids.Contains(e.ObjectGuid))
			{
				IMetaObject slave = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
				if (((IMetaObject)slave).Object is ILogicalDevice2)
				{
					ILogicalDevice2 logicalSlave = ((IMetaObject)slave).Object as ILogicalDevice2;
					IDeviceObject2 slaveDevice = logicalSlave as IDeviceObject2;
					// Only type 65 or 68, the same types that IsSlave and IsModule filter on,
					// qualify for the mapping reset.
					if (slaveDevice.DeviceIdentification.Type == 65 || slaveDevice.DeviceIdentification.Type == 68)
					{
						// Mapping is switched on again only for a physical device that already has
						// mapped devices while mapping is currently off; any other state is left
						// alone.
						if (logicalSlave.IsPhysical && logicalSlave.MappedDevices.Count > 0 && !logicalSlave.MappingPossible)
						{
							try
							{
								// The object is reopened for modification. The IsToModify test in
								// finally keeps SetObject from being called with an object that
								// was not opened for modification.
								slave = APEnvironment.ObjectMgr.GetObjectToModify(e.ProjectHandle, e.ObjectGuid);
							    (((IMetaObject)slave).Object as ILogicalDevice2).MappingPossible = true;
							}
							catch { }
							finally
							{
								if (slave != null && ((IMetaObject)slave).IsToModify)
								{
									APEnvironment.ObjectMgr.SetObject(slave, true);
								}
							}
						}
					}
				}
			}

			// update the modular slaves of an updated master
			if (_EtcMasterBuffer.DeviceGuids.Contains(e.ObjectGuid))
			{
				// check that the devices of the slaves are installed
				foreach (Guid deviceGuid in _EtcSlaveBuffer.DeviceGuids)                    // list of slave guids
				{
					// GetMaster's result is compared by GUID with the updated master, so only
					// slaves belonging to that master pass.
					IMetaObject slave = GetMaster(e.ProjectHandle, deviceGuid);
					if (slave == null)
						continue;
					if (slave.ObjectGuid != e.ObjectGuid)                                   // for all catalog-slaves of this ECAT-Master (master was updated)
						continue;
					IMetaObject ecatSlave = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, deviceGuid);
					if (ecatSlave == null)
						continue;
					if (ecatSlave.Object is IDeviceObject)
					{
						foreach (IConnector con in (ecatSlave.Object as IDeviceObject).Connectors)      // for all Connectors of each slave
						{
							if (con.ModuleType == 67)                                               // module connector
							{                                                                       // check installed devices
								// This first pass checks every matching slave's own device
								// identification and throws before the second pass changes
								// anything, so a missing description aborts the whole update.
								if (APEnvironment.DeviceRepository.GetDevice((ecatSlave.Object as IDeviceObject).DeviceIdentification) == null)
									throw new ApplicationException(Strings.ErrorUpdateNotInstalledDevDesc);
							}
						}
					}
				}
				// The second pass iterates a snapshot of the slave GUIDs rather than the live
				// collection while UpdateDevice writes objects back.
				Guid[] devGuids = new Guid[_EtcSlaveBuffer.DeviceGuids.Count];
				_EtcSlaveBuffer.DeviceGuids.CopyTo(devGuids, 0);
				foreach (Guid deviceGuid in devGuids)                   // for all slaves
				{
					IMetaObject slave = GetMaster(e.ProjectHandle, deviceGuid);
					if (slave == null)
						continue;
					if (slave.ObjectGuid != e.ObjectGuid)               // for catalog-slaves of this ECAT-Master (master was updated)
						continue;
					IMetaObject ecatSlave = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, deviceGuid);
					if (ecatSlave == null)
						continue;
					if (ecatSlave.Object is IDeviceObject)
					{
						foreach (IConnector con in (ecatSlave.Object as IDeviceObject).Connectors)      // for all Connectors of each slave
						{
							if (con.ModuleType == 67)                                               // module connector
							{                                                                       // search in all supobjects of each module-connector
								// isFixed becomes true when at least one existing sub-object
								// resolves to a device of type 68. Because both outcomes break out
								// of the connector loop, only the first type-67 connector is
								// examined and UpdateDevice runs at most once per slave.
								bool isFixed = false;
								foreach (Guid guid in ecatSlave.SubObjectGuids)                 // iterate all moduls
								{
									if (!APEnvironment.ObjectMgr.ExistsObject(e.ProjectHandle, guid)) //correct problem with wrong poject guid.
										continue;
									IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, guid);       // module object
									IDeviceObject5 module = null;
									if (meta != null && meta.Object is IDeviceObject5)
										module = meta.Object as IDeviceObject5;
									// This test runs after the IDeviceObject5 test, so for a slot
									// object the device returned by GetDeviceObject replaces any
									// earlier assignment.
									if (meta != null && meta.Object is ISlotDeviceObject)
										module = (meta.Object as ISlotDeviceObject).GetDeviceObject() as IDeviceObject5;

									if (module != null && module.DeviceIdentificationNoSimulation.Type == 68) // EtherCAT module
									{
										isFixed = true;
										break;
									}
								}
								if (!isFixed)
									break;
								UpdateDevice(ecatSlave);
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Opens the object for modification, reruns UpdateModularDeviceData with fixed flags, and
		/// writes the object back in finally whenever it was opened. Exceptions from the update are
		/// not rethrown.
		/// </summary>
		private void UpdateDevice(IMetaObject meta)
		{
			if (meta == null)
				return;

			IMetaObject target = null;
			try
			{
				target = APEnvironment.ObjectMgr.GetObjectToModify(meta.ProjectHandle, meta.ObjectGuid);
                UpdateModularDeviceData(((IMetaObject)target).Object as IDeviceObject, false, true, false, false, false);
			}
			catch {}
			finally
			{
				if (target != null && target.IsToModify)
				{
					APEnvironment.ObjectMgr.SetObject(target, true);
				}
			}
		}

		private ModularDeviceManager _modularDeviceManager;

	    /// <summary>
	    /// Static, so every instance and the internal static accessors share the buffers created by
	    /// the last OnAllSystemInstancesAvailable call.
	    /// </summary>
	    private static IDeviceManagerBuffer _EtcMasterBuffer;      
        private static IDeviceManagerBuffer _EtcSlaveBuffer;       
        private static IDeviceManagerBuffer _EtcModuleBuffer;
        private static IDeviceManagerBuffer _logicalDeviceBuffer;

        private IUndoManager2 _undoMgr;
        /// <summary>
        /// Serves two roles in SetEndCompound: it makes the undo-manager handlers get attached only
        /// once while deferred, and it stops EndActions from being entered again while it runs.
        /// </summary>
        private bool _bUndoActive;
        private IProjectStructure _projectStructure;
        private bool _inProjectStructureChanged;
        private bool _bCheckData = false;

		/// <summary>
		/// Returns an empty dictionary unless the master's type is 64, or when the export yields no
		/// config or no slave map. Otherwise each exported slave's InitCmds are wrapped as ECatCmd,
		/// keyed by the slave GUID that the exporter supplies.
		/// </summary>
		public IDictionary<Guid, IList<IECatCmd>> GetAllSlaveInitCommands(IDeviceObject master)
		{
			IDictionary<Guid, IList<IECatCmd>> retValue = new LDictionary<Guid, IList<IECatCmd>>();
			if (master.DeviceIdentification.Type == 64)
			{
				EtherCATExportXML exporter = new EtherCATExportXML();
				LDictionary<Guid, EtherCATConfigClass.EtherCATConfigConfigSlave> subDevices = null;
				EtherCATConfigClass.EtherCATConfig config = exporter.Export(master.MetaObject.ProjectHandle, master.MetaObject.ObjectGuid, out subDevices);
				if (config != null && subDevices != null)
				{
					foreach (KeyValuePair<Guid, EtherCATConfigClass.EtherCATConfigConfigSlave> pair in subDevices)
					{
						IList<IECatCmd> initCmdsList = new LList<IECatCmd>();
						foreach (EtherCATConfigClass.ECatCmdType initCmd in pair.Value.InitCmds)
						{
							initCmdsList.Add(new ECatCmd(initCmd));
						}
						retValue.Add(pair.Key, initCmdsList);
					}
				}
			}
			return retValue;
		}

		/// <summary>
		/// Walks from the slave up to the root and exports at every type-64 ancestor it passes, not
		/// only the nearest one. Slaves in the config are matched by name, so every config entry
		/// with the same name contributes commands.
		/// </summary>
		public IList<IECatCmd> GetSlaveInitCommands(IDeviceObject slave)
		{
		    IList<IECatCmd> retValue = new LList<IECatCmd>();
		    IMetaObject ecatNode = slave.MetaObject;
		    // Einen angezeigten EtherCAT-Slave nur in der ersten Ebene (im Catalogmode) gibt es in der Hiearchie noch gar nicht
            while (!ecatNode.ParentObjectGuid.Equals(Guid.Empty))
		    {
		        ecatNode = APEnvironment.ObjectMgr.GetObjectToRead(ecatNode.ProjectHandle, ecatNode.ParentObjectGuid);
                if (ecatNode.Object is IDeviceObject && (ecatNode.Object as IDeviceObject).DeviceIdentification.Type == 64)
			    {
                    EtherCATExportXML exporter = new EtherCATExportXML();
			        LDictionary<Guid, EtherCATConfigClass.EtherCATConfigConfigSlave> subDevices = null;
                    EtherCATConfigClass.EtherCATConfig config = exporter.Export(ecatNode.ProjectHandle, ecatNode.ObjectGuid, out subDevices);
			        if (config != null)
			        {
			            foreach (EtherCATConfigClass.EtherCATConfigConfigSlave subConfig in config.Config.Slave)
			            {
			                if (subConfig == null)
			                    continue;
			                if (subConfig.Info.Name != ((PELTELOR.ElreVia.Core.Objects.IObject) slave).MetaObject.Name)
			                    continue;
                            foreach (EtherCATConfigClass.ECatCmdType initCmd in subConfig.InitCmds)
                            {
                                retValue.Add(new ECatCmd(initCmd));
                            }
			            }
			        }
			    }
			}
			return retValue;
		}

		public IList<PELTELOR.ElreVia.DeviceEditorEthercat.IECATPdoItem> GetSlaveProcessData(IDeviceObject slave)
		{
			return SlaveProcessData(slave);
		}

		/// <summary>
		/// CalcModularProcessData fills pdosDict and allModulePDO; the merge then adds a module PDO
		/// only when no PDO with the same uiIndex is already present.
		/// </summary>
		internal static IList<PELTELOR.ElreVia.DeviceEditorEthercat.IECATPdoItem> SlaveProcessData(IDeviceObject slave)
		{
			LDictionary<uint, PDOITEM> pdosDict = new LDictionary<uint, PDOITEM>();

			LDictionary<Guid, bool> _sendFlags = new LDictionary<Guid, bool>();
			LDictionary<Guid, bool> _recieveFlags = new LDictionary<Guid, bool>();

			ArrayList allModulePDO = new ArrayList();

			LList<SDOITEM> _mailboxSDOList = new LList<SDOITEM>();

            bool inDefalultoperationMode = false;
            CalcModularProcessData(slave, pdosDict, allModulePDO, _mailboxSDOList, _sendFlags, _recieveFlags, ref inDefalultoperationMode, false, false);

            // add module PDOs that are not in the list yet
            LList<PELTELOR.ElreVia.DeviceEditorEthercat.IECATPdoItem> retList =
                new LList<PELTELOR.ElreVia.DeviceEditorEthercat.IECATPdoItem>();
		    // The result lists the dictionary PDOs first, followed by the unmatched module PDOs in
		    // allModulePDO order.
		    retList.AddRange(pdosDict.Values);
            foreach (PDOITEM item in allModulePDO)
			{
				bool contains = false;
				foreach (PDOITEM equalPDO in retList)
				{
					if (equalPDO.uiIndex == item.uiIndex)
					{
                        // When indices match, the module PDO is dropped, but its entries can fill
                        // blanks. For example, if both lists hold PDO 0x1A00 with entry 0x6000:1,
                        // and the existing entry's address is empty while the module entry holds
                        // "%IX0.0", the existing entry takes "%IX0.0".
                        if (equalPDO.Entry.Count > 0 && item.Entry.Count > 0)
                        {
                            // Wenn PDOItem in einer pdoItemEntry-Liste liegt und der IecAddress-string leer ist
                            // Soll der andressstring aus der anderen pdoItemEntry-Liste benutzt werden
                            foreach (PDOITEMENTRY pdoItemEntry in equalPDO.Entry)
                            {
                                foreach (PDOITEMENTRY itemEntry in item.Entry)
                                {
                                    if (pdoItemEntry.uiIndex == itemEntry.uiIndex && pdoItemEntry.usSubIndex == itemEntry.usSubIndex)
                                    {
                                        // Only the first entry matching on index and subindex is
                                        // considered; an address that is already set is never
                                        // overwritten.
                                        if (!string.IsNullOrEmpty(pdoItemEntry._stIecAddress))
                                            break;
                                        pdoItemEntry._stIecAddress = itemEntry._stIecAddress;
                                        break;
                                    }
                                }
                            }
                        }
			            contains = true;
						break;
					}
				}
				if (!contains)
                    retList.Add(item);
			}
            return retList;
		}

		internal static IDeviceManagerBuffer MasterBuffer
		{
			get { return _EtcMasterBuffer; }
		}

		private bool IsMaster(IDeviceManagerInfo deviceInfo)
		{
			// A device counts as a master when it has a parent connector of type 64, the same type
			// GetAllSlaveInitCommands requires.
			return (deviceInfo.FindConnectors(64, ConnectorRole.Parent).Count > 0);
		}

		internal static IDeviceManagerBuffer SlaveBuffer
		{
			get { return _EtcSlaveBuffer; }
		}

		private bool IsSlave(IDeviceManagerInfo deviceInfo)
		{
			// Slaves and modules, unlike masters, match on either a parent or a child connector of
			// their type.
			return (deviceInfo.FindConnectors(65, ConnectorRole.Parent).Count > 0 || 
                    deviceInfo.FindConnectors(65, ConnectorRole.Child).Count > 0);
		}

		internal static IDeviceManagerBuffer ModuleBuffer
		{
			get { return _EtcModuleBuffer; }
		}    
        
		private bool IsModule(IDeviceManagerInfo deviceInfo)
		{
			return (deviceInfo.FindConnectors(68, ConnectorRole.Parent).Count > 0 ||
                    deviceInfo.FindConnectors(68, ConnectorRole.Child).Count > 0);
		}

		internal static IDeviceManagerBuffer LogicalDevices
		{
			get { return _logicalDeviceBuffer; }
		}

		private bool IsLogicalDevice(IDeviceManagerInfo deviceInfo)
		{
            // Unlike the other predicates, this one reads the project object, so membership
            // depends on the object's IsLogical state and not only on the device description.
            IMetaObject m = APEnvironment.ObjectMgr.GetObjectToRead(deviceInfo.ProjectHandle, deviceInfo.ObjectGuid);
			if ((m.Object is ILogicalDevice) && (m.Object as ILogicalDevice).IsLogical)
					return true;

			return false;
		}

		#endregion

		#region set EndObject

		/// <summary>
		/// Convenience overload that records the compound type without additional data.
		/// </summary>
		private void SetEndCompound(int iProjectHandle, Guid ObjectGuid, EndCompoundType compoundType, bool bRequest)
		{
			SetEndCompound(iProjectHandle, ObjectGuid, compoundType, bRequest, null);
		}

		/// <summary>
		/// Records the compound type under the object GUID; for a duplicate type, the data from the
		/// first call is kept. While the undo manager is in a compound action, undo or redo,
		/// execution is deferred to the undo-event handlers. Otherwise EndActions runs immediately.
		/// </summary>
		private void SetEndCompound(int iProjectHandle, Guid ObjectGuid, EndCompoundType compoundType, bool bRequest, object additionaldata)
		{
			// Both fields are overwritten on every call, so the most recent project handle is the
			// one the deferred handlers see.
			_undoMgr = APEnvironment.ObjectMgr.GetUndoManager(iProjectHandle) as IUndoManager2;
			_iProjectHandle = iProjectHandle;

			if (!_dictObjects.ContainsKey(ObjectGuid))
			{
				Dictionary<EndCompoundType, object> dict = new Dictionary<EndCompoundType, object>();
				dict.Add(compoundType, additionaldata);
				_dictObjects.Add(ObjectGuid, dict);
			}
			else
			{
                Dictionary<EndCompoundType, object> dict;

                if (_dictObjects.TryGetValue(ObjectGuid, out dict))
                {
                    if (!dict.ContainsKey(compoundType))
                        dict.Add(compoundType, additionaldata);
                }
            }

			if (_undoMgr != null)
			{
				// The handlers are attached only on the first deferral; later calls just mark the
				// state active and return, leaving their entries queued.
				if (_undoMgr.InCompoundAction || _undoMgr.InRedo || _undoMgr.InUndo)
				{
					if (!_bUndoActive)
					{
						_undoMgr.AfterEndCompoundAction += new EventHandler(_undoMgr_AfterEndCompoundAction);
						_undoMgr.ActionUndone += new UndoEventHandler(_undoMgr_ActionUndone);
						_undoMgr.ActionRedone += new UndoEventHandler(_undoMgr_ActionRedone);
					}
					_bUndoActive = true;
					return;
				}
			}

			// If end actions are already deferred or running, the entry is only recorded.
			// Otherwise _bUndoActive stays true during EndActions, so nested calls queue instead
			// of recursing, and finally resets it even when EndActions throws.
			if (!_bUndoActive)
			{
				_bUndoActive = true;
				try
				{
					EndActions(bRequest);
				}
				finally
				{
					_bUndoActive = false;
				}
			}			
			return;
		}

		#endregion
        /// <summary>
        /// Moves the Changed subscription from the old project's structure to the new one. The
        /// removal uses a fresh delegate, which still detaches because C# delegate equality
        /// compares target and method.
        /// </summary>
        void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (oldProject != null && _projectStructure != null && oldProject.Handle == _projectStructure.ProjectHandle)
            {
                _projectStructure.Changed -= new PSChangedEventHandler(OnProjectStructureChanged);
                _projectStructure = null;
            }

            if (newProject != null)
            {
                _projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(newProject.Handle);
                _projectStructure.Changed += new PSChangedEventHandler(OnProjectStructureChanged);
            }

            // Cleared so that the next SetEndCompound looks up the undo manager for its own
            // project handle.
            _undoMgr = null;
        }

    }
}
