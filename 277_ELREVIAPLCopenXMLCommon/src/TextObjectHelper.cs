/*
 * Extension helpers for reading PLCopen XML. One turns a formatted-text element into plain text.
 * The other lazily lists the payload elements of matching addData entries.
 */
namespace ELREVIA.PLCopenXMLCommon
{
    public static class TextObjectHelper
    {
        /// <summary>
        /// Uses only the first child element. Each literal "&lt;br /&gt;" in its inner XML becomes
        /// CRLF, and the edited XML is written back into the source element before its text is
        /// read. Example: "a&lt;br /&gt;b" returns "a\r\nb". With no child element it returns an
        /// empty string.
        /// </summary>
        public static string ReadPPXFormattedText( this System.Xml.XmlElement element )
        {
            foreach ( System.Xml.XmlNode node in element.ChildNodes )
            {
                if( node is System.Xml.XmlElement )
                {
                    System.Xml.XmlElement childElement = node as System.Xml.XmlElement;

                    string strXml = childElement.InnerXml;
                    if( strXml.Contains( "<br />" ) )
                    {
                        strXml = strXml.Replace( "<br />", "\r\n" );
                        childElement.InnerXml = strXml;
                    }

                    return childElement.InnerText;
                }
            }
            return string.Empty;
        }




        /// <summary>
        /// Lazy: nothing runs until the result is enumerated. It yields every child element of each
        /// addData/data entry whose name attribute ends with the given name. Example: name "b"
        /// matches both "a/b" and "ab". If there is no addData, it yields nothing.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<System.Xml.XmlElement> GetPPXDataElements( this System.Xml.XmlElement element, string name )
        {
            System.Xml.XmlElement addDataElement = element[ "addData" ];
            if( addDataElement == null )
                yield break;
            foreach( System.Xml.XmlNode node in addDataElement.ChildNodes )
            {
                if( node is System.Xml.XmlElement )
                {
                    if( node.Name == "data" && ( node as System.Xml.XmlElement ).GetAttribute( "name" ).EndsWith( name ) )
                    {
                        foreach( System.Xml.XmlNode dataNode in node.ChildNodes )
                        {
                            if( dataNode is System.Xml.XmlElement )
                            {
                                yield return dataNode as System.Xml.XmlElement;
                            }
                        }
                    }
                }
            }
        }
    }
}
