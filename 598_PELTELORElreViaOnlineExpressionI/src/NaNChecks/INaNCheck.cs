/*
 * Picks one operand and supplies hooks that run before and after its sub-expression is checked.
 */
namespace PELTELOR.ElreVia.OnlineExpressionInterpreter.NaNChecks;

internal interface INaNCheck
{
  int WhichOperandToCheck { get; }

  void BeforeCheckSubExpression(ExpressionTreeEvaluator ete);

  bool AfterCheckSubExpression();
}
