using System;
using System.Globalization;

namespace PELTELOR.ElreVia.ProfinetIO
{
    /// <summary>
    /// Turns the address text of the scan and topology views (dotted, "192.168.0.1", or as an IEC array,
    /// "[192,168,0,1]") into its bytes; written from those callers in the way of the EtherCAT editor's parameter text
    /// conversion (035).
    /// </summary>
    internal static class ConverterHelper
    {
        /// <summary>
        /// The bytes of the text, count of them: missing ones stay 0, and a value that is no byte ends the reading
        /// there; null for more values than count.
        /// </summary>
        internal static byte[] ConvertStringToArray(string text, int count)
        {
            string[] values = (text ?? string.Empty).Replace("[", string.Empty).Replace("]", string.Empty).Split('.', ',');
            if (values.Length > count)
                return null;
            byte[] bytes = new byte[count];
            for (int i = 0; i < values.Length; i++)
            {
                byte value;
                if (!byte.TryParse(values[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                    break;
                bytes[i] = value;
            }
            return bytes;
        }
    }
}
