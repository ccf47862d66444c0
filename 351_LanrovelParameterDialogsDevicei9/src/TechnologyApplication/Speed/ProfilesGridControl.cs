/*
 * Shows an editable grid of 16 profile rows for a device, one row per 4-bit selector value (0 to
 * 15), with four parameter columns read from and written to parameter index 0x5031 through the
 * parameter manager. Initialize wires the services and builds the grid synchronously, and
 * RefreshGridData rebuilds it later through the background worker, whose work is marshalled back
 * to the UI thread. Building runs CreateColumns, then CreateRows, then InitializeRow for each row,
 * then InitializeValues, which fills each cell from one batch read. Cell edits either open a
 * bit-field dialog or parse the typed value and start an asynchronous write. A monitored value
 * lights the LED of the row whose number matches bits 16 to 19 of that value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Lanrovel.Engineering.ParameterGuiManager.Contracts.Model;
using Lanrovel.Gui.EditControls;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Action.Contracts.Services;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.Psco;
using Lanrovel.Gui.ParameterList;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Model.Device;

namespace Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.Speed
{
    /// <summary>
    /// UserControl for editing profile parameters
    /// </summary>
    public class ProfilesGridControl : UserControl, IProfilesGrid
    {
        /// <summary>
        /// Column positions are taken from the return values of Columns.Add in CreateColumns, so
        /// they are only valid after the grid has been built; with the current order they are 0 for
        /// the LED, 1 to 4 for the bits, 5 empty and 6 for the number.
        /// </summary>
        private int columnIndexLed;
        private int columnIndexBit3;
        private int columnIndexBit2;
        private int columnIndexBit1;
        private int columnIndexBit0;
        private int columnIndexEmpty;
        private int columnIndexNumber;
        /// <summary>
        /// Index of the first of the four parameter columns (7 with the current order); each cell
        /// index minus this value selects the entry in ProfilesGridRow.Parameters and
        /// ParameterValues.
        /// </summary>
        private int columnIndexFirstParameter;
        /// <summary>
        /// Set by InsertRows from the result of InitializeValues and cleared by
        /// ShowWaitingHint(true); while true, the loading panel stays visible as an error hint.
        /// </summary>
        private bool ReadParameterError;
        /// <summary>
        /// Number of parameters whose read failed in the last InitializeValues run; shown in the
        /// error hint text.
        /// </summary>
        private int ReadParameterErrorCount;

        private IContainer components;
        private ParameterDataGridView grid;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn7;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn8;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn9;
        /// <summary>
        /// Monitors device parameters once Initialize has started it;
        /// parameterValueComponent0x5030Sub10 uses it as its source, so LED updates arrive only
        /// while it is running.
        /// </summary>
        private ParameterMonitorComponent parameterMonitorComponent;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn10;
        private Panel panelLoading;
        private Label labelLoading;
        private BackgroundWorker backgroundWorker;
        private ParameterValueComponent parameterValueComponent0x5030Sub10;
        /// <summary>
        /// Hides the error hint once it ticks; the designer sets it to 5000 ms.
        /// </summary>
        private System.Windows.Forms.Timer timerReadError;

        #region properties

        /// <summary>
        /// True from construction until the first build finishes, and again during a refresh or
        /// while the error hint is shown; grid_CellBeginEdit refuses edits while it is set.
        /// </summary>
        public bool IsDataLoading { get; private set; }

        private IActionManager ActionManager { get; set; }

        private IParameterManager ParameterManager { get; set; }

        private IDevice Device { get; set; }

        private IApplicationController ApplicationController { get; set; }

        private IConnectionManager ConnectionManager { get; set; }

        /// <summary>
        /// UI culture of the thread that built the control, reapplied on the worker thread in
        /// backgroundWorker_DoWork.
        /// </summary>
        private CultureInfo CurrentCulture { get; set; }

        #endregion

        #region constructors

        public ProfilesGridControl()
        {
            InitializeComponent();
            // Captured here, on the creating thread, because the background worker thread does not
            // share its UI culture.
            CurrentCulture = Thread.CurrentThread.CurrentUICulture;

            // Calling the SystemAssistant.GetService<IActionManager>() method during the initialization of the MainForm can result in a deadlock
            // when importing a C1P or OLD file.
            // This is because the IActionManager service is created in the Action feature, which can be activated by the Parameter feature, which MainForm depends on.
            // To avoid this issue, check that SystemManager is initialized.
            // refs #112937 #112936
            if (SystemManager.IsInitialized)
            {
                this.ActionManager = SystemManager.GetService<IActionManager>();
                this.ParameterManager = SystemManager.GetService<IParameterManager>();
            }

            // The custom header painting is attached here rather than in InitializeComponent; it
            // only affects header cells of columns 1 to 4.
            grid.CellPainting += grid_CellPainting;
            // Blocks editing until Initialize or a refresh has filled the grid and called
            // ShowWaitingHint(false).
            IsDataLoading = true;
        }
        #endregion

        #region public methods
        /// <summary>
        /// Initializes the control for the given device and inserts the profile rows
        /// </summary>
        public void Initialize(IDevice device)
        {
            // Device has to be set before InsertRows, because CreateColumns reads parameter units
            // and GetRowParameter looks up parameters for this device.
            Device = device;
            parameterMonitorComponent.Initialize(this.Device);
            parameterMonitorComponent.Start();
            // These two services are used by the edit handlers and InitializeValues, so Initialize
            // has to run before the user can interact with the grid.
            ApplicationController = SystemManager.GetService<IApplicationController>();
            ConnectionManager = SystemManager.GetService<IConnectionManager>();

            // Builds the grid on the calling thread; unlike RefreshGridData, this does not go
            // through the background worker.
            InsertRows();

            // InsertRows has just set ReadParameterError; on failure the red hint with the error
            // count is shown and the designer timer hides it, otherwise the loading panel is
            // hidden and RefreshGridDataComplete is raised.
            if (ReadParameterError)
            {
                ShowErrorHint(true);
            }
            else
            {
                ShowWaitingHint(false);
            }
        }

        private void InsertRows()
        {
            // Serialises rebuilds with any other code that locks on the grid; BeginInit and
            // EndInit batch the column and row changes into one layout pass.
            lock (grid)
            {
                ((ISupportInitialize)grid).BeginInit();

                // Columns are created from scratch on every build, so the column index fields are
                // reassigned each time.
                grid.Columns.Clear();
                grid.Rows.Clear();

                try
                {
                    CreateColumns(grid);

                    var rows = CreateRows();
                    grid.Rows.AddRange(rows.ToArray());

                    for (int rowIndex = 0; rowIndex < grid.RowCount; rowIndex++)
                    {
                        // Starts at 7, the first parameter column with the current column order,
                        // and turns those cells into ParameterValueCell so they can hold
                        // IParameterValue objects.
                        for (int columnIndex = 7; columnIndex < grid.ColumnCount; columnIndex++)
                        {
                            grid[columnIndex, rowIndex] = new ParameterValueCell();
                        }
                    }

                    foreach (DataGridViewRow row in grid.Rows)
                    {
                        // Each row carries its ProfilesGridRow in Tag, which CreateRows set; the
                        // later cell lookups all rely on this.
                        InitializeRow(row, row.Tag as ProfilesGridRow);
                    }

                    // False from InitializeValues means at least one read failed; if an exception
                    // is thrown before this line, the flag keeps its previous value.
                    ReadParameterError = !this.InitializeValues(grid);
                }
                catch (Exception e)
                {
                    // Exceptions are only written to the console, and EndInit below still runs
                    // because it follows the catch block.
                    Console.WriteLine("Exception init grid: {0}", e);
                }
                ((ISupportInitialize)grid).EndInit();
            }
        }

        /// <summary>
        /// Occurs before a cell goes into edit mode.
        /// </summary>
        private void grid_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // The LED, bit, empty and number columns are display-only, so editing is cancelled for
            // every column left of the first parameter column.
            if (e.ColumnIndex < columnIndexFirstParameter)
            {
                e.Cancel = true;
                return;
            }

            // Editing is also blocked while the action manager runs anything other than the Any
            // execution level, in live mode, or while data is loading; ApplicationController is
            // only set by Initialize.
            if ((ActionManager != null && ActionManager.ExecutionLevel != ActionManagerExecutionLevel.Any) ||
                ApplicationController.IsSwitchSet(ApplicationSwitches.IsLiveMode) ||
                IsDataLoading)
            {
                // avoid editing during running actions (e.g. device scanning)
                e.Cancel = true;
                return;
            }

            var cell = grid.Rows[e.RowIndex].Cells[e.ColumnIndex];

            IParameter parameter = GetParameter(cell);

            // parameters without write access and string parameters are not edited
            if (parameter != null && (!parameter.Attributes.HasWriteAccess() || parameter.ValueDataType == typeof(string)))
            {
                // Non-writable and string parameters are marked with the read-only colour and
                // never enter edit mode.
                cell.Style.BackColor = Colors.OfflineReadOnlyValue;
                e.Cancel = true;
                return;
            }

            // show colors of cell editor
            if (ConnectionManager.GetConnectionState(Device) == ConnectionState.Online)
            {
                // Only the online case changes the colour here; offline cells keep whatever
                // InitializeValues set.
                cell.Style.BackColor = Colors.DeviceValue;
            }

            // When a dialog editor handled the cell (currently bit fields only), the in-place
            // editor is cancelled and the cell returns to the offline colour, whatever the dialog
            // result was.
            if (ShowParameterEditor(cell))
            {
                cell.Style.BackColor = Colors.OfflineValue;
                e.Cancel = true;
            }
        }

        private void grid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks arrive with row index -1 and are ignored.
            if (e.RowIndex < 0)
            {
                return;
            }

            if (e.ColumnIndex < columnIndexFirstParameter)
            {
                return;
            }

            DataGridViewCell cell = grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
            if (cell == null)
            {
                return;
            }

            // A single click on a parameter cell selects it and starts editing straight away,
            // which leads into grid_CellBeginEdit.
            grid.CurrentCell = cell;
            grid.BeginEdit(true);
        }

        /// <summary>
        /// Maps a cell to its parameter through the row Tag and the column offset; it returns null
        /// for fixed columns, detached cells or rows without a ProfilesGridRow.
        /// </summary>
        private IParameter GetParameter(DataGridViewCell cell)
        {
            IParameter parameter = null;
            if (cell != null && cell.ColumnIndex >= columnIndexFirstParameter)
            {
                if (cell.OwningRow != null)
                {
                    ProfilesGridRow rowOption = cell.OwningRow.Tag as ProfilesGridRow;
                    if (rowOption != null)
                    {
                        // For example, column 9 with the first parameter column at 7 selects
                        // Parameters[2].
                        parameter = rowOption.Parameters[cell.ColumnIndex - columnIndexFirstParameter];
                    }
                }
            }

            return parameter;
        }

        /// <summary>
        /// Uses the same lookup as GetParameter and returns the same Parameters entry, which
        /// ShowParameterEditor and grid_CellParsing then use as the value source.
        /// </summary>
        private IParameter GetParameterValue(DataGridViewCell cell)
        {
            IParameter parameterValue = null;
            if (cell != null && cell.ColumnIndex >= columnIndexFirstParameter)
            {
                if (cell.OwningRow != null)
                {
                    ProfilesGridRow rowOption = cell.OwningRow.Tag as ProfilesGridRow;
                    if (rowOption != null)
                    {
                        parameterValue = rowOption.Parameters[cell.ColumnIndex - columnIndexFirstParameter];
                    }
                }
            }

            return parameterValue;
        }

        /// <summary>
        /// Returns true only when a dialog editor exists for the parameter and was shown; false
        /// tells grid_CellBeginEdit to carry on with normal in-place editing.
        /// </summary>
        private bool ShowParameterEditor(DataGridViewCell cell)
        {
            IParameter parameter = this.GetParameter(cell);
            if (parameter == null)
            {
                return false;
            }

            IParameter parameterValue = this.GetParameterValue(cell);
            if (parameterValue == null)
            {
                return false;
            }

            // GetParameterEditor only returns a BitListForm for bit-field options; every other
            // parameter gets null and is edited inline.
            var editor = GetParameterEditor(parameter);
            if (editor == null)
            {
                return false;
            }

            // The dialog starts from the value the parameter manager reads now, not from the value
            // shown in the cell.
            var currentValue = ParameterManager.Read(parameterValue).ParameterValue;
            editor.Initialize(parameter, parameterValue, currentValue);
            var parameterNotification = new WriteParameterResultNotification(this, cell);
            editor.ParameterResultNotification = parameterNotification;
            // Cancelling the dialog writes nothing; on OK a write is started only if an edited
            // value exists and the cell is not read-only.
            if (editor.ShowDialog(this) == DialogResult.OK)
            {
                IParameterValue parameterValueEdited = editor.EditedParameterValue;
                if (parameterValueEdited != null && !cell.ReadOnly)
                {
                    // The write is asynchronous; the notification object is given this control and
                    // the cell.
                    this.ParameterManager.StartWrite(parameterNotification, parameterValueEdited);
                }
            }

            // True even after a cancelled dialog, so grid_CellBeginEdit still cancels the inline
            // editor.
            return true;
        }

        /// <summary>
        /// Method is called when a cell is left. The value is read again and shown.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // changed value
            grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = Colors.OfflineValue;

            // Reads the parameter again so the cell shows the parameter manager's current value
            // instead of the text that was typed.
            this.RefreshSingleValue(e.ColumnIndex, e.RowIndex);

            grid.Refresh();
        }

        /// <summary>
        /// Turns the edit control's result into an IParameterValue; ParsingApplied is set in both
        /// branches, so the grid never applies its own parsing.
        /// </summary>
        private void grid_CellParsing(object sender, DataGridViewCellParsingEventArgs e)
        {
            var cell = grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
            var parameter = this.GetParameterValue(cell);
            if (parameter == null)
            {
                return;
            }

            var editControl = grid.EditingControl as CellEditControl;
            if (editControl == null)
            {
                return;
            }

            var parameterValue = e.Value as IParameterValue;
            // A write is started only for a valid value that the CellEditControl reports as
            // confirmed.
            if (parameterValue != null && parameterValue.IsValid && editControl.IsValueConfirmed)
            {
                e.ParsingApplied = true;
                ParameterManager.StartWrite(new WriteParameterResultNotification(this, cell), parameterValue);
                e.Value = parameterValue;
                // keep the written value in the row
                var rowOption = grid.Rows[e.RowIndex].Tag as ProfilesGridRow;
                if (rowOption != null)
                {
                    // Keeps the row model in step with the value just sent, using the same
                    // column-to-index offset as GetParameter.
                    rowOption.ParameterValues[e.ColumnIndex - columnIndexFirstParameter] = parameterValue;
                }
            }
            else
            {
                // Invalid or unconfirmed input is discarded and the cell gets back the value read
                // from the parameter manager.
                e.ParsingApplied = true;
                var parameterValueOld = ParameterManager.Read(parameter).ParameterValue;
                e.Value = parameterValueOld;
            }
        }

        /// <summary>
        /// Throws for null; callers check the parameter before calling it.
        /// </summary>
        private static IParameterEditor GetParameterEditor(IParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            IParameterEditor editor = null;
            // Only parameters whose option is an IBitField get a dialog editor.
            if (parameter.Option is IBitField)
            {
                editor = new BitListForm();
            }

            return editor;
        }

        /// <summary>
        /// Does nothing when there is no worker or a refresh is already running, so overlapping
        /// calls are dropped rather than queued.
        /// </summary>
        public void RefreshGridData()
        {
            if (this.backgroundWorker == null)
            {
                return;
            }

            if (this.backgroundWorker.IsBusy)
            {
                return;
            }

            // The hint is shown first so that IsDataLoading blocks edits while the rebuild is
            // pending.
            ShowWaitingHint(true);

            // The monitor is stopped during the rebuild and restarted in
            // backgroundWorker_RunWorkerCompleted.
            AbortReadParameterValues();
            parameterMonitorComponent.Stop();
            // DoWork marshals InsertRows back to the UI thread, and RunWorkerCompleted then shows
            // the error hint or the finished state.
            this.backgroundWorker.RunWorkerAsync();
        }

        public event EventHandler RefreshGridDataComplete;

        #endregion

        #region internal methods
        /// <summary>
        /// Centres the panel over the control when it is shown; hiding it clears IsDataLoading and
        /// raises RefreshGridDataComplete even when the error hint is kept visible.
        /// </summary>
        private void ShowWaitingHint(bool show)
        {
            if (show)
            {
                IsDataLoading = true;
                // The error flag is cleared here so that the following InsertRows decides it
                // again.
                ReadParameterError = false;
                // Integer centring: for example, a 703-pixel-wide control and a 200-pixel panel
                // give x = 251.
                int x = (this.Width - this.panelLoading.Width) / 2;
                int y = (this.Height - this.panelLoading.Height) / 2;
                this.panelLoading.Location = new Point(x, y);
                this.panelLoading.BackColor = Color.White;
                this.labelLoading.Text = Resource.LoadParameter;
                this.panelLoading.Visible = true;
            }
            else
            {
                IsDataLoading = false;
                // After a failed read the panel stays up, because ShowErrorHint is about to reuse
                // it.
                if (!this.ReadParameterError)
                {
                    this.panelLoading.Visible = false;
                }
                //raise event when inserting is finish.
                if (RefreshGridDataComplete != null)
                {
                    // Raised on every completion, including Initialize and builds where a read
                    // failed.
                    RefreshGridDataComplete(this, new EventArgs());
                }
            }
        }
        /// <summary>
        /// Reuses the loading panel with a red background and the failure count; showing it sets
        /// IsDataLoading, so edits stay blocked until timerReadError_Tick hides it.
        /// </summary>
        private void ShowErrorHint(bool show)
        {
            if (show)
            {
                IsDataLoading = true;
                int x = (this.Width - this.panelLoading.Width) / 2;
                int y = (this.Height - this.panelLoading.Height) / 2;
                this.panelLoading.Location = new Point(x, y);
                this.panelLoading.BackColor = Color.Red;
                this.labelLoading.Text = string.Format("{0} {1}", this.ReadParameterErrorCount, Resource.LoadParameterError);
                this.panelLoading.Visible = true;
                // Enables the timer currently held in timerReadError; its Tick calls
                // ShowErrorHint(false).
                this.timerReadError.Enabled = true;
            }
            else
            {
                IsDataLoading = false;
                this.panelLoading.Visible = false;
            }
        }

        /// <summary>
        /// Runs on the UI thread after the rebuild; the monitor is restarted before the hint is
        /// updated.
        /// </summary>
        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Start parameter monitor
            parameterMonitorComponent.Start();
            ShowWaitingHint(false);

            // A fresh 5000 ms timer replaces the field before the error hint is shown, and the
            // hint then enables that new timer.
            if (this.ReadParameterError)
            {
                this.timerReadError = new System.Windows.Forms.Timer();
                this.timerReadError.Interval = 5000;
                this.timerReadError.Tick += this.timerReadError_Tick;
                this.timerReadError.Enabled = true;

                ShowErrorHint(true);
            }
        }

        /// <summary>
        /// Runs on the worker thread; the rebuild itself touches controls, so it is invoked on the
        /// UI thread when InvokeRequired is true.
        /// </summary>
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Gives the worker thread the culture captured in the constructor.
            Thread.CurrentThread.CurrentUICulture = CurrentCulture;

            // The rebuild is marshalled to the UI thread when needed, whatever the application
            // frame.
            if (this.InvokeRequired)
            {
                //This code is only needed if this backgroundworker is done within the main windows form of the application.
                //Fix for #7235 VisuObjectDialogs: crash in devicdialog item selection, if not fixed #13487 is active

                this.Invoke(
                            (MethodInvoker)delegate
                                {
                                    this.InsertRows();
                                });
            }
            else
            {
                this.InsertRows();
            }
        }

        /// <summary>
        /// Only requests cancellation; DoWork never checks CancellationPending, so a running
        /// rebuild continues to the end.
        /// </summary>
        public void AbortReadParameterValues()
        {
            if (this.backgroundWorker != null)
            {
                this.backgroundWorker.CancelAsync();
            }
        }

        /// <summary>
        /// Creates the columns of the fixed profile positioning grid.
        /// </summary>
        private void CreateColumns(DataGridView dataGridView)
        {
            // The column order below sets all column index fields; InsertRows (from index 7), the
            // alignment and padding loops and grid_CellPainting (1 to 4) depend on it.
            dataGridView.Columns.Clear();

            // The image column has no header text and shows the LED state written by InitializeRow
            // and the 0x5030 sub 10 handler.
            this.columnIndexLed = dataGridView.Columns.Add(
                new DataGridViewImageColumn()
                {
                    Name = string.Empty,
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                    ReadOnly = true,
                    Width = 25,
                });

            //Create Binary Digit Columns

            this.columnIndexBit3 = dataGridView.Columns.Add(
                new DataGridViewTextBoxColumn()
                {
                    Name = "19",
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                    ReadOnly = false,
                    Width = 20,
                });

            this.columnIndexBit2 = dataGridView.Columns.Add(
                new DataGridViewTextBoxColumn()
                {
                    Name = "18",
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                    ReadOnly = false,
                    Width = 20,
                });

            this.columnIndexBit1 = dataGridView.Columns.Add(
                new DataGridViewTextBoxColumn()
                {
                    Name = "17",
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                    ReadOnly = false,
                    Width = 20,
                });

            this.columnIndexBit0 = dataGridView.Columns.Add(
                new DataGridViewTextBoxColumn()
                {
                    Name = "16",
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                    ReadOnly = false,
                    Width = 20,
                });

            this.columnIndexEmpty = dataGridView.Columns.Add(
                new DataGridViewTextBoxColumn()
                {
                    Name = string.Empty,
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                    ReadOnly = false,
                    Width = 20,
                });

            this.columnIndexNumber = dataGridView.Columns.Add(
                new DataGridViewTextBoxColumn()
                {
                    Name = Resource.NumberShort,
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                    ReadOnly = false,
                    Width = 25,
                });

            // The four parameter columns map to 0x5031 sub 3 to 6 for row 0, the same subindices
            // GetRowParameter uses for that row; each header adds the unit read for that subindex.
            this.columnIndexFirstParameter = dataGridView.Columns.Add(
                new ParameterValueColumn()
                {
                    Name = Resource.TaSpeedProfileProfileVelocity + Environment.NewLine + Defines.GetParameterUnit(Device, new IndexId(0x5031, 3)),
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                    ReadOnly = false,
                    Width = 138,
                });

            dataGridView.Columns.Add(
                new ParameterValueColumn()
                {
                    Name = Resource.TaSpeedProfileProfileAcceleration + Environment.NewLine + Defines.GetParameterUnit(Device, new IndexId(0x5031, 4)),
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                    ReadOnly = false,
                    Width = 138,
                });

            dataGridView.Columns.Add(
                new ParameterValueColumn()
                {
                    Name = Resource.TaSpeedProfileProfileDeceleration + Environment.NewLine + Defines.GetParameterUnit(Device, new IndexId(0x5031, 5)),
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                    ReadOnly = false,
                    Width = 138,
                });

            dataGridView.Columns.Add(
                new ParameterValueColumn()
                {
                    Name = Resource.TaSpeedProfileProfileJerk + Environment.NewLine + Defines.GetParameterUnit(Device, new IndexId(0x5031, 6)),
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                    ReadOnly = false,
                    Width = 138,
                });

            //Set Text Alignment for several colums to Center
            for (int x = 1; x < 7; x++)
            {
                // Indices 1 to 6 cover the four bit columns, the empty column and the number
                // column.
                dataGridView.Columns[x].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }

            //Set Padding to 0 for the bit columns and the empty column
            for (int x = 1; x < 6; x++)
            {
                // Indices 1 to 5 cover the bit columns and the empty column, whose narrow headers
                // would otherwise lose space to padding.
                dataGridView.Columns[x].HeaderCell.Style.Padding = new Padding(0, 0, 0, 0);
            }
        }

        /// <summary>
        /// Get Parameter from controller. This function maps the column and row indices to the parameterindices on the controller.
        /// </summary>
        /// <param name="columnIndex"></param>
        /// <param name="rowindex"></param>
        /// <returns></returns>
        private IParameter GetRowParameter(int columnIndex, int rowindex)
        {
            // Maps a row and column to a subindex of 0x5031: row 0 starts at 3, every other row at
            // 12 + 11 × row, and the column is added to that.
            int X= 0;
            if (rowindex == 0)
            {
                X = 3;
            }
            else
            {
                // For example, row 1 starts at 23, so its columns use 23 to 26; row 15 starts at
                // 177, so its columns use 177 to 180.
                X = 12 + 11 * rowindex;
            }

            X += columnIndex;
            // The parameter manager decides what happens when the device has no such parameter;
            // the result is stored in the row unchecked.
            return this.ParameterManager.GetParameter(Device, new IndexId(0x5031, X));
        }

        /// <summary>
        /// Creates the rows for the fixed profile positioning grid.
        /// </summary>
        private IEnumerable<DataGridViewRow> CreateRows()
        {
            var rowList = new List<DataGridViewRow>();

            // Creates exactly 16 rows, one for each 4-bit value 0 to 15.
            for (int number = 0; number < 16; number++)
            {
                var polRow = new ProfilesGridRow(4);
                polRow.Number = number;
                // The low four bits of the number become Bit0 to Bit3; for example, number 6 gives
                // Bit3 = 0, Bit2 = 1, Bit1 = 1, Bit0 = 0.
                var binarray = new BitArray(BitConverter.GetBytes((uint)number));
                polRow.Bit0 = binarray.Get(0);
                polRow.Bit1 = binarray.Get(1);
                polRow.Bit2 = binarray.Get(2);
                polRow.Bit3 = binarray.Get(3);

                // Four parameters per row, matching the four ParameterValueColumns and the size
                // passed to ProfilesGridRow.
                for (int x = 0; x < 4; x++)
                {
                    IParameter parameter = GetRowParameter(x, number);
                    polRow.Parameters[x] = parameter;
                }

                //Set InitialParameterIndex
                polRow.FirstParameterColumnIndex = this.columnIndexFirstParameter;

                // The row model travels in Tag; the cells are created when AddRange places the
                // rows into the grid.
                var row = new DataGridViewRow() { Tag = polRow };
                rowList.Add(row);
            }

            return rowList;
        }

        /// <summary>
        /// Initializes a single row of the profile positioning grid.
        /// </summary>
        public void InitializeRow(DataGridViewRow row, ProfilesGridRow gridRow)
        {
            // Every row starts with the grey LED until the monitored value selects one.
            row.Cells[this.columnIndexLed].Value = Resource.LED_off_grey_16x16;
            row.Cells[this.columnIndexBit3].Value = gridRow.Bit3 ? "1" : "0";
            row.Cells[this.columnIndexBit2].Value = gridRow.Bit2 ? "1" : "0";
            row.Cells[this.columnIndexBit1].Value = gridRow.Bit1 ? "1" : "0";
            row.Cells[this.columnIndexBit0].Value = gridRow.Bit0 ? "1" : "0";
            row.Cells[this.columnIndexNumber].Value = gridRow.Number.ToString();
            row.ReadOnly = false;

            // Each parameter cell starts with a value built from the parameter's default device
            // value, and invalid defaults leave the cell empty; a null parameter would fail here,
            // inside InsertRows' try block.
            for (int x = 0; x < gridRow.Parameters.Length; x++)
            {
                IParameterValue parameterValue =
                    ParameterManager.CreateParameterValue(
                        gridRow.Parameters[x],
                        null,
                        gridRow.Parameters[x].DefaultValue.DeviceValue);

                // Initialize parameter value with the default value of the parameter
                if (parameterValue.IsValid)
                {
                    // Only a placeholder: InitializeValues overwrites it with the read or default
                    // value for writable non-string parameters and with an empty string for the
                    // others.
                    row.Cells[this.columnIndexFirstParameter + x].Value = parameterValue;
                }
            }
        }

        /// <summary>
        /// Entry point for write results on a cell; the result is shown online unless its data
        /// source is Offline.
        /// </summary>
        public void NotifyWriteResult(DataGridViewCell cell, IParameterResult parameterResult)
        {
            this.ShowValue(cell, parameterResult.ParameterValue, parameterResult.DataSource != ParameterValueDataSource.Offline);
        }

        /// <summary>
        /// Skips null cells and forwards to UpdateValueCell.
        /// </summary>
        private void ShowValue(DataGridViewCell cell, IParameterValue parameterValue, bool isOnlineValue)
        {
            if (cell == null)
            {
                return;
            }

            this.UpdateValueCell(cell, parameterValue, isOnlineValue);
        }

        /// <summary>
        /// Protected virtual so a subclass can change how a result is shown; here the cell only
        /// takes the value.
        /// </summary>
        protected virtual void UpdateValueCell(DataGridViewCell cell, IParameterValue parameterValue, bool isOnlineValue)
        {
            if (cell == null)
            {
                return;
            }

            cell.Value = parameterValue;
        }

        /// <summary>
        /// A failed read paints the cell with the read-error colour and puts the error object into
        /// the cell in place of a value.
        /// </summary>
        public void NotifyOnlineResult(DataGridViewCell cell, IParameterResult parameterResult)
        {
            if (parameterResult.HasError)
            {
                cell.Style.BackColor = Colors.ReadError;
                cell.Value = parameterResult.Error;
            }
            else
            {
                this.ShowValue(cell, parameterResult.ParameterValue, parameterResult.DataSource != ParameterValueDataSource.Offline);
            }
        }

        /// <summary>
        /// Offline values are always passed on as not online.
        /// </summary>
        public void NotifyOfflineValue(DataGridViewCell cell, IParameterValue parameterValue)
        {
            this.ShowValue(cell, parameterValue, false);
        }

        /// <summary>
        /// Read all parameter values from the grid (datasource depends on online/offline mode), and show them.
        /// </summary>
        /// <returns></returns>
        public bool InitializeValues(DataGridView dataGridView)
        {
            // Collects all parameters first so the device is read once for the whole grid, then
            // walks the rows again to fill the cells from the results.
            bool result = true;
            List<IParameter> parameters = new List<IParameter>();
            // The loop bound is the grid field, while the rows come from the argument; InsertRows
            // passes the same grid for both.
            for (int rowIndex = 0; rowIndex < grid.RowCount; rowIndex++)
            {
                if (!dataGridView.Rows[rowIndex].ReadOnly)
                {
                    ProfilesGridRow rowOption = dataGridView.Rows[rowIndex].Tag as ProfilesGridRow;
                    if (rowOption != null)
                    {
                        foreach (var parameter in rowOption.Parameters)
                        {
                            if (parameter != null)
                            {
                                parameters.Add(parameter);
                            }
                        }
                    }
                }
            }

            // One batch read for every collected parameter; results are matched back by IdString,
            // not by position.
            var results = this.ParameterManager.Read(parameters);

            // Reset before counting so the error hint shows only this run's failures.
            this.ReadParameterErrorCount = 0;

            // Rows are rechecked with the same ReadOnly and Tag tests as the collection pass, so
            // both passes visit the same rows.
            for (int rowIndex = 0; rowIndex < grid.RowCount; rowIndex++)
            {
                if (!dataGridView.Rows[rowIndex].ReadOnly)
                {
                    ProfilesGridRow rowOption = dataGridView.Rows[rowIndex].Tag as ProfilesGridRow;
                    if (rowOption != null)
                    {
                        for (int parameterIndex = 0; parameterIndex < rowOption.Parameters.Length; parameterIndex++)
                        {
                            if (rowOption.Parameters[parameterIndex] != null)
                            {
                                var parameter = rowOption.Parameters[parameterIndex];
                                if (parameter.ValueDataType != typeof(string) && parameter.Attributes.HasWriteAccess())
                                {
                                    // A parameter without a matching result keeps the default
                                    // placed by InitializeRow and is neither counted nor
                                    // recoloured.
                                    var result1 = results.FirstOrDefault(o => o.Parameter.Id.IdString == parameter.Id.IdString);
                                    if (result1 != null)
                                    {
                                        if (result1.HasError)
                                        {
                                            result = false;
                                            this.ReadParameterErrorCount++;
                                            // A failed read puts the parameter's default value
                                            // into both the row model and the cell, adds to the
                                            // error count and makes the method return false.
                                            rowOption.ParameterValues[parameterIndex] = result1.Parameter.DefaultValue;
                                            dataGridView.Rows[rowIndex].Cells[this.columnIndexFirstParameter + parameterIndex].Value = result1.Parameter.DefaultValue;
                                        }
                                        else
                                        {
                                            rowOption.ParameterValues[parameterIndex] = result1.ParameterValue;
                                            dataGridView.Rows[rowIndex].Cells[this.columnIndexFirstParameter + parameterIndex].Value = result1.ParameterValue;
                                        }

                                        // In live mode readable cells get the read-only colour,
                                        // matching the edit blocking in grid_CellBeginEdit.
                                        if (this.ApplicationController.IsSwitchSet(ApplicationSwitches.IsLiveMode))
                                        {
                                            dataGridView.Rows[rowIndex].Cells[this.columnIndexFirstParameter + parameterIndex].Style.BackColor = Colors.OfflineReadOnlyValue;
                                        }
                                        else
                                        {
                                            dataGridView.Rows[rowIndex].Cells[this.columnIndexFirstParameter + parameterIndex].Style.BackColor = Colors.OfflineValue;
                                        }
                                    }
                                }
                                else
                                {
                                    // String and non-writable parameters are not filled from the
                                    // read; their cells are emptied and coloured read-only.
                                    dataGridView.Rows[rowIndex].Cells[this.columnIndexFirstParameter + parameterIndex].Value = string.Empty;
                                    dataGridView.Rows[rowIndex].Cells[this.columnIndexFirstParameter + parameterIndex].Style.BackColor = Colors.OfflineReadOnlyValue;
                                }
                            }
                        }
                    }
                }
            }

            // True only if no matched read reported an error.
            return result;
        }

        /// <summary>
        /// Refresh the value of a single cell.
        /// </summary>
        /// <param name="columnIndex"></param>
        /// <param name="rowIndex"></param>
        private void RefreshSingleValue(int columnIndex, int rowIndex)
        {
            // Rows without a ProfilesGridRow, or columns left of the parameter block, are skipped.
            ProfilesGridRow rowOption = grid.Rows[rowIndex].Tag as ProfilesGridRow;     //Get the row from the index

            if (rowOption == null)
            {
                return;
            }

            // For example, column 7 gives offset 0 and column 10 gives offset 3, both inside the
            // four-entry Parameters array.
            if (columnIndex - columnIndexFirstParameter < 0 || rowOption.Parameters.Length < columnIndex - columnIndexFirstParameter) //Check if the index is within a valid range
            {
                return;
            }

            IParameter parameter = rowOption.Parameters[columnIndex - columnIndexFirstParameter];
            // A synchronous read; on error or a null result the cell keeps its current value.
            var results = this.ParameterManager.Read(parameter);
            if (results != null && !results.HasError)
            {
                grid.Rows[rowIndex].Cells[columnIndex].Value = results.ParameterValue;
            }
        }

        /// <summary>
        /// Lights the LED of the row whose number equals bits 16 to 19 of monitored parameter
        /// I5030:10; missing values and error results are ignored.
        /// </summary>
        private void parameterValueComponentparameterValueComponent0x5030Sub10_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
            {
                return;
            }

            if (e.ParameterResult.HasError)
            {
                return;
            }

            // Convert.ToInt32 uses the invariant culture so boxed strings and numbers convert the
            // same way under any UI culture.
            int value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
            // For example, 0x00050000 shifted right 16 and masked with 0xF gives 5, so row 5 turns
            // green; these bits match the columns headed 19 to 16.
            value = (value >> 16) & 0xF;

            // Every other row is reset to grey, so at most one LED is on at a time.
            for (int i = 0; i < grid.RowCount; i++)
            {
                if (i == value)
                {
                    grid.Rows[i].Cells[this.columnIndexLed].Value = Resource.LED_on_green_16x16;
                }
                else
                {
                    grid.Rows[i].Cells[this.columnIndexLed].Value = Resource.LED_off_grey_16x16;
                }
            }
        }

        #endregion

        #region events

        /// <summary>
        /// Paints the headers of columns 1 to 4 (the bit columns) itself, drawing the text at a
        /// fixed offset inside the column's display rectangle.
        /// </summary>
        private void grid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            //Checking Header Cell
            if (e.RowIndex == -1 && e.ColumnIndex > 0 && e.ColumnIndex < 5)
            {
                // Paints the background before the text and sets Handled, so the grid does not
                // draw the default header over it.
                e.PaintBackground(e.ClipBounds, true);
                System.Drawing.Rectangle r = grid.GetColumnDisplayRectangle(e.ColumnIndex, true);
                e.Graphics.DrawString(e.Value.ToString(), this.Font, Brushes.Black, new PointF(r.X + 1, r.Y + 12));
                e.Handled = true;
            }
        }

        /// <summary>
        /// Disables the timer first so the hint is hidden only once per error.
        /// </summary>
        private void timerReadError_Tick(object sender, EventArgs e)
        {
            this.timerReadError.Enabled = false;
            ShowErrorHint(false);
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Standard component disposal; the monitor is also stopped when the control is disposed
        /// with a components container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
                this.parameterMonitorComponent.Stop();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Designer-generated setup: creates the grid, panel, worker, monitor components and timer,
        /// and fixes the control size to 703 × 386, which fits the 702 pixels of column widths set
        /// in CreateColumns.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ProfilesGridControl));
            this.grid = new ParameterDataGridView();
            this.parameterMonitorComponent = new ParameterMonitorComponent(this.components);
            this.panelLoading = new Panel();
            this.labelLoading = new Label();
            this.backgroundWorker = new BackgroundWorker();
            this.parameterValueComponent0x5030Sub10 = new ParameterValueComponent(this.components);
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn5 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn6 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn7 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn8 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn9 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn10 = new DataGridViewTextBoxColumn();
            this.timerReadError = new System.Windows.Forms.Timer(this.components);
            ((ISupportInitialize)this.grid).BeginInit();
            this.panelLoading.SuspendLayout();
            this.SuspendLayout();
            //
            // grid
            //
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.AllowUserToResizeColumns = false;
            this.grid.AllowUserToResizeRows = false;
            this.grid.BorderStyle = BorderStyle.None;
            this.grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.grid, "grid");
            this.grid.MultiSelect = false;
            this.grid.Name = "grid";
            this.grid.RowHeadersVisible = false;
            this.grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.grid.CellBeginEdit += new DataGridViewCellCancelEventHandler(this.grid_CellBeginEdit);
            this.grid.CellClick += new DataGridViewCellEventHandler(this.grid_CellClick);
            this.grid.CellEndEdit += new DataGridViewCellEventHandler(this.grid_CellEndEdit);
            this.grid.CellParsing += new DataGridViewCellParsingEventHandler(this.grid_CellParsing);
            //
            // panelLoading
            //
            this.panelLoading.BackColor = Color.White;
            this.panelLoading.BorderStyle = BorderStyle.FixedSingle;
            this.panelLoading.Controls.Add(this.labelLoading);
            resources.ApplyResources(this.panelLoading, "panelLoading");
            this.panelLoading.Name = "panelLoading";
            //
            // labelLoading
            //
            resources.ApplyResources(this.labelLoading, "labelLoading");
            this.labelLoading.Name = "labelLoading";
            //
            // backgroundWorker
            //
            this.backgroundWorker.WorkerSupportsCancellation = true;
            this.backgroundWorker.DoWork += new DoWorkEventHandler(this.backgroundWorker_DoWork);
            this.backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);
            //
            // parameterValueComponent0x5030Sub10
            //
            this.parameterValueComponent0x5030Sub10.ParameterId = "I5030:10";
            this.parameterValueComponent0x5030Sub10.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x5030Sub10.ParameterResultNotified += new EventHandler<ParameterResultEventArgs>(this.parameterValueComponentparameterValueComponent0x5030Sub10_ParameterResultNotified);
            //
            // dataGridViewTextBoxColumn1
            //
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.Resizable = DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn1.SortMode = DataGridViewColumnSortMode.NotSortable;
            //
            // dataGridViewTextBoxColumn2
            //
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.Resizable = DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn2.SortMode = DataGridViewColumnSortMode.NotSortable;
            //
            // dataGridViewTextBoxColumn3
            //
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.Resizable = DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn3.SortMode = DataGridViewColumnSortMode.NotSortable;
            //
            // dataGridViewTextBoxColumn4
            //
            resources.ApplyResources(this.dataGridViewTextBoxColumn4, "dataGridViewTextBoxColumn4");
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.Resizable = DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn4.SortMode = DataGridViewColumnSortMode.NotSortable;
            //
            // dataGridViewTextBoxColumn5
            //
            resources.ApplyResources(this.dataGridViewTextBoxColumn5, "dataGridViewTextBoxColumn5");
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.Resizable = DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn5.SortMode = DataGridViewColumnSortMode.NotSortable;
            //
            // dataGridViewTextBoxColumn6
            //
            resources.ApplyResources(this.dataGridViewTextBoxColumn6, "dataGridViewTextBoxColumn6");
            this.dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
            this.dataGridViewTextBoxColumn6.Resizable = DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn6.SortMode = DataGridViewColumnSortMode.NotSortable;
            //
            // dataGridViewTextBoxColumn7
            //
            resources.ApplyResources(this.dataGridViewTextBoxColumn7, "dataGridViewTextBoxColumn7");
            this.dataGridViewTextBoxColumn7.Name = "dataGridViewTextBoxColumn7";
            this.dataGridViewTextBoxColumn7.Resizable = DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn7.SortMode = DataGridViewColumnSortMode.NotSortable;
            //
            // dataGridViewTextBoxColumn8
            //
            resources.ApplyResources(this.dataGridViewTextBoxColumn8, "dataGridViewTextBoxColumn8");
            this.dataGridViewTextBoxColumn8.Name = "dataGridViewTextBoxColumn8";
            this.dataGridViewTextBoxColumn8.Resizable = DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn8.SortMode = DataGridViewColumnSortMode.NotSortable;
            //
            // dataGridViewTextBoxColumn9
            //
            resources.ApplyResources(this.dataGridViewTextBoxColumn9, "dataGridViewTextBoxColumn9");
            this.dataGridViewTextBoxColumn9.Name = "dataGridViewTextBoxColumn9";
            this.dataGridViewTextBoxColumn9.Resizable = DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn9.SortMode = DataGridViewColumnSortMode.NotSortable;
            //
            // dataGridViewTextBoxColumn10
            //
            resources.ApplyResources(this.dataGridViewTextBoxColumn10, "dataGridViewTextBoxColumn10");
            this.dataGridViewTextBoxColumn10.Name = "dataGridViewTextBoxColumn10";
            this.dataGridViewTextBoxColumn10.Resizable = DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn10.SortMode = DataGridViewColumnSortMode.NotSortable;
            //
            // timerReadError
            //
            this.timerReadError.Interval = 5000;
            this.timerReadError.Tick += new EventHandler(this.timerReadError_Tick);
            //
            // ProfilesGridControl
            //
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.panelLoading);
            this.Controls.Add(this.grid);
            this.MaximumSize = new Size(703, 386);
            this.MinimumSize = new Size(703, 386);
            this.Name = "ProfilesGridControl";
            resources.ApplyResources(this, "$this");
            ((ISupportInitialize)this.grid).EndInit();
            this.panelLoading.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
