/*
 * Binds the channels of one data set to a fixed grid, one row per channel number from 1 to the
 * device's maximum, and pushes grid edits back into the channels and out through
 * ChannelPropertyChanged. SetSession must supply the session before InitializeControl or
 * InitializeEmptyGrid, because both read the channel maximum from it, and InitializeControl also
 * keeps the data set, builds the rows and hooks the grid events. UpdateGuiChannel rebuilds one row
 * from its channel, and ChangeBackColor marks it red on device errors; both run under one lock.
 * Cell edits, clicks and double clicks change the channel, reset or refresh its row and raise
 * events. isChannelRowUpdating stops the row's own writes from looping back as edits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Lanrovel.Datalogger.Core.Dialogs;
using Lanrovel.Datalogger.Core.HelperClasses;
using Lanrovel.Datalogger.Core.Properties;
using Lanrovel.Engineering;
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Services;
using Lanrovel.Engineering.DataLogger.Contracts.Session;

namespace Lanrovel.Datalogger.Core.Controls
{
    /// <summary>
    /// WinChannelControl class.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed")]
    public partial class WinChannelControl : UserControl
    {
        #region local field(s)

        /// <summary>
        /// These strings equal the Name of each column set in InitializeComponent, so cells are
        /// read and written by column name; a changed Name needs a matching constant.
        /// </summary>
        private const string COLUMN_COLOR = "colColor";
        private const string COLUMN_EDITCHANNEL = "colEdit";
        private const string COLUMN_DELETECHANNEL = "colDelete";
        private const string COLUMN_ENABLED = "colVisible";
        private const string COLUMN_DEVICE = "colDeviceName";
        private const string COLUMN_VARIABLE = "colChannelName";
        private const string COLUMN_CODE = "colCodeIndex";
        private const string COLUMN_VALUE = "colValue";
        private const string COLUMN_DISPLAYCODE = "colDisplayCode";
        private const string COLUMN_RULERVALUE = "colRuler";
        private const string COLUMN_RULERDIFFERENCE = "colDifference";
        private const string COLUMN_UNIT = "colUnit";
        private const string COLUMN_CHANNEL = "colNo";
        /// <summary>
        /// Shown where a line value, ruler value, difference or unit is missing, so an empty cell
        /// is told apart from a cleared row.
        /// </summary>
        private const string BLANK_VALUE = "-";
        private const string COLUMN_OFFSET = "colOffset";
        private const string COLUMN_POSITION = "colPosition";
        private const string COLUMN_DIVISION = "colDivision";

        /// <summary>
        /// Read from IDeviceOperations.MaximumChannels in InitializeControl and
        /// InitializeEmptyGrid. It stays 0 before those run, so every loop bounded by it does
        /// nothing until then.
        /// </summary>
        private int MAX_CHANNELS;
        /// <summary>
        /// One dialog serves all color picks from the color column; the double-click handler
        /// recreates it only if it is null.
        /// </summary>
        private ColorDialog colorDialog = new ColorDialog();
        /// <summary>
        /// Maps each channel number to its default curve color; it is filled by
        /// InitializeDefaultColors and read when a new channel is created.
        /// </summary>
        private Dictionary<int, Color> defaultColor;
        /// <summary>
        /// Session used to look up the engineer, device, exception and other system services; only
        /// SetSession assigns it, and it skips null.
        /// </summary>
        private ISession currentSession;
        /// <summary>
        /// Data set whose channels fill the grid; its runtime type (online, offline or merge)
        /// selects which branches of the handlers run.
        /// </summary>
        private Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IDataSet dataSet;
        /// <summary>
        /// Holds the last value that ShowDeviceColumn kept after the lock rule was applied.
        /// </summary>
        private bool showDeviceColumn;
        /// <summary>
        /// When true, ShowDeviceColumn forces the device column hidden whatever value is assigned.
        /// </summary>
        private bool lockDeviceColumnOnSingleDeviceDatalogger;
        /// <summary>
        /// Cached insert dialog that is reused between choose-channel calls unless the device
        /// column is shown, in which case a new one is built each time.
        /// </summary>
        private InsertChannelDialog insertChannelDialog;
        private bool isInPausedState;
        /// <summary>
        /// Shared by UpdateGuiChannel and ChangeBackColor. Monitor locks are reentrant, so
        /// ChangeBackColor called from inside UpdateGuiChannel on the same thread does not block.
        /// </summary>
        private object updateLock = new object();
        /// <summary>
        /// Set while the insert channel dialog is open, so a second click or double click returns
        /// at once instead of opening another dialog.
        /// </summary>
        private bool isChannelDialogInitializing;
        /// <summary>
        /// Guards UpdateRulerValues against a nested call while it is still filling ruler cells.
        /// </summary>
        private bool isChannelRulerInitializing;
        /// <summary>
        /// True while the control itself writes row cells; channelGrid_CellValueChanged returns at
        /// once when it is set, so only user edits reach the channels.
        /// </summary>
        private bool isChannelRowUpdating;

        #endregion

        #region constructor(s)

        /// <summary>
        /// Initializes a new instance of the <see cref="WinChannelControl" /> class.
        /// </summary>
        public WinChannelControl()
        {
            // Builds the columns and grid that the rest of the class reads by name; it must run
            // before any other member touches channelGrid.
            InitializeComponent();
            // Overrides the false assigned to this property in InitializeComponent.
            channelGrid.NavigateNonReadOnlyCell = true;
            // Hooked here rather than in RegisterEvents, so the division combo and text editors
            // get their handlers even before InitializeControl; Dispose removes it.
            channelGrid.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(channelGrid_EditingControlShowing);
        }

        #endregion

        #region event handler(s)

        /// <summary>
        /// channelGrid EditingControlShowing
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The DataGridViewEditingControlShowingEventArgs.</param>
        private void channelGrid_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // The grid is the sender; its current cell tells which column's editor is being shown.
            var grid = (DataGridView)sender;
            if (grid.CurrentCell.OwningColumn == colDivision)
            {
                var comboBox = e.Control as ComboBox;
                if (comboBox != null)
                {
                    // DataGridView reuses one editing control for many cells, so each handler is
                    // removed before it is added to keep exactly one subscription per control.
                    comboBox.SelectedIndexChanged -= new EventHandler(this.OnRatioComboBoxSelectedIndexChanged);
                    comboBox.SelectedIndexChanged += new EventHandler(this.OnRatioComboBoxSelectedIndexChanged);
                }
            }
            else if (grid.CurrentCell.OwningColumn == colOffset ||
                grid.CurrentCell.OwningColumn == colPosition)
            {
                var textBox = e.Control as TextBox;
                if (textBox != null)
                {
                    // Filters the keys typed into an offset or position cell through
                    // OnPositionTextBoxKeyPress.
                    textBox.KeyPress -= new KeyPressEventHandler(OnPositionTextBoxKeyPress);
                    textBox.KeyPress += new KeyPressEventHandler(OnPositionTextBoxKeyPress);
                    // On focus loss the typed offset or position is written to the cell and
                    // committed. For example, "12.6" stays 12.6. Text that does not parse is
                    // committed unchanged.
                    textBox.LostFocus -= new EventHandler(OnPositionTextBoxLostFocus);
                    textBox.LostFocus += new EventHandler(OnPositionTextBoxLostFocus);
                }
            }
        }

        /// <summary>
        /// Called when [position text box key press].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The KeyPressEventArgs.</param>
        private void OnPositionTextBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            // Allowed characters are the digits, the minus sign, backspace (char 8) and the
            // decimal separator of the thread's current culture, for example "." under an
            // invariant-style culture or "," under a German one.
            var validKeys = "1234567890-" + (char)8 + System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            // The key is looked up as a one-character string inside the allowed set.
            if (!validKeys.Contains(e.KeyChar.ToString()))
            {
                // Marking the key handled discards it, so letters or spaces never reach the text
                // box.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Called when [position text box lost focus].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The EventArgs.</param>
        private void OnPositionTextBoxLostFocus(object sender, EventArgs e)
        {
            // The sender is the text box editing control hooked in
            // channelGrid_EditingControlShowing.
            var textBox = (TextBox)sender;
            double position;
            // Parses with the current culture, which matches the decimal separator the key filter
            // admits.
            if (double.TryParse(textBox.Text, out position))
            {
                this.channelGrid.CurrentCell.Value = position;
            }
            // The commit makes the edit take effect at once; CellValueChanged then applies it to
            // the channel.
            this.channelGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        /// <summary>
        /// Called when [ratio combo box selected index changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The EventArgs.</param>
        private void OnRatioComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            // The grid uses full row selection, so the first selected row is the row whose
            // division combo is being edited.
            if (this.channelGrid.SelectedRows.Count > 0)
            {
                DataGridViewRow row = this.channelGrid.SelectedRows[0];
                if (row.Cells[COLUMN_DIVISION] != null)
                {
                    // The channel number cell holds the int written by InitRow or
                    // UpdateGuiChannel, so it converts back to the number used as the channel key.
                    int channelNumber = Convert.ToInt32(row.Cells[COLUMN_CHANNEL].Value, CultureInfo.InvariantCulture);
                    IChannel channel = this.dataSet.Channels.GetChannel(channelNumber);
                    var combo = (DataGridViewComboBoxEditingControl)sender;
                    // These hooks are added on every index change; combo_DropDown removes one pair
                    // of them each time it runs.
                    combo.DropDown += new EventHandler(this.combo_DropDown);
                    combo.GotFocus += new EventHandler(this.combo_DropDown);
                    if (channel != null)
                    {
                        // The combo's index is passed on as the index into the channel's possible
                        // division values, listed in the same order UpdateGuiChannel added them.
                        int ratioIndex = combo.SelectedIndex;
                        // The channel turns the index into its internal division value, which the
                        // event then reports.
                        channel.SetDivYSliderInternValue(ratioIndex);
                        if (this.ChannelPropertyChanged != null)
                        {
                            // Listeners receive the division value after SetDivYSliderInternValue
                            // has updated it, not the combo index.
                            this.ChannelPropertyChanged.Invoke(this, new ChannelPropertyChangedEventArgs(ChannelProperty.Division, (short)channelNumber, channel.DivYInternValue));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Combos dropdown.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The EventArgs.</param>
        private void combo_DropDown(object sender, EventArgs e)
        {
            // Runs on the first drop-down or focus of the combo after a selection change and
            // returns its back color to white.
            DataGridViewComboBoxEditingControl combo = (DataGridViewComboBoxEditingControl)sender;
            combo.BackColor = Color.White;
            // Removes the DropDown and GotFocus hooks that OnRatioComboBoxSelectedIndexChanged
            // added.
            combo.DropDown -= new EventHandler(this.combo_DropDown);
            combo.GotFocus -= new EventHandler(this.combo_DropDown);
        }

        /// <summary>
        /// Raises the channel property changed event.
        /// </summary>
        public event EventHandler<ChannelPropertyChangedEventArgs> ChannelPropertyChanged;

        /// <summary>
        /// Occurs on Insert Merge Channel Clicked event.
        /// </summary>
        public event EventHandler<MergeChannelClickedEventArgs> InsertMergeChannelClicked;

        #endregion event handler(s)

        #region Unmanaged property(s)

        /// <summary>
        /// Gets or sets a value indicating whether [lock device column on single device datalogger].
        /// </summary>
        public bool LockDeviceColumnOnSingleDeviceDatalogger
        {
            get { return this.lockDeviceColumnOnSingleDeviceDatalogger; }
            set { this.lockDeviceColumnOnSingleDeviceDatalogger = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show device column].
        /// </summary>
        public bool ShowDeviceColumn
        {
            get
            {
                return this.showDeviceColumn;
            }

            set
            {
                // The lock flag wins: with LockDeviceColumnOnSingleDeviceDatalogger true, any
                // assigned value ends up false. Set the lock before this property for it to take
                // effect.
                if (!this.lockDeviceColumnOnSingleDeviceDatalogger)
                {
                    this.showDeviceColumn = value;
                }
                else
                {
                    this.showDeviceColumn = false;
                }

                // The column follows the stored value, so, for example, the lock set and true
                // assigned still leaves the device column hidden.
                this.colDeviceName.Visible = this.showDeviceColumn;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is in paused state.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is in paused state; otherwise, <c>false</c>.
        /// </value>
        public bool IsInPausedState
        {
            // Read by UpdateRulerValues: while true, an online data set that is still measuring
            // has its ruler cells filled.
            get { return this.isInPausedState; }
            set { this.isInPausedState = value; }
        }

        /// <summary>
        /// Gets or sets the col division.
        /// </summary>
        /// <value>The col division.</value>
        public DataGridViewComboBoxColumn ColDivision
        {
            // Exposes the designer's division column. The setter only replaces the field, so the
            // handlers' comparisons against colDivision then refer to the new object while the
            // grid keeps the old column.
            get { return this.colDivision; }
            set { this.colDivision = value; }
        }

        /// <summary>
        /// Gets or sets the col offset.
        /// </summary>
        /// <value>The col offset.</value>
        public DataGridViewTextBoxColumn ColOffset
        {
            get { return this.colOffset; }
            set { this.colOffset = value; }
        }

        /// <summary>
        /// Gets or sets the col position.
        /// </summary>
        /// <value>The col position.</value>
        public DataGridViewTextBoxColumn ColPosition
        {
            get { return this.colPosition; }
            set { this.colPosition = value; }
        }

        #endregion

        #region private method(s)

        /// <summary>
        /// Initializes the row.
        /// </summary>
        /// <param name="channelIndex">Index of the channel.</param>
        private void InitRow(int channelIndex)
        {
            try
            {
                // Set so that the cell writes below do not trigger channelGrid_CellValueChanged.
                isChannelRowUpdating = true;
                DataGridViewRow row = null;
                // Looks for an existing row whose channel cell equals this number; -1 means none.
                var rowIndex = getRowIndex(channelIndex);

                // An existing row is reset in place; otherwise a new row is appended. After
                // InitGrid clears the rows, channels 1..MAX_CHANNELS are appended in order, so row
                // index is channel minus one.
                if (rowIndex >= 0 && this.channelGrid.Rows.Count >= rowIndex + 1)
                {
                    row = this.channelGrid.Rows[rowIndex];
                }
                else
                {
                    // The new row's channel cell is written below, after which getRowIndex can
                    // find it.
                    this.channelGrid.Rows.Add(new DataGridViewRow());
                    row = this.channelGrid.Rows[this.channelGrid.Rows.Count - 1];
                }

                if (row != null)
                {
                    // The color swatch uses the channel's default color, not the curve color of
                    // any channel still in the data set.
                    row.Cells[COLUMN_COLOR].Value = this.GetChannelColorBitmap(channelIndex);
                    row.Cells[COLUMN_COLOR].Tag = Strings.ChColumn;
                    // Only the delete cell's read-only state is reset here; its image is set
                    // through EnableDeleteButton.
                    row.Cells[COLUMN_DELETECHANNEL].ReadOnly = true;

                    row.Cells[COLUMN_CHANNEL].Value = channelIndex;
                    // An empty row shows an unchecked visibility box.
                    row.Cells[COLUMN_ENABLED].Value = false;
                    row.Cells[COLUMN_CODE].Value = string.Empty;
                    row.Cells[COLUMN_DEVICE].Value = string.Empty;
                    row.Cells[COLUMN_VARIABLE].Value = string.Empty;
                    row.Cells[COLUMN_DISPLAYCODE].Value = string.Empty;
                    row.Cells[COLUMN_VALUE].Value = string.Empty;
                    row.Cells[COLUMN_RULERVALUE].Value = string.Empty;
                    row.Cells[COLUMN_RULERDIFFERENCE].Value = string.Empty;
                    // Unit, offset and position are cleared to null here, while the text columns
                    // get empty strings.
                    row.Cells[COLUMN_UNIT].Value = null;
                    
                    // The combo's items are cleared only if it has any, and its value is cleared
                    // first so the cell does not keep a value that is no longer in its list.
                    var comboCell = row.Cells[COLUMN_DIVISION] as DataGridViewComboBoxCell;
                    if (comboCell != null)
                    {
                        if (comboCell.Items.Count > 0)
                        {
                            comboCell.Value = null;
                            comboCell.Items.Clear();
                        }
                    }

                    // Offset and position become read-only on empty rows; UpdateGuiChannel makes
                    // them editable again when a channel is shown.
                    row.Cells[COLUMN_POSITION].Value = null;
                    row.Cells[COLUMN_POSITION].ReadOnly = true;
                    row.Cells[COLUMN_VARIABLE].ToolTipText = string.Empty;
                    row.Cells[COLUMN_OFFSET].Value = null;
                    row.Cells[COLUMN_OFFSET].ReadOnly = true;
                    row.ErrorText = string.Empty;

                    // Removes any red error styling that ChangeBackColor may have left on the row.
                    row.DefaultCellStyle.BackColor = Color.White;
                    row.DefaultCellStyle.ForeColor = Color.Black;
                }
            }
            finally
            {
                // Cleared in finally so an exception during the reset does not leave later user
                // edits ignored.
                isChannelRowUpdating = false;
            }
        }

        /// <summary>
        /// Initializes the grid.
        /// </summary>
        private void InitGrid()
        {
            if (channelGrid != null)
            {
                // The code column header is set from the localized "Address" string each time the
                // grid is rebuilt.
                colCodeIndex.HeaderText = Strings.Address;

                // Clear all items in grid
                this.channelGrid.Rows.Clear();

                // Reapplies the device column state that ShowDeviceColumn stored.
                this.colDeviceName.Visible = this.showDeviceColumn;

                // Initializing of all rows
                for (var channelCounter = 1; channelCounter <= MAX_CHANNELS; channelCounter++)
                {
                    // Appends one fresh row per channel number; rows are filled from the data set
                    // later by UpdateGuiChannel or UpdateGuiChannels.
                    this.InitRow(channelCounter);
                }

                // Grid mouse, value change, dirty state and sort handlers are attached here, so
                // none of them run before the first InitializeControl with a data set.
                RegisterEvents();
            }
        }

        /// <summary>
        /// Registers events.
        /// </summary>
        private void RegisterEvents()
        {
            // Single clicks handle the edit and delete image columns.
            this.channelGrid.MouseClick += new MouseEventHandler(this.OnChannelCellMouseClick);
            this.channelGrid.MouseDoubleClick += new MouseEventHandler(this.OnChannelGridCellDoubleClick);
            this.channelGrid.CellValueChanged += new DataGridViewCellEventHandler(this.channelGrid_CellValueChanged);
            this.channelGrid.CurrentCellDirtyStateChanged += new EventHandler(this.channelGrid_CurrentCellDirtyStateChanged);
            // Only offset and position get numeric sorting; other columns keep the grid's default
            // comparison.
            this.channelGrid.SortCompare += new DataGridViewSortCompareEventHandler(channelGrid_SortCompare);
        }

        /// <summary>
        /// Unregisters events.
        /// </summary>
        private void UnRegisterEvents()
        {
            this.channelGrid.MouseClick -= new MouseEventHandler(this.OnChannelCellMouseClick);
            this.channelGrid.MouseDoubleClick -= new MouseEventHandler(this.OnChannelGridCellDoubleClick);
            this.channelGrid.CellValueChanged -= new DataGridViewCellEventHandler(this.channelGrid_CellValueChanged);
            this.channelGrid.CurrentCellDirtyStateChanged -= new EventHandler(this.channelGrid_CurrentCellDirtyStateChanged);
        }

        /// <summary>
        /// Gets the channel color bitmap.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <returns>return channel color bitmap</returns>
        private static Bitmap GetChannelColorBitmap(Color color)
        {
            // Draws a solid 16 by 16 swatch of the given color for the color column.
            var bitmap = new Bitmap(16, 16);
            Graphics.FromImage(bitmap).FillRectangle(new SolidBrush(color), 0, 0, bitmap.Width, bitmap.Height);
            return bitmap;
        }

        /// <summary>
        /// Gets the channel color bitmap.
        /// </summary>
        /// <param name="channelIndex">Index of the channel.</param>
        /// <returns>Color bitmap</returns>
        private Bitmap GetChannelColorBitmap(int channelIndex)
        {
            // Black is kept only if the channel number has no default color entry.
            Color color = Color.Black;
            for (var counter = 1; counter <= MAX_CHANNELS; counter++)
            {
                // The lookup uses channelIndex on every pass, so the result is the default color
                // of that channel.
                if (defaultColor.ContainsKey(channelIndex))
                {
                    color = defaultColor[channelIndex];
                    break;
                }
            }

            var bitmap = new Bitmap(16, 16);
            Graphics.FromImage(bitmap).FillRectangle(new SolidBrush(color), 0, 0, bitmap.Width, bitmap.Height);
            return bitmap;
        }

        /// <summary>
        /// Initializes the default colors.
        /// </summary>
        private void InitializeDefaultColors()
        {
            // Rebuilt on each call, so its size follows the current MAX_CHANNELS.
            defaultColor = new Dictionary<int, Color>();
            defaultColor.Add(1, Color.FromArgb(0, 128, 255));
            defaultColor.Add(2, Color.FromArgb(255, 0, 0));
            defaultColor.Add(3, Color.FromArgb(0, 128, 0));
            defaultColor.Add(4, Color.FromArgb(255, 128, 0));

            // Channels 1 to 4 always get the fixed colors above; only the channels after 4 get
            // computed colors.
            if (defaultColor.Count < MAX_CHANNELS)
            {
                // The multiplier starts at -100 and grows by 800 for each channel, so channel 5
                // gets 5 × -100 = -500, channel 6 gets 6 × 700 = 4200 and channel 7 gets 7 × 1500
                // = 10500.
                int HUEstep = -100;
                for (var counter = defaultColor.Count + 1; counter <= MAX_CHANNELS; counter++)
                {
                    // FromWin32 reads the int with red in the low byte, then green, then blue, so
                    // 4200 (0x1068) gives red 104, green 16 and blue 0.
                    Color tempColor = ColorTranslator.FromWin32(counter * HUEstep);
                    defaultColor.Add(counter, tempColor);
                    HUEstep += 800;
                }
            }
        }

        /// <summary>
        /// Enables the delete button.
        /// </summary>
        /// <param name="channelIndex">Index of the channel.</param>
        /// <param name="enable">if set to <c>true</c> [enable].</param>
        private void EnableDeleteButton(int channelIndex, bool enable)
        {
            // Does nothing when no row carries this channel number.
            int rowIndex = getRowIndex(channelIndex);
            if (rowIndex >= 0)
            {
                if (enable)
                {
                    // The active delete image marks a row that has a channel; the disabled image
                    // marks an empty row.
                    this.channelGrid.Rows[rowIndex].Cells[COLUMN_DELETECHANNEL].Value = Resources.ChannelGrid_Delete;
                }
                else
                {
                    this.channelGrid.Rows[rowIndex].Cells[COLUMN_DELETECHANNEL].Value = Resources.ChannelGrid_DeleteDisable;
                }
            }
        }
        #endregion

        #region public method(s)

        /// <summary>
        /// Sets the session.
        /// </summary>
        /// <param name="session">The session.</param>
        public void SetSession(ISession session)
        {
            // A null session is ignored and the previous session, if any, is kept.
            if (session != null)
            {
                this.currentSession = session;
            }
        }

        /// <summary>
        /// Initializes the control.
        /// </summary>
        /// <param name="dataSet">The data set.</param>
        public void InitializeControl(Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IDataSet dataSet, bool isDeviceSpecific)
        {
            // show device column when channels are merging
            this.ShowDeviceColumn = !isDeviceSpecific;

            // Requires SetSession to have been called; the row count and color table both derive
            // from this maximum.
            this.MAX_CHANNELS = this.currentSession.GetSystemService<IDeviceOperations>().MaximumChannels;

            // init default channel colors
            InitializeDefaultColors();

            // The channel name column header is set from the localized "Name" string.
            this.channelGrid.Columns[COLUMN_VARIABLE].HeaderText = Strings.Name;

            // fill entire screen
            this.channelGrid.Dock = DockStyle.Fill;

            // With a null data set the grid is not rebuilt and no grid events are registered; the
            // previous data set, if any, is kept.
            if (dataSet != null)
            {
                this.dataSet = dataSet;
                InitGrid();
            }
        }

        /// <summary>
        /// Initializes the empty grid.
        /// </summary>
        public void InitializeEmptyGrid()
        {
            if (channelGrid != null)
            {
                // Like InitializeControl, this needs the session from SetSession.
                this.MAX_CHANNELS = this.currentSession.GetSystemService<IDeviceOperations>().MaximumChannels;

                // init default channel colors
                InitializeDefaultColors();

                // Rows are not cleared first, so InitRow resets the rows that already carry these
                // channel numbers and appends the missing ones.
                for (var channelCounter = 1; channelCounter <= MAX_CHANNELS; channelCounter++)
                {
                    this.InitRow(channelCounter);
                }
                // The empty grid is shown disabled and greyed; UpdateGuiChannel enables the
                // control again when it finds channels.
                this.Enable(false);
            }
        }

        /// <summary>
        /// Enables the specified to enable.
        /// </summary>
        /// <param name="toEnable">if set to <c>true</c> [to enable].</param>
        public void Enable(bool toEnable)
        {
            // Disabling the user control also blocks input to the grid it contains.
            this.Enabled = toEnable;

            Color enableColor = Color.White;
            // A disabled grid gets the system control color and loses its selection, so no row
            // looks selected while it cannot be used.
            if (!toEnable)
            {
                enableColor = SystemColors.Control;
                if (this.channelGrid.SelectedRows.Count > 0)
                {
                    this.channelGrid.SelectedRows.Clear();
                }
            }
            
            this.channelGrid.BackColor = enableColor;
            this.channelGrid.ForeColor = Color.Black;
        }

        /// <summary>
        /// Updates the GUI channels.
        /// </summary>
        public void UpdateGuiChannels()
        {
            // Refreshes channels 1..MAX_CHANNELS one by one; empty channel numbers get their rows
            // reset.
            for (int channelIndex = 1; channelIndex <= MAX_CHANNELS; channelIndex++)
            {
                this.UpdateGuiChannel(channelIndex);
            }
        }

        /// <summary>
        /// Returns the row index.
        /// </summary>
        /// <param name="channelNumber">channel number</param>
        /// <returns>row index</returns>
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "matchedRowIndex", Justification = "Reviewed")]
        private int getRowIndex(int channelNumber)
        {
            // -1 is returned when no row matches, and every caller checks for a value of at least
            // 0 before indexing Rows.
            int matchedRowIndex = -1;

            foreach (DataGridViewRow gridRow in this.channelGrid.Rows)
            {
                // Linear scan over all rows; the channel cell of each row holds the number written
                // by InitRow, so the first match is the row of that channel.
                if (channelNumber == Convert.ToInt32(gridRow.Cells[COLUMN_CHANNEL].Value))
                {
                    matchedRowIndex = gridRow.Index;
                    break;
                }
            }

            return matchedRowIndex;
        }

        /// <summary>
        /// Updates the GUI channel.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "rowIndex", Justification = "Reviewed")]
        public void UpdateGuiChannel(int channelNumber)
        {
            try
            {
                // Set for the whole refresh so the many cell writes below do not come back as
                // edits.
                isChannelRowUpdating = true;
                // With no channel collection the control is disabled and every row keeps what it
                // showed before.
                if (this.dataSet.Channels == null)
                {
                    this.Enable(false);
                    return;
                }

                // Held for the whole row update so a concurrent ChangeBackColor does not restyle
                // the row halfway.
                lock (this.updateLock)
                {
                    this.Enable(true);
                    var engineerService = this.currentSession.GetSystemService<IEngineerService>();

                    // Get actual channel
                    IChannel actualChannel = this.dataSet.Channels.GetChannel(channelNumber);

                    // A channel number not in the data set gets its row reset and its delete image
                    // disabled.
                    if (actualChannel == null)
                    {
                        // init row
                        this.InitRow(channelNumber);
                        this.EnableDeleteButton(channelNumber, false);
                        return;
                    }

                    // Stays true unless the engineer service hides the parameter. Offline and
                    // merge data sets ask only when the parameter exists in the current context,
                    // so a parameter unknown there is always shown.
                    var visible = true;
                    if ((this.dataSet is OnlineDataSet))
                    {
                        visible = engineerService.ShowInvisibleParameter(actualChannel);
                    }
                    else if ((this.dataSet is OfflineDataSet) || (this.dataSet is MergeDataSet))
                    {
                        if (engineerService.IsParameterExistsIncurrentContext(actualChannel.Variable))
                        {
                            visible = engineerService.ShowInvisibleParameter(actualChannel);
                        }
                    }

                    // Numbers outside 1..MAX_CHANNELS and hidden parameters both get an empty row,
                    // and listeners are told the curve is not visible.
                    if (channelNumber < 1 || channelNumber > MAX_CHANNELS || !visible)
                    {
                        // init row
                        this.InitRow(channelNumber);
                        this.EnableDeleteButton(channelNumber, false);

                        if (ChannelPropertyChanged != null)
                        {
                            ChannelPropertyChanged.Invoke(this, new ChannelPropertyChangedEventArgs(ChannelProperty.Visibility, (short)channelNumber, false));
                        }
                    }
                    else
                    {
                        // The row is written only if it exists; a channel whose row is missing is
                        // skipped silently.
                        int rowIndex = this.getRowIndex(channelNumber);
                        if (rowIndex >= 0)
                        {
                            this.channelGrid.Rows[rowIndex].Cells[COLUMN_COLOR].Value = GetChannelColorBitmap(actualChannel.CurveColor);
                            this.channelGrid.Rows[rowIndex].Cells[COLUMN_CHANNEL].Value = channelNumber;
                            // The box is checked only when the channel is visible and its
                            // parameter may be shown.
                            this.channelGrid.Rows[rowIndex].Cells[COLUMN_ENABLED].Value = actualChannel.Visible && visible;
                            (this.channelGrid.Rows[rowIndex].Cells[COLUMN_ENABLED] as DataGridViewCheckBoxCell).EditingCellFormattedValue = actualChannel.Visible && visible;
                            (this.channelGrid.Rows[rowIndex].Cells[COLUMN_ENABLED] as DataGridViewCheckBoxCell).EditingCellValueChanged = true; ////Visible & visible For Updating Cell Value During Channel Switching

                            // Bit variables show their bit number after the address, so address
                            // "100" with bit 3 gives "100-3"; other variables show the address
                            // alone.
                            this.channelGrid.Rows[rowIndex].Cells[COLUMN_CODE].Value = actualChannel.Variable.VariableAddress
                                + (actualChannel.Variable.IsBitMeaning ? "-" + actualChannel.Variable.BitNumber : string.Empty);

                            this.channelGrid.Rows[rowIndex].Cells[COLUMN_DEVICE].Value = actualChannel.Variable.DeviceName;
                            this.channelGrid.Rows[rowIndex].Cells[COLUMN_DISPLAYCODE].Value = actualChannel.Variable.DisplayCode;

                            // The offset shown is the channel's user offset, rounded to its user
                            // decimal positions.
                            this.channelGrid.Rows[rowIndex].Cells[COLUMN_OFFSET].ReadOnly = false;
                            this.channelGrid.Rows[rowIndex].Cells[COLUMN_OFFSET].Value = Utility.GetRoundedValue(actualChannel.OffsetYUserValue, actualChannel.UserDecimalPosition);

                            this.channelGrid.Rows[rowIndex].Cells[COLUMN_POSITION].ReadOnly = false;
                            // Positions are rounded to one decimal with midpoints away from zero,
                            // so 3.25 shows as 3.3 and -3.25 as -3.3.
                            this.channelGrid.Rows[rowIndex].Cells[COLUMN_POSITION].Value = Math.Round(actualChannel.YScalePosition, 1, MidpointRounding.AwayFromZero);
                            this.EnableDeleteButton(channelNumber, true);

                            // Applies the error colors now that the row is filled; it takes
                            // updateLock again, which the same thread already holds.
                            this.ChangeBackColor(channelNumber);
                            
                            this.channelGrid.Rows[rowIndex].Cells[COLUMN_DIVISION].ReadOnly = false;

                            // Converts the internal division value from the data type range to the
                            // user range, rounds it to the user decimal positions and formats it
                            // with Utility.GetEng, giving the text to look for in the combo.
                            string ratioYSelected = Utility.GetEng(Utility.GetRoundedValue(Utility.TransformInternInUser(actualChannel.Variable.DataTypeMinValue, actualChannel.Variable.DataTypeMaxValue, actualChannel.Variable.UserMinValue, actualChannel.Variable.UserMaxValue, Convert.ToDouble(actualChannel.DivYInternValue)), actualChannel.UserDecimalPosition));

                            // The combo list is rebuilt from the channel's possible division
                            // values on every refresh.
                            var comboCell = (DataGridViewComboBoxCell)this.channelGrid.Rows[rowIndex].Cells[COLUMN_DIVISION];
                            if (comboCell != null)
                            {
                                if (comboCell.Items.Count > 0)
                                {
                                    comboCell.Value = null;
                                    comboCell.Items.Clear();
                                }

                                // Keeps the formatted values in list order so the first one can
                                // serve as a fallback.
                                var possibleRatioValues = new List<string>();
                                foreach (double possibleDivYSliderValue in actualChannel.PossibleDivYSliderValues)
                                {
                                    if (!comboCell.Items.Contains(possibleDivYSliderValue))
                                    {
                                        // Items are stored as formatted strings, so the selected
                                        // value must be a string from the same formatter.
                                        comboCell.Items.Add(Utility.GetEng(possibleDivYSliderValue));
                                        possibleRatioValues.Add(Utility.GetEng(possibleDivYSliderValue));
                                    }
                                }

                                // The current division is selected when its formatted text is in
                                // the list.
                                if (!comboCell.Items.Contains(ratioYSelected))
                                {
                                    if (comboCell.EditedFormattedValue != null)
                                    {
                                        // Otherwise the first possible value is shown, but only
                                        // while the cell has an edited value.
                                        this.channelGrid.Rows[rowIndex].Cells[COLUMN_DIVISION].Value = possibleRatioValues[0];
                                    }
                                }
                                else
                                {
                                    this.channelGrid.Rows[rowIndex].Cells[COLUMN_DIVISION].Value = ratioYSelected;
                                }
                            }

                            // Merge channels are prefixed with their source data set index, so
                            // index 2 and name "Speed" give "2: Speed".
                            var mergeChannel = actualChannel as MergeChannel;
                            if (mergeChannel != null)
                            {
                                this.channelGrid.Rows[rowIndex].Cells[COLUMN_VARIABLE].Value = mergeChannel.MergeSourceDataSetIndex.ToString(CultureSettings.RegionalSettings) + ": " + actualChannel.Variable.DisplayName;
                            }
                            else
                            {
                                this.channelGrid.Rows[rowIndex].Cells[COLUMN_VARIABLE].Value = actualChannel.Variable.DisplayName;
                            }

                            // The unit stays "-" when it is null, empty or equal to the default
                            // unit string after trimming, compared ignoring case.
                            string unit = BLANK_VALUE;
                            if (!string.IsNullOrEmpty(actualChannel.Variable.UserUnit) && !actualChannel.Variable.UserUnit.Trim().Equals(Strings.DefaultUnit, StringComparison.OrdinalIgnoreCase))
                            {
                                unit = actualChannel.Variable.UserUnit;
                            }

                            this.channelGrid.Rows[rowIndex].Cells[COLUMN_UNIT].Value = unit;
                            // Every successful refresh reports the curve color, even when it did
                            // not change.
                            if (this.ChannelPropertyChanged != null)
                            {
                                this.ChannelPropertyChanged.Invoke(this, new ChannelPropertyChangedEventArgs(ChannelProperty.Color, (short)channelNumber, actualChannel.CurveColor));
                            }
                        }
                    }
                }
            }
            finally
            {
                // Cleared in finally so a failed refresh does not leave later user edits ignored.
                isChannelRowUpdating = false;
            }
        }

        /// <summary>
        /// Updates the ruler values.
        /// </summary>
        public void UpdateRulerValues()
        {
            // A call made while one is still running returns without doing anything.
            if (!isChannelRulerInitializing)
            {
                try
                {
                    isChannelRulerInitializing = true;
                    IChannel channel = null;
                    // Nothing changes unless both the line and the ruler channel lists have
                    // entries; otherwise the cells keep their last values.
                    if (this.dataSet.RulerLineLatchChannelEnumerable != null && this.dataSet.RulerLineLatchChannelEnumerable.Any()
                        && this.dataSet.RulerLatchChannelEnumerable != null && this.dataSet.RulerLatchChannelEnumerable.Any())
                    {
                        // All channel rows are blanked first, so channels no longer latched end up
                        // showing "-".
                        this.SetChannelRulerBlankValue();
                        // Splits channels into three groups. For example, line {1, 2} and ruler
                        // {2, 3} give both {2}, ruler only {3} and line only {1}.
                        IEnumerable<int> matchedChannels = this.dataSet.RulerLineLatchChannelEnumerable.Intersect(this.dataSet.RulerLatchChannelEnumerable);
                        IEnumerable<int> rulerChannels = this.dataSet.RulerLatchChannelEnumerable.Except(this.dataSet.RulerLineLatchChannelEnumerable);
                        IEnumerable<int> rulerLineChannels = this.dataSet.RulerLineLatchChannelEnumerable.Except(this.dataSet.RulerLatchChannelEnumerable);

                        foreach (int matchedChannel in matchedChannels)
                        {
                            channel = this.dataSet.Channels.GetChannel(matchedChannel);
                            if (channel != null && channel.Visible)
                            {
                                // Values are written only for an online data set that is paused or
                                // not measuring; for offline and merge data sets the cells stay
                                // blank.
                                if (this.dataSet is OnlineDataSet)
                                {
                                    // Channels that are hidden or missing from the data set are
                                    // skipped and keep the blank values.
                                    if (this.IsInPausedState || !((OnlineDataSet)this.dataSet).IsMeasuring)
                                    {
                                        // Channels in both lists get the line value, the ruler
                                        // value and their difference.
                                        this.SetRulerLineGridValue(channel, matchedChannel);
                                        this.SetRulerGridValue(channel, matchedChannel);
                                        this.SetRulerDifferenceGridValue(channel, matchedChannel);
                                    }
                                }
                            }
                        }

                        foreach (int channelIndex in rulerChannels)
                        {
                            channel = this.dataSet.Channels.GetChannel(channelIndex);
                            if (channel != null && channel.Visible)
                            {
                                if (this.dataSet is OnlineDataSet)
                                {
                                    if (this.IsInPausedState || !((OnlineDataSet)this.dataSet).IsMeasuring)
                                    {
                                        // Ruler-only channels get just the ruler value; their line
                                        // and difference cells stay "-".
                                        this.SetRulerGridValue(channel, channelIndex);
                                    }
                                }
                            }
                        }

                        foreach (int channelIndex in rulerLineChannels)
                        {
                            channel = this.dataSet.Channels.GetChannel(channelIndex);
                            if (channel != null && channel.Visible)
                            {
                                if (this.dataSet is OnlineDataSet)
                                {
                                    if (this.IsInPausedState || !((OnlineDataSet)this.dataSet).IsMeasuring)
                                    {
                                        // Line-only channels get just the line value.
                                        this.SetRulerLineGridValue(channel, channelIndex);
                                    }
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
        /// Sets the Ruler Grid value.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="channelIndex">Index of the channel.</param>
        public void SetRulerGridValue(IChannel channel, int channelIndex)
        {
            // Channels without a grid row are skipped.
            var rowIndex = this.getRowIndex(channelIndex);
            if (rowIndex >= 0)
            {
                // A null ruler value is shown as "-"; otherwise it is formatted with the regional
                // culture settings.
                if (channel.RulerValue != null)
                {
                    this.channelGrid.Rows[rowIndex].Cells[COLUMN_RULERVALUE].Value = channel.RulerValue.Value.ToString(CultureSettings.RegionalSettings);
                }
                else
                {
                    this.channelGrid.Rows[rowIndex].Cells[COLUMN_RULERVALUE].Value = BLANK_VALUE;
                }
            }
        }

        /// <summary>
        /// Sets the ruler line grid value.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="channelIndex">Index of the channel.</param>
        public void SetRulerLineGridValue(IChannel channel, int channelIndex)
        {
            var rowIndex = this.getRowIndex(channelIndex);
            if (rowIndex >= 0)
            {
                if (channel.LineValue != null)
                {
                    // The line value is written into the value column, not the ruler column.
                    this.channelGrid.Rows[rowIndex].Cells[COLUMN_VALUE].Value = channel.LineValue.Value.ToString(CultureSettings.RegionalSettings);
                }
                else
                {
                    this.channelGrid.Rows[rowIndex].Cells[COLUMN_VALUE].Value = BLANK_VALUE;
                }
            }
        }

        /// <summary>
        /// Sets the ruler difference grid value. calculation = linevalue - rulervalue
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="channelIndex">Index of the channel.</param>
        public void SetRulerDifferenceGridValue(IChannel channel, int channelIndex)
        {
            var rowIndex = this.getRowIndex(channelIndex);
            if (rowIndex >= 0)
            {
                if (channel.LineValue != null && channel.RulerValue != null)
                {
                    this.channelGrid.Rows[rowIndex].Cells[COLUMN_RULERDIFFERENCE].Value = (Utility.GetRoundedValue(channel.LineValue.Value - channel.RulerValue.Value, channel.UserDecimalPosition)).ToString(CultureSettings.RegionalSettings);
                }
                else
                {
                    this.channelGrid.Rows[rowIndex].Cells[COLUMN_RULERDIFFERENCE].Value = BLANK_VALUE;
                }
            }
        }

        /// <summary>
        /// Sets the channel ruler blank value.
        /// </summary>
        public void SetChannelRulerBlankValue()
        {
            if (this.dataSet != null)
            {
                // Only channels present in the data set are blanked; rows of empty channel numbers
                // are left as they are.
                if (this.dataSet.Channels.Count > 0)
                {
                    // Iterates a copy of the channel collection.
                    foreach (var channelData in this.dataSet.Channels.ToList())
                    {
                        SetChannelRulerBlankValue((int)channelData.ChannelNumber);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the Blank Values for the channel specified.
        /// </summary>
        /// <param name="channelIndex">Index of the channel.</param>
        public void SetChannelRulerBlankValue(int channelIndex)
        {
            var rowIndex = this.getRowIndex(channelIndex);
            if (rowIndex >= 0)
            {
                // Makes sure the row index is still inside the grid before writing.
                if (channelGrid.RowCount > rowIndex)
                {
                    this.channelGrid.Rows[rowIndex].Cells[COLUMN_VALUE].Value = BLANK_VALUE;
                    this.channelGrid.Rows[rowIndex].Cells[COLUMN_RULERVALUE].Value = BLANK_VALUE;
                    this.channelGrid.Rows[rowIndex].Cells[COLUMN_RULERDIFFERENCE].Value = BLANK_VALUE;
                }
            }
        }

        /// <summary>
        /// Visibles the property changed.
        /// </summary>
        /// <param name="channel">The channel.</param>
        public void VisiblePropertyChanged(IChannel channel)
        {
            // Only raises the event and leaves the grid unchanged; the reported visibility is the
            // channel's own flag combined with the engineer service check.
            var visible = currentSession.GetSystemService<IEngineerService>().ShowInvisibleParameter(channel);
            if (ChannelPropertyChanged != null)
            {
                ChannelPropertyChanged.Invoke(this, new ChannelPropertyChangedEventArgs(ChannelProperty.Visibility, channel.ChannelNumber, channel.Visible && visible));
            }
        }

        /// <summary>
        /// Changes the channel row back color on error.
        /// </summary>
        /// <param name="channelNumber">Channel's number.</param>
        public void ChangeBackColor(int channelNumber)
        {
            // Shares updateLock with UpdateGuiChannel, so restyling never interleaves with a row
            // refresh on another thread.
            lock (this.updateLock)
            {
                var engineerService = currentSession.GetSystemService<IEngineerService>();

                var channel = this.dataSet.Channels.GetChannel(channelNumber);
                if (channel != null)
                {
                    if (this.channelGrid != null)
                    {
                        // The connection state of the channel's device decides whether its error
                        // is shown.
                        var state = engineerService.GetDeviceConnectionState(channel.Variable.DeviceReferenceId);

                        var rowIndex = getRowIndex(channelNumber);
                        if (rowIndex >= 0)
                        {
                            // A channel error is shown only while its device is not disconnected;
                            // a disconnected device's row goes back to normal colors.
                            if (channel.Error != DeviceStatus.Ok && state != DLConnectionState.Disconnected)
                            {
                                // Deleted, lost connection and read error each get their own
                                // message; any other non-Ok status keeps the old error text but
                                // still turns red.
                                if (channel.Error == DeviceStatus.Deleted)
                                {
                                    this.channelGrid.Rows[rowIndex].ErrorText = Strings.DeviceDeleted;
                                }
                                else if (channel.Error == DeviceStatus.DeviceConnectionLost)
                                {
                                    this.channelGrid.Rows[rowIndex].ErrorText = Strings.DeviceConnectionLost;
                                }
                                else if (channel.Error == DeviceStatus.ErrorInReading)
                                {
                                    this.channelGrid.Rows[rowIndex].ErrorText = Strings.ErrorInReading;
                                }

                                // Red background with white text marks the failing row.
                                this.channelGrid.Rows[rowIndex].DefaultCellStyle.BackColor = Color.Red;
                                this.channelGrid.Rows[rowIndex].DefaultCellStyle.ForeColor = Color.White;

                                // Cell tooltips are turned on or off for the whole grid, so the
                                // last row updated decides it for every row.
                                this.channelGrid.ShowCellToolTips = true;
                                // The error text is repeated as the tooltip of the name cell.
                                this.channelGrid.Rows[rowIndex].Cells[COLUMN_VARIABLE].ToolTipText = this.channelGrid.Rows[rowIndex].ErrorText;
                            }
                            else
                            {
                                this.channelGrid.Rows[rowIndex].ErrorText = string.Empty;
                                this.channelGrid.Rows[rowIndex].DefaultCellStyle.BackColor = Color.White;
                                this.channelGrid.Rows[rowIndex].DefaultCellStyle.ForeColor = Color.Black;

                                this.channelGrid.ShowCellToolTips = false;
                                this.channelGrid.Rows[rowIndex].Cells[COLUMN_VARIABLE].ToolTipText = string.Empty;
                            }
                        }

                        // Scans all channel numbers, not only this one, to decide whether any row
                        // error is shown.
                        bool error = false;
                        // Any channel with a non-Ok error turns row error icons on, even when its
                        // device is disconnected and its row is not red.
                        for (var i = 1; i <= currentSession.GetSystemService<IDeviceOperations>().MaximumChannels; i++)
                        {
                            var tempChannel = this.dataSet.Channels.GetChannel(i);
                            if (tempChannel != null && tempChannel.Error != DeviceStatus.Ok)
                            {
                                error = true;
                            }
                        }

                        if (error)
                        {
                            this.channelGrid.ShowRowErrors = true;
                        }
                        else
                        {
                            this.channelGrid.ShowRowErrors = false;
                        }
                    }
                }
            }
        }

        #endregion

        #region event handler(s)

        /// <summary>
        /// Channel grids the cell sort compare.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The DataGridViewSortCompareEventArgs.</param>
        private void channelGrid_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
        {
            /*
             * while sorting, the current edited cell value has to be commited, 
             * otherwise the sorting is triggered on old value instead of edited value
             */
            if (this.channelGrid.IsCurrentCellInEditMode)
            {
                // Commits the edit so the comparison sees the edited value.
                this.channelGrid.EndEdit();
            }

            // Only offset and position are compared as numbers; other columns fall back to the
            // grid's default comparison.
            if (e.Column == this.colOffset || e.Column == this.colPosition)
            {
                double sortColumn1;
                // Both cells must parse as doubles; otherwise the event is left unhandled and
                // default sorting is used, so "10" and "9" compare as text.
                if (double.TryParse(e.CellValue1?.ToString(), out sortColumn1))
                {
                    double sortColumn2;
                    if (double.TryParse(e.CellValue2?.ToString(), out sortColumn2))
                    {
                        // Numeric order puts 9 before 10, unlike the text order.
                        e.SortResult = sortColumn1.CompareTo(sortColumn2);
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// OnChannelGridCellDoubleClick
        /// </summary>
        /// <param name="sender">Sender sending this event.</param>
        /// <param name="e">Arguments passed to this event.</param>
        private void OnChannelGridCellDoubleClick(object sender, MouseEventArgs e)
        {
            //// If Head click then return
            int columnIndex = this.channelGrid.HitTest(e.X, e.Y).ColumnIndex;
            // HitTest returns -1 for the column or row when the click lands on a header or outside
            // the cells, so those clicks are ignored.
            int rowIndex = this.channelGrid.HitTest(e.X, e.Y).RowIndex;

            if (columnIndex >= 0 && rowIndex >= 0)
            {
                var selectedCell = this.channelGrid[columnIndex, rowIndex];
                if (selectedCell != null)
                {
                    // The channel number is read from the clicked row's channel cell.
                    Int16 actualChannelNumber = Convert.ToInt16(selectedCell.OwningRow.Cells[COLUMN_CHANNEL].Value, CultureSettings.RegionalSettings);

                    //// Set Color
                    if (selectedCell.OwningColumn == this.colColor)
                    {
                        var channel = this.dataSet.Channels.GetChannel(actualChannelNumber);
                        if (channel == null)
                        {
                            return;
                        }

                        // The dialog is created again only if the field is null.
                        if (colorDialog == null)
                        {
                            colorDialog = new ColorDialog();
                        }

                        colorDialog.Color = channel.CurveColor;

                        // On OK the channel takes the chosen color, the row is redrawn and
                        // listeners get the new color; a cancel changes nothing.
                        if (colorDialog.ShowDialog() == DialogResult.OK)
                        {
                            this.dataSet.Channels.GetChannel(actualChannelNumber).CurveColor = this.colorDialog.Color;
                            this.UpdateGuiChannel(actualChannelNumber);

                            if (this.ChannelPropertyChanged != null)
                            {
                                this.ChannelPropertyChanged.Invoke(this, new ChannelPropertyChangedEventArgs(ChannelProperty.Color, actualChannelNumber, channel.CurveColor));
                            }
                        }
                    }
                    else if (selectedCell.OwningColumn == this.colDeviceName ||
                        selectedCell.OwningColumn == this.colChannelName)
                    {
                        // Device and name cells pick a variable only for online data sets; merge
                        // data sets raise InsertMergeChannelClicked instead, and offline data sets
                        // ignore the double click.
                        if (this.dataSet is OnlineDataSet)
                        {
                            // While measuring, the user must confirm first; any answer other than
                            // OK stops here.
                            if (((OnlineDataSet)this.dataSet).IsMeasuring && MessageBox.Show(this.currentSession.GetSystemService<IEngineerService>().ParentForm, Strings.InsertNewChannelWhileRunning, Strings.InsertChannel, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) != DialogResult.OK)
                            {
                                return;
                            }

                            // A double click that arrives while the dialog is already open is
                            // ignored.
                            if (isChannelDialogInitializing)
                            {
                                return;
                            }

                            try
                            {
                                isChannelDialogInitializing = true;
                                // The dialog is kept and reused unless the device column is shown,
                                // in which case a new dialog is built for every pick.
                                if (this.insertChannelDialog == null || this.ShowDeviceColumn)
                                {
                                    this.insertChannelDialog = new InsertChannelDialog(this.currentSession, this.showDeviceColumn);
                                }

                                // A cancel, or OK with no variable chosen, leaves the channel
                                // unchanged.
                                if (this.insertChannelDialog.ShowDialog() == DialogResult.OK && this.insertChannelDialog.Variable != null)
                                {
                                    // The old channel is removed and a new one created under the
                                    // same number, so its settings start over apart from the
                                    // default color set next.
                                    this.dataSet.Channels.Remove(actualChannelNumber);
                                    this.dataSet.Channels.CreateChannel(actualChannelNumber, this.insertChannelDialog.Variable);
                                    // The new channel takes the default color for its number from
                                    // defaultColor.
                                    this.dataSet.Channels.GetChannel(actualChannelNumber).CurveColor = this.defaultColor[actualChannelNumber];
                                    this.UpdateGuiChannel(actualChannelNumber);

                                    if (this.ChannelPropertyChanged != null)
                                    {
                                        this.ChannelPropertyChanged.Invoke(this, new ChannelPropertyChangedEventArgs(ChannelProperty.Color, actualChannelNumber, this.dataSet.Channels.GetChannel(actualChannelNumber).CurveColor));
                                        // Listeners get the color first and the variable second.
                                        this.ChannelPropertyChanged.Invoke(this, new ChannelPropertyChangedEventArgs(ChannelProperty.VariableName, actualChannelNumber, this.insertChannelDialog.Variable));
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any failure while choosing or creating the channel is shown
                                // through the exception service; the flag is still cleared in
                                // finally.
                                currentSession.GetSystemService<IExceptionService>().ShowDataLoggerError(ex.Message, ex);
                            }
                            finally
                            {
                                isChannelDialogInitializing = false;
                            }
                        }
                        else if (this.dataSet is MergeDataSet && this.InsertMergeChannelClicked != null)
                        {
                            // Merge data sets hand the channel number to the host through the
                            // event and do not change the grid here.
                            this.InsertMergeChannelClicked(this, new MergeChannelClickedEventArgs() { ChannelNumber = actualChannelNumber });
                        }
                    }
                    else if (selectedCell.OwningColumn == colUnit && colDivision.Visible)
                    {
                        // Unit editing works only while the division column is visible, the data
                        // set is online and the channel exists.
                        if (this.dataSet is OnlineDataSet && this.dataSet.Channels.Contains(actualChannelNumber))
                        {
                            // The dialog edits the channel's variable; after OK the row shows the
                            // new unit and listeners receive it.
                            var dlg = new EditUnitDialog(this.dataSet.Channels.GetChannel(actualChannelNumber).Variable);
                            if (dlg.ShowDialog() == DialogResult.OK)
                            {
                                this.UpdateGuiChannel(actualChannelNumber);
                                if (this.ChannelPropertyChanged != null)
                                {
                                    this.ChannelPropertyChanged.Invoke(this, new ChannelPropertyChangedEventArgs(ChannelProperty.Unit, actualChannelNumber, this.dataSet.Channels.GetChannel(actualChannelNumber).Variable.UserUnit));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Grid Mouse Click Event
        /// </summary>
        /// <param name="sender">Sender object of the Event</param>
        /// <param name="e">EventArgs of the Event</param>
        private void OnChannelCellMouseClick(object sender, MouseEventArgs e)
        {
            //// If Head click then return
            int columnIndex = this.channelGrid.HitTest(e.X, e.Y).ColumnIndex;
            // Header and outside clicks produce -1 and are ignored.
            int rowIndex = this.channelGrid.HitTest(e.X, e.Y).RowIndex;

            if (columnIndex >= 0 && rowIndex >= 0)
            {
                var selectedCell = this.channelGrid[columnIndex, rowIndex];
                // Only left clicks act.
                if (e.Button == MouseButtons.Left && selectedCell != null)
                {
                    //// If column button is selected as edit channel or choose channel
                    if (selectedCell.OwningColumn == colEdit)
                    {
                        // The grid selects whole rows, so OnChooseChannelClick reads the clicked
                        // row through SelectedRows.
                        this.OnChooseChannelClick(null, null);
                    }
                    else if (selectedCell.OwningColumn == colDelete)
                    {
                        //// If column button is selected as delete channel or then delete the channel from current dataset as well from grid also fire the propertychanged event with visible = false so that grid will refresh the graph
                        var channel = this.dataSet.Channels.GetChannel(Convert.ToInt32(selectedCell.OwningRow.Cells[COLUMN_CHANNEL].Value, CultureInfo.InvariantCulture));
                        // Clicks on empty rows do nothing, so nothing is deleted without a channel
                        // and a confirmation.
                        if (channel != null)
                        {
                            if (MessageBox.Show(string.Format(CultureInfo.InvariantCulture, Strings.DataSetDeleteConfirm, channel.Variable.DisplayName), Strings.Warnung, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.OK)
                            {
                                if (this.dataSet is OnlineDataSet)
                                {
                                    // For an online data set that is measuring, listeners are told
                                    // the curve is hidden before the channel is removed.
                                    if (((OnlineDataSet)this.dataSet).IsMeasuring)
                                    {
                                        this.ChannelPropertyChanged?.Invoke(
                                            this,
                                            new ChannelPropertyChangedEventArgs(
                                                ChannelProperty.Visibility,
                                                channel.ChannelNumber,
                                                false));
                                    }
                                }

                                // Removing the channel makes the next refresh find nothing, so
                                // UpdateGuiChannel resets the row and disables its delete image.
                                this.dataSet.Channels.Remove((int)channel.ChannelNumber);
                                this.UpdateGuiChannel(channel.ChannelNumber);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// OnChooseChannelClick
        /// </summary>
        /// <param name="sender">Sender sending this event.</param>
        /// <param name="e">Arguments passed to this event.</param>
        private void OnChooseChannelClick(object sender, EventArgs e)
        {            
            if (channelGrid.SelectedRows.Count > 0)
            {
                DataGridViewRow currentRow = channelGrid.SelectedRows[0];
                if (currentRow != null)
                {
                    // The channel number comes from the first selected row's channel cell.
                    Int16 actualChannelNumber = Convert.ToInt16(currentRow.Cells[COLUMN_CHANNEL].Value, CultureSettings.RegionalSettings);
                    // Merge data sets delegate channel choice to the host through
                    // InsertMergeChannelClicked; offline data sets do nothing.
                    if (this.dataSet is MergeDataSet)
                    {
                        if (this.InsertMergeChannelClicked != null)
                        {
                            this.InsertMergeChannelClicked(this, new MergeChannelClickedEventArgs() { ChannelNumber = actualChannelNumber });
                        }
                    }
                    else if (this.dataSet is OnlineDataSet)
                    {
                        // While measuring the user must confirm before a channel is replaced;
                        // anything other than OK returns.
                        if (((OnlineDataSet)this.dataSet).IsMeasuring && MessageBox.Show(this.currentSession.GetSystemService<IEngineerService>().ParentForm, Strings.InsertNewChannelWhileRunning, Strings.InsertChannel, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) != DialogResult.OK)
                        {
                            return;
                        }

                        if (isChannelDialogInitializing)
                        {
                            return;
                        }
                        try
                        {
                            isChannelDialogInitializing = true;
                            // Same reuse rule as the double click path: a new dialog is built
                            // whenever the device column is shown.
                            if (this.insertChannelDialog == null || this.ShowDeviceColumn)
                            {
                                this.insertChannelDialog = new InsertChannelDialog(this.currentSession, this.ShowDeviceColumn);
                            }

                            if (insertChannelDialog.ShowDialog() == DialogResult.OK && this.insertChannelDialog.Variable != null)
                            {
                                // The channel is recreated under the same number with the chosen
                                // variable and its default color, then the row is refreshed.
                                this.dataSet.Channels.Remove(actualChannelNumber);
                                this.dataSet.Channels.CreateChannel(actualChannelNumber, insertChannelDialog.Variable);
                                this.dataSet.Channels.GetChannel(actualChannelNumber).CurveColor = this.defaultColor[actualChannelNumber];
                                this.UpdateGuiChannel(actualChannelNumber);
                                if (this.ChannelPropertyChanged != null)
                                {
                                    // Here listeners get the variable first and the color second,
                                    // the reverse of the double-click path.
                                    this.ChannelPropertyChanged.Invoke(this, new ChannelPropertyChangedEventArgs(ChannelProperty.VariableName, actualChannelNumber, this.insertChannelDialog.Variable));
                                    this.ChannelPropertyChanged.Invoke(this, new ChannelPropertyChangedEventArgs(ChannelProperty.Color, actualChannelNumber, this.defaultColor[actualChannelNumber]));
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

        /// <summary>
        /// OnDeleteChannelClick
        /// </summary>
        /// <param name="sender">Sender sending this event.</param>
        /// <param name="e">Arguments passed to this event.</param>
        private void OnDeleteChannelClick(object sender, EventArgs e)
        {
            if (channelGrid.SelectedRows.Count > 0)
            {
                DataGridViewRow currentRow = this.channelGrid.SelectedRows[0];
                if (currentRow != null)
                {
                    int actualChannelNumber = Convert.ToInt32(currentRow.Cells[COLUMN_CHANNEL].Value, CultureSettings.RegionalSettings);
                    if (actualChannelNumber != 0)
                    {
                        this.dataSet.Channels.Remove(actualChannelNumber);
                    }

                    this.UpdateGuiChannel(actualChannelNumber);
                }
            }
        }

        /// <summary>
        /// channelGrid_CellValueChanged.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The DataGridViewCellEventArgs.</param>
        private void channelGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Writes made by InitRow and UpdateGuiChannel are ignored, so only user edits change
            // channels.
            if (isChannelRowUpdating)
            {
                return;
            }
            // If Head click then return
            if (e.ColumnIndex >= 0 && e.RowIndex >= 0)
            {
                DataGridViewCell cell = this.channelGrid[e.ColumnIndex, e.RowIndex];

                //// If visible column is changed
                if (cell != null && cell.OwningColumn == colVisible)
                {
                    // The channel number is read from the edited row's channel cell.
                    int actualChannelNumber = Convert.ToInt32(cell.OwningRow.Cells[COLUMN_CHANNEL].Value, CultureSettings.RegionalSettings);
                    
                    // Check if a dataset is SET or NOT
                    if (this.dataSet != null)
                    {
                        var channel = this.dataSet.Channels.GetChannel(actualChannelNumber);
                        if (channel != null)
                        {
                            // The checkbox value is true or false after the immediate commit in
                            // channelGrid_CurrentCellDirtyStateChanged.
                            bool visible = Convert.ToBoolean(cell.Value, CultureSettings.RegionalSettings);

                            var engineerService = currentSession.GetSystemService<IEngineerService>();
                            // Visibility sent to listeners also needs the engineer service to
                            // allow the parameter.
                            bool invisibleParameter = engineerService.ShowInvisibleParameter(channel);

                            // Unchecking blanks the row's line, ruler and difference cells at
                            // once.
                            if (!visible)
                            {
                                SetChannelRulerBlankValue((int)channel.ChannelNumber);
                            }

                            // With a listener attached, the channel's Visible flag is not changed
                            // here; only the event is raised.
                            if (ChannelPropertyChanged != null)
                            {
                                ChannelPropertyChanged.Invoke(this, new ChannelPropertyChangedEventArgs(ChannelProperty.Visibility, channel.ChannelNumber, visible && invisibleParameter));
                            }
                            else
                            {
                                // With no listener, the flag is set on the channel directly and
                                // the row is refreshed.
                                channel.Visible = visible;
                                this.UpdateGuiChannel(channel.ChannelNumber);
                            }
                        }
                    }

                    //// else if offset column is changed
                }
                else if (cell != null && cell.OwningColumn == this.colOffset)
                {
                    int actualChannelNumber = Convert.ToInt32(cell.OwningRow.Cells[COLUMN_CHANNEL].Value, CultureSettings.RegionalSettings);
                    // Check if a dataset is SET or NOT
                    if (this.dataSet != null)
                    {
                        var channel = this.dataSet.Channels.GetChannel(actualChannelNumber);
                        if (channel != null)
                        {
                            // Rebuilds the offset text the row would show, turning the internal
                            // offset into user units, rounding it and formatting it with the
                            // invariant culture, so an unchanged value can be detected.
                            string oldValue = Convert.ToString(Utility.GetRoundedValue(Utility.TransformInternInUser(channel.Variable.DataTypeMinValue, channel.Variable.DataTypeMaxValue, channel.Variable.UserMinValue, channel.Variable.UserMaxValue, Convert.ToDouble(channel.OffsetYInternValue)), channel.UserDecimalPosition), CultureInfo.InvariantCulture);

                            // An edit that leaves the text equal to the stored offset returns
                            // without updating the channel or raising an event.
                            if (Convert.ToString(cell.EditedFormattedValue, CultureInfo.InvariantCulture) == oldValue)
                            {
                                return;
                            }

                            double offsetYUserValue = 0.0;
                            // A value that does not parse leaves the offset unchanged, and the
                            // refresh below writes the stored offset back into the cell.
                            if (double.TryParse(cell.EditedFormattedValue.ToString(), out offsetYUserValue))
                            {
                                channel.OffsetYInternValue = channel.Variable.TransformUserInIntern(offsetYUserValue, false);
                            }

                            // The refresh rewrites the cell from the channel; isChannelRowUpdating
                            // keeps that write from coming back here.
                            this.UpdateGuiChannel(actualChannelNumber);
                            if (this.ChannelPropertyChanged != null)
                            {
                                ////Need to raise even irrespective of whether offset changed or not eg. when buttom limit is changed, offset vaue will change
                                this.ChannelPropertyChanged.Invoke(this, new ChannelPropertyChangedEventArgs(ChannelProperty.Offset, (short)actualChannelNumber, channel.OffsetYInternValue));
                            }
                        }
                    }
                }
                else if (cell != null && cell.OwningColumn == this.colPosition)
                {
                    int actualChannelNumber = Convert.ToInt32(cell.OwningRow.Cells[COLUMN_CHANNEL].Value, CultureSettings.RegionalSettings);
                    if (this.dataSet != null)
                    {
                        var channel = this.dataSet.Channels.GetChannel(actualChannelNumber);
                        if (channel != null)
                        {
                            // Same pattern as offset: an unparsable entry keeps the old position,
                            // and the refresh below restores the cell.
                            double posValue = 0d;
                            if (double.TryParse(cell.EditedFormattedValue.ToString(), out posValue))
                            {
                                // The raw value is stored; the cell later shows it rounded to one
                                // decimal by UpdateGuiChannel.
                                channel.YScalePosition = posValue;
                            }

                            this.UpdateGuiChannel(actualChannelNumber);
                            if (this.ChannelPropertyChanged != null)
                            {
                                // Listeners receive the position the channel now holds.
                                this.ChannelPropertyChanged.Invoke(this, new ChannelPropertyChangedEventArgs(ChannelProperty.Position, (short)actualChannelNumber, channel.YScalePosition));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the CurrentCellDirtyStateChanged event of the channelGrid control.
        /// Fires on every BeginEdit.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void channelGrid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Checkbox cells are committed as soon as they become dirty, so CellValueChanged fires
            // on the click instead of when the cell loses focus.
            if (this.channelGrid.CurrentCell is DataGridViewCheckBoxCell)
            {
                this.channelGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Removes the handler that the constructor added directly, without going through
            // RegisterEvents.
            if (channelGrid != null)
            {
                this.channelGrid.EditingControlShowing -= new DataGridViewEditingControlShowingEventHandler(this.channelGrid_EditingControlShowing);
            }

            // Disposes designer components only when called from Dispose, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // The base class then disposes the control and its child controls.
            base.Dispose(disposing);
        }
        #endregion event handler(s)
    }
}
