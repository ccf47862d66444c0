/*
 * Reads a scanned PROFINET device's I&M records one after another, shows them in a modal form and
 * writes back the records the user edited. GetIMData clears the cached records and starts with the
 * IM0 read. Each read completes in GetIMDataFinished, which parses the record, picks the next
 * supported index from IM0's support bits and reads again until none is left. After the form is
 * confirmed, WriteIMData builds one write command per edited record and hands the list to Process,
 * which sends them in order through ContinueProcessingCommands. The dialog's controls are locked
 * while this read and write chain runs.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.GsdmlDB;
using PELTELOR.ElreVia.ProfinetIO.IM;
using PELTELOR.ElreVia.ProfinetIO.Online;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;

namespace PELTELOR.ElreVia.ProfinetIO.Scan
{
	internal class IMDataDialogController
	{
		#region Interface Definition

		/// <summary>
		/// Lets the controller disable and re-enable the host dialog's controls around online
		/// requests; the IO-Link controller reuses the same interface.
		/// </summary>
		internal interface IIMDataDialog
		{
			void UnlockControls();
			void LockControls();
		}

		#endregion // Interface Definition

		#region Constructor / Destructor

		/// <summary>
		/// projectHandle and controllerGuid together select the PN configuration in GetPNConfig,
		/// and controllerGuid is the master for every read request.
		/// </summary>
		internal IMDataDialogController(int projectHandle, Guid controllerGuid, IIMDataDialog dialog)
		{
			this.projectHandle = projectHandle;
			this.controllerGuid = controllerGuid;
			this.dialog = dialog;
		}

		#endregion // Constructor / Destructor

		#region Internal Access Functions

		/// <summary>
		/// Looks the configuration up on each call instead of caching it; the write path takes its
		/// master GUID from the result.
		/// </summary>
		internal PNIOConfig GetPNConfig()
		{
			return APEnvironment.ConfigController.FindPNConfigByDevice(projectHandle,controllerGuid);
		}

		#endregion // Internal Access Functions

		#region Private Access Functions
		
		void UnlockControls()
		{
			dialog.UnlockControls();
		}

		void LockControls()
		{
			dialog.LockControls();
		}

		#endregion // Private Functions

		#region Internal Functions

		/// <summary>
		/// Clears all four cached records first, so an IM1 to IM3 from an earlier device cannot
		/// reach the form when the new device does not support them. Only a failure to send the
		/// request is caught here; read errors arrive later in GetIMDataFinished.
		/// </summary>
		internal void GetIMData(IPNScanDevice scanDevice)
		{
			LockControls();
			im0 = null;
			im1 = null;
			im2 = null;
			im3 = null;
			if (scanDevice != null)
			{
				try
				{
					// The callback captures scanDevice, so the follow-up reads and the final write
					// target the same device.
					ReadRecordData(scanDevice, IM0Index, delegate(RecordDataReadResult readResult) { this.GetIMDataFinished(readResult, scanDevice); });
				}
				catch (Exception e)
				{
					APEnvironment.MessageService.Error(Strings.ErrorFailedSendingRequest + " \n" + e.Message,"IMData.ErrorRequestFailed");
					UnlockControls();
				}
			}
		}

		/// <summary>
		/// Resolves the record address from the scanned device and sends an asynchronous read. An
		/// unreachable device or missing ident data is reported through the callback as a failed
		/// result, not as an exception, so callers handle both cases the same way.
		/// </summary>
		void ReadRecordData(IPNScanDevice scanDevice, ushort index, RecordDataReadCallback callback)
		{
			if (scanDevice != null)
			{
				PNScanSlave scanSlave = scanDevice.GetSlave();
				PNScanModule scanModule = scanDevice.GetModule();
				PNScanSubmodule scanSubmodule = scanDevice.GetSubmodule();						
				PNScanInfo scanInfo = scanSlave.scanInfo;		
				if (scanInfo != null)
				{			
					PNIOConfig pnConfig = GetPNConfig();		
					// An all-zero address converts to 0, so a device with no assigned IP is
					// rejected before any request is built.
					if (IPTool.ConvertIPBytes(scanInfo.IPAddress) == 0)
					{
						RecordDataReadResult noIPResult = RecordDataReadResult.CreateFailed(Strings.ScanValidIPRequired);
						callback(noIPResult);
						return;
					}

					if (scanSlave.slotIdent == null)
					{
						string message = "Unable to read data: ";
						// The controller wording is chosen when the low two bits of deviceRole
						// equal 2; for example, role 6 gives 6 & 3 = 2.
						bool isControllerService = (scanInfo.deviceRole & 3) == 2;
						if (isControllerService)
							message += "\nDevice is PNIO Controller !";
						else message += "\nNo Ident-Data !";
						RecordDataReadResult noSlotResult = RecordDataReadResult.CreateFailed(message);
						callback(noSlotResult);
						return;		
					}

					RecordDataReadCommand cmd = new RecordDataReadCommand();										
					uint api = 0;
					ushort slot = 0;
					ushort subslot = 0;

					// An explicit submodule supplies its own subslot and API, taking the slot from
					// its module or else from the slave. Without one, the first subslot of the
					// module is used, then the first subslot of the slave. With an empty subslot
					// list, subslot and API stay 0.
					if (scanSubmodule != null)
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

					cmd.API = api;
					cmd.Slot = slot;
					cmd.Subslot = subslot;
					cmd.Index = index;

					// The casts keep only the low 16 bits of the scanned IDs.
					cmd.DeviceID = (ushort)scanInfo.iProductID;
					cmd.VendorID = (ushort)scanInfo.iVendorId;
					// The instance comes from the device description, then from an instance
					// learned earlier, and otherwise defaults to 1 with retry set.
					// GetIMDataFinished stores the instance after a successful read, so later
					// requests no longer need the retry.
					cmd.InstanceID = 1;
					if (scanSlave.devdesc != null)
						cmd.InstanceID = scanSlave.devdesc.instanceNr;
					else if (scanInfo.hasDeviceInstance)
						cmd.InstanceID = scanInfo.deviceInstance;
					else cmd.retry = true;
                
					ProfinetServices service = new ProfinetServices();
					service.MasterGuid = this.controllerGuid;			
					service.SlaveAddress = IPTool.ConvertIPBytes(scanInfo.IPAddress);			
					RecordDataReadService cmdReader = new RecordDataReadService(service);
					cmdReader.ReadRecordData(cmd, callback);
				}
			}
		}

		/// <summary>
		/// Builds a write request for one record but does not send it. The record is addressed as
		/// in ReadRecordData, and the request also carries the station name and IP settings. Unlike
		/// the read path, a known scanned instance wins over the device description, and API stays
		/// 0. Returns null when scanDevice or its scan info is null, and data must be non-null
		/// because its length is taken.
		/// </summary>
		RecordDataCmdExt CreateWriteCommand(IPNScanDevice scanDevice, ushort index, byte[] data)
		{
			if (scanDevice != null)
			{
				PNScanSlave scanSlave = scanDevice.GetSlave();
				PNScanModule scanModule = scanDevice.GetModule();
				PNScanSubmodule scanSubmodule = scanDevice.GetSubmodule();				
				PNScanInfo scanInfo = scanSlave.scanInfo;		
				if (scanInfo != null)
				{	
					uint api;
					ushort slot = 0;
					ushort subslot = 0;
					uint IPAddress = IPTool.ConvertIPBytes(scanInfo.IPAddress);
					api = 0;

					if (scanSubmodule != null)
					{
						if (scanModule != null)
							slot = scanModule.slotIdent.slot;
						else if (scanSlave != null)
							slot = scanSlave.slotIdent.slot;
						subslot = scanSubmodule.subslotIdent.subslot;
					}
					else if (scanModule != null)
					{
						slot = scanModule.slotIdent.slot;
						if (scanModule.slotIdent.subslots.Count > 0)
						{
							subslot = scanModule.slotIdent.subslots[0].subslot;
						}
					}
					else
					{
						slot = scanSlave.slotIdent.slot;
						if (scanSlave.slotIdent.subslots.Count > 0)
						{
							subslot = scanSlave.slotIdent.subslots[0].subslot;
						}
					}

					RecordDataCmdExt cmd = new RecordDataCmdExt();
					// options starts at 1 here; WriteIMData recomputes it once the whole command
					// list is known.
					cmd.serviceVersion = 1;
					cmd.options = 1;

					cmd.stationName = scanInfo.StationName;
					cmd.vendorID = ((ushort)scanInfo.iVendorId);
					cmd.deviceID = ((ushort)scanInfo.iProductID);
					if(scanInfo.hasDeviceInstance)
						cmd.instance = scanInfo.deviceInstance;
					else if (scanSlave.devdesc != null)
						cmd.instance = scanSlave.devdesc.instanceNr;
					cmd.ipAddress = scanInfo.IPAddress;
					cmd.subnet = scanInfo.SubnetMask;
					if(scanInfo.DefaultGateway != null)
						cmd.gateway = scanInfo.DefaultGateway;
                
					cmd.API = api;
					cmd.slot = slot;
					cmd.subslot = subslot;
					cmd.index = index;
					cmd.dataLength = (uint)data.Length;
					cmd.RecordData = data;
					return cmd;
				}
			}
			return null;
		}

		#endregion // Internal Functions

		#region System Function Call Callback

		/// <summary>
		/// Handles the completion of every read in the chain; the record index in result.cmd tells
		/// which of the four records the data belongs to. A read error or unparsable data shows a
		/// message, unlocks the controls and ends the chain.
		/// </summary>
		public void GetIMDataFinished(RecordDataReadResult result, IPNScanDevice scanDevice)
		{
			if (result.error)
			{
				APEnvironment.MessageService.Error(result.errorMessage,"ScanDialog.ErrorReadIMData");
				UnlockControls();
				return;
			}

			RecordDataReadResponseHeader responseHeader= result.header;

			try
			{
				switch (result.cmd.Index)
				{
					case IM0Index:
						im0 = IM0.Read(result.recordData);
						break;
					case IM1Index:
						im1 = IM1.Read(result.recordData);
						break;			
					case IM2Index:
						im2 = IM2.Read(result.recordData);
						break;
					case IM3Index:
						im3 = IM3.Read(result.recordData);
						break;								
				}
			}
			catch (System.Exception)
			{
				APEnvironment.MessageService.Error(String.Format(Strings.ErrorInvalidRecordData,responseHeader.Slot,responseHeader.SubSlot),"ScanDialog.ErrorInvalidIMData");
				UnlockControls();
				return;
			}

			PNScanSlave scanSlave = scanDevice.GetSlave();
			if (scanSlave != null)
			{
				PNScanInfo scanInfo = scanSlave.scanInfo;
				// Stores the instance that the successful read used, so ReadRecordData and
				// CreateWriteCommand use it from then on.
				if (scanInfo != null && !scanInfo.hasDeviceInstance)
				{
					scanInfo.hasDeviceInstance = true;
					scanInfo.deviceInstance = result.cmd.InstanceID;
				}
			}

			if (im0!=null)
			{
				ushort currentIndex = result.cmd.Index;			
				// Bits 1 to 3 of IM_Supported mark IM1 to IM3. The list is ascending, so Find
				// yields the next supported index after the one just read, or 0 when none is left.
				// Example: IM_Supported 0x000A gives AFF1 and AFF3, so AFF1 is read after AFF0,
				// then AFF3; after AFF3, Find returns 0 and the form opens.
				bool im1Support = (im0.IM_Supported & 0x0002) > 0;
				bool im2Support = (im0.IM_Supported & 0x0004) > 0;
				bool im3Support = (im0.IM_Supported & 0x0008) > 0;
				List<ushort> readIndexes = new List<ushort>();
				if (im1Support) readIndexes.Add(IM1Index);
				if (im2Support) readIndexes.Add(IM2Index);
				if (im3Support) readIndexes.Add(IM3Index);
				ushort nextIndex = readIndexes.Find(delegate(ushort i) { return i > currentIndex; });
				// A Find result of 0 never exceeds IM0Index, so it ends the read chain.
				if (nextIndex > IM0Index)
				{
					ReadRecordData(scanDevice,nextIndex,delegate(RecordDataReadResult readResult) {this.GetIMDataFinished(readResult,scanDevice);});								
				}
				else
				{					
					// Records that were not supported remain null and are passed to the adapter as
					// they are.
					IM0Wrapper im0Wrapper = new IM0Wrapper(im0);
					IMWriteableAdapter imWrapper = new IMWriteableAdapter(im1,im2,im3);
				
					PNScanSlave scanSlave2 = scanDevice.GetSlave();

					IMForm form = new IMForm();
					// Slot and subslot come from the header of the last completed read.
					form.Text = "I&M Data: " + scanSlave2.scanInfo.StationName + string.Format(" [{0}, {1}]", responseHeader.Slot, responseHeader.SubSlot);
					form.DisplayObject(im0Wrapper, imWrapper);
					if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
					{
						try
						{
							WriteIMData(scanDevice,imWrapper);
							// Returns without unlocking when commands were queued, because the
							// write sequence unlocks once its last command completes.
							if (commandQueue.Count > 0)
								return;
						}
						catch (System.Exception e)
						{
							APEnvironment.MessageService.Error(Strings.ErrorFailedSendingRequest + " \n" + e.Message, "IMData.ErrorRequestFailed");
							UnlockControls();
						}
					}
				}
			}
			UnlockControls();
		}

		/// <summary>
		/// Only records flagged as updated become commands, in the order IM1, IM2, IM3. When
		/// nothing was edited, Process receives an empty list and the caller unlocks the controls.
		/// </summary>
		private void WriteIMData(IPNScanDevice scanDevice, IMWriteableAdapter imWritable)
		{
			List<RecordDataCmdExt> commands = new List<RecordDataCmdExt>();

			if (imWritable.IM1_Updated)
			{
				byte[] data1 = IM1.Write(imWritable.Function,imWritable.Location);
				RecordDataCmdExt cmd1 = CreateWriteCommand(scanDevice,IM1Index,data1);			
				commands.Add(cmd1);
			}
			if (imWritable.IM2_Updated)
			{
				byte[] data2 = IM2.Write(imWritable.Date);
				RecordDataCmdExt cmd2 = CreateWriteCommand(scanDevice,IM2Index,data2);				
				commands.Add(cmd2);
			}
			if (imWritable.IM3_Updated)
			{
				byte[] data3 = IM3.Write(imWritable.Description);
				RecordDataCmdExt cmd3 = CreateWriteCommand(scanDevice,IM3Index,data3);				
				commands.Add(cmd3);
			}
			// Every command except the last gets options 3, and the last keeps 1. Three writes
			// therefore carry 3, 3, 1, and a single write carries 1.
			foreach (RecordDataCmdExt cmd in commands)
			{
				cmd.options = 1;
				if (cmd != commands[commands.Count - 1])
				{
					cmd.options += 2;
				}
			}
			Process(commands);				
		}
	
		#endregion // System Function Call Callback
	
		/// <summary>
		/// Resets the shared queue state before sending; GetIMDataFinished checks
		/// commandQueue.Count to decide whether the write sequence will unlock the controls itself.
		/// </summary>
		void Process(List<RecordDataCmdExt> commands) 
		{
			commandQueueIndex = 0;
			commandQueue = commands;             
			commandResponses.Clear();
			if (commands.Count > 0)			
			{
				LockControls();
				ContinueProcessingCommands();
			}
		}

		/// <summary>
		/// Sends the next queued command and is called again from that command's completion
		/// callback. At most one write is outstanding at a time, and the first failure stops the
		/// remaining writes. Past the end of the queue, the sequence finishes.
		/// </summary>
		void ContinueProcessingCommands() 
		{
			if(commandQueueIndex < commandQueue.Count) 
			{                
				RecordDataCmdExt command = commandQueue[commandQueueIndex++]; 
				ProfinetServices service = new ProfinetServices();
				PNIOConfig pnConfig = GetPNConfig();
				// The master GUID comes from the looked-up configuration rather than directly from
				// controllerGuid.
				service.MasterGuid = pnConfig.guid;
				service.SlaveAddress = IPTool.ConvertIPBytes(command.ipAddress);							
				RecordDataServiceExt cmdWriter = new RecordDataServiceExt(service);                
				try 
				{
					cmdWriter.WriteRecordData(command, delegate(RecordDataCommandResult result) 
					{                    
						// Every response is collected, including a failed one that stops the
						// sequence.
						commandResponses.Add(result);
						if (result.error) {
							string message = String.Format("{0}:\n{1}", result.ErrorSourceDesc, result.errorMessage);
							APEnvironment.MessageService.Error(message,"IMData.ErrorRequestFailed");
							FinishProcessingCommands();
						} 
						else 
							ContinueProcessingCommands();						
					});
				} 
				catch (System.Exception e) 
				{
					APEnvironment.MessageService.Error(Strings.ErrorFailedSendingRequest + " \n" + e.Message,"IMData.ErrorRequestFailed");
					FinishProcessingCommands();
				}
			} 
			else 
				FinishProcessingCommands();            
		}
		
		void FinishProcessingCommands() 
		{	
			UnlockControls();
		}

		#region Private Members

		/// <summary>
		/// Record indexes of IM0 to IM3. The support check and the Find ordering rely on these
		/// being ascending.
		/// </summary>
		private const ushort IM0Index = 0xAFF0;
		private const ushort IM1Index = 0xAFF1;
		private const ushort IM2Index = 0xAFF2;
		private const ushort IM3Index = 0xAFF3;

		private readonly int projectHandle;
		private Guid controllerGuid;

		private readonly IIMDataDialog dialog;

		private IM0 im0;
		private IM1 im1;
		private IM2 im2;
		private IM3 im3;

		/// <summary>
		/// Write-sequence state shared between Process and the asynchronous callbacks;
		/// commandQueueIndex points at the next command to send.
		/// </summary>
		List<RecordDataCmdExt> commandQueue = new List<RecordDataCmdExt>();
		int commandQueueIndex = 0;
		List<RecordDataCommandResult> commandResponses = new List<RecordDataCommandResult>();

		#endregion // Private Members
	}
}
