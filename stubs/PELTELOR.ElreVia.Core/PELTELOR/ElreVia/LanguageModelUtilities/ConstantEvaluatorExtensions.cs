// Stand-in for host members (the platform's language model utilities) that 663's trace appearance dialog calls in the
// form of another version.
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   public static class ConstantEvaluatorExtensions
   {
      /// <summary>
      /// The value of a constant given by its name (the trace axis' minimum/maximum variable): handed on to the
      /// evaluator's text form; the owning signature is not known there (null).
      /// </summary>
      public static PELTELOR.ElreVia.Core.LanguageModel.ILiteralValue Evaluate(this IConstantEvaluator2 evaluator, string stExpression, out PELTELOR.ElreVia.Core.LanguageModel.ISignature owningSignature)
      {
         owningSignature = null;
         return evaluator.Evaluate(stExpression);
      }
   }
}
