// Stand-in for the host's array dimension evaluator (the platform's precompile utilities, not rebuilt): the visual
// object's variable contexts and native element type generator (666) and the visual editor's element multiplier (661)
// ask the precompile utilities for one and evaluate an array type's dimension bounds in an evaluation context.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   /// <summary>Evaluates the bounds of an array dimension in the context it was created for.</summary>
   [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
   public interface IArrayDimensionEvaluator
   {
      /// <summary>The lower and upper bound; throws LanguageModelUtilitiesException where a bound is no integer constant.</summary>
      void EvaluateArrayDimension(IArrayDimension dimension, out int iLower, out int iUpper);
   }

   public static class PreCompileUtilitiesArrayDimensionEvaluator
   {
      extension(IPreCompileUtilities utilities)
      {
         /// <summary>An array dimension evaluator over the constant evaluator of the context.</summary>
         public IArrayDimensionEvaluator CreateArrayDimensionEvaluator(IEvaluationContext context)
            => new ConstantArrayDimensionEvaluator(utilities.CreateConstantEvaluator(context));
      }
   }

   /// <summary>Each bound's expression evaluated: a literal by its value, else as a constant of the context.</summary>
   internal class ConstantArrayDimensionEvaluator : IArrayDimensionEvaluator
   {
      private readonly IConstantEvaluator _constantEvaluator;

      internal ConstantArrayDimensionEvaluator(IConstantEvaluator constantEvaluator)
      {
         _constantEvaluator = constantEvaluator;
      }

      public void EvaluateArrayDimension(IArrayDimension dimension, out int iLower, out int iUpper)
      {
         iLower = Evaluate(dimension.LowerBorder);
         iUpper = Evaluate(dimension.UpperBorder);
      }

      private int Evaluate(IExpression border)
      {
         if (border is ILiteralExpression literal)
            return checked((int)literal.LongValue);
         // Any other bound (a constant's name, an expression of constants) by its text.
         ILiteralValue value = _constantEvaluator?.Evaluate(border?.ToString());
         if (value == null)
            throw new LanguageModelUtilitiesException("The array bound '" + border + "' is no constant");
         switch (value.KindOf)
         {
            case KindOfLiteral.SignedLong:
               return checked((int)value.SignedLong);
            case KindOfLiteral.UnsignedLong:
               return checked((int)value.UnsignedLong);
            default:
               throw new LanguageModelUtilitiesException("The array bound '" + border + "' is no integer");
         }
      }
   }
}
