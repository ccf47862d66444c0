/*
 * Edits the user parameter record data of a PROFINET master, slave or submodule connector and
 * reads or writes that data online. Register builds the tree model and update handler and calls
 * Init, which finds the master and slave connectors, loads slot, identification and instance data,
 * and creates the read and write services. LoadData then reads the configured submodules and their
 * record data, marks logically mapped records, and enables the control when any record exists.
 * Online reads and writes run as a queue sent one command at a time, each callback sending the
 * next. Finishing a queue unlocks the control, reports the gathered errors and, for reads, copies
 * the received bytes into the matching records.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.IOLink;
using PELTELOR.ElreVia.ProfinetIO.Import;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using PELTELOR.ElreVia.ProfinetIO.Scan;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
	/// <summary>
	/// Control for mapping user parameters.
	/// </summary>
	class UserParameterController
	{
		/// <summary>
		/// ModuleType values that Init, LoadData and the GSDML lookups compare against to tell a
		/// master, a slave and a submodule connector apart.
		/// </summary>
		private const int ConnectorTypeMaster = 81;
		private const int ConnectorTypeSlave = 82;
		private const int ConnectorTypeSubmodule = 84;
		/// <summary>
		/// Stripped from the start of a module ID before looking up a submodule item, but only for
		/// submodule devices that have exactly one submodule.
		/// </summary>
		private const string SubmodulePrefix = "DPL677C478D-F8A4-4285-964D-86D1CFA50C78  ";
		/// <summary>
		/// Prefix of a connector interface string; the text after it, skipping one separator
		/// character, is split as a device description ID.
		/// </summary>
		private const string ModuleInterfacePrefix = "PNIO2-Module";
		/// <summary>
		/// Together with the master type and the server role, picks out the connectors whose child
		/// slaves are scanned for a device access point.
		/// </summary>
		private const string CommonInterfacePrefix = "Common.PNIO2";

		/// <summary>
		/// Created in Register and disposed in Unregister; Reload and Save delegate to it, so both
		/// need Register to have run first.
		/// </summary>
		private PELTELOR.ElreVia.DeviceEditor.Util.UpdateHandler updateHandler;
		private PELTELOR.ElreVia.DeviceEditor.IConnectorEditor editor;
		/// <summary>
		/// Combined with _enabled: the control is editable only while enabled and offline.
		/// </summary>
		private bool _isOnline;

		PNIOUsrPrmTreeModel parameterModel;
		UserParameterControl userParameterControl;

		ISO15745Profile gsd;
		List<Submodule> submodules;
		IDeviceIdentification deviceID;
		/// <summary>
		/// Set by LoadData from the connector type; it changes how GSDML submodules are looked up
		/// and matched.
		/// </summary>
		bool isSubmoduleDevice = false;
		/// <summary>
		/// Sum of the record data counts over all submodules, recomputed by LoadData; a value of
		/// zero keeps the control disabled.
		/// </summary>
		int totalRecordDataCounter = 0;

		#region Online Read
		/// <summary>
		/// Created once by Init and only when a master connector is found, so it stays null for
		/// connectors without one.
		/// </summary>
		RecordDataReadService recordDataReadService;
		/// <summary>
		/// Read batch that is in progress; Process swaps in a new list and ContinueProcessingRead
		/// walks it using commandQueueIndex.
		/// </summary>
		List<RecordDataReadCommand> commandQueue = new List<RecordDataReadCommand>();
		/// <summary>
		/// Results collected by the read callback and evaluated together in FinishProcessingRead.
		/// </summary>
		readonly List<RecordDataReadResult> commandResponses = new List<RecordDataReadResult>();

		#endregion

		#region Online Write

		/// <summary>
		/// Write batch that is in progress, walked using writeQueueIndex in the same way as the
		/// read queue.
		/// </summary>
		List<RecordDataWriteCommand> writeCommandQueue = new List<RecordDataWriteCommand>();
		readonly List<RecordDataWriteResult> writeResponses = new List<RecordDataWriteResult>();

		#endregion

		#region Online Write

		/// <summary>
		/// Like the read service, it is only built when it is still null, so later Init calls keep
		/// the first service and its slave address.
		/// </summary>
		RecordDataWriteService recordDataWriteService;

		#endregion

		/// <summary>
		/// Slot, slave identification, parameters and instance ID loaded in Init; every read and
		/// write command takes its addressing from these.
		/// </summary>
		Module module;
		SlaveIdentification slaveCom;
		SlaveParamters slaveParams;
		ushort uuidInstance;

		/// <summary>
		/// Position of the next read to send; it is post-incremented on each send, so the callback
		/// always moves on to the following command.
		/// </summary>
		int commandQueueIndex = 0;
		/// <summary>
		/// Last enable state requested through EnableControl; LockControl and IsOnline restore it
		/// when they release the control.
		/// </summary>
		bool _enabled;
		int writeQueueIndex;

		/// <summary>
		/// Initializes a new instance of the UserParameterController class.
		/// </summary>
		/// <param name="userParameterControl">userParameterControl</param>
		internal UserParameterController(UserParameterControl userParameterControl){
			this.userParameterControl = userParameterControl;
		}//UserParameterController()

		/// <summary>
		/// Registers this controller for the given editor.
		/// </summary>
		/// <param name="editor">assigned editor</param>
		internal void Register(PELTELOR.ElreVia.DeviceEditor.IConnectorEditor editor )
		{
			this.editor = editor;

			// The model and controller are linked in both directions and the model is handed to
			// the view before the update handler binds it to the editor.
			parameterModel = new PNIOUsrPrmTreeModel();
			parameterModel.Controller = this;
			userParameterControl.Model = ParameterModel;

			updateHandler = new PELTELOR.ElreVia.DeviceEditor.Util.UpdateHandler(editor, ParameterModel);

			// Init only runs when the editor's connector can be resolved; otherwise the read and
			// write services stay null and online actions do nothing.
			PELTELOR.ElreVia.DeviceObject.IConnector con = editor.ConnectorEditorFrame.GetConnector( editor.ConnectorId, false);
			if(con!=null)
				Init(con);
		}//Register()

		/// <summary>
		/// Set Online mode
		/// </summary>
		public bool IsOnline
		{
			get { return _isOnline; }
			set
			{
				_isOnline = value;
				// Going online always disables editing; going offline re-enables it only if data
				// had been enabled before.
				UserParameterControl.EnableControl(_enabled && !_isOnline);
			}
		}

		internal PNIOUsrPrmTreeModel ParameterModel
		{
			get { return parameterModel; }
			set { parameterModel = value; }
		}

		public UserParameterControl UserParameterControl
		{
			get { return userParameterControl; }
			set { userParameterControl = value; }
		}//UserParameterControl

		/// <summary>
		/// Unregisters this controller for the given editor.
		/// </summary>
		/// <param name="editor">assigned editor</param>
		internal void Unregister(PELTELOR.ElreVia.DeviceEditor.IConnectorEditor editor)
		{
			// The editor argument is not used; only the update handler created in Register is
			// released.
			updateHandler.Dispose();
		}//Unregister(IConnectorEditor)

		public void Reload()
		{
			// Model events are off while the handler reloads, so the model does not raise change
			// notifications for each reloaded value; the view is refreshed once afterwards.
			parameterModel.EnableEvents = false;
			updateHandler.Reload();
			parameterModel.EnableEvents = true;

			userParameterControl.DisplayRecordData();
		}//Reload()

		internal void DisplayData()
		{
			userParameterControl.UpdateValues();
		}

		internal void DisplayRecordData()
		{
			// The GSDML submodules are looked up from the device identification first; if that
			// gives none, the connector's interface string is tried instead.
			List<GsdSubmodule> gsdSubmodules = GetGsdSubmodules(gsd, deviceID);
			if (gsdSubmodules.Count == 0)
			{
				PELTELOR.ElreVia.DeviceObject.IConnector con = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
				if (con != null)
				{
					gsdSubmodules = GetGsdSubmodules(gsd, con);
				}
			}
			if (isSubmoduleDevice)
			{
				// A submodule device is displayed only when there is exactly one configured and
				// one GSDML submodule; in any other case nothing is displayed.
				if (submodules.Count == 1 && gsdSubmodules.Count == 1)
				{
					this.ParameterModel.DisplayRecordData(gsd, submodules[0], gsdSubmodules[0]);
				}
			}
			else
			{
				this.ParameterModel.DisplayRecordData(gsd, submodules, gsdSubmodules);
			}
		}//DisplayRecordData()

		internal void Save(bool bCommit)
		{
			updateHandler.Save(bCommit);
		}//Save()

		/// <summary>
		/// IO-Link parameters for IO-Link devices.
		/// </summary>
		internal IOLinkConfig IoLinkConfig { get; private set; }

		/// <summary>
		/// IO-Link device definition for IO-Link devices.
		/// </summary>
		internal IODD_DeviceData IoLinkIODD { get; private set; }

		public void LoadData(PELTELOR.ElreVia.DeviceObject.IConnector con)
		{
			// The data reader is chosen from the connector, and the same factory is used again in
			// SaveData so that loading and saving use the same format.
			SubModuleData submoduleData = SubModuleDataFactory.CreateInstance(con);
			isSubmoduleDevice = (con.ModuleType == ConnectorTypeSubmodule);

			// On the first load submodules is still null, so the view is not redisplayed; on later
			// loads it is refreshed at the end.
			bool force = submodules == null;

			submodules = submoduleData.ReadSubmodules(con);

			IDeviceObject devObj = editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
			deviceID = devObj.DeviceIdentification;

			// The GSDML profile is fetched through a buffer for the associated device object; the
			// later lookups and the online actions treat a null result as no data.
			gsd = GsdmlBuffer.GetGsdml(editor, devObj);
			totalRecordDataCounter = 0;
			// The editor's filter decides, for each record ID, whether the record is mapped
			// logically; such records are skipped by the bulk online read and write.
			PELTELOR.ElreVia.DeviceEditor.HideParameterDelegate filter = editor.GetParameterFilter();

			foreach (Submodule submodule in submodules)
			{
				int i = 0;
				foreach (RecordData data in submodule.recordData)
				{
					// The ID combines the submodule number with the record's position in that
					// submodule, counted from 0; for example the third record of submodule 2 gets
					// position 2.
					int id = ParamIDFactory.CreateRecordDataID(submodule.submoduleNr, i);
					// set mapping-info from project
					if (filter != null)
						data.isMappedLogical = filter(id, new string[0]);
					i++;
				}
				// After the inner loop, i equals the record count of this submodule; for example
				// submodules with 3 and 0 records give a total of 3, which enables the control.
				totalRecordDataCounter += i;

				// IO-Link configuration and device data are only loaded for submodule devices
				// whose API equals the IO-Link profile; otherwise both properties keep their
				// earlier values.
				if (isSubmoduleDevice &&
					submodule.api == IOLinkConstants.IOL_Profile)
				{
					// get IO-Link configuration
					IDeviceManagerInfo devObjInfo = APEnvironment.DeviceMgr.CreateInfo(devObj);
					ConfigManager configManager = new ConfigManager();
					PELTELOR.ElreVia.DeviceObject.IConnector onSubmoduleChannel = configManager.GetSubmoduleChildConnector(devObjInfo);
					IoLinkConfig = IOLinkData.ReadIOLinkConfig(onSubmoduleChannel);

					// get IO-Link device definition
					IDeviceManagerInfo ioLinkDevice = IOLinkData.GetIOLinkDevice(devObjInfo);
					// The IO-Link device definition is read only when the device and its connector
					// are both found, so IoLinkIODD can stay null.
					if (ioLinkDevice != null)
					{
						PELTELOR.ElreVia.DeviceObject.IConnector conIoLinkDevice = IOLinkData.FindIOLinkConnector(ioLinkDevice);
						if (conIoLinkDevice != null)
						{
							IoLinkIODD = IOLinkData.ReadIODDData(conIoLinkDevice);
						}
					}
				}
			}

			if (!force)
			{
				userParameterControl.DisplayRecordData();
			}

			// Init always leaves the control disabled, and this line enables it again only when at
			// least one record exists.
			EnableControl(totalRecordDataCounter > 0);
		}//LoadData()

		public void SaveData(PELTELOR.ElreVia.DeviceObject.IConnector con)
		{
			SubModuleData submoduleData = SubModuleDataFactory.CreateInstance(con);
			submoduleData.SaveSubmodules(con, submodules);
		}

		public void Init(PELTELOR.ElreVia.DeviceObject.IConnector connector)
		{
			// Master and slave connectors are derived from the given connector's type; conMaster
			// stays null for other types, and then no online services are created.
			ConfigManager controller = APEnvironment.ConfigController.ConfigManager;

			PELTELOR.ElreVia.DeviceObject.IConnector conMaster = null;
			PELTELOR.ElreVia.DeviceObject.IConnector conSlave = null;

			if (connector.ModuleType == ConnectorTypeMaster)
			{
				// A master connector is used both as its own slave and as its own master.
				conSlave = connector;
				conMaster = connector;
			}
			else if (connector.ModuleType == ConnectorTypeSlave)
			{
				conSlave = connector;
				// The master connector is the slave child connector of the slave's parent.
				IDeviceManagerInfo masterInfo = APEnvironment.DeviceMgr.GetParent(conSlave);
				conMaster = controller.GetSlaveChildConnector(masterInfo);
			}
			else if (connector.ModuleType == ConnectorTypeSubmodule)
			{
				PELTELOR.ElreVia.DeviceObject.IConnector conSub = connector;
				// For a submodule, the parent is asked for its module child; if there is none, the
				// parent's slave child connector serves as both master and slave.
				IDeviceManagerInfo slaveInfo = APEnvironment.DeviceMgr.GetParent(conSub);
				conSlave = controller.GetModuleChildConnector(slaveInfo);
				if (conSlave != null)
				{
					IDeviceManagerInfo masterInfo = APEnvironment.DeviceMgr.GetParent(conSlave);
					conMaster = controller.GetSlaveChildConnector(masterInfo);
				}
				else
				{
					conMaster = controller.GetSlaveChildConnector(slaveInfo);
					conSlave = conMaster;
				}
			}
			else if (connector.ModuleType == PLCNextConstants.MODULE_TYPE)
			{
				// For this module type only the slave is set, so slot data is loaded but no online
				// services are set up.
				conSlave = connector;
			}

			module = ModuleData.LoadModule(conSlave);

			if (conMaster != null)
			{
				slaveCom = SlaveData.LoadSlaveIdentification(conMaster);
				slaveParams = SlaveData.LoadSlaveParameters(conMaster);
				uuidInstance = SlaveData.GetUUIDInstance(conMaster);
				// The slave's IP bytes become the service address, and the master GUID is taken
				// from the master connector's parent device object.
				byte[] ip = slaveCom.IPAddress;

				ProfinetServices service = new ProfinetServices();
				service.SlaveAddress = IPTool.ConvertIPBytes(ip);

				// use the master guid of the slave:
				// the master guid could have been copied from another project
				IDeviceManagerInfo master = APEnvironment.DeviceMgr.GetParent(conMaster);
				service.MasterGuid = master.ObjectGuid;

				if (recordDataReadService == null)
				{
					recordDataReadService = new RecordDataReadService(service);
				}

				if (recordDataWriteService == null)
				{
					recordDataWriteService = new RecordDataWriteService(service);
				}
			}
			// Editing stays off until LoadData has counted the records.
			EnableControl(false);
		}//Init() 

		internal void LoadOnlineRecordData()
		{
			// Reads are only queued when a service exists and a GSDML profile was loaded;
			// otherwise the call does nothing.
			if (recordDataReadService != null && gsd != null)
			{
				List<RecordDataReadCommand> commands = new List<RecordDataReadCommand>();

				foreach (Submodule submodule in this.submodules)
				{

					foreach (RecordData data in submodule.recordData)
					{
						// Skip record data items that map to logical addresses.
						if (!data.isMappedLogical)
						{
							RecordDataReadCommand cmd = CreateReadCommand(submodule, data);
							commands.Add(cmd);
						}
					}
				}
				Process(commands);
			}
		}//LoadOnlineRecordData()

		internal void LoadOnlineRecordData(Submodule submodule, RecordData recordData)
		{
			List<RecordDataReadCommand> commands = new List<RecordDataReadCommand>();

			// Reads the given record even when it is marked as mapped logically; the caller
			// decides which record is read.
			RecordDataReadCommand cmd = CreateReadCommand(submodule, recordData);
			commands.Add(cmd);

			Process(commands);
		}//LoadOnlineRecordData()

		internal List<GsdSubmodule> GetGsdSubmodules(ISO15745Profile gsd, IDeviceIdentification devdescID)
		{
			if (gsd != null)
			{
				// Module identifications are resolved through module or submodule items; any other
				// identification is resolved through the device access point named in the device
				// description ID.
				if (devdescID is IModuleIdentification)
				{
					IModuleIdentification moduleId = devdescID as IModuleIdentification;
					// isSubmoduleDevice is only true after LoadData has set submodules, so
					// submodules is never read here while it is still null.
					if (isSubmoduleDevice && submodules.Count == 1)
					{
						string moduleIdStr = moduleId.ModuleId;
						if (moduleIdStr.StartsWith(SubmodulePrefix))
						{
							moduleIdStr = moduleIdStr.Substring(SubmodulePrefix.Length);
						}
						SubmoduleItemT submodItem = gsd.GetSubmoduleItem(moduleIdStr) as SubmoduleItemT;
						if (submodItem != null)
						{
							List<GsdSubmodule> submodules = new List<GsdSubmodule>();
							// The GSDML submodule is built for position 0 and wrapped in a
							// one-element list to match the single configured submodule.
							GsdSubmodule submod = RecordDataFactory.GetSubmodule(gsd, submodItem, 0);
							submodules.Add(submod);
							return submodules;
						}
					}
					else
					{
						string moduleIdStr = moduleId.ModuleId;
						ModuleItemT moduleItem = gsd.GetModuleItem(moduleIdStr);
						if (moduleItem != null)
						{
							List<GsdSubmodule> submodules = RecordDataFactory.GetModuleConfig(gsd, moduleItem);
							return submodules;
						}
					}
				}
				else
				{
					string studio1vendor = String.Empty;
					string studio1device = String.Empty;
					string studio1submodule = String.Empty;
					// The extended ID form is tried first, then the plain split; either way only
					// the submodule part is used to find the device access point.
					if (DevdescUtil.TrySplitExtDevdescID(devdescID.Id, out ushort vendorID, out ushort deviceID, out studio1submodule, out string url))
					{
						DeviceAccessPointItemT dap = gsd.GetDeviceAccessPointItem(studio1submodule);

						if (dap != null)
						{
							List<GsdSubmodule> submodules = RecordDataFactory.GetDAPConfig(gsd, dap, true);
							return submodules;
						}
					}
					else if (DevdescUtil.SplitDevdescID(devdescID.Id, ref studio1vendor, ref studio1device, ref studio1submodule))
					{
						DeviceAccessPointItemT dap = gsd.GetDeviceAccessPointItem(studio1submodule);

						if (dap != null)
						{
							List<GsdSubmodule> submodules = RecordDataFactory.GetDAPConfig(gsd, dap, true);
							return submodules;
						}
					}
				}
			}
			// An empty list rather than null is returned when nothing matches, so callers can test
			// Count without a null check.
			return new List<GsdSubmodule>();
		}

		private List<GsdSubmodule> GetGsdSubmodules(ISO15745Profile gsd, PELTELOR.ElreVia.DeviceObject.IConnector con)
		{
			if (gsd != null)
			{
				if (con != null)
				{
					String vendor = String.Empty;
					String device = String.Empty;
					String subModule = String.Empty;
					// Starting the substring at the prefix length plus one skips the twelve prefix
					// characters and one separator, so the split starts at index 13.
					if (con.Interface.StartsWith(ModuleInterfacePrefix) &&
						DevdescUtil.SplitDevdescID(con.Interface.Substring(ModuleInterfacePrefix.Length + 1), ref vendor, ref device, ref subModule))
					{
						// The vendor and device values are parsed as hex but are not used further
						// here.
						ushort venID = Primitives.ReadUInt16Hex(vendor);
						ushort devID = Primitives.ReadUInt16Hex(device);
						// Slave connectors are resolved as modules, and submodule connectors as
						// one submodule at position 0.
						if (con.ModuleType == ConnectorTypeSlave)
						{
							ModuleItemT moduleItem = gsd.GetModuleItem(subModule);
							if (moduleItem != null)
							{
								List<GsdSubmodule> submodules = RecordDataFactory.GetModuleConfig(gsd, moduleItem);
								return submodules;
							}
						}
						else if (con.ModuleType == ConnectorTypeSubmodule)
						{
							SubmoduleItemT submodItem = gsd.GetSubmoduleItem(subModule) as SubmoduleItemT;
							if (submodItem != null)
							{
								GsdSubmodule submod = RecordDataFactory.GetSubmodule(gsd, submodItem,0);
								List<GsdSubmodule> submodules = new List<GsdSubmodule>();
								submodules.Add(submod);
								return submodules;
							}
						}
					}
					else if (con.ModuleType == ConnectorTypeMaster &&
						con.ConnectorRole == ConnectorRole.Server &&
						con.Interface.StartsWith(CommonInterfacePrefix))
					{
						//PROFINET plc projecteded by Studio 4.1
						IConnector5 con5 = con as IConnector5;
						if (con5 != null)
						{
							// Child modules of the master are walked in order, and the first slave
							// child whose device access point is found in the GSDML wins.
							using (IIoModuleIterator iter = con5.CreateModuleIterator())
							{
								if (iter.MoveToFirstChild())
								{
									do
									{
										if (iter.Current.IsConnector)
										{
											using (IIoModuleEditorHelper helper = iter.Current.CreateEditorHelper())
											{
												PELTELOR.ElreVia.DeviceObject.IConnector con4 = helper.GetConnector(false);
												if (con4.ModuleType == ConnectorTypeSlave &&
												con4.Interface.StartsWith(ModuleInterfacePrefix))
												{
													String intDevDescID = con4.Interface.Substring(ModuleInterfacePrefix.Length + 1);

													// Only IDs whose vendor and device parts both start
													// with 0x, in any case, are used.
													if (DevdescUtil.SplitDevdescID(intDevDescID, ref vendor, ref device, ref subModule)
													&& vendor.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
													&& device.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
													{
														ushort venID = Primitives.ReadUInt16Hex(vendor);
														ushort devID = Primitives.ReadUInt16Hex(device);
														// An indexed suffix is cut off before the lookup;
														// for example "DAP1[2]" becomes "DAP1".
														if (subModule.Contains("["))
														{
															subModule = subModule.Substring(0, subModule.IndexOf("["));
														}
														DeviceAccessPointItemT dap = gsd.GetDeviceAccessPointItem(subModule);
														if (dap != null)
														{
															List<GsdSubmodule> submodules = RecordDataFactory.GetDAPConfig(gsd, dap, true);
															return submodules;
														}

													}
												}
											}
										}
									}
									while (iter.MoveToNextSibling());
								}
							}
						}
					}
				}
			}
			return new List<GsdSubmodule>();
		}


		private void Process(List<RecordDataReadCommand> commands)
		{
			// Resetting the index and clearing the earlier responses means each batch is reported
			// on its own.
			commandQueueIndex = 0;
			commandQueue = commands;
			commandResponses.Clear();
			// An empty batch neither locks the control nor calls FinishProcessingRead, so no
			// messages appear and the view is not refreshed.
			if (commands.Count > 0)
			{
				LockControl(true);
				ContinueProcessingRead();
			}
		}

		private void EnableControl(bool enable)
		{
			this._enabled = enable;
			userParameterControl.EnableControl(enable);
		}

		private void LockControl(bool lockControl)
		{
			// While locked, the view shows a wait cursor and stays disabled; unlocking restores
			// the state set by EnableControl and IsOnline.
			userParameterControl.UseWaitCursor = lockControl;
			userParameterControl.EnableControl(!lockControl && _enabled && !_isOnline);
		}

		private void ContinueProcessingRead()
		{
			if (commandQueueIndex < commandQueue.Count)
			{
				try
				{
					// Only one request is sent at a time; the callback GetReadResult sends the
					// next, so requests follow the queue order.
					recordDataReadService.ReadRecordData(commandQueue[commandQueueIndex++], new RecordDataReadCallback(GetReadResult));
				}
				catch (Exception e)
				{
					// If sending fails, the rest of the queue is dropped and the results gathered
					// so far are evaluated.
					APEnvironment.MessageService.Error(Strings.ErrorFailedSendingRequest + "\n" + e.Message, "UserParameters.ErrorSendRead");
					FinishProcessingRead();
				}
			}
			else
			{
				FinishProcessingRead();
			}
		}

		private void GetReadResult(RecordDataReadResult cmd)
		{
			commandResponses.Add(cmd);

			// An error from the online service stops the batch; errors from other sources are kept
			// and the queue goes on.
			if (cmd.error && cmd.errorSource == RecordDataResult.ErrorSource.OnlineService)
			{
				this.FinishProcessingRead();
				return;
			}
			ContinueProcessingRead();
		}

		private void FinishProcessingRead()
		{
			LockControl(false);
			string errorMessage = string.Empty;
			RecordDataReadResult lastResult = null;
			foreach (RecordDataReadResult cmd in commandResponses)
			{
				if (cmd.error)
				{
					// A heading is written whenever the error source differs from the previous
					// error; successes in between do not reset this, so sources A, A, B give one
					// heading for A, two lines, then one heading for B.
					if (lastResult == null || lastResult.errorSource != cmd.errorSource)
					{
						errorMessage += string.Format("{0}:\n", cmd.ErrorSourceDesc);
					}
					lastResult = cmd;
					RecordDataReadResponseHeader header = cmd.header;
					// A zero status with a nonzero PNIO code gives a detailed line with the record
					// name, slot, subslot and index; any other error gives only the result's
					// message.
					if (header != null && header.Status == 0x00 && header.Pnio != 0)
					{
						GsdRecordData recordData = FindGsdRecordData(header.SubSlot, header.Index);
						string recordDataName = string.Empty;
						if (recordData != null)
						{
							recordDataName = gsd.GetExternalText(recordData.Name.TextId);
						}
						string detailError = String.Format(Strings.ErrorReadRecordData, recordDataName, header.Slot, header.SubSlot, header.Index, cmd.errorMessage);
						errorMessage += string.Format("{0}\n", detailError);
					}
					else
					{
						errorMessage += string.Format("{0}\n", cmd.errorMessage);
					}
				}
				else
				{
					RecordDataReadResponseHeader header = cmd.header;
					// A response with data is matched to the configured submodule by subslot and
					// to the record by index; the slot is not compared because every command uses
					// the module's slot.
					if (header.DataLength > 0)
					{
						foreach (Submodule submodule in this.submodules)
						{
							if (submodule.subslotNumber == header.SubSlot)
							{
								foreach (RecordData data in submodule.recordData)
								{
									if (data.index == header.Index)
									{
										byte[] bytes = cmd.recordData.Bytes;
										// The bytes are taken only when their length equals the
										// configured record length; for example 4 bytes received
										// for a 6-byte record adds "invalid data length" and keeps
										// the old value.
										if (bytes.Length == data.data.Length)
										{
											data.data = bytes;
											this.userParameterControl.Model.NotifyValuesChanged();
										}
										else
										{
											errorMessage += "invalid data length\n";
										}
									}
								}
							}
						}
					}
				}
			}

			if (!string.IsNullOrEmpty(errorMessage))
			{
				APEnvironment.MessageService.Error(errorMessage, "UserParameters.ErrorRecvRead");
			}
			// The view is refreshed after the messages, also when every read failed.
			DisplayData();
		}

		private GsdRecordData FindGsdRecordData(ushort subslot, ushort index)
		{
			// The lookup follows the same fallback as DisplayRecordData, from device
			// identification to connector.
			List<GsdSubmodule> gsdSubmodules = GetGsdSubmodules(gsd, deviceID);
			if (gsdSubmodules.Count == 0)
			{
				PELTELOR.ElreVia.DeviceObject.IConnector con = editor.ConnectorEditorFrame.GetConnector(editor.ConnectorId, false);
				if (con != null)
				{
					gsdSubmodules = GetGsdSubmodules(gsd, con);
				}
			}
			foreach (GsdSubmodule submoduleGsd in gsdSubmodules)
			{
				// For a submodule device the subslot is ignored, and the first record with the
				// index in any GSDML submodule is returned; null leaves the name in the message
				// empty.
				if (submoduleGsd.subslotNumber == subslot || isSubmoduleDevice)
				{
					foreach (GsdRecordData recordDataGsd in submoduleGsd.recordData)
					{
						if (recordDataGsd.index == index)
						{
							return recordDataGsd;
						}
					}
				}
			}
			return null;
		}

		internal void WriteOnlineRecordData()
		{
			// Mirrors the bulk read: only records not mapped logically are sent, and only when a
			// write service and a GSDML profile exist.
			if (recordDataWriteService != null && gsd != null)
			{
				List<RecordDataWriteCommand> commands = new List<RecordDataWriteCommand>();

				foreach (Submodule submodule in this.submodules)
				{

					foreach (RecordData data in submodule.recordData)
					{
						// Skip record data items that map to logical addresses.
						if (!data.isMappedLogical)
						{
							RecordDataWriteCommand cmd = CreateWriteCommand(submodule, data);
							commands.Add(cmd);
						}
					}
				}
				Process(commands);
			}
		}//WriteOnlineRecordData()

		private RecordDataWriteCommand CreateWriteCommand(Submodule submodule, RecordData recordData)
		{
			RecordDataWriteCommand cmd = new RecordDataWriteCommand();
			cmd.API = submodule.api;
			// A write carries the record's current bytes but no vendor, device or instance ID,
			// unlike a read.
			cmd.Slot = module.slotNumber;
			cmd.Subslot = submodule.subslotNumber;
			cmd.Index = recordData.index;
			cmd.WriteData = recordData.data;
			return cmd;
		}

		private RecordDataReadCommand CreateReadCommand(Submodule submodule, RecordData recordData)
		{
			RecordDataReadCommand cmd = new RecordDataReadCommand();
			cmd.API = submodule.api;
			cmd.Slot = module.slotNumber;
			cmd.Subslot = submodule.subslotNumber;
			cmd.Index = recordData.index;
			// Reads also carry the slave's device and vendor IDs and the UUID instance loaded in
			// Init.
			cmd.DeviceID = slaveParams.deviceID;
			cmd.VendorID = slaveParams.vendorID;
			cmd.InstanceID = uuidInstance;
			return cmd;
		}

		internal void WriteOnlineRecordData(Submodule submodule, RecordData recordData)
		{
			List<RecordDataWriteCommand> commands = new List<RecordDataWriteCommand>();

			RecordDataWriteCommand cmd = CreateWriteCommand(submodule, recordData);
			commands.Add(cmd);
			Process(commands);
		}

		private void Process(List<RecordDataWriteCommand> commands)
		{
			// Same batch handling as the read Process, using the separate write queue, index and
			// result list.
			writeQueueIndex = 0;
			writeCommandQueue = commands;
			writeResponses.Clear();
			if (commands.Count > 0)
			{
				LockControl(true);
				ContinueProcessingWrite();
			}
		}

		private void ContinueProcessingWrite()
		{
			if (writeQueueIndex < writeCommandQueue.Count)
			{
				try
				{
					recordDataWriteService.WriteRecordData(writeCommandQueue[writeQueueIndex++], new RecordDataWriteCallback(GetWriteResult));
				}
				catch (Exception e)
				{
					// A failure while sending reports only the exception text and then evaluates
					// the results gathered so far.
					APEnvironment.MessageService.Error(e.Message, "UserParameters.ErrorSendWrite");
					FinishWriteProcessing();
				}
			}
			else
			{
				FinishWriteProcessing();
			}
		}

		private void GetWriteResult(RecordDataWriteResult cmd)
		{
			writeResponses.Add(cmd);
			// As with reads, only an online service error cancels the remaining writes.
			if (cmd.error && cmd.errorSource == RecordDataResult.ErrorSource.OnlineService)
			{
				this.FinishWriteProcessing();
				return;
			}
			ContinueProcessingWrite();
		}

		private void FinishWriteProcessing()
		{
			// Only errors are evaluated; nothing is copied back into the records and the view is
			// not refreshed after a write batch.
			LockControl(false);
			string errorMessage = string.Empty;
			RecordDataWriteResult lastResult = null;
			foreach (RecordDataWriteResult cmd in writeResponses)
			{
				if (cmd.error)
				{
					if (lastResult == null || lastResult.errorSource != cmd.errorSource)
					{
						errorMessage += string.Format("{0}:\n", cmd.ErrorSourceDesc);
					}
					lastResult = cmd;
					RecordDataWriteResponseHeader header = cmd.header;
					// The detail line uses the same format string and heading grouping as the read
					// errors.
					if (header != null && header.Status == 0x00 && header.Pnio != 0)
					{
						GsdRecordData recordData = FindGsdRecordData(header.SubSlot, header.Index);
						string recordDataName = string.Empty;
						if (recordData != null)
						{
							recordDataName = gsd.GetExternalText(recordData.Name.TextId);
						}
						string detailError = String.Format(Strings.ErrorReadRecordData, recordDataName, header.Slot, header.SubSlot, header.Index, cmd.errorMessage);
						errorMessage += string.Format("{0}\n", detailError);
					}
					else
					{
						errorMessage += string.Format("{0}\n", cmd.errorMessage);
					}
				}
			}
			if (!string.IsNullOrEmpty(errorMessage))
			{
				APEnvironment.MessageService.Error(errorMessage, "UserParameters.ErrorRecvWrite");
			}
		}

		internal static void DisplayCifxError(UInt32 status)
		{
			string errorMessage = string.Empty;

			// Three specific status codes get fixed texts; any other code is shown as eight hex
			// digits, for example 0x12 gives "Stack reported error 0x00000012".
			switch (status)
			{
				case 0xc00c0032:
					{
						errorMessage = "Slave not projected !";
						break;
					}
				case 0xc00c0056:
					{
						errorMessage = "Service failed: Slave is not in cyclic data exchange !";
						break;
					}
				case 0xc00c0061:
					{
						errorMessage = "The acyclic service failed.";
						break;
					}
				default:
					{
						errorMessage = string.Format("Stack reported error 0x{0:X8}", status);
						break;
					}
			}

			APEnvironment.MessageService.Error(errorMessage, "CifxError");
		}

		private static void ShowServiceError(UInt16 error)
		{
			// The passed error value does not appear in the message; every call shows the same
			// unknown-service text.
			APEnvironment.MessageService.Error(Strings.ErrorServiceUnknown, "ErrorServiceUnknown");
		}
	}
}
