/*
 * Shows an editable table of positioning profile parameters for one device. Each of its 15 rows
 * maps 11 consecutive sub-indices of index 0x5031 and shows its row number both as a number and as
 * four binary digits. Initialize sets up services, starts the parameter monitor and builds the
 * grid on the calling thread; RefreshGridData rebuilds it later through a background worker that
 * hands the rebuild back to the UI thread. Values come from one batch read, and edits run either
 * in the cell or in a bit-list dialog, each starting an asynchronous write through the parameter
 * manager. A monitored status value picks which row LED turns green, and a shared panel reports
 * loading or read failures while IsDataLoading blocks editing.
 */
namespace Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.TablePositioning
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Windows.Forms;
    using Lanrovel.Engineering.ParameterGuiManager.Contracts.Model;
    using Lanrovel.Gui.EditControls;
    using Engineering;
    using Engineering.Action.Contracts.Services;
    using Engineering.ApplicationController.Contracts.Services;
    using Engineering.ConnectionManager.Contracts.Model;
    using Engineering.ConnectionManager.Contracts.Services;
    using Engineering.Device.ControllerPlatform.Gui;
    using Engineering.Parameter.Contracts.Model;
    using Engineering.Parameter.Contracts.Services;
    using Gui.Common;
    using Gui.Deviceixxx.ParameterDialogs.Psco;
    using Gui.ParameterList;
    using Gui.ParameterToolbox;
    using Model.Device;
    using Speed;
    using TechnologyApplication;

    public class ProfilesGridControl : UserControl, IProfilesGrid
    {
        /// <summary>
        /// Fixed column where parameter cells begin. CreateColumns adds seven leading columns (LED,
        /// four bit digits, spacer, number), so this equals the columnIndexFirstParameter field
        /// that CreateColumns computes. InsertRows uses this constant while the lookup and editing
        /// code use the field, so both must change together if leading columns are added or
        /// removed.
        /// </summary>
        private const int ColumnIndexFirstParameter = 7;
        /// <summary>
        /// Number of parameter cells per row, and also the stride between rows in the sub-index
        /// sequence built by GetRowParameter. ProfilesGridRow is created with the same count, and
        /// CreateColumns adds eleven ParameterValueColumn instances.
        /// </summary>
        private const int ParameterInDataGridViewCount = 11;
        /// <summary>
        /// Column indexes returned by Columns.Add in CreateColumns. They stay zero until the first
        /// InsertRows, so InitializeRow, GetParameter and the LED handler depend on the grid having
        /// been built.
        /// </summary>
        private int columnIndexLed;
        private int columnIndexBit3;
        private int columnIndexBit2;
        private int columnIndexBit1;
        private int columnIndexBit0;
        private int columnIndexEmpty;
        private int columnIndexNumber;
        private int columnIndexFirstParameter;

        /// <summary>
        /// Set by InsertRows from the result of InitializeValues and cleared by
        /// ShowWaitingHint(true). Initialize and the worker-completed handler read it to choose
        /// between hiding the panel and showing the error hint.
        /// </summary>
        private bool ReadParameterError;
        /// <summary>
        /// Count of parameters whose batch read returned an error during the last InitializeValues.
        /// It is reset to zero before each count and shown at the start of the error text.
        /// </summary>
        private int ReadParameterErrorCount;

        /// <summary>
        /// Services are fetched only when SystemManager reports that it is initialized; otherwise
        /// ActionManager and ParameterManager stay null. IsDataLoading starts true, so
        /// CellBeginEdit refuses edits until Initialize or a refresh clears it.
        /// </summary>
        public ProfilesGridControl()
            : base()
        {
            this.InitializeComponent();

            // The UI culture is captured here on the creating thread so that
            // backgroundWorker_DoWork can apply it to the worker thread before a rebuild.
            this.CurrentCulture = Thread.CurrentThread.CurrentUICulture;
            if (SystemManager.IsInitialized)
            {
                this.ActionManager = SystemManager.GetService<IActionManager>();
                this.ParameterManager = SystemManager.GetService<IParameterManager>();
            }

            // Custom header painting for the four bit columns is attached here rather than in
            // InitializeComponent.
            this.grid.CellPainting += this.grid_CellPainting;
            this.IsDataLoading = true;
        }

        /// <summary>
        /// Gets or sets a value indicating whether Data is Loading
        /// </summary>
        public bool IsDataLoading { get; private set; }

        /// <summary>
        /// Gets or sets the ActionManager
        /// </summary>
        private IActionManager ActionManager { get; set; }

        /// <summary>
        /// Gets or sets the ParameterManager
        /// </summary>
        private IParameterManager ParameterManager { get; set; }

        /// <summary>
        /// Gets or sets the Device
        /// </summary>
        private IDevice Device { get; set; }

        /// <summary>
        /// Gets or sets the ApplicationController
        /// </summary>
        private IApplicationController ApplicationController { get; set; }

        /// <summary>
        /// Gets or sets the ConnectionManager
        /// </summary>
        private IConnectionManager ConnectionManager { get; set; }

        /// <summary>
        /// Gets or sets the CurrentCulture
        /// </summary>
        private System.Globalization.CultureInfo CurrentCulture { get; set; }

        /// <summary>
        /// Initialize the GridControl
        /// </summary>
        /// <param name="device">device</param>
        public void Initialize(IDevice device)
        {
            // Initialize must run before any editing, because CellBeginEdit reads
            // ApplicationController and ConnectionManager, which are only assigned here. Device
            // must be set before InsertRows, since CreateColumns and GetRowParameter look up
            // parameter names, units and parameters for it.
            this.Device = device;

            // Starting the monitor lets parameterValueComponent0x5030Sub10, which
            // InitializeComponent binds to this monitor, deliver values to the LED handler.
            this.parameterMonitorComponent.Initialize(this.Device);
            this.parameterMonitorComponent.Start();

            this.ApplicationController = SystemManager.GetService<IApplicationController>();
            this.ConnectionManager = SystemManager.GetService<IConnectionManager>();
            // Subscribed after the designer's grid setup, so every width change, including
            // auto-sizing while columns are created, repositions the reference pictures through
            // ColumnWidthChange.
            this.grid.ColumnWidthChanged += new DataGridViewColumnEventHandler(this.GridOnColumnWidthChanged);

            // The first build runs synchronously on the calling thread, unlike RefreshGridData,
            // which goes through the background worker.
            this.InsertRows();
            // On a read error the error hint keeps IsDataLoading true until the timer tick hides
            // it; otherwise ShowWaitingHint(false) clears IsDataLoading and raises
            // RefreshGridDataComplete.
            if (this.ReadParameterError)
            {
                this.ShowErrorHint(true);    
            }
            else
            {
              this.ShowWaitingHint(false);    
            }
        }

        /// <summary>
        /// Forwards to ColumnWidthChange, which measures every column again, so the event arguments
        /// are not needed.
        /// </summary>
        private void GridOnColumnWidthChanged(object sender, DataGridViewColumnEventArgs dataGridViewColumnEventArgs)
        {
            this.ColumnWidthChange();
        }

        /// <summary>
        /// Insert the rows in the table
        /// </summary>
        private void InsertRows()
        {
            // The lock on the grid serialises rebuilds that reach this method from Initialize and
            // from the worker's Invoke. BeginInit and EndInit bracket the whole rebuild so the
            // grid defers its layout until columns, rows and values are in place.
            lock (this.grid)
            {
                ((ISupportInitialize)this.grid).BeginInit();
                // Clearing rows and columns first means every rebuild starts from an empty grid,
                // and CreateColumns then assigns the column index fields again.
                this.grid.Columns.Clear();
                this.grid.Rows.Clear();

                // Any exception is only written to the console and swallowed. EndInit still runs
                // because it sits after the catch, and ReadParameterError keeps whatever value it
                // had before.
                try
                {
                    // Create the GridControl View
                    this.CreateColumns(this.grid);

                    // Insert the rows
                    var createRows = this.CreateRows();
                    // Rows are added only after CreateColumns, because a DataGridView needs its
                    // columns before rows can hold cells.
                    this.grid.Rows.AddRange(createRows.ToArray());

                    // Cells from the first parameter column onward are replaced with
                    // ParameterValueCell objects before InitializeRow assigns values. With 15 rows
                    // and columns 7 to 17, that is 165 cells.
                    for (int rowIndex = 0; rowIndex < this.grid.RowCount; rowIndex++)
                    {
                        for (int columnIndex = ColumnIndexFirstParameter; columnIndex < this.grid.ColumnCount; columnIndex++)
                        {
                            this.grid[columnIndex, rowIndex] = new ParameterValueCell();
                        }
                    }

                    foreach (DataGridViewRow row in this.grid.Rows)
                    {
                        // Each row's Tag holds the ProfilesGridRow built by CreateRows, which
                        // carries the bit flags, the number and the parameter list.
                        this.InitializeRow(row, row.Tag as ProfilesGridRow);
                    }

                    // InitializeValues returns false when at least one matched parameter read
                    // failed, so the flag is true on any counted read error.
                    this.ReadParameterError = !this.InitializeValues(this.grid);
                }
                catch (Exception e)
                {
                    Console.WriteLine(@"Exception init grid: {0}", e);
                }

                ((ISupportInitialize)this.grid).EndInit();
            }
        }

        /// <summary>
        /// Handles the CellBeginEdit event of the grid control
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">The <see cref="System.Windows.Forms.DataGridViewCellCancelEventArgs"/> instance containing the event data</param>
        private void grid_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Columns before the first parameter column (LED, bit digits, spacer, number) are
            // never editable.
            if (e.ColumnIndex < this.columnIndexFirstParameter)
            {
                e.Cancel = true;
                return;
            }

            // Editing is refused in three cases: an action manager is present and its execution
            // level is anything other than SimulationBlockCreation, the application read-only
            // switch is set, or a load is in progress. With no action manager the first test is
            // skipped. ApplicationController must have been set by Initialize before this runs.
            if ((this.ActionManager != null
                && this.ActionManager.ExecutionLevel != ActionManagerExecutionLevel.SimulationBlockCreation)
                || this.ApplicationController.IsSwitchSet(ApplicationSwitches.AppReadOnly)
                || this.IsDataLoading)
            {
                e.Cancel = true;
                return;
            }

            var cell = this.grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
            var parameter = this.GetParameter(cell);

            if (parameter != null)
            {
                // String-typed parameters and parameters without write access are shown grey and
                // cannot be edited; InitializeValues leaves such cells empty.
                if (!parameter.Attributes.HasWriteAccess()
                    || parameter.ValueDataType == typeof(string))
                {
                    cell.Style.BackColor = Colors.OfflineReadOnlyValue;
                    e.Cancel = true;
                    return;
                }
            }

            // While the device is online the cell is coloured as a device value during editing,
            // and CellEndEdit resets it to the offline colour.
            if (this.ConnectionManager.GetConnectionState(this.Device) == ConnectionState.OnLine)
            {
                cell.Style.BackColor = Colors.DeviceValue;
            }

            // If a dialog editor was shown, it has already done the editing and the write, so the
            // in-place edit is cancelled and the colour reset. Otherwise in-place editing
            // continues and grid_CellParsing handles the new value.
            var shown = this.ShowParameterEditor(cell);
            if (shown)
            {
                cell.Style.BackColor = Colors.OfflineValue;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Handles the MouseClick event of the grid control
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">The <see cref="System.Windows.Forms.DataGridViewCellEventArgs"/> instance containing the event data</param>
        private void grid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Row index -1 is the column header row; clicks on it and on the leading non-parameter
            // columns are ignored.
            if (e.RowIndex < 0) ////Header
            {
                return;
            }

            if (e.ColumnIndex < this.columnIndexFirstParameter)
            {
                return;
            }

            var dataGridViewCell = this.grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
            if (dataGridViewCell == null)
            {
                return;
            }

            // Making the clicked cell current and calling BeginEdit starts editing on a single
            // click. BeginEdit raises CellBeginEdit, where all the editability checks are made.
            this.grid.CurrentCell = dataGridViewCell;
            this.grid.BeginEdit(true);
        }

        /// <summary>
        /// Get the parameter of the cell
        /// </summary>
        /// <param name="cell">the cell</param>
        /// <returns>the parameter</returns>
        private IParameter GetParameter(DataGridViewCell cell)
        {
            // The parameter is found by position: column index minus the first parameter column
            // gives the index into the row's Parameters array, so column 7 maps to Parameters[0]
            // and column 17 to Parameters[10]. It stays null for leading columns, cells without a
            // row, and rows whose Tag is not a ProfilesGridRow.
            IParameter parameter = null;
            if (cell != null && cell.ColumnIndex >= this.columnIndexFirstParameter && cell.OwningRow != null)
            {
                var row = cell.OwningRow.Tag as ProfilesGridRow;
                if (row != null)
                {
                    parameter = row.Parameters[cell.ColumnIndex - this.columnIndexFirstParameter];
                }
            }

            return parameter;
        }

        /// <summary>
        /// Get the value parameter of the cell
        /// </summary>
        /// <param name="cell">the cell</param>
        /// <returns>the value parameter</returns>
        private IParameter GetParameterValue(DataGridViewCell cell)
        {
            // Uses the same column-to-index lookup as GetParameter, so for any cell both methods
            // return the same parameter object.
            IParameter parameter = null;
            if (cell != null && cell.ColumnIndex >= this.columnIndexFirstParameter && cell.OwningRow != null)
            {
                var row = cell.OwningRow.Tag as ProfilesGridRow;
                if (row != null)
                {
                    parameter = row.Parameters[cell.ColumnIndex - this.columnIndexFirstParameter];
                }
            }

            return parameter;
        }

        /// <summary>
        /// Show the parameter editor for the cell
        /// </summary>
        /// <param name="cell">the cell</param>
        /// <returns>true if an editor was shown</returns>
        private bool ShowParameterEditor(DataGridViewCell cell)
        {
            // Each of the three null checks returns false, which tells CellBeginEdit that no
            // dialog was shown and in-place editing can go on.
            var parameter = this.GetParameter(cell);
            if (parameter == null)
            {
                return false;
            }

            var valueParameter = this.GetParameterValue(cell);
            if (valueParameter == null)
            {
                return false;
            }

            // Only bit-field parameters get a dialog editor; for every other parameter
            // GetParameterEditor returns null and this method returns false.
            var editor = GetParameterEditor(parameter);
            if (editor == null)
            {
                return false;
            }

            // The editor is seeded with the current value read through the parameter manager. The
            // same notification object, which holds this control and the cell, is given both to
            // the editor and to StartWrite.
            editor.Initialize(parameter, valueParameter, this.ParameterManager.Read(valueParameter).ParameterValue);
            IParameterResultNotification notification = new WriteParameterResultNotification(this, cell);
            editor.ParameterResultNotification = notification;
            // The write starts only when the dialog ends with OK, an edited value exists and the
            // cell is not read-only. Cancelling the dialog still returns true, so the in-place
            // edit is cancelled as well.
            if (editor.ShowDialog(this) == DialogResult.OK)
            {
                var editedValue = editor.EditedParameterValue;
                if (editedValue != null && !cell.ReadOnly)
                {
                    this.ParameterManager.StartWrite(notification, editedValue);
                }
            }

            return true;
        }

        /// <summary>
        /// Handles the CellEndEdit event of the grid control
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">The <see cref="System.Windows.Forms.DataGridViewCellEventArgs"/> instance containing the event data</param>
        private void grid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Runs after both completed and cancelled in-place edits. The cell colour goes back
            // from the editing colour to the offline colour, and the cell is read again from the
            // parameter manager before the grid repaints.
            this.grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = Colors.OfflineValue;
            this.RefreshSingleValue(e.ColumnIndex, e.RowIndex);
            this.grid.Refresh();
        }

        /// <summary>
        /// Handles the CellParsing event of the grid control
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">The <see cref="System.Windows.Forms.DataGridViewCellParsingEventArgs"/> instance containing the event data</param>
        private void grid_CellParsing(object sender, DataGridViewCellParsingEventArgs e)
        {
            // Turns the edit control's result into the cell value. A valid IParameterValue
            // confirmed by the CellEditControl is written asynchronously and stored in the row's
            // ParameterValues at the same index GetParameter uses. Any other result, including an
            // unconfirmed edit, is replaced by a fresh read, so the cell shows the stored value
            // again. ParsingApplied is set in both cases so the grid skips its own parsing.
            var cell = this.grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
            var parameter = this.GetParameterValue(cell);
            if (parameter == null)
            {
                return;
            }

            // Without a CellEditControl as the editing control, the event is left untouched and
            // the grid's default parsing applies.
            var cellEditControl = this.grid.EditingControl as CellEditControl;
            if (cellEditControl == null)
            {
                return;
            }

            var parameterValue = e.Value as IParameterValue;
            if (parameterValue != null && parameterValue.IsValid && cellEditControl.IsValueConfirmed)
            {
                e.ParsingApplied = true;
                this.ParameterManager.StartWrite(new WriteParameterResultNotification(this, cell), parameterValue);
                e.Value = parameterValue;

                var row = this.grid.Rows[e.RowIndex].Tag as ProfilesGridRow;
                if (row != null)
                {
                    row.ParameterValues[e.ColumnIndex - this.columnIndexFirstParameter] = parameterValue;
                }
            }
            else
            {
                e.ParsingApplied = true;
                var parameterResult = this.ParameterManager.Read(parameter);
                var value = parameterResult.ParameterValue;
                e.Value = value;
            }
        }

        /// <summary>
        /// Create the ParameterEditor
        /// </summary>
        /// <param name="parameter">the parameter</param>
        /// <returns>the parameter editor</returns>
        private static IParameterEditor GetParameterEditor(IParameter parameter)
        {
            // Throws ArgumentNullException for null input; ShowParameterEditor already rejects
            // null before it calls here.
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            IParameterEditor editor = null;
            
            // Bit field   
            if (parameter.Option is IBitField)
            {
                // Only a parameter whose Option is an IBitField gets the BitListForm editor; every
                // other parameter yields null.
                editor = new BitListForm();
            }

            return editor;
        }

        /// <summary>
        /// Refresh grid data
        /// </summary>
        public void RefreshGridData()
        {
            // Does nothing when there is no worker or a rebuild is already running, so overlapping
            // refreshes are dropped rather than queued. Otherwise the waiting panel is shown, the
            // monitor is stopped for the rebuild, and the worker runs backgroundWorker_DoWork;
            // backgroundWorker_RunWorkerCompleted restarts the monitor afterwards.
            if (this.backgroundWorker == null)
            {
                return;
            }

            if (this.backgroundWorker.IsBusy)
            {
                return;
            }

            this.ShowWaitingHint(true);
            this.AbortReadParameterValues();
            this.parameterMonitorComponent.Stop();
            this.backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Raised from ShowWaitingHint(false). That runs at the end of Initialize only when no read
        /// failed, but after every background rebuild, including failed ones.
        /// </summary>
        public event EventHandler RefreshGridDataComplete;

        /// <summary>
        /// Show the waiting hint
        /// </summary>
        /// <param name="show">true to show</param>    
        private void ShowWaitingHint(bool show)
        {
            // Showing marks the control as loading, clears the previous read error, and centres
            // the shared panel in white with the loading text. For example, a 400-pixel-wide
            // control and a 200-pixel-wide panel give left = 100. Hiding clears IsDataLoading but
            // leaves the panel visible after a read failure so ShowErrorHint can reuse it, then
            // raises RefreshGridDataComplete.
            if (show)
            {
                this.IsDataLoading = true;
                this.ReadParameterError = false;
                int left = (this.Width - this.panelLoading.Width) / 2;
                int top = (this.Height - this.panelLoading.Height) / 2;
                this.panelLoading.Location = new System.Drawing.Point(left, top);
                this.panelLoading.BackColor = System.Drawing.Color.White;
                this.labelLoading.Text = Resource.LoadParameter;
                this.panelLoading.Visible = true;
            }
            else
            {
                this.IsDataLoading = false;
                if (!this.ReadParameterError)
                {
                    this.panelLoading.Visible = false;    
                }

                if (this.RefreshGridDataComplete != null)
                {
                    this.RefreshGridDataComplete(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Show the error hint
        /// </summary>
        /// <param name="show">true to show</param>    
        private void ShowErrorHint(bool show)
        {
            // Reuses the same panel, centred the same way, in red with the failure count placed
            // before the resource text. It keeps IsDataLoading true so editing stays blocked.
            // Enabling timerReadError makes timerReadError_Tick call this with false after the
            // timer interval, which clears IsDataLoading and hides the panel.
            if (show)
            {
                this.IsDataLoading = true;
                int left = (this.Width - this.panelLoading.Width) / 2;
                int top = (this.Height - this.panelLoading.Height) / 2;
                this.panelLoading.Location = new System.Drawing.Point(left, top);
                this.panelLoading.BackColor = System.Drawing.Color.Red;
                this.labelLoading.Text = string.Format("{0} {1}", this.ReadParameterErrorCount, Resource.LoadParameterError);
                this.panelLoading.Visible = true;

                this.timerReadError.Enabled = true;
            }
            else
            {
                this.IsDataLoading = false;
                this.panelLoading.Visible = false;
            }
        }

        /// <summary>
        /// event handler of the backgroundWorker.RunWorkerCompleted
        /// </summary>
        /// <param name="sender">the sender</param>    
        /// <param name="e">the event args</param>    
        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Restarts the monitor that RefreshGridData stopped. BackgroundWorker raises this
            // completion event on the thread that started the worker, here the UI thread.
            this.parameterMonitorComponent.Start();
            this.ShowWaitingHint(false);
            // ShowWaitingHint(false) left the panel visible because ReadParameterError is set, and
            // the error hint now recolours it and starts the hide timer.
            if (this.ReadParameterError)
            {
                this.ShowErrorHint(true);   
            }
        }

        /// <summary>
        /// background Worker DoWork
        /// </summary>
        /// <param name="sender">the object sender</param>
        /// <param name="e">the do work event args</param>
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The worker thread gets the UI culture captured in the constructor, so any text
            // produced during the rebuild matches the UI language.
            Thread.CurrentThread.CurrentUICulture = this.CurrentCulture;
            // InsertRows touches the grid and other controls, so it is marshalled to the UI thread
            // with Invoke. Invoke blocks the worker until the rebuild finishes, so the worker
            // thread only waits.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => this.InsertRows()));
            }
            else
            {
                this.InsertRows();
            }
        }

        /// <summary>
        /// Abort the reading of the ParameterValues
        /// </summary>
        public void AbortReadParameterValues()
        {
            // Only requests cancellation on the worker. WorkerSupportsCancellation is enabled in
            // InitializeComponent, so CancelAsync does not throw.
            if (this.backgroundWorker != null)
            {
                this.backgroundWorker.CancelAsync();
            }
        }

        /// <summary>
        /// Create the Columns
        /// </summary>
        /// <param name="dataGridView">dataGridView</param>
        private void CreateColumns(DataGridView dataGridView)
        {
            // The order of the Add calls defines every index field: LED image at 0, bit digits 3
            // to 0 at 1 to 4, spacer at 5, number at 6, positioning mode at 7, then ten more
            // parameter columns at 8 to 17. Leading columns use fixed widths, while columns 8
            // onward auto-size to their header with a minimum width.
            dataGridView.Columns.Clear();

            this.columnIndexLed = dataGridView.Columns.Add(
                new DataGridViewImageColumn
                {
                    Name = string.Empty,
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                    ReadOnly = true,
                    Width = 25,
                });

            // The bit columns are headed with the texts "19" down to "16", highest first, and
            // grid_CellPainting draws these headers itself.
            this.columnIndexBit3 = dataGridView.Columns.Add(
               new DataGridViewTextBoxColumn
               {
                   Name = "19",
                   AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                   SortMode = DataGridViewColumnSortMode.NotSortable,
                   ReadOnly = false,
                   Width = 20,
               });

            this.columnIndexBit2 = dataGridView.Columns.Add(
               new DataGridViewTextBoxColumn
               {
                   Name = "18",
                   AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                   SortMode = DataGridViewColumnSortMode.NotSortable,
                   ReadOnly = false,
                   Width = 20,
               });

            this.columnIndexBit1 = dataGridView.Columns.Add(
               new DataGridViewTextBoxColumn
               {
                   Name = "17",
                   AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                   SortMode = DataGridViewColumnSortMode.NotSortable,
                   ReadOnly = false,
                   Width = 20,
               });

            this.columnIndexBit0 = dataGridView.Columns.Add(
               new DataGridViewTextBoxColumn
               {
                   Name = "16",
                   AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                   SortMode = DataGridViewColumnSortMode.NotSortable,
                   ReadOnly = false,
                   Width = 20,
               });
   
            this.columnIndexEmpty = dataGridView.Columns.Add(
               new DataGridViewTextBoxColumn
               {
                   Name = string.Empty,
                   AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                   SortMode = DataGridViewColumnSortMode.NotSortable,
                   ReadOnly = false,
                   Width = 20,
               });

            this.columnIndexNumber = dataGridView.Columns.Add(
                new DataGridViewTextBoxColumn
                {
                    Name = Resource.NumberShort,
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                    ReadOnly = false,
                    Width = 25,
                });

            this.columnIndexFirstParameter = dataGridView.Columns.Add(
                new ParameterValueColumn
                {
                    Name = Resource.TaTpProfilesPositioningMode,
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                    ReadOnly = false,
                    Width = 190,
                });

            // Header text for the remaining parameter columns is the device's parameter display
            // name with any bracketed number removed, plus the unit on a second line. 20529 is
            // 0x5031, so sub-indices 22 to 31 are the parameters at column positions 1 to 10 of
            // row 1 in GetRowParameter.
            dataGridView.Columns.Add(new ParameterValueColumn
            {
                Name = HeadlineWithoutBrackets(Device, new IndexId(20529, 22))
                       + Environment.NewLine + Defines.GetParameterUnit(this.Device, new IndexId(20529, 22)),
                AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                ReadOnly = false,
                Resizable = DataGridViewTriState.True,
                MinimumWidth = 130,
            });

            dataGridView.Columns.Add(new ParameterValueColumn
            {
                Name = HeadlineWithoutBrackets(Device, new IndexId(20529, 23))
                       + Environment.NewLine + Defines.GetParameterUnit(this.Device, new IndexId(20529, 23)),
                AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                ReadOnly = false,
                MinimumWidth = 130,
            });

            dataGridView.Columns.Add(new ParameterValueColumn
            {
                Name = HeadlineWithoutBrackets(Device, new Engineering.Parameter.Contracts.Model.IndexId(20529, 24)) + Environment.NewLine + Defines.GetParameterUnit(this.Device, new Engineering.Parameter.Contracts.Model.IndexId(20529, 24)),
                AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                ReadOnly = false,
                MinimumWidth = 80,
            });

            dataGridView.Columns.Add(new ParameterValueColumn
            {
                Name = HeadlineWithoutBrackets(Device, new IndexId(20529, 25)) + Environment.NewLine + Defines.GetParameterUnit(this.Device, new IndexId(20529, 25)),
                AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                ReadOnly = false,
                MinimumWidth = 80,
            });

            dataGridView.Columns.Add(new ParameterValueColumn
            {
                Name = HeadlineWithoutBrackets(Device, new IndexId(20529, 26)) + Environment.NewLine + Defines.GetParameterUnit(this.Device, new IndexId(20529, 26)),
                AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                ReadOnly = false,
                MinimumWidth = 80,
            });

            dataGridView.Columns.Add(new ParameterValueColumn
            {
                Name = HeadlineWithoutBrackets(Device, new IndexId(20529, 27)) + Environment.NewLine + Defines.GetParameterUnit(this.Device, new IndexId(20529, 27)),
                AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                ReadOnly = false,
                MinimumWidth = 80,
            });

            dataGridView.Columns.Add(new ParameterValueColumn
            {
                Name = HeadlineWithoutBrackets(Device, new IndexId(20529, 28)) + Environment.NewLine + Defines.GetParameterUnit(this.Device, new IndexId(20529, 28)),
                AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                ReadOnly = false,
                MinimumWidth = 80,
            });

            dataGridView.Columns.Add(new ParameterValueColumn
            {
                Name = HeadlineWithoutBrackets(Device, new IndexId(20529, 29)) + Environment.NewLine + Defines.GetParameterUnit(this.Device, new IndexId(20529, 29)),
                AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                ReadOnly = false,
                MinimumWidth = 80,
            });

            // The last two parameter headers have no unit line.
            dataGridView.Columns.Add(new ParameterValueColumn
            {
                Name = HeadlineWithoutBrackets(Device, new IndexId(20529, 30)) ,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                ReadOnly = false,
                MinimumWidth = 80,
            });

            dataGridView.Columns.Add(new ParameterValueColumn
            {
                Name = HeadlineWithoutBrackets(Device, new IndexId(20529, 31)) ,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                ReadOnly = false,
                MinimumWidth = 80,
            });

            // Columns 1 to 6 (four bit digits, spacer and number) are centred; the LED column and
            // the parameter columns keep their default alignment.
            for (var i = 1; i < 7; i++)
            {
                dataGridView.Columns[i].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }
        }

        /// <summary>
        /// Sub-index = 21 + 11 × (rowIndex − 1) + columnIndex, with a one-based rowIndex and a
        /// zero-based columnIndex. Row 1 covers 21 to 31 and row 2 starts at 32; row 15, column 10
        /// gives 21 + 154 + 10 = 185. The parameter is looked up under index 0x5031 for the current
        /// device.
        /// </summary>
        private IParameter GetRowParameter(int columnIndex, int rowIndex)
        {
            int indexId = 21 + ParameterInDataGridViewCount * (rowIndex - 1);
            indexId += columnIndex;

            var parameter = this.ParameterManager.GetParameter(this.Device, new IndexId(0x5031, indexId));

            return parameter;
        }

        /// <summary>
        /// Create the Rows
        /// </summary>
        /// <returns>the row</returns>
        private IEnumerable<DataGridViewRow> CreateRows()
        {
            // Builds 15 rows numbered 1 to 15. Each row's four bit flags are the low four bits of
            // its number; for example, number 5 (binary 0101) sets Bit0 and Bit2 and is shown as
            // 0, 1, 0, 1 in columns Bit3 to Bit0.
            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            for (int rowIndex = 1; rowIndex < 16; rowIndex++)
            {
                var gridRow = new ProfilesGridRow(11)
                {
                    Number = rowIndex,
                };

                // BitArray starts at the least significant bit of the first byte, and BitConverter
                // uses the machine's byte order, so on a little-endian machine Get(0) is the
                // lowest bit of the number.
                BitArray array = new BitArray(BitConverter.GetBytes((uint)rowIndex));
                gridRow.Bit0 = array.Get(0);
                gridRow.Bit1 = array.Get(1);
                gridRow.Bit2 = array.Get(2);
                gridRow.Bit3 = array.Get(3);
                for (int parameterIndex = 0; parameterIndex < ParameterInDataGridViewCount; parameterIndex++)
                {
                    var parameter = this.GetRowParameter(parameterIndex, rowIndex);
                    gridRow.Parameters[parameterIndex] = parameter;
                }

                // Uses the field set by CreateColumns, so CreateColumns must run first; InsertRows
                // keeps that order.
                gridRow.FirstParameterColumnIndex = this.columnIndexFirstParameter;
                var rowGrid = new DataGridViewRow
                {
                    Tag = gridRow,
                };

                rows.Add(rowGrid);
            }

            return rows;
        }

        /// <summary>
        /// Initialize the dataGridView Row
        /// </summary>
        /// <param name="row">the rows</param>
        /// <param name="gridRow">the gridRow instance</param>
        public void InitializeRow(DataGridViewRow row, ProfilesGridRow gridRow)
        {
            // Every row starts with the grey LED, and the LED handler later switches one row to
            // green. Parameter cells are first filled with values created from each parameter's
            // default device value; an invalid value leaves the cell unchanged. InitializeValues
            // then overwrites these cells with read values.
            row.Cells[this.columnIndexLed].Value = Resource.LED_off_grey_16x16;
            row.Cells[this.columnIndexBit3].Value = gridRow.Bit3 ? "1" : "0";
            row.Cells[this.columnIndexBit2].Value = gridRow.Bit2 ? "1" : "0";
            row.Cells[this.columnIndexBit1].Value = gridRow.Bit1 ? "1" : "0";
            row.Cells[this.columnIndexBit0].Value = gridRow.Bit0 ? "1" : "0";
            row.Cells[this.columnIndexNumber].Value = gridRow.Number.ToString();
            // Clearing ReadOnly matters because InitializeValues skips read-only rows entirely.
            row.ReadOnly = false;

            for (int index = 0; index < gridRow.Parameters.Length; index++)
            {
                var parameterValue = this.ParameterManager.CreateParameterValue(gridRow.Parameters[index], null, gridRow.Parameters[index].DefaultValue.DeviceValue);
                if (parameterValue.IsValid)
                {
                    row.Cells[this.columnIndexFirstParameter + index].Value = parameterValue;
                }
            }
        }

        /// <summary>
        /// Notify the write result
        /// </summary>
        /// <param name="cell">the cell</param>
        /// <param name="parameterResult">the parameter result</param>
        public void NotifyWriteResult(DataGridViewCell cell, IParameterResult parameterResult)
        {
            // The value counts as online unless the result's data source is the cache.
            this.ShowValue(cell, parameterResult.ParameterValue, parameterResult.DataSource != ParameterValueDataSource.Cache);
        }

        /// <summary>
        /// Show the value
        /// </summary>
        /// <param name="cell">the cell</param>
        /// <param name="parameterValue">the parameter value</param>
        /// <param name="isOnlineValue">true if online</param>
        private void ShowValue(DataGridViewCell cell, IParameterValue parameterValue, bool isOnlineValue)
        {
            // A null cell is ignored here; otherwise the work goes to UpdateValueCell, which
            // subclasses can override to change how values are shown.
            if (cell == null)
            {
                return;
            }

            this.UpdateValueCell(cell, parameterValue, isOnlineValue);
        }

        /// <summary>
        /// Update the value cell
        /// </summary>
        /// <param name="cell">the cell</param>
        /// <param name="parameterValue">the parameter value</param>
        /// <param name="isOnlineValue">true if online</param>
        protected virtual void UpdateValueCell(DataGridViewCell cell, IParameterValue parameterValue, bool isOnlineValue)
        {
            // The base implementation only assigns the value; isOnlineValue is available to
            // overrides.
            if (cell == null)
            {
                return;
            }

            cell.Value = parameterValue;
        }

        /// <summary>
        /// Notifies an error while reading the online value
        /// </summary>
        /// <param name="cell">the cell</param>
        /// <param name="parameterResult">the parameter result</param>
        public void NotifyOnlineResult(DataGridViewCell cell, IParameterResult parameterResult)
        {
            // A failed read marks the cell with the read-error colour and shows the error itself
            // as the cell value instead of a parameter value.
            if (parameterResult.HasError)
            {
                cell.Style.BackColor = Colors.ReadError;
                cell.Value = parameterResult.Error;
                return;
            }

            this.ShowValue(cell, parameterResult.ParameterValue, parameterResult.DataSource != ParameterValueDataSource.Cache);
        }

        /// <summary>
        /// Notifies an error while reading the offline value
        /// </summary>
        /// <param name="cell">the cell</param>
        /// <param name="parameterValue">the parameter value</param>
        public void NotifyOfflineValue(DataGridViewCell cell, IParameterValue parameterValue)
        {
            // Offline values are always passed on as not online.
            this.ShowValue(cell, parameterValue, false);
        }

        /// <summary>
        /// Initialize the values of the grid
        /// </summary>
        /// <param name="dataGridView">the dataGridView</param>
        /// <returns>true if all parameter ok</returns>
        public bool InitializeValues(DataGridView dataGridView)
        {
            // Works in two passes: it first gathers every non-null parameter of editable rows for
            // one batch Read, then walks the same rows and matches results back by parameter Id
            // string. Returns false if any matched result had an error. Unmatched parameters and
            // string or non-writable parameters do not affect the result.
            bool readSuccessful = true;
            List<IParameter> parameterList = new List<IParameter>();

            for (int index = 0; index < this.grid.RowCount; index++)
            {
                if (dataGridView.Rows[index].ReadOnly)
                {
                    continue;
                }

                var row = dataGridView.Rows[index].Tag as ProfilesGridRow;
                if (row == null)
                {
                    continue;
                }
  
                foreach (var param in row.Parameters)
                {
                    if (param != null)
                    {
                        parameterList.Add(param);
                    }
                }
            }

            List<IParameterResult> parameterResultList = new List<IParameterResult>();
            parameterResultList.AddRange(this.ParameterManager.Read(parameterList));
            // The counter is reset only here, so it reflects the latest batch read.
            this.ReadParameterErrorCount = 0;
            for (int index = 0; index < this.grid.RowCount; index++)
            {
                if (dataGridView.Rows[index].ReadOnly)
                {
                    continue;
                }

                var row = dataGridView.Rows[index].Tag as ProfilesGridRow;
                if (row == null)
                {
                    continue;
                }

                for (int paramIndex = 0; paramIndex < row.Parameters.Length; paramIndex++)
                {
                    if (row.Parameters[paramIndex] == null)
                    {
                        continue;
                    }

                    IParameter param = row.Parameters[paramIndex];
                    // These cells are blanked and greyed before any result is looked at, so a read
                    // error on them is neither counted nor shown.
                    if (param.ValueDataType == typeof(string)
                        || !param.Attributes.HasWriteAccess())
                    {
                        dataGridView.Rows[index].Cells[this.columnIndexFirstParameter + paramIndex].Value
                            = string.Empty;

                        dataGridView.Rows[index].Cells[this.columnIndexFirstParameter + paramIndex].Style.BackColor =
                            Colors.OfflineReadOnlyValue;

                        continue;
                    }

                    // Results are found by Id string rather than by position, so the order of the
                    // batch read's results does not matter. A parameter with no result keeps the
                    // default value set by InitializeRow.
                    IParameterResult parameterResult = parameterResultList.FirstOrDefault(o => o.Parameter.Id.IdString == param.Id.IdString);
                    if (parameterResult == null)
                    {
                        continue;
                    }

                    if (!parameterResult.HasError)
                    {
                        row.ParameterValues[paramIndex] = parameterResult.ParameterValue;
                        dataGridView.Rows[index].Cells[this.columnIndexFirstParameter + paramIndex].Value
                            = parameterResult.ParameterValue;
                    }
                    else
                    {
                        // A failed read falls back to the parameter's default value in both the
                        // row model and the cell, and is counted for the error hint.
                        readSuccessful = false;
                        this.ReadParameterErrorCount++;
                        row.ParameterValues[paramIndex] = parameterResult.Parameter.DefaultValue;
                        dataGridView.Rows[index].Cells[this.columnIndexFirstParameter + paramIndex].Value
                            = parameterResult.Parameter.DefaultValue;
                    }

                    // The colour reflects the application read-only switch; CellBeginEdit also
                    // blocks editing under that switch.
                    if (this.ApplicationController.IsSwitchSet(ApplicationSwitches.AppReadOnly))
                    {
                        dataGridView.Rows[index].Cells[this.columnIndexFirstParameter + paramIndex].Style.BackColor =
                            Colors.OfflineReadOnlyValue;
                    }
                    else
                    {
                        dataGridView.Rows[index].Cells[this.columnIndexFirstParameter + paramIndex].Style.BackColor =
                                            Colors.OfflineValue;
                    }
                }
            }

            return readSuccessful;
        }

        /// <summary>
        /// Refresh the SingleValue
        /// </summary>
        /// <param name="columnIndex">columnIndex</param>
        /// <param name="rowIndex">rowIndex</param>
        private void RefreshSingleValue(int columnIndex, int rowIndex)
        {
            // Reads one parameter again after editing ends. Leading columns give a negative offset
            // and return early. A read that fails or returns null leaves the cell's current value
            // in place.
            var row = this.grid.Rows[rowIndex].Tag as ProfilesGridRow;
            if (row == null)
            {
                return;
            }

            if (columnIndex - this.columnIndexFirstParameter < 0
                || row.Parameters.Length < columnIndex - this.columnIndexFirstParameter)
            {
                return;
            }

            var param = row.Parameters[columnIndex - this.columnIndexFirstParameter];
            var readResult = this.ParameterManager.Read(param);

            if (readResult != null && !readResult.HasError)
            {
                this.grid.Rows[rowIndex].Cells[columnIndex].Value = readResult.ParameterValue;
            }
        }

        /// <summary>
        /// Handles the ParameterResultNotified event of the parameterValueComponent0x5030Sub10 control
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">The <see cref="Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs"/> instance containing the event data</param>
        private void parameterValueComponentparameterValueComponent0x5030Sub10_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // Handles updates of the monitored parameter "I5030:10" set in InitializeComponent. A
            // null at any level of the result and error results are ignored.
            if (e == null 
                || e.ParameterResult == null 
                || e.ParameterResult.ParameterValue == null 
                || e.ParameterResult.ParameterValue.Value == null)
            {
                return;
            }

            if (e.ParameterResult.HasError)
            {
                return;
            }

            // The value is converted to int with the invariant culture, then bits 16 to 19 are
            // kept; for example, 0x00050000 gives 5.
            int counter = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, System.Globalization.CultureInfo.InvariantCulture);
      
            counter = (counter >> 16) & 0x0F;
            // Zero selects no row: the status picture turns red and the row LEDs keep their
            // previous images.
            if (counter == 0)
            {
                this.pictureBoxVal0.Image = Resource.LED_error_red_16x16;
                return;
            }
            else
            {
                this.pictureBoxVal0.Image = Resource.LED_off_grey_16x16;
            }

            // A non-zero value n lights the LED at row index n − 1, which is the row numbered n,
            // and greys every other row. With 15 rows, each value from 1 to 15 matches a row.
            for (int index = 0; index < this.grid.RowCount; index++)
            {
                if (index == counter - 1)
                {
                    this.grid.Rows[index].Cells[this.columnIndexLed].Value = Resource.LED_on_green_16x16;
                }
                else
                {
                    this.grid.Rows[index].Cells[this.columnIndexLed].Value = Resource.LED_off_grey_16x16;
                }
            }
        }

        private void grid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Only header cells (row −1) of columns 1 to 4, the bit columns, are drawn here. The
            // background is painted, the header text is drawn in black 12 pixels below the top of
            // the column's display rectangle, and Handled stops the default header drawing.
            if (e.RowIndex == -1 && e.ColumnIndex > 0 && e.ColumnIndex < 5)
            {
                e.PaintBackground(e.ClipBounds, true);
                var rect = this.grid.GetColumnDisplayRectangle(e.ColumnIndex, true);
                e.Graphics.DrawString(e.Value.ToString(), this.Font, System.Drawing.Brushes.Black, rect.X + 1, rect.Y + 12);
                e.Handled = true;
            }
        }

        private void ColumnWidthChange()
        {
            // Walks the columns in order, keeping the summed width of the columns before the
            // current one. Each reference picture is placed 5 pixels into one of grid columns 8 to
            // 17. With the fixed widths 25, 20 × 5, 25 and 190 before column 8, the first picture
            // gets Left = 340 + 5 = 345.
            int columnsWidth = 0;
            int voffset = 5;
            foreach (DataGridViewColumn column in this.grid.Columns)
            {
                switch (column.Index - this.columnIndexFirstParameter)
                {
                    case 1:
                        this.pictureBoxRefA.Left = columnsWidth + voffset;
                        break;
                    case 2:
                        this.pictureBoxRefB.Left = columnsWidth + voffset;
                        break;
                    case 3:
                        this.pictureBoxRefC.Left = columnsWidth + voffset;
                        break;
                    case 4:
                        this.pictureBoxRefD.Left = columnsWidth + voffset;
                        break;
                    case 5:
                        this.pictureBoxRefE.Left = columnsWidth + voffset;
                        break;
                    case 6:
                        this.pictureBoxRefF.Left = columnsWidth + voffset;
                        break;
                    case 7:
                        this.pictureBoxRefG.Left = columnsWidth + voffset;
                        break;
                    case 8:
                        this.pictureBoxRefH.Left = columnsWidth + voffset;
                        break;
                    case 9:
                        this.pictureBoxRef1.Left = columnsWidth + voffset;
                        break;
                    case 10:
                        this.pictureBoxRef2.Left = columnsWidth + voffset;
                        break;
                }

                columnsWidth += column.Width;
            }

            // The grid is sized to its columns plus 5 pixels, and the control is 5 pixels wider
            // still.
            this.grid.Width = columnsWidth + 5;
            this.Width = columnsWidth + 10;            
        }

        /// <summary>
        /// The timer disables itself, so the hint is hidden once per error. The designer creates
        /// the timer enabled with a 5000 ms interval, so it also ticks once about five seconds
        /// after construction, which clears IsDataLoading and hides the panel at that point.
        /// </summary>
        private void timerReadError_Tick(object sender, EventArgs e)
        {
            this.timerReadError.Enabled = false;
            this.ShowErrorHint(false);
        }

        /// <summary>
        /// The greedy group keeps everything before the last "[digits]" and drops that bracket and
        /// anything after it. For example, "Target [3]" becomes "Target " with its trailing space
        /// kept. Names without such a bracket are returned unchanged.
        /// </summary>
        public static string HeadlineWithoutBrackets(IDevice device, IndexId indexId)
        {
            var displayName = Defines.GetParameterDisplayNameInFrontOfColon(device, indexId);
            var regularExpressionBrackets = new Regex(@"(.*)\[\d+\]");

            var match = regularExpressionBrackets.Match(displayName);
            if (match.Success)
            {
                if (match.Groups.Count > 1)
                {
                    return match.Groups[1].Value;
                }

                return displayName;
            }

            return displayName;
        }

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The monitor is stopped and the LED handler detached only when disposing with a
            // component container, which InitializeComponent always creates.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
                this.parameterMonitorComponent.Stop();
                this.parameterValueComponent0x5030Sub10.ParameterResultNotified -= this.parameterValueComponentparameterValueComponent0x5030Sub10_ParameterResultNotified;   
            }

            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProfilesGridControl));
            this.grid = new Lanrovel.Gui.Deviceixxx.ParameterDialogs.Psco.ParameterDataGridView();
            this.parameterMonitorComponent = new Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent(this.components);
            this.panelLoading = new System.Windows.Forms.Panel();
            this.labelLoading = new System.Windows.Forms.Label();
            this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.parameterValueComponent0x5030Sub10 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.pictureBoxVal0 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBoxRefA = new System.Windows.Forms.PictureBox();
            this.pictureBoxRefB = new System.Windows.Forms.PictureBox();
            this.pictureBoxRefC = new System.Windows.Forms.PictureBox();
            this.pictureBoxRefD = new System.Windows.Forms.PictureBox();
            this.pictureBoxRefE = new System.Windows.Forms.PictureBox();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn10 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pictureBoxRefF = new System.Windows.Forms.PictureBox();
            this.pictureBoxRefG = new System.Windows.Forms.PictureBox();
            this.pictureBoxRefH = new System.Windows.Forms.PictureBox();
            this.pictureBoxRef1 = new System.Windows.Forms.PictureBox();
            this.pictureBoxRef2 = new System.Windows.Forms.PictureBox();
            this.timerReadError = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.panelLoading.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxVal0)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRefA)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRefB)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRefC)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRefD)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRefE)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRefF)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRefG)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRefH)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRef1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRef2)).BeginInit();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.AllowUserToResizeColumns = false;
            this.grid.AllowUserToResizeRows = false;
            this.grid.BackgroundColor = System.Drawing.SystemColors.Control;
            this.grid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.grid, "grid");
            this.grid.MultiSelect = false;
            this.grid.Name = "grid";
            this.grid.RowHeadersVisible = false;
            this.grid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.grid.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.grid_CellBeginEdit);
            this.grid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grid_CellClick);
            this.grid.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.grid_CellEndEdit);
            this.grid.CellParsing += new System.Windows.Forms.DataGridViewCellParsingEventHandler(this.grid_CellParsing);
            // 
            // panelLoading
            // 
            this.panelLoading.BackColor = System.Drawing.Color.White;
            this.panelLoading.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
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
            this.backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker_DoWork);
            this.backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);
            // 
            // parameterValueComponent0x5030Sub10
            // 
            this.parameterValueComponent0x5030Sub10.ParameterId = "I5030:10";
            this.parameterValueComponent0x5030Sub10.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x5030Sub10.ParameterResultNotified += this.parameterValueComponentparameterValueComponent0x5030Sub10_ParameterResultNotified;
            // 
            // pictureBoxVal0
            // 
            resources.ApplyResources(this.pictureBoxVal0, "pictureBoxVal0");
            this.pictureBoxVal0.Name = "pictureBoxVal0";
            this.pictureBoxVal0.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // pictureBoxRefA
            // 
            this.pictureBoxRefA.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.reference_A_16x16;
            resources.ApplyResources(this.pictureBoxRefA, "pictureBoxRefA");
            this.pictureBoxRefA.Name = "pictureBoxRefA";
            this.pictureBoxRefA.TabStop = false;
            // 
            // pictureBoxRefB
            // 
            this.pictureBoxRefB.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.reference_B_16x16;
            resources.ApplyResources(this.pictureBoxRefB, "pictureBoxRefB");
            this.pictureBoxRefB.Name = "pictureBoxRefB";
            this.pictureBoxRefB.TabStop = false;
            // 
            // pictureBoxRefC
            // 
            this.pictureBoxRefC.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.reference_C_16x16;
            resources.ApplyResources(this.pictureBoxRefC, "pictureBoxRefC");
            this.pictureBoxRefC.Name = "pictureBoxRefC";
            this.pictureBoxRefC.TabStop = false;
            // 
            // pictureBoxRefD
            // 
            this.pictureBoxRefD.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.reference_D_16x16;
            resources.ApplyResources(this.pictureBoxRefD, "pictureBoxRefD");
            this.pictureBoxRefD.Name = "pictureBoxRefD";
            this.pictureBoxRefD.TabStop = false;
            // 
            // pictureBoxRefE
            // 
            this.pictureBoxRefE.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.reference_E_16x16;
            resources.ApplyResources(this.pictureBoxRefE, "pictureBoxRefE");
            this.pictureBoxRefE.Name = "pictureBoxRefE";
            this.pictureBoxRefE.TabStop = false;
            // 
            // dataGridViewTextBoxColumn1
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn2
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn3
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn4
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn4, "dataGridViewTextBoxColumn4");
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn4.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn5
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn5, "dataGridViewTextBoxColumn5");
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn5.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn6
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn6, "dataGridViewTextBoxColumn6");
            this.dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
            this.dataGridViewTextBoxColumn6.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn6.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn7
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn7, "dataGridViewTextBoxColumn7");
            this.dataGridViewTextBoxColumn7.Name = "dataGridViewTextBoxColumn7";
            this.dataGridViewTextBoxColumn7.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn7.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn8
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn8, "dataGridViewTextBoxColumn8");
            this.dataGridViewTextBoxColumn8.Name = "dataGridViewTextBoxColumn8";
            this.dataGridViewTextBoxColumn8.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn8.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn9
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn9, "dataGridViewTextBoxColumn9");
            this.dataGridViewTextBoxColumn9.Name = "dataGridViewTextBoxColumn9";
            this.dataGridViewTextBoxColumn9.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn9.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn10
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn10, "dataGridViewTextBoxColumn10");
            this.dataGridViewTextBoxColumn10.Name = "dataGridViewTextBoxColumn10";
            this.dataGridViewTextBoxColumn10.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTextBoxColumn10.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // pictureBoxRefF
            // 
            this.pictureBoxRefF.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.reference_F_16x16;
            resources.ApplyResources(this.pictureBoxRefF, "pictureBoxRefF");
            this.pictureBoxRefF.Name = "pictureBoxRefF";
            this.pictureBoxRefF.TabStop = false;
            // 
            // pictureBoxRefG
            // 
            this.pictureBoxRefG.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.reference_G_16x16;
            resources.ApplyResources(this.pictureBoxRefG, "pictureBoxRefG");
            this.pictureBoxRefG.Name = "pictureBoxRefG";
            this.pictureBoxRefG.TabStop = false;
            // 
            // pictureBoxRefH
            // 
            this.pictureBoxRefH.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.reference_H_16x16;
            resources.ApplyResources(this.pictureBoxRefH, "pictureBoxRefH");
            this.pictureBoxRefH.Name = "pictureBoxRefH";
            this.pictureBoxRefH.TabStop = false;
            // 
            // pictureBoxRef1
            // 
            this.pictureBoxRef1.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.reference_1_16x16;
            resources.ApplyResources(this.pictureBoxRef1, "pictureBoxRef1");
            this.pictureBoxRef1.Name = "pictureBoxRef1";
            this.pictureBoxRef1.TabStop = false;
            // 
            // pictureBoxRef2
            // 
            this.pictureBoxRef2.Image = global::Lanrovel.ParameterDialogs.Devicei900.Resource.reference_2_16x16;
            resources.ApplyResources(this.pictureBoxRef2, "pictureBoxRef2");
            this.pictureBoxRef2.Name = "pictureBoxRef2";
            this.pictureBoxRef2.TabStop = false;
            // 
            // timerReadError
            // 
            this.timerReadError.Enabled = true;
            this.timerReadError.Interval = 5000;
            this.timerReadError.Tick += new System.EventHandler(this.timerReadError_Tick);
            // 
            // ProfilesGridControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.pictureBoxRef2);
            this.Controls.Add(this.pictureBoxRef1);
            this.Controls.Add(this.pictureBoxRefH);
            this.Controls.Add(this.pictureBoxRefG);
            this.Controls.Add(this.pictureBoxRefF);
            this.Controls.Add(this.pictureBoxRefE);
            this.Controls.Add(this.pictureBoxRefD);
            this.Controls.Add(this.pictureBoxRefC);
            this.Controls.Add(this.pictureBoxRefB);
            this.Controls.Add(this.pictureBoxRefA);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBoxVal0);
            this.Controls.Add(this.panelLoading);
            this.Controls.Add(this.grid);
            this.Name = "ProfilesGridControl";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.panelLoading.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxVal0)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRefA)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRefB)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRefC)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRefD)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRefE)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRefF)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRefG)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRefH)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRef1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRef2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Rebuilt by InsertRows, and also used as the lock object that serialises those rebuilds.
        /// </summary>
        private ParameterDataGridView grid;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn6;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn7;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn8;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn9;
        /// <summary>
        /// Started in Initialize and after each refresh; stopped during a refresh and on dispose.
        /// </summary>
        private ParameterMonitorComponent parameterMonitorComponent;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn10;
        private System.Windows.Forms.Panel panelLoading;
        private System.Windows.Forms.Label labelLoading;
        /// <summary>
        /// Supports cancellation; its DoWork only marshals InsertRows to the UI thread and waits.
        /// </summary>
        private System.ComponentModel.BackgroundWorker backgroundWorker;
        /// <summary>
        /// Bound to parameter "I5030:10" and to parameterMonitorComponent; its results drive the
        /// row LEDs and pictureBoxVal0.
        /// </summary>
        private ParameterValueComponent parameterValueComponent0x5030Sub10;
        /// <summary>
        /// Turns red when the monitored value selects no row, and grey otherwise.
        /// </summary>
        private System.Windows.Forms.PictureBox pictureBoxVal0;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Reference pictures that ColumnWidthChange positions over the parameter columns.
        /// </summary>
        private System.Windows.Forms.PictureBox pictureBoxRefA;
        private System.Windows.Forms.PictureBox pictureBoxRefB;
        private System.Windows.Forms.PictureBox pictureBoxRefC;
        private System.Windows.Forms.PictureBox pictureBoxRefD;
        private System.Windows.Forms.PictureBox pictureBoxRefE;
        private System.Windows.Forms.PictureBox pictureBoxRefF;
        private System.Windows.Forms.PictureBox pictureBoxRefG;
        private System.Windows.Forms.PictureBox pictureBoxRefH;
        private System.Windows.Forms.PictureBox pictureBoxRef1;
        private System.Windows.Forms.PictureBox pictureBoxRef2;
        /// <summary>
        /// Hides the error hint on its first tick after being enabled.
        /// </summary>
        private System.Windows.Forms.Timer timerReadError;
    }
}
