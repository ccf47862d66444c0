/*
 * Lists the data types an item can hold, each with an explicit number, and maps each type to a CLR
 * type and to a width in bits. GetDataType and GetItemDataTypeLength are separate checks over the
 * same enum, so a member added to the enum needs a case in both or it ends at the throw or at
 * null.
 */
using System;

namespace Lanrovel.Model.Communication
{
    /// <summary>
    /// Values are explicit and skip numbers, so casting an int that matches no member still yields
    /// an ItemDataType, which GetDataType then rejects.
    /// </summary>
    public enum ItemDataType
    {
        Empty = 0,
        Int16 = 2,
        Int32 = 3,
        Float = 4,
        Double = 5,
        Date = 7,
        String = 8,
        Bool = 11,
        SByte = 16,
        Byte = 17,
        UInt16 = 18,
        UInt32 = 19,
        Int64 = 101,
        UInt64 = 102,
        Array = 8209
    }

    public static class ItemDataTypeExtensions
    {
        /// <summary>
        /// Empty has no case here and throws ArgumentException, as does any undefined value.
        /// </summary>
        public static Type GetDataType(this ItemDataType itemDataType)
        {
            // Array maps to byte[], not to an array of any other element type.
            if (itemDataType == ItemDataType.Array)
                return typeof(byte[]);

            if (itemDataType == ItemDataType.Bool)
                return typeof(bool);

            if (itemDataType == ItemDataType.Date)
                return typeof(DateTime);

            if (itemDataType == ItemDataType.Byte)
                return typeof(byte);

            if (itemDataType == ItemDataType.Double)
                return typeof(double);

            if (itemDataType == ItemDataType.Float)
                return typeof(float);

            if (itemDataType == ItemDataType.Int16)
                return typeof(short);

            if (itemDataType == ItemDataType.Int32)
                return typeof(int);

            if (itemDataType == ItemDataType.Int64)
                return typeof(long);

            if (itemDataType == ItemDataType.SByte)
                return typeof(sbyte);

            if (itemDataType == ItemDataType.String)
                return typeof(string);

            if (itemDataType == ItemDataType.UInt16)
                return typeof(ushort);

            if (itemDataType == ItemDataType.UInt32)
                return typeof(uint);

            if (itemDataType == ItemDataType.UInt64)
                return typeof(ulong);

            throw new ArgumentException("Unknown item data type!");
        }

        /// <summary>
        /// Returns the width in bits, not bytes: Int32 gives 32, Byte gives 8 and Bool gives 1,
        /// while Empty, Date, String and Array have no fixed width here and give null.
        /// </summary>
        public static int? GetItemDataTypeLength(this ItemDataType itemDataType)
        {
            switch (itemDataType)
            {
                case ItemDataType.Bool:
                    return 1;
                case ItemDataType.Byte:
                case ItemDataType.SByte:
                    return 8;
                case ItemDataType.Int16:
                case ItemDataType.UInt16:
                    return 16;
                case ItemDataType.Int32:
                case ItemDataType.Float:
                case ItemDataType.UInt32:
                    return 32;
                case ItemDataType.Double:
                case ItemDataType.Int64:
                case ItemDataType.UInt64:
                    return 64;
                default:
                    return null;
            }
        }
    }
}
