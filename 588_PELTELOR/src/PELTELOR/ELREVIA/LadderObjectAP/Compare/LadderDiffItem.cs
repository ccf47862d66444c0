/*
 * Immutable record of one comparison result: the left and right objects as given, plus the diff
 * state between them. ToString, and so the debugger display, shows only that state.
 */
using System.Diagnostics;
using PELTELOR.ELREVIA.LadderObject;

namespace PELTELOR.ELREVIA.LadderObjectAP.Compare
{
  [DebuggerDisplay("{ToString(),nq}")]
  internal sealed class LadderDiffItem : ILadderDiffItem
  {
    public object LeftItem { get; }
    public object RightItem { get; }
    public LadderDiffState DiffState { get; }

    public LadderDiffItem(object oLeft, object oRight, LadderDiffState state)
    {
      LeftItem = oLeft;
      RightItem = oRight;
      DiffState = state;
    }

    public override string ToString()
    {
      return DiffState.ToString();
    }
  }
}
