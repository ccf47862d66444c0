/*
 * Parses PROFINET record blocks from a ByteData reader. BlockHeader reads and writes the shared
 * type, length and version prefix, and MultipleBlockHeader adds API, slot and subslot after it.
 * DiagnosisData turns one diagnosis block into header fields plus either a list of channel items
 * or raw manufacturer bytes. It uses the header's length to cut the block out of the outer stream,
 * then parses those bytes with a separate big-endian reader. The channel item readers return null
 * when too few bytes remain, and that null is what ends the item loops. SubmoduleState decodes a
 * 16-bit submodule state word into flags and enums.
 */
using PELTELOR.ElreVia.ProfinetIO.Scan;
namespace PELTELOR.ElreVia.ProfinetIO.PNStructures
{
    internal class BlockHeader
    {
        private ushort _BlockType;
        private ushort _BlockLength;
        private byte   _BlockVersionHigh;
        private byte   _BlockVersionLow;
        public ushort BlockType
        {
            get { return _BlockType; }
            set { _BlockType = value; }
        }
        public ushort BlockLength
        {
            get { return _BlockLength; }
            set { _BlockLength = value; }
        }
        public byte BlockVersionHigh
        {
            get { return _BlockVersionHigh; }
            set { _BlockVersionHigh = value; }
        }
        public byte BlockVersionLow
        {
            get { return _BlockVersionLow; }
            set { _BlockVersionLow = value; }
        }
        /// <summary>
        /// Reads the six header bytes in wire order: type (2), length (2), version high (1),
        /// version low (1). Write emits the same fields in the same order, so a header written and
        /// read back with the same byte order comes out unchanged.
        /// </summary>
        internal static BlockHeader Read(ByteData byteData)
        {
            BlockHeader blockHeader = new BlockHeader();
            blockHeader._BlockType = byteData.ReadUInt16();
            blockHeader._BlockLength = byteData.ReadUInt16();
            blockHeader._BlockVersionHigh = byteData.ReadByte();
            blockHeader._BlockVersionLow = byteData.ReadByte();
            return blockHeader;
        }
        internal static void Write(ByteData byteData, BlockHeader blockHeader)
        {
            byteData.WriteUInt16(blockHeader.BlockType);
            byteData.WriteUInt16(blockHeader.BlockLength);
            byteData.WriteByte(blockHeader.BlockVersionHigh);
            byteData.WriteByte(blockHeader.BlockVersionLow);
        }
    }
    internal class MultipleBlockHeader
    {
        internal BlockHeader blockHeader;
        internal uint api;
        internal ushort slot;
        internal ushort subslot;

        /// <summary>
        /// Reads a BlockHeader, skips two bytes, then reads API (4), slot (2) and subslot (2). The
        /// header's length doesn't bound this read, so the reader ends just past these 16 bytes.
        /// </summary>
        internal static MultipleBlockHeader Read(ByteData byteData)
        {
            MultipleBlockHeader mh = new MultipleBlockHeader();
            mh.blockHeader = BlockHeader.Read(byteData);
            byteData.ReadBytes(2);
            mh.api = byteData.ReadUInt32();
            mh.slot = byteData.ReadUInt16();
            mh.subslot = byteData.ReadUInt16();
            return mh;
        }

    }

