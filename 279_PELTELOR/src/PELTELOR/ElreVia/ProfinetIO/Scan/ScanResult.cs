/*
 * Turns the results of a PROFINET device scan into a flat list of scanner items for the scan
 * dialog, and maps each item back to the scanned object behind it. Init must run first: it stores
 * the factory and builds one scan info per connector. CreateScannerItems then walks each slave's
 * direct submodules, modules and module submodules, reads IO-Link port status where it applies,
 * and gives every object one running index. That index is the key in scanDevices and is also
 * written into each item's reference parameter, so FindDevice and FindMatchingDevdescs can resolve
 * a selected item. The static helpers build ident texts and module lookup maps from the device
 * repository.
 */
namespace PELTELOR.ElreVia.ProfinetIO.Scan
{
	#region Using directives
	
using System;
using System.Net;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceEditor.Connector;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using PELTELOR.ElreVia.ProfinetIO.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Modularity;
using PELTELOR.ElreVia.ProfinetIO.GsdmlDB;
using PELTELOR.ElreVia.ProfinetErrorHandling;
using PELTELOR.ElreVia.ProfinetIO.Diagnostics;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using PELTELOR.ElreVia.ProfinetIO.IOLink;
using System.Collections;
	
	#endregion
	
	internal class ScanResult
	{
		/// <summary>
		/// Set by Init and used by every item builder and by CreateScannerItems, so none of them
		/// work before Init has run.
		/// </summary>
		private DevicePNIOScanFactory factory;
		
		private List<PNScanInfo> scannedSlaves = new List<PNScanInfo>();
		internal List<PNScanInfo> ScannedSlaves
		{
			get { return scannedSlaves; }
			set { scannedSlaves = value; }
		}
		
		/// <summary>
		/// Running scan index mapped to the slave, module, submodule, empty slot or IO-Link device
		/// at that position. CreateScannerItems rebuilds it, and the FindDevice overloads read it.
		/// </summary>
		private Dictionary<int, IPNScanDevice> scanDevices = new Dictionary<int, IPNScanDevice>();
		
		private List<PNScanSlave> scanSlaves = new List<PNScanSlave>();
		
		
		/// <summary>
		/// Replaces ScannedSlaves with a new list, so scan infos from earlier scans are dropped.
		/// scanIndex follows connector order: three connectors get 0, 1 and 2.
		/// </summary>
		internal void Init(DevicePNIOScanFactory factory, List<IScanConnector> connectors)
		{
			this.factory = factory;
			ScannedSlaves = new List<PNScanInfo>();
			
			int deviceNr = 0;
			foreach (IScanConnector connector in connectors)
			{
				PNScanInfo scanInfo = Online.DeviceScanner.GetScanInfo(connector);
				scanInfo.scanIndex = deviceNr++;
				ScannedSlaves.Add(scanInfo);
			}
		}

