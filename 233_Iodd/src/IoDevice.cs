using System;
using System.Diagnostics;
using System.Globalization;
using System.Xml;

namespace Iodd
{
    /// <summary>
    /// An IoDevice is the root element of an IODD file. It represents a whole device.
    /// 
    /// It consists of 
    /// 
    /// DocumentInfo     1
    /// ProfileHeader    1
    /// ProfileBody      1
    /// 
    /// CommNetworkProfile 1  Only if the device supports Comm or Profile communication.
    /// ExternalTextCollection 0..1  Not used in CS1a
    /// Stamp                0..1  Not used in CS1a
    /// 
    /// </summary>
    public class IoDevice : RootElementBase
    {
        #region Constants

        /// <summary>
        /// Constant value that represents the XML element for IODevice
        /// e.g. &lt;IODevice>
        /// </summary>
        public const string ConstIoDevice = "IODevice";

        #endregion

        #region Members

        internal bool PreviewCompleted = false;

        #endregion


        #region Public properties

        /// <summary>
        /// True if preview only was processed. Otherwise false.
        /// </summary>
        public bool IsPreviewOnly { get; private set; } = false;

        /// <summary>
        /// The device's ProfileHeader element
        /// </summary>
        public ProfileHeaderT ProfileHeader => GetFirstChildWith(ProfileHeaderT.ConstProfileHeader) as ProfileHeaderT;

        /// <summary>
        /// The device's ProfileBody element. Contains device information.
        /// </summary>
        public ProfileBodyT ProfileBody => GetFirstChildWith(ProfileBodyT.ConstProfileBody) as ProfileBodyT;

        /// <summary>
        /// The device's CommNetworkProfile element. Contains device communication parameters.
        /// </summary>
        public CommNetworkProfileT CommNetworkProfile => GetFirstChildWith(CommNetworkProfileT.ConstCommNetworkProfile) as CommNetworkProfileT;

        #endregion

        #region Methods

        /// <summary>
        /// Create a child of type IoDevice.
        /// </summary>
        /// <param name="typeOfChild">Type of element to be created.</param>
        /// <returns>True if allowed. Otherwise false.</returns>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            if (typeOfChild == typeof(DocumentInfoT) ||  // Accept DocumentInfoT
                typeOfChild == typeof(ProfileHeaderT) || // Accept ProfileHeaderT
                typeOfChild == typeof(ProfileBodyT) || // Accept ProfileBodyT
                typeOfChild == typeof(CommNetworkProfileT) || // Accept CommNetworkProfileT
                typeOfChild == typeof(ExternalTextCollectionT) || // Accept ExternalTextCollectionT
                typeOfChild == typeof(StampT) // Accept StampT
                )
                return true;

            return false;
        }

        /// <summary>
        /// Constructor to initialize an instance of IoDevice.
        /// At the moment it will be an unnamed root element
        /// of a file.
        /// </summary>
        public IoDevice() : base()
        {
            _elementName = ConstIoDevice;
            IsPreviewOnly = false;
            PreviewCompleted = false;
        }

        /// <summary>
        /// Method to create a clone of the current instance. The reference
        /// to the new parent element will be set to the new instance.
        /// </summary>
        /// <param name="parentOfClone">Reference too parent element of the cloned element.</param>
        /// <returns>Clone of the current instance</returns>
        public override ElementT CloneTo(ElementT parentOfClone)
        {
            var clone = base.CloneTo(parentOfClone) as IoDevice;
            if (clone == null)
                throw new ApplicationException("Error while creating clone for type IoDevice");

            clone.IsPreviewOnly = IsPreviewOnly;
            clone.PreviewCompleted = PreviewCompleted;
            return clone;
        }

        /// <summary>
        /// Create an instance of child depending on
        /// name.
        /// </summary>
        /// <param name="childElementName"> Name of child to be created.</param>
        /// <returns>Instance of new element type.</returns>
        internal override ElementT CreateChild(string childElementName)
        {
            ElementT child;
            switch (childElementName)
            {
                case DocumentInfoT.ConstDocumentInfo:
                    child = new DocumentInfoT(this);
                    break;

                case ProfileHeaderT.ConstProfileHeader:
                    child = new ProfileHeaderT(this);
                    break;

                case ProfileBodyT.ConstProfileBody:
                    child = new ProfileBodyT(this);
                    break;

                case CommNetworkProfileT.ConstCommNetworkProfile:
                    child = new CommNetworkProfileT(this);
                    break;

                case ExternalTextCollectionT.ConstExternalTextCollection:
                    child = new ExternalTextCollectionT(this);
                    break;

                case StampT.ConstStamp:
                    child = new StampT(this);
                    break;

                default:
                    child = base.CreateChild(childElementName);
                    break;
            }

            return child;
        }

