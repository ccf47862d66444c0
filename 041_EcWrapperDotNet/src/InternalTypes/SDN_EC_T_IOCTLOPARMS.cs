/*
 * Internal struct with the same five fields, in order, as EC_T_IOCTLOPARMS.
 */
using System;

namespace EcWrapperDotNet.InternalTypes
{
    struct SDN_EC_T_IOCTLOPARMS
    {
        public IntPtr pbyInBuf;
        public UInt32 dwInBufSize;
        public IntPtr pbyOutBuf;
        public UInt32 dwOutBufSize;
        public UInt32 pdwNumOutData;
    }
}
