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
   public class PSQueryRollbackEventArgs : EventArgs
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
   public partial interface IForStatement
   {
      IExpression Counter { get; }
      IExpression Condition { get; }
   }

   public partial interface IPragmaIfStatement : IStatement { }

   public partial interface IPragmaAssertion
   {
      IExpression ConditionExpression { get; }
   }

   public partial interface ICastExpression
   {
      IExpression ExprWithType { get; }
      IExpression Base { get; }
   }

   public partial interface INewExpression
   {
      IExpression Count { get; }
   }

   public partial interface IVariableDeclarationListStatement
   {
      VarFlag Flags { get; }
   }

   public partial interface IPOUDeclarationStatement
   {
      IVariableDeclarationListStatement[] DeclarationLists { get; }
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
