using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ELREVIA.IecXchange
{
    /// <summary>
    /// Provides helper methods to read texts out of text objects.
    /// </summary>
    public static class TextObjectHelper
    {
        /// <summary>
        /// Reads the text of the first child element. Line breaks that were written as "&lt;br /&gt;"
        /// are replaced back by real line breaks.
        /// </summary>
        /// <param name="element">XML element whose first child element holds the text</param>
        /// <returns>the text of the first child element with restored line breaks</returns>
        public static string ReadPPXFormattedText(XElement element)
        {
            // Copies the children into a list; an element with no child elements throws at the
            // index below, so callers must pass one with at least one.
            List<XElement> childElements = new List<XElement>(element.Elements());
            XElement content = childElements[0];
            string text = content.Value;

            // Line breaks cannot be stored inside a PPX text value, they are stored as "<br />"
            // and are changed back to a line break here.
            if (text.Contains("<br />"))
            {
                // Writes the restored text back into the source element, so the document itself
                // changes and a second read finds no "<br />" left.
                content.Value = text.Replace("<br />", "\r\n");
            }

            return content.Value;
        }

        /// <summary>
        /// Reads out PPX values given in the AddData tag of the Object model. The method returns single PPX/IEC XChange values
        /// in a iterator.
        /// </summary>
        /// <param name="element">XML element that contains PPX based child elements in its AddData element</param>
        /// <param name="name">the name string of the IEC XChange data which have to be read</param>
        /// <returns>the child elements of all "Data" elements in AddData whose name attribute ends with the given name</returns>
        public static IEnumerable<XElement> GetPPXDataElements(XElement element, String name)
        {
            // AddData is looked up in the root's default namespace, so this needs the element to
            // belong to a document.
            XElement addDataBlob = element.Element(element.Document.Root.GetDefaultNamespace() + "AddData");
            if (addDataBlob != null)
            {
                foreach (XElement addData in addDataBlob.Elements())
                {
                    // Search for all Elements named "Data" with the attribute name ending with the propertyname 
                    // we return only child elements of the data element.
                    if (addData.Name == (XName)"Data" && addData.Attribute((XName)"name").Value.EndsWith(name))
                    {
                        foreach (var item in addData.Elements())
                        {
                            yield return item;
                        }
                    }
                }
            }
        }
    }
}
