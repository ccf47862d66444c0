/*
 * A Windows Forms tree-table control: a details-mode ListView hosted inside a UserControl shows a
 * tree of TreeTableViewNode objects, flattened depth-first into list items, and the control's own
 * paint pass draws the indentation, expand boxes, connector lines, grid lines and focus rectangle.
 * An optional ITreeTableModel feeds it; model events become lazily created view nodes, which carry
 * a single placeholder child until they are expanded, and two dictionaries link model and view
 * nodes both ways. The on-screen column order is kept apart from the model column order by an
 * index mapper, while per-column renderers, editors and cached positions are stored by model
 * index. Changes run inside counted BeginUpdate/EndUpdate brackets that hold back selection and
 * focus events until the outermost bracket closes. A shared 50 ms timer delivers queued events,
 * slow-click editing, deferred column moves, deferred edit errors and hover tool tips.
 */
namespace PELTELOR.ElreVia.PropertyView.Controls
{
    using PELTELOR.ElreVia.Controls.MessageBoxes;
    using PELTELOR.ElreVia.PInvoke;
    using PELTELOR.ElreVia.PropertyView;
    using PELTELOR.ElreVia.PropertyView.Collections;
    using PELTELOR.ElreVia.PropertyView2;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.UtilitiesContrib;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Windows.Automation.Provider;
    using System.Windows.Forms;
    using System.Linq;

    /// <summary>
    /// Hosts one InternalListView docked to fill the control. The list view's items are exactly the
    /// rows currently shown in the tree, in depth-first order; each item's Tag points to its
    /// TreeTableViewNode and each node's Item points back. Public members take model column
    /// indices, while the list view's own Columns collection is kept in view order, so every
    /// crossing between the two goes through GetViewColumnIndex or GetModelColumnIndex.
    /// </summary>
    public class TreeTableView : UserControl, ITreeTableView
    {
        /// <summary>
        /// Listener discovery by reflection runs on each construction until one pass finishes
        /// without an exception and sets s_discovered. InitializeComponent creates the tool tip
        /// before anything can hover. The root node collection is then wired, the shared drawing
        /// objects are refreshed and the inner list view is added.
        /// </summary>
        public TreeTableView()
        {
            if (!s_discovered)
            {
                CollectEventListeners();
            }
            InitializeComponent();

            // The root collection's events drive every flat-list change for top-level nodes:
            // insertions, removals, replacements and clearing each land in one of the On* handlers
            // below.
            _nodes = new TreeTableViewNodeCollection(this);
            _nodes.Inserted += new TreeTableViewNodeCollectionEventHandler(OnNodesInserted);
            _nodes.Removed += new TreeTableViewNodeCollectionEventHandler(OnNodesRemoved);
            _nodes.Replaced += new TreeTableViewNodeCollectionEventHandler(OnNodesReplaced);
            _nodes.Cleared += new TreeTableViewNodeCollectionEventHandler(OnCleared);

            // The pens and brushes are static and shared by every instance, so each construction
            // replaces them with objects built from the current system colours for all views at
            // once.
            UpdateGdiObjects();
            _backgroundBrush = new SolidBrush(BackColor);

            _listView = new InternalListView(this);
            _listView.Dock = DockStyle.Fill;
            Controls.Add(_listView);

            // BackColor is assigned only after _listView exists, because the overridden setter
            // forwards the colour to it. The change also goes through OnBackColorChanged, which
            // replaces the background brush created just above.
            BackColor = SystemColors.Window;
        }

        /// <summary>
        /// Runs after the root collection was cleared. The flat display is reset first, then each
        /// removed node's Owner is released, so the node can be inserted into a collection again;
        /// OnNodesInserted rejects nodes that still have an owner.
        /// </summary>
        private void OnCleared(object sender, TreeTableViewNodeCollectionEventArgs e)
        {
            NodesCleared(e.Nodes);
            foreach (TreeTableViewNode nodeOfCollection in e.Nodes)
            {
                nodeOfCollection.Owner = null;
            }
        }

        /// <summary>
        /// Drops every list row, the focused cell, the cached selection, both model/view maps and
        /// both connector-line caches inside one update bracket, so the emptied list is repainted
        /// only once.
        /// </summary>
        private void NodesCleared(TreeTableViewNode[] treeTableViewNode)
        {
            try
            {
                this.BeginUpdate();
                this._listView.ItemList.Clear();
                this._focusedNode = null;
                this._nFocusedModelColumnIndex = -1;
                this._selNodes = null;
                this._nodeToModel.Clear();
                this._modelToNode.Clear();
                this._hasLevelAfterNodeCache.Clear();
                this._hasLevelBeforeNodeCache.Clear();
            }
            finally
            {
                this.EndUpdate();
            }
        }

        /// <summary>
        /// Colour of the grid lines drawn by DrawNodeGrid. It is static, so all views share it, and
        /// UpdateGdiObjects recomputes it.
        /// </summary>
        public static Color GridLineColor
        {
            get { return s_gridLineColor; }
        }

        /// <summary>
        /// Rebuilds the static drawing objects from the system colours. It runs on every
        /// construction and on every system colour change, so all instances pick up new colours
        /// together.
        /// </summary>
        private static void UpdateGdiObjects()
        {
            // Pen for the tree connector lines: a 50 percent hatch of dark grey over the colour
            // returned by ColorHelper.GetVSNetBackgroundColor, which gives the dotted look.
            s_plusMinusLinePen = new Pen(new HatchBrush(HatchStyle.Percent50, Color.DarkGray, ColorHelper.GetVSNetBackgroundColor()));

            // The grid colour is blended by ColorHelper.CalculateColor from the window text colour
            // and that background colour, and GridLineColor exposes it to other code.
            s_gridLineColor = ColorHelper.CalculateColor(SystemColors.WindowText, ColorHelper.GetVSNetBackgroundColor(), 30);
            s_gridLinePen = new Pen(s_gridLineColor);

            s_focusPen = new Pen(SystemColors.Highlight);
            s_activeSelectionBrush = new SolidBrush(ColorHelper.GetVSNetSelectionColor());
            s_inactiveSelectionBrush = new SolidBrush(ColorHelper.CalculateColor(SystemColors.Control, SystemColors.Window, 255));
        }

        /// <summary>
        /// When true, InternalListView.WndProc gives the list view focus on a left, middle or right
        /// button press, before any other handling of the click.
        /// </summary>
        [Browsable(true)]
        public bool ForceFocusOnClick
        {
            get { return _bForceFocusOnClick; }
            set { _bForceFocusOnClick = value; }
        }

        /// <summary>
        /// Read when the list view's handle is created: false installs
        /// HeaderWrapperToPreventLastColumnResizable on the header. A later change only matters for
        /// handles created afterwards, although an installed wrapper also rechecks the value on
        /// each message.
        /// </summary>
        [Browsable(false)]
        internal bool LastColumnResizable
        {
            get { return _lastColumnResizable; }
            set { _lastColumnResizable = value; }
        }

        public bool OnlyWhenFocused
        {
            get { return _bOnlyWhenFocused; }
            set { _bOnlyWhenFocused = value; }
        }

        /// <summary>
        /// Reordering mode decides which column accessor is valid: Columns throws while it is on,
        /// and SetViewColumnIndices and GetViewColumnIndices throw while it is off.
        /// </summary>
        public bool AllowColumnReorder
        {
            get
            {
                return _listView.AllowColumnReorder;
            }

            set
            {
                // Any real change rebuilds columns and nodes from the model, which also resets the
                // column mapping to model order.
                if (value != AllowColumnReorder)
                {
                    _listView.AllowColumnReorder = value;
                    RebuildFromModel();
                }
            }
        }

        /// <summary>
        /// Throws while reordering is allowed, because this collection is in view order and callers
        /// indexing it by model column would address the wrong column; Columns2 must be used then.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ListView.ColumnHeaderCollection Columns
        {
            get
            {
                if (AllowColumnReorder)
                {
                    throw new InvalidOperationException("If AllowColumnReorder is true, you must use the Columns2 property instead.");
                }

                return ColumnsSortedByViewIndex;
            }
        }

        /// <summary>
        /// A new ColumnHeaderCollection wrapper is created on every access, so callers holding one
        /// keep a separate object each time.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IColumnHeaderCollection Columns2
        {
            get
            {
                return new ColumnHeaderCollection(this);
            }
        }

        /// <summary>
        /// Position i holds the column shown at view index i; each header's Tag holds its model
        /// index, as set in RebuildFromModel.
        /// </summary>
        internal ListView.ColumnHeaderCollection ColumnsSortedByViewIndex
        {
            get
            {
                return _listView.Columns;
            }
        }

        /// <summary>
        /// The mapper returns indices unchanged while no model has been set, because it was then
        /// built without one.
        /// </summary>
        public int GetViewColumnIndex(int modelColumnIndex)
        {
            return _columnIndexMapper.GetViewIndex(modelColumnIndex);
        }

        public int GetModelColumnIndex(int viewColumnIndex)
        {
            return _columnIndexMapper.GetModelIndex(viewColumnIndex);
        }

