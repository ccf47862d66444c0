// Stand-in for the IDE platform (the host, not rebuilt): the compile attributes the visual object's code generators
// (666) set on the code they generate: the methods that use instance lazies, the constant blob-initialized variables
// (with online change support), the access to VAR_IN_OUT of an outer instance, the initialization on online change,
// the checks of implicit code, of the implemented interfaces and of the super global; and the language model builder's
// statement and expression forms those generators call (handed on to the builder interfaces that hold them, as TargetConstraintImageRestrictions.cs
// does; a has-compatible-type check as the host's own interface, since the stand-in's ILanguageModelBuilder3 gains no
// members).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
   public static partial class CompileAttributes
   {
      public const string ATTRIBUTE_USESINSTANCELAZIES = "usesinstancelazies";
      public const string ATTRIBUTE_BLOBINITCONST = "blobinitconst";
      public const string ATTRIBUTE_BLOBINITCONST_ONLINECHANGESUPPORT = "blobinitconst_onlinechangesupport";
      public const string ATTRIBUTE_ALLOW_EXTERNAL_VAR_IN_OUT_ACCESS = "allow_external_var_in_out_access";
      public const string ATTRIBUTE_INIT_ON_ONLCHANGE = "init_on_onlchange";
      public const string DO_CHECKS_FOR_IMPLICIT_CODE = "do_checks_for_implicit_code";
      public const string ATTRIBUTE_SKIP_IMPLEMENTED_ITF_CHECK = "skip_implemented_itf_check";
      public const string ATTRIBUTE_CHECKSUPERGLOBAL = "checksuperglobal";
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   using System.Collections.Generic;
   using System.Linq;

   /// <summary>A type check is an expression of a pragma condition (combined with OR/AND like any other).</summary>
   public partial interface IHasTypeExpression : IExpression { }

   /// <summary>
   /// The check whether a variable's type is compatible with a type (STRING of any length for STRING), which the visual
   /// object's code generators (666) build beside the exact type check of ILanguageModelBuilder5.
   /// </summary>
   [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
   public interface ILanguageModelBuilderHasCompatibleType
   {
      IHasTypeExpression CreateHasCompatibleTypeExpression(IExprementPosition position, IVariableReference reference, ICompiledType type);
   }

   /// <summary>What the visual object's code generators (666) call on the builder, handed on to the versions that hold it.</summary>
   public static class LanguageModelBuilderStatementAndExpressionForms
   {
      extension(ILanguageModelBuilder builder)
      {
         /// <summary>An IF statement without an ELSE part, its block built as a sequence of another version.</summary>
         public IIfStatement CreateIfStatement(IExprementPosition position, IExpression condition, ISequenceStatement thenBlock)
            => builder.CreateIfStatement(position, condition, (ISequenceStatement2)thenBlock, null);

         /// <summary>A unary pragma operator (NOT).</summary>
         public IExpression CreatePragmaOperatorExpression(IExprementPosition position, Operator op, IExpression operand)
            => builder.CreatePragmaOperatorExpression(position, op, operand, null);
      }

      extension(ILanguageModelBuilder3 builder)
      {
         /// <summary>An empty sequence statement at no source position.</summary>
         public ISequenceStatement2 CreateSequenceStatement()
            => ((ILanguageModelBuilder6)builder).CreateSequenceStatement((ISourcePosition)null);

         public IAssignmentExpression CreateAssignmentExpression(IExprementPosition position, IExpression lhs, IExpression rhs, Operator op)
            => ((ILanguageModelBuilder5)builder).CreateAssignmentExpression(position, lhs, rhs, op);

         public ICompiledType ParseType(string stType, bool bReportErrors)
            => ((ILanguageModelBuilder5)builder).ParseType(stType, bReportErrors);

         public IHasTypeExpression CreateHasCompatibleTypeExpression(IExprementPosition position, IVariableReference reference, ICompiledType type)
            => ((ILanguageModelBuilderHasCompatibleType)builder).CreateHasCompatibleTypeExpression(position, reference, type);
      }

      extension(ILanguageModelBuilder3 builder)
      {
         /// <summary>A non-formal call with its arguments in any sequence (the stand-in's form takes lists).</summary>
         public ICallExpression2 CreateNonFormalCallExpression(IExprementPosition position, IExpression callee, IExpression instance, IExpression result, IEnumerable<IExpression> inputs, IEnumerable<IAssignmentExpression> outputs)
            => ((ILanguageModelBuilder5)builder).CreateNonFormalCallExpression(position, callee, instance, result, inputs.ToList(), outputs.ToList());

         public IStatement CreateNonFormalCallStatement(IExprementPosition position, IExpression callee, IExpression instance, IExpression result, IEnumerable<IExpression> inputs, IEnumerable<IAssignmentExpression> outputs)
            => builder.CreateNonFormalCallStatement(position, callee, instance, result, inputs.ToList(), outputs.ToList());
      }

      extension(ILanguageModelBuilder6 builder)
      {
         public IExpression ParseExpression(IExprementPosition position, string stText, bool b1, bool b2, out string stErrorText)
            => ((ILanguageModelBuilder5)builder).ParseExpression(position, stText, b1, b2, out stErrorText);
      }
   }
}
