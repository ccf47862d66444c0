/*
 * Marks an operation as a read or a write. Read is zero, so it is the default.
 */
namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.AlarmSuppression
{
    internal enum OperationType
    {
        Read,
        Write,
    }
}
