using System;
using PELTELOR.ElreVia.Safety.NWLObject;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
  /// <summary>
  /// Finds the parent of a dangling branch, so that we are able to replace the dangling branch with a
  /// operand, that points to a branch below (there is always one).
  /// </summary>
  class ParallelBranchParentFinder : IBoxTreeVisitor4, IBoxTreeVisitor3, IBoxTreeVisitor2, IBoxTreeVisitor
  {
    /// <summary>
    /// This tree encapsulates the whole dangling branch.
    /// </summary>
    IBoxTree _ibtToSearch;

    /// <summary>
    /// This variable holds the parent.
    /// </summary>
    IBoxTree _ibtParent;

    /// <summary>
    /// This variable holds the last element of the dsngling branch.
    /// Maybe the entire thing is just an operand.
    /// </summary>
    IBoxTree _ibtLastElement;
    

    #region Constructors
    
    public ParallelBranchParentFinder(IBoxTreeParallel ibtp, int nIndex)
    {
      if (null == ibtp)
      {
        throw new ArgumentNullException("ibtp");
      }

      // A negative index is not checked here and fails on the array access.
      if (nIndex >= ibtp.Trees.Length)
      {
        throw new IndexOutOfRangeException("nIndex");
      }

      // We know for sure, that this element does not have a parent tree.
      _ibtToSearch = ibtp.Trees[nIndex];
      // The visit runs once in the constructor, so Parent and LastElement are fixed afterwards.
      _ibtToSearch.Visit(this);
    }

    #endregion

    /// <summary>
    /// Returns the parallel branch, to which the dangling branch is attached.
    /// </summary>
    public IBoxTree Parent
    {
      get 
      {
        IBoxTree ibt = _ibtParent;
        return ibt;
      }
    }

    /// <summary>
    /// Returns the last element of the dangling branch.
    /// This is important, for example in a sp-sp parallel.
    /// </summary>
    public IBoxTree LastElement
    {
      get
      {
        IBoxTree ibt = _ibtLastElement;
        return ibt;
      }
    }

    #region IBoxTreeVisitor Members

    /// <summary>
    /// Each box, assign or parallel along the first-input path overwrites the parent, so the
    /// deepest one passed wins.
    /// </summary>
    public void Visit(IBoxTreeParallel ibtp)
    {
      _ibtParent = ibtp;
      if (null != ibtp.Input)
      {
        ibtp.Input.Visit(this);
      }
    }

    /// <summary>
    /// A terminator or operand ends the walk and becomes the last element.
    /// </summary>
    public void Visit(IBoxTreeTerminator ibtt)
    {
      _ibtLastElement = ibtt;
    }

    /// <summary>
    /// Nothing is recorded here, and the demux input is not followed.
    /// </summary>
    public void VisitDemux(IBoxTreeDemux ibtdm)
    {
      // The dangling branch will never end with a demux. Otherwise it would not have been
      // dangling.
      // It is also absurd that the parent is a demux. The first split point is always behind or end of a input element.
    }

    public void VisitMux(IBoxTreeMux ibtm)
    {
      // A mux is always the last element of a tree. The dangling branch cannot end with a mux.
    }

    /// <summary>
    /// If the dangling branch is a bare operand, Parent stays null.
    /// </summary>
    public void VisitOperand(IBoxTreeOperand ibto)
    {
      _ibtLastElement = ibto;
      // A operand is a leave element. No need to go deeper.
    }

    public void VisitBox(IBoxTreeBox ibtb)
    {
      _ibtParent = ibtb;
      // Only the first input is followed; the other inputs of the box are not searched.
      if(ibtb.InputItemList.Length > 0)
      {
        // At least one input element is there. Take the first element.
        ibtb.InputItemList[0].Visit(this);
      }
    }

    public void VisitAssign(IBoxTreeAssign ibta)
    {
      _ibtParent = ibta;
      ibta.RValue.Visit(this);
    }

    #endregion
  }
}
