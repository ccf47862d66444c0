/*
 * Builds a record-data write request by serializing the fields in a fixed order through Write, and
 * keeps the raw reply in Read. Callers must fill the fields, including stationName and RecordData,
 * before calling Write. Neither method uses its etcService parameter.
 */
using System;
using PELTELOR.ElreVia.Core.Online;
using System.Text;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineServices
{
    class RecordDataCmdExt
    {
        /// <summary>
        /// Fixed to Write and readonly, so every request starts with this operation code.
        /// </summary>
        private readonly RecordDataOperation operationNr = RecordDataOperation.Write;
        internal UInt32 serviceVersion = 0;
        internal UInt32 options = 0;
        internal string stationName;
        internal UInt16 vendorID = 0;
        internal UInt16 deviceID = 0;
        internal UInt16 instance = 0;
        internal byte[] ipAddress = new byte[4];
        internal byte[] subnet = new byte[4];
        internal byte[] gateway = new byte[4];
        internal UInt32 API = 0;
        internal UInt16 slot = 0;
        internal UInt16 subslot = 0;
        internal UInt16 index = 0;
        internal UInt32 dataLength = 0;
        internal byte[] RecordData { get; set; }
        internal UInt16 error = 0;
        internal byte[] responseBytes;

        public void Write(IDataNodeWriter writer, ProfinetOnlineService etcService)
        {
            UInt16 reserved = 0;
            writer.Write((UInt32)operationNr);
            writer.Write(serviceVersion);
            writer.Write(options);
            byte[] temp = System.Text.Encoding.ASCII.GetBytes(stationName);
            // Pads with zeros or truncates to 241 bytes: "dev1" becomes 4 bytes plus 237 zeros,
            // and a 300-character name is cut.
            Array.Resize(ref temp, 241);
            // The last byte is forced to zero, so at most 240 name characters are sent, always
            // followed by a terminator.
            temp[240] = 0;
            writer.Write(temp);
            writer.Write((byte)0);
            writer.Write(vendorID);
            writer.Write(deviceID);
            writer.Write(instance);
            writer.Write(ipAddress);
            writer.Write(subnet);
            writer.Write(gateway);
            writer.Write(API);
            writer.Write(slot);
            writer.Write(subslot);
            writer.Write(index);
            writer.Write(reserved);
            writer.Write(RecordData.Length);
            writer.Write(RecordData);
        }

        public bool Read(IServiceTagReader reader, ProfinetOnlineService etcService)
        {
            // Stores the whole reply unparsed and reports success in every case.
            responseBytes = reader.ReadBytes();
            return true;
        }
    }
}
