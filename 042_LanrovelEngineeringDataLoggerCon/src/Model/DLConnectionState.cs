/*
 * Connection states 0 to 3; Disconnected is NotConnected, Connected is Ok, and UnKnown and
 * Uninitialized are None.
 */
namespace Lanrovel.Engineering.DataLogger.Contracts.Model
{
    public enum DLConnectionState
    {
        NotConnected,
        Ok,
        Error,
        None,
        Disconnected = NotConnected,
        UnKnown = None,
        Uninitialized = None,
        Connected = Ok
    }
}
