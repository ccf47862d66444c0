/*
 * Represents a datatype definition. Its id, schema type, bit length, fixed length, count, encoding
 * and subindex flag are attributes. Its children are single values, value ranges, record items, a
 * nested simple datatype and a datatype reference. CreateChild turns each child element name into
 * its class, and the getters find those children again by name or by class. Numeric attributes are
 * parsed on every read and default to 0 when absent, so text outside the target type's range
 * throws on read.
 */
namespace Iodd
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    public class DatatypeT : ElementT
    {
        public const string ConstDatatype = "Datatype";
        public const string ConstId = "id";
        public const string ConstXsiType = "xsi:type";
        public const string ConstBitLength = "bitLength";
        public const string ConstFixedLength = "fixedLength";
        public const string ConstEncoding = "encoding";
        public const string ConstCount = "count";
        public const string ConstSimpleDatatype = "SimpleDatatype";

        public const string ConstSubindexAccessSupported = "subindexAccessSupported";
        public const string ConstDatatypeRef = "DatatypeRef";

        public const string ConstBooleanT = "BooleanT";
        public const string ConstUIntegerT = "UIntegerT";
        public const string ConstIntegerT = "IntegerT";
        public const string ConstFloat32T = "Float32T";
        public const string ConstStringT = "StringT";
        public const string ConstOctetStringT = "OctetStringT";
        public const string ConstTimeT = "TimeT";
        public const string ConstTimeSpanT = "TimeSpanT";
        public const string ConstArrayT = "ArrayT";
        public const string ConstRecordT = "RecordT";
        public const string ConstProcessDataInUnionT = "ProcessDataInUnionT";
        public const string ConstProcessDataOutUnionT = "ProcessDataOutUnionT";

        /// <summary>
        /// Accepts DatatypeT, used for the nested SimpleDatatype, plus DatatypeRefT, SingleValueT,
        /// ValueRangeT, RecordItemT and TextRefT.
        /// </summary>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            if (
                (typeOfChild == typeof(DatatypeT)) ||
                (typeOfChild == typeof(DatatypeRefT)) ||
                (typeOfChild == typeof(SingleValueT)) ||
                (typeOfChild == typeof(ValueRangeT)) ||
                (typeOfChild == typeof(RecordItemT)) ||
                (typeOfChild == typeof(TextRefT))
                )
            {
                return true;
            }
            return false;
        }

        public DatatypeT(ElementT parentElement) : base(parentElement) { }
        public DatatypeT(ElementT parentElement, string elementName) : base(parentElement, elementName) { }

        /// <summary>
        /// A SimpleDatatype child is built as another DatatypeT whose element name is
        /// SimpleDatatype, so datatype definitions can nest; the SimpleDatatype getter finds it
        /// under that name. Names not listed go to the base class.
        /// </summary>
        internal override ElementT CreateChild(string childElementName)
        {
            switch (childElementName)
            {
                case "SingleValue":
                    return new SingleValueT(this);
                case "ValueRange":
                    return new ValueRangeT(this);
                case DatatypeT.ConstSimpleDatatype:
                    return new DatatypeT(this, DatatypeT.ConstSimpleDatatype);
                case DatatypeT.ConstDatatypeRef:
                    return new DatatypeRefT(this);
                case "RecordItem":
                    return new RecordItemT(this);

                default:
                    return base.CreateChild(childElementName);
            }
        }

        #region Properties
        /// <summary>
        /// Falls back to Datatype when the instance holds no element name.
        /// </summary>
        public override string ElementName
        {
            get
            {
                return (_elementName ?? ConstDatatype);
            }
        }

        public string Id
        {
            get { return this.GetAttributeValue(ConstId); }
            set { this.AddAttribute(ConstId, value); }
        }

        /// <summary>
        /// Stored under the full key xsi:type, prefix included.
        /// </summary>
        public string XsiType
        {
            get { return this.GetAttributeValue(ConstXsiType); }
            set { this.AddAttribute(ConstXsiType, value); }
        }

        /// <summary>
        /// A missing attribute reads as 0. Text must be a decimal from 0 to 65535, so "70000"
        /// throws OverflowException.
        /// </summary>
        public ushort BitLength
        {
            get { var value = GetAttributeValue(ConstBitLength); return (value != null) ? ushort.Parse(value) : (ushort)0; }
            set { AddAttribute(ConstBitLength, value.ToString()); }
        }

        /// <summary>
        /// A missing attribute reads as 0. Present text parses as a byte, so values above 255 throw
        /// OverflowException; Count below follows the same rule.
        /// </summary>
        public Byte FixedLength
        {
            get { var value = GetAttributeValue(ConstFixedLength); return (value != null) ? Byte.Parse(value) : (Byte)0; }
            set { AddAttribute(ConstFixedLength, value.ToString()); }
        }

        public Byte Count
        {
            get { var value = GetAttributeValue(ConstCount); return (value != null) ? Byte.Parse(value) : (Byte)0; }
            set { AddAttribute(ConstCount, value.ToString()); }
        }

        /// <summary>
        /// A missing attribute reads as false here, whereas
        /// AbstractVariableT.SubIndexAccessSupported reads it as true; both use the same attribute
        /// name.
        /// </summary>
        public bool SubIndexAccessSupported
        {
            get
            {
                var value = GetAttributeValue(ConstSubindexAccessSupported);
                return ((value != null) && Boolean.Parse(value));
            }
            set { AddAttribute(ConstSubindexAccessSupported, value ? "true" : "false"); }
        }

        public String Encoding
        {
            get { return this.GetAttributeValue(ConstEncoding); }
            set { this.AddAttribute(ConstEncoding, value); }
        }

        /// <summary>
        /// Enumerates the SingleValueT children; ValueRangeItems and RecordItemItems do the same
        /// for their classes.
        /// </summary>
        public IEnumerable<SingleValueT> SingleValueItems
        {
            get { return this.GetChildren<SingleValueT>(); }
        }

        public IEnumerable<ValueRangeT> ValueRangeItems
        {
            get { return this.GetChildren<ValueRangeT>(); }
        }

        public IEnumerable<RecordItemT> RecordItemItems
        {
            get { return this.GetChildren<RecordItemT>(); }
        }

        #endregion

        /// <summary>
        /// The nested datatype created for a SimpleDatatype element, or null when absent.
        /// </summary>
        public DatatypeT SimpleDatatype
        {
            get { return this.GetFirstChildWith(DatatypeT.ConstSimpleDatatype) as DatatypeT; }
        }

        public DatatypeRefT DatatypeRef
        {
            get { return this.GetFirstChildWith(DatatypeT.ConstDatatypeRef) as DatatypeRefT; }
        }
    }
}
