/*
 * UDP link settings: adapter name, IP address bytes and port.
 */
using System;

namespace EcWrapperDotNet
{
    public class DN_EC_T_LINK_PARMS_UDP
    {
        public string szAdapterName;
        public Byte[] abyIpAddress;
        public UInt16 wPort;
    }
}
