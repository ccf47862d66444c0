using System;

using System.Runtime.InteropServices;


namespace EcWrapperDotNet
{
    /// <summary>
    /// Numeric values are part of the native interface and must not be renumbered.
    /// </summary>
    public enum DN_ATEMRAS_ACCESS_LEVEL: UInt32
    {
        ALLOW_ALL = 1,
        READWRITE = 2,
        READONLY = 3,
        BLOCK_ALL = 4
    }

    /// <summary>
    /// Codes are compared with native return values, so each value must stay exactly as written.
    /// </summary>
    public enum ECScanBus : uint
    {
        SUCCESS = 0x00000000,
        BUSY = 0x98110008,
        NOTREADY = 0x98110007,
        BUSCONFIG_MISMATCH = 0x9811001E,
        LINK_DISCONNECTED = 0x9811002D,
        RED_LINEBREAK = 0x98110126,
        JUNCTIONRED_LINEBREAK = 0x98130026,
        LINE_CROSSED = 0x9811017B,
        TIMEOUT = 0x98110010,
        UNKNOWN = 0x9811000C
    }

    //! Physical device states
    public enum EcDeviceState : uint
    {
        /// <summary>
        /// Values are single bits apart from BOOTSTRAP, so they cannot all be combined as flags.
        /// </summary>
        INIT = 0x01,          ///< EtherCAT Device State INIT       
        PREOP = 0x02,         ///< EtherCAT Device State PREOP     
        BOOTSTRAP = 0x03,     ///< EtherCAT Device State BOOTSTRAP                  
        SAFEOP = 0x04,        ///< EtherCAT Device State SAFEOP                    
        OP = 0x08,            ///< EtherCAT Device State OP                        
        /// <summary>
        /// Outside every defined state value, so it can mark a state that was not read.
        /// </summary>
        Unknown = 0xFFEF
    };
    // SII-EEPROM-entries  
    public enum DN_EC_T_eEEPENTRY : uint
    {
        VendorId = 0x0008,
        ProductCode = 0x000A,
        RevisionNumber = 0x000C,
        SerialNumber = 0x000E,
        BootRcvMbx = 0x0014,
        BootSndMbx = 0x0016,
        StdRcvMbx = 0x0018,
        StdSndMbx = 0x001A,
        MbxProtocol = 0x001C,
        AliasAddress = 0x0004,
        /// <summary>
        /// Member values are native word addresses; they do not follow one another in order.
        /// </summary>
        BCppDummy = 0xFFFFFFFF
    };

    //! enumerations of internal datatypes to be used in object dictionary
    // \savebeginwrap{enumDataTypes}
    // obsolete, replaced by EC_T_DEFTYPE 
    [Obsolete("EDataTypes is deprecated, please use DN_EC_T_DEFTYPE instead.")]
    public enum EDataTypes : uint
    {
        UNKNOWN = 0x0000,
        BOOLEAN = 0x0001,
        INTEGER8 = 0x0002,
        INTEGER16 = 0x0003,
        INTEGER32 = 0x0004,
        UNSIGNED8 = 0x0005,
        UNSIGNED16 = 0x0006,
        UNSIGNED32 = 0x0007,
        REAL32 = 0x0008,
        VISIBLESTRING = 0x0009,
        OCTETSTRING = 0x000A,
        UNICODESTRING = 0x000B,
        TIMEOFDAY = 0x000C,
        TIMEDIFFERENCE = 0x000D,
        DOMAIN = 0x000F,
        INTEGER24 = 0x0010,
        REAL64 = 0x0011,
        INTEGER40 = 0x0012,
        INTEGER48 = 0x0013,
        INTEGER56 = 0x0014,
        INTEGER64 = 0x0015,
        UNSIGNED24 = 0x0016,
        UNSIGNED40 = 0x0018,
        UNSIGNED48 = 0x0019,
        UNSIGNED56 = 0x001A,
        UNSIGNED64 = 0x001B,
        GUID = 0x001D,
        BYTE = 0x001E,
        WORD = 0x001F,
        DWORD = 0x0020,
        PDOMAPPING = 0x0021,
        IDENTITY = 0x0023,
        COMMAND = 0x0025,
        PDOCOMPAR = 0x0027,
        ENUM = 0x0028,
        SMPAR = 0x0029,
        RECORD = 0x002A,
        BACKUP_PARAMETER = 0x002B,
        MODULAR_DEVICE_PROFILE = 0x002C,
        BITARR8 = 0x002D,
        BITARR16 = 0x002E,
        BITARR3 = 0x002F,
        BIT1 = 0x0030,
        BIT2 = 0x0031,
        BIT3 = 0x0032,
        BIT4 = 0x0033,
        BIT5 = 0x0034,
        BIT6 = 0x0035,
        BIT7 = 0x0036,
        BIT8 = 0x0037,
        BIT9 = 0x0038,
        BIT10 = 0x0039,
        BIT11 = 0x003A,
        BIT12 = 0x003B,
        BIT13 = 0x003C,
        BIT14 = 0x003D,
        BIT15 = 0x003E,
        BIT16 = 0x003F,
        ARRAY_OF_INT = 0x0260,
        ARRAY_OF_SINT = 0x0261,
        ARRAY_OF_DINT = 0x0262,
        ARRAY_OF_UDINT = 0x0263,
        ERROR_SETTING = 0x0281,
        HISTORY = 0x0282,
        EXTERNAL_SYNC_STATUS = 0x0283,
        EXTERNAL_SYNC_SETTINGS = 0x0284,
        FSOEFRAME = 0x0285,
        FSOECOMMPAR = 0x0286
    }

