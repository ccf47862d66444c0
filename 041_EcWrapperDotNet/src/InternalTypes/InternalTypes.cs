/*
 * Declares two interop structs, one for a cyclic configuration entry and one for slave
 * information. The marshaller copies them field by field between managed and native memory.
 * Because the layout is sequential, field order and field widths set every offset, so they must
 * match the native layout exactly.
 */
using System;

namespace EcWrapperDotNet.InternalTypes
{
    using System.Runtime.InteropServices;

    // Cyclic configuration entry, EC_T_CYC_CONFIG_DESC
    [StructLayout(LayoutKind.Sequential)]
    internal struct SDN_EC_T_CYC_CONFIG_DESC
    {
        // EC_T_DWORD->unsigned int
        public UInt32 dwNumCycEntries;
        // EC_T_DWORD->unsigned int
        public UInt32 dwTaskId;
        // EC_T_DWORD->unsigned int
        public UInt32 dwPriority;
        // EC_T_DWORD->unsigned int
        public UInt32 dwCycleTime;
    }

    // Slave information, EC_T_GET_SLAVE_INFO
    [StructLayout(LayoutKind.Sequential)]
    internal struct SDN_EC_T_GET_SLAVE_INFO
    {
        /// <summary>
        /// Fields are laid out in declaration order, so adding, removing or moving a member shifts
        /// the offset of every field after it.
        /// </summary>
        public UInt32 dwScanBusStatus;
        public UInt32 dwVendorId;
        public UInt32 dwProductCode;
        public UInt32 dwRevisionNumber;
        public UInt32 dwSerialNumber;
        public UInt16 wPortState;
        /// <summary>
        /// A Boolean without MarshalAs marshals in a struct as a four-byte Win32 BOOL, not as one
        /// byte.
        /// </summary>
        public Boolean bDcSupport;
        public Boolean bDc64Support;
        public UInt16 wAliasAddress;
        public UInt16 wPhysAddress;

        // process data offsets and sizes
        public UInt32 dwPdOffsIn;
        public UInt32 dwPdSizeIn;
        public UInt32 dwPdOffsOut;
        public UInt32 dwPdSizeOut;
        /// <summary>
        /// Pairs two to four repeat the first pair's order of input offset, input size, output
        /// offset and output size.
        /// </summary>
        public UInt32 dwPdOffsIn2;
        public UInt32 dwPdSizeIn2;
        public UInt32 dwPdOffsOut2;
        public UInt32 dwPdSizeOut2;
        public UInt32 dwPdOffsIn3;
        public UInt32 dwPdSizeIn3;
        public UInt32 dwPdOffsOut3;
        public UInt32 dwPdSizeOut3;
        public UInt32 dwPdOffsIn4;
        public UInt32 dwPdSizeIn4;
        public UInt32 dwPdOffsOut4;
        public UInt32 dwPdSizeOut4;

        public UInt16 wCfgPhyAddress;

        // EC_T_CHAR [80]
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string abyDeviceName;

        // mailbox
        public Boolean bIsMailboxSlave;
        public UInt32 dwMbxOutSize;
        public UInt32 dwMbxInSize;
        public UInt32 dwMbxOutSize2;
        public UInt32 dwMbxInSize2;

        public UInt32 dwErrorCode;
        public UInt32 dwSBErrorCode;
        public Byte byPortDescriptor;
        public Byte byESCType;
        public UInt16 wSupportedMbxProtocols;
        public UInt16 wAlStatusValue;
        public UInt16 wAlStatusCode;
        public Boolean bIsOptional;
        public Boolean bIsPresent;
        public UInt16 wNumProcessVarsInp;
        public UInt16 wNumProcessVarsOutp;
        public UInt32 dwSlaveId;
        public Boolean bIsHCGroupPresent;

        // EC_T_DWORD [4]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public UInt32[] aPortSlaveIds;

        /// <summary>
        /// Comes after the inline port array, whose SizeConst of four fixes it at sixteen bytes;
        /// changing that count moves this field.
        /// </summary>
        public UInt32 dwSystemTimeDifference;
    }
}
