/*
 * Evaluates an insert call to a quoted string literal, splicing the second string into the first.
 */
namespace PELTELOR.ElreVia.OnlineExpressionInterpreter.Calls.StandardLib;

internal sealed class Insert : StringFunction
{
  internal override string ConstantExpression
  {
    get
    {
      string stArgument = GetStringParameter(0);
      string stArgument2 = GetStringParameter(1);
      int numberParameter = GetNumberParameter(2);
      // The position is used as a 0-based index, so INSERT('ABC', 'X', 1) gives 'AXBC'.
      stArgument = stArgument.Insert(numberParameter, stArgument2);
      return GetQuotedString(stArgument);
    }
  }
}
