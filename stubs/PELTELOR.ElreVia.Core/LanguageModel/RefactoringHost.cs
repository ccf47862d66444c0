// Stand-in for the IDE platform host members that the refactoring plug-in (254) calls: the visitor of the
// language model's tree that leaves the descent to the pre-compile utilities' standard traversal (and may
// abort it), the message category that survives a primary project switch, the rollback query of the project
// structure, and the compiled POU of the language-model manager's internal interfaces. Called members only.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>The walk of a standard tree traversal; Abort set by a visitor ends it.</summary>
   [ReleasedInterface]
   public interface IStandardTraverser
   {
      bool Abort { get; set; }
   }

   /// <summary>
   /// A visitor of every node kind that descends into no child itself: the standard traversal walks the tree
   /// and hands each node to it (variables and component accesses with their access and scope).
   /// </summary>
   [ReleasedInterface]
   public interface IExprementVisitorNoTraversion
   {
      IStandardTraverser Traverser { get; set; }
      void visit(ICompiledPOU cpou);
      void visit(IWhileStatement whilst);
      void visit(IRepeatStatement repeat);
      void visit(IForStatement forloop);
      void visit(IExitStatement exit);
      void visit(IContinueStatement cont);
      void visit(ISequenceStatement seq);
      void visit(IAssignmentExpression assign);
      void visit(IIfStatement ifst);
      void visit(IReturnStatement returnst);
      void visit(IJumpStatement gotost);
      void visit(ILabelStatement label);
      void visit(ICommentStatement comment);
      void visit(IPragmaStatement pragma);
      void visit(IExpressionStatement expstat);
      void visit(ICallExpression call);
      void visit(IOperatorExpression op);
      void visit(IConversionExpression conv);
      void visit(ICastExpression cast);
      void visit(IThisExpression thisexp);
      void visit(IBaseExpression baseexp);
      void visit(ILiteralExpression literal);
      void visit(IAddressExpression address);
      void visit(IVariableExpression variable, AccessFlag access, IPrecompileScope5 scope);
      void visit(IIndexAccessExpression indexaccess);
      void visit(ICompoAccessExpression compo, AccessFlag access, IPrecompileScope5 scope);
      void visit(IDeRefAccessExpression deref);
      void visit(IGlobalScopeExpression globexp);
      void visit(ISystemScopeExpression systemscope);
      void visit(IEmptyStatement empty);
      void visit(ICaseRangeExpression caserange);
      void visit(ICaseLabelStatement caselabel);
      void visit(ICaseStatement casest);
      void visit(IErrorExpression errorexp);
      void visit(INullExpression errorexp);
      void visit(IQualifiedNameExpression qne);
      void visit(IVariableDeclarationStatement vds);
      void visit(IVariableDeclarationListStatement vdls);
      void visit(IPOUDeclarationStatement pds);
      void visit(ITypeDeclarationStatement tds);
      void visit(IEnumDeclarationStatement eds);
      void visit(IEnumDeclarationListStatement eds);
      void visit(IDefineReference defref);
      void visit(IVariableReference varref);
      void visit(ITypeReference typeref);
      void visit(IPouReference pouref);
      void visit(IDefinedExpression defexp);
      void visit(IPragmaOperatorExpression popexp);
      void visit(IPragmaIfStatement pifst);
      void visit(IBreakPointStatement bpstate);
      void visit(IDefineStatement defstate);
      void visit(IHasTypeExpression hastype);
      void visit(IIsEnumTypeExpression isenumtype);
      void visit(IHasAttributeExpression hasattribute);
      void visit(IHasValueExpression hasvalue);
      void visit(IHasConstantValueExpression hasvalue);
      void visit(IPragmaAssertion assertion);
      void visit(ICompilerVersionExpression compversion);
      void visit(INewExpression newexp);
      void visit(ITypeExpression newexp);
   }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   public partial interface IPreCompileUtilities7
   {
      /// <summary>Walks the tree below the exprement and hands each node to the visitor, until its traverser aborts.</summary>
      void DoStandardTreeTraversal(IExprementVisitorNoTraversion visitor, ISignature4 signature, IPreCompileContext9 context, IExprement exprement);
   }
}

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
   /// <summary>The compiled POU as the language-model manager hands it out internally.</summary>
   [ReleasedInterface]
   public interface _ICompiledPOU : ICompiledPOU
   {
   }
}

