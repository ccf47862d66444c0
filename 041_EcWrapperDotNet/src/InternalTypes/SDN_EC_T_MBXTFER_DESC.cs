/*
 * Internal struct with the same two fields as DN_EC_T_MBXTFER_DESC.
 */
using System;

namespace EcWrapperDotNet.InternalTypes
{
    struct SDN_EC_T_MBXTFER_DESC
    {
        public UInt32 dwMaxDataLen;
        public IntPtr pbyMbxTferDescData;
    }
}
