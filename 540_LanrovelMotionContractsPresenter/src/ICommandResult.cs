/*
 * Outcome of an execution: message, status, pattern, limit flag and result parameters keyed by
 * name.
 */
using System.Collections.Generic;

namespace Lanrovel.Motion.Contracts.Presenter
{
    public interface ICommandResult
    {
        string Message { get; }

        ExecutionStatus ExecutionState { get; }

        PatternKind ExecutionPattern { get; }

        bool IsOutOfLimits { get; }

        Dictionary<ParameterName, object> ResultParameters { get; }
    }
}
