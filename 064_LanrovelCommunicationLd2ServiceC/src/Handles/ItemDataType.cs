/*
 * Enumerates the value types an item can hold, and tags each one with its CLR type through the
 * ItemDataType attribute. Scalars take codes 0x01 to 0x0F and arrays take 0x10 to 0x1E, in the
 * same order.
 */
namespace Lanrovel.Communication.Ld2.Service.Contracts.Handles;

/// <summary>
/// The enum is backed by byte, so every code fits in one byte.
/// </summary>
public enum ItemDataType: byte
{
    /// <summary>
    /// Undefined has no attribute and so names no CLR type.
    /// </summary>
    Undefined = 0x00,

    [ItemDataType(typeof(byte))]
    Byte = 0x01,
    [ItemDataType(typeof(sbyte))]
    Sbyte = 0x02,
    [ItemDataType(typeof(short))]
    Short = 0x03,
    [ItemDataType(typeof(ushort))]
    Ushort = 0x04,
    [ItemDataType(typeof(int))]
    Int = 0x05,
    [ItemDataType(typeof(uint))]
    Uint = 0x06,
    [ItemDataType(typeof(long))]
    Long = 0x07,
    [ItemDataType(typeof(ulong))]
    Ulong = 0x08,
    [ItemDataType(typeof(float))]
    Float = 0x09,
    [ItemDataType(typeof(double))]
    Double = 0x0A,
    [ItemDataType(typeof(decimal))]
    Decimal = 0x0B,
    [ItemDataType(typeof(char))]
    Char = 0x0C,
    [ItemDataType(typeof(bool))]
    Bool = 0x0D,
    [ItemDataType(typeof(string))]
    String = 0x0E,
    [ItemDataType(typeof(DateTime))]
    DateTime = 0x0F,

    /// <summary>
    /// Each array code is its scalar code plus 0x0F. For example, Int at 0x05 becomes ArrayOfInt at
    /// 0x14, and DateTime at 0x0F becomes ArrayOfDateTime at 0x1E.
    /// </summary>
    [ItemDataType(typeof(byte[]))]
    ArrayOfByte = 0x10,
    [ItemDataType(typeof(sbyte[]))]
    ArrayOfSbyte = 0x11,
    [ItemDataType(typeof(short[]))]
    ArrayOfShort = 0x12,
    [ItemDataType(typeof(ushort[]))]
    ArrayOfUshort = 0x13,
    [ItemDataType(typeof(int[]))]
    ArrayOfInt = 0x14,
    [ItemDataType(typeof(uint[]))]
    ArrayOfUint = 0x15,
    [ItemDataType(typeof(long[]))]
    ArrayOfLong = 0x16,
    [ItemDataType(typeof(ulong[]))]
    ArrayOfUlong = 0x17,
    [ItemDataType(typeof(float[]))]
    ArrayOfFloat = 0x18,
    [ItemDataType(typeof(double[]))]
    ArrayOfDouble = 0x19,
    [ItemDataType(typeof(decimal[]))]
    ArrayOfDecimal = 0x1A,
    [ItemDataType(typeof(char[]))]
    ArrayOfChar = 0x1B,
    [ItemDataType(typeof(bool[]))]
    ArrayOfBool = 0x1C,
    [ItemDataType(typeof(string[]))]
    ArrayOfString = 0x1D,
    [ItemDataType(typeof(DateTime[]))]
    ArrayOfDateTime = 0x1E
}
