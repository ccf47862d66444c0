/*
 * Wraps a ShortcutGrid that lists tracks and their tappets, keyed by the GroupedTextCell in column
 * 0: GroupRowIndex holds the track id and GroupColumnIndex the tappet id, with -1 marking a
 * track's header row. Callers run Initialize once with the column definitions, then add, remove,
 * show, hide, read and write rows by track or tappet id. Grid and menu events are turned into this
 * class's public events such as DataChanged, SelectionChanged and TrackSelect. The flags
 * suppressSelectionEvents and suppressValueChanged are set around programmatic changes so those
 * changes are not reported as user actions. The grid switches between full-row mode, for tappet
 * selection, and cell mode, for track selection, depending on the column clicked or the method
 * called.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Drawing;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;

using Lanrovel.Motion.Gui.GraphControl.Contracts;
using Lanrovel.Motion.Gui.GraphControl.Implementation;
using Lanrovel.Motion.Gui.TableControl.Contracts;
using Lanrovel.Motion.Gui.TableControl.Implementation.Data;

namespace Lanrovel.Motion.Gui.TableControl.Implementation.Manager
{
    /// <summary>
    /// 表格管理器
    /// </summary>
    internal class TableManager2 : ITappetTableControl, ITableControlBase
    {
        #region Private Fields

        /// <summary>
        /// Column definitions in the order passed to Initialize. Handlers read this list by grid
        /// column index, so each definition's Index must match its position in the list.
        /// </summary>
        private List<Column> columns;
        /// <summary>
        /// Header right-click menu with one checkable item per column flagged IsVisibleInMenuStrip.
        /// UpdateTableView reads its items by position, with item k standing for grid column k+3.
        /// </summary>
        private readonly ContextMenuStrip columnMenu;
        private readonly ShortcutGrid grid;

        /// <summary>
        /// Set while this class changes the selection itself, so OnGridSelectionChanged returns
        /// early and raises neither SelectionChanged nor TrackSelect.
        /// </summary>
        private bool suppressSelectionEvents;
        /// <summary>
        /// Set around programmatic cell writes so that OnCellValueChanged does not report them
        /// through DataChanged.
        /// </summary>
        private bool suppressValueChanged;
        /// <summary>
        /// Lets only the first Initialize call, from either overload, build columns and attach
        /// handlers.
        /// </summary>
        private bool initialized;

        private ContextMenuStrip contextMenu;

        /// <summary>
        /// Used by AddRow and ShowHideTrackRow to reorder rows. It holds one comparer for each
        /// column whose SortOrder is not None.
        /// </summary>
        private SortingComparer sortingComparer;
        /// <summary>
        /// Track of the first selected cell in cell mode. It is kept after the selection clears, so
        /// a TrackSelect event with TrackSelect false still carries the previous track id.
        /// </summary>
        private int selectedTrackId;
        /// <summary>
        /// Row recorded by OnCellEndEdit, with -1 meaning none. Together with rowEdited, it lets
        /// OnGridSelectionChanged reset header rows once the selection leaves that row.
        /// </summary>
        private int editedRowIndex;
        private bool rowEdited;
        /// <summary>
        /// Turned on by MakeEditableTappetRow. ResetHeaderRows does nothing until this flag is
        /// true.
        /// </summary>
        private bool tappetEditing;

        #endregion private Fields

        #region Public Events

        /// <summary>
        /// 数据修改事件
        /// </summary>
        public event EventHandler<DataChangedEventArgs> DataChanged;

        /// <summary>
        /// 选择变更事件
        /// </summary>
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        /// <summary>
        /// 快捷键按下事件
        /// </summary>
        public event EventHandler<ActionNameEventArgs> ShortcutKeyPress;

        /// <summary>
        /// 轨道选择事件
        /// </summary>
        public event EventHandler<TrackSelectionEventArgs> TrackSelect;

        /// <summary>
        /// 右键菜单弹出是否
        /// </summary>
        public event EventHandler<CancelEventArgs> ContextMenuOpenning;

        /// <summary>
        /// 点击清除事件
        /// </summary>
        public event EventHandler<EventArgs> TrackClear;

        /// <summary>
        /// 点击表格事件
        /// </summary>
        public event EventHandler<EventArgs> GridClick;

        /// <summary>
        /// 菜单发生事件
        /// </summary>
        public event EventHandler<MotionSettingTableViewChangedEventArgs> MotionTableViewSettingChanged;

        #endregion public Events

        #region Constructor

        /// <summary>
        /// 初始化 TableManager2 类的新实例
        /// </summary>
        public TableManager2()
        {
            // -1 means that no row has finished an edit yet.
            editedRowIndex = -1;

            // Because of EditProgrammatically, a cell enters edit mode only through this class's
            // BeginEdit calls: on double-click, in MakeEditableTappetRow and in TabOnCell. With
            // AllowUserToAddRows off, every row comes from AddRow.
            grid = new ShortcutGrid
            {
                Dock = DockStyle.Fill,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                AllowUserToAddRows = false,
                EditMode = DataGridViewEditMode.EditProgrammatically,
            };
            suppressValueChanged = false;
            columns = new List<Column>();
            columnMenu = new ContextMenuStrip();
            contextMenu = new ContextMenuStrip();
        }

        #endregion Constructor

        #region Implementation of ITappetTableControl

        /// <summary>
        /// 初始化表格
        /// </summary>
        /// <param name="columns">数据</param>
        public void Initialize(ReadOnlyCollection<Column> columns)
        {
            // A repeated call returns here, so the columns from the first call stay in place.
            if (initialized)
            {
                return;
            }

            initialized = true;

            // BuildColumns has to run before AttachEvents, because the handlers index
            // this.columns, which BuildColumns fills.
            BuildColumns(columns);
            ConfigureGrid();
            AttachEvents();
        }

        /// <summary>
        /// 初始化表格
        /// </summary>
        /// <param name="columns">数据</param>
        /// <param name="serializedTappetData">保存的序列化数据</param>
        public void Initialize(ReadOnlyCollection<Column> columns, string serializedTappetData)
        {
            if (initialized)
            {
                return;
            }

            initialized = true;

            BuildColumns(columns);
            // sortingComparer is only created here. After the overload without saved data it stays
            // null, and AddRow and ShowHideTrackRow skip sorting.
            sortingComparer = new SortingComparer(serializedTappetData);

            // Each column whose SortOrder is not None is added to the comparer in collection
            // order. AddSortColumn needs sortingComparer, so this step must follow its creation.
            this.columns.Where((column) => column.SortOrder != SortDirection.None)
                .ToList()
                .ForEach(AddSortColumn);

            ConfigureGrid();
            AttachEvents();
        }

        /// <summary>
        /// Fixes row and header heights and stops the user from resizing rows.
        /// </summary>
        private void ConfigureGrid()
        {
            grid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;

            grid.AllowUserToResizeRows = false;
        }

        /// <summary>
        /// 配置好的显示控件
        /// </summary>
        public Control Control => grid;

        #region TabelOperation

        /// <summary>
        /// 添加一行
        /// </summary>
        /// <param name="tappetInfo">行信息</param>
        public void AddRow(TappetInfo tappetInfo)
        {
            TappetInfo newRowInfo = tappetInfo;

            // Cell 0 starts empty. Its GroupedTextCell is then tagged with the track id and tappet
            // id, and every lookup in this class uses those tags instead of the row index.
            object[] rowData = new object[]
            {
                string.Empty,
                newRowInfo.WorkingDirection,
                newRowInfo.TrackName,
                newRowInfo.Left,
                newRowInfo.Right,
                newRowInfo.Length,
            };

            // Selection events stay suppressed through the add, the sort and ClearSelection, so
            // adding a row raises no SelectionChanged.
            suppressSelectionEvents = true;
            int index = grid.Rows.Add(rowData);
            GroupedTextCell trackIdentifier = (GroupedTextCell)grid.Rows[index].Cells[0];
            if (trackIdentifier != null)
            {
                trackIdentifier.GroupRowIndex = newRowInfo.TrackId;
                trackIdentifier.GroupColumnIndex = newRowInfo.TappetId;
            }

            if (sortingComparer != null)
            {
                // Sorting can move the new row, so index is not used after this point.
                grid.Sort(sortingComparer);
            }

            // Looks for the track's header row, which is the row whose tappet id is -1.
            int firstVisibleRow = grid.Rows.OfType<DataGridViewRow>()
                .Where((r) => ((GroupedTextCell)r.Cells[0]).GroupRowIndex == newRowInfo.TrackId && ((GroupedTextCell)r.Cells[0]).GroupColumnIndex == -1)
                .Select((r) => r.Index)
                .FirstOrDefault();

            // Once the track has more than one row, its header row is hidden. Example: track 2 has
            // a visible header row; adding tappet 7 to track 2 gives a count of 2, so the header
            // is hidden and only the tappet row shows.
            if (grid.Rows.OfType<DataGridViewRow>().Count((r) => ((GroupedTextCell)r.Cells[0]).GroupRowIndex == newRowInfo.TrackId) > 1 &&
                grid.Rows[firstVisibleRow].Visible)
            {
                grid.Rows[firstVisibleRow].Visible = false;
            }

            grid.ClearSelection();

            suppressSelectionEvents = false;
        }

        /// <summary>
        /// 移除行
        /// </summary>
        /// <param name="identifier">标识符</param>
        public void RemoveRow(int identifier)
        {
            // Removes only the first row whose track id matches identifier. Returning right after
            // Remove means the loop does not continue over the changed collection.
            IEnumerable<DataGridViewRow> datagridViewRows = grid.Rows.OfType<DataGridViewRow>();

            foreach (DataGridViewRow datagridViewRow in datagridViewRows)
            {
                if (((GroupedTextCell)datagridViewRow.Cells[0]).GroupRowIndex == identifier)
                {
                    grid.Rows.Remove(datagridViewRow);
                    return;
                }
            }
        }

        /// <summary>
        /// 选择行
        /// </summary>
        /// <param name="identifier">identifier</param>
        /// <param name="select">select</param>
        public void SelectRows(int[] identifier, bool select)
        {
            // Switches back from the cell mode that SelectTrack sets, so whole rows are selected.
            // Rows are matched by tappet id, not by track id.
            suppressSelectionEvents = true;

            if (grid.SelectionMode == DataGridViewSelectionMode.CellSelect)
            {
                grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            }

            foreach (DataGridViewRow row in grid.Rows)
            {
                GroupedTextCell trackTappetIdentifier = (GroupedTextCell)row.Cells[0];
                if (trackTappetIdentifier != null && identifier.Contains(trackTappetIdentifier.GroupColumnIndex))
                {
                    row.Selected = select;
                }
            }

            suppressSelectionEvents = false;
        }

        /// <summary>
        /// 展示或隐藏轨道行
        /// </summary>
        /// <param name="trackId">identifier</param>
        /// <param name="show">whether show the track</param>
        public void ShowHideTrackRow(int trackId, bool show)
        {
            // Only the track's header row changes visibility here; its tappet rows keep their
            // current state.
            foreach (DataGridViewRow row in grid.Rows)
            {
                GroupedTextCell trackTappetIdentifier = (GroupedTextCell)row.Cells[0];
                if (trackTappetIdentifier != null && trackTappetIdentifier.GroupRowIndex == trackId && trackTappetIdentifier.GroupColumnIndex == -1)
                {
                    if (row.Visible != show)
                    {
                        row.Visible = show;
                    }
                }
            }

            // Sorting runs only when showing, and only if a comparer was created by the second
            // Initialize overload.
            if (show && sortingComparer != null)
            {
                grid.Sort(sortingComparer);
            }

            suppressSelectionEvents = true;
            grid.ClearSelection();
            suppressSelectionEvents = false;
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="identifier">identifier</param>
        /// <returns>删除数据</returns>
        public int DeleteData(int identifier)
        {
            // Finds the row by tappet id. The method returns that row's track id, or -1 when no
            // row has this tappet id.
            DataGridViewRow row = grid.Rows.OfType<DataGridViewRow>().FirstOrDefault((r) => ((GroupedTextCell)r.Cells[0]).GroupColumnIndex == identifier);

            if (row != null)
            {
                int rowTrackId = ((GroupedTextCell)row.Cells[0]).GroupRowIndex;
                grid.Rows.Remove(row);

                // A count of 1 means only the header row is left for the track. Example: track 4
                // has a header and tappet 9; deleting tappet 9 leaves one row, so the hidden
                // header is shown with its name, length and direction blanked.
                if (grid.Rows.OfType<DataGridViewRow>().Count((r) => ((GroupedTextCell)r.Cells[0]).GroupRowIndex == rowTrackId) == 1)
                {
                    var trackRow = grid.Rows.OfType<DataGridViewRow>().FirstOrDefault((r) => ((GroupedTextCell)r.Cells[0]).GroupRowIndex == rowTrackId && ((GroupedTextCell)r.Cells[0]).GroupColumnIndex == -1);
                    if (trackRow != null && !trackRow.Visible)
                    {

                        trackRow.Visible = true;
                        trackRow.Cells["TrackName"].Value = string.Empty;
                        trackRow.Cells["TrackLength"].Value = string.Empty;
                        trackRow.Cells["WorkingDirection"].Value = string.Empty;
                    }
                }

                return rowTrackId;
            }

            return -1;
        }

        #endregion 表格设定

        #region SetValue Operation

        /// <summary>
        /// TappetData
        /// </summary>
        /// <param name="tappetId">tappetId</param>
        /// <param name="propertyName">propertyName</param>
        /// <param name="value">value</param>
        public void SetTappetData(int tappetId, string propertyName, object value)
        {
            // The value is first converted to the cell's ValueType, and suppressValueChanged keeps
            // this write out of DataChanged. Nothing happens when no row has tappetId.
            var row = grid.Rows.OfType<DataGridViewRow>().FirstOrDefault((r) => ((GroupedTextCell)r.Cells[0]).GroupColumnIndex == tappetId);
            if (row != null)
            {
                suppressValueChanged = true;
                row.Cells[propertyName].Value = ConvertValue(value, row.Cells[propertyName].ValueType);
                suppressValueChanged = false;
            }
        }

        /// <summary>
        /// TrackName
        /// </summary>
        /// <param name="trackId">tappetId</param>
        /// <param name="propertyName">propertyName</param>
        /// <param name="value">value</param>
        public void SetTrackName(int trackId, string propertyName, object value)
        {
            // Unlike SetTrackData, this writes to every row of the track, header and tappet rows
            // alike. Matching rows are collected first and written afterwards.
            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            foreach (object gridRow in grid.Rows)
            {
                if (((GroupedTextCell)(gridRow as DataGridViewRow).Cells[0]).GroupRowIndex == trackId)
                {
                    rows.Add(gridRow as DataGridViewRow);
                }
            }

            foreach (var row in rows)
            {
                if (row != null)
                {
                    suppressValueChanged = true;
                    row.Cells[propertyName].Value = ConvertValue(value, row.Cells[propertyName].ValueType);
                    suppressValueChanged = false;
                }
            }
        }

        /// <summary>
        /// TrackDaTA
        /// </summary>
        /// <param name="trackId">tappetId</param>
        /// <param name="propertyName">propertyName</param>
        /// <param name="value">value</param>
        public void SetTrackData(int trackId, string propertyName, object value)
        {
            // Writes only to the track's header row, the one with tappet id -1.
            var row = grid.Rows.OfType<DataGridViewRow>().FirstOrDefault((r) => ((GroupedTextCell)r.Cells[0]).GroupRowIndex == trackId && ((GroupedTextCell)r.Cells[0]).GroupColumnIndex == -1);
            if (row != null)
            {
                suppressValueChanged = true;
                row.Cells[propertyName].Value = ConvertValue(value, row.Cells[propertyName].ValueType);
                suppressValueChanged = false;
            }
        }

        /// <summary>
        /// GetValue
        /// </summary>
        /// <param name="tappetId">识别Id</param>
        /// <param name="propertyName">propertyName</param>
        /// <returns>获得到的值</returns>
        public object GetTappetData(int tappetId, string propertyName)
        {
            // Returns the raw cell value without conversion, or null when no row has this tappet
            // id.
            var row = grid.Rows.OfType<DataGridViewRow>().FirstOrDefault((r) => ((GroupedTextCell)r.Cells[0]).GroupColumnIndex == tappetId);
            if (row != null)
            {
                var cell = row.Cells[propertyName];
                return cell.Value;
            }

            return null;
        }

        /// <summary>
        /// GetValue
        /// </summary>
        /// <param name="trackId">轨道Id</param>
        /// <param name="propertyName">propertyName</param>
        /// <returns>获得到的值</returns>
        public object GetTrackData(int trackId, string propertyName)
        {
            // Reads from the track's header row and returns null when the track has none.
            var row = grid.Rows.OfType<DataGridViewRow>().FirstOrDefault((r) => ((GroupedTextCell)r.Cells[0]).GroupRowIndex == trackId && ((GroupedTextCell)r.Cells[0]).GroupColumnIndex == -1);
            if (row != null)
            {
                var cell = row.Cells[propertyName];
                return cell.Value;
            }

            return null;
        }

        /// <summary>
        /// 选择轨道
        /// </summary>
        /// <param name="trackId">识别Id</param>
        /// <param name="checked">选择状态</param>
        public void SelectTrack(int trackId, bool @checked)
        {
            // Track selection uses cell mode: the TrackLength and WorkingDirection cells of every
            // row in the track are selected. Events are suppressed, so this call raises no
            // TrackSelect. When checked is false, the selection is only cleared and the mode stays
            // as it was.
            suppressSelectionEvents = true;
            if (!@checked)
            {
                grid.ClearSelection();
            }
            else
            {
                if (grid.SelectionMode == DataGridViewSelectionMode.FullRowSelect)
                {
                    grid.SelectionMode = DataGridViewSelectionMode.CellSelect;
                }

                grid.ClearSelection();
                foreach (DataGridViewRow gridRow in grid.Rows)
                {
                    GroupedTextCell row = (GroupedTextCell)gridRow.Cells[0];
                    if (row != null && row.GroupRowIndex == trackId)
                    {
                        gridRow.Cells["TrackLength"].Selected = true;
                        gridRow.Cells["WorkingDirection"].Selected = true;
                    }
                }
            }

            suppressSelectionEvents = false;
        }

        /// <summary>
        /// SetWorkingDirectionImage
        /// </summary>
        /// <param name="trackId">tappetId</param>
        /// <param name="propertyName">progertyName</param>
        /// <param name="value">value</param>
        public void SetWorkingDirection(int trackId, string propertyName, Image value)
        {
            // Puts the image into the named column of every row in the track, without going
            // through ConvertValue.
            foreach (DataGridViewRow gridRow in grid.Rows)
            {
                GroupedTextCell row = (GroupedTextCell)gridRow.Cells[0];
                if (row != null && row.GroupRowIndex == trackId)
                {
                    suppressValueChanged = true;
                    gridRow.Cells[propertyName].Value = value;
                    suppressValueChanged = false;
                }
            }
        }

        #endregion

        #region Manual Operation

        /// <summary>
        /// AddShorcutKeyAction
        /// </summary>
        /// <param name="actionName">actionName</param>
        /// <param name="control">control</param>
        /// <param name="key">key</param>
        public void AddShortcutKeyAction(string actionName, ModifierShortcutKeys control, Keys key)
        {
            grid.AddShortcut(actionName, control, key);
        }

        /// <summary>
        /// GetSelectedTappetIds
        /// </summary>
        /// <returns>GetSelectedTappetIds</returns>
        public int[] GetSelectedTappetIds()
        {
            // Returns null, not an empty array, in cell mode or when no row is selected. Header
            // rows are left out, so selecting only header rows gives an empty array.
            if (grid.SelectionMode == DataGridViewSelectionMode.FullRowSelect && grid.SelectedRows.Count > 0)
            {
                return grid.SelectedRows.OfType<DataGridViewRow>().Where((row) => ((GroupedTextCell)row.Cells[0]).GroupColumnIndex >= 0).Select((row) => ((GroupedTextCell)row.Cells[0]).GroupColumnIndex).ToArray();
            }

            return null;
        }

        /// <summary>
        /// ShowHideTrace
        /// </summary>
        /// <param name="trackId">identifotr</param>
        /// <param name="show">showtrace</param>
        public void ShowHideTrack(int trackId, bool show)
        {
            // trackNum counts all rows of the track. With a single row, that row simply takes the
            // value of show. Otherwise header rows are hidden whatever show is, and tappet rows
            // follow show. Example: a header plus two tappets with show true leaves the header
            // hidden and both tappets visible.
            int identifier = trackId;
            int trackNum = grid.Rows.Cast<DataGridViewRow>().Select((row) => (GroupedTextCell)row.Cells[0]).Count((cell) => cell != null && cell.GroupRowIndex == identifier);

            foreach (DataGridViewRow gridRow in grid.Rows)
            {
                GroupedTextCell rtrackRow = (GroupedTextCell)gridRow.Cells[0];
                if (rtrackRow != null && rtrackRow.GroupRowIndex == identifier)
                {
                    if (trackNum == 1)
                    {
                        gridRow.Visible = show;
                        return;
                    }
                    else
                    {
                        gridRow.Visible = rtrackRow.GroupColumnIndex != -1 && show;
                    }
                }
            }
        }

        #endregion

        #region AddManual & ContextMenu

        /// <summary>
        /// 添加右键目录菜单
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="key">键</param>
        /// <param name="icon">图标</param>
        /// <param name="shortcut">快捷键</param>
        /// <returns>菜单</returns>
        public ToolStripMenuItem AddContextMenuItem(string name, string key, Image icon, string shortcut)
        {
            // The key is kept in Tag. OnContextMenuItemClicked sends it as the ActionName of
            // ShortcutKeyPress, the same event that keyboard shortcuts raise. The shortcut
            // argument is display text only.
            ToolStripMenuItem item = icon != null ?
                new ToolStripMenuItem(name, icon) : new ToolStripMenuItem(name);
            item.ShortcutKeyDisplayString = shortcut;
            item.Tag = key;
            contextMenu.Items.Add(item);
            return item;
        }

        /// <summary>
        /// 添加右键菜单分隔符
        /// </summary>
        public void AddContextMenuItemSeparator()
        {
            contextMenu.Items.Add(new ToolStripSeparator());
        }

        /// <summary>
        /// Tapper激活
        /// </summary>
        /// <param name="trackTappetId">tackParperID</param>
        public void MakeEditableTappetRow(TrackTappetId trackTappetId)
        {
            // Finds the row that matches both the track id and the tappet id and selects it in
            // full-row mode. It then opens an editor on TappetLength, or on TappetPosition when
            // TappetLength is read-only.
            foreach (DataGridViewRow gridRow in grid.Rows)
            {
                GroupedTextCell row = (GroupedTextCell)gridRow.Cells[0];

                if (row != null && row.GroupRowIndex == trackTappetId.TrackId &&
                    row.GroupColumnIndex == trackTappetId.TappetId)
                {
                    grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                    // tappetEditing is false while Selected is set, so if this selection change
                    // reaches ResetHeaderRows, nothing is reset. The flag is turned on right
                    // afterwards.
                    tappetEditing = false;
                    gridRow.Selected = true;
                    tappetEditing = true;
                    if (gridRow.Cells["TappetLength"].ReadOnly)
                    {
                        grid.CurrentCell = gridRow.Cells["TappetPosition"];
                    }
                    else
                    {
                        grid.CurrentCell = gridRow.Cells["TappetLength"];
                    }

                    // Passing false opens the editor without selecting its whole content.
                    grid.BeginEdit(false);
                }
            }
        }

        /// <summary>
        /// Tab 键切换单元格
        /// </summary>
        /// <returns>需要处理的轨道Id</returns>
        public int TabOnCell()
        {
            // Moves editing across TappetPosition, TappetLength and ConnectedTappetPosition, which
            // must be adjacent columns in that order because columnIndex + 1 and + 2 are used.
            // Returns the track id when the current row is a header row (tappet id below 0), and 0
            // otherwise, including when nothing moves.
            if (grid.SelectionMode == DataGridViewSelectionMode.FullRowSelect && grid.CurrentCell != null && grid.CurrentCell != null)
            {
                // Get Current Cell Status
                int rowIndex = grid.CurrentCell.RowIndex;
                int columnIndex = grid.CurrentCell.ColumnIndex;

                if (grid.Columns[grid.CurrentCell.ColumnIndex].DataPropertyName == "TappetPosition")
                {
                    GroupedTextCell identifier = grid.Rows[rowIndex].Cells[0] as GroupedTextCell;
                    if (identifier == null)
                    {
                        return 0;
                    }

                    // TappetPosition -> TappetLength
                    if (grid.Rows[rowIndex].Visible)
                    {
                        // From TappetPosition, the editor moves to TappetLength when it is
                        // editable and otherwise jumps to ConnectedTappetPosition. Nothing moves
                        // when the row or the length cell is hidden.
                        DataGridViewCell length = grid.Rows[rowIndex].Cells[columnIndex + 1];
                        DataGridViewCell connect = grid.Rows[rowIndex].Cells[columnIndex + 2];

                        if (length.Visible)
                        {
                            if (!length.ReadOnly)
                            {
                                grid.CurrentCell = length;
                            }
                            else
                            {
                                grid.CurrentCell = connect;
                            }

                            grid.BeginEdit(false);
                        }
                    }

                    if (identifier.GroupColumnIndex < 0)
                    {
                        return identifier.GroupRowIndex;
                    }

                    return 0;
                }
                else if (grid.Columns[grid.CurrentCell.ColumnIndex].DataPropertyName == "TappetLength")
                {
                    // TappetLength -> ConnectedTappetPosition
                    if (grid.Rows[rowIndex].Cells[columnIndex].ReadOnly == false && grid.Rows[rowIndex].Cells[columnIndex - 1].ReadOnly == false)
                    {
                        GroupedTextCell identifier = grid.Rows[rowIndex].Cells[0] as GroupedTextCell;
                        if (identifier == null)
                        {
                            return 0;
                        }

                        grid.EndEdit();
                        if (identifier.GroupColumnIndex < 0)
                        {
                            return identifier.GroupRowIndex;
                        }
                        else
                        {
                            return 0;
                        }
                    }
                    else
                    {
                        if (grid.Rows[rowIndex].Visible)
                        {
                            DataGridViewCell cell = grid.Rows[rowIndex].Cells[columnIndex + 1];
                            if (cell.Visible)
                            {
                                grid.CurrentCell = cell;
                                grid.BeginEdit(false);
                            }
                        }
                    }

                    return 0;
                }
                else if (grid.Columns[grid.CurrentCell.ColumnIndex].DataPropertyName == "ConnectedTappetPosition")
                {
                    GroupedTextCell identifier = grid.Rows[rowIndex].Cells[0] as GroupedTextCell;
                    if (identifier == null)
                    {
                        return 0;
                    }

                    // ConnectedTappetPosition is the last stop, so the edit is committed and no
                    // other cell becomes current.
                    grid.EndEdit();

                    if (identifier.GroupColumnIndex < 0)
                    {
                        return identifier.GroupRowIndex;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// 设置只读状态
        /// </summary>
        /// <param name="trackId">识别Id</param>
        /// <param name="propertyName">propertyName</param>
        /// <param name="readOnly">readOnly</param>
        public void SetTrackColumnReadOnly(int trackId, string propertyName, bool readOnly)
        {
            // Read-only cells get gray text, including when selected. Editable cells get black
            // text, or white text when selected. This applies to every row of the track.
            var readOnlyColor = readOnly ? Color.Gray : Color.Black;
            var selectColor = readOnly ? Color.Gray : Color.White;
            var dynamicRows = grid.Rows.OfType<DataGridViewRow>().Where(row => (row.Cells[0] as GroupedTextCell).GroupRowIndex == trackId);

            foreach (var row in dynamicRows)
            {
                row.Cells[propertyName].ReadOnly = readOnly;
                row.Cells[propertyName].Style.ForeColor = readOnlyColor;
                row.Cells[propertyName].Style.SelectionForeColor = selectColor;
            }
        }

        /// <summary>
        /// HideTrackRow
        /// </summary>
        /// <param name="identifier">识别id</param>
        public void HideTrackRow(int identifier)
        {
            // Hides only the first header row of the track and stops. Unlike ShowHideTrackRow, it
            // neither re-sorts nor clears the selection.
            foreach (DataGridViewRow row in grid.Rows)
            {
                GroupedTextCell cell = row.Cells[0] as GroupedTextCell;
                if (cell != null && cell.GroupRowIndex == identifier && cell.GroupColumnIndex == -1)
                {
                    row.Visible = false;
                    return;
                }
            }
        }

        /// <summary>
        /// 设置单元可读状态
        /// </summary>
        /// <param name="trackId">识别Id</param>
        /// <param name="propertyName">propertyName</param>
        /// <param name="readOnly">readOnly</param>
        public void SetCellReadOnly(int trackId, string propertyName, bool readOnly)
        {
            // Changes only the header row's cell and leaves its colors as they are, unlike
            // SetTrackColumnReadOnly.
            foreach (DataGridViewRow row in grid.Rows)
            {
                if (row.Cells[0] is GroupedTextCell tag && tag.GroupRowIndex == trackId && tag.GroupColumnIndex == -1)
                {
                    row.Cells[propertyName].ReadOnly = readOnly;
                    break;
                }
            }
        }

        /// <summary>
        /// 表格可读属性
        /// </summary>
        /// <param name="readOnlyTappetNameReadOnly">TappetNmae 是否为可读</param>
        /// <param name="readOnlyLength">TappetLength 是否为可读</param>
        /// <param name="readOnlyConnection">TappetConnection 是否为可读</param>
        public void SetTableReadOnly(bool readOnlyTappetNameReadOnly, bool readOnlyLength, bool readOnlyConnection)
        {
            // Applies the three flags to every row, header and tappet rows alike. Read-only
            // columns turn gray and editable ones black, while selection colors stay unchanged.
            foreach (DataGridViewRow item in grid.Rows)
            {
                if (!(item.Cells[0] is GroupedTextCell))
                {
                    continue;
                }

                item.Cells["TappetName"].ReadOnly = readOnlyTappetNameReadOnly;

                var readOnlyColor = readOnlyTappetNameReadOnly ? Color.Gray : Color.Black;
                item.Cells["TappetName"].Style.ForeColor = readOnlyColor;

                item.Cells["TappetLength"].ReadOnly = readOnlyLength;

                readOnlyColor = readOnlyLength ? Color.Gray : Color.Black;
                item.Cells["TappetLength"].Style.ForeColor = readOnlyColor;

                item.Cells["ConnectedTappetPosition"].ReadOnly = readOnlyConnection;

                readOnlyColor = readOnlyConnection ? Color.Gray : Color.Black;
                item.Cells["ConnectedTappetPosition"].Style.ForeColor = readOnlyColor;
            }
        }

        /// <summary>
        /// 刷新表格显示状态
        /// </summary>
        /// <param name="bitmask">状态位字段</param>
        public void UpdateTableView(int bitmask)
        {
            // menu check state update
            for (int i = 3; i < grid.ColumnCount; i++)
            {
                // Columns below index 3 never change. Bit k of bitmask controls column k+3.
                // Example: bitmask 5 (binary 101) shows columns 3 and 5 and hides column 4, and
                // any column whose bit is clear is hidden.
                grid.Columns[i].Visible = (uint)(bitmask & (1 << (i - 3))) > 0;

                // columnMenu must hold at least ColumnCount - 3 items, with item i-3 standing for
                // grid column i.
                if (columnMenu.Items[i - 3] is
                    ToolStripMenuItem toolStripMenuItem)
                {
                    toolStripMenuItem.CheckState = grid.Columns[i].Visible ? CheckState.Checked : CheckState.Unchecked;
                }
            }
        }

        /// <summary>
        /// 终止编辑
        /// </summary>
        public void EndEditing()
        {
            // Commits the current cell's edit, if one is open.
            grid.EndEdit();
        }

        #endregion AddManual & ContextMenu

        /// <summary>
        /// 关闭右键菜单
        /// </summary>
        public void CloseContextMenu()
        {
            contextMenu.Close();
        }

        #endregion

        #region Private Method

        /// <summary>
        /// The grid and context-menu events wired here are what turn user actions into this class's
        /// public events.
        /// </summary>
        private void AttachEvents()
        {
            DetachEvents();

            grid.CellDoubleClick += OnCellDoubleClick;
            grid.CellClick += OnCellClick;
            grid.CellValidating += OnCellValidating;
            grid.CellEndEdit += OnCellEndEdit;
            grid.CellFormatting += OnCellFormatting;
            grid.RowsAdded += OnRowsAdded;
            grid.SelectionChanged += OnGridSelectionChanged;
            grid.ColumnHeaderMouseClick += OnColumnHeaderMouseClick;
            grid.ActionRequested += OnGridActionRequested;
            grid.CellMouseDown += OnCellMouseDown;
            grid.CellValueChanged += OnCellValueChanged;

            contextMenu.Opening += OnContextMenuOpening;
            contextMenu.ItemClicked += OnContextMenuItemClicked;
            grid.Click += OnGridClick;
            grid.LostFocus += OnGridLostFocus;
            grid.Leave += OnGridLeave;
        }

        private void DetachEvents()
        {
            grid.CellDoubleClick -= OnCellDoubleClick;
            grid.CellClick -= OnCellClick;
            grid.CellValidating -= OnCellValidating;
            grid.CellEndEdit -= OnCellEndEdit;
            grid.CellFormatting -= OnCellFormatting;
            grid.RowsAdded -= OnRowsAdded;
            grid.SelectionChanged -= OnGridSelectionChanged;
            grid.ColumnHeaderMouseClick -= OnColumnHeaderMouseClick;
            grid.ActionRequested -= OnGridActionRequested;
            grid.CellValueChanged -= OnCellValueChanged;

            contextMenu.Opening -= OnContextMenuOpening;
            contextMenu.ItemClicked -= OnContextMenuItemClicked;
            grid.Click -= OnGridClick;
            grid.LostFocus -= OnGridLostFocus;
            grid.Leave -= OnGridLeave;
        }

        /// <summary>
        /// Reads the selection according to the mode. In cell mode it is a track selection,
        /// reported through TrackSelect. In full-row mode it is a tappet selection, and
        /// SelectionChanged lists every tappet row as either selected or deselected.
        /// </summary>
        private void OnGridSelectionChanged(object sender, EventArgs e)
        {
            if (suppressSelectionEvents)
            {
                return;
            }

            if (grid.SelectionMode == DataGridViewSelectionMode.CellSelect)
            {
                bool visible = true;

                // An empty cell selection reports TrackSelect false together with the last
                // selected track id.
                if (grid.SelectedCells.Count > 0)
                {
                    GroupedTextCell tag = (GroupedTextCell)grid.Rows[grid.SelectedCells[0].RowIndex].Cells[0];
                    if (tag != null)
                    {
                        selectedTrackId = tag.GroupRowIndex;
                    }
                }
                else
                {
                    visible = false;
                }

                OnTrackSelect(this, new TrackSelectionEventArgs()
                {
                    TrackId = selectedTrackId,
                    TrackSelect = visible,
                });

                // In cell mode, any selection change after an edit resets the header rows.
                if (rowEdited)
                {
                    editedRowIndex = -1;
                    rowEdited = false;
                    ResetHeaderRows();
                }
            }
            else
            {
                List<object> selected = new List<object>();
                List<object> deselected = new List<object>();

                foreach (DataGridViewRow row in grid.Rows)
                {
                    GroupedTextCell tag = (GroupedTextCell)row.Cells[0];

                    // Header rows (tappet id -1) are not reported.
                    if (tag != null && tag.GroupColumnIndex >= 0)
                    {
                        if (row.Selected)
                        {
                            selected.Add(tag.GroupColumnIndex);
                        }
                        else
                        {
                            deselected.Add(tag.GroupColumnIndex);
                        }
                    }
                }

                // This is skipped only when the grid has no tappet rows, since every tappet row
                // goes into one of the two lists.
                if (selected.Count > 0 || deselected.Count > 0)
                {
                    OnSelectionChanged(this, new SelectionChangedEventArgs()
                    {
                        SelectedIdentifiers = new ReadOnlyCollection<object>(selected),
                        DeselectedIdentifiers = new ReadOnlyCollection<object>(deselected),
                    });
                }

                // Header rows are reset when the selection moves off the edited row or spans
                // several rows. Example: row 5 was edited and row 6 is then selected; 6 differs
                // from 5, so the edit markers clear and ResetHeaderRows runs.
                if (editedRowIndex != -1 && rowEdited && grid.SelectedRows.Count > 0)
                {
                    if (grid.SelectedRows[0].Index != editedRowIndex || grid.SelectedRows.Count > 1)
                    {
                        editedRowIndex = -1;
                        rowEdited = false;
                        ResetHeaderRows();
                    }
                }
            }
        }

        private void OnCellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }

            // Runs the column's callback with the clicked row's track and tappet ids, showing a
            // wait cursor meanwhile. Clicks on row or column headers (index below 0) are ignored,
            // and a track header row passes TappetId -1.
            PerformActionCallback callback = columns[e.ColumnIndex].Callback;

            if (callback != null)
            {
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                GroupedTextCell tag = (GroupedTextCell)grid.Rows[e.RowIndex].Cells[0];
                if (tag != null)
                {
                    callback(new TrackTappetId()
                    {
                        TappetId = tag.GroupColumnIndex,
                        TrackId = tag.GroupRowIndex,
                    });
                }

                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
        }

        private void OnCellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }

            // Read-only cells and header rows (tappet id -1) never open an editor. Passing true to
            // BeginEdit selects the cell's content.
            int identifier = ((GroupedTextCell)grid.Rows[e.RowIndex].Cells[0]).GroupColumnIndex;
            if (grid.Rows[e.RowIndex].Cells[e.ColumnIndex].ReadOnly || identifier == -1)
            {
                return;
            }

            grid.BeginEdit(true);
        }

        private void OnCellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Calls the column's DataValidationHandler only when the typed value differs from the
            // stored one. If the handler sets Cancel, CancelEdit discards the edit. Identifier is
            // the tappet id, so a header row sends -1.
            EventHandler<DataValidatingEventArgs> handler = columns[e.ColumnIndex].DataValidationHandler;

            if (handler == null)
            {
                return;
            }

            object cellValue = grid[e.ColumnIndex, e.RowIndex].Value;
            object formattedValue = e.FormattedValue;

            if (cellValue == null || formattedValue == null || cellValue.Equals(formattedValue))
            {
                return;
            }

            var args = new DataValidatingEventArgs()
            {
                Identifier = ((GroupedTextCell)grid.Rows[e.RowIndex].Cells[0]).GroupColumnIndex,
                Value = e.FormattedValue.ToString(),
                DataPropertyName = grid.Columns[e.ColumnIndex].DataPropertyName,
            };

            handler(this, args);

            if (args.Cancel)
            {
                grid.CancelEdit();
            }
        }

        private void OnCellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Marks the row whose edit just ended. OnGridSelectionChanged uses this to reset
            // header rows once the selection leaves that row.
            editedRowIndex = e.RowIndex;
            rowEdited = true;
        }

        /// <summary>
        /// Only string and int targets are converted. For string, any non-string value becomes null
        /// through as. For int, value must be a boxed int, because the unboxing cast throws
        /// InvalidCastException for a boxed long or a string. Any other target type returns value
        /// unchanged.
        /// </summary>
        private static dynamic ConvertValue(object value, Type targetType)
        {
            if (targetType == typeof(string))
            {
                return value as string;
            }
            else if (targetType == typeof(int))
            {
                return (int)value;
            }

            // Return the original value if no conversion is needed
            return value;
        }

        private void BuildColumns(ReadOnlyCollection<Column> columns)
        {
            // Keeps its own copy of the definitions so handlers can read callbacks, validators and
            // tooltips by column index.
            this.columns = new List<Column>(columns);

            foreach (var column in columns)
            {
                object cell;
                Type dataType;

                // 决定对象实例类型
                switch (column.ColumnType)
                {
                    case ColumnDataType.TrackTappet:
                        dataType = typeof(string);
                        cell = new GroupedTextColumn();
                        break;
                    case ColumnDataType.Integer:
                        dataType = typeof(int);
                        cell = new DataGridViewTextBoxColumn();
                        break;
                    case ColumnDataType.Image:
                        dataType = typeof(Image);
                        cell = new DataGridViewImageColumn();
                        break;
                    case ColumnDataType.String:
                        dataType = typeof(string);
                        cell = new DataGridViewTextBoxColumn();
                        break;
                    case ColumnDataType.ComboBox:
                        dataType = typeof(string);
                        cell = new DataGridViewComboBoxColumn();
                        ((DataGridViewComboBoxColumn)cell).Items.AddRange(column.GetItems());
                        break;
                    default:
                        dataType = typeof(string);
                        cell = new DataGridViewTextBoxColumn();
                        break;
                }

                // Writes DataType back onto the caller's Column object.
                column.DataType = dataType;

                // No sorting for each column from user end
                if (cell is DataGridViewTextBoxColumn tcell)
                {
                    tcell.SortMode = DataGridViewColumnSortMode.Programmatic;
                }

                // configure the cell
                ((DataGridViewColumn)cell).DataPropertyName = column.Name;
                ((DataGridViewColumn)cell).Name = column.Name;
                ((DataGridViewColumn)cell).ReadOnly = column.IsReadOnly;
                ((DataGridViewColumn)cell).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                ((DataGridViewColumn)cell).HeaderText = column.HeaderText ?? "";

                // Inserted at column.Index, so definitions given out of order still end up in
                // Index order in the grid, while this.columns keeps the input order.
                grid.Columns.Insert(column.Index, (DataGridViewColumn)cell);
                // Only columns with IsVisibleInMenuStrip get a header-menu item. Each item starts
                // checked, matching a new grid column's default visibility.
                if (column.IsVisibleInMenuStrip)
                {
                    ToolStripMenuItem menuitem = new ToolStripMenuItem()
                    {
                        Checked = true,
                        CheckOnClick = true,
                        CheckState = CheckState.Checked,
                        Name = column.Name,
                        Size = new Size(211, 22),
                        Tag = column.Name,
                        Text = column.HeaderText,
                    };
                    menuitem.Click += OnColumnMenuItemClick;
                    columnMenu.Items.Add(menuitem);
                }
            }
        }

        /// <summary>
        /// Uses the item's Tag as the grid column name. CheckOnClick has already flipped Checked
        /// before Click, so Checked holds the new visibility.
        /// </summary>
        private void OnColumnMenuItemClick(object sender, EventArgs e)
        {
            if (!(sender is ToolStripMenuItem item))
            {
                return;
            }

            string columnName = item.Tag.ToString();

            DataGridViewColumn gridColumn = grid.Columns[columnName];
            if (gridColumn != null)
            {
                gridColumn.Visible = item.Checked;
                if (MotionTableViewSettingChanged != null)
                {
                    // Rebuilds the mask the same way UpdateTableView reads it, with bit k for
                    // column k+3. Example: columns 3 and 5 visible and 4 hidden give 1 | 4 = 5.
                    // The menu item is passed as the sender.
                    int bitmask = 0;
                    for (int i = 3; i < grid.ColumnCount; i++)
                    {
                        if (grid.Columns[i].Visible)
                        {
                            bitmask |= 1 << (i - 3);
                        }
                    }

                    MotionTableViewSettingChanged.Invoke(sender, new MotionSettingTableViewChangedEventArgs(bitmask));
                }
            }
        }

        private void OnDataChanged(object sender, DataChangedEventArgs e)
        {
            // Copying the delegate first means a subscriber leaving between the null check and the
            // call cannot cause a null invocation.
            EventHandler<DataChangedEventArgs> handler = DataChanged;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            EventHandler<SelectionChangedEventArgs> handler = SelectionChanged;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        /// <summary>
        /// Used for keyboard shortcuts and passes a null sender, while OnActionName, used for
        /// context-menu clicks, passes this.
        /// </summary>
        private void RaiseShortcutKeyPress(ActionNameEventArgs e)
        {
            if (ShortcutKeyPress != null)
            {
                ShortcutKeyPress(null, e);
            }
        }

        private void OnTrackSelect(object sender, TrackSelectionEventArgs e)
        {
            EventHandler<TrackSelectionEventArgs> handler = TrackSelect;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        private void OnContextMenuOpenning(object sender, CancelEventArgs e)
        {
            if (ContextMenuOpenning != null)
            {
                ContextMenuOpenning(sender, e);
            }
        }

        private void OnActionName(ActionNameEventArgs e)
        {
            if (ShortcutKeyPress != null)
            {
                ShortcutKeyPress(this, e);
            }
        }

        /// <summary>
        /// Raised with null event arguments, so handlers must not read e; the same applies to
        /// GridClick.
        /// </summary>
        private void OnTrackClear()
        {
            if (TrackClear != null)
            {
                TrackClear(this, null);
            }
        }

        private void OnGridClicked()
        {
            if (GridClick != null)
            {
                GridClick(this, null);
            }
        }

        /// <summary>
        /// Only a right click on a column header opens the column visibility menu, placed at the
        /// screen cursor position.
        /// </summary>
        private void OnColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Show the context menu at the current mouse position
                Point menuPosition = new Point(Cursor.Position.X, Cursor.Position.Y);
                columnMenu.Show(menuPosition);
            }
        }

        private void OnGridActionRequested(object sender, ActionNameEventArgs e)
        {
            RaiseShortcutKeyPress(e);
        }

        private void OnCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Columns without ToolTipText return here, so the input limit below applies only to
            // columns that have a tooltip.
            string tooltext = columns[e.ColumnIndex].ToolTipText;
            if (string.IsNullOrEmpty(tooltext))
            {
                return;
            }

            var cell = grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
            if (cell is DataGridViewTextBoxCell tCell && tCell.IsInEditMode)
            {
                tCell.MaxInputLength = PropertySettings.TextBoxMaxLength;
            }

            cell.ToolTipText = tooltext;
        }

        private void OnRowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            //Change the 'readonly column' appearance (text color)
            IEnumerable<string> readOnlyColumns = columns.Where((f) => f.IsReadOnly).Select((f) => f.Name);

            // Styles only the row at e.RowIndex; AddRow adds one row per call.
            foreach (string columnName in readOnlyColumns)
            {
                grid.Rows[e.RowIndex].Cells[columnName].Style.ForeColor = Color.Gray;
            }
        }

        private void OnCellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (e.ColumnIndex >= 0 && !grid.IsCurrentCellInEditMode)
                {
                    // When no cell is being edited, a left click sets the mode: columns flagged
                    // IsColumnSelect switch to cell mode for track selection, and all others to
                    // full-row mode for tappet selection.
                    grid.SelectionMode = columns[e.ColumnIndex].IsColumnSelect ? DataGridViewSelectionMode.CellSelect : DataGridViewSelectionMode.FullRowSelect;
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                // A right click opens the row menu only on a data cell and only when no cell is
                // being edited.
                if (grid.IsCurrentCellInEditMode == false && (e.RowIndex >= 0 && e.ColumnIndex >= 0))
                {
                    // Show the context menu at the current mouse position
                    Point menuPosition = new Point(Cursor.Position.X, Cursor.Position.Y);
                    contextMenu.Show(menuPosition);
                }
            }
        }

        private void OnCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            //when a cell changed and the table permits
            if (suppressValueChanged)
            {
                return;
            }

            // Reports the cell's converted value with the column's DataPropertyName and the row's
            // track and tappet ids; header rows report TappetId -1.
            string value = ConvertValue(grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value, grid.Rows[e.RowIndex].Cells[e.ColumnIndex].ValueType);
            string propertyname = grid.Columns[e.ColumnIndex].DataPropertyName;
            TrackTappetId identifier = new TrackTappetId()
            {
                TappetId = ((GroupedTextCell)grid.Rows[e.RowIndex].Cells[0]).GroupColumnIndex,
                TrackId = ((GroupedTextCell)grid.Rows[e.RowIndex].Cells[0]).GroupRowIndex,
            };

            DataChangedEventArgs args = new DataChangedEventArgs()
            {
                Identifier = identifier,
                Value = value,
                DataPropertyName = propertyname,
            };

            OnDataChanged(this, args);
        }

        private void OnContextMenuOpening(object sender, CancelEventArgs e)
        {
            OnContextMenuOpenning(sender, e);
        }

        private void OnContextMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // ClickedItem.Tag holds the key given to AddContextMenuItem.
            OnActionName(new ActionNameEventArgs()
            {
                ActionName = e.ClickedItem.Tag.ToString(),
            });
        }

        private void OnGridClick(object sender, EventArgs e)
        {
            OnGridClicked();
        }

        private void OnGridLeave(object sender, EventArgs e)
        {
            // Leaving the grid resets header rows, which happens only once tappetEditing is on.
            ResetHeaderRows();
        }

        private void OnGridLostFocus(object sender, EventArgs e)
        {
            // In full-row mode, any selected header rows are deselected when the grid loses focus,
            // leaving only tappet rows selected.
            if (grid.SelectionMode == DataGridViewSelectionMode.FullRowSelect)
            {
                if (grid.Rows.OfType<DataGridViewRow>().Count(r => (r.Cells[0] as GroupedTextCell).GroupColumnIndex == -1 && r.Selected) > 0)
                {
                    foreach (DataGridViewRow gridRow in grid.Rows.OfType<DataGridViewRow>().Where(r => (r.Cells[0] as GroupedTextCell).GroupColumnIndex == -1 && r.Selected))
                    {
                        gridRow.Selected = false;
                    }
                }
            }
        }

        private void ResetHeaderRows()
        {
            // For each visible header row, this blanks TappetName, TappetLength and
            // ConnectedTappetPosition and makes them read-only. The row then stays visible only if
            // it is the track's only row, and TrackClear is raised once per row handled.
            if (tappetEditing)
            {
                foreach (DataGridViewRow gridRow in grid.Rows.OfType<DataGridViewRow>().Where(r => r.Visible && (r.Cells[0] as GroupedTextCell).GroupColumnIndex == -1))
                {
                    suppressValueChanged = true;
                    gridRow.Cells["TappetName"].Value = string.Empty;
                    gridRow.Cells["TappetName"].ReadOnly = true;
                    gridRow.Cells["TappetLength"].Value = string.Empty;
                    gridRow.Cells["TappetLength"].ReadOnly = true;
                    gridRow.Cells["ConnectedTappetPosition"].Value = string.Empty;
                    gridRow.Cells["ConnectedTappetPosition"].ReadOnly = true;
                    suppressValueChanged = false;

                    // Example: a track with a header and two tappets counts 3, so its header is
                    // hidden; a track with only its header counts 1 and stays visible.
                    gridRow.Visible = grid.Rows.OfType<DataGridViewRow>().Count(r => (r.Cells[0] as GroupedTextCell).GroupRowIndex == (gridRow.Cells[0] as GroupedTextCell).GroupRowIndex) == 1;
                    OnTrackClear();
                }
            }
        }

        private void AddSortColumn(Column column)
        {
            // Registers the column's name, direction and comparer. sortingComparer must already
            // exist, which the second Initialize overload ensures before calling this.
            sortingComparer.AddComparer(Tuple.Create(column.Name, column.SortOrder, column.Comparer));
        }

        #endregion Private Method
    }
}
