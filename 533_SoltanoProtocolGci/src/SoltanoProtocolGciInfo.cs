/*
 * Builds a label joining the executing assembly's file location and its version number.
 */
using System.Reflection;

namespace Soltano.Protocol.Gci
{
    public static class SoltanoProtocolGciInfo
    {
        public static string Version()
        {
            var assembly = Assembly.GetExecutingAssembly();
            return assembly.GetName().CodeBase.Remove(0, 8) + " - " + assembly.GetName().Version;
        }
    }
}
