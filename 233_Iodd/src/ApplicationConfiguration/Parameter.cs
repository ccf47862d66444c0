/*
 * Holds an Index and SubIndex pair that addresses a parameter, read from and written to XML
 * attributes with Index in hexadecimal and SubIndex in decimal, and checked against the ranges 0
 * to 65535 and 0 to 255.
 */
using System;
using System.Globalization;
using System.Xml;

namespace Iodd.ApplicationConfiguration
{
    public class Parameter
    {
        public const string ConstIndex = "Index";
        public const string ConstSubIndex = "SubIndex";

        public int Index { get; }
        public int SubIndex { get; }

        /// <summary>
        /// Accepts any values; range checks happen only in Read and Validate.
        /// </summary>
        public Parameter(int index, int subIndex)
        {
            Index = index;
            SubIndex = subIndex;
        }

        public static Parameter Read(XmlElement xmlParameter)
        {
            if(xmlParameter == null)
            {
                throw new ArgumentNullException(nameof(xmlParameter));
            }

            // Index is parsed as hex digits without a prefix, so "1F4" gives 500; a missing
            // attribute yields an empty string and throws.
            string sIndex = xmlParameter.GetAttribute(ConstIndex);
            int iIndex = 0;
            if (string.IsNullOrEmpty(sIndex)
                || !int.TryParse(sIndex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out iIndex)
                || 0 > iIndex || 65535 < iIndex
                )
            {
                throw new Exception("Missing or invalid value for attribute Index");
            }

            // SubIndex is decimal, so "07" gives 7, and values above 255 throw.
            string sSubIndex = xmlParameter.GetAttribute(ConstSubIndex);
            int iSubIndex = 0;
            if (string.IsNullOrEmpty(sSubIndex)
                || !int.TryParse(sSubIndex, NumberStyles.Integer, CultureInfo.InvariantCulture, out iSubIndex)
                || 0 > iSubIndex || 255 < iSubIndex
                )
            {
                throw new Exception("Missing or invalid value for attribute SubIndex");
            }

            return new Parameter(iIndex, iSubIndex);
        }

        /// <summary>
        /// Repeats Read's range checks for instances built through the constructor, returning the
        /// first failing field's message or null.
        /// </summary>
        public string Validate()
        {
            if (0 > Index || 65535 < Index)
            {
                return "Invalid Index";
            }
            if (0 > SubIndex || 255 < SubIndex)
            {
                return "Invalid SubIndex";
            }
            return null;
        }

        internal static void Write(string elementName, Parameter parameter, XmlDocument cfgXmlDocument, XmlElement parentElement)
        {
            XmlElement xmlElement = cfgXmlDocument.CreateElement(elementName);
            parentElement.AppendChild(xmlElement);
            XmlAttribute xmlAttributeIndex = cfgXmlDocument.CreateAttribute(ConstIndex);
            // X4 pads to four hex digits, so 500 becomes "01F4", which Read parses back to 500.
            xmlAttributeIndex.Value = parameter.Index.ToString(@"X4", CultureInfo.InvariantCulture);
            xmlElement.Attributes.Append(xmlAttributeIndex);
            XmlAttribute xmlAttributeSubIndex = cfgXmlDocument.CreateAttribute(ConstSubIndex);
            xmlAttributeSubIndex.Value = parameter.SubIndex.ToString(CultureInfo.InvariantCulture);
            xmlElement.Attributes.Append(xmlAttributeSubIndex);
        }

        public override string ToString()
        {
            // Index 500 and SubIndex 7 print as "0x01F4:007".
            return string.Format(@"0x{0:X4}:{1:D3}", Index, SubIndex);
        }
    }
}
