// The breakpoint manager's contracts (namespace PELTELOR.ElreVia.Breakpoints), declared by no part: written from
// the breakpoint manager of 022 (BPManager, BP, BreakpointHelper) that implements them and from their callers, the
// online manager (481) and the IEC text editor (506). Called members only.
using System;
using System.Collections.Generic;
using System.Drawing;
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

        int Length { get; }

        string[] Tasks { get; }

        int HitCount { get; }

        bool IsEnabled { get; }

        HitCountCondition HitCountCondition { get; }

        /// <summary>The application halts at the breakpoint.</summary>
        bool IsHit { get; }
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
        string Condition { get; }
    }

    [ReleasedInterface]
    public interface IBP4 : IBP3
    {
        /// <summary>The code the runtime executes where the breakpoint is hit.</summary>
        string CodeToExecute { get; }

        /// <summary>The message the runtime logs where the breakpoint is hit.</summary>
        string LogMessageFormat { get; }

        /// <summary>When the runtime last executed the breakpoint's code; DateTime.MinValue where it never did.</summary>
        DateTime LastExecuted { get; }

        /// <summary>The breakpoint is set on the device.</summary>
        bool IsSet { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IVarRef AddWatchVariable(string stExpression);

        void RemoveWatchVariable(string stExpression);
    }

    [ReleasedInterface]
    public interface IBP5 : IBP4
    {
        /// <summary>The expression of the data location a data breakpoint watches; null for a code breakpoint.</summary>
        string Data { get; }

        int DataLength { get; }

        bool IsDataBreakpoint();

        /// <summary>The breakpoint is listed in the breakpoints view.</summary>
        bool Visible { get; }

        int CurrentHitCount { get; }

        Image BPImage { get; }
    }

    [ReleasedInterface]
    public interface IBP6 : IBP5
    {
        IEnumerable<string> InstancePaths { get; }

        /// <summary>A locked breakpoint is not cleared, enabled or disabled.</summary>
        bool Locked { get; }

        bool IsEnabledForInstance(string stInstancePath);
    }

    [ReleasedInterface]
    public interface IBP7 : IBP6
    {
    }

    [ReleasedInterface]
    public interface IBP8 : IBP7
    {
        /// <summary>The object of the compiled POU the breakpoint stands in (an implementation's own where it differs from ObjectGuid).</summary>
        Guid CompiledPOUGuid { get; }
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
        event BPEventHandler BreakpointSet;

        event BPEventHandler BreakpointCleared;

        event BPEventHandler BreakpointChanged;

        event EventHandler CurrentStatementChanged;

        IBP[] GetBreakpoints(Guid applicationGuid, int nProjectHandle, Guid objectGuid);

        IBP[] GetBreakpoints(Guid applicationGuid, int nProjectHandle, Guid objectGuid, string stInstancePath);

        bool GetBreakpointPositions(Guid guidApplication, int nProjectHandle, Guid objectGuid, out long[] positions, out int[] lengths);

        bool GetImplicitReturnPosition(int nProjectHandle, Guid objectGuid, out long nPosition, out int nLength);

        bool GetStatementOnCallstack(Guid applicationGuid, out int nProjectHandle, out Guid objectGuid, out long nPosition, out int nLength, out string stInstancePath, out string stTask, out int nCurrentHitCount, out bool bIsOnStackTop);

        IBPHelper CreateBreakpointHelper();
    }

    [ReleasedInterface]
    public interface IBPManager8 : IBPManager7
    {
        /// <summary>The call stack entry the user selected for the application, where the application is halted.</summary>
        IDataLocationInformation GetCurrentCallstackEntry(Guid applicationGuid);
    }

    /// <summary>A breakpoint was set, cleared or changed.</summary>
    public class BPEventArgs : EventArgs
    {
        public BPEventArgs(IBP bp)
        {
            Breakpoint = bp;
        }

        public IBP Breakpoint { get; }
    }

    public delegate void BPEventHandler(object sender, BPEventArgs e);

    /// <summary>Paints the symbol of a breakpoint.</summary>
    [ReleasedInterface]
    public interface IBPHelper
    {
        [Obsolete("Use IBPHelper2.PaintBreakpoint, which takes the instance path.")]
        void PaintBreakpoint(IBP bp, Graphics g, Rectangle rect);

        /// <summary>The image of the breakpoint's state, as an editor draws it beside an element.</summary>
        Image GetBreakpointImage(IBP bp);
    }

    [ReleasedInterface]
    public interface IBPHelper2 : IBPHelper
    {
        void PaintBreakpoint(IBP bp, string stInstancePath, Graphics g, Rectangle rect);
    }

    /// <summary>An editor view whose positions the breakpoint manager adjusts before it sets a breakpoint.</summary>
    [ReleasedInterface]
    public interface IHasModifiableBreakpoints
    {
        long ModifyPositionForBreakpoint(long nPosition);

        void SelectPositionForBreakpoint(long nPosition, int nLength);
    }

    /// <summary>The call stack view as the test automation drives it.</summary>
    [ReleasedInterface]
    public interface ICallstackViewProcessingLogicTestAutomationSupport
    {
        /// <summary>Selects the entry at the line, which must belong to the POU, and shows its position.</summary>
        bool ShowCallStackPosition(int nInWhichLine, string stWhichPOU);
    }

    /// <summary>Finds the open call stack view for the test automation.</summary>
    [ReleasedInterface]
    public interface ICallstackViewTestAutomationSupport
    {
        ICallstackViewProcessingLogicTestAutomationSupport GetProcessingLogicTestAutomationSupport();
    }
}