namespace PELTELOR.ElreVia.Core.Messages
{
   /// <summary>A message category that tells whether its messages are removed when the primary project switches.</summary>
   [ReleasedInterface]
   public interface IMessageCategory2 : IMessageCategory
   {
      bool DeleteOnPrimaryProjectSwitch { get; }
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   /// <summary>Asks the handlers whether the structural changes of a compound action are rolled back.</summary>
   public partial class PSQueryRollbackEventArgs : EventArgs
   {
      public PSQueryRollbackEventArgs(PSChangedEventArgs changedEventArgs)
      {
         ChangedEventArgs = changedEventArgs;
      }

      public PSChangedEventArgs ChangedEventArgs { get; }

      public bool RollbackRequested { get; private set; }

      public void DoRollback()
      {
         RollbackRequested = true;
      }
   }

   public delegate void PSQueryRollbackEventHandler(object sender, PSQueryRollbackEventArgs e);
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   // The parts of the statements and expressions that the refactoring's visitors register (254).
   public partial interface IPragmaIfStatement : IStatement { }

   public partial interface IForStatement
   {
      IExpression Counter { get; }
      IExpression Condition { get; }
   }

   public partial interface IVariableDeclarationListStatement
   {
      VarFlag Flags { get; }
   }

   // Nodes of the tree like the others: they stand at a source position.
   public partial interface IVariableReference : IExprement { }
   public partial interface ITypeReference : IExprement { }
   public partial interface IPouReference : IExprement { }
   public partial interface IDefineReference : IExprement { }
   public partial interface IDefineStatement : IExprement { }
   public partial interface IDefinedExpression : IExprement { }
   public partial interface IHasTypeExpression : IExprement { }
   public partial interface IHasValueExpression : IExprement { }
   public partial interface IHasAttributeExpression : IExprement { }
   public partial interface IPragmaOperatorExpression : IExprement { }
}

namespace PELTELOR.ElreVia.Compiler
{
   /// <summary>The cross-reference service as the refactoring (254) asks it: the references of a variable (or of the
   /// signature) under a new name within an application, a signature's qualified name, and a node made by hand.</summary>
   public partial interface ICrossReferenceService4 : ICrossReferenceService3
   {
      System.Collections.Generic.IList<PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode> GetCrossReferenceNodesWithinApplication(ISignature signature, IVariable variable, string stNewName,
         CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType, Guid guidApplication);

      string GetQualifiedNameOfSignature(ISignature signature);

      PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode CreateNode(string stName, IAccessInfo accessInfo, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType);
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>The scanner's switches for comments, pragmas and line ends as their own tokens (254); a scanner that
   /// does not implement this version returns none of them.</summary>
   [ReleasedInterface]
   public interface IScanner6 : IScanner
   {
      bool IncludeComments { get; set; }
      bool IncludePragmas { get; set; }
      bool IncludeEndOfLines { get; set; }
   }

   public static class ScannerSwitches
   {
      extension(IScanner scanner)
      {
         public bool IncludeComments
         {
            get => (scanner as IScanner6)?.IncludeComments ?? false;
            set { if (scanner is IScanner6 s6) s6.IncludeComments = value; }
         }

         public bool IncludePragmas
         {
            get => (scanner as IScanner6)?.IncludePragmas ?? false;
            set { if (scanner is IScanner6 s6) s6.IncludePragmas = value; }
         }

         public bool IncludeEndOfLines
         {
            get => (scanner as IScanner6)?.IncludeEndOfLines ?? false;
            set { if (scanner is IScanner6 s6) s6.IncludeEndOfLines = value; }
         }
      }
   }

   /// <summary>The identifier flags the refactoring tests (names of IdFlags).</summary>
   public static partial class IdentifierInfoFlag
   {
      public const IdFlags POUCall = (IdFlags)0x40000;
      // Read by the browser commands (434): the scope of the identifier, as AccessInfoFlags gives it.
      public const IdFlags Global = (IdFlags)0x0100;
      public const IdFlags LocalVariable = (IdFlags)0x0200;
   }

   /// <summary>The scope of an identifier within its flags (254).</summary>
   public static class AccessInfoFlags
   {
      public const IdFlags ScopeMask = (IdFlags)0x0F00;
      public const IdFlags Global = (IdFlags)0x0100;
   }

   /// <summary>The names the refactoring gives accesses of a cross reference.</summary>
   public static class AccessType
   {
      public const AccessFlag ValueWrite = AccessFlag.Write;
      public const AccessFlag NameSpaceAccess = (AccessFlag)0x200000;
   }

   [ReleasedInterface]
   public interface ISequenceStatement3 : ISequenceStatement2
   {
      System.Collections.Generic.IEnumerable<IStatement> StatementList { get; }
   }

   public static class CaseLabelCases
   {
      extension(IStatement label)
      {
         /// <summary>The values of a case label.</summary>
         public IExpression[] cases => (label as ICaseLabelStatement)?.cases ?? Array.Empty<IExpression>();
      }
   }

