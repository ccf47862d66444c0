using System;
using System.Xml;
using System.IO;

namespace DcdDocument
{
    /// <summary>
    /// An instance of this class represents
    /// a DriveCommissioningData element
    /// in a drive commissioning data file.
    /// </summary>
    public class Dcd : Element
    {
        #region == const ===================================================

        /// <summary>
        /// The file extension for a drive commissioning data file.
        /// </summary>
        public const string DcdExtension = ".dcd";

        /// <summary>
        /// The name of the
        /// drive commissioning data element.
        /// </summary>
        public const string ConstDriveCommissioningData = "DriveCommissioningData";

        /// <summary>
        /// The name of the Format attribute in the
        /// drive commissioning data element.
        /// </summary>
        public const string ConstFormat = "Format";

        /// <summary>
        /// The name of the Creation attribute in the
        /// drive commissioning data element.
        /// </summary>
        public const string ConstCreation = "Creation";

        #endregion
        #region == construction ============================================
        /// <summary>
        /// Creates a new object of this class with the
        /// specified file information.
        /// </summary>
        /// <param name="fileInfo">Information about the drive commissioning data file.</param>
        /// <param name="isPreviewOnly">
        /// determines whether the file should be read only partially
        /// </param>
        public Dcd(FileInfo fileInfo, bool isPreviewOnly) :
            base(null)
        {
            // FileInfo is only set here and is read-only afterwards, so a clone keeps the file
            // information given to its own constructor.
            FileInfo = fileInfo;
            // The root element name is fixed here because the base constructor cannot set it for a
            // parentless element.
            _elementName = ConstDriveCommissioningData;
            // Preview mode must be known before Read runs, since the child loops ask the root
            // whether to stop early.
            IsPreviewOnly = isPreviewOnly;
        }

        #endregion
        #region == protected methods =======================================

        /// <summary>
        /// Determines whether the specified type of element is allowed
        /// as a direct child of the current element.
        /// </summary>
        /// <param name="typeOfChild">Type of the child element.</param>
        /// <returns></returns>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            // Only these two types may be created through CreateChild<T>; other names are still
            // accepted while reading, as plain elements.
            return (
                typeOfChild == typeof(Project) ||
                typeOfChild == typeof(DriveSolution));
        }

        #endregion
        #region == internal methods ========================================

        /// <summary>
        /// Creates a copy of this element under the if the
        /// current parent element.
        /// <para>
        /// All children elements will be copied as well.
        /// </para>
        /// </summary>
        /// <param name="parentOfClone"></param>
        /// <returns></returns>
        public override Element CloneTo(Element parentOfClone)
        {
            // The base clone calls the constructor through Activator with the parent as its only
            // argument, so for a Dcd this needs a matching constructor.
            Dcd toReturn = base.CloneTo(parentOfClone) as Dcd;
            if (toReturn == null)
            {
                throw new ApplicationException("Error while creating clone for type "
                    + typeof(Dcd).Name);
            }
            // The base clone copies only names, text, attributes and children, so the preview flag
            // has to be carried over here.
            toReturn.IsPreviewOnly = IsPreviewOnly;

            return toReturn;
        }

        /// <summary>
        /// child factory method
        /// </summary>
        /// <param name="childElementName">element of the child element</param>
        /// <returns>an element</returns>
        internal override Element CreateChild(string childElementName)
        {
            Element toReturn;
            // Names are matched exactly and case-sensitively; an unknown name falls back to a
            // generic element so its content is still kept and written back.
            switch (childElementName)
            {
                case DriveSolution.ConstDriveSolution:
                    toReturn = new DriveSolution(this);
                    break;
                case Project.ConstProject:
                    toReturn = new Project(this);
                    break;
                default:
                    toReturn = base.CreateChild(childElementName);
                    break;
            }

            return toReturn;
        }

        /// <summary>
        /// Reads the data from an XmlReader into the
        /// properties of this element.
        /// <para>
        /// This method reads only the document element without
        /// any children.
        /// </para>
        /// </summary>
        /// <param name="xmlReader">
        /// The XmlReader instance to read from.
        /// </param>
        internal void ReadDocumentElementOnly(XmlReader xmlReader)
        {
            // Only the attributes are consumed and the reader is left inside the start tag, so
            // Format can be read without parsing the rest of the file.
            if (xmlReader.HasAttributes)
            {
                while (xmlReader.MoveToNextAttribute())
                {
                    AddAttribute(xmlReader.Name, xmlReader.Value);
                }
            }
        }

