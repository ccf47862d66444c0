using System;
using System.Globalization;
using System.IO;

namespace ElviLia.Model
{
    /// <summary>
    /// Representiation of LDA XML document format
    /// </summary>
    public class LDAXml : LDADocument
    {
        #region constants

        /// <summary>
        /// Element name of the root element
        /// </summary>
        public const string DocumentElementName = "LdaXml";

        /// <summary>
        /// LDA XML Schema version
        /// <para>Version: 1.0.0.0</para>
        /// </summary>
        public static System.Version LdaXmlSchemaVersion = new System.Version(1, 0, 0, 0);


        /// <summary>
        /// LDA XML format version
        /// <para>Version: 1.0.0.0</para>
        /// </summary>
        public static System.Version LdaXmlFormat = new System.Version(1, 0, 0, 0);
        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new ElviLia XML document
        /// </summary>
        public LDAXml()
        {
            // The parameterless base constructor does not name the element, so the root gets the
            // name 'LdaXml' here.
            ElementName = DocumentElementName;
        }

        /// <summary>
        /// Initializes a new ElviLia XML document
        /// </summary>
        /// <param name="parentLdaElement">the parent element</param>
        internal LDAXml(LDAElement parentLdaElement)
            : base(parentLdaElement)
        {
            ElementName = DocumentElementName;
        }

        /// <summary>
        /// Initializes a new ElviLia XML document
        /// </summary>
        /// <param name="parentLdaElement">the parent element</param>
        /// <param name="name">the name</param>
        internal LDAXml(LDAElement parentLdaElement, string name)
            : base(parentLdaElement, name)
        {
        }
        #endregion

        #region overwritten methods
        /// <summary>
        /// Method is used to determine what types of child elements are allowed by this element
        /// </summary>
        /// <param name="typeOfChild">the type of the child to be determined</param>
        /// <returns>true when child is allowed, false otherwise</returns>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            // LdaXml document can contain all four elements
            if (typeOfChild == typeof(LDADocumentInformation)
                || typeOfChild == typeof(LDADescription)
                || typeOfChild == typeof (LDAParameterValues)
                || typeOfChild == typeof (LDATooling))
            {
                return true;
            }

            return false;
        }

        internal override LDAElement CreateChild(string childElementName)
        {
            LDAElement newLdaElement;

            // determine element name
            switch (childElementName)
            {
                case "DocumentInformation":
                    // create new LDADocumentInformation element
                    newLdaElement = new LDADocumentInformation(this);
                    break;

                case "Description":
                    // create new LDADescription element
                    newLdaElement = new LDADescription(this);
                    break;

                case "ParameterValues":
                    // create new LDAParameterValues element
                    newLdaElement = new LDAParameterValues(this);
                    break;

                // Uses the same constant as the Tooling getter, so creation and lookup cannot
                // drift apart.
                case LDATooling.ToolingElementName:
                    // create new LDATooling element
                    newLdaElement = new LDATooling(this);
                    break;

                default:
                    // create 'util' generic element
                    newLdaElement = base.CreateChild(childElementName);
                    break;
            }

            return newLdaElement;
        }
        #endregion

        #region elements

        /// <summary>
        /// Gets the document information element
        /// </summary>
        public LDADocumentInformation DocumentInformation
        {
            get
            {
                // Returns null when the child is absent or when the first child with that name has
                // another type.
                return GetFirstChildWith("DocumentInformation") as LDADocumentInformation;
            }
        }

        /// <summary>
        /// Gets the description element
        /// </summary>
        public LDADescription Description
        {
            get
            {
                return GetFirstChildWith("Description") as LDADescription;
            }
        }

        /// <summary>
        /// Gets the parameters element
        /// </summary>
        public LDAParameterValues ParameterValues
        {
            get
            {
                return GetFirstChildWith("ParameterValues") as LDAParameterValues;
            }
        }

        /// <summary>
        /// Gets the tooling element
        /// </summary>
        public LDATooling Tooling
        {
            get
            {
                return GetFirstChildWith(LDATooling.ToolingElementName) as LDATooling;
            }
        }
        #endregion

        #region static methods
        /// <summary>
        /// Creates a new LdaXML document with the current schema version
        /// </summary>
        /// <returns>the new LdaXML document</returns>
        public static LDAXml Create()
        {
            // The schema version is set before any child is added, so a new document always
            // carries the current LdaXmlSchemaVersion.
            LDAXml newLdaXml = new LDAXml
                               {
                                   SchemaVersion = LdaXmlSchemaVersion
                               };

            // Document information must exist before the creation record, because the record is
            // created as its child.
            LDADocumentInformation documentInformation = newLdaXml.CreateChild<LDADocumentInformation>();
            // The document's own version starts at 1.0.0.0. It is kept separate from
            // DocumentFormat, which follows the shared LdaXmlFormat field.
            documentInformation.DocumentVersion = new Version(1, 0, 0, 0);
            documentInformation.DocumentFormat = LdaXmlFormat;

            LDADocumentModification creation = documentInformation.CreateChild<LDADocumentModification>("Creation");
            // The sortable pattern (yyyy-MM-ddTHH:mm:ss) with the invariant culture gives a
            // culture-independent timestamp. It is local time with no zone offset.
            creation.DateTime = DateTime.Now.ToString(CultureInfo.InvariantCulture.DateTimeFormat.SortableDateTimePattern);
            // The author is the account name of the process user at the time of creation.
            creation.Author = System.Environment.UserName;

            // Only DocumentInformation exists at this point. The Description, ParameterValues and
            // Tooling getters return null until those children are created.
            return newLdaXml;
        }

        /// <summary>
        /// Opens an existing LDA XML document.
        /// </summary>
        /// <param name="ldaXmlFile">the LDA XML document to be read</param>
        /// <returns>the LDA XML document</returns>
        public static LDAXml Open(FileInfo ldaXmlFile)
        {
            if (ldaXmlFile == null)
            {
                throw new ArgumentNullException("ldaXmlFile");
            }

            // A missing file is reported here as FileNotFoundException, before any reader is
            // created.
            if (!ldaXmlFile.Exists)
            {
                throw new FileNotFoundException("LDAXml file does not exist", ldaXmlFile.Name);
            }

            LDADocumentReader reader = new LDADocumentReader();
            // The type argument makes the reader return the result as an LDAXml.
            return reader.Read<LDAXml>(ldaXmlFile);
        }
        #endregion

        #region public methods

        /// <summary>
        /// Saves the LDA XML document to a given file
        /// </summary>
        /// <param name="ldaXmlFile">the name of the LDA XML file to be stored</param>
        public void Save(FileInfo ldaXmlFile)
        {
            // Only null is rejected. The file does not need to exist beforehand, since it is the
            // target of the write.
            if (ldaXmlFile == null)
            {
                throw new ArgumentNullException("ldaXmlFile");
            }

            LDADocumentWriter writer = new LDADocumentWriter();
            writer.Write(this, ldaXmlFile);
        }
        #endregion
    }
}
