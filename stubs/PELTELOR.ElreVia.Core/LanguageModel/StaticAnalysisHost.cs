// Stand-in for the platform members that the static analysis part (649) calls: the check box states of its
// tree tables and the language-model members; written from their callers, called members only.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Controls.Controls
{
   /// <summary>The check box states of a tree-table cell with several states.</summary>
   public enum SeveralCheckedStates
   {
      Unchecked = 0,
      UnChecked = Unchecked,
      Checked,
      CheckedBoldBlue,
      CheckedBlueWithOthers
   }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   public abstract partial class AbstractTreeTableModel
   {
      /// <summary>The column of the model at that index (the metrics table keeps each metric's guid in its Tag).</summary>
      public DefaultTreeTableModel.Column GetColumn(int nColumnIndex) => UnderlyingModel.GetColumn(nColumnIndex);
   }
}

namespace PELTELOR.ElreVia.StaticAnalysisTreeModel
{
   /// <summary>The states of a rule's check box in the static analysis rule tree.</summary>
   public enum ThreeCheckedStates
   {
      Unchecked,
      CheckedRed,
      CheckedYellow,
      CheckedGrayed,
      CheckedLightGrayed
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   using System.Linq;
   using PELTELOR.ElreVia.Core.Components;
   using PELTELOR.ElreVia.Core.Messages;

   [ReleasedInterface]
   public partial interface ILanguageModelManager23 : ILanguageModelManager22
   {
      /// <summary>Raised after the language model has put out the messages of a build.</summary>
      event EventHandler<MessageOutputEventArgs> AfterMessageOutput;

      event CompileEventHandler AfterCompile;

      event CompileEventHandler AfterLocation;

      event CompileEventHandler AfterGenerateCode;

      /// <summary>The pre-compile contexts of the pool, the applications and the libraries.</summary>
      IPreCompileContext[] PrecompileContexts { get; }

      /// <summary>The methods of a function block or interface, those it inherits included.</summary>
      ISignature[] GetAllMethods(ISignature7 signature, Guid guidApplication);
   }

   public class MessageOutputEventArgs : EventArgs
   {
   }

   /// <summary>A compile context with the cross-reference, address and task queries of the static analysis.</summary>
   [ReleasedInterface]
   public interface ICompileContext7 : ICompileContext6
   {
      /// <summary>The places in the code of the signature codeId where the variable of the signature is accessed.</summary>
      IList<ICodePosition> GetReferencePositionsOfPOUEx(int nCodeId, int nSignatureId, int nVariableId);

      /// <summary>Where an address lies in memory; bComplete is false where the address leaves parts open.</summary>
      IDataLocation LocateAddress(out bool bComplete, IDirectVariable address);

      IDirectVariableCrossRefTable GetDirectVariableTable();

      /// <summary>The pre-compile contexts of the libraries the application uses.</summary>
      IPreCompileContext[] LibraryContexts { get; }

      ITaskInfo[] GetTasksReferencingSignature(ISignature signature);
   }

   /// <summary>The direct addresses (%I, %Q, %M) that the code names, and where.</summary>
   [ReleasedInterface]
   public interface IDirectVariableCrossRefTable
   {
      IDirectVariable[] AllDirectVariables { get; }

      IAddressCrossReference[] GetCrossReferencesOfDirectVariable(IDirectVariable variable);
   }

   [ReleasedInterface]
   public interface IAddressCrossReference
   {
      int CodeId { get; }

      IAddressCodePosition[] Positions { get; }
   }

   [ReleasedInterface]
   public interface IAddressCodePosition
   {
      AccessFlag Access { get; }

      long EditorPosition { get; }

      short PositionOffset { get; }

      /// <summary>The size in bytes of what is accessed; zero for a bit.</summary>
      long TypeSize { get; }
   }

   public partial interface IDirectVariable
   {
      bool IsEqual(IDirectVariable other);
   }

   [ReleasedInterface]
   public partial interface IPreCompileContext10 : IPreCompileContext9
   {
      /// <summary>The signatures of the context with the ones nested in them, in one list.</summary>
      IList<ISignature4> GetAllSignaturesFlat();
   }

   [ReleasedInterface]
   public partial interface ISignature7 : ISignature6
   {
   }

   public partial interface ISignature6
   {
      /// <summary>The pre-compile id of the signature the signature is nested in; -1 for a top-level one.</summary>
      int PrecompileParentId { get; }
   }

   public partial interface ICompiledPOU
   {
      string Name { get; }

      IStatement ParseTree { get; }
   }

   [ReleasedInterface]
   public interface ICompiledPOU6 : ICompiledPOU
   {
      /// <summary>The object that messages about the POU point at.</summary>
      Guid MessageGuid { get; }
   }

