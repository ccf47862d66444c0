/*
 * Represents the ParameterType element, whose Value attribute names the kind of parameter. The Is
 * properties test that attribute against the known kind names, and Display and DisplayAttribute
 * are further plain string attributes.
 */
namespace DorsaVo
{
    public class LXDParameterType : LXDElement
    {
        public const string LXD_PARAMETERTYPE    = "ParameterType";

        /// <summary>
        /// These are possible texts of the Value attribute. The comparisons below are exact and
        /// case-sensitive, so String matches but string does not.
        /// </summary>
        public const string LXD_ALLOWEDVALUELIST = "AllowedValueList";
        public const string LXD_ARRAY            = "Array";
        public const string LXD_BITFIELD         = "BitField";
        public const string LXD_DATE             = "Date";
        public const string LXD_LINEARVALUE      = "LinearValue";
        public const string LXD_RAW              = "Raw";
        public const string LXD_RID              = "RID";
        public const string LXD_STRING           = "String";
        public const string LXD_VALUE            = "Value";
        public const string LXD_PASSWORD         = "Password";
        public const string LXD_DISPLAY          = "Display";
        public const string LXD_DATETIMERELATIVE = "DateTimeRelative";
        public const string LXD_DISPLAYATTRIBUTE = "DisplayAttribute";
        public const string LXD_IPV4Address      = "IPv4Address";


        public LXDParameterType(LXDElement parentLXDElement)
        : base(parentLXDElement)
        {
            _elementName = LXD_PARAMETERTYPE;
        }

        /// <summary>
        /// With the constant on the left of ==, a missing Value attribute, which reads as null,
        /// simply gives false instead of throwing.
        /// </summary>
        public bool IsAllowedValueList
        { get {
                    return (LXD_ALLOWEDVALUELIST == _attributes[LXD_VALUE]);
                }
        } // IsAllowedValueList

        public bool IsBitField
        { get { return (LXD_BITFIELD == _attributes[LXD_VALUE]); }
        } // IsBitField

        public bool IsLinearValue
        { get { return (LXD_LINEARVALUE == _attributes[LXD_VALUE]); }
        } // IsLinearValue

        public bool IsString
        { get { return (LXD_STRING == _attributes[LXD_VALUE]); }
        } // IsString

        public bool IsArray
        { get { return (LXD_ARRAY == _attributes[LXD_VALUE]); }
        } // IsArray

        public bool IsDate
        { get { return (LXD_DATE == _attributes[LXD_VALUE]); }
        } // IsDate

        public bool IsRaw
        { get { return (LXD_RAW == _attributes[LXD_VALUE]); }
        } // IsRaw

        /// <summary>
        /// Each Is property reads this attribute on demand, so changing Value changes all of them
        /// at once. For example, setting BitField makes IsBitField true and IsLinearValue false.
        /// </summary>
        public string Value
        { get { return _attributes[LXD_VALUE];  }
          set { if (_attributes[LXD_VALUE] == null)
                    _attributes.Add(LXD_VALUE, value);
                else
                    _attributes[LXD_VALUE] = value;
        } } // Value

        public string Display
        { get { return _attributes[LXD_DISPLAY]; }
          set { if (_attributes[LXD_DISPLAY] == null)
                    _attributes.Add(LXD_DISPLAY, value);
                else
                    _attributes[LXD_DISPLAY] = value;
        } } // Display

        public string DisplayAttribute
        { get { return _attributes[LXD_DISPLAYATTRIBUTE]; }
          set { if (_attributes[LXD_DISPLAYATTRIBUTE] == null)
                    _attributes.Add(LXD_DISPLAYATTRIBUTE, value);
                else
                    _attributes[LXD_DISPLAYATTRIBUTE] = value;
        } } // DisplayAttribute

        public bool IsIPv4Address
        { get { return (LXD_IPV4Address == _attributes[LXD_VALUE]); }
        } // IsIPv4Address

    } // class LXDParameterType
} // namespace DorsaVo
