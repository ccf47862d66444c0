/*
 * Describes the data type of a code value through its Value attribute, which names the type, and
 * an optional ByteLength attribute, and turns these into a size in bytes. GetByteLength prefers an
 * explicit ByteLength and otherwise derives the size from the type name.
 */
namespace DorsaVo
{
    public class LXDDataType : LXDElement
    {
        public const string LXD_DATATYPE     = "DataType";
        public const string LXD_VALUE        = "Value";
        public const string LXD_BYTELENGTH   = "ByteLength";

        public const string LXD_BITFIELD_16  = "BITFIELD_16";
        public const string LXD_BITFIELD_32  = "BITFIELD_32";
        public const string LXD_BITFIELD_8   = "BITFIELD_8";
        public const string LXD_INTEGER_16   = "INTEGER_16";
        public const string LXD_INTEGER_32   = "INTEGER_32";
        public const string LXD_INTEGER_8    = "INTEGER_8";
        public const string LXD_UNSIGNED_16  = "UNSIGNED_16";
        public const string LXD_UNSIGNED_32  = "UNSIGNED_32";
        public const string LXD_UNSIGNED_8   = "UNSIGNED_8";
        public const string LXD_VISIBLE_STRING = "VISIBLE_STRING";
        public const string LXD_OCTET_STRING = "OCTET_STRING";
        public const string LXD_UNSIGNED_64 = "UNSIGNED_64";
        public const string LXD_DATE = "DATE";
        public const string LXD_FLOAT_32 = "FLOAT_32";
        public const string LXD_BOOLEAN = "BOOLEAN";
        public const string LXD_INTEGER_64 = "INTEGER_64";
        public const string LXD_FLOAT_64 = "FLOAT_64";
        public const string LXD_BITFIELD_64 = "BITFIELD_64";

        public LXDDataType(LXDElement parentLXDElement)
        : base(parentLXDElement)
        {
            _elementName = LXD_DATATYPE;
        }

        /// <summary>
        /// An explicit ByteLength always wins and is parsed with int.Parse, so non-numeric text
        /// throws FormatException. Otherwise the size follows the name: 8, 16, 32 and 64 bit kinds
        /// give 1, 2, 4 and 8, and DATE gives 8. For example, Value UNSIGNED_16 without ByteLength
        /// yields 2, while VISIBLE_STRING with ByteLength 12 yields 12.
        /// </summary>
        public int GetByteLength()
        {
            if (ByteLength != null)
                return int.Parse(ByteLength);

            switch (Value) {
                case LXD_BITFIELD_8:
                case LXD_UNSIGNED_8:
				case LXD_INTEGER_8:
                    return 1;

                case LXD_INTEGER_16:
                case LXD_BITFIELD_16:
				case LXD_UNSIGNED_16:
                    return 2;

                case LXD_FLOAT_32:
                case LXD_INTEGER_32:
                case LXD_BITFIELD_32:
				case LXD_UNSIGNED_32:
                    return 4;

                case LXD_FLOAT_64:
                case LXD_INTEGER_64:
                case LXD_BITFIELD_64:
                case LXD_UNSIGNED_64:
                    return 8;

                case LXD_DATE:
                    return 8;

                // String types have no fixed width, so without a ByteLength they throw
                // InvalidDataException rather than guessing a size.
                case LXD_VISIBLE_STRING:
                case LXD_OCTET_STRING:
                    throw new System.IO.InvalidDataException("Unspecified ByteLength: " + Value);

                // A missing Value also lands here, because a null string in a switch matches no
                // case label.
                default:
                    throw new System.IO.InvalidDataException("Unknown DataType: " + Value);
            } // switch (Value)
        } // GetByteLength

        /// <summary>
        /// Returns the raw attribute text, which is null when the attribute is absent;
        /// GetByteLength switches on this exact, case-sensitive text.
        /// </summary>
        public string Value
        { get { return _attributes[LXD_VALUE];  }
          set { if (_attributes[LXD_VALUE] == null)
                    _attributes.Add(LXD_VALUE, value);
                else
                    _attributes[LXD_VALUE] = value;
        } } // Value

        public string ByteLength
        { get { return _attributes[LXD_BYTELENGTH];  }
          set { if (_attributes[LXD_BYTELENGTH] == null)
                    _attributes.Add(LXD_BYTELENGTH, value);
                else
                    _attributes[LXD_BYTELENGTH] = value;
        } } // ByteLength
    } // class LXDDataType
} // namespace DorsaVo
