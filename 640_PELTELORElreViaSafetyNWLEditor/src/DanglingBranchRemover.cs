/*
 * Deletes every sub network that contains a demux whose VarId is not a key of the branch map built
 * by BranchExplorer, and rewrites operands whose "_B0" expression matches no split point to "???".
 * The constructor builds the map, then walks the sub networks by index and visits each tree. The
 * visit methods recurse through boxes, assigns and the inputs of known demuxes.
 */
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;
using PELTELOR.ElreVia.Safety.NWLObject;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
  /// <summary>
  /// Removes sub networks whose branch has no source and marks operands that refer to unknown split points.
  /// </summary>
  public class DanglingBranchRemover : IBoxTreeVisitor4, IBoxTreeVisitor3, IBoxTreeVisitor2, IBoxTreeVisitor
  {
    INetwork _inw;
    int _iSubNetwork;

    LDictionary<int, BranchInformation> _branches = null;

    public DanglingBranchRemover(INetwork inw)
    {
      _inw = inw;
      BranchExplorer be = new BranchExplorer(_inw);
      _branches = be.Branches;

      _iSubNetwork = 0;
      // The index advances only when the visit removed nothing, because a removal shifts the next
      // sub network into the same slot. For example, removing item 3 of 5 leaves the count at 4
      // and index 3 is visited again.
      while (_iSubNetwork < _inw.NetworkItemCount)
      {
        IBoxTree ibt = _inw.GetTree(_iSubNetwork);
        int iCountBefore = _inw.NetworkItemCount;
        if (null != ibt)
        {
          ibt.Visit(this);
        }
        if (_inw.NetworkItemCount == iCountBefore)
          _iSubNetwork++;
      }
    }

    public void VisitOperand(IBoxTreeOperand ibto)
    {
      // Only expressions longer than four characters that start with "_B0" are checked, against
      // the split point of every network item.
      if (ibto.Operand.OperandExpr.Length > 4 && "_B0" == ibto.Operand.OperandExpr.Substring(0, 3))
      {
        int iWalker = 0;
        while (iWalker < _inw.NetworkItemCount)
        {
          IOperand io = _inw.GetSplitPoint(iWalker);
          if (null != io && io.OperandExpr == ibto.Operand.OperandExpr)
            return;
          iWalker++;
        }
        ibto.Operand.OperandExpr = "???";
      }
    }

    public void VisitBox(IBoxTreeBox ibtb)
    {
      if (null == ibtb)
        return;
      IBoxTree[] ibts = ibtb.InputItemList;
      for (int i = 0; i < ibts.Length; i++)
      {
        ibts[i].Visit(this);
      }
    }

    public void VisitAssign(IBoxTreeAssign ibta)
    {
      ibta.RValue.Visit(this);
    }

    public void VisitDemux(IBoxTreeDemux ibtdm)
    {
      bool bFound = false;
      if (null != _branches)
      {
        foreach (KeyValuePair<int, BranchInformation> kvp in _branches)
        {
          if (kvp.Key == ibtdm.VarId)
          {
            bFound = true;
            break;
          }
        }
      }
      // The removal targets _iSubNetwork, the tree the constructor loop is visiting. The demux's
      // input is then not visited.
      if (!bFound)
      {
        // Dangling branch found.
        _inw.RemoveNetworkItem(_iSubNetwork);
      }
      else
      {
        if (null != ibtdm.Input)
        {
          ibtdm.Input.Visit(this);
        }
      }
    }

    /// <summary>
    /// Mux, terminator and parallel nodes are left as they are and not descended into.
    /// </summary>
    public void VisitMux(IBoxTreeMux ibtm)
    {
    }

    public void Visit(IBoxTreeTerminator ibtt)
    {
    }

    public void Visit(IBoxTreeParallel ibtp)
    {
    }
  }
}
