/*
 * Drives a Windows Forms DataGridView from a DataTable, keeping a list of Row metadata objects
 * beside the table rows and matching the two by an identifier stored in a hidden primary-key
 * column at index 0. Initialize must run first and only once per Clear: it builds the table
 * columns, the grid columns and the header visibility menu, binds the grid and subscribes to grid
 * and menu events. Before that, CreateData, AddData, GetData and DeleteData do nothing or return
 * null. Grid events are turned into the DataChanged, SelectionChanged, ShortcutKeyPress,
 * ContextMenuOpenning, GridClick and MotionTableViewSettingChanged events, while Row objects push
 * selection changes back through UpdateRowSelection. The _stopSelectionChanged flag marks
 * selection changes made by code so they are not reported as user selections, and column
 * visibility travels as an int bit mask in which bit i - 1 stands for grid column i.
 */
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using Lanrovel.Motion.Gui.GraphControl.Contracts;
using Lanrovel.Motion.Gui.GraphControl.Implementation;
using Lanrovel.Motion.Gui.TableControl.Contracts;
using Lanrovel.Motion.Gui.TableControl.Implementation.Data;

namespace Lanrovel.Motion.Gui.TableControl.Implementation.Manager
{
    /// <summary>The TableManager class.</summary>
    internal partial class TableManager : IDataTableControl, ITableControlBase, IRowSelectionUpdater, IDisposable
    {
        // The hidden column that holds each row's identifier (the table's primary key), and the
        // column of the curve type combo box.
        private const string IdentifierColumnName = "Identifier";
        /// <summary>
        /// Also used as a grid column name, because initializeColumns names each grid column after
        /// its Column.Name; UpdateCurveColumn looks the combo box column up by it.
        /// </summary>
        private const string CurveTypeColumnName = "CurveType";

        /// <summary>
        /// Flag to process excessive items
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// A collection containing the columns of data table view.
        /// </summary>
        private List<Column> _columns;

        /// <summary>
        /// A collection containing the meta data of the rows
        /// </summary>
        private readonly List<Row> _meta;

        /// <summary>
        /// A set of data to display in the data table view.
        /// </summary>
        private readonly DataTable _source;

        /// <summary>
        /// The grid that displays the data table view.
        /// </summary>
        private readonly ShortcutDataGridView _dataGridView;

        /// <summary>
        /// The flag defining the programmatical selection.
        /// </summary>
        private bool _stopSelectionChanged;

        /// <summary>
        /// Flag to prevent over initialization
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// Holds the reference to the column header context menu
        /// </summary>
        private readonly ContextMenuStrip _contextMenuStrip;

        /// <summary>
        /// Holds the reference to the cell context menu
        /// </summary>
        private ContextMenuStrip _menuItemClickEventCallback;

        public TableManager()
        {
            // Replaced in initializeColumns with a copy of the caller's list; grid event handlers
            // index it with the grid column index, so its order must match the grid columns.
            _columns = new List<Column>();
            // One Row per table row, holding selection and per-cell edit state; looked up by
            // identifier whenever a grid row must be mapped back to its metadata.
            _meta = new List<Row>();
            // Locale sets the culture the table uses for string comparison and sorting.
            _source = new DataTable { Locale = CultureInfo.CurrentCulture };
            // Header menu with one check item per column flagged for it; opened by a right click
            // on a column header.
            _contextMenuStrip = new ContextMenuStrip();
            // Cell context menu; filled through AddContextMenuItem and shown by a right click on a
            // data cell.
            _menuItemClickEventCallback = new ContextMenuStrip();
            // Full row selection with no new-row line; EditProgrammatically means cells enter edit
            // mode only through BeginEdit, which onCellActivated calls on double click.
            _dataGridView = new ShortcutDataGridView
            {
                Dock = DockStyle.Fill,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                AllowUserToAddRows = false,
                EditMode = DataGridViewEditMode.EditProgrammatically
            };
        }

        /// <summary>Event that will be triggered upon data modification.</summary>
        public event EventHandler<DataChangedEventArgs> DataChanged;

        /// <summary>Event that will be triggered upon selection of data item(s).</summary>
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        /// <summary>
        /// Subscribes to handle the triggering of shortcut keys.
        /// </summary>
        public event EventHandler<ActionNameEventArgs> ShortcutKeyPress;

        /// <summary>
        /// Gets triggered when the context menu is open.
        /// </summary>
        public event EventHandler<CancelEventArgs> ContextMenuOpenning;

        /// <summary>
        /// Gets triggered when the grid is clicked.
        /// </summary>
        public event EventHandler<EventArgs> GridClick;

        /// <summary>
        /// Subscribes to handle the triggering of changes made on visible columns.
        /// </summary>
        public event EventHandler<MotionSettingTableViewChangedEventArgs> MotionTableViewSettingChanged;

