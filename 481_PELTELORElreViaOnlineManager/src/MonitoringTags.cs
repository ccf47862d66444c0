/*
 * A fixed-layout service header struct, the monitoring tag numbers, and ushort codes for
 * arithmetic, unary, array-access and address operators.
 */
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.OnlineManager
{
    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Online;

    /// <summary>
    /// Sequential layout with four ushorts then two uints: the uints start at offset 8 with no
    /// padding, so Marshal.SizeOf gives 16 bytes; CharSet has no effect as there are no strings.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct SERVICEHEADER
    {
        public ushort usProtocolId;
        public ushort usHeaderLength;
        public ushort usCmdGroup;
        public ushort usSubCmd;
        public UInt32 uiSessionId;
        public UInt32 uiContentLength;
    }

    /// <summary>
    /// ForcePrevVals works out to 3 * 1024 + 50 = 3122; numbering skips 21 between VarId and
    /// Parameter and 25 to 31 between Bit and PropertyCallRef.
    /// </summary>
    internal enum MonitoringTags : uint
    {
        List = 129,
        PointerRef = 130,
        CompoBase = 131,
        ArrayAccess = 132,
        IndexRef = 133,
        OperatorEvaluation = 134,
        NewBit = 135,
        PropertyCallComplex = 136,
        FunctionAddressInfo = 137,
        FunctionParameterInfo = 138,

        DataId = 16,
        AbsoluteRef = 17,
        Relative = 18,
        CompoData = 19,
        VarId = 20,
        Parameter = 22,
        DeRefData = 23,
        Bit = 24,
        PropertyCallRef = 32,
        ArrayAccessData = 33,
        ArrayBounds = 34,
        OperatorData = 35,
        SignedConstData = 36,
        NewBitData = 37,
        StackRelative = 38,
        PropertyCallInfo = 39,
        FunctionCallData = 40,
        FunctionParameterInfoData = 41,
        PropertyCallRefType = 42,
        PropertyCallInfoRefType = 43,

        // service error codes
        ForcePrevVals = ((1<<10)*3)+50,
        // The tags of the older monitoring writers: an absolute address, and a bit of one.
        MONITORING_ACCESS = AbsoluteRef,
        /// <summary>
        /// MONITORING_ACCESS and this member alias 17 and 24, so ToString on those values may give
        /// either name.
        /// </summary>
        BITMONITORING_ACCESS = Bit
    };

    internal enum OperatorCodes : ushort
    {
        None = 0,
        Addition = 1,
        Subtraction = 2,
        Multiplication = 3,
        Division = 4,
        Modulo = 5,
        CastUnsignedToSigned = 6,
        // The unary operators, array access and address-of that the operator mapping sends.
        UnaryMinus = 7,
        UnaryPlus = 8,
        BinaryNot = 9,
        LogicalNot = 10,
        ArrayAccess = 11,
        Address = 12
    };
}
