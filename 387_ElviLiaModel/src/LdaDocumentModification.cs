using System;

namespace ElviLia.Model
{
    /// <summary>
    /// Represents the document modification of the document information
    /// </summary>
    public class LDADocumentModification : LDAElement
    {
        /// <summary>
        /// The name of the document modification element
        /// </summary>
        public const string DocumentModificationElementName = "DocumentModification";

        /// <summary>
        /// The name of the date/time attribute
        /// </summary>
        public const string DateTimeAttributeName = "DateTime";

        /// <summary>
        /// The name of the author attribute
        /// </summary>
        public const string AuthorAttributeName = "Author";

        /// <summary>
        /// The name of the tool attribute
        /// </summary>
        public const string ToolAttributeName = "Tool";

        /// <summary>
        /// The name of the tool version attribute
        /// </summary>
        public const string ToolVersionAttributeName = "ToolVersion";

        #region Constructors

        /// <summary>
        /// Constructs a new unnamed document modification from an existing parent
        /// element
        /// </summary>
        /// <param name="parentLdaElement">the parent element of the document</param>
        public LDADocumentModification(LDAElement parentLdaElement)
            : base(parentLdaElement)
        {
            // This name is used only when no name is given; the document-information and
            // archive-information factories always pass Creation or Modification instead.
            this.ElementName = DocumentModificationElementName;
        }

        /// <summary>
        /// Constructs a new named document modification from an existing parent
        /// element
        /// </summary>
        /// <param name="parentLdaElement">the parent element of the document</param>
        /// <param name="name">the name of the element</param>
        public LDADocumentModification(LDAElement parentLdaElement, string name)
            : base(parentLdaElement, name)
        {
        }

        #endregion

        #region Attributes

        /// <summary>
        /// Gets or sets the date/time of a modification
        /// </summary>
        public String DateTime
        {
            // The date and time are kept as raw text with no parsing, so any format is stored and
            // returned unchanged.
            get { return GetAttribute(DateTimeAttributeName); }
            set { SetAttribute(DateTimeAttributeName, value); }
        }

        /// <summary>
        /// Get or sets the author attribute
        /// </summary>
        public string Author
        {
            // Author, tool and tool version are raw attribute strings and are not checked.
            get { return GetAttribute(AuthorAttributeName); }
            set { SetAttribute(AuthorAttributeName, value); }
        }

        /// <summary>
        /// Gets or sets the tool attribute
        /// </summary>
        public string Tool
        {
            get { return GetAttribute(ToolAttributeName); }
            set { SetAttribute(ToolAttributeName, value); }
        }

        /// <summary>
        /// Gets or sets the tool version attribute
        /// </summary>
        public string ToolVersion
        {
            get { return GetAttribute(ToolVersionAttributeName); }
            set { SetAttribute(ToolVersionAttributeName, value); }
        }

        #endregion
    }
}
