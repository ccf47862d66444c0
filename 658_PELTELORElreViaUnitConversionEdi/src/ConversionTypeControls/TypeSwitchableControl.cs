/*
 * Shows a list of switchable entries in an editable tree-table view backed by a
 * SwitchableConversionModel. Initialize builds a fresh model from an entry list, hooks the model's
 * add, change and empty-row events to handlers here, and binds the model to the view. When the
 * host editor returns a conversion object, each handler turns the edit into an undo action run
 * through the host. Otherwise it schedules a reload on the primary thread that rebuilds from the
 * stored list and drops the edit. Selection changes drive the editor's condition settings, and a
 * clipboard paste runs all pasted entries as one compound undo action.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.UnitConversionObject;
using PELTELOR.ElreVia.UnitConversionEditor.ConversionTypeControls.TypeSwitchable;
using PELTELOR.ElreVia.UnitConversionEditor.ConversionTable;

#endregion

namespace PELTELOR.ElreVia.UnitConversionEditor.ConversionTypeControls
{
    ///<summary>Provides a switchable Control, Initializeable via a List of ISwitchableTypeEntry</summary>
    public class TypeSwitchableControl : UserControl
    {
        #region Members
        /// <summary>
        /// Replaced on every Initialize; only the current instance has this control's handlers
        /// attached.
        /// </summary>
        private SwitchableConversionModel _model;
        private bool _bDuringLoad = false;
        /// <summary>
        /// The host passed in at construction; undo actions are executed through it.
        /// </summary>
        private IConversionTypeControlHost _Hosteditor;
        /// <summary>
        /// The same object as the host, cast to UnitConversionEditor; it is null when the host is
        /// some other type.
        /// </summary>
        private UnitConversionEditor _editor = null;
        /// <summary>
        /// Kept so that SmartReload and the RefConversionsInControl setter can rebuild the view
        /// from the last list given.
        /// </summary>
        private List<ISwitchableTypeEntry> _EntryList;
        /// <summary>
        /// Passed to the model's constructor and reused on every rebuild, so a reload keeps the
        /// same exclusion.
        /// </summary>
        private string _ExcludeConvName;
        #endregion

        #region Construction/Destruction

        /// <summary>
        /// The view is created first, so _ttvSwitchable exists before any Initialize call; it has
        /// no model until Initialize runs.
        /// </summary>
        public TypeSwitchableControl(IConversionTypeControlHost Hosteditor)
        {
            InitializeComponent();
            this._Hosteditor = Hosteditor;
            _editor = _Hosteditor as UnitConversionEditor;
        }

        /// <summary>
        /// Any exception while building the model is swallowed. EndUpdate still runs in finally, so
        /// the view's update batch is always closed.
        /// </summary>
        internal void Initialize(List<ISwitchableTypeEntry> EntryList,string ExcludeConvName)
        {
            try
            {
                _ttvSwitchable.BeginUpdate();
                _EntryList = EntryList;
                _ExcludeConvName = ExcludeConvName;
                if (_model != null)
                {
                    // The old model's events are detached before it is dropped, so it can no
                    // longer call this control's handlers.
                    DetachFromModel();
                    _model = null;
                    _ttvSwitchable.Model = null;
                }
                // init the tablemodel and the starttable
                _model = new SwitchableConversionModel(_Hosteditor as UnitConversionEditor, ExcludeConvName);
                // The model is filled before the handlers are attached, so loading the list does
                // not raise add events that would become undo actions.
                _model.Initialize(EntryList);
                AttachToModel();

                // The model is bound after it is filled and hooked, so the view reads a complete
                // tree.
                _ttvSwitchable.Model = _model;
                // No row is selected after a rebuild, so the condition settings panel starts
                // hidden.
                Editor.HideAllConditionSettings();
            }
            catch
            {
            }
            finally
            {
                // EndUpdate has its own try, so a failure in it does not escape Initialize.
                try { _ttvSwitchable.EndUpdate(); }
                catch { }
            }
        }

        /// <summary>
        /// Looks the node up by entry index, not by row, and falls back to the model's empty node
        /// when no entry matches. The view is focused and all selections are cleared before the
        /// single node is selected and column 0 is focused.
        /// </summary>
        internal void SetFocusToPosition(int iPos)
        {
              SwitchableConversionNode node = _model.FindNodeByEntryIndex(iPos);
              if (node == null)
              {
                  node = _model.GetEmptyNode();
              }
              if (node != null)
              {
                  TreeTableViewNode viewNode = _ttvSwitchable.GetViewNode(node);
                  if (viewNode != null)
                  {
                      _ttvSwitchable.Focus();
                      _ttvSwitchable.DeselectAll();
                      ((TreeTableViewNode)viewNode).Selected = true;
                      ((TreeTableViewNode)viewNode).Focus(0);
                  }
              }
        }

        /// <summary>
        /// Returns the entry index of the selected node only when exactly one row is selected; it
        /// returns -1 for none or several.
        /// </summary>
        internal int GetSelection()
        {
            if (_ttvSwitchable.SelectedNodes.Count == 1)
            {
                TreeTableViewNode viewNode = _ttvSwitchable.SelectedNodes[0];
                return (_ttvSwitchable.GetModelNode(viewNode) as SwitchableConversionNode).GetCurrentIndex;
            }
            return -1;
        }

        /// <summary>
        /// Adds the row at iRow to the selection without clearing others; an unknown row does
        /// nothing.
        /// </summary>
        internal void SelectRow(int iRow)
        {
            SwitchableConversionNode node = GetNodeByRowIndex(iRow);
            if (node != null)
            {
                _ttvSwitchable.GetViewNode(node).Selected = true;
            }
        }

        /// <summary>
        /// Focuses the view, then selects and focuses column 0 of the row at iPosition; other
        /// selections are not cleared.
        /// </summary>
        internal void SelectCellValue(int iPosition, short nPositionOffset, int nLength)
        {
            SwitchableConversionNode node = GetNodeByRowIndex(iPosition);
            if (node != null)
            {
                _ttvSwitchable.Focus();
                TreeTableViewNode viewNode = _ttvSwitchable.GetViewNode(node);
                viewNode.Selected = true;
                viewNode.Focus(0,true);
            }
        }

        /// <summary>
        /// Write-only flag.
        /// </summary>
        public bool DuringLoad
        {
            set { _bDuringLoad = value; }
        }

        /// <summary>
        /// The getter builds a new list each call from the top-level view rows, skipping the empty
        /// row. For each row it makes a SwitchableTypeBaseObject from the current name, the
        /// column-1 value and the current index. The setter rebuilds the whole view through
        /// Initialize, keeping the stored exclusion name.
        /// </summary>
        public List<ISwitchableTypeEntry> RefConversionsInControl
        {
            get
            {
                if (_ttvSwitchable != null)
                {
                    List<ISwitchableTypeEntry> lstRefConversions = new List<ISwitchableTypeEntry>();
                    foreach (TreeTableViewNode vnode in _ttvSwitchable.Nodes)
                    {
                        SwitchableConversionNode node = vnode.View.GetModelNode(vnode) as SwitchableConversionNode;
                        if (!node.IsEmpty)
                        {
                            SwitchableTypeBaseObject op = new SwitchableTypeBaseObject(node.GetCurrentName, (string)node.GetValue(1), node.GetCurrentIndex);
                            lstRefConversions.Add(op);
                        }
                    }
                    return lstRefConversions;
                }
                return null;
            }
            set
            {
                Initialize(value, this._ExcludeConvName);
            }
        }

        public UnitConversionEditor Editor
        {
            get { return _editor; }
        }

        /// <summary>
        /// Selected view nodes are copied into an array first and then filtered. Only root rows (no
        /// parent) that are not the empty row are kept, so an empty selection yields an empty
        /// array, not null.
        /// </summary>
        internal RefConversionNodeNameAndIndex[] SelectedRefConversions
        {
            get
            {
                TreeTableViewNode[] nodes = new TreeTableViewNode[_ttvSwitchable.SelectedNodes.Count];
                _ttvSwitchable.SelectedNodes.CopyTo(nodes, 0);
                List<RefConversionNodeNameAndIndex> list = new List<RefConversionNodeNameAndIndex>();
                foreach (TreeTableViewNode node in nodes)
                {
                    SwitchableConversionNode cNode;
                    if (node.Parent == null)
                    {
                        cNode = (SwitchableConversionNode)_ttvSwitchable.GetModelNode(node);
                        if (!cNode.IsEmpty) list.Add(new RefConversionNodeNameAndIndex(cNode));
                    }
                }
                return list.ToArray();
            }
        }

        /// <summary>
        /// Disposes the designer container; the view itself is disposed by the base class as a
        /// child control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region EventHandler

        /// <summary>
        /// Exactly one selected, non-empty row loads the condition control if needed and shows that
        /// node's condition setting values. No selection, several rows, or the empty row all hide
        /// the settings instead.
        /// </summary>
        private void _ttvSwitchable_SelectionChanged(object sender, EventArgs e)
        {
            SwitchableConversionNode node;
            TreeTableViewNode viewNode = null;
            if (_ttvSwitchable.SelectedNodes.Count == 1)
            {
                viewNode = _ttvSwitchable.SelectedNodes[0];
                node = (_ttvSwitchable.GetModelNode(viewNode)) as SwitchableConversionNode;
                if (!node.IsEmpty)
                {
                    Editor.LoadConditionControlIfNeeded();
                    Editor.ReloadConversionSettingValues(node.GetCurrentCondSetting);
                    return;
                }
            }
            Editor.HideAllConditionSettings();
        }

        /// <summary>
        /// Reruns the selection handler to refresh the condition panel; the handler does not read
        /// its sender or args, so null is passed.
        /// </summary>
        internal void UpdateConditionValueControl()
        {
            _ttvSwitchable_SelectionChanged(null, null);
        }

        private delegate void VoidDelegate();

        /// <summary>
        /// Rebuilds from the stored list and exclusion name, discarding any edit the view has not
        /// committed.
        /// </summary>
        private void SmartReload()
        {
            Initialize(_EntryList, _ExcludeConvName);
        }
        #endregion

        #region Event Attach/Detach

        /// <summary>
        /// Must be paired with DetachFromModel on the same model; Initialize does this before
        /// replacing _model.
        /// </summary>
        private void AttachToModel()
        {
            _model.RefConversionAdded += new SwitchableTypeEventHandler(OnRefConversionAdded);
            _model.RefConversionChanged += new SwitchableTypeNameEventHandler(OnRefConversionChanged);
            _model.RefConversionEmptyChanged += new SwitchableTypeEventHandler(OnRefEmptyConversionChanged);
        }


        /// <summary>
        /// Removing with a new delegate instance works because delegate equality compares the
        /// target and the method.
        /// </summary>
        private void DetachFromModel()
        {
            _model.RefConversionAdded -= new SwitchableTypeEventHandler(OnRefConversionAdded);
            _model.RefConversionChanged -= new SwitchableTypeNameEventHandler(OnRefConversionChanged);
            _model.RefConversionEmptyChanged -= new SwitchableTypeEventHandler(OnRefEmptyConversionChanged);
        }

        /// <summary>
        /// Acts only when the host editor has a selected conversion table node, and uses the first
        /// one. With a conversion object available it records a RemoveRefConversionUndoAction for
        /// the given entries. Without one it queues SmartReload on the primary thread, which brings
        /// the deleted rows back.
        /// </summary>
        internal void OnRefConversionDeleted(RefConversionNodeNameAndIndex[] lstRefConversions)
        {
            ConversionTableNode selectedNode = null;
            ConversionTableNode[] selected = (_Hosteditor as UnitConversionEditor).SelectedNodes;
            if (selected != null && selected.Length != 0)
            {
                selectedNode = selected[0];
                if (selectedNode != null)
                {
                    if (_editor.GetConversionObject(true) != null)
                    {
                        _Hosteditor.ExecuteUndoAction(new RemoveRefConversionUndoAction(this, lstRefConversions, selectedNode));
                    }
                    else
                    {
                        // reject changes
                        // workaround as long , no copy to real conversion object at delete
                        // after save , the changed node will beeen copied
                        APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(SmartReload), new object[] { }, true);
                    }
                }
            }
        }

        /// <summary>
        /// Edits on the empty row are never recorded as undo actions. When there is no conversion
        /// object, the reload is the only way to throw the edit away.
        /// </summary>
        private void OnRefEmptyConversionChanged(SwitchableConversionNode node)
        {
                // the only way to revert is to reject changes
                if (_editor.GetConversionObject(true) == null)
                {
                    APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(SmartReload), new object[] { }, true);
                }
        }

        /// <summary>
        /// Follows the same select, undo or reload pattern as the add and delete handlers.
        /// iOldIndex goes to the undo action with the node, so the earlier index stays available.
        /// </summary>
        private void OnRefConversionChanged(SwitchableConversionNode node, int iOldIndex)
        {
            ConversionTableNode selectedNode = null;
            ConversionTableNode[] selected = (_Hosteditor as UnitConversionEditor).SelectedNodes;
            if (selected != null && selected.Length != 0)
            {
                selectedNode = selected[0];
                if (selectedNode != null)
                {
                    if (_editor.GetConversionObject(true) != null)
                    {
                        _Hosteditor.ExecuteUndoAction(new EditRefConversionUndoAction(this, node, selectedNode, iOldIndex));
                    }
                    else
                    {
                        // reject changes
                        // workaround as long , no copy to real conversion object at delete
                        // after save , the changed node will been copied
                        APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(SmartReload), new object[] { }, true);
                    }
                }
            }
        }

        /// <summary>
        /// Renames the node at iRow before anything else, so the rename stays even when the host is
        /// not a UnitConversionEditor. The target conversion is looked up by ConversionId rather
        /// than by the current selection. The node's own current index is passed as the old index,
        /// together with the extra true flag.
        /// </summary>
        public void RefConversionChangedByReplace(int iRow, string stNewConversion, int ConversionId)
        {
            _model.GetComboBoxIndexByRefConvName(stNewConversion);
            SwitchableConversionNode NodeToReplace = _model.FindNodeByRowIndex(iRow);
            NodeToReplace.GetCurrentName = stNewConversion;
            if (_Hosteditor is UnitConversionEditor)
            {
                // Get the reference conversion Node
                ConversionTableNode conversionNode = (_Hosteditor as UnitConversionEditor).Model.GetNodeByConversionId(ConversionId);
                _Hosteditor.ExecuteUndoAction(new EditRefConversionUndoAction(this, NodeToReplace, conversionNode, NodeToReplace.GetCurrentIndex, true));
            }
        }

        /// <summary>
        /// Raised after the model has added a row. The first selected conversion table node owns
        /// the new entry; with no selection nothing is recorded and no reload is queued.
        /// </summary>
        private void OnRefConversionAdded(SwitchableConversionNode node)
        {
            ConversionTableNode selectedNode = null;
            ConversionTableNode[] selected = (_Hosteditor as UnitConversionEditor).SelectedNodes;
            if (selected != null && selected.Length != 0)
            {
                selectedNode = selected[0];
                if (selectedNode != null)
                {
                    if (_editor.GetConversionObject(true) != null)
                    {
                        _Hosteditor.ExecuteUndoAction(new AddRefConversionUndoAction(this, node, selectedNode));
                    }
                    else
                    {
                        // reject changes
                        // workaround as long , no copy to real conversion object at delete
                        // after save , the changed node will been copied
                        APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(SmartReload), new object[] { }, true);
                    }
                }
            }
        }

        /// <summary>
        /// Reads a byte buffer stored under the "SwitchableEntries" clipboard format and
        /// deserializes it with the binary archive reader. Nothing happens if the clipboard lacks
        /// that format or the result is not ClipboardDataTypeSwitchable with entries. The insert
        /// position is the focused row's index, or -1 when no row has focus.
        /// </summary>
        internal void OnClipboardDataAdded()
        {
            // get the cliboard data
            IDataObject data = Clipboard.GetDataObject();
            // check if the data is a ConversionStore
            byte[] bBuffer = data != null ? data.GetData("SwitchableEntries") as byte[] : null;
            if (bBuffer != null)
            {
                ChunkedMemoryStream stream = new ChunkedMemoryStream(bBuffer);
                IArchiveReader reader = APEnvironment.CreateBinaryArchiveReader();
                reader.Initialize(stream);
                ClipboardDataTypeSwitchable clipBoardRefConversion = reader.Load() as ClipboardDataTypeSwitchable;
                if (clipBoardRefConversion != null && clipBoardRefConversion.Entries != null)
                {
                    try
                    {
                        _ttvSwitchable.BeginUpdate();
                        int iPos = -1;
                        int iRow;
                        // get the selected nodes
                        TreeTableViewNode node = _ttvSwitchable.GetFocusedNode(out iRow);
                        if (node != null)
                        {
                            iPos = node.Index;
                        }
                        ISwitchableTypeEntry[] rConversion = clipBoardRefConversion.Entries;
                        // reverse the array,therefore when it is processed by   
                        // Insert the old order is restored
                        Array.Reverse(rConversion);
                        ConversionTableNode selectedNode = null;
                        ConversionTableNode[] selected = (_Hosteditor as UnitConversionEditor).SelectedNodes;
                        if (selected != null && selected.Length != 0)
                        {
                            selectedNode = selected[0];
                            if (selectedNode != null)
                            {
                                // create an CompoundUndoAction
                                IUndoableAction[] anAction = new IUndoableAction[rConversion.Length];
                                // Every action uses the same iPos, which is why the array is
                                // reversed. For example, A,B,C reversed is C,B,A. Inserting C at
                                // 2, then B at 2, then A at 2 leaves A,B,C starting at row 2.
                                int iIndex = 0;
                                foreach (ISwitchableTypeEntry refConversion in rConversion)
                                {
                                    // Each pasted entry's EntryId is reset to -1 before its undo
                                    // action is built, so it no longer carries the id it had where
                                    // it was copied.
                                    refConversion.EntryId = -1;
                                    anAction[iIndex] = new AddRefConversionUndoAction(this, refConversion, selectedNode, true, iPos);
                                    iIndex++;
                                }
                                // pass the undoable action to the conversioneditor
                                _Hosteditor.ExecuteCompoundUndoAction(anAction);
                            }
                        }
                    }
                    finally
                    {
                        // Closes the update batch even if building or running the undo actions
                        // throws. The exception itself still propagates, unlike in Initialize.
                        _ttvSwitchable.EndUpdate();
                    }
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Passes straight through to the model and returns the node it created, so the caller can
        /// keep a reference to it.
        /// </summary>
        public SwitchableConversionNode AddRefConversionNodeToView(ISwitchableTypeEntry newRefConversion, int iInsertIndex)
        {
            return _model.AddRefConversion(newRefConversion, iInsertIndex);
        }

        /// <summary>
        /// Removes by entry id, not by row index.
        /// </summary>
        public void RemoveRefConversionNodeFromView(int EntryId)
        {
            _model.RemoveRefConversion(EntryId);
        }

        public void RefreshNode(ISwitchableTypeEntry changedRefConversion)
        {
            _model.RefreshRefConversion(changedRefConversion);
        }
        /// <summary>
        /// Refreshes the node found by its stored entry index, giving it the new name.
        /// </summary>
        public void RefreshNode(int StoredEntryIndex, string newName)
        {
            _model.RefreshRefConversion(StoredEntryIndex, newName);
        }
        /// <summary>
        /// Lets the model store the entry's id on the given node.
        /// </summary>
        public void SetIndexInNode(ISwitchableTypeEntry Refconversion, SwitchableConversionNode node)
        {
            _model.SetNodeEntryId(Refconversion, node);
        }

        /// <summary>
        /// Looks the node up by its entry index rather than by its row position.
        /// </summary>
        internal SwitchableConversionNode GetNodeByElemId(int Id)
        {
            return _model.FindNodeByEntryIndex(Id);
        }

        /// <summary>
        /// Looks the node up by its row position in the model rather than by its entry id.
        /// </summary>
        internal SwitchableConversionNode GetNodeByRowIndex(int iRow)
        {
            return _model.FindNodeByRowIndex(iRow);
        }

        #endregion Methods

        #region Component Designer generated code

        private IContainer components;
        /// <summary>
        /// Internal rather than private, so other code in the assembly can reach the view directly.
        /// </summary>
        internal TreeTableView _ttvSwitchable;

        /// <summary>
        /// Only layout and appearance are set here. The SelectionChanged handler is wired here, and
        /// Model stays null until Initialize binds one.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TypeSwitchableControl));
            this._ttvSwitchable = new TreeTableView();
            this.SuspendLayout();
            // 
            // _ttvSwitchable
            // 
            resources.ApplyResources(this._ttvSwitchable, "_ttvSwitchable");
            this._ttvSwitchable.BackColor = SystemColors.Window;
            this._ttvSwitchable.BorderStyle = BorderStyle.Fixed3D;
            this._ttvSwitchable.DoNotShrinkColumnsAutomatically = true;
            this._ttvSwitchable.ForceFocusOnClick = true;
            this._ttvSwitchable.GridLines = true;
            this._ttvSwitchable.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._ttvSwitchable.HideSelection = false;
            this._ttvSwitchable.ImmediateEdit = true;
            this._ttvSwitchable.Indent = 20;
            this._ttvSwitchable.KeepColumnWidthsAdjusted = true;
            this._ttvSwitchable.Model = null;
            this._ttvSwitchable.MultiSelect = true;
            this._ttvSwitchable.Name = "_ttvSwitchable";
            this._ttvSwitchable.OpenEditOnDblClk = true;
            this._ttvSwitchable.ReadOnly = false;
            this._ttvSwitchable.Scrollable = true;
            this._ttvSwitchable.ShowLines = false;
            this._ttvSwitchable.ShowPlusMinus = false;
            this._ttvSwitchable.ShowRootLines = false;
            this._ttvSwitchable.ToggleOnDblClk = false;
            this._ttvSwitchable.SelectionChanged += new EventHandler(this._ttvSwitchable_SelectionChanged);
            // 
            // TypeSwitchableControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._ttvSwitchable);
            this.Name = "TypeSwitchableControl";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
