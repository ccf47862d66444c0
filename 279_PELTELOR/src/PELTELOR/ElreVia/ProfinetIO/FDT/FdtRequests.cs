using System;

namespace PELTELOR.ElreVia.ProfinetIO.FDT
{
    // The requests and responses of the FDT PROFINET IO communication (the frames XmlUtil reads and writes), and the
    // online services that carry them to the controller, written from their callers (XmlUtil, FdtComService): the
    // members they use.

    /// <summary>Connect to the device of that station name, vendor and device ID and instance.</summary>
    internal class FDTConnectRequest
    {
        internal string nameOfStation;
        internal uint manufacturerId;
        internal uint deviceTypeId;
        internal ushort localIndex;
    }

    /// <summary>The reference under which the connection is then addressed.</summary>
    internal class FDTConnectResponse
    {
        internal string communicationReference;
    }

    internal class FDTDisconnectRequest
    {
        internal string communicationReference;
    }

    /// <summary>Read a record of a submodule; length is set only when the frame gives one.</summary>
    internal class FDTReadRequest
    {
        internal string communicationReference;
        internal uint api;
        internal ushort slot;
        internal ushort subSlot;
        internal ushort index;
        internal ushort length;
        internal bool lengthSpecified;
    }

    /// <summary>Write the communication data into a record of a submodule.</summary>
    internal class FDTWriteRequest
    {
        internal string communicationReference;
        internal uint api;
        internal ushort slot;
        internal ushort subSlot;
        internal ushort index;
        internal CommunicationData[] CommunicationData;
    }

    internal class CommunicationData
    {
        internal byte[] byteArray;
    }

    /// <summary>An FDT service on the connection of that reference; comError is 0 when the controller reports none.</summary>
    internal abstract class FdtOnlineComService
    {
        internal string invokeID;
        internal byte[] comRef;
        internal uint comError;
    }

    /// <summary>The root of an FDT frame: its requests and responses.</summary>
    internal class FDT
    {
        internal object[] Items;
    }

    internal class FdtOnlineWriteService : FdtOnlineComService
    {
        internal uint api;
        internal ushort slot;
        internal ushort subslot;
        internal ushort index;
        internal ushort dataLen;
        internal byte[] data;

        uint version = 0;
        internal byte[] comRefRes;
        internal uint status;

        /// <summary>The write response (the reference and the PNIO status), or the controller's communication error.</summary>
        internal bool ReadResponse(PELTELOR.ElreVia.Core.Online.IServiceTagReader reader, PELTELOR.ElreVia.FdtCommunicationManager.IFdtService fdtservice)
        {
            version = reader.ReadUInt();
            FdtServiceType serviceType = (FdtServiceType)reader.ReadUInt();
            if (serviceType == FdtServiceType.WriteResponse)
            {
                comRefRes = reader.ReadBytes(16);
                status = reader.ReadUInt();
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

        /// <summary>The write request: as the read request, with the data length and the data.</summary>
        internal void WriteRequest(PELTELOR.ElreVia.Core.Online.IDataNodeWriter writer, PELTELOR.ElreVia.FdtCommunicationManager.IFdtService fdtservice)
        {
            writer.Write((uint)1); // Version
            writer.Write((uint)FdtServiceType.WriteRequest);  // Service Id
            writer.Write(comRef);
            writer.Write(api);
            writer.Write(slot);
            writer.Write(subslot);
            writer.Write(index);
            writer.Write(dataLen);
            writer.Write((ushort)0); // filler
            writer.Write(data);
        }
    }
}
