/*
 * Builds a diagnosis read request and turns the reply into a list of alarm records. Write emits
 * API, slot, subslot and a diag version of 2. Read replaces Alarms and branches on a leading
 * count: zero selects a version-2 layout of variable-length records padded to 4 bytes, and a
 * non-zero count selects that many fixed-size records followed by trailing bytes that are drained.
 * Reader failures are rethrown as one exception carrying the original message; AlarmNotification
 * holds one parsed record.
 */
using System;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ProfinetIO.OnlineStatus;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineServices
{
    internal class GetDiagCommand
    {
        private UInt32 _API;
        private UInt16 _Slot;
        private UInt16 _Subslot;
        /// <summary>
        /// Read replaces this list on each call, so a reference taken from Alarms before a later
        /// Read keeps the older results.
        /// </summary>
        private System.Collections.Generic.List<AlarmNotification> alarms = new System.Collections.Generic.List<AlarmNotification>();
        public GetDiagCommand()
        {

        }

        public UInt32 API { get { return _API; } set { _API = value; } }
        public UInt16 Slot { get { return _Slot; } set { _Slot = value; } }
        public UInt16 Subslot { get { return _Subslot; } set { _Subslot = value; } }
        /// <summary>
        /// Field order here is the order on the wire; the trailing value 2 matches the apiVersion
        /// that Read's count-zero branch accepts.
        /// </summary>
        public void Write(IDataNodeWriter writer, ProfinetOnlineService etcService)
        {
            writer.Write(API);
            writer.Write(Slot);
            writer.Write(Subslot);
            //API V2 (diag) read
            UInt32 diagAPIVersion = 0x0002;
            writer.Write(diagAPIVersion);
        }
        internal System.Collections.Generic.List<AlarmNotification> Alarms { get { return alarms; } }
        public bool Read(IServiceTagReader reader, ProfinetOnlineService etcService)
        {
            // Assigned before parsing, so after an exception the list holds only the records
            // parsed before the failure.
            alarms = new System.Collections.Generic.List<AlarmNotification>();
            try
            {
                UInt16 count = reader.ReadUShort(); //Count = 0 --> API v2 diag to be read
                if (count == 0)
                {
                    // Six bytes cover the 2-byte length and the 4-byte version; with fewer, Read
                    // returns true and an empty list.
                    if (reader.UnreadContentSize >= 6)
                    {
                        UInt16 len = reader.ReadUShort();
                        UInt32 apiVersion = reader.ReadUInt();
                        if (apiVersion == 2)
                        {
                            int offset = 0;
                            // The fixed part of each record is 32 bytes
                            // (4+1+1+2+1+1+2+4+2+2+4+4+2+2), so the loop stops once less than one
                            // full header remains and any shorter tail is left unread.
                            while (reader.UnreadContentSize >= 32)
                            {
                                AlarmNotification an = new AlarmNotification();
                                UInt32 ts = reader.ReadUInt();
                                // The timestamp counts seconds from the epoch; for example ts =
                                // 120 gives a time two minutes after it.
                                DateTime time = new DateTime(1970,1,1);
                                an.AlarmTime = time.AddSeconds(ts);
                                // Read only to move the reader past this byte.
                                Byte subtype = reader.ReadByte();
                                an.Type = reader.ReadByte();
                                UInt16 AlarmLen = reader.ReadUShort();
                                an.VersionHigh = reader.ReadByte();
                                an.VersionLow = reader.ReadByte();
                                an.AlarmType = (PNAlarmType)(UInt16)reader.ReadUShort();
                                an.API = reader.ReadUInt();
                                an.Slot = reader.ReadUShort();
                                an.Subslot = reader.ReadUShort();
                                an.ModuleIdent = reader.ReadUInt();
                                an.SubmoduleIdent = reader.ReadUInt();
                                an.AlarmSpecifier = reader.ReadUShort();
                                an.UserStructIdentifier = reader.ReadUShort();
                                // offset counts bytes consumed since the first record began and is
                                // used only to work out padding.
                                offset += 32;
                                // AlarmLen covers the user structure identifier plus data, so data
                                // length is AlarmLen - 2; below 2, hasUSI stays false and no data
                                // or padding is read, though UserStructIdentifier was still
                                // filled.
                                if (AlarmLen >= 2)
                                {
                                    an.hasUSI = true;
                                    int datalen = AlarmLen - 2;
                                    an.AlarmData = reader.ReadBytes(datalen);
                                    //padding
                                    offset += datalen;
                                    // Rounds up to the next multiple of 4: offset 32 with datalen
                                    // 5 gives 37, padding 40 - 37 = 3, offset 40; an offset
                                    // already aligned gives 0.
                                    int padding = ((offset + 3) / 4 * 4) - offset;
                                    reader.ReadBytes(padding);
                                    offset += padding;

                                }
                                alarms.Add(an);
                            }
                        }
                    }

                }
                else
                {
                    // Each record here takes 68 bytes: 30 bytes up to the alarm specifier, then 38
                    // bytes consumed in every branch below.
                    for (UInt16 c = 0; c < count; c++)
                    {
                        AlarmNotification an = new AlarmNotification();
                        UInt32 ts = reader.ReadUInt();
                        DateTime time = new DateTime(1970, 1, 1);
                        an.AlarmTime = time.AddSeconds(ts);
                        Byte subtype = reader.ReadByte();
                        an.Type = reader.ReadByte();
                        UInt16 len = reader.ReadUShort();
                        an.VersionHigh = reader.ReadByte();
                        an.VersionLow = reader.ReadByte();
                        an.AlarmType = (PNAlarmType)(UInt16)reader.ReadUShort();
                        an.API = reader.ReadUInt();
                        an.Slot = reader.ReadUShort();
                        an.Subslot = reader.ReadUShort();
                        an.ModuleIdent = reader.ReadUInt();
                        an.SubmoduleIdent = reader.ReadUInt();
                        an.AlarmSpecifier = reader.ReadUShort();
                        // Above 28, len leaves room for data after the identifier: 2 identifier
                        // bytes, up to 36 data bytes, and the rest of the 36 skipped.
                        if (len > 28)
                        {
                            an.hasUSI = true;
                            an.UserStructIdentifier = reader.ReadUShort();
                            int datalen = len - 28;
                            // Caps the data at the 36-byte field; for example len 40 gives datalen
                            // 12, and the other 24 bytes are read and discarded.
                            if (datalen > 36)
                            {
                                datalen = 36;
                            }
                            byte[] data = reader.ReadBytes(datalen);
                            int rest = 36 - datalen;
                            if (rest > 0)
                            { byte[] rdata = reader.ReadBytes(36 - datalen); }
                            an.AlarmData = data;
                        }
                        else if (len > 26)
                        {
                            // len 27 or 28: the identifier is kept but the 36 data bytes are
                            // skipped, so AlarmData stays the empty array.
                            an.hasUSI = true;
                            an.UserStructIdentifier = reader.ReadUShort();
                            byte[] data = reader.ReadBytes(36);
                        }
                        else
                        {
                            // No identifier: all 38 trailing bytes are skipped and hasUSI stays
                            // false.
                            byte[] data = reader.ReadBytes(38);
                        }
                        alarms.Add(an);
                    }
                    //Padding bytes read also
                    reader.ReadBytes();
                }
            }
            catch (Exception ex)
            {
                // Only the message of the caught exception is carried over; its type and stack
                // trace are not attached.
                throw new Exception("GetAlarm-Service: Invalid Response Data (" + ex.Message + ")");
            }

            // Success always returns true; failure is reported only by the thrown exception.
            return true;
        }

    }

    /// <summary>
    /// Class to represent asynchronous alarms received from devices.
    /// </summary>
    internal class AlarmNotification
    {
        // Time stamp of the alarm
        private DateTime _alarmTime;

        /// <summary>
        /// Type
        /// </summary>
        private Byte _Type;

        /// <summary>
        /// API Version, high byte
        /// </summary>
        private Byte _VersionHigh;

        /// <summary>
        /// API version, low byte
        /// </summary>
        private Byte _VersionLow;

        /// <summary>
        /// AlarmType
        /// </summary>
        private PNAlarmType _AlarmType;

        /// <summary>
        /// API
        /// </summary>
        private UInt32 _API;

        /// <summary>
        /// Slot
        /// </summary>
        private UInt16 _Slot;

        /// <summary>
        /// Subslot
        /// </summary>
        private UInt16 _Subslot;

        /// <summary>
        /// Module Ident
        /// </summary>
        private UInt32 _ModuleIdent;

        /// <summary>
        /// Submodule Ident
        /// </summary>
        private UInt32 _SubmoduleIdent;

        /// <summary>
        /// Filled from the reply in both layouts of GetDiagCommand.Read.
        /// </summary>
        private UInt16 _AlarmSpecifier;


        /// <summary>
        /// USI
        /// </summary>
        internal bool hasUSI;
        /// <summary>
        /// Read fills this in the version-2 layout even when hasUSI stays false, so check hasUSI
        /// before relying on it.
        /// </summary>
        private UInt16 _UserStructIdentifier;

        public DateTime AlarmTime { get { return _alarmTime; } set { _alarmTime = value; } }
        public Byte Type { get { return _Type; } set { _Type = value; } }
        public Byte VersionHigh { get { return _VersionHigh; } set { _VersionHigh = value; } }
        public Byte VersionLow { get { return _VersionLow; } set { _VersionLow = value; } }
        public PNAlarmType AlarmType { get { return _AlarmType; } set { _AlarmType = value; } }
        public UInt32 API { get { return _API; } set { _API = value; } }
        public UInt16 Slot { get { return _Slot; } set { _Slot = value; } }
        public UInt16 Subslot { get { return _Subslot; } set { _Subslot = value; } }
        public UInt32 ModuleIdent { get { return _ModuleIdent; } set { _ModuleIdent = value; } }
        public UInt32 SubmoduleIdent { get { return _SubmoduleIdent; } set { _SubmoduleIdent = value; } }
        public UInt16 AlarmSpecifier { get { return _AlarmSpecifier; } set { _AlarmSpecifier = value; } }
        public UInt16 UserStructIdentifier { get { return _UserStructIdentifier; } set { _UserStructIdentifier = value; } }
        public Byte[] AlarmData { get { return _AlarmData; } set { _AlarmData = value; } }

        /// <summary>
        /// Starts as an empty array, so records parsed without data expose a zero-length array
        /// rather than null.
        /// </summary>
        private Byte[] _AlarmData = new Byte[0];
    }
}
