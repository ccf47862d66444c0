/*
 * Reads and writes the IoLink.info text as ASCII lines that give a port number, '=' and a hex CRC,
 * and keeps the pairs in a dictionary sorted by port. Read skips any line that does not split into
 * exactly two parts. Write formats each pair, writes and flushes the stream, and returns an object
 * that holds the same pairs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model.ism;

namespace Lanrovel.Implementations.DeviceApplication.ism
{
    /// <summary>
    /// The IoLink.info file: one line per IO-Link port, "port=CRC" with the CRC of the port's
    /// parameterization as eight hex digits.
    /// </summary>
    public class IoLinkInfoFile : IIoLinkInfoFile
    {
        public IDictionary<int, uint> ParameterizationCrc { get; } = new SortedDictionary<int, uint>();

        internal static IoLinkInfoFile Read(Stream stream)
        {
            var infoFile = new IoLinkInfoFile();
            var reader = new StreamReader(stream, Encoding.ASCII);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                string[] parts = line.Split('=');
                // For example, '3=0000ABCD' stores port 3 with CRC 0xABCD, while blank lines are
                // skipped and a part that is not a number makes Parse throw.
                if (parts.Length == 2)
                {
                    // A port that appears again overwrites the earlier value.
                    infoFile.ParameterizationCrc[int.Parse(parts[0], CultureInfo.InvariantCulture)] = uint.Parse(parts[1], NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                }
            }

            return infoFile;
        }

        internal static IoLinkInfoFile Write(Stream stream, IDictionary<int, uint> parameterizationCrc)
        {
            var infoFile = new IoLinkInfoFile();
            var text = new StringBuilder();
            foreach (var portCrc in parameterizationCrc)
            {
                infoFile.ParameterizationCrc[portCrc.Key] = portCrc.Value;
                // X8 pads to eight uppercase hex digits, so port 3 with CRC 0xABCD is written as
                // '3=0000ABCD' followed by CR LF.
                text.AppendFormat(CultureInfo.InvariantCulture, "{0}={1:X8}\r\n", portCrc.Key, portCrc.Value);
            }

            byte[] bytes = Encoding.ASCII.GetBytes(text.ToString());
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
            return infoFile;
        }
    }
}
