/*
 * Builds one text line giving the executing assembly's file location and version.
 */
using System.Reflection;

namespace Soltano.Service.Wcf
{
    public static class SoltanoServiceWcfInfo
    {
        public static string Version()
        {
            var assembly = Assembly.GetExecutingAssembly();
            return assembly.GetName().CodeBase.Remove(0, 8) + " - " + assembly.GetName().Version;
        }
    }
}
