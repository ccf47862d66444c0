/*
 * Scans the devices below a project device and identifies or nominates one of the scanned devices.
 * Each call first looks for a factory GUID, taken from the root device's "scan-factory-guid"
 * attribute or from the PLC's target settings. If a scanner gateway can be created from it, that
 * gateway does the work. Otherwise the code walks up the project tree to the device that names a
 * communication gateway and sends device-scan services to that online device. The shared instance
 * keeps the online device, the Devices result list and the error and finished flags between calls.
 * A scan sends an asynchronous service and pumps the Forms message loop until ScanCallback, the
 * watchdog timer or CancelScan sets _bFinished, while Disconnect releases the connection the calls
 * opened.
 */
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.IO;
using System.Threading;
using PELTELOR.ElreVia.Core.Objects;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Device;
using _3S.ElreVia.DeviceScan;
using ELREVIA.AuthZipArchive;

namespace PELTELOR.ElreVia.DeviceScan
{
    /// <summary>
    /// Callers reach it through Instance, and the online device, result list and flags stay on that
    /// object between calls, so a scan, a later identify and Disconnect all act on the same
    /// connection.
    /// </summary>
    public class ScanDeviceFromTarget
    {

        /// <summary>
        /// Tag IDs for device-scan requests and replies. TAG_DEVICESCAN_LIST is the complex tag
        /// that wraps the root-device and parameter data tags of a request, and in a scan reply
        /// each such complex tag describes one device.
        /// </summary>
        public const UInt32 TAG_DEVICESCAN_LIST = 129;
        public const UInt32 TAG_SERVICE_RESULT = 1;
        public const UInt32 TAG_DEVICESCAN_CONNECTOR = 2;
        public const UInt32 TAG_DEVICESCAN_PARAMETER = 3;
        public const UInt32 TAG_DEVICESCAN_ROOTDEVICE = 4;

        /// <summary>
        /// Data tag in a reply carrying a runtime return code, which is passed to ShowErrors.
        /// </summary>
        private const uint TAG_PLCHDLR_RETURNVALUE = 0xFF7F;

        /// <summary>
        /// Result codes from the TAG_SERVICE_RESULT tag or from ScanResultParser.
        /// INFORMATION_MISSING makes ScanCallback send the same service again instead of finishing.
        /// </summary>
        private const ushort SCAN_RESULT_NO_ERROR = 0;
        private const ushort SCAN_RESULT_INFORMATION_MISSING = 10;

        /// <summary>
        /// Codes that ShowErrors turns into messages. Any other nonzero code only sets the error
        /// flag.
        /// </summary>
        private const ushort CMD_LOGINMISSING = 23;
        private const ushort CMD_NOTANDPROLIC = 769;
        private const ushort CMD_COMMANDNOTEXECUTED = 770;

        /// <summary>
        /// Parameter IDs in TAG_DEVICESCAN_PARAMETER tags. ScanCallback maps IDs 1 to 6 and 8 onto
        /// ScannedDevice fields and keeps any other ID, 7 included, as an additional parameter.
        /// IdentifyNominateDevice writes PARAM_IDENTIFY itself.
        /// </summary>
        private const int PARAM_VENDORID = 1;
        private const int PARAM_PRODUCTCODE = 2;
        private const int PARAM_DEVICEREVISION = 3;
        private const int PARAM_DEVICETYPE = 4;
        private const int PARAM_SLOTNUMBER = 5;
        private const int PARAM_DEVICEDESCRIPTION = 6;
        private const int PARAM_IDENTIFY = 7;
        private const int PARAM_MODULETYPE = 8;

        /// <summary>
        /// Command group and command numbers passed to CreateService. The commands count up from 1
        /// in declaration order.
        /// </summary>
        internal enum CommandGroup : ushort
        {
            DEVICESCAN = 11
        }

        internal enum IOMgrCommands : ushort
        {
            IOMGRSCANMODULES = 1,
            IOMGRIDENTIFY,
            IOMGRNOMINATE,
            IOMGRUPLOADDESCRIPTION,
        }

        /// <summary>
        /// Created when the type is first used and handed out by Instance.
        /// </summary>
        private static ScanDeviceFromTarget s_Instance = new ScanDeviceFromTarget();
        public static ScanDeviceFromTarget Instance
        {
            get { return s_Instance; }
        }
        
        /// <summary>
        /// Owner token passed to both SharedConnect and SharedDisconnect, so the release names the
        /// same owner as the connect.
        /// </summary>
        readonly private Object _ConnectObject = new Object();

        /// <summary>
        /// Supplies device type names, parameter conversions and description converters. If it also
        /// implements IScanResultProvider, ScanCallback leaves the parsing of scan replies to it.
        /// </summary>
        IDeviceScannerFactory _factory = null;
        /// <summary>
        /// Gets or sets the Device Scanner Factory for the current online scan.
        /// </summary>
        public IDeviceScannerFactory Factory
        {
            get { return _factory; }
            set { _factory = value; }
        }

        /// <summary>
        /// Set by GetGatewayGuid when the walk finds a device with a gateway. While it is non-null,
        /// ScanDevices and IdentifyNominateDevice use it for the target settings lookup instead of
        /// searching connectors. Nothing here clears it, so it holds the value from the latest walk
        /// that found a gateway.
        /// </summary>
        IDeviceIdentification _plcidentification = null;
        /// <summary>
        /// A Forms timer ticks on the UI thread, so its Tick only runs while the wait loop in
        /// GetDevices calls DoEvents. GetDevices sets its interval and handler.
        /// </summary>
        readonly private System.Windows.Forms.Timer _watchdogTimer = new System.Windows.Forms.Timer();

