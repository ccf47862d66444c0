/*
 * Evaluates a delete call to a quoted string literal by cutting characters out at a 1-based
 * position.
 */
namespace PELTELOR.ElreVia.OnlineExpressionInterpreter.Calls.StandardLib;

internal sealed class Delete : StringFunction
{
  internal override string ConstantExpression
  {
    get
    {
      string stArgument = GetStringParameter(0);
      int numberParameter = GetNumberParameter(1);
      int numberParameter2 = GetNumberParameter(2);
      // Arguments are text, count, position; DELETE('ABCDE', 2, 3) runs Remove(2, 2) and gives
      // 'ABE'.
      stArgument = stArgument.Remove(numberParameter2 - 1, numberParameter);
      return GetQuotedString(stArgument);
    }
  }
}
