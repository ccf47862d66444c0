/*
 * Shows and edits the master's system bus settings in a Windows Forms grid of one row. Each of its
 * four value columns (torque, timestamp and two TaSpecific parameters) sits to the right of a
 * small image column that marks a difference from the factory default. InsertRows rebuilds
 * columns, rows and values on the UI thread, either directly from Initialize or through the
 * BackgroundWorker started by RefreshGridData, and reads all parameters in one batch. Clicking a
 * cell starts an edit: bit field parameters are edited in a BitListForm dialog, others are
 * committed in grid_CellParsing, and both paths write through ParameterManager.StartWrite.
 * Initialize must run before any cell is edited, because it supplies the services and device the
 * edit handlers use without null checks.
 */
using Lanrovel.Gui.Common;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.Psco;
using Lanrovel.Gui.ParameterList;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Action.Contracts.Services;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Lanrovel.Engineering.ParameterGuiManager.Contracts.Model;
using Lanrovel.Gui.EditControls;

namespace Lanrovel.ParameterDialogs.Devicei900.Communication.Systembus
{
    /// <summary>
    /// Implements IGrid, so the Notify methods receive read and write results for single cells. The
    /// host can start reloads through RefreshGridData and listen for GridLoadComplete and
    /// RefreshGridDataComplete.
    /// </summary>
    public class GridControlMaster : UserControl, IGrid
    {
        #region fields

        /// <summary>
        /// Column positions returned by Columns.Add in CreateColumns. The nine columns are added in
        /// a fixed order, so they come out as 0 for the line label, then marker/value pairs at 1/2,
        /// 3/4, 5/6 and 7/8. Several handlers use the literals 2, 4, 6 and 8 directly, so changing
        /// the column order means changing those handlers too.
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
        /// Container that owns the parameter monitor component; Dispose releases it.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// The only grid of this control; InsertRows also uses it as its lock object.
        /// </summary>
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
        /// Started in Initialize and after each background reload, stopped while a reload runs and
        /// in Dispose.
        /// </summary>
        private ParameterMonitorComponent parameterMonitorComponent;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn10;
        /// <summary>
        /// Loading hint that ShowWaitingHint centres over the grid while IsDataLoading is true.
        /// </summary>
        private Panel panelLoading;
        private Label labelLoading;
        /// <summary>
        /// Runs backgroundWorker_DoWork for RefreshGridData; InitializeComponent configures it to
        /// accept CancelAsync.
        /// </summary>
        private BackgroundWorker backgroundWorker;

        #endregion fields

        #region events

        /// <summary>
        /// Raised by backgroundWorker_RunWorkerCompleted with a null sender, after the loading hint
        /// is hidden and RefreshGridDataComplete has already fired.
        /// </summary>
        public event EventHandler GridLoadComplete;

        #endregion events

        #region constructor

        /// <summary>
        /// Captures the UI culture of the creating thread so the background worker can apply the
        /// same culture before rebuilding rows.
        /// </summary>
        public GridControlMaster()
        {
            InitializeComponent();

            this.CurrentCulture = Thread.CurrentThread.CurrentUICulture;

            // When the system is not initialized, ActionManager and ParameterManager stay null;
            // grid_CellBeginEdit checks ActionManager for null, but the read and write paths use
            // ParameterManager directly.
            if (SystemManager.IsInitialized)
            {
                this.ActionManager = SystemManager.GetService<IActionManager>();
                this.ParameterManager = SystemManager.GetService<IParameterManager>();
            }

            // Starts in the loading state, so no cell can be edited until Initialize or a
            // completed reload calls ShowWaitingHint(false).
            this.IsDataLoading = true;
        }

        #endregion constructor

        #region IGrid implementation

        /// <summary>
        /// Order matters here. Device must be set before InsertRows, because GetRowParameter looks
        /// up parameters of this device. The application controller and connection manager fetched
        /// here are later used without null checks by the edit handlers.
        /// </summary>
        public void Initialize(IDevice device)
        {
            this.Device = device;
            parameterMonitorComponent.Initialize(this.Device);
            // Monitoring starts here; RefreshGridData stops it and
            // backgroundWorker_RunWorkerCompleted restarts it.
            parameterMonitorComponent.Start();
            this.ApplicationController = SystemManager.GetService<IApplicationController>();
            this.ConnectionManager = SystemManager.GetService<IConnectionManager>();

            this.InsertRows();

            // Clears IsDataLoading, hides the hint and raises RefreshGridDataComplete; from then
            // on editing is allowed.
            this.ShowWaitingHint(false);
        }

        public bool ShowAllSlaves { get; set; }

        /// <summary>
        /// True only when the grid holds exactly 16 rows; the rows come from CreateRows.
        /// </summary>
        public bool ShowSlavesComplete
        {
            get
            {
                return grid.Rows.Count == 16;
            }
        }

        #endregion IGrid implementation

        #region properties

        /// <summary>
        /// Set only by ShowWaitingHint; while it is true, grid_CellBeginEdit cancels every edit.
        /// </summary>
        public bool IsDataLoading { get; private set; }

        /// <summary>
        /// Null when the system was not initialized at construction.
        /// </summary>
        private IActionManager ActionManager { get; set; }

        private IParameterManager ParameterManager { get; set; }

        /// <summary>
        /// The device passed to Initialize; every parameter lookup and the connection state query
        /// use it.
        /// </summary>
        private IDevice Device { get; set; }

