using System;
using System.Reflection;

namespace Soltano.Driver.UsbHash
{
    /// <summary>
    /// static methods, aids to log version
    /// returns name and version of the binary file
    /// </summary>
    public class SoltanoDriverUsbHashInfo
    {
        public static string Version()
        {
            var assembly = Assembly.GetExecutingAssembly();
            return assembly.GetName().CodeBase.Remove(0, 8) + " - " + assembly.GetName().Version?.ToString();
        }
    }
}
