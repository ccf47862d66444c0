/*
 * Shows discovered devices in a grid and runs their scanning and identification in the background,
 * reporting each step to an IIdentificationListHost. StartWork stores three flags and starts the
 * BackgroundWorker; its DoWork either asks the host for fresh identification infos or resets the
 * currently selected rows, then starts one thread per item running Identify. Each thread waits on
 * a static semaphore, opens the connection (asking for login at most once per channel while the
 * lock is held), calls the identification service and may create and connect a device. Threads
 * pass items back through ReportProgress, so ProgressChanged updates rows on the UI thread under
 * lockObject until RunWorkerCompleted sets isFinished and reports the device count. An optional
 * second round derives neighbouring double-axis addresses and identifies those devices too.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Strategies.i750;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Infrastructure.ProgressNotification;
using Lanrovel.Engineering.WpfInfrastructure;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.ParameterSets;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;
using Lanrovel.OpcUaClient.Errors;
using Lanrovel.Wpf.CommonDialogs.View;
using Lanrovel.Wpf.CommonDialogs.ViewModel;
using Microsoft.Practices.Unity;

namespace Lanrovel.Gui.DeviceInsertionControls.Online
{
    public partial class IdentificationListControl : UserControl
    {
        /// <summary>
        /// Held by ProgressChanged, RunWorkerCompleted and each thread's progress callback, so
        /// isFinished is read and written in one order; once completion sets it, later progress
        /// reports are dropped instead of touching rows or the host.
        /// </summary>
        private readonly object lockObject = new object();    // for locking in the BackgroundWorker Methods
        private readonly ITracing tracing;
        /// <summary>
        /// Starts true so IsInProgress is false before the first StartWork; StartWork sets it false
        /// and RunWorkerCompleted sets it back to true.
        /// </summary>
        private bool isFinished = true;
        /// <summary>
        /// Written by DoWork on the worker thread when no items were found and read by
        /// RunWorkerCompleted, which hands it to the host.
        /// </summary>
        private string specificErrMsg;
        private ICommunicationAdapterPool communicationAdapterPool;
        private IDeviceStrategyManager deviceStrategyManager;

        private bool hideSelection;
        /// <summary>
        /// Maps a channel Id to the user identity used on it during the current pass. It is cleared
        /// when a pass starts and locked on itself, because every identification thread reads and
        /// fills it in OpenConnection.
        /// </summary>
        private readonly Dictionary<string, UserIdentity> channelCredentials = new Dictionary<string, UserIdentity>();
        /// <summary>
        /// Recreated by each identification pass in DoWork; StopWork walks it to abort threads that
        /// are still alive. It stays null until the first pass that identifies.
        /// </summary>
        private List<Thread> threads;
        /// <summary>
        /// Compared verbatim with the error text returned by OpenConnection, in Identify, to
        /// replace it with a resource message.
        /// </summary>
        private string unAuthorizedAccess = "User does not have permission to perform the requested operation. (BadUserAccessDenied)";
        private string noConnectionToServer = "No connection to server";

        #region CTOR
        /// <summary>
        /// Services are not injected here; Initialize and the two lazy getters below call
        /// SystemManager.InjectServices later.
        /// </summary>
        public IdentificationListControl()
        {
            this.InitializeComponent();
            // Tracing is taken after InitializeComponent; every worker and thread method uses it
            // for enter/leave and exception entries.
            this.tracing = SystemManager.GetTracing(this);
        }
        #endregion CTOR

        #region Members

        /// <summary>
        /// Each [Dependency] property is filled by SystemManager.InjectServices, which Initialize
        /// calls; until then they are null.
        /// </summary>
        [Dependency]
        public IApplicationLogic ApplicationLogic { get; set; }

        [Dependency]
        public Engineering.Configuration.Contracts.Services.IConfiguration Configuration { get; set; }

        [Dependency]
        public ICommunication Communication { get; set; }

        [Dependency]
        public IDeviceManager DeviceManager { get; set; }

        [Dependency]
        public IConnectionManager ConnectionManager { get; set; }

        [Dependency]
        public Engineering.Device.Contracts.Services.Identification.IIdentification Identification { get; set; }

        /// <summary>
        /// Read from DoWork on the worker thread; if injection has not happened yet, it is run on
        /// first access. If injection still leaves the field null, null is returned.
        /// </summary>
        [Dependency]
        public ICommunicationAdapterPool CommunicationAdapterPool
        {
            get
            {
                if (this.communicationAdapterPool == null)
                {
                    SystemManager.InjectServices(this);
                }
                return this.communicationAdapterPool;
            }
            set { this.communicationAdapterPool = value; }
        }

        /// <summary>
        /// Same lazy injection as CommunicationAdapterPool; callers in this class check for null
        /// before use.
        /// </summary>
        [Dependency]
        public IDeviceStrategyManager DeviceStrategyManager
        {
            get
            {
                if (this.deviceStrategyManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return this.deviceStrategyManager;
            }
            set { this.deviceStrategyManager = value; }
        }

        /// <summary>
        /// Set by StopWork and reset to false at the start of each DoWork; Identify checks it
        /// before connecting, after the identification call and after device creation.
        /// </summary>
        public bool IsAborted { get; private set; }

        /// <summary>
        /// True from StartWork until RunWorkerCompleted runs.
        /// </summary>
        public bool IsInProgress
        {
            get { return !this.isFinished; }
        }
        #endregion Members


        #region Interface members

        /// <summary>
        /// Asks the user if he wants to upload a device.
        /// </summary>
        /// <param name="connection">connection of the device</param>
        /// <returns>true, if the user clicked "yes"; false, otherwise</returns>
        public bool AskUserForUpload(IConnection connection)
        {
            // The question text comes from a resource format with the channel display text as
            // argument 0 and the address path as argument 1; Yes is the default button.
            var addressPath = this.ConnectionManager.GetDisplayAddressPath(connection);
            var channel = this.ConnectionManager.GetChannelDisplayText(connection?.Channel);
            var msg = string.Format(Properties.Resources.UploadQuestion, channel, addressPath);
            return DialogResult.Yes == MessageBox.Show(this, msg, Lanrovel.Gui.DeviceInsertionControls.Properties.Resources.Upload, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Refines a device description with a device-specific identification strategy (if supported).
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="identifiedDeviceDescription">The identified device description.</param>
        /// <param name="identificationProgress">The identification progress.</param>
        public IDeviceDescription RefineDeviceDescription(IConnection connection, IDeviceDescription identifiedDeviceDescription, IProgress<Percentage> identificationProgress)
        {
            // Returns the given description unchanged when it is null or when no strategy for it
            // supports refinement.
            if (identifiedDeviceDescription != null)
            {
                var refinedStrategy = this.GetIdentificationStrategy(connection, identifiedDeviceDescription) as IIdentificationWithRefinement;
                if (refinedStrategy != null)
                {
                    // The refinement's own 0–100 progress is mapped onto 20–100 of the caller's
                    // progress: 50 becomes 20 + 0.5 × 80 = 60, 100 becomes 100. Values of 0 are
                    // skipped so the caller never falls back to 20.
                    var progress = new Progress<Percentage>();
                    progress.ProgressChanged += (sender, percentage) =>
                    {
                        if (percentage.Value > 0)
                        {
                            identificationProgress?.Report(new Percentage(20d + ((percentage.Value / 100d) * 80d)));
                        }
                    };
                    return refinedStrategy.RefineDeviceDescription(identifiedDeviceDescription, progress);
                }
            }
            return identifiedDeviceDescription;
        }

        /// <summary>
        /// Asks the strategy manager for an IIdentification matching the description and gives it
        /// the connection before returning it; null when the manager is missing or has no matching
        /// strategy.
        /// </summary>
        private IIdentification GetIdentificationStrategy(IConnection connection, IDeviceDescription deviceDescription)
        {
            var strategy = this.DeviceStrategyManager?.GetStrategy<IIdentification>(deviceDescription);
            if (strategy != null)
            {
                strategy.Connection = connection;
                return strategy;
            }
            return null;
        }

        /// <summary>
        /// Gets or sets a value indicating whether rows have a check box that sets its IsChecked property.
        /// </summary>
        public bool AllowCheckRow { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether mutltiple rows can be checked.
        /// </summary>
        public bool MultipleSelectionAllowed { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to select all devices.
        /// </summary>
        public bool SelectAll { get; set; }

        /// <summary>
        /// Gets or sets the selection mode.
        /// </summary>
        public DataGridViewSelectionMode SelectionMode
        {
            // Passes straight through to the grid, whose designer default is CellSelect.
            get { return this.grid.SelectionMode; }
            set { this.grid.SelectionMode = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether multiple rows can be selected.
        /// </summary>
        public bool MultiSelect
        {
            get { return this.grid.MultiSelect; }
            set { this.grid.MultiSelect = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to hide the selection.
        /// </summary>
        public bool HideSelection
        {
            get
            {
                return this.hideSelection;
            }
            set
            {
                this.hideSelection = value;
                // Hiding is done by painting selected cells in the normal back and fore colours;
                // clearing the flag restores the system highlight colours.
                if (this.hideSelection)
                {
                    this.grid.DefaultCellStyle.SelectionBackColor = this.grid.DefaultCellStyle.BackColor;
                    this.grid.DefaultCellStyle.SelectionForeColor = this.grid.DefaultCellStyle.ForeColor;
                }
                else
                {
                    this.grid.DefaultCellStyle.SelectionBackColor = SystemColors.Highlight;
                    this.grid.DefaultCellStyle.SelectionForeColor = SystemColors.HighlightText;
                }
            }
        }

        public IIdentificationListHost Host { get; private set; }

        /// <summary>
        /// Must run before StartWork, because the grid and worker handlers call Host. AllowCheckRow
        /// has to be set before this call, since the check column's visibility is copied from it
        /// here.
        /// </summary>
        public void Initialize(IIdentificationListHost host)
        {
            SystemManager.InjectServices(this);
            this.Host = host;
            this.grid.Rows.Clear();
            foreach (DataGridViewColumn column in this.grid.Columns)
            {
                // Saved widths are read from configuration keys named "<column name>_Width"; the
                // default 0, or any non-positive value, leaves the designer width.
                var key = column.Name + "_Width";
                var width = this.Configuration.GetValue(key, 0);
                if (width > 0)
                {
                    column.Width = width;
                }
            }
            this.cCheck.Visible = this.AllowCheckRow;
        }

        /// <summary>
        /// The three flags are read by DoWork on the worker thread. RunWorkerAsync throws
        /// InvalidOperationException if the worker is still busy.
        /// </summary>
        public void StartWork(bool doRefreshConnections, bool doIdentification, bool doDoubleAxisIdentification)
        {
            this.DoRefreshConnections = doRefreshConnections;
            this.DoIdentification = doIdentification;
            this.DoDoubleAxisIdentification = doDoubleAxisIdentification;
            this.isFinished = false;
            this.identificationWorker.RunWorkerAsync();
        }

        /// <summary>
        /// The flag is set first so threads still waiting on the semaphore mark their item aborted
        /// when they get in. Live threads are aborted and end in Identify's ThreadAbortException
        /// handler. Before any identifying pass the list is null and only the flag changes.
        /// </summary>
        public void StopWork()
        {
            this.IsAborted = true;
            if (this.threads == null)
            {
                return;
            }
            foreach (var thread in this.threads)
            {
                if (thread.IsAlive)
                {
                    thread.Abort();
                }
            }
        }

        /// <summary>
        /// Builds a new list from the row Tags on every access, in grid order; a row whose Tag is
        /// not an IdentificationItem contributes a null entry.
        /// </summary>
        public ICollection<IdentificationItem> IdentificationItems
        {
            get
            {
                var result = new List<IdentificationItem>();
                foreach (DataGridViewRow row in this.grid.Rows)
                {
                    result.Add(this.GetIdentificationItem(row));
                }
                return result;
            }
        }

        /// <summary>
        /// With check boxes the check-column values decide; they are cast to bool, which holds
        /// because ShowIdentificationItem creates every row with SelectAll as its check value.
        /// Without check boxes the grid's SelectedRows are used.
        /// </summary>
        public ICollection<IdentificationItem> SelectedItems
        {
            get
            {
                var result = new List<IdentificationItem>();
                if (this.AllowCheckRow)
                {
                    foreach (DataGridViewRow row in this.grid.Rows)
                    {
                        if ((bool)row.Cells[this.cCheck.Index].Value)
                        {
                            result.Add(this.GetIdentificationItem(row));
                        }
                    }
                }
                else
                {
                    foreach (DataGridViewRow row in this.grid.SelectedRows)
                    {
                        result.Add(this.GetIdentificationItem(row));
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the identification item for the given connection.
        /// </summary>
        /// <param name="connection">The connection.</param>
        public IdentificationItem GetIdentificationItem(IConnection connection)
        {
            // Linear search over a freshly built list; returns the first item whose Connection
            // equals the argument, or null. Items without a connection would throw on the Equals
            // call.
            foreach (var identificationItem in this.IdentificationItems)
            {
                if (identificationItem.Connection.Equals(connection))
                {
                    return identificationItem;
                }
            }
            return null;
        }

        /// <summary>
        /// Sets the Check-State to checked or not checked for all items.
        /// </summary>
        /// <param name="isChecked">Specifies whether the device should be marked as checked or not.</param>
        public void SetCheckStateForAllItems(bool isChecked)
        {
            // Does nothing when rows have no check column. Only cells whose value differs are
            // written, so unchanged rows raise no CellValueChanged.
            if (!this.AllowCheckRow)
            {
                return;
            }
            foreach (DataGridViewRow row in this.grid.Rows)
            {
                if ((bool)row.Cells[this.cCheck.Index].Value != isChecked)
                {
                    row.Cells[this.cCheck.Index].Value = isChecked;
                }
            }
        }

        /// <summary>
        /// Sets the width of the given column dependent from the width argument:
        /// If the width is less than 1, the column AutoSizeMode will be set to Fill, otherwise
        /// the width is set and the AutoSizeMode set to NotSet.
        /// </summary>
        /// <param name="columnIndex">The column index.</param>
        /// <param name="width">Width of the column.</param>
        public void SetColumnWidth(int columnIndex, int width)
        {
            // The message column is left alone because the designer makes it size to all its
            // cells. Any exception, such as an index outside the column range, is swallowed, so
            // bad calls are no-ops.
            if (columnIndex == this.cMessage.Index)
            {
                return;
            }
            try
            {
                var column = this.grid.Columns[columnIndex];
                if (width <= 0)
                {
                    column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                }
                else
                {
                    column.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
                    column.Width = width;
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Clears the list.
        /// </summary>
        public void ClearList()
        {
            // Skipped in the designer, where the services are not available. Also called from
            // Dispose.
            if (this.DesignMode)
            {
                return;
            }
            var deviceMgr = SystemManager.GetService<IDeviceManager>();
            var devices = deviceMgr.Devices;
            // Items are read from the rows, so disconnecting has to happen before the rows are
            // cleared. Only devices created here but not kept in the device manager's list are
            // disconnected.
            foreach (var identificationItem in this.IdentificationItems)
            {
                if (identificationItem.Device != null && !devices.Contains(identificationItem.Device))
                {
                    this.ConnectionManager.Disconnect(identificationItem.Device);
                }
            }
            this.grid.Rows.Clear();
            // Runs after disconnecting so channels left without connections can be closed.
            this.ApplicationLogic?.CloseUnusedCommunicationChannels();
        }

        #endregion Interface members

        #region User Interface

        /// <summary>
        /// Row index -1 is the header and is ignored. With single selection, checking or unchecking
        /// a row writes false to every other row; the host hears about any check-column change.
        /// </summary>
        private void grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
            {
                return;
            }
            if (e.ColumnIndex == grid.Columns["cCheck"].Index
                && !this.MultipleSelectionAllowed)
            {
                foreach (DataGridViewRow row in this.grid.Rows)
                {
                    if (row.Index != e.RowIndex)
                    {
                        row.Cells[this.grid.Columns["cCheck"].Index].Value = false;
                    }
                }
            }
            if (e.ColumnIndex == this.cCheck.Index)
            {
                this.Host.NotifySelectionChanged();
            }
        }

        /// <summary>
        /// Commits the edit at once so a check-box click raises CellValueChanged immediately
        /// instead of when the cell loses focus.
        /// </summary>
        private void grid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (this.grid.IsCurrentCellDirty)
            {
                this.grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// Without check boxes the grid selection is the user's choice, so selection changes are
        /// forwarded; with check boxes only check changes count.
        /// </summary>
        private void grid_SelectionChanged(object sender, EventArgs e)
        {
            if (!this.AllowCheckRow)
            {
                this.Host.NotifySelectionChanged();
            }
        }

        #endregion User Interface

        #region Helper

        /// <summary>
        /// Rows carry their item in Tag; any other Tag yields null.
        /// </summary>
        private IdentificationItem GetIdentificationItem(DataGridViewRow row)
        {
            return row.Tag as IdentificationItem;
        }

        /// <summary>
        /// Linear search comparing the item with each row Tag by Equals; null when the item has no
        /// row yet.
        /// </summary>
        private DataGridViewRow GetRow(IdentificationItem identificationItem)
        {
            foreach (DataGridViewRow row in this.grid.Rows)
            {
                if (identificationItem.Equals(row.Tag))
                {
                    return row;
                }
            }
            return null;
        }

        /// <summary>
        /// Called on the UI thread from ProgressChanged. The first report of an item adds a row;
        /// later reports only refresh its cells.
        /// </summary>
        private void ShowIdentificationItem(IdentificationItem identificationItem)
        {
            var row = this.GetRow(identificationItem);
            if (row == null)
            {
                row = new DataGridViewRow
                {
                    Tag = identificationItem
                };
                // The eight initial values follow the designer's column order: check (SelectAll),
                // icon, name, type, version, address, progress, message.
                row.CreateCells(this.grid, new object[] { this.SelectAll, null, "", "", "", "", "", "" });
                this.grid.Rows.Add(row);
            }
            row.Cells[this.cIcon.Index].Value = identificationItem.Icon;
            row.Cells[this.cName.Index].Value = identificationItem.DeviceName;
            row.Cells[this.cType.Index].Value = identificationItem.TypeText;
            row.Cells[this.cVersion.Index].Value = identificationItem.VersionText;
            row.Cells[this.cAddress.Index].Value = identificationItem.AddressText;
            // The progress cell gets a ProgressInfo with 100 as its maximum, so the item's
            // Progress is read as a percentage.
            row.Cells[this.cProgress.Index].Value = new ProgressInfo(identificationItem.Progress, 100, "");
            row.Cells[this.cMessage.Index].Value = identificationItem.Message;
        }

        /// <summary>
        /// Runs in RunWorkerCompleted, so aborted items are no longer returned by SelectedItems for
        /// the next pass.
        /// </summary>
        private void DeselectAbortedItems()
        {
            if (!this.AllowCheckRow)
            {
                return;
            }
            foreach (DataGridViewRow row in this.grid.Rows)
            {
                if ((bool)row.Cells[this.cCheck.Index].Value && this.GetIdentificationItem(row).Aborted)
                {
                    row.Cells[this.cCheck.Index].Value = false;
                }
            }
        }

        /// <summary>
        /// These three flags are set by StartWork and read only by DoWork.
        /// </summary>
        private bool DoRefreshConnections { get; set; }

        private bool DoIdentification { get; set; }

        private bool DoDoubleAxisIdentification { get; set; }

        #endregion

        #region Identification

        /// <summary>
        /// Runs on the BackgroundWorker thread. Data-change notifications are suspended here and
        /// resumed in RunWorkerCompleted.
        /// </summary>
        private void identificationWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            this.tracing.EnterMethod(sender, e);
            this.IsAborted = false;
            this.Communication.SuspendDataChange();
            var identificationItems = new List<IdentificationItem>();
            var newIdentificationItems = new List<IdentificationItem>();
            if (this.DoRefreshConnections)
            {
                // The values 10 and 20 are markers, not progress: ProgressChanged calls
                // NotifyStartScan for 10 and NotifyStartIdentification for 20, and forwards the
                // string to NotifyInfo.
                this.identificationWorker.ReportProgress(10, Lanrovel.Gui.DeviceInsertionControls.Properties.Resources.Searching);
                // Materialised once so the host is enumerated a single time and the count below
                // matches the items created.
                var identificationInfos = this.Host.GetIdentificationInfos().ToArray();
                // e.Result is only set on the refresh path; otherwise it stays null and
                // RunWorkerCompleted reports -1 as the found count.
                e.Result = identificationInfos.Count();        // device count
                foreach (var identificationInfo in identificationInfos)
                {
                    var item = new IdentificationItem(identificationInfo);
                    identificationItems.Add(item);
                    // Each new item is reported so ProgressChanged adds its row before
                    // identification starts.
                    this.identificationWorker.ReportProgress(0, item);
                }
            }
            else
            {
                // Re-identification path: the selected items already have rows, are reset and
                // reused, so later reports update their rows in place.
                foreach (var selectedItem in this.SelectedItems)
                {
                    selectedItem.Reset();
                    identificationItems.Add(selectedItem);
                }
            }

            // The certificate handler is attached to each item's channel before any connection
            // opens; items without a connection or channel are skipped.
            foreach (var identificationItem in identificationItems.Where(identificationItem => identificationItem?.Connection?.Channel != null))
            {
                identificationItem.Connection.Channel.CertificateValidating += this.ChannelOnCertificateValidating;
            }

            // The finally block detaches the certificate handlers even when identification throws.
            try
            {
                if (this.DoIdentification)
                {
                    this.identificationWorker.ReportProgress(20, Lanrovel.Gui.DeviceInsertionControls.Properties.Resources.Identifying);
                    this.threads = new List<Thread>();

                    // Cleared per pass, so each pass asks for credentials again.
                    lock (this.channelCredentials)
                    {
                        this.channelCredentials.Clear();
                    }
                    foreach (var identificationItem in identificationItems)
                    {
                        // One thread per item; how many actually identify at the same time is
                        // bounded by the semaphore inside Identify. The threads take the
                        // configured regional and UI cultures, since messages and progress
                        // formatting are produced on them.
                        var thread = new Thread(this.Identify)
                        {
                            IsBackground = true,
                            Name = "Identification",
                            CurrentCulture = CultureSettings.RegionalSettings,
                            CurrentUICulture = CultureSettings.Language
                        };
                        this.threads.Add(thread);
                        thread.Start(identificationItem);
                    }
                    // All first-round threads must finish so each item's Device is known before
                    // double-axis partners are looked up.
                    foreach (var thread in this.threads)
                    {
                        thread.Join();
                    }

                    // Ids of the connections already listed, used to avoid adding a partner axis
                    // that is already present.
                    var connectionIds = identificationItems.Where(i => i.Connection != null).Select(i => i.Connection.Id).ToList();

                    if (this.DoDoubleAxisIdentification)
                    {
                        foreach (var identificationItem in identificationItems)
                        {
                            var secondAxis = this.GetSecondAxisOfDoubleAxes(identificationItem, connectionIds);

                            // Null partners and partners already in the list are skipped; kept
                            // ones are flagged so Identify drops them unless they turn out to be
                            // double axes.
                            if (secondAxis == null || identificationItems.Contains(secondAxis)) continue;
                            secondAxis.DoubleAxisCheck = true;
                            newIdentificationItems.Add(secondAxis);
                        }

                        if (newIdentificationItems.Any())
                        {
                            foreach (var newIdentificationItem in newIdentificationItems.Where(newIdentificationItem => newIdentificationItem?.Connection?.Channel != null))
                            {
                                newIdentificationItem.Connection.Channel.CertificateValidating += this.ChannelOnCertificateValidating;
                            }

                            // Second-round threads are added to the same list so StopWork can
                            // abort them too; the join loop below also revisits the first-round
                            // threads, which have already ended.
                            foreach (var newIdentificationItem in newIdentificationItems)
                            {
                                var thread = new Thread(this.Identify)
                                {
                                    IsBackground = true,
                                    Name = "Identification",
                                    CurrentCulture = CultureSettings.RegionalSettings,
                                    CurrentUICulture = CultureSettings.Language
                                };
                                this.threads.Add(thread);
                                thread.Start(newIdentificationItem);
                            }
                            foreach (var thread in this.threads)
                            {
                                thread.Join();
                            }
                        }
                    }
                }
            }
            finally
            {
                foreach (var notsecondaxisitem in identificationItems.Where(item => item?.Connection?.Channel != null))
                    notsecondaxisitem.Connection.Channel.CertificateValidating -= this.ChannelOnCertificateValidating;
                foreach (var secondaxisitem in newIdentificationItems.Where(item => item?.Connection?.Channel != null))
                    secondaxisitem.Connection.Channel.CertificateValidating -= this.ChannelOnCertificateValidating;
            }

            // The "finished" text reaches the host via ProgressChanged and NotifyInfo.
            this.identificationWorker.ReportProgress(0, Resource.finished);

            // Reset each pass. When nothing was found, the first open OPC UA channel whose scan
            // error yields a non-empty message supplies it; NotifyWorkFinished passes it on.
            this.specificErrMsg = string.Empty;
            if (identificationItems.Count == 0)
            {
                var channels = this.CommunicationAdapterPool.GetAvailableChannels();
                foreach (var channel in channels)
                {
                    var opcchannel = channel as Adapters.Communication.OpcUa.OpcUaChannel;
                    if (opcchannel != null && opcchannel.ScanErrorObject != null && opcchannel.IsOpen)
                    {
                        this.specificErrMsg = opcchannel.ScanErrorObject.GetErrorMessage();
                        if (string.IsNullOrEmpty(this.specificErrMsg) == false)
                        {
                            break;
                        }
                    }
                }
            }
            this.tracing.LeaveMethod();
        }

        /// <summary>
        /// Returns a new item for the other axis of a double-axis device, or null. It needs the
        /// device created by the first round and a double-axis strategy for it.
        /// </summary>
        private IdentificationItem GetSecondAxisOfDoubleAxes(IdentificationItem identificationItem, List<string> connectionIds)
        {
            var device = identificationItem.Device;

            if (this.DeviceStrategyManager == null || device == null)
            {
                return null;
            }

            var strategyDoubleAxis = this.DeviceStrategyManager.GetStrategy<IDoubleAxis>(device);
            if (strategyDoubleAxis == null)
            {
                return null;
            }

            // The strategy is given the device before AxisType is read, because the address below
            // depends on that axis type.
            strategyDoubleAxis.Device = device;

            var addressPathSecondDevice = this.GetAddressOfSecondDevice(identificationItem.Connection, strategyDoubleAxis.AxisType);
            if (string.IsNullOrEmpty(addressPathSecondDevice))
            {
                return null;
            }

            // Matches by substring of the connection id. Any listed id that contains the path
            // counts as a match.
            if (connectionIds.FirstOrDefault(c => c.Contains(addressPathSecondDevice)) != null)
            {
                return null;
            }

            // The partner connection is created on the first item's channel, so that channel must
            // still be open.
            var channel = identificationItem.Connection.Channel;
            if (channel == null || !channel.IsOpen)
            {
                return null;
            }

            var creationResult = channel.CommunicationAdapter?.CreateConnection(channel, addressPathSecondDevice);
            var connection = creationResult?.ResultObject;
            if (connection == null)
            {
                return null;
            }
            // The channel's identity is copied so OpenConnection will not ask for a login for the
            // partner when the channel has one.
            creationResult.ResultObject.UserIdentity = channel.UserIdentity;

            var idxSecondDevice = new IdentificationItem(new IdentificationInfo(connection));

            return idxSecondDevice;
        }

        /// <summary>
        /// Derives the partner address by shifting the numeric device id by one: axis type 1 adds
        /// one, axis type 2 subtracts one. Any other format, a non-numeric id, or an axis type that
        /// is null or another value gives an empty string.
        /// </summary>
        private string GetAddressOfSecondDevice(IConnection connection, byte? axisType)
        {
            if (connection == null)
            {
                return null;
            }

            string addressPathSecondDevice = string.Empty;

            var addressPathFirstDevice = connection.Id;
            
            string[] arr;
            string subStrValue;
            string subStringNewPath = string.Empty;
            int indexOfSelectedDevice;
            string splitCharacter;
            
            // Ids containing "ADS" are checked first, so an id containing both markers is handled
            // here. Split on '/' keeping empty parts, with the id in the fourth part: "ADS/x/y/5"
            // with axis type 1 becomes "ADS/x/y/6". At least four parts are required.
            if (addressPathFirstDevice.Contains("ADS"))
            {
                arr = addressPathFirstDevice.Split('/');
                subStrValue = arr[3];
                indexOfSelectedDevice = 3;
                splitCharacter = "/";
            }
            else if (addressPathFirstDevice.Contains("ECAT"))
            {
                // Split on '.' dropping empty parts; the last part's first three characters are
                // skipped and the rest parsed, and the replacement gets the prefix "dev".
                // "ECAT.x.dev4." with axis type 2 yields parts ECAT, x, dev4, id 4, new part dev3,
                // then "ECAT.x.dev3.".
                arr = addressPathFirstDevice.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
                subStrValue = arr.Last().Substring(3);
                indexOfSelectedDevice = arr.Length - 1;
                splitCharacter = ".";
                subStringNewPath = "dev";
            }
            else
            {
                return addressPathSecondDevice;
            }

            if (!int.TryParse(subStrValue, out var assignedId))
            {
                return addressPathSecondDevice;
            }

            int newId;
            if (axisType != null)
            {
                switch (axisType.Value)
                {
                    case 1: // first Axis
                        newId = assignedId + 1;
                        break;

                    case 2: // second Axis
                        newId = assignedId - 1;
                        break;

                    default:
                        return addressPathSecondDevice;
                }
            }
            else
            {
                return addressPathSecondDevice;
            }

            var secndDeviceCID = subStringNewPath != string.Empty ? subStringNewPath + newId.ToString() : newId.ToString();

            arr[indexOfSelectedDevice] = secndDeviceCID;

            addressPathSecondDevice = string.Join(splitCharacter, arr);

            // RemoveEmptyEntries dropped the trailing '.', so it is added back to keep the same
            // shape as the first address.
            if (addressPathFirstDevice.Contains("ECAT") && addressPathFirstDevice.Last().Equals('.'))
            {
                addressPathSecondDevice += '.';
            }

            return addressPathSecondDevice;
        }

        /// <summary>
        /// Raised on identification threads; the call is repeated synchronously on the UI thread,
        /// so the raising thread waits while the modal trust dialog is open. IsTrusted is only
        /// changed when the dialog returns true, and becomes true only for the Yes choice.
        /// </summary>
        public void ChannelOnCertificateValidating(object sender, CertificateArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => { this.ChannelOnCertificateValidating(sender, e); }));
                return;
            }

            var viewModel = new Engineering.Certificates.Gui.ViewModels.CertificateTrustWindowViewModel(new Engineering.Certificates.Contracts.CertificateInfo(e.Certificate));
            var view = new Engineering.Certificates.Gui.Views.CertificateTrustWindow { DataContext = viewModel };
            WindowInteropProvider.SetOwner(view, WindowInteropProvider.MainForm);
            if (view.ShowDialog() == true)
            {
                e.IsTrusted = viewModel.TrustSelection == Engineering.Certificates.Gui.ViewModels.TrustSelection.Yes;
            }
        }

        /// <summary>
        /// Returns an error message for the item, or null when the channel and connection opened
        /// without an OPC UA error. The item must have a connection with a channel.
        /// </summary>
        private string OpenConnection(IdentificationItem identificationItem)
        {
            // 1% is reported first so the progress cell moves as soon as connecting starts.
            identificationItem.NotifyIdentificationProgress(new Percentage(1), null);

            string connectionStringFirstDevice = null;
            var connection = identificationItem.Connection;
            if (connection != null && connection.UserIdentity == null)
            {
                // The lock is held across Login, so other threads on the same channel wait for the
                // dialog and then read the stored identity instead of opening another dialog at
                // the same moment.
                lock (this.channelCredentials)
                {
                    if (this.channelCredentials.TryGetValue(connection.Channel.Id, out var userIdentity))
                    {
                        connection.UserIdentity = userIdentity;
                    }
                    else
                    {
                        if (connection.Channel.RequiresAuthentication)
                        {
                            if (this.Login(connection))
                            {
                                this.channelCredentials.Add(connection.Channel.Id, connection.UserIdentity);
                            }
                        }
                    }
                }
            }
            IResult<IConnection, bool> result = null;
            // A failed channel open ends the method early only for OPC UA channels with an error
            // object; its text becomes the item message and nothing is recorded for the channel.
            // Other failures fall through to opening the connection.
            if (!connection.Channel.IsOpen)
            {
                var resChannel = this.Communication.Open(connection.Channel);
                if(resChannel != null && resChannel.HasError && resChannel.ErrorObject != null && connection.Channel is Adapters.Communication.OpcUa.OpcUaChannel)
                {
                    return resChannel.ErrorObject.ToString();
                }
            }
            // When the connection is already open, result stays null and no error is taken.
            if (!connection.IsOpen)
            {
                result = this.Communication.Open(connection);
            }
            // Only OPC UA errors give a message; errors in the authentication group also mark the
            // item, whatever the message says.
            if (result != null && result.HasError)
            {
                var opcError = result.ErrorObject as OpcUaError;
                if (opcError != null)
                {
                    connectionStringFirstDevice = opcError.GetErrorMessage();
                    if (opcError.ErrorGroup == ErrorGroup.Authentication)
                    {
                        identificationItem.AuthenticationFailed = true;
                    }
                }
            }

            // The identity is recorded even when no login took place, possibly null, so later
            // connections on this channel skip the login branch and take that identity.
            lock (this.channelCredentials)
            {
                if (this.channelCredentials.ContainsKey(connection.Channel.Id) == false)
                {
                    this.channelCredentials.Add(connection.Channel.Id, connection.UserIdentity);
                }
            }

            return connectionStringFirstDevice;
        }

        /// <summary>
        /// Shows the login dialog on the UI thread, marshalling through Invoke from identification
        /// threads. Skip is offered only when the channel is an IChannel2 that supports
        /// LoginMode.Skip; Cancel is hidden.
        /// </summary>
        private bool Login(IConnection connection)
        {
            if (this.InvokeRequired)
            {
                return (bool)this.Invoke(new Func<bool>(() => this.Login(connection)));
            }

            bool allowSkipInLoginWindow;
            var iChannel2 = connection?.Channel as IChannel2;

            allowSkipInLoginWindow = (iChannel2 != null && iChannel2.SupportedLoginModes.HasFlag(LoginMode.Skip));

            var viewModel = new LoginViewModel(string.Format(CultureSettings.Language, Lanrovel.Gui.DeviceInsertionControls.Properties.Resources.LoginCredentialsAddressPath, connection.Id), allowSkipInLoginWindow) { HideCancel = true };
            var view = new LoginWindow { DataContext = viewModel };
            WindowInteropProvider.SetOwner(view, this.ParentForm);

            var dialogResult = view.ShowDialog();
            var isLoggedIn = false;
            // True is returned only for an accepted, not skipped dialog. Anonymous still counts as
            // logged in but leaves a null identity; Basic128Rsa15 sets an empty UserIdentity.
            if (dialogResult.GetValueOrDefault() && !viewModel.SkipDevice)
            {
                switch (viewModel.SelectedLoginMode)
                {
                    case SelectableLoginMode.UsernamePassword:
                        connection.UserIdentity = new UserIdentity(viewModel.Username, viewModel.Password);
                        break;

                    case SelectableLoginMode.Anonymous:
                        connection.UserIdentity = null;
                        break;

                    case SelectableLoginMode.Basic128Rsa15:
                        connection.UserIdentity = new UserIdentity();
                        break;
                }

                isLoggedIn = true;
            }

            return isLoggedIn;
        }

        /// <summary>
        /// Runs on the UI thread for reports from both the worker and the identification threads.
        /// Once isFinished is set, reports are ignored so no row or host call follows completion.
        /// </summary>
        private void identificationWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.tracing.EnterMethod(sender, e);
            lock (this.lockObject)
            {
                if (this.isFinished)
                {
                    return;
                }
                // UserState is either an item, which updates its row, or a string, which goes to
                // the host as info.
                var identificationItem = e.UserState as IdentificationItem;
                if (identificationItem != null)
                {
                    this.ShowIdentificationItem(identificationItem);
                }
                var message = e.UserState as string;
                if (message != null)
                {
                    this.Host.NotifyInfo(message);
                }
                if (e.ProgressPercentage == 10)
                {
                    this.Host.NotifyStartScan();
                }
                if (e.ProgressPercentage == 20)
                {
                    this.Host.NotifyStartIdentification();
                }
            }
            this.tracing.LeaveMethod();
        }

        /// <summary>
        /// Setting isFinished under the lock ensures no later progress report changes rows after
        /// the host hears the work is done.
        /// </summary>
        private void identificationWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.tracing.EnterMethod(sender, e);
            lock (this.lockObject)
            {
                this.isFinished = true;
                this.DeselectAbortedItems();
                this.Communication.ResumeDataChange(false);
                // foundCount is the scanned device count, or -1 when DoWork threw or did not
                // refresh connections.
                var foundCount = (e.Error != null || e.Result == null) ? -1 : (int)e.Result;
                this.Host.NotifyWorkFinished(foundCount, this.specificErrMsg);
            }
            this.tracing.LeaveMethod();
        }

        /// <summary>
        /// Static, so all instances of this control share one concurrency limit.
        /// </summary>
        private static Semaphore identificationSemaphore;

        internal static Semaphore GetSemaphore(IConnection connection)
        {
            if (identificationSemaphore == null)
            {
                // Created on first use with both initial and maximum count taken from
                // "ConcurrentIdentificationCount", default 2; later configuration changes do not
                // affect it.
                var identificationCount = SystemManager.GetService<Engineering.Configuration.Contracts.Services.IConfiguration>().GetValue("ConcurrentIdentificationCount", 2);
                identificationSemaphore = new Semaphore(identificationCount, identificationCount);
            }
            return identificationSemaphore;
        }

        /// <summary>
        /// Thread entry for one item; any other argument type returns at once. The semaphore is
        /// taken before any work and released in finally on every path.
        /// </summary>
        private void Identify(object obj)
        {
            this.tracing.EnterMethod(obj);
            var identificationItem = obj as IdentificationItem;
            if (identificationItem == null)
            {
                this.tracing.LeaveMethod();
                return;
            }
            var semaphore = GetSemaphore(identificationItem.Connection);
            semaphore.WaitOne();
            try
            {
                // Items that get their slot after StopWork are marked aborted without connecting.
                if (this.IsAborted)
                {
                    identificationItem.Abort();
                    this.identificationWorker.ReportProgress(0, identificationItem);
                    this.tracing.LeaveMethod("Aborted");
                    return;
                }

                // The open error text is kept and becomes the item message when identification
                // finishes; some branches below replace it.
                var connectionStringFirstDevice = this.OpenConnection(identificationItem);
                identificationItem.NotifyConnectionOpened();
                this.identificationWorker.ReportProgress(0, identificationItem);
                var progress = new Progress<Percentage>();
                // Progress<T> made on this plain thread has no synchronisation context, so
                // callbacks may arrive on pool threads after the worker has finished. Hence the
                // lock, the isFinished and IsBusy checks, and the caught InvalidOperationException
                // from a late ReportProgress.
                progress.ProgressChanged += (sender, percentage) =>
                {
                    this.tracing.Debug($"Identification progress = {percentage}");
                    lock (this.lockObject)
                    {
                        if (!this.isFinished)
                        {
                            try
                            {
                                var progressValue = Convert.ToInt32(percentage.Value);
                                identificationItem.NotifyIdentificationProgress(percentage, null);
                                if (this.identificationWorker.IsBusy)
                                {
                                    this.tracing.Debug("Report to worker progress");
                                    this.identificationWorker.ReportProgress(progressValue, identificationItem);
                                }
                            }
                            catch (InvalidOperationException ex)
                            {
                                this.tracing.Exception(ex);
                                // ignored, because UI could be closed
                            }
                        }
                    }
                };

                var deviceDescription = identificationItem.IdentificationInfo?.DeviceDescription;
                var connection = identificationItem.Connection;
                // The second argument is true only when the identification info carried no device
                // description.
                var idrFirstDevice = this.Identification.Identify(connection, deviceDescription == null, true, new IdentificationProcessHandler(this), progress);

                if (this.IsAborted) // must be checked!
                {
                    identificationItem.Abort();
                    this.identificationWorker.ReportProgress(0, identificationItem);
                    return;
                }

                this.tracing.Debug("Identification finished");

                // First completion report with the open error text; the branches below may report
                // again with another message.
                identificationItem.NotifyIdentificationFinished(idrFirstDevice, connectionStringFirstDevice);
                this.identificationWorker.ReportProgress(0, identificationItem);
                if (idrFirstDevice.ResponseReceived)
                {
                    // Refine the identified device description with a device-specific identification strategy.
                    this.RefineDeviceDescription(connection, deviceDescription, idrFirstDevice);

                    if (idrFirstDevice.SelectedDescription != null)
                    {
                        // Partner axes from the double-axis round are kept only when their own
                        // selected description also has a double-axis strategy; otherwise they are
                        // aborted, so DeselectAbortedItems unchecks them.
                        if (identificationItem.DoubleAxisCheck && this.DeviceStrategyManager.GetStrategy<IDoubleAxis>(idrFirstDevice.SelectedDescription) == null)
                        {
                            identificationItem.Abort();
                            this.identificationWorker.ReportProgress(0, identificationItem);
                            this.tracing.LeaveMethod("Aborted");
                            return;
                        }

                        // Without creation permission the message is "Credentials invalid" when
                        // the device gave negative authentication feedback, else the generic
                        // not-identified text.
                        if (idrFirstDevice.DeviceSecurity.DeviceCreationPermitted)
                        {
                            // create device
                            var device = this.ApplicationLogic.CreateDevice(idrFirstDevice, true);
                            // An abort during creation leaves the new device unconnected and the
                            // item aborted.
                            if (this.IsAborted)
                            {
                                identificationItem.Abort();
                                this.identificationWorker.ReportProgress(0, identificationItem);
                                this.tracing.LeaveMethod("Aborted");
                                return;
                            }
                            // The device is bound to the connection; ClearList later disconnects
                            // it if it never reaches the device manager's list.
                            this.ConnectionManager.Connect(device, connection);
                            // notify
                            var deviceName = this.DeviceManager.GetDeviceName(device);
                            identificationItem.NotifyDeviceCreated(device, deviceName);
                            this.identificationWorker.ReportProgress(0, identificationItem);
                        }
                        else
                        {
                            connectionStringFirstDevice = idrFirstDevice.DeviceSecurity.DeviceAuthenticationResult ==
                                                          DeviceAuthenticationResult.NegativeFeedback
                                ? "Credentials invalid"
                                : Resource.DeviceNotIdentified;

                            identificationItem.NotifyIdentificationFinished(idrFirstDevice, connectionStringFirstDevice);
                        }
                    }
                    else
                    {
                        connectionStringFirstDevice = Resource.DeviceNotIdentified;
                        identificationItem.NotifyIdentificationFinished(idrFirstDevice, connectionStringFirstDevice);
                    }
                }
                else
                {
                    // No response: for OPC UA connections the item's address text is pinged to
                    // tell an unreachable host from one that answers but runs no server; a failed
                    // ping is only traced.
                    PingReply reply = null;
                    if (connection is Adapters.Communication.OpcUa.OpcUaConnection)
                    {
                        using (var test = new Ping())
                        {
                            try
                            {
                                reply = test.Send(identificationItem.AddressText);
                            }
                            catch (Exception ex)
                            {
                                this.tracing.Exception(ex);
                                // Ping was not possible, do nothing
                            }
                        }
                    }

                    // Messages are chosen by exact text: access denied maps to NoOPCUAPossible,
                    // "No connection to server" with a successful ping to DeviceNotSupportOPCUA,
                    // and a missing message to NoConnectionToDevice; any other text is kept.
                    if (connectionStringFirstDevice == this.unAuthorizedAccess)
                    {
                        connectionStringFirstDevice = Resource.NoOPCUAPossible;
                    }
                    else if (connectionStringFirstDevice == this.noConnectionToServer
                             && reply != null && reply.Status == IPStatus.Success)
                    {
                        connectionStringFirstDevice = Resource.DeviceNotSupportOPCUA;
                    }
                    else if (string.IsNullOrEmpty(connectionStringFirstDevice))
                    {
                        connectionStringFirstDevice = Resource.NoConnectionToDevice;
                    }

                    identificationItem.NotifyIdentificationFinished(idrFirstDevice, connectionStringFirstDevice);
                }
                // Called on the identification thread; the host is notified here without
                // marshalling to the UI thread.
                this.Host.NotifyIdentificationFinished(identificationItem);
            }
            catch (ThreadAbortException)
            {
                // Reached when StopWork aborts the thread; the exception is raised again after
                // this block, so finally still releases the semaphore but the trace leave below is
                // skipped.
                identificationItem.Abort();
                this.identificationWorker.ReportProgress(0, identificationItem);
            }
            catch (Exception e)
            {
                SystemManager.GetTracing(this).Exception(e);
                identificationItem.NotifyError(e);
                this.identificationWorker.ReportProgress(0, identificationItem);
            }
            finally
            {
                semaphore.Release();
            }
            this.tracing.LeaveMethod();
        }

        /// <summary>
        /// Unlike the public overload, the strategy is picked from the identification result's
        /// selected description and must accept the known description through IsCompatible; the
        /// result object then refines itself. Nothing happens when no description was known
        /// beforehand.
        /// </summary>
        private void RefineDeviceDescription(IConnection connection, IDeviceDescription deviceDescription, IIdentificationResult identificationResult)
        {
            if (deviceDescription != null)
            {
                var refinedStrategy = this.GetIdentificationStrategy(connection, identificationResult.SelectedDescription) as IIdentificationWithRefinement;
                if (refinedStrategy != null && refinedStrategy.IsCompatible(deviceDescription))
                {
                    identificationResult.RefineDeviceDescription(deviceDescription);
                }
            }
        }

        /// <summary>
        /// Only clears the rows; unlike ClearList it disconnects nothing and closes no channels.
        /// </summary>
        public void Reset()
        {
            this.grid.Rows.Clear();
        }

        #endregion Identification

    }
}