        /// <summary>
        /// Set only in Initialize, so it is null until then.
        /// </summary>
        private IApplicationController ApplicationController { get; set; }

        private IConnectionManager ConnectionManager { get; set; }

        /// <summary>
        /// UI culture of the thread that created the control; backgroundWorker_DoWork applies it to
        /// the worker thread.
        /// </summary>
        private CultureInfo CurrentCulture { get; set; }

        #endregion properties

        #region private methods

        #region insert rows

        /// <summary>
        /// Rebuilds columns, rows and values from scratch. It must run on the UI thread, which is
        /// why backgroundWorker_DoWork marshals it through Invoke.
        /// </summary>
        private void InsertRows()
        {
            // Serialises rebuilds that lock on the grid. The BeginInit and EndInit calls around
            // the work keep the grid from laying out while it is only half built.
            lock (grid)
            {
                ((ISupportInitialize)this.grid).BeginInit();
                // Clearing the columns drops all cells as well, so the old rows and their GridRow
                // tags are discarded.
                this.grid.Columns.Clear();
                this.grid.Rows.Clear();

                try
                {
                    // Columns must come first. CreateRows passes the column index fields to
                    // GetRowParameter, and only CreateColumns sets those fields; on a first build
                    // they would otherwise all still be 0.
                    CreateColumns(this.grid);

                    IEnumerable<DataGridViewRow> rows = CreateRows();
                    // All rows are added in one AddRange. Each carries its GridRow in Tag, which
                    // every later handler uses to find the row's parameters.
                    this.grid.Rows.AddRange(rows.ToArray());

                    foreach (DataGridViewRow row in this.grid.Rows)
                    {
                        // Puts the line label and the default value of each parameter into the
                        // row.
                        InitializeRow(row, row.Tag as GridRow);
                    }

                    // Then reads the current values in one batch and overwrites the defaults
                    // wherever a read succeeds.
                    InitializeValues(this.grid);
                }
                catch (Exception ex)
                {
                    // Any failure while building is only written to the console. EndInit after the
                    // catch still runs, so the grid may stay partly filled.
                    Console.WriteLine("Exception init grid: {0}", ex);
                }

                ((ISupportInitialize)this.grid).EndInit();
            }
        }

        #endregion insert rows

        #region grid events
        /// <summary>
        /// Decides whether an edit may start, in this order. Only columns 2 to 8 qualify. No edit
        /// starts while the action manager runs above simulation level, in offline mode or while
        /// loading. Parameters without write access or with string values are refused and greyed.
        /// Bit field parameters are edited in a dialog, and the inline edit is then cancelled.
        /// </summary>
        private void grid_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Column 0 is the label and column 1 the torque marker, and no column lies right of 8.
            // The marker columns 3, 5 and 7 pass this test, but GetParameter returns null for
            // them, so they skip the access check and open no dialog.
            if ((e.ColumnIndex < 2) || (e.ColumnIndex > 8))
            {
                e.Cancel = true;
                return;
            }

            // With an action manager present, only the Simulation execution level allows editing;
            // without one, this part of the test blocks nothing.
            if (((this.ActionManager != null) && (this.ActionManager.ExecutionLevel != ActionManagerExecutionLevel.Simulation))
                || this.ApplicationController.IsSwitchSet(ApplicationSwitches.OfflineMode)
                || this.IsDataLoading)
            {
                e.Cancel = true;
                return;
            }

            DataGridViewCell activeCell = this.grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
            IParameter activeParameter = GetParameter(activeCell);

            // A null parameter means an image column or a row without a GridRow; such cells go
            // straight on to the connection check.
            if (activeParameter != null)
            {
                if (!activeParameter.Attributes.HasWriteAccess() || activeParameter.ValueDataType == typeof(string))
                {
                    activeCell.Style.BackColor = Colors.OfflineReadOnlyValue;
                    e.Cancel = true;
                    return;
                }
            }

            // While the device is connected, the cell is shaded as a device value during the edit;
            // grid_CellEndEdit resets it to the offline colour.
            if (this.ConnectionManager.GetConnectionState(this.Device) == ConnectionState.Connected)
            {
                activeCell.Style.BackColor = Colors.DeviceValue;
            }

            // True means a dialog was shown, whether confirmed or not, and any write was already
            // started there, so the inline editor must not open as well.
            if (ShowParameterEditor(activeCell))
            {
                activeCell.Style.BackColor = Colors.OfflineValue;
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Turns a single click on a filled value cell into an edit, so the user does not need a
        /// second click or F2.
        /// </summary>
        private void grid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // -1 is the column header row.
            if (e.RowIndex < 0)
            {
                return;
            }

            if ((e.ColumnIndex < 2) || (e.ColumnIndex > 8))
            {
                return;
            }

            DataGridViewCell clickedCell = this.grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
            if (clickedCell == null)
            {
                return;
            }

            // Empty cells, such as blank markers or values never filled, are not opened.
            if (clickedCell.Value == null)
            {
                return;
            }

            this.grid.CurrentCell = clickedCell;
            // BeginEdit(true) selects the whole content and raises CellBeginEdit, which may still
            // cancel the edit.
            this.grid.BeginEdit(true);
        }