#if _LOG
		[DebuggerStepThrough()]
#endif
        /// <summary>
        /// Read an element from XML pointed by reader.
        /// </summary>
        /// <param name="xmlReader">XML reader pointing to IoDevice element.</param>
        internal override void Read(XmlReader xmlReader)
        {
            bool isEmpty = xmlReader.IsEmptyElement;
            if (xmlReader.HasAttributes)
            {
                while (xmlReader.MoveToNextAttribute())
                {
                    AddAttribute(xmlReader.Name, xmlReader.Value);

                } // while  

            } // if xmlReader.HasAttributes

            // The element may be empty e.g.  <Extension/>
            if (isEmpty)
            { return; }

            // Start reading the elements child from XML.
            bool endOfElementReached = false;
            while (!endOfElementReached && xmlReader.Read())
            {
                switch (xmlReader.NodeType)
                {
                    case XmlNodeType.Element:
                        {
                            var childType = xmlReader.Name;
                            var child = CreateChild(xmlReader.LocalName);
                            child.Read(xmlReader);
                            break;
                        }

                    case XmlNodeType.EndElement:
                        {
                            endOfElementReached = true;
                            break;
                        }
                }

                // Abort if preview reading completed.
                if (IsPreviewOnly && PreviewCompleted)
                {
                    endOfElementReached = true;
                }
            } // while
        } // Read

#if _LOG
		[DebuggerStepThrough()]
#endif
        /// <summary>
        /// Reads only the first four element children of the IODEvice root node.
        /// </summary>
        /// <param name="xmlReader">XML reader.</param>
        internal void ReadPreview(XmlReader xmlReader)
        {
            IsPreviewOnly = true;
            PreviewCompleted = false;
            Read(xmlReader);
        }

        /// <summary>
        /// Write the element to xml.
        /// </summary>
        /// <param name="xmlWriter">XML writer.</param>
        /// <param name="culture">Culture used for writing full base doubles ans float values.</param>
        internal override void Write(XmlWriter xmlWriter, CultureInfo culture)
        {
            xmlWriter.WriteStartDocument();

            xmlWriter.WriteStartElement(_elementName);

            foreach (string name in AttributeNames)
            {
                int colon = name.IndexOf(':');
                string prefix = colon > 0 ? name.Substring(0, colon) : null;
                string localName = colon > 0 ? name.Substring(colon + 1) : name;
                if (name.Equals("noNamespaceSchemaLocation") || prefix == "xsi")
                    xmlWriter.WriteAttributeString("xsi", localName, "http://www.w3.org/2001/XMLSchema-instance", GetAttributeValue(name));
                else if (prefix == "xmlns")
                    xmlWriter.WriteAttributeString("xmlns", localName, "http://www.w3.org/2000/xmlns/", GetAttributeValue(name));
                else
                    xmlWriter.WriteAttributeString(name, GetAttributeValue(name));
            }

            if (_text != null)
                xmlWriter.WriteString(_text);

            if (_cdata != null)
                xmlWriter.WriteCData(_cdata);

            if (Children != null)
            {
                foreach (var child in Children)
                    child.Write(xmlWriter, culture);
            }

            xmlWriter.WriteEndElement();
        }

        #endregion
    }
}
