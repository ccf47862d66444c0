/*
 * Builds a device-status request for one PROFINET station, from either a SlaveConfig or a
 * DeviceConfig, and writes it as a fixed-layout body. Read parses the reply into a
 * DeviceStatusData of submodule states and diagnosis entries, stored in result. The constructor
 * chosen fixes the addressing (API, slot, subslot, record index) from the first internal
 * submodule, and IsDevice reports which constructor was used. Read consumes every remaining byte
 * of the reply.
 */
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Util;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineServices
{
    internal class GetDeviceStatusCommand
    {
        #region Members

        /// <summary>
        /// Sent as the first uint of every request. Because it is readonly, each command carries
        /// the Write operation.
        /// </summary>
        private readonly RecordDataOperation operationNr = RecordDataOperation.Write;
        internal uint serviceVersion = 1;

        internal PNDevice pnDevice;
        internal DeviceConfig deviceConfig;

        internal uint options = 0;

        internal string stationName = null;

        internal byte[] ipAddress = new byte[4];
        internal byte[] subnet = new byte[4];
        internal byte[] gateway = new byte[4];
        internal ushort vendorID = 0;
        internal ushort deviceID = 0;
        internal ushort instance = 0;

        internal uint API = 0;
        internal ushort slot = 0;
        internal ushort subslot = 0;
        internal ushort index = 0;
        internal uint dataLength = 0;
        internal ushort error = 0;

        internal byte[] responseBytes = null;

        internal DeviceStatusData result = null;

        #endregion

        #region Constructor

        /// <summary>
        /// The SlaveConfig is stored as pnDevice. When it has no internal submodules, vendor,
        /// device, instance, API, slot, subslot and index all stay 0.
        /// </summary>
        internal GetDeviceStatusCommand(SlaveConfig slaveConfig)
        {
            this.pnDevice = slaveConfig;

            stationName = slaveConfig.StationName;

            if (slaveConfig.internalSubmodules.Count > 0)
            {
                this.vendorID = slaveConfig.slaveParams.vendorID;
                this.deviceID = slaveConfig.slaveParams.deviceID;
                this.instance = slaveConfig.slaveParams.ObjectUUID_LocalIndex;

                // Only the first internal submodule supplies API and subslot. The slot comes from
                // the slave's module, and the record index is a fixed value that differs from the
                // DeviceConfig path.
                Submodule submodule = slaveConfig.internalSubmodules[0];

                this.API = submodule.api;
                this.slot = slaveConfig.module.slotNumber;
                this.subslot = submodule.subslotNumber;
                this.index = 57356;
            }


        }

        internal GetDeviceStatusCommand(DeviceConfig deviceConfig)
        {
            this.deviceConfig = deviceConfig;

            stationName = deviceConfig.StationName;

            if (deviceConfig.module.internalSubmodules.Count > 0)
            {
                // On this path, vendor, device and instance are written as 0 even when submodules
                // exist.
                this.vendorID = 0;
                this.deviceID = 0;
                this.instance = 0;

                DeviceSubmodule submodule = deviceConfig.module.internalSubmodules[0];

                this.API = submodule.api;
                this.slot = deviceConfig.module.slotNumber;
                this.subslot = submodule.subslotNumber;
                this.index = 63500;
            }
        }

        /// <summary>
        /// True only for commands built from a DeviceConfig; the SlaveConfig constructor leaves
        /// deviceConfig null.
        /// </summary>
        internal bool IsDevice
        {
            get
            {
                return deviceConfig != null;
            }
        }

        #endregion

        /// <summary>
        /// Optional payload appended to the request. When it is null, a zero length is sent and no
        /// bytes follow.
        /// </summary>
        internal byte[] RecordData
        {
            get; set;
        }

        #region Command

        public void Write(IDataNodeWriter writer, ProfinetOnlineService etcService)
        {
            writer.Write((uint)operationNr);
            writer.Write(serviceVersion);

            writer.Write(options);

            // A null name is replaced in the field itself, so stationName is never null after
            // Write.
            if (stationName == null)
                stationName = string.Empty;

            // The name is ASCII-encoded and fixed at 241 bytes. Shorter names are zero-padded:
            // "io-dev" gives 6 bytes plus 235 zeros. Longer names are cut, and byte 240 is forced
            // to 0 so the field always ends in a zero.
            byte[] stationNameBytes = System.Text.Encoding.ASCII.GetBytes(stationName);
            Array.Resize<byte>(ref stationNameBytes, 241);
            stationNameBytes[240] = 0;
            writer.Write(stationNameBytes);

            writer.Write((byte)0);

            writer.Write(vendorID);
            writer.Write(deviceID);
            writer.Write(instance);

            // The three address arrays default to four zero bytes each and are written as they
            // stand.
            writer.Write(ipAddress);
            writer.Write(subnet);
            writer.Write(gateway);

            writer.Write(API);
            writer.Write(slot);
            writer.Write(subslot);
            writer.Write(index);
            writer.Write((ushort)0);	// target AR set to 0

            // Both branches write an int length first, so the reader sees 0 when RecordData is
            // null.
            if (RecordData != null)
            {
                writer.Write(RecordData.Length);
                writer.Write(RecordData);
            }
            else
                writer.Write(0);
        }

        /// <summary>
        /// Always returns true. If a read throws before result is assigned, the exception is
        /// swallowed and result keeps its previous value, which is null on a new command. Callers
        /// must therefore test result rather than the return value.
        /// </summary>
        public bool Read(IServiceTagReader reader, ProfinetOnlineService etcService)
        {
            try
            {
                DeviceStatusData data = new DeviceStatusData();
                data.cmdVersion = reader.ReadUInt();
                data.errorCode = reader.ReadUInt();

                // The status, submodule and diagnosis sections follow only when errorCode is 0.
                // Otherwise result still gets cmdVersion and errorCode, with empty lists.
                if (data.errorCode == 0)
                {
                    data.deviceStatus = reader.ReadUInt();
                    data.submoduleVersion = reader.ReadUInt();

                    List<DeviceStatusSubmodule> submods = new List<DeviceStatusSubmodule>();
                    int count = reader.ReadInt();
                    int i = 0;
                    // The test i++ < count runs the body exactly count times: for count 2, it
                    // passes with i at 0 and 1. A zero or negative count reads no submodules.
                    while (i++ < count)
                    {
                        DeviceStatusSubmodule submod = new DeviceStatusSubmodule();
                        submod.slot = reader.ReadUShort();
                        submod.subslot = reader.ReadUShort();
                        submod.state = reader.ReadUShort();
                        submod.moduleState = reader.ReadUShort();

                        submods.Add(submod);
                    }
                    data.submodules = submods;

                    data.diagVersion = reader.ReadUInt();
                    List<DiagEntry> entries = new List<DiagEntry>();
                    int count2 = reader.ReadInt();
                    int i2 = 0;
                    // Each entry is a fixed source header followed by a format word, a payload
                    // size and the payload.
                    while (i2++ < count2)
                    {
                        DiagEntry entry = new DiagEntry();

                        uint type = reader.ReadUInt();
                        DiagSource source = new DiagSource();
                        source.API = reader.ReadUInt();
                        source.Slot = reader.ReadUShort();
                        source.Subslot = reader.ReadUShort();
                        source.ChannelNumber = reader.ReadUShort();
                        source.Accumulative = reader.ReadByte();
                        // One byte between Accumulative and Direction is read and discarded, so
                        // Direction is taken from the following two bytes.
                        reader.ReadByte();
                        source.Direction = reader.ReadUShort();
                        entry.source = source;
                        reader.ReadUShort(); //format
                        // The payload size is used only to skip entries of unknown type; each known
                        // type reads a fixed number of bytes.
                        uint size = reader.ReadUInt();

                        // Entries of any type other than 1 or 2 are not added; their payload is
                        // skipped so later entries are read from the right offset.
                        if (type == 1)
                        {
                            // A type 1 payload reads 12 bytes: three ushorts, a pad ushort and one
                            // uint.
                            DChannelDiagnosisData diag = new DChannelDiagnosisData();
                            diag.Severity = reader.ReadUShort();
                            diag.ChannelErrorType = reader.ReadUShort();
                            diag.ExtChannelErrorType = reader.ReadUShort();
                            reader.ReadUShort(); //pad
                            diag.ExtChannelAddValue = reader.ReadUInt();
                            entry.diag = diag;
                            entries.Add(entry);
                        }
                        else if (type == 2)
                        {
                            // A type 2 payload reads 16 bytes: three ushorts, exactly 8
                            // manufacturer bytes regardless of DataLength, and a pad ushort.
                            DiagnosisInformationUSI diag = new DiagnosisInformationUSI();
                            diag.Severity = reader.ReadUShort();
                            diag.USI = reader.ReadUShort();
                            diag.DataLength = reader.ReadUShort();
                            diag.ManufacturerData = reader.ReadBytes(8);
                            reader.ReadUShort(); //pad
                            entry.diagUSI = diag;
                            entries.Add(entry);
                        }
                        else
                        {
                            reader.ReadBytes((int)size);
                        }
                    }

                    data.entries = entries;
                }
                result = data;
                // Reads whatever is left so the reader ends fully consumed; the bytes are not
                // kept.
                byte[] rest = reader.ReadBytes();
            }
            catch (Exception )
            {
            }
            return true;
        }

        #endregion
    }


    #region Classes

    /// <summary>
    /// The parsed reply. Both lists start empty, so they are non-null even when errorCode is
    /// nonzero or no items arrive.
    /// </summary>
    internal class DeviceStatusData
    {
        internal uint cmdVersion;
        internal uint errorCode;
        internal uint deviceStatus;

        internal uint submoduleVersion;
        internal List<DeviceStatusSubmodule> submodules = new List<DeviceStatusSubmodule>();

        internal uint diagVersion;
        internal List<DiagEntry> entries = new List<DiagEntry>();
    }

    /// <summary>
    /// One submodule state record, four ushorts in reply order.
    /// </summary>
    internal class DeviceStatusSubmodule
    {
        internal ushort slot;
        internal ushort subslot;
        internal ushort state;
        internal ushort moduleState;
    }

    /// <summary>
    /// For entries added by Read, source is set and exactly one of diag (type 1) or diagUSI (type
    /// 2) is set.
    /// </summary>
    internal class DiagEntry
    {
        internal DiagSource source;
        internal DChannelDiagnosisData diag;
        internal DiagnosisInformationUSI diagUSI;
    }
    
    internal class DiagSource
    {
        internal uint API;
        internal ushort Slot;
        internal ushort Subslot;
        internal ushort ChannelNumber;
        internal byte Accumulative;
        internal ushort Direction;
    }

    internal class DChannelDiagnosisData
    {
        internal ushort Severity;
        internal ushort ChannelErrorType;
        internal ushort ExtChannelErrorType;
        internal uint ExtChannelAddValue;
    }
    
    internal class DiagnosisInformationUSI
    {
        internal ushort Severity;
        internal ushort USI;
        internal ushort DataLength;
        internal byte[] ManufacturerData;
    }

    #endregion
}
