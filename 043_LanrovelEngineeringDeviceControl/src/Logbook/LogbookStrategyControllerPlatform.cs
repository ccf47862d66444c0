/*
 * Reads a device's logbook through the error management service, wraps the resolved entries for
 * display, and deletes the logbook by writing a parameter. Read subscribes to the service's
 * load-state events and blocks on the upload. If the device has a module handler it also uploads
 * module information, then passes the raw result to the logbook resolver and wraps each resolved
 * item. The subscriber and the cancellation source are instance state shared by Read, the event
 * handler and Abort.
 */
using System;
using System.Linq;
using System.Threading;
using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model;
using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Services;
using Lanrovel.Engineering.Device.ControllerPlatform.StrategyLibrary.Properties;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Strategies;
using Lanrovel.Model.Device;
using LogbookColumn = Lanrovel.Engineering.ServiceDataUpload.Contracts.Model.LogbookColumn;
using LoadState = Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Services.LoadState;
using LogbookReaderState = Lanrovel.Engineering.ServiceDataUpload.Contracts.Model.LogbookReaderState;

namespace Lanrovel.Engineering.Device.ControllerPlatform.StrategyLibrary.Logbook
{
    /// <summary>
    /// Strategy to read the logbook from ControllerPlatform devices.
    /// </summary>
    [StrategyComponent]
    internal class LogbookStrategyControllerPlatform : ILogbookStrategy
    {
        private readonly ITracing tracing;

        /// <summary>
        /// Set at the start of Read so that LogbookLoadStateChanged, which only receives the event
        /// arguments, can forward states to the caller's observer.
        /// </summary>
        private ILogbookReaderObserver logbookStrategySubscriber;

        /// <summary>
        /// Source of the upload in progress. Read replaces it before the module information upload
        /// and sets it to null when done, so Abort cancels only the current step.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;

