using System;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TaskConfig
{
    /// <summary>
    /// Summary description for IProfiler.
    /// </summary>
    [ReleasedInterface]
    public interface IProfiler
    {
        //reads calltree from target
        bool UpdateCallTree();

        //returns calltree
        IProfilingInfoNode GetCallTree(string taskName);

        //returns false if no unit is active
        bool HasUnits();
        
        //reset flag activating all pous
        void UnmarkUnits();

        //prepare for next profiling
        void ResetValues();

        void StartProfiling();
        void StopProfiling();
        bool IsRunning();
        bool IsOnline();

        /// <summary>
        /// Raised when the call tree changes so that views can refresh.
        /// </summary>
        event EventHandler CalltreeChanged;
    }
}
