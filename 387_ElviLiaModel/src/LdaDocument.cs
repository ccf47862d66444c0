using System;
using System.ComponentModel.Design;
using System.Globalization;
using System.Xml;
using Lanrovel.Engineering.Compression.Zip;

namespace ElviLia.Model
{
    /// <summary>
    /// Base class for representing LDA documents
    /// </summary>
    public class LDADocument : LDAElement
    {
        /// <summary>
        /// The name of the schema version attribute
        /// </summary>
        public const string SchemaVersionAttributeName = "SchemaVersion";

        /// <summary>
        /// Constructs a new unnamed document 
        /// </summary>
        public LDADocument()
        {
            // Only this constructor makes the document its own enclosing document; the parented
            // constructors leave that to LDAElement.
            EnclosingDocument = this;
        }

        /// <summary>
        /// Constructs a new unnamed document from an existing parent element
        /// </summary>
        /// <param name="parentLdaElement">the parent element of the document</param>
        public LDADocument(LDAElement parentLdaElement)
            : base(parentLdaElement)
        {
        }

        /// <summary>
        /// Constructs a new named document from an existing parent element
        /// </summary>
        /// <param name="parentLdaElement">the parent element of the document</param>
        /// <param name="name">the name of the element</param>
        public LDADocument(LDAElement parentLdaElement, string name)
            : base(parentLdaElement, name)
        {
        }

        /// <summary>
        /// Parses the specified XmlReader reader
        /// </summary>
        /// <param name="reader">Xml Reader</param>
        public virtual void ReadPreview(XmlReader reader)
        {
            // Just delegates to a full Read, so a preview parse reads everything and IsPreviewOnly
            // stays false.
            this.Read(reader);
        }

        #region Properties

        /// <summary>
        /// Gets or sets the culture in which the document is represented
        /// </summary>
        public CultureInfo Culture { get; set; }

        /// <summary>
        /// Determines whether the document is a document consisting
        /// of a preview stream only (when a file has been opened only for
        /// reading a preview).
        /// 
        /// Gets true if the document only contains preview information,
        /// False if the document contains all information.
        /// </summary>
        public bool IsPreviewOnly { get { return false; } }

        /// <summary>
        /// Gets or sets the schema version attribute. The schema version
        /// indicates the version of the structure of the XML.
        /// </summary>
        public Version SchemaVersion
        {
            get
            {
                // An absent attribute reads as null, while a malformed version string makes the
                // Version constructor throw.
                if (!HasAttribute(SchemaVersionAttributeName))
                {
                    return null;
                }
                return new Version(GetAttributeValue(SchemaVersionAttributeName));
            }

            // Stored in four-part form, missing parts as 0; it throws for null.
            set { SetVersionAttribute(SchemaVersionAttributeName, value); }
        }

        /// <summary>
        /// Retrieves all available localizations for the
        /// LDA document.
        /// </summary>
        public System.Collections.Generic.IEnumerable<CultureInfo> AvailableLocalizations => new System.Collections.Generic.List<CultureInfo>();

        #endregion

    }
}
