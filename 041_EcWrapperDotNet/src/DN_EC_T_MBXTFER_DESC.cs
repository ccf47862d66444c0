/*
 * Mailbox transfer descriptor: a maximum data length, starting at zero, and a data pointer.
 */
using System;

namespace EcWrapperDotNet
{
    public class DN_EC_T_MBXTFER_DESC
    {
        public UInt32 dwMaxDataLen = 0;
        public IntPtr pbyMbxTferDescData; //void*
    }
}