    // EtherCAT raw command codes  
    // obsolete, replaced by EC_T_CMD_TYPE 
    [Obsolete("RawCmd is deprecated, please use DN_EC_CMD_TYPE instead.")]
    public enum RawCmd : uint
    {
        NOP = 0x00,
        APRD = 0x01,
        APWR = 0x02,
        APRW = 0x03,
        FPRD = 0x04,
        FPWR = 0x05,
        FPRW = 0x06,
        BRD = 0x07,
        BWR = 0x08,
        BRW = 0x09,
        LRD = 0x0A,
        LWR = 0x0B,
        LRW = 0x0C,
        ARMW = 0x0D,
        FRMW = 0x0E,
        EXT = 0xFF
    }

    // EtherCAT object INFO copy from ECFWLPINFO_EXPORT info.c
    public enum INFOENTRY
    {
        /// <summary>
        /// Members after ePdoffs_in number themselves in order, so inserting or moving one shifts
        /// every later value.
        /// </summary>
        eUnknown = 0,
        ePdoffs_in = 1,
        ePdsize_in,
        ePdoffs_out,
        ePdsize_out,
        ePhys_address,
        ePortstate,
        eDcsupport,
        eDc64support,
        eAlias_address,
        eCfgphy_address,
        eDevice_name,
        eIsmailbox_slave,
        ePdoffs_in2,
        ePdsize_in2,
        ePdoffs_out2,
        ePdsize_out2,
        ePdoffs_in3,
        ePdsize_in3,
        ePdoffs_out3,
        ePdsize_out3,
        ePdoffs_in4,
        ePdsize_in4,
        ePdoffs_out4,
        ePdsize_out4,
        eMbx_outsize,
        eMbx_insize,
        eMbx_outsize2,
        eMbx_insize2,
        eIsoptional,
        eIspresent,
        eEscType
    }

    /// <summary>
    /// Process data helpers; every offset and length is unchecked against the real image size, so
    /// callers must keep them in range.
    /// </summary>
    public class CMyApp
    {       

        //-PD Access Helper Functions-------------------------------------------------------

        //! Get PD bits
        /*! 
          When called, pbyPData contains the remote slave data to be transmitted from master to remote slave.
          \param[in] pProcessData IntPtr of PD data
          \param[in] dwBitOffset Bit offset into PD.
          \param[in] dwBitLen length of data in bits that is copied into pData
          \param[out] pData 8-bit Buffer of dwBitLen length
          \sa SetPdBits()
        */
        public static void GetPdBits(IntPtr pProcessData, UInt32 dwBitOffset, UInt32 dwBitLen, out byte[] pData)
        {
            // One byte per requested bit, so the buffer is always large enough; 12 bits gives 12
            // bytes, though the bits fill only the first 2.
            pData = new byte[dwBitLen];

            // Pinning keeps the array from moving while native code writes through its address.
            GCHandle data = GCHandle.Alloc(pData, GCHandleType.Pinned);
            IntPtr mbxPtr = data.AddrOfPinnedObject();
            // Destination comes first: bits go to bit 0 of pData from bit dwBitOffset of the
            // image.
            CEcWrapper.ecwBitCopy(mbxPtr, 0, pProcessData, dwBitOffset, dwBitLen);

            // The handle must be freed, or the array stays pinned for good.
            data.Free();
        }

