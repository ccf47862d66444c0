/*
 * Stores one parameter value addressed by an object index and subindex, using a hex index and a
 * decimal subindex like the other object-addressed elements. Its Write repeats the base element's
 * writing step by step. It wraps any failure in a new exception whose message names the affected
 * address, so a failed save can be traced to one value.
 */
using System;
using System.Globalization;
using System.Xml;

using ElviLia.Properties;

namespace ElviLia.Model
{
    public class LDAObjectValue : LDAParameterValueBase
    {
        public const string ObjectValueElementName = "ObjectValue";
        public const string IndexAttributeName = "Index";
        public const string SubIndexAttributeName = "SubIndex";

        public LDAObjectValue(LDAElement parentLdaElement)
            : base(parentLdaElement)
        {
            ElementName = ObjectValueElementName;
        }

        public LDAObjectValue(LDAElement parentLdaElement, string name)
            : base(parentLdaElement, name)
        {
        }

        internal override void Write(XmlWriter xmlWriter, CultureInfo culture)
        {
            try
            {
                xmlWriter.WriteStartElement(ElementName);

                foreach (string key in attributes.Keys)
                {
                    xmlWriter.WriteAttributeString(key, attributes[key]);
                }

                if (Text != null)
                {
                    xmlWriter.WriteString(Text);
                }

                if (Cdata != null)
                {
                    xmlWriter.WriteCData(Cdata);
                }

                foreach (LDAElement child in childListVar)
                {
                    child.Write(xmlWriter, culture);
                }

                xmlWriter.WriteEndElement();
            }
            catch (Exception)
            {
                // The new exception carries only the resource message with the formatted address.
                // For index 0x1018 and subindex 2, the address reads "0x1018:2".
                throw new Exception(
                    string.Format(
                        Resources.ErrorWhileSavingParameterValue, 
                        String.Format("0x{0:X4}:{1:D}", Index, SubIndex)));
            }
        }

        /// <summary>
        /// ObjectIndex.
        /// </summary>
        public int Index
        {
            // Hex digits parse with or without padding, so "1A" and "001A" both give 26.
            get { return Int32.Parse(GetAttribute(IndexAttributeName), NumberStyles.HexNumber, CultureInfo.InvariantCulture); }
            set { SetAttribute(IndexAttributeName, value.ToString("X4", CultureInfo.InvariantCulture)); }
        }

        public int SubIndex
        {
            // The subindex is plain decimal text; a missing attribute makes this getter throw.
            get { return Int32.Parse(GetAttribute(SubIndexAttributeName), CultureInfo.InvariantCulture); }
            set { SetAttribute(SubIndexAttributeName, value.ToString(CultureInfo.InvariantCulture)); }
        }
    }
}
