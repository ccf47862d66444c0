// Stand-in for the IDE platform's language-model and online interfaces that part 022 (breakpoints: its manager,
// call stack view and breakpoint code check) names (the compiler and the online host are not rebuilt). Called members only.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
   public partial interface IDataLocationInformation
   {
      /// <summary>The breakpoint at which the application halts here; null where it halts at none.</summary>
      LanguageModel.IBreakpoint Breakpoint { get; }

      LanguageModel.ISourcePosition SourcePosition { get; }

      /// <summary>The instance path as the editors show it.</summary>
      string EditorInstancePath { get; }
   }

   [ReleasedInterface]
   public interface IDataLocationInformation2 : IDataLocationInformation
   {
      /// <summary>False where the instance path is calculated only when it is asked for.</summary>
      bool InstancePathAvailableImmediate { get; }
   }

   [ReleasedInterface]
   public interface IDataLocationInformation3 : IDataLocationInformation2
   {
      Guid ApplicationGuid { get; }
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>Visits the expressions of the newer compilers too.</summary>
   [ReleasedInterface]
   public interface IExprVisitor2 : IExprVisitor
   {
      void visit(IHasConstantValueExpression hasconstvalue);
   }

   [ReleasedInterface]
   public interface IScope4 : IScope
   {
      ICompiledPOU GetCompiledPOUById(int nId);
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   using System.Collections;
   using System.Collections.Generic;

   public partial interface IBreakpoint
   {
      /// <summary>The source position of the breakpoint.</summary>
      ISourcePosition Position { get; }

      /// <summary>The indices (in the POU's breakpoint list) of the breakpoints a step over may reach next.</summary>
      int[] Successors { get; }

      /// <summary>The calls a step into may enter; null where the statement calls nothing.</summary>
      IStepInPosition[] StepInSuccessors { get; }
   }

   [ReleasedInterface]
   public interface IBreakpoint3 : IBreakpoint
   {
      /// <summary>The index of the breakpoint of the POU's exception handler; negative where it has none.</summary>
      int ExceptionHandlingSuccessor { get; }
   }

   /// <summary>How a call of a step into is made.</summary>
   public enum KindOfCall
   {
      CALL = 2400,
      CALLI = 2401,
      CALLVIRT = 2402,
      CALLITF = 2403,
      // The kinds the code generators (268, 264) tell apart: the call forms of the compiler (a plain call, an interrupt,
      // an exception-handler and a return call) and the calling conventions of external functions.
      KOC_CALL = CALL, KOC_INT_CALL = 5200, KOC_ATH_CALL = 5201, KOC_RET_CALL = 5202, Stdcall = 5203, Thiscall = 5204,
      Fastcall = 5205, Unknown = 5206,
      // The names the x86-64 code generators (264) read: names of other versions pointed at the same member, the rest their own.
      None = 7900, FBCall = 7901, AliasedFBCall = 7902, ExternalCallOpt = 7903,
      // The names the x86-64 generator V351410 (264) reads: names of other versions pointed at the same member, the rest their own.
      Normal = CALL, DirectIECall = 7904, External = 7905, IndirectCall = 7906, MethodCall = 7907, MightFail = 7908, SystemVSysCall = 7909,
      // The names the x86-64 generator V351400 (264) reads: names of other versions pointed at the same member, the rest their own.
      FBKind = FBCall, FuncKind = KOC_CALL, MethodKind = MethodCall, NoCallKind = None,
      // The names the x86-64 generator V351320 (264) reads: names of other versions pointed at the same member, the rest their own.
      NO_CALL = None, REGULAR_CALL = CALL, AUTO_CALL = 7910, ByIPointer = 7911, ByIReference = 7912, ByPointer = 7913, ByREFERENCE = 7914, EXTENDED_CALL = 7915
   }

   /// <summary>A call that a step into may enter.</summary>
   [ReleasedInterface]
   public interface IStepInPosition
   {
      KindOfCall KindOfCall { get; }

      /// <summary>The id of the called signature.</summary>
      int SignatureId { get; }

      /// <summary>The breakpoint a step out of the call reaches.</summary>
      IBreakpoint StepOutBreakpoint { get; }
   }

   public partial interface IBreakpointList : IEnumerable
   {
      IBreakpoint FindBySourcePosition(ISourcePosition position);

      /// <summary>The breakpoint at the code offset (relative to the POU's code); null where none is.</summary>
      IBreakpoint GetByCodePosition(int nOffset);

      /// <summary>The breakpoint that a step out of the call at the code offset reaches.</summary>
      IBreakpoint GetByStepOutPosition(int nOffset, out IStepInPosition stepInPosition);
   }

   /// <summary>A breakpoint list that also holds the breakpoints a step into sets.</summary>
   [ReleasedInterface]
   public interface IBreakpointCollection
   {
      IBreakpoint GetStepIntoBreakpointBySourcePosition(ISourcePosition position);
   }

   public enum CompiledPOUFlags
   {
      /// <summary>The POU is always stepped through, a breakpoint code may call it.</summary>
      bForceStep = 2400,
      // The names the x86-64 code generators (264) read: names of other versions pointed at the same member, the rest their own.
      ShouldSaveRegisters = 7900,
      // The names the x86-64 generator V351410 (264) reads: names of other versions pointed at the same member, the rest their own.
      HasLocalVars = 7901,
      // The names the x86-64 generator V351400 (264) reads: names of other versions pointed at the same member, the rest their own.
      SysFrame = 7902,
      // The names the x86-64 generator V351320 (264) reads: names of other versions pointed at the same member, the rest their own.
      HasFramePointer = 7903
   }

   [ReleasedInterface]
   public interface ICompiledPOU4 : ICompiledPOU3
   {
      Guid ObjectGuid { get; }
   }

   /// <summary>The compiled POU's members that the breakpoints read (on ICompiledPOU they are extension members).</summary>
   [ReleasedInterface]
   public interface ICompiledPOU10 : ICompiledPOU4
   {
      /// <summary>When the POU was compiled.</summary>
      long TimeStamp { get; }

      /// <summary>The position of the implicit return at the end of the POU; null where it has none.</summary>
      ISourcePosition ImplicitReturnPosition { get; }

      ISourcePosition GetSourcePositionOfBreakpoint(IBreakpoint breakpoint);

      bool GetFlag(CompiledPOUFlags flag);
   }

   public partial interface IForStatement
   {
      IExpression CounterStart { get; }

      IExpression UpperBound { get; }

      /// <summary>The step; null where the loop has none.</summary>
      IExpression By { get; }
   }

   public partial interface IRepeatStatement
   {
      IExpression Condition { get; }
   }

   public partial interface IWhileStatement
   {
      IExpression Condition { get; }
   }

   public partial interface IPragmaIfStatement
   {
      IExpression ConditionExpression { get; }

      IStatement IfThenStatement { get; }

      IElseIf[] ElseIfs { get; }

      IStatement IfElseStatement { get; }
   }

   public partial interface ICallExpression
   {
      /// <summary>The condition of a conditional call; null where it is called always.</summary>
      IExpression Condition { get; }
   }


   public partial interface IVariableExpression
   {
      IVariable GetVariable(IScope scope);
   }

   /// <summary>The expression members the breakpoints read in a compiled scope (on IExpression5 they are extension members).</summary>
   [ReleasedInterface]
   public interface IScopedExpression
   {
      IVariable GetVariable(IScope scope);

      ISignature GetSignatureEx(IScope scope);

      ISignature GetSignature(IScope scope);
   }


   /// <summary>The signature members the breakpoints read (on ISignature they are extension members).</summary>
   [ReleasedInterface]
   public interface ISignatureInterfaces
   {
      /// <summary>The ids of the interfaces the signature implements.</summary>
      int[] InterfaceIds { get; }
   }

   /// <summary>The compile context members the breakpoints call (on ICompileContext they are extension members).</summary>
   [ReleasedInterface]
   public interface ICompileContextBreakpoints
   {
      ICompiledPOU GetPOUByCodePosition(ushort usArea, uint uiOffset);

      /// <summary>The task POU that the task of the signature calls after the POU.</summary>
      ICompiledPOU GetTaskSuccessor(ICompiledPOU cpou, ISignature sign);

      ISignature[] GetSubSignatures(Guid objectGuid);

      IVariable GetWatchVariable(string stName);

      IVariable AddWatchVariable(string stName, ICompiledType type);

      IVariable AddWatchVariable(string stName, ICompiledType type, IDataLocation location);

      void RemoveWatchVariables();

      IDataManager GetDataManager();

      ISignature[] GetAllSignaturesFlatEx();

      string[] InstancePaths(ISignature sign, out IVariable[] variables, out ISignature[] signatures, bool b1, bool b2, bool b3);
   }

   /// <summary>The memory areas of the application's data.</summary>
   [ReleasedInterface]
   public interface IDataManager
   {
      IArea[] Areas { get; }
   }

   [ReleasedInterface]
   public interface ICodegenerator2 : ICodegenerator
   {
      bool SupportSetNextStatement { get; }
   }

   [ReleasedInterface]
   public interface ILanguageModelBuilder9 : ILanguageModelBuilder8, ILanguageModelBuilder5, ILanguageModelBuilder6
   {
      /// <summary>The expression names the variable in the global scope ("__GLOBAL.x" of an instance path).</summary>
      IExpression CreateGlobalScopeExpression(ISourcePosition position, IExpression expression);

      void SetType(IExpression expression, ICompiledType type);
   }

   public partial interface ILMPreCompileSmartCodingService2
   {
      IntellisenseScopeInfoFlags GetIntellisenseScopeInfoForItem(IIdentifierInfo item);
   }

   public static partial class CompileAttributes
   {
      /// <summary>The attribute of the POU that a task calls each cycle.</summary>
      public const string ATTRIBUTE_TASKCYCLE = "taskcycle";
   }

   public class CompiledPOUChangedEventArgs : EventArgs
   {
      public CompiledPOUChangedEventArgs(Guid objectGuid)
      {
         ObjectGuid = objectGuid;
      }

      public Guid ObjectGuid { get; }
   }

   public partial interface ILanguageModelManager30
   {
      /// <summary>A POU was compiled anew.</summary>
      event EventHandler<CompiledPOUChangedEventArgs> CompiledPOUChanged;
   }

   public static class BreakpointsHostMembers
   {
      extension(ICompiledPOU pou)
      {
         public long TimeStamp => ((ICompiledPOU10)pou).TimeStamp;

         public ISourcePosition ImplicitReturnPosition => ((ICompiledPOU10)pou).ImplicitReturnPosition;

         public ISourcePosition GetSourcePositionOfBreakpoint(IBreakpoint breakpoint) => ((ICompiledPOU10)pou).GetSourcePositionOfBreakpoint(breakpoint);

         public bool GetFlag(CompiledPOUFlags flag) => ((ICompiledPOU10)pou).GetFlag(flag);
      }

      extension(IExpression5 expression)
      {
         public IVariable GetVariable(IScope scope) => ((IScopedExpression)expression).GetVariable(scope);

         public ISignature GetSignatureEx(IScope scope) => ((IScopedExpression)expression).GetSignatureEx(scope);
      }

      extension(IVariableExpression expression)
      {
         public ISignature GetSignature(IScope scope) => ((IScopedExpression)expression).GetSignature(scope);
      }

      extension(ISignature signature)
      {
         public int[] InterfaceIds => ((ISignatureInterfaces)signature).InterfaceIds;
      }

      extension(ICompileContext context)
      {
         public ICompiledPOU GetPOUByCodePosition(ushort usArea, uint uiOffset) => ((ICompileContextBreakpoints)context).GetPOUByCodePosition(usArea, uiOffset);

         public ICompiledPOU GetTaskSuccessor(ICompiledPOU cpou, ISignature sign) => ((ICompileContextBreakpoints)context).GetTaskSuccessor(cpou, sign);

         public ISignature[] GetSubSignatures(Guid objectGuid) => ((ICompileContextBreakpoints)context).GetSubSignatures(objectGuid);

         public IVariable GetWatchVariable(string stName) => ((ICompileContextBreakpoints)context).GetWatchVariable(stName);

         public IVariable AddWatchVariable(string stName, ICompiledType type) => ((ICompileContextBreakpoints)context).AddWatchVariable(stName, type);

         public IVariable AddWatchVariable(string stName, ICompiledType type, IDataLocation location) => ((ICompileContextBreakpoints)context).AddWatchVariable(stName, type, location);

         public void RemoveWatchVariables() => ((ICompileContextBreakpoints)context).RemoveWatchVariables();

         public IDataManager GetDataManager() => ((ICompileContextBreakpoints)context).GetDataManager();

         public ISignature[] GetAllSignaturesFlatEx() => ((ICompileContextBreakpoints)context).GetAllSignaturesFlatEx();

         public string[] InstancePaths(ISignature sign, out IVariable[] variables, out ISignature[] signatures, bool b1, bool b2, bool b3)
            => ((ICompileContextBreakpoints)context).InstancePaths(sign, out variables, out signatures, b1, b2, b3);
      }

      extension(ILanguageModelManager manager)
      {
         /// <summary>The typifier of the whole application's scope.</summary>
         public IExpressionTypifier CreateTypifier(Guid guidApplication) => manager.CreateTypifier(guidApplication, -1, false, false);
      }

      extension(IToken token)
      {
         /// <summary>The offset of the token in the scanned text.</summary>
         public int PositionOffset => ((IScannedToken)token).PositionOffset;
      }
   }

   /// <summary>The token members the breakpoints read (on IToken they are extension members).</summary>
   [ReleasedInterface]
   public interface IScannedToken
   {
      int PositionOffset { get; }
   }
}

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
   public enum SignatureFlagInternal
   {
      GenericImpl = 2400,
      SF_GENERICCONST = 2401
   }

   public partial interface _ISignature
   {
      bool GetFlagInternal(SignatureFlagInternal flag);
   }
}

