/*
 * Runs a parameter-set upload from one device as a data transfer and keeps the read values for the
 * file writer. Execute looks up the device's upload strategy, passes itself to that strategy as
 * the notification sink, and turns the outcome into a transfer state: Successful, Cancelled after
 * an abort, or Failed after a thrown error or any error reported back during the upload. Abort can
 * be forwarded to the strategy while it is uploading. Progress and error callbacks reach the
 * caller's message handler only while Execute runs, since the handler is stored at the start and
 * cleared at the end.
 */
using System;
using System.Collections.Generic;
using Lanrovel.AddIn.Devicei500;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Strings = Lanrovel.AddIn.Devicei500.Strings;

namespace Lanrovel.AddIn.Devicei400.FunctionExtensions.DeviceApplicationUpload
{
    public class DeviceApplicationUploadTransfer : ITransfer, IParameterSetTransferNotification
    {
        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="DeviceApplicationUploadTransfer"/> Klasse.
        /// </summary>
        /// <param name="device">Das Gerät von dem die Anwendung hochgeladen werden soll.</param>
        public DeviceApplicationUploadTransfer(Model.Device.IDevice device)
        {
            this.Device = device;
        }

        /// <inheritdoc />
        public Model.Device.IDevice Device { get; }

        /// <inheritdoc />
        public TransferState State { get; private set; }

        /// <inheritdoc />
        public bool IsSequential { get; }
        /// <summary>
        /// Reset to null at the start of every Execute and then set from the strategy's result; it
        /// stays null when no usable upload strategy is found.
        /// </summary>
        public IEnumerable<Engineering.Parameter.Contracts.Model.IParameterValue> ParameterValues { get; private set; }
        
        private ITransferMessageHandler MessageHandler { get; set; }
        /// <summary>
        /// Set by Abort and checked by Execute after the upload and again after the final progress
        /// report.
        /// </summary>
        private bool IsAborted { get; set; }
        /// <summary>
        /// Set by every error callback, so a single reported error makes Execute fail even when the
        /// strategy returns values.
        /// </summary>
        private bool HasUploadErrors { get; set; }
        /// <summary>
        /// Holds the strategy only while UploadParameterSet runs, so Abort can forward the cancel
        /// to it.
        /// </summary>
        private IParameterSetUpload ParameterSetUploadStrategy { get; set; }

        /// <summary>
        /// Führt den eigentlichen Transfer durch.
        /// </summary>
        /// <param name="messageHandler">Meldungshandler.</param>
        public void Execute(ITransferMessageHandler messageHandler)
        {
            // All run state is reset on each call, so the same instance can be executed again.
            MessageHandler = messageHandler;
            State = TransferState.InProgress;
            IsAborted = false;
            this.HasUploadErrors = false;
            this.ParameterValues = null;
            try
            {
                // device upload
                var deviceStrategyManager = Engineering.SystemManager.GetService<IDeviceStrategyManager>();
                this.ParameterSetUploadStrategy = deviceStrategyManager.GetStrategy<IParameterSetUpload>(this.Device);
                // A missing strategy and a strategy without parameter set upload are both treated
                // as failure.
                if (this.ParameterSetUploadStrategy == null || !this.ParameterSetUploadStrategy.HasParameterSetUpload)
                {
                    throw new Exception(Strings.UploadErrorNoStrategy);
                }
                this.ParameterValues = this.ParameterSetUploadStrategy.UploadParameterSet(this);
                // Cleared right after the upload so a later Abort no longer reaches the finished
                // strategy.
                this.ParameterSetUploadStrategy = null;
                if (this.HasUploadErrors)
                {
                    throw new Exception(Strings.ParameterSetUploadFailed);
                }
                // Reported errors are checked first, so when both an error and an abort occurred
                // the state ends as Failed, not Cancelled.
                if (IsAborted)
                {
                    // Breche Abarbeiten der Transfers ab.
                    throw new TransferAbortedException();
                }

                // done
                messageHandler.NotifyProgress(this, 100, 100, "");
                // Checked again after the final progress report, so an abort set during that
                // report still ends as Cancelled.
                if (IsAborted)
                {
                    // Breche Abarbeiten der Transfers ab.
                    throw new TransferAbortedException();
                }
                State = TransferState.Successful;
            }
            catch (TransferAbortedException)
            {
                // An abort ends as Cancelled without sending an error message.
                State = TransferState.Cancelled;
            }
            catch (Exception exception)
            {
                State = TransferState.Failed;
                // The exception message goes straight to the caller's handler rather than through
                // NotifyErrorPrivate, so HasUploadErrors is not changed here.
                messageHandler.NotifyError(this, exception.Message);
            }

            // Signalisiere fertig
            messageHandler.NotifyFinished(this);
            // Once cleared, any late progress or error callback is dropped by the null-conditional
            // calls.
            MessageHandler = null;
        }

        /// <summary>
        /// Abort the transfer
        /// </summary>
        public void Abort()
        {
            // The flag is set first so Execute sees the abort even when no strategy is active.
            IsAborted = true;

            if (this.ParameterSetUploadStrategy != null)
            {
                this.ParameterSetUploadStrategy.Abort();
            }
        }


        public void NotifyProgress(int current, int max, string message)
        {
            MessageHandler?.NotifyProgress(this, current, max, message);
        }

        public void NotifyError(object transferError)
        {
            this.NotifyErrorPrivate(transferError, true);
        }

        public void NotifyError(Engineering.Parameter.Contracts.Model.IParameterResult parameterResult)
        {
            object error = parameterResult?.Error;
            if (parameterResult?.Parameter != null)
            {
                // Prefixes the parameter id: id "P12" with error "Out of range" gives "P12: Out of
                // range". Without a parameter the bare error object is passed on, and a null
                // result becomes an empty message.
                error = parameterResult.Parameter.Id.IdString + ": " + parameterResult.Error;
            }

            this.NotifyErrorPrivate(error, true);
        }

        private void NotifyErrorPrivate(object transferError, bool registerError)
        {
            if (registerError)
            {
                // Both public overloads pass true, so every reported error marks the upload as
                // failed.
                this.HasUploadErrors = true;
            }
            MessageHandler?.NotifyError(this, transferError != null ? transferError.ToString() : "");
        }

    }
}
