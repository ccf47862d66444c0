/*
 * Tree walkers for NWL implementation objects. AbstractNWLItemVisitor fixes the traversal order,
 * from the implementation object through each network into its box trees or IL lines, and calls an
 * empty DoAction hook for each item; subclasses override only the hooks they need. NWLItemVisitor
 * forwards items to an IItemProcessor and stops between networks once the processor reports
 * Finished. NWLInstanceOperandVisitor marks box instance operands as instances, and
 * CollectItemsVisitor gathers the items that match a predicate.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.HelpSystem;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Messages.Filtering;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject
{
  //==============================================================

  /// <summary>
  /// Abstract base class for tree walking components that implement the Visitor pattern.
  /// </summary>
  public abstract class AbstractNWLItemVisitor : INWLItemVisitor2, INWLItemVisitor, IBoxTreeVisitor3, IBoxTreeVisitor2, IBoxTreeVisitor, IBoxTreeVisitor4
  {
    //------------------------------------------------------------

    #region INWLItemVisitor Members

    public virtual void Visit(INWLImplementationObject impl)
    {
      // preconditions
      if (impl == null)
      {
        throw new ArgumentNullException("impl");
      }

      // The implementation object is acted on before its networks, and Done is checked only after
      // a whole network has been walked, so the base walk does not stop partway through a network.
      DoAction(impl);

      // Networks are reached by index through GetNetwork; NetworkList only supplies the count.
      for (int i = 0; i < impl.NetworkList.Length; i++)
      {
        // CurrentNetwork is updated before each network is walked, so hooks can read the index of
        // the network they belong to.
        CurrentNetwork = i;
        (impl.GetNetwork(i) as INetwork4).Accept(this);
        if (Done)
        {
          break;
        }
      }
    }

    public virtual void Visit(INetwork inw)
    {
      // preconditions
      if (inw == null)
      {
        throw new ArgumentNullException("inw");
      }

      DoAction(inw);

      // ilnw?
      if (inw is INetworkWithIL ilNetwork && ilNetwork.ILActive)
      {
        // When the IL view is active, the IL lines are walked instead of the box trees.
        var count = ilNetwork.ILLineCount;

        for (int j = 0; j < count; j++)
        {
          var line = ilNetwork.GetILLine(j);
          Visit(line);
        }
      }
      else
      {
        var count = inw.NetworkItemCount;

        for (int i = 0; i < count; i++)
        {
          var tree = inw.GetTree(i);

          if (tree != null)
          {
            tree.Visit(this);
          }
          else
          {
            // A slot that has no tree holds a split point operand, which is visited as a plain
            // operand.
            var op = inw.GetSplitPoint(i);
            Visit(op);
          }
        }
      }
    }

    #endregion

    //------------------------------------------------------------

    #region IBoxTreeVisitor Members

    public virtual void Visit(IBoxTreeTerminator ibtt)
    {
      // preconditions
      if (ibtt == null)
      {
        throw new ArgumentNullException("ibtt");
      }

      DoAction(ibtt);
    }

    public virtual void VisitDemux(IBoxTreeDemux ibtdm)
    {
      // preconditions
      if (ibtdm == null)
      {
        throw new ArgumentNullException("ibtdm");
      }

      // A demux is acted on before its input subtree.
      DoAction(ibtdm);

      // Walk into
      if (ibtdm.Input != null)
      {
        ibtdm.Input.Visit(this);
      }
    }

    public virtual void VisitMux(IBoxTreeMux ibtm)
    {
      // preconditions
      if (ibtm == null)
      {
        throw new ArgumentNullException("ibtdm");
      }

      DoAction(ibtm);
    }

    public virtual void VisitOperand(IBoxTreeOperand ibto)
    {
      // Unlike most visits, a null operand or box is ignored here rather than rejected with an
      // exception.
      if (ibto == null)
      {
        return;
      }

      DoAction(ibto);
      ((IOperand3)ibto.Operand).Accept(this);
    }

    public virtual void VisitBox(IBoxTreeBox ibtb)
    {
      if (ibtb == null)
      {
        return;
      }

      // Order for a box: the box itself, then each output operand, then each non-null input tree.
      DoAction(ibtb);

      foreach (var op in ibtb.Outputs.List)
      {
        DoAction(op);
      }

      foreach (var tr in ibtb.InputItemList)
      {
        if (tr != null)
        {
          tr.Visit(this);
        }
      }
    }

    public virtual void Visit(IBoxTreeParallel ibtp)
    {
      // preconditions
      if (ibtp == null)
      {
        throw new ArgumentNullException("ibtp");
      }

      // Parallel and assign nodes are acted on after their children, the reverse of networks,
      // boxes and demuxes.
      if (ibtp.Input != null)
      {
        ibtp.Input.Visit(this);
      }

      foreach (var tr in ibtp.Trees)
      {
        tr.Visit(this);
      }

      DoAction(ibtp);
    }

    public virtual void VisitAssign(IBoxTreeAssign ibta)
    {
      // preconditions
      if (ibta == null)
      {
        throw new ArgumentNullException("ibta");
      }

      // The right-hand side is walked first, then the output operands, then the assignment itself.
      ibta.RValue.Visit(this);

      foreach (var op in ibta.Outputs.List)
      {
        DoAction(op);
      }

      DoAction(ibta);
    }

    public virtual void Visit(IILStatement iILStatement)
    {
      // preconditions
      if (iILStatement == null)
      {
        throw new ArgumentNullException("iILStatement");
      }

      DoAction(iILStatement);
    }

    /// <summary>
    /// This method is not virtual, so subclasses change operand handling only through
    /// DoAction(IOperand).
    /// </summary>
    public void Visit(IOperand iop)
    {
      // preconditions
      if (iop == null)
      {
        throw new ArgumentNullException("iILStatement");
      }

      DoAction(iop);
    }

    #endregion

    //------------------------------------------------------------

    #region Actions

    protected virtual void DoAction(INWLImplementationObject impl)
    {
    }

    /// <summary>
    /// Each hook does nothing by default, so a subclass that does not override a hook ignores that
    /// kind of item.
    /// </summary>
    protected virtual void DoAction(INetwork inw)
    {
    }

    protected virtual void DoAction(IBoxTreeTerminator ibtt)
    {
    }

    protected virtual void DoAction(IBoxTreeDemux ibtdm)
    {
    }

    protected virtual void DoAction(IBoxTreeMux ibtm)
    {
    }

    protected virtual void DoAction(IBoxTreeOperand ibto)
    {
    }

    protected virtual void DoAction(IBoxTreeBox ibtb)
    {
    }

    protected virtual void DoAction(IBoxTreeAssign ibta)
    {
    }

    protected virtual void DoAction(IILStatement iILStatement)
    {
    }

    protected virtual void DoAction(IOperand iop)
    {
    }

    protected virtual void DoAction(IBoxTreeParallel ibtp)
    {
    }

    #endregion

    //------------------------------------------------------------

    #region Condition for abort

    /// <summary>
    /// Is true when the visitor should stop as soon as possible to visit the tree structure.
    /// This is the case after the “abort-condition” is achieved, that means after the first wanted item was found.
    /// </summary>
    protected virtual bool Done => false;

    #endregion

    //------------------------------------------------------------

    #region Properties

    /// <summary>
    /// Holds the index of the network the visitor is currently scanning.
    /// </summary>
    public int CurrentNetwork { get; private set; }

    #endregion
  }

  //==============================================================

  /// <summary>
  /// Tree walking component that implements the Visitor pattern and works in conjunction with an item processor.
  /// </summary>
  public class NWLItemVisitor : AbstractNWLItemVisitor
  {
    //------------------------------------------------------------

    #region Private Variables

    private IItemProcessor _itemProcessor;

    #endregion

    //------------------------------------------------------------

    #region Constructor

    /// <summary>
    /// Initializes the NWLItemVisitor using the specified item processor.
    /// </summary>
    /// <param name="itemProcessor">Processor invoked for each visited item.</param>
    public NWLItemVisitor(IItemProcessor itemProcessor)
    {
      // Every hook and Done use this processor directly. It receives every kind of item except the
      // implementation object and mux nodes, whose hooks are not overridden here.
      _itemProcessor = itemProcessor;
    }

    #endregion

    //------------------------------------------------------------

    #region Protected Overrides

    protected override bool Done => _itemProcessor.Finished;

    /// <summary>
    /// A network reaches the processor before any of its items, because the base walk calls this
    /// hook first.
    /// </summary>
    protected override void DoAction(INetwork inw)
    {
      _itemProcessor.Process(inw);
    }

    protected override void DoAction(IBoxTreeDemux ibtdm)
    {
      _itemProcessor.Process(ibtdm);
    }

    protected override void DoAction(IBoxTreeAssign ibta)
    {
      _itemProcessor.Process(ibta);
    }

    protected override void DoAction(IBoxTreeBox ibtb)
    {
      // The instance operand is processed before its box. The box's ST snippet follows, but only
      // if the box offers one and the processor implements IItemProcessor2; the box itself comes
      // last.
      if (ibtb.Instance != null)
      {
        _itemProcessor.Process(ibtb.Instance);
      }

      if (ibtb is IBoxTreeBox8 box8 && box8.ProvidesSTSnippet &&
                                                  _itemProcessor is IItemProcessor2 itemProcessor2)
      {
        itemProcessor2.ProcessSnippet(((IBoxTreeBox7)box8).STSnippet);
      }

      _itemProcessor.Process(ibtb);
    }

    protected override void DoAction(IBoxTreeOperand ibto)
    {
      _itemProcessor.Process(ibto);
    }

    protected override void DoAction(IILStatement ilStatement)
    {
      _itemProcessor.Process(ilStatement);
      _itemProcessor.Process(ilStatement.Operand);
    }

    protected override void DoAction(IOperand iop)
    {
      _itemProcessor.Process(iop);
    }

    protected override void DoAction(IBoxTreeTerminator ibtt)
    {
      _itemProcessor.Process(ibtt);
    }

    protected override void DoAction(IBoxTreeParallel ibtp)
    {
      _itemProcessor.Process(ibtp);
    }

    #endregion
  }

  //==============================================================

  /// <summary>
  /// Temporarily marks instance operands of boxes as instances. The visitor does not save the affected objects.
  /// </summary>
  internal class NWLInstanceOperandVisitor : AbstractNWLItemVisitor
  {
    //------------------------------------------------------------

    #region Constructor

    public NWLInstanceOperandVisitor()
    {
    }

    #endregion

    //------------------------------------------------------------

    #region Protected Overrides

    protected override void DoAction(IBoxTreeBox ibtb)
    {
      base.DoAction(ibtb);
      // Only instances that implement IOperand4 and are not yet marked are changed.
      if (ibtb.Instance != null && ibtb.Instance is IOperand4 instance && !instance.IsInstance)
      {
        instance.IsInstance = true;
      }
    }

    #endregion
  }

  //==============================================================

  /// <summary>
  /// Collects, depending on a certain predicate items of an implementation object (ImplementationObject).
  /// </summary>
  internal class CollectItemsVisitor : AbstractNWLItemVisitor
  {
    //------------------------------------------------------------

    #region Private Variables

    private Predicate<INWLItem> _predicate;
    private LList<INWLItem> _result = new LList<INWLItem>();

    #endregion

    //------------------------------------------------------------

    #region Constructor

    /// <summary>
    /// Initializes the NWLItemVisitor using the specified predicate.
    /// The provided predicate gets invoked for each visited item. In case it returns true the item will
    /// be stored in the result collection.
    /// </summary>
    internal CollectItemsVisitor(Predicate<INWLItem> predicate)
    {
      // A null predicate is rejected at construction, so CheckPredicate can call it without a
      // check.
      if (predicate == null)
      {
        throw new ArgumentNullException("predicate");
      }
      _predicate = predicate;
    }

    #endregion

    //------------------------------------------------------------

    #region Tree walking action

    protected override void DoAction(IBoxTreeAssign ibta)
    {
      CheckPredicate(ibta);
    }

    protected override void DoAction(IBoxTreeBox ibtb)
    {
      CheckPredicate(ibtb);
      // The box's instance operand is tested as well, right after the box.
      DoAction(ibtb.Instance);
    }

    protected override void DoAction(IBoxTreeDemux ibtdm)
    {
      CheckPredicate(ibtdm);
    }

    protected override void DoAction(IBoxTreeMux ibtm)
    {
      CheckPredicate(ibtm);
    }

    protected override void DoAction(IBoxTreeOperand ibto)
    {
      CheckPredicate(ibto);
    }

    protected override void DoAction(IBoxTreeParallel ibtp)
    {
      CheckPredicate(ibtp);
    }

    protected override void DoAction(IBoxTreeTerminator ibtt)
    {
      CheckPredicate(ibtt);
    }

    protected override void DoAction(IILStatement iILStatement)
    {
      CheckPredicate(iILStatement);
    }

    protected override void DoAction(INetwork inw)
    {
      CheckPredicate(inw);
    }

    protected override void DoAction(IOperand iop)
    {
      CheckPredicate(iop);
    }

    /// <summary>
    /// Matching items are appended in visit order; an item reached more than once is added each
    /// time.
    /// </summary>
    private void CheckPredicate(INWLItem item)
    {
      if (_predicate(item))
      {
        _result.Add(item);
      }
    }

    #endregion

    //------------------------------------------------------------

    #region Properties

    internal IEnumerable<INWLItem> Result => _result;

    #endregion
  }
}