		/// <summary>
		/// Index trace for one slave with one direct submodule and one module that has one
		/// submodule: slave 0, direct submodule 1, module 2, module submodule 3. If an IO-Link read
		/// on that submodule succeeds, its device gets 4. A slave with no device description or no
		/// slotIdent adds only its own item, and its children get no index.
		/// </summary>
		internal List<ScannerDeviceItem> CreateScannerItems(IList<IScannedDevice> scannedDevices)
		{
			ProfinetServices services = factory.menuController.ProfinetServices;
			this.scanSlaves = ScanDevice.CreateScanDevices(ScannedSlaves, services, scannedDevices);
			
			// A fresh map, so indices from an earlier call never stay mixed with the new ones.
			scanDevices = new Dictionary<int, IPNScanDevice>();
			
			int slaveIndex = 0;
			List<ScannerDeviceItem> scannerItems = new List<ScannerDeviceItem>();
			foreach (PNScanSlave slave in scanSlaves)
			{
				scanDevices[slaveIndex] = slave;
				ScannerDeviceItem slaveItem = CreateSlaveScannerItem(slave.scanInfo, slaveIndex++);
				scannerItems.Add(slaveItem);
				
				IDeviceDescription slaveDevdesc = slave.scanInfo.Devdesc;
				
				if (slaveDevdesc != null && slave.slotIdent != null)
				{
					// Slot and subslot numbers count empty positions as well, so the third entry
					// is numbered 3 even when the second is empty.
					int subslot = 1;
					foreach (PNScanSubmodule submodule in slave.submodules)
					{
						scanDevices[slaveIndex] = submodule;
						// Empty positions still take an index and get a bare item with type 0 and
						// no device type, so the numbering of the entries after them is kept.
						if (submodule is PNScanEmptySubslot)
						{
							ScannerDeviceItem emptyItem = new ScannerDeviceItem();
							emptyItem.iDeviceType = 0;
							emptyItem.DeviceType = string.Empty;
							emptyItem.iSlotnumber = subslot++;
							
							DeviceScanAdditionalParameters scandevRefParam = factory.CreateScanItemRefParam();
							scandevRefParam.stValue = slaveIndex.ToString();
							emptyItem.AdditionalParams.Add(scandevRefParam);
							
							scannerItems.Add(emptyItem);
							slaveIndex++;
						}
						else
						{
							ScannerDeviceItem submoduleItem = CreateSubmoduleScannerItem(submodule, slave.scanInfo, subslot++, slaveIndex++);
							scannerItems.Add(submoduleItem);
						}
					}

					int slot = 1;
					foreach (PNScanModule module in slave.modules)
					{
						scanDevices[slaveIndex] = module;
						if (module is PNScanEmptySlot)
						{
							ScannerDeviceItem emptyItem = new ScannerDeviceItem();
							emptyItem.iDeviceType = 0;
							emptyItem.DeviceType = string.Empty;
							emptyItem.iSlotnumber = slot++;
							
							DeviceScanAdditionalParameters scandevRefParam = factory.CreateScanItemRefParam();
							scandevRefParam.stValue = slaveIndex.ToString();
							emptyItem.AdditionalParams.Add(scandevRefParam);
							
							scannerItems.Add(emptyItem);
							slaveIndex++;
						}
						else
						{
							ScannerDeviceItem moduleItem = CreateModuleScannerItem(module, slave.scanInfo, slot++, slaveIndex++);
							scannerItems.Add(moduleItem);
						}
						
						// Subslot numbering starts again at 1 for each module's submodules.
						subslot = 1;
						foreach (PNScanSubmodule submodule in module.submodules)
						{
							scanDevices[slaveIndex] = submodule;
							if (submodule is PNScanEmptySubslot)
							{
								ScannerDeviceItem emptyItem = new ScannerDeviceItem();
								emptyItem.iDeviceType = 0;
								emptyItem.DeviceType = string.Empty;
								emptyItem.iSlotnumber = subslot++;
								
								DeviceScanAdditionalParameters scandevRefParam = factory.CreateScanItemRefParam();
								scandevRefParam.stValue = slaveIndex.ToString();
								emptyItem.AdditionalParams.Add(scandevRefParam);
								
								scannerItems.Add(emptyItem);
								slaveIndex++;
								continue;
							}

							ScannerDeviceItem submoduleItem = CreateSubmoduleScannerItem(submodule, slave.scanInfo, subslot++, slaveIndex++);
							scannerItems.Add(submoduleItem);
							
							// read iolink portstatus record of module
							if (submodule.subslotIdent.api == IOLinkConstants.IOL_Profile)
							{
								RecordDataReadCommand command = new RecordDataReadCommand();
								command.API = IOLinkConstants.IOL_Profile;
								command.Slot = module.slotIdent.slot;
								command.Subslot = 1; // module access point (subslot 1)
								// The port is the subslot minus one. Subslot 1 gives port 0 and is
								// not read; subslot 3 gives port 2, so the record index below is
								// 0xB202.
								ushort port = (ushort)(submodule.subslotIdent.subslot - 1); // submodule access point  (subslot 2,3 ...)
								if (port > 0 && port <= 255) // IO-Link
								{
									command.Index = (ushort)(0xB200 + port);
									
									PNScanInfo scanInfo = slave.scanInfo;
									command.DeviceID = (ushort)scanInfo.iProductID;
									command.VendorID = (ushort)scanInfo.iVendorId;
									command.InstanceID = scanInfo.deviceInstance;
									
									RecordDataReadService recordService = new RecordDataReadService(services);
									
									// The shared services object is pointed at this slave's IP
									// before the read, so the read goes to the right device.
									uint slaveAddr = IPTool.ConvertIPBytes(scanInfo.IPAddress);
									services.SlaveAddress = slaveAddr;
									
									// The flags are reset before the read starts, so a callback
									// that runs at once still clears _readingIOL and no result
									// from an earlier port is used.
									_readingIOL = true;
									_readIOLResult = null;
									recordService.ReadRecordData(command, ReadIOLinkCallback);
									
									// Waits for ReadIOLinkCallback by pumping window messages. The
									// loop only ends once the callback has set _readingIOL to
									// false.
									while (_readingIOL)
									{
										System.Windows.Forms.Application.DoEvents();
									}
									
									if (_readIOLResult != null && !_readIOLResult.error)
									{
										IOLinkPortStatusRecord portStatus = IOLinkData.ReadPortStatusRecord(_readIOLResult.recordData.Bytes);
										
										PNScanIOLinkDevice scanIOLink = new PNScanIOLinkDevice();
										scanIOLink.parent = submodule; // IO-Link inside submodule
										scanIOLink.status = portStatus;
										// The IO-Link device takes the index after its parent
										// submodule and is also linked from that submodule through
										// scanIOL.
										scanDevices[slaveIndex] = scanIOLink;
										submodule.scanIOL = scanIOLink;
										
										ScannerDeviceItem iolItem = CreateIOLDeviceScannerItem(portStatus, slaveIndex++);
										scannerItems.Add(iolItem);
									}
								}
							}
						}
					}
				}
			}
			
			return scannerItems;
		}
		
