/*
 * Wraps four bytes marshaled inline as a fixed-size array.
 */
using System;
using System.Runtime.InteropServices;

namespace EcWrapperDotNet.InternalTypes
{
    struct _t_sAddr
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public Byte[] by;
    }
}
