using System;
using System.Collections.Generic;

namespace ElviLia.Model
{
    /// <summary>
    /// Represents the archive information of a device archive
    /// </summary>
    public class LDAArchiveInformation : LDAElement
    {
        /// <summary>
        /// The name of the archive information element
        /// </summary>
        public const string ArchiveInformationElementName = "ArchiveInformation";

        /// <summary>
        /// The name of the creation element of the archive information
        /// </summary>
        public const string CreationElementName = "Creation";

        /// <summary>
        /// The name of the modification element of the archive information
        /// </summary>
        public const String ModificationElementName = "Modification";

        /// <summary>
        /// The name of the archive format attribute
        /// </summary>
        public const string ArchiveFormatAttributeName = "ArchiveFormat";

        /// <summary>
        /// The name of the archive version attribute
        /// </summary>
        public const string ArchiveVersionAttributeName = "ArchiveVersion";

        #region Constructors

        /// <summary>
        /// Constructs a new unnamed Archive information from an existing parent
        /// element
        /// </summary>
        /// <param name="parentLdaElement">the parent element of the document</param>
        public LDAArchiveInformation(LDAElement parentLdaElement)
            : base(parentLdaElement)
        {
            // Only this constructor sets the name to "ArchiveInformation"; the named overload
            // leaves it as the caller gives it.
            this.ElementName = ArchiveInformationElementName;
        }

        /// <summary>
        /// Constructs a new unnamed Archive information from an existing parent
        /// element
        /// </summary>
        /// <param name="parentLdaElement">the parent element of the document</param>
        /// <param name="elementName">name of the element</param>
        public LDAArchiveInformation(LDAElement parentLdaElement, string elementName)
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
            // Creation and Modification children share the LDADocumentModification type, so this
            // single check admits both.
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

            // Both names build an LDADocumentModification and differ only in the element name,
            // which is what Creation and Modifications later filter on.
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
        /// Gets or sets the archive format attribute. The archive format
        /// specifies the version supported by the decoder (code that interprets
        /// the file). ArchiveFormat is the attribute name.
        /// </summary>
        public Version ArchiveFormat
        {
            get
            {
                // An absent attribute reads as null, while present text that is not a valid
                // version string makes the Version constructor throw.
                if (!HasAttribute(ArchiveFormatAttributeName))
                {
                    return null;
                }
                return new Version(GetAttributeValue(ArchiveFormatAttributeName));
            }

            set { SetVersionAttribute(ArchiveFormatAttributeName, value); }
        }

        /// <summary>
        /// Gets or sets the archive version attribute. The archive version
        /// specifies the encoded version.
        /// </summary>
        public Version ArchiveVersion
        {
            get
            {
                if (!HasAttribute(ArchiveVersionAttributeName))
                {
                    return null;
                }
                return new Version(GetAttributeValue(ArchiveVersionAttributeName));
            }

            // Stored in four-part form, as ArchiveFormat.
            set { SetVersionAttribute(ArchiveVersionAttributeName, value); }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the creation element of the archive information element
        /// NULL if none exists
        /// </summary>
        public LDADocumentModification Creation
        {
            // Only the first Creation child is returned, even if more than one is present.
            get { return GetFirstChildWith(CreationElementName) as LDADocumentModification; }
        }

        /// <summary>
        /// Returns the modification elements of the archive information element
        /// </summary>
        public ICollection<LDADocumentModification> Modifications
        {
            get
            {
                List<LDADocumentModification> list = new List<LDADocumentModification>();
                foreach (LDAElement ele in ChildList)
                {
                    LDADocumentModification modElement = ele as LDADocumentModification;
                    // The element name must be checked as well, because Creation children have the
                    // same type and would otherwise be counted as modifications.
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
