/*
 * A WinForms user control that edits the hotkeys configuration of an object opened in a host
 * editor, showing each hotkey as a row of a tree table whose rows come from a HotkeysModel.
 * Initialize stores the host editor and two providers and asks for a reload; the reload waits
 * until the control is visible, then builds or updates the model and subscribes to its add,
 * change, delete and empty-row events. Paste, delete, move and the model's add, change and delete
 * events each become an undo action that PerformUndoAction applies at once and records in a
 * private undo manager, so Undo and Redo replay the same actions. Edit commands from the host
 * arrive through CanExecuteStandardCommand and ExecuteStandardCommand. Select, GetSelection and
 * ComparePositions translate between the host's packed long positions and a row and column of the
 * table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;
using VisuUtilities;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
    /// <summary>
    /// The class serves both editor interfaces with one set of methods; its IObjectProvider part
    /// ignores the requested project and object and hands back whatever the host editor opened for
    /// reading.
    /// </summary>
    [TypeGuid("{6A4AB60C-A1D1-4a3d-91C3-C41798FF1D40}")]
    public class HotkeysEditor : UserControl, IHotkeysConfigurationEditor2, IHotkeysConfigurationEditor, IObjectProvider
    {
        /// <summary>
        /// Null until the first reload; DoReload replaces it with a new model, while
        /// DoReloadHotkeys updates it in place.
        /// </summary>
        private HotkeysModel _model = null;
        /// <summary>
        /// This field and the next two are set only by Initialize; DoReload and DoReloadHotkeys
        /// throw while any of the three is still null.
        /// </summary>
        private IEditor _baseEditor = null;
        private IHotkeysConfigurationProvider _configProvider = null;
        private IAvailableHotkeysProvider _availableHotkeys = null;
        /// <summary>
        /// Set when Reload is called while the control is hidden, so the reload runs on the next
        /// show instead.
        /// </summary>
        private bool _bReloadOnShown = false;
        /// <summary>
        /// Kept on the control because the model is recreated on each DoReload, and every new model
        /// gets this value copied into it.
        /// </summary>
        private bool _readOnly = false;
        private System.ComponentModel.IContainer components = null;
        private ColumnWidthPreservingTreeTableView _ttvHotkeys;
        private Button _btnUp;
        private ImageList _Images;
        private ToolTip _toolTip;
        private Button _btnDown;
        /// <summary>
        /// Undo history private to this control; every reload clears it, so edits made before a
        /// reload cannot be undone after it.
        /// </summary>
        private IUndoManager _undoMgr = APEnvironment.CreateUndoMgr();

        public HotkeysEditor()
            : base()
        {
            InitializeComponent();
        }

        #region Overrides
        protected override void OnHandleCreated(System.EventArgs e)
        {
            base.OnHandleCreated(e);
            // The subscription lives as long as the window handle: added here and removed in
            // OnHandleDestroyed. Removing a freshly created delegate works because delegates
            // compare equal by target and method.
            APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(ReloadHotkeys);
        }

        protected override void OnHandleDestroyed(System.EventArgs e)
        {
            base.OnHandleDestroyed(e);
            _ttvHotkeys.OnCloseObject();
            APEnvironment.ObjectMgr.ObjectModified -= new ObjectModifiedEventHandler(ReloadHotkeys);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // A pending reload runs the first time the control becomes visible after it was
            // requested.
            if (_bReloadOnShown && Visible)
            {
                // If the edited object no longer exists, the flag stays set and the next show
                // tries again.
                if (_baseEditor != null && APEnvironment.ObjectMgr.ExistsObject(_baseEditor.ProjectHandle, _baseEditor.ObjectGuid))
                {
                    DoReload();
                    _bReloadOnShown = false;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region IHotkeysConfigurationEditor2 Members
        public void Initialize(IEditor editor, IHotkeysConfigurationProvider hotkeysProvider, IAvailableHotkeysProvider availableHotkeys)
        {
            // All three dependencies are required, because every reload path reads each of them.
            if (editor == null)
            {
                throw new ArgumentNullException("editor");
            }
            if (hotkeysProvider == null)
            {
                throw new ArgumentNullException("hotkeysProvider");
            }
            if (availableHotkeys == null)
            {
                throw new ArgumentNullException("availableHotkeys");
            }

            _baseEditor = editor;
            _configProvider = hotkeysProvider;
            _availableHotkeys = availableHotkeys;

            // If the control is hidden at this point, Reload only schedules the work.
            Reload();
        }

        public void Reload()
        {
            // While hidden, only mark the reload as pending; OnVisibleChanged performs it later.
            if (Visible)
            {
                DoReload();
            }
            else
            {
                _bReloadOnShown = true;
            }
        }

        /// <summary>
        /// Reload Hotkeys configuration of currently edited visu manager
        /// </summary>
        public void ReloadHotkeys(object sender, ObjectModifiedEventArgs e)
        {
            IMetaObjectStub modifiedObject;

            // The object manager reports every modified object in any project; the hotkeys are
            // refreshed only when the modified object's type implements IVisualManagerObject,
            // whatever its project or identity.
            modifiedObject = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (typeof(IVisualManagerObject).IsAssignableFrom(modifiedObject.ObjectType))
            {
                DoReloadHotkeys();
            }
        }

        public System.Windows.Forms.Control Control
        {
            get { return this; }
        }

        public bool CanExecuteStandardCommand(Guid gdCommand)
        {
            // Commands not listed here report false. Cut, copy and delete need at least one
            // selected non-empty row, and paste depends on the clipboard format.
            bool bCanExecute = false;

            if (gdCommand == Guids.EditDelete || gdCommand == Guids.EditCut || gdCommand == Guids.EditCopy)
            {
                bCanExecute = HasSelectedItems;
            }
            else if (gdCommand == Guids.EditUndo)
            {
                bCanExecute = _undoMgr.CanUndo;
            }
            else if (gdCommand == Guids.EditRedo)
            {
                bCanExecute = _undoMgr.CanRedo;
            }
            else if (gdCommand == Guids.EditSelectAll)
            {
                bCanExecute = true;
            }
            else if (gdCommand == Guids.EditPaste)
            {
                bCanExecute = CanPaste();
            }

            return bCanExecute;
        }

        public void ExecuteStandardCommand(Guid gdCommand)
        {
            if (gdCommand == Guids.EditDelete)
            {
                Delete();
            }
            else if (gdCommand == Guids.EditUndo)
            {
                Undo();
            }
            else if (gdCommand == Guids.EditRedo)
            {
                Redo();
            }
            else if (gdCommand == Guids.EditSelectAll)
            {
                SelectAll();
            }
            else if (gdCommand == Guids.EditCopy)
            {
                CopyToClipboard();
            }
            else if (gdCommand == Guids.EditCut)
            {
                // Cut is copy followed by delete; only the delete records an undo action, so
                // undoing a cut restores the rows while the clipboard keeps the data.
                CopyToClipboard();
                Delete();
            }
            else if (gdCommand == Guids.EditPaste)
            {
                PasteFromClipboard();
            }
        }

        public void Select(long nPosition, int nLength)
        {
            IHotkeysConfiguration hotkeysCfg;

            // The read-only object is enough, since selecting changes nothing.
            hotkeysCfg = GetHotkeys(false);
            if (hotkeysCfg == null)
            {
                return;
            }

            try
            {
                _ttvHotkeys.BeginUpdate();

                long lLocalPositionId;
                short value;
                HotkeysNode node;
                TreeTableViewNode selectedNode;

                VisualObject.IVisualSourcePosition14 posHelper;
                long lFinalPosition;
                long lPos;
                int nIndex;

                // The mask pulls the hotkey's local id out of the packed position; a position of
                // exactly 0 stands for the empty row instead of an id.
                lLocalPositionId = nPosition & hotkeysCfg.IdRangeMask;
                node = (nPosition == 0) ? _model.GetEmptyNode() : _model.FindNodeById(lLocalPositionId);
                if (node != null)
                {
                    selectedNode = _ttvHotkeys.GetViewNode(node);
                    if (selectedNode != null)
                    {
                        // The packed value splits into a base position and a short offset. The
                        // base is loaded into posHelper, which decides whether the position points
                        // into the action text or at the row as a whole.
                        PositionHelper.SplitPosition(nPosition, out lPos, out value);
                        posHelper = APEnvironment.CreateVisualSourcePosition();
                        Debug.Assert(posHelper != null, "posHelper != null");
                        posHelper.Position = lPos;

                        _ttvHotkeys.Focus();
                        _ttvHotkeys.DeselectAll();
                        // Action positions set a text position inside the Action column cell; any
                        // other position selects the whole row and focuses column 0.
                        if (posHelper.IsHotkeyActionPosition)
                        {
                            // The full packed position is passed, but CalculatePositionForSelect
                            // keeps only its low 6 bits as the row-local index.
                            lFinalPosition = SelectionPositionHelper.CalculatePositionForSelect(nPosition, value, nLength);
                            nIndex = _model.ColumnCalculator.GetColumnIndex(HotkeysModelLogicalColumn.Action);
                            _ttvHotkeys.SetEditPositionOffset(selectedNode, nIndex, lFinalPosition, false);
                        }
                        else
                        {
                            selectedNode.Selected = true;
                            selectedNode.Focus(0);
                        }
                    }
                }
            }
            finally
            {
                // EndUpdate sits in finally so the table resumes drawing even if a lookup throws.
                _ttvHotkeys.EndUpdate();
            }
        }

        public int ComparePositions(long nPosition1, long nPosition2)
        {
            IHotkeysConfiguration hotkeysCfg;
            long lLocalPositionId;
            HotkeysNode node1, node2;


            hotkeysCfg = GetHotkeys(false);
            if (hotkeysCfg == null)
            {
                // Without a configuration the positions cannot be mapped to rows, so their raw
                // numeric difference, cast to int, is the result.
                return (int)(nPosition1 - nPosition2);
            }

            lLocalPositionId = nPosition1 & hotkeysCfg.IdRangeMask;
            node1 = _model.FindNodeById(lLocalPositionId);
            lLocalPositionId = nPosition2 & hotkeysCfg.IdRangeMask;
            node2 = _model.FindNodeById(lLocalPositionId);
            if (node1 == null || node2 == null)
            {
                return (int)(nPosition1 - nPosition2);
            }

            // Both positions belong to the same hotkey, so the raw difference orders key and
            // action positions and offsets within that row.
            if (node1 == node2)
            {
                return (int)(nPosition1 - nPosition2);
            }

            // Positions in different hotkeys are ordered by the index each node reports through
            // GetIndex.
            return node1.GetIndex(node1) - node2.GetIndex(node2);
        }

        public void GetSelection(out long nPosition, out int nLength)
        {
            int nColumnIndex;
            VisualObject.IVisualSourcePosition3 posHelper;
            TreeTableViewNode node;
            HotkeysNode dataNode;
            long lOffsetValue;
            short sOffsetValue;

            // The result is -1 with length 0 when nothing is focused, 0 for the empty row, and
            // otherwise the row id marked as a key or action position.
            posHelper = APEnvironment.CreateVisualSourcePosition();
            node = _ttvHotkeys.GetFocusedNode(out nColumnIndex);
            dataNode = (node != null) ? (HotkeysNode)_ttvHotkeys.GetModelNode(node) : null;

            if (node == null || dataNode == null)
            {
                nPosition = -1;
                nLength = 0;
            }
            else
            {
                if (dataNode.IsEmpty)
                {
                    nPosition = 0;
                    nLength = 0;
                }
                else
                {
                    posHelper.Position = dataNode.Id;

                    // Columns left of the Action column belong to the key, which is reported as a
                    // key position with length 0.
                    if (nColumnIndex < _model.ColumnCalculator.GetColumnIndex(HotkeysModelLogicalColumn.Action))
                    {
                        posHelper.IsHotkeyKeyPosition = true;
                        nPosition = posHelper.Position;
                        nLength = 0;
                    }
                    else
                    {
                        // In the Action column, the table's edit offset is unpacked into a
                        // row-local index, a short text offset and a length. The index is ORed
                        // into the position before the offset is combined, which mirrors the
                        // packing done in Select.
                        posHelper.IsHotkeyActionPosition = true;
                        lOffsetValue = _ttvHotkeys.GetEditPositionOffset(node, nColumnIndex);
                        lOffsetValue = SelectionPositionHelper.CalculatePositionForGetSelection(lOffsetValue, out sOffsetValue, out nLength);
                        nPosition = PositionHelper.CombinePosition(posHelper.Position | lOffsetValue, sOffsetValue);
                    }
                }
            }
        }

        public event System.EventHandler ModificationDone;
        #endregion

        #region IObjectProvider Members

        public Core.Objects.IObject GetObject(int nProjectHandle, Guid gdObject)
        {
            // Both arguments are ignored; the result is always the object the host editor gives
            // for reading.
            return _baseEditor.GetObjectToRead().Object;
        }

        #endregion

        #region Keyboard Commands
        /// <summary>
        /// Check if clipboard contains valid Hotkeys
        /// </summary>
        /// <returns>true if contains valid Hotkeys; otherwise false</returns>
        private bool CanPaste()
        {
            IDataObject dataObj;

            dataObj = Clipboard.GetDataObject();
            // Only data stored under the "Hotkeys" format as a byte array qualifies, which is the
            // form CopyToClipboard writes.
            return dataObj != null && dataObj.GetData("Hotkeys") is byte[];
        }

        private void CopyToClipboard()
        {
            IHotkeysConfiguration config;
            List<IHotkeyInput> hotkeyList;
            IHotkeyInput hotkeyInput;
            ClipboardData dataObj;
            ChunkedMemoryStream srchStream;
            IArchiveWriter writer;
            byte[] abData;

            config = GetHotkeys(false);
            if (config == null)
            {
                return;
            }

            try
            {
                Cursor = Cursors.WaitCursor;

                hotkeyList = new List<IHotkeyInput>();
                // Each selected row is looked up by id in the configuration; ids it no longer
                // holds are skipped without notice.
                foreach (HotkeyIdentificationAndLocation id in SelectedHotkeys)
                {
                    hotkeyInput = config.GetHotkey(id.Id);
                    if (hotkeyInput != null)
                    {
                        hotkeyList.Add(hotkeyInput);
                    }
                }
                dataObj = new ClipboardData(hotkeyList.ToArray());

                writer = APEnvironment.CreateBinaryArchiveWriter();
                Debug.Assert(writer != null);

                srchStream = new ChunkedMemoryStream();
                // The selection is serialized with a binary archive writer using Unicode encoding;
                // PasteFromClipboard reads it back with the matching archive reader.
                writer.Initialize(srchStream, Encoding.Unicode);
                writer.Save(dataObj);

                srchStream.Close();
                abData = srchStream.ToArray();

                // With the second argument set to true, the data stays on the clipboard after the
                // application exits.
                Clipboard.SetDataObject(new DataObject("Hotkeys", abData), true);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void PasteFromClipboard()
        {
            try
            {
                Cursor = Cursors.WaitCursor;

                IDataObject dataObj;
                byte[] abData;
                IHotkeysConfiguration config;
                ChunkedMemoryStream stream;
                IArchiveReader reader;
                Object miscObj;
                ClipboardData hotkeyData;
                TreeTableViewNode oFocusedNode;
                int iColumnIndex;
                int nFocusedInsertPosition;
                IHotkeyInput[] hotkeys;
                InputActionsChecker helper;
                Boolean bIgnoredHotkeys;

                dataObj = Clipboard.GetDataObject();
                abData = (dataObj != null) ? dataObj.GetData("Hotkeys") as byte[] : null;

                // GetHotkeys(true) asks the host for a modifiable object; if it returns null,
                // nothing is pasted.
                config = GetHotkeys(true);

                if (abData != null && config != null)
                {
                    stream = new ChunkedMemoryStream(abData);

                    reader = APEnvironment.CreateBinaryArchiveReader();
                    Debug.Assert(reader != null);
                    reader.Initialize(stream);

                    miscObj = reader.Load();
                    // Clipboard content that loads as anything other than ClipboardData is
                    // ignored.
                    hotkeyData = miscObj as ClipboardData;

                    // Stays -1 when no row is focused; the value is passed unchanged to every add
                    // action as the insert position.
                    nFocusedInsertPosition = -1;
                    oFocusedNode = _ttvHotkeys.GetFocusedNode(out iColumnIndex);
                    if (oFocusedNode != null)
                    {
                        nFocusedInsertPosition = oFocusedNode.Index;
                    }
                    if (hotkeyData != null && hotkeyData.Hotkeys != null)
                    {
                        try
                        {
                            // The compound action makes the whole paste a single undo step. It is
                            // closed in finally, so it is still closed when the method throws.
                            _undoMgr.BeginCompoundAction("Paste");
                            _ttvHotkeys.BeginUpdate();

                            hotkeys = (IHotkeyInput[])hotkeyData.Hotkeys;
                            // Every hotkey is inserted at the same position, so inserting in
                            // reverse leaves them in clipboard order: A, B, C are inserted as C,
                            // then B, then A, giving A, B, C.
                            Array.Reverse(hotkeys); // Insert always below FocusedNode for the sake of consistency and predictiveness
                            // Each hotkey is checked against the current model and the
                            // configuration's action factory; hotkeys that fail the check are
                            // skipped.
                            helper = new InputActionsChecker(this, _model, config.ActionFactory);
                            bIgnoredHotkeys = false;
                            foreach (IHotkeyInput hotkey in hotkeys)
                            {
                                if (helper.IsAllowedHotkey(hotkey))
                                {
                                    this.PerformUndoAction(new AddHotkeyInputUndoAction(this, true, hotkey, nFocusedInsertPosition));
                                }
                                else
                                {
                                    bIgnoredHotkeys = true;
                                }
                            }

                            // The allowed hotkeys are already applied and recorded at this point.
                            // The exception goes to the caller after finally has closed the
                            // compound action, so one undo still removes them all.
                            if (bIgnoredHotkeys)
                            {
                                throw new InvalidOperationException(HotkeysStrings.HotkeysOmitted);
                            }
                            return;
                        }
                        finally
                        {
                            _ttvHotkeys.EndUpdate();
                            _undoMgr.EndCompoundAction();
                        }
                    }
                }
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void SelectAll()
        {
            try
            {
                _ttvHotkeys.BeginUpdate();
                // All rows are selected, the empty row included; the commands that act on the
                // selection filter it out later.
                foreach (TreeTableViewNode node in _ttvHotkeys.Nodes)
                {
                    node.Selected = true;
                }
            }
            finally
            {
                _ttvHotkeys.EndUpdate();
            }
        }

        private void Delete()
        {
            if (GetHotkeys(true) == null)
            {
                return;
            }

            try
            {
                _ttvHotkeys.BeginUpdate();
                // The selection is captured once, with the empty row excluded, and removed by a
                // single undo action. An empty selection still records an action that holds no
                // rows.
                PerformUndoAction(new RemoveHotkeyInputUndoAction(this, SelectedHotkeys));
            }
            finally
            {
                _ttvHotkeys.EndUpdate();
            }
        }

        private HotkeyIdentificationAndLocation[] SelectedHotkeys
        {
            get
            {
                int iIndex;
                // The selected nodes are copied to an array before the model is consulted, and
                // empty rows are left out of the result.
                TreeTableViewNode[] selectedNodes = new TreeTableViewNode[_ttvHotkeys.SelectedNodes.Count];
                _ttvHotkeys.SelectedNodes.CopyTo(selectedNodes, 0);
                List<HotkeyIdentificationAndLocation> hotkeyList = new List<HotkeyIdentificationAndLocation>();
                HotkeysNode tempNode;
                for (iIndex = 0; iIndex < selectedNodes.Length; iIndex++)
                {
                    tempNode = (HotkeysNode)_ttvHotkeys.GetModelNode(selectedNodes[iIndex]);
                    if (!tempNode.IsEmpty)
                    {
                        hotkeyList.Add(new HotkeyIdentificationAndLocation(tempNode));
                    }
                }
                return hotkeyList.ToArray();
            }
        }

        internal void RemoveNodeFromView(long lId)
        {
            // RemoveNodeFromView, AddInputToView and RefreshNode change only the model, then
            // reload the stored column widths.
            _model.Remove(lId);
            _ttvHotkeys.LoadColumnWidths();
        }

        internal void AddInputToView(IHotkeyInput input, int iInsertIndex)
        {
            _model.AddHotkeyInput(input, iInsertIndex);
            _ttvHotkeys.LoadColumnWidths();
        }

        internal void RefreshNode(IHotkeyInput input)
        {
            _model.RefreshHotkeyInput(input);
            _ttvHotkeys.LoadColumnWidths();
        }


        private void Undo()
        {
            // Undo and Redo run only if the host hands out a modifiable object; otherwise they do
            // nothing.
            if (GetHotkeys(true) != null)
            {
                try
                {
                    _ttvHotkeys.BeginUpdate();
                    _undoMgr.Undo();
                }
                finally
                {
                    _ttvHotkeys.EndUpdate();
                }
            }
        }

        private void Redo()
        {
            if (GetHotkeys(true) != null)
            {
                try
                {
                    _ttvHotkeys.BeginUpdate();
                    _undoMgr.Redo();
                }
                finally
                {
                    _ttvHotkeys.EndUpdate();
                }
            }
        }
        #endregion

        private bool HasSelectedItems
        {
            get
            {
                if (_ttvHotkeys.SelectedNodes.Count == 0)
                {
                    return false;
                }

                // True as soon as any selected row is not the empty row.
                foreach (TreeTableViewNode node in _ttvHotkeys.SelectedNodes)
                {
                    if (!((HotkeysNode)_ttvHotkeys.GetModelNode(node)).IsEmpty)
                    {
                        return true;
                    }
                }
                return false;
            }

        }

        private void DoReload()
        {
            try
            {
                Cursor = Cursors.WaitCursor;

                // Every reload discards the undo history before the model is rebuilt.
                _undoMgr.Clear();

                if (_configProvider == null || _baseEditor == null || _availableHotkeys == null)
                {
                    throw new InvalidOperationException("HotkeysEditor not yet initialized");
                }

                // Handlers come off the old model first, so its events no longer create undo
                // actions.
                if (_model != null)
                {
                    DetachFromModel();
                }

                // The model is built from the read-only configuration, with ReadOnly set on it
                // before it is attached or shown.
                _model = new HotkeysModel(GetHotkeys(false), _configProvider.ElementProvider, _availableHotkeys, _baseEditor.ProjectHandle, _baseEditor.ObjectGuid, this, _baseEditor.GetObjectToRead());
                _model.ReadOnly = ReadOnly;
                AttachToModel();

                try
                {
                    _ttvHotkeys.Model = _model;
                }
                catch (System.Exception)
                {
                    // Try to hide this exception during close process. Nasty Solution!!!
                }

                // Column widths and button states are refreshed last, once the table shows the new
                // model.
                _ttvHotkeys.LoadColumnWidths();
                CheckEnabledStates();
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void DoReloadHotkeys()
        {
            try
            {
                Cursor = Cursors.WaitCursor;

                // This path keeps the existing model and only updates its input actions, so the
                // table's model is not reassigned. A new model is built only when none exists yet.
                _undoMgr.Clear();

                if (_configProvider == null || _baseEditor == null || _availableHotkeys == null)
                {
                    throw new InvalidOperationException("HotkeysEditor not yet initialized");
                }

                if (_model != null)
                {
                    // Handlers are detached during the update, so any model events it raises do
                    // not become undo actions.
                    DetachFromModel();
                    _model.UpdateInputActions(GetHotkeys(false), _baseEditor.GetObjectToRead());
                    AttachToModel();
                }
                else
                {
                    _model = new HotkeysModel(GetHotkeys(false), _configProvider.ElementProvider, _availableHotkeys, _baseEditor.ProjectHandle, _baseEditor.ObjectGuid, this, _baseEditor.GetObjectToRead());
                    _model.ReadOnly = ReadOnly;
                    AttachToModel();

                    try
                    {
                        _ttvHotkeys.Model = _model;
                    }
                    catch (System.Exception)
                    {
                        // Try to hide this exception during close process. Nasty Solution!!!
                    }
                }

                _ttvHotkeys.LoadColumnWidths();
                CheckEnabledStates();
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void SmartReload()
        {
            // Used as the delegate target when a refused modification must be discarded by a full
            // reload.
            DoReload();
        }

        internal IHotkeysConfiguration GetHotkeys(bool bToModify)
        {
            IMetaObject metaObj;

            // Callers pass true when they are about to change the configuration, so the host can
            // provide an editable object or return null.
            if (bToModify)
            {
                metaObj = _baseEditor.GetObjectToModify();
            }
            else
            {
                metaObj = _baseEditor.GetObjectToRead();
            }

            if (metaObj != null)
            {
                // A null object yields a null configuration, which callers read as "cannot read"
                // or "cannot modify".
                return _configProvider.GetHotkeysConfiguration(metaObj.Object);
            }
            return null;
        }

        /// <summary>
        /// Attaches event handlers to the model
        /// </summary>
        private void AttachToModel()
        {
            // DetachFromModel removes exactly these four handlers, and the two methods are always
            // called in pairs around a model change.
            _model.HotkeyAdded += new HotkeyEventHandler(OnHotkeyAdded);
            _model.HotkeyChanged += new HotkeyEventHandler(OnHotkeyChanged);
            _model.HotkeyEmptyChanged += new HotkeyEventHandler(OnEmptyHotkeyChanged);
            _model.HotkeyDeleted += new HotkeyEventHandler(OnHotkeyDeleted);
        }

        /// <summary>
        /// Detaches all event handlers from the model
        /// </summary>
        private void DetachFromModel()
        {
            _model.HotkeyAdded -= new HotkeyEventHandler(OnHotkeyAdded);
            _model.HotkeyChanged -= new HotkeyEventHandler(OnHotkeyChanged);
            _model.HotkeyEmptyChanged -= new HotkeyEventHandler(OnEmptyHotkeyChanged);
            _model.HotkeyDeleted -= new HotkeyEventHandler(OnHotkeyDeleted);
        }


        private void OnHotkeyDeleted(HotkeysNode node)
        {
            // When the host refuses modification, the deletion made in the model is not recorded;
            // a full reload is queued on the primary thread, which rebuilds the model from the
            // unchanged configuration.
            if (GetHotkeys(true) != null)
            {
                PerformUndoAction(new RemoveHotkeyInputUndoAction(this, new HotkeyIdentificationAndLocation[] { new HotkeyIdentificationAndLocation(node) }));
            }
            else
            {
                APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(SmartReload), new object[0], true);
            }
        }

        private void OnEmptyHotkeyChanged(HotkeysNode node)
        {
            // Edits to the empty row create no undo action; only a refused modification triggers a
            // reload here.
            if (GetHotkeys(true) == null)
            {
                APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(SmartReload), new object[0], true);
            }
        }

        private void OnHotkeyChanged(HotkeysNode node)
        {
            if (GetHotkeys(true) != null)
            {
                PerformUndoAction(new EditHotkeyInputUndoAction(this, node));
            }
            else
            {
                APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(SmartReload), new object[0], true);
            }
        }

        private void OnHotkeyAdded(HotkeysNode node)
        {
            if (GetHotkeys(true) != null)
            {
                // The add action's Redo result is cast to long and stored as the node's id, so
                // later lookups by id find the new row.
                node.Id = (long)PerformUndoAction(new AddHotkeyInputUndoAction(this, node));
            }
            else
            {
                APEnvironment.Engine.InvokeInPrimaryThread(new VoidDelegate(SmartReload), new object[0], true);
            }
        }

        /// <summary>
        /// The action is applied first through Redo and recorded only afterwards, so an action
        /// whose Redo throws is never recorded. The Redo result goes back to the caller, as
        /// OnHotkeyAdded needs it.
        /// </summary>
        private Object PerformUndoAction(AbstractUndoAction action)
        {
            Object result;

            result = action.Redo();
            _undoMgr.AddAction(action);
            return result;
        }

        private void _btnUp_Click(object sender, System.EventArgs e)
        {
            try
            {
                ExecuteMoveKeysAction(-1);
            }
            catch (Exception ex)
            {
                // Move errors are shown as a message; the second argument is the identifier of the
                // message.
                APEnvironment.MessageService.Error(ex.Message, "VisualEditor_Hotkeys_BtnUp_Error");
            }
        }

        private void _btnDown_Click(object sender, System.EventArgs e)
        {
            try
            {
                ExecuteMoveKeysAction(1);
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "VisualEditor_Hotkeys_BtnDown_Error");
            }
        }

        private void ExecuteMoveKeysAction(int iOffset)
        {
            // Moving needs a modifiable object; without one the buttons do nothing.
            if (GetHotkeys(true) == null)
            {
                return;
            }

            List<HotkeysNode> nodeList;
            String strActionName;


            try
            {
                Cursor = Cursors.WaitCursor;
                _ttvHotkeys.BeginUpdate();
                nodeList = new List<HotkeysNode>();
                foreach (TreeTableViewNode node in _ttvHotkeys.SelectedNodes)
                {
                    // Only non-empty rows are moved, in the order SelectedNodes returns them.
                    if (IsNonEmptyNode(node))
                    {
                        nodeList.Add((HotkeysNode)_ttvHotkeys.GetModelNode(node));
                    }
                }

                // An offset of -1 moves rows up and +1 moves them down, one
                // MoveHotkeyInputUndoAction per row within a single compound action.
                if (iOffset < 0)
                {
                    strActionName = "MoveUp";
                }
                else
                {
                    strActionName = "MoveDown";
                    // Because MoveDown-operation has to be processed in an reverse order 
                    // ("waterfall effect" if using the same order like MoveUp-operation)!!!
                    nodeList.Reverse();
                }

                _undoMgr.BeginCompoundAction(strActionName);
                foreach (HotkeysNode node in nodeList)
                {
                    PerformUndoAction(new MoveHotkeyInputUndoAction(this, node, iOffset));
                }
            }
            finally
            {
                _undoMgr.EndCompoundAction();
                _ttvHotkeys.EndUpdate();
                Cursor = Cursors.Default;
            }
        }

        internal void MoveNodes(int iOldIndex, int iNewIndex)
        {
            int iFocusedIndex;
            Boolean bSelectionMarker;
            TreeTableViewNode node;
            HotkeysNode data;

            // The row is moved in the model by removal and reinsertion. Its selected state and
            // focused column are saved first and then applied to whichever node sits at the new
            // index.
            node = _ttvHotkeys.Nodes[iOldIndex];
            bSelectionMarker = node.Selected;
            if (!node.IsFocused(out iFocusedIndex))
            {
                iFocusedIndex = -1;
            }

            node.Selected = false;

            data = _model.RemoveAt(iOldIndex);

            _model.InsertAt(iNewIndex, data);
            _ttvHotkeys.LoadColumnWidths();

            node = _ttvHotkeys.Nodes[iNewIndex];
            node.Selected = bSelectionMarker;
            if (iFocusedIndex >= 0)
            {
                node.Focus(iFocusedIndex);
            }
        }

        /// <summary>
        /// The undo action argument is not used; subscribers only learn that a modification
        /// happened.
        /// </summary>
        internal void RaiseModificationDone(AbstractUndoAction abstractUndoAction)
        {
            if (ModificationDone != null)
            {
                ModificationDone(this, EventArgs.Empty);
            }
        }

        private void _ttvHotkeys_SelectionChanged(object sender, System.EventArgs e)
        {
            CheckEnabledStates();
        }

        private void CheckEnabledStates()
        {
            // Example: with 5 rows, Down is enabled only while the last selected non-empty row
            // index is at most 2, and Up only while the first selected non-empty row index is
            // above 0.
            _btnDown.Enabled = AtLeastOneNonEmptyNodeSelected() && LastSelectedNodeIndex() < _ttvHotkeys.Nodes.Count - 2;
            _btnUp.Enabled = AtLeastOneNonEmptyNodeSelected() && FirstSelectedNodeIndex() > 0;
        }

        private Boolean AtLeastOneNonEmptyNodeSelected()
        {
            foreach (TreeTableViewNode node in _ttvHotkeys.SelectedNodes)
            {
                if (IsNonEmptyNode(node))
                {
                    return true;
                }
            }
            return false;
        }

        private Boolean IsNonEmptyNode(TreeTableViewNode node)
        {
            HotkeysNode dataNode;

            Debug.Assert(node != null);
            dataNode = (HotkeysNode)_ttvHotkeys.GetModelNode(node);
            return !dataNode.IsEmpty;
        }

        private int FirstSelectedNodeIndex()
        {
            // When no non-empty row is selected this returns Int32.MinValue, so the "> 0" test
            // fails. LastSelectedNodeIndex mirrors this with Int32.MaxValue, so its "< Count - 2"
            // test fails too.
            int iFirstIndex = Int32.MaxValue;

            foreach (TreeTableViewNode node in _ttvHotkeys.SelectedNodes)
            {
                if (IsNonEmptyNode(node))
                {
                    iFirstIndex = Math.Min(node.Index, iFirstIndex);
                }
            }

            if (iFirstIndex == Int32.MaxValue)
            {
                return Int32.MinValue;
            }
            return iFirstIndex;
        }

        private int LastSelectedNodeIndex()
        {
            int iLastIndex = Int32.MinValue;

            foreach (TreeTableViewNode node in _ttvHotkeys.SelectedNodes)
            {
                if (IsNonEmptyNode(node))
                {
                    iLastIndex = Math.Max(node.Index, iLastIndex);
                }
            }

            if (iLastIndex == Int32.MinValue)
            {
                return Int32.MaxValue;
            }
            return iLastIndex;
        }

        private delegate void VoidDelegate();

        public bool ReadOnly
        {
            get { return _readOnly; }
            // The value is forwarded to the current model if one exists; later reloads copy it
            // into each new model.
            set
            {
                _readOnly = value;
                if (_model != null)
                {
                    _model.ReadOnly = value;
                }
            }
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HotkeysEditor));
            this._ttvHotkeys = new ColumnWidthPreservingTreeTableView("HotkeysEditor_ClmWidth", APEnvironment.OptionStorage);
            this._btnUp = new System.Windows.Forms.Button();
            this._Images = new System.Windows.Forms.ImageList(this.components);
            this._btnDown = new System.Windows.Forms.Button();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // _ttvHotkeys
            // 
            this._ttvHotkeys.AllowColumnReorder = false;
            resources.ApplyResources(this._ttvHotkeys, "_ttvHotkeys");
            this._ttvHotkeys.AutoRestoreSelection = false;
            this._ttvHotkeys.BackColor = System.Drawing.SystemColors.Window;
            this._ttvHotkeys.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._ttvHotkeys.DoNotShrinkColumnsAutomatically = true;
            this._ttvHotkeys.ForceFocusOnClick = false;
            this._ttvHotkeys.GridLines = true;
            this._ttvHotkeys.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._ttvHotkeys.ImmediateEdit = true;
            this._ttvHotkeys.Indent = 20;
            this._ttvHotkeys.KeepColumnWidthsAdjusted = true;
            this._ttvHotkeys.Model = null;
            this._ttvHotkeys.MultiSelect = true;
            this._ttvHotkeys.Name = "_ttvHotkeys";
            this._ttvHotkeys.NoSearchStrings = false;
            this._ttvHotkeys.OnlyWhenFocused = false;
            this._ttvHotkeys.OpenEditOnDblClk = true;
            this._ttvHotkeys.ReadOnly = false;
            this._ttvHotkeys.Scrollable = true;
            this._ttvHotkeys.ShowLines = false;
            this._ttvHotkeys.ShowPlusMinus = false;
            this._ttvHotkeys.ShowRootLines = false;
            this._ttvHotkeys.ToggleOnDblClk = false;
            this._ttvHotkeys.SelectionChanged += new System.EventHandler(this._ttvHotkeys_SelectionChanged);
            // 
            // _btnUp
            // 
            resources.ApplyResources(this._btnUp, "_btnUp");
            this._btnUp.ImageList = this._Images;
            this._btnUp.Name = "_btnUp";
            this._toolTip.SetToolTip(this._btnUp, resources.GetString("_btnUp.ToolTip"));
            this._btnUp.UseVisualStyleBackColor = true;
            this._btnUp.Click += new System.EventHandler(this._btnUp_Click);
            // 
            // _Images
            // 
            this._Images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_Images.ImageStream")));
            this._Images.TransparentColor = System.Drawing.Color.Transparent;
            this._Images.Images.SetKeyName(0, "ArrowUp.ico");
            this._Images.Images.SetKeyName(1, "ArrowDown.ico");
            // 
            // _btnDown
            // 
            resources.ApplyResources(this._btnDown, "_btnDown");
            this._btnDown.ImageList = this._Images;
            this._btnDown.Name = "_btnDown";
            this._toolTip.SetToolTip(this._btnDown, resources.GetString("_btnDown.ToolTip"));
            this._btnDown.UseVisualStyleBackColor = true;
            this._btnDown.Click += new System.EventHandler(this._btnDown_Click);
            // 
            // HotkeysEditor
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._btnDown);
            this.Controls.Add(this._btnUp);
            this.Controls.Add(this._ttvHotkeys);
            this.Name = "HotkeysEditor";
            resources.ApplyResources(this, "$this");
            this._toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.ResumeLayout(false);
        }


        /// <summary>
        /// Packs and unpacks the table's edit position: bits 16 to 21 hold the row-local index (6
        /// bits, so 0 to 63) and the low 16 bits hold the text offset, and ControlPositionHelper
        /// combines this value with a length.
        /// </summary>
        private static class SelectionPositionHelper
        {
            public static long CalculatePositionForSelect(long lLocalPositionId, short sOffset, int nLength)
            {
                int iPositionId;

                // Only the low 6 bits survive: 0x45 & 0x3f gives 5.
                iPositionId = (int)lLocalPositionId & 0x3f;

                // Example: index 5 and offset 12 give 12 | (5 << 16) = 0x5000C, which is then
                // combined with nLength.
                return ControlPositionHelper.CombinePosition(sOffset | (iPositionId << 16), nLength);
            }

            public static long CalculatePositionForGetSelection(long lPositionFromControl, out short sOffset, out int nLength)
            {
                int iOffsetAndIndex;

                // This reverses CalculatePositionForSelect. For 0x5000C, sOffset is 12 and the
                // method returns (0x5000C >> 16) & 0x3f = 5.
                ControlPositionHelper.SplitPosition(lPositionFromControl, out iOffsetAndIndex, out nLength);

                // Handle sign and offset
                sOffset = (short)(iOffsetAndIndex & 0xffff);

                // Remove sign and offset
                return (iOffsetAndIndex >> 16) & 0x3f;
            }
        }
    }
}
