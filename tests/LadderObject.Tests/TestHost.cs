/*
 * Answers the host interfaces for breakpoints, tool-tip text and online state with empty results,
 * so code that asks for these services gets an object and goes on. Every member is an explicit
 * interface implementation: methods return default (null, false or zero), out parameters are set
 * to default, void methods do nothing, and event accessors drop each handler, so no event is ever
 * raised. The tool-tip class is the one exception that passes data through, handing back its input
 * text. The classes keep no state and need no order of calls.
 */
using System;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Components;

// The host services the ladder object's dependency bag asks for and that neither a built part nor the shared
// doubles serve. They answer nothing: the jobs tested here do not reach them.
namespace LadderObject.Tests
{
   /// <summary>
   /// Implements the members of IBPManager7 and, by explicit names, those of IBPManager,
   /// IBPManager4, IBPManager5 and IBPManager6; a caller asking for breakpoints gets null, not an
   /// empty array.
   /// </summary>
   [TypeGuid("{4B0E5C2A-7D1F-4E8B-9A63-2C5D8E1F7A58}")]
   public class TestBPManager7 : IBPManager7
   {
      IBP[] IBPManager7.GetBreakpoints(Guid applicationGuid, int nProjectHandle, Guid objectGuid) => default;
      IBP[] IBPManager7.GetBreakpoints(Guid applicationGuid, int nProjectHandle, Guid objectGuid, string stInstancePath) => default;
      /// <summary>
      /// C# requires every out parameter to be assigned before returning, so each is set to
      /// default; the false return tells the caller no positions were found, and both arrays stay
      /// null.
      /// </summary>
      bool IBPManager7.GetBreakpointPositions(Guid guidApplication, int nProjectHandle, Guid objectGuid, out long[] positions, out int[] lengths) { positions = default; lengths = default; return default; }
      bool IBPManager7.GetImplicitReturnPosition(int nProjectHandle, Guid objectGuid, out long nPosition, out int nLength) { nPosition = default; nLength = default; return default; }
      /// <summary>
      /// Reports no statement on the call stack: false, with all eight out values at their defaults
      /// (empty Guid, zero position and hit count, null strings).
      /// </summary>
      bool IBPManager7.GetStatementOnCallstack(Guid applicationGuid, out int nProjectHandle, out Guid objectGuid, out long nPosition, out int nLength, out string stInstancePath, out string stTask, out int nCurrentHitCount, out bool bIsOnStackTop) { nProjectHandle = default; objectGuid = default; nPosition = default; nLength = default; stInstancePath = default; stTask = default; nCurrentHitCount = default; bIsOnStackTop = default; return default; }
      IBPHelper IBPManager7.CreateBreakpointHelper() => default;
      /// <summary>
      /// Empty add and remove accessors discard the handler, so subscribing and unsubscribing both
      /// succeed and the handler never runs.
      /// </summary>
      event BPEventHandler IBPManager7.BreakpointSet { add { } remove { } }
      event BPEventHandler IBPManager7.BreakpointCleared { add { } remove { } }
      event BPEventHandler IBPManager7.BreakpointChanged { add { } remove { } }
      event EventHandler IBPManager7.CurrentStatementChanged { add { } remove { } }
      IBP[] IBPManager.GetBreakpoints(Guid applicationGuid) => default;
      /// <summary>
      /// SetBreakpoint reports false and ClearBreakpoint does nothing, so no breakpoint is ever
      /// kept.
      /// </summary>
      bool IBPManager.SetBreakpoint(IBP ibp) => default;
      void IBPManager.ClearBreakpoint(IBP ibp) { }
      void IBPManager4.UpdateBreakpointHitCount(Guid guidApplication, ushort usAreaBP, uint uiOffsetBP, bool bReached, bool bExecuted, int iCurrentHitCount) { }
      uint IBPManager4.GetExecutionpointsCRC(Guid guidApplication) => default;
      IBP5 IBPManager5.CreateDataBreakpoint(Guid applicationGuid, int nProjectHandle, string stData, int nDataLength, string[] tasks, HitCountCondition hitCountCondition, int nHitCount, bool bWatchpoint, string stCondition, string stCodeToExecute, string stLogMessageFormat) => default;
      IBP6 IBPManager6.CreateBreakpoint(Guid applicationGuid, int nProjectHandle, Guid objectGuid, long nPosition, System.Collections.Generic.IEnumerable<string> instancePaths, string[] tasks, HitCountCondition hitCountCondition, int nHitCount, bool bWatchpoint, string stCondition, string stCodeToExecute, string stLogMessageFormat) => default;
   }