    internal class DiagnosisData
    {
        internal BlockHeader blockHeader;
        internal uint api;
        internal ushort slot;
        internal ushort sublsot;
        internal ushort channelNumber;
        internal ushort channelProperties;
        internal ushort usi;
        /// <summary>
        /// Set only when usi is at most 0x7FFF; otherwise it stays null.
        /// </summary>
        internal byte[] manfacturerDiag;
        /// <summary>
        /// Filled only for usi 0x8000, 0x8002 or 0x8003. It holds the derived item types for the
        /// last two, which works because they inherit from ChannelDiagnosisData.
        /// </summary>
        internal System.Collections.Generic.List<ChannelDiagnosisData> channelDiagItems = new System.Collections.Generic.List<ChannelDiagnosisData>();
        internal static DiagnosisData Read(ByteData bytes)
        {
            DiagnosisData diagnosisData = new DiagnosisData();
            diagnosisData.blockHeader = BlockHeader.Read(bytes);
            uint length = diagnosisData.blockHeader.BlockLength;
            // BlockLength must cover at least the two version bytes that BlockHeader.Read has
            // already consumed. Subtracting 2 leaves length counting only what follows the header.
            if (length < 2)
                throw new System.IO.InvalidDataException("Diagnosis block length is too small.");
            length -= 2;
            // Version low 1 puts a 4-byte API before the payload. Example: BlockLength 28 with
            // version low 1 leaves 28 - 2 - 4 = 22 payload bytes; the five fixed ushorts take 10,
            // and the remaining 12 yield two 6-byte channel items for usi 0x8000.
            if (diagnosisData.blockHeader.BlockVersionLow == 1)
            {
                if (length < 4)
                    throw new System.IO.InvalidDataException("Diagnosis block length is too small.");
                diagnosisData.api = bytes.ReadUInt32();
                length -= 4;
            }
            // The rest of the block is taken from the outer reader in one step, so the outer
            // reader is positioned past this block however much of the payload below gets parsed.
            byte[] data = bytes.ReadBytes(length);
            // The header and API follow the incoming reader's byte order, while the payload is
            // read big-endian (network order), like the other blocks.
            ByteData byteData = new ByteData(data, Core.Online.TargetByteOrder.BigEndian);
            diagnosisData.slot = byteData.ReadUInt16();
            diagnosisData.sublsot = byteData.ReadUInt16();
            diagnosisData.channelNumber = byteData.ReadUInt16();
            diagnosisData.channelProperties = byteData.ReadUInt16();
            diagnosisData.usi = byteData.ReadUInt16();
            // usi selects the payload format. Values not covered by a branch (0x8001, and 0x8004
            // and above) leave the item list empty and manfacturerDiag null, and the bytes after
            // the fixed fields are not read.
            if (diagnosisData.usi == 0x8000)
            {
                // Each loop ends when the item reader returns null because too few bytes are left.
                // A remainder shorter than one item is dropped: 10 leftover bytes give one 6-byte
                // item and leave 4 unread.
                ChannelDiagnosisData item = ChannelDiagnosisData.Read(byteData);
                while (item != null)
                {
                    diagnosisData.channelDiagItems.Add(item);
                    item = ChannelDiagnosisData.Read(byteData);
                }
            }
            else if (diagnosisData.usi == 0x8002)
            {
                ExtChannelDiagnosisData item = ExtChannelDiagnosisData.Read(byteData);
                while (item != null)
                {
                    diagnosisData.channelDiagItems.Add(item);
                    item = ExtChannelDiagnosisData.Read(byteData);
                }
            }
            else if (diagnosisData.usi == 0x8003)
            {
                QualifiedChannelDiagnosisData item = QualifiedChannelDiagnosisData.Read(byteData);
                while (item != null)
                {
                    diagnosisData.channelDiagItems.Add(item);
                    item = QualifiedChannelDiagnosisData.Read(byteData);
                }
            }
            else if (diagnosisData.usi <= 0x7FFF)
            {
                // Everything after the five fixed fields, of any length, is kept as manufacturer
                // data.
                diagnosisData.manfacturerDiag = byteData.ReadBytes((uint)(byteData.Bytes.Length - byteData.Pos));
            }
            return diagnosisData;
        }
    }
    /// <summary>
    /// Read-only view of a 16-bit submodule state word; each property masks and shifts the stored
    /// value on every call. Example: 0x8801 gives FormatIndicator true, IdentInfo Substitute
    /// ((0x8801 &gt;&gt; 11) &amp; 0x0F = 1), ARInfo Own ((0x8801 &gt;&gt; 7) &amp; 0x0F = 0) and
    /// TakeoverNotAllowed true (low three bits 001).
    /// </summary>
    internal class SubmoduleState
    {
        private readonly ushort submoduleState;
        internal SubmoduleState(ushort submoduleState)
        {
            this.submoduleState = submoduleState;
        }

        /// <summary>
        /// Bit 15.
        /// </summary>
        internal bool FormatIndicator
        {
            get { return (submoduleState & 0x8000) > 0;  }
        }

        internal enum Details
        {
            No_submodule = 0x0,
            Wrong_submodule = 0x01,
            LockedByIOController = 0x02,
            ApplicationReadyPending = 0x04,
            Substitute = 0x07
        }
        internal Details Detail
        {
            // Keeps all 15 low bits, so the result matches a named Details member only when no
            // other bit in that range is set. 0x0002 gives LockedByIOController, but 0x000A (bit 3
            // also set) gives the unnamed value 10.
            get { return (Details)(submoduleState & 0x7FFF); }
        }

        internal bool TakeoverNotAllowed
        {
            // True only when bits 0 to 2 are exactly 001.
            get { return (submoduleState & 0x07) == 1; }
        }

        /// <summary>
        /// Bits 3, 4, 5 and 6 are each read singly by this and the next three properties.
        /// </summary>
        internal bool QualifiedInfo
        {
            get {
                return (((submoduleState >> 3) & 0x01) == 0x01);
            }
        }

