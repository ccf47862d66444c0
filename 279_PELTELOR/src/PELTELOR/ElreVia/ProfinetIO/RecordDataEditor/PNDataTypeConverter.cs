/*
 * Translates the data type enumerations found in GSDML device descriptions into a single
 * PNDataType, then answers questions about that type: whether it is float, fixed-point, numeric, a
 * date or a time span, which System.TypeCode holds it, which "std:" IEC name that code maps to,
 * and what display name it carries. GetTypeCode's result can be fed to GetIecType, so Integer16
 * becomes TypeCode.Int16 and then "std:INT". The small classes at the end hold decoded compound
 * values, either a value paired with a status byte or a seconds-and-nanoseconds timestamp, and
 * render them as text. The converter is static and keeps no state, and each value object formats
 * only its own fields.
 */
using System;
using PELTELOR.ElreVia.ProfinetIO.Converter;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
    /// <summary>
    /// Stateless lookup tables written as switch statements. Every method maps its input to a
    /// result directly, except GetIOTypeUnit, which delegates to GetDataTypeName for part of its
    /// cases.
    /// </summary>
    internal static class PNDataTypeConverter
    {
        /// <summary>
        /// Maps a record data reference type to PNDataType, mostly member for member with the same
        /// name. A value with no case here throws, so adding a member to the GSDML enum needs a
        /// matching case before such records can be read.
        /// </summary>
        internal static PNDataType GetDataType(
                PELTELOR.ElreVia.ProfinetIO.GSDML.RecordDataRefTypeEnumT refType)
        {
            switch (refType)
            {
                case GSDML.RecordDataRefTypeEnumT.Bit:
                    return PNDataType.Bit;
                case GSDML.RecordDataRefTypeEnumT.BitArea:
                    return PNDataType.BitArea;
                case GSDML.RecordDataRefTypeEnumT.Integer8:
                    return PNDataType.Integer8;
                case GSDML.RecordDataRefTypeEnumT.Integer16:
                    return PNDataType.Integer16;
                case GSDML.RecordDataRefTypeEnumT.Integer32:
                    return PNDataType.Integer32;
                case GSDML.RecordDataRefTypeEnumT.Integer64:
                    return PNDataType.Integer64;
                case GSDML.RecordDataRefTypeEnumT.Unsigned8:
                    return PNDataType.Unsigned8;
                case GSDML.RecordDataRefTypeEnumT.Unsigned16:
                    return PNDataType.Unsigned16;
                case GSDML.RecordDataRefTypeEnumT.Unsigned32:
                    return PNDataType.Unsigned32;
                case GSDML.RecordDataRefTypeEnumT.Unsigned64:
                    return PNDataType.Unsigned64;
                case GSDML.RecordDataRefTypeEnumT.Float32:
                    return PNDataType.Float32;
                case GSDML.RecordDataRefTypeEnumT.Float64:
                    return PNDataType.Float64;
                // The GSDML name Date is renamed to PNDataType.BinaryDate, which is the member
                // CheckIsDateTime tests for.
                case GSDML.RecordDataRefTypeEnumT.Date:
                    return PNDataType.BinaryDate;
                case GSDML.RecordDataRefTypeEnumT.TimeOfDaywithdateindication:
                    return PNDataType.TimeOfDaywithdateindication;
                case GSDML.RecordDataRefTypeEnumT.TimeOfDaywithoutdateindication:
                    return PNDataType.TimeOfDaywithoutdateindication;
                case GSDML.RecordDataRefTypeEnumT.TimeDifferencewithdateindication:
                    return PNDataType.TimeDifferencewithdateindication;
                case GSDML.RecordDataRefTypeEnumT.TimeDifferencewithoutdateindication:
                    return PNDataType.TimeDifferencewithoutdateindication;
                case GSDML.RecordDataRefTypeEnumT.NetworkTime:
                    return PNDataType.NetworkTime;
                case GSDML.RecordDataRefTypeEnumT.NetworkTimeDifference:
                    return PNDataType.NetworkTimeDifference;
                case GSDML.RecordDataRefTypeEnumT.VisibleString:
                    return PNDataType.VisibleString;
                case GSDML.RecordDataRefTypeEnumT.OctetString:
                    return PNDataType.OctetString;
                case GSDML.RecordDataRefTypeEnumT.Unsigned8Unsigned8:
                    return PNDataType.Unsigned8Unsigned8;
                // The GSDML name Float32Unsigned8 becomes Float32Status8, so code downstream only
                // ever sees the Status8 spelling for this pair.
                case GSDML.RecordDataRefTypeEnumT.Float32Unsigned8:
                    return PNDataType.Float32Status8;
                case GSDML.RecordDataRefTypeEnumT.Boolean:
                    return PNDataType.Boolean;
                case GSDML.RecordDataRefTypeEnumT.V2:
                    return PNDataType.V2;
                case GSDML.RecordDataRefTypeEnumT.L2:
                    return PNDataType.L2;
                case GSDML.RecordDataRefTypeEnumT.UnicodeString8:
                    return PNDataType.UnicodeString8;
                case GSDML.RecordDataRefTypeEnumT.Item61131_STRING:
                    return PNDataType.Item61131_STRING;
                case GSDML.RecordDataRefTypeEnumT.Item61131_WSTRING:
                    return PNDataType.Item61131_WSTRING;
                case GSDML.RecordDataRefTypeEnumT.TimeStamp:
                    return PNDataType.TimeStamp;
                case GSDML.RecordDataRefTypeEnumT.TimeStampDifference:
                    return PNDataType.TimeStampDifference;
                case GSDML.RecordDataRefTypeEnumT.TimeStampDifferenceShort:
                    return PNDataType.TimeStampDifferenceShort;
                case GSDML.RecordDataRefTypeEnumT.OctetString2Unsigned8:
                    return PNDataType.OctetString2Unsigned8;
                case GSDML.RecordDataRefTypeEnumT.Unsigned16_S:
                    return PNDataType.Unsigned16_S;
                case GSDML.RecordDataRefTypeEnumT.Integer16_S:
                    return PNDataType.Integer16_S;
                case GSDML.RecordDataRefTypeEnumT.Unsigned8_S:
                    return PNDataType.Unsigned8_S;
                case GSDML.RecordDataRefTypeEnumT.OctetString_S:
                    return PNDataType.OctetString_S;
                case GSDML.RecordDataRefTypeEnumT.N2:
                    return PNDataType.N2;
                case GSDML.RecordDataRefTypeEnumT.N4:
                    return PNDataType.N4;
                case GSDML.RecordDataRefTypeEnumT.E2:
                    return PNDataType.E2;
                case GSDML.RecordDataRefTypeEnumT.C4:
                    return PNDataType.C4;
                case GSDML.RecordDataRefTypeEnumT.X2:
                    return PNDataType.X2;
                case GSDML.RecordDataRefTypeEnumT.X4:
                    return PNDataType.X4;
                case GSDML.RecordDataRefTypeEnumT.Unipolar216:
                    return PNDataType.Unipolar216;
                case GSDML.RecordDataRefTypeEnumT.R2:
                    return PNDataType.R2;
                case GSDML.RecordDataRefTypeEnumT.T2:
                    return PNDataType.T2;
                case GSDML.RecordDataRefTypeEnumT.T4:
                    return PNDataType.T4;
                case GSDML.RecordDataRefTypeEnumT.D2:
                    return PNDataType.D2;
                // Unknown values raise a plain Exception whose message ends with the enum member
                // name, for example "Unhandled GSDML DataType :X", rather than falling back to a
                // default type.
                default:
                    throw new Exception("Unhandled GSDML DataType :" + refType.ToString());
            }
        }

        /// <summary>
        /// Extended channel additional values accept only the seven fixed-width integer and Float32
        /// types listed here. Any other member, including the 64-bit ones, throws.
        /// </summary>
        internal static PNDataType GetDataType(
                PELTELOR.ElreVia.ProfinetIO.GSDML.ExtChannelAddValueDataItemTypeEnumT refType)
        {
            switch (refType)
            {
                case GSDML.ExtChannelAddValueDataItemTypeEnumT.Integer8:
                    return PNDataType.Integer8;
                case GSDML.ExtChannelAddValueDataItemTypeEnumT.Integer16:
                    return PNDataType.Integer16;
                case GSDML.ExtChannelAddValueDataItemTypeEnumT.Integer32:
                    return PNDataType.Integer32;
                case GSDML.ExtChannelAddValueDataItemTypeEnumT.Unsigned8:
                    return PNDataType.Unsigned8;
                case GSDML.ExtChannelAddValueDataItemTypeEnumT.Unsigned16:
                    return PNDataType.Unsigned16;
                case GSDML.ExtChannelAddValueDataItemTypeEnumT.Unsigned32:
                    return PNDataType.Unsigned32;
                case GSDML.ExtChannelAddValueDataItemTypeEnumT.Float32:
                    return PNDataType.Float32;
                default:
                    throw new Exception("Unhandled GSDML DataType :" + refType.ToString());
            }
        }

        /// <summary>
        /// Maps data item types, as used for IO data. Unlike the record overload it has no Bit or
        /// BitArea, but it adds the two F_MessageTrailer types.
        /// </summary>
        internal static PNDataType GetDataType(
                PELTELOR.ElreVia.ProfinetIO.GSDML.DataItemTypeEnumT refType)
        {
            switch (refType)
            {
                case GSDML.DataItemTypeEnumT.Integer8:
                    return PNDataType.Integer8;
                case GSDML.DataItemTypeEnumT.Integer16:
                    return PNDataType.Integer16;
                case GSDML.DataItemTypeEnumT.Integer32:
                    return PNDataType.Integer32;
                case GSDML.DataItemTypeEnumT.Integer64:
                    return PNDataType.Integer64;
                case GSDML.DataItemTypeEnumT.Unsigned8:
                    return PNDataType.Unsigned8;
                case GSDML.DataItemTypeEnumT.Unsigned16:
                    return PNDataType.Unsigned16;
                case GSDML.DataItemTypeEnumT.Unsigned32:
                    return PNDataType.Unsigned32;
                case GSDML.DataItemTypeEnumT.Unsigned64:
                    return PNDataType.Unsigned64;
                case GSDML.DataItemTypeEnumT.Float32:
                    return PNDataType.Float32;
                case GSDML.DataItemTypeEnumT.Float64:
                    return PNDataType.Float64;
                case GSDML.DataItemTypeEnumT.Date:
                    return PNDataType.BinaryDate;
                case GSDML.DataItemTypeEnumT.TimeOfDaywithdateindication:
                    return PNDataType.TimeOfDaywithdateindication;
                case GSDML.DataItemTypeEnumT.TimeOfDaywithoutdateindication:
                    return PNDataType.TimeOfDaywithoutdateindication;
                case GSDML.DataItemTypeEnumT.TimeDifferencewithdateindication:
                    return PNDataType.TimeDifferencewithdateindication;
                case GSDML.DataItemTypeEnumT.TimeDifferencewithoutdateindication:
                    return PNDataType.TimeDifferencewithoutdateindication;
                case GSDML.DataItemTypeEnumT.NetworkTime:
                    return PNDataType.NetworkTime;
                case GSDML.DataItemTypeEnumT.NetworkTimeDifference:
                    return PNDataType.NetworkTimeDifference;
                case GSDML.DataItemTypeEnumT.VisibleString:
                    return PNDataType.VisibleString;
                case GSDML.DataItemTypeEnumT.OctetString:
                    return PNDataType.OctetString;
                // Float32Status8 and Float32Unsigned8 (further down) are both accepted here, and
                // both yield the same PNDataType.
                case GSDML.DataItemTypeEnumT.Float32Status8:
                    return PNDataType.Float32Status8;
                // The F_MessageTrailer types are produced only by this overload, and no other
                // method in this class has a case for them.
                case GSDML.DataItemTypeEnumT.F_MessageTrailer4Byte:
                    return PNDataType.F_MessageTrailer4Byte;
                case GSDML.DataItemTypeEnumT.F_MessageTrailer5Byte:
                    return PNDataType.F_MessageTrailer5Byte;
                case GSDML.DataItemTypeEnumT.Unsigned8Unsigned8:
                    return PNDataType.Unsigned8Unsigned8;
                case GSDML.DataItemTypeEnumT.Float32Unsigned8:
                    return PNDataType.Float32Status8;
                case GSDML.DataItemTypeEnumT.Boolean:
                    return PNDataType.Boolean;
                case GSDML.DataItemTypeEnumT.V2:
                    return PNDataType.V2;
                case GSDML.DataItemTypeEnumT.L2:
                    return PNDataType.L2;
                case GSDML.DataItemTypeEnumT.UnicodeString8:
                    return PNDataType.UnicodeString8;
                case GSDML.DataItemTypeEnumT.Item61131_STRING:
                    return PNDataType.Item61131_STRING;
                case GSDML.DataItemTypeEnumT.Item61131_WSTRING:
                    return PNDataType.Item61131_WSTRING;
                case GSDML.DataItemTypeEnumT.TimeStamp:
                    return PNDataType.TimeStamp;
                case GSDML.DataItemTypeEnumT.TimeStampDifference:
                    return PNDataType.TimeStampDifference;
                case GSDML.DataItemTypeEnumT.TimeStampDifferenceShort:
                    return PNDataType.TimeStampDifferenceShort;
                case GSDML.DataItemTypeEnumT.OctetString2Unsigned8:
                    return PNDataType.OctetString2Unsigned8;
                case GSDML.DataItemTypeEnumT.Unsigned16_S:
                    return PNDataType.Unsigned16_S;
                case GSDML.DataItemTypeEnumT.Integer16_S:
                    return PNDataType.Integer16_S;
                case GSDML.DataItemTypeEnumT.Unsigned8_S:
                    return PNDataType.Unsigned8_S;
                case GSDML.DataItemTypeEnumT.OctetString_S:
                    return PNDataType.OctetString_S;
                case GSDML.DataItemTypeEnumT.N2:
                    return PNDataType.N2;
                case GSDML.DataItemTypeEnumT.N4:
                    return PNDataType.N4;
                case GSDML.DataItemTypeEnumT.E2:
                    return PNDataType.E2;
                case GSDML.DataItemTypeEnumT.C4:
                    return PNDataType.C4;
                case GSDML.DataItemTypeEnumT.X2:
                    return PNDataType.X2;
                case GSDML.DataItemTypeEnumT.X4:
                    return PNDataType.X4;
                case GSDML.DataItemTypeEnumT.Unipolar216:
                    return PNDataType.Unipolar216;
                case GSDML.DataItemTypeEnumT.R2:
                    return PNDataType.R2;
                case GSDML.DataItemTypeEnumT.T2:
                    return PNDataType.T2;
                case GSDML.DataItemTypeEnumT.T4:
                    return PNDataType.T4;
                case GSDML.DataItemTypeEnumT.D2:
                    return PNDataType.D2;
                default:
                    throw new Exception("Unhandled GSDML DataType :" + refType.ToString());
            }
        }

        /// <summary>
        /// Unit diagnostic references cover bits, the plain integer and float types, VisibleString
        /// and OctetString. Time, status-pair and profile types throw here.
        /// </summary>
        internal static PNDataType GetDataType(
                PELTELOR.ElreVia.ProfinetIO.GSDML.UnitDiagRefTypeEnumT refType)
        {
            switch (refType)
            {
                case GSDML.UnitDiagRefTypeEnumT.Bit:
                    return PNDataType.Bit;
                case GSDML.UnitDiagRefTypeEnumT.BitArea:
                    return PNDataType.BitArea;
                case GSDML.UnitDiagRefTypeEnumT.Integer8:
                    return PNDataType.Integer8;
                case GSDML.UnitDiagRefTypeEnumT.Integer16:
                    return PNDataType.Integer16;
                case GSDML.UnitDiagRefTypeEnumT.Integer32:
                    return PNDataType.Integer32;
                case GSDML.UnitDiagRefTypeEnumT.Integer64:
                    return PNDataType.Integer64;
                case GSDML.UnitDiagRefTypeEnumT.Unsigned8:
                    return PNDataType.Unsigned8;
                case GSDML.UnitDiagRefTypeEnumT.Unsigned16:
                    return PNDataType.Unsigned16;
                case GSDML.UnitDiagRefTypeEnumT.Unsigned32:
                    return PNDataType.Unsigned32;
                case GSDML.UnitDiagRefTypeEnumT.Unsigned64:
                    return PNDataType.Unsigned64;
                case GSDML.UnitDiagRefTypeEnumT.Float32:
                    return PNDataType.Float32;
                case GSDML.UnitDiagRefTypeEnumT.Float64:
                    return PNDataType.Float64;
                case GSDML.UnitDiagRefTypeEnumT.VisibleString:
                    return PNDataType.VisibleString;
                case GSDML.UnitDiagRefTypeEnumT.OctetString:
                    return PNDataType.OctetString;
                default:
                    throw new Exception("Unhandled GSDML DataType :" + refType.ToString());
            }
        }

        /// <summary>
        /// Only the two IEEE floating types count. The fixed-point types are reported by IsFixed
        /// instead.
        /// </summary>
        internal static bool IsFloat(PNDataType dataType)
        {
            if (dataType == PNDataType.Float32 || dataType == PNDataType.Float64)
                return true;
            return false;
        }

        /// <summary>
        /// Narrower than the fixed-point group in CheckIsNumeric: only E2, C4 and Unipolar216
        /// return true, while N2, N4, R2, T2, T4, D2, X2 and X4 return false.
        /// </summary>
        internal static bool IsFixed(PNDataType dataType)
        {
            if (dataType == PNDataType.E2
                || dataType == PNDataType.C4
                || dataType == PNDataType.Unipolar216)
                return true;
            return false;
        }

        /// <summary>
        /// The case labels are stacked, so every label before the single return true shares it. The
        /// comment lines between them do not break the fall-through. Boolean, V2, L2 and the _S
        /// types are not numeric here, even though GetTypeCode gives them an integer code.
        /// </summary>
        internal static bool CheckIsNumeric(PNDataType dataType)
        {
            switch (dataType)
            {
                // Standard-Datentypen
                case PNDataType.Integer8:
                case PNDataType.Integer16:
                case PNDataType.Integer32:
                case PNDataType.Unsigned8:
                case PNDataType.Unsigned16:
                case PNDataType.Unsigned32:
                case PNDataType.Float32:
                case PNDataType.Float64:
                case PNDataType.Integer64:
                case PNDataType.Unsigned64:
                // Bit and BitArea count as numeric, matching the UInt16 that GetTypeCode returns
                // for them.
                case PNDataType.Bit:
                case PNDataType.BitArea:

                // Fixed-Point-Datentypen
                case PNDataType.N2:
                case PNDataType.N4:
                case PNDataType.R2: 
                case PNDataType.T2:
                case PNDataType.T4:
                case PNDataType.D2:
                case PNDataType.E2:
                case PNDataType.C4:
                case PNDataType.X2:
                case PNDataType.X4:
                case PNDataType.Unipolar216:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Picks the .NET primitive that holds a value of the given type. Anything without a case
        /// falls out of the switch to TypeCode.Object, so strings, dates, time types and status
        /// pairs all report Object.
        /// </summary>
        internal static System.TypeCode GetTypeCode(PNDataType dataType)
        {
            switch (dataType)
            {
                // Single bits and bit areas share a 16-bit unsigned container.
                case PNDataType.Bit:
                case PNDataType.BitArea:
                    return TypeCode.UInt16;

                case PNDataType.Integer8:
                    return TypeCode.SByte;

                case PNDataType.Unsigned8:
                    return TypeCode.Byte;

                case PNDataType.Integer16:
                    return TypeCode.Int16;

                case PNDataType.Unsigned16:
                    return TypeCode.UInt16;

                case PNDataType.Integer32:
                    return TypeCode.Int32;

                case PNDataType.Unsigned32:
                    return TypeCode.UInt32;

                case PNDataType.Integer64:
                    return TypeCode.Int64;

                case PNDataType.Unsigned64:
                    return TypeCode.UInt64;

                case PNDataType.Float32:
                    return TypeCode.Single;

                case PNDataType.Float64:
                    return TypeCode.Double;

                // The profile fixed-point types are stored as raw integers of their wire width.
                // Two-byte forms use 16 bits and four-byte forms use 32 bits. The signed or
                // unsigned choice follows each case, for example N2 is Int16 and R2 is UInt16.
                case PNDataType.N2:
                    return TypeCode.Int16;

                case PNDataType.N4:
                    return TypeCode.Int32;

                case PNDataType.X2:
                    return TypeCode.Int16;

                case PNDataType.X4:
                    return TypeCode.Int32;

                case PNDataType.R2:
                    return TypeCode.UInt16;

                case PNDataType.T2:
                    return TypeCode.UInt16;

                case PNDataType.T4:
                    return TypeCode.UInt32;

                case PNDataType.D2:
                    return TypeCode.UInt16;

                case PNDataType.E2:
                    return TypeCode.Int16;

                case PNDataType.C4:
                    return TypeCode.Int32;

                case PNDataType.Unipolar216:
                    return TypeCode.UInt16;

                // Boolean is held in a byte, so passing this code on to GetIecType yields
                // "std:USINT", not a boolean IEC name.
                case PNDataType.Boolean:
                    return TypeCode.Byte;

                case PNDataType.V2:
                    return TypeCode.UInt16;

                case PNDataType.L2:
                    return TypeCode.UInt16;

                case PNDataType.Unsigned16_S:
                    return TypeCode.UInt16;

                case PNDataType.Integer16_S:
                    return TypeCode.Int16;

                case PNDataType.Unsigned8_S:
                    return TypeCode.Byte;

                // TimeStampDifferenceShort is the only time type given a numeric code, and it maps
                // to a signed 64-bit integer.
                case PNDataType.TimeStampDifferenceShort:
                    return TypeCode.Int64;
            }

            // Reached for every type not listed above. Callers can test for Object to spot types
            // that have no primitive holder.
            return TypeCode.Object;
        }

        /// <summary>
        /// Maps a primitive type code to its IEC 61131 elementary type name with a "std:" prefix.
        /// Signed codes give SINT, INT, DINT and LINT, unsigned codes give USINT up to ULINT, and
        /// Single and Double give REAL and LREAL.
        /// </summary>
        internal static string GetIecType(System.TypeCode typeCode)
        {
            switch (typeCode)
            {
                case TypeCode.SByte:
                    return "std:SINT";

                case TypeCode.Int16:
                    return "std:INT";

                case TypeCode.Int32:
                    return "std:DINT";

                case TypeCode.Int64:
                    return "std:LINT";

                case TypeCode.Byte:
                    return "std:USINT";

                case TypeCode.UInt16:
                    return "std:UINT";

                case TypeCode.UInt32:
                    return "std:UDINT";

                case TypeCode.UInt64:
                    return "std:ULINT";

                case TypeCode.Single:
                    return "std:REAL";

                case TypeCode.Double:
                    return "std:LREAL";
            }

            // Object, Boolean, String, Char and all other codes give an empty string rather than
            // null. For example, GetIecType(GetTypeCode(PNDataType.VisibleString)) is "".
            return string.Empty;
        }

        /// <summary>
        /// Exactly four types count as a point in time. TimeStamp is not among them, although that
        /// class has its own DateTime property.
        /// </summary>
        internal static bool CheckIsDateTime(PNDataType dataType)
        {
            switch (dataType)
            {
                case PNDataType.TimeOfDaywithdateindication:
                    return true;

                case PNDataType.BinaryDate:
                    return true;

                case PNDataType.TimeOfDaywithoutdateindication:
                    return true;

                case PNDataType.NetworkTime:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// The three difference types are the duration counterparts checked separately from
        /// CheckIsDateTime. TimeStampDifference and TimeStampDifferenceShort are not included.
        /// </summary>
        internal static bool CheckIsTimeSpan(PNDataType dataType)
        {
            if (dataType == PNDataType.TimeDifferencewithdateindication
             || dataType == PNDataType.TimeDifferencewithoutdateindication
             || dataType == PNDataType.NetworkTimeDifference
             )
                return true;

            return false;
        }
        /// <summary>
        /// Returns a type name for three groups. Four types share one fixed string, the profile and
        /// _S types return their own display name, and all others return null.
        /// </summary>
        internal static string GetIOTypeUnit(PNDataType dataType)
        {
            switch (dataType)
            {
                case PNDataType.UnicodeString8:
                case PNDataType.Boolean:
                case PNDataType.V2:
                case PNDataType.L2:
                    // UnicodeString8, Boolean, V2 and L2 all return the same literal, so the
                    // result cannot tell these four apart.
                    return "UnicodeString8";

                case PNDataType.Unsigned16_S:
                case PNDataType.Integer16_S:
                case PNDataType.Unsigned8_S:
                case PNDataType.OctetString_S:
                case PNDataType.N2:
                case PNDataType.N4:
                case PNDataType.R2:
                case PNDataType.T2:
                case PNDataType.T4:
                case PNDataType.D2:
                case PNDataType.E2:
                case PNDataType.C4:
                case PNDataType.X2:
                case PNDataType.X4:
                case PNDataType.Unipolar216:
                    // Most of these names come from the enum's ToString. Unipolar216 is the
                    // exception and comes back as "Unipolar2.16".
                    return GetDataTypeName(dataType);              

                default:
                    // The result is null here, not an empty string, so callers must test for null
                    // to detect an unlisted type.
                    return null;
            }
        }

        /// <summary>
        /// Gives the display name of a type. Special cases cover names that a C# identifier cannot
        /// spell, because they contain '+' or '.' or start with a digit. For example,
        /// Unsigned8Unsigned8 becomes "Unsigned8+Unsigned8".
        /// </summary>
        internal static string GetDataTypeName(PNDataType dataType)
        {
            switch (dataType)
            {
                // The enum members carry an "Item" prefix because identifiers cannot start with a
                // digit, and the prefix is dropped in the returned name.
                case PNDataType.Item61131_STRING:
                    return "61131_STRING";
                case PNDataType.Item61131_WSTRING:
                    return "61131_WSTRING";
                case PNDataType.Unsigned8Unsigned8:
                    return "Unsigned8+Unsigned8";
                case PNDataType.Float32Status8:
                    return "Float32+Unsigned8";
                case PNDataType.OctetString2Unsigned8:
                    return "OctetString2+Unsigned8";
                case PNDataType.Unipolar216:
                    return "Unipolar2.16";
                default:
                    // All remaining members print their own identifier, for example
                    // PNDataType.Integer16 gives "Integer16".
                    return dataType.ToString();
            }
        }
    }



    /// <summary>
    /// Holds a decoded Unsigned8+Unsigned8 pair, a byte value followed by a status byte.
    /// </summary>
    internal class Unsigned8Unsigned8
    {
        internal byte Value;
        internal byte Status;

        /// <summary>
        /// The value prints in decimal and the status as two uppercase hex digits after "16#".
        /// Value 7 with Status 255 gives "7, 16#FF".
        /// </summary>
        internal string FormatIEC()
        {
            return String.Format("{0:D}, 16#{1:X2}", this.Value, this.Status);
        }
    }

    /// <summary>
    /// Holds a decoded Float32+Unsigned8 pair, a float value with a status byte.
    /// </summary>
    internal class Float32Unsigned8
    {
        internal float Value;
        internal byte Status;

        internal string FormatIEC()
        {
            // The float is formatted by the shared ConverterToIEC as a Real. Only the status byte
            // is formatted here.
            string valueTemp = ((PELTELOR.ElreVia.Core.LanguageModel.IConverterToIEC)ValueFormatter.ConverterToIEC).GetReal(this.Value, PELTELOR.ElreVia.Core.LanguageModel.TypeClass.Real);
            return String.Format("{0}, 16#{1:X2}", valueTemp, this.Status);
        }
    }

    /// <summary>
    /// Holds a two-byte octet string together with a status byte.
    /// </summary>
    internal class OctetString2Unsigned8
    {
        internal byte[] Value;
        internal byte Status;

        internal string FormatIEC()
        {
            // A null Value gives an empty string. Otherwise the first two bytes are read, so Value
            // must hold at least two elements. Value {0x12, 0xAB} with Status 1 prints "16#12,
            // 16#AB 16#01".
            if (this.Value != null)
                return String.Format("16#{0:X2}, 16#{1:X2} 16#{2:X2}", this.Value[0], this.Value[1], this.Status);
            return String.Empty;
        }
    }

    /// <summary>
    /// Holds a timestamp or time difference as four raw fields: a 48-bit second count split into
    /// SecondsHigh and SecondsLow, a nanosecond part, and a Status word. The two format methods
    /// read Status in different ways.
    /// </summary>
    internal class TimeStamp
    {
        /// <summary>
        /// FormatTimestamp reads Status as a time source code between 0 and 2.
        /// FormatTimestampDifference reads it as a sign, where zero means positive.
        /// </summary>
        internal UInt16 Status;
        internal UInt16 SecondsHigh;
        internal UInt32 SecondsLow;
        internal UInt32 Nanoseconds;

        /// <summary>
        /// Produces the time source letter, the whole seconds, a dot and the trimmed fraction. When
        /// Status is not a known source, it produces nothing.
        /// </summary>
        internal string FormatTimestamp()
        {
            char tempChar;
            // GetTimeSource rejects any Status above 2. The letter is used only when it returns
            // true.
            if (GetTimeSource(this.Status, out tempChar))
            {
                // SecondsHigh is placed above the 32-bit SecondsLow, so SecondsHigh 1 and
                // SecondsLow 5 give 2^32 + 5 seconds.
                long secondsTemp = ((long)this.SecondsHigh << 32) + (long)this.SecondsLow;

                // Trailing zeros are stripped from the decimal text of Nanoseconds, so 500000000
                // prints as "5", giving for example "G6.5". The digits are first padded to nine
                // places, so 5000 nanoseconds prints as ".000005". When Nanoseconds is 0 the
                // fraction prints as "0".
                return String.Format("{0}{1}.{2:d}", tempChar, secondsTemp, this.Nanoseconds.ToString("D9").TrimEnd(new char[] { '0' }).PadRight(1, '0'));
            }
            // An unknown source gives an empty string rather than an exception.
            return string.Empty;
        }

        /// <summary>
        /// Formats a signed duration. Status 0 with SecondsLow 3 and Nanoseconds 250000000 gives
        /// "3.25", and the same values with Status 1 give "-3.25".
        /// </summary>
        internal string FormatTimestampDifference()
        {
            // Any nonzero Status, not just 1, adds the minus sign.
            string operation = this.Status == 0 ? "" : "-";

            // The seconds are combined by placing the high part above the 32-bit low part.
            long secondsTemp = ((long)this.SecondsHigh << 32) + (long)this.SecondsLow;

            // The fraction uses the same nine-digit padding and trailing-zero trimming as
            // FormatTimestamp.
            return String.Format("{0}{1}.{2:d}", operation, secondsTemp, this.Nanoseconds.ToString("D9").TrimEnd(new char[] { '0' }).PadRight(1, '0'));
        }

        /// <summary>
        /// Converts the fields to a DateTime through the tick count, where one tick is 100
        /// nanoseconds.
        /// </summary>
        internal DateTime DateTime
        {
            get
            {
                long secondsTemp = (long)this.SecondsHigh + (long)this.SecondsLow;
                // Each second holds 10,000,000 ticks, and integer division by 100 turns
                // nanoseconds into ticks, dropping any remainder below 100 ns. The DateTime(long)
                // constructor counts the ticks from 1 January of year 1.
                long ticksTotal = secondsTemp * 10000000 + (this.Nanoseconds / 100);

                DateTime time = new DateTime(ticksTotal);
                return time;
            }
        }

        /// <summary>
        /// Maps Status codes 0, 1 and 2 to the letters 'G', 'L' and 'A', which FormatTimestamp
        /// writes as its prefix.
        /// </summary>
        private bool GetTimeSource(UInt16 source, out char c)
        {
            switch (source)
            {
                case 0:
                    c = 'G';
                    return true;
                case 1:
                    c = 'L';
                    return true;
                case 2:
                    c = 'A';
                    return true;
                // For any other code, c is set to a space only because out parameters must be
                // assigned. Callers ignore it when the method returns false.
                default:
                    c = ' ';
                    return false;
            }
        }
    }
}
