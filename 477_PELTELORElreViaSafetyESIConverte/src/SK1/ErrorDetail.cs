/*
 * Declares uint-backed detail codes with explicit values running from 0 to 29 without gaps. None
 * is 0, so it is what a default-initialized field of this type holds.
 */
namespace PELTELOR.ElreVia.SafetyESIConverter.SK1
{
    using PELTELOR.ElreVia.SafetyESIConverter.SK1.CodingRules;

    [ConditionalActivateMessages("AP.Safety")]
    internal enum ErrorDetail : uint
    {
        /// <summary>
        /// Zero is also the value of default(ErrorDetail), so an unset field reads as None.
        /// </summary>
        None = 0,
        NoSafetyModule = 1,
        TxOrRxPdoMissingSubIndex = 2,
        TxOrRxPdoInvalidEntryBitLength = 3,
        UnresolvedStructChannel = 4,
        DataTypeLengthMismatch = 5,
        UnknownDataType = 6,
        InvalidEntryLength = 7,
        MissingSubIndex = 8,
        InvalidConnectionParamLength = 9,
        MissingConnectionParameter = 10,
        MissingDataType = 11,
        MissingDataTypesElement = 12,
        DataTypeNotFound = 13,
        UnexpectedDataType = 14,
        InvalidEnumInfo = 15,
        EmptyEnum = 16,
        InvalidSubItemInfo = 17,
        UnsupportedSubItemInfo = 18,
        InvalidMinMax = 19,
        InvalidDefaultValue = 20,
        MissingXmlNode = 21,
        MissingXmlAttribute = 22,
        InvalidBooleanLiteral = 23,
        MissingXmlChildNodes = 24,
        InvalidBitLenFormat = 25,
        InvalidEnumFormat = 26,
        InvalidHexFormat = 27,
        UnsupportedFlagsInfo = 28,
        /// <summary>
        /// Each value is written out, so a new member needs its own number, and C# accepts two
        /// names sharing one value without error.
        /// </summary>
        UnsupportedFlagsAccessInfo = 29
    }
}
