/*
 * Evaluates a right call to a quoted literal holding the last n characters.
 */
namespace PELTELOR.ElreVia.OnlineExpressionInterpreter.Calls.StandardLib;

internal sealed class Right : StringFunction
{
  internal override string ConstantExpression
  {
    get
    {
      string stArgument = GetStringParameter(0);
      int numberParameter = GetNumberParameter(1);
      int length = stArgument.Length;
      // RIGHT('ABCDE', 2) takes Substring(5 - 2) and gives 'DE'.
      stArgument = stArgument.Substring(length - numberParameter);
      return GetQuotedString(stArgument);
    }
  }
}