        //! Set PD bits
        /*! 
          When called, pbyPData holds data received from the remote slave and passed to the local master
          \param[in] pProcessData IntPtr of PD data
          \param[in] dwBitOffset Bit offset into PD.
          \param[out] pData 8-bit Buffer holding dwBitLen length of data
          \param[in] dwBitLen length of data in bits that will be send from pData to the slave
          \sa GetPdBits()
        */
        public static void SetPdBits(IntPtr pProcessData, UInt32 dwBitOffset, ref byte[] pData, UInt32 dwBitLen)
        {
            // pData must hold at least (dwBitLen + 7) / 8 bytes, since native code reads that many
            // through the pinned address.
            GCHandle data = GCHandle.Alloc(pData, GCHandleType.Pinned);
            IntPtr mbxPtr = data.AddrOfPinnedObject();
            // Argument order is the reverse of GetPdBits: the image is the destination and pData
            // the source.
            CEcWrapper.ecwBitCopy(pProcessData, dwBitOffset, mbxPtr, 0, dwBitLen);

            data.Free();
        }

        //! Get PD bits from 8-bit Byte array
        /*! 
          When called the remote slave data is copied to the buffer Byte array.
          \param[in] pProcessData remote slave process data pointer (ConsumerData)
          \param[in] dwBitOffset Bit offset into PD.
          \param[in] dwBitLen length of data in bits that is copied into pData
          \param[out] pData 8-bit Buffer of dwBitLen length
          \sa SetPdBits()
        */
        public static void GetPdBits(byte[] pProcessData, UInt32 dwBitOffset, UInt32 dwBitLen, out byte[] pData)
        {
            // The image array stays pinned for the whole nested call, because its address is used
            // as a raw pointer.
            GCHandle raw = GCHandle.Alloc(pProcessData, GCHandleType.Pinned);
            IntPtr rawPtr = raw.AddrOfPinnedObject();

            // Bit offsets are counted from the start of pProcessData, which must cover dwBitOffset
            // + dwBitLen bits.
            GetPdBits(rawPtr, dwBitOffset, dwBitLen, out pData);

            raw.Free();
        }

        //! Set PD bits from 8-bit Byte array
        /*! 
          When called the buffer Byte array is copied to the remote slave.
          \param[out] pProcessData remote slave process data pointer (ConsumerData)
          \param[in] dwBitOffset Bit offset into PD.
          \param[in] pData remote slave buffer Byte array to copy from
          \param[in] dwBitLen length of data in bits that will be send from pData to the slave
          \sa GetPdBits()
        */
        public static void SetPdBits(byte[] pProcessData, UInt32 dwBitOffset, ref byte[] pData, UInt32 dwBitLen)
        {
            // The image is pinned so native code can write into the managed array in place.
            GCHandle raw = GCHandle.Alloc(pProcessData, GCHandleType.Pinned);
            IntPtr rawPtr = raw.AddrOfPinnedObject();

            SetPdBits(rawPtr, dwBitOffset, ref pData, dwBitLen);

            raw.Free();
        }

        //! Get PD bytes
        /*! To get the PD data it is beneficial to  use the method GetPdBits() to copy the bits to a byte array.
          GetPdBits() will take care about the alignment.
          \param[in] pProcessData IntPtr of PD data
          \param[in] dwOffset Byte offset into PD.
          \param[in] dwLength Size of PD data
          \param[out] pData Buffer with PD data
          \sa GetPdBits()
        */
        public static void GetPdByte(IntPtr pProcessData, UInt32 dwOffset, Int32 dwLength, out byte[] pData)
        {
            // A negative dwLength throws here, before any native memory is touched.
            pData = new byte[dwLength];

            // Byte offset added to the base pointer; nothing checks it against the image size.
            IntPtr ptr = CEcWrapper.ecwIntPtrAdd(pProcessData, dwOffset);
            // Copies whole bytes only, so data not aligned to a byte needs GetPdBits instead.
            Marshal.Copy(ptr, pData, 0, dwLength);
        }

        //! Set PD bytes
        /*! To set the PD data it is beneficial to  use the method SetPdBits() to copy the bits from byte array into the PD.
          SetPdBits() will take care about the alignment.
          \param[in] pProcessData IntPtr of PD data
          \param[in] dwOffset Byte offset into PD.
          \param[in] pData Buffer with PD data
          \sa SetPdBits()
        */
        public static void SetPdByte(IntPtr pProcessData, UInt32 dwOffset, ref byte[] pData)
        {
            IntPtr ptr = CEcWrapper.ecwIntPtrAdd(pProcessData, dwOffset);
            // Copies all of pData; its length decides how many image bytes are overwritten.
            Marshal.Copy(pData, 0, ptr, pData.Length);
        }

        //! Get PD bytes from 8-bit Byte array
        /*! To get the PD data it is beneficial to  use the method GetPdBits() to copy the bits to a byte array.
          GetPdBits() will take care about the alignment.
          \param[in] pProcessData byte array pointer of PD data
          \param[in] dwOffset Byte offset into PD.
          \param[in] dwLength Size of PD data
          \param[out] pData Buffer with PD data
          \sa GetPdBits()
        */
        public static void GetPdByte(byte[] pProcessData, uint dwOffset, int dwLength, out byte[] pData)
        {
            pData = new byte[dwLength];
            // Throws if dwOffset + dwLength is past the end of pProcessData.
            Array.Copy(pProcessData, dwOffset, pData, 0, dwLength);
        }

