using System;

using System.Xml;
using System.Diagnostics;
using System.IO;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// A base class that contains helpers for xml manipulation.
    /// </summary>
    abstract class XmlUtils
    {
        #region Static Methods

        #region AddExternalNode

        public static void AddExternalNode(XmlNode nodeDestParent, XmlDocument docDest,
          XmlNode nodeSource)
        {
            // Nodes must be imported into the target document before they can be appended; the
            // deep import copies the whole subtree, leaving the source untouched.
            XmlNode nodeImported = docDest.ImportNode(nodeSource, true);
            nodeDestParent.AppendChild(nodeImported);
        }

        #endregion AddExternalNode

        #region AddExternalAttribute

        public static void AddExternalAttribute(XmlNode nodeDestParent, XmlDocument docDest,
          XmlAttribute attrSource)
        {
            // Attributes can only be appended once owned by the target document; importing with
            // deep false still copies the attribute value.
            XmlAttribute attrDestCopy = (XmlAttribute) docDest.ImportNode(attrSource, false);
            // Appending an attribute whose name already exists on the element replaces the
            // existing one.
            nodeDestParent.Attributes.Append(attrDestCopy);
        }

        #endregion AddExternalAttribute

        #region GetXmlAsString
        /// <summary>
        /// Gets the xml document as a string.
        /// </summary>
        /// <param name="doc">An xml document</param>
        /// <returns>The xml of the document as a string.</returns>
        public static string GetXmlAsString(XmlDocument doc)
        {
            XmlWriter writer = null;
            string stResult = string.Empty;

            try
            {
                StringWriter sw = new StringWriter();
                writer = new XmlTextWriter(sw);
                doc.WriteTo(writer);
                // close to flush to string
                writer.Close();
                // get the string
                stResult = sw.ToString();
            }
            catch (Exception e)
            {
                Debug.Assert(false, "Writing the xml of a visu conversion failed: " + e.ToString());
                throw;
            }

            return stResult;
        }

        #endregion GetXmlAsString

        #region GetXmlAsString
        /// <summary>
        /// Gets the xml nodes as a string.
        /// </summary>
        /// <param name="nodes">An xml nodelist</param>
        /// <returns>The xml of the nodes as a string.</returns>
        public static string GetXmlAsString(XmlNodeList nodes)
        {
            XmlWriter writer = null;
            string stResult = string.Empty;

            try
            {
                StringWriter sw = new StringWriter();
                writer = new XmlTextWriter(sw);
                foreach ( XmlNode node in nodes )
                {
                    // Each node is written in list order into one writer, so the comment from
                    // WriteXml comes out before the language-model element.
                    node.WriteTo ( writer );
                }
                // close to flush to string
                writer.Close();
                // get the string
                stResult = sw.ToString();
            }
            catch (Exception e)
            {
                Debug.Assert(false, "Writing the xml of a visu conversion failed: " + e.ToString());
                throw;
            }

            return stResult;
        }

        #endregion GetXmlAsString

        #endregion Static Methods
    }
}