namespace PELTELOR.ElreVia.Core.Online
{
   /// <summary>The operating state flags under the names the breakpoints (022) read.</summary>
   public static class OperatingStateFlags
   {
      /// <summary>The application halted before an exception.</summary>
      public const OperatingState BeforeException = OperatingState.EXCEPTION;
   }

   public static class OnlineStateFlags
   {
      public const OperatingState Flowcontrol = OperatingState.FLOW_ENABLE;
   }

   public partial interface IOnlineManager13
   {
      event CurrentPositionChangedEventHandler CurrentPositionChanged;

      event OperatingStateChangedEventHandler OperatingStateChanged;

      event BeforeApplicationLoginEventHandler BeforeApplicationLogin;

      IOnlineApplication[] GetLoggedInApplications(bool bIgnoreHidden);

      bool CheckActiveApplicationFeatureSupport(OnlineFeatureEnum feature);

      bool CheckOnlineApplicationFeatureSupport(OnlineFeatureEnum feature, IOnlineApplication onlineApplication);

      void UpdateFeatureSupport(IProject oldProject, IProject newProject);
   }

   public static class BreakpointEventArgsMembers
   {
      extension(BreakpointEventArgs e)
      {
         /// <summary>The area of the data breakpoint hit.</summary>
         public ushort AreaDataBP => e.DataArea;