        /// <summary>
        /// Gets the identifiers of the selected data items of the <see cref="DataGridView" />.
        /// </summary>
        public ReadOnlyCollection<object> SelectedIdentifier
        {
            get
            {
                // Reads selection from the Row metadata rather than from the grid rows, in _meta
                // insertion order.
                var selectedItems = _meta.Where(x => x.IsSelected).Select(x => x.Identifier).ToArray();
                if (selectedItems.Any())
                {
                    return new ReadOnlyCollection<object>(selectedItems);
                }

                // Returns null, not an empty collection, when nothing is selected, so callers must
                // check for null.
                return null;
            }
        }

        /// <summary>
        /// Set curve type column read only
        /// </summary>
        /// <param name="isReadOnly">true: enable readonly. false: disable readonly. </param>
        public void SetCurveTypeReadOnly(bool isReadOnly)
        {
            // Get all row of dataGridView
            foreach (DataGridViewRow row in _dataGridView.Rows)
            {
                // Applies to the first grid column of every row; read-only cells get gray text and
                // editable ones black.
                var foreColor = isReadOnly ? Color.Gray : Color.Black;
                row.Cells[0].ReadOnly = isReadOnly;
                row.Cells[0].Style.ForeColor = foreColor;
            }
        }

        public void SetCellForeColor(bool isReadOnly, string cellName, object key)
        {
            // Read-only cells keep gray text even when selected; editable cells get black text,
            // and white text while the row is selected.
            var foreColor = isReadOnly ? Color.Gray : Color.Black;
            var backcolor = isReadOnly ? Color.Gray : Color.White;
            // findRow gives -1 when no grid row holds the key, in which case nothing is changed.
            var index = findRow(_dataGridView, key);

            if (index >= 0)
            {
                // cellName is a grid column name, which initializeColumns sets to Column.Name.
                _dataGridView.Rows[index].Cells[cellName].Style.ForeColor = foreColor;
                _dataGridView.Rows[index].Cells[cellName].Style.SelectionForeColor = backcolor;
            }
        }

        private int findRow(DataGridView dg, object key)
        {
            // Linear scan that stops at the first grid row whose bound DataRow has an identifier
            // (column 0) equal to key by object.Equals; rows not bound to a DataRowView are
            // skipped. For example, key 7 boxed as int matches a row holding int 7 but not long 7,
            // because Equals also compares the type.
            var nRowIndex = -1;
            foreach (DataGridViewRow dr in dg.Rows)
            {
                var rowView = dr.DataBoundItem as DataRowView;
                if (rowView != null)
                {
                    if (Equals(rowView.Row[0], key))
                    {
                        nRowIndex = dr.Index;
                        break;
                    }
                }
            }

            return nRowIndex;
        }

        /// <summary>Initializes the data grid view.</summary>
        /// <param name="columns">The columns to display on table.</param>
        public void Initialize(ReadOnlyCollection<Column> columns)
        {
            // A second call is ignored until Clear resets the flag, so columns are never added
            // twice.
            if (_isInitialized)
            {
                return;
            }

            _isInitialized = true;
            // Columns are built before the DataSource is set, so the grid binds to columns that
            // already carry their DataPropertyName values.
            initializeColumns(columns);
            _dataGridView.DataSource = _source;
            initializeDataGridView();
            registerEvents();
        }

        /// <summary>Initializes the data grid view.</summary>
        /// <param name="columns">The columns to display on table.</param>
        /// <param name="defaultSortOrder">The column representing the default sort order.</param>
        public void Initialize(ReadOnlyCollection<Column> columns, string defaultSortOrder)
        {
            if (_isInitialized)
            {
                return;
            }

            _isInitialized = true;
            initializeColumns(columns);
            if (!string.IsNullOrEmpty(defaultSortOrder))
            {
                // The comparer is built from defaultSortOrder and receives one criterion (column
                // name, direction, comparer) for each column whose SortOrder is not None, in
                // column order.
                var defaultSorter = new RowComparer(defaultSortOrder);

                _columns.Where(x => x.SortOrder != SortDirection.None).ToList()
                    .ForEach(x => defaultSorter.AddCriterion(Tuple.Create(x.Name, x.SortOrder, x.Comparer)));

                // Orders the table's current rows with that comparer and wraps the result in a
                // DataView; ApplyDefaultSort is turned off so the view does not sort by the
                // primary key instead.
                var sortedDataView = _source.AsEnumerable().OrderBy(x => x, defaultSorter).AsDataView();
                sortedDataView.ApplyDefaultSort = false;

                _dataGridView.DataSource = sortedDataView;
            }
            else
            {
                // Without a sort order the grid binds straight to the table.
                _dataGridView.DataSource = _source;
            }

            initializeDataGridView();
            registerEvents();
        }

        private void initializeDataGridView()
        {
            // Row and header heights stay fixed: rows are neither auto-sized nor user-resizable,
            // and the header height cannot be dragged.
            _dataGridView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
            _dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            _dataGridView.AllowUserToResizeRows = false;
        }

