/*
 * Shows each trend channel of a data set as one row of a grid and turns the user's clicks and
 * edits into changes on those channels, plus ChannelPropertyChanged notifications to subscribers.
 * A caller sets the session first and then calls InitializeControl or InitializeEmptyGrid, because
 * both read the maximum channel count from the session's device service. InitGrid builds one blank
 * row per channel number and wires the grid's handlers. UpdateGuiChannel then fills a row from its
 * channel: color swatch, visibility, address, name, unit, division list, offset, position and
 * error highlight. UpdateRulerValues writes ruler readings. While the control writes cells itself,
 * the isChannelRowUpdating flag makes CellValueChanged ignore those writes instead of treating
 * them as user edits.
 */
using Lanrovel.Engineering.Trend.Contracts.Model;
using Lanrovel.Engineering.Trend.Contracts.Model.DomainModel;
using Lanrovel.Engineering.Trend.Contracts.Services;
using Lanrovel.Engineering.Trend.Contracts.Session;
using Lanrovel.Engineering.Trend.Dialogs;
using Lanrovel.Engineering.Trend.HelperClasses;
using Lanrovel.Engineering.Trend.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Lanrovel.Engineering.Trend.Controls
{
    /// <summary>
    /// Rows are found by the value in the channel-number column, not by row position, so every
    /// lookup goes through getRowIndex and still works after the grid is sorted.
    /// </summary>
    public class WinChannelControl : UserControl
    {
        #region members

        /// <summary>
        /// Keys used with row.Cells[...]; each must equal the Name that InitializeComponent gives
        /// its column (for example "colVisible" for colVisible), because an unknown name makes the
        /// cell collection indexer throw.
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
        /// Text written into the value, ruler and difference cells when there is no reading to
        /// show.
        /// </summary>
        private const string BLANK_VALUE = "-";
		private const string COLUMN_OFFSET = "colOffset";
        private const string COLUMN_POSITION = "colPosition";
        private const string COLUMN_DIVISION = "colDivision";

        /// <summary>
        /// Loop bound for every per-channel walk; read from the session's
        /// IDeviceOperations.MaximumChannels by InitializeControl and InitializeEmptyGrid, and 0
        /// before either runs, so those loops do nothing until then.
        /// </summary>
        private int MAX_CHANNELS;

        /// <summary>
        /// Maps channel number to its default curve color; InitializeDefaultColors fills keys 1
        /// through MAX_CHANNELS (always at least 1 to 4), and inserting a channel reads
        /// defaultColor[chNumber], which throws KeyNotFoundException for a number with no entry.
        /// </summary>
        private Dictionary<int, Color> defaultColor;

        /// <summary>
        /// Reused for every color pick; its Color is set to the channel's current curve color
        /// before each showing.
        /// </summary>
        private ColorDialog colorDialog = new ColorDialog();

        /// <summary>
        /// Assigned only through SetSession; most methods call GetSystemService on it without a
        /// null check, so SetSession has to run before InitializeControl.
        /// </summary>
        private ISession currentSession;

        /// <summary>
        /// Assigned only by InitializeControl, and only when a non-null data set is passed; its
        /// runtime type (OnlineDataSet, OfflineDataSet or MergeDataSet) decides which branches the
        /// handlers take.
        /// </summary>
        private IDataSet dataSet;

        private bool showDeviceColumn = false;

        /// <summary>
        /// When true, the ShowDeviceColumn setter stores false whatever value it is given.
        /// </summary>
        private bool lockDeviceColumnOnSingleDeviceDatalogger = false;
        /// <summary>
        /// Taken by UpdateGuiChannel and ChangeBackColor; UpdateGuiChannel calls ChangeBackColor
        /// while already holding it, which does not block because a C# lock can be re-entered on
        /// the same thread.
        /// </summary>
        private object updateLock = new object();

        /// <summary>
        /// Cached between clicks and reused unless the device column is shown, in which case a new
        /// dialog is built for each insert.
        /// </summary>
        private InsertChannelDialog insertChannelDialog;

        /// <summary>
        /// Read by UpdateRulerValues: ruler cells of an online data set are only written while this
        /// is true or while the data set is not measuring.
        /// </summary>
        private bool isInPausedState = false;
        /// <summary>
        /// Set while the insert-channel dialog is open, so a second click in that time returns
        /// without opening another dialog.
        /// </summary>
        private bool isChannelDialogInitializing = false;
        /// <summary>
        /// Set for the duration of UpdateRulerValues, so a nested call made during it returns at
        /// once.
        /// </summary>
        private bool isChannelRulerInitializing = false;
        /// <summary>
        /// True while the control writes cells itself; channelGrid_CellValueChanged ignores every
        /// change made while it is set.
        /// </summary>
        private bool isChannelRowUpdating = false;
		#endregion



		#region constructor
		/// <summary>
		/// InitializeComponent sets NavigateNonReadOnlyCell to false, and the next line overrides
		/// it to true, so the value set after construction is the one in effect.
		/// </summary>
		public WinChannelControl()
        {
            this.InitializeComponent();
            this.channelGrid.NavigateNonReadOnlyCell = true;

			// Hooked here rather than in RegisterEvents, so cell editing is wired up even before
			// InitGrid runs; Dispose removes it.
			this.channelGrid.EditingControlShowing += this.channelGrid_EditingControlShowing;
		}


        /// <summary>
        /// Attaches input handlers to the grid's editing control, which the grid reuses across
        /// edits; each handler is detached before it is attached, so every edit still leaves
        /// exactly one KeyPress or SelectedIndexChanged handler.
        /// </summary>
        private void channelGrid_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            DataGridView channelGrid = (DataGridView)sender;
            // Columns are compared by object reference, so the division column gets the combo box
            // handler and the offset and position columns get the numeric text handlers.
            if (channelGrid.CurrentCell.OwningColumn == this.colDivision)
            {
                ComboBox comboBox = e.Control as ComboBox;

                if (comboBox != null)
                {
                    comboBox.SelectedIndexChanged -= this.OnRatioComboBoxSelectedIndexChanged;
                    comboBox.SelectedIndexChanged += this.OnRatioComboBoxSelectedIndexChanged;
                }
            }
            else if(channelGrid.CurrentCell.OwningColumn == this.colOffset || channelGrid.CurrentCell.OwningColumn == this.colPosition)
            {
                var textbox = e.Control as TextBox;

                if (textbox != null)
                {
                    textbox.KeyPress -= this.OnPositionTextBoxKeyPress;
                    textbox.KeyPress += this.OnPositionTextBoxKeyPress;
                    // Each time the editing text box is shown this adds another LostFocus handler,
                    // because only KeyPress is detached first; on focus loss the parsed text is
                    // written to the cell before the commit, so "3.7" is stored as 3.7.
                    textbox.LostFocus += (s, ev) =>
                    {
                        if (Double.TryParse(textbox.Text, out double z))
                        {
                            channelGrid.CurrentCell.Value = z;
                        }
                        // The commit runs whether or not the text parsed, so CellValueChanged
                        // receives either the parsed double or the raw text and applies its own
                        // TryParse to it.
                        channelGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
                    };
                }
            }
        }

        /// <summary>
        /// Allows only the digits, the minus sign, backspace and the current culture's decimal
        /// separator, and swallows every other key; for example, with a culture whose separator is
        /// ",", typing "." is rejected.
        /// </summary>
        private void OnPositionTextBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            if (!("1234567890" + "-" + "\b" + Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator).Contains(e.KeyChar.ToString()))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Sends the selected index, not the displayed text, to the channel as its division slider
        /// value, so the result depends on the combo items being in the order UpdateGuiChannel
        /// added them from PossibleDivYSliderValues.
        /// </summary>
        private void OnRatioComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.channelGrid.SelectedRows.Count > 0)
            {
                // Uses the first selected row, which matches the edited row because the grid uses
                // full-row selection.
                DataGridViewRow row = this.channelGrid.SelectedRows[0];

                if (row.Cells[WinChannelControl.COLUMN_DIVISION] != null)
                {
                    // The channel-number cell holds the int written by InitRow or
                    // UpdateGuiChannel, so the format provider has no effect on this conversion.
                    int channelIndex = Convert.ToInt32(row.Cells[COLUMN_CHANNEL].Value, CultureInfo.InvariantCulture);
                    IChannel selectedChannel = this.dataSet.Channels.GetChannel(channelIndex);

                    DataGridViewComboBoxEditingControl combobox = (DataGridViewComboBoxEditingControl)sender;
                    // Adds one-shot handlers: the first drop-down or focus event sets the editor
                    // back to white and then removes both handlers in combo_DropDown.
                    combobox.DropDown += this.combo_DropDown;
                    combobox.GotFocus += this.combo_DropDown;

                    if (selectedChannel != null)
                    {
                        int value = combobox.SelectedIndex;
                        selectedChannel.SetDivYSliderInternValue(value);

                        if (ChannelPropertyChanged != null)
                        {
                            // Reports DivYInternValue as it stands after SetDivYSliderInternValue,
                            // so subscribers get the value the channel derived from the index, not
                            // the index itself.
                            this.ChannelPropertyChanged(this, new ChannelPropertyChangedEventArgs(ChannelProperty.Division, (short)channelIndex, selectedChannel.DivYInternValue));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs at most once per attachment, because it removes itself from both DropDown and
        /// GotFocus after resetting the back color.
        /// </summary>
        private void combo_DropDown(object sender, EventArgs e)
        {
            DataGridViewComboBoxEditingControl combobox = (DataGridViewComboBoxEditingControl)sender;
            combobox.BackColor = Color.White;

            combobox.DropDown -= this.combo_DropDown;
            combobox.GotFocus -= this.combo_DropDown;
        }


		/// <summary>
		/// Raised for color, visibility, division, offset, position, unit and variable-name
		/// changes; whether anyone subscribes also matters, because the visibility checkbox only
		/// writes channel.Visible itself when there are no subscribers.
		/// </summary>
		public event EventHandler<ChannelPropertyChangedEventArgs> ChannelPropertyChanged;
        /// <summary>
        /// Raised instead of opening the insert dialog when the data set is a MergeDataSet,
        /// carrying the clicked channel number.
        /// </summary>
        public event EventHandler<MergeChannelClickedEventArgs> InsertMergeChannelClicked;
        #endregion



        #region properties

        /// <summary>
        /// Set this before ShowDeviceColumn, because the lock only takes effect when
        /// ShowDeviceColumn is next assigned.
        /// </summary>
        public bool LockDeviceColumnOnSingleDeviceDatalogger
        {
            get
            {
                return this.lockDeviceColumnOnSingleDeviceDatalogger;
            }
            set
            {
                this.lockDeviceColumnOnSingleDeviceDatalogger = value;
            }
        }

        /// <summary>
        /// The setter applies the value to the column at once; with the lock set, assigning true
        /// still stores false and hides the device column.
        /// </summary>
        public bool ShowDeviceColumn
        {
            get
            {
                return this.showDeviceColumn;
            }
            set
            {
                if (!this.lockDeviceColumnOnSingleDeviceDatalogger)
                {
                    this.showDeviceColumn = value;
                }
                else
                {
                    this.showDeviceColumn = false;
                }

                this.colDeviceName.Visible = this.showDeviceColumn;
            }
        }

        /// <summary>
        /// Read by UpdateRulerValues to allow ruler updates while an online data set is still
        /// measuring.
        /// </summary>
        public bool IsInPausedState
        {
            get
            {
                return this.isInPausedState;
            }
            set
            {
                this.isInPausedState = value;
            }
        }
        /// <summary>
        /// Handlers decide which column a cell belongs to by comparing against these fields by
        /// reference.
        /// </summary>
        public DataGridViewComboBoxColumn ColDivision { get => colDivision; set => colDivision = value; }
        public DataGridViewTextBoxColumn ColOffset { get => colOffset; set => colOffset = value; }
        public DataGridViewTextBoxColumn ColPosition { get => colPosition; set => colPosition = value; }
        #endregion
        #region methodes



        /// <summary>
        /// Resets the row for one channel number to its empty state, reusing the row that already
        /// carries this number or appending a new one; the swatch uses the default color, and
        /// isChannelRowUpdating stays set throughout so none of these writes counts as a user edit.
        /// </summary>
        private void InitRow(int channelIndex)
        {
            try
            {
                this.isChannelRowUpdating = true;
                DataGridViewRow row = null;
                int rowIndex = this.getRowIndex(channelIndex);
                if (rowIndex >= 0 && this.channelGrid.Rows.Count >= rowIndex + 1)
                {
                    row = this.channelGrid.Rows[rowIndex];
                }
                else
                {
                    // No row carries this number yet, so a row is appended; writing the channel
                    // number into it below is what lets getRowIndex find it later.
                    this.channelGrid.Rows.Add(new DataGridViewRow());
                    row = this.channelGrid.Rows[this.channelGrid.Rows.Count - 1];
                }

                if (row != null)
                {
                    row.Cells[WinChannelControl.COLUMN_COLOR].Value = this.GetChannelColorBitmap(channelIndex);
                    row.Cells[WinChannelControl.COLUMN_COLOR].Tag = Strings.ChColumn;
                    // Deletion is handled by OnChannelCellMouseClick, so the delete cell never
                    // needs editing.
                    row.Cells[WinChannelControl.COLUMN_DELETECHANNEL].ReadOnly = true;
                    row.Cells[WinChannelControl.COLUMN_CHANNEL].Value = channelIndex;

                    row.Cells[WinChannelControl.COLUMN_ENABLED].Value = false;
                    row.Cells[WinChannelControl.COLUMN_CODE].Value = string.Empty;
                    row.Cells[WinChannelControl.COLUMN_DEVICE].Value = string.Empty;
                    row.Cells[WinChannelControl.COLUMN_VARIABLE].Value = string.Empty;
                    row.Cells[WinChannelControl.COLUMN_DISPLAYCODE].Value = string.Empty;
                    row.Cells[WinChannelControl.COLUMN_VALUE].Value = string.Empty;
                    row.Cells[WinChannelControl.COLUMN_RULERVALUE].Value = string.Empty;
                    row.Cells[WinChannelControl.COLUMN_RULERDIFFERENCE].Value = string.Empty;
                    row.Cells[COLUMN_UNIT].Value = null;
					

                    // Value is cleared before Items, so the combo cell is not left holding a value
                    // that is no longer one of its items.
                    DataGridViewComboBoxCell cell = row.Cells[COLUMN_DIVISION] as DataGridViewComboBoxCell;
                    if (cell != null && cell.Items.Count > 0)
                    {
                        cell.Value = null;
                        cell.Items.Clear();
                    }
                    row.Cells[COLUMN_POSITION].Value = null;
                    // Position and offset stay read-only on an empty row; UpdateGuiChannel makes
                    // them editable once a channel is assigned.
                    row.Cells[COLUMN_POSITION].ReadOnly = true;
                    row.Cells[WinChannelControl.COLUMN_VARIABLE].ToolTipText = string.Empty;

                    row.Cells[WinChannelControl.COLUMN_OFFSET].Value = null;
                    row.Cells[WinChannelControl.COLUMN_OFFSET].ReadOnly = true;
                    // Undoes the red highlight and error text that ChangeBackColor may have set on
                    // this row earlier.
                    row.ErrorText = string.Empty;
                    row.DefaultCellStyle.BackColor = Color.White;
                    row.DefaultCellStyle.ForeColor = Color.Black;
                }
            }
            finally
            {
                // Cleared in finally so an exception during the reset cannot leave
                // CellValueChanged permanently ignoring edits.
                this.isChannelRowUpdating = false;
            }
        }

        /// <summary>
        /// Clears all rows, rebuilds one blank row per channel number from 1 to MAX_CHANNELS in
        /// order, and only then attaches the grid handlers.
        /// </summary>
        private void InitGrid()
        {
            if (this.channelGrid != null)
            {
                //Override column text
                this.colCodeIndex.HeaderText = Strings.Address;

                this.channelGrid.Rows.Clear();
                this.colDeviceName.Visible = this.showDeviceColumn;

                for (int i = 1; i <= this.MAX_CHANNELS; i++)
                {
                    this.InitRow(i);
                }

                this.RegisterEvents();
            }
        }

        /// <summary>
        /// Attaches the mouse, cell-value, dirty-state and sort handlers that the rest of the class
        /// relies on.
        /// </summary>
        private void RegisterEvents()
        {
            this.channelGrid.MouseClick += this.OnChannelCellMouseClick;
            this.channelGrid.MouseDoubleClick += this.OnChannelGridCellDoubleClick;
            this.channelGrid.CellValueChanged += this.channelGrid_CellValueChanged;
            this.channelGrid.CurrentCellDirtyStateChanged += this.channelGrid_CurrentCellDirtyStateChanged;
            this.channelGrid.SortCompare += this.channelGrid_SortCompare;
        }

        /// <summary>
        /// Detaches the mouse, cell-value and dirty-state handlers added by RegisterEvents.
        /// </summary>
        private void UnRegisterEvents()
        {
            this.channelGrid.MouseClick -= this.OnChannelCellMouseClick;
            this.channelGrid.MouseDoubleClick -= this.OnChannelGridCellDoubleClick;
            this.channelGrid.CellValueChanged -= this.channelGrid_CellValueChanged;
            this.channelGrid.CurrentCellDirtyStateChanged -= this.channelGrid_CurrentCellDirtyStateChanged;
        }

        /// <summary>
        /// Draws a 16 by 16 bitmap filled with the given color for the color column;
        /// UpdateGuiChannel uses it with the channel's actual curve color.
        /// </summary>
        private static Bitmap GetChannelColorBitmap(Color color)
        {
            Bitmap myBitmap = new Bitmap(16, 16);

            Graphics flagGraphics = Graphics.FromImage(myBitmap);
            Rectangle flagRect = new Rectangle(0, 0, myBitmap.Width, myBitmap.Height);
            flagGraphics.FillRectangle(new SolidBrush(color), flagRect);

            return myBitmap;
        }

        /// <summary>
        /// Looks the channel number up in defaultColor and falls back to black when there is no
        /// entry; for example, channel 2 gets FromArgb(255, 0, 0).
        /// </summary>
        private Bitmap GetChannelColorBitmap(int channelIndex)
        {
            Color color = Color.Black;

            for (int i = 1; i <= this.MAX_CHANNELS; i++)
            {
                if (this.defaultColor.ContainsKey((int)channelIndex))
                {
                    color = this.defaultColor[(int)channelIndex];
                    break;
                }
            }

            Bitmap myBitmap = new Bitmap(16, 16);

            Graphics flagGraphics = Graphics.FromImage(myBitmap);
            Rectangle flagRect = new Rectangle(0, 0, myBitmap.Width, myBitmap.Height);
            flagGraphics.FillRectangle(new SolidBrush(color), flagRect);

            return myBitmap;
        }

        /// <summary>
        /// Replaces the whole dictionary on each call: channels 1 to 4 get fixed colors and every
        /// higher number up to MAX_CHANNELS gets a color from ColorTranslator.FromWin32.
        /// </summary>
        private void InitializeDefaultColors()
        {
            this.defaultColor = new Dictionary<int, Color>();

            this.defaultColor.Add(1, Color.FromArgb(0, 128, 255));
            this.defaultColor.Add(2, Color.FromArgb(255, 0, 0));
            this.defaultColor.Add(3, Color.FromArgb(0, 128, 0));
            this.defaultColor.Add(4, Color.FromArgb(255, 128, 0));

            if (this.defaultColor.Count < this.MAX_CHANNELS)
            {
                int myColor = (100 * (-1));
                // The multiplier starts at -100 and grows by 800 per channel, so channel 5 uses 5
                // * -100 = -500, channel 6 uses 6 * 700 = 4200 and channel 7 uses 7 * 1500 =
                // 10500.
                for (int i = defaultColor.Count + 1; i <= this.MAX_CHANNELS; i++)
                {
                    Color channelColor = ColorTranslator.FromWin32(i * myColor);
                    this.defaultColor.Add(i, channelColor);
                    myColor = myColor + 800; //Werte aufgrund von Weisserfahrungen
                }
            }
        }


        /// <summary>
        /// Only swaps the icon shown; the click handler decides what to delete by checking whether
        /// a channel exists, not by looking at the icon.
        /// </summary>
        private void EnableDeleteButton(int channelIndex, bool enable)
        {
            int rowIndex = this.getRowIndex(channelIndex);
            if (rowIndex >= 0)
            {
                if (enable)
                {
                    this.channelGrid.Rows[rowIndex].Cells[WinChannelControl.COLUMN_DELETECHANNEL].Value = Resources.ChannelGrid_Delete;
                }
                else
                {
                    this.channelGrid.Rows[rowIndex].Cells[WinChannelControl.COLUMN_DELETECHANNEL].Value = Resources.ChannelGrid_DeleteDisable;
                }
            }
        }

        /// <summary>
        /// A null session is ignored, so the previously set session stays in use.
        /// </summary>
        public void SetSession(ISession session)
        {
            if (session != null)
            {
                var s = session as ISession;

                if (s != null)
                {
                    this.currentSession = s;
                }
            }
        }

        /// <summary>
        /// The order matters: the device column is set first, then the channel count, then the
        /// colors, and the grid is rebuilt last because it reads both; with a null data set the
        /// rows and the stored data set are left as they were.
        /// </summary>
        public void InitializeControl(IDataSet dataSet, bool isDeviceSpecific)
        {
            this.ShowDeviceColumn = !isDeviceSpecific;
            // Must come before InitializeDefaultColors and InitGrid, since both loop up to this
            // count.
            this.MAX_CHANNELS = this.currentSession.GetSystemService<IDeviceOperations>().MaximumChannels;
            this.InitializeDefaultColors();

            //Override column text
            this.channelGrid.Columns[COLUMN_VARIABLE].HeaderText = Strings.Name;
            this.channelGrid.Dock = DockStyle.Fill;

			if (dataSet != null)
            {
                this.dataSet = dataSet;
                this.InitGrid();
            }
        }

        /// <summary>
        /// Blanks one row per channel number and disables the control; unlike InitGrid it neither
        /// clears rows first nor attaches handlers, and InitRow reuses any row that already carries
        /// a given number.
        /// </summary>
        public void InitializeEmptyGrid()
        {
            if (this.channelGrid != null)
            {
                this.MAX_CHANNELS = this.currentSession.GetSystemService<IDeviceOperations>().MaximumChannels;
                this.InitializeDefaultColors();

                for (int i = 1; i <= this.MAX_CHANNELS; i++)
                {
                    this.InitRow(i);
                }

                this.Enable(false);
            }
        }

        /// <summary>
        /// A disabled control gets the system Control color as background and loses its row
        /// selection; an enabled one goes back to white.
        /// </summary>
        public void Enable(bool toEnable)
        {
            this.Enabled = toEnable;

            Color backColor = Color.White;
            if (!toEnable)
            {
                backColor = SystemColors.Control;
                if (this.channelGrid.SelectedRows.Count > 0)
                {
                    this.channelGrid.SelectedRows.Clear();
                }
            }

            this.channelGrid.BackColor = backColor;
            this.channelGrid.ForeColor = Color.Black;
        }

        /// <summary>
        /// Refreshes every row from 1 to MAX_CHANNELS through UpdateGuiChannel.
        /// </summary>
        public void UpdateGuiChannels()
        {
            for (int i = 1; i <= this.MAX_CHANNELS; i++)
            {
                this.UpdateGuiChannel(i);
            }
        }

        /// <summary>
        /// Scans the rows in order and returns the index of the first row whose channel-number cell
        /// converts to the given number, or -1 when none does; Convert.ToInt32 turns a null cell
        /// into 0, so number 0 can match such a row.
        /// </summary>
        private int getRowIndex(int channelNumber)
        {
            int rowIndex = -1;

            foreach (DataGridViewRow row in channelGrid.Rows)
            {
                if (channelNumber == Convert.ToInt32(row.Cells[WinChannelControl.COLUMN_CHANNEL].Value))
                {
                    rowIndex = row.Index;
                    break;
                }
            }

            return rowIndex;
        }


        /// <summary>
        /// Rebuilds one row from the data set: if the channel collection is null, the control is
        /// disabled; a missing channel, an out-of-range number or a hidden parameter resets the
        /// row; otherwise every cell is filled and the row's error color is set.
        /// </summary>
        public void UpdateGuiChannel(int channelNumber)
        {
            try
            {
                this.isChannelRowUpdating = true;
                if (this.dataSet.Channels == null)
                {
                    this.Enable(false);
                    return;
                }

                lock (this.updateLock)
                {
                    this.Enable(true);
                    IEngineerService engineerService = this.currentSession.GetSystemService<IEngineerService>();
                    IChannel channel = this.dataSet.Channels.GetChannel(channelNumber);

                    if (channel == null)
                    {
                        this.InitRow(channelNumber);
                        this.EnableDeleteButton(channelNumber, false);
                        return;
                    }

                    // Stays true unless the service rules the parameter out; for offline and merge
                    // data sets, the service is only asked when the variable exists in the current
                    // context.
                    bool showParameter = true;
                    if (this.dataSet is OnlineDataSet)
                    {
                        showParameter = engineerService.ShowInvisibleParameter(channel);
                    }
                    else if (this.dataSet is OfflineDataSet || this.dataSet is MergeDataSet)
                    {
                        if (engineerService.IsParameterExistsIncurrentContext(channel.Variable))
                        {
                            showParameter = engineerService.ShowInvisibleParameter(channel);
                        }
                    }

                    // Out-of-range numbers and parameters the service says not to show both reset
                    // the row and tell subscribers the channel is not visible.
                    if (channelNumber < 1 || channelNumber > this.MAX_CHANNELS || !showParameter)
                    {
                        this.InitRow(channelNumber);
                        this.EnableDeleteButton(channelNumber, false);

                        if (ChannelPropertyChanged != null)
                        {
                            this.ChannelPropertyChanged(this, new ChannelPropertyChangedEventArgs(ChannelProperty.Visibility, (short)channelNumber, false));
                        }
                        return;
                    }

                    int rowIndex = this.getRowIndex(channelNumber);
                    if (rowIndex >= 0)
                    {
                        this.channelGrid.Rows[rowIndex].Cells[WinChannelControl.COLUMN_COLOR].Value = this.GetChannelColorBitmap(channel.CurveColor);
                        this.channelGrid.Rows[rowIndex].Cells[WinChannelControl.COLUMN_CHANNEL].Value = channelNumber;
                        // Value is set together with the editing state on the next two lines, so a
                        // checkbox cell that is currently in edit also shows the new state.
                        this.channelGrid.Rows[rowIndex].Cells[WinChannelControl.COLUMN_ENABLED].Value = channel.Visible && showParameter;
                        (this.channelGrid.Rows[rowIndex].Cells[WinChannelControl.COLUMN_ENABLED] as DataGridViewCheckBoxCell).EditingCellFormattedValue = channel.Visible && showParameter;
                        (this.channelGrid.Rows[rowIndex].Cells[WinChannelControl.COLUMN_ENABLED] as DataGridViewCheckBoxCell).EditingCellValueChanged = true;
                        // The address text is VariableAddress plus "-" and the bit number for bit
                        // variables, so address 120 with bit 3 reads "120-3", and without a bit it
                        // reads "120".
                        this.channelGrid.Rows[rowIndex].Cells[WinChannelControl.COLUMN_CODE].Value = channel.Variable.VariableAddress.ToString() + (channel.Variable.IsBitMeaning ? "-" + channel.Variable.BitNumber.ToString() : string.Empty);
                        this.channelGrid.Rows[rowIndex].Cells[WinChannelControl.COLUMN_DEVICE].Value = channel.Variable.DeviceName;
                        this.channelGrid.Rows[rowIndex].Cells[WinChannelControl.COLUMN_DISPLAYCODE].Value = channel.Variable.DisplayCode;

                        this.channelGrid.Rows[rowIndex].Cells[WinChannelControl.COLUMN_OFFSET].ReadOnly = false;
                        // Offset is shown in user units rounded to the channel's decimal
                        // positions; position is rounded to one decimal away from zero, so 2.25
                        // shows as 2.3 and -2.25 as -2.3.
                        this.channelGrid.Rows[rowIndex].Cells[WinChannelControl.COLUMN_OFFSET].Value = Utility.GetRoundedValue(channel.OffsetYUserValue, channel.UserDecimalPosition);
                        this.channelGrid.Rows[rowIndex].Cells[WinChannelControl.COLUMN_POSITION].ReadOnly = false;
                        this.channelGrid.Rows[rowIndex].Cells[WinChannelControl.COLUMN_POSITION].Value = Math.Round(channel.YScalePosition, 1, MidpointRounding.AwayFromZero);

                        this.EnableDeleteButton(channelNumber, true);
                        // Called while updateLock is still held; ChangeBackColor takes the same
                        // lock again on this thread.
                        this.ChangeBackColor(channelNumber);

                        this.channelGrid.Rows[rowIndex].Cells[COLUMN_DIVISION].ReadOnly = false;
                        // Converts the stored division from the data type's range into the user
                        // range, rounds it, and formats it with GetEng, so the text can be matched
                        // against the combo items built below.
                        string userValue = Utility.GetEng(Utility.GetRoundedValue(Utility.TransformInternInUser(channel.Variable.DataTypeMinValue, channel.Variable.DataTypeMaxValue, channel.Variable.UserMinValue, channel.Variable.UserMaxValue, Convert.ToDouble(channel.DivYInternValue)), channel.UserDecimalPosition));

                        DataGridViewComboBoxCell cell = (DataGridViewComboBoxCell)this.channelGrid.Rows[rowIndex].Cells[COLUMN_DIVISION];
                        if (cell != null)
                        {
                            if (cell.Items.Count > 0)
                            {
                                cell.Value = null;
                                cell.Items.Clear();
                            }

                            // Holds the item strings in the order they were added and supplies the
                            // first entry as the fallback selection.
                            List<String> itemValues = new List<String>();
                            foreach (double divY in channel.PossibleDivYSliderValues)
                            {
                                if (!cell.Items.Contains(divY))
                                {
                                    cell.Items.Add(Utility.GetEng(divY));
                                    itemValues.Add(Utility.GetEng(divY));
                                }
                            }

                            // When the current division is not among the items, the first item is
                            // chosen only if the cell already has an edited value; otherwise the
                            // cell stays empty.
                            if (!cell.Items.Contains(userValue))
                            {
                                // User changed units or edit possible divy slider values.
                                if (cell.EditedFormattedValue != null)
                                {
                                    this.channelGrid.Rows[rowIndex].Cells[COLUMN_DIVISION].Value = itemValues[0];
                                }
                            }
                            else
                            {
                                this.channelGrid.Rows[rowIndex].Cells[COLUMN_DIVISION].Value = userValue;
                            }
                        }

                        // Merge channels show their source data set index before the name, so
                        // index 2 with display name X reads "2: X".
                        MergeChannel concreateMergeChannel = channel as MergeChannel;
                        if (concreateMergeChannel != null)
                        {
                            this.channelGrid.Rows[rowIndex].Cells[COLUMN_VARIABLE].Value = string.Format(CultureInfo.CurrentCulture, "{0}: {1}", concreateMergeChannel.MergeSourceDataSetIndex, channel.Variable.DisplayName);
                        }
                        else
                        {
                            this.channelGrid.Rows[rowIndex].Cells[COLUMN_VARIABLE].Value = channel.Variable.DisplayName;
                        }

                        // Shows "-" when the unit is empty or, after trimming and ignoring case,
                        // equals Strings.DefaultUnit.
                        string valueUnit = "-";
                        if (!string.IsNullOrEmpty(channel.Variable.UserUnit) && !channel.Variable.UserUnit.Trim().Equals(Strings.DefaultUnit, StringComparison.OrdinalIgnoreCase))
                        {
                            valueUnit = channel.Variable.UserUnit;
                        }
                        this.channelGrid.Rows[rowIndex].Cells[COLUMN_UNIT].Value = valueUnit;

						// The color event is raised on every refresh of a filled row, not only
						// when the color actually changed.
						if (this.ChannelPropertyChanged != null)
						{
							this.ChannelPropertyChanged(this, new ChannelPropertyChangedEventArgs(ChannelProperty.Color, (short)channelNumber, channel.CurveColor));
						}
					}
                }
            }
            finally
            {
                // Cleared in finally, so an early return or an exception still lets
                // CellValueChanged react to later user edits.
                this.isChannelRowUpdating = false;
            }
        }

        /// <summary>
        /// Works only when both ruler latch lists are non-empty: it blanks every row, then splits
        /// channel numbers into shared, ruler-only and line-only sets. For example, line latches
        /// {1, 2} and ruler latches {2, 3} give 2 line, ruler and difference, 3 the ruler only, and
        /// 1 the line value only.
        /// </summary>
        public void UpdateRulerValues()
        {
            if (!this.isChannelRulerInitializing)
            {
                try
                {
                    this.isChannelRulerInitializing = true;
                    IChannel channel = null;
                    
                    if (this.dataSet.RulerLineLatchChannelEnumerable != null && this.dataSet.RulerLineLatchChannelEnumerable.Any() && this.dataSet.RulerLatchChannelEnumerable != null && this.dataSet.RulerLatchChannelEnumerable.Any())
                    {
                        this.SetChannelRulerBlankValue();

                        var commonChannels = this.dataSet.RulerLineLatchChannelEnumerable.Intersect(this.dataSet.RulerLatchChannelEnumerable);
                        var onlyRulerChannel = this.dataSet.RulerLatchChannelEnumerable.Except(this.dataSet.RulerLineLatchChannelEnumerable);
                        var onlyRulerLineChannel = this.dataSet.RulerLineLatchChannelEnumerable.Except(this.dataSet.RulerLatchChannelEnumerable);

                        foreach (int channelIndex in commonChannels)
                        {
                            channel = this.dataSet.Channels.GetChannel(channelIndex);
                            if (channel != null && channel.Visible)
                            {
                                OnlineDataSet myOnlineDataSet = this.dataSet as OnlineDataSet;
                                if (myOnlineDataSet != null)
                                {
                                    // Values are written only for visible channels of an online
                                    // data set, and only while paused or not measuring; for every
                                    // other data set the rows keep the blanks set above.
                                    if (this.IsInPausedState || !myOnlineDataSet.IsMeasuring)
                                    {
                                        this.SetRulerLineGridValue(channel, channelIndex);
                                        this.SetRulerGridValue(channel, channelIndex);
                                        this.SetRulerDifferenceGridValue(channel, channelIndex);
                                    }
                                }
                            }
                        }

                        foreach (int channelIndex in onlyRulerChannel)
                        {
                            channel = this.dataSet.Channels.GetChannel(channelIndex);
                            if (channel != null && channel.Visible)
                            {
                                OnlineDataSet myOnlineDataSet = this.dataSet as OnlineDataSet;
                                if (myOnlineDataSet != null)
                                {
                                    if (this.IsInPausedState || !myOnlineDataSet.IsMeasuring)
                                    {
                                        this.SetRulerGridValue(channel, channelIndex);
                                    }
                                }
                            }
                        }

                        foreach (int channelIndex in onlyRulerLineChannel)
                        {
                            channel = this.dataSet.Channels.GetChannel(channelIndex);
                            if (channel != null && channel.Visible)
                            {
                                OnlineDataSet myOnlineDataSet = this.dataSet as OnlineDataSet;
                                if (myOnlineDataSet != null)
                                {
                                    if (this.IsInPausedState || !myOnlineDataSet.IsMeasuring)
                                    {
                                        this.SetRulerLineGridValue(channel, channelIndex);
                                    }
                                }
                            }
                        }
                    }
                }
                finally
                {
                    this.isChannelRulerInitializing = false;
                }
            }
        }

        /// <summary>
        /// Writes the channel's ruler reading, formatted in the current culture, or "-" when it has
        /// none.
        /// </summary>
        public void SetRulerGridValue(IChannel channel, int channelIndex)
        {
            int rowIndex = this.getRowIndex(channelIndex);
            if (rowIndex >= 0)
            {
                if (channel.RulerValue != null)
                {
                    this.channelGrid.Rows[rowIndex].Cells[WinChannelControl.COLUMN_RULERVALUE].Value = channel.RulerValue.Value.ToString(CultureInfo.CurrentCulture);
                }
                else
                {
                    this.channelGrid.Rows[rowIndex].Cells[WinChannelControl.COLUMN_RULERVALUE].Value = BLANK_VALUE;
                }
            }
        }

        /// <summary>
        /// The line reading goes into the value column, formatted in the current culture, or "-"
        /// when it is null.
        /// </summary>
        public void SetRulerLineGridValue(IChannel channel, int channelIndex)
        {
            int rowIndex = this.getRowIndex(channelIndex);
            if (rowIndex >= 0)
            {
                if (channel.LineValue != null)
                {
                    this.channelGrid.Rows[rowIndex].Cells[WinChannelControl.COLUMN_VALUE].Value = channel.LineValue.Value.ToString(CultureInfo.CurrentCulture);
                }
                else
                {
                    this.channelGrid.Rows[rowIndex].Cells[WinChannelControl.COLUMN_VALUE].Value = BLANK_VALUE;
                }
            }
        }

        /// <summary>
        /// Shows the line reading minus the ruler reading, rounded to the channel's decimal
        /// positions, and shows "-" unless both are present; for example, 12.5 minus 10.25 with two
        /// decimals gives 2.25.
        /// </summary>
        public void SetRulerDifferenceGridValue(IChannel channel, int channelIndex)
        {
            int rowIndex = this.getRowIndex(channelIndex);
            if (rowIndex >= 0)
            {
                if (channel.LineValue != null && channel.RulerValue != null)
                {
                    this.channelGrid.Rows[rowIndex].Cells[WinChannelControl.COLUMN_RULERDIFFERENCE].Value = Utility.GetRoundedValue((channel.LineValue.Value - channel.RulerValue.Value), channel.UserDecimalPosition).ToString(CultureInfo.CurrentCulture);
                }
                else
                {
                    this.channelGrid.Rows[rowIndex].Cells[WinChannelControl.COLUMN_RULERDIFFERENCE].Value = BLANK_VALUE;
                }
            }
        }

        /// <summary>
        /// Walks a ToList copy of the channels and blanks each row by its ChannelNumber; does
        /// nothing when there is no data set or no channel.
        /// </summary>
        public void SetChannelRulerBlankValue()
        {
            if (this.dataSet != null && this.dataSet.Channels.Count > 0)
            {
                foreach (var channel in this.dataSet.Channels.ToList())
                {
                    this.SetChannelRulerBlankValue(channel.ChannelNumber);
                }
            }
        }

        /// <summary>
        /// Blanks the value, ruler and difference cells of one row; an unknown channel number
        /// changes nothing.
        /// </summary>
        public void SetChannelRulerBlankValue(int channelIndex)
        {
            int rowIndex = this.getRowIndex(channelIndex);
            if (rowIndex >= 0 && this.channelGrid.RowCount > rowIndex)
            {
                this.channelGrid.Rows[rowIndex].Cells[WinChannelControl.COLUMN_VALUE].Value = BLANK_VALUE;
                this.channelGrid.Rows[rowIndex].Cells[WinChannelControl.COLUMN_RULERVALUE].Value = BLANK_VALUE;
                this.channelGrid.Rows[rowIndex].Cells[WinChannelControl.COLUMN_RULERDIFFERENCE].Value = BLANK_VALUE;
            }
        }

        /// <summary>
        /// Leaves the grid untouched and only reports the channel as visible when the channel is
        /// visible and the service allows its parameter to be shown.
        /// </summary>
        public void VisiblePropertyChanged(IChannel channel)
        {
            IEngineerService service = this.currentSession.GetSystemService<IEngineerService>();
            bool showParameter = service.ShowInvisibleParameter(channel);
            if (ChannelPropertyChanged != null)
            {
                this.ChannelPropertyChanged(this, new ChannelPropertyChangedEventArgs(ChannelProperty.Visibility, channel.ChannelNumber, (channel.Visible && showParameter)));
            }
        }

        /// <summary>
        /// Marks one row red with white text and an error message when its channel has an error and
        /// its device's connection state is not OFF; otherwise the row is reset to white. It then
        /// sets grid-wide row-error display according to whether any channel has an error.
        /// </summary>
        public void ChangeBackColor(int channelNumber)
        {
            lock (updateLock)
            {
                IEngineerService engineerService = this.currentSession.GetSystemService<IEngineerService>();
                IChannel channel = this.dataSet.Channels.GetChannel(channelNumber);
                if (channel != null && this.channelGrid != null)
                {
                    DLConnectionState connField = engineerService.GetDeviceConnectionState(channel.Variable.DeviceReferenceId);
                    int rowIndex = this.getRowIndex(channelNumber);


                    if (rowIndex >= 0)
                    {
                        // For error values other than the three handled below, the row still turns
                        // red but keeps whatever ErrorText it already had.
                        if (channel.Error != DeviceStatus.NONE && connField != DLConnectionState.OFF)
                        {
                            if (channel.Error == DeviceStatus.ERROR_DEVICE_DELETED)
                            {
                                this.channelGrid.Rows[rowIndex].ErrorText = Strings.DeviceDeleted;
                            }
                            else if (channel.Error == DeviceStatus.ERROR_CONNECTION_LOST)
                            {
                                this.channelGrid.Rows[rowIndex].ErrorText = Strings.DeviceConnectionLost;
                            }
                            else if (channel.Error == DeviceStatus.ERROR_READING)
                            {
                                this.channelGrid.Rows[rowIndex].ErrorText = Strings.ErrorInReading;
                            }

                            this.channelGrid.Rows[rowIndex].DefaultCellStyle.BackColor = Color.Red;
                            this.channelGrid.Rows[rowIndex].DefaultCellStyle.ForeColor = Color.White;

                            // ShowCellToolTips is a grid-wide setting, so it reflects whichever
                            // row was updated last.
                            this.channelGrid.ShowCellToolTips = true;
                            this.channelGrid.Rows[rowIndex].Cells[WinChannelControl.COLUMN_VARIABLE].ToolTipText = this.channelGrid.Rows[rowIndex].ErrorText;
                        }
                        else
                        {
                            this.channelGrid.Rows[rowIndex].ErrorText = string.Empty;
                            this.channelGrid.Rows[rowIndex].DefaultCellStyle.BackColor = Color.White;
                            this.channelGrid.Rows[rowIndex].DefaultCellStyle.ForeColor = Color.Black;

                            this.channelGrid.ShowCellToolTips = false;
                            this.channelGrid.Rows[rowIndex].Cells[WinChannelControl.COLUMN_VARIABLE].ToolTipText = string.Empty;
                        }
                    }

                    bool channelHasError = false;
                    // Reads the channel count from the device service again instead of using
                    // MAX_CHANNELS.
                    int maxChannelCount = this.currentSession.GetSystemService<IDeviceOperations>().MaximumChannels;

                    // Checks every channel number, not only this row's, so ShowRowErrors stays on
                    // while any channel anywhere has an error.
                    for (int i = 1; i <= maxChannelCount; i++)
                    {
                        IChannel currentChannel = this.dataSet.Channels.GetChannel(i);
                        if (currentChannel != null && currentChannel.Error != DeviceStatus.NONE)
                        {
                            channelHasError = true;
                        }
                    }

                    if (channelHasError)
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
        #endregion

        #region eventhandler

        /// <summary>
        /// Ends any open edit first, so the value being typed is sorted too, and compares offset
        /// and position cells numerically when both sides parse, so 9 comes before 10 rather than
        /// after it as text; if either side fails to parse, Handled stays false and the grid's
        /// default comparison applies.
        /// </summary>
        void channelGrid_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
        {
            if(this.channelGrid.IsCurrentCellInEditMode)
            {
                this.channelGrid.EndEdit();
            }
            if (e.Column == this.colOffset || e.Column == this.colPosition)
            {

                double intValue1;
                if (Double.TryParse(e.CellValue1?.ToString(), out intValue1))
                {
                    double intValue2;
                    if (Double.TryParse(e.CellValue2?.ToString(), out intValue2))
                    {
                        e.SortResult = intValue1.CompareTo(intValue2);
                        e.Handled = true;

                    }
                }
            }
        }

        /// <summary>
        /// Dispatches on the double-clicked column: the color column opens the color dialog, the
        /// device or name column inserts a channel (online) or raises the merge event, and the unit
        /// column opens the unit dialog for online data sets while the division column is visible.
        /// </summary>
        private void OnChannelGridCellDoubleClick(object sender, MouseEventArgs e)
        {

            int columnIndex = this.channelGrid.HitTest(e.X, e.Y).ColumnIndex;
            int rowIndex = this.channelGrid.HitTest(e.X, e.Y).RowIndex;

            if (columnIndex >= 0 && rowIndex >= 0)
            {
                DataGridViewCell cell = this.channelGrid[columnIndex, rowIndex];

                if (cell != null)
                {
                    // Row and column are both checked to be non-negative above, so header and
                    // empty-area clicks never reach this conversion.
                    short chNumber = Convert.ToInt16(cell.OwningRow.Cells[COLUMN_CHANNEL].Value, CultureInfo.CurrentCulture);

                    if (cell.OwningColumn == this.colColor)
                    {
                        IChannel myChannel = this.dataSet.Channels.GetChannel(chNumber);
                        if (myChannel != null)
                        {
                            if (colorDialog == null)
                            {
                                colorDialog = new ColorDialog();
                            }

                            colorDialog.Color = myChannel.CurveColor;
                            // The curve color is written only on OK; UpdateGuiChannel already
                            // raises a color event for the row, and the next lines raise it once
                            // more.
                            if (colorDialog.ShowDialog() == DialogResult.OK)
                            {
                                this.dataSet.Channels.GetChannel(chNumber).CurveColor = colorDialog.Color;
                                this.UpdateGuiChannel(chNumber);

                                if (ChannelPropertyChanged != null)
                                {
                                    this.ChannelPropertyChanged(this, new ChannelPropertyChangedEventArgs(ChannelProperty.Color, chNumber, myChannel.CurveColor));
                                }
                            }
                        }
                    }
                    else if (cell.OwningColumn == this.colDeviceName || cell.OwningColumn == this.colChannelName)
                    {
                        OnlineDataSet myOnlineDataSet = this.dataSet as OnlineDataSet;
                        if (myOnlineDataSet != null)
                        {
                            if (myOnlineDataSet.IsMeasuring)
                            {
                                // While measuring, the user has to confirm before a channel is
                                // replaced.
                                if (MessageBox.Show(this.currentSession.GetSystemService<IEngineerService>().ParentForm, Strings.InsertNewChannelWhileRunning, Strings.InsertChannel, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) != DialogResult.OK)
                                {
                                    return;
                                }
                            }

                            if (this.isChannelDialogInitializing)
                            {
                                return;
                            }

                            try
                            {
                                this.isChannelDialogInitializing = true;

                                // A new dialog is built whenever the device column is shown;
                                // otherwise the cached instance is reused.
                                if (insertChannelDialog == null || this.ShowDeviceColumn)
                                {
                                    insertChannelDialog = new InsertChannelDialog(this.currentSession, this.showDeviceColumn);
                                }

                                if (insertChannelDialog.ShowDialog() == DialogResult.OK && insertChannelDialog.Variable != null)
                                {
                                    // Replaces whatever channel held this number: the old one is
                                    // removed, a new one is created from the chosen variable, and
                                    // it gets this number's default color.
                                    this.dataSet.Channels.Remove(chNumber);
                                    this.dataSet.Channels.CreateChannel(chNumber, insertChannelDialog.Variable);
                                    this.dataSet.Channels.GetChannel(chNumber).CurveColor = this.defaultColor[chNumber];

                                    this.UpdateGuiChannel(chNumber);

                                    if (ChannelPropertyChanged != null)
                                    {
                                        this.ChannelPropertyChanged(this, new ChannelPropertyChangedEventArgs(ChannelProperty.Color, chNumber, this.dataSet.Channels.GetChannel(chNumber).CurveColor));
                                        this.ChannelPropertyChanged(this, new ChannelPropertyChangedEventArgs(ChannelProperty.VariableName, chNumber, insertChannelDialog.Variable));
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Errors from the dialog or from channel creation go to the
                                // exception service instead of escaping the mouse handler.
                                this.currentSession.GetSystemService<IExceptionService>().ShowDataLoggerError(ex.Message, ex);
                            }
                            finally
                            {
                                this.isChannelDialogInitializing = false;
                            }
                        }
                        else if (this.dataSet is MergeDataSet)
                        {
                            if (this.InsertMergeChannelClicked != null)
                            {
                                this.InsertMergeChannelClicked(this, new MergeChannelClickedEventArgs() { ChannelNumber = chNumber });
                            }
                        }
                    }
                    else if ((cell.OwningColumn == this.colUnit && colDivision.Visible) && this.dataSet is OnlineDataSet)
                    {
                        // The unit dialog edits the channel's variable directly; on OK the row is
                        // refreshed and the new user unit is reported.
                        if (this.dataSet.Channels.Contains(chNumber) && new EditUnitDialog(this.dataSet.Channels.GetChannel(chNumber).Variable).ShowDialog() == DialogResult.OK)
                        {
                            this.UpdateGuiChannel(chNumber);
                            if (ChannelPropertyChanged != null)
                            {
                                this.ChannelPropertyChanged(this, new ChannelPropertyChangedEventArgs(ChannelProperty.Unit, chNumber, this.dataSet.Channels.GetChannel(chNumber).Variable.UserUnit));
                            }
                        }
                    }
                }
            }
        }

      
        /// <summary>
        /// Acts on left clicks only: the edit column goes to OnChooseChannelClick, and the delete
        /// column removes the row's channel after the user confirms.
        /// </summary>
        private void OnChannelCellMouseClick(object sender, MouseEventArgs e)
        {
            int columnIndex = this.channelGrid.HitTest(e.X, e.Y).ColumnIndex;
            int rowIndex = this.channelGrid.HitTest(e.X, e.Y).RowIndex;

            if (columnIndex >= 0 && rowIndex >= 0)
            {
                DataGridViewCell cell = this.channelGrid[columnIndex, rowIndex];
                if (e.Button == MouseButtons.Left && cell != null)
                {
                    if (cell.OwningColumn == this.colEdit)
                    {
						this.OnChooseChannelClick (null, null);
                    }
                    else if (cell.OwningColumn == this.colDelete)
                    {
                        // If the row has no channel, the delete click does nothing, whatever icon
                        // the cell shows.
                        IChannel channel = this.dataSet.Channels.GetChannel(Convert.ToInt32(cell.OwningRow.Cells[WinChannelControl.COLUMN_CHANNEL].Value, CultureInfo.InvariantCulture));

                        if (channel != null)
                        {
                            string message = string.Format(CultureInfo.InvariantCulture, Strings.DataSetDeleteConfirm, channel.Variable.DisplayName);
                            if (MessageBox.Show(message, Strings.Warnung, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.OK)
                            {
                                var myOnlineDataSet = this.dataSet as OnlineDataSet;
                                if (myOnlineDataSet != null)
                                {
                                    // While measuring, subscribers are told the channel is
                                    // invisible before it is removed.
                                    if (myOnlineDataSet.IsMeasuring)
                                    {
                                        ChannelPropertyChanged?.Invoke(this, new ChannelPropertyChangedEventArgs(ChannelProperty.Visibility, channel.ChannelNumber, false));
                                    }
                                }

                                this.dataSet.Channels.Remove(channel.ChannelNumber);
                                // With the channel gone, UpdateGuiChannel resets the row and shows
                                // the disabled delete icon.
                                this.UpdateGuiChannel(channel.ChannelNumber);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works on the first selected row: a merge data set raises InsertMergeChannelClicked, an
        /// online data set opens the insert dialog, and any other data set changes nothing.
        /// </summary>
        private void OnChooseChannelClick(object sender, EventArgs e)
        {
            if (this.channelGrid.SelectedRows.Count > 0)
            {
                DataGridViewRow row = this.channelGrid.SelectedRows[0];

                if (row != null)
                {
                    short chNumber = Convert.ToInt16(row.Cells[COLUMN_CHANNEL].Value, CultureInfo.CurrentCulture);
                    if (this.dataSet is MergeDataSet)
                    {
                        if (this.InsertMergeChannelClicked != null)
                        {
                            this.InsertMergeChannelClicked(this, new MergeChannelClickedEventArgs() { ChannelNumber = chNumber });
                        }

                        return;
                    }

                    OnlineDataSet myOnlineDataSet = this.dataSet as OnlineDataSet;
                    if (myOnlineDataSet != null)
                    {
                        if (myOnlineDataSet.IsMeasuring)
                        {
                            if (MessageBox.Show(this.currentSession.GetSystemService<IEngineerService>().ParentForm, Strings.InsertNewChannelWhileRunning, Strings.InsertChannel, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) != DialogResult.OK)
                            {
                                return;
                            }
                        }

                        if(this.isChannelDialogInitializing)
                        {
                            return;
                        }

                        try
                        {
                            isChannelDialogInitializing = true;

                            if (insertChannelDialog == null || ShowDeviceColumn)
                            {
                                insertChannelDialog = new InsertChannelDialog(this.currentSession, this.ShowDeviceColumn);
                            }                    

                            if (insertChannelDialog.ShowDialog() == DialogResult.OK && insertChannelDialog.Variable != null)
                            {
                                // Same replacement as the double-click path: remove, create from
                                // the chosen variable, then apply the number's default color
                                // before refreshing.
                                this.dataSet.Channels.Remove(chNumber);
                                this.dataSet.Channels.CreateChannel(chNumber, insertChannelDialog.Variable);
                                this.dataSet.Channels.GetChannel(chNumber).CurveColor = this.defaultColor[chNumber];

                                this.UpdateGuiChannel(chNumber);

                                if (ChannelPropertyChanged != null)
                                {
                                    // Here the variable-name event is raised before the color
                                    // event, the reverse of the double-click path.
                                    this.ChannelPropertyChanged(this, new ChannelPropertyChangedEventArgs(ChannelProperty.VariableName, chNumber, insertChannelDialog.Variable));
                                    this.ChannelPropertyChanged(this, new ChannelPropertyChangedEventArgs(ChannelProperty.Color, chNumber, this.defaultColor[chNumber]));
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            this.currentSession.GetSystemService<IExceptionService>().ShowDataLoggerError(ex.Message, ex);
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
        /// Removes the selected row's channel without asking; number 0 is not removed, but its row
        /// is still refreshed.
        /// </summary>
        private void OnDeleteChannelClick(object sender, EventArgs e)
        {
            if (this.channelGrid.SelectedRows.Count > 0)
            {
                DataGridViewRow row = this.channelGrid.SelectedRows[0];
                if (row != null)
                {
                    int number = Convert.ToInt32(row.Cells[COLUMN_CHANNEL].Value, CultureInfo.CurrentCulture);
                    if (number != 0)
                    {
                        this.dataSet.Channels.Remove(number);
                    }

                    this.UpdateGuiChannel(number);
                }
            }
        }

        /// <summary>
        /// Reacts to user edits only, since changes made while isChannelRowUpdating is set are
        /// ignored; it handles the visibility, offset and position columns.
        /// </summary>
        private void channelGrid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (!this.isChannelRowUpdating)
            {
                if (e.ColumnIndex >= 0 && e.RowIndex >= 0)
                {
                    DataGridViewCell cell = this.channelGrid[e.ColumnIndex, e.RowIndex];
                    if (cell != null)
                    {
                        if (cell.OwningColumn == this.colVisible)
                        {
                            int chNumber = Convert.ToInt32(cell.OwningRow.Cells[WinChannelControl.COLUMN_CHANNEL].Value, CultureInfo.CurrentCulture);

                            if (this.dataSet != null)
                            {
                                IChannel channel = this.dataSet.Channels.GetChannel(chNumber);
                                if (channel != null)
                                {
                                    bool visible = Convert.ToBoolean(cell.Value, CultureInfo.CurrentCulture);
                                    bool showParameter = this.currentSession.GetSystemService<IEngineerService>().ShowInvisibleParameter(channel);

                                    // Hiding a channel blanks its ruler cells right away.
                                    if(!visible)
                                    {
                                        this.SetChannelRulerBlankValue(channel.ChannelNumber);
                                    }
                                    // With a subscriber, the control only reports the requested
                                    // visibility and leaves channel.Visible alone; without one it
                                    // sets Visible itself and refreshes the row.
                                    if (ChannelPropertyChanged != null)
                                    {
                                        this.ChannelPropertyChanged(this, new ChannelPropertyChangedEventArgs(ChannelProperty.Visibility, channel.ChannelNumber, (visible && showParameter)));
                                    }
                                    else
                                    {
                                        channel.Visible = visible;
                                        this.UpdateGuiChannel(channel.ChannelNumber);
                                    }
                                }
                            }
                        }
                        else if(cell.OwningColumn == this.colOffset)
                        {
                            int chNumber = Convert.ToInt32(cell.OwningRow.Cells[WinChannelControl.COLUMN_CHANNEL].Value, CultureInfo.CurrentCulture);
                            
                            if (this.dataSet != null)
                            {
                                IChannel channel = this.dataSet.Channels.GetChannel(chNumber);
                                if (channel != null)
                                {
                                    // Turns the stored intern offset into rounded user units as
                                    // invariant text; if the edited text equals it, the method
                                    // returns early, so an unchanged value sets nothing and raises
                                    // no event.
                                    var text = Convert.ToString((Utility.GetRoundedValue((Utility.TransformInternInUser(channel.Variable.DataTypeMinValue, channel.Variable.DataTypeMaxValue, channel.Variable.UserMinValue, channel.Variable.UserMaxValue, Convert.ToDouble(channel.OffsetYInternValue))), channel.UserDecimalPosition)), CultureInfo.InvariantCulture);
                                    if(Convert.ToString(cell.EditedFormattedValue, CultureInfo.InvariantCulture) == text)
                                    {
                                        return;
                                    }
                                    // Parses with the current culture; unparseable text leaves the
                                    // offset unchanged, but the refresh below still rewrites the
                                    // cell from the channel.
                                    if (double.TryParse(cell.EditedFormattedValue.ToString(), out var doubleValue))
                                    {
                                        channel.OffsetYInternValue = channel.Variable.TransformUserInIntern(doubleValue, false);
                                    }
                                    this.UpdateGuiChannel(chNumber);
                                    
                                    if (ChannelPropertyChanged != null)
                                    {
                                        this.ChannelPropertyChanged(this, new ChannelPropertyChangedEventArgs(ChannelProperty.Offset, (short)chNumber, channel.OffsetYInternValue));
                                    }
                                }
                            }
                        }
                        else if (cell.OwningColumn == this.colPosition)
                        {
                            int chNumber = Convert.ToInt32(cell.OwningRow.Cells[WinChannelControl.COLUMN_CHANNEL].Value, CultureInfo.CurrentCulture);

                            if (this.dataSet != null)
                            {
                                IChannel channel = this.dataSet.Channels.GetChannel(chNumber);
                                if (channel != null)
                                {
                                    // The position is stored as parsed; only the displayed value
                                    // is rounded to one decimal when the row is refreshed.
                                    if (double.TryParse(cell.EditedFormattedValue.ToString(), out var doubleValue))
                                    {
                                        channel.YScalePosition = doubleValue;
                                    }
                                    this.UpdateGuiChannel(chNumber);

                                    if (ChannelPropertyChanged != null)
                                    {
                                        this.ChannelPropertyChanged(this, new ChannelPropertyChangedEventArgs(ChannelProperty.Position, (short)chNumber, channel.YScalePosition));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Commits checkbox changes as soon as the cell becomes dirty, so CellValueChanged fires on
        /// the click itself rather than when the user leaves the cell.
        /// </summary>
        private void channelGrid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
			if (this.channelGrid.CurrentCell is DataGridViewCheckBoxCell) 
			{
                this.channelGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }
        #endregion


		/// <summary>
		/// The empty catch keeps a failure to unhook the editing handler from stopping the rest of
		/// disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			try
			{ 
				this.channelGrid.EditingControlShowing -= this.channelGrid_EditingControlShowing;
			}
			catch { }

			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        #region Component Designer generated code

        private IContainer components = null;
        private DataGridViewExtended channelGrid;
        private DataGridViewImageColumn colColor;
        private DataGridViewImageColumn colEdit;
        private DataGridViewImageColumn colDelete;
        private DataGridViewTextBoxColumn colNo;
        private DataGridViewCheckBoxColumn colVisible;
        private DataGridViewTextBoxColumn colDeviceName;
        private DataGridViewTextBoxColumn colChannelName;
        private DataGridViewTextBoxColumn colCodeIndex;
        private DataGridViewTextBoxColumn colDisplayCode;
        private DataGridViewTextBoxColumn colValue;
        private DataGridViewTextBoxColumn colRuler;
        private DataGridViewTextBoxColumn colDifference;
        private DataGridViewTextBoxColumn colUnit;
        private DataGridViewComboBoxColumn colDivision;
        private DataGridViewTextBoxColumn colOffset;
        private DataGridViewTextBoxColumn colPosition;

        /// <summary>
        /// Builds the grid with sixteen columns whose Name values match the COLUMN_ constants,
        /// loads text and layout from resources, and leaves only the visibility, division, offset
        /// and position columns editable; user row adding and deleting are off, so only InitRow
        /// creates rows.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle columnHeadersCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle defaultCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowHeadersCellStyle = new DataGridViewCellStyle();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(WinChannelControl));
            DataGridViewCellStyle colNoCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle colDeviceNameCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle colChannelNameCellStyle = new DataGridViewCellStyle();
            this.channelGrid = new DataGridViewExtended();
            this.colColor = new DataGridViewImageColumn();
            this.colEdit = new DataGridViewImageColumn();
            this.colDelete = new DataGridViewImageColumn();
            this.colNo = new DataGridViewTextBoxColumn();
            this.colVisible = new DataGridViewCheckBoxColumn();
            this.colDeviceName = new DataGridViewTextBoxColumn();
            this.colChannelName = new DataGridViewTextBoxColumn();
            this.colCodeIndex = new DataGridViewTextBoxColumn();
            this.colDisplayCode = new DataGridViewTextBoxColumn();
            this.colValue = new DataGridViewTextBoxColumn();
            this.colRuler = new DataGridViewTextBoxColumn();
            this.colDifference = new DataGridViewTextBoxColumn();
            this.colUnit = new DataGridViewTextBoxColumn();
            this.colDivision = new DataGridViewComboBoxColumn();
            this.colOffset = new DataGridViewTextBoxColumn();
            this.colPosition = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)(this.channelGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // channelGrid
            // 
            this.channelGrid.AllowUserToAddRows = false;
            this.channelGrid.AllowUserToDeleteRows = false;
            this.channelGrid.AllowUserToResizeRows = false;
            this.channelGrid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCellsExceptHeaders;
            this.channelGrid.BackgroundColor = SystemColors.Window;
            columnHeadersCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            columnHeadersCellStyle.BackColor = SystemColors.Control;
            columnHeadersCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            columnHeadersCellStyle.ForeColor = SystemColors.WindowText;
            columnHeadersCellStyle.SelectionBackColor = SystemColors.Highlight;
            columnHeadersCellStyle.SelectionForeColor = SystemColors.HighlightText;
            columnHeadersCellStyle.WrapMode = DataGridViewTriState.False;
            this.channelGrid.ColumnHeadersDefaultCellStyle = columnHeadersCellStyle;
            this.channelGrid.Columns.AddRange(new DataGridViewColumn[] {
            this.colColor,
            this.colEdit,
            this.colDelete,
            this.colNo,
            this.colVisible,
            this.colDeviceName,
            this.colChannelName,
            this.colCodeIndex,
            this.colDisplayCode,
            this.colValue,
            this.colRuler,
            this.colDifference,
            this.colUnit,
            this.colDivision,
            this.colOffset,
            this.colPosition});
            defaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            defaultCellStyle.BackColor = SystemColors.Window;
            defaultCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            defaultCellStyle.ForeColor = SystemColors.ControlText;
            defaultCellStyle.SelectionBackColor = SystemColors.Highlight;
            defaultCellStyle.SelectionForeColor = SystemColors.HighlightText;
            defaultCellStyle.WrapMode = DataGridViewTriState.False;
            this.channelGrid.DefaultCellStyle = defaultCellStyle;
            resources.ApplyResources(this.channelGrid, "channelGrid");
            this.channelGrid.Name = "channelGrid";
            this.channelGrid.NavigateNonReadOnlyCell = false;
            rowHeadersCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            rowHeadersCellStyle.BackColor = SystemColors.Control;
            rowHeadersCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            rowHeadersCellStyle.ForeColor = SystemColors.WindowText;
            rowHeadersCellStyle.SelectionBackColor = SystemColors.Highlight;
            rowHeadersCellStyle.SelectionForeColor = SystemColors.HighlightText;
            rowHeadersCellStyle.WrapMode = DataGridViewTriState.True;
            this.channelGrid.RowHeadersDefaultCellStyle = rowHeadersCellStyle;
            this.channelGrid.RowHeadersVisible = false;
            this.channelGrid.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.channelGrid.RowTemplate.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            this.channelGrid.RowTemplate.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            this.channelGrid.RowTemplate.Resizable = DataGridViewTriState.False;
            this.channelGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // 
            // colColor
            // 
            this.colColor.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            resources.ApplyResources(this.colColor, "colColor");
            this.colColor.ImageLayout = DataGridViewImageCellLayout.Stretch;
            this.colColor.Name = "colColor";
            this.colColor.ReadOnly = true;
            // 
            // colEdit
            // 
            this.colEdit.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
            resources.ApplyResources(this.colEdit, "colEdit");
            this.colEdit.Image = ((Image)(resources.GetObject("colEdit.Image")));
            this.colEdit.Name = "colEdit";
            this.colEdit.ReadOnly = true;
            this.colEdit.Resizable = DataGridViewTriState.False;
            // 
            // colDelete
            // 
            this.colDelete.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
            resources.ApplyResources(this.colDelete, "colDelete");
            this.colDelete.Image = Resources.ChannelGrid_DeleteDisable;
            this.colDelete.Name = "colDelete";
            this.colDelete.ReadOnly = true;
            this.colDelete.Resizable = DataGridViewTriState.False;
            // 
            // colNo
            // 
            this.colNo.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            colNoCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.colNo.DefaultCellStyle = colNoCellStyle;
            resources.ApplyResources(this.colNo, "colNo");
            this.colNo.Name = "colNo";
            this.colNo.ReadOnly = true;
            this.colNo.Resizable = DataGridViewTriState.False;
            this.colNo.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // colVisible
            // 
            this.colVisible.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.colVisible.FalseValue = false;
            resources.ApplyResources(this.colVisible, "colVisible");
            this.colVisible.Name = "colVisible";
            this.colVisible.Resizable = DataGridViewTriState.False;
            this.colVisible.TrueValue = true;
            // 
            // colDeviceName
            // 
            this.colDeviceName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            colDeviceNameCellStyle.WrapMode = DataGridViewTriState.True;
            this.colDeviceName.DefaultCellStyle = colDeviceNameCellStyle;
            resources.ApplyResources(this.colDeviceName, "colDeviceName");
            this.colDeviceName.Name = "colDeviceName";
            this.colDeviceName.ReadOnly = true;
            this.colDeviceName.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // colChannelName
            // 
            this.colChannelName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            colChannelNameCellStyle.WrapMode = DataGridViewTriState.True;
            this.colChannelName.DefaultCellStyle = colChannelNameCellStyle;
            this.colChannelName.FillWeight = 200F;
            resources.ApplyResources(this.colChannelName, "colChannelName");
            this.colChannelName.Name = "colChannelName";
            this.colChannelName.ReadOnly = true;
            this.colChannelName.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // colCodeIndex
            // 
            this.colCodeIndex.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colCodeIndex.FillWeight = 50F;
            resources.ApplyResources(this.colCodeIndex, "colCodeIndex");
            this.colCodeIndex.Name = "colCodeIndex";
            this.colCodeIndex.ReadOnly = true;
            this.colCodeIndex.Resizable = DataGridViewTriState.True;
            this.colCodeIndex.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // colDisplayCode
            // 
            this.colDisplayCode.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colDisplayCode.FillWeight = 150F;
            resources.ApplyResources(this.colDisplayCode, "colDisplayCode");
            this.colDisplayCode.Name = "colDisplayCode";
            this.colDisplayCode.ReadOnly = true;
            this.colDisplayCode.Resizable = DataGridViewTriState.True;
            this.colDisplayCode.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // colValue
            // 
            this.colValue.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colValue.FillWeight = 150F;
            resources.ApplyResources(this.colValue, "colValue");
            this.colValue.Name = "colValue";
            this.colValue.ReadOnly = true;
            this.colValue.Resizable = DataGridViewTriState.True;
            this.colValue.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // colRuler
            // 
            this.colRuler.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colRuler.FillWeight = 150F;
            resources.ApplyResources(this.colRuler, "colRuler");
            this.colRuler.Name = "colRuler";
            this.colRuler.ReadOnly = true;
            this.colRuler.Resizable = DataGridViewTriState.True;
            this.colRuler.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // colDifference
            // 
            this.colDifference.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colDifference.FillWeight = 150F;
            resources.ApplyResources(this.colDifference, "colDifference");
            this.colDifference.Name = "colDifference";
            this.colDifference.ReadOnly = true;
            this.colDifference.Resizable = DataGridViewTriState.True;
            this.colDifference.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // colUnit
            // 
            this.colUnit.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colUnit.FillWeight = 50F;
            resources.ApplyResources(this.colUnit, "colUnit");
            this.colUnit.Name = "colUnit";
            this.colUnit.ReadOnly = true;
            this.colUnit.Resizable = DataGridViewTriState.True;
            this.colUnit.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // colDivision
            // 
            this.colDivision.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colDivision.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;
            this.colDivision.FillWeight = 50F;
            resources.ApplyResources(this.colDivision, "colDivision");
            this.colDivision.Name = "colDivision";
            // 
            // colOffset
            // 
            this.colOffset.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.colOffset, "colOffset");
            this.colOffset.Name = "colOffset";
            // 
            // colPosition
            // 
            this.colPosition.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.colPosition, "colPosition");
            this.colPosition.Name = "colPosition";
            // 
            // WinChannelControl
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.channelGrid);
            this.Name = "WinChannelControl";
            resources.ApplyResources(this, "$this");
            ((ISupportInitialize)(this.channelGrid)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
