namespace _3S.ElreVia.ProfinetIO.Scan
{
    /// <summary>
    /// Status codes fall in three ranges: 0 to 6, 0x40000100 to 0x40000105 without 0x40000102, and
    /// 0x81814A00 to 0x81814A02.
    /// </summary>
    internal enum DCP_Error : uint
    {
        NoError             = 0x00000000,
        OptionNotSupported  = 0x00000001,
        SuboptionNotSupported = 0x00000002,
        SetNotPossible      = 0x00000003,
        ResourceError       = 0x00000004,
        SetNotPossibleLocal = 0x00000005,
        InOperation         = 0x00000006,
        Unknown             = 0x40000100,
        NotImplemented      = 0x40000101,
        StackNotRunning     = 0x40000103,
        NoResource          = 0x40000104,
        InvalidInputs       = 0x40000105,
        /// <summary>
        /// These values exceed int.MaxValue, which is why the enum needs its uint base type.
        /// </summary>
        InvalidState        = 0x81814A00,
        SendError           = 0x81814A01,
        Timeout             = 0x81814A02,
    }
}
