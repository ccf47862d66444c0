/*
 * Shows one grid row per data-logger channel slot, numbered 1 to MAX_CHANNELS, and keeps each row
 * in step with the matching channel of an IDataSet; row index is always channel number minus one.
 * SetSession must come first, because InitializeControl and InitializeEmptyGrid read the channel
 * count from the session's IDeviceOperations. InitializeControl then builds default colours,
 * rebuilds the rows through InitGrid and InitRow, and hooks cell events, after which
 * UpdateGuiChannel or UpdateGuiChannels copy channel data into the rows. User actions
 * (double-clicks, mouse-downs on the button columns, the visibility checkbox and the menu
 * handlers) change the dataset's channels, refresh the affected row and raise
 * ChannelPropertyChanged, InsertMergeChannelClicked or TakeChannelOnlineClick. updateLock is
 * shared by UpdateGuiChannel and ChangeBackColor, and several boolean flags stop dialogs, ruler
 * refreshes and row selection from re-entering themselves.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Security.Permissions;
using System.Windows.Forms;
using Xceed.Editors;
using Xceed.Grid;
using Xceed.Grid.Editors;
using Xceed.Grid.Viewers;
using Xceed.Utils.Collections;
using Lanrovel.Engineering;
using Lanrovel.Datalogger.Core.Dialogs;
using Lanrovel.Datalogger.Core.Enums;
using Lanrovel.Datalogger.Core.HelperClasses;
using Lanrovel.Datalogger.Core.Properties;
using Lanrovel.Engineering.DataLogger.Contracts;
using Lanrovel.Engineering.DataLogger.Contracts.Common;
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Services;
using Lanrovel.Engineering.DataLogger.Contracts.Session;
using System.Threading;
using System.Diagnostics;

#endregion

namespace Lanrovel.Datalogger.Core.Controls
{
    /// <summary>
    ///     Class: ChannelControl
    /// </summary>
    public class ChannelControl : UserControl
    {
        #region constants

        // Column tags

        #region Tags and Default Color Names

        private const string COLUMN_COLOR = "COLUMNCOLOR";
        /// <summary>
        /// Each tag is the key passed to Initialize for a column, its template data cell and its
        /// header cell, and is used to index Columns and Cells. COLUMN_ENABLED and COLUMN_VARIABLE
        /// hold text that differs from their constant names, so always look columns up through the
        /// constants.
        /// </summary>
        private const string COLUMN_EDITCHANNEL = "COLUMNEDITCHANNEL";
        private const string COLUMN_DELETECHANNEL = "COLUMNDELETECHANNEL";
        private const string COLUMN_ENABLED = "COLUMNVISIBLE";
        private const string COLUMN_DEVICE = "COLUMNDEVICE";
        private const string COLUMN_VARIABLE = "COLUMNNAME";
        private const string COLUMN_CODE = "COLUMNCODE";
        private const string COLUMN_VALUE = "COLUMNVALUE";
        private const string COLUMN_RULERVALUE = "COLUMNRULERVALUE";
        private const string COLUMN_RULERDIFFERENCE = "COLUMNRULERDIFFERENCE";
        private const string COLUMN_UNIT = "COLUMNUNIT";
        private const string COLUMN_CHANNEL = "COLUMNCHANNEL";
        #endregion

        #endregion
        #region private

        /// <summary>
        /// Handled only by ShowToolTip and HideToolTip, which switch Active off; no tip text is
        /// assigned here.
        /// </summary>
        private readonly ToolTip toolTip = new ToolTip();
        /// <summary>
        /// Held by UpdateGuiChannel and by ChangeBackColor; UpdateGuiChannel calls ChangeBackColor
        /// while already holding it, which works because a C# lock can be re-entered by the thread
        /// that owns it.
        /// </summary>
        private object updateLock = new object(); // To stop updation of GUI when dataset is being deleted
        /// <summary>
        /// Set while the insert-channel dialog is being shown from the double-click or
        /// choose-channel paths, so a second request returns at once; both paths clear it in a
        /// finally block.
        /// </summary>
        private bool isChannelDialogInitializing;
        /// <summary>
        /// Re-entry guard for UpdateRulerValues, cleared in its finally block even if a refresh
        /// throws.
        /// </summary>
        private bool isChannelRulerInitializing;
        /// <summary>
        /// Number of grid rows and upper bound of every channel loop; it stays 0 until
        /// InitializeControl or InitializeEmptyGrid loads it from
        /// IDeviceOperations.MaximumChannels, so loops run zero times before that.
        /// </summary>
        private int MAX_CHANNELS;
        /// <summary>
        /// Reused for every colour double-click; its Color is preset from the channel each time,
        /// and it is recreated if it has become null.
        /// </summary>
        private ColorDialog colorDialog = new ColorDialog();
        /// <summary>
        /// Maps channel number to the colour given to a newly created channel; built by
        /// InitializeDefaultColors with keys 1 to the larger of 4 and MAX_CHANNELS, so indexing it
        /// with any other number throws KeyNotFoundException.
        /// </summary>
        private Dictionary<int, System.Drawing.Color> defaultColor;
        private ISession currentSession;
        private IDataSet dataSet;
        /// <summary>
        /// Written only through the ShowDeviceColumn setter, which forces it to false while
        /// lockDeviceColumnOnSingleDeviceDatalogger is set.
        /// </summary>
        private bool showDeviceColumn;
        private bool lockDeviceColumnOnSingleDeviceDatalogger;
        /// <summary>
        /// Cell whose position editor is currently active; the arrow-key handler writes stepped
        /// values into it and skips the write when it is null.
        /// </summary>
        private Cell activeCell;
        /// <summary>
        /// Receives focus when Tab moves past the last row or SelectRow is asked for a negative
        /// index.
        /// </summary>
        private Control nextControl;
        /// <summary>
        /// Cached insert dialog; it is rebuilt on every use while the device column is shown and
        /// reused otherwise.
        /// </summary>
        private InsertChannelDialog insertChannelDialog;
        /// <summary>
        /// While true, measured and ruler values are shown for an online dataset even though it is
        /// still measuring.
        /// </summary>
        private bool isInPausedState;
        /// <summary>
        /// Guard set during SelectRow so that focus changes it causes do not start another
        /// selection through OnChannelGridGotFocus.
        /// </summary>
        private bool isRowBeingSelected;

        #endregion

        #region designer fields

        /// <summary>
        /// Created by InitializeComponent; Dispose uses it being non-null as the condition for
        /// unhooking cell events.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private GridControl channelGrid;
        private DataRow dataRowTemplate1;
        private GroupByRow groupByRow1;
        private ColumnManagerRow columnManagerRow1;
        private Column columnColor;
        private DataCell celldataRowTemplate1column1;
        private ColumnManagerCell cellcolumnManagerRow1column1;
        private Column columnChannel;
        private DataCell celldataRowTemplate1column2;
        private ColumnManagerCell cellcolumnManagerRow1column2;
        private Column columnVisible;
        private DataCell celldataRowTemplate1column21;
        private ColumnManagerCell cellcolumnManagerRow1column21;
        private Column columnCode;
        private DataCell celldataRowTemplate1column23;
        private ColumnManagerCell cellcolumnManagerRow1column23;
        private Column columnDevice;
        private DataCell celldataRowTemplate1column25;
        private ColumnManagerCell cellcolumnManagerRow1column25;
        private Column columnName;
        private DataCell celldataRowTemplate1column26;
        private ColumnManagerCell cellcolumnManagerRow1column26;
        private Column columnUnit;
        private DataCell celldataRowTemplate1column27;
        private ColumnManagerCell cellcolumnManagerRow1column27;
        /// <summary>
        /// Designer-built combo editor whose dropdown size and location serve as the template for
        /// the combo editors built in InitRow.
        /// </summary>
        private ComboBoxEditor comboBoxEditor1;
        private ContextMenuStrip contextMenuStripEditChannels;
        private ToolStripMenuItem toolStripMenuItemChooseChannel;
        private ToolStripMenuItem toolStripMenuItemDeleteChannel;
        private ToolStripMenuItem toolStripMenuItemTakeOverOnline;
        private NumericEditor numericEditor1;
        private Column columnValue;
        private Column columnRulerValue;
        private Column columnRulerDifference;
        private Column columnEditChannel;
        private DataCell celldataRowTemplate1column11;
        private DataCell celldataRowTemplate1column22;
        private DataCell celldataRowTemplate1column3;
        private DataCell celldataRowTemplate1column4;
        private ColumnManagerCell cellcolumnManagerRow1column11;
        private ColumnManagerCell cellcolumnManagerRow1column22;
        private ColumnManagerCell cellcolumnManagerRow1column3;
        private ColumnManagerCell cellcolumnManagerRow1column4;
        private Column columnDeleteChannel;
        private DataCell celldataRowTemplate1column12;
        private ColumnManagerCell cellcolumnManagerRow1column12;

        #endregion

        #region events

        /// <summary>
        ///     Event ChannelPropertyChanged
        /// </summary>
        public event EventHandler<ChannelPropertyChangedEventArgs> ChannelPropertyChanged;

        /// <summary>
        ///     Event InsertMergeChannelClicked
        /// </summary>
        public event EventHandler<MergeChannelClickedEventArgs> InsertMergeChannelClicked;

        /// <summary>
        ///     Event TakeChannelOnlineClick
        /// </summary>
        public event EventHandler<TakeChannelOnlineEventArgs> TakeChannelOnlineClick;

        #endregion

        #region ctors

        /// <summary>
        ///     Constructor
        /// </summary>
        public ChannelControl()
        {
            // InitializeComponent must run first because it creates channelGrid and all columns
            // used by the following lines; the Resize hook then routes every grid resize through
            // ResizeChannelGrid.
            InitializeComponent();
            this.channelGrid.Resize += this.channelGrid_Resize;
            this.channelGrid.Columns[COLUMN_VALUE].ReadOnly = true;
            this.channelGrid.Columns[COLUMN_RULERVALUE].ReadOnly = true;
            this.channelGrid.Columns[COLUMN_RULERDIFFERENCE].ReadOnly = true;
            this.channelGrid.ClipCurrentCellSelection = false;
            this.channelGrid.ClipPartialLine = false;
            // Docked to the top until InitializeControl switches the grid to Fill.
            this.channelGrid.Dock = DockStyle.Top;
        }

        #endregion

        #region private functions

        /// <summary>
        /// begin edit of each row, writes data in it and end edit, or resets error description
        /// updates name column and data, including the code column, if code column is shown at all. 
        /// </summary>
        /// <param name="channelIndex"></param>
        private void InitRow(int channelIndex)
        {
            // channelIndex is 1-based and the row used is channelIndex - 1; when the grid has
            // fewer rows, one row is appended, which lands at the right index only if callers go
            // upward from 1. Example: an empty grid and InitRow(1) gives Count 0 >= 1 false, so
            // AddNew creates row 0.
            DataRow dataRow = null;
            if (this.channelGrid.DataRows.Count >= channelIndex)
            {
                dataRow = this.channelGrid.DataRows[channelIndex - 1];
            }
            else
            {
                dataRow = this.channelGrid.DataRows.AddNew();
            }
            if (dataRow != null)
            {
                // All cell writes sit between BeginEdit and EndEdit so the row is committed as one
                // edit; the same reset is used to blank a row whose channel was removed.
                dataRow.BeginEdit();
                // Rows start at a 21-pixel minimum; SetFittedRowHeight may later grow them when
                // name or device text wraps.
                dataRow.MinHeight = 21;
                dataRow.Height = dataRow.MinHeight;
                // The swatch is drawn 18 pixels high from the slot's default colour;
                // SetFittedRowHeight redraws it at the final row height once a channel is present.
                dataRow.Cells[COLUMN_COLOR].Value = GetChannelColorBitmap(channelIndex, 18);
                dataRow.Cells[COLUMN_COLOR].Tag = Strings.ChColumn;
                dataRow.Cells[COLUMN_COLOR].CanBeCurrent = false;
                dataRow.Cells[COLUMN_CHANNEL].Value = channelIndex;
                dataRow.Cells[COLUMN_CHANNEL].CanBeCurrent = false;
                // The visibility cell is the only cell here marked CanBeCurrent, which is why
                // SelectRow always puts the current cell on this column.
                dataRow.Cells[COLUMN_ENABLED].Value = false;
                dataRow.Cells[COLUMN_ENABLED].CanBeCurrent = true;
                dataRow.Cells[COLUMN_ENABLED].Visible = true;
                dataRow.Cells[COLUMN_CODE].Value = null;
                dataRow.Cells[COLUMN_CODE].CanBeCurrent = false;
                dataRow.Cells[COLUMN_CODE].Visible = true;
                dataRow.Cells[COLUMN_DEVICE].Value = null;
                dataRow.Cells[COLUMN_DEVICE].CanBeCurrent = false;
                dataRow.Cells[COLUMN_DEVICE].Visible = true;
                dataRow.Cells[COLUMN_VARIABLE].Value = null;
                dataRow.Cells[COLUMN_VARIABLE].CanBeCurrent = false;
                dataRow.Cells[COLUMN_VARIABLE].Visible = true;
                // Value columns are reset to an empty string rather than null;
                // SetChannelRulerBlankValue later writes "-" into the same three cells.
                dataRow.Cells[COLUMN_VALUE].Value = string.Empty;
                dataRow.Cells[COLUMN_VALUE].Visible = true;
                dataRow.Cells[COLUMN_RULERVALUE].Value = string.Empty;
                dataRow.Cells[COLUMN_RULERVALUE].Visible = true;
                dataRow.Cells[COLUMN_RULERDIFFERENCE].Value = string.Empty;
                dataRow.Cells[COLUMN_RULERDIFFERENCE].Visible = true;
                dataRow.Cells[COLUMN_UNIT].Value = null;
                dataRow.Cells[COLUMN_UNIT].CanBeCurrent = false;
                dataRow.Cells[COLUMN_UNIT].Visible = true;
                // Clears any device error text that ChangeBackColor put on the row.
                dataRow.ResetErrorDescription();

                // The runtime combo editor copies the designer editor's dropdown size and location
                // so both look the same; the nested BeginInit calls are closed inner first,
                // dropdown before template.
                var comboBoxEditor = new ComboBoxEditor();
                comboBoxEditor.TemplateControl.BeginInit();
                comboBoxEditor.TemplateControl.DropDownControl.BeginInit();
                comboBoxEditor.TemplateControl.AllowFreeText = false;
                comboBoxEditor.TemplateControl.BorderStyle = EnhancedBorderStyle.None;
                comboBoxEditor.TemplateControl.Columns.AddRange(new ColumnInfo[]
                    {
                        new ColumnInfo("Column1", typeof (string), 78, -1, ColumnSortDirection.None, true)
                    });
                comboBoxEditor.TemplateControl.Controls.Add(comboBoxEditor.TemplateControl.TextBoxArea);
                comboBoxEditor.TemplateControl.DropDownControl.Size = comboBoxEditor1.TemplateControl.DropDownControl.Size;
                comboBoxEditor.TemplateControl.ImagePadding = new Margins(0, 1, 0, 0);
                comboBoxEditor.TemplateControl.Location = comboBoxEditor1.TemplateControl.Location;
                comboBoxEditor.TemplateControl.Name = "";
                comboBoxEditor.TemplateControl.TextPadding = new Margins(2, 2, 0, 0);
                comboBoxEditor.TemplateControl.DropDownControl.EndInit();
                comboBoxEditor.TemplateControl.EndInit();


                // One browse button serves as both editor and viewer of the edit-channel cell;
                // clicks on that column are handled by OnChannelCellMouseDown, not by the button
                // itself.
                WinButton button = new WinButton
                    (
                        new ButtonType
                            (ButtonBackgroundImageType.Normal, ButtonImageType.Browse)
                    );
                dataRow.Cells[COLUMN_EDITCHANNEL].CellEditorManager =
                    new CellEditorManager(button, "", true, false);
                dataRow.Cells[COLUMN_EDITCHANNEL].CellViewerManager =
                    new CellViewerManager(button, "");

                // The delete button's editor is always displayed so its control exists and can be
                // enabled or disabled; it stays disabled until UpdateGuiChannel finds a channel
                // for the row.
                button = new WinButton
                    (
                        new ButtonType
                            (ButtonBackgroundImageType.YellowLectric, ButtonImageType.Delete)
                    );
                dataRow.Cells[COLUMN_DELETECHANNEL].CellEditorDisplayConditions =
                    CellEditorDisplayConditions.Always;
                dataRow.Cells[COLUMN_DELETECHANNEL].CellEditorManager =
                    new DeleteChannelCellEditorManager(button, "", true, false);
                dataRow.Cells[COLUMN_DELETECHANNEL].CellViewerManager =
                    new CellViewerManager(button, "");

                // The editor control may not exist yet, so the disable step is skipped when it is
                // null.
                if (dataRow.Cells[COLUMN_DELETECHANNEL].CellEditorControl != null)
                {
                    dataRow.Cells[COLUMN_DELETECHANNEL].CellEditorControl.Enabled = false;
                }
                dataRow.ResetErrorDescription();
                dataRow.EndEdit();
            }
        }
        #endregion

        /// <summary>
        /// Call Init Row to init datarows, writes colun headers of the grid control
        /// </summary>
        private void InitGrid()
        {
            // Full rebuild: every row is cleared and re-added in order 1 to MAX_CHANNELS, so
            // InitRow always appends at the right index. The code column is titled with the
            // address string and the device column follows showDeviceColumn before rows are built.
            if (this.channelGrid != null)
            {
                this.columnCode.Title = Strings.Address;
                this.channelGrid.DataRows.Clear();

                this.columnDevice.Visible = showDeviceColumn;
                for (var channelIndex = 1; channelIndex <= MAX_CHANNELS; channelIndex++)
                {
                    InitRow(channelIndex);
                }

                // Must follow the row loop because it subscribes the cells of the rows that exist
                // now; rows appended later by InitRow get no handlers. ResetChannelGrid then
                // leaves no row selected or current.
                this.RegisterEvents();
                ResetChannelGrid();


            }
        }
        #region registerEvents
        /// <summary>
        /// Hooks mouse-down, double-click and value-changed on every data cell, and tooltip enter
        /// and leave only on device and name cells; the cells' ParentColumn decides which handlers
        /// a cell gets.
        /// </summary>
        private void RegisterEvents()
        {
            foreach (DataRow row in this.channelGrid.DataRows)
            {
                foreach (DataCell dataCell in row.Cells)
                {
                    dataCell.MouseDown += this.OnChannelCellMouseDown;
                    dataCell.DoubleClick += this.OnChannelGridCellDoubleClick;
                    dataCell.ValueChanged += this.OnChannelGridCellValueChanged;
                    if (dataCell.ParentColumn == this.columnDevice ||
                        dataCell.ParentColumn == this.columnName)
                    {
                        dataCell.MouseEnter += this.ShowToolTip;
                        dataCell.MouseLeave += this.HideToolTip;
                    }
                }
            }
            // Register to activating event of visible column
            columnVisible.CellEditorManager.ActivatingControl += this.OnVisibleCellActivating;
            // Activation attaches OnVisibilityCheckChanged to the checkbox editor and deactivation
            // detaches it, so the visibility toggle only reacts while the cell is being edited.
            columnVisible.CellEditorManager.DeactivatingControl += this.OnVisibleCellDeactivating;

            // A right-aligned TextBox editor: KeyPress filters characters, KeyDown steps the
            // number by 0.01, and the manager's activation events keep activeCell pointing at the
            // cell being edited.
            var txtPosition = new System.Windows.Forms.TextBox()
            {
                TextAlign = HorizontalAlignment.Right
            };
            txtPosition.KeyDown += this.OnPositionTextBoxKeyDown;
            txtPosition.KeyPress += this.OnPositionTextBoxKeyPress;
            var cellEditorManager = new CellEditorManager(txtPosition, "Text", true, true);
            cellEditorManager.ActivatingControl += this.OnPositionCellActivating;
            cellEditorManager.DeactivatingControl += this.OnPositionCellDeactivating;
        }
        #endregion
        #region unRegisterEvents
        /// <summary>
        /// Called only from Dispose; it reverses RegisterEvents for each cell and then drops the
        /// references, after which channelGrid and columnVisible are null.
        /// </summary>
        private void UnRegisterEvents()
        {
            if (this.channelGrid != null)
            {
                if (this.channelGrid.DataRows != null && this.channelGrid.DataRows.Count > 0)
                {
                    foreach (DataRow row in this.channelGrid.DataRows)
                    {
                        foreach (DataCell dataCell in row.Cells)
                        {
                            dataCell.MouseDown -= this.OnChannelCellMouseDown;
                            dataCell.DoubleClick -= this.OnChannelGridCellDoubleClick;
                            dataCell.ValueChanged -= this.OnChannelGridCellValueChanged;

                            if (dataCell != null)
                            {
                                if (dataCell.ParentColumn == this.columnDevice ||
                                    dataCell.ParentColumn == this.columnName)
                                {
                                    dataCell.MouseEnter -= this.ShowToolTip;
                                    dataCell.MouseLeave -= this.HideToolTip;
                                }
                            }
                        }
                    }
                }
                // Nulling the grid makes the null-checked methods (InitGrid, ResizeChannelGrid,
                // InitializeEmptyGrid, ChangeBackColor) do nothing afterwards.
                this.channelGrid = null;
            }

            if (columnVisible != null
                && columnVisible.CellEditorManager != null)
            {
                columnVisible = null;
            }
        }
        #endregion
        #region Initialize Grid
        /// <summary>
        ///     GetBitmap
        ///     This function generates an image of size 10 X [height of Grid row]
        /// </summary>
        /// <returns></returns>
        private static Bitmap GetChannelColorBitmap(Color color, int height)
        {
            // Fills a 10-pixel-wide bitmap of the given height with one colour, e.g. height 18
            // gives a 10x18 swatch; graphics and brush are disposed here, while the bitmap goes to
            // the caller as a cell value.
            Bitmap bmp = new Bitmap(10, height);
            using (Graphics graphics = Graphics.FromImage(bmp))
            using (Brush brush = new SolidBrush(color))
            {
                graphics.FillRectangle(brush, 0, 0, bmp.Width, bmp.Height);
            }
            return bmp;
        }

        /// <summary>
        /// The default-colour lookup sits inside a 1 to MAX_CHANNELS loop, so with MAX_CHANNELS 0
        /// it never runs and the swatch is Black; otherwise the first pass decides, giving the
        /// slot's default colour when present and Black when absent.
        /// </summary>
        private Bitmap GetChannelColorBitmap(int channelIndex, int height)
        {
            Color color2beUsed = Color.Black;

            for (var index = 1; index <= this.MAX_CHANNELS; index++)
            {
                if (defaultColor.ContainsKey(channelIndex))
                {
                    color2beUsed = defaultColor[channelIndex];
                    break;
                }
            }

            Bitmap bmp = new Bitmap(10, height);
            using (Graphics graphics = Graphics.FromImage(bmp))
            using (Brush brush = new SolidBrush(color2beUsed))
            {
                graphics.FillRectangle(brush, 0, 0, bmp.Width, bmp.Height);
            }
            return bmp;
        }


        /// <summary>
        ///     ResizeChannelGrid
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void ResizeChannelGrid(object sender, EventArgs e)
        {
            // Gives the name and device columns whatever width the other columns leave. Example:
            // display width 800 and other columns summing to 395 give (800 - 395 - 5) / 2 = 200
            // each with the device column shown, or 400 for the name column alone. Hidden columns
            // other than these two still count in the sum.
            if (this.channelGrid != null)
            {
                //Get The size of the Grid Rectangle, width.
                var channelGridWidth = this.channelGrid.DisplayRectangle.Width;
                var columnWidth = 0;
                foreach (Column column in this.channelGrid.Columns)
                {
                    if (column != this.columnName && column != this.columnDevice) columnWidth += column.Width;
                }
                //If Device Column is present decide the width 
                if (this.showDeviceColumn)
                {
                    // Integer division, so an odd remainder drops one pixel; a negative result
                    // means the fixed columns already overflow the grid.
                    var totalDisplayableWidth = (channelGridWidth - columnWidth - 5)/2;
                    if (totalDisplayableWidth < 0)
                    {
                        // Falls back to 100 pixels per column instead of a negative width when the
                        // grid is narrower than the fixed columns.
                        totalDisplayableWidth = 100;
                    }
                    // Neither column is ever set below its MinWidth.
                    if (this.columnDevice.MinWidth < totalDisplayableWidth)
                    {
                        this.columnDevice.Width = totalDisplayableWidth;
                    }
                    else
                    {
                        this.columnDevice.Width = this.columnDevice.MinWidth;
                    }
                    if (this.columnName.MinWidth < totalDisplayableWidth)
                    {
                        this.columnName.Width = totalDisplayableWidth;
                    }
                    else
                    {
                        this.columnName.Width = this.columnName.MinWidth;
                    }
                }
                else
                {
                    var totalDisplayableWidth = channelGridWidth - columnWidth - 5;
                    if (totalDisplayableWidth < 0)
                    {
                        totalDisplayableWidth = 100;
                    }
                    this.columnDevice.Visible = false;
                    if (this.columnName.MinWidth < totalDisplayableWidth)
                    {
                        this.columnName.Width = totalDisplayableWidth;
                    }
                    else
                    {
                        this.columnName.Width = this.columnName.MinWidth;
                    }
                }
                //Adjust the size of the Row
                this.SetFittedHeight();
            }
        }

        #endregion
        #region public

        /// <summary>
        /// set session where ISession takes SystemService of Engineering Service.
        /// </summary>
        /// <param name="session"></param>
        public void SetSession(ISession session)
        {
            // A null session is ignored and the previous one kept; a session must be set before
            // InitializeControl or InitializeEmptyGrid, which read the channel count from it.
            if (session != null)
            {
                this.currentSession = session;
            }
        }
        /// <summary>
        /// Call Init Grid if data set is not null
        /// </summary>
        /// <param name="dataSet"></param>
        /// <param name="isDeviceSpecific"></param>
        public void InitializeControl(IDataSet dataSet, bool isDeviceSpecific)
        {
            // Order matters: the device column is set first (its setter resizes at once), then
            // MAX_CHANNELS, and only then the default colours, whose count depends on
            // MAX_CHANNELS.
            this.ShowDeviceColumn = !isDeviceSpecific;
            this.MAX_CHANNELS = this.currentSession.GetSystemService<IDeviceOperations>().MaximumChannels;
            this.InitializeDefaultColors();
            this.channelGrid.Columns[COLUMN_VARIABLE].Title = Strings.Name;
            this.channelGrid.Dock = DockStyle.Fill;


            // With a null dataset the column and colour settings are still applied, but rows are
            // not rebuilt and the previous dataset is kept.
            if (dataSet != null)
            {
                this.dataSet = dataSet;
                // InitGrid leaves every row blank; all delete buttons stay disabled until
                // UpdateGuiChannel fills a row with a channel, so callers must follow with
                // UpdateGuiChannels to show data.
                this.InitGrid();
                this.DisableDeleteButtons();
            }

        }

        /// <summary>
        /// Disables the delete button of every row whose editor control exists.
        /// </summary>
        private void DisableDeleteButtons()
        {
            foreach (DataRow dataRow in this.channelGrid.DataRows)
            {
                if (dataRow.Cells[COLUMN_DELETECHANNEL].CellEditorControl != null)
                {
                    dataRow.Cells[COLUMN_DELETECHANNEL].CellEditorControl.Enabled = false;
                }
            }
        }


        /// <summary>
        /// Init Row for each row and enable the control.
        /// </summary>
        public void InitializeEmptyGrid()
        {
            // Unlike InitGrid it does not clear rows: existing rows are reset in place and only
            // missing ones appended, e.g. 4 rows with MAX_CHANNELS 6 resets rows 1-4 and appends 5
            // and 6; appended rows get no event handlers, and the control is left disabled.
            if (this.channelGrid != null)
            {
                this.MAX_CHANNELS = this.currentSession.GetSystemService<IDeviceOperations>().MaximumChannels;
                this.InitializeDefaultColors();
                for (int index = 1; index <= MAX_CHANNELS; index++)
                {
                    InitRow(index);
                }
                this.Enable(false);
            }
        }
        private void InitializeDefaultColors()
        {
            // Rebuilt from scratch on every call; slots 1 to 4 get fixed colours whatever
            // MAX_CHANNELS is.
            defaultColor = new Dictionary<int, Color>();
            defaultColor.Add(1, Color.FromArgb(0, 128, 255));
            defaultColor.Add(2, Color.FromArgb(255, 0, 0));
            defaultColor.Add(3, Color.FromArgb(0, 128, 0));
            defaultColor.Add(4, Color.FromArgb(255, 128, 0));
            if (defaultColor.Count < MAX_CHANNELS)
            {
                // Slots above 4 get ColorTranslator.FromWin32 of index times a seed that starts at
                // -100 and grows by 800 per slot: slot 5 uses 5 * -100 = -500, slot 6 uses 6 * 700
                // = 4200, slot 7 uses 7 * 1500 = 10500.
                int seed = -100;
                for (int index = defaultColor.Count + 1; index <= MAX_CHANNELS; index++)
                {
                    Color color = ColorTranslator.FromWin32(index * seed);
                    defaultColor.Add(index, color);
                    seed += 800;
                }
            }
        }
        /// <summary>
        /// update all the row of channel grid. 
        /// </summary>
        public void UpdateGuiChannels()
        {
            // Each call locks and brackets the grid with BeginInit and EndInit on its own, so rows
            // refresh one at a time.
            for (var index = 1; index <= this.MAX_CHANNELS; index++)
            {
                this.UpdateGuiChannel(index);
            }
        }
        /// <summary>
        /// toEnable enables the current control
        /// </summary>
        /// <param name="toEnable"></param>
        public void Enable(bool toEnable)
        {
            // Disables the whole control, not just the grid; disabling greys the background and
            // clears the selection, enabling restores a white background.
            this.Enabled = toEnable;
            var bgClr = Color.White;
            if (!toEnable)
            {
                bgClr = SystemColors.Control;
                this.channelGrid.SelectedRows.Clear();
            }
            this.channelGrid.BackColor = bgClr;
        }
        /// <summary>
        /// If data set is null then there will be not update 
        /// else update each row of channel grid corresponding 
        /// to the channel number and channels grid and based on color, device and variable
        /// </summary>
        /// <param name="channelNumber"></param>
        public void UpdateGuiChannel(int channelNumber)
        {
            // The dataset itself must already be set; when it has no channel collection the
            // control is disabled and nothing is locked or drawn.
            if (this.dataSet.Channels == null)
            {
                this.Enable(false);
                return;
            }

            // Serialises row writes with ChangeBackColor, and re-enables the control on every
            // refresh.
            lock (this.updateLock)
            {
                this.Enable(true);
                try
                {
                    Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "DLOGGER>>ChannelControl : {0} Thread : {1} Entering:(UpdateGuiChannel)", this.GetHashCode(), Thread.CurrentThread.ManagedThreadId));
                    // BeginInit is paired with EndInit in the finally block, so every early return
                    // below still ends the grid's init.
                    channelGrid.BeginInit();
                    var engService = currentSession.GetSystemService<IEngineerService>();
                    var channel = this.dataSet.Channels.GetChannel(channelNumber);
                    // No channel in this slot: the row is reset to blank, which also disables its
                    // delete button again.
                    if (channel == null)
                    {
                        InitRow(channelNumber);
                        return;
                    }

                    // Visibility starts true; online channels always ask the engineer service,
                    // while offline and merge channels ask only when the parameter exists in the
                    // current context, so unknown parameters stay visible.
                    bool visible = true;

                    if (this.dataSet is OnlineDataSet)
                    {
                        visible = engService.ShowInvisibleParameter(channel);
                    }
                    else if (this.dataSet is OfflineDataSet || this.dataSet is MergeDataSet)
                    {
                        if (engService.IsParameterExistsIncurrentContext(channel.Variable))
                        {
                            visible = engService.ShowInvisibleParameter(channel);
                        }
                    }

                    // Out-of-range numbers and hidden parameters blank the row and tell listeners
                    // the channel is not visible, so a trend chart drops the curve too.
                    if (channelNumber < 1 || channelNumber > this.MAX_CHANNELS || !visible)
                    {
                        InitRow(channelNumber);
                        if (this.ChannelPropertyChanged != null)
                        {
                            //Show the correct parameter in trend chart.
                            this.ChannelPropertyChanged(this, new ChannelPropertyChangedEventArgs(ChannelProperty.Visibility, (short)channelNumber, false));
                        }
                        return;
                    }
                    // The swatch and a Color event are produced on every refresh, so listeners
                    // receive the curve colour even when it did not change.
                    this.channelGrid.DataRows[channelNumber - 1].Cells[COLUMN_COLOR].Value = GetChannelColorBitmap(channel.CurveColor, 18);
                    this.channelGrid.DataRows[channelNumber - 1].Cells[COLUMN_COLOR].Visible = true;
                    if (this.ChannelPropertyChanged != null)
                    {
                        this.ChannelPropertyChanged(this, new ChannelPropertyChangedEventArgs(ChannelProperty.Color, Convert.ToInt16(channelNumber), channel.CurveColor));
                    }
                    var deleteButton = this.channelGrid.DataRows[channelNumber - 1].Cells[COLUMN_DELETECHANNEL];
                    if (deleteButton.CellEditorControl != null)
                    {
                        deleteButton.CellEditorControl.Enabled = true;
                    }
                    this.channelGrid.DataRows[channelNumber - 1].Cells[COLUMN_CHANNEL].Value = channelNumber;
                    this.channelGrid.DataRows[channelNumber - 1].Cells[COLUMN_CHANNEL].Visible = true;
                    // The checkbox shows the channel's own Visible flag combined with the
                    // parameter visibility; both are plain bools, so & gives the same result as
                    // &&.
                    this.channelGrid.DataRows[channelNumber - 1].Cells[COLUMN_ENABLED].Value = channel.Visible & visible;
                    this.channelGrid.DataRows[channelNumber - 1].Cells[COLUMN_ENABLED].Visible = true;
                    // Address plus "-" and the bit number for bit variables, e.g. address A with
                    // bit 3 gives "A-3"; other variables show the address alone.
                    this.channelGrid.DataRows[channelNumber - 1].Cells[COLUMN_CODE].Value = channel.Variable.VariableAddress +
                                                                                            (channel.Variable.IsBitMeaning
                                                                                                ? "-" + channel.Variable.BitNumber
                                                                                                : string.Empty);
                    this.channelGrid.DataRows[channelNumber - 1].Cells[COLUMN_CODE].Visible = true;
                    this.channelGrid.DataRows[channelNumber - 1].Cells[COLUMN_DEVICE].Value = channel.Variable.DeviceName;
                    this.channelGrid.DataRows[channelNumber - 1].Cells[COLUMN_DEVICE].Visible = true;
                    // Values are written only for visible channels of an online dataset that is
                    // paused or not measuring; otherwise the cells keep their previous text, such
                    // as "-" or an empty string.
                    if (channel.Visible)
                    {
                        var onlineDataSet = this.dataSet as OnlineDataSet;
                        if (onlineDataSet != null)
                        {
                            if (this.IsInPausedState || !onlineDataSet.IsMeasuring)
                            {
                                this.channelGrid.DataRows[channelNumber - 1].Cells[COLUMN_VALUE].Value = channel.LineValue.Value.ToString(CultureSettings.RegionalSettings);
                                this.channelGrid.DataRows[channelNumber - 1].Cells[COLUMN_VALUE].Visible = true;
                                this.channelGrid.DataRows[channelNumber - 1].Cells[COLUMN_RULERVALUE].Value = channel.RulerValue.Value.ToString(CultureSettings.RegionalSettings);
                                this.channelGrid.DataRows[channelNumber - 1].Cells[COLUMN_RULERVALUE].Visible = true;
                                this.channelGrid.DataRows[channelNumber - 1].Cells[COLUMN_RULERDIFFERENCE].Value = Utility.GetRoundedValue(channel.LineValue.Value - channel.RulerValue.Value, channel.UserDecimalPosition).ToString(CultureSettings.RegionalSettings);
                                this.channelGrid.DataRows[channelNumber - 1].Cells[COLUMN_RULERDIFFERENCE].Visible = true;
                            }
                        }
                    }
                    // Sets the row's error text and the grid's error behaviours; it takes
                    // updateLock again, which is allowed on the same thread.
                    this.ChangeBackColor(channelNumber);
                    // Merge channels show their source dataset index before the name, e.g. index 2
                    // and name Temp give "2: Temp".
                    var mergeVariable = channel as MergeChannel;
                    if (mergeVariable != null)
                    {
                        this.channelGrid.DataRows[channelNumber - 1].Cells[COLUMN_VARIABLE].Value = mergeVariable.MergeSourceDataSetIndex.ToString(CultureSettings.RegionalSettings) + ": " + channel.Variable.DisplayName;
                    }
                    else
                    {
                        this.channelGrid.DataRows[channelNumber - 1].Cells[COLUMN_VARIABLE].Value = channel.Variable.DisplayName;
                    }
                    this.channelGrid.DataRows[channelNumber - 1].Cells[COLUMN_VARIABLE].Visible = true;
                    // "-" is shown when the unit is empty or, after trimming, equals the default
                    // unit string ignoring case.
                    var unit = "-";
                    if (!string.IsNullOrEmpty(channel.Variable.UserUnit) && !channel.Variable.UserUnit.Trim().Equals(Strings.DefaultUnit,StringComparison.OrdinalIgnoreCase))
                    {
                        unit = channel.Variable.UserUnit;
                    }
                    this.channelGrid.DataRows[channelNumber - 1].Cells[COLUMN_UNIT].Value = unit;
                    this.channelGrid.DataRows[channelNumber - 1].Cells[COLUMN_UNIT].Visible = true;
                    // Runs after the name and device texts are written, because the row height is
                    // measured from their content.
                    this.SetFittedRowHeight(channel);

                    // Closes any edit still open on the row so the new values are committed.
                    if (this.channelGrid.DataRows[channelNumber - 1].IsBeingEdited)
                    {
                        this.channelGrid.DataRows[channelNumber - 1].EndEdit();
                    }
                }
                finally
                {
                    channelGrid.EndInit();
                    Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "DLOGGER>>ChannelControl : {0} Thread : {1} Exited:(UpdateGuiChannel)", this.GetHashCode(), Thread.CurrentThread.ManagedThreadId));
                }
            }
        }

        /// <summary>
        /// Refreshes only the value, ruler and difference cells of every visible channel, using the
        /// same online and paused-or-not-measuring rule as UpdateGuiChannel; the flag makes a
        /// nested call return without doing anything.
        /// </summary>
        public void UpdateRulerValues()
        {
            if (!isChannelRulerInitializing)
            {
                try
                {
                    isChannelRulerInitializing = true;
                    for (var index = 1; index <= this.MAX_CHANNELS; index++)
                    {
                        var channel = this.dataSet.Channels.GetChannel(index);
                        if (channel != null && channel.Visible)
                        {
                            var onlineDataSet = this.dataSet as OnlineDataSet;
                            if (onlineDataSet != null)
                            {
                                if (this.IsInPausedState || !onlineDataSet.IsMeasuring)
                                {
                                    channelGrid.BeginInit();
                                    this.channelGrid.DataRows[index - 1].Cells[COLUMN_VALUE].Value = channel.LineValue.Value.ToString(CultureSettings.RegionalSettings);
                                    this.channelGrid.DataRows[index - 1].Cells[COLUMN_VALUE].Visible = true;
                                    this.channelGrid.DataRows[index - 1].Cells[COLUMN_RULERVALUE].Value = channel.RulerValue.Value.ToString(CultureSettings.RegionalSettings);
                                    this.channelGrid.DataRows[index - 1].Cells[COLUMN_RULERVALUE].Visible = true;
                                    this.channelGrid.DataRows[index - 1].Cells[COLUMN_RULERDIFFERENCE].Value = Utility.GetRoundedValue(channel.LineValue.Value - channel.RulerValue.Value,
                                                                                                                                        channel.UserDecimalPosition).ToString(CultureSettings.RegionalSettings);
                                    this.channelGrid.DataRows[index - 1].Cells[COLUMN_RULERDIFFERENCE].Visible = true;
                                    channelGrid.EndInit();
                                }
                            }
                        }
                    }
                }
                finally
                {
                    isChannelRulerInitializing = false;
                }
            }
        }

        /// <summary>
        /// SetFittedRowHeight
        /// </summary>
        public void SetFittedRowHeight(IChannel channel)
        {
            // The row is channel.ChannelNumber - 1, so the number must lie inside the grid. The
            // helper is given the name cell's fitted height, the device cell's fitted height (0
            // when that cell is hidden) and the row's MinHeight.
            var nameHeight = 0;
            var deviceHeight = 0;
            var index = channel.ChannelNumber - 1;
            nameHeight = this.channelGrid.DataRows[index].Cells[COLUMN_VARIABLE].GetFittedHeight(AutoHeightMode.Content);
            if (this.channelGrid.DataRows[index].Cells[COLUMN_DEVICE].Visible)
            {
                deviceHeight = this.channelGrid.DataRows[index].Cells[COLUMN_DEVICE].GetFittedHeight(AutoHeightMode.Content);
            }
            this.channelGrid.DataRows[index].Height = Utility.GetMaxOrMinValueArray<int>(true, nameHeight,
                                                                            deviceHeight,
                                                                            this.channelGrid.DataRows[index].MinHeight);
            // The swatch is redrawn at the final row height so it fills the whole row.
            this.channelGrid.DataRows[index].Cells[COLUMN_COLOR].Value = GetChannelColorBitmap(channel.CurveColor, this.channelGrid.DataRows[index].Height);
        }

        /// <summary>
        ///     SetFittedHeight
        /// </summary>
        public void SetFittedHeight()
        {
            // Only rows that hold a channel are resized; empty rows keep their current height.
            if (this.dataSet != null && this.dataSet.Channels != null)
            {
                for (var channelIndex = 1; channelIndex <= this.MAX_CHANNELS; channelIndex++)
                {
                    var channel = this.dataSet.Channels.GetChannel(channelIndex);
                    if (channel != null)
                    {
                        this.SetFittedRowHeight(channel);
                    }
                }
            }
        }

        #endregion

        #region properties

        /// <summary>
        ///     LockDeviceColumnOnSingleDeviceDatalogger
        /// </summary>
        public bool LockDeviceColumnOnSingleDeviceDatalogger
        {
            // Read only by the ShowDeviceColumn setter, so it must be set before that setter runs
            // (for example before InitializeControl) to take effect.
            get { return this.lockDeviceColumnOnSingleDeviceDatalogger; }
            set { this.lockDeviceColumnOnSingleDeviceDatalogger = value; }
        }

        /// <summary>
        ///     ShowDeviceColumn
        /// </summary>
        public bool ShowDeviceColumn
        {
            get { return this.showDeviceColumn; }
            set
            {
                // While locked, the device column is forced hidden whatever value is passed; the
                // new visibility is applied and the columns are resized at once.
                if (!this.lockDeviceColumnOnSingleDeviceDatalogger)
                {
                    this.showDeviceColumn = value;
                }
                else
                {
                    this.showDeviceColumn = false;
                }
                this.columnDevice.Visible = this.showDeviceColumn;
                this.ResizeChannelGrid(null, new EventArgs());
            }
        }

        /// <summary>
        ///     NextTabControl
        /// </summary>
        public Control NextTabControl
        {
            // Focus target used by SelectRow when no row is to be selected.
            get { return this.nextControl; }
            set { this.nextControl = value; }
        }

        public bool IsInPausedState
        {
            // Read by UpdateGuiChannel and UpdateRulerValues to show values of a dataset that is
            // still measuring.
            get { return this.isInPausedState; }
            set { this.isInPausedState = value; }
        }

        #endregion

        #region Events

        #region Xceed

        /// <summary>
        /// Forwards every grid resize to ResizeChannelGrid.
        /// </summary>
        private void channelGrid_Resize(object sender, EventArgs e)
        {
            ResizeChannelGrid(sender, e);
        }

        /// <summary>
        ///     CellDoubleClick
        /// </summary>
        private void OnChannelGridCellDoubleClick(object sender, EventArgs e)
        {
            // The channel number comes from the row's channel cell, and the clicked column picks
            // the action: colour, device or name, or unit.
            var cell = sender as DataCell;
            if (cell != null)
            {
                short channelNumber = Convert.ToInt16(cell.ParentRow.Cells[COLUMN_CHANNEL].Value, CultureSettings.RegionalSettings);

                // The colour dialog is preset with the current curve colour; on OK the colour is
                // stored, the row refreshed and reselected, and a Color event raised.
                if (cell.ParentColumn == this.columnColor) // color
                {
                    var channel = this.dataSet.Channels.GetChannel(channelNumber);
                    if (channel != null)
                    {
                        if (colorDialog == null)
                        {
                            colorDialog = new ColorDialog();
                        }

                        colorDialog.Color = channel.CurveColor;
                        if (colorDialog.ShowDialog() == DialogResult.OK)
                        {
                            this.dataSet.Channels.GetChannel(channelNumber).CurveColor = colorDialog.Color;
                            this.UpdateGuiChannel(channelNumber);
                            this.SelectRow(Convert.ToInt16(channelNumber - 1));
                            if (this.ChannelPropertyChanged != null)
                            {
                                this.ChannelPropertyChanged(this, new ChannelPropertyChangedEventArgs(ChannelProperty.Color, channelNumber, channel.CurveColor));
                            }
                        }
                    }
                }
                else if (cell.ParentColumn == this.columnDevice || cell.ParentColumn == this.columnName) // Device
                {
                    // Online datasets confirm first when measuring; choosing a variable replaces
                    // the channel in this slot. Merge datasets only raise
                    // InsertMergeChannelClicked, and other dataset types do nothing.
                    var dataSet = this.dataSet as OnlineDataSet;
                    if (dataSet != null)
                    {
                        if (dataSet.IsMeasuring)
                        {
                            if (MessageBox.Show(this.currentSession.GetSystemService<IEngineerService>().ParentForm, Strings.InsertNewChannelWhileRunning, Strings.InsertChannel,
                                                MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
                            {
                                return;
                            }
                        }
                        // Returns if the dialog is already being shown from this or the
                        // choose-channel path.
                        if (isChannelDialogInitializing) { return; }

                        try
                        {
                            this.isChannelDialogInitializing = true;
                            // Rebuilt while the device column is shown, otherwise the cached
                            // dialog is reused.
                            if (this.insertChannelDialog == null || ShowDeviceColumn)
                            {
                                this.insertChannelDialog = new InsertChannelDialog(currentSession, this.showDeviceColumn);
                            }
                            if (this.insertChannelDialog.ShowDialog() == DialogResult.OK &&
                                this.insertChannelDialog.Variable != null)
                            {

                                // The old channel is removed before a new one is created with the
                                // chosen variable, and the slot's default colour replaces any
                                // colour chosen earlier.
                                this.dataSet.Channels.Remove(channelNumber);
                                this.dataSet.Channels.CreateChannel(channelNumber, this.insertChannelDialog.Variable);
                                this.dataSet.Channels.GetChannel(channelNumber).CurveColor = this.defaultColor[channelNumber];
                                this.UpdateGuiChannel(channelNumber);
                                this.SelectRow(Convert.ToInt16(channelNumber - 1));
                                if (this.ChannelPropertyChanged != null)
                                {
                                    this.ChannelPropertyChanged(this, new ChannelPropertyChangedEventArgs(ChannelProperty.Color, channelNumber, this.dataSet.Channels.GetChannel(channelNumber).CurveColor));
                                    this.ChannelPropertyChanged(this, new ChannelPropertyChangedEventArgs(ChannelProperty.VariableName, channelNumber, this.insertChannelDialog.Variable));
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any failure while showing the dialog or replacing the channel is
                            // reported through the exception service; the finally block still
                            // clears the guard flag.
                            currentSession.GetSystemService<IExceptionService>().ShowDataLoggerError(ex.Message, ex);
                        }
                        finally
                        {
                            isChannelDialogInitializing = false;
                        }
                    }
                    else if (this.dataSet is MergeDataSet)
                    {
                        // Merge datasets let the listener handle insertion for this channel
                        // number.
                        if (this.InsertMergeChannelClicked != null)
                        {
                            this.InsertMergeChannelClicked(this, new MergeChannelClickedEventArgs { ChannelNumber = channelNumber });
                        }
                    }
                }
                else if (cell.ParentColumn == this.columnUnit  && this.dataSet is OnlineDataSet && this.dataSet.Channels.Contains(channelNumber)) // Unit
                {
                    // Unit edits apply only to online datasets that have a channel in this slot;
                    // on OK the row is refreshed and the new user unit is raised in a Unit event.
                    if (new EditUnitDialog(this.dataSet.Channels.GetChannel((int)channelNumber).Variable).ShowDialog() == DialogResult.OK)
                    {

                        this.UpdateGuiChannel(channelNumber);
                        this.SelectRow(Convert.ToInt16(channelNumber - 1));
                        if (this.ChannelPropertyChanged != null)
                        {
                            this.ChannelPropertyChanged(this, new ChannelPropertyChangedEventArgs(ChannelProperty.Unit, channelNumber, this.dataSet.Channels.GetChannel(channelNumber).Variable.UserUnit));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// rowIndex is 0-based. Edits, selection and current cell are cleared first; a negative
        /// index hands focus to NextTabControl, any other selects the row and opens the visibility
        /// cell for editing.
        /// </summary>
        private void SelectRow(int rowIndex)
        {
            if (this.isRowBeingSelected)
            {
                return;
            }
            try
            {
                this.isRowBeingSelected = true;

                ResetChannelGrid();
                if (rowIndex < 0)
                {
                    ResetChannelGrid();
                    if (this.NextTabControl != null)
                    {
                        this.NextTabControl.BringToFront();
                        this.NextTabControl.Focus();
                        this.NextTabControl.Select();
                        return;
                    }
                }
                else
                {
                    this.channelGrid.DataRows[rowIndex].IsSelected = true;
                    this.channelGrid.CurrentRow = this.channelGrid.DataRows[rowIndex];
                    this.channelGrid.CurrentColumn = this.channelGrid.Columns[COLUMN_ENABLED];
                    this.channelGrid.CurrentCell = this.channelGrid.DataRows[rowIndex].Cells[COLUMN_ENABLED];
                    this.channelGrid.CurrentCell.EnterEdit();
                }
            }

            finally
            {
                isRowBeingSelected = false;
            }
        }

        /// <summary>
        /// Moves to the row after the first selected one, or to row 0 when none is selected; past
        /// the last row it asks for -1, e.g. with 8 channels row 7 gives 8 &gt;= 8 and focus moves
        /// to NextTabControl.
        /// </summary>
        private void SelectNextRow()
        {
            var noOfChannels = currentSession.GetSystemService<IDeviceOperations>().MaximumChannels;
            int newIndex = 0;
            if (this.channelGrid.SelectedRows.Count > 0)
            {
                newIndex = ((DataRow)this.channelGrid.SelectedRows[0]).Index + 1;
                if (newIndex >= noOfChannels)
                {
                    newIndex = -1;
                }
            }

            SelectRow(newIndex);
        }

        private void OnChannelGridCellValueChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Only left clicks act. The edit column runs the choose-channel path, which works on the
        /// first selected row; the delete column asks for confirmation, removes the clicked row's
        /// channel, and refreshes the row so it resets to blank.
        /// </summary>
        private void OnChannelCellMouseDown(object sender, MouseEventArgs e)
        {
            var cell = sender as DataCell;
            if ((e.Button == MouseButtons.Left) && (cell != null))
            {
                if (cell.ParentColumn == this.columnEditChannel)
                {
                    this.OnChooseChannelClick(null, null);
                }
                else if (cell.ParentColumn == this.columnDeleteChannel)
                {
                    // The channel number is parsed with the invariant culture here, while the
                    // other handlers use the regional settings.
                    var channel = this.dataSet.Channels.GetChannel(Convert.ToInt32(cell.ParentRow.Cells[COLUMN_CHANNEL].Value, CultureInfo.InvariantCulture));
                    if (channel != null &&
                        MessageBox.Show(string.Format(CultureInfo.InvariantCulture, Strings.DataSetDeleteConfirm, channel.Variable.DisplayName),
                                        Strings.Warnung, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
                    {
                        this.dataSet.Channels.Remove(channel.ChannelNumber);
                        this.UpdateGuiChannel(channel.ChannelNumber); // Clear the cell also
                    }
                }
            }
        }
        private void OnChooseChannelClick(object sender, EventArgs e)
        {            
            // Merge datasets raise InsertMergeChannelClicked; online datasets run the same
            // confirm, dialog and replace flow as the double-click, but raise VariableName before
            // Color; other dataset types do nothing.
            if (this.channelGrid.SelectedRows.Count > 0)
            {
                var row = (DataRow)this.channelGrid.SelectedRows[0];
                if (row != null)
                {
                    var channelNumber = Convert.ToInt16(row.Cells[COLUMN_CHANNEL].Value, CultureSettings.RegionalSettings);
                    if (this.dataSet is MergeDataSet)
                    {
                        if (this.InsertMergeChannelClicked != null)
                        {
                            this.InsertMergeChannelClicked(this, new Core.HelperClasses.MergeChannelClickedEventArgs { ChannelNumber = channelNumber });
                        }
                    }
                    else if (this.dataSet is OnlineDataSet)
                    {
                        var dataSet = (OnlineDataSet)this.dataSet;
                        if (dataSet.IsMeasuring)
                        {
                            if (MessageBox.Show(this.currentSession.GetSystemService<IEngineerService>().ParentForm ,Strings.InsertNewChannelWhileRunning, Strings.InsertChannel,
                                        MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
                            {
                                return;
                            }
                        }
                        if (isChannelDialogInitializing) { return; }
                        try
                        {
                            isChannelDialogInitializing = true;
                            if (this.insertChannelDialog == null || ShowDeviceColumn)
                            {
                                this.insertChannelDialog = new InsertChannelDialog(currentSession, ShowDeviceColumn);
                            }
                            if (this.insertChannelDialog.ShowDialog() == DialogResult.OK &&
                                this.insertChannelDialog.Variable != null)
                            {

                                this.dataSet.Channels.Remove((int)channelNumber);
                                this.dataSet.Channels.CreateChannel(channelNumber, this.insertChannelDialog.Variable);
                                this.dataSet.Channels.GetChannel((int)channelNumber).CurveColor = this.defaultColor[(int)channelNumber];
                                this.UpdateGuiChannel(channelNumber);
                                this.SelectRow(Convert.ToInt16(channelNumber - 1));
                                if (this.ChannelPropertyChanged != null)
                                {
                                    this.ChannelPropertyChanged(this, new ChannelPropertyChangedEventArgs(ChannelProperty.VariableName, channelNumber, this.insertChannelDialog.Variable));
                                    this.ChannelPropertyChanged(this, new ChannelPropertyChangedEventArgs(ChannelProperty.Color, channelNumber, this.defaultColor[(int)channelNumber]));
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            currentSession.GetSystemService<IExceptionService>().ShowDataLoggerError(ex.Message, ex);
                        }
                        finally
                        {
                            isChannelDialogInitializing = false;
                        }
                    }
                }
            }
        }
        private void OnDeleteChannelClick(object sender, EventArgs e)
        {
            // Channel number 0 skips the removal; the row is still refreshed, which resets it when
            // the slot has no channel.
            if (this.channelGrid.SelectedRows.Count > 0)
            {
                var row = (DataRow)this.channelGrid.SelectedRows[0];
                if (row != null)
                {
                    var index = Convert.ToInt32(row.Cells[COLUMN_CHANNEL].Value, CultureSettings.RegionalSettings);
                    if (index != 0)
                    {
                        this.dataSet.Channels.Remove(index);
                    }
                    this.UpdateGuiChannel(index); // Clear the cell
                }
            }
        }
        private void OnUseChannelAsOnlineDataSetClick(object sender, EventArgs e)
        {
            // Makes a channel from the selected slot's number and variable through this dataset's
            // collection, gives it the slot's default colour, and passes it to
            // TakeChannelOnlineClick listeners.
            if (this.channelGrid.SelectedRows.Count > 0)
            {
                var row = (DataRow)this.channelGrid.SelectedRows[0];
                if (row != null)
                {
                    var index = Convert.ToInt32(row.Cells[COLUMN_CHANNEL].Value, CultureSettings.RegionalSettings);
                    var clonedChannel = this.dataSet.Channels.CreateChannel((short)index, this.dataSet.Channels.GetChannel(index).Variable);
                    clonedChannel.CurveColor = this.defaultColor[index];
                    if (this.TakeChannelOnlineClick != null)
                    {
                        this.TakeChannelOnlineClick(this, new TakeChannelOnlineEventArgs { ChannelObject = clonedChannel });
                    }
                }
            }
        }

        private void OnVisibleCellActivating(object sender, CellEditorEventArgs e)
        {
            // Removing before adding keeps exactly one subscription even if the editor is
            // activated more than once.
            var chk = (WinCheckBox)e.Control;
            chk.CheckedChanged -= this.OnVisibilityCheckChanged;
            chk.CheckedChanged += this.OnVisibilityCheckChanged;
        }

        private void OnVisibleCellDeactivating(object sender, CellEditorEventArgs e)
        {
            var control = (WinCheckBox)e.Control;
            control.CheckedChanged -= this.OnVisibilityCheckChanged;
        }

        private void OnVisibilityCheckChanged(object sender, EventArgs e)
        {
            // needToShow holds the value stored before the click and the cell takes its inverse.
            // Example: stored false becomes true, the value cells show "-" until the next refresh,
            // channel.Visible becomes true, and listeners get Visible combined with the parameter
            // visibility.
            if (this.channelGrid.SelectedRows.Count > 0)
            {
                var row = (DataRow)this.channelGrid.SelectedRows[0];
                var needToShow = Convert.ToBoolean(row.Cells[COLUMN_ENABLED].Value, CultureSettings.RegionalSettings);
                row.Cells[COLUMN_ENABLED].Value = !needToShow;
                if (!needToShow)
                {
                    this.SetChannelRulerBlankValue(Convert.ToInt32(row.Cells[COLUMN_CHANNEL].Value, CultureSettings.RegionalSettings));
                }
                var channelIndex = Convert.ToInt32(row.Cells[COLUMN_CHANNEL].Value, CultureSettings.RegionalSettings);
                var channel = this.dataSet.Channels.GetChannel(channelIndex);
                var visible = currentSession.GetSystemService<IEngineerService>().ShowInvisibleParameter(channel);
                if (channel != null)
                {
                    channel.Visible = !needToShow;
                    this.UpdateGuiChannel(channelIndex);
                    if (this.ChannelPropertyChanged != null)
                    {
                        this.ChannelPropertyChanged(this, new ChannelPropertyChangedEventArgs(ChannelProperty.Visibility, Convert.ToInt16(channel.ChannelNumber), channel.Visible & visible));
                    }
                }
            }
        }

        private void ShowToolTip(object sender, EventArgs e)
        {
            // Acts only for merge datasets, switching the tooltip off when the hovered cell is
            // missing or empty; other cases leave the tooltip unchanged.
            if (this.dataSet is MergeDataSet)
            {
                var cell = sender as DataCell;
                if (cell == null || cell.Value == null)
                {
                    this.toolTip.Active = false;
                }
            }
        }

        private void HideToolTip(object sender, EventArgs e)
        {
            if (this.toolTip != null)
            {
                this.toolTip.Active = false;
            }
        }

        private void OnPositionCellActivating(object sender, CellEditorEventArgs e)
        {
            // Remembers the cell being edited so the arrow-key handler can write its stepped
            // value.
            this.activeCell = e.Cell;
        }

        private void OnPositionCellDeactivating(object sender, CellEditorEventArgs e)
        {
            this.activeCell = null;
        }

        private void OnPositionTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            // Up and Down step the number by 0.01, e.g. "1.5" becomes 1.51; text that does not
            // parse stays unchanged, yet the key is still marked handled so the grid does not move
            // rows.
            var txt = (System.Windows.Forms.TextBox)sender;
            if (txt != null)
            {
                double position = 0.0;
                if (e.KeyCode == Keys.Up)
                {
                    if (double.TryParse(txt.Text, out position))
                    {
                        position += 0.01;
                        txt.Text = position.ToString(CultureSettings.RegionalSettings);
                        txt.SelectAll();
                        if (this.activeCell != null)
                        {
                            this.activeCell.Value = position;
                        }
                    }
                    e.Handled = true;
                }
                else if (e.KeyCode == Keys.Down)
                {
                    if (double.TryParse(txt.Text, out position))
                    {
                        position -= 0.01;
                        txt.Text = position.ToString(CultureSettings.RegionalSettings);
                        txt.SelectAll();
                        if (this.activeCell != null)
                        {
                            this.activeCell.Value = position;
                        }
                    }
                    e.Handled = true;
                }
            }
        }

        private void OnPositionTextBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            // Lets through digits, minus, backspace and the current culture's decimal separator;
            // any other character is marked handled and so never reaches the text box.
            string strAcceptedKeys = "1234567890-" + "\b" +
                                     Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            if (strAcceptedKeys.Contains(e.KeyChar.ToString()))
            {
                return;
            }
            e.Handled = true;
            return;
        }

        #endregion

        private void OnChannelGridKeyDown(object sender, KeyEventArgs e)
        {
            // Key value 9 is Tab, which moves to the next row instead of the next cell.
            if (e.KeyValue == 9) // Tab
            {
                this.SelectNextRow();
                e.Handled = true;
            }
        }

        private void OnChannelGridGotFocus(object sender, EventArgs e)
        {
            // When the grid gains focus with nothing selected, row 0 is selected, unless the focus
            // change came from SelectRow itself.
            if (!isRowBeingSelected)
            {
                if (this.channelGrid.SelectedRows.Count <= 0)
                {
                    this.SelectRow(0);

                }
            }
        }

        /// <summary>
        /// The base ProcessCmdKey carries the same link demand for unmanaged-code permission, which
        /// the override repeats.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Plain Tab is caught here, before the grid handles it, and walks the rows; Shift+Tab
            // is not equal to Keys.Tab and passes on to the base handling.
            if (keyData == Keys.Tab)
            {
                this.SelectNextRow();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
        #endregion

        #region Channel State

        internal void SetChannelRulerBlankValue()
        {
            // Copies the channels to a list and blanks the values of each, writing to the row of
            // its channel number.
            if (this.dataSet != null && this.dataSet.Channels.Count > 0)
            {
                var list = this.dataSet.Channels.ToList();
                foreach (var channel in list)
                {
                    this.SetChannelRulerBlankValue(channel.ChannelNumber);
                }
            }
        }

        internal void SetChannelRulerBlankValue(int channelIndex)
        {
            // Writes "-" into the value, ruler and difference cells; UpdateGuiChannel replaces
            // them only when values are shown.
            var dataRow = this.channelGrid.DataRows[channelIndex - 1];
            dataRow.Cells[COLUMN_VALUE].Value = "-";
            dataRow.Cells[COLUMN_RULERVALUE].Value = "-";
            dataRow.Cells[COLUMN_RULERDIFFERENCE].Value = "-";
        }

        private void ResetChannelGrid()
        {
            // Open edits are ended in every cell before the current cell is cleared, so no editor
            // stays attached to a cell that is no longer current.
            for (int rowIndex = 0; rowIndex < this.channelGrid.DataRows.Count; rowIndex++)
            {
                for (int colIndex = 0; colIndex < this.channelGrid.Columns.Count; colIndex++)
                {
                    if (this.channelGrid.DataRows[rowIndex].Cells[colIndex].IsBeingEdited)
                    {
                        this.channelGrid.DataRows[rowIndex].Cells[colIndex].LeaveEdit(true);
                    }
                }
            }
            this.channelGrid.SelectedRows.Clear();
            this.channelGrid.CurrentCell = null;
            this.channelGrid.CurrentColumn = null;
            this.channelGrid.CurrentRow = null;
        }

        internal void ChangeBackColor(int channelNumber)
        {
            // Sets this row's error text from the channel's status, then rescans every slot: if
            // any channel is not Normal the grid gets red borders and popup messages, otherwise
            // both are removed. Example: channel 2 with ConnectionLost keeps the flags on even
            // when channel 5 is refreshed.
            lock (this.updateLock)
            {
                var channel = this.dataSet.Channels.GetChannel(channelNumber);
                if (channel != null && this.channelGrid != null)
                {
                    // Non-Normal statuses other than the three listed leave the row's previous
                    // error text in place.
                    if (channel.Error != DeviceStatus.Normal)
                    {
                        if (channel.Error == DeviceStatus.DeviceNotFound)
                        {
                            this.channelGrid.DataRows[channelNumber - 1].ErrorDescription = Strings.DeviceDeleted;
                        }
                        else if (channel.Error == DeviceStatus.ConnectionLost)
                        {
                            this.channelGrid.DataRows[channelNumber - 1].ErrorDescription = Strings.DeviceConnectionLost;
                        }
                        else if (channel.Error == DeviceStatus.ReadingInError)
                        {
                            this.channelGrid.DataRows[channelNumber - 1].ErrorDescription = Strings.ErrorInReading;
                        }
                    }
                    else
                    {
                        this.channelGrid.DataRows[channelNumber - 1].ResetErrorDescription();
                    }
                    var deviceErrorStatus = false;
                    // The loop bound is read from the session on each pass rather than from
                    // MAX_CHANNELS.
                    for (var index = 1; index <= currentSession.GetSystemService<IDeviceOperations>().MaximumChannels; index++)
                    {
                        var currentChannel = this.dataSet.Channels.GetChannel(index);
                        if (currentChannel != null)
                        {
                            if (currentChannel.Error != DeviceStatus.Normal)
                            {
                                deviceErrorStatus = true;
                            }
                        }
                    }

                    if (deviceErrorStatus)
                    {
                        // Bitwise OR adds each behaviour while keeping the others already set.
                        channelGrid.ErrorBehaviors = channelGrid.ErrorBehaviors | ErrorBehaviors.RedBorder;
                        channelGrid.ErrorBehaviors = channelGrid.ErrorBehaviors | ErrorBehaviors.PopupMessage;
                        return;
                    }
                    // AND with the complement removes only these two behaviours.
                    channelGrid.ErrorBehaviors = channelGrid.ErrorBehaviors & ~ErrorBehaviors.RedBorder;
                    channelGrid.ErrorBehaviors = channelGrid.ErrorBehaviors & ~ErrorBehaviors.PopupMessage;
                }
            }
        }

        #endregion

        /// <summary>
        ///     Clean Up any Resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is always created by InitializeComponent, so a disposing call always
            // unhooks the cell events before releasing the designer components.
            if (disposing)
            {
                if (components != null)
                {
                    this.UnRegisterEvents();
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Designer setup. Columns are added in the order colour, edit, delete, channel, visible,
        /// device, code, name, value, ruler value, ruler difference, unit, which is the column
        /// order ResetChannelGrid walks; template and header cells use the same tags. SelectionMode
        /// One means SelectedRows[0] is the only selection the handlers read, and the grid's
        /// GotFocus and KeyDown plus the three menu items' Click handlers are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChannelControl));
            this.channelGrid = new GridControl();
            this.columnColor = new Column();
            this.columnEditChannel = new Column();
            this.columnDeleteChannel = new Column();
            this.columnChannel = new Column();
            this.columnVisible = new Column();
            this.columnDevice = new Column();
            this.columnCode = new Column();
            this.columnName = new Column();
            this.columnValue = new Column();
            this.columnRulerValue = new Column();
            this.columnRulerDifference = new Column();
            this.columnUnit = new Column();
            this.dataRowTemplate1 = new DataRow();
            this.celldataRowTemplate1column1 = new DataCell();
            this.celldataRowTemplate1column4 = new DataCell();
            this.celldataRowTemplate1column12 = new DataCell();
            this.celldataRowTemplate1column2 = new DataCell();
            this.celldataRowTemplate1column21 = new DataCell();
            this.celldataRowTemplate1column25 = new DataCell();
            this.celldataRowTemplate1column23 = new DataCell();
            this.celldataRowTemplate1column26 = new DataCell();
            this.celldataRowTemplate1column11 = new DataCell();
            this.celldataRowTemplate1column22 = new DataCell();
            this.celldataRowTemplate1column3 = new DataCell();
            this.celldataRowTemplate1column27 = new DataCell();
            this.groupByRow1 = new GroupByRow();
            this.columnManagerRow1 = new ColumnManagerRow();
            this.cellcolumnManagerRow1column1 = new ColumnManagerCell();
            this.cellcolumnManagerRow1column4 = new ColumnManagerCell();
            this.cellcolumnManagerRow1column12 = new ColumnManagerCell();
            this.cellcolumnManagerRow1column2 = new ColumnManagerCell();
            this.cellcolumnManagerRow1column21 = new ColumnManagerCell();
            this.cellcolumnManagerRow1column25 = new ColumnManagerCell();
            this.cellcolumnManagerRow1column23 = new ColumnManagerCell();
            this.cellcolumnManagerRow1column26 = new ColumnManagerCell();
            this.cellcolumnManagerRow1column11 = new ColumnManagerCell();
            this.cellcolumnManagerRow1column22 = new ColumnManagerCell();
            this.cellcolumnManagerRow1column3 = new ColumnManagerCell();
            this.cellcolumnManagerRow1column27 = new ColumnManagerCell();
            this.comboBoxEditor1 = new ComboBoxEditor();
            this.numericEditor1 = new NumericEditor();
            this.contextMenuStripEditChannels = new ContextMenuStrip(this.components);
            this.toolStripMenuItemChooseChannel = new ToolStripMenuItem();
            this.toolStripMenuItemDeleteChannel = new ToolStripMenuItem();
            this.toolStripMenuItemTakeOverOnline = new ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.channelGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditor1.TemplateControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditor1.TemplateControl.DropDownControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericEditor1.TemplateControl)).BeginInit();
            this.contextMenuStripEditChannels.SuspendLayout();
            this.SuspendLayout();
            // 
            // channelGrid
            // 
            resources.ApplyResources(this.channelGrid, "channelGrid");
            this.channelGrid.Columns.Add(this.columnColor);
            this.channelGrid.Columns.Add(this.columnEditChannel);
            this.channelGrid.Columns.Add(this.columnDeleteChannel);
            this.channelGrid.Columns.Add(this.columnChannel);
            this.channelGrid.Columns.Add(this.columnVisible);
            this.channelGrid.Columns.Add(this.columnDevice);
            this.channelGrid.Columns.Add(this.columnCode);
            this.channelGrid.Columns.Add(this.columnName);
            this.channelGrid.Columns.Add(this.columnValue);
            this.channelGrid.Columns.Add(this.columnRulerValue);
            this.channelGrid.Columns.Add(this.columnRulerDifference);
            this.channelGrid.Columns.Add(this.columnUnit);
            this.channelGrid.DataRowTemplate = this.dataRowTemplate1;
            this.channelGrid.FixedColumnSplitter.Visible = false;
            this.channelGrid.FixedHeaderRows.Add(this.groupByRow1);
            this.channelGrid.FixedHeaderRows.Add(this.columnManagerRow1);
            this.channelGrid.GridLineBackColor = Color.LightGray;
            this.channelGrid.InactiveSelectionBackColor = Color.Transparent;
            this.channelGrid.InactiveSelectionForeColor = SystemColors.ControlText;
            this.channelGrid.Name = "channelGrid";
            this.channelGrid.RowSelectorPane.Visible = false;
            this.channelGrid.SelectionMode = System.Windows.Forms.SelectionMode.One;
            this.channelGrid.SingleClickEdit = true;
            this.channelGrid.GotFocus += this.OnChannelGridGotFocus;
            this.channelGrid.KeyDown += this.OnChannelGridKeyDown;
            // 
            // columnColor
            // 
            this.columnColor.CanBeSorted = false;
            resources.ApplyResources(this.columnColor, "columnColor");
            this.columnColor.ReadOnly = true;
            this.columnColor.SortDirection = SortDirection.None;
            this.columnColor.Initialize(COLUMN_COLOR, typeof(Bitmap));
            // 
            // columnEditChannel
            // 
            this.columnEditChannel.CanBeSorted = false;
            resources.ApplyResources(this.columnEditChannel, "columnEditChannel");
            this.columnEditChannel.Initialize(COLUMN_EDITCHANNEL, typeof(string));
            // 
            // columnDeleteChannel
            // 
            this.columnDeleteChannel.CanBeSorted = false;
            resources.ApplyResources(this.columnDeleteChannel, "columnDeleteChannel");
            this.columnDeleteChannel.Initialize(COLUMN_DELETECHANNEL, typeof(string));
            // 
            // columnChannel
            // 
            this.columnChannel.CanBeSorted = false;
            this.columnChannel.Fixed = false;
            resources.ApplyResources(this.columnChannel, "columnChannel");
            this.columnChannel.ReadOnly = true;
            this.columnChannel.SortDirection = SortDirection.None;
            this.columnChannel.Initialize(COLUMN_CHANNEL, typeof(int));
            // 
            // columnVisible
            // 
            this.columnVisible.CanBeSorted = false;
            resources.ApplyResources(this.columnVisible, "columnVisible");
            this.columnVisible.ReadOnly = false;
            this.columnVisible.SortDirection = SortDirection.None;
            this.columnVisible.Initialize(COLUMN_ENABLED, typeof(bool));
            // 
            // columnDevice
            // 
            this.columnDevice.CanBeSorted = false;
            resources.ApplyResources(this.columnDevice, "columnDevice");
            this.columnDevice.ReadOnly = true;
            this.columnDevice.SortDirection = SortDirection.None;
            this.columnDevice.Initialize(COLUMN_DEVICE, typeof(string));
            // 
            // columnCode
            // 
            this.columnCode.CanBeSorted = false;
            resources.ApplyResources(this.columnCode, "columnCode");
            this.columnCode.ReadOnly = true;
            this.columnCode.SortDirection = SortDirection.None;
            this.columnCode.Initialize(COLUMN_CODE, typeof(string));
            // 
            // columnName
            // 
            this.columnName.CanBeSorted = false;
            resources.ApplyResources(this.columnName, "columnName");
            this.columnName.ReadOnly = true;
            this.columnName.SortDirection = SortDirection.None;
            this.columnName.Initialize(COLUMN_VARIABLE, typeof(string));
            // 
            // columnValue
            // 
            this.columnValue.CanBeSorted = false;
            resources.ApplyResources(this.columnValue, "columnValue");
            this.columnValue.ReadOnly = true;
            this.columnValue.Initialize(COLUMN_VALUE, typeof(string));
            // 
            // columnRulerValue
            // 
            this.columnRulerValue.CanBeSorted = false;
            resources.ApplyResources(this.columnRulerValue, "columnRulerValue");
            this.columnRulerValue.ReadOnly = true;
            this.columnRulerValue.Initialize(COLUMN_RULERVALUE, typeof(string));
            // 
            // columnRulerDifference
            // 
            this.columnRulerDifference.CanBeSorted = false;
            resources.ApplyResources(this.columnRulerDifference, "columnRulerDifference");
            this.columnRulerDifference.ReadOnly = true;
            this.columnRulerDifference.Initialize(COLUMN_RULERDIFFERENCE, typeof(string));
            // 
            // columnUnit
            // 
            this.columnUnit.CanBeSorted = false;
            resources.ApplyResources(this.columnUnit, "columnUnit");
            this.columnUnit.ReadOnly = true;
            this.columnUnit.SortDirection = SortDirection.None;
            this.columnUnit.Initialize(COLUMN_UNIT, typeof(string));
            // 
            // dataRowTemplate1
            // 
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column1);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column4);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column12);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column2);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column21);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column25);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column23);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column26);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column11);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column22);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column3);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column27);
            this.celldataRowTemplate1column1.Initialize(COLUMN_COLOR);
            this.celldataRowTemplate1column4.Initialize(COLUMN_EDITCHANNEL);
            this.celldataRowTemplate1column12.Initialize(COLUMN_DELETECHANNEL);
            this.celldataRowTemplate1column2.Initialize(COLUMN_CHANNEL);
            this.celldataRowTemplate1column21.Initialize(COLUMN_ENABLED);
            this.celldataRowTemplate1column25.Initialize(COLUMN_DEVICE);
            this.celldataRowTemplate1column23.Initialize(COLUMN_CODE);
            this.celldataRowTemplate1column26.Initialize(COLUMN_VARIABLE);
            this.celldataRowTemplate1column11.Initialize(COLUMN_VALUE);
            this.celldataRowTemplate1column22.Initialize(COLUMN_RULERVALUE);
            this.celldataRowTemplate1column3.Initialize(COLUMN_RULERDIFFERENCE);
            this.celldataRowTemplate1column27.Initialize(COLUMN_UNIT);
            // 
            // groupByRow1
            // 
            this.groupByRow1.Visible = false;
            // 
            // columnManagerRow1
            // 
            this.columnManagerRow1.AllowColumnReorder = false;
            this.columnManagerRow1.Cells.Add(this.cellcolumnManagerRow1column1);
            this.columnManagerRow1.Cells.Add(this.cellcolumnManagerRow1column4);
            this.columnManagerRow1.Cells.Add(this.cellcolumnManagerRow1column12);
            this.columnManagerRow1.Cells.Add(this.cellcolumnManagerRow1column2);
            this.columnManagerRow1.Cells.Add(this.cellcolumnManagerRow1column21);
            this.columnManagerRow1.Cells.Add(this.cellcolumnManagerRow1column25);
            this.columnManagerRow1.Cells.Add(this.cellcolumnManagerRow1column23);
            this.columnManagerRow1.Cells.Add(this.cellcolumnManagerRow1column26);
            this.columnManagerRow1.Cells.Add(this.cellcolumnManagerRow1column11);
            this.columnManagerRow1.Cells.Add(this.cellcolumnManagerRow1column22);
            this.columnManagerRow1.Cells.Add(this.cellcolumnManagerRow1column3);
            this.columnManagerRow1.Cells.Add(this.cellcolumnManagerRow1column27);
            this.cellcolumnManagerRow1column1.Initialize(COLUMN_COLOR);
            this.cellcolumnManagerRow1column4.Initialize(COLUMN_EDITCHANNEL);
            this.cellcolumnManagerRow1column12.Initialize(COLUMN_DELETECHANNEL);
            this.cellcolumnManagerRow1column2.Initialize(COLUMN_CHANNEL);
            this.cellcolumnManagerRow1column21.Initialize(COLUMN_ENABLED);
            this.cellcolumnManagerRow1column25.Initialize(COLUMN_DEVICE);
            this.cellcolumnManagerRow1column23.Initialize(COLUMN_CODE);
            this.cellcolumnManagerRow1column26.Initialize(COLUMN_VARIABLE);
            this.cellcolumnManagerRow1column11.Initialize(COLUMN_VALUE);
            this.cellcolumnManagerRow1column22.Initialize(COLUMN_RULERVALUE);
            this.cellcolumnManagerRow1column3.Initialize(COLUMN_RULERDIFFERENCE);
            this.cellcolumnManagerRow1column27.Initialize(COLUMN_UNIT);
            // 
            // comboBoxEditor1
            // 
            this.comboBoxEditor1.TemplateControl.AllowFreeText = false;
            this.comboBoxEditor1.TemplateControl.BorderStyle = EnhancedBorderStyle.None;
            this.comboBoxEditor1.TemplateControl.Columns.AddRange(new ColumnInfo[]
                {
                    new ColumnInfo("Column1", typeof(string), 78, -1, ColumnSortDirection.None, true)
                });
            this.comboBoxEditor1.TemplateControl.Controls.Add(this.comboBoxEditor1.TemplateControl.TextBoxArea);
            this.comboBoxEditor1.TemplateControl.DropDownControl.Size = (Size)resources.GetObject("comboBoxEditor1.TemplateControl.DropDownControl.Size");
            this.comboBoxEditor1.TemplateControl.DropDownControl.TabIndex = (int)resources.GetObject("comboBoxEditor1.TemplateControl.DropDownControl.TabIndex");
            this.comboBoxEditor1.TemplateControl.ImagePadding = new Margins(0, 1, 0, 0);
            this.comboBoxEditor1.TemplateControl.Location = (Point)resources.GetObject("comboBoxEditor1.TemplateControl.Location");
            this.comboBoxEditor1.TemplateControl.Name = "";
            this.comboBoxEditor1.TemplateControl.TabIndex = (int)resources.GetObject("comboBoxEditor1.TemplateControl.TabIndex");
            this.comboBoxEditor1.TemplateControl.TextPadding = new Margins(2, 2, 0, 0);
            // 
            // numericEditor1
            // 
            this.numericEditor1.TemplateControl.AllowDropDown = false;
            this.numericEditor1.TemplateControl.BorderStyle = EnhancedBorderStyle.None;
            this.numericEditor1.TemplateControl.Controls.Add(this.numericEditor1.TemplateControl.TextBoxArea);
            this.numericEditor1.TemplateControl.DropDownControl.CausesValidation = false;
            this.numericEditor1.TemplateControl.DropDownControl.Size = (Size)resources.GetObject("numericEditor1.TemplateControl.DropDownControl.Size");
            this.numericEditor1.TemplateControl.DropDownControl.TabIndex = (int)resources.GetObject("numericEditor1.TemplateControl.DropDownControl.TabIndex");
            this.numericEditor1.TemplateControl.Location = (Point)resources.GetObject("numericEditor1.TemplateControl.Location");
            this.numericEditor1.TemplateControl.Name = "";
            this.numericEditor1.TemplateControl.TabIndex = (int)resources.GetObject("numericEditor1.TemplateControl.TabIndex");
            this.numericEditor1.TemplateControl.TextPadding = new Margins(2, 2, 0, 0);
            // 
            // contextMenuStripEditChannels
            // 
            this.contextMenuStripEditChannels.Items.AddRange(new ToolStripItem[]
                {
                    this.toolStripMenuItemChooseChannel,
                    this.toolStripMenuItemDeleteChannel,
                    this.toolStripMenuItemTakeOverOnline
                });
            this.contextMenuStripEditChannels.Name = "contextMenuStripEditChannels";
            resources.ApplyResources(this.contextMenuStripEditChannels, "contextMenuStripEditChannels");
            // 
            // toolStripMenuItemChooseChannel
            // 
            this.toolStripMenuItemChooseChannel.Name = "toolStripMenuItemChooseChannel";
            resources.ApplyResources(this.toolStripMenuItemChooseChannel, "toolStripMenuItemChooseChannel");
            this.toolStripMenuItemChooseChannel.Tag = "Kanal {0} wählen";
            this.toolStripMenuItemChooseChannel.Click += this.OnChooseChannelClick;
            // 
            // toolStripMenuItemDeleteChannel
            // 
            this.toolStripMenuItemDeleteChannel.Name = "toolStripMenuItemDeleteChannel";
            resources.ApplyResources(this.toolStripMenuItemDeleteChannel, "toolStripMenuItemDeleteChannel");
            this.toolStripMenuItemDeleteChannel.Tag = "Kanal {0} löschen";
            this.toolStripMenuItemDeleteChannel.Click += this.OnDeleteChannelClick;
            // 
            // toolStripMenuItemTakeOverOnline
            // 
            this.toolStripMenuItemTakeOverOnline.Name = "toolStripMenuItemTakeOverOnline";
            resources.ApplyResources(this.toolStripMenuItemTakeOverOnline, "toolStripMenuItemTakeOverOnline");
            this.toolStripMenuItemTakeOverOnline.Tag = "Kanal {0} zum Datensatz ONLINE übernehmen";
            this.toolStripMenuItemTakeOverOnline.Click += this.OnUseChannelAsOnlineDataSetClick;
            // 
            // ChannelControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.channelGrid);
            this.Name = "ChannelControl";
            ((System.ComponentModel.ISupportInitialize)(this.channelGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditor1.TemplateControl.DropDownControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEditor1.TemplateControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericEditor1.TemplateControl)).EndInit();
            this.contextMenuStripEditChannels.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
