/*
 * Ioctl buffer pointers, sizes and output count; the output pointer starts at zero.
 */
using System;

namespace EcWrapperDotNet
{
    public class EC_T_IOCTLOPARMS
    {
        public IntPtr pbyInBuf; //const *
        public UInt32 dwInBufSize;
        public IntPtr pbyOutBuf = (IntPtr)0;
        public UInt32 dwOutBufSize;
        public UInt32 pdwNumOutData;
    }
}
