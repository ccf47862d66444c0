using System;

using PELTELOR.ElreVia.Core.Online;

using PNIOWriter = _3S.ElreVia.ProfinetIO.OnlineServices.PNIOWriterCallback;
using PNIOReader = _3S.ElreVia.ProfinetIO.OnlineServices.PNIOReaderCallback;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineServices
{
    /// <summary>
    /// The client of the controller's PROFINET services, written from its callers (the diagnosis, status page,
    /// scan, record data and IO-Link controllers) in the form of the EtherCAT editor's ETC service sender: one
    /// service goes to the PLC's online device as ETC service group, a complex tag TAG_ETC_SERVICE with the send
    /// header (module instance, slave address, service type) and the send data that the command writes; the
    /// answer's receive data goes to the command's reader, and the end callback gets the ProfinetOnlineService as
    /// the result's state (ServiceException set when the device did not answer).
    /// </summary>
    internal class ProfinetServices
    {
        /// <summary>The controller whose PLC runs the services.</summary>
        public Guid MasterGuid { get; set; }

        /// <summary>The device the services address (its IP address as a number), 0 for the controller itself.</summary>
        public uint SlaveAddress { get; set; }

        /// <summary>The online device the services go to; when not set, the one of the PLC above the controller.</summary>
        public IOnlineDevice OnlineDevice { get; set; }

        public bool SendProfinetService(ProfinetOnlineService.ServicType serviceType, object command, PNIOWriter writer, PNIOReader reader)
        {
            return SendProfinetService(serviceType, command, writer, reader, null);
        }

        public bool SendProfinetService(ProfinetOnlineService.ServicType serviceType, object command, PNIOWriter writer, PNIOReader reader, AsyncCallback serviceEndCallback)
        {
            IOnlineDevice device = GetOnlineDevice();
            if (device == null)
                return false;
            ProfinetOnlineService service = new ProfinetOnlineService();
            service.SlaveAddress = SlaveAddress;
            service.serviceType = serviceType;
            service.service = command;
            service.ServiceEndCallback = serviceEndCallback;
            ITaggedServiceWriter request = device.CreateService((long)ProfinetOnlineService.CommandGroup.ETC_SG, (int)ProfinetOnlineService.EtcCommands.ETCCommand);
            IComplexNodeWriter serviceTag = WriteHeader(request, service);
            if (writer != null)
                writer(serviceTag.AddDataTag((int)ProfinetOnlineService.TAG_ETC_SENDDATA, ContentAlignment.Align40), service);
            device.BeginExecuteService(request, ar => OnAnswer(device, service, reader, ar), service);
            return true;
        }

        public bool SendAckDiagService(AckDiagCommand command, AsyncCallback serviceEndCallback)
        {
            return SendProfinetService(ProfinetOnlineService.ServicType.ACK_DIAG, command, command.Write, command.Read, serviceEndCallback);
        }

        public bool SendGetDiagService(GetDiagCommand command, AsyncCallback serviceEndCallback)
        {
            return SendProfinetService(ProfinetOnlineService.ServicType.GET_DIAG, command, command.Write, command.Read, serviceEndCallback);
        }

        public bool SendGetDeviceStatusService(GetDeviceStatusCommand command, AsyncCallback serviceEndCallback)
        {
            return SendProfinetService(ProfinetOnlineService.ServicType.DIAG_DATA, command, command.Write, command.Read, serviceEndCallback);
        }

        public bool SendDCPSetCommandService(DCPSetCommand command, AsyncCallback serviceEndCallback)
        {
            return SendProfinetService(ProfinetOnlineService.ServicType.DCP, command, command.Write, command.Read, serviceEndCallback);
        }

        public bool SendRecordDataCmdService(RecordDataCmdExt command, AsyncCallback serviceEndCallback)
        {
            return SendProfinetService(ProfinetOnlineService.ServicType.RECORD_DATA_COMMAND, command, command.Write, command.Read, serviceEndCallback);
        }

        public bool SendRecordDataReadService(RecordDataReadCommand command, AsyncCallback serviceEndCallback)
        {
            return SendProfinetService(ProfinetOnlineService.ServicType.RECORD_DATA_READ, command, command.Write, command.Read, serviceEndCallback);
        }

        public bool SendRecordDataWriteService(RecordDataWriteCommand command, AsyncCallback serviceEndCallback)
        {
            return SendProfinetService(ProfinetOnlineService.ServicType.RECORD_DATA_WRITE, command, command.Write, command.Read, serviceEndCallback);
        }

        public bool SendResetFactorySettingsService(ResetFactorySettingsCommand command, AsyncCallback serviceEndCallback)
        {
            return SendProfinetService(ProfinetOnlineService.ServicType.RESET_FACTORY_SETTINGS, command, command.Write, command.Read, serviceEndCallback);
        }

        public bool SendIoLinkCommandService(Scan.IoLinkCommand command, AsyncCallback serviceEndCallback)
        {
            return SendProfinetService(ProfinetOnlineService.ServicType.IO_Link, command, command.Write, command.Read, serviceEndCallback);
        }

        public bool SendNominateService(DeviceNominateCommand command, AsyncCallback serviceEndCallback)
        {
            return SendDeviceService(ProfinetOnlineService.ServicType.Device_Nominate, command, command.WriteParameters, command.Read, serviceEndCallback);
        }

        public bool SendIdentifyService(DeviceIdentifyCommand command)
        {
            return SendIdentifyService(command, null);
        }

        public bool SendIdentifyService(DeviceIdentifyCommand command, AsyncCallback serviceEndCallback)
        {
            return SendDeviceService(ProfinetOnlineService.ServicType.Device_Identify, command, command.WriteParameters, command.Read, serviceEndCallback);
        }

        /// <summary>Forgets the online device; the next service looks it up again.</summary>
        public void CloseService()
        {
            OnlineDevice = null;
        }

        /// <summary>
        /// A device command (nominate, identify): its parameters go as data tags into a complex send data tag,
        /// under the device command of the ETC group.
        /// </summary>
        private bool SendDeviceService(ProfinetOnlineService.ServicType serviceType, object command, Action<IComplexNodeWriter> writeParameters, PNIOReader reader, AsyncCallback serviceEndCallback)
        {
            IOnlineDevice device = GetOnlineDevice();
            if (device == null)
                return false;
            ProfinetOnlineService service = new ProfinetOnlineService();
            service.SlaveAddress = SlaveAddress;
            service.serviceType = serviceType;
            service.service = command;
            service.ServiceEndCallback = serviceEndCallback;
            ITaggedServiceWriter request = device.CreateService((long)ProfinetOnlineService.CommandGroup.ETC_SG, (int)ProfinetOnlineService.EtcCommands.ETCCommandDevice);
            IComplexNodeWriter serviceTag = WriteHeader(request, service);
            writeParameters(serviceTag.AddComplexTag((int)ProfinetOnlineService.TAG_ETC_SENDDATA));
            device.BeginExecuteService(request, ar => OnAnswer(device, service, reader, ar), service);
            return true;
        }

        private static IComplexNodeWriter WriteHeader(ITaggedServiceWriter request, ProfinetOnlineService service)
        {
            IComplexNodeWriter serviceTag = request.AddComplexTag((int)ProfinetOnlineService.TAG_ETC_SERVICE);
            IDataNodeWriter header = serviceTag.AddDataTag((int)ProfinetOnlineService.TAG_ETC_SENDHEADER, ContentAlignment.Align40);
            header.Write(service.ModuleInstance);
            header.Write(service.SlaveAddress);
            header.Write((ushort)service.serviceType);
            return serviceTag;
        }

        /// <summary>
        /// Hands the receive data to the reader; the end callback runs once the reader says the answer is complete,
        /// or at once with ServiceException set when the device gave no answer.
        /// </summary>
        private static void OnAnswer(IOnlineDevice device, ProfinetOnlineService service, PNIOReader reader, IAsyncResult ar)
        {
            bool finished = true;
            try
            {
                IServiceReader answer = device.EndExecuteService(ar);
                IServiceTagEnumerator tags = answer.GetEnumerator();
                while (tags.MoveNext())
                {
                    if (tags.Current.TagId != (int)ProfinetOnlineService.TAG_ETC_SERVICE)
                        continue;
                    IServiceTagEnumerator subTags = tags.Current.GetEnumerator();
                    while (subTags.MoveNext())
                    {
                        if (subTags.Current.TagId == (int)ProfinetOnlineService.TAG_ETC_RECEIVEDATA && reader != null)
                            finished = reader(subTags.Current, service);
                    }
                }
            }
            catch (Exception e)
            {
                service.ServiceException = e;
                finished = true;
            }
            if (finished && service.ServiceEndCallback != null)
                service.ServiceEndCallback(ar);
        }

        private IOnlineDevice GetOnlineDevice()
        {
            if (OnlineDevice == null)
                OnlineDevice = FindOnlineDevice(MasterGuid);
            return OnlineDevice;
        }

        private static IOnlineDevice FindOnlineDevice(Guid objectGuid)
        {
            int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            while (objectGuid != Guid.Empty)
            {
                IOnlineDevice device = APEnvironment.OnlineMgr.GetOnlineDevice(objectGuid);
                if (device != null)
                    return device;
                objectGuid = APEnvironment.ObjectMgr.ExistsObject(projectHandle, objectGuid)
                    ? APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid).ParentObjectGuid : Guid.Empty;
            }
            return null;
        }
    }
}
