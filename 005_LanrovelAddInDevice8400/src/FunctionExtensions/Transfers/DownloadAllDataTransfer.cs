namespace Lanrovel.AddIn.Device8400.FunctionExtensions.Transfers
{
    using System;
    using System.Collections.Generic;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Services;
    using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
    using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
    using Lanrovel.Engineering.Password.Contracts.Services;
    using Lanrovel.Model.Device;

    /// <summary>
    /// Download Transfer, which downloads all parameter values from the <see cref="SourceDevice"/> to the <see cref="Device"/>.
    /// </summary>
    internal class DownloadAllDataTransfer : ITransfer, IParameterSetTransferNotification
    {
        /// <summary>
        /// Used as both value and maximum of the last progress report, so the handler sees
        /// completion before NotifyFinished.
        /// </summary>
        private const int ProgressFinished = 100;

        /// <summary>
        /// Initializes a new instance of the <see cref="DownloadAllDataTransfer"/> class.
        /// </summary>
        /// <param name="sourceDevice">The source device.</param>
        /// <param name="targetDevice">The target device.</param>
        public DownloadAllDataTransfer(IDevice sourceDevice, IDevice targetDevice)
        {
            this.Device = targetDevice;
            this.SourceDevice = sourceDevice;
        }

        /// <summary>
        /// Gets the source device whose parameter values are downloaded.
        /// </summary>
        /// <value>The source device.</value>
        public IDevice SourceDevice { get; private set; }

        /// <summary>
        /// Gets the device <see cref="IDevice"/> target of the download.
        /// </summary>
        /// <value>The device.</value>
        public IDevice Device { get; private set; }

        /// <summary>
        /// Gets the state of the transfer.
        /// </summary>
        /// <value>The state.</value>
        public TransferState State { get; private set; }

        private ITransferMessageHandler MessageHandler { get; set; }

        private bool IsAborted { get; set; }

        private IParameterSetDownload ParameterSetDownloadStrategy { get; set; }

        /// <summary>
        /// Gets a value indicating whether [is executed sequentially].
        /// </summary>
        /// <value>
        /// <c>true</c> if [is executed sequentially]; otherwise, <c>false</c>.
        /// </value>
        public bool IsSequential
        {
            // False tells the caller this transfer does not have to run in sequence with other
            // transfers.
            get { return false; }
        }

        /// <summary>
        /// Executes the transfer.
        /// </summary>
        /// <param name="messageHandler">The message handler.</param>
        public void Execute(ITransferMessageHandler messageHandler)
        {
            this.MessageHandler = messageHandler;
            this.State = TransferState.Running;
            this.IsAborted = false;
            // Every step runs inside this try, so any failure still ends with a final State and
            // exactly one NotifyFinished call.
            try
            {
                var pm = SystemManager.GetService<IParameterManager>();

                //download only from Source to Device

                //read all parameters from source
                var parameters = pm.GetParameters(this.SourceDevice);
                var parameterResults = pm.Read(parameters);
                // Parameters.Count is only an upper bound for the capacity. Only values that are
                // downloadable and convert at the target are added.
                var parameterValues = new List<IParameterValue>(parameters.Count);

                foreach (var parameterResult in parameterResults)
                {
                    // Abort only sets a flag. It is checked once per result, so the conversion
                    // stops at the next parameter.
                    if (this.IsAborted)
                    {
                        // deliberately do not use C# 6 exception without brackets to stay backwards compatible with other projects
                        throw new TransferAbortedException();
                    }

                    var value = parameterResult.ParameterValue;

                    // Results with no value, and parameters not marked downloadable, are skipped
                    // without any error message.
                    if (value?.Parameter.Attributes.IsDownloadable() == true)
                    {
                        // find matching parameterValue for the target device
                        var id = value.Parameter.Id;

                        // The target is a different device, so its parameter is looked up by id. A
                        // missing id is reported and skipped, and does not fail the transfer.
                        var parameter = pm.GetParameter(this.Device, id);

                        if (parameter == null)
                        {
                            messageHandler.NotifyError(this, string.Format(Strings.ParameterNotFoundAtTarget, id));
                            continue;
                        }

                        // This builds a new value bound to the target parameter. Invalid values
                        // are reported and dropped, so the remaining parameters are still
                        // downloaded.
                        var newValue = pm.CreateParameterValue(parameter, value.Value);
                        if (!newValue.IsValid)
                        {
                            messageHandler.NotifyError(this, string.Format(Strings.ParameterValueNotValidAtTarget, id));
                            continue;
                        }

                        parameterValues.Add(newValue);
                    }
                }

                var deviceStrategyManager = SystemManager.GetService<IDeviceStrategyManager>();
                // The strategy is kept in a property so that Abort can forward cancellation to it
                // while the download runs.
                this.ParameterSetDownloadStrategy = deviceStrategyManager.GetStrategy<IParameterSetDownload>(this.Device);

                if (this.ParameterSetDownloadStrategy == null || !this.ParameterSetDownloadStrategy.HasParameterSetDownload)
                {
                    // deliberately do not use C# 6 exception without brackets to stay backwards compatible with other projects
                    throw new Exception(Strings.UploadErrorNoStrategy);
                }

                // The whole set is passed under key 0, which matches the set index 0 given to
                // DownloadParameterSet.
                var parameterValuesDictionary = new Dictionary<int, ReadOnlyCollection<IParameterValue>>
                {
                    { 0, new ReadOnlyCollection<IParameterValue>(parameterValues) }
                };
                // Passing this as the notification target routes the strategy's progress and
                // errors through NotifyProgress and NotifyError to the current handler.
                var isDownloaded = this.ParameterSetDownloadStrategy.DownloadParameterSet(0, parameterValuesDictionary, this);

                messageHandler.NotifyProgress(this, ProgressFinished, ProgressFinished, string.Empty);

                // An abort requested during the download overrides whatever result the strategy
                // returned.
                if (this.IsAborted)
                {
                    // deliberately do not use C# 6 exception without brackets to stay backwards compatible with other projects
                    throw new TransferAbortedException();
                }

                // Only the strategy's result decides success. Per-parameter errors reported above
                // do not make the transfer fail.
                this.State = isDownloaded ? TransferState.Successful : TransferState.Failed;
            }
            catch (TransferAbortedException)
            {
                this.State = TransferState.Aborted;
            }
            catch (Exception e)
            {
                this.State = TransferState.Failed;
                messageHandler.NotifyError(this, e.Message);
            }

            messageHandler.NotifyFinished(this);
            // Cleared so that callbacks arriving after the transfer has finished are dropped by
            // the null checks below.
            this.MessageHandler = null;
        }

        /// <summary>
        /// Aborts the transfer.
        /// </summary>
        public void Abort()
        {
            this.IsAborted = true;
            // The strategy is null until Execute obtains it. In that case only the flag takes
            // effect, at the next check.
            this.ParameterSetDownloadStrategy?.Abort();
        }

        /// <summary>
        /// Notifies that the parameter set transfer has progressed.
        /// </summary>
        /// <param name="current">The current transfer progress.</param>
        /// <param name="max"> The total value to which <paramref name="current"/> values relates.</param>
        /// <param name="message">The message.</param>
        public void NotifyProgress(int current, int max, string message)
        {
            this.MessageHandler?.NotifyProgress(this, current, max, message);
        }

        /// <summary>
        /// Notifies the occurence of an error.
        /// </summary>
        /// <param name="transferError">The transfer error.</param>
        public void NotifyError(object transferError)
        {
            // Notifications that arrive outside Execute have no handler and are ignored.
            if (this.MessageHandler != null)
            {
                if (transferError != null)
                {
                    this.MessageHandler.NotifyError(this, transferError.ToString());
                }
                else
                {
                    // A null error still produces an error report, with empty text.
                    this.MessageHandler.NotifyError(this, string.Empty);
                }
            }
        }

        /// <summary>
        /// Notifies the error.
        /// </summary>
        /// <param name="parameterResult">The parameter result, containing the error.</param>
        public void NotifyError(IParameterResult parameterResult)
        {
            this.NotifyError(parameterResult.Error);
        }
    }
}
