/*
 * Declares the WinINet call that reports whether the machine is online, along with the named bit
 * flags it can return.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Lanrovel.PackageManagerSysTray
{
    internal static class NativeMethods
    {
        public const int InternetConnectionModem = 0x1;
        public const int InternetConnectionLan = 0x2;
        public const int InternetConnectionProxy = 0x4;
        public const int InternetRasInstalled = 0x10;
        public const int InternetConnectionOffline = 0x20;
        public const int InternetConnectionConfigured = 0x40;

        /// <summary>
        /// Returns nonzero when a connection exists; the flags go to lpdwFlags and the connection
        /// name goes into the buffer.
        /// </summary>
        [DllImport("wininet.dll", CharSet = CharSet.Unicode)]
        public static extern Int32 InternetGetConnectedStateEx(out Int32 lpdwFlags, StringBuilder lpszConnectionName, Int32 dwNameLen, Int32 dwReserved);
    }
}
