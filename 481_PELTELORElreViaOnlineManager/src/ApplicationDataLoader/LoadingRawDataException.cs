/*
 * Exceptions raised by RawDataLoader. LoadingRawDataException carries the monitoring state that
 * ended a failed read, which AreaDataLoader checks for access-rights violations.
 * ConnectionLostException reports a logout during the wait.
 */
using System;

namespace PELTELOR.ElreVia.OnlineManager.ApplicationDataLoader
{
    internal sealed class LoadingRawDataException : ApplicationException
    {
        internal LoadingRawDataException(string message, PELTELOR.ElreVia.Core.Online.VarRefState varRefState) : base(message)
        {
            VarState = varRefState;
        }

        internal PELTELOR.ElreVia.Core.Online.VarRefState VarState { get; }
    }

    internal sealed class ConnectionLostException : ApplicationException
    {
        internal ConnectionLostException(string message)
            : base(message)
        {
        }
    }
}
