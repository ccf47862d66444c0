/*
 * An address carried both as one 32-bit value and as a byte array.
 */
using System;

namespace EcWrapperDotNet.InternalTypes
{
    struct SDN_ATEMRAS_T_IPADDR
    {
        public UInt32 dwAddr;
        public Byte[] sAddr;
    }
}
