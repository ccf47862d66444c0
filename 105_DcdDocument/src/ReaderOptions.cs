namespace DcdDocument
{
    /// <summary>
    /// Represents a collection of options wich control how a DCD file should be read
    /// by the reader class <see cref="DcdReader"/>.
    /// </summary>
    public class ReaderOptions
    {
        /// <summary>
        /// Gets or sets a value indicating whether to read only the DCD document element, or whether
        /// to read document element including all child elements.
        /// </summary>
        /// <value>
        ///   <c>true</c> if only the document element should be read;
        ///   <c>false</c> if the complete DCD file should be read.
        /// </value>
        public bool DocumentElementOnly { get; set; }
        /// <summary>
        /// Gets/sets whether to validate the DCD file against the XmlSchema.
        /// </summary>
        public bool ValidateAgainstXmlSchema { get; set; }
        /// <summary>
        /// Gets or sets whether to read only parts of the complete file
        /// forwarding the interpretation of the data to other commponents.
        /// </summary>
        public bool PreviewOnly { get; set; }

    }
}
