/*
 * Reads a device logbook through the error-management service, blocking until the upload finishes,
 * and wraps each resolved entry in a StrategyLogbookItem inside a new StrategyLogbook. While Read
 * runs, the service's LoadLogbookStateChanged event is routed to LogbookLoadStateChanged, which
 * forwards translated states to the subscriber stored in a field; the handler is detached again in
 * finally. Abort cancels whichever upload is currently running through the shared
 * cancellationTokenSource. DeleteLogbook clears the logbook by writing a device parameter twice.
 */
using System;
using Lanrovel.Engineering.DeviceStrategies.Strategies.Logbook.Controller;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Strategies;
using System.Threading;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using System.Collections.ObjectModel;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model;
using Lanrovel.Engineering.DeviceStrategies.Strategies.Properties;

namespace Lanrovel.Engineering.DeviceStrategies.Strategies.Logbook.Controller
{
    public class LogbookStrategyControllerPlatform : ILogbookStrategy, IDeviceStrategy
    {
        private readonly ITracing tracing;
        /// <summary>
        /// Set at the start of each Read and used by the event handler, so states go to the
        /// subscriber of the most recent Read.
        /// </summary>
        private ILogbookReaderObserver logbookStrategySubscriber;
        /// <summary>
        /// Holds the source of the upload currently in progress; Read replaces it for each upload
        /// and clears it in finally, so it is null whenever no Read is running.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;

        public LogbookStrategyControllerPlatform()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Gets the logbook.
        /// </summary>
        public StrategyLogbook Logbook   { get; private set; }

        /// <summary>
        /// Gets or sets the device.
        /// </summary>
        public IDevice Device { get; set; }


        /// <summary>
        /// Reads the logbook.
        /// </summary>
        public ILogbook Read(ILogbookReaderObserver subscriber)
        {
            var loadLogbook = SystemManager.GetService<IErrorManagement>();

            try
            {
                this.logbookStrategySubscriber = subscriber;
                // Subscribing before the upload starts lets the handler receive the load states
                // raised during it; the unsubscribe in finally runs on every exit path, including
                // the early null return.
                loadLogbook.LoadLogbookStateChanged += this.LogbookLoadStateChanged;

                this.cancellationTokenSource = new CancellationTokenSource();
                var logBookTask = loadLogbook.UploadLogbook(this.Device, cancellationTokenSource.Token, null);
                // Wait blocks the caller until the upload completes; a failed or cancelled task
                // throws here, wrapped in an AggregateException, and lands in the catch block.
                logBookTask.Wait();

                var logbookData = logBookTask.Result;

                // A null result means nothing was uploaded: progress is still completed, but no
                // Success state is sent and null is returned, leaving the Logbook property as an
                // earlier Read left it.
                if (logbookData == null)
                {
                    this.logbookStrategySubscriber.OnProgressChanged(100, 100);
                    return null;
                }

                var moduleHandler = SystemManager.GetService<IModuleHandler>();
                bool hasModuleInformation = moduleHandler.IsModuleHandlerAvailable(this.Device);

                // File versions of 1002 or higher enable the TargetGroup column, so version 1001
                // yields a logbook without it; module information adds the two component columns.
                this.Logbook = new StrategyLogbook(logbookData.LogbookFileVersion >= 1002u, hasModuleInformation)
                {
                    Checksum = logbookData.Checksum
                };

                // Stays null when the device has no module handler, and is passed to the resolver
                // as is.
                ModuleInformation moduleInformation = null;

                if (hasModuleInformation)
                {
                    // A fresh source is created for the module upload, so an Abort from here on
                    // cancels this second upload rather than the finished logbook upload.
                    this.cancellationTokenSource = new CancellationTokenSource();
                    var moduleTask = moduleHandler.UploadModuleInformation(this.Device, cancellationTokenSource.Token);
                    moduleTask.Wait();
                    moduleInformation = moduleTask.Result;
                }

                //Resolve Logbook
                var logbookResolver = SystemManager.GetService<ILogbookResolver>();
                // The resolver combines the raw logbook data with the module information into
                // merged items that each StrategyLogbookItem later formats on demand.
                var logbookController = logbookResolver.ResolveLogbook(this.Device, logbookData, moduleInformation);

                foreach (IMergedLogbookItem logbookItem in logbookController.Items)
                {
                    // Each item keeps the resolver and device so its column values are resolved
                    // every time they are read.
                    this.Logbook.AddItem(new StrategyLogbookItem(this.Logbook, logbookItem, this.Device, logbookResolver));
                }

                // Progress is reported once, as 100 of 100, after all items are added.
                this.logbookStrategySubscriber.OnProgressChanged(100, 100);
                this.logbookStrategySubscriber.OnStateChanged(LogbookReaderState.Success, string.Empty, null);
            }
            catch (Exception exception)
            {
                // Any failure, including a cancelled upload, is reported as Error with a localized
                // message; the method then falls through and returns whatever Logbook holds, which
                // may be null or the result of an earlier Read.
                subscriber.OnStateChanged(LogbookReaderState.Error, Resources.ReadLogBookFailed, null);
                this.tracing.Exception(exception);
            }
            finally
            {
                loadLogbook.LoadLogbookStateChanged -= this.LogbookLoadStateChanged;
                // Clearing the source makes an Abort after Read has returned do nothing.
                cancellationTokenSource = null;
            }
            return this.Logbook;
        }

