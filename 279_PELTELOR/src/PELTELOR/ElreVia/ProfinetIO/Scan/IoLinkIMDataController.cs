/*
 * Reads and writes identification data over IO-Link for a port of a scanned PROFINET device.
 * IoLinkIMDataDialogController opens the identification form and sends a read command built by
 * CreateIoLinkCommand when the form loads, then shows the decoded result. A confirmed edit sends a
 * second command with Func 3 and closes the form on success. IoLinkCommand holds the request
 * fields and serializes them into a fixed-size layout. IoLinkCommandService sends one command,
 * closes the service and reports the outcome through a callback.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ProfinetIO;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.GsdmlDB;
using PELTELOR.ElreVia.ProfinetIO.IM;
using PELTELOR.ElreVia.ProfinetIO.IOLink;
using PELTELOR.ElreVia.ProfinetIO.Online;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;

namespace PELTELOR.ElreVia.ProfinetIO.Scan
{
	#region IoLinkCommand Class Definition

	/// <summary>
	/// Holds a request for the IO-Link service with default field values. Write defines the order
	/// on the wire, and the response is kept raw in responseBytes.
	/// </summary>
	internal class IoLinkCommand
	{
		internal uint options = 1;

		internal uint serviceVersion;
		internal uint moduleType;
		internal uint moduleInstance;
		internal string stationName;
		internal byte[] mac = new byte[6];
		internal ushort vendorID;
		internal ushort deviceID;
		internal ushort instance;
		internal uint API;
		internal ushort slot;
		internal ushort subslot;
		/// <summary>
		/// CreateIoLinkCommand overwrites the default port 6 only when the scanned device has a
		/// module with subslots. Func 1 is used for the read, and SendWriteCommand switches it to
		/// 3.
		/// </summary>
		internal byte Port = 6;
		internal byte Func = 1;
		internal byte BackupEnable;
		internal string ApplicationSpecificTagIn;
		internal string LocationTagIn;
		internal string FunctionTagIn;

		#region Response Data

		internal ushort error;
		internal byte[] responseBytes;

		#endregion // Response Data

		#region Request / Response Serialization
		
		/// <summary>
		/// Writes the fields in a fixed order with fixed-size text fields. stationName must be
		/// non-null, because Encoding.ASCII.GetBytes throws on null, and non-ASCII characters
		/// become '?'.
		/// </summary>
		public void Write(IDataNodeWriter writer, ProfinetOnlineService etcService)
		{
			writer.Write(serviceVersion);
			writer.Write(moduleType);
			writer.Write(moduleInstance);
			writer.Write(options);
			writer.Write(mac);
			
			byte[] nameBytes = Encoding.ASCII.GetBytes(stationName);
			// Pads or truncates the name to 241 bytes and forces the last byte to 0, so at most
			// 240 characters survive. For example, a 10-character name gives 10 text bytes and 231
			// zeros, and one more zero byte follows.
			Array.Resize(ref nameBytes, 241);
			nameBytes[240] = 0;
			writer.Write(nameBytes);
			writer.Write((byte)0);
			writer.Write(vendorID);
			writer.Write(deviceID);
			writer.Write(instance);
			writer.Write((ushort)0);
			writer.Write(API);
			writer.Write(slot);
			writer.Write(subslot);
			writer.Write(Port);
			writer.Write(Func);
			writer.Write(BackupEnable);
			writer.Write((byte)0);

			// Each tag is written as exactly 32 bytes plus a zero byte. A null tag becomes 32
			// zeros, a shorter tag is zero-padded, and a longer one is cut, so a 40-character tag
			// keeps its first 32. The null replacement also changes the field itself.
			if (ApplicationSpecificTagIn == null) ApplicationSpecificTagIn = string.Empty;
			byte[] data = Encoding.ASCII.GetBytes(ApplicationSpecificTagIn);
			Array.Resize(ref data, 32);
			writer.Write(data);
			writer.Write((byte)0);
			
			if (LocationTagIn == null) LocationTagIn = string.Empty;
			byte[] data2 = Encoding.ASCII.GetBytes(LocationTagIn);
			Array.Resize(ref data2, 32);
			writer.Write(data2);
			writer.Write((byte)0);

			if (FunctionTagIn == null) FunctionTagIn = string.Empty;
			byte[] data3 = Encoding.ASCII.GetBytes(FunctionTagIn);
			Array.Resize(ref data3, 32);
			writer.Write(data3);
			writer.Write((byte)0);
		}
			
		/// <summary>
		/// Stores the whole response body unparsed and returns true.
		/// </summary>
		public bool Read(IServiceTagReader reader, ProfinetOnlineService etcService)
		{						
			responseBytes = reader.ReadBytes();
			return true;
		}

		#endregion // Request / Response Serialization
	}

	#endregion // IoLinkCommand Class Definition

	#region IoLinkCommandService Class Definition

	/// <summary>
	/// Sends one command and keeps its callback in a field until SendCommandFinished runs.
	/// </summary>
	internal class IoLinkCommandService
	{
		internal IoLinkCommandService(ProfinetServices service)
		{
			_service = service;
		}

		/// <summary>
		/// Returns true once the service accepts the request. With no primary project, it returns
		/// false without closing the service; if the request is rejected, the service is closed and
		/// false is returned. Exceptions close the service and are rethrown to the caller.
		/// </summary>
		internal bool SendCommand(IoLinkCommand cmd, SendIoLinkCommandCallback callback)
		{
			this.callback = callback;
			try
			{
				IProject project = APEnvironment.Engine.Projects.PrimaryProject;
				if (project != null)
				{			
					if(_service.SendIoLinkCommandService(cmd,new System.AsyncCallback(SendCommandFinished)))
						return true;
					else _service.CloseService();
				}
			}
			catch (System.Exception e)
			{
				_service.CloseService();
				throw e;
			}			
			return false;
		}

		/// <summary>
		/// Runs when the asynchronous request completes. The command object comes back through the
		/// service's state, and its error code and the response byte order form the result. The
		/// service is closed before the final callback, and if the result or its state is missing,
		/// no callback is made.
		/// </summary>
		public void SendCommandFinished(IAsyncResult result)
		{
			IoLinkCommand cmdResult = null;
			TargetByteOrder byteOrder = default(TargetByteOrder);

			if(result != null)
			{
				ProfinetOnlineService pservice = result.AsyncState as ProfinetOnlineService;
				if(pservice != null)
				{
					// An error result is passed on here, and no second result follows below.
					if(pservice.ServiceException != null)
					{
						IoLinkCommandResult errorResult=new IoLinkCommandResult();
						callback(errorResult);
					}									
					else
					{
						cmdResult = pservice.service as IoLinkCommand;
						cmdResult.error = pservice.Error;
						byteOrder = pservice.ResponseByteOrder;	
					}
				}			
			}
			
			if (_service != null)
				_service.CloseService();

			if(cmdResult != null)
			{
				IoLinkCommandResult finalResult = new IoLinkCommandResult(cmdResult,byteOrder);
				callback(finalResult);
			}						
		}

		#region Private Members

		SendIoLinkCommandCallback callback;
		private readonly ProfinetServices _service = new ProfinetServices();

		#endregion // Private Members
	}

	#endregion // IoLinkCommandService Class Definition

	internal class IoLinkIMDataDialogController
	{	
		/// <summary>
		/// The dialog uses IMDataDialogController's interface, and controllerGuid becomes the
		/// master for every request.
		/// </summary>
		internal IoLinkIMDataDialogController(int projectHandle, Guid controllerGuid, IMDataDialogController.IIMDataDialog dialog)
		{
			this.projectHandle = projectHandle;
			this.controllerGuid = controllerGuid;
			this.dialog = dialog;	
		}

		/// <summary>
		/// Builds a read command whose slot, subslot and API are chosen from the submodule, then
		/// the module, then the slave, as for record-data requests. Returns null when scanDevice or
		/// its scan info is null.
		/// </summary>
		IoLinkCommand CreateIoLinkCommand(IPNScanDevice scanDevice)
		{
			if (scanDevice != null)
			{
				PNScanSlave scanSlave = scanDevice.GetSlave();
				PNScanModule scanModule = scanDevice.GetModule();
				PNScanSubmodule scanSubmodule = scanDevice.GetSubmodule();				
				PNScanInfo scanInfo = scanSlave.scanInfo;	
				if (scanInfo != null)
				{												
					ushort slot = 0;
					ushort subslot = 0;
					uint api = 0;
					uint IPAddress = IPTool.ConvertIPBytes(scanInfo.IPAddress);

					if (scanSubmodule != null )
					{
						if (scanModule != null)
							slot = scanModule.slotIdent.slot;
						else if (scanSlave != null)
							slot = scanSlave.slotIdent.slot;
						subslot = scanSubmodule.subslotIdent.subslot;											
						api = scanSubmodule.subslotIdent.api;
					}
					else if (scanModule != null)
					{
						slot = scanModule.slotIdent.slot;
						if (scanModule.slotIdent.subslots.Count > 0)
						{
							subslot = scanModule.slotIdent.subslots[0].subslot;
							api = scanModule.slotIdent.subslots[0].api;
						}
					}
					else
					{
						slot = scanSlave.slotIdent.slot;
						if (scanSlave.slotIdent.subslots.Count > 0)
						{
							subslot = scanSlave.slotIdent.subslots[0].subslot;
							api = scanSlave.slotIdent.subslots[0].api;
						}
					}					
								
					IoLinkCommand cmd = new IoLinkCommand();
					cmd.serviceVersion = 1;
					cmd.moduleType = 0;
					cmd.moduleInstance = 0;					
					cmd.options = 1;
					
					cmd.stationName = scanInfo.StationName;
					cmd.vendorID = ((ushort)scanInfo.iVendorId);
					cmd.deviceID = ((ushort)scanInfo.iProductID);					
					if(scanInfo.hasDeviceInstance)
						cmd.instance = scanInfo.deviceInstance;
					else if (scanSlave.devdesc != null)
						cmd.instance = scanSlave.devdesc.instanceNr;
					
					cmd.API = api;
					cmd.slot = slot;
					cmd.subslot = subslot;
					// Port is the subslot's offset from the module's first subslot, cast to byte:
					// subslot 3 with first subslot 1 gives port 2. Without a submodule, the chosen
					// subslot is that first one, so the port is 0.
					if(scanModule != null && scanModule.slotIdent.subslots.Count > 0)
					{
						ushort port1subslot = scanModule.slotIdent.subslots[0].subslot;
						cmd.Port = (byte)(subslot - port1subslot);
					}		
			
					return cmd;
				}
			}
			return null;
		}

		/// <summary>
		/// Blocks in ShowDialog until the form closes. The read starts from the form's Load
		/// handler, so results are displayed into a form that already exists. form must be set
		/// before the first LockControls, because both lock methods use it, and it is cleared after
		/// disposal.
		/// </summary>
		internal void OpenDialog(IPNScanDevice scanDevice)
		{
			this.scanDevice = scanDevice;
			if (scanDevice != null)
			{				
				form = new IOLinkIdentDiagForm(this);
				LockControls();	
				form.Load += delegate(object sender, System.EventArgs e) { GetIMData(); };
				form.ShowDialog();				
				UnlockControls();
				form.Dispose();
				form = null;
			}
		}

		/// <summary>
		/// Locks the controls and sends the read; the result arrives in SendCommandFinished.
		/// </summary>
		internal void GetIMData()
		{			
			LockControls();						
			if (scanDevice != null)
			{
				IoLinkCommand cmd = CreateIoLinkCommand(scanDevice);
				try
				{
					SendCommand(cmd);
				}
				catch (System.Exception e)
				{
					APEnvironment.MessageService.Error(Strings.ErrorFailedSendingRequest + " \n" + e.Message,"IMData.ErrorRequestFailed");
					UnlockControls();
				}
			}
		}

		/// <summary>
		/// Both methods use form and dialog, so form must already be set, as OpenDialog ensures
		/// before its first call.
		/// </summary>
		void UnlockControls()
		{
			form.UnlockControls();
			dialog.UnlockControls();
		}

		void LockControls()
		{
			form.LockControls();
			dialog.LockControls();
		}

		void SendCommand(IoLinkCommand cmd)
		{						
			ProfinetServices service = new ProfinetServices();
			service.MasterGuid = this.controllerGuid;
			IoLinkCommandService cmdWriter = new IoLinkCommandService(service);
			
			try 
			{
				cmdWriter.SendCommand(cmd, new SendIoLinkCommandCallback(SendCommandFinished));
			} catch (System.Exception e) {				
				APEnvironment.MessageService.Error(Strings.ErrorFailedSendingRequest + " \n" + e.Message,"IMData.ErrorRequestFailed");
			}
		}

		/// <summary>
		/// Resets the cursor, then either reports the error or builds DialogIdentificationObjects
		/// from the profile IDs, function class IDs and identification objects and shows them in
		/// the form. The controls are unlocked in both cases.
		/// </summary>
		void SendCommandFinished(IoLinkCommandResult result)
		{	
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
			if (result.error)
			{
				APEnvironment.MessageService.Error(result.errorMessage,"ScanDialog.ErrorReadIMData");
				UnlockControls();		
			}
			else
			{
				DialogIdentificationObjects identObjects = new DialogIdentificationObjects(result.ProfileIDList, result.FunctionClassIDList, result.IdentificationObjects);

				form.DisplayObject(identObjects);

			}

			UnlockControls();
		}

		/// <summary>
		/// Reuses the read addressing and switches Func to 3 with BackupEnable 0. Each tag takes
		/// the edited value when flagged as updated and the current value otherwise, so all three
		/// tags are sent every time. Does nothing when no device is set.
		/// </summary>
		internal void SendWriteCommand(DialogIdentificationObjects identObjects)
		{
			if (scanDevice != null)
			{
				IoLinkCommand cmd = CreateIoLinkCommand(scanDevice);								
				cmd.Func = 0x03;
				cmd.BackupEnable = 0;
				if (identObjects.ApplicationSpecificTagUpdated)
				{
					cmd.ApplicationSpecificTagIn = identObjects.ApplicationSpecificTagIn;
				}
				else
				{
					cmd.ApplicationSpecificTagIn = identObjects.ApplicationSpecificTag;
				}
				
				if (identObjects.FunctionTagUpdated)
				{
					cmd.FunctionTagIn = identObjects.FunctionTagIn;
				}
				else
				{
					cmd.FunctionTagIn = identObjects.FunctionTag;
				}
				
				if (identObjects.LocationTagUpdated)
				{
					cmd.LocationTagIn = identObjects.LocationTagIn;
				}
				else
				{
					cmd.LocationTagIn = identObjects.LocationTag;
				}
				
				try
				{
					ProfinetServices service = new ProfinetServices();
					service.MasterGuid = this.controllerGuid;
					IoLinkCommandService cmdWriter = new IoLinkCommandService(service);

					try
					{
						cmdWriter.SendCommand(cmd, new SendIoLinkCommandCallback(SendWriteCommandFinished));
					}
					catch (System.Exception e)
					{
						APEnvironment.MessageService.Error(Strings.ErrorFailedSendingRequest + " \n" + e.Message,"IMData.ErrorRequestFailed");
						UnlockControls();
					}
				}
				catch (System.Exception e)
				{
					APEnvironment.MessageService.Error(Strings.ErrorFailedSendingRequest + " \n" + e.Message,"IMData.ErrorRequestFailed");
					UnlockControls();
				}
			}
		}

		/// <summary>
		/// Unlocks the controls first. On error the form stays open for another attempt; on
		/// success, closing the form returns control to OpenDialog, which then disposes it.
		/// </summary>
		void SendWriteCommandFinished(IoLinkCommandResult result)
		{
			UnlockControls();
			if (result.error)
			{
				APEnvironment.MessageService.Error(result.errorMessage,"ScanDialog.ErrorReadIMData");
				return;
			}
			form.Close();
		}

		#region Private Members

		private readonly int projectHandle;
		private Guid controllerGuid;		

		private readonly IMDataDialogController.IIMDataDialog dialog;
		/// <summary>
		/// Set only while OpenDialog runs; every lock, unlock and display call goes through it.
		/// </summary>
		private IOLinkIdentDiagForm form;
		/// <summary>
		/// Stored by OpenDialog so the read and the later write target the same device.
		/// </summary>
		private IPNScanDevice scanDevice;

		#endregion // Private Members
	}
}
