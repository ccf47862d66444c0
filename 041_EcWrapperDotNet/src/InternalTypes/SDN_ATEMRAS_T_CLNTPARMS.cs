/*
 * Client parameter layout: keep-alive trigger, dwAdmPrio and dwAdmStackSize values, a notification
 * context and callback pointer, a log level and a log callback pointer.
 */
using System;

namespace EcWrapperDotNet.InternalTypes
{
    struct SDN_ATEMRAS_T_CLNTPARMS
    {
        public UInt32 dwKeepAliveTrigger;
        public UInt32 dwAdmPrio;
        public UInt32 dwAdmStackSize;
        public IntPtr pvNotifCtxt;
        public IntPtr pfNotification;
        public UInt32 dwLogLevel;
        public IntPtr pfLogMsgCallBack;
    }
}