   [TypeGuid("{6D2F8A41-3B7C-4E95-8C1A-5F0B2D9E4C63}")]
   public class TestToolTipService2 : PELTELOR.ElreVia.LanguageModelUtilities.IToolTipService2
   {
      /// <summary>
      /// Returns the comment text unchanged instead of converting it, so a caller sees its own
      /// input; null in gives null out.
      /// </summary>
      string PELTELOR.ElreVia.LanguageModelUtilities.IToolTipService2.ConvertReStructuredTextDocuCommentToPlainText(string stDocuComment) => stDocuComment;
   }

   [TypeGuid("{2A7C9E13-5D4B-4F86-B0E2-8C1F3A6D9B24}")]
   public class TestOnlineManager3 : IOnlineManager3
   {
      /// <summary>
      /// Every lookup and factory method here returns null, whatever Guid, name or address is
      /// passed.
      /// </summary>
      IOnlineApplication IOnlineManager3.GetApplication(Guid guidApplication) => default;
      IOnlineApplication[] IOnlineManager3.GetLoggedInApplications(bool bIncludeSimulation) => default;
      IOnlineVarRef IOnlineManager3.CreateWatch(IVarRef varRef) => default;
      IGateway[] IOnlineManager3.GetGateways() => default;
      IGateway IOnlineManager3.GetGateway(Guid gatewayGuid) => default;
      IGateway IOnlineManager3.GetGateway(string stGatewayName) => default;
      IGateway IOnlineManager3.AddGateway(string stName, Guid driverGuid, IGatewayParams driverParams) => default;
      void IOnlineManager3.RemoveGateway(Guid gatewayGuid) { }
      IGatewayDriver[] IOnlineManager3.GetGatewayDrivers() => default;
      IGatewayDriver IOnlineManager3.GetGatewayDriver(Guid driverGuid) => default;
      IGatewayConfigEditorFactory IOnlineManager3.GetGatewayConfigEditorFactory(Guid driverGuid) => default;
      IOnlineDevice IOnlineManager3.CreateOnlineDevice(string stGatewayName, IDeviceAddress address) => default;
      ITargetDescription IOnlineManager3.CreateTargetDescription(IDeviceAddress address, IDeviceAddress parentAddress, string stName) => default;
      ITargetDescription IOnlineManager3.CreateTargetDescription(IDeviceAddress address, IDeviceAddress parentAddress, string stName, string stTypeName) => default;
      ITargetDescription2 IOnlineManager3.CreateTargetDescription2(IDeviceAddress address, IDeviceAddress parentAddress, uint nType, uint nId, uint nVersion, string stName, string stTypeName, string stVendorName) => default;
      IOnlineDevice IOnlineManager.GetOnlineDevice(Guid objectGuid) => default;
      /// <summary>
      /// Like the breakpoint events, the login, logout and state-change events drop their handlers,
      /// so no login or state change is ever signalled.
      /// </summary>
      event AfterApplicationLoginEventHandler IOnlineManager.AfterApplicationLogin { add { } remove { } }
      event AfterApplicationLogoutEventHandler IOnlineManager.AfterApplicationLogout { add { } remove { } }
      event AfterDeviceLoginEventHandler IOnlineManager.AfterDeviceLogin { add { } remove { } }
      event AfterDeviceLogoutEventHandler IOnlineManager.AfterDeviceLogout { add { } remove { } }
      event ApplicationStateChangedEventHandler IOnlineManager.ApplicationStateChanged { add { } remove { } }
   }
}
