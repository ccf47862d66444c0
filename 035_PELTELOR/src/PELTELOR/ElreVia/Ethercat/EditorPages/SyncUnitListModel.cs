/*
 * Keeps the list of sync unit names shown in a one-column tree table. Each row is a flat
 * SyncUnitNode holding a name and a Fixed flag. Fixed rows cannot be edited, and a rename is
 * refused when the new name is already in the list. SyncUnits reads the names back from the view's
 * rows, and SlaveSyncListModel uses SyncUnits(true) both to build its choice lists and to clear
 * assignments to names that are gone.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Ethercat.DocuInfo;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Ethercat.EditorPages
{
  /// <summary>
  /// Follows the same add, remove and change-notification pattern as SlaveSyncListModel, with a
  /// single column.
  /// </summary>
  class SyncUnitListModel : AbstractTreeTableModel
  {
    #region Fields
    private readonly TreeTableView _view;
    #endregion


    #region Constructor
    /// <summary>
    /// Initialises a new instance of the SyncUnitListModel Class.
    /// </summary>
    /// <param name="view">Underlying view.</param>
    public SyncUnitListModel(TreeTableView view)
      : base()
    {
      _view = view;
      // The single column is index 0, the one that SyncUnitNode.GetValue, IsEditable and SetValue
      // act on.
      base.UnderlyingModel.AddColumn(Strings.TreetableColumnSyncUnit, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
    }
    #endregion Constructor

    #region Public methods
    /// <summary>
    /// Clear the model
    /// </summary>
    public void ClearAll()
    {
      base.UnderlyingModel.ClearRootNodes();
    }

    /// <summary>
    /// Add items to model.
    /// </summary>
    /// <param name="stSyncUnit">SyncUnit item text.</param>
    /// <param name="bFixed">True if the sync unit cannot be edited.</param>
    public void AddNode(String stSyncUnit, bool bFixed)
    {
      // try/finally keeps EndUpdate paired with BeginUpdate even when adding throws.
      try
      {
        _view.BeginUpdate();
        SyncUnitNode node = new SyncUnitNode(stSyncUnit, bFixed, this);
        base.UnderlyingModel.AddRootNode(node);
      }
      finally
      {
        _view.EndUpdate();
      }
    }

    public void RemoveNode(SyncUnitNode node)
    {
      try
      {
        _view.BeginUpdate();

        // Checked inside the try, so EndUpdate still runs when the node is null.
        if (node == null)
          throw new ArgumentNullException("node");

        // SyncUnitNode.Parent is always null, so the root index comes from the Sentinel.
        int nIndex = node.Parent == null ? base.UnderlyingModel.Sentinel.GetIndex(node) : node.Parent.GetIndex(node);
        base.UnderlyingModel.RemoveRootNode(nIndex);
      }
      finally
      {
        _view.EndUpdate();
      }
    }

    public void RaiseChanged(SyncUnitNode node)
    {
      if (node == null)
        throw new ArgumentNullException("node");
      int nIndex = node.Parent == null ? UnderlyingModel.Sentinel.GetIndex(node) : node.Parent.GetIndex(node);
      RaiseChanged(new TreeTableModelEventArgs(node.Parent, nIndex, node));
    }
    #endregion Public methods

    #region Properties
    /// <summary>
    /// Get a List (LList) of node from a TreeTableView.
    /// </summary>
    public LList<SyncUnitNode> GetSyncUnitNodes
    {
      get
      {
        // Rows come from the view in display order; a row whose model node is not a SyncUnitNode
        // adds null.
        LList<SyncUnitNode> item = new LList<SyncUnitNode>();
        if (_view.Nodes.Count > 0)
        {
          foreach (TreeTableViewNode node in _view.Nodes)
          {
            item.Add(_view.GetModelNode(node) as SyncUnitNode);
          }
        }
        return item;
      }
    }

    /// <summary>
    /// Get a List (LList) of selected nodes from the TreeTableView.
    /// </summary>
    public LList<SyncUnitNode> GetSelectedSyncUnitNodes
    {
      get
      {
        LList<SyncUnitNode> item = new LList<SyncUnitNode>();
        if (_view.SelectedNodes.Count > 0)
        {
          foreach (TreeTableViewNode node in _view.SelectedNodes)
          {
            item.Add(_view.GetModelNode(node) as SyncUnitNode);
          }
        }
        return item;
      }
    }

    /// <summary>
    /// Get the number of selected nodes from the TreeTableView.
    /// </summary>
    public Int32 GetNbrSelectedSyncUnitNodes
    {
      get { return _view.SelectedNodes.Count; }
    }

    /// <summary>
    /// Get the looked TreeTableView.
    /// </summary>
    public TreeTableView View
    {
      get { return _view; }
    }

    /// <summary>
    /// The names are read from the view's rows, so their order follows the view; with rows A
    /// (fixed) and B, SyncUnits(true) gives [A, B] and SyncUnits(false) gives [B].
    /// </summary>
    public LList<string> SyncUnits(bool bAll)
    {
      LList<string> result = new LList<string>();
      foreach (SyncUnitNode usedSyncUnit in GetSyncUnitNodes)
      {
        if (!usedSyncUnit.Fixed || bAll)
          result.Add(usedSyncUnit.SyncUnit);
      }

      return result;
    }

    #endregion Properties
  }

  #region SyncUnitNode

  /// <summary>
  /// Leaf row with no children and a null Parent, so every node is a root row of the model.
  /// </summary>
  class SyncUnitNode : ITreeTableNode
  {

    private readonly SyncUnitListModel _model;

    public SyncUnitNode(String stSyncUnit, bool bFixed, SyncUnitListModel model)
    {
      SyncUnit = stSyncUnit;
      Fixed = bFixed;
      _model = model;

    }

    #region Public Properties
    public String SyncUnit { get; set; }
    public Boolean Fixed { get; set; }
    public SyncUnitListModel Model
    {
      get { return _model; }
    }

    #endregion Public Properties

    #region ITreeTableNode Members

    public int ChildCount { get { return 0; } }

    public ITreeTableNode GetChild(int nIndex)
    {
      return null;
    }

    public int GetIndex(ITreeTableNode node)
    {
      return 0;
    }

    public object GetValue(int nColumnIndex)
    {
      if (nColumnIndex == 0)
        return SyncUnit;
      return String.Empty;
    }

    public bool HasChildren { get { return false; } }

    public bool IsEditable(int nColumnIndex)
    {
      // Only column 0 of a row that is not fixed can be edited; fixed rows keep the name they were
      // added with.
      return nColumnIndex == 0 && !Fixed;
    }

    public ITreeTableNode Parent { get { return null; } }

    public void SetValue(int nColumnIndex, object value)
    {
      // The check covers every unit, including this row's own current name, so setting a name that
      // already exists (B to A while A exists, or B to B) changes nothing and raises no event.
      if (nColumnIndex == 0 && !_model.SyncUnits(true).Contains(value.ToString()))
      {
        SyncUnit = value.ToString();
        _model.RaiseChanged(this);
      }
    }

    /// <summary>
    /// No-op, since there are no children to swap.
    /// </summary>
    public void SwapChildren(int nIndex1, int nIndex2) { }

    #endregion
  }

  #endregion
}
