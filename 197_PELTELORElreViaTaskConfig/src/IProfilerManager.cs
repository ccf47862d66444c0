/*
 * Declares how a profiler is looked up by application Guid and project handle.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TaskConfig
{
    [ReleasedInterface]
    public interface IProfilerManager
    {
        IProfiler GetProfiler(Guid AppGuid, int ProjectHandle);
    }
}
