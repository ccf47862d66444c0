/*
 * Shows a device's logbook in a virtual list view, with filters, a choice of time display, export,
 * delete, error reset and help. Init must be called with the device before the form loads, because
 * the load handler reads it to subscribe the date and operation-time parameters and to start a
 * LogReader. The reader raises added, updated and state events, and the handlers marshal them onto
 * the UI thread. logbookEntries holds the ids of the entries that pass the current filter, in row
 * order, and RetrieveVirtualItem builds each row on demand by looking its id up in the reader.
 * Filter changes rebuild that id list through RefillListView. Connection changes stop or restart
 * the reader, and CleanUp on close or Dispose removes the subscriptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.Common.Dialogs;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using Lanrovel.Engineering.Action.Contracts.Services;
using Lanrovel.Engineering.HelpManager.Contracts.Services;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities;
using Lanrovel.Model.ProjectManager;

namespace Lanrovel.AddIn.Device9400.Logbook
{
    [CLSCompliant(false)]
    public partial class LogbookControl : Form, IParameterSubscriber
    {
        /// <summary>
        /// Holds every entry read so far, looked up by id. StopLogReader sets it to null, after
        /// which rows render as blanks and refills yield an empty list.
        /// </summary>
        private LogReader logReader;

        /// <summary>
        /// Row index in the list view equals the index in this list. The added and updated handlers
        /// lock it.
        /// </summary>
        private readonly List<int> logbookEntries = new List<int>();

        /// <summary>
        /// Set by Init. Every parameter, connection and help call below passes it.
        /// </summary>
        private IDevice deviceLanrovel;

        /// <summary>
        /// Built in Logbook_Load in tag order 1 to 7. The checkbox handlers and IsVisibleInvoke
        /// iterate it, so they need the form to have loaded.
        /// </summary>
        private CheckBox[] checkBoxesReaction;
        /// <summary>
        /// Re-entrancy guard. The filter handlers set checkboxes themselves, which raises
        /// CheckedChanged and CheckStateChanged again. While the flag is set those nested calls
        /// return at once, so the list is refilled once per user action.
        /// </summary>
        private bool lockFilterProcessing;

        /// <summary>
        /// Read only through AllParameters, which subscribes its non-null values.
        /// </summary>
        private readonly Dictionary<IParameterMonitorClient, IParameter> parameters = new Dictionary<IParameterMonitorClient, IParameter>();
        /// <summary>
        /// Set in InitDateTime. Notify matches incoming results against these by reference.
        /// </summary>
        private IParameter dateTimeParameter, operationTimeParameter;

        /// <summary>
        /// Backing fields for the [Dependency] properties. Some methods read parameterManager and
        /// helpProviderFactory directly, so they rely on an earlier property read having filled
        /// them.
        /// </summary>
        private ICodeParameterManager codeParamManager;
        private IConnectionManager connectionManager;
        private IParameterManager parameterManager;
        private IActionManager actionManager;
        private IHelpChmFiles helpChmFiles;
        private IHelpProviderFactory helpProviderFactory;

        /// <summary>
        /// Selects what the time column shows: the entry's operating time, the gap to the row
        /// above, or the gap to a chosen reference entry.
        /// </summary>
        private enum TimeMode { Absolute, RelativeToPrevRow, RelativeToTimeBase }

        /// <summary>
        /// Starts as Absolute, matching the designer's initial check on tsmShowTimeAbsolute.
        /// </summary>
        private TimeMode timeMode = TimeMode.Absolute;
        /// <summary>
        /// PowerUpTime of the reference entry. It is read only in RelativeToTimeBase mode.
        /// </summary>
        private uint timeBase;
        /// <summary>
        /// Entry behind the selected row, used by the help button. It is null when nothing is
        /// selected.
        /// </summary>
        private LogbookEntry actualEntry;

        public LogbookControl()
        {
            // The designer controls must exist before FormLayout applies the common window
            // settings to this form.
            InitializeComponent();
            FormLayout.InitializeCommonWindow(this);
        }

        /// <summary>
        /// Gets or sets the CodeParamManager.
        /// </summary>
        [Dependency]
        public ICodeParameterManager CodeParamManager
        {
            // When the field is still null, this calls SystemManager.InjectServices on the form
            // and then returns the field. Once the field is set, later reads skip the injection
            // call.
            get
            {
                if (codeParamManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return codeParamManager;
            }
            set
            {
                codeParamManager = value;
            }
        }

        /// <summary>
        /// Gets the connection manager.
        /// </summary>
        [Dependency]
        public IConnectionManager ConnectionManager
        {
            // Same lazy injection pattern as CodeParamManager.
            get
            {
                if (connectionManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return connectionManager;
            }
            set
            {
                connectionManager = value;
            }
        }

        /// <summary>
        /// Gets the parameter manager.
        /// </summary>
        [Dependency]
        public IParameterManager ParameterManager
        {
            // Same lazy injection pattern. Reading this property is what fills parameterManager
            // for the methods that use the field directly.
            get
            {
                if (parameterManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return parameterManager;
            }
            set
            {
                parameterManager = value;
            }
        }

        /// <summary>
        /// Gets the actionmanager
        /// </summary>
        [Dependency()]
        public IActionManager ActionManager
        {
            // Same lazy injection pattern. Init and UpdateGui read ExecutionLevel through it.
            get
            {
                if (actionManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return actionManager;
            }
            set
            {
                actionManager = value;
            }
        }

        /// <summary>
        /// Gets the helpChmFiles
        /// </summary>
        [Dependency()]
        public IHelpChmFiles HelpChmFiles
        {
            // Same lazy injection pattern. The help handlers return early when this still yields
            // null.
            get
            {
                if (helpChmFiles == null)
                {
                    SystemManager.InjectServices(this);
                }
                return helpChmFiles;
            }
            set
            {
                helpChmFiles = value;
            }
        }

        /// <summary>
        /// Gets the helpProviderFactory
        /// </summary>
        [Dependency()]
        public IHelpProviderFactory HelpProviderFactory
        {
            // Same lazy injection pattern. The help handlers read it first and then call the field
            // helpProviderFactory.
            get
            {
                if (helpProviderFactory == null)
                {
                    SystemManager.InjectServices(this);
                }
                return helpProviderFactory;
            }
            set
            {
                helpProviderFactory = value;
            }
        }

        private IEnumerable<IParameter> AllParameters
        {
            // Builds a new list on each read, skipping null values. When the dictionary is empty,
            // Subscribe receives an empty sequence.
            get
            {
                var result = new List<IParameter>();
                foreach (var param in parameters)
                {
                    if (param.Value != null)
                    {
                        result.Add(param.Value);
                    }
                }

                return result;
            }
        }

        private void UnsubscribeParameters()
        {
            // Removes every subscription of this form, with no parameter list. It runs from both
            // CleanUp and Dispose, so it can run twice.
            ParameterManager.Unsubscribe(this);
        }

        private void SubscribeParameters()
        {
            ParameterManager.Subscribe(this, AllParameters);
        }

        /// <summary>
        /// This must run before the form loads, because Logbook_Load reads deviceLanrovel and the
        /// subscriptions. Delete and reset stay disabled below engineer level, and UpdateGui keeps
        /// them that way.
        /// </summary>
        internal void Init(IDevice device)
        {
            deviceLanrovel = device;

            // The parameter subscription and the connection handler are both registered here, and
            // CleanUp removes both.
            SubscribeParameters();
            ConnectionManager.ConnectionStateChanged += DeviceStateChanged;

            // These are the same codes that InitDateTime reads for dateTimeParameter and
            // operationTimeParameter, so the column headers match the status bar labels.
            this.columnDate.Text = ParameterManager.GetParameter(deviceLanrovel, new CodeId(1214, 0)).DisplayName;
            this.columnHeaderTime.Text = ParameterManager.GetParameter(deviceLanrovel, new CodeId(179, 0)).DisplayName;
            // The filter labels copy header texts already set from resources by
            // InitializeComponent.
            this.labelLogEvent.Text = this.columnEvent.Text;
            this.labelLogModule.Text = this.columnModule.Text;
            this.labelLogType.Text = this.columnType.Text;
            // Colours the controls and enables the buttons from the current connection state
            // before any entries arrive.
            this.UpdateGui();

            // Starts from an empty id list and empty filter combos.
            this.logbookEntries.Clear();
            this.InitializeFilter();
            if (ActionManager.ExecutionLevel != ActionManagerExecutionLevel.Engineer)
            {
                this.deviceOperationButtonDeleteLogbook.Enabled = false;
                this.btnResetError.Enabled = false;
            }
        }

        private void Logbook_Load(object sender, EventArgs e)
        {
            // Fills whatever container hosts the form.
            this.Dock = DockStyle.Fill;
            // Gives 20 placeholder rows before any entry is read. Indexes past
            // logbookEntries.Count render blank in RetrieveVirtualItem.
            listView.VirtualListSize = 20;
            // The order matches the tags assigned below. The filter handlers and IsVisibleInvoke
            // iterate this array.
            this.checkBoxesReaction = new[]
                {
                    this.checkBoxFault,
                    this.checkBoxTrouble,
                    this.checkBoxQuickStop,
                    this.checkBoxWarningLocked,
                    this.checkBoxWarning,
                    this.checkBoxInformation,
                    this.checkBoxSystemFault
                };
            // Replaces the designer's string tags "1" to "7" with boxed uint values.
            // IsVisibleInvoke unboxes with (uint), which would throw an InvalidCastException on a
            // string.
            this.checkBoxFault.Tag = (uint)1;
            this.checkBoxTrouble.Tag = (uint)2;
            this.checkBoxQuickStop.Tag = (uint)3;
            this.checkBoxWarningLocked.Tag = (uint)4;
            this.checkBoxWarning.Tag = (uint)5;
            this.checkBoxInformation.Tag = (uint)6;
            this.checkBoxSystemFault.Tag = (uint)7;

            // InitDateTime runs first. It reads the parameterManager field, which the
            // ParameterManager property read in Init has already filled, and InitLogReader passes
            // that same field to the reader.
            this.InitDateTime();
            this.InitLogReader();
        }

        private void LogBook_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Closing the form ends its subscriptions and the reader.
            CleanUp();
        }

        /// <summary>
        /// Internal so that the owner can also call it. Unlike StopLogReader, this stops the reader
        /// but keeps the reference and its event handlers.
        /// </summary>
        internal void CleanUp()
        {
            this.CleanUpDateTime();

            if (logReader != null)
            {
                logReader.Stop();
            }

            this.UnsubscribeParameters();
            ConnectionManager.ConnectionStateChanged -= this.DeviceStateChanged;
        }

        /// <summary>
        /// Initialize reading date and time from device
        /// </summary>
        private void InitDateTime()
        {
            // The first line goes through the ParameterManager property, so the field read on the
            // next line is set by then.
            dateTimeParameter = ParameterManager.GetParameter(deviceLanrovel, new CodeId(1214, 0));
            operationTimeParameter = this.parameterManager.GetParameter(deviceLanrovel, new CodeId(179, 0));

            // Subscribes each parameter and colours its status cell by the current connection
            // state.
            this.SetOnline(this.dateTimeParameter, this.toolStripDateTime);
            this.SetOnline(this.operationTimeParameter, this.toolStripOperationTime);

            // Update date and time status bar labels with the parameter names.
            this.toolStripStatusLabelDateTime.Text = this.dateTimeParameter.DisplayName;
            this.toolStripStatusLabelOpTime.Text = this.operationTimeParameter.DisplayName;
        }

        /// <summary>
        /// Clean up date and time
        /// </summary>
        private void CleanUpDateTime()
        {
            // Removes only these two subscriptions. UnsubscribeParameters removes the rest.
            this.SetOffline(dateTimeParameter);
            this.SetOffline(operationTimeParameter);
        }

        /// <summary>
        /// Add and subscribe date and time.
        /// </summary>
        /// <param name="par">Paratmer</param>
        /// <param name="toolStripItem">Controller</param>
        private void SetOnline(IParameter par, ToolStripItem toolStripItem)
        {
            // Uses the field directly, so parameterManager must already be filled.
            parameterManager.Subscribe(this, new IParameter[] { par });
            if (toolStripItem != null)
            {
                // Uses the same colour scheme as UpdateGui: ReadError when offline,
                // DeviceReadOnlyValue in any other state.
                if (this.ConnectionManager.GetConnectionState(deviceLanrovel) == ConnectionState.Offline)
                {
                    toolStripItem.BackColor = Colors.ReadError;
                }
                else
                {
                    toolStripItem.BackColor = Colors.DeviceReadOnlyValue;
                }
            }
        }

        /// <summary>
        /// Unsubscribe and remove date and time.
        /// </summary>
        /// <param name="par">Parameter</param>
        private void SetOffline(IParameter par)
        {
            ParameterManager.Unsubscribe(this, new IParameter[] { par });
        }

        /// <summary>
        /// Convert a parameter value to time string if possible, else returns string representation of
        /// <paramref name="value"/>.
        /// </summary>
        /// <param name="value">The value to convert or to display.</param>
        /// <returns>Converted value or string representation</returns>
        private static string GetTimeValueString(object value)
        {
            try
            {
                // Uses the invariant culture both to parse and to format. Any exception, such as
                // for text that is not a date, falls back to value.ToString().
                DateTime dt = Convert.ToDateTime(value, CultureInfo.InvariantCulture);
                return dt.ToString(CultureInfo.InvariantCulture);
            }
            catch
            {
                return value.ToString();
            }
        }

        #region IParameterSubscriber Members

        /// <summary>
        /// Notify function for date and time.
        /// </summary>
        /// <param name="parameterResult">Parameter result for this function.</param>
        public void Notify(IParameterResult parameterResult)
        {
            // Ignores empty results and results without a value.
            if (parameterResult == null)
            {
                return;
            }

            if (parameterResult.ParameterValue == null)
            {
                return;
            }

            // Reference comparison, so results for any other subscribed parameter fall through
            // both checks and change nothing.
            if (parameterResult.Parameter == dateTimeParameter)
            {
                this.toolStripDateTime.Text = GetTimeValueString(parameterResult.ParameterValue.Value);
                return;
            }

            if (parameterResult.Parameter == operationTimeParameter)
            {
                // Convert seconds to operation time string.
                var time = Convert.ToUInt32(parameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
                // Worked example: 3725 s gives h = 1, m = 125 / 60 = 2, s = 3725 - 3720 = 5, shown
                // as "1:02:05". Hours are not padded, so 100000 s shows as "27:46:40".
                var h = time / 3600;
                var m = (time % 3600) / 60;
                var s = time - ((h * 3600) + (m * 60));
                this.toolStripOperationTime.Text = string.Format(CultureInfo.CurrentCulture, "{0}:{1:00}:{2:00}", h, m, s);
            }
        }

        #endregion

        private void InitLogReader()
        {
            // Any earlier reader is stopped and detached first, so its events no longer reach this
            // form.
            if (logReader != null)
            {
                StopLogReader();
            }

            logReader = new LogReader(deviceLanrovel, parameterManager);

            // The handlers are attached before the worker starts, so the first events are not
            // missed.
            logReader.StateChanged += LogReader_StateChanged;
            logReader.LogLinesAdded += this.LogReader_LogLinesAdded;
            logReader.LogLinesUpdated += this.LogReader_LogLinesUpdated;

            logReader.RunWorkerAsync();
        }

        private void StopLogReader()
        {
            if (logReader != null)
            {
                logReader.Stop();
                logReader.StateChanged -= this.LogReader_StateChanged;
                logReader.LogLinesAdded -= this.LogReader_LogLinesAdded;
                logReader.LogLinesUpdated -= this.LogReader_LogLinesUpdated;
                logReader = null;
            }
        }

        private delegate void LogReader_LogLinesAddedInvokeDelegate(object sender, LogbookEventArgs args);

        /// <summary>
        /// Called on the reader's side. Invoke runs the insert on the UI thread and blocks the
        /// caller until it is done.
        /// </summary>
        private void LogReader_LogLinesAdded(object sender, LogbookEventArgs args)
        {
            if (this.InvokeRequired)
            {
                // not same thread, here we go
                this.Invoke(new LogReader_LogLinesAddedInvokeDelegate(LogReader_LogLinesAddedInvoke), sender, args);
                return;
            }
            LogReader_LogLinesAddedInvoke(sender, args);
        }


        private void LogReader_LogLinesAddedInvoke(object sender, LogbookEventArgs args)
        {
            // Holds the lock for the whole batch, including the refill at the end.
            lock (logbookEntries)
            {
                foreach (var entry in args.LogbookEntries)
                {
                    // Already on the UI thread here, so IsVisible evaluates the filter directly.
                    if (IsVisible(entry))
                    {
                        // The insert position is LineNumber clamped to the current count. With 5
                        // ids and LineNumber 9 the id is appended at index 5, and with LineNumber
                        // 0 it goes to the top.
                        var i = Math.Min((int)entry.LineNumber, logbookEntries.Count);
                        logbookEntries.Insert(i, entry.Id);
                        // Grows the virtual size with 20 spare rows once the ids reach it. With
                        // size 20 and 21 ids, 20 <= 20 is true, so the size becomes 41.
                        if (this.listView.VirtualListSize <= logbookEntries.Count - 1)
                        {
                            this.listView.VirtualListSize = logbookEntries.Count + 20;
                        }
                    }
                }

                // After the batch, a null entry makes LogLineRead call RefillListView. That
                // rebuilds the whole id list from the reader's order, replacing the insert
                // positions above.
                this.Invoke(new UpdateLogEntryFunction(LogLineRead), new object[] { null });
            }
        }

        private void LogReader_LogLinesUpdated(object sender, LogbookEventArgs args)
        {
            // Not marshalled itself. IsVisible marshals each filter check, and each redraw is
            // invoked on the UI thread while this lock is held.
            lock (logbookEntries)
            {
                foreach (var entry in args.LogbookEntries)
                {
                    if (IsVisible(entry))
                    {
                        this.Invoke(new UpdateLogEntryFunction(LogLineRead), entry);
                    }
                }
            }
        }

        private void LogReader_StateChanged(object sender, LogbookEventArgs args)
        {
            // SetStatusText marshals itself, so this can run on any thread.
            SetStatusText(args.State);

            // Once the read is Done, the reader's timer is started. The Done status text is the
            // wait-for-new-entries message.
            if (args.State == LogbookReadState.Done)
            {
                logReader.StartTimer();
            }
        }

        private delegate void UpdateLogEntryFunction(LogbookEntry value);

        /// <summary>
        /// A null entry means a whole batch changed and the list is refilled. An entry means only
        /// its row is redrawn.
        /// </summary>
        private void LogLineRead(LogbookEntry value)
        {
            if (value != null)
            {
                RedrawListView(value);
            }
            else
            {
                RefillListView();
            }
        }

        private void RedrawListView()
        {
            var topItemIndex = 0;

            // Sets the size to the exact count, which drops any spare rows added while entries
            // arrived.
            listView.VirtualListSize = logbookEntries.Count;

            if (listView.TopItem != null)
            {
                topItemIndex = listView.TopItem.Index;
            }

            if (CountOfRows > 0)
            {
                // Worked example: top row 10, 15 visible rows and 20 ids give 25, which is clamped
                // to 19, so rows 10 to 19 are redrawn.
                var rowCount = topItemIndex + CountOfRows;
                if (rowCount >= logbookEntries.Count)
                {
                    rowCount = logbookEntries.Count - 1;
                }

                listView.RedrawItems(topItemIndex, rowCount, false);
            }
            else
            {
                // With no rows there is nothing to redraw.
                listView.Items.Clear();
            }
        }

        private void RedrawListView(LogbookEntry entry)
        {
            if ((logReader != null) && (listView.TopItem != null))
            {
                // Returns -1 for an id filtered out of the list. That fails the range test below
                // because the top index is never negative.
                var index = GetLogbookEntryLineIndex(entry.Id);
                // Redraws the row only if it lies between the top row and top + CountOfRows. Other
                // rows are built fresh when they scroll into view.
                if (listView.TopItem.Index <= index && (listView.TopItem.Index + CountOfRows) >= index)
                {
                    listView.RedrawItems(index, index, false);
                }
            }
            else if (logbookEntries.Count > 0)
            {
                // With no top item, the whole range from 0 through the last entry is redrawn.
                listView.RedrawItems(0, logbookEntries.Count - 1, false);
            }
        }

        private int CountOfRows
        {
            get
            {
                // In virtual mode each listView.Items[i] read raises RetrieveVirtualItem for that
                // index.
                if (listView.TopItem != null)
                {
                    // Determine total control height of visible items starting at TopItem
                    var item = listView.TopItem;
                    var i = item.Index;
                    // The loop stops when the last fetched row starts at or below the bottom edge.
                    // That row is included, so the count is the fully or partly visible rows plus
                    // at most one more.
                    while (i < listView.VirtualListSize && item.Position.Y < listView.Height)
                    {
                        item = listView.Items[i++];
                    }

                    // Calculate number of visible items
                    var countResult = i - listView.TopItem.Index;

                    // Limit CountOfRows to available log rows
                    if (logbookEntries != null && countResult > logbookEntries.Count)
                    {
                        countResult = logbookEntries.Count;
                    }

                    return countResult;
                }
                // With no top item, every id counts as a row.
                return logbookEntries.Count;
            }
        }

        private void RefillListView()
        {
            // Rebuilds from scratch in the reader's index order, keeping only entries that pass
            // the filter. RedrawListView then sets the exact virtual size.
            logbookEntries.Clear();

            if (logReader != null)
            {
                for (var i = 0; i < logReader.Count; i++)
                {
                    if (IsVisible(logReader[i]))
                    {
                        logbookEntries.Add(logReader[i].Id);
                    }
                }
            }

            RedrawListView();
        }

        private int GetLogbookEntryLineIndex(int id)
        {
            // Linear search by id. It returns -1 when the id is not in the filtered list.
            for (var i = 0; i < logbookEntries.Count; i++)
            {
                if (logbookEntries[i] == id)
                {
                    return i;
                }
            }

            return -1;
        }

        private void ListView_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            var relativeTime = 0L;

            // Guards against the spare rows, since the virtual size can exceed the id count by up
            // to 20, and against a stopped reader.
            if (logReader != null && e.ItemIndex < logbookEntries.Count)
            {
                var logbookEntry = logReader.GetLogbookEntry(logbookEntries[e.ItemIndex]);

                // The cells follow the designer's column order: type, error number, event, count,
                // time, date and module.
                var item = new ListViewItem(logbookEntry.Reaction);
                // Keeps the low 26 bits and prints eight uppercase hex digits, so 0x0C123456 shows
                // as 0x00123456.
                var errorcode = string.Format(CultureInfo.CurrentUICulture, "0x{0:X8}", logbookEntry.ErrorCode & 0x03FFFFFF);
                item.SubItems.Add(errorcode);
                item.SubItems.Add(logbookEntry.Text);

                item.SubItems.Add(logbookEntry.EventTypeCounter.ToString(CultureInfo.InvariantCulture));
                if (this.timeMode == TimeMode.Absolute)
                {
                    item.SubItems.Add(logbookEntry.OperatingTime);
                }
                else
                {
                    // The first row in RelativeToPrevRow mode keeps 0 and shows "0:00:00".
                    relativeTime = 0;
                    if (this.timeMode == TimeMode.RelativeToTimeBase)
                    {
                        // Worked example: timeBase 5000 and an entry PowerUpTime of 4000 give
                        // 1000, shown as "0:16:40". The reference entry itself shows "0:00:00".
                        relativeTime = (Convert.ToInt64(this.timeBase) - logbookEntry.PowerUpTime);
                    }
                    else if (e.ItemIndex > 0)
                    {
                        // The previous row's PowerUpTime minus this row's, using the filtered
                        // list, so hidden entries are skipped.
                        relativeTime = (Convert.ToInt64(logReader.GetLogbookEntry(logbookEntries[e.ItemIndex - 1]).PowerUpTime) - logbookEntry.PowerUpTime);
                    }
                    // Hours, minutes and seconds are shown as absolute values, and a negative
                    // span gets a single leading minus. For -3725: h = -1, m = -2, s
                    // = -5, and the text is -1:02:05.
                    var h = relativeTime / 3600;
                    var m = (relativeTime % 3600) / 60;
                    var s = relativeTime - ((h * 3600) + (m * 60));
                    item.SubItems.Add(string.Format(CultureInfo.CurrentCulture, "{0}{1}:{2:00}:{3:00}", relativeTime < 0 ? "-" : string.Empty, Math.Abs(h), Math.Abs(m), Math.Abs(s)));
                }
                item.SubItems.Add(logbookEntry.DateTime);
                item.SubItems.Add(logbookEntry.ModuleName);
                // The selection, help and time-base handlers read the entry back from this tag.
                // Placeholder rows carry no tag.
                item.Tag = logbookEntry;
                e.Item = item;
            }
            else
            {
                // One main cell plus six sub-items gives blanks for all seven columns.
                e.Item = new ListViewItem(" ");
                e.Item.SubItems.AddRange(new[] { " ", " ", " ", " ", " ", " " });
            }
        }

        private delegate void SetInfoTextDelegate(LogbookReadState state);

        private void SetStatusText(LogbookReadState state)
        {
            if (this.statusStrip.InvokeRequired)
            {
                // BeginInvoke queues the call on the UI thread without waiting and re-enters this
                // method there.
                this.statusStrip.BeginInvoke(new SetInfoTextDelegate(SetStatusText), state);
                return;
            }

            // Cleared first, so any state not listed in the switch shows an empty status.
            toolStripStatus.Text = string.Empty;

            switch (state)
            {
                case LogbookReadState.Reading:
                    toolStripStatus.Text = LogbookStrings.Reading;
                    break;
                case LogbookReadState.Error:
                    toolStripStatus.Text = LogbookStrings.ReadingFailed;
                    break;
                case LogbookReadState.Canceled:
                    toolStripStatus.Text = LogbookStrings.ReadingCanceled;
                    break;
                case LogbookReadState.Done:
                    toolStripStatus.Text = LogbookStrings.WaitForNewEntries;
                    break;
            }
        }

        private void buttonExport_Click(object sender, EventArgs e)
        {
            DirectoryInfo directory = new DirectoryInfo(Application.ExecutablePath);
            if (directory.Exists)
            {
                saveFileDialog.InitialDirectory = directory.FullName;
            }

            // Anything but OK leaves without writing.
            if (saveFileDialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            try
            {
                // CreateText creates the file or overwrites an existing one.
                StreamWriter file = File.CreateText(saveFileDialog.FileName);

                // The LogbookStrings values are used as composite format strings with the value as
                // {0}.
                file.WriteLine(LogbookStrings.DeviceName, deviceLanrovel.DisplayName);
                if (!string.IsNullOrEmpty(toolStripDateTime.Text))
                {
                    file.WriteLine(LogbookStrings.CurrentDeviceTime, toolStripDateTime.Text);
                }
                file.WriteLine(LogbookStrings.CurrentTime, DateTime.Now.ToString(DateTimeFormatInfo.CurrentInfo));
                file.WriteLine(LogbookStrings.CurrentTimeZone, Engineering.Infrastructure.DateAndTime.LocalizedTimeZoneName.GetLocalizedName(TimeZone.CurrentTimeZone, Engineering.CultureSettings.Language));
                // Semicolon-separated header. The error number is third here but second in the
                // list view.
                var headings = string.Format(CultureInfo.CurrentCulture,
                    "{0};{1};{2};{3};{4};{5};{6}",
                    this.columnType.Text,
                    this.columnEvent.Text,
                    LogbookStrings.ErrorNumber,
                    this.colCount.Text,
                    this.columnHeaderTime.Text,
                    this.columnDate.Text,
                    this.columnModule.Text);
                file.WriteLine(headings);

                // Exports every entry the reader holds, whatever the filter and time mode, always
                // with the absolute operating time and lowercase hex error codes.
                foreach (var logbookEntry in logReader.LogbookEntries)
                {
                    var errorcode = (logbookEntry.ErrorCode & 0x03FFFFFF);
                    var row = string.Format(CultureInfo.CurrentCulture,
                        "{0};{1};0x{2:x8};{3};{4};{5};{6}",
                        logbookEntry.Reaction,
                        logbookEntry.Text,
                        errorcode,
                        logbookEntry.EventTypeCounter,
                        logbookEntry.OperatingTime,
                        logbookEntry.DateTime,
                        logbookEntry.ModuleName);
                    file.WriteLine(row);
                }

                file.Close();
            }
            catch
            {
                // Any exception in the steps above, including a null logReader, shows this message
                // instead of propagating.
                MessageBox.Show(LogbookStrings.ErrorExport,
                    string.Empty,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private void InitializeFilter()
        {
            // Empties both filter combos, so no text or module filter applies.
            this.comboBoxLogText.Items.Clear();
            this.comboBoxLogText.Text = string.Empty;

            this.comboBoxLogModule.Items.Clear();
            this.comboBoxLogModule.Text = string.Empty;
        }

        /// <summary>
        /// Combo item that pairs a module id with its name. ToString supplies the shown text, and
        /// IsVisibleInvoke reads Id from the selected item.
        /// </summary>
        private class ComboBoxModuleEntry
        {
            private readonly uint id;
            private readonly string text;

            public ComboBoxModuleEntry(uint id, string text)
            {
                this.id = id;
                this.text = text;
            }

            public uint Id
            {
                get
                {
                    return id;
                }
            }

            public override string ToString()
            {
                return this.text;
            }
        }

        private void checkBoxReaction_CheckedChanged(object sender, EventArgs e)
        {
            if (this.lockFilterProcessing)
            {
                return;
            }
            this.lockFilterProcessing = true;

            // Sets the three-state box from the seven reaction boxes: all checked gives Checked,
            // none gives Unchecked, and a mix gives Indeterminate. The CheckStateChanged this
            // raises returns at once because of the guard.
            var allChecked = true;
            var allUnchecked = true;
            foreach (var checkBox in this.checkBoxesReaction)
            {
                allChecked &= checkBox.Checked;
                allUnchecked &= !checkBox.Checked;
            }
            if (allChecked)
            {
                this.checkBoxAll.CheckState = CheckState.Checked;
            }
            else if (allUnchecked)
            {
                this.checkBoxAll.CheckState = CheckState.Unchecked;
            }
            else
            {
                this.checkBoxAll.CheckState = CheckState.Indeterminate;
            }

            this.RefillListView();
            this.lockFilterProcessing = false;
        }

        private void checkBoxAll_CheckStateChanged(object sender, EventArgs e)
        {
            if (this.lockFilterProcessing)
            {
                return;
            }
            this.lockFilterProcessing = true;
            try
            {
                // By now the click has already moved the box. The new state is ignored and the
                // result comes from the reaction boxes: if any is unchecked all become checked,
                // otherwise all become unchecked. For example, with 3 of 7 checked a click checks
                // all 7.
                var someUnchecked = this.checkBoxesReaction.Any(cb => !cb.Checked);
                this.checkBoxAll.CheckState = someUnchecked ? CheckState.Checked : CheckState.Unchecked;

                foreach (var checkBox in this.checkBoxesReaction)
                {
                    // Each assignment raises CheckedChanged on that box, which the guard turns
                    // into a no-op. The single refill follows.
                    checkBox.Checked = this.checkBoxAll.Checked;
                }
                this.RefillListView();
            }
            finally
            {
                // The finally clears the guard even if the refill throws.
                this.lockFilterProcessing = false;
            }
        }

        private void comboBoxLogText_DropDown(object sender, EventArgs e)
        {
            // Rebuilt on each opening. The empty first item means no text filter, and the Sorted
            // setting orders the distinct texts that follow.
            this.comboBoxLogText.Items.Clear();
            this.comboBoxLogText.Items.Add(string.Empty);

            if (logReader == null)
            {
                return;
            }

            var entriesLogText = new List<string>();
            // Scans every entry in the reader, not only the visible ones, keeping the first
            // occurrence of each text.
            foreach (var entry in logReader.LogbookEntries)
            {
                if (!entriesLogText.Contains(entry.Text))
                {
                    entriesLogText.Add(entry.Text);
                }
            }

            foreach (var text in entriesLogText)
            {
                this.comboBoxLogText.Items.Add(text);
            }
        }

        private void comboBoxLogModule_DropDown(object sender, EventArgs e)
        {
            this.comboBoxLogModule.Items.Clear();
            this.comboBoxLogModule.Items.Add(string.Empty);

            if (logReader == null)
            {
                return;
            }

            // Keeps one name per module id, taken from the first entry seen with that id.
            var entriesLogModule = new Dictionary<uint, string>();
            foreach (var entry in logReader.LogbookEntries)
            {
                if (!entriesLogModule.ContainsKey(entry.ModuleId))
                {
                    entriesLogModule.Add(entry.ModuleId, entry.ModuleName);
                }
            }

            foreach (var text in entriesLogModule)
            {
                // The empty first item is not a ComboBoxModuleEntry, so selecting it yields no
                // module filter in IsVisibleInvoke.
                this.comboBoxLogModule.Items.Add(new ComboBoxModuleEntry(text.Key, text.Value));
            }
        }

        private void comboBoxLog_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Shared by both combos. Any selection change rebuilds the id list.
            this.RefillListView();
        }

        private void buttonDeleteFilter_Click(object sender, EventArgs e)
        {
            if (this.lockFilterProcessing)
            {
                return;
            }
            // With the guard set, the assignments below do not trigger their own handlers, so the
            // list is refilled once.
            this.lockFilterProcessing = true;

            this.comboBoxLogText.Text = string.Empty;
            this.comboBoxLogModule.Text = string.Empty;
            foreach (var checkBox in this.checkBoxesReaction)
            {
                checkBox.Checked = true;
            }
            this.checkBoxAll.CheckState = CheckState.Checked;

            this.RefillListView();
            this.lockFilterProcessing = false;
        }

        /// <summary>
        /// Nested invocation is required, because this function is called via Invoke already.
        /// </summary>
        /// <param name="entry">The entry in question.</param>
        /// <returns>True if a log is visible, false otherwise.</returns>
        private bool IsVisible(LogbookEntry entry)
        {
            if (this.InvokeRequired)
            {
                // Invoke returns object, so the result is unboxed to bool.
                return (bool)this.Invoke(new IsVisibleInvokeDelegate(IsVisibleInvoke), entry);
            }
            return IsVisibleInvoke(entry);
        }

        private delegate bool IsVisibleInvokeDelegate(LogbookEntry entry);

        private bool IsVisibleInvoke(LogbookEntry entry)
        {
            // An entry is hidden when its ReactionId matches a tag whose box is unchecked. A
            // ReactionId outside 1 to 7 matches no box and passes this test.
            foreach (var checkBox in this.checkBoxesReaction)
            {
                if ((uint)checkBox.Tag == entry.ReactionId && !checkBox.Checked)
                {
                    return false;
                }
            }

            // A non-empty text filter requires an exact match under current-culture comparison.
            if (!string.IsNullOrEmpty(this.comboBoxLogText.Text) &&
                string.Compare(this.comboBoxLogText.Text, entry.Text, StringComparison.CurrentCulture) != 0)
            {
                return false;
            }

            // Without a ComboBoxModuleEntry selected, every module passes.
            var moduleId = this.comboBoxLogModule.SelectedItem as ComboBoxModuleEntry;

            if (moduleId != null && entry.ModuleId != moduleId.Id)
            {
                return false;
            }

            return true;
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            // The reader is stopped and cleared before Close, so the CleanUp that follows from
            // FormClosed skips its own Stop.
            this.StopLogReader();
            this.Close();
        }

        private void DeviceStateChanged(object sender, EventArgs e)
        {
            // Offline stops reading and greys the controls. Any other state clears the list and
            // starts a fresh read.
            if (this.ConnectionManager.GetConnectionState(deviceLanrovel) == ConnectionState.Offline)
            {
                this.StopLogReader();
                this.UpdateGui();
            }
            else
            {
                this.logbookEntries.Clear();
                this.listView.Items.Clear();
                this.UpdateGui();
                this.InitLogReader();
            }
        }

        /// <summary>
        /// Update GUI according to ConnectionManager.
        /// </summary>
        private void UpdateGui()
        {
            if (this.ConnectionManager.GetConnectionState(deviceLanrovel) == ConnectionState.Offline)
            {
                this.deviceOperationButtonDeleteLogbook.Enabled = false;
                this.btnResetError.Enabled = false;
                this.buttonExport.Enabled = false;
                this.btnHelpErrorDetails.Enabled = false;
                this.listView.BackColor = Colors.ReadError;
                this.toolStripDateTime.BackColor = Colors.ReadError;
                this.toolStripOperationTime.BackColor = Colors.ReadError;
            }
            else
            {
                // Below engineer level the two buttons are left as they are, which Init has set to
                // disabled.
                if (ActionManager.ExecutionLevel == ActionManagerExecutionLevel.Engineer)
                {
                    this.deviceOperationButtonDeleteLogbook.Enabled = true;
                    this.btnResetError.Enabled = true;
                }
                this.buttonExport.Enabled = true;
                this.btnHelpErrorDetails.Enabled = true;
                this.listView.BackColor = Colors.DeviceReadOnlyValue;
                this.toolStripDateTime.BackColor = Colors.DeviceReadOnlyValue;
                this.toolStripOperationTime.BackColor = Colors.DeviceReadOnlyValue;
            }

        }

        /// <summary>
        /// Updates context menu controls with there actual state.
        /// </summary>
        private void UpdateControls()
        {
            // A time base needs exactly one selected row.
            this.tsmShowTimeRelativeToBase.Enabled = this.listView.SelectedIndices.Count == 1;
            this.tsmShowTimeRelativeToBase.Checked = this.timeMode == TimeMode.RelativeToTimeBase;
            this.tsmShowTimeRelativeToPrevRow.Checked = this.timeMode == TimeMode.RelativeToPrevRow;
            this.tsmShowTimeAbsolute.Checked = this.timeMode == TimeMode.Absolute;
        }

        private void tsmShowTimeRelativeToPrevRow_Click(object sender, EventArgs e)
        {
            // A second click on the same item returns to Absolute.
            this.timeMode = (this.timeMode != TimeMode.RelativeToPrevRow) ? TimeMode.RelativeToPrevRow : TimeMode.Absolute;
            this.UpdateControls();
            this.RedrawListView();
        }

        private void tsmShowTimeRelativeToBase_Click(object sender, EventArgs e)
        {
            // The mode changes only when exactly one row is selected and it carries an entry.
            // Placeholder rows have no tag, so the mode stays as it was.
            if (this.listView.SelectedIndices.Count == 1)
            {
                var index = this.listView.SelectedIndices[0];
                var logbookEntry = (LogbookEntry)this.listView.Items[index].Tag;
                if (logbookEntry != null)
                {
                    this.timeMode = TimeMode.RelativeToTimeBase;
                    this.timeBase = logbookEntry.PowerUpTime;
                }
            }
            this.UpdateControls();
            this.RedrawListView();
        }

        private void tsmShowTimeAbsolute_Click(object sender, EventArgs e)
        {
            this.timeMode = TimeMode.Absolute;
            this.UpdateControls();
            this.RedrawListView();
        }

        /// <summary>
        /// Opens help for selected entry in log book if any is selected. Else the global help for the device is shown.
        /// </summary>
        /// <param name="sender">Not used.</param>
        /// <param name="e">Not used.</param>
        private void tsmShowErrorHelp_Click(object sender, EventArgs e)
        {
            // Returns without showing anything when the help services or the device are missing.
            if (this.HelpChmFiles == null || this.HelpProviderFactory == null || this.deviceLanrovel == null)
            {

                return;
            }

            // The device-wide provider is fetched first and used whenever no entry-specific help
            // applies.
            var globalHelpProvider = this.HelpProviderFactory.GetDeviceHelpProvider(deviceLanrovel);

            if (this.listView.SelectedIndices.Count > 0)
            {
                var index = Convert.ToInt32(this.listView.SelectedIndices[0]);
                var logbookEntry = (LogbookEntry)this.listView.Items[index].Tag;

                if (logbookEntry != null)
                {
                    // Passes the full ErrorCode, not the 26-bit value shown in the list. The field
                    // is set because HelpProviderFactory was read above.
                    var errorHelpProvider = this.helpProviderFactory.GetDeviceHelpProvider(this.deviceLanrovel, logbookEntry.ErrorCode);
                    this.HelpChmFiles.ShowHelp(errorHelpProvider);
                }
                else
                {
                    this.HelpChmFiles.ShowHelp(globalHelpProvider);
                }
            }
            else
            {
                this.HelpChmFiles.ShowHelp(globalHelpProvider);
            }
        }

        private void listView_SelectedIndexChanged(object sender, EventArgs e)
        {         
            if (this.listView.SelectedIndices.Count > 0)
            {
                var index = this.listView.SelectedIndices[0];
                this.actualEntry = (LogbookEntry)this.listView.Items[index].Tag;
                // While a time base is active, selecting another row makes it the new base. For
                // example, selecting an entry with PowerUpTime 7200 shows it as 0:00:00 and the
                // other rows relative to it.
                if (this.timeMode == TimeMode.RelativeToTimeBase && this.actualEntry != null)
                {
                    timeMode = TimeMode.RelativeToTimeBase;
                    timeBase = this.actualEntry.PowerUpTime;
                    this.UpdateControls();
                    this.RedrawListView();
                }
                // The help button is enabled only while the device is Online, and it is disabled
                // when the selection is empty.
                if (ConnectionManager.GetConnectionState(deviceLanrovel) == ConnectionState.Online)
                {
                    this.btnHelpErrorDetails.Enabled = true;
                }
            }
            else
            {
                actualEntry = null;
                this.btnHelpErrorDetails.Enabled = false;
            }
        }
        
        #region KeyEvents

        /// <summary>
        /// Handles key down events of the log book.
        /// </summary>
        /// <param name="sender">The event's sender.</param>
        /// <param name="e">Event arguments.</param>
        private void listView_KeyDown(object sender, KeyEventArgs e)
        {
        }

        #endregion

        private void deviceOperationButtonDeleteLogbook_Click(object sender, EventArgs e)
        {
            // Declared outside the try so that the catch can pass any write error it has already
            // received.
            object error = null;

            try
            {
                if (DialogResult.Yes == MessageBox.Show(LogbookStrings.AskDeleteLogbook, LogbookStrings.DeleteLogbook, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {
                    // The reader is stopped before the write and a new one is started afterwards,
                    // so the list is rebuilt from what the device holds after the write.
                    StopLogReader();

                    var parameter = ParameterManager.GetParameter(this.deviceLanrovel, new CodeId(2, 0));
                    // Writes the value 20u to the parameter with CodeId(2, 0).
                    var parameterValue = ParameterManager.CreateParameterValue(parameter, 20u, null);
                    error = ParameterManager.Write(parameterValue).Error;
                    // A write error is shown, but the filter, list and reader are reset either
                    // way.
                    if (error != null)
                    {

                        ErrorForm.Show(this, Strings.DeleteLogbookError, error);
                    }

                    this.InitializeFilter();
                    this.logbookEntries.Clear();
                    this.InitLogReader();
                    this.RedrawListView();
                }
            }
            catch
            {
                // Any exception above ends here, with the write error if one was already received,
                // or null.
                ErrorForm.Show(this, Strings.ErrorForOperation, error);
            }
        }

        private void LogbookControl_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Marks F1 help as handled and routes it to the same logic as the context menu item.
            hlpevent.Handled = true;
            this.tsmShowErrorHelp_Click(this, null);
        }

        private void btnHelpErrorDetails_Click(object sender, EventArgs e)
        {
            if (this.HelpChmFiles == null || this.HelpProviderFactory == null || this.deviceLanrovel == null)
            {
                return;
            }
            // Uses the entry stored by the selection handler instead of reading the list again.
            if (this.actualEntry != null)
            {
                var errorHelpProvider = this.helpProviderFactory.GetDeviceHelpProvider(this.deviceLanrovel, this.actualEntry.ErrorCode);
                this.HelpChmFiles.ShowHelp(errorHelpProvider);
            }
            else
            {
                var globalHelpProvider = this.HelpProviderFactory.GetDeviceHelpProvider(deviceLanrovel);
                this.HelpChmFiles.ShowHelp(globalHelpProvider);
            }
        }

        private void btnResetError_Click(object sender, EventArgs e)
        {
            var resetError = SystemManager.GetService<Lanrovel.Engineering.Device.Contracts.Services.IResetError>();
            // A false result shows the reset error message. Otherwise nothing is shown.
            if (!resetError.ResetError(this.deviceLanrovel, 0))
            {
                ErrorForm.Show(this, Strings.ResetError, Strings.ErrorOccursWhenResettingFaultAtTheDevice);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribes again on dispose. CleanUp on close may already have done so.
                this.UnsubscribeParameters();
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