        /// <summary>
        /// Initializes a new instance of the <see cref="LogbookStrategyControllerPlatform"/> class.
        /// </summary>
        public LogbookStrategyControllerPlatform()
        {
            this.tracing = SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Gets the logbook.
        /// </summary>
        public StrategyLogbook Logbook { get; private set; }

        /// <summary>
        /// Gets or sets the device
        /// </summary>
        public IDevice Device { get; set; }

        /// <summary>
        /// Reads the logbook.
        /// </summary>
        /// <param name="subscriber">An observer that contains events that are triggered while reading the logbook.</param>
        /// <returns>
        /// The read logbook.
        /// </returns>
        public ILogbook Read(ILogbookReaderObserver subscriber)
        {
            var logbookService = SystemManager.GetService<IErrorManagement>();

            try
            {
                //// Forward errors to subscriber
                this.logbookStrategySubscriber = subscriber;
                // Detached again in the finally block on every exit, including the early null
                // return and exceptions, so later loads do not reach this observer.
                logbookService.LoadLogbookStateChanged += this.LogbookLoadStateChanged;
                this.cancellationTokenSource = new CancellationTokenSource();

                //// Upload and resolve logbook
                var logbookResult = logbookService.UploadLogbook(this.Device, this.cancellationTokenSource.Token, null).Result;

                // Blocking on Result waits for the whole upload. A null result ends the read with
                // full progress but without a Finished state, and Read returns null.
                if (logbookResult == null)
                {
                    this.logbookStrategySubscriber.OnProgressChanged(100, 100);
                    return null;
                }

                // Whether the device has a module handler decides both the extra upload below and
                // which values each item shows.
                var moduleHandler = SystemManager.GetService<IModuleHandler>();
                var hasModuleInformation = moduleHandler.IsModuleHandlerAvailable(this.Device);
                // Logbook file versions from 0x1002 on carry a target group, which adds the
                // TargetGroup column; module information adds the two component columns.
                this.Logbook = new StrategyLogbook(logbookResult.LogbookFileVersion >= 0x1002, hasModuleInformation)
                {
                    Checksum = logbookResult.Checksum
                };

                ModuleInformation moduleInformation = null;
                if (hasModuleInformation)
                {
                    // A fresh source lets Abort cancel this second upload; the first one has
                    // already completed.
                    this.cancellationTokenSource = new CancellationTokenSource();
                    moduleInformation = moduleHandler.UploadModuleInformation(this.Device, this.cancellationTokenSource.Token).Result;
                }

                var resolver = SystemManager.GetService<ILogbookResolver>();
                // Each resolved item is wrapped with the same logbook, device and resolver, so its
                // texts are computed when read rather than here.
                foreach (var item in resolver.ResolveLogbook(this.Device, logbookResult, moduleInformation).Items)
                {
                    this.Logbook.AddItem(new StrategyLogbookItem(this.Logbook, item, this.Device, resolver));
                }

                //// Inform success
                this.logbookStrategySubscriber.OnProgressChanged(100, 100);
                // The service's own Finished is dropped by LogbookLoadStateChanged, so the
                // observer sees Finished once, after progress reaches 100.
                this.logbookStrategySubscriber.OnStateChanged(LogbookReaderState.Finished, string.Empty, null);
            }
            catch (Exception e)
            {
                // Failures from either blocking upload or the resolver are reported as Error with
                // a localized text and traced. Read still returns this.Logbook, which may be
                // partly filled or left from an earlier call.
                subscriber.OnStateChanged(LogbookReaderState.Error, Resources.ReadLogBookFailed, null);
                this.tracing.Exception(e);
            }
            finally
            {
                logbookService.LoadLogbookStateChanged -= this.LogbookLoadStateChanged;
                // Clearing the source makes a later Abort do nothing.
                this.cancellationTokenSource = null;                
            }

            return this.Logbook;
        }

        private void LogbookLoadStateChanged(object sender, LoadLogbookStateChangedEventArgs e)
        {
            // Finished is not forwarded because Read sends it itself after all items are added.
            if (e.State == LoadState.Finished)
            {
                return;
            }

            LogbookReaderState state;
            switch (e.State)
            {
                case LoadState.Initializing:
                    state = LogbookReaderState.Initializing;
                    break;
                case LoadState.Reading:
                    state = LogbookReaderState.Reading;
                    break;
                case LoadState.Finished:
                    state = LogbookReaderState.Finished;
                    break;
                case LoadState.Failed:
                    state = LogbookReaderState.Error;
                    break;
                case LoadState.Aborted:
                    state = LogbookReaderState.Aborted;
                    break;
                // States without a mapping are forwarded as None.
                default:
                    state = LogbookReaderState.None;
                    break;
            }

            this.logbookStrategySubscriber.OnStateChanged(state, e.Message, null);
        }

        /// <summary>
        /// Reads and returns the logbook columns.
        /// </summary>
        public ReadOnlyCollection<LogbookColumn> LogbookColumns => new ReadOnlyCollection<LogbookColumn>(StrategyLogbook.ColumnList);

        /// <summary>
        /// Abort any running read operation.
        /// </summary>
        public void Abort()
        {
            // Null-conditional because the source exists only while Read runs.
            this.cancellationTokenSource?.Cancel();
        }

        /// <summary>
        /// Converts to logbook item.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>The converted item.</returns>
        /// <exception cref="NotSupportedException">Not supported.</exception>
        public ILogbookItem ConvertToLogbookItem(object data)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets a value indicating whether logbook deletion is supported.
        /// </summary>
        public bool CanDeleteLogbook => true;

        /// <summary>
        /// Deletes all logbook entries on the connected device. 
        /// </summary>
        /// <returns>A successful result when the operation succeeds, otherwise an error with additional infomation will returned.</returns>
        public IResult<bool> DeleteLogbook()
        {
            var parameterManager = SystemManager.GetService<IParameterManager>();
            // Deleting writes 0 and then 1 to subindex 0 of this parameter; the 1 is written only
            // if writing 0 succeeded.
            const uint index = 10305;
            try
            {
                var parameter = parameterManager.GetParameter(this.Device, new IndexId((int)index, 0));
                // If the device has no such parameter, nothing is written and the method still
                // reports success.
                if (parameter != null)
                {
                    var parameterValue = parameterManager.CreateParameterValue(parameter, (byte)0);
                    var parameterResult = parameterManager.Write(parameterValue);
                    if (parameterResult.HasError)
                    {
                        this.tracing.Error(parameterResult.Error.ToString());
                        return new Result<bool>(false, parameterResult.Error);
                    }

                    parameterValue = parameterManager.CreateParameterValue(parameter, (byte)1);
                    parameterResult = parameterManager.Write(parameterValue);

                    if (parameterResult.HasError)
                    {
                        this.tracing.Error(parameterResult.Error.ToString());
                        return new Result<bool>(false, parameterResult.Error);
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions from the lookup or the writes are traced and turned into a failed
                // result carrying the exception message.
                this.tracing.Exception("Reset error failed", e);
                return new Result<bool>(false, e.Message);
            }

            return new Result<bool>(true);
        }
    }
}
