/*
 * Defines 64 single-bit flags on a long, one member per bit from 2^0 to 2^63, so that values can
 * be combined with bitwise OR and tested with AND. The first six bits carry the names of flash
 * units, bit 12 is Format and bit 16 is Clear. Every other bit has a numbered placeholder name
 * that counts bits from one, so Bit7 is 64 (2^6) and F17 is 65536 (2^16).
 */
using System;
namespace Lanrovel.Implementations.Firmware
{
    /// <summary>
    /// With this attribute, ToString lists every set member, so IntFlashControlUnit | Format (1 +
    /// 2048 = 2049) formats as "IntFlashControlUnit, Format".
    /// </summary>
    [Flags]
    public enum Flag : long
    {
        IntFlashControlUnit  = 1L,
        ExtFlashControlUnit  = 2L,
        IntFlashBaseUnit     = 4L,
        IntFlashSecondControlUnit =  8L,
        IntFlashMci1         = 16L,
        IntFlashMci2         = 32L,
        Bit7         = 64L,
        Bit8         = 128L,
        Bit9         = 256L,
        Bit10        = 512L,
        Bit11        = 1024L,
        /// <summary>
        /// 2048 is 2^11, the twelfth bit, between Bit11 and Bit13 in the one-based numbering.
        /// </summary>
        Format       = 2048L,
        Bit13        = 4096L,
        Bit14        = 8192L,
        Bit15        = 16384L,
        /// <summary>
        /// 32768 is 2^15, the sixteenth bit.
        /// </summary>
        Clear        = 32768L,
        F17          = 65536L,
        F18          = 131072L,
        F19          = 262144L,
        F20          = 524288L,
        F21          = 1048576L,
        F22          = 2097152L,
        F23          = 4194304L,
        F24          = 8388608L,
        F25          = 16777216L,
        F26          = 33554432L,
        F27          = 67108864L,
        F28          = 134217728L,
        F29          = 268435456L,
        F30          = 536870912L,
        F31          = 1073741824L,
        F32          = 2147483648L,
        F33          = 4294967296L,
        F34          = 8589934592L,
        F35          = 17179869184L,
        F36          = 34359738368L,
        F37          = 68719476736L,
        F38          = 137438953472L,
        F39          = 274877906944L,
        F40          = 549755813888L,
        F41          = 1099511627776L,
        F42          = 2199023255552L,
        F43          = 4398046511104L,
        F44          = 8796093022208L,
        F45          = 17592186044416L,
        F46          = 35184372088832L,
        F47          = 70368744177664L,
        F48          = 140737488355328L,
        F49          = 281474976710656L,
        F50          = 562949953421312L,
        F51          = 1125899906842624L,
        F52          = 2251799813685248L,
        F53          = 4503599627370496L,
        F54          = 9007199254740992L,
        F55          = 18014398509481984L,
        F56          = 36028797018963968L,
        F57          = 72057594037927936L,
        F58          = 144115188075855872L,
        F59          = 288230376151711744L,
        F60          = 576460752303423488L,
        F61          = 1152921504606846976L,
        F62          = 2305843009213693952L,
        F63          = 4611686018427387904L,
        /// <summary>
        /// 0x8000000000000000 is above long.MaxValue, so the literal is a ulong; the unchecked cast
        /// turns it into long.MinValue, the sign bit, so any value with F64 set is negative as a
        /// long.
        /// </summary>
        F64          = unchecked((long)0x8000000000000000L)
    }
}
