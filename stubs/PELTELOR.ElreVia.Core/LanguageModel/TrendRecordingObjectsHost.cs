// Stand-in for the IDE platform's language-model builder members that the trend recording objects (657) call and the
// other host pieces do not give in that form (the host that loads the plug-in parts is not rebuilt): the builder's
// members of other interface versions, called on ILanguageModelBuilder and handed to the version that has them
// (ILanguageModelBuilder5/6); a message or attribute of a global variable list; a function block's methods, base
// and online-change inhibition and a list's init slot (newer builder versions); a reference to a POU; and a
// placeholder for a host namespace that the trend recording editor (656) names only in a using line. (The enum names
// 657 reads are added in the enums themselves: VarFlag, Operator, SignatureFlag, TypeClass, ShowAttribute, UUIDVersion,
// UploadProgress, SyncOnlineFileTiming, PSChangeAction.) Called members only.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public partial interface ILanguageModelBuilder
   {
      /// <summary>A reference to a POU (or a member of one, such as an enumeration's value) by its expression.</summary>
      IPouReference CreatePouReference(IExprementPosition position, IExpression expression);

      /// <summary>Whether the POU is defined, the operand of a {IF defined(...)} pragma.</summary>
      IDefinedExpression CreateDefinedExpression(IExprementPosition position, IPouReference reference);
   }

   public partial interface IDefinedExpression : IExpression { }

   /// <summary>The builder members as the trend recording objects (657) call them, handed to the versions that have them.</summary>
   public static class LanguageModelBuilderTrendMembers
   {
      extension(ILanguageModelBuilder builder)
      {
         public IIndexAccessExpression CreateIndexAccessExpression(ISourcePosition position, IExpression array, IExpression index)
            => (IIndexAccessExpression)((ILanguageModelBuilder6)builder).CreateIndexAccessExpression(position, array, index);

         public IDeRefAccessExpression CreateDeRefAccessExpression(ISourcePosition position, IExpression pointer)
            => (IDeRefAccessExpression)((ILanguageModelBuilder6)builder).CreateDeRefAccessExpression(position, pointer);

         public IExpressionStatement CreateExpressionStatement(IExpression expression)
            => ((ILanguageModelBuilder6)builder).CreateExpressionStatement(expression);

         public IExpressionStatement CreateCallStatement(ISourcePosition position, IExpression callee, IExpression instance, IExpression result, List<IAssignmentExpression> inputs, List<IAssignmentExpression> outputs)
            => (IExpressionStatement)((ILanguageModelBuilder6)builder).CreateCallStatement(position, callee, instance, result, inputs, outputs);

         public IStatement CreateForStatement(ISourcePosition position, IAssignmentExpression init, IExpression upperBound, IExpression step, ISequenceStatement body)
            => ((ILanguageModelBuilder6)builder).CreateForStatement(position, init, upperBound, step, body);

         public IExpression CreateOperatorExpression(ISourcePosition position, Operator op, IExpression left, IExpression right)
            => ((ILanguageModelBuilder6)builder).CreateOperatorExpression(position, op, left, right);

         public IExpression CreateOperatorExpression(ISourcePosition position, Operator op, List<IExpression> operands)
            => ((ILanguageModelBuilder6)builder).CreateOperatorExpression(position, op, operands);

         /// <summary>A call whose result has the given type (the type is the call's own: the result is not stored).</summary>
         public ICallExpression2 CreateCallExpression(IExprementPosition position, IExpression callee, IExpression instance, ICompiledType resultType, List<IAssignmentExpression> inputs, List<IAssignmentExpression> outputs)
            => ((ILanguageModelBuilder5)builder).CreateCallExpression(position, callee, instance, null, inputs, outputs);

         public IThisExpression CreateThisExpression(IExprementPosition position)
            => ((ILanguageModelBuilder5)builder).CreateThisExpression(position);

         /// <summary>A literal of the type, written in the radix (the value is the same in any radix).</summary>
         public ILiteralExpression CreateLiteralExpression(ISourcePosition position, long lValue, TypeClass type, int nRadix)
            => builder.CreateLiteralExpression(position, lValue, type);

         /// <summary>An {IF ...} pragma without an {ELSE} part.</summary>
         public IStatement CreatePragmaIfStatement(IExprementPosition position, IExpression condition, ISequenceStatement2 thenBlock)
            => builder.CreatePragmaIfStatement(position, condition, thenBlock, null);

         /// <summary>An IF statement without an ELSE part.</summary>
         public IIfStatement CreateIfStatement(IExprementPosition position, IExpression condition, ISequenceStatement2 thenBlock)
            => builder.CreateIfStatement(position, condition, thenBlock, null);
      }

      extension(ILanguageModelBuilder3 builder)
      {
         public ICallExpression2 CreateNonFormalCallExpression(IExprementPosition position, IExpression callee, IExpression instance, IExpression result, IList<IExpression> inputs, List<IAssignmentExpression> outputs)
            => ((ILanguageModelBuilder5)builder).CreateNonFormalCallExpression(position, callee, instance, result, inputs, outputs);
      }

      extension(IHasVarDeclaration declaration)
      {
         public void Initialize(ILanguageModelBuilder lmb, Guid guidObject, Guid guidMessage)
            => declaration.Initialize((ILanguageModelBuilder6)lmb, guidObject, guidMessage);
      }

      extension(IFunctionBlockBuilder functionBlock)
      {
         public void AddMethod(IMethodBuilder method) => ((IFunctionBlockBuilder3)functionBlock).AddMethod(method);

         public void SetExtends(IExprementPosition position, string stNamespace, string stBase)
            => ((IFunctionBlockBuilder2)functionBlock).SetExtends(position, stNamespace, stBase);

         public void SetInhibitOnlineChange(bool bInhibit) => ((IFunctionBlockBuilder3)functionBlock).SetInhibitOnlineChange(bInhibit);
      }

      extension(IGVLBuilder2 gvl)
      {
         /// <summary>An error on the list's declaration, reported for no particular object or position.</summary>
         public void AddErrorMessage(string stMessage) => gvl.AddMessage(stMessage, Severity.Error, Guid.Empty, null, 0);

         public void SetGlobalInitSlot(string stSlot) => ((IGVLBuilder3)gvl).SetGlobalInitSlot(stSlot);

         /// <summary>An attribute of the list's declaration (a list has the one declaration section).</summary>
         public void AddAttribute(IExprementPosition position, VarFlag flag, string stAttribute) => gvl.AddAttribute(stAttribute);
      }
   }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   /// <summary>The function block builder of the version that adds methods and the online-change inhibition.</summary>
   [ReleasedInterface]
   public interface IFunctionBlockBuilder3 : IFunctionBlockBuilder2
   {
      void AddMethod(IMethodBuilder method);

      /// <summary>With true, a change of the block's declaration forbids an online change of the application.</summary>
      void SetInhibitOnlineChange(bool bInhibit);
   }

   /// <summary>The global variable list builder of the version that sets the slot its variables are initialised in.</summary>
   [ReleasedInterface]
   public interface IGVLBuilder3 : IGVLBuilder2
   {
      void SetGlobalInitSlot(string stSlot);
   }
}

namespace PELTELOR.ElreVia.VisualElem.GuidedDialog { public static class TrendRecordingNamespaceDoc { } }