        /// <summary>Adds an data item with specified identifier and properties.</summary>
        /// <param name="meta">The result of user's data selection on table.</param>
        public void AddData(Row meta)
        {
            // Ignored before Initialize, so rows cannot be added to a table that has no columns
            // yet.
            if (!_isInitialized)
            {
                return;
            }

            // Adding a row and clearing selection both raise the grid's SelectionChanged; the flag
            // keeps onSelectionChanged from reporting them as user selections.
            _stopSelectionChanged = true;
            // The Row must be in _meta before its DataRow joins the table, because onRowsAdded
            // runs during Rows.Add and looks the Row up in _meta by identifier.
            _meta.Add(meta);
            // The identifier column is the primary key, so adding a row whose identifier is
            // already present throws a ConstraintException.
            _source.Rows.Add(meta.DataRow);
            // Gives the Row a way back to UpdateRowSelection through IRowSelectionUpdater.
            meta.Listener = this;
            _dataGridView.ClearSelection();
            _stopSelectionChanged = false;
        }

        /// <summary>Retrieves the data item of the data grid view given the identifier.</summary>
        /// <param name="identifier">The identifier of the data item to look for on the data grid view.</param>
        /// <returns>The meta data of the specified data item, null if data is not existing.</returns>
        public Row GetData(object identifier)
        {
            // Matches with the Equals of each Row's identifier; null before Initialize or when no
            // Row matches.
            return _isInitialized ? _meta.Find(x => x.Identifier.Equals(identifier)) : null;
        }

        /// <summary>Deletes an data item of the specified identifier.</summary>
        public void DeleteData(object identifier)
        {
            if (!_isInitialized)
            {
                return;
            }

            // Find returns null for an unknown identifier, and Remove(null) then removes nothing.
            var meta = _meta.Find(x => x.Identifier.Equals(identifier));
            _meta.Remove(meta);

            // Rows.Find looks the row up by the primary key, that is, the identifier column.
            var row = _source.Rows.Find(identifier);

            // Removing the row can change the grid selection, so notifications are held back
            // during the removal and the following ClearSelection.
            _stopSelectionChanged = true;
            if (row != null)
            {
                _source.Rows.Remove(row);
            }

            _dataGridView.ClearSelection();
            _stopSelectionChanged = false;
        }

        /// <summary>Creates the value holder for the specified data type.</summary>
        /// <param name="type">The data type of the value.</param>
        /// <returns>A new value holder instance.</returns>
        internal static object CreateDefaultValue(Type type)
        {
            // Closes the generic Value<> over the column's data type, e.g. typeof(int) gives a new
            // Value<int>; Activator needs a public parameterless constructor on it.
            var valueType = typeof(Value<>).MakeGenericType(type);
            return Activator.CreateInstance(valueType);
        }

        /// <summary>Gets the specified control that holds the data table view.</summary>
        /// <value>The user control.</value>
        public Control Control => _dataGridView;

        /// <summary>Creates a new data item for the data table view.</summary>
        /// <param name="identifier">The identifier of the data item to add.</param>
        /// <returns>An reference to the created data item.</returns>
        public Row CreateData(object identifier)
        {
            // Returns null before Initialize, since the table has no identifier column to fill
            // yet.
            if (!_isInitialized)
            {
                return null;
            }

            // NewRow gives a row with the table's schema that is not yet in the table; it only
            // appears in the grid once the returned Row is passed to AddData.
            var row = _source.NewRow();
            row[IdentifierColumnName] = identifier;
            var res = new Row(identifier, row);

            foreach (var column in _columns)
            {
                // column.DataType was set by initializeColumns, so each cell gets a Value<int>,
                // Value<Image> or Value<string> matching its table column.
                var valueType = CreateDefaultValue(column.DataType);

                // dynamic is used because the closed Value<T> type is only known at run time.
                dynamic value = valueType;
                value.Row = res;
                value.ColumnName = column.Name;
                res[column.Name] = value;
            }

            return res;
        }

        /// <summary>Clears all data on display.</summary>
        public void Clear()
        {
            // Resets the once-only guard so Initialize can build a new column set afterwards.
            _isInitialized = false;
            // Handlers are detached first, so clearing rows and columns does not run grid handlers
            // against the emptied _columns and _meta.
            unregisterEvents();
            _source.Clear();
            _meta.Clear();
            _columns.Clear();
            _dataGridView.Update();
            // The grid is unbound before its columns are removed.
            _dataGridView.DataSource = null;
            _dataGridView.Columns.Clear();
            _contextMenuStrip.Items.Clear();
            // The primary key is dropped before the columns, because DataTable will not remove a
            // column that is part of the primary key.
            _source.PrimaryKey = null;
            _source.Columns.Clear();
        }

        /// <summary>Adds a shortcut key action to the data grid view.</summary>
        /// <param name="action">The name of the action.</param>
        /// <param name="modifier">The modifier key for shortcut.</param>
        /// <param name="shortcutKey">The shortcut key.</param>
        public void AddShortcutKeyAction(string action, ModifierShortcutKeys modifier, Keys shortcutKey)
        {
            // Registered keys come back from the grid through ActionRequested, which
            // onShortcutKeyPress forwards as ShortcutKeyPress.
            _dataGridView.RegisterShortcut(action, modifier, shortcutKey);
        }

