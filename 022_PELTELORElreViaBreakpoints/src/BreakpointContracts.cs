// The breakpoint contracts of the breakpoint manager (BPManager and BP in this part implement them) that no part
// declares; written from the calls of the online manager (part 481). Called members only.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Breakpoints
{
    /// <summary>A breakpoint of an application: a code position (or a data location) with its hit count rule.</summary>
    [ReleasedInterface]
    public interface IBP
    {
        Guid ApplicationGuid { get; }

        int ProjectHandle { get; }

        Guid ObjectGuid { get; }

        long Position { get; }

        string[] Tasks { get; }

        int HitCount { get; }

        bool IsEnabled { get; }
    }

    [ReleasedInterface]
    public interface IBP2 : IBP
    {
        /// <summary>A watchpoint does not halt: it only records the watched values.</summary>
        bool Watchpoint { get; }
    }

    [ReleasedInterface]
    public interface IBP3 : IBP2
    {
    }

    [ReleasedInterface]
    public interface IBP4 : IBP3
    {
        /// <summary>The code the runtime executes where the breakpoint is hit.</summary>
        string CodeToExecute { get; }

        /// <summary>The message the runtime logs where the breakpoint is hit.</summary>
        string LogMessageFormat { get; }
    }

    [ReleasedInterface]
    public interface IBP5 : IBP4
    {
        /// <summary>The expression of the data location a data breakpoint watches; null for a code breakpoint.</summary>
        string Data { get; }

        int DataLength { get; }
    }

    [ReleasedInterface]
    public interface IBP6 : IBP5
    {
        IEnumerable<string> InstancePaths { get; }

        bool IsDataBreakpoint();
    }

    /// <summary>The breakpoint manager: the breakpoints of the applications, set and cleared on the devices.</summary>
    [ReleasedInterface]
    public interface IBPManager
    {
        IBP[] GetBreakpoints(Guid applicationGuid);

        bool SetBreakpoint(IBP ibp);

        void ClearBreakpoint(IBP ibp);
    }

    [ReleasedInterface]
    public interface IBPManager2 : IBPManager
    {
    }

    [ReleasedInterface]
    public interface IBPManager3 : IBPManager2
    {
    }

    [ReleasedInterface]
    public interface IBPManager4 : IBPManager3
    {
        /// <summary>Takes the hit count the device reports for the breakpoint at the area and offset.</summary>
        void UpdateBreakpointHitCount(Guid guidApplication, ushort usAreaBP, uint uiOffsetBP, bool bReached, bool bExecuted, int iCurrentHitCount);

        /// <summary>The checksum of the execution points of the application, to compare with the device's.</summary>
        uint GetExecutionpointsCRC(Guid guidApplication);
    }

    [ReleasedInterface]
    public interface IBPManager5 : IBPManager4
    {
        IBP5 CreateDataBreakpoint(Guid applicationGuid, int nProjectHandle, string stData, int nDataLength, string[] tasks, HitCountCondition hitCountCondition, int nHitCount, bool bWatchpoint, string stCondition, string stCodeToExecute, string stLogMessageFormat);
    }

    [ReleasedInterface]
    public interface IBPManager6 : IBPManager5
    {
        IBP6 CreateBreakpoint(Guid applicationGuid, int nProjectHandle, Guid objectGuid, long nPosition, IEnumerable<string> instancePaths, string[] tasks, HitCountCondition hitCountCondition, int nHitCount, bool bWatchpoint, string stCondition, string stCodeToExecute, string stLogMessageFormat);
    }

    [ReleasedInterface]
    public interface IBPManager7 : IBPManager6
    {
    }

    [ReleasedInterface]
    public interface IBPManager8 : IBPManager7
    {
        /// <summary>The call stack entry the user selected for the application, where the application is halted.</summary>
        IDataLocationInformation GetCurrentCallstackEntry(Guid applicationGuid);
    }
}
