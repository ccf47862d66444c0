/*
 * Runs lifecycle and query commands for trace packets already on the device, each as one request
 * over the online service. Commands that act on a packet take a handle from OpenPacket or
 * RestorePacket. The name-based DeletePacket and ReadPacketConfig open a handle, act on it and
 * close it in a finally block. Error codes other than Ok are handed to
 * ResultHandling.ThrowResultException, and parsing a packet configuration is delegated to
 * RetrievePacketService.
 */
#region Using directives
using PELTELOR.ElreVia.Core.Online;
using System.Collections.Generic;
using System.Text;
#endregion

namespace ELREVIA.TraceOnlineCommunication
{
    class PacketManagementService
    {
        readonly OnlineService _onlineDevice;
        private readonly ITraceObjectFactory _traceObjectFactory;
        /// <summary>
        /// Used for packet names and file names sent, and for names read back by ReadPacketList.
        /// </summary>
        static readonly Encoding STRING_ENCODING = Encoding.UTF8;
        public PacketManagementService(OnlineService onlineDevice, ITraceObjectFactory traceObjectFactory)
        {
            _onlineDevice = onlineDevice;
            _traceObjectFactory=traceObjectFactory;
        }

        /// <summary>
        /// Start, stop and reset trigger send only the handle; the call succeeds unless an error
        /// tag holds a code other than Ok.
        /// </summary>
        public void StartPacket(int nPacketHandle)
        {
            ITaggedServiceWriter sw = _onlineDevice.CreateService((int)ServiceCommands.START);
            sw.AddDataTag(TraceOnlineManager.TAG_PACKETHANDLE, ContentAlignment.Align40).Write(nPacketHandle);
            IServiceReader resultReader = _onlineDevice.ExecuteService(sw);
            HandleErrorTags(resultReader);
        }

        public void StopPacket(int nPacketHandle)
        {
            ITaggedServiceWriter sw = _onlineDevice.CreateService((int)ServiceCommands.STOP);
            sw.AddDataTag(TraceOnlineManager.TAG_PACKETHANDLE, ContentAlignment.Align40).Write(nPacketHandle);
            IServiceReader resultReader = _onlineDevice.ExecuteService(sw);
            HandleErrorTags(resultReader);
        }

        public void ResetTrigger(int nPacketHandle)
        {
            ITaggedServiceWriter sw = _onlineDevice.CreateService((int)ServiceCommands.RESET_TRIGGER);
            sw.AddDataTag(TraceOnlineManager.TAG_PACKETHANDLE, ContentAlignment.Align40).Write(nPacketHandle);
            IServiceReader resultReader = _onlineDevice.ExecuteService(sw);
            HandleErrorTags(resultReader);
        }

        public void DeletePacket(string stPacketName)
        {
            // -1 stays if OpenPacket throws, and the finally then sends CLOSE_PACKET for -1; a -1
            // returned by OpenPacket is passed on to both the delete and close requests.
            int nPacketHandle = -1;
            try
            {
                nPacketHandle = OpenPacket(stPacketName);
                DeletePacket(nPacketHandle);
            }
            finally
            {
                ClosePacket(nPacketHandle);
            }
        }

        public void DeletePacket(int nPacketHandle)
        {
            ITaggedServiceWriter sw = _onlineDevice.CreateService((int)ServiceCommands.DELETE_PACKET);
            sw.AddDataTag(TraceOnlineManager.TAG_PACKETHANDLE, ContentAlignment.Align40).Write(nPacketHandle);
            IServiceReader resultReader = _onlineDevice.ExecuteService(sw);
            HandleErrorTags(resultReader);
        }

        /// <summary>
        /// Returns the handle only when an Ok error tag follows the handle tag. An Ok tag before
        /// the handle returns -1 at once, and a reply without an Ok tag falls through to -1 even if
        /// a handle was read.
        /// </summary>
        public int OpenPacket(string stPacketName)
        {
            ITaggedServiceWriter sw = _onlineDevice.CreateService((int)ServiceCommands.OPEN_PACKET);
            IDataNodeWriter packetName= sw.AddDataTag(TraceOnlineManager.TAG_PACKETNAME, ContentAlignment.Align40);
            packetName.Write(stPacketName, STRING_ENCODING);
            packetName.AlignWithFillByte(0);

            int nPacketHandle = -1;
            IServiceReader result = _onlineDevice.ExecuteService(sw);
            foreach (IServiceTagReader reader in result)
            {
                switch (reader.TagId)
                {
                    case TraceOnlineManager.TAG_PACKETHANDLE:
                        nPacketHandle = reader.ReadInt();
                        break;
                    case TraceOnlineManager.TAG_ERROR:
                        var error = (ERROR)reader.ReadShort();
                        if (error == ERROR.Ok)
                            return nPacketHandle;
                        ResultHandling.ThrowResultException(error);
                        break;
                }
            }
            return -1;
        }

        public void ClosePacket(int nPacketHandle)
        {
            // Read before CreateService so it holds the command sent before this close, not the
            // close itself.
            var lastSentCommand = _onlineDevice.LastSentCommand;
            ITaggedServiceWriter sw = _onlineDevice.CreateService((int)ServiceCommands.CLOSE_PACKET);
            sw.AddDataTag(TraceOnlineManager.TAG_PACKETHANDLE, ContentAlignment.Align40).Write(nPacketHandle);
            IServiceReader result = _onlineDevice.ExecuteService(sw);
            foreach (IServiceTagReader reader in result)
            {
                if (reader.TagId == TraceOnlineManager.TAG_ERROR)
                {
                    var error = (ERROR)reader.ReadShort();
                    if (error == ERROR.Ok)
                        return;
                    // A Parameter error is accepted when that earlier command's value is 3; other
                    // non-Ok codes are handed on, and a reply without an error tag returns
                    // normally.
                    if ((ERROR.Parameter == error) && (3 == (int)lastSentCommand))
                        return;
                    ResultHandling.ThrowResultException(error);
                }
            }
        }

