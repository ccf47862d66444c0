/*
 * The message is formatted once, in the constructor, from a localized template with the offending
 * text, the minimum and the maximum.
 */
using PELTELOR.ElreVia.PropertyView2;

namespace PELTELOR.ElreVia.PropertyView.Controls
{
  public class Range32CellOutOfRangeException : System.Exception
  {
    private readonly string _stMessage;

    public Range32CellOutOfRangeException(string stValue, long lMin, long lMax)
    {
      _stMessage = string.Format(PropertyControlStrings.Range32Cell_OutOfRangeException_Text, stValue, lMin, lMax);
    }

    public override string Message
    {
      get
      {
        return _stMessage;
      }
    }
  }

}
