using System;
using System.Collections.Generic;

namespace Lanrovel.Safety.Model
{
    /// <summary>
    /// Data types of safety parameters; the description files of the device families name them
    /// differently, so every spelling they use is listed.
    /// </summary>
    public enum ParameterDataType
    {
        Unknown,
        Unspecified,
        Bool,
        Boolean,
        BOOL,
        BOOLEAN,
        BooleanArray,
        Byte,
        BYTE,
        UnsignedByte,
        Unsigned8,
        USINT,
        SINT,
        Short,
        Int16,
        Integer16,
        SignedWord,
        UnsignedShort,
        UInt16,
        Unsigned16,
        UNSIGNED16,
        UnsignedWord,
        Word,
        Integer,
        INTEGER,
        Int32,
        Integer32,
        INTEGER32,
        DINT,
        SignedDoubleWord,
        IntegerArray,
        UnsignedInteger,
        UInt32,
        Unsigned32,
        UNSIGNED32,
        UDINT,
        UnsignedDoubleWord,
        DWord,
        Long,
        LongInteger,
        Int64,
        Integer64,
        INTEGER64,
        LINT,
        SignedQuodleWord,
        UnsigendLongInteger,
        UInt64,
        Unsigned64,
        UNSIGNED64,
        ULINT,
        UnsignedQuodleWord,
        QWord
    }
}