        /// <summary>
        /// Maps a value column to the parameter stored in the row's GridRow: 2 gives torque, 4
        /// timestamp, 6 TaSpecific1 and 8 TaSpecific2. Any other column, a null cell or a row
        /// without a GridRow tag gives null.
        /// </summary>
        private IParameter GetParameter(DataGridViewCell cell)
        {
            IParameter parameter = null;

            if (cell != null)
            {
                if (cell.ColumnIndex == 2 || cell.ColumnIndex == 4 || cell.ColumnIndex == 6 || cell.ColumnIndex == 8)
                {
                    if (cell.OwningRow != null)
                    {
                        GridRow row = cell.OwningRow.Tag as GridRow;
                        if (row != null)
                        {
                            switch (cell.ColumnIndex)
                            {
                                case 2:
                                    parameter = row.ParameterTorque;
                                    break;

                                case 4:
                                    parameter = row.ParameterTimestamp;
                                    break;

                                case 6:
                                    parameter = row.ParameterTaSpecific1;
                                    break;

                                case 8:
                                    parameter = row.ParameterTaSpecific2;
                                    break;
                            }
                        }
                    }
                }
            }

            return parameter;
        }

        /// <summary>
        /// Get the value parameter of cell.
        /// </summary>
        /// <param name="cell">The active cell</param>
        /// <returns>The value parameter</returns>
        private IParameter GetParameterValue(DataGridViewCell cell)
        {
            IParameter parameter = null;
            if (cell != null)
            {
                if (cell.ColumnIndex == 2 || cell.ColumnIndex == 4 || cell.ColumnIndex == 6 || cell.ColumnIndex == 8)
                {
                    if (cell.OwningRow != null)
                    {
                        GridRow row = cell.OwningRow.Tag as GridRow;
                        if (row != null)
                        {
                            switch (cell.ColumnIndex)
                            {
                                case 2:
                                    parameter = row.ParameterTorque;
                                    break;

                                case 4:
                                    parameter = row.ParameterTimestamp;
                                    break;

                                case 6:
                                    parameter = row.ParameterTaSpecific1;
                                    break;

                                case 8:
                                    parameter = row.ParameterTaSpecific2;
                                    break;
                            }
                        }
                    }
                }
            }

            return parameter;
        }

        /// <summary>
        /// Returns false when the cell has no parameter or the parameter has no dialog editor,
        /// which lets inline editing go on. Otherwise it shows the dialog and returns true. The
        /// dialog's notification is a WriteParameterResultNotification bound to this grid and the
        /// cell; it is handed to the dialog and also used for the write.
        /// </summary>
        private bool ShowParameterEditor(DataGridViewCell cell)
        {
            IParameter parameter = GetParameter(cell);
            if (parameter == null)
            {
                return false;
            }

            IParameter valueParameter = GetParameterValue(cell);
            if (valueParameter == null)
            {
                return false;
            }

            IParameterEditor editor = GetParameterEditor(parameter);
            if (editor == null)
            {
                return false;
            }

            // The current value is read synchronously, so the dialog starts from what
            // ParameterManager holds rather than from the cell's text.
            editor.Initialize(parameter, valueParameter, this.ParameterManager.Read(valueParameter).ParameterValue);

            IParameterResultNotification notification = new WriteParameterResultNotification(this, cell);
            editor.ParameterResultNotification = notification;
            // The dialog is modal over this control; Cancel or closing the dialog writes nothing.
            if (editor.ShowDialog(this) == DialogResult.OK)
            {
                IParameterValue editedValue = editor.EditedParameterValue;

                // A null edited value or a read-only cell means no write, yet the method still
                // returns true, so the inline edit is cancelled either way.
                if (editedValue != null && !cell.ReadOnly)
                {
                    this.ParameterManager.StartWrite(notification, editedValue);
                }
            }

            return true;
        }

        /// <summary>
        /// When editing ends, the shading set in CellBeginEdit is reset. The value is read back
        /// through RefreshSingleValue so the cell and its marker match the parameter manager, and
        /// the grid repaints.
        /// </summary>
        private void grid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            this.grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = Colors.OfflineValue;
            this.RefreshSingleValue(e.ColumnIndex, e.RowIndex);
            this.grid.Refresh();
        }

        /// <summary>
        /// Commits an inline edit. Only value columns with a CellEditControl editor are handled;
        /// for anything else the grid's own parsing runs. A valid, confirmed IParameterValue is
        /// written through StartWrite and kept in the cell and in the row's matching field. Any
        /// other entry is replaced by the value read from the parameter manager, so it never
        /// reaches the cell.
        /// </summary>
        private void grid_CellParsing(object sender, DataGridViewCellParsingEventArgs e)
        {
            DataGridViewCell cell = this.grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
            // Null for marker columns and untagged rows, which are left to the grid's default
            // parsing.
            IParameter parameter = this.GetParameterValue(cell);

            if (parameter == null)
            {
                return;
            }

            CellEditControl editor = this.grid.EditingControl as CellEditControl;
            if (editor == null)
            {
                return;
            }

            IParameterValue parameterValue = e.Value as IParameterValue;
            if ((parameterValue != null) && parameterValue.IsValid && editor.IsValueConfirmed)
            {
                // Marks the value as final, so the grid does not try to convert it again with the
                // cell's format.
                e.ParsingApplied = true;

                // The write is started here; its result is reported through a notification bound
                // to this grid and cell.
                this.ParameterManager.StartWrite(new WriteParameterResultNotification(this, cell), parameterValue);

                e.Value = parameterValue;

                var row = this.grid.Rows[e.RowIndex].Tag as GridRow;
                if (row == null)
                {
                    return;
                }

                // The odd columns are image markers and have no value field on the row.
                switch (e.ColumnIndex)
                {
                    case 2:
                        row.ParameterValueTorque = parameterValue;
                        break;

                    case 3:
                        break;

                    case 4:
                        row.ParameterValueTimestamp = parameterValue;
                        break;

                    case 5:
                        break;

                    case 6:
                        row.ParameterValueTaSpecific1 = parameterValue;
                        break;

                    case 7:
                        break;

                    case 8:
                        row.ParameterValueTaSpecific2 = parameterValue;
                        break;
                }
            }
            else
            {
                // Restore value
                e.ParsingApplied = true;
                // Replaces the rejected entry with the manager's current value for the same
                // parameter.
                IParameterValue value = this.ParameterManager.Read(parameter).ParameterValue;
                e.Value = value;
            }
        }

