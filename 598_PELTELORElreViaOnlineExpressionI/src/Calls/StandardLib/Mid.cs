/*
 * Evaluates a mid call to a quoted literal holding a slice that starts at a 1-based position.
 */
namespace PELTELOR.ElreVia.OnlineExpressionInterpreter.Calls.StandardLib;

internal sealed class Mid : StringFunction
{
  internal override string ConstantExpression
  {
    get
    {
      string stArgument = GetStringParameter(0);
      int numberParameter = GetNumberParameter(1);
      int numberParameter2 = GetNumberParameter(2);
      // Arguments are text, length, position; MID('ABCDE', 2, 3) runs Substring(2, 2) and gives
      // 'CD'.
      stArgument = stArgument.Substring(numberParameter2 - 1, numberParameter);
      return GetQuotedString(stArgument);
    }
  }
}
