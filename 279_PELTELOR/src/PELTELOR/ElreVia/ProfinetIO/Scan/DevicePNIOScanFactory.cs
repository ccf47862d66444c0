/*
 * Adapts PROFINET IO scanning to the host's generic device-scan interfaces: it declares the scan
 * table columns, converts raw scan bytes to display text and back, and builds the device tree that
 * the user imports. A factory instance is made by GetInstance, which gives it a ScanData (project
 * configuration) and, in the three-argument overload, a MenuController that shares the same
 * ScanData. ReadResult fills the ScanResult from the scan connectors and returns flat scanner
 * items. ScanDevicesToTree or the multi-select variants then link those items back to ScanResult
 * devices through the hidden ScanItemRef parameter. FindMatchingDevice and GetParameterEquality
 * compare scanned devices against the slave, module and submodule configs held in
 * ScanData.PNConfig.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.ProfinetIO.GsdmlDB;
using PELTELOR.ElreVia.ProfinetIO.GSDML_Schema;
using PELTELOR.ElreVia.ProfinetIO.IOLink;
using IDeviceDescription = PELTELOR.ElreVia.DeviceObject.IDeviceDescription;

namespace PELTELOR.ElreVia.ProfinetIO.Scan
{
	#region Factory

	[TypeGuid("{3ABF5ACD-9882-4453-8DB0-DF53866F9F8D}")]
	internal class DevicePNIOScanFactory : IDeviceScannerFactory4, IDeviceScannerFactory3, IDeviceScannerFactory2, IDeviceScannerFactory, IDisposable, IScannerBusPositionIndependent, IScanResultProvider, IScanDevdescProvider, IDeviceScannerTree2, IDeviceScannerTree, IDeviceScannerTreeNewList
	{
		#region member

		/// <summary>
		/// Project-side configuration data. It is set only through GetInstance, and SaveData,
		/// FindMatchingDevice and GetParameterEquality read it.
		/// </summary>
		private ScanData scanData;
		/// <summary>
		/// Supplies the toolbar and the show-unnamed-only filter. Only the three-argument
		/// GetInstance overload creates it, so instances from the two-argument overload leave it
		/// null.
		/// </summary>
		internal MenuController menuController;
		/// <summary>
		/// Cached list that holds the toolbar, so GetAdditionalControls returns the same control
		/// until it is disposed.
		/// </summary>
		readonly List<Control> _controlslist = new List<Control>();
		/// <summary>
		/// Holds the devices found by the last ReadResult. Each tree and matching method looks
		/// devices up here by scan index or by scanner item.
		/// </summary>
		private ScanResult scanResult = new ScanResult();

		#endregion

		#region constructor & initializer

		public DevicePNIOScanFactory()
		{
		}


		#endregion

		#region IDeviceScannerFactory

		/// <summary>
		/// Only the PN master type returns true. bMatch is filled for every type, so a slave or
		/// adapter is reported as matching but disabled.
		/// </summary>
		public bool Enabled(int iDeviceType, out bool bMatch)
		{
			bMatch = GetMatch(iDeviceType);
			if (iDeviceType == DeviceType.I_DEVICE_PNIO_MASTER)
			{
				// PN-Master is always enabled
				return true;
			}

			return false;
		}

		/// <summary>
		/// True for the master, slave and adapter types; every other device type gets no PROFINET
		/// scan columns or conversion.
		/// </summary>
		public bool GetMatch(int iDeviceType)
		{
			if (iDeviceType == DeviceType.I_DEVICE_PNIO_MASTER ||
			    iDeviceType == DeviceType.I_DEVICE_PNIO_SLAVE ||
			    iDeviceType == DeviceType.I_DEVICE_PNIO_ADAPTER)
			{
				return true;
			}
			return false;
		}


		public bool IdentifyButtonAvailable(int iDeviceType)
		{
			return false;
		}

		public bool NominateButtonAvailable(int iDeviceType)
		{
			return false;
		}

        internal ScanData ScanData
        {
            get { return scanData; }
            set { scanData = value; }
        }

		/// <summary>
		/// Returns a fresh instance rather than this one. Its ScanData is bound to the given
		/// project and root device, and its PN configuration is reloaded before it is returned, so
		/// matching sees the current project state.
		/// </summary>
		public IDeviceScannerFactory3 GetInstance(int projectHandle, Guid rootGuid)
		{
			DevicePNIOScanFactory instance = new DevicePNIOScanFactory();
			instance.ScanData = new ScanData(projectHandle, rootGuid);
			instance.ScanData.ReloadPNConfig();
			return instance;
		}

		/// <summary>
		/// Linear search that returns the first entry whose parameter ID matches, or null when
		/// there is none. Duplicate IDs after the first are ignored.
		/// </summary>
		internal static DeviceScanAdditionalParameters FindAdditionalParam(List<DeviceScanAdditionalParameters> paramlist, long paramID)
		{
			foreach (DeviceScanAdditionalParameters item in paramlist)
			{
				if (item.lParameterID == paramID)
				{
					return item;
				}
			}
			return null;
		}

		#region NominateButtonClicked

		/// <summary>
		/// When the station name is empty, the user may accept a default name taken from the device
		/// description. The method returns false only when the user accepted and that default name
		/// is empty too. A "No" answer still returns true with the name left empty.
		/// </summary>
		public bool NominateButtonClicked(List<DeviceScanAdditionalParameters> paramlist,
										  IDeviceDescription devdesc)
		{
			bool bReturn = true;
			string stName = string.Empty;
			DeviceScanAdditionalParameters stationNameParam = FindAdditionalParam(paramlist, ParamID.StationName);
			if (stationNameParam != null)
			{
				stName = stationNameParam.stValue;
			}
			if (string.IsNullOrEmpty(stName))
			{
				PromptResult result = APEnvironment.MessageService.Prompt(Strings.MessageStationNameDefault, PromptChoice.YesNo, PromptResult.Yes, "DeviceScan.PromptUseDefaultStationname");
				if (result == PromptResult.Yes)
				{
					stName = ScanData.GetDefaultStationname(devdesc);
					if (string.IsNullOrEmpty(stName))
					{
						APEnvironment.MessageService.Warning(Strings.ErrorStationNameEmpty, "DeviceScan.WarningStationNameEmpty");
						bReturn = false;
					}
					else
					{
						// The default name is written back only when a station-name parameter
						// exists; otherwise it is computed and then dropped.
						if (stationNameParam != null)
						{
							stationNameParam.stValue = stName;
							bReturn = true;
						}
					}
				}
			}
			return bReturn;
		}

		#endregion NominateButtonClicked

		#region not implemented

		public bool IdentifyButtonClicked(List<DeviceScanAdditionalParameters> paramlist,
									IDeviceDescription devdesc)
		{
			return false;
		}
		

		public void UploadButtonClicked(List<DeviceScanAdditionalParameters> paramlist, 
										IDeviceDescription devdesc)
		{
		}


		public bool UploadDeviceDescriptionAvailable(int iDeviceType)
		{
			return false;
		}

		#endregion not implemented

		#region GetAdditionalParameters
		/// <summary>
		/// Slaves and adapters get columns in this order: station name, ident number (only when
		/// ScanData enables it), MAC, IP, subnet mask, gateway, and the hidden item reference. Any
		/// other type gets an empty list.
		/// </summary>
		public List<DeviceScanAdditionalParameters> GetAdditionalParameters(int iDeviceType)
		{
			if (iDeviceType == DeviceType.I_DEVICE_PNIO_SLAVE ||
				iDeviceType == DeviceType.I_DEVICE_PNIO_ADAPTER)
			{
				DeviceScanAdditionalParameters stationNameParam = CreateStationNameParam();
				DeviceScanAdditionalParameters macParam = CreateMacParam();
				DeviceScanAdditionalParameters ipParam = CreateIPParam();
				DeviceScanAdditionalParameters subnetParam = CreateSubnetMaskParam();
				DeviceScanAdditionalParameters gatewayParam = CreateGatewayParam();
				DeviceScanAdditionalParameters identNrParam = CreateIdentNumberParam();
				DeviceScanAdditionalParameters scanItemRefParam = CreateScanItemRefParam();
				
				List<DeviceScanAdditionalParameters> paramlist = new List<DeviceScanAdditionalParameters>();
				paramlist.Add(stationNameParam);
				if (this.ScanData.IsIdentNrEnabled)
				{
					paramlist.Add(identNrParam);
				}
				paramlist.Add(macParam);
				paramlist.Add(ipParam);
				paramlist.Add(subnetParam);
				paramlist.Add(gatewayParam);
				paramlist.Add(scanItemRefParam);
				return paramlist;
			}
			return new List<DeviceScanAdditionalParameters>();
		}
			

		/// <summary>
		/// Editable text column. CheckInput validates its value through CheckStationName.
		/// </summary>
		internal DeviceScanAdditionalParameters CreateStationNameParam()
		{
			DeviceScanAdditionalParameters param = new DeviceScanAdditionalParameters();
			param.stColumnName = PELTELOR.ElreVia.ProfinetIO.Online.ScanRes.ColumnStationName;
			param.bEditable = true;
			param.alignment = HorizontalAlignment.Left;
			param.nIndex = ParamIndex.StationName;
			param.nColumnIndex = ColumnIndex.StationName;
			param.lParameterID = ParamID.StationName;
			param.wType = 16;
			return param;
		}

		/// <summary>
		/// Read-only, because the MAC comes from the scanned device. ConvertStringFromParameter
		/// reads it as 6 bytes.
		/// </summary>
		internal DeviceScanAdditionalParameters CreateMacParam()
		{
			DeviceScanAdditionalParameters param = new DeviceScanAdditionalParameters();
			param.stColumnName = PELTELOR.ElreVia.ProfinetIO.Online.ScanRes.ColumnMAC;
			param.bEditable = false;
			param.alignment = HorizontalAlignment.Left;
			param.nIndex = ParamIndex.Mac;
			param.nColumnIndex = ColumnIndex.Mac;
			param.lParameterID = ParamID.Mac;
			param.wType = 26;
			return param;
		}

		/// <summary>
		/// Editable through an IP cell editor. The value is stored as 4 bytes by
		/// ConvertParameterToData.
		/// </summary>
		internal DeviceScanAdditionalParameters CreateIPParam()
		{
			DeviceScanAdditionalParameters param = new DeviceScanAdditionalParameters();
			param.stColumnName = PELTELOR.ElreVia.ProfinetIO.Online.ScanRes.ColumnIP;
			param.bEditable = true;
			param.alignment = HorizontalAlignment.Left;
			param.nIndex = ParamIndex.IP;
			param.nColumnIndex = ColumnIndex.IP;
			param.lParameterID = ParamID.IP;
			param.editor = new IPAddressCellEditor();
			param.wType = 26;
			return param;
		}

		internal DeviceScanAdditionalParameters CreateSubnetMaskParam()
		{
			DeviceScanAdditionalParameters param = new DeviceScanAdditionalParameters();
			param.stColumnName = PELTELOR.ElreVia.ProfinetIO.Online.ScanRes.ColumnSubnetMask;
			param.bEditable = true;
			param.alignment = HorizontalAlignment.Left;
			param.nIndex = ParamIndex.SubnetMask;
			param.nColumnIndex = ColumnIndex.SubnetMask;
			param.lParameterID = ParamID.SubnetMask;
			param.editor = new IPAddressCellEditor();
			param.wType = 26;
			return param;
		}

		internal DeviceScanAdditionalParameters CreateGatewayParam()
		{
			DeviceScanAdditionalParameters param = new DeviceScanAdditionalParameters();
			param.stColumnName = PELTELOR.ElreVia.ProfinetIO.Online.ScanRes.ColumnGateway;
			param.bEditable = true;
			param.alignment = HorizontalAlignment.Left;
			param.nIndex = ParamIndex.Gateway;
			param.nColumnIndex = ColumnIndex.Gateway;
			param.lParameterID = ParamID.Gateway;
			param.editor = new IPAddressCellEditor();
			param.wType = 26;
			return param;
		}

		/// <summary>
		/// Read-only. ConvertStringFromParameter reads it as a 32-bit unsigned value, and
		/// GetDeviceType and GetParameterEquality parse it back from text.
		/// </summary>
		internal DeviceScanAdditionalParameters CreateIdentNumberParam()
		{
			DeviceScanAdditionalParameters param = new DeviceScanAdditionalParameters();
			param.stColumnName = PELTELOR.ElreVia.ProfinetIO.Online.ScanRes.ColumnIdentNr;
			param.bEditable = false;
			param.alignment = HorizontalAlignment.Left;
			param.nIndex = ParamIndex.IdentNr;
			param.nColumnIndex = ColumnIndex.IdentNr;
			param.lParameterID = ParamID.IdentNr;
			param.wType = 12;
			return param;
		}

		/// <summary>
		/// Hidden column whose text value is an integer index into ScanResult. ScanDevicesToTree
		/// and InitScanModule use it to find the scan device behind each row.
		/// </summary>
		internal DeviceScanAdditionalParameters CreateScanItemRefParam()
		{
			DeviceScanAdditionalParameters param = new DeviceScanAdditionalParameters();
			param.stColumnName = "ModuleRef"; // no localization
			param.bEditable = false;
			param.alignment = HorizontalAlignment.Left;
			param.nIndex = ParamIndex.ItemRef;
			param.nColumnIndex = ColumnIndex.ItemRef;
			param.lParameterID = ParamID.ScanItemRef;
			param.wType = 16;
			param.bHidden = true;
			return param;
		}
		#endregion

		#region GetAdditionalControls
		/// <summary>
		/// Only slaves get the toolbar. The list is rebuilt when it is empty or when the cached
		/// toolbar was disposed, for example after the scan dialog closed. Other types get null.
		/// </summary>
		public List<Control> GetAdditionalControls(int iDeviceType)
		{
			if (iDeviceType == DeviceType.I_DEVICE_PNIO_SLAVE)
			{
				if (_controlslist.Count == 0 || _controlslist[0].IsDisposed)
				{
					_controlslist.Clear();
					// Needs menuController to be set, which only the three-argument GetInstance
					// overload does.
					_controlslist.Add((Control)menuController.ToolBar);
				}
				return _controlslist;
			}
			return null;
		}
		#endregion

		#region FilterData
		/// <summary>
		/// Returns true to keep a row. With the unnamed-only option on, a row is kept only if it
		/// has a station-name parameter whose value is null or empty. A row with no station-name
		/// parameter, or a null list, is hidden. With the option off, every row is kept.
		/// </summary>
		public bool FilterData(List<DeviceScanAdditionalParameters> paramlist)
		{
			if (menuController.ShowUnnnamedOnly)
			{
				if (paramlist != null)
				{
					foreach (DeviceScanAdditionalParameters param in paramlist)
					{
						if (param.lParameterID == ParamID.StationName)
						{
							if ((param.stValue == null) || (param.stValue == string.Empty))
							{
								return true;
							}
							return false;
						}
					}
				}
				return false;
			}
			return true;
		}

		#endregion

		#region CheckInput
		/// <summary>
		/// Returns true when the text fails its check and also for the ident number. It returns
		/// false when the text passes and for columns it does not check. Subnet mask, gateway and
		/// the item reference fall to the default branch and are not validated here.
		/// </summary>
		public bool CheckInput(DeviceScanAdditionalParameters param, string stData)
		{
			switch (param.nIndex)
			{
				case ParamIndex.StationName:
					if (!CheckStationName(stData))
					{
						return true;
					}
					// Resets the station-name type code after a valid entry, to the same value
					// CreateStationNameParam uses.
					param.wType = 16;
					break;
				case ParamIndex.IdentNr: //nothing to do
					return true;
				// MAC input shares the dotted four-byte check with IP, so a colon-style MAC text
				// fails it.
				case ParamIndex.Mac:
				case ParamIndex.IP:
					if (!CheckIPAddress(stData))
					{
						return true;
					}
					break;
				default:
					break;
			}
			return false;
		}
		#endregion

		#region SaveData
		/// <summary>
		/// A missing device, or one without connectors, is rejected before ScanData writes the
		/// parameters.
		/// </summary>
		public bool SaveData(List<DeviceScanAdditionalParameters> paramlist,
									IDeviceObject device, 
									IDeviceObject rootdevice)
		{
			if (device == null || device.Connectors.Count == 0)
			{
				return false;
			}
			return ScanData.SaveData(paramlist, device, rootdevice);
		}

		#endregion

		#region ConvertStringFromParameter
		/// <summary>
		/// Reads raw scan data for slaves and returns display text. MAC takes 6 bytes and the three
		/// address fields take 4 each. An all-zero gateway becomes empty text, and ident number 0
		/// becomes "0x0" instead of going through the formatter. Other IDs, and every non-slave
		/// type, set bUseDefaultConverter so the host formats them.
		/// </summary>
		public string ConvertStringFromParameter(int iDeviceType, 
										  long lParameterID,
										  IServiceTagReader str,
										  ref bool bUseDefaultConverter)
		{
			string value = string.Empty;
			bUseDefaultConverter = false;
			if (iDeviceType == DeviceType.I_DEVICE_PNIO_SLAVE)
			{
				switch (lParameterID)
				{
					case ParamID.Mac:
						{
							byte[] data = str.ReadBytes(6);
							value = FormatUtil.CreateMac(data);
							break;
						}
					case ParamID.IP:
					case ParamID.SubnetMask:
						{
							byte[] data = str.ReadBytes(4);
							value = FormatUtil.CreateIP(data);
							break;
						}
					case ParamID.Gateway:
						{
							byte[] data = str.ReadBytes(4);
							if (IPTool.ConvertIPBytes(data) == 0)
							{
								value = string.Empty;
							}
							else
							{
								value = FormatUtil.CreateIP(data);
							}
							break;
						}
					case ParamID.IdentNr:
						{
							UInt32 ident = str.ReadUInt();
							if (ident == 0)
							{
								value = "0x0";
							}
							else
							{
								value = FormatUtil.CreateIdentNr(ident);
							}
							break;
						}
					default:
						bUseDefaultConverter = true;
						break;
				}
			}
			return value;
		}
		#endregion

		#region ConvertParameterToData
		/// <summary>
		/// Reverse of ConvertStringFromParameter for slave rows. It returns null with
		/// bUseDefaultConverter set for IDs it does not handle, and returns null without setting
		/// the flag for non-slave types.
		/// </summary>
		public byte[] ConvertParameterToData(int iDeviceType, DeviceScanAdditionalParameters param, ref bool bUseDefaultConverter)
		{
			byte[] data = null;
			bUseDefaultConverter = false;
			if (iDeviceType == DeviceType.I_DEVICE_PNIO_SLAVE)
			{
				long lParameterID = param.lParameterID;
				switch (lParameterID)
				{
					case ParamID.StationName:
						{
							data = FormatUtil.EncodeStationnameBytes(param.stValue);
							// needed to get terminator
							if (data != null)
							{
								// Adds one zero byte after the encoded name, so "dev1" encoded to
								// 4 bytes is sent as 5 bytes ending in 0.
								Array.Resize<byte>(ref data, data.Length + 1);
								data[data.Length - 1] = 0;
							}
							break;
						}
					case ParamID.Mac:
						{
							data = FormatUtil.ConvertMACAddressToArray(param.stValue, 6);
							break;
						}
					case ParamID.IP:
					case ParamID.SubnetMask:
						{
							data = ConverterHelper.ConvertStringToArray(param.stValue, 4);
							break;
						}
					case ParamID.Gateway:
						// An empty gateway is sent as four zero bytes, matching the empty text
						// that an all-zero gateway reads back as.
						data = new byte[4];
						if (string.IsNullOrEmpty(param.stValue) == false)
						{
							data = ConverterHelper.ConvertStringToArray(param.stValue, 4);
						}
						break;
					default:
						bUseDefaultConverter = true;
						break;
				}
			}
			return data;
		}
		#endregion

		#region GetDeviceType
		/// <summary>
		/// With ident numbers enabled, the ID comes from CreateDeviceID2 using the parsed ident
		/// number. Without them, only vendor and product form the short ID.
		/// </summary>
		public string GetDeviceType(int iDeviceType, 
										   int iVendorID, 
										   int iProductID, 
										   int iRevision,
										   List<DeviceScanAdditionalParameters> paramlist)
		{
			if (this.ScanData.IsIdentNrEnabled)
			{
				uint identNr = 0;
				// The parameter may be missing, for example when the column list was built before
				// ident numbers were enabled. In that case hasIdentNr is passed as false.
				DeviceScanAdditionalParameters identNrParameter = paramlist.Find((match) => { return match.lParameterID == ParamID.IdentNr; });
				if (identNrParameter != null && string.IsNullOrEmpty(identNrParameter.stValue) == false)
				{
					identNr = 0;
					ConvertIEC.TryParseNumeric<UInt32>(identNrParameter.stValue, out identNr);
				}
				return CreateDeviceID2(iVendorID, iProductID, identNr, identNrParameter != null);
			}
			return DevdescUtil.CreateShortID(iVendorID, iProductID);
		}

		/// <summary>
		/// legacy code for compatibility until the first GSD convert
		/// GSD-convert changes the Devdescs from GSD to GSDML so that we see which is the newest
		/// </summary>
		static internal string CreateDeviceID2(int iVendorID, int iProductID, uint identNr, bool hasIdentNr)
		{
			// Falls back to the short vendor/product ID when no installed description matches.
			// With matches but no ident number, it returns an error string instead of an ID.
			string id = DevdescUtil.CreateShortID(iVendorID, iProductID);

			List<IDeviceDescription> devdescs = new List<IDeviceDescription>();
			devdescs = DevdescUtil.GetMatchingDevdescs(iVendorID, iProductID);
			if (devdescs.Count == 0)
			{
				return id;
			}
			if (hasIdentNr)
			{
				IDeviceDescription newestDevDesc = null;
				// Among descriptions whose ident number equals the scanned one, the newest is
				// picked: a GSDML ID beats a non-GSDML one, two non-GSDML ones are compared by
				// version string ordinally, and two GSDML ones are compared by the date parsed
				// from the GSD name.
				foreach (IDeviceDescription devDesc in devdescs)
				{
					uint identNrLocal = DevdescUtil.GetIdentNr(devDesc);
					if (identNrLocal == identNr)
					{
						if (newestDevDesc == null)
						{
							newestDevDesc = devDesc;
						}
						else
						{
							// A GSDML candidate never replaces a non-GSDML current choice in
							// reverse; if the current choice is GSDML and the candidate is not,
							// nothing changes.
							bool isNewGSDML = devDesc.DeviceIdentification.Id.StartsWith("GSDML-");
							bool isLocalGSDML = newestDevDesc.DeviceIdentification.Id.StartsWith("GSDML-");
							if (isNewGSDML && !isLocalGSDML)
							{
								newestDevDesc = devDesc;
							}
							else if (!isNewGSDML && !isLocalGSDML)
							{
								// Plain string comparison, so version "9" sorts after "10" and
								// would win over it.
								if (string.Compare(newestDevDesc.DeviceIdentification.Version, devDesc.DeviceIdentification.Version) < 0)
								{
									newestDevDesc = devDesc;
								}
							}
							else if (isNewGSDML && isLocalGSDML)
							{
								GsdmlItemID newId = GSDML_Schema.GsdmlUtil.GetItemID(devDesc.DeviceIdentification.Id);
								GsdmlItemID localId = GSDML_Schema.GsdmlUtil.GetItemID(newestDevDesc.DeviceIdentification.Id);
								DateTime newGSDMLDate;
								if (newId != null &&
									localId != null &&
									DevdescUtil.TryGetDate(newId.GsdName, out newGSDMLDate))
								{
									DateTime localGSDMLDate;
									// A candidate with a parseable date replaces a current choice
									// whose date cannot be parsed. A candidate without a parseable
									// date never replaces anything.
									if (DevdescUtil.TryGetDate(localId.GsdName, out localGSDMLDate))
									{
										if (newGSDMLDate > localGSDMLDate)
										{
											newestDevDesc = devDesc;
										}
									}
									else
									{
										newestDevDesc = devDesc;
									}
								}
							}
						}
					}
				}
				if (newestDevDesc != null)
				{
					return newestDevDesc.DeviceIdentification.Id;
				}
				// Error strings are returned as the device ID, so callers see them as text and not
				// as an exception.
				return "{Error: No matching IdentNr}";
			}
			return "{Error: No IdentNr. supplied}";
		}

		#endregion

		#region DeviceSelectChanged
		public void DeviceSelectChanged(List<DeviceScanAdditionalParameters> paramlist)
		{ }
		#endregion

		#region private static helper methods
		private static bool CheckIPAddress(string adr)
		{
			string[] stParts = adr.Split('.');
			if (stParts.Length != 4)
				return false;
			foreach (string entry in stParts)
			{
				Byte result;
				if (Byte.TryParse(entry, out result) == false)
					return false;
			}
			return true;
		}
		/// <summary>
		/// An empty name counts as valid so the field can be cleared; other names go to the
		/// visible-name validator.
		/// </summary>
		private static bool CheckStationName(string name)
		{
			if (name.Length == 0)
			{ 
				return true; 
			}
			return StationNameValidator.CheckVisibleStationName(name);
		}
		
		#endregion

		#region GetImportName
		public string GetImportName(ScannerDeviceItem scannerDeviceItem)
		{
			return string.Empty;
		}
		#endregion

        #region IDeviceScannerFactory3

		/// <summary>
		/// Builds the full instance. ScanData is taken from the new MenuController rather than made
		/// separately, so the toolbar and the factory work on one configuration. The controller
		/// gets a back reference to the factory and the dialog service.
		/// </summary>
		public IDeviceScannerFactory4 GetInstance(int projectHandle, Guid rootGuid, IScanDialogService dialogService)
		{
			DevicePNIOScanFactory instance = new DevicePNIOScanFactory();
			instance.menuController = new MenuController(projectHandle, rootGuid);
			instance.ScanData = instance.menuController.ScanData; //created in constructor
			instance.ScanData.ReloadPNConfig();
			instance.menuController.ScanFactory = instance;
			instance.menuController.DialogService = dialogService;
			APEnvironment.ConfigController.ManufacturerID.Init();
			return instance;
		}

		#endregion IDeviceScannerFactory3

        #region IDisposable

        /// <summary>
        /// Only the menu controller holds resources here; the two-argument instances have none to
        /// clear.
        /// </summary>
        public void Dispose()
        {
			if (menuController != null)
			{
				menuController.Clear();
			}
		}

		#endregion

		#region helperfunctions
		/// <summary>
		/// A scanner item counts as a slave when its station-name parameter exists and is editable,
		/// as CreateStationNameParam makes it.
		/// </summary>
		internal static bool CheckIsSlave(ScannerDeviceItem item)
		{
			DeviceScanAdditionalParameters param = FindAdditionalParam(item.AdditionalParams, ParamID.StationName);
			if (param != null && param.bEditable == true)
			{
				return true;
			}
			return false;
		}
		#endregion

		#endregion Factory

		#region IDeviceScannerFactory4

		/// <summary>
		/// Matching ignores bus position; FindMatchingDevice works by station identity, slot and
		/// subslot numbers.
		/// </summary>
		public bool BusPositionIndependent
		{
			get { return true; }
		}


		/// <summary>
		/// Returns the configured device GUID for a scanned item, or Guid.Empty. First the scanned
		/// slave must match a configured slave. Then it branches on what the scanned item is: a
		/// slave returns the slave GUID, a module is matched by slot number, a submodule by subslot
		/// number, and an IO-Link device by slot and subslot. An item whose type is the enum
		/// default is treated as a child of a newly added parent and is matched by its position
		/// under that parent.
		/// </summary>
		public Guid FindMatchingDevice(ScannerDeviceItem scannerDeviceItem, int nProjectHandle, Guid[] MatchingDeviceGuids)
		{
			IPNScanDevice srcDevice = this.ScanResult.FindDevice(scannerDeviceItem);
			if (srcDevice != null)
			{
				PNScanSlave srcSlave = srcDevice.GetSlave();
				PNScanModule srcModule = srcDevice.GetModule();
				PNScanSubmodule srcSubmodule = srcDevice.GetSubmodule();
				SlaveConfig matchingSlave = ScanData.FindMatchingSlaveConfig(srcSlave);
				if (matchingSlave != null)
				{
					if (srcDevice.Type == ScanDeviceType.Slave && srcSlave != null)
					{
						return matchingSlave.Guid;
					}
					// A module is also matched when it is the PNScanModule object itself, even if
					// its Type is not Module. The Type check then picks between slot-number
					// matching and new-parent matching.
					if (srcDevice is PNScanModule && srcSlave != null && srcModule != null)
					{
						SlaveConfig matchingSlaveWithModule = null;
						List<Guid> matchingDevices = new List<Guid>(MatchingDeviceGuids);
						// The break leaves only the inner loop, so when several slaves own a
						// candidate module, the last one scanned wins.
						foreach (SlaveConfig slave in ScanData.PNConfig.slaveDevices)
						{
							foreach (ModuleConfig module in slave.moduleDevices)
							{
								if (matchingDevices.Contains(module.Guid))
								{
									matchingSlaveWithModule = slave;
									break;
								}
							}
						}
						if (matchingSlaveWithModule != null)
						{
							if (srcDevice.Type == ScanDeviceType.Module)
							{
								foreach (ModuleConfig module in matchingSlaveWithModule.moduleDevices)
								{
									if (srcModule.slotIdent.slot == module.module.slotNumber)
									{
										return module.guid;
									}
								}
							}
							else if (srcDevice.Type == default(ScanDeviceType))
							{
								// parent is a new Module, find Module with slotnumber from scanned item:
								List<Guid> availableModuleGuids = new List<Guid>();
								foreach (ModuleConfig module in matchingSlaveWithModule.moduleDevices)
								{
									availableModuleGuids.Add(module.guid);
								}
								foreach (Guid matchingDevice in matchingDevices)
								{
									if (!availableModuleGuids.Contains(matchingDevice))
									{
										int slotnumber = ScanData.GetChildIndex(matchingSlaveWithModule.Guid, matchingDevice);
										// Child indexes are zero-based while scanned slot numbers
										// start at 1. For example, index 2 matches slot number 3.
										if (slotnumber >= 0 && scannerDeviceItem.iSlotnumber == (slotnumber + 1))
										{
											return matchingDevice;
										}
									}
								}
							}
						}
					}
					else if (srcDevice is PNScanSubmodule && srcSlave != null && srcSubmodule != null)
					{
						SlaveConfig matchingSlaveWithModule = null;
						ModuleConfig newModuleToSubmodule = null;
						List<Guid> matchingDevices = new List<Guid>(MatchingDeviceGuids);
						// Searches submodules placed directly under a slave and submodules inside
						// modules. A match inside a module also records that module as the parent
						// to search.
						foreach (SlaveConfig slave in ScanData.PNConfig.slaveDevices)
						{
							foreach (SubmoduleConfig submodule in slave.submoduleDevices)
							{
								if (matchingDevices.Contains(submodule.Guid))
								{
									matchingSlaveWithModule = slave;
									break;
								}
							}
							foreach (ModuleConfig module in slave.moduleDevices)
							{
								foreach (SubmoduleConfig submodule in module.submoduleDevices)
								{
									if (matchingDevices.Contains(submodule.Guid))
									{
										// new submodule to existing module, find module:
										matchingSlaveWithModule = slave;
										newModuleToSubmodule = module;
										break;
									}
								}
							}
						}
						if (matchingSlaveWithModule != null)
						{
							if (srcDevice.Type == ScanDeviceType.Submodule)
							{
								if (srcModule == null)
								{
									// Submodules directly under the slave are taken from
									// matchingSlave, the slave matched by identity, and not from
									// the slave found through the candidate GUIDs.
									foreach (SubmoduleConfig submodule in matchingSlave.submoduleDevices)
									{
										if (srcSubmodule.subslotIdent.subslot == submodule.submodule.subslotNumber)
										{
											return submodule.guid;
										}
									}
								}
								else
								{
									foreach (ModuleConfig module in matchingSlaveWithModule.moduleDevices)
									{
										if (srcModule.slotIdent.slot == module.module.slotNumber)
										{
											foreach (SubmoduleConfig submodule in module.submoduleDevices)
											{
												if (srcSubmodule.subslotIdent.subslot == submodule.submodule.subslotNumber)
												{
													return submodule.guid;
												}
											}
										}
									}
								}
							}
							else if (srcDevice.Type == default(ScanDeviceType))
							{
								// parent is a new Module, find Module with slotnumber from scanned item:
								List<Guid> availableSubmoduleGuids = new List<Guid>();
								// The existing sibling GUIDs come from the slave or from the
								// module that owns the matched submodule. Candidates not among
								// them are new and are matched by position, as for modules.
								if (newModuleToSubmodule == null)
								{
									foreach (SubmoduleConfig submodule in matchingSlaveWithModule.submoduleDevices)
									{
										availableSubmoduleGuids.Add(submodule.guid);
									}
								}
								else
								{
									foreach (SubmoduleConfig submodule in newModuleToSubmodule.submoduleDevices)
									{
										availableSubmoduleGuids.Add(submodule.guid);
									}
								}
								foreach (Guid matchingDevice in matchingDevices)
								{
									if (!availableSubmoduleGuids.Contains(matchingDevice))
									{
										int insetNumber;
										if (newModuleToSubmodule == null)
										{
											insetNumber = ScanData.GetChildIndex(matchingSlaveWithModule.Guid, matchingDevice);
											if (insetNumber >= 0 && scannerDeviceItem.iSlotnumber == (insetNumber + 1))
											{
												return matchingDevice;
											}
										}
										else
										{
											insetNumber = ScanData.GetChildIndex(newModuleToSubmodule.Guid, matchingDevice);
											if (insetNumber >= 0 && scannerDeviceItem.iSlotnumber == (insetNumber + 1))
											{
												return matchingDevice;
											}
										}
									}
								}
							}
						}
					}
					else if (srcDevice.Type == ScanDeviceType.IOLink && srcSlave != null && srcModule != null && srcSubmodule != null)
					{
						List<Guid> matchingDevices = new List<Guid>(MatchingDeviceGuids);
						foreach (SlaveConfig slave in ScanData.PNConfig.slaveDevices)
						{
							foreach (ModuleConfig module in slave.moduleDevices)
							{
								foreach (SubmoduleConfig submodule in module.submoduleDevices)
								{
									// Only submodules with the IO-Link API that carry a candidate
									// IO-Link GUID are checked. A slot or subslot mismatch leaves
									// that module's submodule loop, and the search goes on in the
									// next module.
									if (submodule.submodule.api == IOLinkConstants.IOL_Profile && matchingDevices.Contains(submodule.IoLinkGuid))
									{
										if (srcModule.slotIdent.slot != module.module.slotNumber || srcSubmodule.subslotIdent.subslot != submodule.submodule.subslotNumber)
											break;
										return submodule.IoLinkGuid;
									}
								}
							}
						}
					}
				}
			}
			return Guid.Empty;
		}

		/// <summary>
		/// Compares one scanned parameter with the configured object for that GUID. For slaves it
		/// checks station name, addresses and ident number; for modules and submodules it checks
		/// only the ident number. MAC always counts as equal. Unknown GUIDs and every other
		/// parameter ID give false.
		/// </summary>
		public bool GetParameterEquality(DeviceScanAdditionalParameters parameter, 
										 int nProjectHandle, 
										 Guid ConfigObjectGuid)
		{
			PNIODevice configItem = null;
			if (ScanData.PNConfig.index.TryGetValue(ConfigObjectGuid, out configItem))
			{
				if (configItem is SlaveConfig)
				{
					SlaveConfig slaveConfig = configItem as SlaveConfig;

					switch (parameter.lParameterID)
					{
						case ParamID.StationName:
							return string.Equals(slaveConfig.slaveCom.StationName, parameter.stValue);

						case ParamID.Mac:
							return true;// expects Mac as of 1st Device during scan, doesn't accept Mac-scan

						case ParamID.IP:
							{
								byte[] ipArray = ConverterHelper.ConvertStringToArray(parameter.stValue, 4);
								return ScanData.IsEqual(ipArray, slaveConfig.slaveCom.IPAddress);
							}
						case ParamID.SubnetMask:
							{
								byte[] subnetArray = ConverterHelper.ConvertStringToArray(parameter.stValue, 4);
								return ScanData.IsEqual(subnetArray, slaveConfig.slaveCom.SubnetMask);
							}
						case ParamID.Gateway:
							{
								// An empty gateway text compares as four zero bytes, the same
								// encoding ConvertParameterToData uses.
								byte[] gwArray = new byte[4];
								if (!string.IsNullOrEmpty(parameter.stValue))
								{
									gwArray = ConverterHelper.ConvertStringToArray(parameter.stValue, 4);
								}
								return ScanData.IsEqual(gwArray, slaveConfig.slaveCom.DefaultGateway);
							}
						case ParamID.IdentNr:
							{
								UInt32 identNr = 0;
								// An unparseable ident number counts as unequal for slaves. For
								// modules and submodules the parsed value is compared whether or
								// not parsing succeeded.
								if (ConvertIEC.TryParseNumeric<UInt32>(parameter.stValue, out identNr) &&
									identNr == slaveConfig.module.identNr)
								{
									return true;
								}
								return false;
							}
					}
				}
				else if (configItem is ModuleConfig)
				{
					ModuleConfig moduleConfig = configItem as ModuleConfig;

					switch (parameter.lParameterID)
					{
						case ParamID.IdentNr:
							{
								UInt32 identNr = 0;
								ConvertIEC.TryParseNumeric<UInt32>(parameter.stValue, out identNr);
								return identNr == moduleConfig.module.identNr;
							}
					}

				}
				else if (configItem is SubmoduleConfig)
				{
					SubmoduleConfig submoduleConfig = configItem as SubmoduleConfig;

					switch (parameter.lParameterID)
					{
						case ParamID.IdentNr:
							{
								UInt32 identNr = 0;
								ConvertIEC.TryParseNumeric<UInt32>(parameter.stValue, out identNr);
								return identNr == submoduleConfig.submodule.identNr;
							}
					}
				}
			}
			return false;
		}

		#endregion

		#region IDeviceScannerTree2

		internal ScanResult ScanResult
		{
			get { return scanResult; }
			set { scanResult = value; }
		}
		/// <summary>
		/// Resets the scan result from the connectors before building items. Items built later by
		/// the multi-select methods reuse this state.
		/// </summary>
		public List<ScannerDeviceItem> ReadResult(List<IScanConnector> connectors)
		{
			ScanResult.Init(this, connectors);
			return ScanResult.CreateScannerItems(null);
		}

		#endregion IDeviceScannerTree2

		#region IDeviceScannerTree
		/// <summary>
		/// Rebuilds the nested tree from the host's flat list. The first pass maps each scanned
		/// device to its ScanResult device through the ScanItemRef index. The second pass walks
		/// only slaves in list order and attaches, in this order, submodules directly under the
		/// slave, modules, submodules under modules, and IO-Link devices under their submodules.
		/// Flat entries that are not slaves are returned only as children; entries with no valid
		/// reference are dropped.
		/// </summary>
		public List<_3S.ElreVia.DeviceScan.IScannedDevice> ScanDevicesToTree(List<IScannedDevice> scannedDevices)
		{
			Dictionary<IPNScanDevice, IScannedDevice> mapScanDeviceToScannedDevice = new Dictionary<IPNScanDevice, IScannedDevice>();
			List<Tuple<IScannedDevice, IPNScanDevice>> reconstructedScannedDeviceTree = new List<Tuple<IScannedDevice, IPNScanDevice>>();

			foreach (IScannedDevice scannedDevice in scannedDevices)
			{
				// find corresponding scannedItem
				DeviceScanAdditionalParameters param = FindAdditionalParam(scannedDevice.AdditionalParams, ParamID.ScanItemRef);
				if (param != null)
				{
					// Rows whose reference text is not an integer, or whose index is unknown to
					// ScanResult, never enter the tree.
					int scanIndex = -1;

					if (int.TryParse(param.stValue, out scanIndex))
					{
						IPNScanDevice scannedItem = ScanResult.FindDevice(scanIndex);
						if (scannedItem != null)
						{
							reconstructedScannedDeviceTree.Add(new Tuple<IScannedDevice, IPNScanDevice>(scannedDevice, scannedItem));
							mapScanDeviceToScannedDevice[scannedItem] = scannedDevice;
						}
					}
				}
			}

			List<IScannedDevice> ret = new List<IScannedDevice>();
			int index = 0;
			List<IDeviceDescription> ioLinkDevdescs = null;

			foreach (var scannedDeviceTreeItem in reconstructedScannedDeviceTree)
			{
				IScannedDevice scannedDevice = scannedDeviceTreeItem.Item1;
				IPNScanDevice scannedItem = scannedDeviceTreeItem.Item2;

				if (scannedItem.Type == ScanDeviceType.Slave)
				{
					PNScanSlave slave = scannedItem.GetSlave();
					InitScanSlave(scannedDevice, slave);

					// Top-level indexes count only slaves that resolved, so they run 0, 1, 2
					// without gaps.
					scannedDevice.Index = index++;
					ret.Add(scannedDevice);

					int submoduleIndex = 0;
					foreach (PNScanSubmodule subScannedItem in slave.submodules)
					{
						IScannedDevice subScanDevice = null;
						if (mapScanDeviceToScannedDevice.TryGetValue(subScannedItem, out subScanDevice))
						{
							// A device type of zero means no description was picked for the row,
							// so only the connector ID is set and naming is skipped.
							if (subScanDevice.DeviceType != 0)
							{
								InitScanSubmodule(subScanDevice, slave, null, subScannedItem);
							}
							else
							{
								subScanDevice.ExplicitConnectorID = 16;
							}
							subScanDevice.Index = submoduleIndex++;
							scannedDevice.AddSubDevice(subScanDevice);
						}
					}


					int moduleIndex = 0;
					// When the slave has its own submodules, those take module position 0, so real
					// modules start at 1.
					if (slave.submodules.Count > 0)
						moduleIndex++;
					foreach (PNScanModule moduleScannedItem in slave.modules)
					{
						IScannedDevice moduleScanDevice = null;
						if (mapScanDeviceToScannedDevice.TryGetValue(moduleScannedItem, out moduleScanDevice))
						{
							if (moduleScanDevice.DeviceType != 0)
							{
								InitScanModule(moduleScanDevice, slave, moduleScannedItem);
							}

							moduleScanDevice.Index = moduleIndex++;

							scannedDevice.AddSubDevice(moduleScanDevice);
						}

						// A submodule under a module that is not in the mapping still gets an
						// index, but it is not attached anywhere.
						int subModuleIndex = 0;
						foreach (PNScanSubmodule submoduleScannedItem in moduleScannedItem.submodules)
						{
							IScannedDevice submoduleScanDevice = null;
							if (mapScanDeviceToScannedDevice.TryGetValue(submoduleScannedItem, out submoduleScanDevice))
							{
								if (submoduleScanDevice.DeviceType != 0)
								{
									InitScanSubmodule(submoduleScanDevice, slave, moduleScannedItem, submoduleScannedItem);
								}
								submoduleScanDevice.Index = subModuleIndex++;
								if (moduleScanDevice != null)
								{
									moduleScanDevice.AddSubDevice(submoduleScanDevice);
								}

								if (submoduleScannedItem.scanIOL != null)
								{
									IScannedDevice ioLinkScannedDevice = null;
									if (mapScanDeviceToScannedDevice.TryGetValue(submoduleScannedItem.scanIOL, out ioLinkScannedDevice))
									{
										ioLinkScannedDevice.Index = 0;
										submoduleScanDevice.AddSubDevice(ioLinkScannedDevice);

										// IO-Link descriptions are loaded from the repository once
										// per call, on the first IO-Link device that is found.
										if (ioLinkDevdescs == null)
										{
											ioLinkDevdescs = GetIOLinkDevdescs();
										}
										IDeviceDescription matchingDevice = null;
										// The ID prefix is the vendor ID in 4 lowercase hex digits
										// followed by the product ID in 6. For example, vendor
										// 0x1A and product 0x2B give "001a00002b", which is
										// compared case-insensitively against description IDs.
										string ioLinkId = string.Format("{0:x4}{1:x6}", ioLinkScannedDevice.VendorId, ioLinkScannedDevice.ProductID);
										List<IDeviceDescription> matchingDevices = new List<IDeviceDescription>();
										foreach (IDeviceDescription devdesc in ioLinkDevdescs)
										{
											if (devdesc.DeviceIdentification.Type == ioLinkScannedDevice.DeviceType &&
												devdesc.DeviceIdentification.Id.ToUpperInvariant().StartsWith(ioLinkId.ToUpperInvariant()))
											{
												// When several descriptions match, the last one in
												// repository order supplies the name and ID, and all
												// of them are offered for selection.
												matchingDevice = devdesc;
												matchingDevices.Add(devdesc);
											}
										}
										if (matchingDevice != null)
										{
											ioLinkScannedDevice.DeviceTypeName = matchingDevice.DeviceInfo.Name;
											ioLinkScannedDevice.DeviceID = matchingDevice.DeviceIdentification.Id;
											ioLinkScannedDevice.DeviceType = matchingDevice.DeviceIdentification.Type;
											ioLinkScannedDevice.AddMultiDevDesc(matchingDevices); //all matching devdescs
											string name = ioLinkScannedDevice.BuildIecIdentifier(matchingDevice.DeviceInfo.Name);
											// A non-empty default instance name from the
											// description takes precedence over the description
											// name as the IEC name.
											if (matchingDevice.DeviceInfo is IDeviceInfo2)
											{
												string iecName = (matchingDevice.DeviceInfo as IDeviceInfo2).DefaultInstanceName;
												if (!string.IsNullOrEmpty(iecName))
												{
													name = ioLinkScannedDevice.BuildIecIdentifier(iecName);
												}
											}
											ioLinkScannedDevice.DeviceName = name;
										}
										else
										{
											ioLinkScannedDevice.DeviceTypeName = string.Format("Vendor-ID: 0x{0:X4}, Device-ID: 0x{1:X4}", ioLinkScannedDevice.VendorId, ioLinkScannedDevice.ProductID);
											ioLinkScannedDevice.DeviceName = Strings.ErrorDevdescNotFound;
											ioLinkScannedDevice.DeviceError = true;
										}
									}
								}
							}
						}
					}
				}

			}

			return ret;
		}

		/// <summary>
		/// Filters the whole device repository down to IO-Link master and device types.
		/// </summary>
		private List<IDeviceDescription> GetIOLinkDevdescs()
		{
			List<IDeviceDescription> ioLinkDevdescs = new List<IDeviceDescription>();
			IDeviceCollection devices = APEnvironment.DeviceRepository.GetAllDevices();
			foreach (IDeviceDescription devdesc in devices)
			{
				int typeId = devdesc.DeviceIdentification.Type;
				if (typeId == DeviceType.I_DEVICE_IOLINKMASTER || typeId == DeviceType.I_DEVICE_IOLINKDEVICE)
				{
					ioLinkDevdescs.Add(devdesc);
				}
			}
			return ioLinkDevdescs;
		}
		/// <summary>
		/// Names the module from the slave's station name, or from its station type when the name
		/// is empty, plus the slot number. Descriptions are looked up only when the slave itself
		/// had a description; the first one found becomes the module's ID.
		/// </summary>
		private void InitScanModule(IScannedDevice scannedModule, PNScanSlave pnSlave, PNScanModule pnModule)
		{
			Online.PNScanInfo scanInfoSlave = pnSlave.scanInfo;
			if (!string.IsNullOrEmpty(scanInfoSlave.StationName))
			{
				// device name = e.g. "IM151_8F_NS_PN_01_1"
				scannedModule.DeviceName = scannedModule.BuildIecIdentifier(scanInfoSlave.StationName + "_" + scannedModule.Slotnumber.ToString());
			}
			else
			{
				// For example, station type "IM151" with slot 2 gives an identifier built from
				// "IM151_2".
				scannedModule.DeviceName = scannedModule.BuildIecIdentifier(scanInfoSlave.StationType + "_" + scannedModule.Slotnumber.ToString());
			}
			if (scanInfoSlave.Devdesc != null)
			{
				DeviceScanAdditionalParameters parameter = FindAdditionalParam(scannedModule.AdditionalParams, ParamID.ScanItemRef);
				List<IDeviceDescription> list = ScanResult.FindMatchingDevdescs(parameter);

				scannedModule.AddMultiDevDesc(list);
				if (list.Count > 0)
				{
					int nMatchingDevdescIndex = 0;
					scannedModule.DeviceID = list[nMatchingDevdescIndex].DeviceIdentification.Id;
					scannedModule.DeviceTypeName = list[nMatchingDevdescIndex].DeviceInfo.Name;
				}
				else
				{
					scannedModule.DeviceName = Strings.ErrorDevdescNotFound;
					scannedModule.DeviceError = true;
					scannedModule.DeviceTypeName = " - ";
				}
			}
		}
		/// <summary>
		/// Like InitScanModule but adds the subslot. A submodule directly under the slave uses the
		/// slave's slot and gets connector ID 16; one under a module uses the module's slot.
		/// </summary>
		private void InitScanSubmodule(IScannedDevice scannedSubmodule, PNScanSlave pnSlave, PNScanModule pnModule, PNScanSubmodule pnSubmodule)
		{
			ushort slot = 0;
			if (pnModule == null)
			{
				slot = pnSlave.slotIdent.slot;
				scannedSubmodule.ExplicitConnectorID = 16;
			}
			else
			{
				slot = pnModule.slotIdent.slot;
			}
			Online.PNScanInfo scanInfoSlave = pnSlave.scanInfo;
			if (!string.IsNullOrEmpty(scanInfoSlave.StationName))
			{
				// device name = e.g. "IM151_8F_NS_PN_01_1"
				scannedSubmodule.DeviceName = scannedSubmodule.BuildIecIdentifier(scanInfoSlave.StationName + "_" + slot.ToString() + "_" + pnSubmodule.subslotIdent.subslot.ToString());
			}
			else
			{
				scannedSubmodule.DeviceName = scannedSubmodule.BuildIecIdentifier(scanInfoSlave.StationType + "_" + slot.ToString() + "_" + pnSubmodule.subslotIdent.subslot.ToString());
			}
			if (scanInfoSlave.Devdesc != null)
			{
				DeviceScanAdditionalParameters parameter = FindAdditionalParam(scannedSubmodule.AdditionalParams, ParamID.ScanItemRef);
				List<IDeviceDescription> list = ScanResult.FindMatchingDevdescs(parameter);
				scannedSubmodule.AddMultiDevDesc(list);
				if (list.Count > 0)
				{
					int nMatchingDevdescIndex = 0;
					scannedSubmodule.DeviceID = list[nMatchingDevdescIndex].DeviceIdentification.Id;
					scannedSubmodule.DeviceTypeName = list[nMatchingDevdescIndex].DeviceInfo.Name;
					scannedSubmodule.DeviceType = DeviceType.I_DEVICE_PNIO_SUBMODULE;
				}
				else
				{
					scannedSubmodule.DeviceName = Strings.ErrorDevdescNotFound;
					scannedSubmodule.DeviceError = true;
				}

			}
		}

		/// <summary>
		/// With a description found during the scan, the slave offers either the scan's candidate
		/// list or just that description, and is named after its station name or type. Without one,
		/// it gets an empty list, a fallback type name and an error name. That name depends on
		/// whether identification data was read.
		/// </summary>
		private void InitScanSlave(IScannedDevice scannedDevice, PNScanSlave pnSlave)
		{
			IScannedDevice rootItem = scannedDevice;
			Online.PNScanInfo scanInfoSlave = pnSlave.scanInfo;
			if (scanInfoSlave.Devdesc != null)
			{
				var nodeMatchesList = new List<IDeviceDescription>();
				rootItem.DeviceTypeName = scanInfoSlave.Devdesc.DeviceInfo.Name;
				if (scanInfoSlave.DevDescList.Count > 0)
				{
					nodeMatchesList.AddRange(scanInfoSlave.DevDescList);
				}
				else
				{
					nodeMatchesList.Add(scanInfoSlave.Devdesc);
				}
				rootItem.AddMultiDevDesc(nodeMatchesList);
				rootItem.DeviceID = scanInfoSlave.Devdesc.DeviceIdentification.Id;
				if (!string.IsNullOrEmpty(scanInfoSlave.StationName))
				{
					rootItem.DeviceName = scannedDevice.BuildIecIdentifier(scanInfoSlave.StationName);
				}
				else
				{
					rootItem.DeviceName = scannedDevice.BuildIecIdentifier(scanInfoSlave.StationType);
				}
			}
			else // no Devdesc found during scan
			{
				rootItem.AddMultiDevDesc(new List<IDeviceDescription>());
				// The station type is used only when a type name was already set; otherwise the
				// vendor and product IDs are shown in hex.
				if (!string.IsNullOrEmpty(rootItem.DeviceTypeName))
				{
					rootItem.DeviceTypeName = scanInfoSlave.StationType;
				}
				else
				{
					rootItem.DeviceTypeName = string.Format("Vendor-ID: 0x{0:X4}, Device-ID: 0x{1:X4}", rootItem.VendorId, rootItem.ProductID);
				}
				if (scanInfoSlave.IdentData == null)
				{
					rootItem.DeviceName = Strings.ScanNoDevdescNoIdent;
				}
				else
				{
					rootItem.DeviceName = Strings.ErrorDevdescNotFound;
				}
				rootItem.DeviceError = true;
			}
		}
		#endregion

		#region IDeviceScannerTreeNewList

		/// <summary>
		/// Clears the per-slave candidate lists so that building the items again can refill them
		/// from the user's choices. It then rebuilds the tree from the same scanned devices.
		/// </summary>
		public IList<IScannedDevice> ScanDevicesToTreeAfterMultiSelect(
			IList<IScannedDevice> scannedDevices)
		{
			foreach (Online.PNScanInfo info in this.ScanResult.ScannedSlaves)
			{
				info.DevDescList.Clear();
			}
			List<ScannerDeviceItem> scannerItems = this.ScanResult.CreateScannerItems(scannedDevices);
			// The cast yields null unless the caller passed a List, and ScanDevicesToTree needs a
			// list to walk.
			return this.ScanDevicesToTree(scannedDevices as List<IScannedDevice>);
		}

		/// <summary>
		/// Same reset as ScanDevicesToTreeAfterMultiSelect, but returns the flat scanner items
		/// instead of a tree.
		/// </summary>
		public IList<ScannerDeviceItem> ScanDevicesToTreeAfterMultiNewList(
			IList<IScannedDevice> scannedDevices)
		{
			foreach (Online.PNScanInfo info in this.ScanResult.ScannedSlaves)
			{
				info.DevDescList.Clear();
			}
			return this.ScanResult.CreateScannerItems(scannedDevices);
		}
		#endregion

        #region MultiDevDescSelect
        /// <summary>
        /// Returns the position of the configured slave whose station name matches, ignoring case,
        /// or -1 when none does.
        /// </summary>
        private int GetSlaveIndex(string stationName)
		{
			return ScanData.PNConfig.slaveDevices.FindIndex((SlaveConfig match) => 
				{ return string.Equals(match.slaveCom.StationName, stationName, StringComparison.InvariantCultureIgnoreCase); });
		}


		public List<IDeviceDescription> FindMatchingDevdescs(int scanIndex, 
			ScannerDeviceItem scannerItem)
		{
			return this.ScanResult.FindMatchingDevdescs(scanIndex, scannerItem);
		}

		#endregion MultiDevDescSelect
		#region Get IDeviceDescriptionConverterFactory
		public IDeviceDescriptionConverterFactory GetConverter()
		{
			return APEnvironment.CreateGsdmlDeviceDescriptionConverterFactory();
		}

		#endregion

		#region Klassen
		/// <summary>
		/// Column positions in the scan table for each parameter, beginning at 2.
		/// </summary>
		internal static class ColumnIndex
		{
			internal const int StationName = 2;
			internal const int IdentNr = 3;
			internal const int Mac = 4;
			internal const int IP = 5;
			internal const int SubnetMask = 6;
			internal const int Gateway = 7;
			internal const int ItemRef = 8;
		}

		/// <summary>
		/// Values stored in nIndex; CheckInput switches on these to pick a validator.
		/// </summary>
		internal static class ParamIndex
		{
			internal const int StationName = 0;
			internal const int IdentNr = 1;
			internal const int Mac = 2;
			internal const int IP = 3;
			internal const int SubnetMask = 4;
			internal const int Gateway = 4;
			internal const int ItemRef = 6;
		}

		#endregion
	}

	#endregion Factory
}
