/*
 * Reads IP address and subnet mask settings from host parameters of device connectors and converts
 * them between byte arrays, unsigned integers and dotted strings. Device types 100, 101 and 110
 * are told apart by IsDeviceTypeOf, and the type decides where a value comes from. A type-101
 * device resolves upward to its type-100 parent through GetScannerDevice. A type-100 device for
 * which IsELREVIAScanner is true resolves further to its type-110 parent through
 * GetEthernetDevice. The remaining helpers find connectors by module type and role, locate the PLC
 * device, pick the matching required library and decode a packed version parameter.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.ObjectConstants;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
	/// <summary>
	/// Helper functions for EtherNet/IP scanner, adapter and Ethernet devices
	/// </summary>
	public static class EtherNetIPHelper
	{
		/// <summary>
		/// Get subnet Mask from ethernet adapter in form of byte array
		/// </summary>
		public static byte[] GetSubnetMask(int nProjectHandle, Guid guidDevice)
		{
			string strValue = string.Empty;
			// Four zero bytes are returned when the device is missing, its type matches none of
			// the branches, or the parameter is null or empty.
			byte[] subnetMask = new byte[4];
			
            IMetaObjectStub mosdevice = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidDevice);
			IDeviceObject devobj = CIPHelper.GetDeviceObject(nProjectHandle, guidDevice);

			if (devobj == null)
				return subnetMask;
            if (IsDeviceTypeOf(mosdevice, 100))
            {
                if (IsELREVIAScanner(devobj))
                {
                    // A scanner for which IsELREVIAScanner returns true takes its mask from its
                    // parent Ethernet device, and the Ethernet device reads its own parameter.
                    IDeviceObject pEthernetDev = GetEthernetDevice(((IObject)devobj).MetaObject.ProjectHandle, ((IObject)devobj).MetaObject.ObjectGuid);
                    if (pEthernetDev != null)
                        return GetSubnetMask(((IObject)pEthernetDev).MetaObject.ProjectHandle, ((IObject)pEthernetDev).MetaObject.ObjectGuid);
                }
            	// Reached for a type-100 device for which IsELREVIAScanner is false, or when no
            	// type-110 parent was found. The null-conditional chain leaves strValue null if
            	// the connector, parameter set or parameter 0x101 is absent.
            	var scannerconnector = GetScannerConnector(devobj) as IConnector10;
				strValue = scannerconnector?.HostParameterSet?.GetParameter(0x101)?.Value;
			
            }
				
			else if (IsDeviceTypeOf(mosdevice, 101))
			{
				// A type-101 device has no mask of its own here, so the mask comes from its
				// type-100 parent, and through that possibly from the type-110 device above it.
				IDeviceObject pScannerDevice = GetScannerDevice(nProjectHandle, guidDevice);
				if (pScannerDevice != null)
					return GetSubnetMask(((IObject)pScannerDevice).MetaObject.ProjectHandle, ((IObject)pScannerDevice).MetaObject.ObjectGuid);
			}
			else if (IsDeviceTypeOf(mosdevice, 110))
			{
				var ethnetconnector = GetEthernetConnector(devobj) as IConnector10;
				// The type-110 device keeps its mask in parameter 1 of its module-type-111
				// connector.
				strValue = ethnetconnector?.HostParameterSet?.GetParameter(1)?.Value;
			}

			if (string.IsNullOrEmpty(strValue))
				return subnetMask;

			// The parameter text is turned into bytes by CIPHelper.ConvertStringToByteArray.
			subnetMask = CIPHelper.ConvertStringToByteArray(strValue);
			return subnetMask;
		}

        /// <summary>
        /// Get scanner device object in project
        /// </summary>
		public static IDeviceObject GetScannerDevice(int nProjectHandle, Guid guidDevice)
		{
			// A type-101 stub is swapped for its parent. A type-100 stub passes unchanged, so
			// passing a type-100 device returns that same device. Any other result yields null.
			IMetaObjectStub mosdevice = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidDevice);

			if (IsDeviceTypeOf(mosdevice, 101))
				mosdevice = APEnvironment.ObjectMgr.GetMetaObjectStub(mosdevice.ProjectHandle, mosdevice.ParentObjectGuid);

			if (IsDeviceTypeOf(mosdevice, 100) == false)
				return null;
				
			return CIPHelper.GetDeviceObject(mosdevice.ProjectHandle, mosdevice.ObjectGuid);
		}

		/// <summary>
		/// Get Ethernet device object in project
		/// </summary>
		public static IDeviceObject GetEthernetDevice(int nProjectHandle, Guid guidDevice)
		{
			IMetaObjectStub mosdevice = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidDevice);
			
			// A type-101 device is first lifted to its type-100 parent. The recursive call then
			// takes the type-100 branch.
			if (IsDeviceTypeOf(mosdevice, 101))
			{
				IDeviceObject pScannerDev = GetScannerDevice(nProjectHandle, guidDevice);

				if (pScannerDev == null)
					return null;

				return GetEthernetDevice(((IObject)pScannerDev).MetaObject.ProjectHandle, ((IObject)pScannerDev).MetaObject.ObjectGuid);
			}
			else if (IsDeviceTypeOf(mosdevice, 100))
			{
				// Only a scanner for which IsELREVIAScanner returns true is placed under an
				// Ethernet device; for any other scanner there is none.
				if (IsELREVIAScanner(GetScannerConnector(GetScannerDevice(mosdevice.ProjectHandle, mosdevice.ObjectGuid))))
				{
					// The parent must still pass the type-110 check below. Otherwise the method
					// returns null.
					mosdevice = APEnvironment.ObjectMgr.GetMetaObjectStub(mosdevice.ProjectHandle, mosdevice.ParentObjectGuid);
				}
				else
				{
					return null;
				}
			}
			// Stubs of any type other than 100 or 101 reach this check unchanged, so only a
			// type-110 device returns itself.
			if (IsDeviceTypeOf(mosdevice, 110) == false)
				return null;

			return CIPHelper.GetDeviceObject(mosdevice.ProjectHandle, mosdevice.ObjectGuid);
		}

		/// <summary>
		/// Get IP address in form of byte array
		/// </summary>
		public static byte[] GetIpAddress(int nProjectHandle, Guid guidDevice)
		{
			string strValue = string.Empty;
			byte[] ipAddress = new byte[4];
			IMetaObjectStub metaobject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidDevice);
			IDeviceObject devobj = CIPHelper.GetDeviceObject(nProjectHandle, guidDevice);

			if (devobj == null)
				return ipAddress;
			// Follows the same pattern as GetSubnetMask with one difference. A type-101 device
			// reads parameter 0x100 from its own module-type-101 connector instead of delegating
			// to its parent.
			if (IsDeviceTypeOf(metaobject, 100))
			{
				if (IsELREVIAScanner(devobj))
				{
					IDeviceObject pEthernetDev = GetEthernetDevice(((IObject)devobj).MetaObject.ProjectHandle, ((IObject)devobj).MetaObject.ObjectGuid);
					if (pEthernetDev != null)
						return GetIpAddress(((IObject)pEthernetDev).MetaObject.ProjectHandle, ((IObject)pEthernetDev).MetaObject.ObjectGuid);
				}
				var scanner = GetScannerConnector(devobj) as IConnector10;
				strValue = scanner?.HostParameterSet?.GetParameter(0x100)?.Value;

			}
			else if (IsDeviceTypeOf(metaobject, 101))
			{
				var scanner = GetAdapterConnector(devobj) as IConnector10;
				strValue = scanner?.HostParameterSet?.GetParameter(0x100)?.Value;
			}
			else if (IsDeviceTypeOf(metaobject, 110))
			{
				var ethnetconnector = GetEthernetConnector(devobj) as IConnector10;
				// The type-110 device keeps its address in parameter 0, next to the mask in
				// parameter 1.
				strValue = ethnetconnector?.HostParameterSet?.GetParameter(0)?.Value;
			}


			if (string.IsNullOrEmpty(strValue))
				return ipAddress;

			ipAddress = CIPHelper.ConvertStringToByteArray(strValue);
			return ipAddress;
		}

		public static uint IpArrayToUint(byte[] byArray)
		{
            // Reversing before BitConverter makes the first array byte the most significant on a
            // little-endian machine. For example, {192,168,0,1} is reversed to {1,0,168,192},
            // which reads as 0xC0A80001. Fewer than four bytes makes BitConverter throw.
            return BitConverter.ToUInt32(Enumerable.Reverse(byArray).ToArray(), 0);
		}

		public static byte[] UintToIpArray(uint ip)
		{
            // Inverse of IpArrayToUint: 0xC0A80001 gives {192,168,0,1} on a little-endian machine.
            return Enumerable.Reverse(BitConverter.GetBytes(ip)).ToArray();
		}

		public static bool IsDeviceTypeOf(IMetaObjectStub mosdevice, int DeviceType)
		{
			bool bCompatible = false;
			// The first property that decides wins. That is either an IDeviceProperty with a
			// non-null DeviceIdentification or an IExplicitConProperty. A stub with neither gives
			// false.
			foreach (IObjectProperty prop in mosdevice.Properties)
			{
				if (prop is IDeviceProperty && (prop as IDeviceProperty).DeviceIdentification != null)
				{
					bCompatible = (prop as IDeviceProperty).DeviceIdentification.Type == DeviceType;
					break;
				}
                if (prop is IExplicitConProperty)
				{
					bCompatible = (prop as IExplicitConProperty).ModuleType == DeviceType;
					break;
                }
			}
			return bCompatible;
		}

        public static bool IsELREVIAScanner(IConnector scanner)
        {
            if (scanner == null)
                return false;
            // The parameter text must parse as the boolean true; "True" and "true" both count. A
            // missing parameter or any other text gives false.
            IParameter param = scanner.HostParameterSet.GetParameter(0x70000000);
            bool IsELREVIA;
            return param != null && bool.TryParse(param.Value, out IsELREVIA) && IsELREVIA;
        }

        public static bool IsELREVIAScanner(IDeviceObject scanner)
        {
            return IsELREVIAScanner(GetScannerConnector(scanner));
        }

		public static IConnector10 GetEthernetConnector(IDeviceObject ethernetDevice)
		{
            // Returns the first connector of module type 111, or null if there is none.
            return (from con in ethernetDevice.Connectors.Cast<IConnector>()
                    where con.ModuleType == 111
                    select (IConnector10)con).FirstOrDefault();
		}

        public static IConnector10 GetAdapterConnector(IDeviceObject remoteAdapter)
        {
            IConnector10 conn = null;
            // Accepts the first module-type-101 connector in any role.
            foreach(IConnector item in remoteAdapter.Connectors)
            {
                if(item.ModuleType == 101)
                {
                    conn = (IConnector10)item;
                    break;
                }
            }
            return conn;
        }

        public static IConnector10 GetScannerConnector(IDeviceObject scanner)
        {
            if (scanner == null)
	            return null;
                
            IConnector10 conn = null;
            foreach(IConnector item in scanner.Connectors)
            {
                // Only a module-type-100 connector in the Parent role counts, so a type-100 child
                // connector is skipped.
                if(item.ModuleType == 100 && item.ConnectorRole == ConnectorRole.Parent)
                {
                    conn = (IConnector10)item;
                    break;
                }
            }
            return conn;
        }
        
        public static IConnector10 GetLocalAdapterConnector(IDeviceObject localAdapter)
        {
            IConnector10 conn = null;

            foreach(IConnector item in localAdapter.Connectors)
            {
                // Matches module type 120 in the Parent role.
                if(item.ModuleType == 120  && item.ConnectorRole == ConnectorRole.Parent)
                {
                    conn = (IConnector10)item;
                    break;
                }
            }

            return conn;
        }

        public static IConnector10 GetLocalModuleConnector(IDeviceObject localModule)
        {
            IConnector10 conn = null;

            foreach(IConnector item in localModule.Connectors)
            {
                // Matches module type 102, but in the Child role.
                if(item.ModuleType == 102  && item.ConnectorRole == ConnectorRole.Child)
                {
                    conn = (IConnector10)item;
                    break;
                }
            }

            return conn;
        }

        internal static IConnector GetParentConnector(IConnector connector)
        {
            using (IIoModuleIterator iterator = ((IConnector5)connector as IConnector9).CreateModuleIterator())
            {
                // The iterator moves one level up. The result is null when there is no parent or
                // the parent node is not a connector.
                if (iterator.MoveToParent() && iterator.Current.IsConnector)
                {
                    using (IIoModuleEditorHelper editorHelper = iterator.Current.CreateEditorHelper())
                    {
                        return editorHelper.GetConnector(false);
                    }
                }
            }
            return null;
        }

        internal static bool CheckChildConnectorUsed(IConnector con)
        {
            // Only slot adapters are checked. The connector counts as used when the first module
            // slot of any slot adapter holds a non-empty Guid.
            foreach (IAdapter adapObj in con.Adapters)
            {
                if (adapObj is ISlotAdapter)
                {
                    if (adapObj.Modules.Length != 0 && adapObj.Modules[0] != Guid.Empty)
                        return true;
                }
            }
            return false;
        }

        public static string CreateIP(byte[] byData)
        {
            System.Text.StringBuilder myIPStr = new System.Text.StringBuilder();

            for (int i = 0; i < byData.Length; i++)
            {
                myIPStr.Append(byData[i].ToString());
                if (i < byData.Length - 1)
                    myIPStr.Append(".");
            }
            return myIPStr.ToString();
        }
        
        public static IDeviceObject GetPLCDevice(Guid guiddevice)
		{			
			IDeviceObject currentDevice = null;
			
			IMetaObjectStub plcStub = CIPHelper.GetPLCMetaObjStub(guiddevice);
			if (plcStub != null)
			{
				IMetaObject pPLCObj = null;
				// The PLC object is opened for read only. A device object is returned only when
				// the opened object is an IDeviceObject; otherwise the result is null.
				pPLCObj = APEnvironment.ObjectMgr.GetObjectToRead(plcStub.ProjectHandle, plcStub.ObjectGuid);
				if(pPLCObj != null && pPLCObj.Object != null && pPLCObj.Object is IDeviceObject)
				{
					currentDevice = pPLCObj.Object as IDeviceObject;
				}
			}
			return currentDevice;
		}

		public static IDeviceObject GetPLCDevice(IMetaObjectStub devicestub)
		{
			IDeviceObject currentDevice = null;
			
			IMetaObjectStub plcStub = CIPHelper.GetPLCMetaObjStub(devicestub.ObjectGuid);
			if (plcStub != null)
			{
				IMetaObject pPLCObj = null;
				pPLCObj = APEnvironment.ObjectMgr.GetObjectToRead(plcStub.ProjectHandle, plcStub.ObjectGuid);
				if(pPLCObj != null && pPLCObj.Object != null && pPLCObj.Object is IDeviceObject)
				{
					currentDevice = pPLCObj.Object as IDeviceObject;
				}
			}
			return currentDevice;
		}

		public static IDeviceObject GetPLCDevice(IDeviceObject device)
		{
			IDeviceObject currentDevice = null;
			if (device != null && ((IObject)device).MetaObject != null)
			{
				// Delegates to the stub overload through the device's meta object.
				currentDevice = GetPLCDevice(((IObject)device).MetaObject as IMetaObjectStub);			
			}

			return currentDevice;
		}

	    public static IRequiredLib GetRequiredLib(IConnector scanner)
	    {
			var scannerConnector = scanner as IConnector10;
	    	IRequiredLib retLib = null;
	    	if (scannerConnector != null
	    		&& scannerConnector.DriverInfo != null 
				&& scannerConnector.DriverInfo.RequiredLibs != null
				&& scannerConnector.HostParameterSet.Contains(2007))
	    	{
				IParameter cipParam = scannerConnector.HostParameterSet.GetParameter(2007);
				string libName = "";
				// The library name is the fourth sub-element of parameter 2007 when it exists.
				// Failing that, a scanner for which IsELREVIAScanner is true uses
				// Strings.IoDrvEtherNetIP. Otherwise the name stays empty.
				if(cipParam.SubElements.Count > 3)
				{
					libName = cipParam.SubElements[3].Value;
				}else if (IsELREVIAScanner(scannerConnector))
				{
					libName = Strings.IoDrvEtherNetIP;
				}
	    		foreach (IRequiredLib4 lib4 in scannerConnector.DriverInfo.RequiredLibs)
	    		{
	    			// The name comparison ignores case, and the first match wins. When no name
	    			// matches, the result is null.
	    			if (lib4.LibName.Equals(libName, StringComparison.InvariantCultureIgnoreCase))
	    			{
	    				retLib = lib4;
	    				break;
	    			}
	    		}
	    	}	    	
	    	return retLib;
	    }

	    public static Version ReadVersionParam(IDeviceObject device)
	    {
			// This default is returned when there is no device, no converter, or no connector with
			// a usable 0x70001000 parameter.
			Version version = new Version(3, 5, 0, 0);
		    
	    	IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

			if (device != null && converter != null)
			{
				foreach (IConnector connector in device.Connectors)
				{
					if (connector.HostParameterSet.Contains(0x70001000))
					{
						IParameter versionParam = connector.HostParameterSet.GetParameter(0x70001000);
						object valToParse;
						TypeClass valTypeClass;
						// The parameter text is parsed as an IEC integer literal into an object
						// and its type class.
						converter.GetInteger(versionParam.Value, out valToParse, out valTypeClass);

						UInt32 uiVersion;
						try
						{
							uiVersion = System.Convert.ToUInt32(valToParse);
						}
						catch
						{
							// A value that cannot become a UInt32 skips to the next connector
							// instead of failing.
							continue;
						}

						byte[] byteVersion = BitConverter.GetBytes(uiVersion);
						if (byteVersion.Length == 4)
						{
							// The most significant byte becomes the major number. For example,
							// 0x03050A00 gives bytes {0x00,0x0A,0x05,0x03} on a little-endian
							// machine and so 3.5.10.0.
							version = new Version(byteVersion[3], byteVersion[2], byteVersion[1], byteVersion[0]);
							// The first connector with a convertible value decides the version.
							break;
						}
					}
				}
			}

		    return version;
	    }
    } 
}
