using System;
using System.Collections.Generic;
using System.Xml;

namespace ELREVIA.PLCopenXMLCommon
{
    #region Error Class

    /// <summary>
    /// Class Error
    /// </summary>
    public class Error : CommonObjectBase
    {
        private string _stContent;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="element">XmlElement representing the error</param>
        /// <param name="reporter">required to report import errors, must not be null</param>
        /// <param name="bRequiresGeometrics">set to true if the geometric attributes are mandatory</param>
        public Error(XmlElement element, object reporter, bool bRequiresGeometrics)
            : base(element, reporter, bRequiresGeometrics)
        {
            // A missing content element is reported and leaves the content null; Dump still writes
            // a content element.
            if (element["content"] != null)
                _stContent = GraphicalXmlHelper.ReadPPXFormattedText(element["content"]);
            else
                ImportReporter.ReportError(reporter, Properties.Resources.ImportError_Error_ContentMissing);
        }

        /// <summary>
        /// Is terminal?
        /// </summary>
        /// <param name="graphicalLanguage">Graphical language (not used)</param>
        /// <returns>True</returns>
        public override bool IsTerminal(IGraphicalLanguage graphicalLanguage)
        {
            return true;
        }

        /// <summary>
        /// Get input connections
        /// </summary>
        /// <returns>null</returns>
        public override IEnumerable<Connection> GetInputConnections()
        {
            return null;
        }

        public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory)
        {
            return factory.CreateImplementationPart(this);
        }

        /// <summary>
        /// Write error
        /// </summary>
        /// <param name="writer">Where to write</param>
        public override void Dump(XmlWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            writer.WriteStartElement("error");
            // Passes true, so error markers always write height and width, even when they are 0.
            DumpAttributes(writer, true);

            DumpPosition(writer);

            GraphicalXmlHelper.WritePPXFormattedText(writer, "content", _stContent);

            DumpAddData(writer);

            DumpDocumentation(writer);

            writer.WriteEndElement();
        }
    }
    #endregion
}
