using System;
using System.Collections.Generic;

namespace ElviLia.Model
{
    /// <summary>
    /// Represents the document information of a device description
    /// </summary>
    public class LDADocumentInformation : LDAElement
    {
        /// <summary>
        /// The name of the document information element
        /// </summary>
        public const string DocumentInformationElementName = "DocumentInformation";

        /// <summary>
        /// The name of the document format attribute
        /// </summary>
        public const string DocumentFormatAttributeName = "DocumentFormat";

        /// <summary>
        /// The name of the document version attribute
        /// </summary>
        public const string DocumentVersionAttributeName = "DocumentVersion";

        /// <summary>
        /// The name of the creation element of the document information
        /// </summary>
        public const string CreationElementName = "Creation";

        /// <summary>
        /// The name of the modification element of the document information
        /// </summary>
        public const String ModificationElementName = "Modification";

        #region Constructors

        /// <summary>
        /// Constructs a new unnamed document information from an existing parent
        /// element
        /// </summary>
        /// <param name="parentLdaElement">the parent element of the document.</param>
        public LDADocumentInformation(LDAElement parentLdaElement)
            : base(parentLdaElement)
        {
            // Only this constructor sets the name to "DocumentInformation".
            this.ElementName = DocumentInformationElementName;
        }

        /// <summary>
        /// Constructs a new unnamed document information from an existing parent
        /// element
        /// </summary>
        /// <param name="parentLdaElement">the parent element of the document</param>
        /// <param name="elementName">name of the element</param>
        public LDADocumentInformation(LDAElement parentLdaElement, string elementName)
            : base(parentLdaElement, elementName)
        {
        }
        #endregion

        #region Child Element Insight

        /// <summary>
        /// Used to check whether a type is allowed for a child item
        /// </summary>
        /// <param name="typeOfChild">child type to check</param>
        /// <returns>true if this type is allowd as a child, false otherwise</returns>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            // Creation and Modification both use LDADocumentModification, so this one type check
            // admits both.
            if (typeOfChild == typeof(LDADocumentModification))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Factory method for creating child elements
        /// </summary>
        /// <param name="childElementName">element name of the child element</param>
        /// <returns>newly created child element</returns>
        internal override LDAElement CreateChild(string childElementName)
        {
            LDAElement ele;

            // The element name is the only thing that tells a Creation child from a Modification
            // child once both are created.
            switch (childElementName)
            {
                case CreationElementName:
                    ele = new LDADocumentModification(this, CreationElementName);
                    break;

                case ModificationElementName:
                    ele = new LDADocumentModification(this, ModificationElementName);
                    break;
                default:
                    ele = base.CreateChild(childElementName);
                    break;
            }
            return ele;
        }

        #endregion

        #region Attributes

        /// <summary>
        /// Gets or sets the document format attribute. The document format
        /// specifies the version supported by the decoder (code that interprets
        /// the file). DocumentFormat is the attribute name.
        /// </summary>
        public Version DocumentFormat
        {
            get
            {
                // An absent attribute reads as null, and text that cannot be parsed as a version
                // throws.
                if (!HasAttribute(DocumentFormatAttributeName))
                {
                    return null;
                }
                return new Version(GetAttributeValue(DocumentFormatAttributeName));
            }

            set { SetVersionAttribute(DocumentFormatAttributeName, value); }
        }

        /// <summary>
        /// Gets or sets the document version attribute. The document version
        /// specifies the encoded version.
        /// </summary>
        public Version DocumentVersion
        {
            get
            {
                if (!HasAttribute(DocumentVersionAttributeName))
                {
                    return null;
                }
                return new Version(GetAttributeValue(DocumentVersionAttributeName));
            }

            // Stored in four-part form, as DocumentFormat.
            set { SetVersionAttribute(DocumentVersionAttributeName, value); }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the creation element of the document information element
        /// NULL if none exists
        /// </summary>
        public LDADocumentModification Creation
        {
            // Only the first Creation child is returned, or null when none exists.
            get { return GetFirstChildWith(CreationElementName) as LDADocumentModification; }
        }

        /// <summary>
        /// Returns the modification elements of the document information element
        /// </summary>
        public ICollection<LDADocumentModification> Modifications
        {
            get
            {
                List<LDADocumentModification> list = new List<LDADocumentModification>();
                foreach (LDAElement ele in ChildList)
                {
                    LDADocumentModification modElement = ele as LDADocumentModification;
                    // Filtering by name keeps Creation out, because it has the same type as the
                    // modification elements.
                    if (modElement != null && modElement.ElementName == ModificationElementName)
                    {
                        list.Add(modElement);
                    }
                }
                return list;
            }
        }

        #endregion
    }
}
