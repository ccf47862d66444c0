/*
 * Void delegates taking zero, one or two generic arguments, used for element callbacks.
 */
namespace Lanrovel.Engineering.DataLogger.Contracts.Model.Application
{
    public delegate void ElementEventHandler();
    public delegate void ElementEventHandler<T1>(T1 arg);
    public delegate void ElementEventHandler<T1, T2>(T1 arg1, T2 arg2);
}
