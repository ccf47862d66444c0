/*
 * Loads optional OEM overrides, a tool title and a server mail address, from an XML file into
 * static properties that are read elsewhere, such as in the form title.
 */
using System.IO;
using System.Xml;

namespace Lanrovel.EASYPCDiagnostics
{
    public static class OEMSettings
    {
        public static bool HasOEMSettings { get; private set; }

        public static string PCDiagnosticToolTitle { get; private set; }

        public static string ServerMailAddress { get; private set; }

        public static void Read(FileSystemInfo configurationFile)
        {
            // A missing file leaves HasOEMSettings false and both values null.
            if (!configurationFile.Exists)
            {
                return;
            }
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(configurationFile.FullName);

                // store OEM settings
                PCDiagnosticToolTitle = GetNodeContent(xmlDocument, @"OEMSettings/PCDiagnosticToolTitle");
                ServerMailAddress = GetNodeContent(xmlDocument, @"OEMSettings/ServerMailAddress");
                
            }
            catch
            {
                // errors while reading the settings are ignored
            }
            // Set once the file exists, even if loading or parsing threw, so callers also check
            // each value for null or empty.
            HasOEMSettings = true;
        }
        private static string GetNodeContent(XmlDocument doc, string xpath)
        {
            XmlNode node = doc.SelectSingleNode(xpath);
            // Missing nodes and empty text both give null, which lets UpdateFormTitle fall back to
            // the resource title.
            if(node != null && !string.IsNullOrEmpty(node.InnerText))
            {
                return node.InnerText;
            }
            return null;
        }
    }
}