        public void StorePacket(int nPacketHandle, string stFilename)
        {
            ITaggedServiceWriter sw = _onlineDevice.CreateService((int)ServiceCommands.STORE_PACKET);
            sw.AddDataTag(TraceOnlineManager.TAG_PACKETHANDLE, ContentAlignment.Align40).Write(nPacketHandle);
            IDataNodeWriter filename= sw.AddDataTag(TraceOnlineManager.TAG_FILENAME, ContentAlignment.Align40);
            filename.Write(stFilename, STRING_ENCODING);
            filename.AlignWithFillByte(0);
            IServiceReader resultReader = _onlineDevice.ExecuteService(sw);
            HandleErrorTags(resultReader);
        }

        /// <summary>
        /// Unlike OpenPacket, the default handle is 0 and every error tag is checked, so the last
        /// handle tag in the reply wins and a reply without one returns 0.
        /// </summary>
        public int RestorePacket(string stFilename)
        {
            ITaggedServiceWriter sw = _onlineDevice.CreateService((int)ServiceCommands.RESTORE_PACKET);
            IDataNodeWriter filename= sw.AddDataTag(TraceOnlineManager.TAG_FILENAME, ContentAlignment.Align40);
            filename.Write(stFilename, STRING_ENCODING);
            filename.AlignWithFillByte(0);
            IServiceReader resultReader = _onlineDevice.ExecuteService(sw);
            var nPacketHandle = 0;
            foreach (IServiceTagReader reader in resultReader)
            {
                switch (reader.TagId)
                {
                    case TraceOnlineManager.TAG_PACKETHANDLE:
                        nPacketHandle = reader.ReadInt();
                        break;
                    case TraceOnlineManager.TAG_ERROR:
                        var error = (ERROR)reader.ReadShort();
                        if (error != ERROR.Ok)
                            ResultHandling.ThrowResultException(error);
                        break;
                }
            }
            return nPacketHandle;
        }

        /// <summary>
        /// Reads only element-name tags nested inside packet-list tags and skips all others; a
        /// reply with none gives an empty list.
        /// </summary>
        public List<string> ReadPacketList()
        {
            var listPacketNames = new List<string>();
            ITaggedServiceWriter sw = _onlineDevice.CreateService((int)ServiceCommands.CF_READ_PACKET_LIST);
            IServiceReader resultList = _onlineDevice.ExecuteService(sw);
            foreach (IServiceTagReader reader in resultList)
            {
                if (reader.TagId == TraceOnlineManager.TAG_PACKETLIST)
                {
                    foreach (IServiceTagReader readerList in reader)
                    {
                        if (readerList.TagId == TraceOnlineManager.TAG_ELEMENTNAME)
                        {
                            var packetName= readerList.ReadString(STRING_ENCODING);
                            listPacketNames.Add(packetName);
                        }
                    }
                }
            }
            return listPacketNames;
        }

        public ITraceMgrPacket ReadPacketConfig(string stPacketName)
        {
            // Returns null without sending a close when opening yields -1; otherwise the handle is
            // closed even if reading throws.
            int nPacketHandle = OpenPacket(stPacketName);
            if (nPacketHandle == -1)
                return null;
            try
            {
                return ReadPacketConfig(nPacketHandle);
            }
            finally
            {
                // no more need of packet cause the complete information we need 
                ClosePacket(nPacketHandle);
            }
        }

        public ITraceMgrPacket ReadPacketConfig(int nPacketHandle)
        {
            ITaggedServiceWriter sw = _onlineDevice.CreateService((int)ServiceCommands.READ_PACKET_CONFIG);
            sw.AddDataTag(TraceOnlineManager.TAG_PACKETHANDLE, ContentAlignment.Align40).Write(nPacketHandle);
            IServiceReader resultReader = _onlineDevice.ExecuteService(sw);
            // The handle passed in is stored on the parsed packet after RetrievePacketConfig
            // returns.
            ITraceMgrPacket trcPacket = RetrievePacketConfig(resultReader);
            trcPacket.nPacketHandle = nPacketHandle;
            return trcPacket;
        }

        ITraceMgrPacket RetrievePacketConfig(IServiceReader resultReader)
        {
            // A new RetrievePacketService is built on each call with this service's device and
            // object factory.
            RetrievePacketService retrievePacketService = new RetrievePacketService(_onlineDevice, _traceObjectFactory);
            return retrievePacketService.RetrievePacketConfig(resultReader);
        }

        /// <summary>
        /// Every error tag is checked, not just the first; a reply with no error tag counts as
        /// success.
        /// </summary>
        void HandleErrorTags(IServiceReader resultReader)
        {
            foreach (IServiceTagReader reader in resultReader)
            {
                if (reader.TagId == TraceOnlineManager.TAG_ERROR)
                {
                    ERROR riError = (ERROR)reader.ReadShort();
                    if(riError != ERROR.Ok)
                        ResultHandling.ThrowResultException(riError);
                }
            }
        }
    }
}
