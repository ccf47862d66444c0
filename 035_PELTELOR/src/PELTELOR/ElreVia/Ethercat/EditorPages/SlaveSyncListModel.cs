/*
 * Models a two-column tree table that assigns each slave device to a sync unit. SlaveSyncListModel
 * wraps a TreeTableView and the base class's underlying model. Each row is a flat SlaveSyncNode
 * over a SlaveSyncData, which records a project handle, an object GUID and the chosen sync unit
 * name. The sync unit column offers the names returned by a separate SyncUnitListModel held in
 * SyncUnitModel, and Refresh checks every row against that list again after it changes. An edit
 * goes through SetValue into SlaveSyncData, then RaiseChanged reports the row so the view redraws
 * it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Ethercat.DocuInfo;
using PELTELOR.ElreVia.Utilities;
using FixedChoiceCellTreeTableViewCellData = PELTELOR.ElreVia.PropertyView.Controls.FixedChoiceCellTreeTableViewCellData;
using GenericCellDataType = PELTELOR.ElreVia.PropertyView.Controls.GenericCellDataType;
using GenericCellTreeTableViewCellData = PELTELOR.ElreVia.PropertyView.Controls.GenericCellTreeTableViewCellData;

namespace PELTELOR.ElreVia.Ethercat.EditorPages
{
  /// <summary>
  /// Flat list model: rows live only at the root, because SlaveSyncNode never reports a parent or
  /// any children.
  /// </summary>
  class SlaveSyncListModel : AbstractTreeTableModel
  {
    #region Fields
    /// <summary>
    /// Every add, remove and refresh is bracketed on this view, and the node lists below are read
    /// back from its rows rather than from UnderlyingModel.
    /// </summary>
    private readonly TreeTableView _view;

    /// <summary>
    /// Source of the selectable sync unit names; GetValue gives an empty cell for column 1 while it
    /// is null, and Refresh requires it to be set.
    /// </summary>
    public SyncUnitListModel SyncUnitModel { get; set; }
    #endregion


    #region Constructor
    /// <summary>
    /// Initialises a new instance of the SlaveSyncListModel Class.
    /// </summary>
    /// <param name="view">Underlying view.</param>
    public SlaveSyncListModel(TreeTableView view)
      : base()
    {
      _view = view;
      // Column order fixes the indices the nodes switch on: 0 is the device name and 1 is the sync
      // unit, the only column SlaveSyncNode.IsEditable allows.
      base.UnderlyingModel.AddColumn(Strings.TreetableColumnDeviceName, HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
      base.UnderlyingModel.AddColumn(Strings.TreetableColumnSyncUnit, HorizontalAlignment.Left, MyGenericCellTreeTableViewRenderer.Generic, MyGenericCellTreeTableViewEditor.Silent, true);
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
    /// <param name="item">SlaveSyncData item.</param>
    public void AddNode(SlaveSyncData item)
    {
      // try/finally keeps EndUpdate paired with BeginUpdate even when the node constructor or
      // AddRootNode throws.
      try
      {
        _view.BeginUpdate();
        SlaveSyncNode node = new SlaveSyncNode(item, this);
        base.UnderlyingModel.AddRootNode(node);
      }
      finally
      {
        _view.EndUpdate();
      }
    }

    public void RemoveNode(SlaveSyncNode node)
    {
      try
      {
        _view.BeginUpdate();

        // The null check is inside the try, so EndUpdate still runs for the BeginUpdate above when
        // it throws.
        if (node == null)
          throw new ArgumentNullException("node");

        // SlaveSyncNode.Parent is always null, so the position comes from the Sentinel's GetIndex
        // and is removed as a root index.
        int nIndex = node.Parent == null ? base.UnderlyingModel.Sentinel.GetIndex(node) : node.Parent.GetIndex(node);
        base.UnderlyingModel.RemoveRootNode(nIndex);
      }
      finally
      {
        _view.EndUpdate();
      }
    }

    public void Refresh()
    {
      try
      {
        _view.BeginUpdate();
        // The full list, fixed and editable units alike, decides what stays; with units [A, B], a
        // row holding C is reset to an empty string, and GetValue then offers index 0 as its
        // selection because nothing matches.
        LList<string> okSyncUnits = SyncUnitModel.SyncUnits(true);
        foreach (var slaveSyncNode in this.GetSlaveSyncNodes)
        {
          if (!okSyncUnits.Contains(slaveSyncNode.Data.SlaveSyncUnit))
            slaveSyncNode.Data.SlaveSyncUnit = string.Empty;
          // Each row is raised, reset or not, because its column 1 choice list is rebuilt from
          // SyncUnitModel on the next GetValue.
          RaiseChanged(slaveSyncNode);
        }
      }
      finally
      {
        _view.EndUpdate();
      }
    }

    public void RaiseChanged(SlaveSyncNode node)
    {
      if (node == null)
        throw new ArgumentNullException("node");
      // Same root-index rule as RemoveNode; the event names the node's parent and the changed node.
      int nIndex = node.Parent == null ? UnderlyingModel.Sentinel.GetIndex(node) : node.Parent.GetIndex(node);
      RaiseChanged(new TreeTableModelEventArgs(node.Parent, nIndex, node));
    }
    #endregion Public methods

    #region Properties
    /// <summary>
    /// Get a List (LList) of node from a TreeTableView.
    /// </summary>
    public LList<SlaveSyncNode> GetSlaveSyncNodes
    {
      get
      {
        // Walks the view's top-level rows in display order and maps each one back to its model
        // node; the as-cast adds null for any row whose model node is not a SlaveSyncNode.
        LList<SlaveSyncNode> item = new LList<SlaveSyncNode>();
        if (_view.Nodes.Count > 0)
        {
          foreach (TreeTableViewNode node in _view.Nodes)
          {
            item.Add(_view.GetModelNode(node) as SlaveSyncNode);
          }
        }
        return item;
      }
    }

    /// <summary>
    /// Get a List (LList) of selected nodes from the TreeTableView.
    /// </summary>
    public LList<SlaveSyncNode> GetSelectedSlaveSyncNodes
    {
      get
      {
        // Same mapping as GetSlaveSyncNodes, limited to the current selection; an empty selection
        // gives an empty list.
        LList<SlaveSyncNode> item = new LList<SlaveSyncNode>();
        if (_view.SelectedNodes.Count > 0)
        {
          foreach (TreeTableViewNode node in _view.SelectedNodes)
          {
            item.Add(_view.GetModelNode(node) as SlaveSyncNode);
          }
        }
        return item;
      }
    }

    /// <summary>
    /// Get the number of selected nodes from the TreeTableView.
    /// </summary>
    public Int32 GetNbrSelectedSlaveSyncNodes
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
    #endregion Properties
  }

  #region SlaveSyncNode

  /// <summary>
  /// Per-row state: the project handle and object GUID locate the device for the object manager
  /// lookups in SlaveSyncNode.GetValue and are set only here, while the sync unit name stays
  /// writable for edits and for Refresh.
  /// </summary>
  class SlaveSyncData
  {
    #region Fields

    private Guid _objectGuid;
    private readonly Int32 _nProjectHandle;

    #endregion

    #region CTOR
    public SlaveSyncData(Int32 nProjectHandle, Guid objectGuid, String slaveSyncUnit)
    {
      _objectGuid = objectGuid;
      _nProjectHandle = nProjectHandle;
      SlaveSyncUnit = slaveSyncUnit;
    }
    #endregion CTOR

    #region Properties

    /// <summary>
    /// Stored as given; Refresh writes an empty string here for a name that is no longer listed.
    /// </summary>
    internal String SlaveSyncUnit { get; set; }

    internal Guid ObjectGuid
    {
      get { return _objectGuid; }
    }

    internal Int32 ProjectHandle
    {
      get { return _nProjectHandle; }
    }

    #endregion
  }

  /// <summary>
  /// Leaf row adapter: it reports no children and a null Parent, so the model treats every node as
  /// a root row.
  /// </summary>
  class SlaveSyncNode : ITreeTableNode
  {

    private readonly SlaveSyncData _syncData;
    private readonly SlaveSyncListModel _model;

    public SlaveSyncNode(SlaveSyncData syncData, SlaveSyncListModel model)
    {
      _syncData = syncData;
      _model = model;

    }

    #region Public Properties
    public SlaveSyncData Data
    {
      get { return _syncData; }
    }
    public SlaveSyncListModel Model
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

    /// <summary>
    /// Returns 0 for any argument, since a leaf has no children to look up.
    /// </summary>
    public int GetIndex(ITreeTableNode node)
    {
      return 0;
    }

    public object GetValue(int nColumnIndex)
    {
      switch (nColumnIndex)
      {
        case 0:
          // The name is read only while the object still exists in that project; otherwise the
          // cell falls through to an empty string.
          if (APEnvironment.ObjectMgr.ExistsObject(_syncData.ProjectHandle, _syncData.ObjectGuid))
            return APEnvironment.ObjectMgr.GetMetaObjectStub(_syncData.ProjectHandle, _syncData.ObjectGuid).Name;
          break;

        case 1:
          // Defaults to 0, so an unmatched name, including the empty string Refresh writes,
          // selects the first unit.
          int selIndex = 0;
          if (_model.SyncUnitModel != null)
          {
            LList<String> list = _model.SyncUnitModel.SyncUnits(true);
            Int32 i = 0;
            foreach (String syncUnit in list)
            {
              // Case-insensitive match, and when several entries match the last one wins; for
              // example, list [Task1, task2] with stored TASK2 gives selIndex 1.
              if (String.Compare(syncUnit, _syncData.SlaveSyncUnit, StringComparison.InvariantCultureIgnoreCase) == 0)
                selIndex = i;

              i++;
            }
            // The full list, fixed units included, is built on every read, so the choices match
            // the SyncUnitListModel as it is at that moment.
            return new FixedChoiceCellTreeTableViewCellData(selIndex, list);
          }
          break;
      }
      // Column 0 with a vanished object, column 1 without SyncUnitModel, and any other index all
      // yield an empty string.
      return String.Empty;
    }

    public bool HasChildren { get { return false; } }

    public bool IsEditable(int nColumnIndex)
    {
      if (nColumnIndex == 1)
        return true;
      return false;
    }

    public ITreeTableNode Parent { get { return null; } }

    public void SetValue(int nColumnIndex, object value)
    {
      // Null is ignored; any other value is stored through ToString without comparing it to the
      // sync unit list, and then the row is reported as changed.
      if (nColumnIndex == 1 && value != null)
      {
        _syncData.SlaveSyncUnit = value.ToString();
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
