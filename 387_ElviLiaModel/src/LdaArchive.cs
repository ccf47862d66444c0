using Lanrovel.Engineering.Compression.Zip;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace ElviLia.Model
{
    /// <summary>
    /// Represents the parsed contents of an LDA file
    /// </summary>
    public class LDAArchive : LDADocument
    {
        /// <summary>
        /// The name of the XML element representing an archive
        /// </summary>
        public const string ArchiveElementName = "LdaArchive";

        /// <summary>
        /// The name of the attribute containing the GUID
        /// </summary>
        public const string GuidAttributeName = "Id";

        #region Constructors

        /// <summary>
        /// Constructs a new unnamed archive document
        /// </summary>
        public LDAArchive()
        {
            // Only the parameterless constructor also runs the LDADocument constructor that makes
            // this element its own enclosing document, so an archive built this way is a root.
            ElementName = ArchiveElementName;
        }

        /// <summary>
        /// Constructs a new unnamed archive document from an existing parent
        /// element
        /// </summary>
        /// <param name="parentLdaElement">the parent element of the document</param>
        public LDAArchive(LDAElement parentLdaElement)
            : base(parentLdaElement)
        {
            // The one-argument constructors set the element name themselves, while the named
            // overloads keep whatever name the caller passes.
            ElementName = ArchiveElementName;
        }

        /// <summary>
        /// Constructs a new named archive document from an existing parent
        /// element
        /// </summary>
        /// <param name="parentLdaElement">the parent element of the document</param>
        /// <param name="name">the name of the element</param>
        public LDAArchive(LDAElement parentLdaElement, string name)
            : base(parentLdaElement, name)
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
            // Only archive information and supplement elements may be added as children; any other
            // type is refused by this check.
            if (typeOfChild == typeof(LDAArchiveInformation) ||
                typeOfChild == typeof(LDASupplement))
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

            // Element names are matched exactly and case-sensitively; an unknown name falls
            // through to the base factory, so it is still read but not as a typed child.
            switch (childElementName)
            {
                case LDAArchiveInformation.ArchiveInformationElementName:
                    ele = new LDAArchiveInformation(this);
                    break;
                case LDASupplement.SupplementElementName:
                    ele = new LDASupplement(this);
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
        /// Gets or sets the guid stored in the xml attribute "Id"
        /// </summary>
        public Guid? UniqueIdentifierGuid
        {
            // A missing or empty "Id" attribute reads as null, but a present value that is not a
            // well-formed GUID makes the Guid constructor throw.
            get
            {
                if (!HasAttribute(GuidAttributeName) || string.IsNullOrEmpty(GetAttributeValue(GuidAttributeName)))
                {
                    return null;
                }
                return new Guid(GetAttributeValue(GuidAttributeName));
            }

            // Assigning null writes the empty string from Nullable.ToString, so HasAttribute then
            // reports true and the getter reads the empty value as null.
            set { SetAttribute(GuidAttributeName, value.ToString()); }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the archive information element of the archive
        /// document. This is the first child element named "ArchiveInformation"
        /// of this element. NULL otherwise
        /// </summary>
        public LDAArchiveInformation ArchiveInformation
        {
            // When several ArchiveInformation children exist, only the first is returned; a child
            // of another type that carries the same name gives null through the cast.
            get { return GetFirstChildWith(LDAArchiveInformation.ArchiveInformationElementName) as LDAArchiveInformation; }
        }

        /// <summary>
        /// Returns the supplement elements of the archive document.
        /// </summary>
        public ICollection<LDASupplement> Supplements
        {
            get
            {
                // A new list is built on each call, so adding to or removing from it never changes
                // the document.
                List<LDASupplement> list = new List<LDASupplement>();
                foreach (LDAElement ele in ChildList)
                {
                    LDASupplement supplement = ele as LDASupplement;
                    if (supplement != null)
                    {
                        list.Add(supplement);
                    }
                }

                return list;
            }
        }

        /// <summary>
        /// These are public mutable statics shared by all archives; assigning them changes the
        /// value seen everywhere in the process.
        /// </summary>
        public static Version LdaArchiveSchemaVersion = new Version(1, 0, 0, 0);
        public static Version LdaArchiveFormat = new Version(1, 0, 0, 0);

        #endregion

        #region Public Methods

        /// <summary>
        /// Create a single new supplement in the archive
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="propertyName">Name string as defined in Property.PropertyTag</param>
        /// <param name="propertyValue">Value string as in defined in Property.PropertyTag</param>
        /// <param name="fileArea">Indicate the property file type in archive</param>
        public void CreateSupplement(string fileName, FileArea fileArea, String propertyName, String propertyValue)
        {
            // Each call adds a new supplement even when one already exists for the same path, so
            // calling it twice leaves duplicates.
            LDASupplement supplement = CreateChild<LDASupplement>();

            supplement.SetPath(fileName, fileArea);

            LDAProperty property = supplement.CreateChild<LDAProperty>();
            property.Name = propertyName;
            property.Value = propertyValue;
        }
        /// <summary>
        /// Update one value for specific file's specific property list. 
        /// It will create one new property if there is no this property before
        /// </summary>
        /// <param name="propertyName">Name string as defined in Property.PropertyTag</param>
        /// <param name="propertyValue">Value string as in defined in Property.PropertyTag</param>
        /// <param name="fileName"></param>
        /// <param name="fileArea"></param>
        public void UpdateSupplement(string fileName, FileArea fileArea, String propertyName, String propertyValue)
        {
            // The path is built as folder, backslash, file name, for example a folder "Parameters"
            // and file "a.xml" give "Parameters\a.xml", and it must match what SetPath stores for
            // the lookup to succeed.
            String supplementFullPath = string.Format(CultureInfo.InvariantCulture, "{0}\\{1}", LDAPreview.GetFolderName(fileArea), fileName);

            foreach (LDASupplement supplement in this.Supplements)
            {
                // Paths compare ordinally and ignore case, but property names below compare with
                // exact case.
                if (supplement.Path.Equals(supplementFullPath, StringComparison.OrdinalIgnoreCase))
                {
                    foreach (LDAProperty property in supplement.Properties)
                    {
                        if (property.Name == propertyName)
                        {
                            // Only the first matching property in the first matching supplement is
                            // changed; any later duplicates keep their old values.
                            property.Value = propertyValue;
                            return;
                        }
                    }
                }
            }

            // If can't find, create new one
            this.CreateSupplement(fileName, fileArea, propertyName, propertyValue);
        }

        /// <summary>
        /// Read one value from specific file's specific property list. 
        /// </summary>
        /// <param name="propertyName">Name string as defined in Property.PropertyTag</param>
        /// <param name="fileName"></param>
        /// <param name="fileArea"></param>
        public String GetSupplement(string fileName, FileArea fileArea, String propertyName)
        {
            // Built the same way as in UpdateSupplement, so both methods resolve the same
            // supplement for the same file and area.
            String supplementFullPath = string.Format(CultureInfo.InvariantCulture, "{0}\\{1}", LDAPreview.GetFolderName(fileArea), fileName);

            foreach (LDASupplement supplement in this.Supplements)
            {
                if (supplement.Path.Equals(supplementFullPath, StringComparison.OrdinalIgnoreCase))
                {
                    foreach (LDAProperty property in supplement.Properties)
                    {
                        if (property.Name == propertyName)
                        {
                            // The first match wins, so after duplicates from CreateSupplement the
                            // earliest value is returned.
                            return property.Value;
                        }
                    }
                }
            }

            // If can't find, return null
            return null;
        }

        #endregion
    }
}
