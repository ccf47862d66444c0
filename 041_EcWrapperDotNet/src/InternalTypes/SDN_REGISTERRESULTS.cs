/*
 * Internal struct mirroring REGISTERRESULTS: client id plus process-data input and output pointers
 * with sizes.
 */
using System;

namespace EcWrapperDotNet.InternalTypes
{
    struct SDN_REGISTERRESULTS
    {
        public UInt32 dwClntId;
        public IntPtr pbyPDIn;
        public UInt32 dwPDInSize;
        public IntPtr pbyPDOut;
        public UInt32 dwPDOutSize;
    }
}