        /// <summary>
        /// Returns the object GUID of the nearest device, starting at rootDevice and moving up
        /// through parents, whose communication settings name a gateway. It returns Guid.Empty if
        /// the walk reaches an object with no parent. It also returns Empty at once if rootDevice's
        /// own stub is not a device type. Example: for a module under a PLC whose settings name a
        /// gateway, the module has no gateway, so the walk steps to the PLC, records its
        /// identification and returns the PLC's GUID.
        /// </summary>
        internal Guid GetGatewayGuid(IDeviceObject rootDevice)
        {
            Guid gwobjectGuid = rootDevice.MetaObject.ObjectGuid;
            IMetaObjectStub obj = APEnvironment.ObjectMgr.GetMetaObjectStub(rootDevice.MetaObject.ProjectHandle, gwobjectGuid);
            // Only a device object starts the walk. Any other root type skips straight to
            // Guid.Empty.
            if (typeof(IDeviceObject).IsAssignableFrom(obj.ObjectType))
            {
                bool bFindGateway = false;
                do
                {
                    IMetaObject metaGateway = APEnvironment.ObjectMgr.GetObjectToRead(rootDevice.MetaObject.ProjectHandle, gwobjectGuid);
                    IDeviceObject devobj = null;
                    if (metaGateway.Object is IDeviceObject)
                    {
                        devobj = (IDeviceObject)metaGateway.Object;
                    }
                    // An explicit connector stands for its device. The GUID is switched to that
                    // device so a match returns the device's own GUID rather than the connector's.
                    if (metaGateway.Object is IExplicitConnector)
                    {
                        devobj = ((IExplicitConnector)(metaGateway.Object as IExplicitConnector)).GetDeviceObject();
                        if (devobj != null)
                            gwobjectGuid = devobj.MetaObject.ObjectGuid;
                    }
                    if (devobj != null)
                    {
                        // A device with a gateway ends the walk, and its identification is kept in
                        // _plcidentification for later target settings lookups.
                        if (devobj.CommunicationSettings.Gateway != Guid.Empty)
                        {
                            _plcidentification = devobj.DeviceIdentification;
                            bFindGateway = true;
                        }
                        else
                        {
                            // A device without a gateway passes the walk to its parent. An empty
                            // parent GUID means the top was reached, and the loop ends with
                            // Guid.Empty as the result.
                            gwobjectGuid = metaGateway.ParentObjectGuid;
                            if (gwobjectGuid == Guid.Empty)
                            {
                                bFindGateway = true;
                            }
                        }
                    }
                    else
                    {
                        // Objects that are neither a device nor an explicit connector are passed
                        // through to their parent in the same way.
                        gwobjectGuid = metaGateway.ParentObjectGuid;
                        if (gwobjectGuid == Guid.Empty)
                        {
                            bFindGateway = true;
                        }
                    }
                }
                while (!bFindGateway);
                // The loop only ends with bFindGateway set, so the result is either the gateway
                // device's GUID or Guid.Empty.
                if(bFindGateway)
                return gwobjectGuid;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Holds the results of the latest scan. Each scan clears and refills this same instance
        /// and returns it, so a caller holding the reference sees the results of later scans too.
        /// </summary>
        public LList<ScannedDevice> Devices = new LList<ScannedDevice>();

        /// <summary>
        /// Scans the devices below rootDevice and returns Devices. iType is the connector module
        /// type whose module address goes into the request. A scanner gateway is used if one can be
        /// created from the factory GUID. Otherwise the scan runs online through the gateway
        /// device. Failures are reported through the message service and set Error instead of being
        /// thrown.
        /// </summary>
        public LList<ScannedDevice> ScanDevices(IDeviceObject rootDevice, int iType)
        {
            // Cleared first so that Error after the call describes only this scan.
            _bError = false;
            Guid gwobjectGuid = this.GetGatewayGuid(rootDevice);
            IDeviceIdentification PLCIdentification = null;
            string FactoryGuid = string.Empty;
            // The factory GUID source is chosen in order. A known PLC identification goes to the
            // target settings, and the root attribute is then not read. Otherwise a
            // "scan-factory-guid" attribute wins. Otherwise the identification of the first
            // connector host found, or of rootDevice itself, goes to the target settings.
            if (_plcidentification != null)
            {
                PLCIdentification = _plcidentification;
            }
            else
                if (rootDevice.Attributes != null && rootDevice.Attributes["scan-factory-guid"] != null)
                {
                    string s = rootDevice.Attributes["scan-factory-guid"];
                    if (s != null)
                        FactoryGuid = s;
                }
                else
                {
                    IDeviceObject idev = null;
                    foreach (IConnector conn in rootDevice.Connectors)
                    {
                        IConnector3 conn3 = (IConnector)conn as IConnector3;
                        if (conn3 != null)
                        {
                            idev = conn3.GetHost();
                            if (idev != null)
                                break;
                        }
                    }
                    if (idev != null)
                        PLCIdentification = idev.DeviceIdentification;
                    else
                        PLCIdentification = rootDevice.DeviceIdentification;
                }
            // Reached when no attribute gave a GUID. An empty setting leaves FactoryGuid empty,
            // and the online scan is used.
            if (FactoryGuid == string.Empty)
            {
                ITargetSettings targetSetting = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(PLCIdentification);
                FactoryGuid = LocalTargetSettings.ScanFactoryGuid.GetStringValue(targetSetting);
            }
           
            if (FactoryGuid != string.Empty)
            {
                // A value that is not in GUID format makes this constructor throw before the try
                // below, so the exception leaves ScanDevices.
                Guid guidScan = new Guid(FactoryGuid);
                IScannerGateway gw = null;
                try
                {
                    // A null gateway is not an error. Control drops through to the online scan
                    // after this block.
                    gw = APEnvironment.TryCreateScannerGateway(guidScan);
                    if (gw != null)
                    {
                        // If ScanForDevices throws, Devices has not been cleared yet and still
                        // holds the previous results when the catch returns it.
                        List<ScannerDeviceItem> lResult = gw.ScanForDevices(rootDevice);
                        Devices.Clear();
                        foreach (ScannerDeviceItem item in lResult)
                        {
                            ScannedDevice scanitem = new ScannedDevice();
                            scanitem.uiVendorId = (uint)item.iVendorId;
                            scanitem.uiProductID = (uint)item.iProductID;
                            scanitem.uiRevision = (uint)item.iRevision;
                            scanitem.iSlotnumber = item.iSlotnumber;
                            scanitem.DeviceType = item.DeviceType;
                            scanitem.DeviceID = item.DeviceType;
                            scanitem.ConverterType = item.ConverterType;
                            scanitem.AdditionalParams = item.AdditionalParams;
                            scanitem.iDeviceType = item.iDeviceType;

                            // If the scanner gave no type name, the factory derives one from the
                            // numeric identity and additional parameters. Items still without a
                            // type name are left out of Devices.
                            if (scanitem.DeviceType == string.Empty && _factory != null)
                            {
                                scanitem.DeviceType = _factory.GetDeviceType(scanitem.iDeviceType, (int)scanitem.uiVendorId, (int)scanitem.uiProductID, (int)scanitem.uiRevision, scanitem.AdditionalParams);
                                scanitem.DeviceID = scanitem.DeviceType;
                            }
                            if (scanitem.DeviceType != string.Empty)
                            {
                                Devices.Add(scanitem);
                            }

                        }
                        return Devices;
                    }
                }
                catch
                {
                    // Any exception on the gateway path is reported and ends the scan. The online
                    // path is not tried.
                    APEnvironment.MessageService.Error(strings.ErrorScanFactory, "ErrorScanFactory");
                    _bError = true;
                    return Devices;
                }
            }
            try
            {
                // Shows a wait cursor while the wait loop blocks this call. The finally block
                // below puts the default cursor back on every exit.
                if (APEnvironment.Engine.Frame != null)
                {
                    APEnvironment.FrameForm.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                }
                if (gwobjectGuid != Guid.Empty)
                {
                    // The online device is cached across calls until Disconnect clears it, so a
                    // later scan reuses the same connection.
                    if (_dev == null)
                    {
                        _dev = APEnvironment.OnlineMgr.GetOnlineDevice(gwobjectGuid);
                    }
                    if (_dev != null)
                        GetDevices(_dev, rootDevice, iType);
                }
                else
                {
                    // No device up the tree names a gateway, so there is nothing to connect to.
                    _bError = true;
                    APEnvironment.MessageService.Error(strings.No_Gateway, "No_Gateway");
                }
            }
            catch (DeviceNotConnectedException e)
            {
                _bError = true;
                APEnvironment.MessageService.Error(e.Message, "DeviceNotConnectedException");
            }
            catch (Exception e)
            {
                _bError = true;
               APEnvironment.MessageService.Error(e.Message, "Exception");
            }
            finally
            {
                if (APEnvironment.Engine.Frame != null)
                {
                    APEnvironment.FrameForm.Cursor = System.Windows.Forms.Cursors.Default;
                }
            }
            return Devices;
        }

        /// <summary>
        /// Returns the module address of the first connector of rootDevice whose ModuleType equals
        /// iModuleType, widened from 32 bits, or 0 if none matches. The matching connector must
        /// implement IIoProvider, because the cast result is used without a null check.
        /// </summary>
        internal UInt64 GetModuleInstance(IDeviceObject rootDevice, int iModuleType)
        {
            foreach(IConnector conn in rootDevice.Connectors)
            {
                if (conn.ModuleType == iModuleType)
                {
                    UInt32 uiModuleType;
                    UInt32 uiModuleAddress;
                    ((conn as IIoProvider)).GetModuleAddress(out uiModuleType, out uiModuleAddress);
                    return uiModuleAddress;
                }
            }
            return 0;
        }

        /// <summary>
        /// Turns the value part of a parameter tag into text. A factory that matches item's device
        /// type gets first say. Otherwise the value is read according to the type class, for
        /// example a T_BOOL byte of 0 gives "FALSE" and a T_DWORD gives its decimal digits. A read
        /// failure or an unknown type class gives an empty string.
        /// </summary>
        private string GetStringFromService(IServiceTagReader str, TypeClass type, long lParameterID, ScannedDevice item)
        {
            string stValue = string.Empty;
            bool bDefault = true;
            if(_factory != null && item != null && _factory.GetMatch(item.iDeviceType))
            {
                stValue = _factory.ConvertStringFromParameter(item.iDeviceType, lParameterID, str, ref bDefault);
            }
            // A factory that leaves bDefault true has declined, so the built-in decoding below
            // runs.
            if(!bDefault)
                return stValue;
            try
            {
                switch (type)
                {
                    case TypeClass.T_STRING:
                        stValue = str.ReadString(System.Text.Encoding.ASCII);
                        break;
                    case TypeClass.T_WSTRING:
                        stValue = str.ReadString(System.Text.Encoding.Unicode);
                        break;
                    case TypeClass.T_BOOL:
                        byte bValue = str.ReadByte();
                        if (bValue == 0)
                            stValue = "FALSE";
                        else
                            stValue = "TRUE";
                        break;
                    case TypeClass.T_BIT:
                    case TypeClass.T_BYTE:
                    case TypeClass.T_USINT:
                        stValue = (str.ReadByte()).ToString();
                        break;
                    case TypeClass.T_SINT:
                        // SINT is decoded as a single character rather than a number.
                        // WriteParameterToService parses it back with char.TryParse, so the value
                        // survives a round trip.
                        stValue = ((char)str.ReadByte()).ToString();
                        break;
                    case TypeClass.T_WORD:
                    case TypeClass.T_UINT:
                        ushort usValue = str.ReadUShort();
                        stValue = usValue.ToString();
                        break;
                    case TypeClass.T_DWORD:
                    case TypeClass.T_UDINT:
                        uint uiValue = str.ReadUInt();
                        stValue = uiValue.ToString();
                        break;
                    case TypeClass.T_DINT:
                        int iValue = (int)str.ReadInt();
                        stValue = iValue.ToString();
                        break;
                    case TypeClass.T_INT:
                        short sValue = (short)str.ReadShort();
                        stValue = sValue.ToString();
                        break;
                    case TypeClass.T_LINT:
                        long lValue = str.ReadLong();
                        stValue = lValue.ToString();
                        break;
                    case TypeClass.T_LWORD:
                    case TypeClass.T_ULINT:
                        ulong ulValue = str.ReadULong();
                        stValue = ulValue.ToString();
                        break;
                    default:
                        break;

                }
            }
            catch {
                
            }
            return stValue;
        }

        /// <summary>
        /// Writes one parameter as its int ID, a ushort bit length, a ushort type class and then
        /// the value, and the finally block pads to alignment even if a write throws. A matching
        /// factory may supply raw bytes, and the bit length is then bytes times 8, for example 3
        /// bytes give 24. A null value writes nothing, so callers check it before adding the tag.
        /// </summary>
        private void WriteParameterToService(IDataNodeWriter tagParameter, DeviceScanAdditionalParameters param, ScannerDeviceItem item)
        {
            if (param.stValue == null)
                return;
            try
            {
                tagParameter.Write((int)param.lParameterID);
                if (_factory != null && item != null && _factory.GetMatch(item.iDeviceType))
                {
                    bool DefWriter = true;
                    byte[] Data = _factory.ConvertParameterToData(item.iDeviceType, param, ref DefWriter);
                    if(!DefWriter && Data != null)
                    {
                        param.wLen = (ushort)(Data.Length * 8);
                        tagParameter.Write((ushort)param.wLen);
                        tagParameter.Write((ushort)param.wType);
                        tagParameter.Write(Data);
                        return;
                    }
                }
                
                // A string's bit length counts its characters plus one terminator byte, for
                // example "abc" gives (3 + 1) * 8 = 32. The result is stored back into param.
                // Other types keep the wLen already held in param.
                if (param.wType == (ushort)TypeClass.T_STRING)
                    param.wLen = (ushort)((param.stValue.Length + 1) * 8);
                tagParameter.Write((ushort)param.wLen);
                tagParameter.Write((ushort)param.wType);
                switch ((TypeClass)param.wType)
                {
                    case TypeClass.T_STRING:
                        tagParameter.Write(param.stValue, System.Text.Encoding.ASCII);
                        break;
                    case TypeClass.T_WSTRING:
                        tagParameter.Write(param.stValue, System.Text.Encoding.Unicode);
                        break;
                    case TypeClass.T_BOOL:
                        bool bValue;
                        // bool.TryParse ignores case, so the "TRUE" and "FALSE" produced by
                        // GetStringFromService are accepted. Any other text is true only if it is
                        // exactly "1".
                        if (!bool.TryParse(param.stValue, out bValue))
                            bValue = (param.stValue == "1") ? true : false;
                        byte byB = (byte)((bValue) ? 1 : 0);
                        tagParameter.Write((byte)(byB));
                        break;
                    case TypeClass.T_BIT:
                    case TypeClass.T_BYTE:
                    case TypeClass.T_USINT:
                        byte byB1;
                        // In this and the numeric cases below, text that does not parse leaves the
                        // out value at 0, and 0 is written.
                        byte.TryParse(param.stValue, out byB1);
                        tagParameter.Write((byte)(byB1));
                        break;
                    case TypeClass.T_SINT:
                        char chVal;
                        char.TryParse(param.stValue, out chVal);
                        tagParameter.Write((byte)(chVal));
                        break;
                    case TypeClass.T_WORD:
                    case TypeClass.T_UINT:
                        ushort usValue;
                        ushort.TryParse(param.stValue, out usValue);
                        tagParameter.Write((ushort)(usValue));
                        break;
                    case TypeClass.T_DWORD:
                    case TypeClass.T_UDINT:
                        uint uiValue;
                        uint.TryParse(param.stValue, out uiValue);
                        tagParameter.Write((uint)(uiValue));
                        break;
                    case TypeClass.T_DINT:
                        int iVal;
                        int.TryParse(param.stValue, out iVal);
                        tagParameter.Write((int)(iVal));
                        break;
                    case TypeClass.T_INT:
                        short siVal;
                        short.TryParse(param.stValue, out siVal);
                        tagParameter.Write((short)(siVal));
                        break;
                    case TypeClass.T_LINT:
                        long lVal;
                        long.TryParse(param.stValue, out lVal);
                        tagParameter.Write((long)(lVal));
                        break;
                    case TypeClass.T_LWORD:
                    case TypeClass.T_ULINT:
                        ulong ulVal;
                        ulong.TryParse(param.stValue, out ulVal);
                        tagParameter.Write((ulong)(ulVal));
                        break;

                    default:
                        break;
                }
               
            }
            finally
            {
                // Padding runs even after an early return or a failed write, so the next tag
                // starts aligned.
                tagParameter.AlignWithFillByte(0);
            }
        }

        /// <summary>
        /// Set by scan failures and by ShowErrors, and cleared only at the start of ScanDevices.
        /// IdentifyNominateDevice can set it but never clears it.
        /// </summary>
        bool _bError = false;
        internal bool Error
        {
            get { return _bError; }
        }

        /// <summary>
        /// Releases the cached online device with a shared disconnect if a shared connect was
        /// recorded, otherwise with a plain disconnect. Then it clears Devices and drops the cache.
        /// If the device is not connected, nothing changes, including the cached device and
        /// Devices.
        /// </summary>
        internal void Disconnect()
        {
            if (_dev != null && _dev.IsConnected)
            {
                if (_bSharedConnect)
                {
                    _bSharedConnect = false;
                    ((IOnlineDevice3)_dev).SharedDisconnect(_ConnectObject);
                }
                else
                {
                    _dev.Disconnect();
                }
                Devices.Clear();
                _dev = null;
            }
        }

        /// <summary>
        /// Connects if needed and sends an IOMGRSCANMODULES request for module type iType at the
        /// address from GetModuleInstance. It then pumps messages until _bFinished is set. The
        /// devices themselves are added to Devices by ScanCallback. If no connection can be made,
        /// it throws DeviceNotConnectedException, which ScanDevices reports.
        /// </summary>
        private void GetDevices(IOnlineDevice dev, IDeviceObject rootDevice, int iType)
        {
            ILanguageModelConverterLhs conv = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal);
            Devices.Clear();
            UInt64 uiModuleAddress = GetModuleInstance(rootDevice, iType);
            try
            {
                if (dev is IOnlineDevice3)
                {
                    IOnlineDevice3 dev3 = (IOnlineDevice3)dev;
                    // For an IOnlineDevice3 the shared connect is made on every scan, and
                    // _bSharedConnect tells Disconnect to release it the same way. A plain Connect
                    // follows only if the device is still not connected.
                    dev3.SharedConnect(_ConnectObject);
                    _bSharedConnect = true;
                }
                if (!dev.IsConnected)
                {
                    dev.Connect();
                }
            }
            catch
            {
                // Connection failures go up to ScanDevices, which reports them and sets Error.
                throw;
            }
            
            if (dev.IsConnected)
            {
                ITaggedServiceWriter service = dev.CreateService((ushort)CommandGroup.DEVICESCAN, (ushort)IOMgrCommands.IOMGRSCANMODULES);
                IComplexNodeWriter cw = service.AddComplexTag((int)TAG_DEVICESCAN_LIST);
                IDataNodeWriter param = cw.AddDataTag((ushort)TAG_DEVICESCAN_ROOTDEVICE, ContentAlignment.Align40);
                param.Write((ushort)iType);
                param.Write((uint)uiModuleAddress);
                param.Write((uint)1);
                param.Write((ushort)1);
                param.AlignWithFillByte(0);
                // Reset before sending. If SendService completes synchronously and sets it true,
                // the wait loop below ends at once.
                _bFinished = false;

                // The watchdog ends the wait if no reply arrives within 20000 ms, and SendService
                // restarts it for each request. The handler is removed after the loop so repeated
                // scans do not stack handlers. Removing it with a new delegate works because
                // delegates with the same target and method compare equal.
                _watchdogTimer.Interval = 20000;
                _watchdogTimer.Tick += new EventHandler(watchdog_Tick);
                // Connectors kept from an earlier scan are dropped before replies for this one
                // start to gather.
                _scanConnectors.Clear();

                SendService(service);
                // The handle is never signalled, so WaitOne only pauses 10 ms per pass. DoEvents
                // lets the watchdog tick and UI actions such as CancelScan run on this thread
                // while the reply callback sets _bFinished.
                System.Threading.EventWaitHandle handle = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.AutoReset);
                while(!_bFinished)
                {
                    System.Windows.Forms.Application.DoEvents();
                    handle.WaitOne(10, false);
                }

                // Stops the watchdog for every way the loop can end: reply, timeout or cancel.
                _watchdogTimer.Stop();
                _watchdogTimer.Tick -= new EventHandler(watchdog_Tick);
                return;
            }
            // Reached only when the connect attempts above left the device unconnected.
            throw new DeviceNotConnectedException("Not logged in to device");

        }

