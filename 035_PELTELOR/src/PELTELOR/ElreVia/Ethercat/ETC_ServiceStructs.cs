/*
 * Defines plain data holders for file upload/download, CoE SDO and mailbox requests, plus small
 * header and description types. The header and description types parse fields at fixed offsets
 * from iOffset in a received byte array and serialize themselves back into an LList of bytes.
 * Multi-byte fields go through BitConverter, so they follow the host's byte order. Value-taking
 * constructors build outgoing headers, and ToByteList writes only what those constructors set, so
 * fields that only parsing fills (index lists, names, data types) are never serialized.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Ethercat
{

    /// <summary>
    /// Files Upload, Download
    /// </summary>
    internal class ETCUpDownload
    {
        public uint uiPassword;
        public Response byResponse;
        public String stFoeFileName = String.Empty; //parameters for foe
        public String stFilename = String.Empty;   //parameters for upload .eni and .esi
        /// <summary>
        /// Total size and packet offset are 32-bit, but uiPacketSize is a ushort, so one packet
        /// holds at most 65535 bytes.
        /// </summary>
        public uint uiCompleteDataSize;
        public uint uiPacketOffset;
        public ushort uiPacketSize;
        public byte[] byData;
        public byte[] byCompareData;
        public String stErrorText      = String.Empty;

        /// <summary>
        /// Byte-backed so the response kind fits one byte: 1 read, 2 write, 3 error.
        /// </summary>
        internal enum Response : byte
        {
            ReadResponse = 1,
            WriteResponse = 2,
            ErrorResponse = 3
        }

    }

    /// <summary>
    /// Requests and Responses for Read and Write of CoE Objects
    /// </summary>
    internal class ETCCoERequestResponse
    {
        public ETCCoESDOCommands bySDOCommand;
        public ushort uiIndex;
        public byte bySubIndex;
        /// <summary>
        /// Here total size and offset are only 16-bit and the packet size is a byte, capping one
        /// packet at 255 bytes.
        /// </summary>
        public ushort uiCompleteDataSize;
        public ushort uiPacketOffset;
        public byte byPacketSize;
        public byte[] byData;


        /// <summary>
        /// possible Commands
        /// </summary>
        internal enum ETCCoESDOCommands
        {
            SDOREAD = 0,
            SDOWRITE = 1,
            SDOREADRESPONSE = 2,
            SDOWRITERESPONSE = 3,
            SDOERROR = 4
        }
    }

    /// <summary>
    /// Requests and Responses for Read and Write of Mailboxes
    /// </summary>
    internal class ETCMailboxRequestResponse
    {
        public byte byMailboxType;
        public bool xReadOnlyMailbox;
        public ushort uiPacketSize;
        public byte[] abyData;
    }


    #region Structure definitions

    /// <summary>
    /// Privalix CoE Header
    /// </summary>
    internal class ETCStructCanOpenHeader
    {
        private readonly byte _byNumberLo;
        private readonly byte _byService;

        /// <summary>
        /// Reads the two bytes at iOffset and iOffset + 1; ToByteList emits them in the same order,
        /// so parsing its output at offset 0 restores the header.
        /// </summary>
        internal ETCStructCanOpenHeader(byte[] byArray, Int32 iOffset)
        {
            _byNumberLo = byArray[iOffset];
            _byService = byArray[iOffset + 1];
        }
        internal ETCStructCanOpenHeader(byte byNumberLo, byte byService)
        {
            _byNumberLo = byNumberLo;
            _byService = byService;
        }
        internal byte NumberLo
        {
            get
            {
                return _byNumberLo;
            }
        }
        internal byte Service
        {
            get
            {
                return _byService;
            }
        }
        internal LList<byte> ToByteList
        {
            get
            {
                return new LList<byte>
                {
                    _byNumberLo,_byService 
                };
            }
        }
    }

    /// <summary>
    /// Privalix SDO Info Header
    /// </summary>
    internal class ETCStructCanSdoInfoHeader
    {
        private readonly byte _byOpCode;
        private readonly UInt16 _wFragmentsLeft;


        internal ETCStructCanSdoInfoHeader(byte[] byArray, Int32 iOffset)
        {
            // Layout: opcode byte at iOffset, an unread byte at iOffset + 1, then the 16-bit
            // fragment count at iOffset + 2; bytes 05 00 there give 5 on a little-endian host.
            _byOpCode = byArray[iOffset];

            _wFragmentsLeft = BitConverter.ToUInt16(byArray, iOffset + 2);
        }
        /// <summary>
        /// The enum value is stored as the raw opcode byte, so a value of 0x80 or more would also
        /// set the bit FragmentsFollow reads.
        /// </summary>
        internal ETCStructCanSdoInfoHeader(ETC_SDO_INFO_REQUESTRESPONSE byOpCode, UInt16 wFragmentsLeft)
        {
            _byOpCode = (byte)byOpCode;
            _wFragmentsLeft = wFragmentsLeft;
        }
        internal ETC_SDO_INFO_REQUESTRESPONSE OpCode
        {
            get
            {
                // Keeps the low seven bits: a stored byte of 0x83 reads back as opcode 3, and its
                // top bit is reported by FragmentsFollow instead.
                return ((ETC_SDO_INFO_REQUESTRESPONSE)(byte)(_byOpCode & 0x7F));
            }
        }
        internal Boolean FragmentsFollow
        {
            get
            {
                return (_byOpCode & 0x80) != 0;
            }
        }
        internal ushort FragmentsLeft
        {
            get
            {
                return _wFragmentsLeft;
            }
        }
        internal LList<byte> ToByteList
        {
            get
            {
                // Four bytes: the opcode, a zero in the slot the parser skips, then the two
                // fragment-count bytes, so the output matches the parsing layout.
                var boList = new LList<byte> { _byOpCode, 0 };
                boList.AddRange(BitConverter.GetBytes(_wFragmentsLeft));
                return boList;
            }
        }
    }

    /// <summary>
    /// Privalix SDO Description
    /// </summary>
    internal class ETCStructCanSdoInfoODList
    {
        private readonly UInt16 _wListType;
        private readonly LList<UInt16> _liIndexList = new LList<UInt16>();


        internal ETCStructCanSdoInfoODList(byte[] byArray, Int32 iOffset, int iNbrIndexList)
        {
            // The list type is the first UInt16, and index k (from 0) sits at iOffset + 2 + 2k;
            // with iNbrIndexList 3 the indices come from +2, +4 and +6. The caller supplies the
            // count, which is not derived from the array length.
            _wListType = BitConverter.ToUInt16(byArray, iOffset);

            for (int i = 0; i < iNbrIndexList; i++)
            {
                _liIndexList.Add(BitConverter.ToUInt16(byArray, iOffset + (i * 2) + 2));
            }
        }
        /// <summary>
        /// Request form: only the list type is set, and IndexList stays empty.
        /// </summary>
        internal ETCStructCanSdoInfoODList(ETC_SDO_INFO_LIST_TYPE wListType)
        {
            _wListType = (UInt16)wListType;
        }

        internal ETC_SDO_INFO_LIST_TYPE ListType
        {
            get
            {
                return ((ETC_SDO_INFO_LIST_TYPE)_wListType);
            }
        }
        internal LList<UInt16> IndexList
        {
            get
            {
                return _liIndexList;
            }
        }
        internal LList<byte> ToByteList
        {
            get
            {
                // Two bytes, the list type alone; IndexList is not written.
                LList<byte> boList = new LList<byte>();
                boList.AddRange(BitConverter.GetBytes(_wListType));
                return boList;
            }
        }
    }

    /// <summary>
    /// Privalix SDO Object Description
    /// </summary>
    internal class ETCStructCanSdoInfoObjectDescription
    {
        private readonly UInt16 _wIndex;
        private readonly UInt16 _wDataType;
        private readonly byte _byMaxSubIndex;
        private readonly byte _byObjectCode;
        private readonly String _stName;

        internal ETCStructCanSdoInfoObjectDescription(byte[] byArray, Int32 iOffset)
        {
            // Fixed part: index at +0, data type at +2, max subindex at +4, object code at +5, and
            // the name from +6.
            _wIndex = BitConverter.ToUInt16(byArray, iOffset);
            _wDataType = BitConverter.ToUInt16(byArray, iOffset + 2);
            _byMaxSubIndex = byArray[iOffset + 4];
            _byObjectCode = byArray[iOffset + 5];

            // The name ends at the first zero byte at or after iOffset + 6, or at the array end,
            // and its length is that position minus 12, counted from the array start; with iOffset
            // 6 and a zero at byte 20, 8 characters are read from bytes 12 to 19.
            int iStringLength = byArray.Length - 12;
            for (int i = iOffset + 6; i < byArray.Length; i++)
            {
                if (byArray[i] == 0)
                {
                    iStringLength = i - 12;
                    break;
                }
            }
            _stName = System.Text.Encoding.ASCII.GetString(byArray, iOffset + 6, iStringLength);

        }
        /// <summary>
        /// Request form: only the index is set, so DataType, MaxSubIndex and ObjectCode are 0 and
        /// Name is null.
        /// </summary>
        internal ETCStructCanSdoInfoObjectDescription(UInt16 wIndex)
        {
            _wIndex = wIndex;
        }

        internal UInt16 Index
        {
            get
            {
                return _wIndex;
            }
        }
        internal UInt16 DataType
        {
            get
            {
                return _wDataType;
            }
        }
        internal byte MaxSubIndex
        {
            get
            {
                return _byMaxSubIndex;
            }
        }
        /// <summary>
        /// Neither constructor sets this, so it starts at 0.
        /// </summary>
        internal byte CurrentSubIndex
        {
            get;
            set;
        }
        internal byte ObjectCode
        {
            get
            {
                return _byObjectCode;
            }
        }
        internal String Name
        {
            get
            {
                return _stName;
            }
        }
        internal LList<byte> ToByteList
        {
            get
            {
                LList<byte> boList = new LList<byte>();
                boList.AddRange(BitConverter.GetBytes(_wIndex));
                return boList;
            }
        }
    }

    /// <summary>
    /// Privalix SDO Entry Description
    /// </summary>
    internal class ETCStructCanSdoInfoEntryDescription
    {
        private readonly UInt16 _wIndex;
        private readonly byte _bySubIndex;
        private readonly byte _byValueInfo;
        private readonly UInt16 _wDataType;
        private readonly UInt16 _wBitLength;
        private readonly UInt16 _wObjectAccess;
        private readonly String _stName;

        internal ETCStructCanSdoInfoEntryDescription(byte[] byArray, Int32 iOffset)
        {
            // Fixed part: index +0, subindex +2, value info +3, data type +4, bit length +6,
            // object access +8, and the name from +10.
            _wIndex = BitConverter.ToUInt16(byArray, iOffset);
            _bySubIndex = byArray[iOffset + 2];
            _byValueInfo = byArray[iOffset + 3];
            _wDataType = BitConverter.ToUInt16(byArray, iOffset + 4);
            _wBitLength = BitConverter.ToUInt16(byArray, iOffset + 6);
            _wObjectAccess = BitConverter.ToUInt16(byArray, iOffset + 8);
            // The name is read only when the array exceeds 16 bytes, taking length - 16 ASCII
            // bytes from iOffset + 10 without looking for a zero byte; with iOffset 6, a 30-byte
            // array yields bytes 16 to 29. Otherwise Name stays null.
            if (byArray.Length > 16)
            {
                _stName = System.Text.Encoding.ASCII.GetString(byArray, iOffset + 10, byArray.Length - 16);
            }

        }
        /// <summary>
        /// Request form: data type, bit length and access stay 0, and Name stays null.
        /// </summary>
        internal ETCStructCanSdoInfoEntryDescription(UInt16 wIndex, byte bySubIndex, byte byValueInfo)
        {
            _wIndex = wIndex;
            _bySubIndex = bySubIndex;
            _byValueInfo = byValueInfo;
        }

        internal UInt16 Index
        {
            get
            {
                return _wIndex;
            }
        }
        internal byte SubIndex
        {
            get
            {
                return _bySubIndex;
            }
        }
        internal byte ValueInfo
        {
            get
            {
                return _byValueInfo;
            }
        }
        internal UInt16 DataType
        {
            get
            {
                return _wDataType;
            }
        }
        internal UInt16 BitLength
        {
            get
            {
                return _wBitLength;
            }
        }
        internal UInt16 ObjectAccess
        {
            get
            {
                return _wObjectAccess;
            }
        }
        internal String Name
        {
            get
            {
                return _stName;
            }
        }
        internal LList<byte> ToByteList
        {
            get
            {
                // Four bytes: the two index bytes, then subindex and value info, in the order the
                // parser reads them.
                var boList = new LList<byte>();
                boList.AddRange(BitConverter.GetBytes(_wIndex));
                boList.Add(_bySubIndex);
                boList.Add(_byValueInfo);
                return boList;
            }
        }
    }

    #endregion Structure Definitions
}
