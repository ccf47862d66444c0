/*
 * Item processor that finds a branch number above every one already in use. The numbers come from
 * operand expressions made of _B followed by a number, and from demux variable ids; after the
 * walk, NextBranchCounter is the highest such number plus one.
 */
using System;

namespace PELTELOR.ElreVia.NWLObject
{
  //==============================================================

  internal class NWLItemNextBranchFinder : AbstractItemProcessor
  {
    //------------------------------------------------------------

    #region Private Variables

    private int _nNextBranch;

    #endregion

    //------------------------------------------------------------

    #region NWLItemVisitor

    public override void Process(INWLItem inwlItem)
    {
      if (inwlItem is IOperand op && op.OperandExpr != null)
      {
        // generated branches have names like _Bn
        if (op.OperandExpr.Length > 2 &&  op.OperandExpr.Substring(0, 2) == "_B")
        {
          int value;

          try
          {
            // For "_B7" this yields 7 and the counter becomes 8; text that fails to convert, such
            // as "_Bx", makes this item be ignored.
            value = Convert.ToInt32(op.OperandExpr.Substring(2));
          }
          catch
          {
            return;
          }

          if (value >= _nNextBranch)
          {
            _nNextBranch = value + 1;
          }
        }
      }
      else if (inwlItem is IBoxTreeDemux demux)
      {
        var id = demux.VarId;

        // Demux ids share the same counter, so a demux with VarId 12 raises it to at least 13.
        if (id >= _nNextBranch)
        {
          _nNextBranch = id + 1;
        }
      }
    }

    #endregion

    //------------------------------------------------------------

    #region Properties

    public int NextBranchCounter => _nNextBranch;

    #endregion
  }
}
