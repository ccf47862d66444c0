/*
 * Server parameter layout: address and port, cycle, watchdog and reconnect time limits, master and
 * client priorities, notification amounts and size, notification context and callback, cycle error
 * interval, and logging.
 */
using System;
using System.Runtime.InteropServices;

namespace EcWrapperDotNet.InternalTypes
{
    struct SDN_ATEMRAS_T_SRVPARMS
    {
        /// <summary>
        /// Copied inline as exactly four bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public Byte[] oAddr;
        public UInt16 wPort;
        public UInt32 dwCycleTime;
        public UInt32 dwWDTOLimit;
        public UInt32 dwReConTOLimit;
        public UInt32 dwMasterPrio;
        public UInt32 dwClientPrio;
        public UInt32 dwConcNotifyAmount;
        public UInt32 dwMbxNotifyAmount;
        public UInt32 dwMbxUsrNotifySize;
        public IntPtr pvNotifCtxt;
        public IntPtr pfNotification;
        public UInt32 dwCycErrInterval;
        public UInt32 dwLogLevel;
        public IntPtr pfLogMsgCallBack;
    }
}
