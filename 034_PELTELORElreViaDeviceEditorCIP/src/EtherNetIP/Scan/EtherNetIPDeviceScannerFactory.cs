/*
 * Turns EtherNetIP scan results into scanner tree entries and then into project configuration.
 * Each scanned device's parameter list is wrapped in an ENIPScanHelper, and ENIPScanHelperBuffer
 * caches one helper per IP address; the factory looks helpers up there in GetDeviceType,
 * CreateTree, FindMatchingDevice and SaveData. The first GetDeviceType call of a scan clears that
 * cache and sets a flag, and ScanDevicesToTree resets the flag when it finishes, so the next scan
 * starts with an empty cache. ScanDevicesToTree sorts devices by IP and attaches repository
 * descriptions, putting one whose minor revision matches first. SaveData writes the IP and scanned
 * assembly sizes into the adapter's connections.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.MessageService;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using _3S.ElreVia.DeviceScan;
using IDeviceDescription = PELTELOR.ElreVia.DeviceObject.IDeviceDescription;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP.Scan
{
    /// <summary>
    /// Indexes one scanned device's parameters by ID and parses their string values into IEC
    /// integers on demand.
    /// </summary>
    public class ENIPScanHelper
    {
        /// <summary>
        /// Maps assembly instance number to assembly size, both taken from scan parameter pairs in
        /// the constructor.
        /// </summary>
        readonly Dictionary<UInt32, UInt32> _AssemblyDictionary;
        /// <summary>
        /// Parses parameter strings as IEC integer literals into a boxed value; every numeric
        /// getter here goes through it.
        /// </summary>
        readonly IConverterFromIEC2 _conv;
        /// <summary>
        /// Keyed by lParameterID and holding the same parameter objects as the caller's list, so
        /// changes made through it show up in that list.
        /// </summary>
        readonly Dictionary<long, DeviceScanAdditionalParameters> _paramDictionary;

        public ENIPScanHelper(List<DeviceScanAdditionalParameters> paramlist)
        {
            _conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC() as IConverterFromIEC2;
            this._AssemblyDictionary = new Dictionary<uint, uint>();
            this._paramDictionary = new Dictionary<long, DeviceScanAdditionalParameters>();
            foreach (DeviceScanAdditionalParameters param in paramlist)
            {
                // Dictionary.Add throws on a repeated parameter ID, so the list must not hold
                // duplicate IDs.
                _paramDictionary.Add(param.lParameterID, param);
            }

            // IDs from 2000 up hold assembly instances and ID+1000 holds each size. The loop stops
            // at the first missing ID, so only a contiguous run counts: with 2000 and 2001 present
            // and 2002 missing, 2003 is never read.
            for (long lParameterID = 2000; lParameterID < 3000; lParameterID++)
            {
                DeviceScanAdditionalParameters param;
                if (!_paramDictionary.TryGetValue(lParameterID, out param))
                    break;
                // A value that fails to parse, or an instance number already recorded, throws and
                // is swallowed here; only that pair is skipped and the loop goes on.
                try
                {
                    object oValue;
                    TypeClass iecclass;
                    _conv.GetInteger(param.stValue, out oValue, out iecclass);
                    var assembly = Convert.ToUInt32(oValue);

                    // An instance with no size parameter at ID+1000 is not recorded.
                    if (_paramDictionary.TryGetValue(lParameterID + 1000, out param))
                    {
                        _conv.GetInteger(param.stValue, out oValue, out iecclass);
                        UInt32 size = Convert.ToUInt32(oValue);
                        // Example: parameter 2000 holding "100" and parameter 3000 holding "8"
                        // give the entry 100 -> 8.
                        this._AssemblyDictionary.Add(assembly, size);
                    }
                }
                catch { }

            }
        }

        /// <summary>
        /// Static so it can run before any helper exists: the buffer uses the result as its cache
        /// key and the tree sort uses it for ordering. Returns the first IP parameter's value, or
        /// an empty string if there is none.
        /// </summary>
        public static string GetIPAddress(List<DeviceScanAdditionalParameters> paramlist)
        {
            string strIP = String.Empty;
            foreach (DeviceScanAdditionalParameters param in paramlist)
            {
                if (param.lParameterID == (int)EnIPParameterId.IP_Address)
                {
                    strIP = param.stValue;
                    break;
                }
            }
            return strIP;
        }

        /// <summary>
        /// Returns false for any instance not collected from a 2000/3000 pair in the constructor.
        /// </summary>
        public bool GetAssemblySize(UInt32 uiAssembly, out UInt32 uiAssemblySize)
        {
            return this._AssemblyDictionary.TryGetValue(uiAssembly, out uiAssemblySize);
        }

        /// <summary>
        /// The result tells whether an IP parameter exists; param stays null when the lookup fails,
        /// and strIP is then empty.
        /// </summary>
        public bool GetIPAddress(out string strIP)
        {
            DeviceScanAdditionalParameters param;
            strIP = this._paramDictionary.TryGetValue((int)EnIPParameterId.IP_Address, out param)
                        ? param.stValue
                        : string.Empty;
            return param != null;
        }

        /// <summary>
        /// A missing product name gives the fallback text "Unknown Device" and a false result,
        /// which callers here ignore.
        /// </summary>
        public bool GetProductName(out string stProductName)
        {
            DeviceScanAdditionalParameters param;
            if (this._paramDictionary.TryGetValue((int)EnIPParameterId.ProductName, out param))
            {
                stProductName = param.stValue;
            }
            else
            {
                stProductName = "Unknown Device";
            }

            return param != null;
        }

        /// <summary>
        /// A missing product type falls back to the EnIPParameterValues default; a value that fails
        /// to parse is not caught here.
        /// </summary>
        public bool GetProductType(out UInt32 uiProductType)
        {

            DeviceScanAdditionalParameters param;
            if (this._paramDictionary.TryGetValue((int)EnIPParameterId.ProductType, out param))
            {
                object oValue;
                TypeClass iecclass;
                _conv.GetInteger(param.stValue, out oValue, out iecclass);
                uiProductType = Convert.ToUInt32(oValue);
            }
            else
            {
                uiProductType = (uint)EnIPParameterValues.ProductType;
            }
            return param != null;
        }

        /// <summary>
        /// Same pattern as GetProductType, with the EnIPParameterValues default minor revision.
        /// </summary>
        public bool GetMinorRevision(out UInt32 uiMinorRevision)
        {
            DeviceScanAdditionalParameters param;
            if (this._paramDictionary.TryGetValue((int)EnIPParameterId.MinorRevision, out param))
            {
                object oValue;
                TypeClass iecclass;
                _conv.GetInteger(param.stValue, out oValue, out iecclass);
                uiMinorRevision = Convert.ToUInt32(oValue);
            }
            else
            {
                uiMinorRevision = (uint)EnIPParameterValues.MinorRevision;
            }
            return param != null;
        }

        /// <summary>
        /// Rewrites the serial number in place as decimal plus hex, so the serial column in the
        /// scanner shows both forms. Empty or whitespace values are left alone, and parse failures
        /// leave the value unchanged.
        /// </summary>
        public void UpdateSerialNumberParameter()
        {
            DeviceScanAdditionalParameters param;
            if (this._paramDictionary.TryGetValue((int)ScannerParameterId.SerialNumber, out param) && !string.IsNullOrWhiteSpace(param.stValue))
            {
                try
                {
                    object oValue;
                    TypeClass iecclass;
                    _conv.GetInteger(param.stValue, out oValue, out iecclass);
                    var serial = Convert.ToUInt32(oValue);
                    // Example: "4660" becomes "4660 (16#1234)".
                    param.stValue = serial.ToString() + " (16#" + serial.ToString("X") + ")";
                }
                catch { }
            }
        }
    }


    /// <summary>
    /// Scanner factory for EtherNetIP devices. It adds IP and serial number columns, builds the
    /// device tree, matches scanned devices to descriptions and to configured devices, and writes
    /// scan results back into the configuration.
    /// </summary>
    [TypeGuid("{B3CA64EF-EDAB-43CC-A018-C0E9B5BC92D7}")]
    public class ENIPDeviceScannerFactory : IDeviceScannerFactory, IScannerBusPositionIndependent, IDeviceScannerTree
    {
        /// <summary>
        /// Holds the helpers for the current scan, keyed by IP; cleared on the first GetDeviceType
        /// call of each scan.
        /// </summary>
        readonly ENIPScanHelperBuffer _scanHelperBuffer = new ENIPScanHelperBuffer();
        /// <summary>
        /// True from the first GetDeviceType call of a scan until ScanDevicesToTree ends.
        /// </summary>
        bool _bScanStarted;
        /// <summary>
        /// Devices are matched by IP address in FindMatchingDevice, not by their position on a bus.
        /// </summary>
        public bool BusPositionIndependent
        {
            get
            {
                return true;
            }
        }


        public bool CheckInput(DeviceScanAdditionalParameters Additionalparams, string stData)
        {
            return true;
        }
        /// <summary>
        /// Only the EtherNetIP IP address is converted here, through CIPHelper. Other EtherNetIP
        /// parameters ask for the default converter, and other device types get null with the flag
        /// left false.
        /// </summary>
        public byte[] ConvertParameterToData(int iDeviceType, DeviceScanAdditionalParameters param, ref bool bUseDefaultConverter)
        {
            byte[] byteData = null;
            bUseDefaultConverter = false;
            if (iDeviceType == (int)SlaveDeviceType.EthernetIP)
            {
                if (param.lParameterID == (int)EnIPParameterId.IP_Address)
                {
                    byteData = CIPHelper.ConvertStringToByteArray(param.stValue);
                }
                else
                {
                    bUseDefaultConverter = true;
                }
            }
            return byteData;
        }
        /// <summary>
        /// Reads IP4LENGTH bytes from the tag reader and formats them as an IP string; the other
        /// cases follow ConvertParameterToData.
        /// </summary>
        public string ConvertStringFromParameter(int iDeviceType, long lParameterID, IServiceTagReader str, ref bool bUseDefaultConverter)
        {
            string strValue = string.Empty;
            bUseDefaultConverter = false;
            if (iDeviceType == (int)SlaveDeviceType.EthernetIP)
            {
                if (lParameterID == (int)EnIPParameterId.IP_Address)
                {
                    strValue = EtherNetIPHelper.CreateIP(str.ReadBytes(ScannerHelper.IP4LENGTH));
                }
                else
                {
                    bUseDefaultConverter = true;
                }
            }
            return strValue;
        }
        public void DeviceSelectChanged(List<DeviceScanAdditionalParameters> paramlist)
        {
            return;
        }
        /// <summary>
        /// Always reports not enabled, with bMatch false.
        /// </summary>
        public bool Enabled(int iDeviceType, out bool bMatch)
        {
            bMatch = false;
            return bMatch;
        }
        /// <summary>
        /// Marks every scan parameter read-only and always accepts the list.
        /// </summary>
        public bool FilterData(List<DeviceScanAdditionalParameters> paramlist)
        {
            foreach (DeviceScanAdditionalParameters param in paramlist)
            {
                param.bEditable = false;
            }
            return true;
        }
        /// <summary>
        /// Returns the first configured object whose device ID equals the scanned device type,
        /// ignoring case, and whose adapter IP equals the scanned IP. It returns Guid.Empty if the
        /// scan gave no IP, if nothing matches, or if the object or its adapter cannot be resolved.
        /// </summary>
        public Guid FindMatchingDevice(ScannerDeviceItem scannerDeviceItem, int nProjectHandle, Guid[] MatchingObjectGuids)
        {
            Guid foundGuid = Guid.Empty;
            ENIPScanHelper scanHelper = this._scanHelperBuffer.GetScanHelper(scannerDeviceItem.AdditionalParams);
            if (scanHelper != null)
            {
                string ipAddress = string.Empty;
                if (scanHelper.GetIPAddress(out ipAddress))
                {
                    foreach (Guid confGuid in MatchingObjectGuids)
                    {
                        IDeviceObject devobj = CIPHelper.GetDeviceObject(APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, confGuid));
                        if (devobj != null && devobj.DeviceIdentification.Id.Equals(scannerDeviceItem.DeviceType, StringComparison.InvariantCultureIgnoreCase))
                        {
                            IConnector adapter = EtherNetIPHelper.GetAdapterConnector(devobj);
                            if (adapter != null)
                            {
                                EthernetIPDevice enipDevice = new EthernetIPDevice(adapter);
                                if (enipDevice.GetIP().Equals(ipAddress))
                                {
                                    foundGuid = confGuid;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return foundGuid;
        }
        public List<Control> GetAdditionalControls(int iDeviceType)
        {
            return new List<Control>();
        }
        /// <summary>
        /// Defines the two scanner columns for EtherNetIP, IP address and serial number; every
        /// other device type gets null.
        /// </summary>
        public List<DeviceScanAdditionalParameters> GetAdditionalParameters(int iDeviceType)
        {
            List<DeviceScanAdditionalParameters> paramlist = null;
            //SlaveFactory
            if (iDeviceType == (int)SlaveDeviceType.EthernetIP)
            {
                paramlist = new List<DeviceScanAdditionalParameters>();
                DeviceScanAdditionalParameters ip = new DeviceScanAdditionalParameters
                {
                    nColumnIndex = 0,
                    stColumnName = Strings.IPAddress,
                    lParameterID = (int)EnIPParameterId.IP_Address,
                    wType = (int)TypeClass.String,
                    factory = this,
                    stValue = "",
                    bEditable = false
                };
                paramlist.Add(ip);

                DeviceScanAdditionalParameters serialnumber = new DeviceScanAdditionalParameters
                {
                    nColumnIndex = 1,
                    stColumnName = Strings.SerialNumber,
                    lParameterID = (int)ScannerParameterId.SerialNumber,
                    wType = (int)TypeClass.String,
                    factory = this,
                    stValue = "",
                    bEditable = false
                };

                paramlist.Add(serialnumber);
            }
            return paramlist;
        }

        public IDeviceDescriptionConverterFactory GetConverter()
        {
            return null;
        }
        /// <summary>
        /// Builds the type key vendor_productType_product_revision in decimal. Example: vendor 1,
        /// product type 12, product 5 and revision 2 give "1_12_5_2". The ints are cast to uint, so
        /// a negative value prints as a large number.
        /// </summary>
        public string GetDeviceType(int iDeviceType, int iVendorID, int iProductID, int iRevision, List<DeviceScanAdditionalParameters> paramlist)
        {
            // The first call of a scan drops helpers from the previous scan, since a new device at
            // the same IP would otherwise get the old cached parameters.
            if (!this._bScanStarted)
            {
                this._scanHelperBuffer.Clear();
                this._bScanStarted = true;
            }
            uint uiProductType;
            ENIPScanHelper scanHelper = this._scanHelperBuffer.GetScanHelper(paramlist);
            if (scanHelper != null)
            {
                scanHelper.GetProductType(out uiProductType);
            }
            else
            {
                // With no IP in the list there is no helper, so the default product type is used.
                uiProductType = (uint)EnIPParameterValues.ProductType;
            }
            return ((uint)iVendorID).ToString() + "_" + uiProductType.ToString() + "_" + ((uint)iProductID).ToString() + "_" + ((uint)iRevision).ToString();
        }
        /// <summary>
        /// Reports a match for CANopen as well as for EtherNetIP.
        /// </summary>
        public bool GetMatch(int iDeviceType)
        {
            return iDeviceType == (int)SlaveDeviceType.CANopen || iDeviceType == (int)SlaveDeviceType.EthernetIP;
        }
        public bool GetParameterEquality(DeviceScanAdditionalParameters parameter, int nProjectHandle, Guid ConfigObjectGuid)
        {
            return true;
        }
        public bool IdentifyButtonAvailable(int iDeviceType)
        {
            return false;
        }
        public bool IdentifyButtonClicked(List<DeviceScanAdditionalParameters> paramlist, IDeviceDescription devdesc)
        {
            return false;
        }
        public bool NominateButtonAvailable(int iDeviceType)
        {
            return false;
        }
        public bool NominateButtonClicked(List<DeviceScanAdditionalParameters> paramlist, IDeviceDescription devdesc)
        {
            return false;
        }
        /// <summary>
        /// Returns false when the scan gave no IP. The IP is set first; a failed SetIP makes the
        /// result false but does not stop the assembly update. The connections are then read,
        /// resized, saved, and only after that used to build the mapping.
        /// </summary>
        public bool SaveData(List<DeviceScanAdditionalParameters> paramlist, IDeviceObject device, IDeviceObject rootdevice)
        {
            bool bResult = false;
            ENIPScanHelper scanHelper = this._scanHelperBuffer.GetScanHelper(paramlist);
            if (scanHelper != null)
            {
                bResult = true;
                IConnector10 adapter = EtherNetIPHelper.GetAdapterConnector(device);

                EthernetIPDevice enipDevice = new EthernetIPDevice(adapter);

                //IP Adresse
                var strIP = String.Empty;
                if (scanHelper.GetIPAddress(out strIP))
                {
                    // &= keeps the result false once any step has failed.
                    bResult &= enipDevice.SetIP(strIP);
                }
                else
                {
                    bResult = false;
                }

                //Assembly anpassen
                ArrayList connections = enipDevice.ReadAllConnectionsFromConfig(adapter);
                // For each connection, the size is replaced only if the scan reported a size for
                // that assembly instance. The producing assembly feeds ToSize and the consuming
                // assembly feeds OtSize, and each assembly's own Size is kept equal to it.
                foreach (EthernetIpConnection connection in connections)
                {
                    if (connection.ProducingAssembly != null)
                    {
                        if (connection.ProducingAssembly.AssemblyInstance != null)
                        {
                            UInt32 assemblySize;
                            if (scanHelper.GetAssemblySize((uint)connection.ProducingAssembly.AssemblyInstance, out assemblySize))
                            {
                                connection.ToSize = assemblySize;
                                connection.ProducingAssembly.Size = (int)connection.ToSize;
                            }
                        }
                    }
                    if (connection.ConsumingAssembly != null)
                    {
                        if (connection.ConsumingAssembly.AssemblyInstance != null)
                        {
                            UInt32 assemblySize;
                            if (scanHelper.GetAssemblySize((uint)connection.ConsumingAssembly.AssemblyInstance, out assemblySize))
                            {
                                connection.OtSize = assemblySize;
                                connection.ConsumingAssembly.Size = (int)connection.OtSize;
                            }
                        }
                    }
                }

                // Saved before the mapping is built, so the mapping sees the updated sizes.
                enipDevice.SaveAllConnectionsToConfig(adapter, connections);

                // Builds the mapping from the same in-memory list, sizes included.
                enipDevice.CreateConnectionMapping(adapter, connections);
            }
            return bResult;
        }

        /// <summary>
        /// Builds the sorted tree, then attaches matching descriptions. Items with no match get
        /// DeviceError. The finally block clears the scan flag even if an exception is thrown, so
        /// the next GetDeviceType call starts a fresh cache.
        /// </summary>
        public List<IScannedDevice> ScanDevicesToTree(List<IScannedDevice> scannedDevices)
        {
            List<IScannedDevice> lTree = null;
            try
            {
                lTree = CreateTree(scannedDevices);
                foreach (IScannedDevice item in lTree)
                {
                    // Items with no IP have no helper and are left as they are.
                    if (this._scanHelperBuffer.GetScanHelper(item.AdditionalParams) != null)
                    {
                        List<IDeviceDescription> lDevdescs = FindMatchingDevdescs(item);
                        if (lDevdescs.Count > 0)
                        {
                            item.AddMultiDevDesc(lDevdescs);
                            // When a description is attached, its name replaces the DeviceNotFound
                            // placeholder set in CreateTree, and "Name(Version)" replaces the
                            // vendor/product type text.
                            if (item.DevDesc != null)
                            {
                                item.DeviceName = item.BuildIecIdentifier(item.DevDesc.DeviceInfo.Name);
                                if (item.DevDesc != null)
                                {
                                    StringBuilder sb = new StringBuilder(item.DevDesc.DeviceInfo.Name);
                                    sb.Append("(");
                                    sb.Append(item.DevDesc.DeviceIdentification.Version);
                                    sb.Append(")");
                                    item.DeviceTypeName = sb.ToString();
                                }
                            }
                        }
                        else
                        {
                            item.DeviceError = true;
                        }
                    }
                }
                return lTree;
            }
            finally
            {
                this._bScanStarted = false;
            }
        }

        public void UploadButtonClicked(List<DeviceScanAdditionalParameters> paramlist, IDeviceDescription devdesc)
        {
            return;
        }
        public bool UploadDeviceDescriptionAvailable(int iDeviceType)
        {
            return false;
        }

        /// <summary>
        /// Keeps only EtherNetIP items that have an IP, formats their serial number, and gives each
        /// a placeholder name and a descriptive type name. Index is set in the order found, before
        /// sorting, so after the sort it no longer matches list position.
        /// </summary>
        List<IScannedDevice> CreateTree(List<IScannedDevice> scannedDevices)
        {
            List<IScannedDevice> lTree = new List<IScannedDevice>();
            for (int i = 0; i < scannedDevices.Count; i++) //CIP-12
            {
                IScannedDevice item = scannedDevices[i];
                if (item.DeviceType == (int)SlaveDeviceType.EthernetIP)
                {
                    ENIPScanHelper scanHelper = this._scanHelperBuffer.GetScanHelper(item.AdditionalParams);
                    if (scanHelper != null)
                    {
                        // Called once per item here; it changes the shared parameter object that
                        // the scanner displays.
                        scanHelper.UpdateSerialNumberParameter();

                        item.Index = lTree.Count;
                        lTree.Add(item);
                        item.DeviceName = Strings.DeviceNotFound;

                        //Produkt bestimmen
                        string productName;
                        scanHelper.GetProductName(out productName);

                        //Minor Revision bestimmen
                        uint uiMinorRevision = 0;
                        scanHelper.GetMinorRevision(out uiMinorRevision);

                        // Numbers are shown in hex with the IEC 16# prefix. Example: vendor 1,
                        // product 42, revision 3 and minor revision 5 give "Name (Vendor ID: 16#1,
                        // Product Code: 16#2A, Major Revision: 16#3, Minor Revision: 16#5)".
                        item.DeviceTypeName = string.Format("{0} (Vendor ID: 16#{1:X}, Product Code: 16#{2:X}, Major Revision: 16#{3:X}, Minor Revision: 16#{4:X})", new Object[] { productName, item.VendorId, item.ProductID, item.Revision, uiMinorRevision });
                    }
                }
            }

            lTree.Sort(delegate (IScannedDevice IDev1, IScannedDevice IDev2)
            {
                try
                {
                    byte[] ipArray1 = CIPHelper.ConvertStringToByteArray(ENIPScanHelper.GetIPAddress(IDev1.AdditionalParams));
                    byte[] ipArray2 = CIPHelper.ConvertStringToByteArray(ENIPScanHelper.GetIPAddress(IDev2.AdditionalParams));
                    if (ipArray1.Length == ScannerHelper.IP4LENGTH && ipArray2.Length == ScannerHelper.IP4LENGTH)
                    {
                        for (int iIndex = 0; iIndex < ScannerHelper.IP4LENGTH; iIndex++)
                        {
                            if (ipArray1[iIndex].CompareTo(ipArray2[iIndex]) != 0)
                            {
                                return ipArray1[iIndex].CompareTo(ipArray2[iIndex]);
                            }
                        }
                    }
                }
                catch { }
                return 0;
            }
            );

            return lTree;
        }
        /// <summary>
        /// Moves to the front the first description whose minor revision equals the scanned one.
        /// The list is changed in place and also returned.
        /// </summary>
        List<IDeviceDescription> GetMatchingDevdesc(List<IDeviceDescription> lDevdescs, IScannedDevice scannerItem)
        {
            var scanHelper = this._scanHelperBuffer.GetScanHelper(scannerItem.AdditionalParams);
            uint uiMinorRevision = 0;
            uint uiHighestMinorRevision = 0;
            // The caller only gets here for items that have a helper, so scanHelper is not null.
            scanHelper.GetMinorRevision(out uiMinorRevision);
            int index = 0;


            foreach (IDeviceDescription desc in lDevdescs)
            {
                // The minor revision is read from the text after the last '#' in the version; text
                // that does not parse gives 0.
                string[] arrVersionParts = desc.DeviceIdentification.Version.Split('#');
                uint uiDescMinorRevision = 0;
                UInt32.TryParse(arrVersionParts[arrVersionParts.Length - 1], out uiDescMinorRevision);

                if (uiDescMinorRevision == uiMinorRevision)
                {
                    index = lDevdescs.IndexOf(desc);
                    break;
                }
                if (uiDescMinorRevision > uiHighestMinorRevision)
                {
                    uiHighestMinorRevision = uiDescMinorRevision;
                }
            }
            //move first one
            IDeviceDescription first = lDevdescs[0];
            lDevdescs[0] = lDevdescs[index];
            lDevdescs[index] = first;

            return lDevdescs;
        }
        /// <summary>
        /// Collects the EtherNetIP descriptions in the repository whose ID equals the scanned
        /// DeviceID, ignoring case, and orders them by minor revision match. Any exception ends the
        /// search, and the list is returned as it stands.
        /// </summary>
        List<IDeviceDescription> FindMatchingDevdescs(IScannedDevice scannerItem)
        {
            List<IDeviceDescription> lDevdescs = new List<IDeviceDescription>();
            try
            {
                if (scannerItem.DeviceType == (int)SlaveDeviceType.EthernetIP)
                {

                    foreach (IDeviceDescription devDesc in APEnvironment.DeviceRepository.GetAllDevices())
                    {
                        if (devDesc.DeviceIdentification.Type == (int)SlaveDeviceType.EthernetIP)
                        {
                            if (devDesc.DeviceIdentification.Id.Equals(scannerItem.DeviceID, StringComparison.InvariantCultureIgnoreCase))
                            {
                                lDevdescs.Add(devDesc);
                            }
                        }
                    }
                    if (lDevdescs.Count > 0)
                    {
                        lDevdescs = GetMatchingDevdesc(lDevdescs, scannerItem);
                    }
                }
            }
            catch { }
            return lDevdescs;
        }
    }
    /// <summary>
    /// Caches one ENIPScanHelper per exact IP string, so repeated lookups during a scan reuse the
    /// parsed parameters.
    /// </summary>
    public class ENIPScanHelperBuffer
    {
        private readonly Dictionary<string, ENIPScanHelper> _scanHelperBuffer;
        public ENIPScanHelperBuffer()
        {
            this._scanHelperBuffer = new Dictionary<string, ENIPScanHelper>();
        }

        public void Clear()
        {
            _scanHelperBuffer.Clear();
        }

        /// <summary>
        /// Returns null for a list without an IP. Otherwise it returns the helper built from the
        /// first list seen for that IP; later lists with the same IP are not read again until
        /// Clear.
        /// </summary>
        public ENIPScanHelper GetScanHelper(List<DeviceScanAdditionalParameters> paramlist)
        {
            ENIPScanHelper scanHelper = null;

            //IP Adresse
            var ipAddress = ENIPScanHelper.GetIPAddress(paramlist);
            if (!string.IsNullOrEmpty(ipAddress))
            {
                if (!_scanHelperBuffer.TryGetValue(ipAddress, out scanHelper))
                {
                    scanHelper = new ENIPScanHelper(paramlist);
                    _scanHelperBuffer[ipAddress] = scanHelper;
                }
            }
            return scanHelper;
        }
    }

}
