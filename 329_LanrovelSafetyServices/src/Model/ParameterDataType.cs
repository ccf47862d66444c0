using System;
using System.Collections.Generic;

namespace Lanrovel.Safety.Model
{
    /// <summary>
    /// Data types of safety parameters; the description files of the device families name them
    /// differently, so every spelling they use is listed. The numbers of the eight description-file
    /// types (BOOLEAN=1 ... UNSIGNED_64=8) enter the description checksums and must not change.
    /// Spellings that name the same type as one of those eight stand for it, so that a
    /// parameter read from a description is the type the value and export code ask for.
    /// </summary>
    public enum ParameterDataType
    {
        Unknown,
        Unspecified = 9,
        Bool = Boolean,
        Boolean = 1,
        BOOL = 11,
        BOOLEAN = 12,
        BooleanArray = 13,
        Byte = 2,
        BYTE = 14,
        UnsignedByte = 15,
        Unsigned8 = Byte,
        USINT = 17,
        SINT = 18,
        Short = 3,
        Int16 = Short,
        Integer16 = Short,
        SignedWord = 21,
        UnsignedShort = 22,
        UInt16 = Word,
        Unsigned16 = Word,
        UNSIGNED16 = 25,
        UnsignedWord = 26,
        Word = 6,
        Integer = 4,
        INTEGER = 27,
        Int32 = Integer,
        Integer32 = Integer,
        INTEGER32 = 30,
        DINT = 31,
        SignedDoubleWord = 32,
        IntegerArray = 33,
        UnsignedInteger = 34,
        UInt32 = DWord,
        Unsigned32 = DWord,
        UNSIGNED32 = 37,
        UDINT = 38,
        UnsignedDoubleWord = 39,
        DWord = 7,
        Long = 5,
        LongInteger = 40,
        Int64 = Long,
        Integer64 = Long,
        INTEGER64 = 43,
        LINT = 44,
        SignedQuodleWord = 45,
        UnsigendLongInteger = 46,
        UInt64 = QWord,
        Unsigned64 = QWord,
        UNSIGNED64 = 49,
        ULINT = 50,
        UnsignedQuodleWord = 51,
        QWord = 8
    }
}
