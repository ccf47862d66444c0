/*
 * Registration results: client id and process-data input and output buffers, with both pointers
 * starting at zero.
 */
using System;

namespace EcWrapperDotNet
{
    public class REGISTERRESULTS
    {
        public UInt32 dwClntId;
        public IntPtr pbyPDIn = (IntPtr)0;
        public UInt32 dwPDInSize;
        public IntPtr pbyPDOut = (IntPtr)0;
        public UInt32 dwPDOutSize;
    }
}
