/*
 * Input and output buffer pointers with their sizes, plus an output-count field.
 */
using System;

namespace EcWrapperDotNet
{
    public class DN_EC_T_IOCTLPARMS
    {
        public IntPtr pbyInBuf; //const *
        public UInt32 dwInBufSize;
        /// <summary>
        /// Stays a null pointer until a caller supplies an output buffer.
        /// </summary>
        public IntPtr pbyOutBuf = IntPtr.Zero;
        public UInt32 dwOutBufSize;
        public UInt32 pdwNumOutData;
    }
}
