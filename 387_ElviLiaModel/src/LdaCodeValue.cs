using System;
using System.Globalization;
using System.Xml;
using ElviLia.Properties;

namespace ElviLia.Model
{
    /// <summary>
    /// Class representing "CodeValue" element.
    /// </summary>
    public class LDACodeValue : LDAParameterValueBase
    {
        /// <summary>
        /// The name of the "CodeValue" element.
        /// </summary>
        public const string CodeValueElementName = "CodeValue";

        /// <summary>
        /// The name of the "Code" attribute.
        /// </summary>
        public const string CodeAttributeName = "Code";

        /// <summary>
        /// The name of the "Subcode" attribute.
        /// </summary>
        public const string SubCodeAttributeName = "SubCode";

        #region Constructors

        /// <summary>
        /// Constructs a new empty unnamed "CodeValue" element.
        /// </summary>
        /// <param name="parentLdaElement">The parent element of the document.</param>
        public LDACodeValue(LDAElement parentLdaElement)
            : base(parentLdaElement)
        {
            ElementName = CodeValueElementName;
        }

        /// <summary>
        /// Constructs a new empty named "CodeValue" element.
        /// </summary>
        /// <param name="parentLdaElement">The parent element of the document.</param>
        /// <param name="name">The name of the element.</param>
        public LDACodeValue(LDAElement parentLdaElement, string name)
            : base(parentLdaElement, name)
        {
        }

        #endregion

        /// <summary>
        /// Writes the code value input to <see cref="XmlWriter"/>.
        /// </summary>
        /// <param name="xmlWriter">the Xml writer</param>
        /// <param name="culture">The culture related to the localization.</param>
        internal override void Write(XmlWriter xmlWriter, CultureInfo culture)
        {
            // Any failure while writing this element, or any of its children, is replaced by a
            // single localized error naming this code and subcode.
            try
            {
                xmlWriter.WriteStartElement(ElementName);
                // Attributes are written in the dictionary's enumeration order, which is not
                // guaranteed to follow the order they were added.
                foreach (string name in attributes.Keys)
                    xmlWriter.WriteAttributeString(name, attributes[name]);

                // Text is written before CDATA, and both are written before the children, so this
                // order defines the layout of the saved element.
                if (Text != null)
                    xmlWriter.WriteString(Text);

                if (Cdata != null)
                    xmlWriter.WriteCData(Cdata);

                foreach (var child in this.childListVar)
                    child.Write(xmlWriter, culture);

                xmlWriter.WriteEndElement();
            }
            catch
            {
                // Code 20 with subcode 3 is shown as "0x0020:3"; D4 pads the decimal number with
                // zeros and adds no hex conversion. If Code or SubCode cannot be parsed, this line
                // throws that parse error instead, and the original cause is lost either way.
                throw new Exception(string.Format(Resources.ErrorWhileSavingParameterValue, string.Format("0x{0:D4}:{1:D}", this.Code, this.SubCode)));
            }
        }

        #region Properties

        /// <summary>
        /// Get or set "Code" attribute.
        /// </summary>
        public int Code
        {
            // Parsed with the invariant culture on every read; an absent or non-numeric attribute
            // throws.
            get { return int.Parse(GetAttribute(CodeAttributeName), CultureInfo.InvariantCulture); }
            set { SetAttribute(CodeAttributeName, value.ToString(CultureInfo.InvariantCulture)); }
        }
        /// <summary>
        /// Get or set "SubCode" attribute.
        /// </summary>
        public int SubCode
        {
            // Same rule as Code: a missing or malformed SubCode makes the getter throw.
            get { return int.Parse(GetAttribute(SubCodeAttributeName), CultureInfo.InvariantCulture); }
            set { SetAttribute(SubCodeAttributeName, value.ToString(CultureInfo.InvariantCulture)); }
        }

        #endregion
    }
}