		/// <summary>
		/// Hand-off between the IO-Link read in CreateScannerItems and ReadIOLinkCallback. Only one
		/// read uses these fields at a time, because CreateScannerItems waits for each read to
		/// finish.
		/// </summary>
		bool _readingIOL;
		RecordDataReadResult _readIOLResult;
		
		/// <summary>
		/// Stores the result for CreateScannerItems to check and then clears _readingIOL even if
		/// storing fails, because the wait loop does not end any other way.
		/// </summary>
		void ReadIOLinkCallback(RecordDataReadResult cmd)
		{
			try
			{
				_readIOLResult = cmd;
				if (!cmd.error && cmd.recordData != null)
				{
					int length = cmd.recordData.Bytes.Length;
				}
				
			}
			catch
			{
				
			}
			_readingIOL = false;
		}
		
		/// <summary>
		/// The device type is the first matching module ID, or empty if none matches. Station name,
		/// IP and subnet mask are added as non-editable parameters. The last parameter holds
		/// deviceNr, the key back into scanDevices.
		/// </summary>
		private ScannerDeviceItem CreateModuleScannerItem(PNScanModule module, PNScanInfo device, int childIndex, int deviceNr)
		{
			ScannerDeviceItem scannerItem = new ScannerDeviceItem();
			scannerItem.iDeviceType = (int)IprotDevTypes.ProfinetModule;
			scannerItem.iVendorId = device.iVendorId;
			scannerItem.iProductID = device.iProductID;
			scannerItem.iRevision = device.iRevision;
			scannerItem.DeviceType = string.Empty;
			if (module.matchingModules.Count > 0)
			{
				scannerItem.DeviceType = module.matchingModules[0].moduleID; // out: selected devdesc
			}
			scannerItem.iSlotnumber = childIndex;
			scannerItem.AdditionalParams = new List<DeviceScanAdditionalParameters>();
			
			DeviceScanAdditionalParameters parameter;

			parameter = factory.CreateStationNameParam();
			parameter.bEditable = false;
			scannerItem.AdditionalParams.Add(parameter);
			
			DeviceScanAdditionalParameters identParam;
			
			identParam = factory.CreateIdentNumberParam();
			identParam.stValue = FormatUtil.CreateIdentNr(module.slotIdent.moduleIdentNr);
			scannerItem.AdditionalParams.Add(identParam);
			
			parameter = factory.CreateMacParam();
			scannerItem.AdditionalParams.Add(parameter);

			parameter = factory.CreateIPParam();
			parameter.bEditable = false;
			scannerItem.AdditionalParams.Add(parameter);

			parameter = factory.CreateSubnetMaskParam();
			parameter.bEditable = false;
			scannerItem.AdditionalParams.Add(parameter);
			
			parameter = factory.CreateScanItemRefParam();
			parameter.stValue = deviceNr.ToString();
			scannerItem.AdditionalParams.Add(parameter);

			return scannerItem;
		}
		
