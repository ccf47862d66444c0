using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Model;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Lanrovel.Engineering.SafetyEditor.Contracts.Model;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;

namespace Lanrovel.Implementations.ParameterSetTransfer
{
    /// <summary>
    /// A single upload run for one device: Execute lets the device's upload strategy read the
    /// parameter set and keeps the values and the errors it reports.
    /// </summary>
    public class ParameterSetUploadTransfer : IParameterSetUploadTransfer, IParameterSetTransferNotification
    {
        private IDeviceStrategyManager deviceStrategyManager;

        private IParameterSetUpload strategy;

        private readonly List<IParameterResult> parameterErrors = new List<IParameterResult>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterSetUploadTransfer"/> class.
        /// </summary>
        public ParameterSetUploadTransfer(IDevice device)
        {
            State = TransferState.Initialized;
            Device = device;
            IsSequential = CompleteParameterSetDownloadTransfer.IsSequentialDevice(device);
            ParameterValues = new ReadOnlyCollection<IParameterValue>(new IParameterValue[0]);
        }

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

        public ITransferMessageHandler MessageHandler { get; private set; }

        public IDevice Device { get; private set; }

        public TransferState State { get; private set; }

        public bool IsSequential { get; private set; }

        public ReadOnlyCollection<IParameterValue> ParameterValues { get; private set; }

        public ReadOnlyCollection<IParameterResult> ParameterErrors
        {
            get { return new ReadOnlyCollection<IParameterResult>(parameterErrors); }
        }

        /// <summary>
        /// The upload strategies give no safety data, so this stays null.
        /// </summary>
        public ISafetyData SafetyData { get; private set; }

        public object Error { get; private set; }

        public bool HasError
        {
            get { return Error != null; }
        }

        /// <summary>
        /// Executes the upload; the transfer fails when the device has no upload strategy, does not
        /// support the upload or reports a serious error.
        /// </summary>
        public void Execute(ITransferMessageHandler messageHandler)
        {
            State = TransferState.Running;
            MessageHandler = messageHandler;
            strategy = DeviceStrategyManager.GetStrategy<IParameterSetUpload>(Device);
            if (strategy == null || !strategy.HasParameterSetUpload)
            {
                NotifyError(Resources.NoUploadStrategy);
                State = TransferState.Failed;
                return;
            }

            ReadOnlyCollection<IParameterValue> values = strategy.UploadParameterSet(this);
            if (values != null)
            {
                ParameterValues = values;
            }
            State = (values == null || HasError) ? TransferState.Failed : TransferState.Successful;
        }

        /// <summary>
        /// Stops the running upload.
        /// </summary>
        public void Abort()
        {
            if (strategy == null)
            {
                return;
            }

            strategy.Abort();

            State = TransferState.Aborted;
        }

        public void NotifyProgress(int current, int max, string message)
        {
            MessageHandler.NotifyProgress(this, current, max, message);
        }

        public void NotifyError(object transferError)
        {
            Error = transferError ?? string.Empty;
            MessageHandler.NotifyError(this, Error.ToString());
        }

        /// <summary>
        /// A parameter that could not be read is kept in ParameterErrors and does not fail the upload.
        /// </summary>
        public void NotifyError(IParameterResult parameterResult)
        {
            parameterErrors.Add(parameterResult);
        }
    }
}
