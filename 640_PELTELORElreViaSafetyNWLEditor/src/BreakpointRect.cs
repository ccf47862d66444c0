/*
 * Holds one breakpoint's rectangle and enabled flag. Both can be changed after construction, so
 * BreakPointList toggles the stored instance in place.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
  public class BreakpointRect
  {
    private Rectangle _rect;
    private bool _bEnable;

    public BreakpointRect(Rectangle r, bool bEnable)
    {
      _rect = r;
      _bEnable = bEnable;
    }

    /// <summary>
    /// Rectangle is a value type, so changing a returned Rect leaves the stored one as it was;
    /// assign Rect to update it.
    /// </summary>
    public Rectangle Rect
    {
      get
      {
        Rectangle rReturn = this._rect;
        return rReturn;
      }
      set
      {
        this._rect = value;
      }
    }

    public bool Enable
    {
      get
      {
        bool bReturn = this._bEnable;
        return bReturn;
      }
      set
      {
        this._bEnable = value;
      }
    }

  }
}