        /// <summary>
        /// Only parameters whose Option is an IBitField get a dialog, a BitListForm; for every
        /// other parameter it returns null and the cell is edited inline. A null parameter throws
        /// ArgumentNullException, although ShowParameterEditor already filters out nulls.
        /// </summary>
        private static IParameterEditor GetParameterEditor(IParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            IParameterEditor editor = null;

            IBitField bits = parameter.Option as IBitField;
            if (bits != null)
            {
                editor = new BitListForm();
            }

            return editor;
        }
        #endregion grid events

        #region initializing

        /// <summary>
        /// Starts a full reload in the background. It does nothing if the worker is missing or a
        /// reload is still running, so repeated calls do not queue up. Before the worker starts,
        /// the hint is shown (which blocks edits), cancellation is requested and the monitor is
        /// stopped; backgroundWorker_RunWorkerCompleted restarts the monitor and hides the hint.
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

            this.ShowWaitingHint(true);

            this.AbortReadParameterValues();
            this.parameterMonitorComponent.Stop();

            this.backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Raised whenever ShowWaitingHint(false) runs: at the end of Initialize and after each
        /// background reload, just before GridLoadComplete.
        /// </summary>
        public event EventHandler RefreshGridDataComplete;

        /// <summary>
        /// Showing the hint sets IsDataLoading and centres the panel; a 400 by 300 control with a
        /// 200 by 100 panel places it at (100, 100). Hiding clears IsDataLoading and raises
        /// RefreshGridDataComplete; showing raises no event.
        /// </summary>
        private void ShowWaitingHint(bool show)
        {
            if (show)
            {
                this.IsDataLoading = true;
                var targetX = (this.Width - this.panelLoading.Width) / 2;
                var targetY = (this.Height - this.panelLoading.Height) / 2;
                this.panelLoading.Location = new Point(targetX, targetY);
                this.panelLoading.Visible = true;
                return;
            }

            this.IsDataLoading = false;
            this.panelLoading.Visible = false;

            // fire refreshed event
            if (this.RefreshGridDataComplete != null)
            {
                this.RefreshGridDataComplete(this, new EventArgs());
            }
        }

        /// <summary>
        /// Runs on the UI thread once DoWork has returned; it does not inspect e for errors or
        /// cancellation. Monitoring restarts before the hint is hidden, so the grid is monitored
        /// again by the time editing becomes possible.
        /// </summary>
        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.parameterMonitorComponent.Start();
            this.ShowWaitingHint(false);

