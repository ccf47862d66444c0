/*
 * Byte-sized states reported for a security mode command, including cancellation and lack of
 * access.
 */
namespace Lanrovel.Engineering.Security.Contracts.Model
{
    public enum SecurityModeCommandStatus : byte
    {
        Ready = 0,
        Start = 1,
        InProcess = 2,
        Cancelled = 3,
        NoAccess = 4
    }
}
