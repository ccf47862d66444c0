using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
  /// <summary>
  /// Helper class. Sorts branches (sub networks).
  /// </summary>
  public class SubnetworkSorter
  {
    INetwork _inw;
    LDictionary<int, BranchInformation> _branchInformations;
    int[] _sortIndices;
    int _iWalker;
    
    public SubnetworkSorter(INetwork inw)
    {
      _inw = inw;
    }

    /// <summary>
    /// Creates a empty clone of the given network (INetwork) and sort and add the sub trees.
    /// </summary>
    /// <returns>Returns a sorted new helper network, because the given network cannnot sorted not correct.</returns>
    public INetwork GetSortedNetwork()
    {
      System.ICloneable ic = _inw as System.ICloneable;
      System.Diagnostics.Debug.Assert(null != ic); 
      INetwork nw = ic.Clone() as INetwork;

      // The clone keeps the network settings but must start with no sub networks before the sorted
      // trees are appended.
      while(nw.NetworkItemCount > 0)
      {
        nw.RemoveNetworkItem(0);
      }

      
      int nCount = _inw.NetworkItemCount;      
      _sortIndices = new int[nCount];

      //
      // Build branch information map             
      //
      BranchExplorer be = new BranchExplorer(_inw);
      _branchInformations = be.Branches;

      //
      // Sort branches into new network
      //
      if (null != _branchInformations)
      {
        // The walk starts with the branch whose source is the initial sub network.
        _iWalker = 0;

        BranchInformation bi = Common.GetOutputBranchBySource(_branchInformations, be.InitialSubnetwork);
        if (null != bi)
        {
          // The initial sub network comes first, followed by every destination in depth-first
          // order.
          _sortIndices[_iWalker++] = be.InitialSubnetwork;

          ProcessBranch(bi);
        }

      
        // 
        // This is unclean, because we work inside the network itself,
        // resetting the ibt list. It works here, but it looks bad.
        //
        for (int i = 0; i < nCount; i++)
        {
          int nRealIndex = _sortIndices[i];
          IBoxTree ibt = _inw.GetTree(nRealIndex);
          nw.AppendTree(ibt);
        }
      }

      return nw;
    }

    private void ProcessBranch(BranchInformation branchInformation)
    {
      foreach (int i in branchInformation.Destinations)
      {
        // An index reached from two branches is recorded twice and can run past nCount.
        _sortIndices[_iWalker++] = i;
        BranchInformation bi = Common.GetOutputBranchBySource(_branchInformations, i);
        if (null != bi)
        {
          ProcessBranch(bi);
        }
      }
    }

  }
}
