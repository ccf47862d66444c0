/*
 * Evaluates a find call to a typed integer: the 1-based position of a substring, or 0 when absent.
 */
namespace PELTELOR.ElreVia.OnlineExpressionInterpreter.Calls.StandardLib;

internal sealed class Find : StringFunction
{
  internal override string ConstantExpression
  {
    get
    {
      string stArgument = GetStringParameter(0);
      string stArgument2 = GetStringParameter(1);
      // IndexOf is 0-based and gives -1 when absent; 'CD' in 'ABCDE' gives 2, which becomes 3.
      int num = stArgument.IndexOf(stArgument2);
      if (num >= 0)
      {
        num++;
      }
      else
      {
        num = 0;
      }
      return GetIntReturnValue(num);
    }
  }
}