		/// <summary>
		/// Built the same way as module items, but with the submodule ident number and the first
		/// matching submodule ID.
		/// </summary>
		private ScannerDeviceItem CreateSubmoduleScannerItem(PNScanSubmodule submodule, PNScanInfo device, int childIndex, int deviceNr)
		{
			ScannerDeviceItem scannerItem = new ScannerDeviceItem();
			scannerItem.iDeviceType = (int)IprotDevTypes.ProfinetSubModule;
			scannerItem.iVendorId = device.iVendorId;
			scannerItem.iProductID = device.iProductID;
			scannerItem.iRevision = device.iRevision;
			scannerItem.DeviceType = string.Empty;
			if (submodule.matchingSubmodules.Count > 0)
			{
				scannerItem.DeviceType = submodule.matchingSubmodules[0].submoduleID; // out: selected devdesc
			}
			scannerItem.iSlotnumber = childIndex;
			scannerItem.AdditionalParams = new List<DeviceScanAdditionalParameters>();
			
			DeviceScanAdditionalParameters parameter;

			parameter = factory.CreateStationNameParam();
			parameter.bEditable = false;
			scannerItem.AdditionalParams.Add(parameter);

			DeviceScanAdditionalParameters identParam;
			
			identParam = factory.CreateIdentNumberParam();
			identParam.stValue = FormatUtil.CreateIdentNr(submodule.subslotIdent.submoduleIdentNr);
			scannerItem.AdditionalParams.Add(identParam);
			
			parameter = factory.CreateMacParam();
			scannerItem.AdditionalParams.Add(parameter);

			parameter = factory.CreateIPParam();
			parameter.bEditable = false;
			scannerItem.AdditionalParams.Add(parameter);

			parameter = factory.CreateSubnetMaskParam();
			parameter.bEditable = false;
			scannerItem.AdditionalParams.Add(parameter);
			
			parameter = factory.CreateScanItemRefParam();
			parameter.stValue = deviceNr.ToString();
			scannerItem.AdditionalParams.Add(parameter);
			
			return scannerItem;
		}
		
		/// <summary>
		/// Vendor and device IDs come from the port status record. The device type is the vendor ID
		/// as 4 hex digits followed by the device ID as 6: vendor 0x12 and device 0x345 give
		/// "0012000345". The slot number is always 0 and the ident parameter is empty.
		/// </summary>
		private ScannerDeviceItem CreateIOLDeviceScannerItem(IOLinkPortStatusRecord statusRecord, int deviceNr)
		{
			ScannerDeviceItem scannerItem = new ScannerDeviceItem();
			scannerItem.iDeviceType = (int)IprotDevTypes.IOLINK;
			
			uint vendor = statusRecord.PortStatus.VendorID;
			uint device = statusRecord.PortStatus.DeviceID;
			uint revision = statusRecord.PortStatus.RevisionID;
			
			scannerItem.iVendorId = (int)vendor;
			scannerItem.iProductID = (int)device;
			scannerItem.iRevision = (int)revision;
			scannerItem.DeviceType = string.Format("{0:x4}{1:x6}", vendor, device);
			scannerItem.iSlotnumber = 0;
			scannerItem.AdditionalParams = new List<DeviceScanAdditionalParameters>();
			
			DeviceScanAdditionalParameters parameter;

			parameter = factory.CreateStationNameParam();
			parameter.bEditable = false;
			scannerItem.AdditionalParams.Add(parameter);

			DeviceScanAdditionalParameters identParam;
			
			identParam = factory.CreateIdentNumberParam();
			identParam.stValue = string.Empty;
			scannerItem.AdditionalParams.Add(identParam);
			
			parameter = factory.CreateMacParam();
			scannerItem.AdditionalParams.Add(parameter);

			parameter = factory.CreateIPParam();
			parameter.bEditable = false;
			scannerItem.AdditionalParams.Add(parameter);

			parameter = factory.CreateSubnetMaskParam();
			parameter.bEditable = false;
			scannerItem.AdditionalParams.Add(parameter);
			
			parameter = factory.CreateScanItemRefParam();
			parameter.stValue = deviceNr.ToString();
			scannerItem.AdditionalParams.Add(parameter);
			
			return scannerItem;
		}
		
		/// <summary>
		/// Linear search that returns the first parameter with the given ID, or null if none has
		/// it.
		/// </summary>
		internal DeviceScanAdditionalParameters FindAdditionalParam(List<DeviceScanAdditionalParameters> paramlist, long paramID)
		{
			foreach (DeviceScanAdditionalParameters param in paramlist)
			{
				if (param.lParameterID == paramID)
					return param;
			}
			return null;
		}
		
