using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using _3S.ElreVia.DeviceScan;

namespace PELTELOR.ElreVia.DeviceScan
{
	/// <summary>
	/// Instances of this class represent the devices scanned by a scanner.
	/// </summary>
	public class ScannedDevice : IScannedDevice2
	{
		#region Public instance methods and constructors

		/// <summary>
		/// Creates a new instance of ScannedDevice.
		/// </summary>
		public ScannedDevice()
		{
			this.bDeviceError = false;
			this.bIdentifyAvailable = false;
			this.bNominateAvailable = false;
			this.bUploadDescriptionAvailable = false;
			this.bDeviceIsEqual = false;
			this.iSlotnumber = -1;
			this.uiModuleType = 0;
		}

		/// <summary>
		/// Adds the candidates, then picks one. First choice is the description matching the origin
		/// device's selection. Next is the highest parseable version whose DeviceInfo.Name equals
		/// DeviceType, then the first entry with that name. If none match, the selection made by
		/// AddDevdescRange stays.
		/// </summary>
		public void AddMultiDevDesc(LList<IDeviceDescription> liDevsDesc)
		{
			this.MultiDevDesc.AddDevdescRange(liDevsDesc);

			// select device from origin device
			if (OriginDevices?.MultiDevDesc?.SelectedDevsDesc != null)
			{
				// OriginDevices is set by CopyTo, so a copied device keeps the choice made on its
				// source.
				for (int i = 0; i < _multiDevDesc.DeviceDescriptions.Count; i++)
				{
					if (_multiDevDesc.DeviceDescriptions[i].DeviceIdentification.Equals(OriginDevices?.MultiDevDesc?.SelectedDevsDesc?.DeviceIdentification))
					{
						_multiDevDesc.SelectedIndex = i;
						return;
					}
				}
			}

			// search for device types
			int podIndex = -1;
			int deviceTypeIndex = -1;
			Version osVersion = new Version();
			for (int i = 0; i < _multiDevDesc.DeviceDescriptions.Count; i++)
			{
				if (_multiDevDesc.DeviceDescriptions[i].DeviceInfo.Name == DeviceType)
				{
					if (deviceTypeIndex == -1)
					{
						deviceTypeIndex = i;
					}
					Version devVersion;
					if (Version.TryParse(_multiDevDesc.DeviceDescriptions[i].DeviceIdentification.Version, out devVersion))
					{
						if (devVersion > osVersion)
						{
							osVersion = devVersion;
							podIndex = i;
						}
					}

				}
			}
			if (podIndex >= 0)
			{
				_multiDevDesc.SelectedIndex = podIndex;
			}
			else if (deviceTypeIndex >= 0)
			{
				_multiDevDesc.SelectedIndex = deviceTypeIndex;
			}
		}
		#endregion

		#region Internal instance fields

		internal bool bIsCopied;
		internal MultipleDevDesc MultiDevDesc
		{
			get { return _multiDevDesc; }
		}
		public int iSlotnumber;
		public uint uiModuleType;
		public Guid GuidDevice;
		public int iDeviceType;
		public string DeviceName;
		public string DeviceType;
		public string DeviceID;
		public UInt32 uiVendorId;
		public UInt32 uiProductID;
		public UInt32 uiRevision;
		public int iIndex;
		public ScannedDevice OriginDevices;
		public bool bDeviceError;
		public bool bIdentifyAvailable;
		public bool bNominateAvailable;
		public bool bUploadDescriptionAvailable;
		public bool bDeviceIsEqual;
		public bool bShouldInserted = true;
		public bool bIdentifyActive;
		public int iExplicitConnectorID = -1;
		public int iExplicitIndex = -1;
		public string ConverterType;
		private MultipleDevDesc _multiDevDesc = new MultipleDevDesc();
		public LList<ScannedDevice> subDevices = new LList<ScannedDevice>();
		public List<DeviceScanAdditionalParameters> AdditionalParams = new List<DeviceScanAdditionalParameters>();
		public LDictionary<DeviceScanAdditionalParameters, DeviceScanAdditionalInfo> AdditionalInfo = new LDictionary<DeviceScanAdditionalParameters, DeviceScanAdditionalInfo>();
		public LList<Control> AdditionalControls = new LList<Control>();
		public Guid guidConfig;
		public bool bShowDifferencesActive;

		#endregion
		#region Internal instance methods and constructors

