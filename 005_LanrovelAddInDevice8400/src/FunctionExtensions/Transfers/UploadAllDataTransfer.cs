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
    using Lanrovel.Engineering.SafetyEditor.Contracts.Model;
    using Lanrovel.Engineering.SafetyEditor.Contracts.Services;
    using Lanrovel.Model.Device;

    /// <summary>
    /// Upload Transfer, which uploads all parameter values and safety data from the <see cref="Device"/> to the <see cref="TargetDevice"/>
    /// </summary>
    internal class UploadAllDataTransfer : ITransfer, IParameterSetTransferNotification
    {
        #region Fields

        /// <summary>
        /// Progress scale: 5 after the password check, 5 to 70 while the strategy uploads, 70 after
        /// conversion, and 100 at the end.
        /// </summary>
        private const int ProgressPasswordCheck = 5;

        private const int ProgressTransferSetParameterData = 65;

        private const int ProgressTargetParameterSetDataFinished = 70;

        private const int ProgressFinished = 100;

        /// <summary>
        /// Exists only while safety data is uploading, so that Abort can cancel it. It is cleared
        /// in the finally block.
        /// </summary>
        private CancelationToken safetyCancelationToken;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UploadAllDataTransfer"/> class.
        /// </summary>
        /// <param name="sourceDevice">The device source for the transfer.</param>
        /// <param name="targetDevice">The device target for the transfer.</param>
        public UploadAllDataTransfer(IDevice sourceDevice, IDevice targetDevice)
        {
            // Here Device is the source of the upload and TargetDevice receives the converted
            // values.
            this.Device = sourceDevice;
            this.TargetDevice = targetDevice;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the target parameter values.
        /// </summary>
        /// <value>The upload of all parameter value and safety.</value>
        public ReadOnlyCollection<IParameterValue> TargetParameterValues { get; private set; }

        /// <summary>
        /// Gets the target safety data.
        /// </summary>
        /// <value>The upload of all parameter value and safety.</value>
        public ISafetyData TargetSafetyData { get; private set; }

        private ITransferMessageHandler MessageHandler { get; set; }

        private bool IsAborted { get; set; }

        private IParameterSetUpload ParameterSetUploadStrategy { get; set; }

        #endregion

        #region ITransfer implementation

        /// <summary>
        /// Gets the target device.
        /// </summary>
        /// <value>The upload device.</value>
        public IDevice TargetDevice { get; private set; }

        /// <summary>
        /// Gets the device where the transfer is to take place.
        /// </summary>
        /// <value>The upload of all parameter value and safety.</value>
        public IDevice Device { get; private set; }

        /// <summary>
        /// Gets the state of the transfer.
        /// </summary>
        /// <value>The state.</value>
        public TransferState State { get; private set; }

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

            try
            {
                // Check for password protection
                var passwordManager = SystemManager.GetService<IPasswordManager>();

                // A protected device is refused before any data is read. Devices without password
                // functionality always pass this check.
                if (passwordManager.HasPasswordFunctionality(this.Device)
                    && passwordManager.IsProtected(this.Device))
                {
                    // deliberately do not use C# 6 exception without brackets to stay backwards compatible with other projects
                    throw new Exception(Strings.UploadErrorDeviceProtected);
                }

                messageHandler.NotifyProgress(this, ProgressPasswordCheck, ProgressFinished, string.Empty);

                if (this.IsAborted)
                {
                    // deliberately do not use C# 6 exception without brackets to stay backwards compatible with other projects
                    throw new TransferAbortedException();
                }

                var deviceStrategyManager = SystemManager.GetService<IDeviceStrategyManager>();
                // The strategy is stored so that Abort can cancel it while UploadParameterSet is
                // running.
                this.ParameterSetUploadStrategy = deviceStrategyManager.GetStrategy<IParameterSetUpload>(this.Device);

                if (this.ParameterSetUploadStrategy == null || !this.ParameterSetUploadStrategy.HasParameterSetUpload)
                {
                    // deliberately do not use C# 6 exception without brackets to stay backwards compatible with other projects
                    throw new Exception(Strings.UploadErrorNoStrategy);
                }

                var parameterValues = this.ParameterSetUploadStrategy.UploadParameterSet(this);
                // Cleared right after the upload so that a later Abort no longer reaches a
                // strategy that has already finished.
                this.ParameterSetUploadStrategy = null;

                if (this.IsAborted)
                {
                    // deliberately do not use C# 6 exception without brackets to stay backwards compatible with other projects
                    throw new TransferAbortedException();
                }

                // convert/copy parameters for target device (new parameter instances are needed)
                var temp = new List<IParameterValue>(parameterValues.Count);

                if (this.IsAborted)
                {
                    // deliberately do not use C# 6 exception without brackets to stay backwards compatible with other projects
                    throw new TransferAbortedException();
                }

                var parameterManager = SystemManager.GetService<IParameterManager>();

                foreach (var originalParameterValue in parameterValues)
                {
                    var id = originalParameterValue.Parameter.Id;

                    // Falls back to Device when no target was given, so the values are then
                    // rebuilt against the source device itself.
                    var targetDevice = this.TargetDevice ?? this.Device;
                    var parameter = parameterManager.GetParameter(targetDevice, id);

                    // A missing id is reported and skipped. The remaining parameters are still
                    // converted.
                    if (parameter == null)
                    {
                        messageHandler.NotifyError(this, string.Format(Strings.ParameterNotFoundAtTarget, id));
                        continue;
                    }

                    var newValue = parameterManager.CreateParameterValue(parameter, originalParameterValue.Value);
                    // Invalid values are reported and dropped rather than failing the whole
                    // upload.
                    if (!newValue.IsValid)
                    {
                        messageHandler.NotifyError(this, string.Format(Strings.ParameterValueNotValidAtTarget, id));
                        continue;
                    }

                    temp.Add(newValue);
                }

                // Exposes only the values that converted successfully.
                this.TargetParameterValues = new ReadOnlyCollection<IParameterValue>(temp);

                messageHandler.NotifyProgress(this, ProgressTargetParameterSetDataFinished, ProgressFinished, string.Empty);

                if (this.IsAborted)
                {
                    // deliberately do not use C# 6 exception without brackets to stay backwards compatible with other projects
                    throw new TransferAbortedException();
                }

                var safetyManager = SystemManager.GetService<ISafetyManager>();
                // Safety data is read only when the device has a parameterised safety option for
                // the Engineering host.
                if (safetyManager.HasParameterisedSafetyOption(this.Device, Lanrovel.Engineering.PackageManagement.Contracts.Model.HostApplication.Engineering))
                {
                    // A fresh token is created for each run, because the previous one is cleared
                    // in the finally block.
                    this.safetyCancelationToken = new CancelationToken();
                    this.TargetSafetyData = safetyManager.UploadSafetyData(this.Device, this.safetyCancelationToken);
                    if (this.TargetSafetyData == null)
                    {
                        // Missing safety data is reported, but the transfer can still end as
                        // Succeeded.
                        messageHandler.NotifyError(this, Strings.SafetyDataNotPresent);
                    }
                }

                messageHandler.NotifyProgress(this, ProgressFinished, ProgressFinished, string.Empty);

                if (this.IsAborted)
                {
                    // deliberately do not use C# 6 exception without brackets to stay backwards compatible with other projects
                    throw new TransferAbortedException();
                }

                // Reported per-parameter and safety errors do not change this result.
                this.State = TransferState.Successful;
            }
            catch (TransferAbortedException)
            {
                this.State = TransferState.Aborted;
            }
            catch (Exception e)
            {
                this.State = TransferState.Failed;
                // Only the exception message reaches the handler.
                messageHandler.NotifyError(this, e.Message);
            }
            finally
            {
                // Runs on every path, so Abort never targets the token from a finished run.
                this.safetyCancelationToken = null;
            }

            messageHandler.NotifyFinished(this);
            // Cleared so that late strategy callbacks are ignored after the transfer has finished.
            this.MessageHandler = null;
        }

        /// <summary>
        /// Aborts the transfer.
        /// </summary>
        public void Abort()
        {
            this.IsAborted = true;
            // Both references are null outside their phase. Then only the flag stops the transfer
            // at the next check.
            this.safetyCancelationToken?.Abort();
            this.ParameterSetUploadStrategy?.Abort();
        }

        #endregion

        #region IParameterSetTransferNotification implementation

        /// <summary>
        /// Notifies that the parameter set transfer has progressed.
        /// </summary>
        /// <param name="current">The current transfer progress.</param>
        /// <param name="max">The total value to which <paramref name="current"/> values relates.</param>
        /// <param name="message">Message to be notified.</param>
        public void NotifyProgress(int current, int max, string message)
        {
            if (this.MessageHandler == null)
            {
                return;
            }

            // Maps strategy progress into 5 to 70, provided current does not exceed max. For
            // example, current 50 of max 100 gives 50 * 65 / 100 = 32 with integer division, plus
            // 5, so 37. Multiplying before dividing keeps the precision.
            var total = (current * ProgressTransferSetParameterData / max) + ProgressPasswordCheck;
            this.MessageHandler.NotifyProgress(this, total, ProgressFinished, message);
        }

        /// <summary>
        /// Notifies the error.
        /// </summary>
        /// <param name="transferError">The transfer error.</param>
        public void NotifyError(object transferError)
        {
            // Notifications that arrive outside Execute are ignored.
            if (this.MessageHandler == null)
            {
                return;
            }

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

        /// <summary>
        /// Notifies the error.
        /// </summary>
        /// <param name="parameterResult">The parameter result containing the error.</param>
        public void NotifyError(IParameterResult parameterResult)
        {
            this.NotifyError(parameterResult.Error);
        }

        #endregion
    }
}
