/*
 * Public class grouping IP address bytes, port, watchdog, cycle time, timeout limit and key.
 */
using System;

namespace EcWrapperDotNet.InternalTypes
{
    public class SDN_DN_EC_T_INITRASPARAMS
    {
        public byte[] abyIpAddr;
        public UInt16 wPort;
        public UInt32 dwWatchDog;
        public UInt32 dwCycleTime;
        public UInt32 dwWDTOLimit;
        public UInt64 qwOemKey;
    }
}
