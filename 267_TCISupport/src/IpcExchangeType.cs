/*
 * Byte-sized codes for the kinds of communication exchange.
 */
namespace TCISupport
{
    public enum IpcExchangeType : byte
    {
        Unknown = 0,
        Connection = 1,
        Disconnection = 2,
        Transaction = 3,
        Abort = 4,
    }
}