        /// <summary>
        /// Translates the service's load states into reader states for the subscriber, passing the
        /// event's message through unchanged.
        /// </summary>
        private void LogbookLoadStateChanged(object sender, LoadLogbookStateChangedEventArgs e)
        {
            // Checksum changes are dropped before the switch, so the subscriber receives no state
            // for them.
            if (e.State == LoadState.ChecksumChanged)
            {
                return;
            }

            LogbookReaderState state;
            switch (e.State)
            {
                case LoadState.Init:
                    state = LogbookReaderState.Calculating;
                    break;

                case LoadState.Load:
                    state = LogbookReaderState.Reading;
                    break;

                case LoadState.ChecksumChanged:
                    state = LogbookReaderState.Success;
                    break;

                case LoadState.Abort:
                    state = LogbookReaderState.Error;
                    break;

                case LoadState.Reload:
                    state = LogbookReaderState.Reloading;
                    break;

                // Load states with no explicit mapping are reported as Idle.
                default:
                    state = LogbookReaderState.Idle;
                    break;
            }

            this.logbookStrategySubscriber.OnStateChanged(state, e.Message, null);
        }

        /// <summary>
        /// Gets the logbook columns.
        /// </summary>
        public ReadOnlyCollection<LogbookColumn> LogbookColumns
        {
            // Wraps the static column list, so it reflects the columns of the most recently
            // constructed StrategyLogbook, which need not be this instance's Logbook.
            get { return new ReadOnlyCollection<LogbookColumn>(StrategyLogbook.ColumnList); }
        }

        /// <summary>
        /// Aborts this instance.
        /// </summary>
        public void Abort()
        { 
            // Has an effect only while Read is running an upload; otherwise the source is null and
            // nothing happens.
            this.cancellationTokenSource?.Cancel();
        }

        /// <summary>
        /// Converts to logbook item.
        /// </summary>
        /// <param name="data">The data.</param>
        public ILogbookItem ConvertToLogbookItem(object data)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets a value indicating whether this instance can delete logbook.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can delete logbook; otherwise, <c>false</c>.
        /// </value>
        public bool CanDeleteLogbook
        {
            get { return true; }
        }

        /// <summary>
        /// Deletes the logbook.
        /// </summary>
        public IResult<bool> DeleteLogbook()
        {
            IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();

            try
            {
                // If the device has no such parameter, nothing is written and the method still
                // reports success.
                IParameter logBookResetName = parameterManager.GetParameter(this.Device, new IndexId(10305, 0));
                if (logBookResetName != null)
                {
                    // The parameter is written with 0 first and then with 1; if the first write
                    // fails, the second is not attempted and that error is returned.
                    IParameterValue logBookResetValue = parameterManager.CreateParameterValue(logBookResetName, (byte)0, null);
                    IParameterResult result = parameterManager.Write(logBookResetValue);
                    if (result.HasError)
                    {
                        this.tracing.Error(result.Error.ToString());
                        return new Result<bool>(false, result.Error);
                    }

                    logBookResetValue = parameterManager.CreateParameterValue(logBookResetName, (byte)1, null);
                    result = parameterManager.Write(logBookResetValue);

                    if (result.HasError)
                    {
                        this.tracing.Error(result.Error.ToString());
                        return new Result<bool>(false, result.Error);
                    }
                }
            }
            catch (Exception exception)
            {
                // Exceptions from the parameter manager become a failed result carrying the
                // exception message instead of propagating.
                this.tracing.Exception("Reset error failed", exception);
                return new Result<bool>(false, exception.Message);
            }

            return new Result<bool>(true);
        }
    }
}