        /// <summary>
        /// Fires when a request has had no reply for the watchdog interval. The wait ends, and
        /// Devices holds whatever was gathered so far.
        /// </summary>
        void watchdog_Tick(object sender, EventArgs e)
        {
            _bFinished = true;
        }

        /// <summary>
        /// Restarts the watchdog and starts the service asynchronously on the cached device. The
        /// service itself is passed as the async state, so ScanCallback can send it again when a
        /// reply reports missing information.
        /// </summary>
        private void SendService(ITaggedServiceWriter service)
        {
            _watchdogTimer.Start();
            IAsyncResult result = _dev.BeginExecuteService(service, r => { if (!r.CompletedSynchronously) ScanCallback(r); }, service);
            // A call that completes synchronously is handled here directly, so ScanCallback runs
            // on the calling thread before the wait loop starts; the device's own call of the
            // callback skips it then.
            if (result.CompletedSynchronously)
            {
                ScanCallback(result);
            }
        }

        /// <summary>
        /// Connectors gathered over resends while the parser reports missing information. All of
        /// them go to ReadResult once the final reply arrives.
        /// </summary>
        private readonly List<IScanConnector> _scanConnectors = new List<IScanConnector>();

        /// <summary>
        /// Handles one scan reply. If EndExecuteService throws, the reader stays null and the scan
        /// simply finishes. With an IScanResultProvider factory, the reply is parsed into
        /// connectors and converted by the provider. Otherwise the tags are read directly. A
        /// missing-information result resends the request and returns without setting _bFinished,
        /// so the wait goes on. Any parsing exception is swallowed, and the scan finishes with what
        /// Devices holds.
        /// </summary>
        private void ScanCallback(IAsyncResult result)
        {
            _watchdogTimer.Stop();
            IServiceReader reader = null;
            ITaggedServiceWriter service = result.AsyncState as ITaggedServiceWriter;
            try
            {
                reader = _dev.EndExecuteService(result);
            }
            catch { }

            if (reader != null)
            {
                try
                {
                    if (_factory is IScanResultProvider)
                    {
                        IScanResultProvider scanProvider = (IScanResultProvider)_factory;

                        ScanResultParser scanResultParser = new ScanResultParser(reader);
                        ushort usError = 0;
                        List<IScanConnector> connectorResult = scanResultParser.ReadData(out usError);

                        // Keeps this reply's partial connectors and asks again with the same
                        // request. The next reply's connectors are appended to these.
                        if (usError == SCAN_RESULT_INFORMATION_MISSING)
                        {
                            _scanConnectors.AddRange(connectorResult);
                            SendService(service);
                            return;
                        }
                        // For any other error, this reply's connectors are dropped, but those
                        // gathered from earlier replies still go to ReadResult.
                        if (usError != SCAN_RESULT_NO_ERROR)
                            ShowErrors(usError, strings.FunctionScan);
                        else
                            _scanConnectors.AddRange(connectorResult);

                        // Items from the provider are added as they come, with no factory type
                        // lookup and no filtering on an empty type.
                        foreach (ScannerDeviceItem item in scanProvider.ReadResult(_scanConnectors))
                        {
                            ScannedDevice scanitem = new ScannedDevice();
                            scanitem.uiVendorId = (uint)item.iVendorId;
                            scanitem.uiProductID = (uint)item.iProductID;
                            scanitem.uiRevision = (uint)item.iRevision;
                            scanitem.iSlotnumber = item.iSlotnumber;
                            scanitem.DeviceType = item.DeviceType;
                            scanitem.DeviceID = item.DeviceType;
                            scanitem.ConverterType = item.ConverterType;
                            scanitem.AdditionalParams = item.AdditionalParams;
                            scanitem.iDeviceType = item.iDeviceType;
                            Devices.Add(scanitem);
                        }

                        _bFinished = true;
                        return;
                    }

                    // Without a provider, the reply's top-level tags are read in order. Data tags
                    // carry status, and each TAG_DEVICESCAN_LIST complex tag carries one device.
                    foreach (IServiceTagReader tag in reader)
                    {
                        if (tag.IsDataTag)
                        {
                            if (tag.TagId == TAG_SERVICE_RESULT)
                            {
                                // Resends the unchanged request. Returning without setting
                                // _bFinished keeps the wait loop running for the next reply.
                                if (tag.ReadUShort() == SCAN_RESULT_INFORMATION_MISSING)
                                {
                                    SendService(service);
                                    return;
                                }
                            }
                            else
                            {
                                // A runtime return code is reported, and the remaining tags are
                                // still read.
                                if (tag.TagId == TAG_PLCHDLR_RETURNVALUE)
                                    ShowErrors(tag.ReadUShort(), strings.FunctionScan);
                            }
                        }
                        if (!tag.IsDataTag && tag.TagId == (uint)TAG_DEVICESCAN_LIST)
                        {
                            // A fresh item for each list tag. Its fields are filled from the
                            // sub-tags that follow.
                            ScannedDevice item = new ScannedDevice();
                            foreach (IServiceTagReader sub in tag)
                            {
                                if (sub.IsDataTag)
                                {
                                    switch ((uint)sub.TagId)
                                    {
                                        // Sets the numeric device type and clears the type name,
                                        // so the name comes from a later PARAM_DEVICETYPE
                                        // parameter or from the factory lookup below.
                                        case TAG_DEVICESCAN_CONNECTOR:
                                            item.iDeviceType = sub.ReadUShort();
                                            item.DeviceType = string.Empty;
                                            ushort usCount = sub.ReadUShort();
                                            break;
                                        case TAG_DEVICESCAN_PARAMETER:
                                            string strValue = string.Empty;
                                            // Same layout that WriteParameterToService produces:
                                            // int ID, ushort bit length, ushort type class, then
                                            // the value.
                                            long lParameterID = sub.ReadInt();
                                            UInt16 uiBitLen = sub.ReadUShort();
                                            UInt16 uiTypeClass = sub.ReadUShort();
                                            // item is passed so that a factory conversion can use
                                            // the iDeviceType set by an earlier connector sub-tag.
                                            // Parameters that come before the connector sub-tag
                                            // see iDeviceType still at its initial value.
                                            strValue = GetStringFromService(sub, (TypeClass)uiTypeClass, lParameterID, item);
                                            try
                                            {
                                                // Empty values are skipped entirely. They are
                                                // neither mapped to a field nor kept as additional
                                                // parameters.
                                                if (strValue != null && strValue != string.Empty)
                                                {
                                                    switch (lParameterID)
                                                    {
                                                        case PARAM_VENDORID:
                                                            // In this and the other TryParse mappings, text that
                                                            // does not parse stores 0 in the field, for example
                                                            // "abc" gives a vendor ID of 0.
                                                            uint.TryParse(strValue, out item.uiVendorId);
                                                            break;
                                                        case PARAM_PRODUCTCODE:
                                                            uint.TryParse(strValue, out item.uiProductID);
                                                            break;
                                                        case PARAM_DEVICEREVISION:
                                                            uint.TryParse(strValue, out item.uiRevision);
                                                            break;
                                                        case PARAM_DEVICETYPE:
                                                            item.DeviceType = strValue;
                                                            item.DeviceID = strValue;
                                                            break;
                                                        case PARAM_SLOTNUMBER:
                                                            int.TryParse(strValue, out item.iSlotnumber);
                                                            break;
                                                        case PARAM_DEVICEDESCRIPTION:
                                                            item.ConverterType = strValue;
                                                            break;
                                                        case PARAM_MODULETYPE:
                                                            uint.TryParse(strValue, out item.uiModuleType);
                                                            break;
                                                        default:
                                                            // Any unmapped ID is kept with its bit length, type
                                                            // class and text, so IdentifyNominateDevice can send
                                                            // it back through WriteParameterToService.
                                                            DeviceScanAdditionalParameters addpar = new DeviceScanAdditionalParameters();
                                                            addpar.lParameterID = lParameterID;
                                                            addpar.wLen = uiBitLen;
                                                            addpar.wType = uiTypeClass;
                                                            addpar.stValue = strValue;
                                                            item.AdditionalParams.Add(addpar);
                                                            break;
                                                    }
                                                }
                                            }
                                            catch { }
                                            break;
                                    }
                                }

                            }
                            // Same type lookup and filtering as on the gateway path of
                            // ScanDevices. Devices without a type name are dropped.
                            if (item.DeviceType == string.Empty && _factory != null)
                            {
                                item.DeviceType = _factory.GetDeviceType(item.iDeviceType, (int)item.uiVendorId, (int)item.uiProductID, (int)item.uiRevision, item.AdditionalParams);
                                item.DeviceID = item.DeviceType;
                            }
                            if (item.DeviceType != string.Empty)
                            {
                                Devices.Add(item);
                            }
                        }
                    }
                }
                catch
                {
                    
                }
            }
            // Reached after a full parse, a null reader or a swallowed exception. In each case the
            // wait loop ends.
            _bFinished = true;
            return;
        }
        
