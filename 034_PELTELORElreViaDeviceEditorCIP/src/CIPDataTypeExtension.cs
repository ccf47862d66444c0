/*
 * Maps each CIP elementary data type to its bit size, its kind (string, bit string, signed or
 * unsigned), its IEC name, its language-model type class and its .NET type code. Each method is a
 * stateless switch or comparison chain with its own fallback for types it does not list. ENGUNIT
 * is handled like WORD in size, name, type class and type code, but not in IsBitString.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>
    /// What the CIP elementary data types are (written from their callers): bit size, kind, the IEC type
    /// name and type class and the .NET type code.
    /// </summary>
    public static class CIPDataTypeExtension
    {
        /// <summary>
        /// The string types are absent here and fall through to 0, so a string parameter has no
        /// fixed size.
        /// </summary>
        public static int GetBitSize(this CipDataType type)
        {
            switch (type)
            {
                // BOOL is one bit, not a byte, so bit offsets built from these sizes can advance
                // by 1.
                case CipDataType.BOOL: return 1;
                case CipDataType.SINT: case CipDataType.USINT: case CipDataType.BYTE: return 8;
                case CipDataType.INT: case CipDataType.UINT: case CipDataType.WORD: case CipDataType.ENGUNIT: return 16;
                case CipDataType.DINT: case CipDataType.UDINT: case CipDataType.DWORD: case CipDataType.REAL: return 32;
                case CipDataType.LINT: case CipDataType.ULINT: case CipDataType.LWORD: case CipDataType.LREAL: return 64;
            }
            // Returns 0 for strings and for any type not listed.
            return 0;
        }

        public static bool IsString(this CipDataType type) =>
            type == CipDataType.STRING || type == CipDataType.WSTRING || type == CipDataType.SSTRING;

        /// <summary>
        /// ENGUNIT is not counted as a bit string here, even though it has the WORD name and type
        /// class.
        /// </summary>
        public static bool IsBitString(this CipDataType type) =>
            type == CipDataType.BYTE || type == CipDataType.WORD || type == CipDataType.DWORD || type == CipDataType.LWORD;

        /// <summary>
        /// BOOL, REAL, LREAL, the bit strings and the strings are neither signed nor unsigned
        /// numerics.
        /// </summary>
        public static bool IsSignedNumeric(this CipDataType type) =>
            type == CipDataType.SINT || type == CipDataType.INT || type == CipDataType.DINT || type == CipDataType.LINT;

        public static bool IsUnsignedNumeric(this CipDataType type) =>
            type == CipDataType.USINT || type == CipDataType.UINT || type == CipDataType.UDINT || type == CipDataType.ULINT;

        /// <summary>The IEC name of the type (ENGUNIT is a WORD, SSTRING a STRING).</summary>
        public static string ToDataTypeString(this CipDataType type)
        {
            switch (type)
            {
                case CipDataType.ENGUNIT: return "WORD";
                case CipDataType.SSTRING: return "STRING";
            }
            // Every other type is named by its enum member, e.g. UDINT gives "UDINT", so those
            // member names serve as the IEC names.
            return type.ToString();
        }

        public static TypeClass GetTypeClass(this CipDataType type)
        {
            switch (type)
            {
                case CipDataType.BOOL: return TypeClass.T_BOOL;
                case CipDataType.SINT: return TypeClass.T_SINT;
                case CipDataType.INT: return TypeClass.T_INT;
                case CipDataType.DINT: return TypeClass.T_DINT;
                case CipDataType.LINT: return TypeClass.T_LINT;
                case CipDataType.USINT: return TypeClass.T_USINT;
                case CipDataType.UINT: return TypeClass.T_UINT;
                case CipDataType.UDINT: return TypeClass.T_UDINT;
                case CipDataType.ULINT: return TypeClass.T_ULINT;
                case CipDataType.REAL: return TypeClass.T_REAL;
                case CipDataType.LREAL: return TypeClass.T_LREAL;
                case CipDataType.BYTE: return TypeClass.T_BYTE;
                // ENGUNIT shares WORD's type class, matching its WORD name in ToDataTypeString.
                case CipDataType.WORD: case CipDataType.ENGUNIT: return TypeClass.T_WORD;
                case CipDataType.DWORD: return TypeClass.T_DWORD;
                case CipDataType.LWORD: return TypeClass.T_LWORD;
                case CipDataType.STRING: case CipDataType.SSTRING: return TypeClass.T_STRING;
                case CipDataType.WSTRING: return TypeClass.T_WSTRING;
            }
            // Types not listed, and any added later, get T_UNKNOWN.
            return TypeClass.T_UNKNOWN;
        }

        public static TypeCode ConvertToTypeCode(this CipDataType type)
        {
            switch (type)
            {
                case CipDataType.BOOL: return TypeCode.Boolean;
                case CipDataType.SINT: return TypeCode.SByte;
                case CipDataType.INT: return TypeCode.Int16;
                case CipDataType.DINT: return TypeCode.Int32;
                case CipDataType.LINT: return TypeCode.Int64;
                // Bit strings take the unsigned type code of their width, e.g. BYTE gives Byte
                // like USINT.
                case CipDataType.USINT: case CipDataType.BYTE: return TypeCode.Byte;
                case CipDataType.UINT: case CipDataType.WORD: case CipDataType.ENGUNIT: return TypeCode.UInt16;
                case CipDataType.UDINT: case CipDataType.DWORD: return TypeCode.UInt32;
                case CipDataType.ULINT: case CipDataType.LWORD: return TypeCode.UInt64;
                case CipDataType.REAL: return TypeCode.Single;
                case CipDataType.LREAL: return TypeCode.Double;
                case CipDataType.STRING: case CipDataType.WSTRING: case CipDataType.SSTRING: return TypeCode.String;
            }
            // TypeCode.Empty marks a type with no .NET equivalent listed here.
            return TypeCode.Empty;
        }
    }
}
