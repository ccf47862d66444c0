// The standard ETC service sender of the EtherCAT editor (declared by no part, written from its callers; a device
// description may name its own in "customized-etcservices"): one ETC service (ETCOnlineService) goes to the
// PLC's online device as service group ETC_SG, a complex tag TAG_ETC_SERVICE with the send header (module
// instance, slave address, service type) and the send data that the writer callback fills; the answer's
// receive data goes to the reader callback, and the end callback runs once the reader says it is finished.
using System;
using System.Text;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditorEthercat;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>
    /// Sends one ETC service request to a PLC's online device and routes its answer back through
    /// callbacks. SendETCService finds the device and caches it in OnlineDevice, then wraps the
    /// call in an ETCOnlineService. SendAsyncService encodes the header, lets the writer add the
    /// payload and starts the call asynchronously. OnAnswer runs when the call completes. The
    /// static WriteRequest and ReadAnswer encode and decode the field layout of each request type,
    /// so they can be passed as the writer and reader callbacks. The cached device stays in use
    /// until CloseService clears it.
    /// </summary>
    internal class ETCServices : IETCServices
    {
        public Guid SlaveGuid { get; set; }

        public Guid MasterGuid { get; set; }

        public ushort SlaveAddress { get; set; }

        /// <summary>When the last service was sent; the wait for its answer counts from here.</summary>
        public DateTime StartTime { get; private set; } = DateTime.UtcNow;

        /// <summary>The online device the services go to; when not set, the one of the PLC above the master.</summary>
        public IOnlineDevice OnlineDevice { get; set; }

        /// <summary>
        /// Returns false only when no online device can be found. True means the request was
        /// started, not that it succeeded.
        /// </summary>
        public bool SendETCService(ETCOnlineServiceType serviceType, object service, EtcWriterCallback writer, EtcReaderCallback reader, AsyncCallback serviceEndCallback)
        {
            if (OnlineDevice == null)
            {
                // The master GUID takes precedence, and the slave GUID is used only when the
                // master GUID is empty. Because the result is cached, later calls skip this lookup
                // until CloseService.
                OnlineDevice = FindOnlineDevice(MasterGuid != Guid.Empty ? MasterGuid : SlaveGuid);
            }
            if (OnlineDevice == null)
            {
                return false;
            }
            var etcService = new ETCOnlineService(this)
            {
                SlaveAddress = SlaveAddress,
                ServiceType = serviceType,
                Service = service,
                WriterCallback = writer,
                ReaderCallback = reader,
                ServiceEndCallback = serviceEndCallback
            };
            SendAsyncService(etcService);
            return true;
        }

        public void SendAsyncService(IETCOnlineService etcService)
        {
            // The cast needs an ETCOnlineService, and any other implementation throws
            // InvalidCastException. OnlineDevice is expected to be set already, as SendETCService
            // ensures.
            var service = (ETCOnlineService)etcService;
            // Capturing the device locally means the answer is read from the same device even if
            // OnlineDevice changes or is cleared before the call completes.
            IOnlineDevice device = OnlineDevice;
            StartTime = DateTime.UtcNow;
            ITaggedServiceWriter request = device.CreateService((long)ETCOnlineService.CommandGroup.ETC_SG, (int)ETCOnlineService.EtcCommands.ETCCommand);
            IComplexNodeWriter etcTag = request.AddComplexTag((int)ETCOnlineService.TAG_ETC_SERVICE);
            IDataNodeWriter header = etcTag.AddDataTag((int)ETCOnlineService.TAG_ETC_SENDHEADER, ContentAlignment.Align40);
            header.Write(service.ModuleInstance);
            header.Write(service.SlaveAddress);
            header.Write((ushort)service.ServiceType);
            // With no writer, the null-conditional call skips evaluating its argument, so no
            // send-data tag is added at all.
            service.WriterCallback?.Invoke(etcTag.AddDataTag((int)ETCOnlineService.TAG_ETC_SENDDATA, ContentAlignment.Align40), service);
            device.BeginExecuteService(request, ar => OnAnswer(device, service, ar), service);
        }

        public void CloseService()
        {
            OnlineDevice = null;
        }

        private static void OnAnswer(IOnlineDevice device, ETCOnlineService service, IAsyncResult ar)
        {
            // Starting at true means an answer with no receive data still runs the end callback.
            // With several receive-data subtags, only the last reader result counts.
            bool bFinished = true;
            IServiceReader answer = device.EndExecuteService(ar);
            IServiceTagEnumerator tags = answer.GetEnumerator();
            while (tags.MoveNext())
            {
                if (tags.Current.TagId != (int)ETCOnlineService.TAG_ETC_SERVICE)
                {
                    continue;
                }
                IServiceTagEnumerator subTags = tags.Current.GetEnumerator();
                while (subTags.MoveNext())
                {
                    if (subTags.Current.TagId == (int)ETCOnlineService.TAG_ETC_RECEIVEDATA && service.ReaderCallback != null)
                    {
                        bFinished = service.ReaderCallback(subTags.Current, service);
                    }
                }
            }
            if (bFinished)
            {
                // A reader that returns false suppresses the end callback.
                service.ServiceEndCallback?.Invoke(ar);
            }
        }

        private static IOnlineDevice FindOnlineDevice(Guid objectGuid)
        {
            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            // Each step asks for an online device at the current object, then moves to its parent.
            // The walk stops at a missing object or an empty parent. For example, if only the PLC
            // two levels above a slave has a device, two steps reach it.
            while (objectGuid != Guid.Empty)
            {
                IOnlineDevice device = APEnvironment.OnlineMgr.GetOnlineDevice(objectGuid);
                if (device != null)
                {
                    return device;
                }
                objectGuid = APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid)
                    ? APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid).ParentObjectGuid : Guid.Empty;
            }
            return null;
        }

        /// <summary>Writes the request of an EthercatService call: the fields of its command in their order.</summary>
        internal static void WriteRequest(IDataNodeWriter writer, IETCOnlineService etcService)
        {
            // A service of any type not listed here writes nothing into the send data.
            switch (etcService.Service)
            {
                case ETCCoERequestResponse coe:
                    writer.Write((byte)coe.bySDOCommand);
                    // This zero byte, and the one after the subindex, are skipped again by
                    // ReadAnswer.
                    writer.Write((byte)0);
                    writer.Write(coe.uiIndex);
                    writer.Write(coe.bySubIndex);
                    writer.Write((byte)0);
                    writer.Write(coe.uiCompleteDataSize);
                    writer.Write(coe.uiPacketOffset);
                    writer.Write(coe.byPacketSize);
                    // Only the first byPacketSize bytes of byData are sent. If byData is shorter,
                    // BlockCopy throws an exception.
                    if (coe.byPacketSize > 0)
                    {
                        byte[] abyPacket = new byte[coe.byPacketSize];
                        Buffer.BlockCopy(coe.byData, 0, abyPacket, 0, coe.byPacketSize);
                        writer.Write(abyPacket);
                    }
                    break;
                case ETCMailboxRequestResponse mailbox:
                    writer.Write(mailbox.byMailboxType);
                    writer.Write((byte)(mailbox.xReadOnlyMailbox ? 1 : 0));
                    writer.Write(mailbox.uiPacketSize);
                    // A null data array is written as an empty one.
                    writer.Write(mailbox.abyData ?? new byte[0]);
                    break;
                case ETCUpDownload transfer:
                    writer.Write(transfer.uiPassword);
                    writer.Write(transfer.uiCompleteDataSize);
                    // The name is written as ASCII followed by one zero byte, so "a.bin" becomes 6
                    // bytes. Characters outside ASCII become '?'.
                    writer.Write(Encoding.ASCII.GetBytes(transfer.stFoeFileName + "\0"));
                    writer.Write(transfer.byData ?? new byte[0]);
                    break;
                case ETCopModeCommand opMode:
                    writer.Write((ushort)opMode.OpMode);
                    break;
                case ETCAliasAddressCommand alias:
                    writer.Write(alias.AliasAddress);
                    writer.Write((byte)(alias.AutoIncrementAddress ? 1 : 0));
                    break;
            }
        }

        /// <summary>Reads the answer into the request object (read data, answer command, error text).</summary>
        internal static bool ReadAnswer(IServiceTagReader reader, IETCOnlineService etcService)
        {
            // This reverses WriteRequest's layout for the three request types that carry answer
            // data. Op-mode and alias answers are not read.
            switch (etcService.Service)
            {
                case ETCCoERequestResponse coe:
                    coe.bySDOCommand = (ETCCoERequestResponse.ETCCoESDOCommands)reader.ReadByte();
                    // The byte skipped here matches the zero byte that WriteRequest writes.
                    reader.ReadByte();
                    coe.uiIndex = reader.ReadUShort();
                    coe.bySubIndex = reader.ReadByte();
                    reader.ReadByte();
                    coe.uiCompleteDataSize = reader.ReadUShort();
                    coe.uiPacketOffset = reader.ReadUShort();
                    coe.byPacketSize = reader.ReadByte();
                    coe.byData = reader.ReadBytes();
                    break;
                case ETCMailboxRequestResponse mailbox:
                    mailbox.byMailboxType = reader.ReadByte();
                    // The byte in the read-only flag's position is skipped, so xReadOnlyMailbox
                    // keeps its request value.
                    reader.ReadByte();
                    mailbox.uiPacketSize = reader.ReadUShort();
                    mailbox.abyData = reader.ReadBytes();
                    break;
                case ETCUpDownload transfer:
                    transfer.byResponse = (ETCUpDownload.Response)reader.ReadByte();
                    transfer.byData = reader.ReadBytes();
                    if (transfer.byResponse == ETCUpDownload.Response.ErrorResponse)
                    {
                        // Trailing zero bytes are trimmed from the text, and byData keeps the raw
                        // bytes.
                        transfer.stErrorText = Encoding.ASCII.GetString(transfer.byData).TrimEnd('\0');
                    }
                    break;
            }
            // ReadAnswer always returns true, so when it serves as the reader callback, OnAnswer
            // always runs the end callback.
            return true;
        }
    }
}
