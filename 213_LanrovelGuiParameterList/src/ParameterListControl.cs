/*
 * Shows a list of device parameters in a grid, one row per parameter, with the parameter kept in
 * the row's Tag, and lets the user edit, copy, drag and write those values. An
 * IParameterListController passed to Initialize builds the columns, fills and refreshes rows, and
 * tracks write results, so Initialize has to run before rows are filled or edited. To keep device
 * traffic low, only the rows currently on screen are subscribed at the parameter manager. Scroll,
 * resize, sort, visibility and connection events restart a short delay on a background thread,
 * which then marshals UpdateParameterSubscription to the UI thread; with no events, the thread
 * still refreshes every five seconds. Selection changes feed a hosted WPF details panel and the
 * help hints, and holding the mouse on a row starts a drag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using Lanrovel.Engineering.Action.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Services;
using Lanrovel.Engineering.ParameterGuiManager.Contracts.Model;
using Lanrovel.Engineering.ParameterGuiManager.Contracts.Services;
using Lanrovel.Engineering.Parameters.Gui.Wpf.Controls.ParameterDetails;
using Lanrovel.Engineering.Navigator.Contracts.Services;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.Configuration.Contracts.Model;
using Lanrovel.Engineering.HelpManager.Contracts.Services.ParameterHints;
using Lanrovel.Engineering.HelpManager.Contracts.Services;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;

using Microsoft.Practices.Unity;

using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using System.Threading;

namespace Lanrovel.Gui.ParameterList
{
    using System.Diagnostics.CodeAnalysis;

    using Engineering;

    public sealed partial class ParameterListControl : UserControl, IParameterSubscriber
    {
        /// <summary>
        /// Backing field of AllowEdit; the setter mirrors it into the grid's ReadOnly flag.
        /// </summary>
        private bool allowEdit;

        /// <summary>
        /// Parameters this control is currently subscribed to at the parameter manager.
        /// UpdateParameterSubscription keeps this list in step with the manager's subscriptions by
        /// diffing it against the rows on screen.
        /// </summary>
        private readonly List<IParameter> subscribedParameters = new List<IParameter>();

        /// <summary>
        /// Background thread running CheckIfUpdateRequired. It is created at most once, lazily, by
        /// StartUpdateCommunicationWorker.
        /// </summary>
        private Thread updateCommunicationWorker;

        /// <summary>
        /// Lock guarding nextUpdate, which the UI thread and the worker thread both read and write.
        /// </summary>
        private const string UpdateLock = "LockObject";

        /// <summary>
        /// Point in time after which the worker runs the next subscription update. Events push it
        /// 200 ms ahead and each update pushes it 5000 ms ahead.
        /// </summary>
        private DateTime nextUpdate = DateTime.MinValue;

        /// <summary>
        /// Loop condition of the worker thread; Dispose clears it to let the loop end.
        /// </summary>
        private bool workerActive;

        /// <summary>
        /// While true, UpdateParameterSubscription drops every subscription and shows offline
        /// values instead of subscribing the visible rows.
        /// </summary>
        private bool communicationSuspended;

        private bool allowDrag = true;

        /// <summary>
        /// True between BeginInit and EndInit on the grid inside InsertRows. If that method leaves
        /// early, the flag stays set and the next call closes the open BeginInit first.
        /// </summary>
        private bool isGridEndInitPending = false;

        /// <summary>
        /// WPF details view shown in the info panel through elementHostInfoBox; UpdateInfoText
        /// feeds it the selected parameter.
        /// </summary>
        private ParameterDetailsControl parameterDetailsControl;

        private IParameterFileManager parameterFileManager;

        /// <summary>
        /// True only while Initialize creates columns and restores widths; grid_CellParsing then
        /// neither reads old values nor starts writes.
        /// </summary>
        private bool IsInitializing;


        /// <summary>
        /// Parameter under the mouse when a button went down. Mouse-up, a cell click or the timer
        /// tick clear it, so a drag only starts if the button is still held when the timer fires.
        /// </summary>
        private IParameter dragDropParameter;
        /// <summary>
        /// Once set by HideParameterInfoPanel, nothing in this class clears it, and UpdateInfoText
        /// stops updating the details view.
        /// </summary>
        private bool hideParameterInfoPanel;

        private readonly ITracing tracing;

        /// <summary>
        /// Gets or sets the injected service reference of the ParameterFileManager.
        /// </summary>
        [Dependency]
        public IParameterFileManager ParameterFileManager
        {
            // Resolves the service on first use by asking SystemManager to inject this instance's
            // dependencies. The [Dependency] setter then fills the backing field.
            get
            {
                if (this.parameterFileManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.parameterFileManager;
            }
            set { this.parameterFileManager = value; }
        }

        /// <summary>
        /// Prefix for the configuration keys that store column widths; see RestoreConfiguration.
        /// </summary>
        public string ViewContext { get; set; }

        /// <summary>Initializes a new instance of the <see cref="ParameterListControl"/> class.</summary>
        public ParameterListControl()
        {
            // Set before anything else so the designer default of true also holds at run time;
            // InsertRows reads it to decide whether invisible parameters get rows.
            this.ShowInvisible = true;
            this.tracing = SystemManager.GetTracing(this);

            this.InitializeComponent();
            // Services are only looked up when the system is initialized, for example not in the
            // designer. Otherwise they stay null, and UpdateParameterSubscription then returns
            // early.
            if (SystemManager.IsInitialized)
            {
                this.ParameterManager = SystemManager.GetService<IParameterManager>();
                this.ParameterGuiManager = SystemManager.GetService<IParameterGuiManager>();
                this.ConnectionManager = SystemManager.GetService<IConnectionManager>();
                this.ActionManager = SystemManager.GetService<IActionManager>();
                this.HelpManagerParameterHints = SystemManager.GetService<IHelpManagerParameterHints>();
                this.HelpChmFiles = SystemManager.GetService<IHelpChmFiles>();
                this.HelpProviderFactory = SystemManager.GetService<IHelpProviderFactory>();
                this.Configuration = SystemManager.GetService<IConfiguration>();
                // Any connection change with a device schedules a subscription update, so rows in
                // view are resubscribed for the new connection state.
                this.ConnectionManager.ConnectionStateChanged += this.ConnectionManager_ConnectionStateChanged;
                this.ApplicationController = SystemManager.GetService<IApplicationController>();
            }

            // The WPF details control must be initialized before it is handed to the ElementHost
            // inside the info panel.
            this.parameterDetailsControl = new ParameterDetailsControl();
            this.parameterDetailsControl.InitializeComponent();
            this.elementHostInfoBox.Child = this.parameterDetailsControl;
        }

        /// <summary>
        /// Services fetched in the constructor. They are null when SystemManager was not
        /// initialized at construction time.
        /// </summary>
        private IParameterManager ParameterManager { get; set; }
        private IParameterGuiManager ParameterGuiManager { get; set; }
        private IConnectionManager ConnectionManager { get; set; }
        private IActionManager ActionManager { get; set; }
        private IHelpManagerParameterHints HelpManagerParameterHints { get; set; }
        private IHelpChmFiles HelpChmFiles { get; set; }
        private IHelpProviderFactory HelpProviderFactory { get; set; }
        private IConfiguration Configuration { get; set; }

        private IApplicationController ApplicationController { get; set; }

        /// <summary>
        /// Read only when rows are built, so a change takes effect on the next FillList.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(true)]
        public bool ShowInvisible { get; set; }

        [Category("Behavior")]
        [DefaultValue(true)]
        public bool AllowEdit
        {
            get
            {
                return this.allowEdit;
            }

            // Refreshing every row lets the controller re-apply per-row editability. With rows
            // present this needs Controller, so Initialize must have run.
            set
            {
                this.allowEdit = value;
                this.grid.ReadOnly = !value;

                foreach (DataGridViewRow row in this.grid.Rows)
                {
                    this.Controller.RefreshRow(row);
                }
            }
        }

        /// <summary>
        /// Checked in grid_MouseDown; when false, no drag timer is started.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(true)]
        public bool AllowDrag
        {
            get
            {
                return this.allowDrag;
            }

            set
            {
                this.allowDrag = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ScrollPosition
        {
            // FirstDisplayedScrollingRowIndex is -1 when the grid has no rows.
            get
            {
                return this.grid.FirstDisplayedScrollingRowIndex;
            }

            set
            {
                // Out-of-range indexes are ignored instead of throwing; with 10 rows, any value
                // from 0 to 9 is applied and 10 is dropped.
                if ((value < 0) || (value >= this.grid.RowCount))
                {
                    return;
                }

                this.grid.FirstDisplayedScrollingRowIndex = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedRowIndex
        {
            get
            {
                // Returns -1 when there is no current row.
                DataGridViewRow row = this.grid.CurrentRow;

                if (row == null)
                {
                    return -1;
                }

                return row.Index;
            }

            set
            {
                if ((value < 0) || (value >= this.grid.RowCount))
                {
                    return;
                }

                DataGridViewRow row = this.grid.Rows[value];

                // Selecting a row moves the current cell to the controller's edit column, so a
                // following Enter or click edits the value.
                this.grid.CurrentCell = row.Cells[this.Controller.EditColumnIndex];
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IParameter CurrentParameter
        {
            get
            {
                // Null when there is no current cell or its row carries no parameter.
                return GetParameter(this.grid.CurrentCell);
            }

            set
            {
                // A null parameter, or one without a row in the grid, leaves the current cell
                // unchanged.
                this.SetCurrentCell(value);
            }
        }

        /// <summary>
        /// Raised on every grid selection change and also after every result delivered to Notify,
        /// even for rows that are not selected.
        /// </summary>
        public event EventHandler SelectedParametersChanged;

        /// <summary>
        /// Relays the controller's event with this control as sender.
        /// </summary>
        public event EventHandler<ParameterValueChangingEventArgs> ParameterValueChanging;

        /// <summary>
        /// Set by Initialize. Many members use it without a null check, so Initialize must come
        /// before FillList, editing or AllowEdit changes.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "Known issue")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IParameterListController Controller { get; private set; }

        /// <summary>
        /// Order matters: the old columns are cleared, the controller creates new ones, and then
        /// the stored widths are applied to them. The value-changing event is hooked only after
        /// that.
        /// </summary>
        public void Initialize(IParameterListController parameterListController)
        {
            this.IsInitializing = true;
            this.Controller = parameterListController;
            this.grid.Columns.Clear();
            this.Controller.CreateColumns(this.grid);
            this.RestoreConfiguration();
            this.IsInitializing = false;
            this.Controller.ParameterValueChanging += this.Controller_ParameterValueChanging;
        }

        /// <summary>
        /// Forwards the controller's value-changing notification to this control's subscribers, if
        /// there are any.
        /// </summary>
        private void Controller_ParameterValueChanging(object sender, ParameterValueChangingEventArgs e)
        {
            if (this.ParameterValueChanging != null)
            {
                this.ParameterValueChanging(this, e);
            }
        }

        /// <summary>
        /// Each width is read from the configuration under prefix plus column name. With
        /// ViewContext "Favorites" and column "Value", the key is "Favorites_Value"; with no
        /// ViewContext it is "ParameterListColumnWidth_Value". The column's current width is the
        /// fallback.
        /// </summary>
        public void RestoreConfiguration()
        {
            string viewContextPrefix = string.IsNullOrWhiteSpace(this.ViewContext) ? "ParameterListColumnWidth_" : this.ViewContext + "_";
            foreach (DataGridViewColumn column in this.grid.Columns)
            {
                if (!this.grid.IsDisposed)
                {
                    // Assigning Width raises ColumnWidthChanged, so grid_ColumnWidthChanged writes
                    // each restored width back to the configuration.
                    column.Width = this.Configuration.GetValue(viewContextPrefix + column.Name, column.Width);
                }
            }
        }

        /// <summary>
        /// Replaces all rows with the given parameters; see InsertRows.
        /// </summary>
        public void FillList([SuppressMessage("Microsoft.Usage", "CA2202:DoNotDisposeObjectsMultipleTimes", Justification = "parameterIds will be disposed in SynchronizingList, to avoid multiple dispose")] IEnumerable<IParameter> parameters)
        {
            this.InsertRows(parameters);
        }

        /// <summary>Disables parameter list, disconnects it from the device.</summary>
        public void SuspendCommunication()
        {
            // Reads offline values into every subscribed row and then unsubscribes everything.
            this.communicationSuspended = true;
            this.UpdateParameterSubscription();
        }

        /// <summary>Enables parameter list, connects it to the device.</summary>
        public void ResumeCommunication()
        {
            // Subscribes again to the parameters whose rows are currently on screen.
            this.communicationSuspended = false;
            this.UpdateParameterSubscription();
        }

        /// <summary>
        /// Shows or hides the panel that holds the parameter details view.
        /// </summary>
        public bool IsInfoVisible
        {
            get
            {
                return this.panelInfo.Visible;
            }

            set
            {
                this.panelInfo.Visible = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ReadOnlyCollection<IParameter> SelectedParameters
        {
            get
            {
                // Because the list is built from the current cell only, it holds at most one
                // parameter; it is empty when there is no current cell or its row has no
                // parameter.
                List<IParameter> parameternames = new List<IParameter>();
                DataGridViewCell currentcell = this.grid.CurrentCell;
                if (currentcell != null)
                {
                    IParameter parameter = GetParameter(currentcell);
                    if (parameter != null)
                    {
                        parameternames.Add(parameter);
                    }
                }

                return new ReadOnlyCollection<IParameter>(parameternames);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ReadOnlyCollection<IParameter> DisplayedSelectedParameters
        {
            get
            {
                List<IParameter> parameternames = new List<IParameter>();
                DataGridViewCell currentcell = this.grid.CurrentCell;
                // Like SelectedParameters, but the current cell must also be displayed; once the
                // selection has scrolled out of view, the list is empty.
                if ((currentcell != null) && (currentcell.Displayed))
                {
                    IParameter parameter = GetParameter(currentcell);
                    if (parameter != null)
                    {
                        parameternames.Add(parameter);
                    }
                }

                return new ReadOnlyCollection<IParameter>(parameternames);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ReadOnlyCollection<IParameter> AllParameters
        {
            get
            {
                List<IParameter> parameters = new List<IParameter>();
                // Rows come in grid order, so after sorting the list follows the sorted order;
                // rows without a parameter are skipped.
                foreach (DataGridViewRow row in this.grid.Rows)
                {
                    IParameter parameter = GetParameter(row);

                    if (parameter != null)
                    {
                        parameters.Add(parameter);
                    }
                }

                return new ReadOnlyCollection<IParameter>(parameters);
            }
        }

        public void CancelEdit()
        {
            // The custom editing control is cancelled first, so its pending value is dropped
            // before the grid leaves edit mode.
            var cellEditControl = this.grid.EditingControl as CellEditControl;
            if (cellEditControl != null)
            {
                cellEditControl.CancelEdit();
            }

            this.grid.CancelEdit();
            this.grid.EndEdit();
        }

        public void WriteDefaultValue(ReadOnlyCollection<IParameter> parameters)
        {
            // Any open edit is cancelled first so that its value is not committed next to the
            // default value.
            this.CancelEdit();

            foreach (IParameter parameter in parameters)
            {
                // Parameters whose default value is not verified, or that have no row in this
                // grid, are skipped.
                if (parameter.DefaultValue.IsVerified)
                {
                    DataGridViewRow row = this.GetRow(parameter);
                    if (row != null)
                    {
                        DataGridViewCell cell = row.Cells[this.Controller.EditColumnIndex];
                        // The controller is told about the write before it starts. The
                        // WriteParameterResultNotification then reports the result back to the
                        // edit-column cell.
                        this.Controller.NotifyStartWrite(cell, parameter.DefaultValue);
                        this.ParameterManager.StartWrite(new WriteParameterResultNotification(this.Controller, cell), parameter.DefaultValue);
                    }
                }
            }
        }

        public void HideParameterInfoPanel()
        {
            // Collapsing the height hides the panel's content; the flag stops further updates of
            // the details view.
            this.panelInfo.Height = 0;
            this.hideParameterInfoPanel = true;
        }

        private DataGridViewRow GetRow(IParameter parameter)
        {
            // Linear search that compares each row's Tag by reference, so it costs one pass over
            // all rows per call.
            foreach (DataGridViewRow row in this.grid.Rows)
            {
                if (row.Tag == parameter)
                {
                    return row;
                }
            }

            return null;
        }

        /// <summary>
        /// Null when the row is null or its Tag is not a parameter.
        /// </summary>
        private static IParameter GetParameter(DataGridViewRow row)
        {
            if (row == null)
            {
                return null;
            }

            return row.Tag as IParameter;
        }

        /// <summary>
        /// Resolves a cell through its owning row; a null cell gives null.
        /// </summary>
        private static IParameter GetParameter(DataGridViewCell cell)
        {
            if (cell == null)
            {
                return null;
            }

            return GetParameter(cell.OwningRow);
        }

        public IParameterValue GetParameterValue(IParameter parameter)
        {
            // Without a controller, or without a row for the parameter, there is no value and null
            // is returned.
            if (this.Controller == null)
            {
                return null;
            }

            DataGridViewRow row = this.GetRow(parameter);
            if (row == null)
            {
                return null;
            }

            // The controller resolves the value from any cell of the row, so the first cell is
            // used.
            return this.Controller.GetParameterValue(row.Cells[0]);
        }

        public IParameterValue GetSelectedParameterValue()
        {
            if ((this.Controller == null) || (this.grid == null) || (this.grid.CurrentCell == null))
            {
                return null;
            }

            return this.Controller.GetParameterValue(this.grid.CurrentCell);
        }

        private void SetCurrentCell(IParameter parameter)
        {
            if (parameter == null)
            {
                return;
            }

            DataGridViewRow row = this.GetRow(parameter);
            if (row == null)
            {
                return;
            }

            // Moves to the edit column, scrolls the row to the top of the view and selects it.
            this.grid.CurrentCell = row.Cells[this.Controller.EditColumnIndex];
            this.grid.FirstDisplayedScrollingRowIndex = row.Index;
            row.Selected = true;
        }

        /// <summary>
        /// Callback from the parameter manager for subscribed parameters and writes. Results for
        /// parameters that have no row in the grid are ignored.
        /// </summary>
        public void Notify(IParameterResult parameterResult)
        {
            IParameter parameter = parameterResult.Parameter;
            if (parameter == null)
            {
                return;
            }

            DataGridViewRow row = this.GetRow(parameter);
            if (row == null)
            {
                return;
            }

            this.Controller.NotifyParameterResult(row, parameterResult);

            // The details view is only refreshed when the result belongs to the row it currently
            // shows, which UpdateInfoText recorded in Controller.CurrentRow.
            if (this.Controller.CurrentRow == row)
            {
                this.UpdateInfoText(row);
            }

            if (this.SelectedParametersChanged != null)
            {
                this.SelectedParametersChanged(this, new EventArgs());
            }
        }
        #region check update required
        /// <summary>
        /// Debounces subscription updates. Every call pushes the next update to 200 ms from now, so
        /// a burst of scroll events leads to one update 200 ms after the last one.
        /// </summary>
        private void StartUpdateCommunicationWorker()
        {
            // In the designer, no thread is started.
            if (this.DesignMode)
            {
                return;
            }

            if (this.updateCommunicationWorker == null)
            {
                // The background flag keeps the thread from holding the process open. The copied
                // cultures make the worker use the same formatting as the UI thread.
                this.updateCommunicationWorker = new Thread(this.CheckIfUpdateRequired)
                {
                    Name = "ParameterListUpdateCommunicationWorker",
                    IsBackground = true,
                    CurrentCulture = Thread.CurrentThread.CurrentCulture,
                    CurrentUICulture = Thread.CurrentThread.CurrentUICulture
                };
                this.workerActive = true;
                this.updateCommunicationWorker.Start();
            }

            lock (UpdateLock)
            {
                this.nextUpdate = DateTime.Now.AddMilliseconds(200);
            }
        }

        /// <summary>
        /// Polls every 100 ms. Once the due time has passed, it reschedules itself 5000 ms ahead,
        /// so without new events the subscription is refreshed every five seconds.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "By intention, to prevent crashing any application.")]
        private void CheckIfUpdateRequired()
        {
            while (this.workerActive)
            {
                bool updateRequired;
                lock (UpdateLock)
                {
                    updateRequired = DateTime.Now > this.nextUpdate;
                    if (updateRequired)
                    {
                        this.nextUpdate = DateTime.Now.AddMilliseconds(5000);
                    }
                }

                if (updateRequired)
                {
                    // The update touches the grid, so it is queued onto the UI thread. If no
                    // window handle exists yet, InvokeRequired is false and IsHandleCreated is
                    // false, so this pass does nothing and the next try comes five seconds later.
                    if (this.InvokeRequired)
                    {
                        this.BeginInvoke(new ThreadStart(this.UpdateParameterSubscription));
                    }
                    else if (this.IsHandleCreated && !this.InvokeRequired)
                    {
                        this.UpdateParameterSubscription();
                    }
                }
                else
                {
                    Thread.Sleep(100);
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Exception got thrown if form was closed while parameterlist was still connected to device")]
        private void UpdateParameterSubscription()
        {
            if (this.ParameterManager == null)
            {
                return;
            }

            if (this.communicationSuspended)
            {
                // Every subscribed row gets its offline value before the subscription ends, so it
                // shows that value instead of the last live one.
                foreach (IParameter parameter in this.subscribedParameters)
                {
                    DataGridViewRow row = this.GetRow(parameter);
                    if (row != null)
                    {
                        this.Controller.NotifyParameterResult(row, this.ParameterManager.Read(parameter, ParameterValueDataSource.Offline));
                    }
                }

                this.subscribedParameters.Clear();
                this.ParameterManager.Unsubscribe(this);
            }
            else
            {
                List<IParameter> parametersInView = this.GetParametersInView();

                // Example: subscribed {A, B, C} and in view {B, C, D}. A is read offline and
                // unsubscribed, and D is subscribed.
                List<IParameter> toRemove = new List<IParameter>();

                foreach (IParameter parameter in this.subscribedParameters)
                {
                    if (!parametersInView.Contains(parameter))
                    {
                        toRemove.Add(parameter);
                    }
                }

                foreach (IParameter parameter in toRemove)
                {
                    if (this.GetRow(parameter) != null)
                    {
                        this.Controller.NotifyParameterResult(this.GetRow(parameter), this.ParameterManager.Read(parameter, ParameterValueDataSource.Offline));
                    }

                    this.subscribedParameters.Remove(parameter);
                }

                // The manager is only called when something actually changed.
                if (0 < toRemove.Count)
                {
                    this.ParameterManager.Unsubscribe(this, toRemove);
                }

                List<IParameter> toAdd = new List<IParameter>();

                foreach (IParameter parameter in parametersInView)
                {
                    if (!this.subscribedParameters.Contains(parameter))
                    {
                        toAdd.Add(parameter);
                        this.subscribedParameters.Add(parameter);
                    }
                }

                if (0 < toAdd.Count)
                {
                    this.ParameterManager.Subscribe(this, toAdd);
                }
            }
        }

        /// <summary>
        /// DisplayedRowCount(true) also counts partly visible rows. With the first displayed row 10
        /// and 15 rows shown, rows 10 to 24 are collected. An empty grid gives -1 and 0, so the
        /// loop does not run.
        /// </summary>
        private List<IParameter> GetParametersInView()
        {
            List<IParameter> parametersInView = new List<IParameter>();
            int displayedRowCount = this.grid.DisplayedRowCount(true);
            int firstDisplayedRowIndex = this.grid.FirstDisplayedScrollingRowIndex;
            for (int i = firstDisplayedRowIndex; i < firstDisplayedRowIndex + displayedRowCount; i++)
            {
                IParameter parameter = this.grid.Rows[i].Tag as IParameter;
                if (parameter != null)
                {
                    parametersInView.Add(parameter);
                }
            }

            return parametersInView;
        }

        #endregion

        #region events

        /// <summary>
        /// Events without a device are ignored.
        /// </summary>
        private void ConnectionManager_ConnectionStateChanged(object sender, DeviceEventArgs e)
        {
            if (e?.Device == null)
            {
                return;
            }

            this.StartUpdateCommunicationWorker();
        }

        /// <summary>
        /// A change in size, sort order, scrolling or visibility changes which rows are on screen,
        /// so each of these handlers schedules a subscription update and raises
        /// VisibleParametersChanged.
        /// </summary>
        private void grid_ClientSizeChanged(object sender, EventArgs e)
        {
            this.StartUpdateCommunicationWorker();
            this.OnVisibleParametersChanged();
        }

        private void grid_Sorted(object sender, EventArgs e)
        {
            this.StartUpdateCommunicationWorker();
            this.OnVisibleParametersChanged();
        }

        private void grid_Scroll(object sender, ScrollEventArgs e)
        {
            this.StartUpdateCommunicationWorker();
            this.OnVisibleParametersChanged();
        }

        private void grid_VisibleChanged(object sender, EventArgs e)
        {
            this.StartUpdateCommunicationWorker();
            this.OnVisibleParametersChanged();
        }

        /// <summary>
        /// Raised whenever the set of rows on screen may have changed.
        /// </summary>
        public event EventHandler VisibleParametersChanged;

        /// <summary>
        /// Inline editing is refused in three cases: the action manager is present but its
        /// execution level is not Full, the controller forbids editing the cell, or the parameter
        /// has its own editor dialog, which grid_CellClick and grid_KeyDown open instead.
        /// </summary>
        private void grid_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            if ((this.ActionManager != null) && (this.ActionManager.ExecutionLevel != ActionManagerExecutionLevel.Full))
            {
                e.Cancel = true;
                return;
            }

            DataGridViewCell cell = this.grid.Rows[e.RowIndex].Cells[e.ColumnIndex];

            if (!this.Controller.IsEditAllowed(cell))
            {
                e.Cancel = true;
                return;
            }

            if (this.IsParameterEditorAvailable(cell))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// A value is only taken over when it is a valid parameter value that the editing control
        /// has confirmed; then a write starts. In every other case the cell keeps the controller's
        /// previous value and nothing is written. Cells without a parameter, or edited by another
        /// control, keep the grid's default parsing.
        /// </summary>
        private void grid_CellParsing(object sender, DataGridViewCellParsingEventArgs e)
        {
            DataGridViewCell cell = this.grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
            IParameter parameter = GetParameter(cell);
            if (parameter == null)
            {
                return;
            }

            CellEditControl cellEditControl = this.grid.EditingControl as CellEditControl;
            if (cellEditControl == null)
            {
                return;
            }

            IParameterValue parameterValue = e.Value as IParameterValue;
            if (((parameterValue != null) && (parameterValue.IsValid)) && (cellEditControl.IsValueConfirmed))
            {
                e.ParsingApplied = true;

                if (!this.IsInitializing)
                {
                    this.Controller.NotifyStartWrite(cell, parameterValue);

                    this.ParameterManager.StartWrite(
                        new WriteParameterResultNotification(this.Controller, cell),
                        parameterValue);
                }
            }
            else
            {
                e.ParsingApplied = true;
                IParameterValue oldParameterValue = null;
                if (!this.IsInitializing)
                {
                    oldParameterValue = this.Controller.GetParameterValue(cell);
                }

                // While initializing, no old value is read, so null is stored.
                e.Value = oldParameterValue;
            }
        }

        /// <summary>
        /// Enter outside edit mode jumps to the edit column of the current row, opens the
        /// parameter's editor dialog if one exists, and otherwise starts an inline edit unless the
        /// cell is read-only.
        /// </summary>
        private void grid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                if (!this.grid.IsCurrentCellInEditMode)
                {
                    DataGridViewRow row = this.grid.CurrentRow;
                    if (row != null)
                    {
                        DataGridViewCell cell = row.Cells[this.Controller.EditColumnIndex];
                        this.grid.CurrentCell = cell;

                        if (this.ShowParameterEditor(cell))
                        {
                            e.Handled = true;
                        }
                        else
                        {
                            if (!cell.ReadOnly)
                            {
                                this.grid.BeginEdit(true);
                                e.Handled = true;
                            }
                        }
                    }
                }
            }
            else if (e.KeyData == (Keys.Control | Keys.C))
            {
                // Ctrl+C copies the selected parameter's value through the parameter file manager.
                // The grid's own clipboard copy is disabled in the designer, so this is the only
                // copy path. With nothing selected the clipboard is cleared.
                List<IParameterValue> parameterToCopyList = new List<IParameterValue>();

                if (this.SelectedParameters.Count > 0)
                {
                    IParameterValue parameterValue = this.GetParameterValue(this.SelectedParameters.FirstOrDefault());
                    if (parameterValue != null)
                    {
                        parameterToCopyList.Add(parameterValue);

                        this.ParameterFileManager.WriteDataToClipBoard(parameterToCopyList);
                    }
                }
                else
                {
                    Clipboard.Clear();
                }
            }
        }

        private void grid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Any click ends a pending drag, so a short click never starts one.
            this.dragDropParameter = null;

            // click on rowheader triggers -1 for e.RowIndex!
            if (e.RowIndex < 0)
            {
                return;
            }

            // Only clicks on the edit column open an editor: the dialog if one exists, otherwise
            // an inline edit, which grid_CellBeginEdit may still cancel.
            if (e.ColumnIndex == this.Controller.EditColumnIndex)
            {
                DataGridViewCell cell = this.grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
                if (cell == null)
                {
                    return;
                }

                if (!this.ShowParameterEditor(cell))
                {
                    this.grid.BeginEdit(true);
                }
            }
        }

        private void grid_SelectionChanged(object sender, EventArgs e)
        {
            
            // With full-row selection every cell of the row is in SelectedCells, so the hint and
            // details are refreshed once per cell; the result is the same row each time.
            foreach (object obj in this.grid.SelectedCells)
            {
                DataGridViewCell cell = obj as DataGridViewCell;
                if (cell != null)
                {
                    this.UpdateToolTipWindow(cell);
                    this.UpdateInfoText(cell.OwningRow);
                }

            }

            foreach (DataGridViewRow row in this.grid.SelectedRows)
            {
                this.UpdateInfoText(row);
            }

            if (this.SelectedParametersChanged != null)
            {
                this.SelectedParametersChanged(this, e);
            }
        }

        /// <summary>
        /// Remembers the parameter under the pointer and starts the timer, whose 500 ms interval is
        /// set in the designer. The drag begins on the tick only if the button has not been
        /// released meanwhile.
        /// </summary>
        private void grid_MouseDown(object sender, MouseEventArgs e)
        {
            if (!this.allowDrag)
            {
                return;
            }

            // HitTest gives -1 for column headers and empty space, which ends the handler.
            int m_currentCell = this.grid.HitTest(e.X, e.Y).RowIndex;
            if (m_currentCell < 0)
            {
                return;
            }

            this.dragDropParameter = GetParameter(this.grid.Rows[m_currentCell]);
            if (this.dragDropParameter == null)
            {
                return;
            }

            this.dragDropTimer.Start();
        }

        private void grid_MouseUp(object sender, MouseEventArgs e)
        {
            this.dragDropParameter = null;
        }

        /// <summary>
        /// Stores the new width under the view-context prefix plus column name, device-independent,
        /// so RestoreConfiguration can apply it next time.
        /// </summary>
        private void grid_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            string viewContextPrefix = this.ViewContext == null ? "ParameterListColumnWidth_" : this.ViewContext + "_";
            this.Configuration.SetValue(StorageOption.DeviceIndependent, viewContextPrefix + e.Column.Name, e.Column.Width);
        }
        #endregion

        #region drag and drop
        /// <summary>
        /// The timer is stopped first so that it fires only once per mouse-down.
        /// </summary>
        private void dragDropTimer_Tick(object sender, EventArgs e)
        {
            this.dragDropTimer.Stop();

            if (this.dragDropParameter == null)
            {
                return;
            }

            IDevice device = this.ParameterManager.GetDevice(this.dragDropParameter);
            // For a device named "Drive1" and parameter id "P1", the payload is
            // "$Device$Drive1$Parameter$P1".
            string dragDropItemDataStringFormat = "$Device${0}$Parameter${1}";
            this.DoDragDrop(string.Format(CultureInfo.InvariantCulture, dragDropItemDataStringFormat, ((IProjectElement)device).DisplayName, this.dragDropParameter.Id.IdString), DragDropEffects.All);

            // reset
            this.dragDropParameter = null;
        }
        #endregion

        #region ParameterDetailsFunctions

        /// <summary>
        /// A null row clears the details view. A row without a parameter leaves it as it is.
        /// Otherwise the row becomes the controller's current row, which Notify compares against,
        /// and the view gets the parameter, its value and its last result.
        /// </summary>
        private void UpdateInfoText(DataGridViewRow row)
        {
            if (this.hideParameterInfoPanel)
            {
                return;
            }

            if (row == null)
            {
                this.parameterDetailsControl.ParameterProperty = new ParameterProperty();
                return;
            }

            IParameter parameter = row.Tag as IParameter;
            if (parameter == null)
            {
                return;
            }

            this.Controller.CurrentRow = row;
            IParameterValue parameterValue = this.Controller.GetParameterValue(row);
            IParameterResult parameterResult = this.Controller.GetParameterResult(row);
            ParameterProperty parameterProperty = new ParameterProperty(parameter, parameterValue, parameterResult);
            this.parameterDetailsControl.ParameterProperty = parameterProperty;
        }

        #endregion

        #region editor (cells)

        /// <summary>
        /// Returns false when the parameter has no editor dialog, so callers fall back to inline
        /// editing. Otherwise it shows the dialog modally and returns true, whatever the user does
        /// in it.
        /// </summary>
        private bool ShowParameterEditor(DataGridViewCell cell)
        {
            IParameter parameter = GetParameter(cell);
            if (parameter == null)
            {
                return false;
            }

            IParameterEditor parameterEditor = this.ParameterGuiManager.GetParameterEditor(parameter);
            if (parameterEditor == null)
            {
                return false;
            }

            // A bit-list editor opened from a read-only cell is switched to read-only mode.
            if (parameterEditor is Gui.EditControls.BitListForm && cell.ReadOnly)
            {
                ((Gui.EditControls.BitListForm)parameterEditor).IsReadOnly = true;
            }

            parameterEditor.Initialize(parameter, this.Controller.GetParameterValue(cell));

            // The dialog reports write results through the same notification type as inline edits,
            // addressed to this cell.
            IParameterResultNotification parameterResultNotification = new WriteParameterResultNotification(this.Controller, cell);
            parameterEditor.ParameterResultNotification = parameterResultNotification;

            parameterEditor.ShowDialog(this);
            return true;
        }

        /// <summary>
        /// Same lookup as ShowParameterEditor, but without showing anything; grid_CellBeginEdit
        /// uses it to stop inline editing for these parameters.
        /// </summary>
        private bool IsParameterEditorAvailable(DataGridViewCell cell)
        {
            IParameter parameter = GetParameter(cell);
            if (parameter == null)
            {
                return false;
            }

            IParameterEditor parameterEditor = this.ParameterGuiManager.GetParameterEditor(parameter);
            if (parameterEditor == null)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Help
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Check in later versions -> unhandled exceptions")]
        private void ParameterListControl_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Help requests with a modifier key held are ignored.
            if (ModifierKeys != Keys.None)
            {
                return;
            }

            try
            {
                // With no current cell this access throws, and the catch below traces the
                // exception.
                DataGridViewRow row = this.grid.CurrentCell.OwningRow;
                if (row == null)
                {
                    return;
                }

                IParameter parameter = GetParameter(row);
                if (parameter == null)
                {
                    return;
                }

                bool helpFileExists = false;

                // A help file matching the parameter exactly is shown and the hint window is
                // closed; without such a file the parameter hint is shown instead.
                if ((this.HelpChmFiles != null) && (this.HelpProviderFactory != null))
                {
                    IHelpProvider helpProvider = this.HelpProviderFactory.GetParameterHelpProvider(parameter);
                    helpFileExists = this.HelpChmFiles.HelpFileExists(helpProvider, HelpFileSearchPrecision.ExactMatch);
                    if (helpFileExists)
                    {
                        this.HelpChmFiles.ShowHelp(helpProvider);
                    }
                }

                if (this.HelpManagerParameterHints != null)
                {
                    if (helpFileExists)
                    {
                        this.HelpManagerParameterHints.CloseParameterHintHelp();
                    }
                    else
                    {
                        this.HelpManagerParameterHints.ShowParameterHintHelp(parameter);
                    }
                }
            }
            catch (Exception ex)
            {
                this.tracing.Exception(ex.Message, ex);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Check in later versions -> unhandled exceptions")]
        private void UpdateToolTipWindow(DataGridViewCell cell)
        {
            if (cell == null)
            {
                return;
            }

            IParameter parameter = GetParameter(cell);
            if (parameter == null)
            {
                return;
            }

            if (this.HelpManagerParameterHints != null)
            {
                this.HelpManagerParameterHints.UpdateParameterHintHelp(parameter);
            }
        }

        #endregion

        /// <summary>
        /// Rebuilds the grid from the given parameters inside one BeginInit/EndInit block. Clearing
        /// the rows first and then updating the subscription drops every subscription, because no
        /// row is in view. The last update after the lock subscribes the new rows on screen.
        /// </summary>
        private void InsertRows(IEnumerable<IParameter> parameters)
        {
            lock (this.grid)
            {
                ISupportInitialize c = this.grid;
                if (this.isGridEndInitPending)
                {
                    c.EndInit();
                }

                c.BeginInit();
                this.isGridEndInitPending = true;

                this.grid.Rows.Clear();
                this.UpdateParameterSubscription();
                this.UpdateInfoText(null);

                List<DataGridViewRow> collectionRows = new List<DataGridViewRow>();
                foreach (IParameter parameter in parameters)
                {
                    // Invisible parameters only get a row when ShowInvisible is true.
                    if (this.ShowInvisible || ((parameter.Attributes & ParameterAttributes.Invisible) == 0))
                    {
                        DataGridViewRow row = new DataGridViewRow();
                        row.Tag = parameter;
                        collectionRows.Add(row);
                    }
                }

                this.grid.Rows.AddRange(collectionRows.ToArray());

                // Determine Id Mode IndexCode or Code
                bool hasIndexId = false;
                bool hasCodeId = false;
                // Scans until both id kinds have been seen. Only a list that mixes index ids and
                // code ids makes the controller adjust the columns.
                foreach (DataGridViewRow row in this.grid.Rows)
                {
                    IParameter parameter = (IParameter)row.Tag;

                    if (parameter != null)
                    {
                        if (parameter.Id is IndexId)
                        {
                            hasIndexId = true;
                        }
                        else if (parameter.Id is CodeId)
                        {
                            hasCodeId = true;
                        }
                    }

                    if (hasIndexId && hasCodeId)
                    {
                        break;
                    }
                }

                if (hasIndexId && hasCodeId)
                {
                    this.Controller.UpdateColumns(this.grid);
                }

                // The controller fills each row's cells only after the column layout is final.
                foreach (DataGridViewRow row in this.grid.Rows)
                {
                    this.Controller.InitializeRow(row, row.Tag as IParameter);
                }

                c.EndInit();
                this.isGridEndInitPending = false;

                // With exactly one row, cell selection is used instead of full-row selection.
                if (this.grid.Rows.Count == 1)
                {
                    // single-click editor
                    this.grid.SelectionMode = DataGridViewSelectionMode.CellSelect;
                }
                else
                {
                    this.grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                }

                this.Controller.AfterRowsCreated(this.grid);
            }

            this.UpdateParameterSubscription();
        }

        /// <summary>
        /// Handles the activation of the Default Value in the ParameterList (favorites)
        /// </summary>
        public void ApplyFactorySettings()
        {

            // Writes the default value only after CanWriteValue has agreed, which asks for
            // confirmation when the selection is out of view.
            if (this.CanWriteValue(Lanrovel.Gui.ParameterList.Properties.Resources.ApplyFactorySetting))
            {
                this.WriteDefaultValue(this.SelectedParameters);
            }
        }

        /// <summary>
        /// Determines if a value can be written to a selected Parameter which is not actually visible in the List
        /// through the scrolleffect
        /// </summary>
        /// <param name="msgBoxCaption">The caption of the confirmation message box.</param>
        /// <returns>true or false</returns>
        private bool CanWriteValue(string msgBoxCaption)
        {
            // Returns false only when a selected parameter is not on screen and the user does not
            // answer Yes. Otherwise it cancels any open edit and returns true.
            IParameter parameterWhichIsNotVisible = null;
            // Partly visible rows count as displayed, as in GetParametersInView.
            List<IParameter> displayedParameters = this.GetParametersInView();

            // Validate if Selecting with Enter or with Mouse
            foreach (IParameter parameter in this.SelectedParameters)
            {
                if (!displayedParameters.Contains(parameter))
                {
                    parameterWhichIsNotVisible = parameter;
                    break;
                }
            }

            if (parameterWhichIsNotVisible != null)
            {
                if (System.Windows.Forms.MessageBox.Show(
                        this.FindForm(), 
                        string.Format(Lanrovel.Engineering.CultureSettings.Language, Gui.ParameterList.Properties.Resources.ParameterNotInViewMsg, parameterWhichIsNotVisible.FullName), 
                        msgBoxCaption, 
                        MessageBoxButtons.YesNo) 
                  != DialogResult.Yes)
                {
                    return false;
                }
            }

            this.CancelEdit();
            return true;
        }

        /// <summary>
        /// Writes the one given value into the edit cell of each selected parameter, after the same
        /// confirmation as ApplyFactorySettings.
        /// </summary>
        public void WriteValueFromOfflineToOnlineDevice(IParameterValue parameterValue)
        {
            if (this.CanWriteValue(Lanrovel.Gui.ParameterList.Properties.Resources.WriteValueFromLinkedOfflineDeviceIntoDevice))
            {
                foreach (IParameter selectedParameter in this.SelectedParameters)
                {
                    DataGridViewRow row = this.GetRow(selectedParameter);
                    if (row != null)
                    {
                        DataGridViewCell cell = row.Cells[this.Controller.EditColumnIndex];
                        this.Controller.NotifyStartWrite(cell, parameterValue);

                        this.ParameterManager.StartWrite(
                            new WriteParameterResultNotification(this.Controller, cell),
                            parameterValue);
                    }
                }
            }
        }

        /// <summary>
        /// Determines the Controller which is used and refreshs the Grid
        /// </summary>
        /// <param name="isWriteProtected">true if the parameters are write protected</param>
        public void ApplyWriteProtection(bool isWriteProtected)
        {
            // Only the two favorites controller types support write protection; for any other
            // controller this does nothing.
            FavoritesIndexListController favoritesIndexListController = this.Controller as FavoritesIndexListController;
            if (favoritesIndexListController != null)
            {
                favoritesIndexListController.RefreshGrid(this.grid, isWriteProtected);
            }
            else
            {
                FavoritesParListController favoritesParListController = this.Controller as FavoritesParListController;
                if (favoritesParListController != null)
                {
                    favoritesParListController.RefreshGrid(this.grid, isWriteProtected);
                }
            }
        }

        /// <summary>
        /// GUI-Control to show that the Filter is active
        /// </summary>
        /// <param name="visible">true if label is visible</param>
        public void FilterActiveVisibility(bool visible)
        {
            // Only an actual change of visibility is applied, and Refresh repaints the panel at
            // once.
            if (this.panelFilterActive.Visible != visible)
            {
                this.panelFilterActive.Visible = visible;
                this.panelFilterActive.Refresh();
            }
        }

        /// <summary>
        /// Raises VisibleParametersChanged if anyone is subscribed.
        /// </summary>
        private void OnVisibleParametersChanged()
        {
            this.VisibleParametersChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
