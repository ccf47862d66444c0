namespace ElviLia.Model
{
    /// <summary>
    /// Represents the xml element "DownloadCommand" under "Communication" element.
    /// </summary>
    public class LDADownloadCommand : LDAElement
    {
        /// <summary>
        /// The name of the "DownloadCommand" element.
        /// </summary>
        public const string DownloadCommandElementName = "DownloadCommand";

        /// <summary>
        /// The name of the "Name" attribute.
        /// </summary>
        public const string NameAttributeName = "Name";

        /// <summary>
        /// Constructs a new empty unnamed "DownloadCommand" element.
        /// </summary>
        /// <param name="parentLdaElement">The parent element of the document.</param>
        public LDADownloadCommand(LDAElement parentLdaElement)
            : base(parentLdaElement)
        {
            // Only the one-argument constructor sets the name to "DownloadCommand".
            ElementName = DownloadCommandElementName;
        }

        /// <summary>
        /// Constructs a new empty named "DownloadCommand" element.
        /// </summary>
        /// <param name="parentLdaElement">The parent element of the document.</param>
        /// <param name="name">The name of the element.</param>
        public LDADownloadCommand(LDAElement parentLdaElement, string name)
            : base(parentLdaElement, name)
        {
        }

        #region Properties

        /// <summary>
        /// Returns the name of the download command.  
        /// </summary>
        public string Name
        {
            // The command name is raw attribute text; it is not checked against any known set of
            // commands.
            get { return GetAttribute(NameAttributeName); }
            set { SetAttribute(NameAttributeName, value); }
        }

        #endregion
    }
}
