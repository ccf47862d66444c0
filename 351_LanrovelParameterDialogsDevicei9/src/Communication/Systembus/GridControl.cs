/*
 * Shows a grid of system bus slaves with four parameter value columns (torque, timestamp and two
 * TA-specific ones). Each value column is paired with an image column that marks a value differing
 * from its default. Initialize binds a device, starts the parameter monitor and builds the grid on
 * the calling thread; RefreshGridData rebuilds it later through a background worker whose work is
 * marshalled back to the UI thread. A rebuild runs CreateColumns, CreateRows, InitializeRow for
 * each row and then InitializeValues, which reads all parameters in one batch. Edits go through
 * the grid's cell events: bit-field parameters open a dialog, others are parsed inline, and both
 * start writes with a notification built from this control and the edited cell. The event handlers
 * hard-code the value column indices 2, 4, 6 and 8, which depend on the column order set in
 * CreateColumns.
 */
namespace Lanrovel.ParameterDialogs.Devicei900.Communication.Systembus
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Forms;
    using Lanrovel.Engineering.ParameterGuiManager.Contracts.Model;
    using Lanrovel.Gui.EditControls;
    using Engineering.Action.Contracts.Services;
    using Engineering.ApplicationController.Contracts.Services;
    using Engineering.ConnectionManager.Contracts.Model;
    using Engineering.ConnectionManager.Contracts.Services;
    using Engineering.Parameter.Contracts.Model;
    using Engineering.Parameter.Contracts.Services;
    using Gui.Common;
    using Gui.Deviceixxx.ParameterDialogs.Psco;
    using Gui.ParameterList;
    using Gui.ParameterToolbox;
    using Model.Device;

    /// <summary>
    /// Implements IGrid so that write and read results can be put into single cells. IsDataLoading
    /// starts true and stays true until the first build finishes, and grid_CellBeginEdit refuses
    /// every edit while it is set.
    /// </summary>
    public class GridControl : UserControl, IGrid
    {
        #region Private Fields
        /// <summary>
        /// Column positions returned by Columns.Add in CreateColumns. Because the grid is cleared
        /// first, they come out as 0 for the label, then 1 to 8 alternating image and value
        /// columns, e.g. torque image 1 and torque value 2.
        /// </summary>
        private int columnIndexLine;
        private int columnIndexTorqueFactorySetting;
        private int columnIndexTorqueParameter;
        private int columnIndexTimestampFactorySetting;
        private int columnIndexTimestampParameter;
        private int columnIndexTaSpecific1FactorySetting;
        private int columnIndexTaSpecific1Parameter;
        private int columnIndexTaSpecific2FactorySetting;
        private int columnIndexTaSpecific2Parameter;
        /// <summary>
        /// Container that owns parameterMonitorComponent; Dispose disposes it.
        /// </summary>
        private System.ComponentModel.IContainer components;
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
        /// Watches the device's parameters; stopped while a refresh runs and restarted when the
        /// worker completes.
        /// </summary>
        private ParameterMonitorComponent parameterMonitorComponent;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn10;
        /// <summary>
        /// Overlay shown while the grid is rebuilt; ShowWaitingHint centres it over the control.
        /// </summary>
        private Panel panelLoading;
        private Label labelLoading;
        /// <summary>
        /// Runs the rebuild for RefreshGridData; InitializeComponent enables
        /// WorkerSupportsCancellation, so CancelAsync does not throw.
        /// </summary>
        private BackgroundWorker backgroundWorker;
        #endregion

        public GridControl()
        {
            this.InitializeComponent();

            // Captures the UI culture of the creating thread so backgroundWorker_DoWork can apply
            // it to the thread that runs the worker.
            this.CurrentCulture = Thread.CurrentThread.CurrentUICulture;

            // Services are fetched only when the system manager is up; otherwise ActionManager and
            // ParameterManager stay null. grid_CellBeginEdit tolerates a null ActionManager, but
            // the row-building code calls ParameterManager without a check.
            if (Engineering.SystemManager.IsInitialized is true)
            {
                this.ActionManager = Engineering.SystemManager.GetService<IActionManager>();
                this.ParameterManager = Engineering.SystemManager.GetService<IParameterManager>();
            }

            // Starts as loading so edits are refused until Initialize or a completed refresh
            // clears the flag.
            this.IsDataLoading = true;
        }

        #region Event definitions

        /// <summary>
        /// Raised after a background refresh has finished, with a null sender.
        /// </summary>
        public event EventHandler GridLoadComplete;

        /// <summary>
        /// Raised from ShowWaitingHint(false), so after Initialize and after each completed
        /// refresh.
        /// </summary>
        public event EventHandler RefreshGridDataComplete;
        #endregion

        #region Public Properties

        /// <summary>
        /// True while the grid is being rebuilt; only ShowWaitingHint changes it after
        /// construction.
        /// </summary>
        public bool IsDataLoading { get; private set; }

        #endregion

        #region Private Properties

        private IActionManager ActionManager { get; set; }

        private IParameterManager ParameterManager { get; set; }

        private IDevice Device { get; set; }

        /// <summary>
        /// Set in Initialize rather than in the constructor. grid_CellBeginEdit and
        /// InitializeValues call it without a null check, so Initialize must run before either.
        /// </summary>
        private IApplicationController ApplicationController { get; set; }

        private IConnectionManager ConnectionManager { get; set; }

        /// <summary>
        /// UI culture of the thread that created the control, reapplied on the worker thread.
        /// </summary>
        private CultureInfo CurrentCulture { get; set; }

        #endregion

        #region Public Methods
        /// <summary>
        /// Device must be set before the monitor and CreateRows use it, and ApplicationController
        /// must be fetched before InsertRows, because InitializeValues queries its switches. The
        /// rebuild here runs on the calling thread. ShowWaitingHint(false) then clears
        /// IsDataLoading and raises RefreshGridDataComplete.
        /// </summary>
        public void Initialize(IDevice device)
        {
            this.Device = device;

            this.parameterMonitorComponent.Initialize(this.Device);
            this.parameterMonitorComponent.Start();

            this.ApplicationController = Engineering.SystemManager.GetService<IApplicationController>();

            this.ConnectionManager = Engineering.SystemManager.GetService<IConnectionManager>();

            this.InsertRows();
            this.ShowWaitingHint(false);
        }
        #endregion

        public bool ShowAllSlaves { get; set; }

        public bool ShowSlavesComplete { get => this.grid.Rows.Count == 16; }

        /// <summary>
        /// Rebuilds columns, rows and values from scratch. A lock on the grid object guards the
        /// rebuild, and BeginInit/EndInit bracket it.
        /// </summary>
        private void InsertRows()
        {
            lock (this.grid)
            {
                ((ISupportInitialize)this.grid).BeginInit();

                this.grid.Columns.Clear();
                this.grid.Rows.Clear();

                try
                {
                    // Columns must exist before CreateRows, because its GetRowParameter calls take
                    // the column index fields set here.
                    this.CreateColumns(this.grid);

                    IEnumerable<DataGridViewRow> newRows = this.CreateRows();

                    this.grid.Rows.AddRange(newRows.ToArray());

                    // Rows are filled as enumerated from the grid after AddRange, so InitializeRow
                    // addresses cells by the column indices just created.
                    foreach (DataGridViewRow row in this.grid.Rows)
                    {
                        this.InitializeRow(row, row.Tag as GridRow);
                    }

                    this.InitializeValues(this.grid);
                }
                catch (System.Exception ex)
                {
                    // A failure while building is only written to the console. The catch does not
                    // rethrow, so EndInit still runs and the grid may be left partly filled.
                    Console.WriteLine("Exception init grid: {0}", ex);
                }
                ((ISupportInitialize)this.grid).EndInit();
            }
        }

        /// <summary>
        /// Decides whether an edit may start, and each guard cancels it and returns. The checks run
        /// in this order: column range, action level, application switch, loading flag, write
        /// access, then the dialog editor.
        /// </summary>
        private void grid_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {

            // Only columns 2 to 8 can be edited; column 0 is the slave label and column 1 the
            // torque marker image.
            if (e.ColumnIndex < 2 || e.ColumnIndex > 8)
            {
                e.Cancel = true;
                return;
            }

            // When there is no action manager this check is skipped; otherwise edits are allowed
            // only at the IdleOpen execution level.
            if (this.ActionManager is not null)
            {
                if (this.ActionManager.ExecutionLevel != ActionManagerExecutionLevel.IdleOpen)
                {
                    e.Cancel = true;
                    return;
                }

            }

            // Relies on ApplicationController from Initialize, with no null check.
            if (this.ApplicationController.IsSwitchSet(ApplicationSwitches.InAction))
            {
                e.Cancel = true;
                return;
            }

            if (this.IsDataLoading)
            {
                e.Cancel = true;
                return;
            }

            DataGridViewCell cell = this.grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
            IParameter parameter = this.GetParameter(cell);
            if (parameter != null)
            {
                // Read-only and text parameters are greyed and refused. GetParameter returns null
                // for the odd image columns, so those cells skip this check.
                if (parameter.Attributes.HasWriteAccess() is false || parameter.ValueDataType == typeof(string))
                {
                    cell.Style.BackColor = Colors.OfflineReadOnlyValue;
                    e.Cancel = true;
                    return;
                }
            }

            // Offline- und OnlineWerte
            if (this.ConnectionManager.GetConnectionState(this.Device) is ConnectionState.NetworkDevice)
            {
                // Marks the cell as a device value while the device is connected over the network.
                cell.Style.BackColor = Colors.DeviceValue;
            }

            // When a dialog editor was shown, the inline edit is cancelled because the dialog has
            // already handled the value. For parameters without a dialog editor, the inline editor
            // opens.
            if (this.ShowParameterEditor(cell))
            {
                cell.Style.BackColor = Colors.OfflineValue;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Opens editing on a single click, and the edit still passes through grid_CellBeginEdit.
        /// </summary>
        private void grid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Clicks on the column header arrive with row index -1.
            if (e.RowIndex < 0)
            {
                return;
            }

            if (e.ColumnIndex < 2 || e.ColumnIndex > 8)
            {
                return;
            }

            var cell = this.grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
            if (cell == null)
            {
                return;
            }

            // Empty cells are not opened, e.g. a value whose default was not valid in
            // InitializeRow.
            if (cell.Value is null)
            {
                return;
            }
            this.grid.CurrentCell = cell;
            // BeginEdit(true) selects the cell's whole content when the editor opens.
            this.grid.BeginEdit(true);
        }

        /// <summary>
        /// Maps a value column to its GridRow parameter: 2 torque, 4 timestamp, 6 first
        /// TA-specific, 8 second. Any other column, a null cell or an untagged row gives null.
        /// </summary>
        private IParameter GetParameter(DataGridViewCell cell)
        {
            IParameter parameter = null;
            if (cell != null)
            {
                if (cell.ColumnIndex is 2 or 4 or 6 or 8)
                {
                    if (cell.OwningRow != null)
                    {
                        var item = cell.OwningRow.Tag as GridRow;
                        if (item != null)
                        {
                            parameter = cell.ColumnIndex switch
                            {
                                2 => item.ParameterTorque,
                                4 => item.ParameterTimestamp,
                                6 => item.ParameterTaSpecific1,
                                8 => item.ParameterTaSpecific2,
                                _ => parameter
                            };
                        }
                    }
                }
            }

            return parameter;
        }

        /// <summary>
        /// Returns the same parameter object as GetParameter for the same cell; ShowParameterEditor
        /// and grid_CellParsing use it as the parameter whose current value is read.
        /// </summary>
        private IParameter GetParameterValue(DataGridViewCell cell)
        {
            IParameter parameterValue = null;
            if (cell != null)
            {
                if (cell.ColumnIndex is 2 or 4 or 6 or 8)
                {
                    if (cell.OwningRow != null)
                    {
                        var item = cell.OwningRow.Tag as GridRow;
                        if (item != null)
                        {
                            parameterValue = cell.ColumnIndex switch
                            {
                                2 => item.ParameterTorque,
                                4 => item.ParameterTimestamp,
                                6 => item.ParameterTaSpecific1,
                                8 => item.ParameterTaSpecific2,
                                _ => parameterValue
                            };
                        }
                    }
                }
            }

            return parameterValue;
        }

        /// <summary>
        /// Returns false when no dialog applies, so the caller falls back to inline editing.
        /// Returns true whenever a dialog was shown, whether the user confirmed or cancelled it.
        /// </summary>
        private bool ShowParameterEditor(DataGridViewCell cell)
        {

            IParameter parameter = this.GetParameter(cell);
            if (parameter is null)
            {
                return false;
            }

            IParameter currentParameter = this.GetParameterValue(cell);

            if (currentParameter is null)
            {
                return false;
            }

            IParameterEditor editor = GetParameterEditor(parameter);
            if (editor is null)
            {
                return false;
            }

            // The editor starts from a synchronous read of the parameter's current value.
            editor.Initialize(parameter, currentParameter, this.ParameterManager.Read(currentParameter).ParameterValue);

            // The same notification, built from this control and the cell, is given to the editor
            // and to the write.
            IParameterResultNotification notification = new WriteParameterResultNotification(this, cell);
            editor.ParameterResultNotification = notification;

            if (editor.ShowDialog(this) is DialogResult.OK)
            {
                IParameterValue parameterValue = editor.EditedParameterValue;
                // A confirmed dialog writes only when it produced a value and the cell is not
                // read-only.
                if (parameterValue is not null && !cell.ReadOnly)
                {
                    this.ParameterManager.StartWrite(notification, parameterValue);
                }
            }

            return true;
        }

        /// <summary>
        /// After any inline edit the background returns to the offline colour. The value and its
        /// marker image are then read back, so the cell shows what the parameter manager holds
        /// rather than the typed text.
        /// </summary>
        private void grid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            this.grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = Colors.OfflineValue;
            this.RefreshSingleValue(e.ColumnIndex, e.RowIndex);
            this.grid.Refresh();
        }

        /// <summary>
        /// Turns the edit control's result into the cell value. ParsingApplied is set on both
        /// paths, so the grid does not apply its own parsing when a parameter and a CellEditControl
        /// are present.
        /// </summary>
        private void grid_CellParsing(object sender, DataGridViewCellParsingEventArgs e)
        {
            var cell = this.grid.Rows[e.RowIndex].Cells[e.ColumnIndex];

            IParameter currentParameter = this.GetParameterValue(cell);
            if (currentParameter == null)
            {
                return;
            }

            // Only the CellEditControl is handled; with any other editor, the method returns and
            // the grid's default parsing runs.
            var editControl = this.grid.EditingControl as CellEditControl;
            if (editControl is null)
            {
                return;
            }

            IParameterValue parameterValue = e.Value as IParameterValue;
            // Writes only a valid value that the user confirmed in the edit control.
            if (parameterValue != null && parameterValue.IsValid && editControl.IsValueConfirmed is true)
            {
                e.ParsingApplied = true;
                this.ParameterManager.StartWrite(new WriteParameterResultNotification(this, cell), parameterValue);
                e.Value = parameterValue;

                // Keeps the GridRow's cached value in step with the cell, using the same 2/4/6/8
                // mapping as GetParameter.
                var gridRow = this.grid.Rows[e.RowIndex].Tag as GridRow;
                if (gridRow != null)
                {
                    switch (e.ColumnIndex)
                    {
                        case 2:
                            gridRow.ParameterValueTorque = parameterValue;
                            break;
                        case 4:
                            gridRow.ParameterValueTimestamp = parameterValue;
                            break;
                        case 6:
                            gridRow.ParameterValueTaSpecific1 = parameterValue;
                            break;
                        case 8:
                            gridRow.ParameterValueTaSpecific2 = parameterValue;
                            break;
                        default:
                            break;
                    }
                }
                return;
            }

            // Unconfirmed or invalid input is discarded by putting back a fresh read of the
            // current value.
            e.ParsingApplied = true;
            var readResult1 = this.ParameterManager.Read(currentParameter);
            e.Value = readResult1.ParameterValue;
        }

        /// <summary>
        /// Chooses a dialog editor by the parameter's option. A bit field gets a new BitListForm on
        /// each call; every other parameter gets null and is edited inline.
        /// </summary>
        private static IParameterEditor GetParameterEditor(IParameter parameter)
        {
            if (parameter is null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }

            IParameterEditor editor = null;

            if (parameter.Option is IBitField)
            {
                editor = new BitListForm();
                return editor;
            }

            return editor;
        }

        /// <summary>
        /// Starts a background rebuild; a call while one is running is ignored. The loading hint
        /// goes up first so that edits are blocked. The monitor is stopped until
        /// backgroundWorker_RunWorkerCompleted restarts it.
        /// </summary>
        public void RefreshGridData()
        {
            if (this.backgroundWorker is null)
            {
                return;
            }

            if (this.backgroundWorker.IsBusy == true)
            {
                return;
            }

            this.ShowWaitingHint(true);

            // Requests cancellation of the worker before it is started again.
            this.AbortReadParameterValues();

            this.parameterMonitorComponent.Stop();
            this.backgroundWorker.RunWorkerAsync();
        }

        private void ShowWaitingHint(bool show)
        {
            if (show)
            {
                this.IsDataLoading = true;

                // Centres the overlay with integer division, e.g. a 600 by 400 control and a 200
                // by 60 panel give left 200 and top 170; a width of 601 also gives 200.
                int left = (this.Width - this.panelLoading.Width) / 2;
                int top = (this.Height - this.panelLoading.Height) / 2;
                this.panelLoading.Location = new Point(left, top);
                this.panelLoading.Visible = true;
            }
            else
            {
                // Hiding the hint ends loading and raises RefreshGridDataComplete, so subscribers
                // hear of both the first build and each refresh.
                this.IsDataLoading = false;

                this.panelLoading.Visible = false;

                if (this.RefreshGridDataComplete is not null)
                {
                    this.RefreshGridDataComplete(this, new EventArgs());
                }
            }
        }

        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Restarts the monitor stopped in RefreshGridData before clearing the loading state
            // and raising GridLoadComplete.
            this.parameterMonitorComponent.Start();

            this.ShowWaitingHint(false);

            if (this.GridLoadComplete != null)
            {
                this.GridLoadComplete(null, new EventArgs());
            }
        }

        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Applies the culture captured in the constructor to the thread running this handler.
            Thread.CurrentThread.CurrentUICulture = this.CurrentCulture;

            // When the call arrives on the worker thread, the rebuild is marshalled to the UI
            // thread, whatever the application frame. Otherwise it runs on the calling thread.
            if (this.InvokeRequired is true)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    this.InsertRows();
                }));
                return;
            }

            this.InsertRows();
        }


        /// <summary>
        /// Public so that callers can ask a running refresh to stop; it only sets the worker's
        /// cancellation request.
        /// </summary>
        public void AbortReadParameterValues()
        {
            if (this.backgroundWorker is not null)
            {
                this.backgroundWorker.CancelAsync();
            }
        }

        /// <summary>
        /// Adds nine columns in a fixed order: the slave label, then for torque, timestamp and the
        /// two TA-specific values an image column followed by a value column. The indices that Add
        /// returns are kept in the column index fields, and the event handlers assume they are 0 to
        /// 8.
        /// </summary>
        private void CreateColumns(DataGridView dataGridView)
        {
            dataGridView.Columns.Clear();

            // Auto-sizing is off for every column, so the widths set here, 120, 25 and 138 pixels,
            // hold.
            this.columnIndexLine = dataGridView.Columns.Add(new DataGridViewTextBoxColumn()
            {
                Name = Resource.SystembusDevices,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                ReadOnly = false,
                Width = 120,
            });

            // Narrow image column for the marker shown when the torque value differs from its
            // default.
            this.columnIndexTorqueFactorySetting = dataGridView.Columns.Add(new DataGridViewImageColumn()
            {
                Name = string.Empty,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                ReadOnly = false,
                Width = 25,
            });
            // A null NullValue makes an empty image cell draw nothing instead of the image
            // column's default placeholder image.
            dataGridView.Columns[this.columnIndexTorqueFactorySetting].DefaultCellStyle.NullValue = null;

            this.columnIndexTorqueParameter = dataGridView.Columns.Add(new ParameterValueColumn()
            {
                Name = Resource.Torque,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                ReadOnly = false,
                Width = 138,
            });

            this.columnIndexTimestampFactorySetting = dataGridView.Columns.Add(new DataGridViewImageColumn()
            {
                Name = string.Empty,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                ReadOnly = false,
                Width = 25,
            });
            dataGridView.Columns[this.columnIndexTimestampFactorySetting].DefaultCellStyle.NullValue = null;

            this.columnIndexTimestampParameter = dataGridView.Columns.Add(new ParameterValueColumn()
            {
                Name = Resource.Timestamp,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                ReadOnly = false,
                Width = 138,
            });

            this.columnIndexTaSpecific1FactorySetting = dataGridView.Columns.Add(new DataGridViewImageColumn()
            {
                Name = string.Empty,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                ReadOnly = false,
                Width = 25,
            });
            dataGridView.Columns[this.columnIndexTaSpecific1FactorySetting].DefaultCellStyle.NullValue = null;

            this.columnIndexTaSpecific1Parameter = dataGridView.Columns.Add(new ParameterValueColumn()
            {
                Name = Resource.TaSpecific,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                ReadOnly = false,
                Width = 138,
            });

            this.columnIndexTaSpecific2FactorySetting = dataGridView.Columns.Add(new DataGridViewImageColumn()
            {
                Name = string.Empty,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                ReadOnly = false,
                Width = 25,
            });
            dataGridView.Columns[this.columnIndexTaSpecific2FactorySetting].DefaultCellStyle.NullValue = null;

            // Uses the same header resource as the first TA-specific column.
            this.columnIndexTaSpecific2Parameter = dataGridView.Columns.Add(new ParameterValueColumn()
            {
                Name = Resource.TaSpecific,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                ReadOnly = false,
                Width = 138,
            });
        }

        /// <summary>
        /// Builds the parameter ID from index 20513 and a sub-index of slave number plus a column
        /// offset: 20 for column 2, 40 for 4, 60 for 6, 80 for 8, and 0 for any other column. For
        /// slave 3 this gives sub-indices 23, 43, 63 and 83. CreateRows passes the slave number in
        /// rowIndex.
        /// </summary>
        private IParameter GetRowParameter(int columnIndex, int rowIndex)
        {
            int offset = 0;
            switch (columnIndex)
            {
                case 2: offset = 20; break;
                case 4: offset = 40; break;
                case 6: offset = 60; break;
                case 8: offset = 80; break;
            }

            int slaveNr = rowIndex + offset;

            // Needs ParameterManager, which is null when the system manager was not initialized
            // when the control was constructed.
            return this.ParameterManager.GetParameter(this.Device, new IndexId(20513, slaveNr));
        }

        /// <summary>
        /// Builds one tagged row per slave with its four parameters resolved up front; the rows are
        /// not yet added to the grid.
        /// </summary>
        private IEnumerable<DataGridViewRow> CreateRows()
        {
            var rows = new List<DataGridViewRow>();

            // Fifteen slaves are shown unless a device connected over the network reports another
            // count.
            int nrOfSlaves = 15;

            IConnectionManager connectionManager = Engineering.SystemManager.GetService<IConnectionManager>();
            // The slave count is read from parameter 22609 sub-index 6 only when the device is
            // connected over the network.
            if (connectionManager != null && connectionManager.GetConnectionState(this.Device) is ConnectionState.NetworkDevice)
            {
                IParameter iParameterOnline = this.ParameterManager.GetParameter(this.Device, new IndexId(22609, 6));
                if (iParameterOnline != null)
                {
                    IParameterResult result = this.ParameterManager.Read(iParameterOnline);
                    // A read error, a null value or a count outside 0 to 15 keeps the default. For
                    // example, 4 gives Slave 1 to 4, 20 keeps 15, and 0 gives an empty grid.
                    if (result != null && result.HasError is false && result.ParameterValue != null)
                    {
                        // Convert.ToInt32 throws on a value it cannot convert; InsertRows catches
                        // that, leaving the columns but no rows.
                        int aValue = System.Convert.ToInt32(result.ParameterValue.Value);
                        if (aValue >= 0 && aValue <= 15)
                        {
                            nrOfSlaves = aValue;
                        }
                    }
                }
            }


            for (int slaveNr = 1; slaveNr <= nrOfSlaves; slaveNr++)
            {
                // Numbers start at 1 and the node ID adds 1000 to them, so slave 5 gets node 1005.
                var gridRow = new GridRow()
                {
                    Number = slaveNr,
                    NodeId = 1000 + slaveNr
                };

                // Uses the value column indices as the GetRowParameter selector, which is why
                // CreateColumns must run first.
                gridRow.ParameterTorque = this.GetRowParameter(this.columnIndexTorqueParameter, slaveNr);
                gridRow.ParameterTimestamp = this.GetRowParameter(this.columnIndexTimestampParameter, slaveNr);
                gridRow.ParameterTaSpecific1 = this.GetRowParameter(this.columnIndexTaSpecific1Parameter, slaveNr);
                gridRow.ParameterTaSpecific2 = this.GetRowParameter(this.columnIndexTaSpecific2Parameter, slaveNr);

                DataGridViewRow row = new DataGridViewRow()
                {
                    Tag = gridRow
                };
                rows.Add(row);
            }

            return rows;
        }


        /// <summary>
        /// Fills the label and shows each parameter's default value until InitializeValues reads
        /// the actual values.
        /// </summary>
        public void InitializeRow(DataGridViewRow row, GridRow gridRow)
        {
            // Rows from CreateRows start at 1 and so always take the Slave label; number 0 is
            // labelled Master.
            if (gridRow.Number == 0)
            {
                row.Cells[this.columnIndexLine].Value = Resource.Master;
            }
            else
            {
                row.Cells[this.columnIndexLine].Value = Resource.Slave + " " + gridRow.Number;
            }

            // All four parameters must be non-null, because a null one throws here and InsertRows
            // only logs it. An invalid default leaves the cell empty, which also keeps
            // grid_CellClick from opening it.
            IParameterValue parameterValueTorque = this.ParameterManager.CreateParameterValue(gridRow.ParameterTorque, null, gridRow.ParameterTorque.DefaultValue.DeviceValue);
            if (parameterValueTorque.IsValid is true)
            {
                row.Cells[this.columnIndexTorqueParameter].Value = parameterValueTorque;
            }

            IParameterValue parameterValueTimestamp = this.ParameterManager.CreateParameterValue(gridRow.ParameterTimestamp, null, gridRow.ParameterTimestamp.DefaultValue.DeviceValue);
            if (parameterValueTimestamp.IsValid is true)
            {
                row.Cells[this.columnIndexTimestampParameter].Value = parameterValueTimestamp;
            }

            IParameterValue parameterValueTaSpecific1 = this.ParameterManager.CreateParameterValue(gridRow.ParameterTaSpecific1, null, gridRow.ParameterTaSpecific1.DefaultValue.DeviceValue);
            if (parameterValueTaSpecific1.IsValid is true)
            {
                row.Cells[this.columnIndexTaSpecific1Parameter].Value = parameterValueTaSpecific1;
            }

            IParameterValue parameterValueTaSpecific2 = this.ParameterManager.CreateParameterValue(gridRow.ParameterTaSpecific2, null, gridRow.ParameterTaSpecific2.DefaultValue.DeviceValue);
            if (parameterValueTaSpecific2.IsValid is true)
            {
                row.Cells[this.columnIndexTaSpecific2Parameter].Value = parameterValueTaSpecific2;
            }

            // InitializeValues reads only rows that are not read-only.
            row.ReadOnly = false;
        }

        #region IGrid Members

        /// <summary>
        /// Shows a write result; any data source other than the template database counts as an
        /// online value.
        /// </summary>
        public void NotifyWriteResult(DataGridViewCell cell, IParameterResult parameterResult)
        {
            this.ShowValue(cell, parameterResult.ParameterValue, parameterResult.DataSource != ParameterValueDataSource.TemplateDb);
        }

        private void ShowValue(DataGridViewCell cell, IParameterValue parameterValue, bool isOnlineValue)
        {
            if (cell == null)
            {
                return;
            }

            this.UpdateValueCell(cell, parameterValue, isOnlineValue);
        }

        /// <summary>
        /// The base version stores the value and does not use isOnlineValue; overrides receive the
        /// flag.
        /// </summary>
        protected virtual void UpdateValueCell(System.Windows.Forms.DataGridViewCell cell, IParameterValue parameterValue, bool isOnlineValue)
        {
            if (cell == null)
            {
                return;
            }

            cell.Value = parameterValue;
        }

        /// <summary>
        /// A failed read colours the cell with the read-error colour and puts the error object in
        /// place of the value.
        /// </summary>
        public void NotifyOnlineResult(DataGridViewCell cell, IParameterResult parameterResult)
        {
            if (parameterResult.HasError)
            {
                cell.Style.BackColor = Colors.ReadError;
                cell.Value = parameterResult.Error;
                return;
            }

            this.ShowValue(cell, parameterResult.ParameterValue, parameterResult.DataSource != ParameterValueDataSource.TemplateDb);
        }

        /// <summary>
        /// Offline values are passed on as not online.
        /// </summary>
        public void NotifyOfflineValue(DataGridViewCell cell, IParameterValue parameterValue)
        {
            this.ShowValue(cell, parameterValue, false);
        }

        #endregion

        /// <summary>
        /// Reads every parameter of the editable rows in one batch, then fills the four value
        /// columns of each row and sets their default-difference markers. The loops count
        /// this.grid's rows but index the passed grid, so the two must be the same; InsertRows
        /// passes this.grid.
        /// </summary>
        public void InitializeValues(DataGridView dataGridView)
        {
            var parameters = new List<IParameter>();

            for (int i = 0; i < this.grid.RowCount; i++)
            {
                if (dataGridView.Rows[i].ReadOnly is false)
                {
                    var gridRow = dataGridView.Rows[i].Tag as GridRow;
                    if (gridRow is not null)
                    {
                        if (gridRow.ParameterTorque != null)
                        {
                            parameters.Add(gridRow.ParameterTorque);
                        }

                        if (gridRow.ParameterTimestamp != null)
                        {
                            parameters.Add(gridRow.ParameterTimestamp);
                        }

                        if (gridRow.ParameterTaSpecific1 != null)
                        {
                            parameters.Add(gridRow.ParameterTaSpecific1);
                        }

                        if (gridRow.ParameterTaSpecific2 != null)
                        {
                            parameters.Add(gridRow.ParameterTaSpecific2);
                        }
                    }
                }
            }


            // One Read call serves all rows. Results are matched back by IdString, so a parameter
            // without a result leaves its cell unchanged.
            var results = this.ParameterManager.Read( parameters );
         

            for (int i = 0; i < this.grid.RowCount; i++)
            {
                if (dataGridView.Rows[i].ReadOnly is false)
                {
                    IParameter parameter;

                    var gridRow = dataGridView.Rows[i].Tag as GridRow;
                    if (gridRow is not null)
                    {
                        parameter = gridRow.ParameterTorque;
                        // The label and the four image cells always take the read-only colour.
                        dataGridView.Rows[i].Cells[this.columnIndexLine].Style.BackColor = Colors.OfflineReadOnlyValue;
                        dataGridView.Rows[i].Cells[this.columnIndexTorqueFactorySetting].Style.BackColor = Colors.OfflineReadOnlyValue;
                        dataGridView.Rows[i].Cells[this.columnIndexTimestampFactorySetting].Style.BackColor = Colors.OfflineReadOnlyValue;
                        dataGridView.Rows[i].Cells[this.columnIndexTaSpecific1FactorySetting].Style.BackColor = Colors.OfflineReadOnlyValue;
                        dataGridView.Rows[i].Cells[this.columnIndexTaSpecific2FactorySetting].Style.BackColor = Colors.OfflineReadOnlyValue;

                        // Only writable, non-text parameters get a read value; the others are
                        // blanked and greyed.
                        if (parameter.ValueDataType != typeof(string) && parameter.Attributes.HasWriteAccess() is true)
                        {
                            // A missing or failed result leaves the default from InitializeRow and
                            // keeps the previous cell colour.
                            var result = results.FirstOrDefault(o => o.Parameter.Id.IdString == parameter.Id.IdString);
                            if (result is not null && result.HasError is false)
                            {
                                gridRow.ParameterValueTorque = result.ParameterValue;
                                dataGridView.Rows[i].Cells[this.columnIndexTorqueParameter].Value = result.ParameterValue;

                                // Values are compared by their text form. A device value of 12
                                // against a default of 12 clears the marker and sets the
                                // factory-setting flag; 15 against 12 shows the difference image
                                // with its tooltip.
                                if (result.ParameterValue.DeviceValue.ToString() != parameter.DefaultValue.DeviceValue.ToString())
                                {
                                    dataGridView.Rows[i].Cells[this.columnIndexTorqueFactorySetting].Value = CommonResources.LanrovelSettingDifference;
                                    dataGridView.Rows[i].Cells[this.columnIndexTorqueFactorySetting].ToolTipText = Resource.ValueDiffersFactorySettings;
                                    gridRow.FactorySettingTorque = false;
                                }
                                else
                                {
                                    dataGridView.Rows[i].Cells[this.columnIndexTorqueFactorySetting].Value = null;
                                    dataGridView.Rows[i].Cells[this.columnIndexTorqueFactorySetting].ToolTipText = null;
                                    gridRow.FactorySettingTorque = true;
                                }

                                // While the application is in an action, the cell takes the
                                // read-only colour, matching the edit refusal in
                                // grid_CellBeginEdit.
                                if (this.ApplicationController.IsSwitchSet(ApplicationSwitches.InAction))
                                {
                                    dataGridView.Rows[i].Cells[this.columnIndexTorqueParameter].Style.BackColor = Colors.OfflineReadOnlyValue;
                                }
                                else
                                {
                                    dataGridView.Rows[i].Cells[this.columnIndexTorqueParameter].Style.BackColor = Colors.OfflineValue;
                                }
                            }
                        }
                        else
                        {
                            dataGridView.Rows[i].Cells[this.columnIndexTorqueParameter].Value = string.Empty;
                            dataGridView.Rows[i].Cells[this.columnIndexTorqueParameter].Style.BackColor = Colors.OfflineReadOnlyValue;
                        }

                        // The timestamp and the two TA-specific blocks repeat the torque steps
                        // with their own columns and GridRow fields.
                        parameter = gridRow.ParameterTimestamp;
                        if (parameter.ValueDataType != typeof(string) && parameter.Attributes.HasWriteAccess() is true)
                        {
                            var result = results.FirstOrDefault(o => o.Parameter.Id.IdString == parameter.Id.IdString);
                            if (result is not null && result.HasError is false)
                            {
                                gridRow.ParameterValueTimestamp = result.ParameterValue;
                                dataGridView.Rows[i].Cells[this.columnIndexTimestampParameter].Value = result.ParameterValue;

                                if (result.ParameterValue.DeviceValue.ToString() != parameter.DefaultValue.DeviceValue.ToString())
                                {
                                    dataGridView.Rows[i].Cells[this.columnIndexTimestampFactorySetting].Value = CommonResources.LanrovelSettingDifference;
                                    dataGridView.Rows[i].Cells[this.columnIndexTimestampFactorySetting].ToolTipText = Resource.ValueDiffersFactorySettings;
                                    gridRow.FactorySettingTimestamp = false;
                                }
                                else
                                {
                                    dataGridView.Rows[i].Cells[this.columnIndexTimestampFactorySetting].Value = null;
                                    dataGridView.Rows[i].Cells[this.columnIndexTimestampFactorySetting].ToolTipText = null;
                                    gridRow.FactorySettingTimestamp = true;
                                }

                                if (this.ApplicationController.IsSwitchSet(ApplicationSwitches.InAction))
                                {
                                    dataGridView.Rows[i].Cells[this.columnIndexTimestampParameter].Style.BackColor = Colors.OfflineReadOnlyValue;
                                }
                                else
                                {
                                    dataGridView.Rows[i].Cells[this.columnIndexTimestampParameter].Style.BackColor = Colors.OfflineValue;
                                }
                            }
                        }
                        else
                        {
                            dataGridView.Rows[i].Cells[this.columnIndexTimestampParameter].Value = string.Empty;
                            dataGridView.Rows[i].Cells[this.columnIndexTimestampParameter].Style.BackColor = Colors.OfflineReadOnlyValue;
                        }

                        parameter = gridRow.ParameterTaSpecific1;
                        if (parameter.ValueDataType != typeof(string) && parameter.Attributes.HasWriteAccess() is true)
                        {
                            var result = results.FirstOrDefault(o => o.Parameter.Id.IdString == parameter.Id.IdString);
                            if (result is not null && result.HasError is false)
                            {
                                gridRow.ParameterValueTaSpecific1 = result.ParameterValue;
                                dataGridView.Rows[i].Cells[this.columnIndexTaSpecific1Parameter].Value = result.ParameterValue;

                                if (result.ParameterValue.DeviceValue.ToString() != parameter.DefaultValue.DeviceValue.ToString())
                                {
                                    dataGridView.Rows[i].Cells[this.columnIndexTaSpecific1FactorySetting].Value = CommonResources.LanrovelSettingDifference;
                                    dataGridView.Rows[i].Cells[this.columnIndexTaSpecific1FactorySetting].ToolTipText = Resource.ValueDiffersFactorySettings;
                                    gridRow.FactorySettingTaSpecific1 = false;
                                }
                                else
                                {
                                    dataGridView.Rows[i].Cells[this.columnIndexTaSpecific1FactorySetting].Value = null;
                                    dataGridView.Rows[i].Cells[this.columnIndexTaSpecific1FactorySetting].ToolTipText = null;
                                    gridRow.FactorySettingTaSpecific1 = true;
                                }

                                if (this.ApplicationController.IsSwitchSet(ApplicationSwitches.InAction))
                                {
                                    dataGridView.Rows[i].Cells[this.columnIndexTaSpecific1Parameter].Style.BackColor = Colors.OfflineReadOnlyValue;
                                }
                                else
                                {
                                    dataGridView.Rows[i].Cells[this.columnIndexTaSpecific1Parameter].Style.BackColor = Colors.OfflineValue;
                                }
                            }
                        }
                        else
                        {
                            dataGridView.Rows[i].Cells[this.columnIndexTaSpecific1Parameter].Value = string.Empty;
                            dataGridView.Rows[i].Cells[this.columnIndexTaSpecific1Parameter].Style.BackColor = Colors.OfflineReadOnlyValue;
                        }

                        parameter = gridRow.ParameterTaSpecific2;
                        if (parameter.ValueDataType != typeof(string) && parameter.Attributes.HasWriteAccess() is true)
                        {
                            var result = results.FirstOrDefault(o => o.Parameter.Id.IdString == parameter.Id.IdString);
                            if (result is not null && result.HasError is false)
                            {
                                gridRow.ParameterValueTaSpecific2 = result.ParameterValue;
                                dataGridView.Rows[i].Cells[this.columnIndexTaSpecific2Parameter].Value = result.ParameterValue;
                                

                                if (result.ParameterValue.DeviceValue.ToString() != parameter.DefaultValue.DeviceValue.ToString())
                                {
                                    dataGridView.Rows[i].Cells[this.columnIndexTaSpecific2FactorySetting].Value = CommonResources.LanrovelSettingDifference;
                                    dataGridView.Rows[i].Cells[this.columnIndexTaSpecific2FactorySetting].ToolTipText = Resource.ValueDiffersFactorySettings;
                                    gridRow.FactorySettingTaSpecific2 = false;
                                }
                                else
                                {
                                    dataGridView.Rows[i].Cells[this.columnIndexTaSpecific2FactorySetting].Value = null;
                                    dataGridView.Rows[i].Cells[this.columnIndexTaSpecific2FactorySetting].ToolTipText = null;
                                    gridRow.FactorySettingTaSpecific2 = true;
                                }

                                if (this.ApplicationController.IsSwitchSet(ApplicationSwitches.InAction))
                                {
                                    dataGridView.Rows[i].Cells[this.columnIndexTaSpecific2Parameter].Style.BackColor = Colors.OfflineReadOnlyValue;
                                }
                                else
                                {
                                    dataGridView.Rows[i].Cells[this.columnIndexTaSpecific2Parameter].Style.BackColor = Colors.OfflineValue;
                                }
                            }
                        }
                        else
                        {
                            dataGridView.Rows[i].Cells[this.columnIndexTaSpecific2Parameter].Value = string.Empty;
                            dataGridView.Rows[i].Cells[this.columnIndexTaSpecific2Parameter].Style.BackColor = Colors.OfflineReadOnlyValue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Re-reads one value cell and updates its marker. Non-value columns, untagged rows and a
        /// null parameter are ignored. Unlike InitializeValues, it changes neither the GridRow's
        /// cached value, its factory-setting flags nor the cell colour.
        /// </summary>
        private void RefreshSingleValue(int columnIndex, int rowIndex)
        {
            var gridRow = this.grid.Rows[rowIndex].Tag as GridRow;
            if (gridRow is null)
            {
                return;
            }

            switch (columnIndex)
            {
                case 2:
                case 4:
                case 6:
                case 8:
                    IParameter parameter = null;
                    switch (columnIndex)
                    {
                        case 2:
                            parameter = gridRow.ParameterTorque;
                            break;
                        case 4:
                            parameter = gridRow.ParameterTimestamp;
                            break;
                        case 6:
                            parameter = gridRow.ParameterTaSpecific1;
                            break;
                        case 8:
                            parameter = gridRow.ParameterTaSpecific2;
                            break;
                        default:
                            break;
                    }

                    if (parameter == null)
                    {
                        return;
                    }

                    // A failed read leaves both the value and the marker as they were.
                    var result = this.ParameterManager.Read(parameter);
                    if (result is not null && result.HasError is false)
                    {
                        this.grid.Rows[rowIndex].Cells[columnIndex].Value = result.ParameterValue;

                        if (result.ParameterValue.DeviceValue.ToString() != parameter.DefaultValue.DeviceValue.ToString())
                        {
                            // The marker sits in the image column just left of the value, e.g.
                            // value column 4 uses image column 3.
                            this.grid.Rows[rowIndex].Cells[columnIndex - 1].Value = CommonResources.LanrovelSettingDifference;
                            this.grid.Rows[rowIndex].Cells[columnIndex - 1].ToolTipText = Resource.ValueDiffersFactorySettings;
                        }
                        else
                        {
                            this.grid.Rows[rowIndex].Cells[columnIndex - 1].Value = null;
                            this.grid.Rows[rowIndex].Cells[columnIndex - 1].ToolTipText = null;
                        }
                    }

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><see langword="true"/> to release both managed and unmanaged resources; <see langword="false"/> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // parameterMonitorComponent was created inside this container, and it is stopped only
            // when managed resources are being disposed.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
                this.parameterMonitorComponent.Stop();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: turns off adding, deleting and resizing of rows and columns, selects
        /// whole rows, and wires the four cell events and both worker events. The loading panel is
        /// added before the grid, so it lies above the grid in the z-order when shown.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GridControl));
            this.grid = new Lanrovel.Gui.Deviceixxx.ParameterDialogs.Psco.ParameterDataGridView();
            this.parameterMonitorComponent = new Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent(this.components);
            this.panelLoading = new System.Windows.Forms.Panel();
            this.labelLoading = new System.Windows.Forms.Label();
            this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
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
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.panelLoading.SuspendLayout();
            this.SuspendLayout();
            // 
            // grid
            // 
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            this.grid.AllowUserToResizeColumns = false;
            this.grid.AllowUserToResizeRows = false;
            this.grid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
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
            // GridControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.panelLoading);
            this.Controls.Add(this.grid);
            resources.ApplyResources(this, "$this");
            this.Name = "GridControl";
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.panelLoading.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
