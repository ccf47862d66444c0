namespace Soltano.Driver.Common
{
    using ErrorCodes;

    /// <summary>
    /// Error codes of the value conversions in DriverHelper.
    /// </summary>
    public enum LanrovelExtErrorCodes : uint
    {
        ValueTypeUnsupported = SoltanoErrDrv.InvalidType,
        TypeCastFailed = SoltanoErrDrv.InvalidValue,
    }
}