         public int OffsetDataBP => e.DataOffset;
      }
   }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   using System.Collections.Generic;
   using PELTELOR.ElreVia.Core.LanguageModel;
   using PELTELOR.ElreVia.Core.Messages;

   [ReleasedInterface]
   public interface ICompileUtilities7 : ICompileUtilities6
   {
      /// <summary>Whether a message of the typified online expression keeps it from being used as a variable reference.</summary>
      bool ContainsOnlineVarReferenceRelevantError(IEnumerable<IMessage> messages);
   }

}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   using PELTELOR.ElreVia.LanguageModelUtilities;

   public static class CompileUtilitiesBreakpointsMembers
   {
      extension(ICompileUtilities3 utilities)
      {
         public ISignature GetCalledSignatureForStackVariable(IVarRef2 varRef, out IExpression callingExpression)
            => utilities.GetCalledSignatureForStackVariable((IVarRef3)varRef, out callingExpression);
      }
   }
}

namespace PELTELOR.ElreVia
{
   /// <summary>The platform's scaling of forms to the screen's resolution; here the screen of this machine.</summary>
   public static class ScalingMeasuringForm
   {
      public static System.Drawing.SizeF ScalingFactors
      {
         get
         {
            using (var g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
               return new System.Drawing.SizeF(g.DpiX / 96f, g.DpiY / 96f);
         }
      }
   }
}