        internal bool MaintenanceRequired
        {
            get {
                return (((submoduleState >> 4) & 0x01) == 0x01);
            }
        }

        internal bool MaintenanceDemanded
        {
            get { 
                return (((submoduleState >> 5) & 0x01) == 0x01);
            }
        }

        internal bool DiagInfo
        {
            get
            {
                return (((submoduleState >> 6) & 0x01) == 0x01);
            }
        }

        internal enum ARInfos
        {
            Own = 0x00,
            ApplicationReadyPending = 0x01,
            SuperordinatedLocked = 0x02,
            LockedByIOController = 0x03,
            LockedByIOSupervisor = 0x04
        }
        /// <summary>
        /// Bits 7 to 10. The four-bit values 5 to 15 have no named ARInfos member.
        /// </summary>
        internal ARInfos ARInfo
        {
            get {
                return (ARInfos)((submoduleState >> 7)&0x0F);
            }
        }
        internal enum IdentInfos
        {
            OK = 0x00,
            Substitute = 0x01,
            Wrong = 0x02,
            NoSubmodule = 0x03
        }
        /// <summary>
        /// Bits 11 to 14. The values 4 to 15 have no named IdentInfos member.
        /// </summary>
        internal IdentInfos IdentInfo
        {
            get {
                return (IdentInfos)((submoduleState >> 11) & 0x0F);
            }
        }
    }

    internal class ChannelDiagnosisData
    {
        internal ushort channelNumber;
        internal ushort channelProperties;
        internal ushort channelErrorType;
        /// <summary>
        /// Needs 6 bytes (three ushorts) from the current position. With fewer it returns null and
        /// reads nothing, which is the end signal for the loop in DiagnosisData.Read.
        /// </summary>
        internal static ChannelDiagnosisData Read(ByteData byteData)
        {
            if ((byteData.Pos + 6) > byteData.Bytes.Length)
                return null;
            else
            {
                ChannelDiagnosisData channelDiagData = new ChannelDiagnosisData();
                channelDiagData.channelNumber = byteData.ReadUInt16();
                channelDiagData.channelProperties = byteData.ReadUInt16();
                channelDiagData.channelErrorType = byteData.ReadUInt16();
                return channelDiagData;
            }
        }
    }
    internal class ExtChannelDiagnosisData : ChannelDiagnosisData
    {
        internal ushort extChannelErrorType;
        internal uint extChannelAddValue;
        /// <summary>
        /// Declared with new, so it hides the base Read, and the type the caller names decides
        /// which layout is read. Needs 12 bytes: the three base ushorts, a ushort extended error
        /// type and a uint add value.
        /// </summary>
        internal new static ExtChannelDiagnosisData Read(ByteData byteData)
        {
            if ((byteData.Pos + 12) > byteData.Bytes.Length)
                return null;
            else
            {
                ExtChannelDiagnosisData extChannelDiagData = new ExtChannelDiagnosisData();
                extChannelDiagData.channelNumber = byteData.ReadUInt16();
                extChannelDiagData.channelProperties = byteData.ReadUInt16();
                extChannelDiagData.channelErrorType = byteData.ReadUInt16();
                extChannelDiagData.extChannelErrorType = byteData.ReadUInt16();
                extChannelDiagData.extChannelAddValue = byteData.ReadUInt32();
                return extChannelDiagData;
            }
        }
    }
    internal class QualifiedChannelDiagnosisData : ExtChannelDiagnosisData
    {
        internal uint qualifiedChannelQualifier;
        /// <summary>
        /// Needs 16 bytes: the 12 of the extended layout plus a uint qualifier. It reads all fields
        /// itself, in the same order as the base readers, instead of calling them.
        /// </summary>
        internal new static QualifiedChannelDiagnosisData Read(ByteData byteData)
        {
            if ((byteData.Pos + 16) > byteData.Bytes.Length)
                return null;
            else
            {
                QualifiedChannelDiagnosisData qualifiedChannelDiagData = new QualifiedChannelDiagnosisData();
                qualifiedChannelDiagData.channelNumber = byteData.ReadUInt16();
                qualifiedChannelDiagData.channelProperties = byteData.ReadUInt16();
                qualifiedChannelDiagData.channelErrorType = byteData.ReadUInt16();
                qualifiedChannelDiagData.extChannelErrorType = byteData.ReadUInt16();
                qualifiedChannelDiagData.extChannelAddValue = byteData.ReadUInt32();
                qualifiedChannelDiagData.qualifiedChannelQualifier = byteData.ReadUInt32();
                return qualifiedChannelDiagData;
            }
        }
    }
}
