/*
 * Evaluates a replace call by cutting characters at a 1-based position and then inserting the
 * replacement there.
 */
namespace PELTELOR.ElreVia.OnlineExpressionInterpreter.Calls.StandardLib;

internal sealed class Replace : StringFunction
{
  internal override string ConstantExpression
  {
    get
    {
      string stArgument = GetStringParameter(0);
      string stArgument2 = GetStringParameter(1);
      int numberParameter = GetNumberParameter(2);
      int iIndex = GetNumberParameter(3);
      // Arguments are text, replacement, count, position; with ('ABCDE', 'XY', 2, 3), Remove(2, 2)
      // gives 'ABE' and Insert(2, 'XY') gives 'ABXYE'.
      stArgument = stArgument.Remove(iIndex - 1, numberParameter);
      stArgument = stArgument.Insert(iIndex - 1, stArgument2);
      return GetQuotedString(stArgument);
    }
  }
}
