/*
 * Shows one device's 66 parameters, indexed 0x5062 at consecutive subindices, as a three-column
 * table of line number, value and unit, and lets the user edit the values. Initialize stores the
 * device and services, starts the parameter monitor and builds the table: columns, rows, default
 * values, then one batch read of current values. Editing starts on a single click. Bit-field
 * parameters open a dialog, others are parsed inline, and both start a write through the parameter
 * manager. RefreshGridData rebuilds the table on the UI thread through a background worker, while
 * the monitor is paused and a loading panel blocks editing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Lanrovel.Engineering.ParameterGuiManager.Contracts.Model;
using Lanrovel.Gui.EditControls;
using ConnectionState = Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionState;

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

namespace Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.WinderTension.FrictionCurve
{
    /// <summary>
    /// This control is used to display parameters in a table.
    /// </summary>
    public class GridControl : UserControl, IGrid
    {
        /// <summary>
        /// Column positions returned by Columns.Add in CreateColumns. After the Clear there they
        /// are 0, 1 and 2, and every handler compares event column indexes against them.
        /// </summary>
        private int columnIndexLine;
        /// <summary>
        /// Only cells in this column can be edited, resolved to a parameter or written. CreateRows
        /// also feeds it into the subindex arithmetic, so it must be set before rows are built.
        /// </summary>
        private int columnIndexValue;
        private int columnIndexUnit;
        /// <summary>
        /// Designer container. Dispose releases it and, on the same path, stops the monitor.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Locked by InsertRows so two rebuilds cannot interleave. Each row's Tag holds its
        /// GridRow.
        /// </summary>
        private Lanrovel.Gui.Deviceixxx.ParameterDialogs.Psco.ParameterDataGridView grid;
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
        /// Bound to the device in Initialize, stopped while RefreshGridData rebuilds the table and
        /// started again when the worker completes.
        /// </summary>
        private Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent parameterMonitorComponent;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn10;
        /// <summary>
        /// Overlay that ShowWaitingHint centres over the control while data loads.
        /// </summary>
        private System.Windows.Forms.Panel panelLoading;
        private System.Windows.Forms.Label labelLoading;
        /// <summary>
        /// Runs the rebuild for RefreshGridData. InitializeComponent sets it up to accept
        /// cancellation requests.
        /// </summary>
        private System.ComponentModel.BackgroundWorker backgroundWorker;

        /// <summary>
        /// Check if data is currently getting loaded.
        /// </summary>
        public bool IsDataLoading { get; private set; }

        #region Properties

        /// <summary>
        /// Gets or sets the action manager.
        /// </summary>
        /// <value>
        /// The action manager.
        /// </value>
        private IActionManager ActionManager { get; set; }

        /// <summary>
        /// Gets or sets the parameter manager.
        /// </summary>
        /// <value>
        /// The parameter manager.
        /// </value>
        private IParameterManager ParameterManager { get; set; }

        /// <summary>
        /// Gets or sets the device.
        /// </summary>
        /// <value>
        /// The device.
        /// </value>
        private IDevice Device { get; set; }

        /// <summary>
        /// Gets or sets the application controller.
        /// </summary>
        /// <value>
        /// The application controller.
        /// </value>
        private IApplicationController ApplicationController { get; set; }

        /// <summary>
        /// Gets or sets the connection manager.
        /// </summary>
        /// <value>
        /// The connection manager.
        /// </value>
        private IConnectionManager ConnectionManager { get; set; }

        /// <summary>
        /// Gets or sets the current culture information.
        /// </summary>
        /// <value>
        /// The current culture information.
        /// </value>
        private CultureInfo CurrentCulture { get; set; }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="GridControl"/> class.
        /// </summary>
        public GridControl()
        {
            // Creates the grid, panel and worker before anything else touches them.
            InitializeComponent();
            // Captured here on the UI thread so backgroundWorker_DoWork can give the worker thread
            // the same UI culture.
            CurrentCulture = Thread.CurrentThread.CurrentUICulture;
            // Services are only fetched when SystemManager is initialized; otherwise ActionManager
            // and ParameterManager stay null. grid_CellBeginEdit checks ActionManager for null
            // before using it.
            if (SystemManager.IsInitialized == true)
            {
                ActionManager = SystemManager.GetService<IActionManager>();
                ParameterManager = SystemManager.GetService<IParameterManager>();
            }

            // Editing stays blocked from construction until Initialize or a completed refresh
            // clears this flag through ShowWaitingHint(false).
            IsDataLoading = true;
        }

        /// <summary>
        /// Initializes the specified device.
        /// </summary>
        /// <param name="device">The device.</param>
        public void Initialize(IDevice device)
        {
            // Device must be set first, because the monitor and GetRowParameter both use it.
            Device = device;
            parameterMonitorComponent.Initialize(Device);
            parameterMonitorComponent.Start();

            // ApplicationController and ConnectionManager are only assigned here, and
            // grid_CellBeginEdit and InitializeValues use them without null checks, so Initialize
            // must run before the table is built or edited.
            ApplicationController = SystemManager.GetService<IApplicationController>();
            ConnectionManager = SystemManager.GetService<IConnectionManager>();

            // Builds the table synchronously on the calling thread, unlike RefreshGridData.
            InsertRows();
            // Clears IsDataLoading, hides the panel and raises RefreshGridDataComplete, so
            // subscribers hear about the first load too.
            ShowWaitingHint(false);
        }

        /// <summary>
        /// Rebuilds the table from scratch in a fixed order: columns first so the column index
        /// fields are valid, then rows tagged with their GridRow, then per-row defaults, then the
        /// batch read of current values.
        /// </summary>
        private void InsertRows()
        {
            // Serializes rebuilds started from Initialize and from the worker's marshalled call.
            lock (grid)
            {
                ((ISupportInitialize)grid).BeginInit();
                // Clearing both collections makes every refresh start from an empty table.
                grid.Columns.Clear();
                grid.Rows.Clear();

                // Any exception is written to the console and swallowed, which can leave a partly
                // built table. EndInit below still runs because it sits outside the try.
                try
                {
                    CreateColumns(grid);
                    var rowEnumerator = this.CreateRows();
                    grid.Rows.AddRange(rowEnumerator.ToArray());

                    // Each row's Tag still carries the GridRow set in CreateRows, which
                    // InitializeRow needs.
                    foreach (DataGridViewRow row in grid.Rows)
                    {
                        InitializeRow(row, row.Tag as GridRow);
                    }

                    // Overwrites the defaults written by InitializeRow with values read from the
                    // parameter manager.
                    InitializeValues(grid);
                }
                catch (Exception initException)
                {
                    Console.WriteLine("Exception init grid: {0}", initException);
                }

                ((ISupportInitialize)grid).EndInit();
            }
        }

        /// <summary>
        /// Decides whether an edit may start. It is refused for any column but the value column,
        /// while an action runs, in commissioning mode, during loading, and for parameters without
        /// write access or of string type. For bit-field parameters a dialog is shown and the
        /// inline edit is refused.
        /// </summary>
        private void grid_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (e.ColumnIndex != this.columnIndexValue)
            {
                // Line number and unit cells never enter edit mode, even though their columns are
                // not read-only.
                e.Cancel = true;
                return;
            }

            // also cancel in some situations
            if ((ActionManager != null && ActionManager.ExecutionLevel != ActionManagerExecutionLevel.Idle)
                || ApplicationController.IsSwitchSet(ApplicationSwitches.CommissioningMode) || IsDataLoading)
            {
                e.Cancel = true;
                return;
            }

            var cell = grid.Rows[e.RowIndex].Cells[e.ColumnIndex];

            var parameter = GetParameter(cell);
            if (parameter != null)
            {
                // Read-only and string parameters are given the read-only colour so the refusal is
                // visible.
                if (!parameter.Attributes.HasWriteAccess() || parameter.ValueDataType == typeof(string))
                {
                    cell.Style.BackColor = Lanrovel.Gui.Common.Colors.OfflineReadOnlyValue;
                    e.Cancel = true;
                    return;
                }
            }

            // show connection notification in device colors
            if (ConnectionManager.GetConnectionState(Device) == ConnectionState.Online)
            {
                // Stays until grid_CellEndEdit resets the colour after the inline edit.
                cell.Style.BackColor = Lanrovel.Gui.Common.Colors.DeviceValue;
            }

            // True means a dialog was shown, whatever the user chose, so the inline edit is
            // cancelled and the device colour set above is undone. False lets inline editing
            // proceed.
            if (this.ShowParameterEditor(cell))
            {
                cell.Style.BackColor = Lanrovel.Gui.Common.Colors.OfflineValue;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// A single click on a value cell starts editing at once. The rules in grid_CellBeginEdit
        /// still decide whether the edit is allowed.
        /// </summary>
        private void grid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // A negative row index means the column header was clicked.
            if (e.RowIndex < 0)
            {
                return;
            }

            if (e.ColumnIndex != columnIndexValue)
            {
                return;
            }

            var cell = grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
            if (cell == null)
            {
                return;
            }

            grid.CurrentCell = cell;

            // Passing true selects the cell's whole content when the editor opens.
            grid.BeginEdit(true);
        }

        /// <summary>
        /// Resolves a value cell to the parameter of its row's GridRow. Any other cell, or a row
        /// without a GridRow tag, gives null.
        /// </summary>
        private IParameter GetParameter(DataGridViewCell cell)
        {
            IParameter result = null;
            if (cell != null && cell.ColumnIndex == this.columnIndexValue && cell.OwningRow != null)
            {
                var gridRow = cell.OwningRow.Tag as GridRow;
                if (gridRow != null)
                {
                    result = gridRow.Parameter;
                }
            }

            return result;
        }

        /// <summary>
        /// Resolves the cell the same way as GetParameter and returns the row's IParameter, not
        /// GridRow.ParameterValue. Callers pass the result on as the parameter to read and edit.
        /// </summary>
        private IParameter GetParameterValue(DataGridViewCell cell)
        {
            IParameter result = null;
            if (cell != null && cell.ColumnIndex == this.columnIndexValue && cell.OwningRow != null)
            {
                var gridRow = cell.OwningRow.Tag as GridRow;
                if (gridRow != null)
                {
                    result = gridRow.Parameter;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns false when the cell has no parameter or no dialog editor fits it, which leaves
        /// inline editing to the grid. Returns true once a dialog has been shown, even if it was
        /// cancelled.
        /// </summary>
        private bool ShowParameterEditor(DataGridViewCell cell)
        {
            var parameter = this.GetParameter(cell);
            var parameterValue = GetParameterValue(cell);

            if (parameter == null)
            {
                return false;
            }

            if (parameterValue == null)
            {
                return false;
            }

            var parameterEditor = GetParameterEditor(parameter);
            if (parameterEditor == null)
            {
                return false;
            }

            // The editor starts from a value just read from the parameter manager, not from the
            // cell's displayed value.
            parameterEditor.Initialize(parameter, parameterValue, this.ParameterManager.Read(parameterValue).ParameterValue);

            // The same notification object, tied to this control and the edited cell, goes to the
            // editor and to StartWrite.
            var writeParameterResult = new WriteParameterResultNotification(this, cell);
            parameterEditor.ParameterResultNotification = writeParameterResult;

            if (parameterEditor.ShowDialog(this) == DialogResult.OK)
            {
                var value = parameterEditor.EditedParameterValue;
                // Nothing is written when the dialog returns no value or the cell is read-only.
                if (value != null && !cell.ReadOnly)
                {
                    ParameterManager.StartWrite(writeParameterResult, value);
                }
            }

            return true;
        }

        /// <summary>
        /// Runs after an inline edit. It restores the offline colour that grid_CellBeginEdit
        /// overwrote and replaces the cell's value with a fresh read of its parameter.
        /// </summary>
        private void grid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = Colors.OfflineValue;
            this.RefreshSingleValue(e.ColumnIndex, e.RowIndex);

            // Repaints the whole grid so the colour and value changes appear.
            grid.Refresh();
        }

        /// <summary>
        /// Turns the edited input into the cell value. When the editing control holds a valid,
        /// confirmed IParameterValue, that value is written and kept; otherwise the last read value
        /// is put back, so an invalid or unconfirmed entry does not stay in the cell.
        /// </summary>
        private void grid_CellParsing(object sender, DataGridViewCellParsingEventArgs e)
        {
            var cell = grid.Rows[e.RowIndex].Cells[e.ColumnIndex];

            var parameter = GetParameterValue(cell);
            if (parameter == null)
            {
                return;
            }

            // If the editing control is not a CellEditControl, ParsingApplied stays false and the
            // grid's own parsing applies.
            var cellEditControl = grid.EditingControl as CellEditControl;
            if (cellEditControl == null)
            {
                return;
            }

            var parameterValueAfterParsing = e.Value as IParameterValue;
            if (parameterValueAfterParsing != null && parameterValueAfterParsing.IsValid && cellEditControl.IsValueConfirmed)
            {
                // Setting ParsingApplied stops the grid from converting e.Value itself.
                e.ParsingApplied = true;
                var writeParameterResult = new WriteParameterResultNotification(this, cell);
                ParameterManager.StartWrite(writeParameterResult, parameterValueAfterParsing);
                e.Value = parameterValueAfterParsing;

                // The row keeps the written value, so GridRow.ParameterValue matches what was
                // sent.
                var gridRow = grid.Rows[e.RowIndex].Tag as GridRow;
                if (gridRow != null)
                {
                    gridRow.ParameterValue = parameterValueAfterParsing;
                }
            }
            else
            {
                e.ParsingApplied = true;
                var value = ParameterManager.Read(parameter).ParameterValue;
                e.Value = value;
            }
        }

        #region ParameterEditor

        /// <summary>
        /// Picks a dialog editor by the parameter's option. A bit field gets BitListForm, and
        /// everything else gets null, which means inline editing.
        /// </summary>
        private static IParameterEditor GetParameterEditor(IParameter parameter)
        {
            // ShowParameterEditor checks for null before calling, so this throw only concerns
            // other callers.
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            IParameterEditor parameterEditor = null;

            if (parameter.Option is IBitField)
            {
                parameterEditor = new BitListForm();
            }

            return parameterEditor;
        }
        #endregion

        #region Background Worker

        /// <summary>
        /// Rebuilds the grid gui.
        /// </summary>
        public void RefreshGridData()
        {
            if (backgroundWorker == null)
            {
                return;
            }

            // A call made while the worker runs is dropped, not queued, so at most one rebuild is
            // in flight.
            if (backgroundWorker.IsBusy == true)
            {
                return;
            }

            // Sets IsDataLoading first, so edits are refused during the rebuild.
            this.ShowWaitingHint(show: true);

            AbortReadParameterValues();
            // The monitor is paused while rows are rebuilt and restarted in
            // backgroundWorker_RunWorkerCompleted.
            this.parameterMonitorComponent.Stop();
            backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Occurs when [refresh grid data complete].
        /// </summary>
        public event EventHandler RefreshGridDataComplete;

        /// <summary>
        /// Showing sets IsDataLoading and centres the panel. Hiding clears the flag, hides the
        /// panel and raises RefreshGridDataComplete.
        /// </summary>
        private void ShowWaitingHint(bool show)
        {
            if (show == true)
            {
                this.IsDataLoading = true;

                // Centres by halving the free space with integer division. For example, a control
                // 400 wide and a panel 201 wide give x = 99.
                int x = (this.Width - this.panelLoading.Width) / 2;
                int y = (this.Height - this.panelLoading.Height) / 2;

                this.panelLoading.Location = new Point(x, y);
                this.panelLoading.Visible = true;
            }
            else
            {
                this.IsDataLoading = false;
                this.panelLoading.Visible = false;

                // The event is raised on every hide, including the one at the end of Initialize.
                if (this.RefreshGridDataComplete != null)
                {
                    this.RefreshGridDataComplete(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Runs after DoWork returns, which is after InsertRows has finished, because Invoke waits
        /// for the UI thread.
        /// </summary>
        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.parameterMonitorComponent.Start();
            this.ShowWaitingHint(show: false);
        }

        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Gives the worker thread the UI culture captured in the constructor.
            Thread.CurrentThread.CurrentUICulture = CurrentCulture;

            // InsertRows touches the grid and its rows, so it is marshalled to the UI thread
            // whenever it is called from another thread, in every application frame.
            if (this.InvokeRequired)
            {
                // Invoke blocks until InsertRows completes on the UI thread, so the worker
                // finishes only after the rebuild.
                this.Invoke(new MethodInvoker(() => this.InsertRows()));
            }
            else
            {
                this.InsertRows();
            }
        }

        /// <summary>
        /// Cancel reading of parameter values.
        /// </summary>
        public void AbortReadParameterValues()
        {
            if (backgroundWorker != null)
            {
                // This only requests cancellation. The worker was set up in InitializeComponent to
                // support it.
                this.backgroundWorker.CancelAsync();
            }
        }
        #endregion
        #region Refresh Grid Item

        #region Row Functions

        /// <summary>
        /// Builds the three columns in a fixed order and stores each returned index. All three are
        /// marked editable; grid_CellBeginEdit is what limits editing to the value column.
        /// </summary>
        private void CreateColumns(DataGridView dataGridView)
        {
            dataGridView.Columns.Clear();
            this.columnIndexLine = dataGridView.Columns.Add(new DataGridViewTextBoxColumn()
            {
                Name = Resource.i,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                ReadOnly = false,
                Width = (int)25
            });

            // ParameterValueColumn is used only for the value column. The other two are plain text
            // columns.
            this.columnIndexValue = dataGridView.Columns.Add(new ParameterValueColumn()
            {
                Name = Resource.M,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                ReadOnly = false,
                Width = (int)80
            });

            this.columnIndexUnit = dataGridView.Columns.Add(new DataGridViewTextBoxColumn()
            {
                Name = Resource.Unit,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                ReadOnly = false,
                Width = (int)40
            });
        }

        /// <summary>
        /// Maps a grid position to a subindex of index 0x5062 by adding 44 plus the column index to
        /// the row number. With the value column at index 1, row 1 gives 46 and row 66 gives 111.
        /// </summary>
        private IParameter GetRowParameter(int columnIndex, int rowIndex)
        {
            int subIndex = rowIndex + 44;

            subIndex = subIndex + columnIndex;
            
            return this.ParameterManager.GetParameter(Device, new IndexId(0x5062, subIndex));
        }

        /// <summary>
        /// Builds 66 rows numbered 1 to 66, each tagged with a GridRow holding its number and
        /// parameter. Cells are not filled here.
        /// </summary>
        private IEnumerable<DataGridViewRow> CreateRows()
        {
            var dataGridViewRows = new List<DataGridViewRow>();
            for (int j = 1; j <= 66; ++j)
            {
                var gridRow = new GridRow()
                {
                    Number = j
                };

                // Uses columnIndexValue, so CreateColumns must have run first, or the subindices
                // shift.
                var parameterValueColumn = this.GetRowParameter(this.columnIndexValue, j);
                gridRow.Parameter = parameterValueColumn;

                DataGridViewRow row = new DataGridViewRow() { Tag = gridRow, };

                dataGridViewRows.Add(row);
            }

            return dataGridViewRows;
        }

        /// <summary>
        /// Fills a row's line number, a default value and the unit, and marks the row editable so
        /// InitializeValues includes it.
        /// </summary>
        public void InitializeRow(DataGridViewRow row, GridRow gridRow)
        {
            row.Cells[this.columnIndexLine].Value = gridRow.Number.ToString();
            
            // The shown value is built from the parameter's default device value. It serves until
            // InitializeValues reads the current value.
            var value = ParameterManager.CreateParameterValue(gridRow.Parameter, null, gridRow.Parameter.DefaultValue.DeviceValue);
            // An invalid default leaves the value cell empty.
            if (value.IsValid == true)
            {
                row.Cells[this.columnIndexValue].Value = value;
            }

            row.Cells[this.columnIndexUnit].Value = gridRow.Parameter.Unit;
            row.ReadOnly = false;
        }

        /// <summary>
        /// Called when [on write result].
        /// </summary>
        /// <param name="cell">The parameter row cell.</param>
        /// <param name="parameterResult">The write parameter result.</param>
        public void NotifyWriteResult(DataGridViewCell cell, IParameterResult parameterResult)
        {
            // the written value is the current value
            this.ShowValue(cell, parameterResult.ParameterValue, parameterResult.DataSource != ParameterValueDataSource.File);
        }

        /// <summary>
        /// Null cells are ignored, and isOnlineValue is passed through to UpdateValueCell.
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
        /// Virtual so a derived grid can present online and offline values differently. This
        /// version ignores isOnlineValue and just assigns the value.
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
        /// Called when [on online result].
        /// </summary>
        /// <param name="cell">The parameter row cell.</param>
        /// <param name="parameterResult">The online parameter result.</param>
        public void NotifyOnlineResult(DataGridViewCell cell, IParameterResult parameterResult)
        {
            // A failed read turns the cell to the error colour and shows the error object as its
            // value. A success goes through ShowValue and counts as online unless the data came
            // from a file.
            if (parameterResult.HasError == true)
            {
                cell.Style.BackColor = Colors.ReadError;
                cell.Value = parameterResult.Error;
            }
            else
            {
                this.ShowValue(cell, parameterResult.ParameterValue, parameterResult.DataSource != ParameterValueDataSource.File);
            }
        }

        /// <summary>
        /// Called when [on offline value].
        /// </summary>
        /// <param name="cell">The parameter row cell.</param>
        /// <param name="parameterValue">The offline parameter value.</param>
        public void NotifyOfflineValue(DataGridViewCell cell, IParameterValue parameterValue)
        {
            // Offline values always go through ShowValue with isOnlineValue false.
            this.ShowValue(cell, parameterValue, isOnlineValue: false);
        }

        /// <summary>
        /// Reads current values for all editable rows in one call and writes them into the value
        /// cells. InsertRows calls it with the grid itself. Rows whose read failed or is missing
        /// keep the default from InitializeRow.
        /// </summary>
        public void InitializeValues(DataGridView dataGridView)
        {
            List<IParameter> parameters = new List<IParameter>();
            for (int j = 0; j < grid.RowCount; j++)
            {
                if (!dataGridView.Rows[j].ReadOnly)
                {
                    GridRow gridRow = dataGridView.Rows[j].Tag as GridRow;

                    if (gridRow != null && gridRow.Parameter != null)
                    {
                        parameters.Add(gridRow.Parameter);
                    }
                }
            }

            // One batch read for every collected parameter instead of one read per row.
            ReadOnlyCollection<IParameterResult> valueResults = ParameterManager.Read(parameters);
            for (int j = 0; j < grid.RowCount; j++)
            {
                if (!dataGridView.Rows[j].ReadOnly)
                {
                    GridRow gridRow = dataGridView.Rows[j].Tag as GridRow;

                    if (gridRow != null)
                    {
                        IParameter parameter = gridRow.Parameter;

                        // Only writable, non-string parameters show a value. The rest get an empty
                        // cell in the read-only colour, matching the rows grid_CellBeginEdit
                        // refuses to edit.
                        if (parameter.ValueDataType != typeof(string) && parameter.Attributes.HasWriteAccess() == true)
                        {
                            // Results are matched by id string, not by position, so the order of
                            // valueResults does not matter. If two results share an id, the first
                            // one is used.
                            IParameterResult offlineValue = valueResults.FirstOrDefault(o => o.Parameter.Id.IdString == parameter.Id.IdString);
                            if (offlineValue != null && !offlineValue.HasError)
                            {
                                gridRow.ParameterValue = offlineValue.ParameterValue;
                                dataGridView.Rows[j].Cells[this.columnIndexValue].Value = offlineValue.ParameterValue;

                                // In commissioning mode values are shown in the read-only colour,
                                // since grid_CellBeginEdit refuses edits then.
                                if (ApplicationController.IsSwitchSet(ApplicationSwitches.CommissioningMode) == true)
                                {
                                    dataGridView.Rows[j].Cells[this.columnIndexValue].Style.BackColor = Colors.OfflineReadOnlyValue;
                                }
                                else
                                {
                                    dataGridView.Rows[j].Cells[this.columnIndexValue].Style.BackColor = Colors.OfflineValue;
                                }
                            }
                        }
                        else
                        {
                            dataGridView.Rows[j].Cells[this.columnIndexValue].Value = string.Empty;
                            dataGridView.Rows[j].Cells[this.columnIndexValue].Style.BackColor = Colors.OfflineReadOnlyValue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Re-reads one row's parameter and shows it; grid_CellEndEdit calls it after an inline
        /// edit. Untagged rows, other columns and failed reads leave the cell unchanged.
        /// </summary>
        private void RefreshSingleValue(int columnIndex, int rowIndex)
        {
            var gridRow = grid.Rows[rowIndex].Tag as GridRow;
            if (gridRow == null)
            {
                return;
            }

            if (columnIndex != columnIndexValue)
            {
                return;
            }

            var parameter = gridRow.Parameter;
            var valueResult = this.ParameterManager.Read(parameter);

            if (valueResult != null && !valueResult.HasError)
            {
                grid.Rows[rowIndex].Cells[columnIndex].Value = valueResult.ParameterValue;
            }
        }

        #endregion
        #endregion
        #region Dispose Ressources

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="GridControl"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent always creates components, so this branch runs whenever
            // disposing is true. The monitor is stopped in the same branch.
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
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
            this.MinimumSize = new System.Drawing.Size(163, 400);
            this.Name = "GridControl";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.panelLoading.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
