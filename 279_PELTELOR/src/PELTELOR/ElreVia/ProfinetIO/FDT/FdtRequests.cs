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

    internal class FdtOnlineConnectService : FdtOnlineComService
    {
        internal string stationName;
        internal ushort vendorID;
        internal ushort deviceID;
        internal ushort instance;
    }

    internal class FdtOnlineDisconnectService : FdtOnlineComService
    {
    }

    /// <summary>Reads a record; data holds what the device answered.</summary>
    internal class FdtOnlineReadService : FdtOnlineComService
    {
        internal uint api;
        internal ushort slot;
        internal ushort subslot;
        internal ushort index;
        internal ushort length;
        internal byte[] data;
    }

    internal class FdtOnlineWriteService : FdtOnlineComService
    {
        internal uint api;
        internal ushort slot;
        internal ushort subslot;
        internal ushort index;
        internal ushort dataLen;
        internal byte[] data;
    }
}