        /// <summary>
        /// Adds an item to the context menu.
        /// </summary>
        public ToolStripMenuItem AddContextMenuItem(string text, string action, Image icon, string shortcut)
        {
            // The action name goes into Tag, and OnMenuItemClicked sends it on as a
            // ShortcutKeyPress, so menu items and keyboard shortcuts reach subscribers through the
            // same event; shortcut is only display text and registers no key.
            ToolStripMenuItem item = icon != null ? new ToolStripMenuItem(text, icon) : new ToolStripMenuItem(text);
            item.ShortcutKeyDisplayString = shortcut;
            item.Tag = action;
            _menuItemClickEventCallback.Items.Add(item);
            return item;
        }

        public void AddContextMenuItemSeparator()
        {
            _menuItemClickEventCallback.Items.Add(new ToolStripSeparator());
        }

        public void RefreshSelection()
        {
            // Pushes each Row's IsSelected onto its grid row; UpdateRowSelection holds back the
            // resulting SelectionChanged notifications.
            _meta.ForEach(UpdateRowSelection);
        }

        public void CloseContextMenu()
        {
            // Closes the cell context menu that AddContextMenuItem fills.
            _menuItemClickEventCallback.Close();
        }

        /// <inheritdoc />
        public void UpdateTableView(int view)
        {
            // Starts at grid column 1, so column 0 keeps its visibility; bit i - 1 of view
            // controls column i. For view = 5 (binary 101), column 1 is shown, column 2 hidden and
            // column 3 shown. The & 0x1F keeps the shift within 0 to 31, so column 33 would reuse
            // bit 0.
            for (int i = 1; i < _dataGridView.ColumnCount; i += 1)
            {
                _dataGridView.Columns[i].Visible = (view & (1 << ((i - 1) & 0x1F))) != 0;

                // Header menu item i - 1 is treated as belonging to grid column i and gets its
                // check mark synced to the new visibility; items that are not ToolStripMenuItem
                // are left alone.
                if (_contextMenuStrip.Items[i - 1] is ToolStripMenuItem item)
                {
                    item.CheckState = _dataGridView.Columns[i].Visible ? CheckState.Checked : CheckState.Unchecked;
                }
            }
        }

        /// <summary>
        /// Called by RefreshSelection and by Row objects through IRowSelectionUpdater. The grid row
        /// is found by comparing the column-0 objects with ==, which compares references, so the
        /// match depends on the grid row being bound to the Row's own DataRow; First throws
        /// InvalidOperationException when no grid row matches.
        /// </summary>
        public void UpdateRowSelection(Row row)
        {
            // Retrieve the row index that matches the row identifier to update. Note: this requires the internal DataTable representation.
            var rowIndex = _dataGridView.Rows.Cast<DataGridViewRow>()
                .AsQueryable()
                .First(
                    gridRow =>
                        (gridRow.DataBoundItem as DataRowView).Row[0] == row.DataRow[0])
                .Index;
            
            // Skip selection update if the selection state is unchanged.
            if (_dataGridView.Rows[rowIndex].Selected == row.IsSelected)
            {
                return;
            }

            // The flag keeps this programmatic selection from being reported back through
            // SelectionChanged.
            _stopSelectionChanged = true;
            _dataGridView.Rows[rowIndex].Selected = row.IsSelected;
            _stopSelectionChanged = false;
        }

        /// <summary>
        /// Replaces the choices of the grid column named by CurveTypeColumnName, which must exist
        /// and be a DataGridViewComboBoxColumn.
        /// </summary>
        public void UpdateCurveColumn(string[] items)
        {
            // Cells whose current value is not among the new items make the grid raise DataError,
            // and with no handler attached the grid shows its default error dialog; an empty
            // handler is attached only while the items are swapped.
            _dataGridView.DataError += DataGridViewError;

            var column = _dataGridView.Columns[CurveTypeColumnName] as DataGridViewComboBoxColumn;

            column.Items.Clear();
            column.Items.AddRange(items);

            _dataGridView.DataError -= DataGridViewError;
        }

        /// <summary>
        /// Does nothing, so each DataError raised while it is attached passes without a dialog.
        /// </summary>
        private void DataGridViewError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        /// <summary>
        /// Colours one cell from the Value stored for columnName in the Row: gray when not
        /// editable, otherwise black, with white text while selected.
        /// </summary>
        public void UpdateColumnEditAttribute(Row row, string columnName)
        {
            var editFlag = row[columnName];
            // Matches grid rows to the Row the same way as UpdateRowSelection, by reference on the
            // column-0 objects; FirstOrDefault leaves editRow null, and the method a no-op, when
            // nothing matches.
            var editRow = _dataGridView.Rows.Cast<DataGridViewRow>()
                .AsQueryable()
                .FirstOrDefault(
                    gridRow =>
                        (gridRow.DataBoundItem as DataRowView).Row[0] == row.DataRow[0]);

            if (editRow != null)
            {
                var cell = _dataGridView.Rows[editRow.Index].Cells[columnName];
                cell.Style.ForeColor = !editFlag.IsEditable ? Color.Gray : Color.Black;
                cell.Style.SelectionForeColor = !editFlag.IsEditable ? Color.Gray : Color.White;
            }
        }

