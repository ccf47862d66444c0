/*
 * Declares native entry points: a cdecl call that registers a target IP and gateway given as
 * 32-bit values, and Windows SendARP, which resolves an IPv4 address to a MAC address.
 */
namespace Soltano.Driver.Common
{
    using System.Runtime.InteropServices;


    /// <summary>
    ///     Import of low-level methods
    /// </summary>

    public static class NativeMethods
    {
        [DllImport("LIpConnectDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint IpSetup_RegisterIpPerDwordWithoutPing(uint targetIp, uint gateway);


        [DllImport("iphlpapi.dll", ExactSpelling = true)]
        public static extern int SendARP(int destIp, int srcIp, byte[] pMacAddr, ref int phyAddrLen);
    }
}
