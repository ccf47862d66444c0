/*
 * Reads a device's service data in two phases and exposes the results as read-only collections.
 * Execute first reads identification parameters in one batch, then reads the logbook. The logbook
 * comes either through a logbook reader that reports back as an observer, or through a function
 * extension whose events release a wait handle. Progress from both phases goes through
 * NotifyProgress: the first phase fills the first half of the reported range and the second phase
 * fills the second half. Abort, the observer callbacks and a device disconnect can change State
 * from other threads, and Execute checks State before it reports success.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Threading;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterMenu.Contracts.Model;
using Lanrovel.Engineering.ParameterMenu.Contracts.Services;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.FunctionExtensions;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using Unity;

#endregion

namespace Lanrovel.Implementations.ServiceDataUpload {
    ///<summary>
    /// Represents the service data upload transfer.
    ///</summary>
    public class ServiceDataUploadTransfer : IServiceDataUploadTransfer, ITransfer, ILogbookReaderObserver, IDisposable {
        #region Private Fields

        /// <summary>
        /// Filled by the logbook reader's Read; when it is not null, LogbookItems is built from it
        /// instead of from LogbookEntries.
        /// </summary>
        private ILogbook logbook;

        /// <summary>
        /// Not null only while a reader-based logbook read runs, so Abort and
        /// OnConnectionStateChanged can reach it; it is assigned and cleared under logbookReadLock.
        /// </summary>
        private ILogbookReader logbookReader;

        /// <summary>
        /// Set only for the extension-based logbook path and cleared when GetLogbookEntries
        /// returns, so Abort can stop a pending extension read.
        /// </summary>
        private ILogbookFunctionExtension extension;

        /// <summary>
        /// Guards logbookReader between the Execute thread and Abort, so Abort never calls a reader
        /// that is being swapped out.
        /// </summary>
        private readonly object logbookReadLock = new object();

        /// <summary>
        /// An auto-reset handle: one Set releases exactly one WaitOne and then
        /// resets. Because it is unnamed, each instance has its own event.
        /// </summary>
        private readonly EventWaitHandle eventWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceDataUploadTransfer" /> class.
        /// </summary>
        /// <param name="device">The device.</param>
        public ServiceDataUploadTransfer(IDevice device) {
            // Device must be set before InjectServices and IsSequentialDevice run.
            Device = device;
            SystemManager.InjectServices(this);
            // Decided once, from the connection the device has when the object is created.
            IsSequential = IsSequentialDevice(device);
        }

        /// <summary>
        /// True only when a connection manager exists, the device has a connection, and that
        /// connection's channel has exactly the name compared below; any missing piece gives false.
        /// </summary>
        internal static Boolean IsSequentialDevice(IDevice device) {
            var connectionManager = SystemManager.GetService<IConnectionManager>();
            if (connectionManager == null) {
                return false;
            }

            var connection = connectionManager.GetConnection(device as IConnectableElement);
            if (connection == null) {
                return false;
            }

            if (connection.Channel.Name == "Lanrovel Digitec OPC Tunnel") {
                return true;
            }

            return false;
        }

        private ITransferMessageHandler TransferMessageHandler { get; set; }
        /// <summary>
        /// 0 while parameters are read and 1 while the logbook is read; NotifyProgress uses it to
        /// choose the half of the progress range.
        /// </summary>
        private int Step { get; set; }

        [Dependency] public IParameterMenu ParameterMenu { get; set; }
        [Dependency] public IParameterManager ParameterManager { get; set; }
        [Dependency] public IConnectionManager ConnectionManager { get; set; }

        #endregion

        #region Methods
        /// <summary>
        /// Maps both phases onto one range twice the phase maximum. With max 400, step 0 reports
        /// current 100 as 100 of 800, and step 1 reports it as 500 of 800.
        /// </summary>
        private void NotifyProgress(int current, int max, String message) {
            if (TransferMessageHandler == null) {
                return;
            }

            if (Step == 0) {
                TransferMessageHandler.NotifyProgress(this, current, max * 2, message);
            }
            else {
                TransferMessageHandler.NotifyProgress(this, current + max, max * 2, message);
            }
        }
        #endregion

        #region IServiceDataTransferManager Members

        /// <summary>
        /// Gets the state.
        /// </summary>
        /// <value>The state.</value>
        public TransferState State { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is sequential.
        /// </summary>
        /// <value><c>true</c> if this instance is sequential; otherwise, <c>false</c>.</value>
        public Boolean IsSequential { get; private set; }

        ///<summary>
        /// Executes the specified message handler.
        ///</summary>
        ///<param name="messageHandler">The message handler.</param>
        public void Execute(ITransferMessageHandler messageHandler) {
            // Every run starts from a clean state, so the same instance can run Execute again.
            TransferMessageHandler = messageHandler;
            Step = 0;
            State = TransferState.Running;
            Error = null;
            logbook = null;
            // Clears a signal that an earlier Abort may have left, so the logbook wait cannot
            // return early.
            eventWaitHandle.Reset();
            try {
                // Subscribed for the whole run and removed in finally, so a disconnect during
                // either phase marks the transfer as failed.
                ConnectionManager.ConnectionStateChanged += OnConnectionStateChanged;
                var parameterValues = new List<IParameterValue>();
                var parameterErrors = new List<IParameterResult>();
                IList<IParameter> parameters = GetParametersToRead();
                // Runs while Step is 0, so its progress fills the first half of the range.
                ReadParameters(parameters, parameterValues, parameterErrors);
                ParameterValues = new ReadOnlyCollection<IParameterValue>(parameterValues);
                ParameterErrors = new ReadOnlyCollection<IParameterResult>(parameterErrors);
                Step = 1;
                lock (logbookReadLock) {
                    logbookReader = new LogbookReader(Device);
                }

                // A reader with a strategy reports through this object's observer methods;
                // otherwise the device's logbook function extension is asked instead.
                if (logbookReader.HasStrategy) {
                    logbookReader.Subscribe(this);
                    try {
                        logbook = logbookReader.Read();
                    }
                    finally {
                        // Unsubscribing and clearing the reader in finally means a throwing Read
                        // cannot leave a stale reader for Abort to reach.
                        logbookReader.Unsubscribe(this);
                        lock (logbookReadLock) {
                            logbookReader = null;
                        }
                    }
                }
                else {
                    extension =
                        SystemManager.FunctionStrategyManager.GetFunctionStrategy<ILogbookFunctionExtension>(Device);
                    if (extension == null) {
                        // A device with neither a reader strategy nor an extension has no logbook,
                        // and progress is completed at once.
                        LogbookEntries = null;
                        NotifyProgress(1, 1, String.Empty);
                    }
                    else {
                        GetLogbookEntries();
                    }
                }

                // Other threads may have set Error or Aborted during the run; in that case it
                // returns without reporting Ok, and finally still unsubscribes.
                if (State == TransferState.Error || State == TransferState.Aborted) {
                    return;
                }
                State = TransferState.Ok;
            }
            catch (Exception e) {
                // Any exception ends the run as Error, and its message is passed to the handler.
                Error = e;
                State = TransferState.Error;
                messageHandler.NotifyError(this, e.Message);
            }
            finally {
                ConnectionManager.ConnectionStateChanged -= OnConnectionStateChanged;
            }
        }
        private void OnConnectionStateChanged(object sender, DeviceEventArgs deviceEventArgs) {
            // The event fires for every device, so other devices are ignored.
            if (deviceEventArgs.Device != Device) {
                return;
            }

            if (ConnectionManager.GetConnectionState(Device) == ConnectionState.Disconnected) {
                if (logbookReader != null) {
                    // Stops a reader-based read in progress; the extension path is not aborted
                    // here.
                    logbookReader.Abort();
                }
                State = TransferState.Error;
            }
        }

        ///<summary>
        /// Aborts the transfer.
        ///</summary>
        public void Abort() {
            // The lock keeps this from racing with Execute, which creates and clears the reader.
            lock (logbookReadLock) {
                if (logbookReader != null) {
                    logbookReader.Abort();
                }
            }

            if (extension != null) {
                extension.Abort();
            }
            // Releases a GetLogbookEntries wait that may be blocked. If nothing is waiting, the
            // auto-reset handle stays signalled until the next Execute resets it.
            eventWaitHandle.Set();
            // Execute sees Aborted after its read ends and skips setting Ok.
            State = TransferState.Aborted;
        }

        /// <summary>
        /// Gets the device.
        /// </summary>
        /// <value>The device.</value>
        public IDevice Device { get; private set; }

        /// <summary>
        /// Gets the parameter values.
        /// </summary>
        /// <value>The parameter values.</value>
        public ReadOnlyCollection< IParameterValue> ParameterValues { get; private set; }

        /// <summary>
        /// Gets the parameter errors.
        /// </summary>
        /// <value>The parameter errors.</value>
        public ReadOnlyCollection<IParameterResult> ParameterErrors { get; private set; }

        /// <summary>
        /// Gets the error.
        /// </summary>
        /// <value>The error.</value>
        public object Error { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance has error.
        /// </summary>
        /// <value><c>true</c> if this instance has error; otherwise, <c>false</c>.</value>
        public Boolean HasError {
            get { return Error != null; }
        }

        /// <summary>
        /// Gets the logbook items.
        /// </summary>
        /// <value>The logbook items.</value>
        public ReadOnlyCollection<String> LogbookItems {
            get {
                // Rows are joined with semicolons, with the column display names as the first row.
                // Columns Time and Event with one item holding 10:00 and Start give "Time;Event"
                // and "10:00;Start".
                if (logbook != null) {
                    var writer = new List<String>();
                    var sb = new StringBuilder();
                    foreach (LogbookColumn c in logbook.Columns) {
                        if (sb.Length > 0) {
                            sb.Append(";");
                        }
                        sb.Append(c.DisplayName);
                    }
                    writer.Add(sb.ToString());

                    foreach (ILogbookItem item in logbook.Items) {
                        var line = string.Join(";", item.Values.ToArray());
                        writer.Add(line);
                    }

                    return new ReadOnlyCollection<String>(writer);
                }
                
                // Extension entries are used otherwise, and an empty collection stands in for
                // null, so callers never receive null.
                return LogbookEntries ?? new ReadOnlyCollection<String>(new String[] {});
            }
        }
        #endregion

        #region helpers

        internal IList<IParameter> GetParametersToRead() {
            var strategy =
                SystemManager.FunctionStrategyManager.
                    GetFunctionStrategy<IServiceDataFunctionExtension>(Device);
            // A service data extension on the device decides the parameter list; the menu search
            // is used only without one.
            if (strategy != null) {
                return strategy.IdentificationParameters;
            }

            var parameters = new List<IParameter>();
            //get the full device menu
            IMenuDescription deviceMenu = ParameterMenu.GetParameterMenu(Device);
            if (deviceMenu == null) {
                return parameters;
            }

            //for every menu, go through the submenus and find the identification sub menu
            foreach (IMenuDescription menu in deviceMenu.SubMenus) {
                if (IsIdentificationMenu(menu)) {
                    parameters.AddRange(GetIdentificationParameters(menu));
                }
                foreach (IMenuDescription subMenu in menu.SubMenus) {
                    if (IsIdentificationMenu(subMenu)) {
                        parameters.AddRange(GetIdentificationParameters(subMenu));
                    }
                }
            }
            return parameters;
        }

        private Boolean IsIdentificationMenu(IMenuDescription menu) {
            // Matches text starting with Identi in any case, for example Identification; null
            // menus and empty text never match.
            return menu != null && !String.IsNullOrEmpty(menu.Text) &&
                   menu.Text.StartsWith("Identi", StringComparison.OrdinalIgnoreCase);
        }

        private IEnumerable<IParameter> GetIdentificationParameters(IMenuDescription menu) {
            var result = new List<IParameter>();
            //if it has a submenu, we don't want to include the "All parameters" menu item, as this includes stuff deep in the tree
            if (menu.SubMenus.Count > 0) {
                foreach (IMenuDescription subMenu in menu.SubMenus) {
                    if (!subMenu.Text.StartsWith("All", StringComparison.OrdinalIgnoreCase)) {
                        result.AddRange(ParameterMenu.GetParameters(Device, subMenu));
                    }
                }
            }
            else {
                result.AddRange(ParameterMenu.GetParameters(Device, menu));
            }
            return result;
        }

        private void ReadParameters(IList<IParameter> parameters, List<IParameterValue> parameterValues,
                                    List<IParameterResult> parameterErrors) {
            var p = new List<IParameter>(parameters.Count);
            for (var i = 0; i < parameters.Count; i++) {
                // An abort or a null entry returns before anything is read, leaving both output
                // lists empty.
                if (State == TransferState.Aborted || parameters[i] == null) {
                    return;
                }
                p.Add(parameters[i]);
                // This progress is reported while the batch is being built, before the device is
                // read.
                NotifyProgress(i, parameters.Count, String.Empty);
            }

            // All parameters are read in one call over the connection, not one at a time.
            ReadOnlyCollection<IParameterResult> results = ParameterManager.Read(p, ParameterValueDataSource.Connection);
            p.Clear();
            foreach (IParameterResult result in results) {
                if (result.HasError) {
                    parameterErrors.Add(result);
                }
                else {
                    // Results without an error are kept only if they carry a value.
                    if (result.ParameterValue != null) {
                        parameterValues.Add(result.ParameterValue);
                    }
                }
            }
            // Completes the first half, so Step 1 then continues from the midpoint.
            NotifyProgress(parameters.Count, parameters.Count, string.Empty);
        }

        #endregion

        #region logbook

        /// <summary>
        /// Set only by the extension's ready event; stays null if the extension path is not used or
        /// the read was aborted.
        /// </summary>
        private ReadOnlyCollection<String> LogbookEntries { get; set; }

        private void GetLogbookEntries() {
            if (extension != null) {
                // Handlers are attached before the read starts, so an early ready event is not
                // missed.
                extension.LogbookEntriesReady += extension_LogbookEntriesReady;
                extension.LogbookEntriesAdded += extension_LogbookEntriesAdded;
                extension.LogbookAborted += extension_LogbookAborted;

                extension.ReadLogbookEntries();
                // Blocks the Execute thread until entries are ready, the extension reports an
                // abort, or Abort sets the handle.
                eventWaitHandle.WaitOne();

                extension.LogbookEntriesReady -= extension_LogbookEntriesReady;
                extension.LogbookEntriesAdded -= extension_LogbookEntriesAdded;
                extension.LogbookAborted -= extension_LogbookAborted;
                // Clearing the extension stops a later Abort from calling an extension whose read
                // has finished.
                extension = null;
            }
        }

        void extension_LogbookAborted(object sender, EventArgs e) {
            eventWaitHandle.Set();
        }

        private void extension_LogbookEntriesAdded(object sender, LogbookDataEventArgs e) {
            // Progress is measured against a fixed maximum of 400 entries. In step 1, a count of
            // 100 is reported as 500 of 800.
            NotifyProgress(e.Count, 400, "");
        }

        private void extension_LogbookEntriesReady(object sender, LogbookDataEventArgs e) {
            // The entries are stored before the handle is set, so Execute reads them only after
            // they are assigned.
            LogbookEntries = e.LogbookEntries;
            NotifyProgress(400, 400, "");
            eventWaitHandle.Set();
        }
        
        #endregion

        #region Disposable

        protected virtual void Dispose(Boolean disposing) {
            // Only the wait handle is released, and only on explicit disposal.
            if (disposing && eventWaitHandle != null) {
                eventWaitHandle.Close();
            }
        }

        /// <summary>Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.</summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region ILogbookReaderObserver Members

        public void OnStateChanged(LogbookReaderState state, string text, Image stateImage) {
            if (state == LogbookReaderState.Failed) {
                // A failure fills the rest of the progress bar with the failure message, and State
                // is set to Error.
                NotifyProgress(1, 1, Resources.LogbookReadFailed);
                State = TransferState.Error;
            }
            else if (state == LogbookReaderState.Aborted) {
                // Execute sees this state after Read returns and does not report Ok.
                State = TransferState.Aborted;
            }
        }

        public void OnProgressChanged(int maximum, int progressValue) {
            // Called during Step 1, so reader progress goes into the second half of the range.
            NotifyProgress(progressValue, maximum, String.Empty);
        }

        /// <summary>
        /// Items are not handled one by one here; the whole logbook is taken from Read's return
        /// value.
        /// </summary>
        public void OnItemRead(ILogbookItem logbookItem) {}

        #endregion

    }
}