        /// <summary>
        /// Copies a scanned device into a ScannerDeviceItem and calls the overload below. DeviceID
        /// and uiModuleType are not carried over.
        /// </summary>
        public void IdentifyNominateDevice(bool bIdentify, IDeviceObject Device, ScannedDevice scandevice, bool bChecked, int iModuletype)
        {
             ScannerDeviceItem item = new ScannerDeviceItem();
             item.iVendorId = (int)scandevice.uiVendorId;
             item.iProductID = (int)scandevice.uiProductID;
             item.iRevision = (int)scandevice.uiRevision;
             item.iSlotnumber = scandevice.iSlotnumber;
             item.DeviceType = scandevice.DeviceType;
             item.ConverterType = scandevice.ConverterType;
             item.AdditionalParams = scandevice.AdditionalParams;
             item.iDeviceType = scandevice.iDeviceType;
             IdentifyNominateDevice(bIdentify, Device, item, bChecked, iModuletype);
        }

        /// <summary>
        /// Makes the device blink or show its identity (bIdentify true), or nominates it (bIdentify
        /// false). A scanner gateway from the target settings is tried first. Otherwise a
        /// synchronous IOMGRIDENTIFY or IOMGRNOMINATE request is sent through the gateway device. A
        /// DeviceNotConnectedException is reported as a message. Other exceptions from connecting
        /// or executing are passed to the caller.
        /// </summary>
        public void IdentifyNominateDevice(bool bIdentify, IDeviceObject Device, ScannerDeviceItem scandevice, bool bChecked, int iModuletype)
        {
            Guid gwobjectGuid = this.GetGatewayGuid(Device);
            IDeviceIdentification PLCIdentification = null;
            string FactoryGuid = string.Empty;
            if (_plcidentification != null)
            {
                PLCIdentification = _plcidentification;
            }
            else
            {
                IDeviceObject idev = null;
                foreach (IConnector conn in Device.Connectors)
                {
                    IConnector3 conn3 = (IConnector)conn as IConnector3;
                    if (conn3 != null)
                    {
                        idev = conn3.GetHost();
                        if (idev != null)
                            break;
                    }
                }
                if (idev != null)
                    PLCIdentification = idev.DeviceIdentification;
                else
                    PLCIdentification = Device.DeviceIdentification;
            }
            // Unlike ScanDevices, the "scan-factory-guid" attribute is not read here. Only the
            // target settings of the PLC identification can select a gateway.
            ITargetSettings targetSetting = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(PLCIdentification);
            if (targetSetting != null)
            {
                FactoryGuid = LocalTargetSettings.ScanFactoryGuid.GetStringValue(targetSetting);

                if (FactoryGuid != string.Empty)
                {
                    // A value that is not in GUID format throws here, outside both try blocks, so
                    // the exception reaches the caller.
                    Guid guidScan = new Guid(FactoryGuid);
                    IScannerGateway gw = null;
                    try
                    {
                        // Any exception from creating or using the gateway is swallowed, and the
                        // online request below is tried instead.
                        gw = APEnvironment.TryCreateScannerGateway(guidScan);
                        if (gw != null)
                        {
                            if (bIdentify)
                            {
                                gw.IdentifyDevice(Device, scandevice, bChecked);
                            }
                            else
                            {
                                gw.NominateDevice(Device, scandevice);
                            }
                            return;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            try
            {
                if (gwobjectGuid != Guid.Empty)
                {
                    if (_dev == null)
                    {
                        _dev = APEnvironment.OnlineMgr.GetOnlineDevice(gwobjectGuid);
                    }

                    if (_dev != null)
                    {
                        UInt64 uiModuleAddress = GetModuleInstance(Device, iModuletype);
                        // Unlike GetDevices, the shared connect is made only when the device is
                        // not already connected.
                        if (!_dev.IsConnected)
                        {
                            if (_dev is IOnlineDevice3)
                            {
                                IOnlineDevice3 dev3 = (IOnlineDevice3)_dev;
                                dev3.SharedConnect(_ConnectObject);
                                _bSharedConnect = true;
                            }
                            if (!_dev.IsConnected)
                            {
                                _dev.Connect();
                            }
                        }
                        if (_dev.IsConnected)
                        {
                            ushort usCommand;
                            if (bIdentify)
                            {
                                usCommand = (ushort)IOMgrCommands.IOMGRIDENTIFY;
                            }
                            else
                            {
                                usCommand = (ushort)IOMgrCommands.IOMGRNOMINATE;
                            }
                            ITaggedServiceWriter service = _dev.CreateService((ushort)CommandGroup.DEVICESCAN, usCommand);
                            IComplexNodeWriter cw = service.AddComplexTag((int)TAG_DEVICESCAN_LIST);
                            IDataNodeWriter param = cw.AddDataTag((ushort)TAG_DEVICESCAN_ROOTDEVICE, ContentAlignment.Align40);
                            param.Write((ushort)iModuletype);
                            param.Write((uint)uiModuleAddress);
                            // The count covers the additional parameters plus one for the identify
                            // flag, for example 2 parameters with bIdentify give 3.
                            uint uiCount = (uint)scandevice.AdditionalParams.Count;
                            if (bIdentify)
                                uiCount++;
                            param.Write(uiCount);
                            param.AlignWithFillByte(0);
                            foreach(DeviceScanAdditionalParameters addparam in scandevice.AdditionalParams)
                            {
                                // Only parameters with a value and a nonzero ID get a tag.
                                if (addparam.stValue != null && addparam.lParameterID != 0)
                                {
                                    param = cw.AddDataTag((ushort)TAG_DEVICESCAN_PARAMETER, ContentAlignment.Align40);
                                    WriteParameterToService(param, addparam, scandevice);
                                }
                            }
                          
                            if (bIdentify)
                            {
                                // The identify flag is written directly rather than through
                                // WriteParameterToService: ID PARAM_IDENTIFY, a bit length of 1, a
                                // type class word of 0, then one byte that is 1 when bChecked is
                                // set.
                                param = cw.AddDataTag((ushort)TAG_DEVICESCAN_PARAMETER, ContentAlignment.Align40);
                                param.Write((int)PARAM_IDENTIFY);
                                param.Write((ushort)0x0001);
                                param.Write((ushort)0x0000);
                                byte boolIdentify = (bChecked) ? (byte)1 : (byte)0;
                                param.Write((byte)(boolIdentify));
                                param.AlignWithFillByte(0);
                            }
                            // Synchronous call that blocks until the reply arrives. No watchdog
                            // applies on this path.
                            IServiceReader reader = _dev.ExecuteService(service);
                            try
                            {
                                foreach (IServiceTagReader tag in reader)
                                {
                                    if (tag.IsDataTag)
                                    {
                                        // Only runtime return codes are read from the reply.
                                        // Errors while reading the reply are swallowed.
                                        if (tag.TagId == TAG_PLCHDLR_RETURNVALUE)
                                            ShowErrors(tag.ReadUShort(), (bIdentify) ? strings.FunctionIdentify : strings.FunctionNominate);
                                    }
                                }
                            }
                            catch { }


                        }
                        else
                        {
                            // Caught just below and shown as a message. Error is not set on this
                            // path.
                            throw new DeviceNotConnectedException("Not logged in to device");
                        }
                    }
                }
                else
                {
                    APEnvironment.MessageService.Error(strings.No_Gateway, "No_Gateway");
                }
            }
            catch (DeviceNotConnectedException e)
            {
                APEnvironment.MessageService.Error(e.Message, "DeviceNotConnectedException");
            }
        }

        /// <summary>
        /// Runs a device description converter over a temporary file and imports every description
        /// it yields into the device repository. The converter is chosen from ScanDevice's
        /// ConverterType. Failures during import are swallowed, and nothing is reported.
        /// </summary>
        public void UploadDeviceDescription(IDeviceObject rootDevice, ScannedDevice scandevice)
        {
            ChunkedMemoryStream Buffer = new ChunkedMemoryStream();
            string Filename = Path.GetTempFileName();
            AuthFileStream outFs = AuthFile.OpenWrite(Filename);
            if (outFs != null)
            {
                outFs.Write(Buffer.ToArray(), 0, (int)Buffer.Position);
                outFs.Close();
            }
            Buffer.Close();
            IDeviceDescriptionConverterFactory factory = null;
            // An empty ConverterType with a factory uses the factory's converter. A null
            // ConverterType leaves no converter, and nothing is imported.
            if (_factory != null && scandevice.ConverterType != null && scandevice.ConverterType == string.Empty)
            {
                factory = _factory.GetConverter();
            }
            else
             if (scandevice.ConverterType != null)
            {
                // Picks the first converter factory whose name contains ConverterType. With an
                // empty ConverterType and no factory, Contains("") is true, so the first factory
                // in the list is picked.
                factory = APEnvironment.CreateDeviceDescriptionConverterFactories().FirstOrDefault(f => f.Name.Contains(scandevice.ConverterType));
            }
            if (factory != null)
            {
                IDeviceDescriptionConverter Converter = factory.Create();
                if (Converter != null)
                {
                    AuthFileStream inFs = null;
                    try
                    {
                        inFs = AuthFile.OpenRead(Filename);
                        Converter.Import(inFs, Filename);
                        
                        // Each description is copied into a new buffer of the converter's output
                        // length. It is then imported with the temp file's directory as the base
                        // path.
                        for (int i = 0; i < Converter.DeviceDescriptionCount; i++)
                        {
                            ChunkedMemoryStream OutBuffer = new ChunkedMemoryStream();
                            Converter.GetDeviceDescription(i, OutBuffer);
                            ChunkedMemoryStream InBuffer = new ChunkedMemoryStream(OutBuffer.ToArray(), 0, (int)OutBuffer.Position);
                            APEnvironment.DeviceRepository.ImportDevice(InBuffer, null, Path.GetDirectoryName(Filename));
                            OutBuffer.Close();
                        }
                    }
                    catch
                    {

                    }
                    finally
                    {
                        if(inFs != null)
                            inFs.Close();
                    }
                }
            }
            
        }

        /// <summary>
        /// Always sets Error. The login-missing code and the two not-executed codes also produce a
        /// message naming stFunction. Any other code sets the flag silently.
        /// </summary>
        private void ShowErrors(ushort usError, string stFunction)
        {
            _bError = true;
            if (usError == CMD_LOGINMISSING)
            {
                APEnvironment.MessageService.Error(string.Format(strings.ErrorFunctionLogin, stFunction), "ErrorFunctionLogin");
            }
            if (usError == CMD_COMMANDNOTEXECUTED ||
                usError == CMD_NOTANDPROLIC)
            {
                APEnvironment.MessageService.Error(string.Format(strings.ErrorCommmandNotSupported, stFunction), "ErrorCommmandNotSupported");
            }
        }

        /// <summary>
        /// _bSharedConnect tells Disconnect how to release the device. _bFinished is written by
        /// ScanCallback, the watchdog and CancelScan, and read by the wait loop in GetDevices. _dev
        /// caches the online device until Disconnect.
        /// </summary>
        bool _bSharedConnect = false;
        bool _bFinished = false;
        IOnlineDevice _dev = null;

        /// <summary>
        /// Ends the wait loop at its next pass. The request already sent is not withdrawn.
        /// </summary>
        internal void CancelScan()
        {
            _bFinished = true;
        }

    }
}