            // fire completed event
            if (this.GridLoadComplete != null)
            {
                this.GridLoadComplete(null, new EventArgs());
            }
        }

        /// <summary>
        /// Applies the UI culture captured in the constructor to this pool thread before any other
        /// step.
        /// </summary>
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Thread.CurrentThread.CurrentUICulture = this.CurrentCulture;
            // Grid rows must be rebuilt on the UI thread; the work is marshalled back and the
            // worker only waits for it.
            if (this.InvokeRequired)
            {
                this.Invoke((MethodInvoker)(() => this.InsertRows()));
                return;
            }

            // Reached only when DoWork is already running on the UI thread.
            this.InsertRows();
        }

        /// <summary>
        /// Only requests cancellation by setting CancellationPending. WorkerSupportsCancellation is
        /// enabled in InitializeComponent, so CancelAsync does not throw, and with no worker
        /// nothing happens.
        /// </summary>
        public void AbortReadParameterValues()
        {
            if (this.backgroundWorker != null)
            {
                this.backgroundWorker.CancelAsync();
            }
        }
        #endregion initializing

        /// <summary>
        /// Adds nine columns in a fixed order and records the index Add returns for each. First
        /// comes a 120-pixel editable text column for the line label. Then follow four pairs of a
        /// 25-pixel image column for the factory-setting marker and a 138-pixel
        /// ParameterValueColumn for the value. No column can be sorted or auto-sized, and both
        /// TaSpecific columns use the same header resource.
        /// </summary>
        private void CreateColumns(DataGridView dataGridView)
        {
            dataGridView.Columns.Clear();
            // create columns
            this.columnIndexLine = dataGridView.Columns.Add(
                new DataGridViewTextBoxColumn
                    {
                        Name = Resource.ThisDevice,
                        AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                        SortMode = DataGridViewColumnSortMode.NotSortable,
                        ReadOnly = false,
                        Width = 120
                    });

            this.columnIndexTorqueFactorySetting = dataGridView.Columns.Add(
                new DataGridViewImageColumn
                    {
                        Name = string.Empty,
                        AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                        SortMode = DataGridViewColumnSortMode.NotSortable,
                        ReadOnly = false,
                        Width = 25
                    });
            // A NullValue of null makes an image cell without a value draw nothing, instead of the
            // grid's default missing-image icon.
            dataGridView.Columns[columnIndexTorqueFactorySetting].DefaultCellStyle.NullValue = null;

            this.columnIndexTorqueParameter = dataGridView.Columns.Add(
                new ParameterValueColumn
                {
                    Name = Resource.Torque,
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                    ReadOnly = false,
                    Width = 138
                });

            this.columnIndexTimestampFactorySetting = dataGridView.Columns.Add(
                new DataGridViewImageColumn
                    {
                        Name = string.Empty,
                        AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                        SortMode = DataGridViewColumnSortMode.NotSortable,
                        ReadOnly = false,
                        Width = 25
                    });
            dataGridView.Columns[columnIndexTimestampFactorySetting].DefaultCellStyle.NullValue = null;

            this.columnIndexTimestampParameter = dataGridView.Columns.Add(
                new ParameterValueColumn
                {
                    Name = Resource.Timestamp,
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                    ReadOnly = false,
                    Width = 138
                });

            this.columnIndexTaSpecific1FactorySetting = dataGridView.Columns.Add(
                new DataGridViewImageColumn
                    {
                        Name = string.Empty,
                        AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                        SortMode = DataGridViewColumnSortMode.NotSortable,
                        ReadOnly = false,
                        Width = 25
                    });
            dataGridView.Columns[columnIndexTaSpecific1FactorySetting].DefaultCellStyle.NullValue = null;

            this.columnIndexTaSpecific1Parameter = dataGridView.Columns.Add(
                new ParameterValueColumn
                {
                    Name = Resource.TaSpecific,
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                    ReadOnly = false,
                    Width = 138
                });

            this.columnIndexTaSpecific2FactorySetting = dataGridView.Columns.Add(
                new DataGridViewImageColumn
                    {
                        Name = string.Empty,
                        AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                        SortMode = DataGridViewColumnSortMode.NotSortable,
                        ReadOnly = false,
                        Width = 25
                    });
            dataGridView.Columns[columnIndexTaSpecific2FactorySetting].DefaultCellStyle.NullValue = null;

            this.columnIndexTaSpecific2Parameter = dataGridView.Columns.Add(
                new ParameterValueColumn
                {
                    Name = Resource.TaSpecific,
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                    ReadOnly = false,
                    Width = 138
                });
        }

        /// <summary>
        /// Builds the parameter address from the fixed index 20513 and a subindex equal to a column
        /// base plus the row number. The bases are 20 for torque, 40 for timestamp, 60 for
        /// TaSpecific1 and 80 for TaSpecific2. Row 0 in column 4 gives subindex 40; row 3 in column
        /// 6 would give 63. Any other column keeps base 0, so the subindex is just the row number.
        /// </summary>
        private IParameter GetRowParameter(int columnIndex, int rowIndex)
        {
            int indexBase = 0;
            switch (columnIndex)
            {
                case 2:
                    //Torque slave parameters
                    indexBase = 20;
                    break;

                case 4:
                    //Timestamp slave parameters
                    indexBase = 40;
                    break;

                case 6:
                    //TaSpecific1 slave parameters
                    indexBase = 60;
                    break;

                case 8:
                    //TaSpecific2 slave parameters
                    indexBase = 80;
                    break;
            }
            
            int index = rowIndex + indexBase;
            return this.ParameterManager.GetParameter(this.Device, new IndexId(20513, index));
        }

        /// <summary>
        /// Builds detached rows whose Tag holds a GridRow with its number, node id and four
        /// parameters. The loop runs only for i = 0, so one row is made: Number 0 and NodeId 1000,
        /// which InitializeRow labels as the master. It needs the column index fields that
        /// CreateColumns sets.
        /// </summary>
        private IEnumerable<DataGridViewRow> CreateRows()
        {
            List<DataGridViewRow> rows = new List<DataGridViewRow>();

            for (int i = 0; i <= 0; i++)
            {
                GridRow gridRow = new GridRow()
                                      {
                                          Number = i,
                                          NodeId = 1000 + i
                                      };

                // The value column indices passed here choose the subindex base in
                // GetRowParameter.
                gridRow.ParameterTorque = GetRowParameter(this.columnIndexTorqueParameter, i);
                gridRow.ParameterTimestamp = GetRowParameter(this.columnIndexTimestampParameter, i);
                gridRow.ParameterTaSpecific1 = GetRowParameter(this.columnIndexTaSpecific1Parameter, i);
                gridRow.ParameterTaSpecific2 = GetRowParameter(this.columnIndexTaSpecific2Parameter, i);

                DataGridViewRow row = new DataGridViewRow
                                          {
                                              Tag = gridRow
                                          };
                rows.Add(row);
            }

            return rows;
        }

        #region IGrid members

        /// <summary>
        /// Gives a row its label and the default value of each of its four parameters, built by
        /// CreateParameterValue from each DefaultValue.DeviceValue. An invalid result leaves its
        /// cell empty. All four parameters must be non-null, since their defaults are read without
        /// checks. Number 0 is labelled with the Master text; any other number N gets the Slave
        /// text, a space and N.
        /// </summary>
        public void InitializeRow(DataGridViewRow row, GridRow gridRow)
        {
            if (gridRow.Number == 0)
            {
                //This Device
                row.Cells[this.columnIndexLine].Value = Resource.Master;
            }
            else
            {
                //Slave i
                row.Cells[this.columnIndexLine].Value = string.Format("{0} {1}", Resource.Slave, gridRow.Number);
            }

            IParameterValue torque = this.ParameterManager.CreateParameterValue(gridRow.ParameterTorque, null, gridRow.ParameterTorque.DefaultValue.DeviceValue);
            if (torque.IsValid)
            {
                row.Cells[this.columnIndexTorqueParameter].Value = torque;
            }

            IParameterValue timestamp = this.ParameterManager.CreateParameterValue(gridRow.ParameterTimestamp, null, gridRow.ParameterTimestamp.DefaultValue.DeviceValue);
            if (timestamp.IsValid)
            {
                row.Cells[this.columnIndexTimestampParameter].Value = timestamp;
            }

            IParameterValue taSpecific1 = this.ParameterManager.CreateParameterValue(gridRow.ParameterTaSpecific1, null, gridRow.ParameterTaSpecific1.DefaultValue.DeviceValue);
            if (taSpecific1.IsValid)
            {
                row.Cells[this.columnIndexTaSpecific1Parameter].Value = taSpecific1;
            }

            IParameterValue taSpecific2 = this.ParameterManager.CreateParameterValue(gridRow.ParameterTaSpecific2, null, gridRow.ParameterTaSpecific2.DefaultValue.DeviceValue);
            if (taSpecific2.IsValid)
            {
                row.Cells[this.columnIndexTaSpecific2Parameter].Value = taSpecific2;
            }

            // Leaves the row editable; InitializeValues only fills rows that are not read-only.
            row.ReadOnly = false;
        }

        /// <summary>
        /// Receives the outcome of a write for one cell; any data source other than Offline counts
        /// as online. Unlike NotifyOnlineResult, it does not check the result for an error.
        /// </summary>
        public void NotifyWriteResult(DataGridViewCell cell, IParameterResult parameterResult)
        {
            ShowValue(cell, parameterResult.ParameterValue, parameterResult.DataSource != ParameterValueDataSource.Offline);
        }

        /// <summary>
        /// Shared path of the Notify methods; a null cell is ignored.
        /// </summary>
        private void ShowValue(DataGridViewCell cell, IParameterValue parameterValue, bool isOnlineValue)
        {
            if (cell == null)
            {
                return;
            }

            // update value cells
            this.UpdateValueCell(cell, parameterValue, isOnlineValue);
        }

        /// <summary>
        /// Protected virtual. This implementation ignores isOnlineValue, only stores the value, and
        /// leaves colours and markers as they are.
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
        /// A failed read shades the cell with ReadError and shows the error object as the cell's
        /// value. A successful one goes through ShowValue, counting any source other than Offline
        /// as online.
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
                ShowValue(cell, parameterResult.ParameterValue, parameterResult.DataSource != ParameterValueDataSource.Offline);
            }
        }

        /// <summary>
        /// Offline values are always passed on with isOnlineValue false.
        /// </summary>
        public void NotifyOfflineValue(DataGridViewCell cell, IParameterValue parameterValue)
        {
            ShowValue(cell, parameterValue, false);
        }

        /// <summary>
        /// Reads all four parameters of every editable, tagged row in one call, then handles each
        /// row. Each writable, non-string parameter with a successful result has its value stored
        /// in the GridRow and shown in its cell; the marker beside it shows whether the value
        /// equals the default, and the cell is shaded by offline mode. Read-only or string
        /// parameters are blanked and greyed. The row count comes from this.grid, so dataGridView
        /// must be that same grid.
        /// </summary>
        public void InitializeValues(DataGridView dataGridView)
        {
            List<IParameter> parameterToRead = new List<IParameter>();

            for (int i = 0; i < this.grid.RowCount; i++)
            {
                if (!dataGridView.Rows[i].ReadOnly)
                {
                    var row = dataGridView.Rows[i].Tag as GridRow;
                    if (row != null)
                    {
                        if (row.ParameterTorque != null)
                        {
                            parameterToRead.Add(row.ParameterTorque);
                        }

                        if (row.ParameterTimestamp != null)
                        {
                            parameterToRead.Add(row.ParameterTimestamp);
                        }

                        if (row.ParameterTaSpecific1 != null)
                        {
                            parameterToRead.Add(row.ParameterTaSpecific1);
                        }

                        if (row.ParameterTaSpecific2 != null)
                        {
                            parameterToRead.Add(row.ParameterTaSpecific2);
                        }
                    }
                }
            }

            // One batched read for every collected parameter. Results are matched back by IdString
            // rather than by position, so the order of the list does not matter.
            ReadOnlyCollection<IParameterResult> results = this.ParameterManager.Read(parameterToRead);

            for (int i = 0; i < this.grid.RowCount; i++)
            {
                if (!dataGridView.Rows[i].ReadOnly)
                {
                    GridRow row = dataGridView.Rows[i].Tag as GridRow;
                    if (row != null)
                    {
                        IParameter parameter = row.ParameterTorque;
                        // The label and all four marker cells are always shaded read-only,
                        // whatever the access rights of the parameters.
                        dataGridView.Rows[i].Cells[this.columnIndexLine].Style.BackColor = Colors.OfflineReadOnlyValue;
                        dataGridView.Rows[i].Cells[this.columnIndexTorqueFactorySetting].Style.BackColor = Colors.OfflineReadOnlyValue;
                        dataGridView.Rows[i].Cells[this.columnIndexTimestampFactorySetting].Style.BackColor = Colors.OfflineReadOnlyValue;
                        dataGridView.Rows[i].Cells[this.columnIndexTaSpecific1FactorySetting].Style.BackColor = Colors.OfflineReadOnlyValue;
                        dataGridView.Rows[i].Cells[this.columnIndexTaSpecific2FactorySetting].Style.BackColor = Colors.OfflineReadOnlyValue;

                        // Same filter as grid_CellBeginEdit. A missing or failed result leaves the
                        // default that InitializeRow put in the cell.
                        if (parameter.ValueDataType != typeof(string) && parameter.Attributes.HasWriteAccess())
                        {
                            IParameterResult value = results.FirstOrDefault(o => o.Parameter.Id.IdString == parameter.Id.IdString);
                            if ((value != null) && !value.HasError)
                            {
                                row.ParameterValueTorque = value.ParameterValue;
                                dataGridView.Rows[i].Cells[this.columnIndexTorqueParameter].Value = value.ParameterValue;
                                // The comparison uses the ToString text of both device values. A
                                // read value of 5 against a default of 5 clears the marker, while
                                // 6 against 5 shows the difference image and tooltip.
                                // FactorySettingTorque records the same outcome on the row.
                                if (value.ParameterValue.DeviceValue.ToString() == parameter.DefaultValue.DeviceValue.ToString())
                                {
                                    dataGridView.Rows[i].Cells[this.columnIndexTorqueFactorySetting].Value = null;
                                    dataGridView.Rows[i].Cells[this.columnIndexTorqueFactorySetting].ToolTipText = null;
                                    row.FactorySettingTorque = true;
                                }
                                else
                                {
                                    dataGridView.Rows[i].Cells[this.columnIndexTorqueFactorySetting].Value = CommonResources.LanrovelSettingDifference;
                                    dataGridView.Rows[i].Cells[this.columnIndexTorqueFactorySetting].ToolTipText = Resource.ValueDiffersFactorySettings;
                                    row.FactorySettingTorque = false;
                                }

                                // Offline mode shades the value as read-only, in line with
                                // grid_CellBeginEdit, which refuses edits in that mode.
                                if (this.ApplicationController.IsSwitchSet(ApplicationSwitches.OfflineMode))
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
                            // Empty text replaces the value for parameters the grid will not edit.
                            dataGridView.Rows[i].Cells[this.columnIndexTorqueParameter].Value = string.Empty;
                            dataGridView.Rows[i].Cells[this.columnIndexTorqueParameter].Style.BackColor = Colors.OfflineReadOnlyValue;
                        }

                        // The same steps repeat for the timestamp and then for both TaSpecific
                        // parameters, each with its own marker column and row fields.
                        parameter = row.ParameterTimestamp;
                        if (parameter.ValueDataType != typeof(string) && parameter.Attributes.HasWriteAccess())
                        {
                            IParameterResult value = results.FirstOrDefault(o => o.Parameter.Id.IdString == parameter.Id.IdString);
                            if ((value != null) && !value.HasError)
                            {
                                row.ParameterValueTimestamp = value.ParameterValue;
                                dataGridView.Rows[i].Cells[this.columnIndexTimestampParameter].Value = value.ParameterValue;
                                if (value.ParameterValue.DeviceValue.ToString() == parameter.DefaultValue.DeviceValue.ToString())
                                {
                                    dataGridView.Rows[i].Cells[this.columnIndexTimestampFactorySetting].Value = null;
                                    dataGridView.Rows[i].Cells[this.columnIndexTimestampFactorySetting].ToolTipText = null;
                                    row.FactorySettingTimestamp = true;
                                }
                                else
                                {
                                    dataGridView.Rows[i].Cells[this.columnIndexTimestampFactorySetting].Value = CommonResources.LanrovelSettingDifference;
                                    dataGridView.Rows[i].Cells[this.columnIndexTimestampFactorySetting].ToolTipText = Resource.ValueDiffersFactorySettings;
                                    row.FactorySettingTimestamp = false;
                                }

                                if (this.ApplicationController.IsSwitchSet(ApplicationSwitches.OfflineMode))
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

                        parameter = row.ParameterTaSpecific1;
                        if (parameter.ValueDataType != typeof(string) && parameter.Attributes.HasWriteAccess())
                        {
                            IParameterResult value = results.FirstOrDefault(o => o.Parameter.Id.IdString == parameter.Id.IdString);
                            if ((value != null) && !value.HasError)
                            {
                                row
                                    .ParameterValueTaSpecific1 = value.ParameterValue;
                                dataGridView.Rows[i].Cells[this.columnIndexTaSpecific1Parameter].Value = value
                                    .ParameterValue;
                                if (value.ParameterValue.DeviceValue.ToString() == parameter.DefaultValue.DeviceValue.ToString())
                                {
                                    dataGridView.Rows[i].Cells[this.columnIndexTaSpecific1FactorySetting].Value = null;
                                    dataGridView.Rows[i].Cells[this.columnIndexTaSpecific1FactorySetting].ToolTipText = null;
                                    row
                                        .FactorySettingTaSpecific1 = true;
                                }
                                else
                                {
                                    dataGridView.Rows[i].Cells[this.columnIndexTaSpecific1FactorySetting].Value =
                                        CommonResources.LanrovelSettingDifference;
                                    dataGridView.Rows[i].Cells[this.columnIndexTaSpecific1FactorySetting].ToolTipText =
                                        Resource.ValueDiffersFactorySettings;
                                    row
                                        .FactorySettingTaSpecific1 = false;
                                }

                                if (this.ApplicationController.IsSwitchSet(ApplicationSwitches.OfflineMode))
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

                        parameter = row.ParameterTaSpecific2;
                        if (parameter.ValueDataType != typeof(string) && parameter.Attributes.HasWriteAccess())
                        {
                            IParameterResult value = results.FirstOrDefault(o => o.Parameter.Id.IdString == parameter.Id.IdString);
                            if ((value != null) && !value.HasError)
                            {
                                row
                                    .ParameterValueTaSpecific2 = value.ParameterValue;
                                dataGridView.Rows[i].Cells[this.columnIndexTaSpecific2Parameter].Value = value
                                    .ParameterValue;
                                if (value.ParameterValue.DeviceValue.ToString() == parameter.DefaultValue.DeviceValue.ToString())
                                {
                                    dataGridView.Rows[i].Cells[this.columnIndexTaSpecific2FactorySetting].Value = null;
                                    dataGridView.Rows[i].Cells[this.columnIndexTaSpecific2FactorySetting].ToolTipText = null;
                                    row
                                        .FactorySettingTaSpecific2 = true;
                                }
                                else
                                {
                                    dataGridView.Rows[i].Cells[this.columnIndexTaSpecific2FactorySetting].Value =
                                        CommonResources.LanrovelSettingDifference;
                                    dataGridView.Rows[i].Cells[this.columnIndexTaSpecific2FactorySetting].ToolTipText =
                                        Resource.ValueDiffersFactorySettings;
                                    row
                                        .FactorySettingTaSpecific2 = false;
                                }

                                if (this.ApplicationController.IsSwitchSet(ApplicationSwitches.OfflineMode))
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
        /// Reads one value cell again and updates it together with the marker directly to its left,
        /// at columnIndex - 1; for example, column 4's marker is column 3. Only columns 2, 4, 6 and
        /// 8 are handled. On a failed read both cells keep their contents. Unlike InitializeValues,
        /// it changes neither the GridRow fields nor the shading.
        /// </summary>
        private void RefreshSingleValue(int columnIndex, int rowIndex)
        {
            var row = this.grid.Rows[rowIndex].Tag as GridRow;
            if (row == null)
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
                            parameter = row.ParameterTorque;
                            break;

                        case 4:
                            parameter = row.ParameterTimestamp;
                            break;

                        case 6:
                            parameter = row.ParameterTaSpecific1;
                            break;

                        case 8:
                            parameter = row.ParameterTaSpecific2;
                            break;
                    }

                    if (parameter == null)
                    {
                        return;
                    }

                    // Synchronous read of the value the parameter manager currently holds.
                    IParameterResult result = this.ParameterManager.Read(parameter);
                    if ((result != null) && !result.HasError)
                    {
                        this.grid.Rows[rowIndex].Cells[columnIndex].Value = result.ParameterValue;
                        if (result.ParameterValue.DeviceValue.ToString() == parameter.DefaultValue.DeviceValue.ToString())
                        {
                            this.grid.Rows[rowIndex].Cells[columnIndex - 1].Value = null;
                            this.grid.Rows[rowIndex].Cells[columnIndex - 1].ToolTipText = null;
                        }
                        else
                        {
                            this.grid.Rows[rowIndex].Cells[columnIndex - 1].Value = CommonResources
                                .LanrovelSettingDifference;
                            this.grid.Rows[rowIndex].Cells[columnIndex - 1].ToolTipText = Resource
                                .ValueDiffersFactorySettings;
                        }
                    }

                    break;
            }
        }
        #endregion IGrid members

        #endregion private methods

        /// <summary>
        /// Disposes the container and stops the parameter monitor only on explicit disposal when a
        /// container exists; on the finalizer path only the base runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
                parameterMonitorComponent.Stop();
            }
            base.Dispose(disposing);
        }

        #region component designer

        /// <summary>
        /// Designer setup. It creates the grid, loading panel, worker and monitor (which is owned
        /// by components) and applies localized resources. It wires the four cell events and the
        /// worker's DoWork and RunWorkerCompleted handlers, and turns on cancellation support. The
        /// grid allows no user-added, deleted or resized rows or columns and selects one whole row
        /// at a time. The columns and rows actually shown are built later, in InsertRows.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(GridControlMaster));
            this.grid = new ParameterDataGridView();
            this.parameterMonitorComponent = new ParameterMonitorComponent(this.components);
            this.panelLoading = new Panel();
            this.labelLoading = new Label();
            this.backgroundWorker = new BackgroundWorker();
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
            this.grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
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
            // GridControlMaster
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.panelLoading);
            this.Controls.Add(this.grid);
            resources.ApplyResources(this, "$this");
            this.Name = "GridControlMaster";
            ((ISupportInitialize)this.grid).EndInit();
            this.panelLoading.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion component designer
    }
}