   public delegate void SignatureChangedEventHandler(object sender, SignatureChangedEventArgs e);

   public enum ELMPreCompileSetType
   {
      lmpstGeneric = 3500
   }

   /// <summary>The pre-compile service that finds a signature in a kind of pre-compile set.</summary>
   [ReleasedInterface]
   public interface ILMPreCompileService2 : ILMPreCompileService
   {
      ISignature FindSignature(ELMPreCompileSetType setType, Guid objectGuid, out ILMPreCompileSet precompileSet);
   }

   /// <summary>The pre-compile service that tells when its checks are done.</summary>
   [ReleasedInterface]
   public interface ILMPreCompileCheckerService
   {
      event CompileEventHandler AfterPrecompileChecksDone;
   }

   public static class RefactoringManagerMembers
   {
      extension(ILanguageModelManager22 manager)
      {
         /// <summary>Ends the pending pre-compile checks; the stand-in checks at once, so nothing is pending.</summary>
         public void FinishPrecompileChecks() { }
      }

      extension(PELTELOR.ElreVia.LanguageModelUtilities.IPreCompileUtilities7 utilities)
      {
         /// <summary>The keyword of the declaration section of a variable (VAR, VAR_INPUT, ...), from its flags.</summary>
         public string GetScopeDeclarationIdentifier(IVariable variable)
         {
            if (variable == null) return null;
            if (variable.HasFlag(VarFlag.Inout)) return "VAR_IN_OUT";
            if (variable.HasFlag(VarFlag.Input)) return "VAR_INPUT";
            if (variable.HasFlag(VarFlag.Output)) return "VAR_OUTPUT";
            if (variable.HasFlag(VarFlag.Global)) return "VAR_GLOBAL";
            if (variable.HasFlag(VarFlag.External)) return "VAR_EXTERNAL";
            if (variable.HasFlag(VarFlag.Temp)) return "VAR_TEMP";
            if (variable.HasFlag(VarFlag.Static)) return "VAR_STAT";
            return "VAR";
         }
      }

      extension(ICrossReferenceService service)
      {
         public System.Collections.Generic.IList<PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode> GetCrossReferenceNodesWithinApplication(string stSignature, string stVariable, Guid objectGuid,
            CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType, Guid guidApplication)
            => (service as PELTELOR.ElreVia.Compiler.ICrossReferenceService4)?.GetCrossReferenceNodesWithinApplication(null, null, stVariable, searchType, occurence, matchType, guidApplication)
               ?? new System.Collections.Generic.List<PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode>();
      }
   }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   /// <summary>A cross reference with the nodes that belong to it and the object of its position (254).</summary>
   [ReleasedInterface]
   public interface ICrossReferenceNode3 : ICrossReferenceNode2
   {
      System.Collections.Generic.IEnumerable<ICrossReferenceNode> AdditionalNodes { get; }
      Guid PositionGuid { get; }
   }

   public static class CrossReferenceNodeMembers
   {
      extension(ICrossReferenceNode2 node)
      {
         public System.Collections.Generic.IEnumerable<ICrossReferenceNode> AdditionalNodes
            => (node as ICrossReferenceNode3)?.AdditionalNodes ?? Array.Empty<ICrossReferenceNode>();

         public Guid PositionGuid => (node as ICrossReferenceNode3)?.PositionGuid ?? node.ObjectGuid;
      }
   }
}

namespace PELTELOR.ElreVia.Core.Objects
{
   public partial class ObjectSetEventArgs
   {
      public ObjectSetEventArgs() { }

      public ObjectSetEventArgs(IMetaObject metaObject, bool bCommit)
      {
         MetaObject = metaObject;
         Commit = bCommit;
      }

      public IMetaObject MetaObject { get; }

      /// <summary>True where the object was set for good (not during a transaction's try).</summary>
      public bool Commit { get; }
   }

   public partial class PSChangedEventArgs
   {
      public int ProjectHandle { get; set; }
   }

   public partial interface IProjectStructure6
   {
      event EventHandler<PSQueryRollbackEventArgs> QueryRollback;
   }

   public sealed partial class HostProjectStructure
   {
      public event EventHandler<PSQueryRollbackEventArgs> QueryRollback;

      internal void OnQueryRollback(PSQueryRollbackEventArgs e) => QueryRollback?.Invoke(this, e);
   }

   public static class MetaObjectNamespace
   {
      extension(IMetaObject metaObject)
      {
         /// <summary>The namespace in which the object's name must be unique.</summary>
         public Guid Namespace => metaObject.Object?.Namespace ?? Guid.Empty;
      }
   }
}
