using System;

namespace Iodd
{
    /// <summary>
    /// Representation of process data item.
    /// </summary>
    public class ProcessDataItemT : ElementT
    {
        /// <summary>
        /// Constant value that represents the XML root element
        /// e.g.&lt;ProcessDataItem>
        /// </summary>
        public const string ConstProcessDataItem = "ProcessDataItem";

        /// <summary>
        /// Constant value that represents the XML element
        /// e.g.&lt; bitLength >
        /// </summary>
        public const string ConstBitLength = "bitLength";

        /// <summary>
        /// Constant for id as string
        /// </summary>
        public const string ConstId = "id";


        /// <summary>
        /// Constant for Name element in next gen Iodd files
        /// </summary>
        public const string ConstName = "Name";

        /// <summary>
        /// Create a child of type ProcessDataItemT.
        /// </summary>
        /// <param name="typeOfChild">Type of element to be created.</param>
        /// <returns>True if allowed. Otherwise false.</returns>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            // TextRefT must be allowed because Name children are created as TextRefT.
            if (typeOfChild == typeof(DatatypeT) ||
                typeOfChild == typeof(DatatypeRefT) ||
                typeOfChild == typeof(TextRefT))
                return true;

            return false;
        }

        /// <summary>
        /// Constructor to create an instance of ProcessDataItemT.
        /// </summary>
        /// <param name="parentElement">Parent element in XML.</param>
        public ProcessDataItemT(ElementT parentElement) : base(parentElement)
        {
        }

        /// <summary>
        /// Constructor to create an instance of ProcessDataItemT.
        /// </summary>
        /// <param name="parentElement">Parent element in XML.</param>
        /// <param name="elementName">Name of XML element.</param>
        public ProcessDataItemT(ElementT parentElement, string elementName) : base(parentElement, elementName)
        {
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
                case DatatypeT.ConstDatatype:
                    child = new DatatypeT(this);
                    break;

                case DatatypeRefT.ConstDatatypeRef:
                    child = new DatatypeRefT(this);
                    break;

                // Name is stored as a text reference under the "Name" element name.
                case ProcessDataItemT.ConstName:
                    child = new TextRefT(this, ConstName);
                    break;

                default:
                    child = base.CreateChild(childElementName);
                    break;
            }

            return child;
        }

        /// <summary>
        /// Name of the XML element.
        /// </summary>
        public override string ElementName
        {
            get
            {
                if (_elementName != null) return _elementName;

                return ConstProcessDataItem;
            }
        }

        /// <summary>
        /// This attribute shall be set to an integer number, which represents the size of the ProcessData.
        /// E.g. bitLength="8"
        /// </summary>
        public ushort BitLength
        {
            get
            {
                string value = GetAttributeValue(ConstBitLength);
                // A missing bitLength reads as 0.
                if (value == null)
                    return 0;

                // Parses with the current culture; values above 65535 or non-numeric text throw.
                return ushort.Parse(value);
            }

            set { AddAttribute(ConstBitLength, value.ToString()); }
        }

        /// <summary>
        /// Unique identifier for external references
        /// </summary>
        public string Id
        {
            get
            {
                return GetAttributeValue(ConstId);
            }

            set { AddAttribute(ConstId, value); }
        }

        /// <summary>
        /// Reference to datatype of element
        /// </summary>
        public DatatypeT Datatype => GetFirstChildWith(DatatypeT.ConstDatatype) as DatatypeT;

        /// <summary>
        /// Reference to datatype of element
        /// </summary>
        public DatatypeRefT DatatypeRef => GetFirstChildWith(DatatypeRefT.ConstDatatypeRef) as DatatypeRefT;

        /// <summary>
        ///  Refers to the unique name of Process data element
        ///  e.g. "30151-PdInData"
        /// </summary>
        public TextRefT Name => GetFirstChildWith(ConstName) as TextRefT;
    }
}
