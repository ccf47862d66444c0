namespace Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.ViewModel
{
    using Contracts.Model;
    using Contracts.Services;
    using ConnectionManager.Contracts.Model;
    using ConnectionManager.Contracts.Services;
    using Infrastructure.ProgressNotification;
    using Microsoft.Practices.Unity;
    using Model.Device;
    using Parameter.Contracts.Model;
    using Parameter.Contracts.Services;
    using System;
    using System.Collections;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Data;
    using Lanrovel.Engineering.WpfInfrastructure;
    using ControllerPlatform.Gui.Wpf.View;
    using ControllerPlatform.Gui.Wpf.Properties;
    using Lanrovel.Engineering.Device.ControllerPlatform.Gui.Wpf.ViewModel.Filter;

    /// <summary>
    ///     ViewModel for the logbook.
    /// </summary>
    public class LogbookViewModel : BindableObject, IParameterSubscriber, ILogbookViewModel
    {
        private readonly ObservableCollection<IMergedLogbookItem> logbookItems = new ObservableCollection<IMergedLogbookItem>();

        private readonly IDevice device;

        private CancellationTokenSource cancellationTokenSource = null;

        private bool canUpdateEventColumnWidth = false;

        private string currentReadStatus;

        private string currentTime;

        private string currentTimeParameterName;

        private bool readingLogbook;

        private IList selectedItems = null;

        private bool supportsComponentInformation = false;

        private bool supportsTargetGroups = false;

        private string timeDifference;

        private int readProgress = 0;

        private ConnectionState connectionState;

        private bool isLogbookLoaded = false;
        private bool isActivated = false;
        private string lastUpdatedAt = "-";

        /// <summary>
        ///     Initializes a new instance of the <see cref="LogbookViewModel" /> class.
        /// </summary>
        /// <param name="device">Current device.</param>
        /// <param name="initialFilterSettings">Optional initial filter settings.</param>
        public LogbookViewModel(IDevice device, FilterSettings initialFilterSettings)
        {
            this.device = device;
            InitialSettings = initialFilterSettings;
            SystemManager.InjectServices(this);

            this.Items = CollectionViewSource.GetDefaultView(logbookItems);
            this.Items.SortDescriptions.Add(new SortDescription("EntryNumber", ListSortDirection.Descending));

            this.LogbookFilter = new LogbookFilter(this.Items.Refresh);
            this.LogbookCommands = new LogbookCommands(device, this);

            timeDifference = Resources.TimeDifferenceHint;
        }

        /// <summary>
        ///     Gets a value indicating whether the logbook contains any items.
        /// </summary>
        public bool LogbookHasItems => logbookItems != null && logbookItems.Count > 0;

        /// <summary>
        ///     Gets the device.
        /// </summary>
        public IDevice Device => device;

        /// <summary>
        ///     Gets or sets the error management service.
        /// </summary>
        /// <value>
        ///     An instance of the error management service.
        /// </value>
        [Dependency]
        public IErrorManagement ErrorManagement { get; set; }

        /// <summary>
        ///     Gets or sets the logbook resolver service.
        /// </summary>
        /// <value>
        ///     An instance of the logbook resolver service.
        /// </value>
        [Dependency]
        public ILogbookResolver LogbookResolver { get; set; }

        /// <summary>
        ///     Gets or sets the module information service.
        /// </summary>
        /// <value>
        ///     An instance of the module information service.
        /// </value>
        [Dependency]
        public IModuleHandler ModuleHandler { get; set; }

        /// <summary>
        ///     Gets or sets the connection manager service.
        /// </summary>
        /// <value>
        ///     An instance of the connection manager service.
        /// </value>
        [Dependency]
        public IConnectionManager ConnectionManager { get; set; }

        /// <summary>
        ///     Gets or sets the parameter manager service.
        /// </summary>
        /// <value>
        ///     An instance of the parameter manager service.
        /// </value>
        [Dependency]
        public IParameterManager ParameterManager { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether the event colulm width can be updated.
        /// </summary>
        public bool CanUpdateEventColumnWidth
        {
            get
            {
                return canUpdateEventColumnWidth;
            }
            set
            {
                canUpdateEventColumnWidth = value;
                OnPropertyChanged("CanUpdateEventColumnWidth");
            }
        }
        
        /// <summary>
        ///     Gets or sets the current read status.
        /// </summary>
        public string CurrentReadStatus
        {
            get
            {
                return currentReadStatus;
            }
            set
            {
                currentReadStatus = value;
                OnPropertyChanged("CurrentReadStatus");
            }
        }
        
        /// <summary>
        ///     Gets or sets the current device time.
        /// </summary>
        public string CurrentTime
        {
            get
            {
                return currentTime;
            }
            set
            {
                currentTime = value;
                OnPropertyChanged("CurrentTime");
            }
        }

        /// <summary>
        ///     Gets or sets the display name of the parameter describing the current time of device.
        /// </summary>
        public string CurrentTimeParameterName
        {
            get
            {
                return currentTimeParameterName;
            }

            set
            {
                currentTimeParameterName = value;
                OnPropertyChanged("CurrentTimeParameterName");
            }
        }

        /// <summary>
        ///     Gets the collection of logbook entries.
        /// </summary>
        public ICollectionView Items { get; }

        /// <summary>
        ///     Gets the commands.
        /// </summary>
        public LogbookCommands LogbookCommands
        {
            get;
        }

        /// <summary>
        ///     Gets the filter.
        /// </summary>
        public LogbookFilter LogbookFilter
        {
            get;
        }

        /// <summary>
        ///     Gets or sets the selected items.
        /// </summary>
        /// <value>
        ///     The selected items.
        /// </value>
        public IList SelectedItems
        {
            get
            {
                return selectedItems;
            }
            set
            {
                selectedItems = value;
                OnPropertyChanged("SelectedItems");
                // The commands depend on the selection, so their CanExecute state is re-evaluated
                // whenever the selection changes.
                LogbookCommands.RaiseCanExecuteCommands();
                CalculateTimeDifference();
            }
        }

        /// <summary>
        ///     Gets the component information supported.
        /// </summary>
        public bool SupportsComponentInformation
        {
            get
            {
                return supportsComponentInformation;
            }

            private set
            {
                supportsComponentInformation = value;
                OnPropertyChanged("SupportsComponentInformation");
            }
        }

        /// <summary>
        ///     Gets a value indicating whether target groups are supported.
        /// </summary>
        public bool SupportsTargetGroups
        {
            get
            {
                return supportsTargetGroups;
            }

            private set
            {
                supportsTargetGroups = value;
                OnPropertyChanged("SupportsTargetGroups");
            }
        }

        /// <summary>
        ///     Gets or sets the time difference.
        /// </summary>
        public string TimeDifference
        {
            get
            {
                return timeDifference;
            }

            set
            {
                timeDifference = value;
                OnPropertyChanged("TimeDifference");
            }
        }

        /// <summary>
        ///     Gets or sets the connection state.
        /// </summary>
        public ConnectionState ConnectionState
        {
            get
            {
                return connectionState;
            }
            set
            {
                connectionState = value;
                OnPropertyChanged("ConnectionState");
                LogbookCommands.RaiseCanExecuteCommands();
            }
        }

        /// <summary>
        ///     Gets or sets the logbook-updated timestamp.
        /// </summary>
        public string LastUpdatedAt
        {
            get
            {
                return lastUpdatedAt;
            }
            set
            {
                lastUpdatedAt = value;
                OnPropertyChanged("LastUpdatedAt");
            }
        }

        /// <summary>
        ///     Activates the view model.
        /// </summary>
        internal void Activate()
        {
            // Activation is idempotent, so the event handler is never subscribed twice.
            if (isActivated)
                return;

            ConnectionManager.ConnectionStateChanged += ConnectionManagerOnConnectionStateChanged;
            isActivated = true;

            InitializeCurrentTime();

            //Get current Connection State
            ConnectionState = ConnectionManager.GetConnectionState(device);

            //If logbook is not loaded and connection is open load current Logbook
            if (ConnectionState == ConnectionState.Connected && !isLogbookLoaded)
            {
                UpdateLogbook();
            }
        }

        /// <summary>
        /// Event handler if connection state changes.
        /// Update Connection State and load Logbook if needed.
        /// </summary>
        /// <param name="sender">Object which fired event.</param>
        /// <param name="e">Event arguments.</param>
        private void ConnectionManagerOnConnectionStateChanged(object sender, DeviceEventArgs e)
        {
            // The connection manager raises this event for every device, so events for other
            // devices are ignored.
            if (e.Device == device)
            {
                //Update current connection state
                ConnectionState = ConnectionManager.GetConnectionState(device);

                //If logbook is not loaded and connection is open load logbook
                if (ConnectionState == ConnectionState.Connected && !isLogbookLoaded)
                {
                    UpdateLogbook();
                }
            }
        }

        /// <summary>
        ///     Deactivates the view model.
        /// </summary>
        internal void Deactivate()
        {
            if (!isActivated)
                return;

            ConnectionManager.ConnectionStateChanged -= ConnectionManagerOnConnectionStateChanged;
            isActivated = false;

            // Deactivate also stops the device clock subscription; the next Activate subscribes
            // again in InitializeCurrentTime.
            ParameterManager.Unsubscribe(this);
        }

        /// <summary>
        ///     Gets or sets a value indicating whether the logbook is currently read from device.
        /// </summary>
        internal bool ReadingLogbook
        {
            get
            {
                return readingLogbook;
            }

            set
            {
                readingLogbook = value;
                LogbookCommands.RaiseCanExecuteCommands();
            }
        }

        /// <summary>
        ///     Clears the logbook items.
        /// </summary>
        internal void ClearLogbookItems()
        {
            logbookItems.Clear();
        }

        private void CalculateTimeDifference()
        {
            // Exactly two selected rows produce a difference; any other count, including zero,
            // restores the hint text. If either row is not a merged item with an Item, the
            // previous text stays.
            if (SelectedItems.Count == 2)
            {
                var itemOne = SelectedItems[0] as IMergedLogbookItem;
                var itemTwo = SelectedItems[1] as IMergedLogbookItem;

                if (itemOne?.Item != null && itemTwo?.Item != null)
                {
                    var date1 = itemOne.Item.EventTime;
                    var date2 = itemTwo.Item.EventTime;
                    // The device timestamp is split into whole seconds (high word) and nanoseconds
                    // (low word); for example, high 3 and low 500000000 give 3500000000 ns.
                    // Multiplying by a long literal keeps the product in 64 bits.
                    var time1Nano = itemOne.Item.TimeStampHighWord * 1000000000L + itemOne.Item.TimeStampLowWord;
                    var time2Nano = itemTwo.Item.TimeStampHighWord * 1000000000L + itemTwo.Item.TimeStampLowWord;

                    // The two entries are ordered by EventTime so that the TimeSpan below is never
                    // negative, whatever order the rows were selected in.
                    if (itemTwo.Item.EventTime < itemOne.Item.EventTime)
                    {
                        date2 = itemOne.Item.EventTime;
                        date1 = itemTwo.Item.EventTime;
                    }

                    // Calculate seconds (with remaining nanoseconds)
                    double seconds = Math.Abs(time2Nano - time1Nano) / 1000000000.0;
                    // Only the seconds part comes from the nanosecond timestamps, so it keeps
                    // sub-second precision; days, hours and minutes come from EventTime. For
                    // example, a 125.25 s gap shows 0:00:02:05.25.
                    seconds %= 60;

                    var difference = date2 - date1;
                    TimeDifference = string.Format(
                        CultureSettings.RegionalSettings,
                        "{0} {1}:{2:00}:{3:00}:{4:00.####################} d:h:m:s", 
                        Resources.TimeDifference, 
                        difference.Days, 
                        difference.Hours, 
                        difference.Minutes, 
                        seconds);
                }
            }
            else
            {
                TimeDifference = Resources.TimeDifferenceHint;
            }
        }

        private void InitializeCurrentTime()
        {
            var currentParameters = ParameterManager.GetSubscribedParameters(this);

            // A non-empty list of subscriptions means the clock parameter is already subscribed
            // from an earlier activation, so it is not added a second time.
            if (currentParameters != null && currentParameters.Any())
            {
                // Already subscribed
                return;
            }

            var parameter = ParameterManager.GetParameter(Device, new IndexId(0x245B, 0x02));
            if (parameter != null)
            {
                ParameterManager.Subscribe(this, parameter);

                CurrentTimeParameterName = parameter.DisplayName;
            }
        }

        /// <summary>
        ///     Updates the logbook.
        /// </summary>
        internal async void UpdateLogbook()
        {
            // This guard makes repeated calls harmless while a read is in progress or the device
            // is offline. It relies on ReadingLogbook being set before the first await.
            if (ReadingLogbook || ConnectionState != ConnectionState.Connected) // already updating or not connected to device
                return;

            Logbook logbook;
            try
            {
                ReadingLogbook = true;
                // The flag is cleared before reading so that a failed read leaves the logbook
                // marked as not loaded. A later Open connection event then retries the read.
                isLogbookLoaded = false;

                // First: load logbook
                logbook = await ReadLogbook();

                // Second: record ModuleInformation if applicable
                SupportsComponentInformation = ModuleHandler.IsModuleHandlerAvailable(device);
                ModuleInformation moduleInformation = null;
                if (SupportsComponentInformation)
                {
                    moduleInformation = await ReadModuleInformation();
                    // Component filters are registered only when the device reports a module
                    // handler, because they need the uploaded module information.
                    LogbookFilter.RegisterFilter(new ComponentFilter(this, moduleInformation));
                    LogbookFilter.RegisterFilter(new ComponentTypeFilter(this, ModuleHandler.ComponentTypes));
                }

                // Third: merge
                Merge(logbook, moduleInformation);

                isLogbookLoaded = true;
                // The timestamp shown is the last device clock text received through Notify, not
                // the PC time; it is "-" until the first notification arrives.
                LastUpdatedAt = CurrentTime;
            }
            catch (OperationCanceledException)
            {
                return;
            }
            catch (Exception ex)
            {
                CurrentReadStatus = ex.Message;
                return;
            }
            finally
            {
                // Resetting the flag in finally re-enables the commands even when a read throws.
                // A failed or cancelled read ends this method and leaves the logbook not loaded.
                ReadingLogbook = false;
            }

            // Fourth: filter the merged logbook items and refresh the view.
            
            LogbookFilter.RegisterFilter(new SeverityFilter(this));
            LogbookFilter.RegisterFilter(new LayerFilter(this, LogbookResolver));
            LogbookFilter.RegisterFilter(new TargetGroupFilter(this, ErrorManagement.GetTargetGroups(device)));
            Items.Filter = LogbookFilter.Filter;
            // Update rebuilds the dynamic filter values, such as the layers, from the raw logbook
            // rather than from the merged items.
            LogbookFilter.Update(device, logbook);
            Items.Refresh();

            CanUpdateEventColumnWidth = true;
        }

        private void Merge(Logbook logbook, ModuleInformation moduleInformation)
        {
            // The items are cleared first so that a null logbook, or one without items, leaves an
            // empty list rather than stale entries.
            logbookItems.Clear();

            if (logbook?.Items == null)
            {
                return;
            }

            var mergedLogbook = LogbookResolver.ResolveLogbook(device, logbook, moduleInformation);
            foreach (var item in mergedLogbook.Items)
            {
                logbookItems.Add(item);
            }
        }


        private void LogbookLoaderStateChanged(object sender, LoadLogbookStateChangedEventArgs e)
        {
            CurrentReadStatus = e.Message;
        }

        /// <summary>
        ///     Gets or sets the read progress.
        /// </summary>
        public int ReadProgress
        {
            get
            {
                return readProgress;
            }
            set
            {
                readProgress = value;
                OnPropertyChanged("ReadProgress");
            }
        }

        /// <summary>
        ///     Closes the logbook.
        /// </summary>
        internal void Close()
        {
            Deactivate();
            // Cancel reaches only the read that is currently running; between reads the field is
            // null and nothing is cancelled.
            cancellationTokenSource?.Cancel();
        }

        private async Task<Logbook> ReadLogbook()
        {
            // The handler is attached only for the duration of this upload so that status messages
            // from other uploads do not reach this view. It is detached in finally.
            ErrorManagement.LoadLogbookStateChanged += LogbookLoaderStateChanged;
            try
            {
                logbookItems.Clear();

                cancellationTokenSource = new CancellationTokenSource();
                
                var progress = new Progress<Percentage>();
                progress.ProgressChanged += (sender, percentage) => { ReadProgress = percentage.Value; };
                var logbook = await ErrorManagement.UploadLogbook(device, cancellationTokenSource.Token, progress);
                // Progress is set back to 0 after the upload finishes. Reports queued through
                // Progress<T> can still arrive after this line and overwrite it.
                ReadProgress = 0;

                // SupportsTargetGroups is only ever set to true here and is never reset by a later
                // read of an older file version.
                if (logbook != null && logbook.LogbookFileVersion >= 4098)
                {
                    SupportsTargetGroups = true;
                }

                return logbook;
            }
            finally
            {
                ErrorManagement.LoadLogbookStateChanged -= LogbookLoaderStateChanged;
                // The source is disposed and nulled so that Close never cancels a source that has
                // already been disposed.
                cancellationTokenSource.Dispose();
                cancellationTokenSource = null;
            }
        }

        private async Task<ModuleInformation> ReadModuleInformation()
        {
            cancellationTokenSource = new CancellationTokenSource();
            try
            {
                return await ModuleHandler.UploadModuleInformation(device, cancellationTokenSource.Token);
            }
            finally
            {
                cancellationTokenSource.Dispose();
                cancellationTokenSource = null;
            }
        }

        /// <summary>
        ///     Notifies if a parameter value has changed.
        /// </summary>
        /// <param name="parameterResult">The parameter result.</param>
        public void Notify(IParameterResult parameterResult)
        {
            if (parameterResult == null)
            {
                return;
            }

            if (!parameterResult.HasError)
            {
                // Results with errors are ignored, so the last good clock value stays displayed.
                CurrentTime = parameterResult.ParameterValue?.ValueText ?? string.Empty;
            }
        }

        /// <summary>
        ///     Gets the initial filter settings.
        /// </summary>
        /// <remarks>
        ///     This is an optional feature. FilterSettings may not have been passed to the constructor, in which case this 
        ///     property is always null.
        /// </remarks>
        public FilterSettings InitialSettings { get; private set; }

        /// <summary>
        ///     Refresh all log book displays
        /// </summary>
        public void RefreshItems()
        {
            Items.Refresh();
        }

        /// <summary>
        ///     Resets the initial settings to null so that we won't go through initialization next time
        /// </summary>
        /// <remarks>
        ///     Call after the first time a filter has been changed, to avoid a deadlock situation where the filter's selected
        ///     value can't be changed.
        /// </remarks>
        public void ResetInitialSettings()
        {
            InitialSettings = null;
        }
    }
}
