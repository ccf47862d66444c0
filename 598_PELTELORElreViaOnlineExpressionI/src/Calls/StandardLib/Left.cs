/*
 * Evaluates a left call to a quoted literal holding the first n characters.
 */
namespace PELTELOR.ElreVia.OnlineExpressionInterpreter.Calls.StandardLib;

internal sealed class Left : StringFunction
{
  internal override string ConstantExpression
  {
    get
    {
      string stArgument = GetStringParameter(0);
      int numberParameter = GetNumberParameter(1);
      // LEFT('ABCDE', 2) takes Substring(0, 2) and gives 'AB'.
      stArgument = stArgument.Substring(0, numberParameter);
      return GetQuotedString(stArgument);
    }
  }
}
