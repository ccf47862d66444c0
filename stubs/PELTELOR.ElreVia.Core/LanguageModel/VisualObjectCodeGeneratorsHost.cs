// Stand-in for the IDE platform (the host, not rebuilt): the language model pieces the visual object's code
// generators (666) call in forms the other host pieces do not give: a variable reference and a pragma operator are
// expressions; the builder's declarations of an instance with its FB_init assignments, of a structure and of a
// variable at a direct address, a repeated array initialization, a compiler define's reference, the hasattribute
// check of a POU, the position of a built expression, an empty statement, a sequence of a statement list, an
// assertion of any condition, a FOR loop over one statement, a compiler message with its id; a POU declaration's
// return type, base and declaration lists; the removal of an object's language model with its flag; and the host's
// expression finder (the variable accesses of an expression, its errors to a handler); a literal expression's value.
// Forms that another builder version holds are handed on to it; the new ones are declared on new host interfaces.
// Called members only.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>A variable reference is an expression (the operand of defined(...), of a pragma IF).</summary>
   public partial interface IVariableReference : IExpression { }

   /// <summary>A pragma operator expression is an expression (the condition of a pragma IF or assertion).</summary>
   public partial interface IPragmaOperatorExpression : IExpression { }

   /// <summary>The builder members of the visual object's generators that no other builder version holds.</summary>
   [ReleasedInterface]
   public interface ILanguageModelBuilderCodeGenerators
   {
      /// <summary>The declaration of a function block instance with the assignments of its FB_init call.</summary>
      IStatement CreateInstanceVariableDeclarationStatement(IExprementPosition position, string stName, ICompiledType type, IExpression initValue, IDirectVariable address, List<IAssignmentExpression> fbInitAssignments);

      /// <summary>TYPE name (EXTENDS base) : STRUCT members END_STRUCT END_TYPE.</summary>
      IStatement CreateStructDeclaration(IExprementPosition position, string stName, IExpression optBase, ISequenceStatement optAttributes, ISequenceStatement members, int nFlags);

      /// <summary>count(init): the initialization repeated for count array elements.</summary>
      IExpression CreateMultipleIndexInitialisation(IExprementPosition position, IExpression count, IExpression initialization);

      /// <summary>A compiler define named as the operand of defined(...).</summary>
      IVariableReference CreateDefineReference(IExprementPosition position, string stDefine);

      /// <summary>The pragma condition hasattribute(pou, 'attribute').</summary>
      IExpression CreateHasAttributeExpression(IExprementPosition position, IPouReference pou, string stAttribute);

      /// <summary>Sets the source position of an expression built before.</summary>
      void SetExprementPosition(IExprementPosition position, IExpression expression);
   }

   /// <summary>A POU declaration whose return type, base and declaration lists the generator sets.</summary>
   public interface ISettablePOUDeclarationStatement : IPOUDeclarationStatement
   {
      ICompiledType ReturnType { get; set; }

      List<IExpression> ExtendsList { get; set; }

      new List<IVariableDeclarationListStatement> DeclarationLists { get; set; }
   }

   /// <summary>The host's expression finder as the visual object's generator uses it.</summary>
   public interface IExpressionFinderVariableAccesses : IExpressionFinder
   {
      void Initialize(IExpressionFinderExceptionHandler handler);

      IEnumerable<IExpression> FindVariableAccesses(string stCode, bool bExpression);
   }

   /// <summary>
   /// The expression finder the host hands out: the variable accesses of an expression (or of a statement list's
   /// expressions), parsed by the host's language model; an expression that does not parse goes to the handler.
   /// </summary>
   [TypeGuid("{5c0f3a52-8d2e-4b6a-9f41-2e0f1d000001}")]
   [SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.IExpressionFinder")]
   public class HostExpressionFinder : IExpressionFinderVariableAccesses
   {
      private IExpressionFinderExceptionHandler _handler;

      public void Initialize(IExpressionFinderExceptionHandler handler)
      {
         _handler = handler;
      }

      public IEnumerable<IExpression> FindVariableAccesses(string stCode, bool bExpression)
      {
         try
         {
            return new List<IExpression>(new ExpressionFinder(stCode, bExpression).FindVariableAccesses());
         }
         catch (Exception ex) when (_handler != null)
         {
            _handler.HandleException(ex);
            return new IExpression[0];
         }
      }
   }

   /// <summary>The members the visual object's code generators (666) call, handed on to the versions that hold them.</summary>
   public static class VisualObjectCodeGeneratorMembers
   {
      extension(ILanguageModelBuilder builder)
      {
         public void SetExprementPosition(IExprementPosition position, IExpression expression)
            => ((ILanguageModelBuilderCodeGenerators)builder).SetExprementPosition(position, expression);

         /// <summary>A FOR loop over one statement (a sequence is taken as it is, another statement is put in one).</summary>
         public IStatement CreateForStatement(ISourcePosition position, IAssignmentExpression init, IExpression upperBound, IExpression step, IStatement body)
            => ((ILanguageModelBuilder6)builder).CreateForStatement(position, init, upperBound, step,
               body as ISequenceStatement ?? ((ILanguageModelBuilder6)builder).CreateSequenceStatement(position, new[] { body }));
      }

      extension(ILanguageModelBuilder3 builder)
      {
         public IStatement CreateInstanceVariableDeclarationStatement(IExprementPosition position, string stName, ICompiledType type, IExpression initValue, IDirectVariable address, List<IAssignmentExpression> fbInitAssignments)
            => ((ILanguageModelBuilderCodeGenerators)builder).CreateInstanceVariableDeclarationStatement(position, stName, type, initValue, address, fbInitAssignments);

         public IStatement CreateVariableDeclarationStatement(IExprementPosition position, string stName, ICompiledType type, IExpression initValue, IDirectVariable address)
            => ((ILanguageModelBuilder5)builder).CreateVariableDeclarationStatement(position, stName, type, initValue, address);

         public IStatement CreateStructDeclaration(IExprementPosition position, string stName, IExpression optBase, ISequenceStatement optAttributes, ISequenceStatement members, int nFlags)
            => ((ILanguageModelBuilderCodeGenerators)builder).CreateStructDeclaration(position, stName, optBase, optAttributes, members, nFlags);

         public IExpression CreateMultipleIndexInitialisation(IExprementPosition position, IExpression count, IExpression initialization)
            => ((ILanguageModelBuilderCodeGenerators)builder).CreateMultipleIndexInitialisation(position, count, initialization);

         public IVariableReference CreateDefineReference(IExprementPosition position, string stDefine)
            => ((ILanguageModelBuilderCodeGenerators)builder).CreateDefineReference(position, stDefine);

         public IExpression CreateHasAttributeExpression(IExprementPosition position, IPouReference pou, string stAttribute)
            => ((ILanguageModelBuilderCodeGenerators)builder).CreateHasAttributeExpression(position, pou, stAttribute);

         public IStatement CreateEmptyStatement()
            => builder.CreateEmptyStatement((IExprementPosition)null);

         public ISequenceStatement2 CreateSequenceStatement(IExprementPosition position, IList<IStatement> statements)
            => ((ILanguageModelBuilder6)builder).CreateSequenceStatement(position, statements);

         public IPragmaAssertion CreatePragmaAssertion(IExprementPosition position, IExpression condition, string stMessage)
            => ((ILanguageModelBuilder6)builder).CreatePragmaAssertion(position, condition, stMessage);

         public void CreateCompilerMessage(IExprementPosition position, IStatement statement, string stMessage, Severity severity, ShowAttribute show, uint uiMessageId, string stMessagePrefix)
            => ((ILanguageModelBuilder6)builder).CreateCompilerMessage(position, statement, stMessage, severity, show, uiMessageId, stMessagePrefix);
      }

      extension(IPOUDeclarationStatement declaration)
      {
         public ICompiledType ReturnType
         {
            get => ((ISettablePOUDeclarationStatement)declaration).ReturnType;
            set => ((ISettablePOUDeclarationStatement)declaration).ReturnType = value;
         }

         public List<IExpression> ExtendsList
         {
            get => ((ISettablePOUDeclarationStatement)declaration).ExtendsList;
            set => ((ISettablePOUDeclarationStatement)declaration).ExtendsList = value;
         }
      }

      extension(IExpressionFinder finder)
      {
         public void Initialize(IExpressionFinderExceptionHandler handler)
            => ((IExpressionFinderVariableAccesses)finder).Initialize(handler);

         public IEnumerable<IExpression> FindVariableAccesses(string stCode, bool bExpression)
            => ((IExpressionFinderVariableAccesses)finder).FindVariableAccesses(stCode, bExpression);
      }

      extension(ILanguageModelManager manager)
      {
         /// <summary>Removes the language model an object put (the other version's flag: the stand-in keeps no more than the model).</summary>
         public void RemoveLanguageModelOfObject(int nProjectHandle, Guid guidObject, bool bFlag)
            => ((ILanguageModelManager21)manager).RemoveLanguageModelOfObject(nProjectHandle, guidObject);
      }
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>A literal expression with its value (bool, integer, real or string), as the visual object's generator reads it.</summary>
   public interface ILiteralExpressionValue : ILiteralExpression
   {
      object Value { get; }
   }

   public static class LiteralExpressionValue
   {
      extension(ILiteralExpression literal)
      {
         /// <summary>The literal's value.</summary>
         public object Value => ((ILiteralExpressionValue)literal).Value;
      }
   }
}
