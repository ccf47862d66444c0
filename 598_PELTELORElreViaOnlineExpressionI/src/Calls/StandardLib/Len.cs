/*
 * Evaluates a length call on the unquoted argument and returns it as a typed integer literal.
 */
namespace PELTELOR.ElreVia.OnlineExpressionInterpreter.Calls.StandardLib;

internal sealed class Len : StringFunction
{
  internal override string ConstantExpression
  {
    get
    {
      int length = GetStringParameter(0).Length;
      return GetIntReturnValue(length);
    }
  }
}