		/// <summary>
		/// Copies the member variables of this instance into a given instance of ScannedDevice.
		/// </summary>
		/// <param name="dest">Instance of ScannedDevice to change.</param>
		public void CopyTo(ScannedDevice dest)
		{
			// The destination remembers this instance as its origin so AddMultiDevDesc can reuse
			// the selection. Fields not assigned here, such as subDevices and GuidDevice, keep the
			// destination's own values.
			dest.OriginDevices = this;
			dest.iDeviceType = this.iDeviceType;
			dest.DeviceName = this.DeviceName;
			dest.iSlotnumber = this.iSlotnumber;
			dest.uiModuleType = this.uiModuleType;
			dest.uiVendorId = this.uiVendorId;
			dest.uiProductID = this.uiProductID;
			dest.uiRevision = this.uiRevision;
			dest.iIndex = this.iIndex;
			dest.DeviceID = this.DeviceID;
			dest.DeviceType = this.DeviceType;
			// These three collections are shared by reference, so changes through either device
			// show in both.
			dest.AdditionalParams = AdditionalParams;
			dest.AdditionalControls = AdditionalControls;
			dest.AdditionalInfo = AdditionalInfo;
			dest.bDeviceError = this.bDeviceError;
			dest.bIdentifyAvailable = this.bIdentifyAvailable;
			dest.bNominateAvailable = this.bNominateAvailable;
			dest.bUploadDescriptionAvailable = this.bUploadDescriptionAvailable;
			dest.ConverterType = this.ConverterType;
			dest.bDeviceIsEqual = this.bDeviceIsEqual;

			if (_multiDevDesc != null)
			{
				// A fresh MultipleDevDesc keeps selection changes on the copy from reaching the
				// source.
				dest._multiDevDesc = new MultipleDevDesc();
				this._multiDevDesc.CopyTo(dest._multiDevDesc);
			}
			dest.guidConfig = this.guidConfig;
			dest.iExplicitConnectorID = this.ExplicitConnectorID;
		}

		#endregion
		#region static methods
		
