/*
 * Interop shapes for a communication driver layer: structs the marshaller copies to and from
 * native memory, and a callback delegate type that takes an ASYNCRESULT by reference.
 */
using System;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.PInvoke;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>
    /// 19 is one less than the 20-character inline buffers below, which leaves room for the
    /// terminating null.
    /// </summary>
    internal enum CHANNELNAME : int
    {
        MaxLength = 19,
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct CHANNELQOS
    {
        public uint dwCommBufferSize;
        /// <summary>
        /// With a Unicode CharSet this is a 40-byte inline buffer, so the struct marshals to 44
        /// bytes and the name holds at most 19 characters plus a null.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string stChannelName;
    }

    public struct COMMDRVINFO
    {
        public uint hDriver;
        public GUID guid;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string stName;
        public PARAMDEFLIST paramDefs;
    }

    public struct PARAMDEFLIST
    {
        public int nNumParams;
        /// <summary>
        /// The marshaller does not follow this pointer; reading what it points to needs explicit
        /// Marshal calls.
        /// </summary>
        public IntPtr pParams;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct PARAMETERDEFINITION
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string name;
        public uint dwParamId;
        public uint dwType;
    }

    internal delegate void PFASYNCCALLBACK(ref ASYNCRESULT pAsyncRes);
}