        /// <summary>Disposes the instance of this object.</summary>
        public void Dispose()
        {
            // Calls after the first do nothing.
            if (_isDisposed)
            {
                return;
            }

            // Handlers are removed before the grid and menus are disposed.
            unregisterEvents();
            _dataGridView.Dispose();
            _source.Dispose();
            _meta.Clear();
            _columns.Clear();
            _contextMenuStrip.Dispose();
            _menuItemClickEventCallback.Dispose();
            _isDisposed = true;
        }

        private void registerEvents()
        {
            // Removing first means repeated registration leaves exactly one subscription per
            // handler, since removing a handler that is not attached does nothing.
            unregisterEvents();
            _dataGridView.CellDoubleClick += onCellActivated;
            _dataGridView.CellClick += onCellClicked;
            _dataGridView.CellValidating += onCellValidating;
            _dataGridView.CellEndEdit += onCellEditCompleted;
            _dataGridView.CellFormatting += onCellFormatting;
            _dataGridView.RowsAdded += onRowsAdded;
            _dataGridView.SelectionChanged += onSelectionChanged;
            _dataGridView.ColumnHeaderMouseClick += onColumnHeaderMouseClick;
            _dataGridView.ActionRequested += onShortcutKeyPress;
            _dataGridView.CellMouseDown += onCellMouseDown;
            // The cell menu's Opening and ItemClicked handlers are wired here too, so Clear and
            // Dispose detach them along with the grid handlers.
            _menuItemClickEventCallback.Opening += onContextMenuStripOpening;
            _menuItemClickEventCallback.ItemClicked += OnMenuItemClicked;
            _dataGridView.Click += onGridClick;
        }

        private void unregisterEvents()
        {
            _dataGridView.CellDoubleClick -= onCellActivated;
            _dataGridView.CellClick -= onCellClicked;
            _dataGridView.CellValidating -= onCellValidating;
            _dataGridView.CellEndEdit -= onCellEditCompleted;
            _dataGridView.CellFormatting -= onCellFormatting;
            _dataGridView.RowsAdded -= onRowsAdded;
            _dataGridView.SelectionChanged -= onSelectionChanged;
            _dataGridView.ColumnHeaderMouseClick -= onColumnHeaderMouseClick;
            _dataGridView.ActionRequested -= onShortcutKeyPress;
            _dataGridView.CellMouseDown -= onCellMouseDown;
            _menuItemClickEventCallback.Opening -= onContextMenuStripOpening;
            _menuItemClickEventCallback.ItemClicked -= OnMenuItemClicked;
            _dataGridView.Click -= onGridClick;
        }

        private void initializeColumns(ReadOnlyCollection<Column> columns)
        {
            // The identifier is stored as object in source column 0, hidden from data binding, and
            // made the primary key so Rows.Find and the duplicate check work on it; this is why
            // the edit handlers read source column ColumnIndex + 1.
            _source.Columns.Add(IdentifierColumnName, typeof(object)).ColumnMapping = MappingType.Hidden;
            _source.PrimaryKey = new[] { _source.Columns[IdentifierColumnName] };
            // Keeps a copy of the list; handlers look columns up in it by grid column index, which
            // requires each Column.Index to equal its position in the list.
            _columns = new List<Column>(columns);

            foreach (var column in columns)
            {
                Type columnType;
                object gridColumn;
                // Integer columns hold int, Image columns Image, and ComboBox, String and any
                // other type hold string; ComboBox columns also load their choices from
                // Column.GetItems.
                switch (column.ColumnType)
                {
                    case ColumnDataType.Integer:
                        columnType = typeof(int);
                        gridColumn = new DataGridViewTextBoxColumn();
                        break;
                    case ColumnDataType.Image:
                        columnType = typeof(Image);
                        gridColumn = new DataGridViewImageColumn();
                        break;
                    case ColumnDataType.String:
                        columnType = typeof(string);
                        gridColumn = new DataGridViewTextBoxColumn();
                        break;
                    case ColumnDataType.ComboBox:
                        {
                            columnType = typeof(string);
                            gridColumn = new DataGridViewComboBoxColumn();
                            dynamic cb = gridColumn;
                            cb.Items.AddRange(column.GetItems());
                            break;
                        }

                    default:
                        columnType = typeof(string);
                        gridColumn = new DataGridViewTextBoxColumn();
                        break;
                }

                _source.Columns.Add(column.Name, columnType);
                // Written back so CreateData and the edit handlers build Value<> holders of the
                // same type.
                column.DataType = columnType;

                if (gridColumn is DataGridViewTextBoxColumn textBoxColumn)
                {
                    // Programmatic sort mode stops a header click from sorting text columns; other
                    // column types keep their default mode.
                    textBoxColumn.SortMode = DataGridViewColumnSortMode.Programmatic;
                }

                // Binds the grid column to the table column of the same name and gives it that
                // name, so cells can be found by Column.Name.
                dynamic tempgridColumn = gridColumn;
                tempgridColumn.DataPropertyName = column.Name;
                tempgridColumn.Name = column.Name;

                var dataGridViewColumn = gridColumn as DataGridViewColumn;
                dataGridViewColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
                dataGridViewColumn.HeaderText = column.HeaderText;
                // Inserts at Column.Index, which must lie between 0 and the current column count.
                _dataGridView.Columns.Insert(column.Index, dataGridViewColumn);

                // Only columns flagged for the menu get a check item, each starting checked and
                // toggling on click.
                if (column.IsVisibleInMenuStrip)
                {
                    // Create the header menu items (with checkbox) for each column.
                    var menuItem = new ToolStripMenuItem
                    {
                        Checked = true,
                        CheckOnClick = true,
                        CheckState = CheckState.Checked,
                        Name = column.Name,
                        Size = new Size(152, 22),
                        Tag = column.Name,
                        Text = column.HeaderText
                    };

                    // Adds a handler for the MenuItem Click event.
                    menuItem.Click += onVisibleMenuItemClicked;

                    _contextMenuStrip.Items.Add(menuItem);
                }
            }
        }

