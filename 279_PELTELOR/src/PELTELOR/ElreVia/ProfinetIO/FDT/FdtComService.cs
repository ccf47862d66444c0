#pragma warning disable CS0618

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FdtCommunicationManager;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Resources;

namespace PELTELOR.ElreVia.ProfinetIO.FDT
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0"), DebuggerNonUserCode()]
    internal class FdtRes
    {
        private static ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal FdtRes()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    ResourceManager temp = new ResourceManager("PELTELOR.ElreVia.ProfinetIO.FDT.FdtRes", typeof(FdtRes).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string ErrorNoGateway
        {
            get
            {
                return ResourceManager.GetString("ErrorNoGateway", resourceCulture);
            }
        }

        internal static string ErrorPluginMissing
        {
            get
            {
                return ResourceManager.GetString("ErrorPluginMissing", resourceCulture);
            }
        }
    }

    [TypeGuid("{467A4A65-4F71-400E-BC0E-6B79820173B0}")]
    public class FdtComServiceFactory : IFdtServiceFactory2
    {
        #region IFdtServiceFactory Members

        internal const int PROFINET_CONTROLLER_TYPE = 80;
        internal static readonly Guid BUS_CAT_PROFINET = new Guid("{DFC98364-DAB8-493B-BB92-23B3F92FEBCD}");

        public Guid GetBusCategory
        {
            get { return BUS_CAT_PROFINET; }
        }

        public IFdtComService CreateFdtService(IDeviceObject device, IFdtComServiceCallback callback)
        {
            return new FdtComService(device, callback);
        }
        public IFdtComService CreateFdtService(IDeviceObject device)
        {
            throw new InvalidOperationException("Call is not supported, use the overload from IFdtServiceFactory2 instead.");
        }

        public bool GetMatch(IDeviceObject device)
        {
            if (device.DeviceIdentification.Type == PROFINET_CONTROLLER_TYPE)
            {
                return true;
            }
            return false;
        }

        public void GetSupportedProtocol(out Guid busCategory, out string busCategoryName, out string communicationType)
        {
            busCategory = GetBusCategory;
            busCategoryName = "PROFINET";
            communicationType = "required";
        }

        #endregion
    }

    public class FdtComService : IFdtComService2
    {
        private readonly IFdtComServiceCallback _fdtCommChannel;
        private FdtOnlineService _onlineService = null;
        private IDeviceObject _device;
        #region Constructor

        public FdtComService(IDeviceObject device, IFdtComServiceCallback callback)
        {
            _device = device;
            _fdtCommChannel = callback;
        }
        #endregion

        #region IFDTComService Members
        public void Abort(string fieldbusFrame)
        {
            _fdtCommChannel.TransactionAbort("GUID");
        }

        public bool ConnectRequest(IFdtComServiceCallback callBack, string invokeId, string fieldbusFrame)
        {
            throw new InvalidOperationException("Connecting without specifiying the master device is not supported. Use the overload from IFdtComService2 instead");
        }

        public bool ConnectRequest(IFdtComServiceCallback callBack, string invokeId, string fieldbusFrame, IOnlineDevice onlineDevice)
        {
            Console.WriteLine(String.Format("Received connect request from Siemens Tool:{0}{1}", Environment.NewLine, fieldbusFrame));
            try
            {
                // Read and parse the XML
                FDTConnectRequest connectReq = XmlUtil.ReadConnectReq(fieldbusFrame);
                if (connectReq != null)
                {
                    _onlineService = new FdtOnlineService(this, _device, onlineDevice);
                    return (_onlineService.Connect(invokeId, connectReq));
                }
                return false;
            }
            catch (System.Exception)
            {
                if (_onlineService != null)
                {
                    _onlineService.CloseService();
                    _onlineService = null;
                }
                return false;
            }
        }

        public bool DisConnectRequest(string invokeId, string fieldbusFrame)
        {
            Console.WriteLine("FDT: Received disconnect request from Siemens Tool:" + Environment.NewLine + fieldbusFrame);
            bool sent = false;
            try
            {
                // Read and parse the XML
                FDTDisconnectRequest disconnectReq = XmlUtil.ReadDisconnectReq(fieldbusFrame);
                if (disconnectReq != null && _onlineService != null)
                {
                    sent = _onlineService.Disconnect(invokeId, disconnectReq);
                    return sent;
                }
                return false;
            }
            catch (System.Exception)
            {
                return false;
            }
            finally
            {
                if (!sent && _onlineService != null)
                {
                    _onlineService.CloseService();
                    _onlineService = null;
                }
            }
        }

        internal void OnlineServiceConnectResponse(FdtOnlineConnectService conService)
        {
            if (conService.comError == 0)
            {
                FDTConnectResponse conRes = new FDTConnectResponse();
                conRes.communicationReference = new Guid(conService.comRef).ToString().ToUpper();

                FDT fdt = new FDT();
                fdt.Items = new object[] { conRes };

                string xml = XmlUtil.WriteConnectRes(conRes);
                _fdtCommChannel.ConnectResponse(conService.invokeID, xml);
            }
            else
            {
                string xml = XmlUtil.WriteCommunicationError("error connect res", conService.comError);
                _fdtCommChannel.ConnectResponse(conService.invokeID, xml);
            }
        }

        public bool TransactionRequest(string invokeId, string fieldbusFrame)
        {
            Console.WriteLine(String.Format("Received transaction request from Siemens Tool:{0}{1}", Environment.NewLine, fieldbusFrame));
            try
            {
                // Read and parse the XML
                FDTReadRequest readReq = XmlUtil.ReadReadReq(fieldbusFrame);

                if (readReq != null && _onlineService != null)
                {
                    return (_onlineService.Read(invokeId, readReq));
                }
                else
                {
                    FDTWriteRequest writeReq = XmlUtil.ReadWriteReq(fieldbusFrame);
                    if (writeReq != null && _onlineService != null)
                    {
                        return (_onlineService.Write(invokeId, writeReq));
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        internal void ServiceResponseError(Guid invokeId, FdtServiceResults serviceResult)
        {
            string error = XmlUtil.WriteCommunicationError("FDT Service Error: " + serviceResult, (uint)serviceResult);
            _fdtCommChannel.TransactionResponse(invokeId.ToString(), error);
        }

        internal void OnlineServiceReadResponse(FdtOnlineReadService readService)
        {
            Console.WriteLine("Received read response from Driver:" + Environment.NewLine);
            string xml;
            if (readService.comError == 0)
            {
                xml = XmlUtil.WriteReadRes(readService);
                _fdtCommChannel.TransactionResponse(readService.invokeID, xml);
            }
            else
            {
                string error = XmlUtil.WriteCommunicationError("error read res", readService.comError);
                _fdtCommChannel.TransactionResponse(readService.invokeID, error);
            }
        }

        internal void OnlineServiceWriteResponse(FdtOnlineWriteService writeService)
        {
            Console.WriteLine("Received write response from Driver:" + Environment.NewLine);
            string xml;
            if (writeService.comError == 0)
            {
                xml = XmlUtil.WriteWriteRes(writeService);

                _fdtCommChannel.TransactionResponse(writeService.invokeID, xml);
            }
            else
            {
                string error = XmlUtil.WriteCommunicationError("error write res", writeService.comError);
                _fdtCommChannel.TransactionResponse(writeService.invokeID, error);
            }
        }
        internal void OnlineServiceDisconnectResponse(FdtOnlineDisconnectService disconnectService)
        {
            Console.WriteLine("Received Disconnect response from Driver:" + Environment.NewLine);
            string xml = XmlUtil.WriteDisconnectRes(disconnectService);
            _fdtCommChannel.DisconnectResponse(disconnectService.invokeID, xml);

            if (_onlineService != null)
            {
                _onlineService.CloseService();
                _onlineService = null;
            }
        }

        #endregion
    }

    public class FdtOnlineService
    {
        private FdtComService _comService = null;
        private System.Guid _guidInvokeId;
        private PELTELOR.ElreVia.FdtCommunicationManager.IFdtAsyncService _asyncservice;
        private PELTELOR.ElreVia.Core.Online.IOnlineDevice _onlineDevice;
        private System.Guid _masterGuid = System.Guid.Empty;
        private bool _bSharedConnect = false;
        private readonly object _ConnectObject = new object();

        public FdtOnlineService(FdtComService comService, IDeviceObject masterDevice, IOnlineDevice onlineDevice)
        {
            _comService = comService;
            _masterGuid = masterDevice.MetaObject.ObjectGuid;
            _onlineDevice = onlineDevice;
            _asyncservice = APEnvironment.TryCreateFdtCommunication();
            if (_asyncservice == null)
                APEnvironment.MessageService.Error(FdtRes.ErrorPluginMissing, "FDT_Error_Plugin_Missing");
        }

        #region Fieldbus services
        private IMetaObjectStub GetHost()
        {
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project != null)
            {
                int projectHandle = project.Handle;
                IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, _masterGuid);
                while (metaStub.ParentObjectGuid != System.Guid.Empty)
                {
                    metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, metaStub.ParentObjectGuid);
                }
                return metaStub;
            }
            return null;
        }
        private void GetOnlineService()
        {
            if (_onlineDevice == null)
            {
                IMetaObjectStub hostStub = GetHost();
                //get an onlinedevice from device infrastructure
                if (hostStub != null && hostStub.ObjectGuid != System.Guid.Empty)
                {
                    if (_onlineDevice == null)
                    {
                        try
                        {
                            _onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(hostStub.ObjectGuid);
                        }
                        catch (System.Exception) { }
                    }
                }
                else
                    APEnvironment.MessageService.Error(FdtRes.ErrorNoGateway, "ErrorNoGateway");
            }
        }

        public void CloseService()
        {
            try
            {
                if (_onlineDevice == null)
                    return;

                if (_bSharedConnect)
                {
                    PELTELOR.ElreVia.Core.Online.IOnlineDevice3 vDevice = _onlineDevice as PELTELOR.ElreVia.Core.Online.IOnlineDevice3;
                    if (vDevice != null)
                        vDevice.SharedDisconnect(_ConnectObject);
                }
                else
                    _onlineDevice.Disconnect();
            }
            catch (System.Exception) { }
        }
        #endregion

        #region connect/disconnect
        internal bool Connect(string invokeId, FDTConnectRequest connectReq)
        {
            if (_onlineDevice == null)
            {
                GetOnlineService();
            }
            if (_asyncservice != null && _onlineDevice != null)
            {
                _guidInvokeId = new Guid(invokeId);
                FdtOnlineConnectService conreq = new FdtOnlineConnectService();
                conreq.invokeID = invokeId;
                conreq.stationName = connectReq.nameOfStation;
                conreq.vendorID = ((ushort)connectReq.manufacturerId);
                conreq.deviceID = (ushort)connectReq.deviceTypeId;
                conreq.instance = (ushort)connectReq.localIndex;
                IFdtService service = _asyncservice.CreateService(FdtComServiceFactory.PROFINET_CONTROLLER_TYPE, 0,
                    _guidInvokeId, FdtServiceTypes.Pnio,
                    new FdtWriterCallback(conreq.ConnectWriter),
                    new FdtReaderCallback(conreq.ConnectReader),
                    ConnectCallback);
                service.FieldbusService = conreq;
                return _asyncservice.SendAsyncService(_onlineDevice, service); ;

            }
            return false;
        }

        private void ConnectCallback(System.IAsyncResult result)
        {
            if (result == null)
            {
                AbortConnection();
                return;
            }
            IFdtService service = result.AsyncState as IFdtService;
            if (service != null)
            {
                if (service.ServiceResult == FdtServiceResults.Success)
                {
                    FdtOnlineConnectService resService = service.FieldbusService as FdtOnlineConnectService;
                    if (resService != null)
                    {
                        _comService.OnlineServiceConnectResponse(resService);
                    }
                }
                else
                {
                    _comService.ServiceResponseError(_guidInvokeId, service.ServiceResult);
                }

            }
        }
        internal bool Disconnect(string invokeId, FDTDisconnectRequest disconnectReq)
        {
            if (_onlineDevice == null)
            {
                GetOnlineService();
            }
            if (_asyncservice != null && _onlineDevice != null)
            {
                _guidInvokeId = new Guid(invokeId);
                FdtOnlineDisconnectService disconnect = new FdtOnlineDisconnectService();
                disconnect.invokeID = invokeId;
                disconnect.comRef = (new Guid(disconnectReq.communicationReference)).ToByteArray();
                IFdtService service = _asyncservice.CreateService(FdtComServiceFactory.PROFINET_CONTROLLER_TYPE, 0,
                    _guidInvokeId, FdtServiceTypes.Pnio,
                    new FdtWriterCallback(disconnect.WriteDisconnectReq),
                    new FdtReaderCallback(disconnect.ReadDisconnectRes),
                    DisconnectCallback);
                service.FieldbusService = disconnect;
                return _asyncservice.SendAsyncService(_onlineDevice, service); ;
            }
            return false;
        }

        private void DisconnectCallback(System.IAsyncResult result)
        {
            if (result == null)
            {
                AbortConnection();
                CloseService();
                return;
            }
            IFdtService service = result.AsyncState as IFdtService;
            if (service != null)
            {
                if (service.ServiceResult == FdtServiceResults.Success)
                {
                    FdtOnlineDisconnectService resService = service.FieldbusService as FdtOnlineDisconnectService;
                    if (resService != null)
                    {
                        _comService.OnlineServiceDisconnectResponse(resService);
                    }
                }
                else
                {
                    _comService.ServiceResponseError(service.ReferenceNumber, service.ServiceResult);
                    CloseService();
                }

            }
        }

        private void AbortConnection()
        {
        }

        internal bool Read(string invokeId, FDTReadRequest readReq)
        {
            if (_onlineDevice == null)
            {
                GetOnlineService();
            }
            if (_asyncservice != null && _onlineDevice != null)
            {
                _guidInvokeId = new Guid(invokeId);
                FdtOnlineReadService read = new FdtOnlineReadService();
                read.invokeID = invokeId;
                read.comRef = new Guid(readReq.communicationReference).ToByteArray();
                read.api = readReq.api;
                read.slot = (ushort)readReq.slot;
                read.subslot = (ushort)readReq.subSlot;
                read.index = (ushort)readReq.index;
                read.length = (ushort)readReq.length;
                IFdtService service = _asyncservice.CreateService(FdtComServiceFactory.PROFINET_CONTROLLER_TYPE, 0,
                    _guidInvokeId, FdtServiceTypes.Pnio,
                    new FdtWriterCallback(read.WriteRequest),
                    new FdtReaderCallback(read.ReadResponse),
                    ReadCallback);
                service.FieldbusService = read;
                return _asyncservice.SendAsyncService(_onlineDevice, service); ;
            }
            return false;
        }

        private void ReadCallback(System.IAsyncResult result)
        {
            if (result == null)
            {
                AbortConnection();
                return;
            }
            IFdtService service = result.AsyncState as IFdtService;
            if (service != null)
            {
                if (service.ServiceResult == FdtServiceResults.Success)
                {
                    FdtOnlineReadService resService = service.FieldbusService as FdtOnlineReadService;
                    if (resService != null)
                    {
                        _comService.OnlineServiceReadResponse(resService);
                    }
                }
                else
                {
                    _comService.ServiceResponseError(service.ReferenceNumber, service.ServiceResult);
                }

            }
        }

        internal bool Write(string invokeId, FDTWriteRequest writeReq)
        {
            if (_onlineDevice == null)
            {
                GetOnlineService();
            }
            if (_asyncservice != null && _onlineDevice != null)
            {
                _guidInvokeId = new Guid(invokeId);
                FdtOnlineWriteService write = new FdtOnlineWriteService();
                write.invokeID = invokeId;
                write.comRef = new Guid(writeReq.communicationReference).ToByteArray();
                write.api = writeReq.api;
                write.slot = (ushort)writeReq.slot;
                write.subslot = (ushort)writeReq.subSlot;
                write.index = (ushort)writeReq.index;
                write.dataLen = (ushort)writeReq.CommunicationData[0].byteArray.Length;
                write.data = writeReq.CommunicationData[0].byteArray;

                IFdtService service = _asyncservice.CreateService(FdtComServiceFactory.PROFINET_CONTROLLER_TYPE, 0,
                    _guidInvokeId, FdtServiceTypes.Pnio,
                    new FdtWriterCallback(write.WriteRequest),
                    new FdtReaderCallback(write.ReadResponse),
                    WriteCallback);
                service.FieldbusService = write;
                return _asyncservice.SendAsyncService(_onlineDevice, service); ;
            }
            return false;
        }

        private void WriteCallback(System.IAsyncResult result)
        {
            if (result == null)
            {
                AbortConnection();
                return;
            }
            IFdtService service = result.AsyncState as IFdtService;
            if (service != null)
            {
                if (service.ServiceResult == FdtServiceResults.Success)
                {
                    FdtOnlineWriteService resService = service.FieldbusService as FdtOnlineWriteService;
                    if (resService != null)
                    {
                        _comService.OnlineServiceWriteResponse(resService);
                    }
                }
                else
                {
                    _comService.ServiceResponseError(_guidInvokeId, service.ServiceResult);
                }

            }
        }
        #endregion

    }

    class FdtOnlineConnectService
    {
        internal string invokeID;
        internal string stationName;
        internal ushort vendorID;
        internal ushort deviceID;
        internal byte[] comRef;
        internal ushort instance;

        internal uint comError;

        uint version = 0;

        internal bool ConnectReader(PELTELOR.ElreVia.Core.Online.IServiceTagReader reader, PELTELOR.ElreVia.FdtCommunicationManager.IFdtService fdtservice)
        {
            version = reader.ReadUInt();
            FdtServiceType serviceType = (FdtServiceType)reader.ReadUInt();
            if (serviceType == FdtServiceType.ConnectResponse)
            {
                comRef = reader.ReadBytes(16);
            }
            else if (serviceType == FdtServiceType.CommunicationError)
            {
                comError = reader.ReadUInt();
            }
            return true;
        }

        internal void ConnectWriter(PELTELOR.ElreVia.Core.Online.IDataNodeWriter writer, PELTELOR.ElreVia.FdtCommunicationManager.IFdtService fdtservice)
        {
            writer.Write((uint)1); // Version
            writer.Write((uint)1);  // Service Id

            byte[] stNameArray = {};
            if (!String.IsNullOrEmpty(stationName))
            {
                stNameArray = Util.FormatUtil.EncodeStationnameBytes(stationName.ToLowerInvariant());
            
            }
            System.Array.Resize<byte>(ref stNameArray, 241);
            writer.Write(stNameArray);     // StationName
            writer.Write((byte)0);  // MinimumReductionRatio
            writer.Write(vendorID);  // VendorID
            writer.Write(deviceID);  // DeviceID
            writer.Write(instance);  // Instance

        }
    }

    class FdtOnlineDisconnectService
    {
        internal string invokeID;
        internal byte[] comRef;

        uint version = 0;
        internal byte[] comRefRes;
        internal uint comError;

        internal bool ReadDisconnectRes(PELTELOR.ElreVia.Core.Online.IServiceTagReader reader, PELTELOR.ElreVia.FdtCommunicationManager.IFdtService fdtservice)
        {
            version = reader.ReadUInt();
            FdtServiceType serviceType = (FdtServiceType)reader.ReadUInt();
            if (serviceType == FdtServiceType.DisconnectRequest)
            {
                comRefRes = reader.ReadBytes(16);
            }
            else if (serviceType == FdtServiceType.CommunicationError)
            {
                comError = reader.ReadUInt();
            }
            return true;
        }
        internal void WriteDisconnectReq(PELTELOR.ElreVia.Core.Online.IDataNodeWriter writer, PELTELOR.ElreVia.FdtCommunicationManager.IFdtService fdtservice)
        {
            writer.Write((uint)1); // Version
            writer.Write((uint)3);  // Service Id
            writer.Write(comRef);
        }
    }

    class FdtOnlineReadService
    {
        internal string invokeID;
        internal byte[] comRef;
        internal uint api;
        internal ushort slot;
        internal ushort subslot;
        internal ushort index;
        internal ushort length;

        uint version = 0;
        internal byte[] comRefRes;
        internal uint status;
        internal ushort dataLen;
        internal byte[] data;
        internal uint comError;

        internal bool ReadResponse(PELTELOR.ElreVia.Core.Online.IServiceTagReader reader, PELTELOR.ElreVia.FdtCommunicationManager.IFdtService fdtservice)
        {
            version = reader.ReadUInt();
            FdtServiceType serviceType = (FdtServiceType)reader.ReadUInt();
            if (serviceType == FdtServiceType.ReadResponse)
            {
                comRefRes = reader.ReadBytes(16);
                status = reader.ReadUInt(); //status
                dataLen = reader.ReadUShort();
                reader.ReadUShort();//filler
                data = reader.ReadBytes(dataLen);
                if (data == null)
                {
                    data = new byte[0];
                }
            }
            else if (serviceType == FdtServiceType.CommunicationError)
            {
                comError = reader.ReadUInt();
                if (comError == 0)
                {
                    comError = uint.MaxValue;
                }
            }
            return true;
        }

        internal void WriteRequest(PELTELOR.ElreVia.Core.Online.IDataNodeWriter writer, PELTELOR.ElreVia.FdtCommunicationManager.IFdtService fdtservice)
        {
            writer.Write((uint)1); // Version
            writer.Write((uint)5);  // Service Id
            writer.Write(comRef);
            writer.Write(api);
            writer.Write(slot);
            writer.Write(subslot);
            writer.Write(index);
            writer.Write(length);
        }
    }
#pragma warning restore
}