        //! Set PD bytes in 8-bit Byte array
        /*! To set the PD data it is beneficial to  use the method SetPdBits() to copy the bits from byte array into the PD.
          SetPdBits() will take care about the alignment.
          \param[out] pProcessData byte array pointer of PD data
          \param[in] dwOffset Byte offset into PD.
          \param[in] pData Buffer with PD data
          \sa SetPdBits()
        */
        public static void SetPdByte(byte[] pProcessData, uint dwOffset, ref byte[] pData)
        {
            // The target array must have room for pData.Length bytes from dwOffset, or the copy
            // throws.
            Array.Copy(pData, 0, pProcessData, dwOffset, pData.Length);
        }

        // there are a lot of redundant functions, since the application should
        // 'know' all the data

        //-PD Variable access methods to access variables from PD directly.-----------------
        // IntPtr version
        //! Get 16-bit unsigned integer at PD byte offset from IntPtr of PD
        public static UInt16 GetPdWord(IntPtr pProcessData, UInt32 dwOffset)
        {
            Byte[] res;
            // Reads exactly 2 bytes, then decodes from offset 0 of the copy.
            GetPdByte(pProcessData, dwOffset, sizeof(UInt16), out res);
            return GetPdWord(res, 0);
        }

        //! Set 16-bit unsigned integer at PD byte offset from IntPtr of PD
        public static void SetPdWord(IntPtr pProcessData, UInt32 dwOffset, UInt16 wData)
        {
            // Byte order follows the host's BitConverter; on a little-endian host 0x1234 is
            // written as 0x34, 0x12.
            Byte[] res = BitConverter.GetBytes(wData);
            SetPdByte(pProcessData, dwOffset, ref res);
        }

        // 8-bit Byte array version

        //! Get 16-bit unsigned integer at PD byte offset from 8-bit Byte array of PD
        public static UInt16 GetPdWord(Byte[] pProcessData, UInt32 dwOffset)
        {
            // Host byte order: on little-endian, bytes 0x34, 0x12 give 0x1234. Offsets above
            // int.MaxValue turn negative in the cast and throw.
            UInt16 res = BitConverter.ToUInt16(pProcessData, (int)dwOffset);
            return res;
        }

        //! Set 16-bit unsigned integer at PD byte offset from 8-bit Byte array of PD
        public static void SetPdWord(Byte[] pProcessData, UInt32 dwOffset, UInt16 wData)
        {
            // Writes 2 bytes; dwOffset + 2 must not pass the end of the array.
            Byte[] res = BitConverter.GetBytes(wData);
            SetPdByte(pProcessData, dwOffset, ref res);
        }

        // IntPtr version
        //! Get 32-bit unsigned integer at PD byte offset from IntPtr of PD
        public static UInt32 GetPdDWord(IntPtr pProcessData, UInt32 dwOffset)
        {
            Byte[] res;
            // Reads exactly 4 bytes, then decodes from offset 0 of the copy.
            GetPdByte(pProcessData, dwOffset, sizeof(UInt32), out res);
            return GetPdDWord(res, 0);
        }

        //! Set 32-bit unsigned integer at PD byte offset from IntPtr of PD
        public static void SetPdDWord(IntPtr pProcessData, UInt32 dwOffset, UInt32 dwData)
        {
            // Writes 4 bytes in host order; on little-endian, 0x12345678 is written as 0x78, 0x56,
            // 0x34, 0x12.
            Byte[] res = BitConverter.GetBytes(dwData);
            SetPdByte(pProcessData, dwOffset, ref res);
        }

        // 8-bit Byte array version

        //! Get 32-bit unsigned integer at PD byte offset from 8-bit Byte array of PD
        public static UInt32 GetPdDWord(Byte[] pProcessData, UInt32 dwOffset)
        {
            // Needs 4 bytes from dwOffset; on little-endian, 78 56 34 12 gives 0x12345678.
            UInt32 res = BitConverter.ToUInt32(pProcessData, (int)dwOffset);
            return res;
        }

        //! Set 32-bit unsigned integer at PD byte offset from 8-bit Byte array of PD
        public static void SetPdDWord(Byte[] pProcessData, UInt32 dwOffset, UInt32 dwData)
        {
            // Writes 4 bytes; dwOffset + 4 must stay within the array.
            Byte[] res = BitConverter.GetBytes(dwData);
            SetPdByte(pProcessData, dwOffset, ref res);
        }
    }
}
