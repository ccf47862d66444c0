/*
 * Monitoring error codes as uint. OK is 0, so default(MonitoringErrorCode) and an unset field read
 * as OK. Codes 0x00 to 0x14 are contiguous, then AppReadOnly jumps to 0x4a and Unknown to 0xff; a
 * cast from any other uint gives an unnamed value for which Enum.IsDefined is false.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    using PELTELOR.ElreVia.Core.Online;

    internal enum MonitoringErrorCode : uint
    {
        OK                  = 0x0000,
        InvalidArea         = 0x0001,
        UnsupportedDataType = 0x0002,
        Size0               = 0x0003,
        NoBP                = 0x0004,
        InvalidPointer      = 0x0005,
        NestingDepth        = 0x0006,
        ConsistencyError    = 0x0007,
        BufferSizeExceeded  = 0x0008,
        InvalidIndex        = 0x0009,
        UnsupportedOperator = 0x000a,
        OperationDenied     = 0x000b,
        Exception           = 0x000c,
        StackOverflow       = 0x000d,
        StackUnderflow      = 0x000e,
        IoParam             = 0x000f,
        DivisionByZero      = 0x0010,
        InvalidBranchOffset = 0x0011,
        NoApp = 0x0012,
        WrongFunction = 0x0013,
        ForceFailed   = 0x0014,
        AppReadOnly   = 0x004a,
        Unknown             = 0x00ff,
    }
}