		/// <summary>
		/// Reads the parameter with ID 21 from the item and resolves its text as a scan index
		/// through the overload below.
		/// </summary>
		internal IPNScanDevice FindDevice(ScannerDeviceItem item)
		{
			DeviceScanAdditionalParameters itemRefParam = FindAdditionalParam(item.AdditionalParams, 21L);
			return FindDevice(itemRefParam);
		}
		
		/// <summary>
		/// The bound check is against the count of scanDevices. It works because CreateScannerItems
		/// fills the keys in a row from 0.
		/// </summary>
		internal IPNScanDevice FindDevice(int scanIndex)
		{
			if (scanIndex < scanDevices.Count)
			{
				IPNScanDevice scanDevice = scanDevices[scanIndex];
				return scanDevice;
			}
			
			return null;
		}
		
		/// <summary>
		/// Returns null when the parameter is missing or its text does not parse as an integer.
		/// Otherwise the parsed value is used as a key into scanDevices.
		/// </summary>
		internal IPNScanDevice FindDevice(DeviceScanAdditionalParameters itemRefParam)
		{
			if (itemRefParam != null)
			{
				int ref_scanindex = -1;
				if (int.TryParse(itemRefParam.stValue, out ref_scanindex) && ref_scanindex < scanDevices.Count)
				{
					IPNScanDevice scanDevice = scanDevices[ref_scanindex];
					return scanDevice;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Looks the device up through the item's reference parameter.
		/// </summary>
		public List<IDeviceDescription> FindMatchingDevdescs(int scanIndex, ScannerDeviceItem scannerItem)
		{
			IPNScanDevice scanDevice = FindDevice(scannerItem);
			return FindMatchingDevdescs(scanDevice);
		}
		
		internal List<IDeviceDescription> FindMatchingDevdescs(DeviceScanAdditionalParameters itemRefParam)
		{
			IPNScanDevice scanDevice = FindDevice(itemRefParam);
			return FindMatchingDevdescs(scanDevice);
		}
		
		/// <summary>
		/// Returns an empty list for slaves, IO-Link devices, null input and any slave without a
		/// device description. Matching entries are kept only if their ID is present in the slave's
		/// moduleDevdescs. Their order follows matchingModules or matchingSubmodules.
		/// </summary>
		static List<IDeviceDescription> FindMatchingDevdescs(IPNScanDevice scanDevice)
		{
			List<IDeviceDescription> devdescs = new List<IDeviceDescription>();

			if (scanDevice is PNScanModule)
			{
				PNScanModule module = scanDevice as PNScanModule;
				PNScanSlave slave = module.GetSlave();
				IDeviceDescription slaveDevdesc = slave.scanInfo.Devdesc;
				
				if (slaveDevdesc != null)
				{
					Dictionary<string, IDeviceDescription> moduDevdescs = slave.scanInfo.moduleDevdescs;
					
					foreach (ModuleEntry entry in module.matchingModules)
					{
						IDeviceDescription moduleDevdesc = null;
						if (moduDevdescs.TryGetValue(entry.moduleID, out moduleDevdesc))
						{
							devdescs.Add(moduleDevdesc);
						}
					}
				}
			}
			else if (scanDevice is PNScanSubmodule)
			{
				PNScanSubmodule submodule = scanDevice as PNScanSubmodule;
				PNScanSlave slave = submodule.GetSlave();
				IDeviceDescription slaveDevdesc = slave.scanInfo.Devdesc;
				if (slaveDevdesc != null)
				{
					Dictionary<string, IDeviceDescription> moduDevdescs = slave.scanInfo.moduleDevdescs;
					
					foreach (SubmoduleEntry entry in submodule.matchingSubmodules)
					{
						IDeviceDescription submodDevdesc = null;
						if (moduDevdescs.TryGetValue(entry.submoduleID, out submodDevdesc))
						{
							// When a matched submodule description lists the ProfinetModule
							// category, it is not used directly. It is replaced by the entry
							// stored under the fixed prefix plus the submodule ID, and it is
							// skipped if that key is missing.
							bool existsTelegramText = submodDevdesc.DeviceInfo != null && new List<int>(submodDevdesc.DeviceInfo.Categories).Contains((int)IprotDevTypes.ProfinetModule);
							if (existsTelegramText)
							{
								string telegramID = "DPL677C478D-F8A4-4285-964D-86D1CFA50C78  " + entry.submoduleID;
								if (moduDevdescs.TryGetValue(telegramID, out submodDevdesc))
								{
									devdescs.Add(submodDevdesc);
								}
								
							}
							else
							{
								devdescs.Add(submodDevdesc);
							}
						}
					}
				}
			}
			
			return devdescs;
		}		

		#region CreateScannerItem
		/// <summary>
		/// Slave items get slot number -1. Their station name, MAC, IP and mask are filled from the
		/// scan info. The ident parameter is added only when ident numbers are enabled, and its
		/// value is set after the list is complete.
		/// </summary>
		internal ScannerDeviceItem CreateSlaveScannerItem(PNScanInfo device, int deviceNr)
		{
			ScannerDeviceItem scannerItem = new ScannerDeviceItem();
			scannerItem.iDeviceType = (int)IprotDevTypes.ProfinetDevice;
			scannerItem.iVendorId = device.iVendorId;
			scannerItem.iProductID = device.iProductID;
			scannerItem.iRevision = device.iRevision;
			scannerItem.DeviceType = DevdescUtil.CreateShortID(scannerItem.iVendorId, scannerItem.iProductID);
			scannerItem.iSlotnumber = -1;
			
			List<DeviceScanAdditionalParameters> paramlist = new List<DeviceScanAdditionalParameters>();
			
			DeviceScanAdditionalParameters parameter = factory.CreateStationNameParam();
			parameter.stValue = device.StationName;
			paramlist.Add(parameter);
			
			DeviceScanAdditionalParameters identParam = null;
			if (factory.ScanData.IsIdentNrEnabled)
			{
				identParam = factory.CreateIdentNumberParam();
				paramlist.Add(identParam);
			}
				
			parameter = factory.CreateMacParam();
			parameter.stValue = FormatUtil.CreateMac(device.Mac);
			paramlist.Add(parameter);
			
			parameter = factory.CreateIPParam();
			parameter.stValue = FormatUtil.CreateIP(device.IPAddress);
			paramlist.Add(parameter);
			
			parameter = factory.CreateSubnetMaskParam();
			parameter.stValue = FormatUtil.CreateIP(device.SubnetMask);
			paramlist.Add(parameter);
			
			parameter = factory.CreateGatewayParam();
			// A missing gateway or an all-zero gateway address is shown as an empty string instead
			// of a formatted IP.
			if (device.DefaultGateway == null || IPTool.ConvertIPBytes(device.DefaultGateway) == 0)
				parameter.stValue = string.Empty;
			else
				parameter.stValue = FormatUtil.CreateIP(device.DefaultGateway);

			paramlist.Add(parameter);
			
			parameter = factory.CreateScanItemRefParam();
			parameter.stValue = deviceNr.ToString();
			paramlist.Add(parameter);
			
			// Order of choice for the ident text: the ident number if the device has one; then the
			// error message if identDataError is set; then the controller label if the low two
			// role bits equal 2; otherwise the generic scan-ident error string.
			if (factory.ScanData.IsIdentNrEnabled && identParam != null)
			{
				if (device.hasIdentNr)
				{
					identParam.stValue = FormatUtil.CreateIdentNr(device.IdentNr);
				}
				else if (device.identDataError > 0)
				{
					string failedMsg = GetIdentDataFailedMessage(device);
					if (!string.IsNullOrEmpty(failedMsg))
						identParam.stValue = "error: " + failedMsg;
					else
						identParam.stValue = string.Empty;
				}
				else
				{
					bool isManager = (device.deviceRole & 0x03) == 0x02;
					if (isManager)
						identParam.stValue = "(PNIO Controller)";
					else
					{
						identParam.stValue = Strings.ErrorScanIdentNr;
					}
				}
			}
			
			scannerItem.AdditionalParams = paramlist;
			
			return scannerItem;
		}
		#endregion CreateScannerItem
		
		/// <summary>
		/// The exact error code 0x1C010003 is checked first. The low bits are then tested in order:
		/// bit 0 wins over bit 1, so an error of 0x3 gives "IP address conflict". An error of 0x10
		/// sets none of these bits and comes out as "0x00000010". Cancelled without the exception
		/// bit returns the empty string.
		/// </summary>
		internal static string GetIdentDataFailedMessage(PNScanInfo device)
		{
			if (device.identDataError == 0x1C010003u)
			{
				return "Unknown Interface";
			}
			
			if (device.identDataError > 0)
			{
				bool mix_win_ipconfig = ((device.identDataError & 0x1u) != 0);
				bool ip_not_matching = ((device.identDataError & 0x2u) != 0);
				bool rpc_cancelled = ((device.identDataError & 0x4u) != 0);
				bool rpc_exception = ((device.identDataError & 0x8u) != 0);
				
				if (mix_win_ipconfig)
				{
					return "IP address conflict";
				}
				if (ip_not_matching)
				{
					return "IP not matching controller";
				}
				if (rpc_cancelled)
				{
					if (rpc_exception)
						return "RPC Blocked (Firewall ?)";
				}
				else
				{
					if (rpc_exception)
						return string.Format("RPC Aborted: 0x{0:X8}", device.identDataStatus);
					
					return string.Format("0x{0:X8}", device.identDataError);
				}
			}
			return string.Empty;
		}
		
		/// <summary>
		/// Keeps only repository entries with the same Id, Version and Type as the device that
		/// carry a module identification, keyed by ModuleId. A later entry with the same ModuleId
		/// replaces the earlier one. A null device gives an empty map.
		/// </summary>
		internal static Dictionary<string, IDeviceDescription> FindModules(IDeviceDescription deviceDevdesc)
		{
			Dictionary<string, IDeviceDescription> moduleMap = new Dictionary<string, IDeviceDescription>();
			
			if (deviceDevdesc != null)
			{
				IDeviceCollection collection = APEnvironment.DeviceRepository.GetAllDevices(deviceDevdesc.DeviceIdentification);
				
				foreach (IDeviceDescription description in collection)
				{
					if (description.DeviceIdentification.Id == deviceDevdesc.DeviceIdentification.Id
					    && description.DeviceIdentification.Version == deviceDevdesc.DeviceIdentification.Version
					    && description.DeviceIdentification.Type == deviceDevdesc.DeviceIdentification.Type
					    && description.DeviceIdentification is IModuleIdentification)
					{
						IModuleIdentification moduleIdent = description.DeviceIdentification as IModuleIdentification;
						moduleMap[moduleIdent.ModuleId] = description;
					}
				}
			}
			
			return moduleMap;
		}
		
		/// <summary>
		/// Groups module descriptions by the ModuleIdentNumber of their first child ProfinetModule
		/// connector that has a module ID struct. Several modules can share one ident number, so
		/// each key holds a list.
		/// </summary>
		internal static Dictionary<uint, List<IDeviceDescription>> FindModuleDevdescsByIdentNr(IDeviceDescription deviceDevdesc)
		{
			Dictionary<uint, List<IDeviceDescription>> moduleMap = new Dictionary<uint, List<IDeviceDescription>>();
			
			if (deviceDevdesc != null)
			{
				IDeviceCollection collection = APEnvironment.DeviceRepository.GetAllDevices(deviceDevdesc.DeviceIdentification);
				
				foreach (IDeviceDescription description in collection)
				{
					if (description.DeviceIdentification.Id == deviceDevdesc.DeviceIdentification.Id
					    && description.DeviceIdentification.Version == deviceDevdesc.DeviceIdentification.Version
					    && description.DeviceIdentification.Type == deviceDevdesc.DeviceIdentification.Type
					    && description.DeviceIdentification is IModuleIdentification)
					{
						foreach (IConnector connector in description.Connectors)
						{
							if (connector.ModuleType == (int)IprotDevTypes.ProfinetModule
							    && connector.ConnectorRole == ConnectorRole.Child)
							{
								ParameterSetAdapter hostParamset = new ParameterSetAdapter(connector.HostParameterSet as IParameterSet2);
								StructParameter moduleid = hostParamset.ReadStruct(Parameters.ModuleParameters.Id);
								if (moduleid.Exists)
								{
									uint identnr = (uint)moduleid.ReadNumber<uint>("ModuleIdentNumber");
									
									List<IDeviceDescription> modules = null;
									if (!moduleMap.TryGetValue(identnr, out modules))
									{
										modules = new List<IDeviceDescription>();
										moduleMap[identnr] = modules;
									}
									
									modules.Add(description);
									// Stops after the first qualifying connector, so each
									// description is added at most once.
									break;
								}
							}
						}
					}
				}
			}

			return moduleMap;
		}
	}
}