        private void onVisibleMenuItemClicked(object sender, EventArgs e)
        {
            // Only ToolStripMenuItem senders are handled.
            if (!(sender is ToolStripMenuItem menuItem))
            {
                return;
            }

            // The Tag holds the column name, which is also the grid column name.
            var columnName = menuItem.Tag.ToString();

            var column = _dataGridView.Columns[columnName];
            if (column != null)
            {
                column.Visible = menuItem.Checked;

                // The mask is built only when someone listens. It sets bit i - 1 for each visible
                // grid column i from 1 up; with columns 1 and 3 visible and column 2 hidden the
                // view is 1 | 4 = 5, the same layout UpdateTableView reads.
                if (MotionTableViewSettingChanged != null)
                {
                    var view = 0;
                    for (int i = 1; i < _dataGridView.ColumnCount; i += 1)
                    {
                        if (_dataGridView.Columns[i].Visible)
                        {
                            view |= (1 << ((i - 1) & 0x1F));
                        }
                    }

                    MotionTableViewSettingChanged(sender, new MotionSettingTableViewChangedEventArgs(view));
                }
            }
        }

        /// <summary>
        /// Runs when a cell leaves edit mode. Reads the type from source column ColumnIndex + 1 to
        /// step over the identifier at index 0, wraps the converted cell value in a Value&lt;&gt;
        /// of that type and raises DataChanged with the row identifier and the grid column's
        /// DataPropertyName.
        /// </summary>
        private void onCellEditCompleted(object sender, DataGridViewCellEventArgs e)
        {
            // Needed, because the value might contain digit character for large text (i.e. identifier).
            var colType = _source.Columns[e.ColumnIndex + 1].DataType;

            dynamic v = CreateDefaultValue(colType);
            v.Val = assignCellValue(_dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value, colType);
            var dataPropertyName = _dataGridView.Columns[e.ColumnIndex].DataPropertyName;

            // Skip rows that are not yet part of the table.
            var dataRow = (_dataGridView.Rows[e.RowIndex].DataBoundItem as DataRowView).Row;
            if (dataRow.RowState == DataRowState.Detached)
            {
                return;
            }

            var eventArgs = new DataChangedEventArgs { Identifier = dataRow[0], Value = v, DataPropertyName = dataPropertyName };
            OnDataChanged(this, eventArgs);
        }

        private void onCellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Columns without a DataValidationHandler, and edits whose formatted value equals the
            // current cell value, are not sent for validation.
            var dataValidationHandler = _columns[e.ColumnIndex].DataValidationHandler;
            if (dataValidationHandler == null || _dataGridView[e.ColumnIndex, e.RowIndex].Value.Equals(e.FormattedValue))
            {
                return;
            }

            var rowView = _dataGridView.Rows[e.RowIndex].DataBoundItem as DataRowView;
            var eventArgs = new DataValidatingEventArgs
                                {
                                    Identifier = rowView.Row[0],
                                    Value = e.FormattedValue.ToString(),
                                    DataPropertyName = _dataGridView.Columns[e.ColumnIndex].DataPropertyName
                                };
            // The handler gets the typed text as a string; setting Cancel makes CancelEdit discard
            // the typed value and keep the cell's previous one.
            dataValidationHandler(this, eventArgs);
            if (eventArgs.Cancel)
            {
                _dataGridView.CancelEdit();
            }
        }

        private void onCellClicked(object sender, DataGridViewCellEventArgs e)
        {
            // RowIndex -1 is the column header and ColumnIndex -1 the row header; clicks on either
            // are ignored.
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }

            // The column's Callback, if any, receives the row identifier, with the wait cursor
            // shown while it runs.
            var callback = _columns[e.ColumnIndex].Callback;
            var rowView = _dataGridView.Rows[e.RowIndex].DataBoundItem as DataRowView;

            if (callback != null)
            {
                Cursor.Current = Cursors.WaitCursor;

                // Call custom callback.
                callback(rowView.Row[0]);

                Cursor.Current = Cursors.Default;
            }

