/*
 * Extends the profiler contract with the Guid of the current task.
 */
using System;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TaskConfig
{
    [ReleasedInterface]
    public interface IProfiler2 : IProfiler
    {
        Guid CurrentTaskGuid {get;}
    }
}
