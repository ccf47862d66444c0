// The frame parameters' hierarchical properties editor, the control that shows a visualization's frame interface
// configuration as a tree table (no part held it): written from its callers, the compound visual editor, the
// hierarchical properties commands, the undo actions beside it, and the HTML5 control editor (505), which creates it
// through the component manager by its type guid.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
  /// <summary>
  /// Shows a configuration as a tree table and turns every change into an undo action. Reload
  /// builds a new model over the provider's read-only configuration and sets it as the view's
  /// model. Edited cells arrive through the model's NodeModified event, and the commands (add,
  /// move, delete, copy, paste) build actions from the current selection. Perform runs each
  /// action's Redo and then hands the action to the host's undo manager, if there is one. The
  /// internal view-update methods change the model and raise NodeAdded or NodeRemoved. A selection
  /// is addressed by position in a depth-first list of rows that starts at the model's sentinel.
  /// </summary>
  [TypeGuid("{a15a6199-3510-4354-82e1-b76aae587ffd}")]
  public class HierarchicalPropertiesEditor : UserControl, IHierarchicalPropertiesEditor
  {
    /// <summary>
    /// The editor's only child control, filling it; Reload swaps its Model while the view itself
    /// stays.
    /// </summary>
    private readonly TreeTableView _treeTableView;
    /// <summary>
    /// Created once and handed to each new model, so every reload shares it.
    /// </summary>
    private readonly ErrorProvider _errorProvider;
    /// <summary>
    /// Set by Initialize; while it is null, GetConfiguration returns null and the commands that
    /// need a configuration do nothing.
    /// </summary>
    private IHierarchicalPropertiesProvider _provider;
    /// <summary>
    /// May be null or lack an undo manager; Perform and InCompoundAction then run actions without
    /// registering them.
    /// </summary>
    private IHierarchicalPropertiesEditorHost _host;
    private HierarchicalPropertiesEditorMode _editorMode;
    /// <summary>
    /// Null until the first Reload, then replaced whole on each reload.
    /// </summary>
    private HierachicalPropertiesEditorModel _model;
    /// <summary>
    /// Kept here as well as in the model, because Reload builds a fresh model that must get the
    /// flag again.
    /// </summary>
    private bool _bReadOnly;

    public event EventHandler<HierarchicalPropertiesNodeModifiedEventArgs> NodeModified;
    public event EventHandler<HierarchicalPropertiesNodeAddedEventArgs> NodeAdded;
    public event EventHandler<HierarchicalPropertiesNodeRemovedEventArgs> NodeRemoved;

    public HierarchicalPropertiesEditor()
    {
      _treeTableView = new TreeTableView();
      _treeTableView.Dock = DockStyle.Fill;
      _treeTableView.MultiSelect = true;
      Controls.Add(_treeTableView);
      _errorProvider = new ErrorProvider();
      // Stays empty until AddAllStandardPropertyNodes assigns the available standard properties.
      DefaultFrameProperties = new List<string>();
    }

    public Control Control
    {
      get { return this; }
    }

    public HierarchicalPropertiesEditorMode EditorMode
    {
      get { return _editorMode; }
    }

    /// <summary>The rows of the configuration as they are shown.</summary>
    internal HierachicalPropertiesEditorModel Model
    {
      get { return _model; }
    }

    /// <summary>The standard frame properties still to be added by AddAllStandardPropertyNodes.</summary>
    public List<string> DefaultFrameProperties { get; private set; }

    /// <summary>How many standard frame properties there are in this mode.</summary>
    public int StandardFramePropertyCount
    {
      // Recomputed on each read from the current editor mode, so it follows whatever the last
      // Initialize chose.
      get { return HierarchicalStandardPropertiesUtils.GetStandardFrameProperties(true, false, _editorMode).Count; }
    }

    public bool ReadOnly
    {
      get { return _bReadOnly; }
      set
      {
        // The model may not exist before Initialize; Reload copies this flag into each model it
        // creates.
        _bReadOnly = value;
        _treeTableView.ReadOnly = value;
        if (_model != null)
        {
          _model.ReadOnly = value;
        }
      }
    }

    /// <summary>The compound visual editor hands itself in as host: the frame interface editor.</summary>
    public void Initialize(IHierarchicalPropertiesProvider hierarchicalPropertiesProvider, IHierarchicalPropertiesEditorHost hierarchicalPropertiesEditorHost)
    {
      Initialize(hierarchicalPropertiesProvider, hierarchicalPropertiesEditorHost, HierarchicalPropertiesEditorMode.Full);
    }

    /// <summary>A null provider (the HTML5 control editor's close) leaves the editor empty.</summary>
    public void Initialize(IHierarchicalPropertiesProvider hierarchicalPropertiesProvider, IHierarchicalPropertiesEditorHost hierarchicalPropertiesEditorHost, HierarchicalPropertiesEditorMode editorMode)
    {
      _provider = hierarchicalPropertiesProvider;
      _host = hierarchicalPropertiesEditorHost;
      _editorMode = editorMode;
      // Initialize always reloads, so a second call drops the old rows and model and shows the new
      // provider's configuration.
      Reload();
    }

    public void Reload()
    {
      // Detaches from the discarded model, so its edits no longer reach OnModelNodeModified.
      if (_model != null)
      {
        _model.NodeModified -= OnModelNodeModified;
      }
      // Reads the configuration with bToModify false; the base object is null when the host is not
      // an IEditor.
      _model = new HierachicalPropertiesEditorModel(GetConfiguration(false), GetBaseEditorObject(), _host, _editorMode, _errorProvider);
      _model.ReadOnly = _bReadOnly;
      _model.NodeModified += OnModelNodeModified;
      _treeTableView.Model = _model;
    }

    /// <summary>The configuration the provider gives: to read, or to modify (then the object's own).</summary>
    public IHierarchicalProperties GetConfiguration(bool bToModify)
    {
      // The as cast also yields null when the provider returns something that is not an
      // IHierarchicalProperties.
      return _provider == null ? null : _provider.GetHierarchicalProperties(bToModify) as IHierarchicalProperties;
    }

    private ObjectEntry GetBaseEditorObject()
    {
      IMetaObject metaObject = (_host as IEditor)?.GetObjectToRead();
      // Null when the host is no editor or has no object to read; otherwise the object's project
      // handle and guid.
      return metaObject == null ? null : new ObjectEntry(metaObject.ProjectHandle, metaObject.ObjectGuid);
    }

    /// <summary>An edited cell becomes an undoable change of the configuration.</summary>
    private void OnModelNodeModified(object sender, NodeModifiedEventArgs e)
    {
      // The old entry is a clone of the current configuration entry with the data entry saved
      // before the edit, so listeners get both the before and the after state.
      IHierarchicalProperties config = GetConfiguration(false);
      IHierarchicalPropertiesNodeBase oldEntry = config == null ? null : config.GetEntry(e.Node.Id)?.Clone() as IHierarchicalPropertiesNodeBase;
      if (oldEntry != null)
      {
        oldEntry.DataEntry = e.OldDataEntry;
      }
      // Runs before the new entry is looked up, so the after reference reflects the configuration
      // once the modify action has run.
      Perform(new ModifyEntryUndoAction(this, e.Node));
      NodeModified?.Invoke(this, new HierarchicalPropertiesNodeModifiedEventArgs(new HierarchicalPropertiesNodeReference(oldEntry),
        new HierarchicalPropertiesNodeReference(config == null ? null : config.GetEntry(e.Node.Id))));
    }

    /// <summary>Runs the action and hands it to the host's undo manager (when there is one).</summary>
    private object Perform(AbstractUndoAction action)
    {
      // Redo runs whether or not an undo manager exists; its result is returned, and Move reads it
      // as the moved entry's id.
      object result = action.Redo();
      IUndoManager undoManager = _host == null ? null : _host.UndoManager;
      if (undoManager != null)
      {
        // Registered only after Redo returned; if Redo throws, the action never reaches the undo
        // manager.
        undoManager.AddAction(action);
      }
      return result;
    }

    #region view updates of the undo actions

    internal void AddNodeToView(IHierarchicalPropertiesNodeBase node, long lInsertId)
    {
      // The model is updated before listeners hear of the new node.
      _model.AddNode(node, lInsertId);
      NodeAdded?.Invoke(this, new HierarchicalPropertiesNodeAddedEventArgs(new HierarchicalPropertiesNodeReference(node)));
    }

    internal void AddNodeBelowToView(IHierarchicalPropertiesNodeBase node, long lParentId, int iInsertIndex = -1)
    {
      // An insert index of -1 is passed to the model unchanged.
      _model.InsertNodeBelow(node, lParentId, iInsertIndex);
      NodeAdded?.Invoke(this, new HierarchicalPropertiesNodeAddedEventArgs(new HierarchicalPropertiesNodeReference(node)));
    }

    internal void RemoveNodeFromView(long lId)
    {
      // Looked up before Remove, since the row is gone afterwards; removed is null when the row is
      // not a PropertyNode.
      IHierarchicalPropertiesNodeBase removed = (_model.FindNodeById(lId) as PropertyNode)?.Entry;
      _model.Remove(lId);
      NodeRemoved?.Invoke(this, new HierarchicalPropertiesNodeRemovedEventArgs(new HierarchicalPropertiesNodeReference(removed)));
    }

    internal void RefreshNode(IHierarchicalPropertiesNodeBase node)
    {
      _model.RefreshTTVNode(node);
    }

    #endregion

    #region selection

    /// <summary>The selected rows with the place of their entries (parent id, -1 at the top, and index).</summary>
    public HierarchicalPropertyAndLocation[] SelectedNodes
    {
      get
      {
        // Index is the entry's position among its siblings in the configuration, not in the view,
        // and is -1 when the entry is not found there.
        return AllRows()
          .Where(node => { TreeTableViewNode viewNode = _treeTableView.GetViewNode(node); return viewNode != null && viewNode.Selected; })
          .Select(node => new HierarchicalPropertyAndLocation(node, ParentId(node), IndexInConfiguration(node)))
          .ToArray();
      }
    }

    /// <summary>The rows in the order they are shown (each row before the rows below it).</summary>
    private List<HierarchicalEditorNodeBase> AllRows()
    {
      var rows = new List<HierarchicalEditorNodeBase>();
      if (_model != null)
      {
        // The sentinel holds the top rows; each one is walked with the rows below it.
        for (int i = 0; i < _model.Sentinel.ChildCount; i++)
        {
          AddRows(_model.Sentinel.GetChild(i) as HierarchicalEditorNodeBase, rows);
        }
      }
      return rows;
    }

    /// <summary>
    /// Pre-order walk: a category C with children P1 and P2, followed by P3, gives C, P1, P2, P3.
    /// </summary>
    private static void AddRows(HierarchicalEditorNodeBase node, List<HierarchicalEditorNodeBase> rows)
    {
      if (node == null)
      {
        return;
      }
      rows.Add(node);
      for (int i = 0; i < node.ChildCount; i++)
      {
        AddRows(node.GetChild(i) as HierarchicalEditorNodeBase, rows);
      }
    }

    private static long ParentId(HierarchicalEditorNodeBase node)
    {
      HierarchicalEditorNodeBase parent = node.Parent as HierarchicalEditorNodeBase;
      // Top rows give -1, the same value Siblings treats as the top level.
      return parent == null ? -1L : parent.Id;
    }

    /// <summary>The entries at the level of the entry with the id (its parent's children, or the top entries).</summary>
    private List<IHierarchicalPropertiesNodeBase> Siblings(long lParentId)
    {
      IHierarchicalProperties config = GetConfiguration(false);
      if (config == null)
      {
        return new List<IHierarchicalPropertiesNodeBase>();
      }
      // -1 stands for the top level, so the configuration's top entries are returned.
      if (lParentId == -1L)
      {
        return config.Entries.ToList();
      }
      IHierarchicalPropertiesNodeBase parent = config.GetEntry(lParentId);
      // An unknown parent gives an empty list, so IndexInConfiguration returns -1 and neither move
      // is allowed.
      return parent == null ? new List<IHierarchicalPropertiesNodeBase>() : parent.Children.ToList();
    }

    private int IndexInConfiguration(HierarchicalEditorNodeBase node)
    {
      // FindIndex gives -1 when no sibling has the row's id.
      return Siblings(ParentId(node)).FindIndex(entry => entry.Id == node.Id);
    }

    /// <summary>Selects the rows from the position given (in the order shown) on.</summary>
    public void Select(long nPosition, int nLength)
    {
      _treeTableView.DeselectAll();
      List<HierarchicalEditorNodeBase> rows = AllRows();
      // Selects at least one row and stops at the end of the list; Select(2, 0) over 5 rows
      // selects row 2 only, and Select(-1, 3) selects rows 0 and 1, because negative positions are
      // skipped below.
      for (long i = nPosition; i < nPosition + Math.Max(nLength, 1) && i < rows.Count; i++)
      {
        TreeTableViewNode viewNode = i < 0 ? null : _treeTableView.GetViewNode(rows[(int)i]);
        if (viewNode != null)
        {
          viewNode.Selected = true;
        }
      }
    }

    /// <summary>The position of the first selected row and the number of selected rows (-1 and 0 without one).</summary>
    public void GetSelection(out long nPosition, out int nLength)
    {
      List<HierarchicalEditorNodeBase> rows = AllRows();
      List<int> selected = Enumerable.Range(0, rows.Count)
        .Where(i => { TreeTableViewNode viewNode = _treeTableView.GetViewNode(rows[i]); return viewNode != null && viewNode.Selected; })
        .ToList();
      // Positions count rows in the pre-order of AllRows, the same order Select takes.
      nPosition = selected.Count > 0 ? selected[0] : -1;
      nLength = selected.Count;
    }

    /// <summary>The ids of the expanded rows, so that a reload can expand them again.</summary>
    public List<long> CollectExpandedNodes()
    {
      // Rows without a view node are skipped, so only rows the view knows of are collected.
      return AllRows()
        .Where(node => { TreeTableViewNode viewNode = _treeTableView.GetViewNode(node); return viewNode != null && viewNode.Expanded; })
        .Select(node => node.Id)
        .ToList();
    }

    private long FirstSelectedId()
    {
      HierarchicalPropertyAndLocation[] selected = SelectedNodes;
      // -1 stands for no selection when handed to the add actions.
      return selected.Length > 0 ? selected[0].Id : -1L;
    }

    #endregion

    #region commands

    /// <summary>A property beside the selected entry (at the top without a selection).</summary>
    public void AddNode()
    {
      Perform(new AddEntryUndoAction(this, NodeType.PropertyNode, FirstSelectedId()));
    }

    /// <summary>A property below the selected category.</summary>
    public void AddNodeAsChild()
    {
      Perform(new AddEntryBelowUndoAction(this, NodeType.PropertyNode, FirstSelectedId()));
    }

    public void AddCategoryNode()
    {
      Perform(new AddEntryUndoAction(this, NodeType.CategoryNode, FirstSelectedId()));
    }

    public void AddCategoryNodeAsChild()
    {
      Perform(new AddEntryBelowUndoAction(this, NodeType.CategoryNode, FirstSelectedId()));
    }

    /// <summary>The first standard frame property not in the configuration yet (standard properties stand at the top).</summary>
    public void AddStandardPropertyNode()
    {
      // No target id is given, unlike the other add commands.
      Perform(new AddEntryUndoAction(this, NodeType.StandardPropertyNode));
    }

    /// <summary>Every standard frame property not in the configuration yet, as one undoable step.</summary>
    public void AddAllStandardPropertyNodes()
    {
      IHierarchicalProperties config = GetConfiguration(false);
      if (config == null)
      {
        return;
      }
      // The list is replaced before the loop; the loop itself uses only its count, one marked add
      // action per available property.
      DefaultFrameProperties = HierarchicalStandardPropertiesUtils.GetAvailableStandardFrameProperties(config.Entries, _editorMode);
      int nCount = DefaultFrameProperties.Count;
      // Groups the adds so that one undo removes them all.
      InCompoundAction("AddAllStandardProperties", () =>
      {
        for (int i = 0; i < nCount; i++)
        {
          Perform(new AddEntryUndoAction(this, NodeType.StandardPropertyNode) { IsDefaultFramePropertyNode = true });
        }
      });
    }

    public void AddDescriptionNode()
    {
      Perform(new AddEntryUndoAction(this, NodeType.DescriptionNode));
    }

    public bool CanMoveUp()
    {
      HierarchicalPropertyAndLocation[] selected = SelectedNodes;
      // Allowed only for a single selected row that is not first at its level; an index of -1 also
      // gives false.
      return selected.Length == 1 && selected[0].Index > 0;
    }

    public bool CanMoveDown()
    {
      HierarchicalPropertyAndLocation[] selected = SelectedNodes;
      // The index must have been found and lie before the last sibling, e.g. below 2 when there
      // are 3 siblings.
      return selected.Length == 1 && selected[0].Index >= 0 && selected[0].Index < Siblings(selected[0].ParentID).Count - 1;
    }

    public void MoveSelectedNodesUp()
    {
      Move(true);
    }

    public void MoveSelectedNodesDown()
    {
      Move(false);
    }

    private void Move(bool bUp)
    {
      // Checked again, so a direct call does nothing when the move is not allowed.
      if (!(bUp ? CanMoveUp() : CanMoveDown()))
      {
        return;
      }
      HierarchicalPropertyAndLocation selected = SelectedNodes[0];
      // Redo's result is treated as the moved row's id only when it is a long; that row is then
      // selected.
      object lNewId = Perform(new MoveNodeUndoAction(this, selected.Id, selected.ParentID, selected.Index, bUp));
      HierarchicalEditorNodeBase moved = lNewId is long ? _model.FindNodeById((long)lNewId) : null;
      TreeTableViewNode viewNode = moved == null ? null : _treeTableView.GetViewNode(moved);
      if (viewNode != null)
      {
        viewNode.Selected = true;
      }
    }

    /// <summary>Removes the selected entries (with the entries below them), as one undoable step.</summary>
    private void DeleteSelection()
    {
      // If category C (id 5) and its child P (id 7) are both selected, only C stays, because P is
      // below id 5 and goes with C anyway.
      HierarchicalPropertyAndLocation[] selected = SelectedNodes;
      // an entry below a selected category goes with it
      HierarchicalPropertyAndLocation[] toDelete = selected
        .Where(sel => !selected.Any(other => other != sel && IsBelow(sel.Node, other.Id)))
        .ToArray();
      if (toDelete.Length > 0)
      {
        Perform(new RemoveEntryUndoAction(this, toDelete));
      }
    }

    private static bool IsBelow(HierarchicalEditorNodeBase node, long lAncestorId)
    {
      // Walks up through every ancestor until a root row, whose Parent is null.
      for (HierarchicalEditorNodeBase parent = node.Parent as HierarchicalEditorNodeBase; parent != null; parent = parent.Parent as HierarchicalEditorNodeBase)
      {
        if (parent.Id == lAncestorId)
        {
          return true;
        }
      }
      return false;
    }

    private void InCompoundAction(string stDescription, Action action)
    {
      IUndoManager undoManager = _host == null ? null : _host.UndoManager;
      if (undoManager != null)
      {
        undoManager.BeginCompoundAction(stDescription);
      }
      // The finally block ends the compound action even when an inner action throws, so Begin and
      // End stay paired.
      try
      {
        action();
      }
      finally
      {
        if (undoManager != null)
        {
          undoManager.EndCompoundAction();
        }
      }
    }

    public bool CanExecuteStandardCommand(Guid commandGuid)
    {
      // Delete and Cut need a writable editor and a selection; Copy also works when the editor is
      // read-only.
      if (commandGuid == Guids.EditDelete || commandGuid == Guids.EditCut)
      {
        return !ReadOnly && SelectedNodes.Length > 0;
      }
      if (commandGuid == Guids.EditCopy)
      {
        return SelectedNodes.Length > 0;
      }
      if (commandGuid == Guids.EditPaste)
      {
        // A missing data object gives null, so the is test fails and Paste is not offered.
        return !ReadOnly && Clipboard.GetDataObject()?.GetData(HierarchicalClipboardData.Keyword) is byte[];
      }
      if (commandGuid == Guids.EditSelectAll)
      {
        return true;
      }
      return false;
    }

    public void ExecuteStandardCommand(Guid commandGuid)
    {
      if (commandGuid == Guids.EditDelete)
      {
        DeleteSelection();
      }
      else if (commandGuid == Guids.EditCopy)
      {
        CopyToClipboard();
      }
      else if (commandGuid == Guids.EditCut)
      {
        // Copying first keeps the entries in the configuration while they are read.
        CopyToClipboard();
        DeleteSelection();
      }
      else if (commandGuid == Guids.EditPaste)
      {
        PasteFromClipboard();
      }
      else if (commandGuid == Guids.EditSelectAll)
      {
        // Adds to the current selection without clearing it; rows without a view node are skipped.
        foreach (HierarchicalEditorNodeBase node in AllRows())
        {
          TreeTableViewNode viewNode = _treeTableView.GetViewNode(node);
          if (viewNode != null)
          {
            viewNode.Selected = true;
          }
        }
      }
    }

    private void CopyToClipboard()
    {
      IHierarchicalProperties config = GetConfiguration(false);
      if (config == null)
      {
        return;
      }
      // Rows whose id has no entry in the configuration are dropped; if none remain, nothing is
      // copied.
      IHierarchicalPropertiesNodeBase[] nodes = SelectedNodes
        .Select(sel => config.GetEntry(sel.Id))
        .Where(entry => entry != null)
        .ToArray();
      if (nodes.Length == 0)
      {
        return;
      }
      var stream = new ChunkedMemoryStream();
      IArchiveWriter writer = APEnvironment.CreateBinaryArchiveWriter();
      writer.Initialize(stream, Encoding.Unicode);
      writer.Save(new HierarchicalClipboardData(nodes));
      // The stream is closed before ToArray reads its bytes.
      stream.Close();
      // Passing true keeps the data on the clipboard after the application exits.
      Clipboard.SetDataObject(new DataObject(HierarchicalClipboardData.Keyword, stream.ToArray()), true);
    }

    /// <summary>The copied entries beside the selected one (at the top without a selection), as one undoable step.</summary>
    private void PasteFromClipboard()
    {
      // Only a byte array under the editor's keyword is accepted; anything else is ignored.
      byte[] abData = Clipboard.GetDataObject()?.GetData(HierarchicalClipboardData.Keyword) as byte[];
      if (abData == null)
      {
        return;
      }
      IArchiveReader reader = APEnvironment.CreateBinaryArchiveReader();
      reader.Initialize(new ChunkedMemoryStream(abData));
      // Anything other than clipboard data with nodes ends the paste without a change.
      HierarchicalClipboardData data = reader.Load() as HierarchicalClipboardData;
      if (data == null || data.Nodes == null)
      {
        return;
      }
      // Read once before the loop, so every pasted entry gets the same target id.
      long lSelectedId = FirstSelectedId();
      // The whole paste is a single undo step.
      InCompoundAction("Paste", () =>
      {
        foreach (IHierarchicalPropertiesNodeBase node in data.Nodes)
        {
          Perform(new AddEntryUndoAction(this, node, lSelectedId));
        }
      });
    }

    #endregion
  }
}