            // A click in a combo box column selects just that row, under the flag so no
            // SelectionChanged is reported for it.
            if (_columns[e.ColumnIndex].ColumnType == ColumnDataType.ComboBox)
            {
                _stopSelectionChanged = true;
                _dataGridView.ClearSelection();
                _dataGridView.Rows[e.RowIndex].Selected = true;
                _stopSelectionChanged = false;
            }
        }

        private void onCellActivated(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }

            var rowView = _dataGridView.Rows[e.RowIndex].DataBoundItem as DataRowView;
            var key = rowView.Row[0];
            // Row metadata is matched by Equals on the identifier; the cell is editable only when
            // its Value says IsEditable.
            var row = _meta.Find(meta => meta.Identifier.Equals(key));

            var columnName = _columns[e.ColumnIndex].Name;
            if (!row[columnName].IsEditable)
            {
                return;
            }

            // This selection change is not under _stopSelectionChanged, so it is reported through
            // SelectionChanged.
            _dataGridView.ClearSelection();

            // Select the cell to allow to record the edit mode.
            _dataGridView.Rows[e.RowIndex].Selected = true;
            // BeginEdit(true) selects all text in the cell; when the grid does not enter edit mode
            // nothing further happens.
            if (!_dataGridView.BeginEdit(true))
            {
                return;
            }

            if (_columns[e.ColumnIndex].ColumnType == ColumnDataType.ComboBox)
            {
                // Drop-down-list style allows only listed items. The handler is removed before
                // being added so an editing control the grid hands out again carries exactly one
                // onCurveChanged subscription, and the list opens right away.
                var cb = _dataGridView.EditingControl as ComboBox;
                cb.DropDownStyle = ComboBoxStyle.DropDownList;

                cb.SelectedIndexChanged -= new EventHandler(onCurveChanged);
                cb.SelectedIndexChanged += new EventHandler(onCurveChanged);

                cb.DroppedDown = true;
            }
        }

        private void onCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Runs for every cell the grid formats; columns without ToolTipText are left
            // untouched.
            var toolTipText = _columns[e.ColumnIndex].ToolTipText;
            if (string.IsNullOrEmpty(toolTipText))
            {
                return;
            }

            var gridCell = _dataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];
            // While a text cell is in edit mode, its input is capped at
            // PropertySettings.TextBoxMaxLength characters.
            if (gridCell is DataGridViewTextBoxCell && gridCell.IsInEditMode)
            {
                var textBoxCell = (DataGridViewTextBoxCell)gridCell;
                textBoxCell.MaxInputLength = PropertySettings.TextBoxMaxLength;
            }

            gridCell.ToolTipText = toolTipText;
        }

        private void onSelectionChanged(object sender, EventArgs e)
        {
            // Selections made by code under the flag are not reported.
            if (_stopSelectionChanged)
            {
                return;
            }

            // Every bound row lands in one of the two lists, so subscribers get the full selected
            // and deselected sets, not only the rows that changed. For three rows with the second
            // selected, SelectedIdentifiers holds one id and DeselectedIdentifiers two.
            var selectedIds = new List<object>();
            var deselectedIds = new List<object>();
            foreach (DataGridViewRow gridRow in _dataGridView.Rows)
            {
                if (!(gridRow.DataBoundItem is DataRowView))
                {
                    continue;
                }

                var row = (gridRow.DataBoundItem as DataRowView).Row;
                if (gridRow.Selected)
                {
                    selectedIds.Add(row[0]);
                }
                else
                {
                    deselectedIds.Add(row[0]);
                }
            }

            if (selectedIds.Count > 0 || deselectedIds.Count > 0)
            {
                // Ctrl, with or without Shift, is reported as CTRL; any other state, including no
                // modifier or Shift alone, is reported as SHIFT.
                switch (System.Windows.Forms.Control.ModifierKeys)
                {
                    case Keys.Control | Keys.Shift:
                    case Keys.Control:
                        OnSelectionChanged(
                            this,
                            new SelectionChangedEventArgs
                            {
                                SelectedIdentifiers = new ReadOnlyCollection<object>(selectedIds),
                                DeselectedIdentifiers = new ReadOnlyCollection<object>(deselectedIds),
                                ModifierKey = ModifiedKey.CTRL
                            });
                        break;

                    default:
                        OnSelectionChanged(
                            this,
                            new SelectionChangedEventArgs
                            {
                                SelectedIdentifiers = new ReadOnlyCollection<object>(selectedIds),
                                DeselectedIdentifiers = new ReadOnlyCollection<object>(deselectedIds),
                                ModifierKey = ModifiedKey.SHIFT
                            });
                        break;
                }
            }
        }

        private void onRowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            // Handles the row at e.RowIndex. Its grid selection is taken from the Row's
            // IsSelected, which needs the Row to be in _meta already, as AddData ensures.
            var rowView = _dataGridView.Rows[e.RowIndex].DataBoundItem as DataRowView;
            var row = rowView.Row;
            var meta = _meta.Find(x => x.Identifier.Equals(row[0]));
            _dataGridView.Rows[e.RowIndex].Selected = meta.IsSelected;

            // Cells whose Value is read-only get gray text, also when selected; grid columns not
            // found by name are skipped.
            foreach (DataGridViewColumn column in
                _columns.Where(column => (bool)meta[column.Name].IsReadOnly)
                    .Select(column => _dataGridView.Columns[column.Name])
                    .Where(column => column != null))
            {
                _dataGridView.Rows[e.RowIndex].Cells[column.Index].Style.ForeColor = Color.Gray;
                _dataGridView.Rows[e.RowIndex].Cells[column.Index].Style.SelectionForeColor = Color.Gray;
            }
        }

        private void onColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // A right click on any column header opens the visibility menu at the screen position
            // of the mouse pointer.
            if (e.Button == MouseButtons.Right)
            {
                var location = new Point(Cursor.Position.X, Cursor.Position.Y);
                _contextMenuStrip.Show(location);
            }
        }

        private void onCurveChanged(object sender, EventArgs e)
        {
            // Nothing happens when the chosen item equals the cell's current value.
            var cb = sender as ComboBox;

            if (cb == null || cb.SelectedItem.ToString() == _dataGridView.CurrentCell.Value.ToString())
            {
                return;
            }

            // onCellEditCompleted is detached while DataChanged is raised here and attached again
            // afterwards.
            _dataGridView.CellEndEdit -= new DataGridViewCellEventHandler(onCellEditCompleted);

            var colIdx = _dataGridView.CurrentCell.ColumnIndex;
            var rowView = _dataGridView.CurrentRow.DataBoundItem as DataRowView;
            string newText = cb.SelectedItem as string;
            // ColumnIndex + 1 skips the identifier column; for a combo box column the type is
            // string, so v becomes a Value<string> holding the chosen text.
            var colType = _source.Columns[colIdx + 1].DataType;
            var dataPropertyName = _dataGridView.Columns[colIdx].DataPropertyName;

            dynamic v = CreateDefaultValue(colType);
            v.Val = newText;

            var eventArgs = new DataChangedEventArgs { Identifier = rowView.Row[0], Value = v, DataPropertyName = dataPropertyName };
            OnDataChanged(this, eventArgs);

            _dataGridView.CellEndEdit += new DataGridViewCellEventHandler(onCellEditCompleted);
        }

        /// <summary>
        /// Assign the cell value to the appropriate DataTable column.
        /// </summary>
        /// <remarks>
        /// Needed because of conversion for data displaying.
        /// </remarks>
        /// <param name="cellValue">The cell value.</param>
        /// <param name="dataType">The type in which the cell value should be converted.</param>
        private static dynamic assignCellValue(object cellValue, Type dataType)
        {
            // Returns null when a string column holds a non-string value such as DBNull.
            if (dataType == typeof(string))
            {
                return cellValue as string;
            }

            if (dataType == typeof(int))
            {
                // A value that is not a boxed int, such as DBNull, becomes the default int.
                return cellValue is int intValue ? intValue : default(int);
            }

            // Other types, such as Image, are passed through unchanged.
            return cellValue;
        }

        private void OnDataChanged(object sender, DataChangedEventArgs e)
        {
            // The delegate is read once, so the null check and the call use the same handler list.
            var evnt = DataChanged;
            evnt?.Invoke(sender, e);
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var evnt = SelectionChanged;
            evnt?.Invoke(sender, e);
        }

        private void OnTableActionKeyPress(ActionNameEventArgs e)
        {
            // Grid shortcut keys are raised with a null sender, while menu item clicks go through
            // OnShortcutKeyPress with this table as sender.
            ShortcutKeyPress?.Invoke(null, e);
        }

        private void OnContextMenuStripOpening(object sender, CancelEventArgs e)
        {
            ContextMenuOpenning?.Invoke(sender, e);
        }

        private void OnShortcutKeyPress(ActionNameEventArgs e)
        {
            ShortcutKeyPress?.Invoke(this, e);
        }

        private void OnClick()
        {
            // GridClick is raised with null event arguments, so handlers must not read them.
            GridClick?.Invoke(this, null);
        }

        /// <summary>Triggers the shortcut key press to notify all subscriber of occurring event.</summary>
        private void onShortcutKeyPress(object sender, ActionNameEventArgs e)
        {
            OnTableActionKeyPress(e);
        }

        private void onCellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                var location = new Point(Cursor.Position.X, Cursor.Position.Y);
                _menuItemClickEventCallback.Show(location);
            }
        }

        private void onContextMenuStripOpening(object sender, CancelEventArgs e)
        {
            // While a cell is being edited, the cell menu does not open; otherwise subscribers get
            // the same CancelEventArgs and may cancel the opening.
            if (_dataGridView.IsCurrentCellInEditMode)
            {
                e.Cancel = true;
            }
            else
            {
                OnContextMenuStripOpening(sender, e);
            }
        }

        private void OnMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Commits a running edit first, so the action sees the edited value.
            if (_dataGridView.CurrentCell.IsInEditMode)
            {
                _dataGridView.EndEdit();
            }

            // The item's Tag holds the action name given to AddContextMenuItem.
            OnShortcutKeyPress(new ActionNameEventArgs { ActionName = e.ClickedItem.Tag.ToString() });
        }

        /// <summary>Triggers on grid clicked.</summary>
        private void onGridClick(object sender, EventArgs e)
        {
            // Forwards every click on the grid control as GridClick.
            OnClick();
        }
    }
}