   public partial interface IIfStatement
   {
      IExpression Condition { get; }

      IStatement IfThen { get; }

      IElseIf[] ElseIf { get; }

      IStatement IfElse { get; }
   }

   [ReleasedInterface]
   public interface IElseIf
   {
      IExpression Condition { get; }

      IStatement Controlled { get; }
   }

   public partial interface ICaseStatement
   {
      IExpression Switch { get; }

      ICase[] Cases { get; }

      IStatement Else { get; }
   }

   [ReleasedInterface]
   public interface ICase
   {
      IStatement Label { get; }

      IStatement Controlled { get; }
   }

   public enum StatementFlag
   {
      None = 0,
      /// <summary>The expressions of the statement have no types yet.</summary>
      ExprNotTypified = 1,
      /// <summary>A breakpoint can be set at the statement (read by the breakpoints, 022).</summary>
      BreakpointPosition = 2,
      /// <summary>The compiler added the statement; the ladder object's code generator (588) writes none for it.</summary>
      IsImplicit = 4
   }

   public partial interface IStatement
   {
      bool GetFlag(StatementFlag flag);
   }

   [ReleasedInterface]
   public interface IExpressionTypifier5 : IExpressionTypifier2
   {
      void TypifyAndCheckStatement(IStatement statement, out IEnumerable<IMessage> messages);
   }

   [ReleasedInterface]
   public interface _IStringLiteralExpression2 : ILiteralExpression
   {
      StringEncoding StringEncoding { get; }
   }

   [ReleasedInterface]
   public partial interface ICastExpression : IExpression { }

   [ReleasedInterface]
   public partial interface INewExpression : IExpression { }

   [ReleasedInterface]
   public interface ITypeExpression : IExpression { }

   [ReleasedInterface]
   public partial interface IIsEnumTypeExpression : IExpression { }

   [ReleasedInterface]
   public partial interface ICompilerVersionExpression : IExpression { }

   [ReleasedInterface]
   public partial interface IHasConstantValueExpression : IExpression { }

   [ReleasedInterface]
   public partial interface ITypeDeclarationStatement : IStatement { }

   [ReleasedInterface]
   public partial interface IEnumDeclarationStatement : IStatement { }

   [ReleasedInterface]
   public partial interface IEnumDeclarationListStatement : IStatement { }

   public partial interface ISignature
   {
      /// <summary>The variable of the signature with that id; null where it holds none.</summary>
      IVariable this[int nVariableId] { get; }
   }

   public static class StaticAnalysisHostMembers
   {
      extension(ILiteralValue value)
      {
         /// <summary>The value as a 32-bit integer; bOk is false for a literal that is no integer or out of range.</summary>
         public int GetInt(out bool bOk)
         {
            long lValue = value.KindOf == KindOfLiteral.UnsignedLong ? (long)Math.Min(value.UnsignedLong, (ulong)long.MaxValue) : value.SignedLong;
            bOk = (value.KindOf == KindOfLiteral.SignedLong || value.KindOf == KindOfLiteral.UnsignedLong) && lValue >= int.MinValue && lValue <= int.MaxValue;
            return bOk ? (int)lValue : 0;
         }

         /// <summary>The text of a string literal; bOk is false for any other literal.</summary>
         public string GetString(ref bool bOk)
         {
            ILiteralValue2 value2 = value as ILiteralValue2;
            bOk = value.KindOf == KindOfLiteral.String && value2 != null;
            return bOk ? value2.String : null;
         }
      }

      extension(ICompileContext context)
      {
         public ICompiledPOU GetCompiledPOUById(int nId) => ((ICompileContext13)context).GetCompiledPOUById(nId);
      }

      extension(ICompileContextCommon context)
      {
         /// <summary>The signatures of a compile or pre-compile context.</summary>
         public IEnumerable<ISignature> AllSignatures => context is ICompileContext13 compileContext
            ? compileContext.AllSignatures
            : ((IPreCompileContext10)context).GetAllSignaturesFlat().Cast<ISignature>();
      }

      extension(ILanguageModelManager21 manager)
      {
         public ISignature[] GetAllMethods(ISignature7 signature, Guid guidApplication) => ((ILanguageModelManager23)manager).GetAllMethods(signature, guidApplication);
      }
   }
}

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
   using PELTELOR.ElreVia.Core.Components;

   /// <summary>The language model manager's internal members under one name: the compile contexts by application.</summary>
   [ReleasedInterface]
   public partial interface _ILanguageModelManagerConsolidated
   {
      _ICompileContext this[Guid guidApplication] { get; set; }

      _ICompileContext GetReferenceContext(Guid guidApplication);

      void SetReferenceContext(Guid guidApplication, _ICompileContext context, bool bKeep);
   }
}
