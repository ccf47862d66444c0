/*
 * Shows a property model as a two-column tree table, with a toolbar for filtering by category,
 * sorting by name or type, ascending or descending, and an expert toggle that switches between all
 * categories and the last chosen one. The model comes from the provider, or is an empty
 * PropertyModel when there is none; each reload goes through LoadProperties, which saves selection
 * and expansion, calls the model's Load, then restores expansion, selection and the topmost row.
 * The column-width handlers keep the two columns inside the client width left of the vertical
 * scrollbar, with at least MIN_COLUMN_WIDTH each. Flag fields guard against re-entry while the
 * view is being rebuilt or restored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.PropertyView.Collections;
using PELTELOR.ElreVia.PInvoke;

namespace PELTELOR.ElreVia.PropertyView.Controls
{
    public partial class PropertyControl : System.Windows.Forms.UserControl
    {
        #region members

        /// <summary>
        /// Cast to PropertyModel from the provider's model or created empty; the view, sort
        /// properties and category list all read from it, so it is never null once OnLoad or the
        /// provider setter has run.
        /// </summary>
        private PropertyModel _model;
        IPropertyModelProvider _modelProvider;
        private bool _bInLoadSaveProperties;
        /// <summary>
        /// Re-entry guard for EnablePropertyNodes, which runs from scroll, size and expand handlers
        /// that the walk over the view can set off again.
        /// </summary>
        private bool _bInEnablePropertyNodes;
        /// <summary>
        /// Set while RestoreExpandedNodes runs so StoreExpandedNodes does not capture the
        /// half-restored tree and overwrite the saved state.
        /// </summary>
        private bool _bInRestoreExpandedNodes;
        private bool _bInRestoreSelectedNodes;
        /// <summary>
        /// Last recorded column widths, filled by SetColumnWidths and exposed through ColumnWidths;
        /// UpdateColumnWidths reuses only its first entry as the wished first-column width.
        /// </summary>
        private int[] _nColumnWidths;
        private bool _bShowExpert;
        /// <summary>
        /// Expanded node ids kept here when the provider has no persistence guid, so expansion
        /// survives a reload within this control's lifetime.
        /// </summary>
        private string[] _tempExpandedNodes;
        /// <summary>
        /// Selected node ids and their child counts saved by StoreSelectedNodes just before the
        /// model is reloaded.
        /// </summary>
        private SelectedNode[] _tempSelectedNodes;

        /// <summary>
        /// The public events below add and remove handlers on these fields through
        /// WeakMulticastDelegate.CombineUnique and Remove, and raise them with Invoke on an object
        /// array of sender and args.
        /// </summary>
        private WeakMulticastDelegate _ehColumnWidthsChanged;
        private WeakMulticastDelegate _ehRightClicked;
        private WeakMulticastDelegate _ehDoubleClicked;

        /// <summary>
        /// Lower bound in pixels for either column; the clamps reserve this much for the second
        /// column when limiting the first.
        /// </summary>
        private const int MIN_COLUMN_WIDTH = 15;

        /// <summary>
        /// Win32 non-client hit-test message and the result code it returns for the vertical
        /// scrollbar, used by IsVerticalScrollbarVisible.
        /// </summary>
        private const int WM_NCHITTEST_MESSAGE = 0x84;
        private const int HTVSCROLL = 7;

        /// <summary>
        /// Last scrollbar state seen by the Paint handler; a change triggers AdaptColumnWidths so
        /// the columns give up or take back the scrollbar's width.
        /// </summary>
        private bool _oldVerticalScrollbarVisible = false;

        private System.Windows.Forms.Panel _panelDescription;
        private System.Windows.Forms.GroupBox _groupBoxDesciption;
        private System.Windows.Forms.Label _labelDescription;
        private TD.SandBar.ToolBar _toolBar;
        private TD.SandBar.DropDownMenuItem _filterMenuItem;
        private TD.SandBar.DropDownMenuItem _sortByMenuItem;
        private TD.SandBar.DropDownMenuItem _sortOrderMenuItem;
        private TD.SandBar.MenuButtonItem _sortByTypeMenuItem;
        private TD.SandBar.MenuButtonItem _sortByNameMenuItem;
        private TD.SandBar.MenuButtonItem _sortAscendingMenuItem;
        private TD.SandBar.MenuButtonItem _sortDescendingMenuItem;
        private TD.SandBar.ButtonItem _expertButtonItem;
        
        private TreeTableView _treeTableView;

        private System.ComponentModel.IContainer components;

        #region variables for limiting width of first column
        /// <summary>
        /// Set when OnColumnWidthChanging clamps a drag, so the following OnColumnWidthChanged
        /// restores the clamped width instead of recording the oversized one.
        /// </summary>
        private bool _bColumnWidthLimited = false;
        private int _iLimitedColumnWidth;
        /// <summary>
        /// Client width minus the vertical scrollbar when it is visible, refreshed by
        /// DetermineAvailableHorizontalSpace.
        /// </summary>
        private int _iAvailableHorizontalSpace;
        /// <summary>
        /// Widths from the last change whose sum fitted the available space; OnColumnWidthChanged
        /// reverts to them when a change overflows.
        /// </summary>
        private int[] _lastValidColumnsWidths = null;
        /// <summary>
        /// Set by a header double-click and cleared at the end of OnColumnWidthChanged, so only the
        /// width change that follows the double-click is treated specially.
        /// </summary>
        private bool _bChangeOfColumnWidthByHeaderDoubleClick = false;
        #endregion variables for limiting width of first column

        #endregion members

        #region construction / destruction

        public PropertyControl()
        {
            // Width handlers are attached after InitializeComponent, so the designer's layout does
            // not run through the clamping logic; the expert button starts hidden because
            // _bShowExpert is false until ShowExpert is set.
            InitializeComponent();
            _expertButtonItem.Visible = _bShowExpert;
            _treeTableView.ColumnWidthChanged += OnColumnWidthChanged;
            _treeTableView.ColumnWidthChanging += OnColumnWidthChanging;
            // The last column is not resizable by the user; its width is always derived from the
            // first column and the available space.
            _treeTableView.LastColumnResizable = false;
            _treeTableView.OnlyWhenFocused = true;
            _treeTableView.ColumnDblClick += OnColumnHeaderDblClick;
        }

        #endregion construction / destruction

        #region properties

        public bool ShowExpert
        {
            get { return (_bShowExpert); }
            set
            {
                // Only changes button visibility; the current category filter stays as it is.
                _bShowExpert = value;
                _expertButtonItem.Visible = _bShowExpert;
            }
        }

        public IPropertyModelProvider PropertyModelProvider
        {
            get { return (_modelProvider); }
            set
            {
                // set provider
                _modelProvider = value;

                // reload model
                if (_modelProvider != null && _modelProvider.PropertyModel != null)
                {
                    // The provider's model is used only if it is a PropertyModel, since the cast
                    // throws otherwise; an existing provider link on the model is kept, unlike
                    // OnLoad, which always overwrites it.
                    _model = (PropertyModel)_modelProvider.PropertyModel;
                    if (_model.PropertyModelProvider == null)
                        _model.PropertyModelProvider = _modelProvider;
                    _model.Reload();
                }
                else
                    _model = new PropertyModel();
                
                // Binding, loading, width update and menu rebuild run inside
                // BeginUpdate/EndUpdate, with EndUpdate in finally so a failed load does not leave
                // the view frozen.
                try
                {
                    _treeTableView.BeginUpdate();
                    _treeTableView.Model = _model;

                    // reload properties
                    LoadProperties(false);
                    UpdateColumnWidths();
                    // Rebuilt after loading because the category list comes from the freshly
                    // loaded model.
                    ReloadCommandBar();
                }
                finally
                {
                    _treeTableView.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Reloads from the current model without swapping it, keeping selection and expansion
        /// through LoadProperties; use after the provider's data changed in place.
        /// </summary>
        public void UpdateModel()
        {
            try
            {
                _treeTableView.BeginUpdate();

                // reload properties
                LoadProperties(false);
                UpdateColumnWidths();
                ReloadCommandBar();
            }
            finally
            {
                _treeTableView.EndUpdate();
            }
        }

        public void EndEdit(bool bCancelEdit)
        {
            _treeTableView.EndEdit(bCancelEdit);
        }

        /// <summary>
        /// Set this before the handle exists to restore saved widths; UpdateColumnWidths then
        /// applies its first entry, and every user width change overwrites the array.
        /// </summary>
        public int[] ColumnWidths
        {
            get { return _nColumnWidths; }
            set { _nColumnWidths = value; }
        }

        /// <summary>
        /// Raised from OnColumnWidthChanged after _nColumnWidths has been refreshed, so handlers
        /// can read ColumnWidths to persist them.
        /// </summary>
        public event System.EventHandler ColumnWidthsChanged
        {
            add { _ehColumnWidthsChanged = WeakMulticastDelegate.CombineUnique(_ehColumnWidthsChanged, value); }
            remove { _ehColumnWidthsChanged = WeakMulticastDelegate.Remove(_ehColumnWidthsChanged, value); }
        }

        /// <summary>
        /// Forwards the tree view's right-click with the position wrapped in
        /// PropertyControlMouseEventArgs and this control as sender.
        /// </summary>
        public event PropertyControlMouseEventHandler RightClicked
        {
            add { _ehRightClicked = WeakMulticastDelegate.CombineUnique(_ehRightClicked, value);}
            remove { _ehRightClicked = WeakMulticastDelegate.Remove(_ehRightClicked, value);}
        }

        public event PropertyControlMouseEventHandler DoubleClicked
        {
            add { _ehDoubleClicked = WeakMulticastDelegate.CombineUnique(_ehDoubleClicked, value); }
            remove { _ehDoubleClicked = WeakMulticastDelegate.Remove(_ehDoubleClicked, value); }
        }

        #endregion properties

        #region public methods

        public void ChangeSelection(IPropertyNode[] nodes)
        {
            // The current selection is copied to an array first so the loop does not iterate the
            // live selection collection while deselecting it.
            TreeTableViewNode[] sel = new TreeTableViewNode[_treeTableView.SelectedNodes.Count];
            _treeTableView.SelectedNodes.CopyTo(sel, 0);
            foreach (TreeTableViewNode viewnode in sel)
                viewnode.Selected = false;
            // Only the first node found in the view gets focus and is scrolled into view; nodes
            // that have no view node are skipped.
            bool first = true;
            foreach (IPropertyNode node in nodes)
            {
                PropertyNode modelnode = _model.GetModelNode(node) as PropertyNode;
                TreeTableViewNode viewnode = _treeTableView.GetViewNode(modelnode);
                if (viewnode != null)
                {
                    viewnode.Selected = true;
                    if (first)
                    {
                        viewnode.Focus();
                        viewnode.EnsureVisible();
                        first = false;
                    }
                }
            }
        }

        public void SelectAll()
        {
            try
            {
                _treeTableView.BeginUpdate();
                // Walks NextVisibleNode from the first root, so nodes under collapsed parents are
                // not selected.
                TreeTableViewNode ndCurrent = _treeTableView.Nodes.Count > 0 ? _treeTableView.Nodes[0] : null;
                while (ndCurrent != null)
                {
                    ndCurrent.Selected = true;

                    ndCurrent = ndCurrent.NextVisibleNode;
                }
            }
            finally
            {
                _treeTableView.EndUpdate();
            }
        }

        public void CollapseAll()
        {
            _treeTableView.CollapseAll();
        }

        public void ExpandAll()
        {
            _treeTableView.ExpandAll();
        }

        /// <summary>
        /// When the node has no view node yet, its parent is expanded once and the lookup is
        /// retried; this reaches only one level, so a node whose parent is also collapsed still
        /// yields null.
        /// </summary>
        public TreeTableViewNode GetViewNode(IPropertyNode modelNode)
        {
            TreeTableViewNode ret = (modelNode == null) ? null : _treeTableView.GetViewNode((PropertyNode)modelNode);
            if (ret == null && modelNode != null && modelNode.ParentNode != null)
            {
                //expand parent
                TreeTableViewNode tree = _treeTableView.GetViewNode((PropertyNode)modelNode.ParentNode);
                if (tree != null)
                    _treeTableView.BeginExpand(tree, false);

                //get again
                ret = _treeTableView.GetViewNode((PropertyNode)modelNode);
            }
            return (ret);
        }

        /// <summary>
        /// Maps each selected view node to its model node and then to the provider's node, keeping
        /// the order of the view's SelectedNodes.
        /// </summary>
        public IPropertyNode[] GetSelectedNodes()
        {
            IPropertyNode[] nodes = new IPropertyNode[_treeTableView.SelectedNodes.Count];
            for (int i = 0; i < _treeTableView.SelectedNodes.Count; ++i)
            {
                TreeTableViewNode viewnode = _treeTableView.SelectedNodes[i];
                IPropertyNode modelnode = _treeTableView.GetModelNode(viewnode) as IPropertyNode;
                IPropertyNode providernode = _model.GetProviderNode(modelnode);
                nodes[i] = providernode;
            }
            return nodes;
        }

        /// <summary>
        /// A null or unmapped node can only cancel an edit: with bCancelEdit it passes a null view
        /// node, otherwise nothing happens.
        /// </summary>
        public void SetEditPositionOffset(IPropertyNode node, int nIndex, long lPositionOffset, bool bCancelEdit)
        {
            if (node != null)
            {
                IPropertyNode modelnode = _model.GetModelNode(node);
                if (modelnode != null)
                {
                    TreeTableViewNode viewnode = _treeTableView.GetViewNode((PropertyNode)modelnode);
                    _treeTableView.SetEditPositionOffset(viewnode, nIndex, lPositionOffset, bCancelEdit);
                }
                else
                {
                    if (bCancelEdit)
                        _treeTableView.SetEditPositionOffset(null, 0, 0, bCancelEdit);
                }
            }
            else
            {
                if (bCancelEdit)
                    _treeTableView.SetEditPositionOffset(null, 0, 0, bCancelEdit);
            }
        }

        /// <summary>
        /// Returns 0 when the node has no model counterpart.
        /// </summary>
        public long GetEditPositionOffset(IPropertyNode node, int nIndex)
        {
            IPropertyNode modelnode = _model.GetModelNode(node);
            if (modelnode != null)
            {
                TreeTableViewNode viewnode = _treeTableView.GetViewNode((PropertyNode)modelnode);
                return (_treeTableView.GetEditPositionOffset(viewnode, nIndex));
            }
            return (0);
        }
        
        public int GetSelectionCount()
        {
            return (_treeTableView.SelectedNodes.Count);
        }

        public int GetNodeCount()
        {
            return (_treeTableView.Nodes.Count);
        }
        
        /// <summary>
        /// Sort settings live on the model; setting them does not reload, so callers follow with
        /// LoadProperties.
        /// </summary>
        public bool SortByType
        {
            get
            {
                return (_model.SortByType);
            }
            set
            {
                _model.SortByType = value;
            }
        }
        
        public string SortByCategory
        {
            get
            {
                return (_model.SortByCategory);
            }
            set
            {
                // Also syncs the filter menu checks and swaps the expert button icon: the checked
                // icon when no category is set and all properties are shown, the unchecked one
                // when a category filter is active.
                _model.SortByCategory = value;
                SetCategoryCheckBox(value);
                // A new resource manager is created on each set just to fetch one of the two
                // icons.
                ComponentResourceManager resources = new ComponentResourceManager(typeof(PropertyControl));
                //Wenn keine Kategoie ausgewählt ist dann zeige alle Eigenschaften
                if (string.IsNullOrEmpty(value))
                {
                    _expertButtonItem.Icon = ((System.Drawing.Icon)(resources.GetObject("_expertButtonItem.Icon")));
                }
                else
                {
                    _expertButtonItem.Icon = ((System.Drawing.Icon)(resources.GetObject("_expertButtonItemUnchecked.Icon")));
                }
            }
        }
        
        public bool SortAscending
        {
            get
            {
                return (_model.SortAscending);
            }
            set
            {
                _model.SortAscending = value;
            }
        }
        #endregion public methods

        #region private methods
        protected override void Dispose(bool disposing)
        {
            if (disposing && (null != this.components))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
                
        /// <summary>
        /// Rebuilds the filter dropdown: the show-all entry comes first, then one entry per model
        /// category, with the first category starting a new menu group.
        /// </summary>
        private void ReloadCommandBar()
        {
            _filterMenuItem.Items.Clear();
            
            //Setze dieses Kommando so, dass es vor allen anderen eingetragen wird.
            _filterMenuItem.Items.Add(PropertyControlStrings.PropertyControl_Show_AllCategories, OnBtnShowAllCategoriesClick);

            string[] values = _model.GetCategories();
            bool beginGroup = true;
            // A null category list leaves only the show-all entry.
            if (values != null)
            foreach (string s in values)
            {
                TD.SandBar.MenuButtonItem mb = new TD.SandBar.MenuButtonItem(s, OnFilterByCategory); 
                mb.BeginGroup = beginGroup;
                beginGroup = false;
                _filterMenuItem.Items.Add(mb);
            }

            // Re-applies the check marks so the entry for the active category, or show-all when
            // none, stays checked after the rebuild.
            SetCategoryCheckBox(SortByCategory);
        }
        private void OnRightClicked(Object sender, TreeTableViewMouseEventArgs args)
        {
            if (_ehRightClicked != null)
            {
               PropertyControlMouseEventArgs e = new PropertyControlMouseEventArgs(args.Position);
               _ehRightClicked.Invoke(new object[] { this, e });
            }
       }
        private void OnDoubleClicked(Object sender, TreeTableViewMouseEventArgs args)
        {
            if (_ehDoubleClicked != null)
            {
                PropertyControlMouseEventArgs e = new PropertyControlMouseEventArgs(args.Position);
                _ehDoubleClicked.Invoke(new object[] { this, e });
            }
        }

        /// <summary>
        /// Switching sort mode clears any category filter first, so the sorted list shows all
        /// properties.
        /// </summary>
        private void OnSortByName(object sender, EventArgs e)
        {
            SortByCategory = "";
            SortByType = false;
            LoadProperties(false);
            UpdateColumnWidths();
        }

        private void OnSortByType(object sender, EventArgs e)
        {
            SortByCategory = "";
            SortByType = true;
            LoadProperties(false);
            UpdateColumnWidths();
        }

        /// <summary>
        /// The menu entry's text is the category name passed to the model, so entry texts must
        /// match the model's category names.
        /// </summary>
        private void OnFilterByCategory(object sender, EventArgs e)
        {
            TD.SandBar.MenuButtonItem mb = sender as TD.SandBar.MenuButtonItem;
                       
            ResetCheckboxes();
            // The clicked entry is checked here and SortByCategory re-syncs all checks through
            // SetCategoryCheckBox.
            mb.Checked = true;
            
            //treeview aufrufen
            SortByCategory = mb.Text;
            LoadProperties(false);
            UpdateColumnWidths();
        }
        /// <summary>
        /// bekommt alle kategorieeinträge in der toolbar
        /// </summary>
        private TD.SandBar.MenuButtonItem[] AllCategoryItems
        {
            get
            {
                // Every item in the filter dropdown must be a MenuButtonItem, since they are
                // copied into a MenuButtonItem array.
                TD.SandBar.MenuButtonItem[] items = new TD.SandBar.MenuButtonItem[_filterMenuItem.Items.Count];
                _filterMenuItem.Items.CopyTo(items, 0);
                return items;
            }

        }

        private void OnSortAscending(object sender, EventArgs e)
        {
            // Changes only the order; the category filter is kept.
            SortAscending = true;
            LoadProperties(false);
            UpdateColumnWidths();
        }

        private void OnSortDescending(object sender, EventArgs e)
        {
            SortAscending = false;
            LoadProperties(false);
            UpdateColumnWidths();
        }

        #endregion private methods

        #region events
        /// <summary>
        /// Runs the same load sequence as the provider setter, but always sets the provider on the
        /// model, so a provider assigned before the control loads is bound here.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            
            //load
            if (_modelProvider != null && _modelProvider.PropertyModel != null)
            {
                _model = (PropertyModel)_modelProvider.PropertyModel;
                _model.PropertyModelProvider = _modelProvider;
                _model.Reload();
            }
            else
                _model = new PropertyModel();

            try
            {
                _treeTableView.BeginUpdate();
                _treeTableView.Model = _model;

                // load properites
                LoadProperties(false);
                UpdateColumnWidths();
                ReloadCommandBar();
            }
            finally
            {
                _treeTableView.EndUpdate();
            }
        }

        /// <summary>
        /// Snapshots the current widths of all view columns into _nColumnWidths, replacing the
        /// array so ColumnWidths returns the new values.
        /// </summary>
        private void SetColumnWidths()
        {
            System.Windows.Forms.ListView.ColumnHeaderCollection columns = _treeTableView.Columns;
            _nColumnWidths = new int[columns.Count];
            for(int i=0; i<_nColumnWidths.Length; i++) 
            { 
                _nColumnWidths[i] = columns[i].Width;
            }
        }

        /// <summary>
        /// Example: client width 400 with the vertical scrollbar shown and
        /// SystemInformation.VerticalScrollBarWidth 17 gives 383 px to share between the columns.
        /// </summary>
        private void DetermineAvailableHorizontalSpace()
        {
            int availableSpace = _treeTableView.ClientSize.Width;
            if (IsVerticalScrollbarVisible())
            {
                availableSpace -= SystemInformation.VerticalScrollBarWidth;
            }
            _iAvailableHorizontalSpace = availableSpace;
        }


        /// <summary>
        /// Only first-column drags are handled; the second column is sized from what remains of the
        /// available space.
        /// </summary>
        private void OnColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
        {
            Debug.Assert(_treeTableView.Columns.Count == 2, "_treeTableView.Columns.Count == 2");
            
            DetermineAvailableHorizontalSpace();

            // limit first column width on change
            if (0 == e.ColumnIndex)
            {
                // Clamps the first column between MIN_COLUMN_WIDTH and the available space minus
                // MIN_COLUMN_WIDTH; with 300 px available a drag to 320 becomes 285, leaving 15
                // for the second column.
                int correctedFirstColumnWidth = Math.Max(MIN_COLUMN_WIDTH, Math.Min(_iAvailableHorizontalSpace - MIN_COLUMN_WIDTH, e.NewWidth));
                if (e.NewWidth > correctedFirstColumnWidth)
                {
                    e.NewWidth = correctedFirstColumnWidth;
                    // Canceling keeps the oversized width from being applied; the flag tells
                    // OnColumnWidthChanged to reset to _iLimitedColumnWidth instead of treating
                    // this as a normal change.
                    e.Cancel = true;   //prevents from setting the value directly after this method call
                    // note setting this bool variable avoids endless loop, while resetting width of first colmn (the reset triggers this method again)
                    _bColumnWidthLimited = true;
                    _iLimitedColumnWidth = correctedFirstColumnWidth;
                }

                // adapt current width of the *other* column, while shrinking
                if (e.NewWidth < _treeTableView.Columns[0].Width)
                    BeginInvoke(new TwoIntDelegate(AssignSecondColumnWidth), new object[] { _iAvailableHorizontalSpace, e.NewWidth });
                else
                    AssignSecondColumnWidth(_iAvailableHorizontalSpace, e.NewWidth);
            }
        }


        /// <summary>
        /// Gives the second column whatever the first leaves, never less than MIN_COLUMN_WIDTH;
        /// with 300 available and a first width of 120 the second becomes 180.
        /// </summary>
        private void AssignSecondColumnWidth(int availableSpace, int firstColWidth)
        {
            Debug.Assert(_treeTableView.Columns.Count == 2, "_treeTableView.Columns.Count == 2");
            
            int secondColWidth = Math.Max(MIN_COLUMN_WIDTH, availableSpace - firstColWidth);
            _treeTableView.Columns[1].Width = secondColWidth;
        }


        /// <summary>
        /// Only sets a flag; the width change that follows the double-click is handled in
        /// OnColumnWidthChanged.
        /// </summary>
        private void OnColumnHeaderDblClick(object sender, ColumnClickEventArgs e)
        {
            _bChangeOfColumnWidthByHeaderDoubleClick = true;
        }

        /// <summary>
        /// Runs after every width change, including the ones this class makes itself, so each
        /// branch must leave the widths settled to avoid repeating.
        /// </summary>
        private void OnColumnWidthChanged(object sender, EventArgs e)
        {
            // we need to adapt the current widths of the two columns, since otherwise the
            // width of the first column may be partially covered by the second column, in particular when
            // the width of the treeview control is shortened while being dragged with the mouse
            if (_bColumnWidthLimited)
            {
                // The flag is cleared before setting the width so the change made here goes
                // through the normal branch on the next call.
                _bColumnWidthLimited = false;
                TreeTableView ttv = sender as TreeTableView;
                if (ttv != null)
                    if (ttv.Columns[0].Width > _iLimitedColumnWidth)
                        ttv.Columns[0].Width = _iLimitedColumnWidth; // reset old with
            }
            else
            {
                TreeTableView ttv = sender as TreeTableView;
                if (ttv != null)
                {
                    int totWidth = 0;
                    ListView.ColumnHeaderCollection columns = ttv.Columns;
                    // The loop bound is the column count of the view.
                    int[] columnWidths = new int[columns.Count];
                    for (int i = 0; i < columns.Count; i++)
                    {
                        totWidth += columns[i].Width;
                        columnWidths[i] = columns[i].Width;
                    }

                    // After a header double-click the first column keeps its new width and the
                    // second fills the rest; this path indexes two columns directly.
                    if (_bChangeOfColumnWidthByHeaderDoubleClick)
                    {
                        _lastValidColumnsWidths = new int[columns.Count];
                        _lastValidColumnsWidths[0] = columns[0].Width;
                        _lastValidColumnsWidths[1] = _iAvailableHorizontalSpace - columns[0].Width;
                        columns[1].Width = _lastValidColumnsWidths[1];
                    }
                    else if (totWidth <= _iAvailableHorizontalSpace)
                        _lastValidColumnsWidths = columnWidths;
                    else if (_lastValidColumnsWidths != null)
                    {
                        for (int i = 0; i < columns.Count; i++)
                        {
                            columns[i].Width = _lastValidColumnsWidths[i];
                        }
                    }
                }
            }

            // Every path records the resulting widths and raises ColumnWidthsChanged, then clears
            // the double-click flag so it affects only this one change.
            SetColumnWidths();
            RaiseColumnWidthsChanged(EventArgs.Empty);
            _bChangeOfColumnWidthByHeaderDoubleClick = false;
        }

        /// <summary>
        /// Renewed allocation of the available space among both columns, while favouring the width of the first column
        /// </summary>
        private void AdaptColumnWidths()
        {
            Debug.Assert(_treeTableView.Columns.Count == 2, "_treeTableView.Columns.Count == 2");

            AssignColumnWidths(_treeTableView.Columns[0].Width);
        }
 

        /// <summary>
        /// Example: 400 client width, scrollbar visible at 17 px, wished 133 gives first 133 and
        /// second 250; a wish of 500 is clamped to 368 with second 15.
        /// </summary>
        private void AssignColumnWidths(int wishedFirstColumnWidth)
        {
            Debug.Assert(_treeTableView.Columns.Count == 2, "_treeTableView.Columns.Count == 2");

            int availableSpace = _treeTableView.ClientSize.Width;
            if (IsVerticalScrollbarVisible())
            {
                availableSpace -= SystemInformation.VerticalScrollBarWidth;
            }
            int firstColWidth = Math.Max(MIN_COLUMN_WIDTH, Math.Min(availableSpace - MIN_COLUMN_WIDTH, wishedFirstColumnWidth));
            int secondColWidth = Math.Max(MIN_COLUMN_WIDTH, availableSpace - firstColWidth);
            // Order matters: when the first column grows, the second shrinks first; when it
            // shrinks, the first is set first, so the sum never briefly exceeds the space and
            // trips the overflow revert.
            if (firstColWidth > _treeTableView.Columns[0].Width)
            {
                _treeTableView.Columns[1].Width = secondColWidth;
                _treeTableView.Columns[0].Width = firstColWidth;
            }
            else
            {
                _treeTableView.Columns[0].Width = firstColWidth;
                _treeTableView.Columns[1].Width = secondColWidth;
            }
        }

        /// <summary>
        /// Gets bolean indication, if the vertical scrollbar is visible (using the suggested sample point, since otherwise, results are inconsistent)
        /// Note: this workaround uses a Win32 direct communication, it is used instead of inconsistently returned values of other means tried
        /// </summary>
        bool IsVerticalScrollbarVisible()
        {
            // Takes a point three pixels in from the right edge near the top, converts it to
            // screen coordinates and packs it into the hit-test lParam with X in the low 16 bits
            // and Y in the high 16 bits.
            Point p = new Point(_treeTableView.Width-3, 3);
            p = _treeTableView.PointToScreen(p);
            uint val = (uint)p.X | (((uint)p.Y) << 16);

            // Sends WM_NCHITTEST to the view's first child control and compares the hit code with
            // HTVSCROLL; this needs that child to exist and have a handle.
            return (HTVSCROLL == User32.SendMessage(_treeTableView.Controls[0].Handle, WM_NCHITTEST_MESSAGE, 0, val));
        }

        /// <summary>
        /// Protected so subclasses can raise ColumnWidthsChanged; handlers are invoked with this
        /// control as sender.
        /// </summary>
        protected void RaiseColumnWidthsChanged(EventArgs e)
        {
            if (_ehColumnWidthsChanged != null)
            {
                _ehColumnWidthsChanged.Invoke(new object[] { this, e });
            }
        }

        /// <summary>
        /// Does nothing before the handle exists, since the scrollbar check and client size are
        /// needed; OnLoad and later reloads call it again.
        /// </summary>
        private void UpdateColumnWidths()
        {
            if (IsHandleCreated)
            {
                try
                {
                    _treeTableView.BeginUpdate();

                    ListView.ColumnHeaderCollection columns = _treeTableView.Columns;
                    // Without stored widths the first column gets a third of the view width, for
                    // example 100 of 300, and the result is recorded as the new stored widths.
                    if (null == _nColumnWidths || _nColumnWidths.Length == 0)
                    {
                        AssignColumnWidths(_treeTableView.Width/3);
                        SetColumnWidths();
                    }
                    else
                    {
                        AssignColumnWidths(_nColumnWidths[0]);
                    }
                }
                finally
                {
                    _treeTableView.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Ids that do not resolve to a node, or to a node with no view node, are skipped.
        /// </summary>
        private void ExpandNodesByIds(IEnumerable<string> nodeIdsToExpand)
        {
            Debug.Assert(nodeIdsToExpand != null, "nodeIdsToExpand != null");

            foreach (string uniqueNodeId in nodeIdsToExpand)
            {
                PropertyNode propertyNode = (PropertyNode)_model.GetNodeFromStringId(uniqueNodeId);
                if (propertyNode != null)
                {
                    TreeTableViewNode treeNode = _treeTableView.GetViewNode(propertyNode);
                    if (treeNode != null)
                    {
                        // Expands the whole subtree of the node, then walks up expanding each
                        // ancestor so the node becomes reachable.
                        treeNode.ExpandAll();
                        while (treeNode != null) // Expand all parent nodes
                        {
                            treeNode.Expand();
                            treeNode = treeNode.Parent;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the expansion rule from the provider: without IPropertyModelProvider2 everything
        /// is expanded; otherwise its ExpansionType picks expand all, collapse all, or restore the
        /// saved ids.
        /// </summary>
        private void RestoreExpandedNodes()
        {
            try
            {
                if ((_modelProvider is IPropertyModelProvider2) == false)
                {
                    // no extended persistence -> expand all as default action
                    _treeTableView.ExpandAll();
                }
                else
                {
                    _bInRestoreExpandedNodes = true;

                    string[] nodes = null;
                    IPropertyModelProvider2 persistence = _modelProvider as IPropertyModelProvider2;

                    if (PropertyNodeExpansionType.EXPAND_ALL == persistence.ExpansionType)
                        _treeTableView.ExpandAll();
                    else if (PropertyNodeExpansionType.COLLAPSE_ALL == persistence.ExpansionType)
                        _treeTableView.CollapseAll();
                    else if (PropertyNodeExpansionType.EXPAND_AS_BEFORE == persistence.ExpansionType)
                    {
                        // A non-empty persistence guid means the provider stores ids itself;
                        // otherwise the ids saved locally in _tempExpandedNodes by
                        // StoreExpandedNodes are used.
                        if (Guid.Empty != persistence.PersistenceGuid)
                        { // the persistence is capable of automatic storing/loading the expanded nodes
                            nodes = persistence.GetExpandedNodes(persistence.PersistenceGuid);
                        }
                        else
                        { // the persistence is outparamterized => the client controls the storing/loading outside
                          // the persistence is smart enough that we are able to store/load the expanded nodes in a temporary variable
                            nodes = _tempExpandedNodes;
                        }

                        if (null != nodes)
                        {
                            // Each saved id is expanded on its own without expanding ancestors, so
                            // an id whose parent is collapsed only takes effect once the parent
                            // opens.
                            foreach (string uniqueNodeId in nodes)
                            {
                                PropertyNode propertyNode = (PropertyNode)_model.GetNodeFromStringId(uniqueNodeId);
                                TreeTableViewNode treeNode = _treeTableView.GetViewNode(propertyNode);
                                if (treeNode != null)
                                    treeNode.Expand();
                            }
                        }
                    }
                }
            }
            finally
            {
                // Cleared in finally so a failed restore does not block later saves of expanded
                // nodes.
                _bInRestoreExpandedNodes = false;
            }
        }

        /// <summary>
        /// Only providers implementing IPropertyModelProvider4 store a topmost node; the saved
        /// qualified name is matched row by row against the visible rows.
        /// </summary>
        private void RestoreTopmostNode()
        {
            // cast to version 4
            IPropertyModelProvider4 persistence4 = _modelProvider as IPropertyModelProvider4;
            if (persistence4 != null)
            {
                string nodeId = persistence4.GetTopmostNode(persistence4.PersistenceGuid);
                if (!string.IsNullOrEmpty(nodeId))
                {
                    bool bFound = false;
                    int iEntries = _treeTableView.VisibleRowCount;
                    int iEntry = 0;
                    // Linear scan over the visible rows, stopping at the first row whose qualified
                    // name equals the saved id, which then becomes TopNode; no match leaves the
                    // scroll position unchanged.
                    while (!bFound && iEntry < iEntries)
                    {
                        string qualifiedNodeId = string.Empty;
                        TreeTableViewNode treeNode = _treeTableView.GetNodeAtRow(iEntry);
                        if (treeNode != null)
                        {
                            PropertyNode propertyNode = _treeTableView.GetModelNode(treeNode) as PropertyNode;
                            qualifiedNodeId = GetQualifiedNodeName(propertyNode);
                        }
                        bFound = nodeId.Equals(qualifiedNodeId);
                        if (bFound)
                            _treeTableView.TopNode = treeNode;
                        else
                            ++iEntry;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the current selection and reselects the saved ids; if none of them is found, the
        /// first root node is selected so something always has focus when the tree is not empty.
        /// </summary>
        private void RestoreSelectedNodes()
        {
            try
            {
                _bInRestoreSelectedNodes = true;

                bool selected = false;
                if (_tempSelectedNodes != null)
                {
                    foreach (TreeTableViewNode ttn in _treeTableView.SelectedNodes)
                    {
                        ttn.Selected = false;
                    }
                    
                    foreach (SelectedNode selectedNode in _tempSelectedNodes)
                    {
                        string nodeId = selectedNode.UniqueId;
                        PropertyNode propertyNode = _model.GetNodeFromStringId(nodeId) as PropertyNode;
                        TreeTableViewNode treeNode = _treeTableView.GetViewNode(propertyNode);
                        if (treeNode != null)
                        {
                            treeNode.EnsureVisible();
                            treeNode.Selected = true;
                            treeNode.Focus();
                            selected = true;
                            // A changed child count since saving means the node gained or lost
                            // sub-nodes, so it is expanded to show them.
                            if (selectedNode.CountChilds != propertyNode.ChildCount)
                                treeNode.Expand(); // Implicitely add definition property-sub-nodes to tree-node (for better visibility while navigating to errors)
                        }
                    }
                }
                if (selected == false)
                {
                    TreeTableViewNodeCollection nodes = _treeTableView.Nodes;
                    if (nodes.Count > 0)
                    {
                        nodes[0].EnsureVisible();
                        nodes[0].Selected = true;
                        nodes[0].Focus();
                    }
                }
            }
            finally
            {
                _bInRestoreSelectedNodes = false;
            }
        }

        /// <summary>
        /// Skips saving during a restore, which would capture half-restored state, and on an empty
        /// tree, so the previous state survives a load that briefly had no nodes.
        /// </summary>
        private void StoreExpandedNodes()
        {
            // no node to store
            if (_bInRestoreExpandedNodes || _treeTableView.Nodes.Count == 0)
                return;

            // determine dynamic ids
            List<string> listOfExpandedNodeIds = new List<string>();
            CollectExpandedNodes(_treeTableView.Nodes, listOfExpandedNodeIds);
            string[] expandedNodeIds = listOfExpandedNodeIds.ToArray();

            // The topmost row's qualified name is saved too, but only providers implementing
            // IPropertyModelProvider4 with a persistence guid receive it.
            string topmostNodeId = GetQualifiedNodeName(_treeTableView.TopNode);

            // set dynamic ids
            bool bTemporaryAssigned = true;
            IPropertyModelProvider2 persistence = _modelProvider as IPropertyModelProvider2;
            IPropertyModelProvider4 persistence4 = _modelProvider as IPropertyModelProvider4;
            // Ids go to the provider when it has a persistence guid; otherwise they are kept in
            // _tempExpandedNodes, which RestoreExpandedNodes reads in the same case.
            if (persistence != null && Guid.Empty != persistence.PersistenceGuid)
            {   // direct storage of ids on object/sheet: externally provided guid
                bTemporaryAssigned = false;
                persistence.SetExpandedNodes(persistence.PersistenceGuid, expandedNodeIds);
                if (persistence4 != null)
                    persistence4.SetTopmostNode(persistence.PersistenceGuid, topmostNodeId);
            }

            // temporary storage: local class member
            if (bTemporaryAssigned)
                _tempExpandedNodes = expandedNodeIds;
        }

        /// <summary>
        /// Selection is always kept locally, with each node's current child count for
        /// RestoreSelectedNodes to compare against.
        /// </summary>
        private void StoreSelectedNodes()
        {
            // no node to store
            if (_bInRestoreSelectedNodes || _treeTableView.Nodes.Count == 0)
                return;

            // determine dynamic ids
            List<SelectedNode> listOfSelectedNodeIds = new List<SelectedNode>();
            foreach (TreeTableViewNode ttn in _treeTableView.SelectedNodes)
            {
                // Passing a null list only computes the id; nodes that yield no id are not saved.
                string uniqueNodeId = AddUniqueNodeIdToList(ttn, null);
                if (!string.IsNullOrEmpty(uniqueNodeId))
                {
                    PropertyNode propertyNode = _treeTableView.GetModelNode(ttn) as PropertyNode;
                    listOfSelectedNodeIds.Add(new SelectedNode(uniqueNodeId, propertyNode.ChildCount));
                }
            }

            // set dynamic ids
            // simple temporary storage: local class member

            _tempSelectedNodes = listOfSelectedNodeIds.ToArray();
        }

        /// <summary>
        /// Appends category name and attribute name of given tree node (via recursion
        /// to the top-most node), so that it can be determined uniqely.
        /// Temporarily stores, current category filter, before doing this.
        /// </summary>
        /// <param name="viewNode"></param>
        /// <returns>Dot-separated string expression identifying current node uniquely</returns>
        private string GetQualifiedNodeName(TreeTableViewNode viewNode)
        {
            // Uses the model node's cached UniqueId, computing and caching the dotted name on
            // first use, so later calls for the same node are cheap.
            if (viewNode == null)
                return string.Empty;
            PropertyNode pn = _treeTableView.GetModelNode(viewNode) as PropertyNode;
            if (pn != null)
            {
                string uniqueId = pn.UniqueId;
                if (string.IsNullOrEmpty(uniqueId))
                {
                    uniqueId = GetQualifiedNodeName(pn);
                    pn.UniqueId = uniqueId;
                }
                return uniqueId;
            }
            return string.Empty;
        }

        /// <summary>
        /// Appends category name and attribute name of given tree node (via recursion
        /// to the top-most node), so that it can be determined uniqely.
        /// </summary>
        /// <param name="propertyNode"></param>
        /// <returns>Dot-separated string expression identifying current node uniquely</returns>
        private string GetQualifiedNodeName(PropertyNode propertyNode)
        {
            // Builds the name from the root down, for example a property with item name Size under
            // a node with item name Layout gives Layout.Size; the Id is used where a node has no
            // PropertyItem.
            if (propertyNode == null)
                return string.Empty;

            string sRet;
            string nodeName = propertyNode.Id;
            IPropertyItem pi = propertyNode.PropertyItem;
            if (pi != null)
                nodeName = pi.Name;
            PropertyNode parent = propertyNode.Parent;
            if (parent == null)
                sRet = nodeName;
            else
            {
                // Looks up the parent's model node through the view, so the parent must have a
                // view node for the prefix to be built.
                TreeTableViewNode parentViewNode = _treeTableView.GetViewNode(parent);
                PropertyNode pn = _treeTableView.GetModelNode(parentViewNode) as PropertyNode;
                sRet = GetQualifiedNodeName(pn) + "." + nodeName;
            }

            return sRet;
        }

        /// <summary>
        /// IPropertyNode6 nodes get the qualified name, which is also stored on them; other
        /// IPropertyNode2 nodes use their Id; any other node yields null and nothing is added.
        /// </summary>
        private string AddUniqueNodeIdToList(TreeTableViewNode node, List<string> listToFill)
        {
            PropertyNode propertyNode = _treeTableView.GetModelNode(node) as PropertyNode;
            string uniqueNodeId = null;
            if (propertyNode != null) // make sure it is not the "empty" node (e.g. without category selection)
            {
                IPropertyNode2 propertyNode2 = propertyNode as IPropertyNode2;
                IPropertyNode6 propertyNode6 = propertyNode as IPropertyNode6;
                if (propertyNode6 != null)
                {
                    uniqueNodeId = GetQualifiedNodeName(propertyNode);
                    propertyNode6.UniqueId = uniqueNodeId;
                }
                else if (propertyNode2 != null)
                    uniqueNodeId = propertyNode2.Id;
            }
            if (uniqueNodeId != null && listToFill != null)
                listToFill.Add(uniqueNodeId);
            return uniqueNodeId;
        }

        /// <summary>
        /// Depth-first over the whole tree, including the children of collapsed nodes, so expanded
        /// nodes inside a collapsed branch are also saved; nodes without children are skipped.
        /// </summary>
        private void CollectExpandedNodes(TreeTableViewNodeCollection nodes, List<string> listToFill)
        {
            Debug.Assert(nodes != null);
            Debug.Assert(listToFill != null);

            foreach (TreeTableViewNode node in nodes)
            {
                if (node.Expanded && node.GetNodeCount(true) > 0)
                {
                    AddUniqueNodeIdToList(node, listToFill);
                }
                
                CollectExpandedNodes(node.Nodes, listToFill);
            }
        }

        /// <summary>
        /// The guard returns at once when a load is already running, as happens when SortByCategory
        /// is set inside this method.
        /// </summary>
        private void LoadProperties(bool bCancelEdit)
        {
            if (_bInLoadSaveProperties)
                return;

            _treeTableView.GetNodeCount(false);

            // load properties
            _treeTableView.EndEdit(bCancelEdit);
            try
            {
                _treeTableView.BeginUpdate();
                _bInLoadSaveProperties = true;

                // State is saved from the old rows before the model reload replaces them.
                StoreSelectedNodes();

                // store expanded nodes
                StoreExpandedNodes();

                //propertyevent for namd ids of attributes
                IEnumerable<string> nodeIdsToExpand = _model.Load();

                // If the active category filter hides every node while the model has some, the
                // filter is reset to the provider's default category, or to none, and the model is
                // loaded again.
                if (_treeTableView.GetNodeCount(false) <= 0 && _model.NodeCount > 0)
                {
                    // change sort to default and reload
                    IPropertyModelProvider3 provider3 = _model.PropertyModelProvider as IPropertyModelProvider3;
                    if (provider3 != null)
                        SortByCategory = provider3.DefaultCategory;
                    else
                        SortByCategory = "";

                    nodeIdsToExpand = _model.Load();
                }

                Size s = _treeTableView.Size;
                // Counts 20 pixels per node: when all nodes would fit, such as 10 nodes in a 250
                // px view, everything is expanded; otherwise the saved expansion is restored.
                if (_treeTableView.GetNodeCount(true) * 20 < s.Height)
                {
                    _treeTableView.ExpandAll();
                }
                else
                {
                    RestoreExpandedNodes();
                }

                // Ids returned by the model's Load are expanded together with their ancestors, on
                // top of the restored expansion.
                if (nodeIdsToExpand != null)
                {
                    ExpandNodesByIds(nodeIdsToExpand);
                }

                // Selection comes after expansion because saved nodes can be found only once their
                // parents are expanded; the topmost row is set last, after expansion and selection
                // have moved the view.
                RestoreSelectedNodes();
                RestoreTopmostNode();
            }
            finally
            {
                _treeTableView.EndUpdate();
                // Cleared in finally so a failed load does not block later reloads.
                _bInLoadSaveProperties = false;
            }
        }

        /// <summary>
        /// Walks the rows from TopNode while they are displayed, collecting their model nodes.
        /// </summary>
        private void EnablePropertyNodes()
        {
            if (_bInEnablePropertyNodes)
                return;
            try
            {
                _bInEnablePropertyNodes = true;
                TreeTableViewNode ttn = _treeTableView.TopNode;
                System.Collections.ArrayList list = new System.Collections.ArrayList();
                while (ttn != null && ttn.Displayed)
                {
                    PropertyNode pn = _treeTableView.GetModelNode(ttn) as PropertyNode;
                    if (pn != null)
                        list.Add(pn);
                    ttn = ttn.NextVisibleNode;
                }
                PropertyNode[] nodes = new PropertyNode[list.Count];
                list.CopyTo(nodes);
            }
            finally
            {
                _bInEnablePropertyNodes = false;
            }
        }


        /// <summary>
        /// One saved selection entry: the node's unique id and its child count when it was saved.
        /// </summary>
        private class SelectedNode
        {
            internal string UniqueId 
            { 
                get;
                private set; 
            }
            
            internal int CountChilds
            {
                get;
                private set;
            }

            internal SelectedNode(string stUniqueId, int iCountChilds)
            {
                UniqueId = stUniqueId;
                CountChilds = iCountChilds;
            }
        }

        #endregion generated code
        /// <summary>
        /// Lets OnColumnWidthChanging post AssignSecondColumnWidth through BeginInvoke with its two
        /// int arguments.
        /// </summary>
        delegate void TwoIntDelegate(int i1, int i2);
    }
}
