/*
 * Interop layout for client connection settings: address, port, watchdog and cycle timings,
 * priorities, connection handle, instance id, key, log level and log callback pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace EcWrapperDotNet.InternalTypes
{
    struct SDN_ATEMRAS_T_CLNTCONDESC
    {
        /// <summary>
        /// Copied as exactly four inline bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public Byte[] oAddr;
        public UInt16 wPort;
        public UInt32 dwWatchDog;
        public UInt32 dwCycleTime;
        public UInt32 dwWDTOLimit;
        public UInt32 dwRecvPrio;
        public UInt32 dwPktAdminSize;
        public IntPtr pvConHandle;
        public UInt32 dwInstanceID;
        public UInt64 qwOemKey;
        public UInt32 dwLogLevel;
        public IntPtr pfLogMsgCallBack;
    }
}
