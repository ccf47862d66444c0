using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    [ReleasedClass]
    public static class Pragmas
    {
        // ieccodeconversion_replacesizeofbybytesize_on
        // ieccodeconversion_replacesizeofbybytesize_off
        // ieccodeconversion_enabletimeoperator
        // ieccodeconversion_disabletimeoperator
        // ieccodeconversion_useobjecttype: use the object type prefix construct (instead of unknonw/identifier generation)
        // ieccodeconversion_only_reference: generate library reference only, include path information

        public const string REPLACE_SIZEOF_BY_BYTE_SIZE_ON = "ieccodeconversion_replacesizeofbybytesize_on";
        /// <summary>
        /// Ends the range in which SIZEOF is replaced by the byte size.
        /// </summary>
        public const string REPLACE_SIZEOF_BY_BYTE_SIZE_OFF = "ieccodeconversion_replacesizeofbybytesize_off";
        /// <summary>
        /// Switches operator handling for TIME values on, and DISABLE_TIME_OPERATOR switches it off
        /// again.
        /// </summary>
        public const string ENABLE_TIME_OPERATOR = "ieccodeconversion_enabletimeoperator";
        public const string DISABLE_TIME_OPERATOR = "ieccodeconversion_disabletimeoperator";
        /// <summary>
        /// Uses the object type prefix construct instead of producing an identifier for an unknown
        /// type.
        /// </summary>
        public const string USE_OBJECT_TYPE_PREFIX = "ieccodeconversion_useobjecttype";
        /// <summary>
        /// Generates only the library reference together with its path information.
        /// </summary>
        public const string ONLY_REFERENCE = "ieccodeconversion_only_reference";
    }
}
