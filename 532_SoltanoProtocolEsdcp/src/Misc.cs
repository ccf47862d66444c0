/*
 * Maps short configuration key names to longer parameter names through a fixed lookup, and
 * declares a plain byte record for an option.
 */
using Soltano.Driver.Contracts;
using Soltano.Protocol.Ip;
using Soltano.Protocol.UdpIp;
using System;
using System.Collections.Generic;

namespace Soltano.Protocol.Esdcp
{
    static class EsdcpConfigKeys
    {

        static readonly Dictionary<string, string> Keys = new Dictionary<string, string>()
        {
            //Ip parameters        
            { "MAC",  "MacAddress"},
            { "IP", "IpAddress"},
            {"Mask" ,  "SubnetMask"},
            { "GTW",   "DefaultGateway"},
            {"Name", "DeviceName"},
        };

        public static string Get(string key)
        {
            // Lookup is case-sensitive: Get("IP") returns "IpAddress", but Get("Ip") throws
            // instead of returning null.
            if (!Keys.ContainsKey(key))
            {
                throw new SoltanoDriverImplementationException("invalid EsdcpConfigKeys key \"" + key + "\" in code !!!!!");
            }
            return Keys[key];
        }
    }

    class EsdcpOption
    {
        public byte Code;
        public byte OptionX;
        public byte Len;
        public byte Type;
        /// <summary>
        /// Nothing here ties the length of Data to Len.
        /// </summary>
        public byte[] Data;
    }
}