        /// <summary>
        /// Reads the data from an XmlReader into the
        /// properties of this element.
        /// </summary>
        /// <param name="xmlReader">
        /// The XmlReader instance to read from.
        /// </param>
        internal override void Read(XmlReader xmlReader)
        {
            // IsEmptyElement must be read before MoveToNextAttribute moves the reader onto an
            // attribute, where the flag no longer applies.
            bool emptyElement = xmlReader.IsEmptyElement;

            if (xmlReader.HasAttributes)
            {
                while (xmlReader.MoveToNextAttribute())
                {
                    AddAttribute(xmlReader.Name, xmlReader.Value);
                }
            }

            // A self-closing root has no end tag, so reading further would run past the element.
            if (emptyElement)
            {
                return;
            }

            bool endReached = false;
            while (!endReached && xmlReader.Read())
            {
                switch (xmlReader.NodeType)
                {
                    // The child's Read consumes the child up to its own end tag, so the EndElement
                    // seen here belongs to the root.
                    case XmlNodeType.Element:
                        Element child = CreateChild(xmlReader.LocalName);
                        child.Read(xmlReader);
                        break;
                    case XmlNodeType.EndElement:
                        endReached = true;
                        break;
                }

                // In preview mode reading stops as soon as a Project child exists, leaving later
                // siblings such as DriveSolution unread.
                if (IsPreviewOnly && PreviewCompleted)
                {
                    endReached = true;
                }
            }
        }

        /// <summary>
        /// Writes the data of this instance to
        /// the specified XmlWriter instance.
        /// </summary>
        /// <param name="xmlWriter">
        /// The XmlWriter instance to write to.
        /// </param>
        internal override void Write(XmlWriter xmlWriter)
        {
            // Unlike Element.Write this also opens the document, so only the root may start the
            // output; child elements must not call it.
            xmlWriter.WriteStartDocument();
            xmlWriter.WriteStartElement(_elementName);
            if (_attributes != null)
            {
                foreach (string key in AttributeNames)
                {
                    // This attribute name is written with the xsi prefix and the XML Schema
                    // instance namespace so that the schema reference survives a read/write round
                    // trip.
                    if (key.Equals("noNamespaceSchemaLocation"))
                    {
                        xmlWriter.WriteAttributeString("xsi", key, "http://www.w3.org/2001/XMLSchema-instance", GetAttributeValue(key));
                    }
                    else if (key.Contains(":"))
                    {
                        // A prefixed name such as "a:b" is split at the colon and written with a
                        // null namespace, so the writer has to resolve the prefix from
                        // declarations already in scope.
                        var tmp = key.Split(':');
                        xmlWriter.WriteAttributeString(tmp[0], tmp[1], null, GetAttributeValue(key));
                    }
                    else
                    {
                        xmlWriter.WriteAttributeString(key, GetAttributeValue(key));
                    }
                }
            }

            // Both text and CDATA are written when both are set, text first, so a mixed element
            // does not keep its original order.
            if (_text != null)
            {
                xmlWriter.WriteString(_text);
            }

            if (_cdata != null)
            {
                xmlWriter.WriteCData(_cdata);
            }

            if (Children != null)
            {
                foreach (Element child in Children)
                {
                    child.Write(xmlWriter);
                }
            }

            xmlWriter.WriteEndElement();
        }
        #endregion
        #region == public methods ==========================================

        #endregion

        #region == public properties =======================================

        /// <summary>
        /// Retrieves the drive commissioning data file extension for the file filter provider
        /// <see cref="Microsoft.Win32.FileDialog.Filter"/>.
        /// </summary>
        public static string DcdFilter
        {
            get
            {
                // The result has the form "description (*.dcd)|*.dcd", the pair format the file
                // dialog filter expects.
                return Resources.DriveCommissioningDataFile + " (*.dcd)|*.dcd";
            }
        }

        /// <summary>
        /// Retrieves information about the opened drive commissioning data file
        /// represented by this instance.
        /// </summary>
        public FileInfo FileInfo { get; }

        /// <summary>
        /// Determines whether the object only contains parts of
        /// the complete dcd file.
        /// </summary>
        public bool IsPreviewOnly { get; private set; }

        /// <summary>
        /// Returns wheter the DCD file has been reading completely.
        /// <para>This method is only interesting if IsPreviewOnly is set to TRUE.</para>
        /// </summary>
        internal bool PreviewCompleted
        {
            get
            {
                // Preview counts as complete once any Project child has been created, even before
                // that child has finished reading.
                return (Project != null);
            }
        }

        /// <summary>
        /// Retrieves or sets the value of the Format attribute of the
        /// &lt;<see cref="ElementName"/>&gt; element.
        /// </summary>
        public string Format
        {
            get
            {
                return GetAttributeValue(ConstFormat);
            }
            set
            {
                AddAttribute(ConstFormat, value);
            }
        }

        /// <summary>
        /// Retrieves or sets the value of the Creation attribute of the
        /// &lt;<see cref="ElementName"/>&gt; element.
        /// </summary>
        public string Creation
        {
            get
            {
                return GetAttributeValue(ConstCreation);
            }
            set
            {
                AddAttribute(ConstCreation, value);
            }
        }

        /// <summary>
        /// Returns the project element of this dcd.
        /// </summary>
        /// <value>The project.</value>
        public Project Project
        {
            get
            {
                // Returns null when there is no Project child or when the first child with that
                // name is not a Project.
                return (GetFirstChildWith(Project.ConstProject) as Project);
            }
        }

        /// <summary>
        /// Returns the DriveSolution element of this dcd.
        /// </summary>
        public DriveSolution DriveSolution
        {
            get
            {
                // Only the first DriveSolution counts; further ones are kept in the tree but are
                // not reachable through this property.
                return (GetFirstChildWith(DriveSolution.ConstDriveSolution) as DriveSolution);
            }
        }
        #endregion
    }
}
