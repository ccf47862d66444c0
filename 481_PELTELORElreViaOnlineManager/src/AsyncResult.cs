/*
 * Interop struct for asynchronous results: a user pointer, a callback marshaled as a native
 * function pointer, an event and a request id; plus address-type constants.
 */
using System;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.OnlineManager
{
    internal struct ASYNCRESULT
    {
        public IntPtr pUser;
        [MarshalAs(UnmanagedType.FunctionPtr)]
        public PFASYNCCALLBACK pfCallback;
        public uint ulEvent;
        public uint ulRequestId;
    }

    internal static class AddressType
    {
        public const int Absolute = 0;
        public const int Relative = 1;
    }
}
