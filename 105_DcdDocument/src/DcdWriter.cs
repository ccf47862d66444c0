using System.Text;
using System.Xml;

namespace DcdDocument
{
    /// <summary>
    /// A writer class for writing drive commissioning data files.
    /// </summary>
    public class DcdWriter
    {
        /// <summary>
        /// Writes data into an drive commissioning data file.
        /// </summary>
        /// <param name="dcd">
        /// Data to write into the file.
        /// </param>
        /// <param name="path">
        /// Path to the file, where the data should be saved;
        /// if the file exists, it will be overwritten.
        /// </param>
        public void Write(Dcd dcd, string path)
        {
            // Indented UTF-8 output with tab indentation and CRLF line ends; an existing file at
            // the path is overwritten.
            XmlWriterSettings settings = GetDefaultXmlWriterSettings();
            XmlWriter xmlWriter = null;
            try
            {
                xmlWriter = XmlWriter.Create(path, settings);
                // Writing starts at the given element; only the Dcd override emits the XML
                // declaration.
                dcd.Write(xmlWriter);
            }
            finally
            {
                if (xmlWriter != null)
                {
                    // Closing flushes the buffered output, so skipping it on success would leave
                    // the file incomplete.
                    xmlWriter.Close();
                }
            }
        }

        private static XmlWriterSettings GetDefaultXmlWriterSettings()
        {
            var settings = new XmlWriterSettings
            {
                Encoding = Encoding.UTF8,
                Indent = true,
                IndentChars = "\t",
                NewLineChars = "\r\n"
            };

            return settings;
        }
    }
}
