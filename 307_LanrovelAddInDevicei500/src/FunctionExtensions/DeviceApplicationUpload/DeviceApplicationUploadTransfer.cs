/*
 * Uploads a device's parameter set through the device's IParameterSetUpload strategy and exposes
 * the values read. Execute resolves the strategy and passes itself in as the notification sink.
 * The strategy then calls NotifyProgress and NotifyError, which forward to the current message
 * handler, and any reported error marks the upload as failed. Abort may arrive while Execute is
 * running: it sets a flag and forwards to the strategy still in use. Every run ends in Finished,
 * Aborted or FinishedWithError, followed by NotifyFinished.
 */
namespace Lanrovel.AddIn.Devicei500.FunctionExtensions.DeviceApplicationUpload
{
    using System;
    using System.Collections.Generic;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
    using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
    using Lanrovel.Model.Device;

    public class DeviceApplicationUploadTransfer : ITransfer, IParameterSetTransferNotification
    {
        public DeviceApplicationUploadTransfer(IDevice device)
        {
            Device = device;
        }

        #region ITransfer

        public IDevice Device { get; }

        public TransferState State { get; private set; }

        public bool IsSequential { get; }

        public IEnumerable<IParameterValue> ParameterValues { get; private set; }
        #endregion

        /// <summary>
        /// Set only while Execute runs, so callbacks that arrive before or after a run are dropped.
        /// </summary>
        ITransferMessageHandler MessageHandler { get; set; }

        bool IsAborted { get; set; }

        bool HasUploadErrors { get; set; }

        IParameterSetUpload ParameterSetUploadStrategy { get; set; }

        /// <summary>
        /// Resets all state first, so the same instance can be executed again; ParameterValues
        /// stays null unless the strategy returns.
        /// </summary>
        public void Execute(ITransferMessageHandler messageHandler)
        {
            MessageHandler = messageHandler;
            State = TransferState.Working;
            IsAborted = false;
            HasUploadErrors = false;
            ParameterValues = null;

            try
            {
                var deviceStrategyManager = SystemManager.GetService<IDeviceStrategyManager>();
                ParameterSetUploadStrategy = deviceStrategyManager.GetStrategy<IParameterSetUpload>(Device);
                // A missing strategy, or one without parameter set upload, is reported as an error
                // with UploadErrorNoStrategy.
                if (ParameterSetUploadStrategy == null || !ParameterSetUploadStrategy.HasParameterSetUpload)
                {
                    throw new Exception(Strings.UploadErrorNoStrategy);
                }

                ParameterValues = ParameterSetUploadStrategy.UploadParameterSet(this);

                // Cleared so that an Abort arriving after the upload no longer reaches the
                // strategy.
                ParameterSetUploadStrategy = null;

                // Reported errors take precedence over an abort, and ParameterValues keeps
                // whatever the strategy returned even in the FinishedWithError state.
                if (HasUploadErrors)
                {
                    throw new Exception(Strings.ParameterSetUploadFailed);
                }
                if (IsAborted)
                {
                    throw new TransferAbortedException();
                }

                // Reports completion as 100 of 100, then checks once more for an abort raised
                // meanwhile.
                messageHandler.NotifyProgress(this, 100, 100, "");

                if (IsAborted)
                {
                    throw new TransferAbortedException();
                }

                State = TransferState.Finished;
            }
            catch (TransferAbortedException)
            {
                // An abort ends the run without calling NotifyError.
                State = TransferState.Aborted;
            }
            catch (Exception exception)
            {
                State = TransferState.FinishedWithError;
                messageHandler.NotifyError(this, exception.Message);
            }

            // Sent on every outcome, after State has been set.
            messageHandler.NotifyFinished(this);

            MessageHandler = null;
        }

        /// <summary>
        /// The flag is checked only after UploadParameterSet returns, so stopping mid-upload
        /// depends on the strategy's Abort.
        /// </summary>
        public void Abort()
        {
            IsAborted = true;
            ParameterSetUploadStrategy?.Abort();
        }

        public void NotifyProgress(int current, int max, string message)
        {
            MessageHandler?.NotifyProgress(this, current, max, message);
        }

        public void NotifyError(object transferError)
        {
            NotifyErrorPrivate(transferError, true);
        }

        /// <summary>
        /// When the parameter is known, the message becomes its IdString followed by ": " and the
        /// error text; otherwise the raw error object is passed on.
        /// </summary>
        public void NotifyError(IParameterResult parameterResult)
        {
            object error = parameterResult?.Error;
            if (parameterResult?.Parameter != null)
            {
                error = parameterResult.Parameter.Id.IdString + ": " + parameterResult.Error?.ToString();
            }
            NotifyErrorPrivate(error, true);
        }

        /// <summary>
        /// Both public callers pass true, so every reported error fails the upload; a null error is
        /// sent as an empty string.
        /// </summary>
        void NotifyErrorPrivate(object transferError, bool registerError)
        {
            if (registerError)
            {
                HasUploadErrors = true;
            }
            MessageHandler?.NotifyError(this, transferError != null ? transferError.ToString() : "");
        }
    }
}