        /// <summary>
        /// The array is indexed by model column and holds the view position of each. Example: {2,
        /// 0, 1} puts model column 1 first, model column 2 second and model column 0 last. The
        /// mapper is updated, the list view's headers are rebuilt in view order by matching each
        /// header's Tag, and the cached column positions are discarded.
        /// </summary>
        public void SetViewColumnIndices(int[] viewColumnIndices)
        {
            if (!AllowColumnReorder)
            {
                throw new InvalidOperationException("This method must not be called if AllowColumnReorder is set to false.");
            }

            if (viewColumnIndices == null)
            {
                throw new ArgumentNullException("viewColumnIndices");
            }

            if (viewColumnIndices.Length != Columns2.Count)
            {
                throw new ArgumentException("The length of the array must be equal to the number of columns.");
            }

            // Together with the length check, this makes the array a permutation: with n entries
            // and every value from 0 to n-1 present, no value can repeat.
            for (int i = 0; i < viewColumnIndices.Length; ++i)
            {
                if (Array.IndexOf(viewColumnIndices, i) < 0)
                {
                    throw new ArgumentException(
                        "Every view index from 0 to Columns2.Count - 1 must appear exactly once in the array.");
                }
            }

            // The mapper is written before the headers are reordered, so GetModelIndex in the loop
            // below already returns the new order.
            for (int i = 0; i < viewColumnIndices.Length; ++i)
            {
                _columnIndexMapper.SetViewIndex(i, viewColumnIndices[i]);
            }

            try
            {
                BeginUpdate();

                // The headers are copied out before Clear so that each can be added back; the Find
                // relies on every header's Tag being its model index, and a missing Tag would end
                // the loop with an exception from the cast.
                List<ColumnHeader> unsortedCopy = new List<ColumnHeader>();
                foreach (ColumnHeader header in _listView.Columns)
                {
                    unsortedCopy.Add(header);
                }

                _listView.Columns.Clear();
                for (int viewColumnIndex = 0; viewColumnIndex < viewColumnIndices.Length; ++viewColumnIndex)
                {
                    int modelColumnIndex = _columnIndexMapper.GetModelIndex(viewColumnIndex);
                    ColumnHeader columnHeader = unsortedCopy.Find(h => (int)h.Tag == modelColumnIndex);
                    _listView.Columns.Add(columnHeader);
                }

                InvalidateCachedColumnInfo();
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Returns the form accepted by SetViewColumnIndices: entry m is the view position of model
        /// column m.
        /// </summary>
        public int[] GetViewColumnIndices()
        {
            if (!AllowColumnReorder)
            {
                throw new InvalidOperationException("This method must not be called if AllowColumnReorder is set to false.");
            }

            int[] result = new int[Columns2.Count];
            for (int modelColumnIndex = 0; modelColumnIndex < result.Length; ++modelColumnIndex)
            {
                result[modelColumnIndex] = _columnIndexMapper.GetViewIndex(modelColumnIndex);
            }
            return result;
        }

        /// <summary>
        /// Renderer, editor and editability are stored per model column in ColumnAttributes.
        /// RebuildFromModel seeds them from the model, and these setters override them until the
        /// next rebuild replaces them again.
        /// </summary>
        public ITreeTableViewRenderer GetColumnRenderer(int nModelColumnIndex)
        {
            return GetColumnAttributes(nModelColumnIndex).Renderer;
        }

        public void SetColumnRenderer(int nModelColumnIndex, ITreeTableViewRenderer renderer)
        {
            GetColumnAttributes(nModelColumnIndex).Renderer = renderer;
        }

        public ITreeTableViewEditor GetColumnEditor(int nModelColumnIndex)
        {
            return GetColumnAttributes(nModelColumnIndex).Editor;
        }

        public void SetColumnEditor(int nModelColumnIndex, ITreeTableViewEditor Editor)
        {
            GetColumnAttributes(nModelColumnIndex).Editor = Editor;
        }

        public bool IsColumnEditable(int nModelColumnIndex)
        {
            return GetColumnAttributes(nModelColumnIndex).Editable;
        }

        public void SetColumnEditable(int nModelColumnIndex, bool bEditable)
        {
            GetColumnAttributes(nModelColumnIndex).Editable = bEditable;
        }

        /// <summary>
        /// Validates the index against the current column count, then grows the attribute array on
        /// demand. Example: with 2 entries and index 4 requested, a 5-element array is built, the 2
        /// existing objects are kept and slots 2 to 4 get fresh defaults (editable, no renderer, no
        /// editor, cache unset). The array never shrinks, so entries beyond a reduced column count
        /// stay in place.
        /// </summary>
        private ColumnAttributes GetColumnAttributes(int nModelColumnIndex)
        {
            if (nModelColumnIndex < 0 || nModelColumnIndex >= Columns2.Count)
            {
                throw new ArgumentOutOfRangeException("nModelColumnIndex");
            }
            if (nModelColumnIndex >= _columnAttributes.Length)
            {
                ColumnAttributes[] newAttrs = new ColumnAttributes[nModelColumnIndex + 1];
                Array.Copy(_columnAttributes, newAttrs, _columnAttributes.Length);
                for (int i = _columnAttributes.Length; i < newAttrs.Length; ++i)
                {
                    newAttrs[i] = new ColumnAttributes();
                }
                _columnAttributes = newAttrs;
            }
            return _columnAttributes[nModelColumnIndex];
        }

        /// <summary>
        /// Sizes one column to the widest content among the rows in the flat list, optionally
        /// including the header text. Each row's width comes from the column renderer's
        /// GetPreferredWidth, and the first view column adds the tree indentation; a fixed padding
        /// is added at the end. All of it runs inside an update bracket.
        /// </summary>
        public void AdjustColumnWidth(int nModelColumnIndex, bool bConsiderHeaderText)
        {
            try
            {
                BeginUpdate();

                ITreeTableViewRenderer _renderer = GetColumnRenderer(nModelColumnIndex);
                Debug.Assert(_renderer != null);

                int nWidth = 0;
                // Measuring stops after three seconds of wall-clock time, so a very long list gets
                // a width based only on the rows measured up to then.
                long nWorkStarted = DateTime.Now.Ticks;
                if (bConsiderHeaderText)
                {
                    // Header text gets ten percent slack by integer arithmetic: a caption
                    // measuring 80 pixels counts as 110 * 80 / 100 = 88.
                    nWidth = 110*
                        TextRenderer.MeasureText(Columns2[nModelColumnIndex].Text, this.Font).Width / 100;
                }
                if (VisibleRowCount > 0)
                {
                    // A Graphics for the desktop window (handle zero) gives the renderers a
                    // measuring surface without needing this control's handle.
                    using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
                    {
                        for (int i = 0; i < VisibleRowCount; ++i)
                        {
                            if (DateTime.Now.Ticks - nWorkStarted > 3 * TimeSpan.TicksPerSecond)
                            {
                                break;
                            }

                            TreeTableViewNode node = GetNodeAtRow(i);
                            Debug.Assert(node != null);
                            if (nModelColumnIndex >= 0 && nModelColumnIndex < node.CellValues.Count)
                            {
                                int nPreferredWidth =
                                    _renderer.GetPreferredWidth(node, nModelColumnIndex, graphics);
                                // Only the column at view position 0 holds the tree, so only it
                                // adds indentation. Example: ShowRootLines on, node level 2 and
                                // Indent 20 turn a preferred width of 100 into 100 + 3 * 20 = 160.
                                if (GetViewColumnIndex(nModelColumnIndex) == 0)
                                {
                                    int nNodeLevel = ShowRootLines ? node.Level + 1 : node.Level;
                                    nWidth = Math.Max(nWidth, nPreferredWidth + nNodeLevel * Indent);
                                }
                                else
                                {
                                    nWidth = Math.Max(nWidth, nPreferredWidth);
                                }
                            }
                        }
                    }
                }

                // The 16-pixel padding is added in every case, so a column with no rows and no
                // header measurement still ends up 16 pixels wide.
                nWidth += 16;

                // With DoNotShrinkColumnsAutomatically the column only ever grows; otherwise it is
                // set whenever the width differs, in either direction.
                if (_bDoNotShrinkAutomatically && Columns2[nModelColumnIndex].Width < nWidth)
                {
                    Columns2[nModelColumnIndex].Width = nWidth;
                }
                else if (!_bDoNotShrinkAutomatically &&
                    Columns2[nModelColumnIndex].Width != nWidth)
                {
                    Columns2[nModelColumnIndex].Width = nWidth;
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        public void FitToControl(bool bWithHeader, bool bLastColumnOnly)
        {
            FitToControl(bWithHeader, bLastColumnOnly, false);
        }

        /// <summary>
        /// Optionally autosizes every column first, then makes the view-ordered columns fill the
        /// client width. If they fall short, the last view column absorbs the gap; if they already
        /// fill or overflow it and bAll is false, all columns get an equal share instead. Example:
        /// 500 pixels available, first columns 300 wide and the last 100, so the last becomes 200.
        /// </summary>
        public void FitToControl(bool bWithHeader, bool bLastColumnOnly, bool bAll)
        {
            if (Columns2.Count > 0)
            {
                try
                {
                    BeginUpdate();

                    if (!bLastColumnOnly)
                    {
                        for (int i = 0; i < Columns2.Count; i++)
                        {
                            AdjustColumnWidth(i, bWithHeader);
                        }
                    }

                    // The available area excludes one 3D border on each side.
                    int nAvailableHeight = Height - 2 * SystemInformation.Border3DSize.Height;
                    int nAvailableWidth = Width - 2 * SystemInformation.Border3DSize.Width;

                    // Consider scroll bar
                    if (_nodes.Count > 0)
                    {
                        // Only the last top-level node's Bounds are tested: if its bottom lies
                        // below the available height, a vertical scroll bar is assumed and its
                        // width is reserved.
                        if (_nodes[_nodes.Count - 1].Bounds.Y +
                            _nodes[_nodes.Count - 1].Bounds.Height > nAvailableHeight)
                        {
                            nAvailableWidth -= SystemInformation.VerticalScrollBarWidth;
                        }
                    }

                    int nOccupiedSpace = 0;
                    // The sum covers every view column except the last, which is the one that gets
                    // stretched.
                    for (int i = 0; i < ColumnsSortedByViewIndex.Count - 1; i++)
                    {
                        nOccupiedSpace += ColumnsSortedByViewIndex[i].Width;
                    }

                    if (nOccupiedSpace +
                        ColumnsSortedByViewIndex[ColumnsSortedByViewIndex.Count - 1].Width < nAvailableWidth)
                    {
                        ColumnsSortedByViewIndex[ColumnsSortedByViewIndex.Count - 1].Width =
                            nAvailableWidth - nOccupiedSpace;
                    }
                    else if (!bAll && ColumnsSortedByViewIndex.Count > 0)
                    {
                        // The equal split truncates: 500 pixels over 3 columns give 166 each and
                        // leave 2 pixels unassigned.
                        int width = nAvailableWidth / ColumnsSortedByViewIndex.Count;
                        foreach (ColumnHeader header in ColumnsSortedByViewIndex)
                        {
                            header.Width = width;
                        }
                    }
                }
                finally
                {
                    EndUpdate();
                }
            }
        }

        public ImageList SmallImageList
        {
            get
            {
                return _listView.SmallImageList;
            }

            set
            {
                _listView.SmallImageList = value;
            }
        }

        /// <summary>
        /// Skips while any update bracket is open, because the outermost EndUpdate calls it again
        /// with KeepColumnWidthsAdjusted set. The _bInAdjustColumnWidths flag stops the recursion
        /// its own BeginUpdate/EndUpdate pair would otherwise start, since that EndUpdate lands
        /// here once more. Header text counts only while a header is shown.
        /// </summary>
        private void AdjustColumnWidths()
        {
            if (_nUpdateCount > 0 || _bInAdjustColumnWidths)
            {
                return;
            }

            try
            {
                _bInAdjustColumnWidths = true;

                BeginUpdate();
                for (int i = 0; i < Columns2.Count; ++i)
                {
                    AdjustColumnWidth(i, HeaderStyle != ColumnHeaderStyle.None);
                }
            }
            finally
            {
                EndUpdate();
                _bInAdjustColumnWidths = false;
            }
        }

        /// <summary>
        /// Turning it on sizes all columns immediately. Afterwards row insertions and removals,
        /// cell value changes and every outermost EndUpdate that asks for it size them again.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool KeepColumnWidthsAdjusted
        {
            get { return _bKeepColumnWidthsAdjusted; }
            set
            {
                _bKeepColumnWidthsAdjusted = value;
                if (_bKeepColumnWidthsAdjusted)
                {
                    AdjustColumnWidths();
                }
            }
        }

        /// <summary>
        /// When true, BeginEdit refuses to open any editor, whatever the column and node settings
        /// say.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return _bReadOnly;
            }

            set
            {
                _bReadOnly = value;
            }
        }

        /// <summary>
        /// Read by OnModelStructureChanged: when true, the expanded and selected model nodes are
        /// recorded before a structural rebuild and reapplied after it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool AutoRestoreSelection
        {
            get
            {
                return _bAutoRestoreSelection;
            }

            set
            {
                _bAutoRestoreSelection = value;
            }
        }

        /// <summary>
        /// Read by AdjustColumnWidth to choose between grow-only sizing and exact sizing.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool DoNotShrinkColumnsAutomatically
        {
            get
            {
                return _bDoNotShrinkAutomatically;
            }
            set
            {
                _bDoNotShrinkAutomatically = value;
            }
        }

        /// <summary>
        /// Splits the width, minus a vertical scroll bar and both 3D borders, equally among the
        /// view columns whether or not a scroll bar is shown; the remainder of the integer division
        /// stays unassigned.
        /// </summary>
        public void DistributeColumnWidths()
        {
            try
            {
                BeginUpdate();

                if (ColumnsSortedByViewIndex.Count > 0)
                {
                    int nAvailableWidth = Width - SystemInformation.VerticalScrollBarWidth - 2 * SystemInformation.Border3DSize.Width;
                    int nWidth = nAvailableWidth / ColumnsSortedByViewIndex.Count;
                    for (int i = 0; i < ColumnsSortedByViewIndex.Count; ++i)
                    {
                        ColumnsSortedByViewIndex[i].Width = nWidth;
                    }
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Weights are given per model column. Example: 100 pixels available and weights 1, 1, 1
        /// give a factor of about 33.3 and widths of 33 each, 99 in total; the leftover pixel goes
        /// to the first column, which ends with 34, 33, 33. A total weight of zero or less changes
        /// nothing.
        /// </summary>
        public void DistributeColumnWidths(params int[] modelColumnWeights)
        {
            // Only perform column width distribution if the number of specified
            // column weights is equal to the number of existing columns
            if (Columns2.Count != modelColumnWeights.Length)
            {
                return;
            }

            try
            {
                BeginUpdate();

                // Compute overall weight
                int nOverallWeight = 0;
                for (int i = 0; i < modelColumnWeights.Length; i++)
                {
                    nOverallWeight += modelColumnWeights[i];
                }

                // No weight => no distribution
                if (nOverallWeight > 0)
                {
                    // Determine available width
                    int nAvailableWidth = Width - SystemInformation.VerticalScrollBarWidth - 2 * SystemInformation.Border3DSize.Width;

                    // Set column widths
                    float fWideningFactor = (float)nAvailableWidth / (float)nOverallWeight;
                    int nNewWidth = 0;
                    for (int nWeightIndex = 0; nWeightIndex < Columns2.Count; ++nWeightIndex)
                    {
                        // Each width is truncated toward zero, so the sum can fall short of the
                        // available width by up to one pixel per column.
                        int nOldColumnWidth = (int)((float)(fWideningFactor * (float)modelColumnWeights[nWeightIndex]));
                        Columns2[nWeightIndex].Width = nOldColumnWidth;
                        nNewWidth += nOldColumnWidth;
                    }

                    // Spread the possibly remaining width due to rounding effects
                    // over the columns, one pixel each
                    int nColumnIndex = 0;
                    while (nNewWidth < nAvailableWidth)
                    {
                        // The modulo wraps the round-robin index back to the first column once
                        // every column has received a pixel.
                        nColumnIndex %= Columns2.Count;
                        ++Columns2[nColumnIndex].Width;
                        ++nNewWidth;
                        ++nColumnIndex;
                    }
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// When true, UpdateIncrementalSearchStrings returns without writing, so new rows keep the
        /// empty text they were created with and type-ahead search has nothing to match.
        /// </summary>
        public bool NoSearchStrings
        {
            get
            {
                return _bNoSearchStrings;
            }
            set
            {
                _bNoSearchStrings = value;
            }
        }

        /// <summary>
        /// When true, a double click on a cell label opens that cell's editor in HookLButtonDblClk
        /// and the click is not passed on to the list view.
        /// </summary>
        public bool OpenEditOnDblClk
        {
            get
            {
                return _bOpenEditOnDblClk;
            }
            set
            {
                _bOpenEditOnDblClk = value;
            }
        }

        /// <summary>
        /// When true, a double click toggles the node's expansion and DoubleClicked is not raised.
        /// </summary>
        public bool ToggleOnDblClk
        {
            get { return _toggleOnDblClk; }
            set { _toggleOnDblClk = value; }
        }

        /// <summary>
        /// Setting a model detaches the old model's five event handlers and attaches the new one's,
        /// picks the virtual or standard item list depending on whether the model is a
        /// VirtualTreeTableModel, and then rebuilds columns and top-level rows. Null leaves the
        /// view emptied through Clear. Assigning the same model again still rebuilds everything.
        /// </summary>
        public ITreeTableModel Model
        {
            get
            {
                return _model;
            }
            set
            {
                if (_model != null)
                {
                    _model.ColumnsChanged -= OnModelColumnsChanged;
                    _model.Inserted -= OnModelInserted;
                    _model.Removed -= OnModelRemoved;
                    _model.StructureChanged -= OnModelStructureChanged;
                    _model.Changed -= OnModelChanged;
                }

                _model = value;

                if (_model != null)
                {
                    _model.ColumnsChanged += OnModelColumnsChanged;
                    _model.Inserted += OnModelInserted;
                    _model.Removed += OnModelRemoved;
                    _model.StructureChanged += OnModelStructureChanged;
                    _model.Changed += OnModelChanged;
                }

                // The item-list implementation is chosen before RebuildFromModel fills the rows,
                // because SetVirtualMode replaces the wrappers and rows held by the previous one
                // are not carried over.
                if (_model is VirtualTreeTableModel)
                {
                    _listView.SetVirtualMode(true);
                }
                else
                {
                    _listView.SetVirtualMode(false);
                }

                RebuildFromModel();
            }
        }

        /// <summary>
        /// Returns null for a null node and for view nodes that were never linked to a model node,
        /// such as placeholders or nodes added to Nodes directly.
        /// </summary>
        public ITreeTableNode GetModelNode(ITreeTableViewNode viewNode)
        {
            if (viewNode == null)
            {
                return null;
            }

            ITreeTableNode modelNode;
            _nodeToModel.TryGetValue(viewNode, out modelNode);
            return modelNode;
        }

        public TreeTableViewNode GetViewNode(ITreeTableNode modelNode)
        {
            return GetViewNode(modelNode, null);
        }

        /// <summary>
        /// Resolves a model node to its view node, creating it on demand. If none exists yet and
        /// the model node has a parent, the parent is resolved recursively and BeginExpand(parent,
        /// false) replaces its placeholder with real children without raising BeforeExpand, after
        /// which the lookup is repeated. Asking for a node three levels deep can therefore load
        /// three ancestor levels. An argument with DontCreateViewNode set suppresses this, and a
        /// top-level model node is never created here.
        /// </summary>
        public TreeTableViewNode GetViewNode(ITreeTableNode modelNode, TreeTableModelEventArgs e)
        {
            TreeTableViewNode viewNode = null;
            if (modelNode != null)
            {
                _modelToNode.TryGetValue(modelNode, out viewNode);
            }

            if (viewNode == null && modelNode != null && modelNode.Parent != null)
            {
                if (e == null || e.DontCreateViewNode == false)
                {
                    TreeTableViewNode parentViewNode = GetViewNode(modelNode.Parent);
                    if (parentViewNode != null)
                    {
                        BeginExpand(parentViewNode, false);
                    }
                    viewNode = null;
                    if (modelNode != null)
                    {
                        _modelToNode.TryGetValue(modelNode, out viewNode);
                    }
                }
            }

            return viewNode;
        }

        /// <summary>
        /// Recreates every column from the model in model order, so view order equals model order
        /// afterwards. Each header stores its model index in Tag, and renderer, editor and
        /// editability are reseeded from the model before the top-level rows are rebuilt, all
        /// within one update bracket. Without a model the view is cleared instead.
        /// </summary>
        private void RebuildFromModel()
        {
            try
            {
                BeginUpdate();

                if (Model != null)
                {
                    _listView.Columns.Clear();
                    int nColumnCount = Model.ColumnCount;
                    // A new mapper discards any earlier reordering; its size follows
                    // Model.ColumnCount at this moment.
                    _columnIndexMapper = new ColumnIndexMapper(Model);
                    for (int i = 0; i < nColumnCount; ++i)
                    {
                        string strTitle = Model.GetColumnName(i);
                        HorizontalAlignment hAlign = Model.GetColumnAlignment(i);
                        ITreeTableViewRenderer renderer = Model.GetColumnRenderer(i);
                        ITreeTableViewEditor editor = Model.GetColumnEditor(i);
                        bool bEditable = Model.IsColumnEditable(i);

                        ColumnHeader header = new ColumnHeader();
                        header.Text = strTitle;
                        header.TextAlign = hAlign;
                        // Tag carries the model index; SetViewColumnIndices, HandleColumnReordered
                        // and DelayedMoveColumnHandler find or map columns by it.
                        header.Tag = i;
                        _listView.Columns.Add(header);

                        SetColumnRenderer(i, renderer);
                        SetColumnEditor(i, editor);
                        SetColumnEditable(i, bEditable);
                    }

                    RebuildNodesFromModel();
                }
                else
                {
                    Clear();
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Clearing Nodes runs OnCleared, which empties the flat list and both maps. Then one
        /// collapsed view node per child of the model's Sentinel is inserted as a single batch at
        /// index 0; deeper levels wait until their parent is expanded.
        /// </summary>
        private void RebuildNodesFromModel()
        {
            Nodes.Clear();

            int nChildCount = Model.Sentinel.ChildCount;
            LList<ITreeTableNode> modelChildren = new LList<ITreeTableNode>();
            for (int i = 0; i < nChildCount; ++i)
            {
                ITreeTableNode modelNode = Model.Sentinel.GetChild(i);
                modelChildren.Add(modelNode);
            }
            InsertModelNodes(null, 0, modelChildren);
        }

        /// <summary>
        /// Runs only when start and end form a valid, ordered pair of Sentinel child indices;
        /// otherwise nothing changes. After the removal, the model children from start to end
        /// inclusive are inserted back as a batch at position start.
        /// </summary>
        private void RebuildNodesFromModel(int iIndexStart, int iIndexEnd)
        {
            if (0 <= iIndexStart && iIndexStart <= iIndexEnd && iIndexEnd < Model.Sentinel.ChildCount)
            {
                Nodes.RemoveRange(iIndexStart, iIndexEnd);

                LList<ITreeTableNode> modelChildren = new LList<ITreeTableNode>();
                for (int i = iIndexStart; i <= iIndexEnd; ++i)
                {
                    ITreeTableNode modelNode = Model.Sentinel.GetChild(i);
                    modelChildren.Add(modelNode);
                }
                InsertModelNodes(null, iIndexStart, modelChildren);
            }
        }

        /// <summary>
        /// Creates the view node for one model child and inserts it under the parent's view node,
        /// or at top level when parentModelNode is null. Nothing happens when the parent has no
        /// view node, or when it still holds only its placeholder: the child will be read from the
        /// model when the parent expands, and inserting it now would leave the placeholder beside
        /// it, after which BeginExpand would no longer see the single-placeholder state.
        /// </summary>
        private void InsertModelNode(ITreeTableNode parentModelNode, int nChildIndex, ITreeTableNode childModelNode)
        {
            TreeTableViewNode parentViewNode = GetViewNode(parentModelNode);
            if (parentModelNode != null && parentViewNode == null)
            {
                return;
            }

            if (parentViewNode != null && parentViewNode.Nodes.Count == 1 && parentViewNode.Nodes[0].IsPlaceholder)
            {
                return;
            }

            int nColumCount = Model.ColumnCount;

            TreeTableViewNode viewNode = new TreeTableViewNode();
            // New view nodes always start collapsed, so their children are not added to the flat
            // list until the user expands them.
            viewNode.Collapse();
            // Both maps are filled before UpdateModelNode so that its GetViewNode lookup finds
            // this node, and the cell values are loaded before insertion, so the row's search text
            // and any width adjustment on insertion already see them.
            _nodeToModel[viewNode] = childModelNode;
            _modelToNode[childModelNode] = viewNode;

            UpdateModelNode(childModelNode, null);

            if (parentViewNode != null)
            {
                parentViewNode.Nodes.Insert(nChildIndex, viewNode);
            }
            else
            {
                Nodes.Insert(nChildIndex, viewNode);
            }

            // A model node with children gets a single placeholder child. It makes the expand box
            // appear, because DrawNodePlusMinus only checks that Nodes is non-empty, and it marks
            // the node as not yet loaded for BeginExpand.
            if (childModelNode.HasChildren)
            {
                TreeTableViewNode placeHolder = new TreeTableViewNode();
                placeHolder.IsPlaceholder = true;
                viewNode.Nodes.Add(placeHolder);
            }
        }

        /// <summary>
        /// Batch form of InsertModelNode with the same parent checks. All view nodes are created,
        /// mapped and filled first, inserted with one InsertRange so the collection can report a
        /// contiguous insertion, and only afterwards given placeholders. childModelNodes is
        /// enumerated twice, so it must yield the same nodes in the same order both times.
        /// </summary>
        private void InsertModelNodes(ITreeTableNode parentModelNode, int nChildIndex, IEnumerable<ITreeTableNode> childModelNodes)
        {
            TreeTableViewNode parentViewNode = GetViewNode(parentModelNode);
            if (parentModelNode != null && parentViewNode == null)
            {
                return;
            }

            if (parentViewNode != null && parentViewNode.Nodes.Count == 1 && parentViewNode.Nodes[0].IsPlaceholder)
            {
                return;
            }

            int nColumCount = Model.ColumnCount;

            LList<TreeTableViewNode> newViewNodes = new LList<TreeTableViewNode>();

            foreach (ITreeTableNode childModelNode in childModelNodes)
            {
                TreeTableViewNode viewNode = new TreeTableViewNode();
                viewNode.Collapse();
                _nodeToModel[viewNode] = childModelNode;
                _modelToNode[childModelNode] = viewNode;
                UpdateModelNode(childModelNode, null);
                newViewNodes.Add(viewNode);
            }

            if (parentViewNode != null)
            {
                parentViewNode.Nodes.InsertRange(nChildIndex, newViewNodes);
            }
            else
            {
                Nodes.InsertRange(nChildIndex, newViewNodes);
            }

            foreach (ITreeTableNode childModelNode in childModelNodes)
            {
                if (childModelNode.HasChildren)
                {
                    TreeTableViewNode placeHolder = new TreeTableViewNode();
                    placeHolder.IsPlaceholder = true;
                    // The new view node is found through the map, because the placeholders are
                    // added only after the batch insertion.
                    _modelToNode[childModelNode].Nodes.Add(placeHolder);
                }
            }
        }

        /// <summary>
        /// Removes the view child at the model's child index, from the root collection when the
        /// parent is null, so the view index is taken to equal the model index. When the removed
        /// child was never loaded, GetViewNode may first load the parent's children from the model,
        /// which no longer contains it, and then nothing is removed.
        /// </summary>
        private void RemoveModelNode(ITreeTableNode parentModelNode, int nChildIndex, ITreeTableNode childModelNode)
        {
            if (GetViewNode(childModelNode) != null)
            {
                if (parentModelNode == null)
                {
                    Nodes.RemoveAt(nChildIndex);
                }
                else
                {
                    TreeTableViewNode parentViewNode = GetViewNode(parentModelNode);
                    if (parentViewNode != null)
                    {
                        parentViewNode.Nodes.RemoveAt(nChildIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces a view node's cell values with one value per model column, read through
        /// modelNode.GetValue, inside an update bracket. The event argument is passed on to
        /// GetViewNode, so a change to a node that was never loaded can be ignored instead of
        /// forcing its ancestors to load.
        /// </summary>
        private void UpdateModelNode(ITreeTableNode modelNode, TreeTableModelEventArgs e)
        {
            TreeTableViewNode viewNode = GetViewNode(modelNode, e);
            int nCellCount = Model.ColumnCount;
            if (viewNode != null)
            {
                try
                {
                    BeginUpdate();

                    viewNode.CellValues.Clear();
                    for (int i = 0; i < nCellCount; ++i)
                    {
                        object value = modelNode.GetValue(i);
                        viewNode.CellValues.Add(value);
                    }
                }
                finally
                {
                    EndUpdate();
                }
            }
        }

        /// <summary>
        /// Writes the string of the first view column into the item's first subitem, which is the
        /// text matched by the list view's type-ahead and by OnSearchForVirtualItem in virtual
        /// mode. The trailing run of spaces does not change prefix matching.
        /// </summary>
        private void UpdateIncrementalSearchStrings(TreeTableViewNode viewNode)
        {
            if (_bNoSearchStrings)
            {
                return;
            }

            ListViewItem item = Node2Item(viewNode);
            if (item != null && viewNode.CellValues.Count > 0)
            {
                // The renderer is looked up for the first view column, so the search text follows
                // the column that appears first on screen.
                ITreeTableViewRenderer renderer = GetColumnRenderer(GetModelColumnIndex(0));
                Debug.Assert(renderer != null);

                string strText = renderer.GetStringRepresentation(viewNode, 0);
                strText += "                                                                          ";

                // To prevent the ListView from updating its scrollbar we compare
                // the text first before we apply it!!!
                if (strText != item.SubItems[0].Text)
                {
                    item.SubItems[0].Text = strText;
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TreeTableViewNodeCollection Nodes
        {
            get { return _nodes; }
        }

        /// <summary>
        /// Counts top-level nodes and, when asked, adds each top-level node's own recursive count;
        /// this covers view nodes only, including placeholders, not unloaded model children.
        /// </summary>
        public int GetNodeCount(bool bIncludeSubTrees)
        {
            int nSum = Nodes.Count;

            if (bIncludeSubTrees)
            {
                foreach (TreeTableViewNode node in Nodes)
                {
                    nSum += node.GetNodeCount(true);
                }
            }

            return nSum;
        }

        /// <summary>
        /// Empties the list view's columns and rows and discards its cached selection before
        /// clearing the root collection, whose Cleared handler resets focus, maps and caches.
        /// </summary>
        public void Clear()
        {
            try
            {
                BeginUpdate();

                _listView.Columns.Clear();
                _listView.ItemList.Clear();
                _listView.SelectedItemList.Invalidate();
                Nodes.Clear();
            }
            finally
            {
                EndUpdate();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TreeTableViewNode FocusedNode
        {
            get
            {
                return _focusedNode;
            }
        }

        /// <summary>
        /// The column is a model index, or -1 when no cell has focus.
        /// </summary>
        public TreeTableViewNode GetFocusedNode(out int nModelColumnIndex)
        {
            nModelColumnIndex = _nFocusedModelColumnIndex;
            return _focusedNode;
        }

        /// <summary>
        /// Counts the rows in the flat list, meaning all nodes whose ancestors are expanded, not
        /// only the rows currently on screen.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int VisibleRowCount
        {
            get { return _listView.ItemList.Count; }
        }

        /// <summary>
        /// Row numbers are positions in the flat list, from 0 to VisibleRowCount - 1.
        /// </summary>
        public TreeTableViewNode GetNodeAtRow(int nRow)
        {
            return Item2Node(_listView.ItemList[nRow]);
        }

        /// <summary>
        /// A node that is not in the flat list, because an ancestor is collapsed or it was removed,
        /// has no item and gives -1.
        /// </summary>
        public int GetRowOfNode(TreeTableViewNode node)
        {
            ListViewItem listViewNode = Node2Item(node);

            if (listViewNode == null)
            {
                return -1;
            }

            return _listView.ItemList.IndexOf(listViewNode);
        }

        /// <summary>
        /// If that exact cell is already being edited, only the editor's position moves, and only
        /// for an ITreeTableViewEditor2 and a non-zero offset. Otherwise any open edit is ended,
        /// cancelled or accepted according to bCancelEdit; if that succeeds, the node is selected,
        /// focused, scrolled into view and an editor is opened with the offset. A null node with
        /// bCancelEdit just cancels the open edit.
        /// </summary>
        public void SetEditPositionOffset(TreeTableViewNode viewNode, int nModelColumnIndex, long lPositionOffset, bool bCancelEdit)
        {
            if (viewNode != null)
            {
                if (_listView.EditControl != null && _focusedNode == viewNode && _nFocusedModelColumnIndex == nModelColumnIndex)
                {
                    ITreeTableViewEditor editor = GetColumnEditor(nModelColumnIndex);
                    if (lPositionOffset != 0 && editor is ITreeTableViewEditor2)
                    {
                        ((ITreeTableViewEditor2)editor).SetPositionOffset(lPositionOffset, _listView.EditControl);
                    }
                }
                else
                {
                    if (EndEdit(bCancelEdit))
                    {
                        viewNode.Selected = true;
                        viewNode.Focus(nModelColumnIndex);
                        viewNode.EnsureVisible(nModelColumnIndex);
                        if (viewNode.View != null)
                        {
                            BeginEdit(viewNode, nModelColumnIndex, '\0', lPositionOffset);
                        }
                    }
                }
            }
            else if (bCancelEdit)
            {
                EndEdit(true);
            }
        }

        /// <summary>
        /// Asks the editor of the focused column, not of nIndex, for its position; returns 0 when
        /// nothing is being edited or the editor is not an ITreeTableViewEditor2.
        /// </summary>
        public long GetEditPositionOffset(TreeTableViewNode viewNode, int nIndex)
        {
            if (viewNode != null && _listView.EditControl != null && _focusedNode != null && _nFocusedModelColumnIndex >= 0)
            {
                ITreeTableViewEditor2 editor = GetColumnEditor(_nFocusedModelColumnIndex) as ITreeTableViewEditor2;
                if (editor != null)
                {
                    return editor.GetPositionOffset(_listView.EditControl);
                }
            }

            return 0;
        }

        /// <summary>
        /// Selection is remembered by model node, because view nodes are discarded and recreated
        /// when the model's structure is rebuilt; view nodes without a model node are not
        /// remembered.
        /// </summary>
        public void StoreSelectedNodes()
        {
            _hsStoredSelectedNodes.Clear();
            for (int i = 0; i < SelectedNodes.Count; ++i)
            {
                ITreeTableNode modelNode = GetModelNode(SelectedNodes[i]);
                if (modelNode != null)
                {
                    _hsStoredSelectedNodes.Add(modelNode);
                }
            }
        }

        /// <summary>
        /// Reapplies the set recorded by StoreSelectedNodes in two steps inside one update bracket,
        /// so SelectionChanged fires at most once at the end.
        /// </summary>
        public void RestoreSelectedNodes()
        {
            try
            {
                BeginUpdate();

                // First deselect all selected nodes that shall not be selected
                LList<TreeTableViewNode> lstToDeselect = new LList<TreeTableViewNode>();
                foreach (TreeTableViewNode viewNode in SelectedNodes)
                {
                    ITreeTableNode modelNode = GetModelNode(viewNode);
                    // Selected nodes without a model node are left selected, since they cannot
                    // appear in the stored set.
                    if (modelNode != null && !_hsStoredSelectedNodes.Contains(modelNode))
                    {
                        lstToDeselect.Add(viewNode);
                    }
                }

                foreach (TreeTableViewNode viewNode in lstToDeselect)
                {
                    viewNode.Selected = false;
                }

                // Then select all nodes that were stored
                foreach (ITreeTableNode modelNode in _hsStoredSelectedNodes)
                {
                    TreeTableViewNode viewNode = GetViewNode(modelNode);
                    if (viewNode != null)
                    {
                        if (!viewNode.Selected)
                        {
                            viewNode.Selected = true;
                        }
                    }
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Records the flat index of the top visible row and the model nodes of every expanded row
        /// in the flat list. Nodes under a collapsed ancestor are not in the flat list and are
        /// therefore not recorded.
        /// </summary>
        public void StoreExpandedNodes()
        {
            _hsStoredExpandedNodes.Clear();
            _iStoredTopNodeIndex = 0;
            ListViewItem topItem = _listView.TopItem;
            if (topItem != null)
            {
                _iStoredTopNodeIndex = _listView.ItemList.IndexOf(topItem);
            }
            // The row count is taken once at the start, which is enough because this loop only
            // reads.
            for (int i = _listView.ItemList.Count, j = 0; j < i; ++j)
            {
                TreeTableViewNode viewNode = GetNodeAtRow(j);
                if (viewNode != null && viewNode.Expanded)
                {
                    ITreeTableNode modelNode = GetModelNode(viewNode);
                    if (modelNode != null)
                    {
                        _hsStoredExpandedNodes.Add(modelNode);
                    }
                }
            }
        }

        /// <summary>
        /// Walks the flat list by index while it changes: expanding a row inserts its children
        /// right after it, so they are visited next and can be expanded in turn, and collapsing
        /// removes the rows below it. The top row is restored by the stored index, so it is the
        /// same position, not necessarily the same node, as before. Any exception is swallowed and
        /// leaves a partly restored view.
        /// </summary>
        public void RestoreExpandedNodes()
        {
            try
            {
                BeginUpdate();

                // First collapse all expanded nodes that shall not be expanded
                for (int i = 0; i < _listView.ItemList.Count; ++i)
                {
                    TreeTableViewNode viewNode = GetNodeAtRow(i);
                    if (viewNode != null)
                    {
                        ITreeTableNode modelNode = GetModelNode(viewNode);
                        if (modelNode != null)
                        {
                            bool bShallBeExpanded = _hsStoredExpandedNodes.Contains(modelNode);
                            if (viewNode.Expanded && !bShallBeExpanded)
                            {
                                viewNode.CollapseAll();
                            }
                            else if (!viewNode.Expanded & bShallBeExpanded)
                            {
                                viewNode.Expand();
                            }
                        }
                    }
                }

                if (_iStoredTopNodeIndex < _listView.ItemList.Count)
                {
                    TreeTableViewNode topViewNode = Item2Node(_listView.ItemList[_iStoredTopNodeIndex]);
                    if (topViewNode != null)
                    {
                        TopNode = topViewNode;
                    }
                }
            }
            catch
            {
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Built lazily from the list view's selected items and cached until a selection change, a
        /// node removal, a clear or a new handle sets _selNodes back to null. The selected items
        /// are copied into an array first, so the collection is built from a snapshot; items
        /// without a node are skipped.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SelectedTreeTableViewNodeCollection SelectedNodes
        {
            get
            {
                if (_selNodes == null)
                {
                    _selNodes = new SelectedTreeTableViewNodeCollection();
                    var listViewItemList = _listView.SelectedItemList;
                    var listViewItemArray = new ListViewItem[listViewItemList.Count];
                    listViewItemList.CopyTo(listViewItemArray, 0);
                    foreach (ListViewItem listViewItem in listViewItemArray)
                    {
                        TreeTableViewNode viewNode = Item2Node(listViewItem);
                        if (viewNode != null)
                        {
                            _selNodes.AddSelection(viewNode);
                        }
                    }
                }
                return _selNodes;
            }
        }

        /// <summary>
        /// Turning multi-select off clears the whole selection rather than reducing it to one node.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool MultiSelect
        {
            get
            {
                return _listView.MultiSelect;
            }
            set
            {
                _listView.MultiSelect = value;

                if (!value)
                {
                    DeselectAll();
                }
            }
        }

        [DefaultValue(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool HideSelection
        {
            get
            {
                return _listView.HideSelection;
            }
            set
            {
                _listView.HideSelection = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool Scrollable
        {
            get
            {
                return _listView.Scrollable;
            }
            set
            {
                _listView.Scrollable = value;
            }
        }

        /// <summary>
        /// Stored only on the inner list view; the UserControl's own ForeColor is neither read nor
        /// written.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override Color ForeColor
        {
            get
            {
                return _listView.ForeColor;
            }

            set
            {
                _listView.ForeColor = value;
            }
        }

        /// <summary>
        /// The colour is kept on both this control and the list view; OnBackColorChanged then
        /// replaces the brush HandlePaint uses for the background.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }

            set
            {
                base.BackColor = value;
                _listView.BackColor = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public BorderStyle BorderStyle
        {
            get
            {
                return _listView.BorderStyle;
            }

            set
            {
                _listView.BorderStyle = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public ColumnHeaderStyle HeaderStyle
        {
            get
            {
                return _listView.HeaderStyle;
            }

            set
            {
                _listView.HeaderStyle = value;
            }
        }

        /// <summary>
        /// These appearance setters repaint only when the value actually changes; the new value
        /// takes effect in the next HandlePaint.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool GridLines
        {
            get { return _bGridLines; }
            set
            {
                if (value != _bGridLines)
                {
                    _bGridLines = value;
                    Repaint();
                }
            }
        }

        /// <summary>
        /// Pixel width of one tree level, used for label offsets, expand-box placement, connector
        /// lines and the autosizing of the first view column.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int Indent
        {
            get { return _nIndent; }
            set
            {
                if (value != _nIndent)
                {
                    _nIndent = value;
                    Repaint();
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowLines
        {
            get { return _bShowLines; }
            set
            {
                if (value != _bShowLines)
                {
                    _bShowLines = value;
                    Repaint();
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowPlusMinus
        {
            get { return _bShowPlusMinus; }
            set
            {
                if (value != _bShowPlusMinus)
                {
                    _bShowPlusMinus = value;
                    Repaint();
                }
            }
        }

        /// <summary>
        /// When true, top-level nodes get their own indent step and expand box, so level 0 starts
        /// one Indent to the right; when false, GetBounds places level-0 expand boxes one Indent
        /// left of the row.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowRootLines
        {
            get { return _bShowRootLines; }
            set
            {
                if (value != _bShowRootLines)
                {
                    _bShowRootLines = value;
                    Repaint();
                }
            }
        }

        /// <summary>
        /// When true, typing a printable character on the focused cell opens its editor through
        /// HookChar and hands the character to it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ImmediateEdit
        {
            get { return _bImmediateEdit; }
            set { _bImmediateEdit = value; }
        }

        /// <summary>
        /// Brackets nest by counter: only the outermost BeginUpdate suspends list view drawing and
        /// opens a selection bracket, so SelectionChanged and FocusedColumnChanged raised inside
        /// are held until it closes. Every call needs a matching EndUpdate, which the methods here
        /// pair in try/finally.
        /// </summary>
        public void BeginUpdate()
        {
            if (_nUpdateCount == 0)
            {
                _listView.BeginUpdate();
                BeginSelect();
            }

            _nUpdateCount++;
        }

        private bool InUpdate
        {
            get
            {
                return _nUpdateCount > 0;
            }
        }

        /// <summary>
        /// Reading the property does not call BeginUpdate; the handle's Dispose only calls
        /// EndUpdate, closing a bracket opened elsewhere. Since the counter is clamped at zero,
        /// disposing without an open bracket does not make it negative.
        /// </summary>
        public UpdateHandleImpl UpdateHandle
        {
            get
            {
                return new UpdateHandleImpl(this);
            }
        }

        public struct UpdateHandleImpl : IDisposable
        {
            private readonly TreeTableView _view;

            internal UpdateHandleImpl(TreeTableView view)
            {
                _view = view;
            }

            public void Dispose()
            {
                _view.EndUpdate();
            }
        }

        public void EndUpdate()
        {
            this.EndUpdate(true);
        }

        /// <summary>
        /// When the outermost bracket closes, the held selection and focus events are raised first,
        /// then column widths are readjusted if requested and enabled, the whole view is
        /// invalidated and list view drawing resumes. The counter is clamped at zero, so an extra
        /// call runs these closing steps again.
        /// </summary>
        private void EndUpdate(bool adjustColumnWidths)
        {
            _nUpdateCount = Math.Max(0, _nUpdateCount - 1);

            if (_nUpdateCount == 0)
            {
                EndSelect();

                // Callers that only change selection pass false to skip column autosizing.
                if (_bKeepColumnWidthsAdjusted && adjustColumnWidths)
                {
                    AdjustColumnWidths();
                }

                Repaint();
                _listView.EndUpdate();
            }
        }

        public TreeTableViewNode GetNodeAt(int x, int y)
        {
            int column;
            return GetNodeAt(x, y, out column);
        }

        /// <summary>
        /// Uses the native sub-item hit test on the list view's client coordinates. The returned
        /// sub-item index is a position in the view-ordered column collection and is converted to a
        /// model index; points outside any row or column give null and -1.
        /// </summary>
        public TreeTableViewNode GetNodeAt(int x, int y, out int nModelColumnIndex)
        {
            LVHITTESTINFO lvhti = new LVHITTESTINFO();
            lvhti.pt.X = x;
            lvhti.pt.Y = y;
            User32.SendMessage(_listView.Handle, LVM_SUBITEMHITTEST, 0, ref lvhti);

            if (lvhti.iItem >= 0 && lvhti.iSubItem >= 0)
            {
                nModelColumnIndex = GetModelColumnIndex(lvhti.iSubItem);
                return Item2Node(_listView.ItemList[lvhti.iItem]);
            }
            else
            {
                nModelColumnIndex = -1;
                return null;
            }
        }

        /// <summary>
        /// Reads and sets the topmost visible row through the list view's TopItem; setting a node
        /// that has no item, is already on top, or an empty list does nothing.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TreeTableViewNode TopNode
        {
            get
            {
                return Item2Node(_listView.TopItem);
            }

            set
            {
                ListViewItem item = Node2Item(value);
                ListViewItem topItem = _listView.TopItem;

                if (item != null && item != topItem && _listView.ItemList.Count > 0)
                {
                    if (InUpdate)
                    {
                        _listView.EnsureVisible(_listView.ItemList.Count - 1);
                    }

                    _listView.TopItem = item;
                }
            }
        }

        /// <summary>
        /// Acts on each top-level node inside one update bracket, so the flat list changes are
        /// repainted once at the end.
        /// </summary>
        public void ExpandAll()
        {
            try
            {
                BeginUpdate();

                foreach (TreeTableViewNode node in Nodes)
                {
                    node.ExpandAll();
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Same bracketing as ExpandAll, applied to CollapseAll on each top-level node.
        /// </summary>
        public void CollapseAll()
        {
            try
            {
                BeginUpdate();

                foreach (TreeTableViewNode node in Nodes)
                {
                    node.CollapseAll();
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        public DragDropEffects DoDragDrop(object data, DragDropEffects allowedEffects)
        {
            return _listView.DoDragDrop(data, allowedEffects);
        }

        /// <summary>
        /// Edit events carry the node, the model column and a value; BeforeEdit, AfterEdit and
        /// AfterEditCancelled can stop the operation through their argument's Cancel.
        /// </summary>
        public event TreeTableViewEditEventHandler BeforeEdit;
        public event TreeTableViewEditEventHandler AfterEdit;
        public event TreeTableViewEditEventHandler AfterEditAccepted;
        public event TreeTableViewEditEventHandler AfterEditCancelled;

        public event ColumnClickEventHandler ColumnClick;
        public event MouseEventHandler ColumnRClick;
        public event ColumnClickEventHandler ColumnDblClick;

        /// <summary>
        /// Raised either synchronously when an update bracket closes or from the next timer tick;
        /// see OnSelectionChanged.
        /// </summary>
        public event EventHandler SelectionChanged;

        public event EventHandler FocusedColumnChanged;

        public event EventHandler NodeActivate;
        public event TreeTableViewDragEventHandler NodeDrag;

        public event TreeTableViewCancelEventHandler BeforeCollapse;
        public event TreeTableViewCancelEventHandler BeforeExpand;

        public event TreeTableViewEventHandler AfterCollapse;
        public event TreeTableViewEventHandler AfterExpand;

        /// <summary>
        /// Raised immediately for scroll-bar messages and otherwise queued through _bQueueScroll
        /// for the next tick, as after key navigation, mouse wheel or page scrolling.
        /// </summary>
        public event EventHandler Scroll;
        public event EventHandler ColumnWidthChanged;
        public event ColumnWidthChangingEventHandler ColumnWidthChanging;

        public event TreeTableViewMouseEventHandler DoubleClicked;
        public event TreeTableViewMouseEventHandler RightClicked;

        /// <summary>
        /// Most On* methods below raise their event directly; only OnSelectionChanged and
        /// OnFocusedColumnChanged defer theirs.
        /// </summary>
        protected virtual void OnBeforeEdit(TreeTableViewEditEventArgs e)
        {
            if (BeforeEdit != null)
            {
                BeforeEdit(this, e);
            }
        }

        protected virtual void OnAfterEdit(TreeTableViewEditEventArgs e)
        {
            if (AfterEdit != null)
            {
                AfterEdit(this, e);
            }
        }

        protected virtual void OnAfterEditAccepted(TreeTableViewEditEventArgs e)
        {
            if (AfterEditAccepted != null)
            {
                AfterEditAccepted(this, e);
            }
        }

        protected virtual void OnAfterEditCancelled(TreeTableViewEditEventArgs e)
        {
            if (AfterEditCancelled != null)
            {
                AfterEditCancelled(this, e);
            }
        }

        protected virtual void OnColumnClick(ColumnClickEventArgs e)
        {
            if (ColumnClick != null)
            {
                ColumnClick(this, e);
            }
        }

        protected virtual void OnColumnRClick(MouseEventArgs e)
        {
            if (ColumnRClick != null)
            {
                ColumnRClick(this, e);
            }
        }

        protected virtual void OnColumnDblClick(ColumnClickEventArgs e)
        {
            if (ColumnDblClick != null)
            {
                ColumnDblClick(this, e);
            }
        }

        /// <summary>
        /// Does not raise SelectionChanged itself. Inside a selection bracket it sets
        /// _bSelectionChanged for EndSelect; outside one it sets _bQueueSelectionChanged for
        /// OnTick, so several changes in quick succession produce a single event. The cached
        /// SelectedNodes is discarded either way, and an override that skips the base call loses
        /// the event.
        /// </summary>
        protected virtual void OnSelectionChanged(EventArgs e)
        {
            _selNodes = null;
            if (InSelect)
            {
                _bSelectionChanged = true;
                // We must reset the last selection to fix a strange bug
                _previouslyFocusedNode = null;
            }
            else
            {
                _bQueueSelectionChanged = true;
            }
        }

        /// <summary>
        /// Same deferral scheme as OnSelectionChanged, using _bFocusedColumnChanged inside a
        /// bracket and _bQueueFocusedColumnChanged outside one.
        /// </summary>
        protected virtual void OnFocusedColumnChanged(EventArgs e)
        {
            if (InSelect)
            {
                _bFocusedColumnChanged = true;
            }
            else
            {
                _bQueueFocusedColumnChanged = true;
            }
        }

        protected virtual void OnNodeActivate(EventArgs e)
        {
            if (NodeActivate != null)
            {
                NodeActivate(this, e);
            }
        }

        protected virtual void OnNodeDrag(TreeTableViewDragEventArgs e)
        {
            if (NodeDrag != null)
            {
                NodeDrag(this, e);
            }
        }

        protected virtual void OnBeforeCollapse(TreeTableViewCancelEventArgs e)
        {
            if (BeforeCollapse != null)
            {
                BeforeCollapse(this, e);
            }
        }

        protected virtual void OnBeforeExpand(TreeTableViewCancelEventArgs e)
        {
            if (BeforeExpand != null)
            {
                BeforeExpand(this, e);
            }
        }

        protected virtual void OnAfterCollapse(TreeTableViewEventArgs e)
        {
            if (AfterCollapse != null)
            {
                AfterCollapse(this, e);
            }
        }

        protected virtual void OnAfterExpand(TreeTableViewEventArgs e)
        {
            if (AfterExpand != null)
            {
                AfterExpand(this, e);
            }
        }

        protected virtual void OnScroll(EventArgs e)
        {
            if (Scroll != null)
            {
                Scroll(this, e);
            }
        }

        protected virtual void OnColumnWidthChanged(EventArgs e)
        {
            if (ColumnWidthChanged != null)
            {
                ColumnWidthChanged(this, e);
            }
        }

        protected virtual void OnColumnWidthChanging(ColumnWidthChangingEventArgs e)
        {
            if (ColumnWidthChanging != null)
            {
                ColumnWidthChanging(this, e);
            }
        }

        /// <summary>
        /// Focus given to the UserControl is passed on to the inner list view. GotFocus is raised
        /// only once the list view has focus, which is the case when the list view's own GotFocus
        /// handler calls back here.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            if (_listView.Focused)
            {
                base.OnGotFocus(e);
            }
            else
            {
                _listView.Focus();
            }
        }

        /// <summary>
        /// The shared drawing objects are rebuilt from the new system colours, which affects every
        /// instance, and this view is repainted.
        /// </summary>
        protected override void OnSystemColorsChanged(EventArgs e)
        {
            base.OnSystemColorsChanged(e);

            UpdateGdiObjects();
            Repaint();
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);

            _backgroundBrush = new SolidBrush(BackColor);
            Repaint();
        }

        /// <summary>
        /// Attaches the per-handle wiring: this instance's OnTick to the shared timer, the model
        /// handlers (removed first so a model set before the handle existed is not subscribed
        /// twice), and every forwarding handler on the list view. OnHandleDestroyed removes the
        /// same set, so a recreated handle ends up with one subscription each. A selection that
        /// already exists is reported as a change.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            _bHandleDestroyed = false;
            _selNodes = null;

            s_timer.Tick += OnTick;

            if (_model != null)
            {
                _model.ColumnsChanged -= OnModelColumnsChanged;
                _model.Inserted -= OnModelInserted;
                _model.Removed -= OnModelRemoved;
                _model.StructureChanged -= OnModelStructureChanged;
                _model.Changed -= OnModelChanged;

                _model.ColumnsChanged += OnModelColumnsChanged;
                _model.Inserted += OnModelInserted;
                _model.Removed += OnModelRemoved;
                _model.StructureChanged += OnModelStructureChanged;
                _model.Changed += OnModelChanged;
            }

            if (_listView != null)
            {
                _listView.Click += HandleClick;
                _listView.ColumnClick += HandleColumnClick;
                _listView.DoubleClick += HandleDoubleClick;
                _listView.DragDrop += HandleDragDrop;
                _listView.DragEnter += HandleDragEnter;
                _listView.DragLeave += HandleDragLeave;
                _listView.DragOver += HandleDragOver;
                _listView.Enter += HandleEnter;
                _listView.GiveFeedback += HandleGiveFeedback;
                _listView.GotFocus += HandleGotFocus;
                _listView.ColumnRButtonClick += HandleColumnRClick;
                _listView.ColumnWidthChanging += HandleColumnWidthChanging;
                _listView.ItemActivate += HandleItemActivate;
                _listView.ItemDrag += HandleItemDrag;
                _listView.KeyDown += HandleKeyDown;
                _listView.KeyPress += HandleKeyPress;
                _listView.KeyUp += HandleKeyUp;
                _listView.Leave += HandleLeave;
                _listView.LostFocus += HandleLostFocus;
                _listView.MouseDown += HandleMouseDown;
                _listView.MouseEnter += HandleMouseEnter;
                _listView.MouseHover += HandleMouseHover;
                _listView.MouseLeave += HandleMouseLeave;
                _listView.MouseMove += HandleMouseMove;
                _listView.MouseUp += HandleMouseUp;
                _listView.MouseWheel += HandleMouseWheel;
                _listView.QueryContinueDrag += HandleQueryContinueDrag;
                _listView.SelectedIndexChanged += HandleSelectedIndexChanged;

                if (_listView.SelectedItemList.Count > 0)
                {
                    OnSelectionChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// While the handle is gone the view ignores model events and timer ticks;
        /// _bHandleDestroyed also makes a tick that is already running return early.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            _bHandleDestroyed = true;

            s_timer.Tick -= OnTick;

            if (_model != null)
            {
                _model.ColumnsChanged -= OnModelColumnsChanged;
                _model.Inserted -= OnModelInserted;
                _model.Removed -= OnModelRemoved;
                _model.StructureChanged -= OnModelStructureChanged;
                _model.Changed -= OnModelChanged;
            }

            if (_listView != null)
            {
                _listView.Click -= HandleClick;
                _listView.ColumnClick -= HandleColumnClick;
                _listView.DoubleClick -= HandleDoubleClick;
                _listView.DragDrop -= HandleDragDrop;
                _listView.DragEnter -= HandleDragEnter;
                _listView.DragLeave -= HandleDragLeave;
                _listView.DragOver -= HandleDragOver;
                _listView.Enter -= HandleEnter;
                _listView.GiveFeedback -= HandleGiveFeedback;
                _listView.GotFocus -= HandleGotFocus;
                _listView.ColumnRButtonClick -= HandleColumnRClick;
                _listView.ColumnWidthChanging -= HandleColumnWidthChanging;
                _listView.ItemActivate -= HandleItemActivate;
                _listView.ItemDrag -= HandleItemDrag;
                _listView.KeyDown -= HandleKeyDown;
                _listView.KeyPress -= HandleKeyPress;
                _listView.KeyUp -= HandleKeyUp;
                _listView.Leave -= HandleLeave;
                _listView.LostFocus -= HandleLostFocus;
                _listView.MouseDown -= HandleMouseDown;
                _listView.MouseEnter -= HandleMouseEnter;
                _listView.MouseHover -= HandleMouseHover;
                _listView.MouseLeave -= HandleMouseLeave;
                _listView.MouseMove -= HandleMouseMove;
                _listView.MouseUp -= HandleMouseUp;
                _listView.MouseWheel -= HandleMouseWheel;
                _listView.QueryContinueDrag -= HandleQueryContinueDrag;
                _listView.SelectedIndexChanged -= HandleSelectedIndexChanged;
            }
        }

        /// <summary>
        /// Raised from HookRButtonDown with the node under the pointer and the click position in
        /// list view client coordinates.
        /// </summary>
        protected virtual void OnMouseRightDown(TreeTableViewNode node, Point position)
        {
            if (RightClicked != null)
            {
                RightClicked(this, new TreeTableViewMouseEventArgs(node, position));
            }
        }

        /// <summary>
        /// Raised from HookLButtonDblClk when neither editing nor toggling took over the double
        /// click.
        /// </summary>
        protected virtual void OnMouseDblClick(TreeTableViewNode node, Point position)
        {
            if (DoubleClicked != null)
            {
                DoubleClicked(this, new TreeTableViewMouseEventArgs(node, position));
            }
        }

        private InternalListView _listView;

        /// <summary>
        /// Hover state for OnTick: the tick time the pointer came to rest, whether a tool tip was
        /// already tried for this rest, and whether the pointer has moved over the list view since
        /// it last left the control.
        /// </summary>
        private long _hoverStartTicks;
        private bool _bHovered;
        private bool _bWindowInFront;
        private bool _bHandleDestroyed;
        /// <summary>
        /// Set by BeginExpand and BeginCollapse and compared in EndExpand and EndCollapse to put
        /// the scroll position back.
        /// </summary>
        private TreeTableViewNode _topNodeToPreserve;
        /// <summary>
        /// Set by EndEdit and HookColumnHeaderEndDrag; OnTick consumes each one on the next tick
        /// and clears it.
        /// </summary>
        private DelayedEndEditErrorHandler _delayedEndEditorErrorHandler;
        private DelayedMoveColumnHandler _delayedMoveColumnHandler;
        private TreeTableViewUiaProvider _uiaProvider;

        // TreeTableView Event Listener
        private static HashSet<object> s_eventListeners = new HashSet<object>(
            IdentityComparer<object>.Instance);
        private static bool s_discovered = false;

        /// <summary>
        /// Win32 message numbers sent with User32.SendMessage or recognised in WndProc.
        /// </summary>
        private const int LVM_SUBITEMHITTEST = 0x1039;
        private const int LVM_SCROLL = 0x1014;
        private const int WM_GETOBJECT = 0x003D;
        private const int UIA_ROOT_OBJECT_ID = -25;

        /// <summary>
        /// Header item format flags combined in SetColumnHeaderSortOrderIcon, plus the message
        /// numbers used to reach the header window.
        /// </summary>
        private static readonly int HDI_FORMAT = 4;
        private static readonly int HDF_LEFT = 0;
        private static readonly int HDF_RIGHT = 1;
        private static readonly int HDF_CENTER = 2;
        private static readonly int HDF_SORTDOWN = 512;
        private static readonly int HDF_SORTUP = 1024;
        private static readonly int HDF_BITMAP_ON_RIGHT = 4096;
        private static readonly int HDF_STRING = 16384;
        private static readonly int LVM_FIRST = 4096;
        private static readonly int LVM_GETHEADER = LVM_FIRST + 31;
        private static readonly int HDM_FIRST = 4608;
        private static readonly int HDM_SETITEM = HDM_FIRST + 12;

        [DllImport("user32.dll", EntryPoint = "WindowFromPoint")]
        private static extern IntPtr WindowFromPoint(POINT point);

        /// <summary>
        /// Two SendMessage imports: a pointer-sized form to fetch the header window and a form
        /// passing HDITEM by reference for HDM_SETITEM.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr Handle, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr Handle, int msg, int wParam, ref HDITEM lParam);

        /// <summary>
        /// Details-mode ListView subclass that hands painting, mouse, keyboard, scrolling and
        /// header notifications to the owning TreeTableView's Hook methods and hosts the in-place
        /// edit control as a child window. Items are reached only through ItemList and
        /// SelectedItemList, which hide whether virtual mode is on.
        /// </summary>
        private class InternalListView : ListView
        {
            private const int WM_PAINT = 0x000F;
            private const int WM_SETCURSOR = 0x0020;
            private const int WM_NOTIFY = 0x004E;
            private const int WM_NCHITTEST = 0x0084;
            private const int WM_NCLBUTTONDOWN = 0x00A1;
            private const int WM_KEYDOWN = 0x0100;
            private const int WM_CHAR = 0x0102;
            private const int WM_HSCROLL = 0x0114;
            private const int WM_VSCROLL = 0x0115;
            private const int WM_LBUTTONDOWN = 0x0201;
            private const int WM_LBUTTONDBLCLK = 0x0203;
            private const int WM_RBUTTONDOWN = 0x0204;
            private const int WM_MBUTTONDOWN = 0x0207;
            private const int WM_MOUSEWHEEL = 0x020A;
            private const int WM_CAPTURECHANGED = 0x0215;
            private const int WM_PRINT = 0x0317;
            private const int WM_PRINTCLIENT = 0x0318;
            private const int LVM_GETHEADER_MSG = 0x101F;
            private const int VK_CONTROL = 0x11;
            private const int HTNOWHERE = 0;

            /// <summary>
            /// Header notification codes and scroll-bar hit-test codes, assigned once in the static
            /// constructor.
            /// </summary>
            private static readonly int HDN_FIRST;
            private static readonly int HDN_DIVIDERDBLCLICKA;
            private static readonly int HDN_DIVIDERDBLCLICKW;
            private static readonly int HDN_ITEMCLICK;
            private static readonly int HDN_ENDDRAG;
            private static readonly int HTHSCROLL;
            private static readonly int HTVSCROLL;
            private static readonly uint MOUSEEVENTF_LEFTDOWN;
            private static InternalListViewMessageFilter s_messageFilter;

            private TreeTableView _treeTableView;
            private Control _editControl;
            private IntPtr _hwndHeaderControl;
            private IListViewItemList _itemList;
            private ISelectedListViewItemList _selectedItemList;
            /// <summary>
            /// True while a scroll-bar drag is being tracked, from a press on a scroll bar until
            /// capture moves away from it.
            /// </summary>
            private bool _scrolling;
            private bool _disposed;
            private HeaderWrapperToPreventLastColumnResizable _specialHeaderWrapper;

            /// <summary>
            /// Installs one application-wide message filter for all InternalListView instances;
            /// each view joins it when its handle is created and leaves when the handle is
            /// destroyed or the view is disposed.
            /// </summary>
            static InternalListView()
            {
                HDN_FIRST = -300;
                HDN_DIVIDERDBLCLICKA = HDN_FIRST - 5;
                HDN_DIVIDERDBLCLICKW = HDN_FIRST - 25;
                HDN_ITEMCLICK = -5;
                HDN_ENDDRAG = HDN_FIRST - 11;
                HTHSCROLL = 6;
                HTVSCROLL = 7;
                MOUSEEVENTF_LEFTDOWN = 2u;
                s_messageFilter = new InternalListViewMessageFilter();
                Application.AddMessageFilter(s_messageFilter);
            }

            /// <summary>
            /// During an update nothing is drawn, neither the tree content nor the Paint event.
            /// Otherwise TreeTableView.HandlePaint draws the rows first and base.OnPaint then
            /// raises the list view's own Paint event.
            /// </summary>
            protected override void OnPaint(PaintEventArgs e)
            {
                if (!_treeTableView.InUpdate)
                {
                    _treeTableView.HandlePaint(e);
                    base.OnPaint(e);
                }
            }

            /// <summary>
            /// Each branch either lets a TreeTableView hook consume the message, returning before
            /// the ListView sees it, or falls through to base.WndProc. The _disposed check is
            /// repeated after the first switch, because Focus runs focus handlers synchronously.
            /// </summary>
            protected override void WndProc(ref Message m)
            {
                if (_disposed)
                {
                    return;
                }

                switch (m.Msg)
                {
                    case WM_LBUTTONDOWN:
                    case WM_MBUTTONDOWN:
                    case WM_RBUTTONDOWN:
                        if (_treeTableView.ForceFocusOnClick && !Focused)
                        {
                            Focus();
                        }
                        break;
                }

                if (_disposed)
                {
                    return;
                }

                switch (m.Msg)
                {
                    case WM_LBUTTONDOWN:
                        if (_treeTableView.HookLButtonDown(PointToClient(Control.MousePosition)))
                        {
                            return;
                        }
                        break;
                    case WM_NCLBUTTONDOWN:
                        // The cursor's screen position is packed as y in the high word and x in
                        // the low word, the layout WM_NCHITTEST expects, to learn whether the
                        // press landed on a scroll bar.
                        int finalx = Cursor.Position.X;
                        int finaly = Cursor.Position.Y;

                        int hitTest = User32.SendMessage(this.Handle, WM_NCHITTEST, 0, (uint)((finaly << 16) | finalx));

                        if (m.LParam != IntPtr.Zero)
                        {
                            if (hitTest == HTHSCROLL || hitTest == HTVSCROLL)
                            {
                                _scrolling = true;
                            }
                        }
                        break;
                    case WM_RBUTTONDOWN:
                        if (_treeTableView.HookRButtonDown(PointToClient(Control.MousePosition)))
                        {
                            return;
                        }
                        break;
                    case WM_LBUTTONDBLCLK:
                        if (_treeTableView.HookLButtonDblClk(PointToClient(Control.MousePosition)))
                        {
                            return;
                        }
                        break;
                    case WM_KEYDOWN:
                        // Scroll positions are sampled before and after the default processing; if
                        // the key moved either scroll bar, HookMouseWheel queues a Scroll event.
                        // This branch always returns, so the message never reaches base.WndProc a
                        // second time.
                        int nHorzPos0 = TreeTableViewNativeMethods.GetScrollPosition(this, true);
                        int nVertPos0 = TreeTableViewNativeMethods.GetScrollPosition(this, false);
                        // A navigation hook that returns true, such as Left or Right, keeps the
                        // key away from the ListView entirely.
                        if (_treeTableView.HookKeyDown((Keys)m.WParam.ToInt64()))
                        {
                            return;
                        }
                        base.WndProc(ref m);
                        if (IsDisposed)
                        {
                            return;
                        }
                        int nHorzPos1 = TreeTableViewNativeMethods.GetScrollPosition(this, true);
                        int nVertPos1 = TreeTableViewNativeMethods.GetScrollPosition(this, false);

                        if (nHorzPos0 != nHorzPos1 || nVertPos0 != nVertPos1)
                        {
                            _treeTableView.HookMouseWheel();
                        }
                        return;
                    case WM_CHAR:
                        if (_treeTableView.HookChar((char)m.WParam.ToInt64()))
                        {
                            return;
                        }
                        break;
                    case WM_HSCROLL:
                    case WM_VSCROLL:
                        if (_treeTableView.HookScroll())
                        {
                            return;
                        }
                        break;
                    case WM_NOTIFY:
                        // Only notifications coming from this list view's own header are
                        // intercepted; all others go to the ListView.
                        NMHDR nmhdr = (NMHDR)Marshal.PtrToStructure(m.LParam, typeof(NMHDR));
                        if (nmhdr.hwndFrom == _hwndHeaderControl)
                        {
                            // Both the ANSI and the wide-character variants of the divider double
                            // click are handled; the ListView's own sizing is replaced by
                            // AdjustColumnWidth on the model column, including header text.
                            if (nmhdr.code == HDN_DIVIDERDBLCLICKA || nmhdr.code == HDN_DIVIDERDBLCLICKW)
                            {
                                NMHEADER nmheader = (NMHEADER)Marshal.PtrToStructure(m.LParam, typeof(NMHEADER));
                                _treeTableView.HookColumnHeaderDoubleClick(_treeTableView.GetModelColumnIndex(nmheader.iItem));
                                return;
                            }
                            // For the code stored in HDN_ITEMCLICK, a right-button MouseEventArgs
                            // carrying the pointer's screen position is raised as
                            // ColumnRButtonClick and the notification stops here; without
                            // subscribers it falls through to the ListView.
                            if (nmhdr.code == HDN_ITEMCLICK)
                            {
                                if (ColumnRButtonClick != null)
                                {
                                    MouseEventArgs evArgs = new MouseEventArgs(MouseButtons.Right, 1, Control.MousePosition.X, Control.MousePosition.Y, 0);
                                    ColumnRButtonClick(this, evArgs);
                                    return;
                                }
                            }
                            else if (nmhdr.code == HDN_ENDDRAG)
                            {
                                // A result of 1 tells the header not to reorder the columns
                                // itself; HookColumnHeaderEndDrag works out the drop position and
                                // schedules the move for the next tick.
                                NMHEADER nmColumnWidth = (NMHEADER)Marshal.PtrToStructure(m.LParam, typeof(NMHEADER));
                                _treeTableView.HookColumnHeaderEndDrag(nmColumnWidth.iItem);
                                m.Result = new IntPtr(1);
                                return;
                            }
                        }
                        break;
                    case WM_CAPTURECHANGED:
                    {
                        // When capture changes while the pointer is over a scroll bar, a scroll
                        // drag is taken to be starting. Otherwise a tracked drag ends here, and if
                        // the left button is still held with the pointer on a scroll bar, a
                        // synthetic left-button press is sent through mouse_event at the pointer
                        // position.
                        int finalPosx = Cursor.Position.X;
                        int finalPosy = Cursor.Position.Y;

                        int hitTestResult = User32.SendMessage(this.Handle, WM_NCHITTEST, 0, (uint)((finalPosy << 16) | finalPosx));

                        if (m.LParam != IntPtr.Zero)
                        {
                            if (hitTestResult == HTHSCROLL || hitTestResult == HTVSCROLL)
                            {
                                _scrolling = true;
                                break;
                            }
                        }

                        if (_scrolling)
                        {
                            _scrolling = false;

                            if (MouseButtons == MouseButtons.Left)
                            {
                                // Reset previous button-state
                                if (hitTestResult == HTHSCROLL || hitTestResult == HTVSCROLL)
                                {
                                    mouse_event(MOUSEEVENTF_LEFTDOWN, (uint) finalPosx, (uint) finalPosy, 0, UIntPtr.Zero);
                                }
                            }
                        }
                    }
                        break;

                    case WM_PAINT:
                    case WM_PRINT:
                    case WM_PRINTCLIENT:
                        // While updating, paint and print messages go to the default window
                        // procedure only, so WinForms painting and HandlePaint are skipped until
                        // EndUpdate invalidates the view.
                        if (_treeTableView.InUpdate)
                        {
                            DefWndProc(ref m);
                            return;
                        }
                        break;
                }

                base.WndProc(ref m);
            }

            [DllImport("user32.dll")]
            static extern void mouse_event(uint dwFlags, uint dx, uint dy, uint dwData, UIntPtr dwExtraInfo);

            /// <summary>
            /// The selected-item cache is dropped before the handlers run, so they see the new
            /// selection.
            /// </summary>
            protected override void OnSelectedIndexChanged(EventArgs e)
            {
                _selectedItemList.Invalidate();
                base.OnSelectedIndexChanged(e);
            }

            /// <summary>
            /// Virtual mode reports range selections through this separate notification, which must
            /// drop the same cache.
            /// </summary>
            protected override void OnVirtualItemsSelectionRangeChanged(ListViewVirtualItemsSelectionRangeChangedEventArgs e)
            {
                _selectedItemList.Invalidate();
                base.OnVirtualItemsSelectionRangeChanged(e);
            }

            /// <summary>
            /// Case-insensitive prefix search over first-subitem text, from StartIndex to the end
            /// and then wrapping from 0. Example: StartIndex 5 of 10 rows checks rows 5 to 9, then
            /// 0 to 4. With no match, e.Index keeps whatever the base handler set.
            /// </summary>
            protected override void OnSearchForVirtualItem(SearchForVirtualItemEventArgs e)
            {
                base.OnSearchForVirtualItem(e);

                string text = e.Text.ToLower();
                for (int i = e.StartIndex; i < ItemList.Count; ++i)
                {
                    if (ItemList[i].SubItems[0].Text.ToLower().StartsWith(text))
                    {
                        e.Index = i;
                        return;
                    }
                }

                for (int i = 0; i < e.StartIndex; ++i)
                {
                    if (ItemList[i].SubItems[0].Text.ToLower().StartsWith(text))
                    {
                        e.Index = i;
                        return;
                    }
                }
            }

            /// <summary>
            /// After the ListView's own handling, the owner rebuilds its column mapping from the
            /// header order.
            /// </summary>
            protected override void OnColumnReordered(ColumnReorderedEventArgs e)
            {
                base.OnColumnReordered(e);
                _treeTableView.HandleColumnReordered();
            }

            /// <summary>
            /// Each new handle joins the message filter and looks up the header window; the
            /// last-column guard is attached to that header only when LastColumnResizable is false
            /// at this moment.
            /// </summary>
            protected override void OnHandleCreated(EventArgs e)
            {
                base.OnHandleCreated(e);
                s_messageFilter.Add(this);

                _hwndHeaderControl = new IntPtr(User32.SendMessage(Handle, LVM_GETHEADER_MSG, 0, 0));
                if (_hwndHeaderControl != IntPtr.Zero)
                {
                    if (!_treeTableView.LastColumnResizable)
                    {
                        _specialHeaderWrapper = new HeaderWrapperToPreventLastColumnResizable(_hwndHeaderControl, this);
                    }
                }
            }

            /// <summary>
            /// Marks the view disposed first, so WndProc ignores messages arriving during teardown,
            /// and leaves the message filter so no more keys are forwarded to it.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                _disposed = true;

                s_messageFilter.Remove(this);

                _treeTableView = null;

                base.Dispose(disposing);
            }

            protected override void OnHandleDestroyed(EventArgs e)
            {
                // The header subclass releases its handle here, before the header window goes away
                // with the list view.
                if (_specialHeaderWrapper != null)
                {
                    _specialHeaderWrapper.ReleaseHandle();
                    _specialHeaderWrapper = null;
                }
                s_messageFilter.Remove(this);
                base.OnHandleDestroyed(e);
            }

            public Control EditControl
            {
                get
                {
                    return _editControl;
                }
            }

            /// <summary>
            /// Ignored while another edit control is open. The editor becomes a child of the list
            /// view and takes focus; for a Panel its first child is focused, and the first ComboBox
            /// or TextBoxBase child found takes focus and ends the search. Leave and KeyDown are
            /// hooked on the editor and all its descendants, so focus leaving any part of it, or
            /// Return and Escape in any part, reach the tree view.
            /// </summary>
            public void OpenEditControl(Control editControl)
            {
                if (_editControl == null && editControl != null)
                {
                    _editControl = editControl;
                    _editControl.Visible = true;
                    Controls.Add(_editControl);

                    _editControl.Focus();
                    int i = 0;
                    foreach (Control c in _editControl.Controls)
                    {
                        if (_editControl is Panel)
                        {
                            if (i++ == 0)
                            {
                                c.Focus();
                            }
                        }

                        if (c is ComboBox || c is TextBoxBase)
                        {
                            c.Focus();
                            break;
                        }
                    }
                    _editControl.Leave += OnEditControlLeave;
                    _editControl.KeyDown += OnEditControlKeyDown;
                    RegisterChildControlsToEvents(_editControl.Controls, true);
                }
            }

            /// <summary>
            /// Walks the whole descendant tree so nested controls of a composite editor are hooked
            /// or unhooked too.
            /// </summary>
            private void RegisterChildControlsToEvents(Control.ControlCollection controls, bool bRegister)
            {
                foreach (Control control in controls)
                {
                    if (bRegister)
                    {
                        control.Leave += OnEditControlLeave;
                        control.KeyDown += OnEditControlKeyDown;
                    }
                    else
                    {
                        control.Leave -= OnEditControlLeave;
                        control.KeyDown -= OnEditControlKeyDown;
                    }
                    RegisterChildControlsToEvents(control.Controls, bRegister);
                }
            }

            /// <summary>
            /// Focus moves back to the list view before the editor is removed, so the list view
            /// holds focus once the editor is gone. The editor is then unhooked recursively and
            /// disposed, and EditControl returns null from here on.
            /// </summary>
            public void CloseEditControl()
            {
                if (_editControl != null)
                {
                    Focus();
                    Controls.Remove(_editControl);
                    _editControl.Leave -= OnEditControlLeave;
                    _editControl.KeyDown -= OnEditControlKeyDown;
                    RegisterChildControlsToEvents(_editControl.Controls, false);
                    _editControl.Dispose();
                    _editControl = null;
                }
            }

            public event MouseEventHandler ColumnRButtonClick;

            /// <summary>
            /// Accepts the edit only when focus has left the editor and all its children and the
            /// active form is still the form containing the editor. Switching to another form, or
            /// to another application where ActiveForm is null, leaves the editor open.
            /// </summary>
            private void OnEditControlLeave(object sender, EventArgs e)
            {
                Form parentForm = null;
                if (_editControl != null)
                {
                    for (Control p = _editControl.Parent; p != null; p = p.Parent)
                    {
                        if (p is Form)
                        {
                            parentForm = (Form)p;
                            break;
                        }
                    }
                }
                if (_editControl != null && !_editControl.Focused && !_editControl.ContainsFocus &&
                    Form.ActiveForm == parentForm)
                {
                    _treeTableView.HandleEditControlLostFocus();
                }
            }

            /// <summary>
            /// Focus leaving the list view itself while an editor is open also accepts the edit.
            /// </summary>
            protected override void OnLeave(EventArgs e)
            {
                base.OnLeave(e);
                if (_editControl != null)
                {
                    _treeTableView.HandleEditControlLostFocus();
                }
            }

            /// <summary>
            /// Return accepts the edit unless Ctrl is held, so Ctrl+Return reaches the editor
            /// itself; the high bit 0x8000 of GetKeyState means the key is down. Escape cancels.
            /// Handled is set only when the hook acted, keeping the key from the editor.
            /// </summary>
            private void OnEditControlKeyDown(object sender, KeyEventArgs e)
            {
                if (_editControl != null)
                {
                    ushort ctrlState = User32.GetKeyState(VK_CONTROL);
                    switch (e.KeyCode)
                    {
                        case Keys.Return:
                            if ((ctrlState & 0x8000) == 0)
                            {
                                if (_treeTableView.HookReturn())
                                {
                                    e.Handled = true;
                                }
                            }
                            break;
                        case Keys.Escape:
                            if (_treeTableView.HookEscape())
                            {
                                e.Handled = true;
                                return;
                            }
                            break;
                    }
                }
            }

            /// <summary>
            /// UserPaint and double buffering let HandlePaint draw everything into an off-screen
            /// buffer. Whole rows are selected, native label editing is off, and the non-virtual
            /// wrappers are used until SetVirtualMode replaces them.
            /// </summary>
            public InternalListView(TreeTableView treeTableView)
            {
                _treeTableView = treeTableView;
                _itemList = new ListViewItemCollectionWrapper(this);
                _selectedItemList = new SelectedListViewItemCollectionWrapper(this);
                View = View.Details;
                LabelEdit = false;
                FullRowSelect = true;
                AllowDrop = true;
                SmallImageList = new ImageList();

                SetStyle(ControlStyles.AllPaintingInWmPaint, true);
                SetStyle(ControlStyles.DoubleBuffer, true);
                SetStyle(ControlStyles.UserPaint, true);
            }

            /// <summary>
            /// Called through the shared filter for every queued message in the application. Only
            /// messages whose window is the tree view or one of its descendants, which includes the
            /// in-place editor, are considered; a failure while walking the parent chain counts as
            /// unrelated. Return and Escape are consumed when they end an edit, so the key is not
            /// dispatched further; mouse wheel messages only queue a Scroll event and are never
            /// consumed.
            /// </summary>
            public bool PreFilterMessage(ref Message m)
            {
                if (_treeTableView.IsDisposed)
                {
                    return false;
                }

                bool bParent = false;
                try
                {
                    // check if this message is for the Parent of the editbox
                    for (IntPtr hwnd = m.HWnd; hwnd != IntPtr.Zero; hwnd = User32.GetParent(hwnd))
                    {
                        if (hwnd == _treeTableView.Handle)
                        {
                            bParent = true;
                            break;
                        }
                    }
                }
                catch
                {
                    return false;
                }

                if (!bParent)
                {
                    return false;
                }

                // Ctrl+Return is left alone here as in OnEditControlKeyDown, so it reaches the
                // focused control unchanged.
                if (m.Msg == WM_KEYDOWN)
                {
                    Keys keycode = (Keys)m.WParam.ToInt64();
                    ushort ctrlState = User32.GetKeyState(VK_CONTROL);

                    switch (keycode)
                    {
                        case Keys.Return:
                            if ((ctrlState & 0x8000) == 0)
                            {
                                return _treeTableView.HookReturn();
                            }
                            break;
                        case Keys.Escape:
                            return _treeTableView.HookEscape();
                    }
                }
                else if (m.Msg == WM_MOUSEWHEEL)
                {
                    return _treeTableView.HookMouseWheel();
                }
                return false;
            }

            /// <summary>
            /// Hidden behind a compile-time error, so code in this file cannot bypass the
            /// mode-dependent wrappers; ItemList and SelectedItemList work in both virtual and
            /// standard mode.
            /// </summary>
            [Obsolete("Use ItemList instead.", true)]
            public new ListViewItemCollection Items
            {
                get
                {
                    return base.Items;
                }
            }

            [Obsolete("Use SelectedItemList instead.", true)]
            public new SelectedListViewItemCollection SelectedItems
            {
                get
                {
                    return base.SelectedItems;
                }
            }

            public IListViewItemList ItemList
            {
                get { return _itemList; }
            }

            public ISelectedListViewItemList SelectedItemList
            {
                get { return _selectedItemList; }
            }

            /// <summary>
            /// Replaces both wrappers; items held by the previous wrapper are not moved over, so
            /// the list must be refilled afterwards, as the Model setter does through
            /// RebuildFromModel.
            /// </summary>
            public void SetVirtualMode(bool bVirtualMode)
            {
                if (bVirtualMode)
                {
                    _itemList = new VirtualListViewItemList(this);
                    _selectedItemList = new VirtualSelectedListViewItemList(this);
                    VirtualMode = true;
                }
                else
                {
                    _itemList = new ListViewItemCollectionWrapper(this);
                    _selectedItemList = new SelectedListViewItemCollectionWrapper(this);
                    VirtualMode = false;
                }
            }

            /// <summary>
            /// Gets the bounds of the item
            /// </summary>
            /// <param name="item">The item</param>
            /// <returns>Rectangle describing the bounds of the item</returns>
            internal Rectangle GetBounds(ListViewItem item)
            {
                // Virtual mode computes the rectangle from the top visible row's rectangle: top
                // item at index 10 with y 20 and height 18 puts item 13 at y = 20 + 3 * 18 = 74,
                // spanning the control's width. Items not in the list, or no top item, give an
                // empty rectangle, as does an ArgumentException in either mode.
                try
                {
                    if (this.VirtualMode == true)
                    {
                        var index = this.ItemList.IndexOf(item);
                        var indexOfFirstVisibleItem = this.ItemList.IndexOf(this.TopItem);
                        if (index >= 0 && indexOfFirstVisibleItem >= 0)
                        {
                            var firstVisibleItemBounds = this.GetItemRect(indexOfFirstVisibleItem);
                            var yForFirstItem = firstVisibleItemBounds.Top;
                            var itemHeight = firstVisibleItemBounds.Height;
                            return new Rectangle(firstVisibleItemBounds.X, (index - indexOfFirstVisibleItem) * itemHeight + yForFirstItem, this.Width, itemHeight);
                        }
                        return Rectangle.Empty;
                    }
                    else
                    {
                        return item.Bounds;
                    }
                }
                catch (ArgumentException)
                {
                    return Rectangle.Empty;
                }
            }

            /// <summary>
            /// Managed layout of the header notification, read from WM_NOTIFY's lParam to get the
            /// header item index.
            /// </summary>
            private struct NMHEADER
            {
                public NMHDR hdr;
                public int iItem;
                public int iButton;
                public IntPtr pitem;
            }

            /// <summary>
            /// Subclasses the header window so the divider at the right end of the last column
            /// cannot be grabbed.
            /// </summary>
            private class HeaderWrapperToPreventLastColumnResizable : NativeWindow
            {
                private InternalListView _listview;

                public HeaderWrapperToPreventLastColumnResizable(IntPtr headerControl, InternalListView listView)
                {
                    Debug.Assert(listView != null, "listView != null");
                    Debug.Assert(!listView._treeTableView.LastColumnResizable,
                        "!listView._treeTableView.LastColumnResizable");

                    AssignHandle(headerControl);
                    _listview = listView;
                }

                /// <summary>
                /// Within 10 pixels either side of the summed column widths the hit test answers
                /// HTNOWHERE, so neither a resize cursor nor a divider drag starts there, and
                /// WM_SETCURSOR for that hit code is swallowed. Example: widths 100 and 150 block x
                /// from 241 to 259.
                /// </summary>
                protected override void WndProc(ref Message m)
                {
                    if (m.Msg == WM_NCHITTEST && !_listview._treeTableView.LastColumnResizable)
                    {
                        Point pt = _listview.PointToClient(Cursor.Position);

                        int nTotalWidth = 0;
                        for (int i = 0; i < _listview.Columns.Count; ++i)
                        {
                            nTotalWidth += _listview.Columns[i].Width;
                        }
                        if (pt.X > nTotalWidth - 10 && pt.X < nTotalWidth + 10)
                        {
                            m.Result = (IntPtr) (HTNOWHERE);
                            return;
                        }
                    }
                    else if (m.Msg == WM_SETCURSOR && !_listview._treeTableView.LastColumnResizable)
                    {
                        // The low word of WM_SETCURSOR's lParam is the hit-test code computed
                        // above.
                        if (BitHelper.LoWord((uint)(m.LParam.ToInt64() & 0xFFFFFFFF)) == HTNOWHERE)
                        {
                            return;
                        }
                    }

                    base.WndProc(ref m);
                }
            }
        }

        /// <summary>
        /// Standard-mode list: reads and writes go straight to ListView.Items.
        /// </summary>
        private class ListViewItemCollectionWrapper : IListViewItemList
        {
            private ListView _listView;

            internal ListViewItemCollectionWrapper(ListView listView)
            {
                if (listView == null)
                {
                    throw new ArgumentNullException("listView");
                }
                _listView = listView;
            }

            public int Count
            {
                get { return _listView.Items.Count; }
            }

            public ListViewItem this[int nIndex]
            {
                get { return _listView.Items[nIndex]; }
            }

            public void Insert(int nIndex, ListViewItem item)
            {
                _listView.Items.Insert(nIndex, item);
            }

            /// <summary>
            /// Items are inserted one at a time at increasing positions, so they keep their given
            /// order starting at nIndex.
            /// </summary>
            public void InsertRange(int nIndex, IList<ListViewItem> items)
            {
                foreach (ListViewItem item in items)
                {
                    _listView.Items.Insert(nIndex++, item);
                }
            }

            public void RemoveAt(int nIndex)
            {
                _listView.Items.RemoveAt(nIndex);
            }

            /// <summary>
            /// Removing at the same index nLength times removes the consecutive block starting
            /// there, because later items shift down after each removal.
            /// </summary>
            public void RemoveRange(int nIndex, int nLength)
            {
                for (int i = 0; i < nLength; ++i)
                {
                    _listView.Items.RemoveAt(nIndex);
                }
            }

            public void Remove(ListViewItem item)
            {
                _listView.Items.Remove(item);
            }

            public void Clear()
            {
                _listView.Items.Clear();
            }

            /// <summary>
            /// Relies on ListViewItem.Index, which the ListView keeps for items it owns; null gives
            /// -1.
            /// </summary>
            public int IndexOf(ListViewItem item)
            {
                if (item == null)
                {
                    return -1;
                }
                return item.Index;
            }
        }

        /// <summary>
        /// Virtual-mode list: the items live in _items, the ListView only knows their count through
        /// VirtualListSize and requests each displayed item through RetrieveVirtualItem. Every
        /// change updates VirtualListSize and calls Update, which repaints invalidated parts at
        /// once.
        /// </summary>
        private class VirtualListViewItemList : IListViewItemList
        {
            private ListView _listView;
            private LList<ListViewItem> _items = new LList<ListViewItem>();

            internal VirtualListViewItemList(ListView listView)
            {
                if (listView == null)
                {
                    throw new ArgumentNullException("listView");
                }
                _listView = listView;
                _listView.RetrieveVirtualItem += OnRetrieveVirtualItem;
            }

            /// <summary>
            /// Pads the stored item with empty subitems up to the current column count, so every
            /// column has a subitem; requests outside the list leave e.Item unset.
            /// </summary>
            private void OnRetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
            {
                if (e.ItemIndex >= 0 && e.ItemIndex < _items.Count)
                {
                    e.Item = _items[e.ItemIndex];
                    for (int nMissing = _listView.Columns.Count - e.Item.SubItems.Count, i = 0; i < nMissing; ++i)
                    {
                        e.Item.SubItems.Add(string.Empty);
                    }
                }
            }

            public int Count
            {
                get { return _items.Count; }
            }

            public ListViewItem this[int nIndex]
            {
                get { return _items[nIndex]; }
            }

            public void Insert(int nIndex, ListViewItem item)
            {
                _items.Insert(nIndex, item);
                _listView.VirtualListSize = _items.Count;
                _listView.Update();
            }

            public void InsertRange(int nIndex, IList<ListViewItem> items)
            {
                _items.InsertRange(nIndex, items);
                _listView.VirtualListSize = _items.Count;
                _listView.Update();
            }

            public void RemoveAt(int nIndex)
            {
                _items.RemoveAt(nIndex);
                _listView.VirtualListSize = _items.Count;
                _listView.Update();
            }

            /// <summary>
            /// All removals are made before VirtualListSize is updated, so the ListView sees one
            /// size change for the whole range.
            /// </summary>
            public void RemoveRange(int nIndex, int nLength)
            {
                for (int i = 0; i < nLength; ++i)
                {
                    _items.RemoveAt(nIndex);
                }
                _listView.VirtualListSize = _items.Count;
                _listView.Update();
            }

            public void Remove(ListViewItem item)
            {
                _items.Remove(item);
                _listView.VirtualListSize = _items.Count;
                _listView.Update();
            }

            public void Clear()
            {
                _items.Clear();
                _listView.VirtualListSize = 0;
                _listView.Update();
            }

            /// <summary>
            /// Trusts item.Index only when it points back to the same object in _items; otherwise
            /// it falls back to a linear search, which gives -1 when the item is absent.
            /// </summary>
            public int IndexOf(ListViewItem item)
            {
                if (item == null)
                {
                    return -1;
                }
                if (item.Index >= 0 && item.Index < _items.Count && _items[item.Index] == item)
                {
                    return item.Index;
                }
                return _items.IndexOf(item);
            }
        }

        /// <summary>
        /// Standard-mode selection: reads the ListView's live selection, so Invalidate has nothing
        /// to discard, and Contains relies on the item's own Selected flag.
        /// </summary>
        private class SelectedListViewItemCollectionWrapper : ISelectedListViewItemList
        {
            private ListView _listView;

            internal SelectedListViewItemCollectionWrapper(ListView listView)
            {
                if (listView == null)
                {
                    throw new ArgumentNullException("listView");
                }
                _listView = listView;
            }

            public int Count
            {
                get { return _listView.SelectedItems.Count; }
            }

            public ListViewItem this[int nIndex]
            {
                get { return _listView.SelectedItems[nIndex]; }
            }

            public void CopyTo(ListViewItem[] items, int nIndex)
            {
                _listView.SelectedItems.CopyTo(items, nIndex);
            }

            public bool Contains(ListViewItem item)
            {
                return item != null && item.Selected;
            }

            public void Invalidate()
            {
            }
        }

        /// <summary>
        /// Virtual-mode selection snapshot built from SelectedIndices on first use after
        /// Invalidate, kept as an ordered list for indexing and a dictionary for constant-time
        /// Contains; indices beyond the item list are skipped.
        /// </summary>
        private class VirtualSelectedListViewItemList : ISelectedListViewItemList
        {
            private InternalListView _listView;
            private LList<ListViewItem> _selectedItemList;
            private LDictionary<ListViewItem, object> _selectedItemSet;

            internal VirtualSelectedListViewItemList(InternalListView listView)
            {
                if (listView == null)
                {
                    throw new ArgumentNullException("listView");
                }
                _listView = listView;
            }

            public void Invalidate()
            {
                _selectedItemList = null;
                _selectedItemSet = null;
            }

            /// <summary>
            /// Rebuilds only when Invalidate has cleared both fields, so repeated reads between
            /// selection changes reuse one snapshot.
            /// </summary>
            private void Refresh()
            {
                if (_selectedItemList != null && _selectedItemSet != null)
                {
                    return;
                }

                _selectedItemList = new LList<ListViewItem>();
                _selectedItemSet = new LDictionary<ListViewItem, object>();
                foreach (int nIndex in _listView.SelectedIndices)
                {
                    if (nIndex >= 0 && nIndex < _listView.ItemList.Count)
                    {
                        ListViewItem item = _listView.ItemList[nIndex];
                        _selectedItemList.Add(item);
                        _selectedItemSet[item] = null;
                    }
                }
            }

            public int Count
            {
                get
                {
                    Refresh();
                    return _selectedItemList.Count;
                }
            }

            public ListViewItem this[int nIndex]
            {
                get
                {
                    Refresh();
                    return _selectedItemList[nIndex];
                }
            }

            public void CopyTo(ListViewItem[] items, int nIndex)
            {
                Refresh();
                _selectedItemList.CopyTo(items, nIndex);
            }

            public bool Contains(ListViewItem item)
            {
                Refresh();
                return _selectedItemSet.ContainsKey(item);
            }
        }

        /// <summary>
        /// Offers each message to the registered views from the most recently added backwards and
        /// stops at the first one that consumes it.
        /// </summary>
        private class InternalListViewMessageFilter : IMessageFilter
        {
            private LList<InternalListView> _views = new LList<InternalListView>();

            internal void Add(InternalListView view)
            {
                _views.Add(view);
            }

            internal void Remove(InternalListView view)
            {
                _views.Remove(view);
            }

            public bool PreFilterMessage(ref Message m)
            {
                int nIndex = _views.Count - 1;
                bool bHandled = false;
                while (!bHandled && nIndex >= 0)
                {
                    bHandled = _views[nIndex].PreFilterMessage(ref m);
                    if (!bHandled)
                    {
                        --nIndex;
                    }
                }
                return bHandled;
            }
        }

        /// <summary>
        /// Per model column: renderer, editor, the editable flag (true by default), and the cached
        /// left offset and width used by GetColumnBounds, where -1 means not yet computed.
        /// </summary>
        private class ColumnAttributes
        {
            private ITreeTableViewRenderer _renderer;
            private ITreeTableViewEditor _editor;
            private bool _bEditable = true;
            private int _nCachedX = -1;
            private int _nCachedWidth = -1;

            public ITreeTableViewRenderer Renderer
            {
                get { return _renderer; }
                set { _renderer = value; }
            }

            public ITreeTableViewEditor Editor
            {
                get { return _editor; }
                set { _editor = value; }
            }

            public bool Editable
            {
                get { return _bEditable; }
                set { _bEditable = value; }
            }

            public int CachedX
            {
                get { return _nCachedX; }
                set { _nCachedX = value; }
            }

            public int CachedWidth
            {
                get { return _nCachedWidth; }
                set { _nCachedWidth = value; }
            }
        }

        /// <summary>
        /// Holds two inverse arrays, _viewIndices[model] = view and _modelIndices[view] = model,
        /// both identity at construction; without a model every index maps to itself.
        /// </summary>
        private class ColumnIndexMapper
        {
            private ITreeTableModel _model;
            private int[] _viewIndices;
            private int[] _modelIndices;

            public ColumnIndexMapper(ITreeTableModel model)
            {
                _model = model;
                int nColumnCount = _model != null ? _model.ColumnCount : 0;
                _viewIndices = new int[nColumnCount];
                _modelIndices = new int[nColumnCount];
                for (int i = 0; i < nColumnCount; ++i)
                {
                    _viewIndices[i] = i;
                    _modelIndices[i] = i;
                }
            }

            public int GetViewIndex(int modelColumnIndex)
            {
                if (_model == null)
                {
                    return modelColumnIndex;
                }
                return _viewIndices[modelColumnIndex];
            }

            public int GetModelIndex(int viewColumnIndex)
            {
                if (_model == null)
                {
                    return viewColumnIndex;
                }
                return _modelIndices[viewColumnIndex];
            }

            /// <summary>
            /// Writes one pair only, so another entry can briefly point at the same position;
            /// SetViewColumnIndices and DelayedMoveColumnHandler rewrite every column, which
            /// restores the inverse relation.
            /// </summary>
            public void SetViewIndex(int modelColumnIndex, int viewColumnIndex)
            {
                _viewIndices[modelColumnIndex] = viewColumnIndex;
                _modelIndices[viewColumnIndex] = modelColumnIndex;
            }
        }

        /// <summary>
        /// Layout of the native header item structure; only mask and fmt are filled, and a mask of
        /// HDI_FORMAT limits HDM_SETITEM to the format flags.
        /// </summary>
        private struct HDITEM
        {
            public int mask;
            public int cxy;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string pszText;
            public IntPtr hbm;
            public int cchTextMax;
            public int fmt;
            public int lParam;
            public int iImage;
            public int iOrder;
        }

        /// <summary>
        /// Common view of the standard and virtual item lists, so TreeTableView code is the same in
        /// both modes.
        /// </summary>
        private interface IListViewItemList
        {
            int Count { get; }
            ListViewItem this[int nIndex] { get; }
            void Insert(int nIndex, ListViewItem item);
            void InsertRange(int nIndex, IList<ListViewItem> items);
            void RemoveAt(int nIndex);
            void RemoveRange(int nIndex, int nLength);
            void Remove(ListViewItem item);
            void Clear();
            int IndexOf(ListViewItem item);
        }

        /// <summary>
        /// Common view of the selected items in both modes; Invalidate is called whenever the list
        /// view reports a selection change.
        /// </summary>
        private interface ISelectedListViewItemList
        {
            int Count { get; }
            ListViewItem this[int nIndex] { get; }
            void CopyTo(ListViewItem[] items, int nIndex);
            bool Contains(ListViewItem item);
            void Invalidate();
        }

        /// <summary>
        /// Grown by GetColumnAttributes as columns are touched; indexed by model column.
        /// </summary>
        private ColumnAttributes[] _columnAttributes =  new ColumnAttributes[0];
        /// <summary>
        /// Built without a model, so it maps every index to itself until RebuildFromModel replaces
        /// it.
        /// </summary>
        private ColumnIndexMapper _columnIndexMapper = new ColumnIndexMapper(null);
        /// <summary>
        /// Two-way link between view and model nodes; entries are added when a view node is created
        /// from the model and removed in NodeRemoved or when the root collection is cleared.
        /// </summary>
        private LDictionary<ITreeTableViewNode, ITreeTableNode> _nodeToModel = new LDictionary<ITreeTableViewNode, ITreeTableNode>();
        private LDictionary<ITreeTableNode, TreeTableViewNode> _modelToNode = new LDictionary<ITreeTableNode, TreeTableViewNode>();
        private TreeTableViewNodeCollection _nodes;
        /// <summary>
        /// Model column of the focused cell, -1 when none; always changed together with
        /// _focusedNode.
        /// </summary>
        private int _nFocusedModelColumnIndex = -1;
        private TreeTableViewNode _focusedNode;
        private TreeTableViewNode _previouslyFocusedNode;
        private long _nDelayBeginEdit = -1; // -1 = no delayed edit active
        /// <summary>
        /// Area around the click that armed the delayed edit; OnTick opens the editor only while
        /// the pointer is inside it.
        /// </summary>
        private Rectangle _rectDelayBeginEdit = Rectangle.Empty;
        /// <summary>
        /// The single selected node remembered when a collapsed node is expanded in single-select
        /// mode; a later click at another level clears the selection.
        /// </summary>
        private TreeTableViewNode _selectedDuringExpand;
        private int _nIndent = 20;
        private bool _bAutoRestoreSelection;
        private bool _bGridLines;
        private bool _bImmediateEdit;
        private bool _bKeepColumnWidthsAdjusted;
        private bool _bDoNotShrinkAutomatically;
        private bool _bReadOnly;
        private bool _bShowLines = true;
        private bool _bShowPlusMinus = true;
        private bool _bShowRootLines = true;
        /// <summary>
        /// Cache behind SelectedNodes; null means it must be rebuilt on next access.
        /// </summary>
        private SelectedTreeTableViewNodeCollection _selNodes;
        private ITreeTableModel _model;
        /// <summary>
        /// Keys are Point(level, flat row); the values say whether a row at that level appears
        /// above, or below, before a shallower row interrupts the branch. Both caches are cleared
        /// after every expand and collapse and when the list is cleared.
        /// </summary>
        private LDictionary<Point, bool> _hasLevelBeforeNodeCache = new LDictionary<Point, bool>();
        private LDictionary<Point, bool> _hasLevelAfterNodeCache = new LDictionary<Point, bool>();
        /// <summary>
        /// Filled by StoreSelectedNodes and StoreExpandedNodes; OnModelStructureChanged swaps them
        /// out temporarily.
        /// </summary>
        private LHashSet<ITreeTableNode> _hsStoredSelectedNodes = new LHashSet<ITreeTableNode>();
        private LHashSet<ITreeTableNode> _hsStoredExpandedNodes = new LHashSet<ITreeTableNode>();
        private bool _bNoSearchStrings;
        private bool _bOpenEditOnDblClk;
        private bool _toggleOnDblClk;
        /// <summary>
        /// Otherwise holds the tick time of the last auto-scroll step made during a drag.
        /// </summary>
        private long _nDelayAutoScroll = -1; // -1 = no scroll active
        /// <summary>
        /// Cell area of the tool tip on screen; empty when no tip is shown.
        /// </summary>
        private Rectangle _toolTipRectangle = Rectangle.Empty;
        private Brush _backgroundBrush;
        /// <summary>
        /// Re-entrancy guard for EndEdit; DelayedEndEditErrorHandler resets it before cancelling.
        /// </summary>
        private bool _bInEndEdit;
        private bool _bInAdjustColumnWidths;
        private int _nUpdateCount;
        /// <summary>
        /// Last pointer position seen by HandleMouseMove, and the one OnTick compared it with;
        /// equal values mean the pointer is at rest.
        /// </summary>
        private Point _currentMousePosition = Point.Empty;
        private Point _currentHoverPosition = Point.Empty;
        /// <summary>
        /// Set when an event was requested outside a selection bracket; OnTick raises and clears
        /// them.
        /// </summary>
        private bool _bQueueSelectionChanged;
        private bool _bQueueFocusedColumnChanged;
        private bool _bQueueScroll;
        /// <summary>
        /// Depth of open selection brackets; InSelect is true while it is above zero.
        /// </summary>
        private int _iBeginSelect;
        private bool _bSelectionChanged;
        private bool _bFocusedColumnChanged;
        private int _iStoredTopNodeIndex;
        private bool _lastColumnResizable = true;
        private bool _bForceFocusOnClick;
        private bool _bOnlyWhenFocused;

        /// <summary>
        /// One Windows Forms timer for all instances, ticking on the UI thread; each view attaches
        /// OnTick only while its handle exists.
        /// </summary>
        private static Timer s_timer = new Timer();
        private static Image s_plusImage;
        private static Image s_minusImage;
        private static Pen s_plusMinusLinePen;
        private static Pen s_gridLinePen;
        private static Color s_gridLineColor;
        private static Pen s_focusPen;
        private static Brush s_activeSelectionBrush;
        private static Brush s_inactiveSelectionBrush;

        /// <summary>
        /// Loads the plus and minus bitmaps once from embedded resources and starts the shared
        /// timer at a 50 ms interval.
        /// </summary>
        static TreeTableView()
        {
            s_plusImage = ResourceHelper.LoadBitmap(typeof(TreeTableView), "_3S.ElreVia.PropertyView.Plus.bmp", Point.Empty);
            s_minusImage = ResourceHelper.LoadBitmap(typeof(TreeTableView), "_3S.ElreVia.PropertyView.Minus.bmp", Point.Empty);
            s_timer.Interval = 50;
            s_timer.Enabled = true;
        }

        /// <summary>
        /// Runs every 50 ms for each live view and, in this order, raises a queued
        /// SelectionChanged, FocusedColumnChanged and Scroll, runs one deferred edit error and one
        /// deferred column move, opens a delayed slow-click edit when due, and times the pointer's
        /// rest for hover tool tips.
        /// </summary>
        private void OnTick(object sender, EventArgs e)
        {
            if(_bHandleDestroyed)
            {
                return;
            }

            if (_bQueueSelectionChanged)
            {
                _bQueueSelectionChanged = false;
                if (SelectionChanged != null)
                {
                    SelectionChanged(this, EventArgs.Empty);
                }

                // If the node that lost focus when the selection emptied is no longer displayed
                // while the current focus is, a Scroll event is queued as well and the old node is
                // forgotten.
                if (_previouslyFocusedNode?.Displayed == false)
                {
                    if (_focusedNode?.Displayed ?? false)
                    {
                        _bQueueScroll = true;

                        _previouslyFocusedNode = null;
                    }
                }
            }

            if (_bQueueFocusedColumnChanged)
            {
                _bQueueFocusedColumnChanged = false;
                if (FocusedColumnChanged != null)
                {
                    FocusedColumnChanged(this, EventArgs.Empty);
                }
            }
            if (_bQueueScroll)
            {
                _bQueueScroll = false;
                if (Scroll != null)
                {
                    Scroll(this, EventArgs.Empty);
                }
            }
            if (_delayedEndEditorErrorHandler != null)
            {
                // The field is cleared before Handle runs, so a handler that schedules a new one
                // keeps it for the next tick instead of having it erased.
                DelayedEndEditErrorHandler handler = _delayedEndEditorErrorHandler;
                _delayedEndEditorErrorHandler = null;
                handler.Handle();
            }

            if (_delayedMoveColumnHandler != null)
            {
                DelayedMoveColumnHandler handler = _delayedMoveColumnHandler;
                _delayedMoveColumnHandler = null;
                handler.Handle();
            }

            Point positionTemp = _listView.PointToClient(Control.MousePosition);
            // A delayed edit armed by a click on the already focused cell fires only after the
            // system double-click time has passed with the pointer inside its rectangle; a double
            // click clears it first. DateTime ticks are 100 ns, 10000 per millisecond, so a 500 ms
            // double-click time means 5,000,000 ticks.
            if (_nDelayBeginEdit >= 0 && _rectDelayBeginEdit.Contains(positionTemp))
            {
                if (DateTime.Now.Ticks - _nDelayBeginEdit > 10000 * SystemInformation.DoubleClickTime)
                {
                    if (_focusedNode != null && _nFocusedModelColumnIndex >= 0)
                    {
                        _nDelayBeginEdit = -1;
                        _rectDelayBeginEdit = Rectangle.Empty;

                        // If the focused node is no longer part of a view, the cell under the
                        // pointer becomes the focus before editing.
                        if (_focusedNode.View == null)
                        {
                            int nModelColumnIndex;
                            TreeTableViewNode nodeAt = GetNodeAt(positionTemp.X, positionTemp.Y, out nModelColumnIndex);
                            if (nodeAt != null && nModelColumnIndex != -1)
                            {
                                _focusedNode = nodeAt;
                                _nFocusedModelColumnIndex = nModelColumnIndex;
                            }
                        }

                        // _bInvokedByMouse keeps ScrollIntoView from scrolling vertically while
                        // the editor opens.
                        _bInvokedByMouse = true;
                        BeginEdit(_focusedNode, _nFocusedModelColumnIndex);
                        _bInvokedByMouse = false;
                    }
                }
            }

            // The pointer counts as resting when its recorded position still equals the one seen
            // at the previous tick. After 250 ms at rest a tool tip is tried once; a listener veto
            // restarts the wait, and any movement resets the clock and allows a new attempt.
            if (_currentHoverPosition == _currentMousePosition)
            {
                if (!_bHovered && _bWindowInFront)
                {
                    if (DateTime.Now.Ticks - _hoverStartTicks >= 250 * TimeSpan.TicksPerMillisecond)
                    {
                        if (InvokeShallOpenToolTip())
                        {
                            HandleMouseHover();
                            _bHovered = true;
                        }
                        else
                        {
                            _hoverStartTicks = DateTime.Now.Ticks;
                        }
                    }
                }
            }
            else
            {
                _currentHoverPosition = _currentMousePosition;
                _hoverStartTicks = DateTime.Now.Ticks;
                _bHovered = false;
            }
        }

        /// <summary>
        /// Static, so it reports true while any TreeTableView is fetching tool-tip text from its
        /// model, which lets model code tell such calls apart.
        /// </summary>
        public static bool GetToolTipText { get { return _bWhileGetToolTipText; } }

        private static bool _bWhileGetToolTipText=false;

        /// <summary>
        /// Shows a tool tip for the cell under the pointer: the model's own tip text, for an
        /// ITreeTableNode2, if non-empty; otherwise the cell's string representation, but only when
        /// it does not fit the label area or the visible width, or when an ITreeTableViewRenderer2
        /// asks for it. Tips appear 24 pixels below the pointer and the cell's editable area is
        /// remembered for hiding. Exceptions are swallowed, and whenever no tip was shown the
        /// current tip is hidden.
        /// </summary>
        private void HandleMouseHover()
        {
            bool bToolTipShown = false;

            try
            {
                using (Graphics graphics = CreateGraphics())
                {
                    var position = PointToClient(Control.MousePosition);

                    // Avoid dismissal of tool tip by seeing that the mouse stays in the cell area for which the
                    // tool tip will be shown.
                    if (!_toolTipRectangle.IsEmpty && _toolTipRectangle.Contains(position))
                    {
                        return;
                    }

                    int nModelColumnIndex;
                    TreeTableViewNode node = GetNodeAt(position.X, position.Y, out nModelColumnIndex);
                    if (node == null || nModelColumnIndex < 0)
                    {
                        return;
                    }

                    ColumnAttributes columnAttrs = GetColumnAttributes(nModelColumnIndex);
                    if (columnAttrs == null || columnAttrs.Renderer == null)
                    {
                        return;
                    }

                    ITreeTableNode2 modelNode = this.GetModelNode(node) as ITreeTableNode2;
                    string strTip;
                    _bWhileGetToolTipText = true;
                    strTip = modelNode == null ? null : modelNode.GetToolTipText(nModelColumnIndex);
                    _bWhileGetToolTipText = false;
                    if (!string.IsNullOrEmpty(strTip))
                    {
                        bToolTipShown = true;
                        _toolTipRectangle = GetBounds(node, nModelColumnIndex, CellBoundsPortion.Editable);
                        _toolTip.Show(strTip, _listView, position.X, position.Y + 24);
                    }
                    else
                    {
                        bool bForceShowing = false;
                        if (columnAttrs.Renderer is ITreeTableViewRenderer2)
                        {
                            bForceShowing = ((ITreeTableViewRenderer2)columnAttrs.Renderer).NeedsTooltip(node, nModelColumnIndex);
                        }
                        int nPreferredWidth = columnAttrs.Renderer.GetPreferredWidth(node, nModelColumnIndex, graphics);
                        Rectangle bounds = GetBounds(node, nModelColumnIndex, CellBoundsPortion.CellLabel);

                        // If the tool tip is not required since the node's text fits in the cell area no tool tip will be shown.
                        if (!bForceShowing && nPreferredWidth <= bounds.Width && (bounds.Left + nPreferredWidth) <= (Width - SystemInformation.VerticalScrollBarWidth))
                        {
                            return;
                        }

                        string strText = columnAttrs.Renderer.GetStringRepresentation(node, nModelColumnIndex);
                        // Long texts are cut to 1000 characters plus an ellipsis.
                        if (strText.Length > 1000)
                        {
                            strText = strText.Substring(0, 1000) + "...";
                        }

                        bToolTipShown = true;
                        _toolTipRectangle = GetBounds(node, nModelColumnIndex, CellBoundsPortion.Editable);
                        _toolTip.Show(strText, _listView, position.X, position.Y + 24);
                    }
                }
            }
            catch
            {
            }
            finally
            {
                if (!bToolTipShown)
                {
                    _toolTip.Hide(_listView);
                    _toolTipRectangle = Rectangle.Empty;
                }
            }
        }

        /// <summary>
        /// Sets the header's native sort arrow by replacing the item's format flags: alignment from
        /// the column's TextAlign, text on, the bitmap on the right for left and centre alignment,
        /// plus the up arrow for Ascending or the down arrow for Descending; SortOrder.None leaves
        /// no arrow. The message goes to the header item at the column's view index.
        /// </summary>
        public void SetColumnHeaderSortOrderIcon(int nModelColumnIndex, SortOrder sortOrder)
        {
            if (nModelColumnIndex < 0 || nModelColumnIndex >= _listView.Columns.Count)
            {
                throw new ArgumentOutOfRangeException("nColumnIndex");
            }

            HDITEM hdItem = new HDITEM();
            hdItem.mask = HDI_FORMAT;

            switch (_listView.Columns[GetViewColumnIndex(nModelColumnIndex)].TextAlign)
            {
                case HorizontalAlignment.Center:
                    hdItem.fmt = HDF_CENTER | HDF_STRING | HDF_BITMAP_ON_RIGHT;
                    break;
                case HorizontalAlignment.Right:
                    hdItem.fmt = HDF_RIGHT | HDF_STRING;
                    break;
                default:
                    hdItem.fmt = HDF_LEFT | HDF_STRING | HDF_BITMAP_ON_RIGHT;
                    break;
            }

            switch (sortOrder)
            {
                case SortOrder.Ascending:
                    hdItem.fmt |= HDF_SORTUP;
                    break;
                case SortOrder.Descending:
                    hdItem.fmt |= HDF_SORTDOWN;
                    break;
            }

            IntPtr hwndHeader = SendMessage(_listView.Handle, LVM_GETHEADER, IntPtr.Zero, IntPtr.Zero);
            SendMessage(hwndHeader, HDM_SETITEM, GetViewColumnIndex(nModelColumnIndex), ref hdItem);
        }

        /// <summary>
        /// Adds an object to the static set used by InvokeListeningMethod and
        /// InvokeShallOpenToolTip; objects not implementing an interface with
        /// ITreeTableViewEventListener's full name are kept but never called.
        /// </summary>
        public static void RegisterEventListener(Object frame)
        {
            if (s_eventListeners != null)
            {
                s_eventListeners.Add(frame);
            }
        }

        /// <summary>
        /// Searches every other loaded assembly for a type with this class's full name and copies
        /// the contents of its private static s_eventListeners into this one, so listeners
        /// registered with a TreeTableView loaded from another assembly also see this view. It runs
        /// at each construction until a pass completes without an exception; registrations made on
        /// those other copies afterwards are not picked up.
        /// </summary>
        private void CollectEventListeners()
        {
            try
            {
                Type t1 = typeof(TreeTableView);
                String n = t1.FullName.ToString();

                foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (!t1.Assembly.Equals(asm))
                    {
                        Type t2 = asm.GetType(n);
                        if (t2 != null)
                        {
                            FieldInfo field = t2.GetField("s_eventListeners", BindingFlags.Static | BindingFlags.NonPublic);
                            if (field != null)
                            {
                                // The Type object is passed as the target, which reflection
                                // ignores for a static field.
                                IEnumerable<Object> listenerlist = field.GetValue(t2) as IEnumerable<Object>;
                                if (listenerlist != null)
                                {
                                    foreach (Object o in listenerlist)
                                    {
                                        s_eventListeners.Add(o);
                                    }
                                }
                            }
                        }
                    }
                }
                s_discovered = true;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Calls the interface method named after the enum value on every listener, passing this
        /// view. Listeners are matched by interface full name and invoked through reflection, and
        /// an exception from one listener is swallowed without affecting the others.
        /// </summary>
        private void InvokeListeningMethod(InvokeListeningMethods listeningMethod)
        {
            if (s_eventListeners != null)
            {
                foreach (Object o in s_eventListeners)
                {
                    try
                    {
                        // The interface is looked up by name, as it may come from another assembly load
                        Type type = o.GetType().GetInterfaces().FirstOrDefault(itf => itf.FullName == typeof(ITreeTableViewEventListener).FullName);
                        if (type != null)
                        {
                            MethodInfo method = type.GetMethod(listeningMethod.ToString());
                            if (method != null)
                            {
                                method.Invoke(o, new Object[] { this });
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Any listener returning false vetoes the tool tip; exceptions count as no veto, and with
        /// no listeners the answer is true.
        /// </summary>
        private bool InvokeShallOpenToolTip()
        {
            if (s_eventListeners != null)
            {
                foreach (Object o in s_eventListeners)
                {
                    try
                    {
                        // The interface is looked up by name, as it may come from another assembly load
                        Type type = o.GetType().GetInterfaces().FirstOrDefault(itf => itf.FullName == typeof(ITreeTableViewEventListener).FullName);
                        if (type != null)
                        {
                            MethodInfo method = type.GetMethod("ShallOpenToolTip");
                            if (method != null)
                            {
                                if (!((bool)method.Invoke(o, new Object[] { })))
                                {
                                    return false;
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// The UI Automation provider is created on first request and kept for the control's
        /// lifetime.
        /// </summary>
        private IRawElementProviderSimple Provider
        {
            get
            {
                if (_uiaProvider == null)
                {
                    _uiaProvider = new TreeTableViewUiaProvider(this);
                }
                return _uiaProvider;
            }
        }

        /// <summary>
        /// Answers UI Automation's WM_GETOBJECT request for the root object with this view's
        /// provider; all other messages, including other WM_GETOBJECT requests, go to the base.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_GETOBJECT && m.LParam == new IntPtr(UIA_ROOT_OBJECT_ID))
            {
                m.Result = AutomationInteropProvider.ReturnRawElementProvider(Handle, m.WParam, m.LParam, Provider);
                return;
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// Makes the node the only selection and raises the control's DoubleClick event as if the
        /// user had double-clicked it.
        /// </summary>
        public void InvokeNode(TreeTableViewNode node, int nModelColumnIndex)
        {
            DeselectAll();
            SetSelected(node, true);
            HandleDoubleClick(null, EventArgs.Empty);
        }

        /// <summary>
        /// Forwards the list view's drag start as NodeDrag with the dragged item's node; items
        /// without a node raise nothing.
        /// </summary>
        private void HandleItemDrag(object sender, ItemDragEventArgs e)
        {
            TreeTableViewNode viewNode = e.Item != null ? Item2Node(e.Item as ListViewItem) : null;
            if (viewNode != null)
            {
                TreeTableViewDragEventArgs dragArgs = new TreeTableViewDragEventArgs(viewNode, e.Button);
                OnNodeDrag(dragArgs);
            }
        }

        private void HandleKeyDown(object sender, KeyEventArgs e)
        {
            OnKeyDown(e);
        }

        private void HandleKeyPress(object sender, KeyPressEventArgs e)
        {
            OnKeyPress(e);
        }

        private void HandleKeyUp(object sender, KeyEventArgs e)
        {
            OnKeyUp(e);
        }

        private void HandleLeave(object sender, EventArgs e)
        {
            OnLeave(e);
        }

        /// <summary>
        /// Losing focus also hides a visible tool tip and forgets its area.
        /// </summary>
        private void HandleLostFocus(object sender, EventArgs e)
        {
            OnLostFocus(e);
            if (!_toolTipRectangle.IsEmpty)
            {
                if (_toolTip != null)
                {
                    _toolTip.Hide(_listView);
                }
                _toolTipRectangle = Rectangle.Empty;
            }
        }

        private void HandleMouseDown(object sender, MouseEventArgs e)
        {
            OnMouseDown(e);
        }

        private void HandleMouseEnter(object sender, EventArgs e)
        {
            OnMouseEnter(e);
        }

        private void HandleMouseHover(object sender, EventArgs e)
        {
            OnMouseHover(e);
        }

        /// <summary>
        /// MouseLeave also fires when the pointer moves onto a child window such as the editor, so
        /// the hover state is reset only when the pointer is outside the screen rectangle computed
        /// from Bounds.
        /// </summary>
        private void HandleMouseLeave(object sender, EventArgs e)
        {
            OnMouseLeave(e);
            var screenRect = RectangleToScreen(Bounds);
            if (!screenRect.Contains(Control.MousePosition))
            {
                _toolTip.Hide(_listView);
                _toolTipRectangle = Rectangle.Empty;
                _currentMousePosition = Point.Empty;
                _bWindowInFront = false;
            }
        }

        /// <summary>
        /// Hides the tool tip once the pointer leaves its cell area, and records the position and
        /// the in-front flag that OnTick's hover timing reads.
        /// </summary>
        private void HandleMouseMove(object sender, MouseEventArgs e)
        {
            OnMouseMove(e);

            // Cleaning up the current toolTip if mouse is outside of it
            if (!_toolTipRectangle.IsEmpty && !_toolTipRectangle.Contains(e.X, e.Y))
            {
                _toolTip.Hide(_listView);
                _toolTipRectangle = Rectangle.Empty;
            }
            _currentMousePosition = new Point(e.X, e.Y);
            _bWindowInFront = true;
        }

        private void HandleMouseUp(object sender, MouseEventArgs e)
        {
            OnMouseUp(e);
        }

        private void HandleMouseWheel(object sender, MouseEventArgs e)
        {
            OnMouseWheel(e);
        }

        /// <summary>
        /// Each drag query also repaints the list view at once.
        /// </summary>
        private void HandleQueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            OnQueryContinueDrag(e);
            _listView.Refresh();
        }

        /// <summary>
        /// Keeps the cell focus in step with the list view's selection while no editor is open.
        /// With no usable focused node, the first selected row takes focus and gets the list view's
        /// focus mark; when the selection becomes empty, the focused node is remembered as
        /// previously focused and focus is cleared. SelectionChanged is scheduled whether or not an
        /// editor is open.
        /// </summary>
        private void HandleSelectedIndexChanged(object sender, EventArgs e)
        {
            if (_listView.EditControl == null)
            {
                if (_focusedNode == null || _focusedNode.Item == null)
                {
                    if (Columns2.Count > 0)
                    {
                        if (_listView.SelectedItemList.Count > 0)
                        {
                            _focusedNode = Item2Node(_listView.SelectedItemList[0]);
                            _listView.SelectedItemList[0].Focused = true;
                            if (_nFocusedModelColumnIndex < 0)
                            {
                                // 0 is used as a model column index here, not converted from the
                                // first view column.
                                _nFocusedModelColumnIndex = 0;
                            }
                        }
                    }
                }

                if (_focusedNode != null && _listView.SelectedItemList.Count == 0)
                {
                    _previouslyFocusedNode = _focusedNode;
                    _focusedNode = null;
                }

                Repaint();
            }

            OnSelectionChanged(e);
        }

        private void HandleEditControlLostFocus()
        {
            EndEdit(false);
        }

        /// <summary>
        /// Claims each inserted top-level node for the root collection, rejecting nodes that
        /// already belong to a collection, then updates the flat list: consecutive indices such as
        /// 3, 4, 5 are inserted as one block through NodesInserted, other patterns such as 3, 5
        /// node by node. Nodes before a rejected one already have their Owner set when the
        /// exception is thrown.
        /// </summary>
        private void OnNodesInserted(object sender, TreeTableViewNodeCollectionEventArgs e)
        {
            bool bContinous = true;
            for (int i = 0; i < e.Nodes.Length; ++i)
            {
                TreeTableViewNode node = e.Nodes[i];
                int nIndex = e.Indices[i];

                if (node.Owner != null)
                {
                    throw new InvalidOperationException("The node is already associated with another " +
                        "collection.");
                }
                node.Owner = Nodes;

                if (i > 0 && nIndex != e.Indices[i - 1] + 1)
                {
                    bContinous = false;
                }
            }

            if (bContinous && e.Indices.Length > 0)
            {
                NodesInserted(e.Indices[0], e.Nodes);
            }
            else
            {
                for (int i = 0; i < e.Nodes.Length; ++i)
                {
                    TreeTableViewNode node = e.Nodes[i];
                    int nIndex = e.Indices[i];

                    NodeInserted(nIndex, node);
                }
            }
        }

        /// <summary>
        /// Rows and mappings are removed before Owner is released, so NodeRemoved still sees the
        /// node attached.
        /// </summary>
        private void OnNodesRemoved(object sender, TreeTableViewNodeCollectionEventArgs e)
        {
            foreach (TreeTableViewNode node in e.Nodes)
            {
                NodeRemoved(node);
                node.Owner = null;
            }
        }

        /// <summary>
        /// The new node is claimed before the old one is taken out of the flat list, and the old
        /// node's Owner is released last, after its rows are gone.
        /// </summary>
        private void OnNodesReplaced(object sender, TreeTableViewNodeCollectionEventArgs e)
        {
            for (int i = 0; i < e.Nodes.Length; ++i)
            {
                TreeTableViewNode node = e.Nodes[i];
                TreeTableViewNode oldNode = e.OldNodes[i];
                int nIndex = e.Indices[i];

                if (node.Owner != null)
                {
                    throw new InvalidOperationException("The node is already associated with another " +
                        "collection.");
                }
                node.Owner = Nodes;

                NodeReplaced(nIndex, oldNode, node);
                oldNode.Owner = null;
            }
        }

        /// <summary>
        /// Model events may arrive on another thread; Invoke runs the same work on the UI thread
        /// and blocks the caller until it finishes.
        /// </summary>
        private void OnModelColumnsChanged(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => RebuildFromModel()));
                return;
            }

            RebuildFromModel();
        }

        private void OnModelInserted(object sender, TreeTableModelEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => InsertModelNode(e.Parent, e.ChildIndex, e.Child)));
                return;
            }

            InsertModelNode(e.Parent, e.ChildIndex, e.Child);
        }

        private void OnModelRemoved(object sender, TreeTableModelEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => RemoveModelNode(e.Parent, e.ChildIndex, e.Child)));
                return;
            }

            RemoveModelNode(e.Parent, e.ChildIndex, e.Child);
        }

        /// <summary>
        /// Rebuilds the part of the view under e.Parent after the model's structure changed, inside
        /// one update bracket, optionally preserving expansion and selection across the rebuild.
        /// </summary>
        private void OnModelStructureChanged(object sender, TreeTableModelEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => OnModelStructureChanged(sender, e)));
                return;
            }

            // The stored sets are swapped out for the duration, so data a caller recorded with
            // StoreSelectedNodes or StoreExpandedNodes survives this rebuild; the finally block
            // puts them back.
            LHashSet<ITreeTableNode> hsStored = _hsStoredSelectedNodes;
            LHashSet<ITreeTableNode> hsStoredE = _hsStoredExpandedNodes;
            try
            {
                _hsStoredExpandedNodes = new LHashSet<ITreeTableNode>();
                _hsStoredSelectedNodes = new LHashSet<ITreeTableNode>();
                this.BeginUpdate();
                if (_bAutoRestoreSelection)
                {
                    this.StoreExpandedNodes();
                    this.StoreSelectedNodes();
                }
                else if (this.SelectedNodes.Count > 0)
                {
                    _bSelectionChanged = true;
                }

                ITreeTableNode parent = e.Parent;
                TreeTableViewNode parentView = this.GetViewNode(parent);

                // A loaded parent with real children is refilled from the model; a parent that
                // still shows only its placeholder is left alone, since its children are read on
                // expansion. A null parent, or one without a view node, rebuilds the top level,
                // over a child range when the arguments are TreeTableModelEventArgs2.
                if (parent != null && parentView != null)
                {
                    if (parentView.Nodes.Count != 1 || !parentView.Nodes[0].IsPlaceholder)
                    {
                        parentView.Nodes.Clear();
                        int nCount = parent.ChildCount;
                        for (int i = 0; i < nCount; i++)
                        {
                            this.InsertModelNode(parent, i, parent.GetChild(i));
                        }
                    }
                }
                else
                {
                    var args = e as TreeTableModelEventArgs2;
                    if (args == null)
                    {
                        this.RebuildNodesFromModel();
                    }
                    else
                    {
                        this.RebuildNodesFromModel(args.IndexStart, args.IndexEnd);
                    }
                }
                if (_bAutoRestoreSelection)
                {
                    this.RestoreExpandedNodes();
                    this.RestoreSelectedNodes();
                }
            }
            finally
            {
                _hsStoredExpandedNodes = hsStoredE;
                _hsStoredSelectedNodes = hsStored;
                this.EndUpdate();
            }
        }

        /// <summary>
        /// The event argument travels to GetViewNode, so DontCreateViewNode can keep changes to
        /// unloaded nodes from loading their ancestors.
        /// </summary>
        private void OnModelChanged(object sender, TreeTableModelEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => UpdateModelNode(e.Child, e)));
                return;
            }

            UpdateModelNode(e.Child, e);
        }

        /// <summary>
        /// Rows whose Tag was cleared by RemoveFlat give null.
        /// </summary>
        private TreeTableViewNode Item2Node(ListViewItem item)
        {
            if (item == null)
            {
                return null;
            }
            return (TreeTableViewNode)item.Tag;
        }

        private ListViewItem Node2Item(TreeTableViewNode node)
        {
            if (node == null)
            {
                return null;
            }
            return node.Item;
        }

        /// <summary>
        /// Called at the start of every paint: compares each view column's width with the cached
        /// width of its model column and, on the first difference, drops all cached positions and
        /// raises ColumnWidthChanged once. GetColumnBounds refills the cache during drawing, so a
        /// resize by the user is reported on the next paint.
        /// </summary>
        private void DetectColumnWidthChanged()
        {
            for (int i = 0; i < _listView.Columns.Count; ++i)
            {
                int nWidth = _listView.Columns[i].Width;
                int nCachedWidth = i < _columnAttributes.Length ? _columnAttributes[GetModelColumnIndex(i)].CachedWidth : -1;
                if (nWidth != nCachedWidth)
                {
                    InvalidateCachedColumnInfo();
                    OnColumnWidthChanged(EventArgs.Empty);
                    break;
                }
            }
        }

        /// <summary>
        /// Resets every column's cached offset and width to -1, so GetColumnBounds recomputes them
        /// on next use.
        /// </summary>
        private void InvalidateCachedColumnInfo()
        {
            for (int i = 0; i < _columnAttributes.Length; ++i)
            {
                _columnAttributes[i].CachedX = -1;
                _columnAttributes[i].CachedWidth = -1;
            }
        }

        /// <summary>
        /// Draws the visible rows in three passes: node content (lines, expand box, cells), then
        /// grid lines over all rows, so no later cell fill covers an earlier grid line, then the
        /// focus rectangle if the focused node is among the drawn rows; finally the tree view's own
        /// Paint event is raised with the list view's graphics.
        /// </summary>
        private void HandlePaint(PaintEventArgs e)
        {
            DetectColumnWidthChanged();

            if (_listView.TopItem == null)
            {
                return;
            }

            // Draw background
            e.Graphics.FillRectangle(_backgroundBrush, e.ClipRectangle);

            int nLineHeight = _listView.GetBounds(_listView.TopItem).Height;
            int nStartFlatIndex = _listView.ItemList.IndexOf(_listView.TopItem);
            // The row range comes from the top row and the control height: top row 40, height 300
            // and row height 18 give rows 40 to 40 + 16 + 1 = 57. With grid lines one extra row is
            // drawn on each side so lines on shared edges are complete, and both ends are then
            // clamped to the list.
            int nEndFlatIndex = nLineHeight != 0 ? nStartFlatIndex + Height / nLineHeight + 1 : nStartFlatIndex;

            if (_bGridLines)
            {
                nStartFlatIndex--;
                nEndFlatIndex++;
            }

            nStartFlatIndex = Math.Max(nStartFlatIndex, 0);
            nEndFlatIndex = Math.Min(nEndFlatIndex, _listView.ItemList.Count - 1);

            for (int i = nStartFlatIndex; i <= nEndFlatIndex; ++i)
            {
                TreeTableViewNode viewNode = Item2Node(_listView.ItemList[i]);
                DrawNode(e.Graphics, viewNode, i);
            }

            bool bFocusDrawn = false;
            for (int i = nStartFlatIndex; i <= nEndFlatIndex; ++i)
            {
                TreeTableViewNode viewNode = Item2Node(_listView.ItemList[i]);
                DrawNodeGrid(e.Graphics, viewNode, i);
                if (viewNode == _focusedNode)
                {
                    bFocusDrawn = true;
                }
            }

            if (bFocusDrawn)
            {
                DrawNodeFocus(e.Graphics);
            }

            OnPaint(e);
        }

        #region Paint Code

        /// <summary>
        /// A row whose item has lost its node is skipped.
        /// </summary>
        private void DrawNode(Graphics g, TreeTableViewNode node, int nFlatIndex)
        {
            if (node == null)
            {
                return;
            }

            DrawNodePlusMinusLines(g, node, nFlatIndex);
            DrawNodePlusMinus(g, node);
            DrawNodeCells(g, node);
        }

        /// <summary>
        /// Draws the dotted connectors in the first view column: a vertical line through the expand
        /// box centre, starting at mid-row when no row at this or a shallower level lies above and
        /// stopping at mid-row when no row at this level follows, a horizontal stub to the box's
        /// right edge, and for each ancestor level a full-height line one Indent further left where
        /// that level continues below. Example: level 2 with Indent 20 tests levels 1 and 0 at 20
        /// and 40 pixels left.
        /// </summary>
        private void DrawNodePlusMinusLines(Graphics g, TreeTableViewNode node, int nFlatIndex)
        {
            if (ShowLines && ShowPlusMinus && Columns2.Count > 0)
            {
                int nLevel = node.Level;
                Rectangle plusMinusBounds = node.GetBounds(GetModelColumnIndex(0), CellBoundsPortion.PlusMinus);
                Rectangle focusBounds = node.GetBounds(GetModelColumnIndex(0), CellBoundsPortion.Node);
                Point ptS = new Point((plusMinusBounds.Left + plusMinusBounds.Right) / 2, focusBounds.Top); // line at vertical center
                Point ptE = new Point(ptS.X, focusBounds.Bottom); // line at vertical center

                if (!HasLevelBeforeNode(nFlatIndex, nLevel))
                {
                    ptS.Y += focusBounds.Height / 2 + 1;
                }

                if (!HasLevelAfterNode(nFlatIndex, nLevel))
                {
                    ptE.Y -= focusBounds.Height / 2 + 1;
                }

                g.DrawLine(s_plusMinusLinePen, ptS, ptE);

                ptS = new Point((plusMinusBounds.Left + plusMinusBounds.Right) / 2, focusBounds.Top + focusBounds.Height / 2); // at middle cell height
                ptE = new Point(plusMinusBounds.Right + 1, ptS.Y); // at right least

                g.DrawLine(s_plusMinusLinePen, ptS, ptE);

                ptS = new Point((plusMinusBounds.Left + plusMinusBounds.Right) / 2, focusBounds.Top); // line at vertical center
                ptE = new Point(ptS.X, focusBounds.Bottom); // line at vertical center

                for (int i = nLevel - 1; i >= 0; --i)
                {
                    ptS.X -= Indent;
                    ptE.X -= Indent;

                    if (HasLevelAfterNode(nFlatIndex, i))
                    {
                        g.DrawLine(s_plusMinusLinePen, ptS, ptE);
                    }
                }
            }
        }

        /// <summary>
        /// True when some row above nFlatIndex has a level of at most nLevel; the scan stops at the
        /// nearest such row. Every row strictly between that row and nFlatIndex would reach the
        /// same row scanning upward, so their answers for nLevel are cached too; nFlatIndex itself
        /// is not cached.
        /// </summary>
        private bool HasLevelBeforeNode(int nFlatIndex, int nLevel)
        {
            Point key = new Point(nLevel, nFlatIndex); // x = level, y = flat index
            bool bEbene;

            if (_hasLevelBeforeNodeCache.TryGetValue(key, out bEbene))
            {
                return bEbene;
            }

            bEbene = false;
            int nFirstBlockPos = 0;

            // Scan to the first element above that is less or equal to the current level (or to the beginning)
            for (int i = nFlatIndex - 1; i >= 0; --i)
            {
                int nLevelAbove = Item2Node(_listView.ItemList[i]).Level;

                if (nLevelAbove <= nLevel)
                {
                    bEbene = true;
                    nFirstBlockPos = i;
                    break;
                }
            }

            // Mark the entries between that element and flat index in the cache
            for (int i = nFlatIndex - 1; i > nFirstBlockPos; --i)
            {
                _hasLevelBeforeNodeCache[new Point(nLevel, i)] = bEbene;
            }

            return bEbene;
        }

        /// <summary>
        /// True when, scanning down, a row of exactly nLevel appears before any shallower row, so
        /// the branch at this level continues; reaching the end gives false. Example: levels 1, 2,
        /// 2, 1 in rows 0 to 3, asked for row 0 at level 1: rows 1 and 2 are deeper, row 3 matches,
        /// so true, and rows 1 and 2 are cached as true for level 1, which draws the ancestor line
        /// beside them.
        /// </summary>
        private bool HasLevelAfterNode(int nFlatIndex, int nLevel)
        {
            Point key = new Point(nLevel, nFlatIndex); // x = level, y = flat index
            bool bEbene;

            if (_hasLevelAfterNodeCache.TryGetValue(key, out bEbene))
            {
                return bEbene;
            }

            bEbene = false;
            int nFirstBlockPos = _listView.ItemList.Count - 1;

            // Scan downwards to find the first potential break-off point
            for (int i = nFlatIndex + 1; i < _listView.ItemList.Count; ++i)
            {
                int nLevelBelow = Item2Node(_listView.ItemList[i]).Level;

                if (nLevelBelow == nLevel)
                {
                    bEbene = true;
                    nFirstBlockPos = i;
                    break;
                }
                else if (nLevelBelow < nLevel)
                {
                    nFirstBlockPos = i;
                    break;
                }
            }

            // Mark all elements with greater levels from the current index to the break off point with the computed value
            for (int i = nFlatIndex + 1; i < nFirstBlockPos; ++i)
            {
                _hasLevelAfterNodeCache[new Point(nLevel, i)] = bEbene;
            }

            return bEbene;
        }

        /// <summary>
        /// Any child counts, including an unloaded placeholder, so unexpanded model nodes with
        /// children show a plus box. The bitmap is centred unscaled in the PlusMinus rectangle.
        /// </summary>
        private void DrawNodePlusMinus(Graphics g, TreeTableViewNode node)
        {
            if (ShowPlusMinus && node.Nodes.Count > 0 && Columns2.Count > 0)
            {
                Image pmImage = node.Expanded ? s_minusImage : s_plusImage;
                Rectangle rcPlusMinus = node.GetBounds(GetModelColumnIndex(0), CellBoundsPortion.PlusMinus);
                Rectangle rcImage = new Rectangle(rcPlusMinus.Left + (
                    rcPlusMinus.Width - pmImage.Width) / 2, rcPlusMinus.Top + (rcPlusMinus.Height -
                    pmImage.Height) / 2, pmImage.Width, pmImage.Height);
                g.DrawImageUnscaled(pmImage, rcImage);
            }
        }

        /// <summary>
        /// The selection fill uses the active brush only while the list view has focus. Cells are
        /// drawn per model column, and each renderer decides its own placement inside the row.
        /// </summary>
        private void DrawNodeCells(Graphics g, TreeTableViewNode node)
        {
            Brush brush = _listView.Focused ? s_activeSelectionBrush : s_inactiveSelectionBrush;

            for (int i = 0; i < Columns2.Count; ++i)
            {
                ITreeTableViewRenderer renderer = GetColumnRenderer(i);
                Debug.Assert(renderer != null);

                if (node.Selected)
                {
                    Rectangle rcFill = node.GetBounds(i, CellBoundsPortion.CellLabel);
                    g.FillRectangle(brush, rcFill);
                }

                if (i <= node.CellValues.Count)
                {
                    renderer.DrawCell(node, i, g);
                }
            }
        }

        /// <summary>
        /// Draws each cell's right and bottom edge, so adjacent cells share one line instead of
        /// drawing two.
        /// </summary>
        private void DrawNodeGrid(Graphics g, TreeTableViewNode node, int nFlatIndex)
        {
            if (GridLines && Columns2.Count > 0)
            {
                for (int i = 0; i < Columns2.Count; ++i)
                {
                    Rectangle rc = node.GetBounds(i, CellBoundsPortion.Cell);
                    g.DrawLine(s_gridLinePen, rc.Right, rc.Top, rc.Right, rc.Bottom);
                    g.DrawLine(s_gridLinePen, rc.Left, rc.Bottom, rc.Right, rc.Bottom);
                }
            }
        }

        /// <summary>
        /// DrawRectangle covers one extra pixel to the right and below, so the rectangle is shrunk
        /// by one to stay inside the editable area; it is drawn only while the list view has focus.
        /// </summary>
        private void DrawNodeFocus(Graphics g)
        {
            if (_focusedNode != null && _nFocusedModelColumnIndex >= 0 && _listView.Focused)
            {
                Rectangle rcFocus = _focusedNode.GetBounds(_nFocusedModelColumnIndex, CellBoundsPortion.Editable);
                rcFocus.Width -= 1;
                rcFocus.Height -= 1;
                g.DrawRectangle(s_focusPen, rcFocus);
            }
        }

        #endregion

        #region Hooks

        /// <summary>
        /// Returns true to consume the click, so the ListView does not change selection. A click on
        /// an expand box toggles the node once any open edit is ended. A click on a cell label may
        /// select the cell for a one-click editor, open an editor, arm a delayed edit or just move
        /// the cell focus; a click anywhere else only ends the open edit.
        /// </summary>
        private bool HookLButtonDown(Point point)
        {
            int nModelColumnIndex;
            TreeTableViewNode node = GetNodeAt(point.X, point.Y, out nModelColumnIndex);
            if (node != null)
            {
                Rectangle rcPlus = node.GetBounds(GetModelColumnIndex(0), CellBoundsPortion.PlusMinus);
                if (rcPlus.Contains(point.X, point.Y) && EndEdit(false))
                {
                    var wasExpanded = node.Expanded;
                    node.Toggle();
                    // Expanding a collapsed node in single-select mode remembers the one selected
                    // node; a later click on a node at another level then clears the selection
                    // before the ListView selects the clicked row.
                    if (!(MultiSelect || wasExpanded))
                    {
                        var selectedNodes = SelectedNodes;
                        if (selectedNodes != null && selectedNodes.Count == 1)
                        {
                            _selectedDuringExpand = selectedNodes[0];
                        }
                    }
                    else
                    {
                        _selectedDuringExpand = null;
                    }
                    return true;
                }

                Rectangle rcBounds = node.GetBounds(nModelColumnIndex, CellBoundsPortion.CellLabel);
                Rectangle rcFocus = node.GetBounds(nModelColumnIndex, CellBoundsPortion.Editable);
                if (rcBounds.Contains(point.X, point.Y))
                {
                    ITreeTableViewEditor editor = GetColumnEditor(nModelColumnIndex);
                    // A one-click editor makes the cell the only selection and its focus
                    // immediately.
                    if (editor.OneClickEdit(node, nModelColumnIndex))
                    {
                        DeselectAll();
                        node.Selected = true;
                        node.Focus(nModelColumnIndex);
                        _selectedDuringExpand = null;
                    }

                    int nFocusedNodeColumn;
                    // A click on the editable area of the cell that already has focus, while the
                    // control holds focus, opens the editor at once for one-click editors;
                    // otherwise it arms the delayed edit checked by OnTick, with a rectangle of
                    // the system drag size centred on the click, and lets the ListView process the
                    // click.
                    if (node == GetFocusedNode(out nFocusedNodeColumn) && nModelColumnIndex == nFocusedNodeColumn &&
                        rcFocus.Contains(point.X, point.Y) && ContainsFocus)
                    {
                        if (node != null && node.View != null && editor.OneClickEdit(node, nModelColumnIndex))
                        {
                            return BeginEdit(node, nModelColumnIndex);
                        }

                        _nDelayBeginEdit = DateTime.Now.Ticks;
                        Size size = SystemInformation.DragSize;
                        _rectDelayBeginEdit = new Rectangle(point.X - size.Width / 2, point.Y - size.Height / 2, size.Width, size.Height);
                        return false;
                    }

                    // If the open edit cannot be ended, for example because AfterEdit cancelled
                    // it, the click is swallowed so selection stays on the edited row.
                    if (!EndEdit(false))
                    {
                        return true;
                    }

                    if (_selectedDuringExpand != null && node != _selectedDuringExpand && node.Level != _selectedDuringExpand.Level)
                    {
                        DeselectAll();
                    }

                    _selectedDuringExpand = null;

                    node.Focus(nModelColumnIndex, false);
                }
            }
            else
            {
                if (!EndEdit(false))
                {
                    return true;
                }
            }
            return false;   // Pass message to ListView
        }

        /// <summary>
        /// Focuses the clicked cell only when the point lies in its label area, raises RightClicked
        /// for any node hit, and always lets the ListView process the press.
        /// </summary>
        private bool HookRButtonDown(Point point)
        {
            int nModelColumnIndex;
            TreeTableViewNode node = GetNodeAt(point.X, point.Y, out nModelColumnIndex);
            if (node != null)
            {
                if (node.GetBounds(nModelColumnIndex, CellBoundsPortion.CellLabel).Contains(point.X, point.Y))
                {
                    node.Focus(nModelColumnIndex, false);
                }
                OnMouseRightDown(node, point);
            }
            return false;   // Pass message to ListView
        }

        /// <summary>
        /// With OpenEditOnDblClk, a double click on a cell label focuses that cell and tries to
        /// open its editor; on success the pending slow-click edit is dropped and the message is
        /// consumed so the row is not activated. Otherwise the pending edit is dropped anyway, and
        /// the node is either toggled with ToggleOnDblClk or reported through DoubleClicked.
        /// </summary>
        private bool HookLButtonDblClk(Point point)
        {
            int nModelColumnIndex;
            TreeTableViewNode node = GetNodeAt(point.X, point.Y, out nModelColumnIndex);

            if (_bOpenEditOnDblClk && node != null && nModelColumnIndex >= 0)
            {
                if (node.GetBounds(nModelColumnIndex, CellBoundsPortion.CellLabel).Contains(point.X, point.Y))
                {
                    node.Focus(nModelColumnIndex);
                    _bInvokedByMouse = true;
                    if (BeginEdit(_focusedNode, _nFocusedModelColumnIndex))
                    {
                        _bInvokedByMouse = false;
                        _nDelayBeginEdit = -1;
                        _rectDelayBeginEdit = Rectangle.Empty;
                        // The listviewnode shall not be activated in this case
                        return true;
                    }
                    _bInvokedByMouse = false;
                }
            }

            _nDelayBeginEdit = -1;
            _rectDelayBeginEdit = Rectangle.Empty;

            if (_toggleOnDblClk)
            {
                if (node != null)
                {
                    node.Toggle();
                }
                return false;
            }

            if (node != null)
            {
                OnMouseDblClick(node, point);
            }

            return false;
        }

        /// <summary>
        /// Moves the cell focus for navigation keys before the ListView sees them. Returning false
        /// lets the ListView act as well, moving its own selection and scrolling; Left and Right
        /// return true because column moves and expand or collapse replace the ListView's
        /// horizontal handling.
        /// </summary>
        private bool HookKeyDown(Keys keys)
        {
            switch (keys)
            {
                case Keys.Up:
                    if (_focusedNode != null)
                    {
                        TreeTableViewNode prevNode = _focusedNode.PrevVisibleNode;
                        if (prevNode != null)
                        {
                            if (_nFocusedModelColumnIndex >= 0)
                            {
                                Focus(prevNode, _nFocusedModelColumnIndex);
                            }
                            else if (Columns2.Count > 0)
                            {
                                Focus(prevNode, GetModelColumnIndex(0));
                            }
                        }
                    }
                    return false;
                case Keys.Down:
                    if (_focusedNode != null)
                    {
                        TreeTableViewNode nextNode = _focusedNode.NextVisibleNode;
                        if (nextNode != null)
                        {
                            if (_nFocusedModelColumnIndex >= 0)
                            {
                                Focus(nextNode, _nFocusedModelColumnIndex);
                            }
                            else if (Columns2.Count > 0)
                            {
                                Focus(nextNode, GetModelColumnIndex(0));
                            }
                        }
                    }
                    return false;
                case Keys.Left:
                    if (_focusedNode != null)
                    {
                        // Left moves one view column left; from the first view column it collapses
                        // an expanded node instead.
                        int nViewIndex = GetViewColumnIndex(_nFocusedModelColumnIndex) - 1;
                        if (nViewIndex >= 0)
                        {
                            Focus(_focusedNode, GetModelColumnIndex(nViewIndex));
                        }
                        else if (_focusedNode.Expanded)
                        {
                            _focusedNode.Collapse();
                        }
                    }
                    return true;
                case Keys.Right:
                    if (_focusedNode != null && _nFocusedModelColumnIndex >= 0)
                    {
                        // Right moves one view column right; from the last view column it expands
                        // a collapsed node instead.
                        int nViewIndex = GetViewColumnIndex(_nFocusedModelColumnIndex) + 1;
                        if (nViewIndex < Columns2.Count)
                        {
                            Focus(_focusedNode, GetModelColumnIndex(nViewIndex));
                        }
                        else if (!_focusedNode.Expanded)
                        {
                            _focusedNode.Expand();
                        }
                    }
                    return true;
                case Keys.Home:
                    if (_listView.ItemList.Count > 0)
                    {
                        TreeTableViewNode viewNode = Item2Node(_listView.ItemList[0]);
                        if (viewNode != null)
                        {
                            if (_nFocusedModelColumnIndex >= 0)
                            {
                                Focus(viewNode, _nFocusedModelColumnIndex);
                            }
                            else if (Columns2.Count > 0)
                            {
                                Focus(viewNode, GetModelColumnIndex(0));
                            }
                        }
                    }
                    return false;
                case Keys.End:
                    if (_listView.ItemList.Count > 0)
                    {
                        TreeTableViewNode viewNode = Item2Node(_listView.ItemList[_listView.ItemList.Count - 1]);
                        if (viewNode != null)
                        {
                            if (_nFocusedModelColumnIndex >= 0)
                            {
                                Focus(viewNode, _nFocusedModelColumnIndex);
                            }
                            else if (Columns2.Count > 0)
                            {
                                Focus(viewNode, GetModelColumnIndex(0));
                            }
                        }
                    }
                    return false;
                // On the top visible row, PageUp scrolls up by one page, computed as visible rows
                // times row height and passed negated, then focuses the new top row; elsewhere it
                // focuses the top visible row. Example: rows 20 to 39 visible at 18 pixels each
                // scroll by 360 pixels.
                case Keys.PageUp:
                    if (_focusedNode != null)
                    {
                        TreeTableViewNode viewNode = Item2Node(FirstItemInView);
                        if (viewNode == _focusedNode)
                        {
                            ListViewItem itemFirst = FirstItemInView;
                            ListViewItem itemLast = LastItemInView;
                            if (itemFirst != null && itemLast != null)
                            {
                                int nItemCount = itemLast.Index - itemFirst.Index + 1;
                                Rectangle itemBounds = itemFirst.Bounds;
                                int nTotalHeight = nItemCount * itemBounds.Height;

                                User32.SendMessage(_listView.Handle, LVM_SCROLL, 0,
                                    (uint)(-nTotalHeight));
                                _bQueueScroll = true;
                            }

                            viewNode = Item2Node(FirstItemInView);
                        }
                        if (viewNode != null)
                        {
                            if (_nFocusedModelColumnIndex >= 0)
                            {
                                Focus(viewNode, _nFocusedModelColumnIndex);
                            }
                            else if (Columns2.Count > 0)
                            {
                                Focus(viewNode, GetModelColumnIndex(0));
                            }
                        }
                    }
                    return false;
                // PageDown mirrors PageUp, using the last visible row and a positive scroll
                // distance.
                case Keys.PageDown:
                    if (_focusedNode != null)
                    {
                        TreeTableViewNode viewNode = Item2Node(LastItemInView);
                        if (viewNode == _focusedNode)
                        {
                            ListViewItem itemFirst = FirstItemInView;
                            ListViewItem itemLast = LastItemInView;
                            if (itemFirst != null && itemLast != null)
                            {
                                int nItemCount = itemLast.Index - itemFirst.Index + 1;
                                Rectangle itemBounds = itemFirst.Bounds;
                                int nTotalHeight = nItemCount * itemBounds.Height;

                                User32.SendMessage(_listView.Handle, LVM_SCROLL, 0,
                                    (uint)(nTotalHeight));
                                _bQueueScroll = true;
                            }

                            viewNode = Item2Node(LastItemInView);
                        }
                        if (viewNode != null)
                        {
                            if (_nFocusedModelColumnIndex >= 0)
                            {
                                Focus(viewNode, _nFocusedModelColumnIndex);
                            }
                            else if (Columns2.Count > 0)
                            {
                                Focus(viewNode, GetModelColumnIndex(0));
                            }
                        }
                    }
                    return false;
                // Space opens the focused cell's editor and is consumed only if one opened.
                case Keys.Space:
                    if (_focusedNode != null && _nFocusedModelColumnIndex >= 0)
                    {
                        if (BeginEdit(_focusedNode, _nFocusedModelColumnIndex))
                        {
                            return true;
                        }
                    }
                    return false;
                // Plus and minus on the keypad expand or collapse each selected node by one level.
                case Keys.Add:
                    foreach (TreeTableViewNode viewNode in SelectedNodes)
                    {
                        viewNode.Expand();
                    }
                    return false;
                case Keys.Subtract:
                    foreach (TreeTableViewNode viewNode in SelectedNodes)
                    {
                        viewNode.Collapse();
                    }
                    return false;
                // Keypad multiply calls ExpandAll on each selected node with one deadline five
                // seconds ahead, shared by all of them, under a wait cursor and one update
                // bracket.
                case Keys.Multiply:
                    DateTime timeoutDateTime = DateTime.Now + new TimeSpan(0, 0, 5);
                    try
                    {
                        BeginUpdate();
                        Cursor = Cursors.WaitCursor;
                        foreach (TreeTableViewNode viewNode in SelectedNodes)
                        {
                            viewNode.ExpandAll(timeoutDateTime);
                        }
                    }
                    finally
                    {
                        Cursor = Cursors.Default;
                        EndUpdate();
                    }
                    return false;
                case Keys.Divide:
                    try
                    {
                        BeginUpdate();
                        Cursor = Cursors.WaitCursor;
                        foreach (TreeTableViewNode viewNode in SelectedNodes)
                        {
                            viewNode.CollapseAll();
                        }
                    }
                    finally
                    {
                        Cursor = Cursors.Default;
                        EndUpdate();
                    }
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// With ImmediateEdit, a printable character typed on the focused cell opens its editor and
        /// is handed to it as the first character; space is excluded here because Space is handled
        /// in HookKeyDown. The character is consumed only when an editor opened.
        /// </summary>
        private bool HookChar(char c)
        {
            if (_bImmediateEdit && _focusedNode != null && _nFocusedModelColumnIndex >= 0 &&
                _listView.EditControl == null)
            {
                bool bAcceptable = Char.IsLetterOrDigit(c) || Char.IsPunctuation(c) ||
                    Char.IsSeparator(c) || Char.IsSymbol(c);
                if (c == ' ')
                {
                    bAcceptable = false;
                }
                if (bAcceptable)
                {
                    if (BeginEdit(_focusedNode, _nFocusedModelColumnIndex, c, 0))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Raises Scroll at once and tries to accept an open edit; when the edit cannot be ended,
        /// the scroll message is consumed so the list view does not scroll while the editor stays
        /// open.
        /// </summary>
        private bool HookScroll()
        {
            OnScroll(EventArgs.Empty);
            return !EndEdit(false);   // Pass message to ListView
        }

        /// <summary>
        /// The header divider double click receives the model column already converted by WndProc.
        /// </summary>
        private void HookColumnHeaderDoubleClick(int nModelColumnIndex)
        {
            AdjustColumnWidth(nModelColumnIndex, true);
            ColumnClickEventArgs evArgs = new ColumnClickEventArgs(nModelColumnIndex);
            OnColumnDblClick(evArgs);
        }

        /// <summary>
        /// Works out the drop position from the pointer's x: the left half of a column targets that
        /// column's view index, the right half the next one. Example: widths 100 and 150 put column
        /// 1 from 100 to 250 with its midpoint at 175, so x = 200 targets view index 2. No match or
        /// the same index does nothing.
        /// </summary>
        private void HookColumnHeaderEndDrag(int viewColumnIndex)
        {
            int nTotalWidth = 0;
            int nViewIndex = -1;
            for (int i = 0; i < _listView.Columns.Count; ++i)
            {
                int nNewTotalWidth = nTotalWidth + _listView.Columns[i].Width;
                int nPosition = PointToClient(Control.MousePosition).X;
                if (nTotalWidth <= nPosition && nPosition <= (nTotalWidth + nNewTotalWidth) / 2)
                {
                    nViewIndex = i;
                    break;
                }
                else if ((nTotalWidth + nNewTotalWidth) / 2 <= nPosition && nPosition <= nNewTotalWidth)
                {
                    nViewIndex = i + 1;
                    break;
                }
                nTotalWidth = nNewTotalWidth;
            }

            if (nViewIndex < 0 || viewColumnIndex == nViewIndex)
            {
                return;
            }

            // Directly moving to the new location will destroy the ListView!!!
            _delayedMoveColumnHandler = new DelayedMoveColumnHandler(this, viewColumnIndex, nViewIndex);
        }

        private ListViewItem FirstItemInView
        {
            get
            {
                return _listView.TopItem;
            }
        }

        /// <summary>
        /// Scans from the top row for the first row whose bottom lies below the control's height
        /// and returns the row before it; if none does, the last row of the list.
        /// </summary>
        private ListViewItem LastItemInView
        {
            get
            {
                if (_listView.TopItem != null)
                {
                    int nEndIndex = _listView.ItemList.Count - 1;
                    for (int i = _listView.ItemList.IndexOf(_listView.TopItem); i < _listView.ItemList.Count;
                        ++i)
                    {
                        if (_listView.GetBounds(_listView.ItemList[i]).Bottom > Height)
                        {
                            nEndIndex = Math.Max(i - 1, 0);
                            break;
                        }
                    }
                    return _listView.ItemList[nEndIndex];
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Return accepts the edit only when the focused cell is being edited and no EndEdit is
        /// already running; true tells the caller the key was used.
        /// </summary>
        private bool HookReturn()
        {
            if (_focusedNode != null && _nFocusedModelColumnIndex >= 0 &&
                _focusedNode.IsEditing(_nFocusedModelColumnIndex) && !_bInEndEdit)
            {
                EndEdit(false);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Escape cancels under the same conditions Return uses to accept.
        /// </summary>
        private bool HookEscape()
        {
            if (_focusedNode != null && _nFocusedModelColumnIndex >= 0 && _focusedNode.IsEditing(_nFocusedModelColumnIndex) && !_bInEndEdit)
            {
                EndEdit(true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Queues Scroll for the next tick and never consumes the wheel message, so the ListView
        /// still scrolls.
        /// </summary>
        private bool HookMouseWheel()
        {
            _bQueueScroll = true;
            return false;
        }

        #endregion

        #region TreeTable Code

        /// <summary>
        /// Portions: Cell is the full column slot in the row; CellLabel is the same except in the
        /// first view column, where it starts after the indentation; Node is the whole row;
        /// PlusMinus is the expand box, only in the first view column; Editable is what the
        /// renderer reports. Example: Indent 20 and ShowRootLines on put a level-1 label 40 pixels
        /// into the cell and its box in the slot from 20 to 40. Rows without an item give an empty
        /// rectangle.
        /// </summary>
        internal Rectangle GetBounds(TreeTableViewNode node, int nModelColumnIndex,
            CellBoundsPortion portion)
        {
            ListViewItem item = Node2Item(node);
            if (item != null)
            {
                Rectangle r = _listView.GetBounds(item);
                switch (portion)
                {
                    case CellBoundsPortion.Cell:
                    case CellBoundsPortion.CellLabel:
                        int nX, nWidth;
                        GetColumnBounds(nModelColumnIndex, out nX, out nWidth);
                        Rectangle cell = new Rectangle(r.Left + nX, r.Y, nWidth, r.Height);
                        if (portion == CellBoundsPortion.Cell || GetViewColumnIndex(nModelColumnIndex) != 0)
                        {
                            return cell;
                        }
                        else
                        {
                            int nLevel = ShowRootLines ? node.Level + 1 : node.Level;
                            return new Rectangle(cell.X + nLevel * Indent, cell.Y, cell.Width -
                                nLevel * Indent, cell.Height);
                        }
                    case CellBoundsPortion.Node:
                        return r;
                    case CellBoundsPortion.PlusMinus:
                        if (GetViewColumnIndex(nModelColumnIndex) == 0)
                        {
                            int nNodeLevel = ShowRootLines ? node.Level : node.Level - 1;
                            Rectangle leveled = new Rectangle(r.X + nNodeLevel * Indent, r.Y, Indent, r.Height);
                            return new Rectangle(leveled.X + (leveled.Width -
                                SystemInformation.SmallIconSize.Width) / 2, leveled.Y + (leveled.Height -
                                SystemInformation.SmallIconSize.Height) / 2, SystemInformation.SmallIconSize.Width,
                                SystemInformation.SmallIconSize.Height);
                        }
                        return Rectangle.Empty;
                    case CellBoundsPortion.Editable:
                        ITreeTableViewRenderer renderer = GetColumnRenderer(nModelColumnIndex);
                        Debug.Assert(renderer != null);
                        using (Graphics graphics = _listView.CreateGraphics())
                        {
                            return renderer.GetEditableArea(node, nModelColumnIndex, graphics);
                        }
                    default:
                        throw new InvalidEnumArgumentException();
                }
            }
            else
            {
                return Rectangle.Empty;
            }
        }

        /// <summary>
        /// Cached running sum of widths in view order. Example: view widths 100, 150 and 80 give
        /// offsets 0, 100 and 250; the third column's offset is found by recursing into the second
        /// and first. The width comes from the column itself and is cached beside the offset.
        /// </summary>
        private void GetColumnBounds(int nModelColumnIndex, out int x, out int nWidth)
        {
            if (_columnAttributes[nModelColumnIndex].CachedX < 0)
            {
                if (GetViewColumnIndex(nModelColumnIndex) == 0)
                {
                    _columnAttributes[nModelColumnIndex].CachedX = 0;
                }
                else
                {
                    int nPrevX, nPrevWidth;
                    GetColumnBounds(GetModelColumnIndex(GetViewColumnIndex(nModelColumnIndex) - 1), out
                        nPrevX, out nPrevWidth);
                    _columnAttributes[nModelColumnIndex].CachedX = nPrevX + nPrevWidth;
                }
            }

            if (_columnAttributes[nModelColumnIndex].CachedWidth < 0)
            {
                _columnAttributes[nModelColumnIndex].CachedWidth = Columns2[nModelColumnIndex].Width;
            }

            x = _columnAttributes[nModelColumnIndex].CachedX;
            nWidth = _columnAttributes[nModelColumnIndex].CachedWidth;
        }

        /// <summary>
        /// Scrolls the list vertically to the node's row unless the action came from the mouse, and
        /// queues a Scroll event when the top row changed.
        /// </summary>
        internal void ScrollIntoView(TreeTableViewNode node, int nModelColumnIndex)
        {
            ListViewItem nodeItem = Node2Item(node);
            if (nodeItem != null)
            {
                ListViewItem prevTopItem = _listView.TopItem;
                int nIndex = _listView.ItemList.IndexOf(nodeItem);
                if (nIndex >= 0 && !_bInvokedByMouse)
                {
                    _listView.EnsureVisible(nIndex);
                }
                if (prevTopItem != _listView.TopItem)
                {
                    _bQueueScroll = true;
                }

                Rectangle rc = node.GetBounds(nModelColumnIndex, CellBoundsPortion.CellLabel);

                // When the label lies outside the control, the list view is scrolled horizontally:
                // by the label's negative left offset to bring its left edge in, or by the
                // overflow on the right when the label fits in the width minus a scroll bar and
                // borders. Wider labels are not scrolled right.
                if (!(Bounds.IntersectsWith(rc)))
                {
                    int nLeft = rc.Left;
                    int nRight = rc.Right;
                    int nMaxWidth = Width - SystemInformation.VerticalScrollBarWidth -
                        2 * SystemInformation.Border3DSize.Width;
                    // unfortunately, HDM_GETITEMRECT is not helpful, see MSDN
                    if (nLeft < 0)
                    {
                        User32.SendMessage(_listView.Handle, LVM_SCROLL, (uint)nLeft, 0);
                    }
                    else if (nRight > nMaxWidth && nRight - nLeft < nMaxWidth)
                    {
                        User32.SendMessage(_listView.Handle, LVM_SCROLL, (uint)(nRight - Width +
                            SystemInformation.VerticalScrollBarWidth + 1), 0);
                    }
                }
            }
        }

        /// <summary>
        /// Neighbours are taken from the flat list, so they follow expansion state and cross parent
        /// boundaries.
        /// </summary>
        internal TreeTableViewNode GetNextVisibleNode(TreeTableViewNode node)
        {
            ListViewItem item = Node2Item(node);
            if (item != null)
            {
                int nIndex = _listView.ItemList.IndexOf(item);
                if (nIndex + 1 < _listView.ItemList.Count)
                {
                    ListViewItem nextItem = _listView.ItemList[nIndex + 1];
                    return Item2Node(nextItem);
                }
            }

            return null;
        }

        internal TreeTableViewNode GetPrevVisibleNode(TreeTableViewNode node)
        {
            ListViewItem item = Node2Item(node);
            if (item != null)
            {
                int nIndex = _listView.ItemList.IndexOf(item);
                if (nIndex - 1 >= 0)
                {
                    ListViewItem nextItem = _listView.ItemList[nIndex - 1];
                    return Item2Node(nextItem);
                }
            }

            return null;
        }

        internal void Focus(TreeTableViewNode node, int nModelColumnIndex)
        {
            Focus(node, nModelColumnIndex, false);
        }

        /// <summary>
        /// Focus changes only after any open edit ends; an edit that refuses to end keeps both the
        /// editor and the old focus. The previous focus row is repainted to remove its rectangle,
        /// the new one is scrolled to and repainted only when bScroll is set, and
        /// FocusedColumnChanged is scheduled.
        /// </summary>
        internal void Focus(TreeTableViewNode node, int nModelColumnIndex, bool bScroll)
        {
            if (!EndEdit(false))
            {
                return;
            }

            if (node != _focusedNode || nModelColumnIndex != _nFocusedModelColumnIndex)
            {
                if (_focusedNode != null)
                {
                    Repaint(_focusedNode);
                }

                _focusedNode = node;
                _nFocusedModelColumnIndex = nModelColumnIndex;

                if (_focusedNode != null)
                {
                    if (bScroll)
                    {
                        ScrollIntoView(_focusedNode, _nFocusedModelColumnIndex);
                        Repaint(_focusedNode);
                    }
                }

                OnFocusedColumnChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// A node counts as selected only while it has an item with an index inside the current
        /// list and that item is in the selected list.
        /// </summary>
        internal bool IsSelected(TreeTableViewNode node)
        {
            ListViewItem item = Node2Item(node);
            if (item != null)
            {
                if (item.Index < 0 || item.Index >= _listView.ItemList.Count)
                {
                    return false;
                }
                else
                {
                    return _listView.SelectedItemList.Contains(item);
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// A node without an item is first asked to EnsureVisible on the first view column, and its
        /// item is looked up again. EndUpdate(false) skips column autosizing, since selection does
        /// not change widths.
        /// </summary>
        internal void SetSelected(TreeTableViewNode node, bool bSelected)
        {
            try
            {
                BeginUpdate();

                ListViewItem item = Node2Item(node);
                if (item == null)
                {
                    node.EnsureVisible(GetModelColumnIndex(0));
                    item = Node2Item(node);
                }
                if (item != null)
                {
                    item.Selected = bSelected;
                }
            }
            finally
            {
                EndUpdate(false);
            }
        }

        /// <summary>
        /// The selected items are copied to an array before any is changed, then each node is
        /// deselected inside one bracket, which again skips column autosizing.
        /// </summary>
        public void DeselectAll()
        {
            try
            {
                BeginUpdate();

                var listViewItemList = _listView.SelectedItemList;
                ListViewItem[] listViewItemArray = new ListViewItem[listViewItemList.Count];
                listViewItemList.CopyTo(listViewItemArray, 0);
                foreach (ListViewItem item in listViewItemArray)
                {
                    TreeTableViewNode viewNode = Item2Node(item);
                    if (viewNode != null)
                    {
                        viewNode.Selected = false;
                    }
                }
            }
            finally
            {
                EndUpdate(false);
            }
        }

        internal bool BeginEdit(TreeTableViewNode node, int nModelColumnIndex)
        {
            return BeginEdit(node, nModelColumnIndex, '\0', 0);
        }

        /// <summary>
        /// _bInBeginEdit blocks re-entry while an editor is being opened; _bInvokedByMouse tells
        /// ScrollIntoView that a mouse action started the edit.
        /// </summary>
        private bool _bInBeginEdit;
        private bool _bInvokedByMouse;

        /// <summary>
        /// Opens an editor on one cell and returns true only when an edit control was placed.
        /// Steps: refuse re-entry; end any open edit, a failure aborts; check ReadOnly, the
        /// column's and the model node's editability; notify listeners; bring the cell into view,
        /// errors ignored; let BeforeEdit cancel, given the current value; ask the editor for a
        /// control, seeded with cImmediate when a key started the edit; place it and apply
        /// lPositionOffset for an ITreeTableViewEditor2.
        /// </summary>
        internal bool BeginEdit(TreeTableViewNode node, int nModelColumnIndex, char cImmediate,
            long lPositionOffset)
        {
            if (_bInBeginEdit)
            {
                return false;
            }

            try
            {
                _bInBeginEdit = true;

                if (!EndEdit(false))
                {
                    return false;
                }

                if (!_bReadOnly && IsColumnEditable(nModelColumnIndex) &&
                    IsCellEditable(node, nModelColumnIndex))
                {
                    InvokeListeningMethod(InvokeListeningMethods.OnBeginEdit);
                    try
                    {
                        node.EnsureVisible(nModelColumnIndex);
                    }
                    catch { }

                    ITreeTableViewRenderer renderer = GetColumnRenderer(nModelColumnIndex);
                    Debug.Assert(renderer != null);

                    ITreeTableViewEditor editor = GetColumnEditor(nModelColumnIndex);

                    TreeTableViewEditEventArgs e = new TreeTableViewEditEventArgs(node, nModelColumnIndex, node.CellValues[nModelColumnIndex]);
                    OnBeforeEdit(e);
                    if (e.Cancel)
                    {
                        return false;
                    }

                    bool bEndLater = false;
                    Control control = editor.BeginEdit(node, nModelColumnIndex, cImmediate, ref bEndLater);
                    if (control != null)
                    {
                        _listView.OpenEditControl(control);
                        if (lPositionOffset != 0 && editor is ITreeTableViewEditor2)
                        {
                            ((ITreeTableViewEditor2)editor).SetPositionOffset(lPositionOffset, control);
                        }

                        // The editor can ask for an immediate end through bEndLater; the control
                        // is still opened, then its value is accepted at once.
                        if (bEndLater)
                        {
                            EndEdit(false);
                        }

                        return true;
                    }
                }

                return false;
            }
            finally
            {
                _bInBeginEdit = false;
            }
        }

        /// <summary>
        /// A node without a model node is editable as far as the model is concerned.
        /// </summary>
        private bool IsCellEditable(TreeTableViewNode node, int nModelColumnIndex)
        {
            ITreeTableNode modelNode = GetModelNode(node);
            if (modelNode == null)
            {
                return true;
            }
            return modelNode.IsEditable(nModelColumnIndex);
        }

        internal bool EndEdit(bool bCancel)
        {
            return EndEdit(bCancel, false);
        }

        /// <summary>
        /// Returns true when no edit is open or the open one was closed; false when re-entered,
        /// when AfterEdit or AfterEditCancelled cancels, or when accepting throws. An accepted
        /// value goes to the model node through SetValue, or straight into the node's CellValues
        /// when it has no model node, and AfterEditAccepted follows. bWillReopenImmediately
        /// suppresses AfterEditCancelled for a cancel followed by a new edit.
        /// </summary>
        private bool EndEdit(bool bCancel, bool bWillReopenImmediately)
        {
            if (_bInEndEdit)
            {
                return false;
            }

            try
            {
                _bInEndEdit = true;

                if (_listView.EditControl != null && _focusedNode != null && _nFocusedModelColumnIndex >= 0)
                {
                    ITreeTableViewEditor editor = GetColumnEditor(_nFocusedModelColumnIndex);
                    if (!bCancel)
                    {
                        try
                        {
                            object newValue = editor.AcceptEdit(_focusedNode, _listView.EditControl);
                            TreeTableViewEditEventArgs e = new TreeTableViewEditEventArgs(_focusedNode,_nFocusedModelColumnIndex, newValue);
                            OnAfterEdit(e);
                            if (e.Cancel)
                            {
                                return false;
                            }

                            ITreeTableNode modelNode = GetModelNode(_focusedNode);

                            if (modelNode != null)
                            {
                                modelNode.SetValue(_nFocusedModelColumnIndex, newValue);
                            }
                            else
                            {
                                _focusedNode.CellValues[_nFocusedModelColumnIndex] = newValue;
                            }

                            e = new TreeTableViewEditEventArgs(_focusedNode, _nFocusedModelColumnIndex, newValue);
                            OnAfterEditAccepted(e);
                        }
                        catch (Exception ex)
                        {
                            // The error is shown on the next tick by DelayedEndEditErrorHandler;
                            // returning false keeps the editor open until then, and _bInEndEdit
                            // stays set only until the finally block below.
                            _delayedEndEditorErrorHandler = new DelayedEndEditErrorHandler(this, editor, ex);
                            return false;
                        }
                    }
                    else
                    {
                        if (!bWillReopenImmediately)
                        {
                            TreeTableViewEditEventArgs e = new TreeTableViewEditEventArgs(_focusedNode, _nFocusedModelColumnIndex, null);
                            OnAfterEditCancelled(e);
                            if (e.Cancel)
                            {
                                return false;
                            }
                        }
                    }
                }

                _listView.CloseEditControl();

                return true;
            }
            finally
            {
                // Listeners hear OnEndEdit after every attempt that got past the re-entrancy
                // check, whether it succeeded or not.
                _bInEndEdit = false;
                InvokeListeningMethod(InvokeListeningMethods.OnEndEdit);
            }
        }

        internal bool IsEditing(TreeTableViewNode node, int nModelColumnIndex)
        {
            return node == _focusedNode && nModelColumnIndex == _nFocusedModelColumnIndex &&
                _listView.EditControl != null;
        }

        /// <summary>
        /// Nested counter for selection brackets, opened and closed by the outermost update
        /// bracket. Closing the last one raises SelectionChanged and FocusedColumnChanged
        /// synchronously, once each, if they were flagged meanwhile.
        /// </summary>
        internal void BeginSelect()
        {
            ++_iBeginSelect;
        }

        internal void EndSelect()
        {
            _iBeginSelect = Math.Max(0, _iBeginSelect - 1);
            if (_iBeginSelect == 0)
            {
                if (_bSelectionChanged)
                {
                    _bSelectionChanged = false;

                    if (SelectionChanged != null)
                    {
                        SelectionChanged(this, EventArgs.Empty);
                    }
                }
                if (_bFocusedColumnChanged)
                {
                    _bFocusedColumnChanged = false;

                    if (FocusedColumnChanged != null)
                    {
                        FocusedColumnChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        internal bool InSelect
        {
            get
            {
                return _iBeginSelect > 0;
            }
        }

        /// <summary>
        /// Called before a node expands: records the top row so the scroll position can be put
        /// back, lets BeforeExpand cancel when bTriggerEvent is set, and for a model-backed node
        /// whose only child is the placeholder replaces it with one view node per model child.
        /// GetViewNode calls it with false just to load children. Returns false only when
        /// cancelled.
        /// </summary>
        internal bool BeginExpand(TreeTableViewNode node, bool bTriggerEvent)
        {
            _topNodeToPreserve = TopNode; // keep the scroll position while expanding
            if (bTriggerEvent)
            {
                TreeTableViewCancelEventArgs e = new TreeTableViewCancelEventArgs(node,
                    TreeTableViewAction.Expand);
                OnBeforeExpand(e);
                if (e.Cancel)
                {
                    return false;
                }
            }

            ITreeTableNode modelNode = GetModelNode(node);
            if (modelNode != null && node.Nodes.Count == 1 && node.Nodes[0].IsPlaceholder)
            {
                try
                {
                    BeginUpdate();

                    int nCount = modelNode.ChildCount;
                    node.Nodes.Clear();
                    for (int i = 0; i < nCount; ++i)
                    {
                        ITreeTableNode child = modelNode.GetChild(i);
                        InsertModelNode(modelNode, i, child);
                    }
                }
                finally
                {
                    EndUpdate();
                }
            }
            return true;
        }

        /// <summary>
        /// Inserts the node's children into the flat list directly below it, then recursively the
        /// children of any child still marked expanded, so a re-expanded subtree reappears as it
        /// was; this happens only while the node itself is displayed. The line caches are cleared
        /// because row levels shifted, and AfterExpand is raised in every case.
        /// </summary>
        internal void EndExpand(TreeTableViewNode node)
        {
            if (node.Visible)
            {
                try
                {
                    BeginUpdate();
                    ListViewItem item = Node2Item(node);
                    int nIndex = _listView.ItemList.IndexOf(item);
                    foreach (TreeTableViewNode childNode in node.Nodes)
                    {
                        InsertFlat(++nIndex, childNode);
                    }

                    foreach (TreeTableViewNode childNode in node.Nodes)
                    {
                        if (childNode.Expanded)
                        {
                            EndExpand(childNode);
                        }
                    }

                    _hasLevelBeforeNodeCache.Clear();
                    _hasLevelAfterNodeCache.Clear();
                    Repaint(node);
                }
                finally
                {
                    EndUpdate();
                }
            }

            if (_topNodeToPreserve != null && TopNode != _topNodeToPreserve)
            {
                // restore the scroll position from before the expansion
                TopNode = _topNodeToPreserve;
            }
            _topNodeToPreserve = null;
            TreeTableViewEventArgs e2 = new TreeTableViewEventArgs(node, TreeTableViewAction.Expand);
            OnAfterExpand(e2);
        }

        /// <summary>
        /// Records the top row for EndCollapse and returns false when a BeforeCollapse handler
        /// cancels.
        /// </summary>
        internal bool BeginCollapse(TreeTableViewNode node)
        {
            _topNodeToPreserve = TopNode; // keep the scroll position while collapsing
            TreeTableViewCancelEventArgs e = new TreeTableViewCancelEventArgs(node,
                TreeTableViewAction.Collapse);
            OnBeforeCollapse(e);
            return !e.Cancel;
        }

        /// <summary>
        /// Removes the consecutive rows after the node whose level is deeper than its own, which
        /// are its displayed descendants. Example: levels 0, 1, 2, 1, 0 and collapsing row 0 remove
        /// rows 1 to 3. If any removed row was selected, the collapsed node becomes selected and
        /// focused on the first view column, so the selection is not lost.
        /// </summary>
        internal void EndCollapse(TreeTableViewNode node)
        {
            if (node.Visible)
            {
                try
                {
                    BeginUpdate();
                    ListViewItem item = Node2Item(node);
                    int nLevel = node.Level;
                    int nFlatIndex = _listView.ItemList.IndexOf(item);
                    bool bSelectionWillGetLost = false;
                    int iStart = nFlatIndex + 1;
                    int iLength = 0;
                    for (int i = iStart; i < _listView.ItemList.Count;
                        ++i)
                    {
                        ListViewItem it = _listView.ItemList[i];
                        TreeTableViewNode vn = Item2Node(it);
                        if (vn.Level <= nLevel)
                        {
                            break;
                        }
                        else
                        {
                            if (vn.Selected)
                            {
                                bSelectionWillGetLost = true;
                            }
                        }
                        ++iLength;
                    }
                    RemoveFlat(nFlatIndex + 1, iLength);

                    if (bSelectionWillGetLost)
                    {
                        node.Selected = true;
                        node.Focus(GetModelColumnIndex(0)); // to column 0
                    }
                    _hasLevelBeforeNodeCache.Clear();
                    _hasLevelAfterNodeCache.Clear();
                    Repaint(node);
                }
                finally
                {
                    EndUpdate();
                }
            }

            if (_topNodeToPreserve != null && TopNode != _topNodeToPreserve)
            {
                // restore the scroll position from before the collapse
                TopNode = _topNodeToPreserve;
            }
            _topNodeToPreserve = null;

            TreeTableViewEventArgs e2 = new TreeTableViewEventArgs(node, TreeTableViewAction.Collapse);
            OnAfterCollapse(e2);
        }

        /// <summary>
        /// A node's cell values changed: its row is repainted, its search text is refreshed and
        /// columns are resized if KeepColumnWidthsAdjusted is on.
        /// </summary>
        internal void CellValuesChanged(TreeTableViewNode node)
        {
            Repaint(node);
            UpdateIncrementalSearchStrings(node);
            if (_bKeepColumnWidthsAdjusted)
            {
                AdjustColumnWidths();
            }
        }

        /// <summary>
        /// Adds a displayed node and its displayed descendants to the flat list. A first child goes
        /// right after its parent's row (row 0 at top level); a top-level node whose index equals
        /// the row count is appended; otherwise it goes after the last displayed descendant of its
        /// previous sibling. Example: previous sibling at row 4 with descendants in rows 5 and 6
        /// puts the node at row 7.
        /// </summary>
        internal void NodeInserted(int nIndex, TreeTableViewNode node)
        {
            if (node.Visible)
            {
                try
                {
                    BeginUpdate();

                    TreeTableViewNode parentNode = node.Parent;

                    int nFlatIndex;
                    if (nIndex == 0)
                    {
                        if (node.Parent == null)
                        {
                            nFlatIndex = 0;
                        }
                        else
                        {
                            nFlatIndex = _listView.ItemList.IndexOf(Node2Item(node.Parent)) + 1;
                        }
                    }
                    else if (parentNode == null && nIndex == _listView.ItemList.Count)
                    {
                        nFlatIndex = nIndex;
                    }
                    else
                    {
                        TreeTableViewNode prevNode = node.PrevNode;
                        Debug.Assert(prevNode != null);
                        nFlatIndex = GetLastFlatChildIndex(prevNode) + 1;
                    }

                    InsertFlat(nFlatIndex, node);

                    // Children are inserted recursively; NodeInserted skips children of a
                    // collapsed node, since they are not displayed.
                    for (int i = 0; i < node.Nodes.Count; ++i)
                    {
                        NodeInserted(i, node.Nodes[i]);
                    }
                }
                finally
                {
                    EndUpdate();
                }
            }
        }

        /// <summary>
        /// Previous sibling of the first node in the sequence, or null for an empty sequence.
        /// </summary>
        private TreeTableViewNode DerivePreviousNode(IEnumerable<TreeTableViewNode> nodes)
        {
            foreach (TreeTableViewNode node in nodes)
            {
                return node.PrevNode;
            }
            return null;
        }

        /// <summary>
        /// Block form of NodeInserted for consecutive siblings: visibility and parent are taken
        /// from the first node, the position is worked out once, and all nodes are inserted with
        /// one InsertRange before each node's children are added recursively.
        /// </summary>
        private void NodesInserted(int nIndex, IEnumerable<TreeTableViewNode> nodes)
        {
            bool anyVisible = false;
            TreeTableViewNode parentNode = null;
            foreach (TreeTableViewNode node in nodes)
            {
                anyVisible = node.Visible;
                parentNode = node.Parent;
                break;
            }

            if (!anyVisible)
            {
                return;
            }

            try
            {
                BeginUpdate();

                int nFlatIndex;
                if (nIndex == 0)
                {
                    if (parentNode == null)
                    {
                        nFlatIndex = 0;
                    }
                    else
                    {
                        nFlatIndex = _listView.ItemList.IndexOf(Node2Item(parentNode)) + 1;
                    }
                }
                else if (parentNode == null && nIndex == _listView.ItemList.Count)
                {
                    nFlatIndex = nIndex;
                }
                else
                {
                    TreeTableViewNode prevNode = DerivePreviousNode(nodes);
                    Debug.Assert(prevNode != null);
                    nFlatIndex = GetLastFlatChildIndex(prevNode) + 1;
                }

                InsertFlat(nFlatIndex, nodes);

                foreach (TreeTableViewNode node in nodes)
                {
                    NodesInserted(0, node.Nodes);
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Scans the rows after the node while they are deeper than it. Example: node at row 4,
        /// level 1, with rows 5 and 6 at level 2 and row 7 at level 1 gives 6. A node without
        /// deeper rows after it gives its own row.
        /// </summary>
        private int GetLastFlatChildIndex(TreeTableViewNode node)
        {
            Debug.Assert(node != null);

            int nLevel = node.Level;
            int nIndex = _listView.ItemList.IndexOf(Node2Item(node)) + 1;
            while (nIndex < _listView.ItemList.Count)
            {
                TreeTableViewNode childNode = Item2Node(_listView.ItemList[nIndex]);
                Debug.Assert(childNode != null);
                if (childNode.Level <= nLevel)
                {
                    return nIndex - 1;
                }
                ++nIndex;
            }
            return _listView.ItemList.Count - 1;
        }

        /// <summary>
        /// Removes the node's rows and mappings, children first. If it was the only selected row,
        /// the row now at its former index is selected afterwards, or the one before when it was
        /// the last row. Example: ten rows with the selected row 9 removed selects row 8. The
        /// target is clamped to the remaining rows and gets focus on the first view column.
        /// </summary>
        internal void NodeRemoved(TreeTableViewNode node)
        {
            _selNodes = null;
            try
            {
                int nSelectNextItemIndex = -1;
                BeginUpdate();

                if (node.Visible)
                {
                    ListViewItem item = Node2Item(node);
                    int nIndex = _listView.ItemList.IndexOf(item);
                    if (node.Selected && _listView.SelectedItemList.Count == 1)
                    {
                        int nIndexToSelect = nIndex;
                        if (item != null)
                        {
                            nSelectNextItemIndex = (nIndexToSelect + 1) != _listView.ItemList.Count ? nIndexToSelect : nIndexToSelect - 1;
                        }
                    }

                    foreach (TreeTableViewNode child in node.Nodes)
                    {
                        NodeRemoved(child);
                    }

                    RemoveFlat(nIndex, node);
                }
                else
                {
                    foreach (TreeTableViewNode child in node.Nodes)
                    {
                        NodeRemoved(child);
                    }
                }

                ITreeTableNode modelNode = GetModelNode(node);
                _nodeToModel.Remove(node);
                if (modelNode != null)
                {
                    _modelToNode.Remove(modelNode);
                }

                if (nSelectNextItemIndex >= 0 && _listView.ItemList.Count > 0)
                {
                    nSelectNextItemIndex = Math.Min(nSelectNextItemIndex,
                        _listView.ItemList.Count - 1);
                    ListViewItem nextItem = _listView.ItemList[nSelectNextItemIndex];
                    TreeTableViewNode nextNode = Item2Node(nextItem);
                    if (nextNode != null)
                    {
                        nextNode.Selected = true;
                        nextNode.Focus(GetModelColumnIndex(0));
                    }
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Old and new node are swapped inside one bracket, so only one repaint happens and
        /// selection events are held until the end.
        /// </summary>
        internal void NodeReplaced(int nIndex, TreeTableViewNode oldNode, TreeTableViewNode newNode)
        {
            try
            {
                BeginUpdate();

                NodeRemoved(oldNode);
                NodeInserted(nIndex, newNode);
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>
        /// Creates the row item and links it both ways, Tag to node and node.Item to item, before
        /// inserting it, so the link exists as soon as the item is in the list; then writes its
        /// search text and, if enabled, resizes columns.
        /// </summary>
        internal void InsertFlat(int nIndex, TreeTableViewNode node)
        {
            ListViewItem item = new ListViewItem();
            item.Tag = node;
            node.Item = item;
            _listView.ItemList.Insert(nIndex, item);
            UpdateIncrementalSearchStrings(node);
            if (_bKeepColumnWidthsAdjusted)
            {
                AdjustColumnWidths();
            }
        }

        /// <summary>
        /// Same as the single form for a block of nodes, but all items are built first and inserted
        /// with one InsertRange, and columns are resized once for the whole block.
        /// </summary>
        internal void InsertFlat(int nIndex, IEnumerable<TreeTableViewNode> nodes)
        {
            LList<ListViewItem> lvis = new LList<ListViewItem>();
            foreach (TreeTableViewNode node in nodes)
            {
                ListViewItem item = new ListViewItem();
                item.Tag = node;
                node.Item = item;
                lvis.Add(item);
                UpdateIncrementalSearchStrings(node);
            }
            _listView.ItemList.InsertRange(nIndex, lvis);
            if (_bKeepColumnWidthsAdjusted)
            {
                AdjustColumnWidths();
            }
        }

        /// <summary>
        /// Breaks the item/node link, clears the focus when the removed node had it, and removes by
        /// index when one is given, otherwise by item. Column autosizing runs after the bracket has
        /// closed, and AdjustColumnWidths itself skips while an outer bracket is still open.
        /// </summary>
        internal void RemoveFlat(int nIndex, TreeTableViewNode node)
        {
            try
            {
                BeginUpdate();

                ListViewItem item = Node2Item(node);
                item.Tag = null;
                node.Item = null;

                if (node == _focusedNode)
                {
                    _focusedNode = null;
                    _nFocusedModelColumnIndex = -1;
                }

                if (nIndex >= 0)
                {
                    _listView.ItemList.RemoveAt(nIndex);
                }
                else
                {
                    _listView.ItemList.Remove(item);
                }
            }
            finally
            {
                EndUpdate();
            }

            if (_bKeepColumnWidthsAdjusted)
            {
                AdjustColumnWidths();
            }
        }

        /// <summary>
        /// Every row in the range must carry a node, because each is unlinked, and the focus
        /// cleared if needed, before the block is removed in one call.
        /// </summary>
        internal void RemoveFlat(int nIndex, int nLength)
        {
            try
            {
                BeginUpdate();

                for (int i = 0; i < nLength; ++i)
                {
                    ListViewItem item = _listView.ItemList[nIndex + i];
                    TreeTableViewNode node = Item2Node(item);
                    if (node == _focusedNode)
                    {
                        _focusedNode = null;
                        _nFocusedModelColumnIndex = -1;
                    }
                    item.Tag = null;
                    node.Item = null;
                }
                _listView.ItemList.RemoveRange(nIndex, nLength);
            }
            finally
            {
                EndUpdate();
            }

            if (_bKeepColumnWidthsAdjusted)
            {
                AdjustColumnWidths();
            }
        }

        internal void Repaint()
        {
            _listView.Invalidate();
        }

        /// <summary>
        /// Inside an update bracket the whole list is invalidated, since EndUpdate repaints
        /// everything anyway; otherwise only the node's row rectangle.
        /// </summary>
        internal void Repaint(TreeTableViewNode node)
        {
            if (_nUpdateCount > 0)
            {
                _listView.Invalidate();
            }
            else
            {
                Rectangle rc = node.Bounds;
                _listView.Invalidate(rc);
            }
        }

        private void HandleClick(object sender, EventArgs e)
        {
            this.OnClick(e);
        }

        /// <summary>
        /// The list view reports the column's position in view order; subscribers receive the model
        /// index.
        /// </summary>
        private void HandleColumnClick(object sender, ColumnClickEventArgs e)
        {
            ColumnClickEventArgs evArgs =
                new ColumnClickEventArgs(GetModelColumnIndex(e.Column));
            OnColumnClick(evArgs);
        }

        /// <summary>
        /// The model index and requested width are passed on, and a Cancel set by a subscriber is
        /// copied back to stop the resize.
        /// </summary>
        private void HandleColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
        {
            ColumnWidthChangingEventArgs evArgs = new ColumnWidthChangingEventArgs(
                GetModelColumnIndex(e.ColumnIndex), e.NewWidth, e.Cancel);
            OnColumnWidthChanging(evArgs);
            e.Cancel = evArgs.Cancel;
        }

        /// <summary>
        /// Moves one header on the next timer tick. Example: moving view column 0 to target 3 among
        /// four: after removal three remain, the target drops to 2, and the column lands before
        /// what was column 3. Every header's Tag then rewrites the mapper, so both index arrays
        /// match the new order.
        /// </summary>
        class DelayedMoveColumnHandler
        {
            private TreeTableView _view;
            private int _viewColumnIndex;
            private int _viewColumnIndexTarget;

            public DelayedMoveColumnHandler(TreeTableView view, int viewColumnIndex, int viewColumnIndexTarget)
            {
                _view = view;
                _viewColumnIndex = viewColumnIndex;
                _viewColumnIndexTarget = viewColumnIndexTarget;
            }

            public void Handle()
            {
                try
                {
                    _view.BeginUpdate();
                    ColumnHeader header = _view._listView.Columns[_viewColumnIndex];
                    _view._listView.Columns.RemoveAt(_viewColumnIndex);
                    if (_viewColumnIndexTarget > _viewColumnIndex)
                    {
                        --_viewColumnIndexTarget;
                    }
                    _view._listView.Columns.Insert(_viewColumnIndexTarget, header);
                    for (int i = 0; i < _view._listView.Columns.Count; ++i)
                    {
                        header = _view._listView.Columns[i];
                        int nModelColumnIndex = (int)(header.Tag);
                        _view._columnIndexMapper.SetViewIndex(nModelColumnIndex, i);
                    }
                    _view.InvalidateCachedColumnInfo();
                }
                finally
                {
                    _view.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Runs on the tick after EndEdit failed with an exception: clears the re-entrancy flag,
        /// closes the editor without raising AfterEditCancelled, shows the exception message, and
        /// then reopens an editor on the same cell unless its editor is a one-click editor; in that
        /// case, or with no focused cell, AfterEditCancelled is raised instead.
        /// </summary>
        private class DelayedEndEditErrorHandler
        {
            private TreeTableView _view;
            private ITreeTableViewEditor _editor;
            private Exception _ex;

            public DelayedEndEditErrorHandler(TreeTableView view, ITreeTableViewEditor editor, Exception ex)
            {
                _view = view;
                _editor = editor;
                _ex = ex;
            }

            public void Handle()
            {
                _view._bInEndEdit = false;
                _view.EndEdit(true, true);
                DisplayMessage.Error(_ex.Message);
                if (_view._focusedNode != null && _view._nFocusedModelColumnIndex >= 0 &&
                    !_editor.OneClickEdit(_view._focusedNode, _view._nFocusedModelColumnIndex))
                {
                    _view.BeginEdit(_view._focusedNode, _view._nFocusedModelColumnIndex);
                }
                else
                {
                    TreeTableViewEditEventArgs e2 = new TreeTableViewEditEventArgs(_view._focusedNode,
                        _view._nFocusedModelColumnIndex, null);
                    _view.OnAfterEditCancelled(e2);
                }
            }
        }

        /// <summary>
        /// Builds the model-to-view array from the current header order and Tags and applies it
        /// through SetViewColumnIndices, which throws unless AllowColumnReorder is true.
        /// </summary>
        private void HandleColumnReordered()
        {
            int[] viewColumnIndices = new int[_listView.Columns.Count];
            for (int viewColumnIndex = 0; viewColumnIndex < _listView.Columns.Count; ++viewColumnIndex)
            {
                int nModelColumnIndex = (int)_listView.Columns[viewColumnIndex].Tag;
                viewColumnIndices[nModelColumnIndex] = viewColumnIndex;
            }
            SetViewColumnIndices(viewColumnIndices);
        }

        private void HandleColumnRClick(object sender, MouseEventArgs e)
        {
            OnColumnRClick(e);
        }

        private void HandleDoubleClick(object sender, EventArgs e)
        {
            this.OnDoubleClick(e);
        }

        /// <summary>
        /// Any drag activity cancels a pending slow-click edit, so dropping onto a focused cell
        /// does not open an editor.
        /// </summary>
        private void HandleDragDrop(object sender, DragEventArgs e)
        {
            _nDelayBeginEdit = -1;
            _rectDelayBeginEdit = Rectangle.Empty;
            this.OnDragDrop(e);
        }

        private void HandleDragEnter(object sender, DragEventArgs e)
        {
            _nDelayBeginEdit = -1;
            _rectDelayBeginEdit = Rectangle.Empty;
            this.OnDragEnter(e);
        }

        private void HandleDragLeave(object sender, EventArgs e)
        {
            _nDelayBeginEdit = -1;
            _rectDelayBeginEdit = Rectangle.Empty;
            this.OnDragLeave(e);
        }

        /// <summary>
        /// Dragging over a node cancels a pending slow-click edit, expands a collapsed node when
        /// the pointer is on its expand box, and at most every 100 ms makes the rows just above and
        /// below the hovered row visible, which scrolls the list near its edges. The first event
        /// always scrolls, since _nDelayAutoScroll starts at -1.
        /// </summary>
        private void HandleDragOver(object sender, DragEventArgs e)
        {
            _nDelayBeginEdit = -1;
            _rectDelayBeginEdit = Rectangle.Empty;
            Point position = this.PointToClient(new Point(e.X, e.Y));
            TreeTableViewNode node = GetNodeAt(position.X, position.Y);
            if (node != null)
            {
                Rectangle rc = node.GetBounds(GetModelColumnIndex(0), CellBoundsPortion.PlusMinus);
                if (rc.Contains(position) && !node.Expanded)
                {
                    node.Expand();
                }
            }

            if (DateTime.Now.Ticks - _nDelayAutoScroll > 100 * TimeSpan.TicksPerMillisecond)
            {
                _nDelayAutoScroll = DateTime.Now.Ticks;
                ListViewItem item = Node2Item(node);
                if (item != null)
                {
                    int nIndex = _listView.ItemList.IndexOf(item);
                    if (nIndex > 0)
                    {
                        _listView.ItemList[nIndex - 1].EnsureVisible();
                    }
                    if (nIndex < _listView.ItemList.Count - 1)
                    {
                        _listView.ItemList[nIndex + 1].EnsureVisible();
                    }
                }
            }

            OnDragOver(e);
        }

        private void HandleEnter(object sender, EventArgs e)
        {
            this.OnEnter(e);
        }

        private void HandleGiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            this.OnGiveFeedback(e);
        }

        private void HandleGotFocus(object sender, EventArgs e)
        {
            OnGotFocus(e);
        }

        private void HandleHelpRequested(object sender, HelpEventArgs e)
        {
            this.OnHelpRequested(e);
        }

        private void HandleItemActivate(object sender, EventArgs e)
        {
            OnNodeActivate(e);
        }

        #endregion

        #region Protected members

        /// <summary>
        /// Clears the nodes while the collection handlers are still attached, so the flat list and
        /// maps are emptied, then detaches from the node collection and the model and disposes the
        /// tool tip, the designer container and the inner list view.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Nodes.Clear();
                _nodes.Inserted -= new TreeTableViewNodeCollectionEventHandler(OnNodesInserted);
                _nodes.Removed -= new TreeTableViewNodeCollectionEventHandler(OnNodesRemoved);
                _nodes.Replaced -= new TreeTableViewNodeCollectionEventHandler(OnNodesReplaced);
                _nodes.Cleared -= new TreeTableViewNodeCollectionEventHandler(OnCleared);
                if (_model != null)
                {
                    _model.ColumnsChanged -= OnModelColumnsChanged;
                    _model.Inserted -= OnModelInserted;
                    _model.Removed -= OnModelRemoved;
                    _model.StructureChanged -= OnModelStructureChanged;
                    _model.Changed -= OnModelChanged;
                }
                if (_toolTip != null)
                {
                    _toolTip.Dispose();
                }
                if (components != null)
                {
                    components.Dispose();
                }

                _listView.Clear();
                _listView.Dispose();

                _model = null;
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Designer Members

        private IContainer components;
        private ToolTip _toolTip;

        /// <summary>
        /// The tool tip is created in the components container, so disposing the container also
        /// releases it.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            _toolTip = new ToolTip(components);

            this.SuspendLayout();
            // 
            // TreeTableView
            // 
            this.Name = "TreeTableView";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
