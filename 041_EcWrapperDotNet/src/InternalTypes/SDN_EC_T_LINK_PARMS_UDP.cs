/*
 * Interop layout holding the same three fields as DN_EC_T_LINK_PARMS_UDP.
 */
using System;
using System.Runtime.InteropServices;

namespace EcWrapperDotNet.InternalTypes
{
    struct SDN_EC_T_LINK_PARMS_UDP
    {
        /// <summary>
        /// Marshaled inline as a fixed 64-character buffer, so longer names are truncated.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string szAdapterName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public Byte[] abyIpAddress;
        public UInt16 wPort;
    }
}
