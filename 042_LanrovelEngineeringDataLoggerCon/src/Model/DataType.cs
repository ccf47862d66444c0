/*
 * Device data types with fixed values 0 to 13, and upper-case aliases for the first eleven, Bool
 * to Real.
 */
namespace Lanrovel.Engineering.DataLogger.Contracts.Model
{
    public enum DataType
    {
        Bool = 0,
        Byte = 1,
        Word = 2,
        DWord = 3,
        SInt = 4,
        USInt = 5,
        Int = 6,
        UInt = 7,
        Dint = 8,
        UDInt = 9,
        Real = 10,
        Bit = 11,
        TypeNotDefined = 12,
        /// <summary>
        /// Bit, TypeNotDefined and COUNTER have no second name, and the explicit numbers keep every
        /// value fixed if members move.
        /// </summary>
        COUNTER = 13,
        BOOL = Bool,
        BYTE = Byte,
        WORD = Word,
        DWORD = DWord,
        SINT = SInt,
        USINT = USInt,
        INT = Int,
        UINT = UInt,
        DINT = Dint,
        UDINT = UDInt,
        REAL = Real
    }
}
