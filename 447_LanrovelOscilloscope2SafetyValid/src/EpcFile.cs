using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Lanrovel.Oscilloscope2.SafetyValidation
{
    /// <summary>
    /// A safety function's .epc parameter file (EpcResourceFiles, the parameter upload): an XML document, as the TOS
    /// files beside it, whose Parameter elements name a device object by Index (hexadecimal with 0x, or decimal) and
    /// SubIndex, and carry the value it is configured to (Value).
    /// </summary>
    internal sealed class EpcFile
    {
        private EpcFile(int index, int subIndex, string value)
        {
            Index = index;
            SubIndex = subIndex;
            Value = value;
        }

        internal int Index { get; }

        internal int SubIndex { get; }

        internal string Value { get; }

        /// <summary>The configured value as a number: a whole number where it is one, else a decimal fraction.</summary>
        internal object NumericValue
        {
            get
            {
                if (long.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out long whole))
                {
                    return whole;
                }
                return double.Parse(Value, NumberStyles.Float, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>The parameters of an .epc file in the order they stand in it; a file that is no such document throws.</summary>
        internal static List<EpcFile> Read(byte[] content)
        {
            var document = new XmlDocument();
            using (var stream = new MemoryStream(content))
            {
                document.Load(stream);
            }

            var parameters = new List<EpcFile>();
            foreach (XmlElement parameter in document.GetElementsByTagName("Parameter"))
            {
                parameters.Add(new EpcFile(ParseNumber(parameter, "Index"), ParseNumber(parameter, "SubIndex"), parameter.GetAttribute("Value")));
            }
            return parameters;
        }

        private static int ParseNumber(XmlElement parameter, string name)
        {
            string text = parameter.GetAttribute(name).Trim();
            bool hex = text.StartsWith("0x", StringComparison.OrdinalIgnoreCase);
            if (!int.TryParse(hex ? text.Substring(2) : text, hex ? NumberStyles.HexNumber : NumberStyles.Integer, CultureInfo.InvariantCulture, out int number))
            {
                throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, "The parameter file has no valid {0} in <{1}>.", name, parameter.OuterXml));
            }
            return number;
        }
    }
}
