/*
 * Builds one line of text giving the executing assembly's location and version, joined by a dash.
 */
using System;

using System.Reflection;
using System.Runtime.CompilerServices;

namespace Soltano.Protocol.TcpIp
{
    public static class SoltanoProtocolTcpIpInfo
    {
        public static string Version()
        {
            Assembly af = Assembly.GetExecutingAssembly();
            return af.GetName().CodeBase.Remove(0, 8) + " - " + af.GetName().Version;
        }
    }
}