		/// <summary>
		/// Builds an IEC 61131-3 identifier from a string.
		/// </summary>
		/// <param name="stBase">String to build the identifier from.</param>
		/// <returns>IEC 61131-3 identifier.</returns>
		public static string BuildIecIdentifier(string stBase)
		{
			// Maps each run of characters other than ASCII letters and digits to one underscore.
			// Example: "3 Axis-Drive!" gives "_3_Axis_Drive". stBase must be non-empty, since
			// stBase[0] throws on an empty string.
			bool bWithUnderscore = false;
			LStringBuilder sbName = new LStringBuilder();
			
			// Begin with a letter or an underscore
			if ("0123456789".IndexOf(stBase[0]) >= 0)
			{
				sbName.Append('_');
				bWithUnderscore = true;
			}

			for (int i = 0; i < stBase.Length; i++)
			{
				char c = stBase[i];
				if ((c >= '0' && c <= '9') || (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z'))
				{
					sbName.Append(c);
					bWithUnderscore = false;
				}
				else if (!bWithUnderscore)
				{
					sbName.Append('_');
					bWithUnderscore = true;
				}
			}

			string stIdentifier = sbName.ToString();
			// Runs are already collapsed, so at most one trailing underscore is present.
			if (stIdentifier.EndsWith("_"))
			{
				stIdentifier = stIdentifier.Substring(0, stIdentifier.Length - 1);
			}

			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stIdentifier, false, false, false, false);
			IToken t;
			scanner.GetNext(out t);
			// Only the first token is checked. If it is not an identifier, for example a keyword,
			// an underscore is appended.
			if (t.Type == TokenType.Ident)
			{
				return stIdentifier;
			}
			else
			{
				return stIdentifier + "_";
			}
		}

		/// <summary>
		/// Indicates if no device object in the given project carries the given IEC 61131-3 identifier.
		/// </summary>
		/// <param name="nProjectHandle">Handle of the project where the rules are enforced (and the search is taking place).</param>
		/// <param name="stIdentifier">Identifier to check.</param>
		public bool CheckUniqueIdentifier(int nProjectHandle, string stIdentifier)
		{
			if (stIdentifier == string.Empty)
			{
				// An empty name is never unique.
				return false;
			}

			// Just search for unique object names
			foreach (Guid guidObject in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle, stIdentifier))
			{
				// Get meta object stub to figure out type
				IMetaObjectStub objectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);

				// Tests if device object
				if (typeof(IDeviceObject).IsAssignableFrom(objectStub.ObjectType))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Builds an IEC 61131-3 from a given string and assures that the name is unique.
		/// </summary>
		/// <param name="nProjectHandle">Handle of the project where the rules are enforced (and the search is taking place).</param>
		/// <param name="stBaseName">String to start with. If identifier is not unique the number of the new device is added.</param>
		/// <returns>Unique IEC 61131-3 identifier including the number of the next device.</returns>
		public string CreateUniqueIdentifier(int nProjectHandle, string stBaseName)
		{
			// Tries the base, then base_1, base_2 and so on, or base1 when the base already ends
			// with an underscore. The number is always added to the original base. Example:
			// "Drive" and "Drive_1" taken gives "Drive_2".
			int iModuleNumber = 1;
			string stIdentifier = stBaseName;
			while (!CheckUniqueIdentifier(nProjectHandle, stIdentifier))
			{
				if (stBaseName.EndsWith("_"))
				{
					stIdentifier = stBaseName + iModuleNumber;
				}
				else
				{
					stIdentifier = stBaseName + "_" + iModuleNumber;
				}

				iModuleNumber++;
			}

			return stIdentifier;
		}

		#endregion

		#region Conversion to Configuration Data structures

		/// <summary>
		/// Converts the scanned device into a scanner device item.
		/// </summary>
		/// <returns>Scanner device item that represents this scanned device.</returns>
		internal ScannerDeviceItem ToScannerItem()
		{
			return ToScannerItem(this);
		}
		/// <summary>
		/// Converts the given scanned device into a scanner device item.
		/// </summary>
		/// <param name="scannedDevice">Scanned device to convert.</param>
		/// <returns>Scanner device item that represents the given scanned device.</returns>
		private static ScannerDeviceItem ToScannerItem(ScannedDevice scannedDevice)
		{
			ScannerDeviceItem itemResult = new ScannerDeviceItem();

			// In the default unchecked context, values above int.MaxValue become negative;
			// 0x80000000 turns into int.MinValue.
			itemResult.iVendorId = (int)scannedDevice.uiVendorId;
			itemResult.iProductID = (int)scannedDevice.uiProductID;
			itemResult.iRevision = (int)scannedDevice.uiRevision;
			itemResult.iSlotnumber = scannedDevice.iSlotnumber;
			// The item's DeviceType is filled from DeviceID; the type name in DeviceType is not
			// carried over.
			itemResult.DeviceType = scannedDevice.DeviceID;
			itemResult.ConverterType = scannedDevice.ConverterType;
			itemResult.AdditionalParams = scannedDevice.AdditionalParams;
			itemResult.iDeviceType = scannedDevice.iDeviceType;

			return itemResult;
		}
		#endregion

		List<DeviceScanAdditionalParameters> IScannedDevice.AdditionalParams
		{
			get { return AdditionalParams; }
		}

		string IScannedDevice.DeviceID { get { return DeviceID; } set { DeviceID = value; } }
		int IScannedDevice.DeviceType { get { return iDeviceType; } set { iDeviceType = value; } }
		int IScannedDevice.VendorId { get { return (int)uiVendorId; } }
		int IScannedDevice.ProductID { get { return (int)uiProductID; } }
		int IScannedDevice.Revision { get { return (int)uiRevision; } }
		IDeviceDescription IScannedDevice.DevDesc { get { return this.devsdesc; } }
		string IScannedDevice.DeviceName { get { return DeviceName; } set { DeviceName = value; } }
		bool IScannedDevice.DeviceError { get { return bDeviceError; } set { bDeviceError = value; } }
		int IScannedDevice.Slotnumber { get { return iSlotnumber; } set { iSlotnumber = value; } }
		/// <summary>
		/// Assignments are ignored; the value always follows devIdent.
		/// </summary>
		IDeviceIdentification IScannedDevice.DevIdentification { get { return devIdent; } set { } }
		string IScannedDevice.DeviceTypeName { get { return DeviceType; } set { this.DeviceType = value; } }
		int IScannedDevice.Index { get { return iIndex; } set { iIndex = value; } }
		void IScannedDevice.AddSubDevice(IScannedDevice subDevice) { if (subDevice is ScannedDevice) subDevices.Add(subDevice as ScannedDevice); }
		void IScannedDevice.AddMultiDevDesc(List<IDeviceDescription> liDevsDesc)
		{
			// A null list is treated as empty, and the selection logic still runs.
			LList<IDeviceDescription> liTmp = new LList<IDeviceDescription>();
			if (liDevsDesc != null)
			{
				liTmp.AddRange(liDevsDesc);
			}
			this.AddMultiDevDesc(liTmp);
		}

		string IScannedDevice.BuildIecIdentifier(string stBase)
		{
			return ScannedDevice.BuildIecIdentifier(stBase);
		}

		internal bool IsEmptySlot
		{ get; set; }

		internal IDeviceIdentification devIdent
		{
			// An empty slot reports a new EmptySlotIdentification on every read instead of the
			// selected description's identification.
			get { return IsEmptySlot ? (IDeviceIdentification)new EmptySlotIdentification() : this._multiDevDesc.DevIdent; }
		}

		public IDeviceDescription devsdesc
		{
			get { return this._multiDevDesc.SelectedDevsDesc; }
			// Setting a description that is not a candidate adds it to the list.
			set { this._multiDevDesc.SelectedDevsDesc = value; }
		}	

		public int DevDescCount
		{
			get { return this._multiDevDesc.DeviceDescriptions.Count; }
		}

		#region IScannedDevice2 Members

		public int ExplicitConnectorID
		{
			get { return this.iExplicitConnectorID; }
			set { this.iExplicitConnectorID = value; }
		}

		/// <summary>
		/// Gets the sub devices.
		/// </summary>
		/// <value>sub devices.</value>
		public IList<IScannedDevice> SubDevices
		{
			get { return this.subDevices.ToLList<IScannedDevice>().AsReadOnly(); }
		}

		#endregion
	}
}
