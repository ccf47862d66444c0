/*
 * Keeps breakpoint rectangles keyed by a long id. Callers add, remove, enable or look up entries
 * by id, and List returns the stored rectangles with repeats dropped.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
  public class BreakPointList
  {
    private LDictionary<long, BreakpointRect> _rBreakpoints = new LDictionary<long, BreakpointRect>();

    public BreakPointList()
    {
    }

    /// <summary>
    /// Walks the dictionary values and adds each one not already in the result, so a rectangle
    /// stored under several ids appears only once.
    /// </summary>
    public LList<BreakpointRect> List()
    {
      LList<BreakpointRect> rReturn = new LList<BreakpointRect>();
      foreach (BreakpointRect r in this._rBreakpoints.Values)
      {
        if (!rReturn.Contains(r))
          rReturn.Add(r);
      }
      return rReturn;
    }

    public void AddBreakpointRect(long id, BreakpointRect bpRect)
    {
      _rBreakpoints.Add(id, bpRect);
    }

    public void RemoveBreakpointRect(long id)
    {
        _rBreakpoints.Remove(id);
    }

    public void RemoveAllBreakpointRect()
    {
        _rBreakpoints.Clear();
    }

    public void SetBreakpointEnable(long id, bool bEnable)
    {
        BreakpointRect bpRect;
        // An unknown id is ignored and nothing is reported.
        if (_rBreakpoints.TryGetValue(id, out bpRect))
        {
            bpRect.Enable = bEnable;
        }
    }

    public BreakpointRect GetBreakpoint(long id)
    {
        BreakpointRect bpRect;
        // Returns null when the id is not present.
        bool bRet = _rBreakpoints.TryGetValue(id, out bpRect);
        return bRet ? bpRect : null;
    }
  }
}
