using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Model;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using System;

namespace Lanrovel.Implementations.ParameterSetTransfer
{
    /// <summary>
    /// A single save run for one device: Execute lets the device's save strategy store the
    /// parameter set and reports the result through the save service's finished event.
    /// </summary>
    public class SaveParameterSetTransfer : ISaveParameterSetTransfer, IParameterSetTransferNotification
    {
        private readonly SaveParameterSetComponent service;

        private IDeviceStrategyManager deviceStrategyManager;

        private ISaveParameterSet strategy;

        /// <summary>
        /// Initializes a new instance of the <see cref="SaveParameterSetTransfer"/> class.
        /// </summary>
        public SaveParameterSetTransfer(IDevice device, SaveParameterSetComponent service)
        {
            State = TransferState.Initialized;
            Device = device;
            this.service = service;
            IsSequential = CompleteParameterSetDownloadTransfer.IsSequentialDevice(device);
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

        /// <summary>
        /// The strategy's message for the end of the save; empty before Execute.
        /// </summary>
        public string EndingMessage
        {
            get { return strategy == null ? string.Empty : strategy.EndingMessage; }
        }

        /// <summary>
        /// Executes the save; the finished event is raised with the result once the strategy has run.
        /// </summary>
        public void Execute(ITransferMessageHandler messageHandler)
        {
            State = TransferState.Running;
            MessageHandler = messageHandler;
            strategy = DeviceStrategyManager.GetStrategy<ISaveParameterSet>(Device);
            if (strategy == null || !strategy.CanSaveParameterSet)
            {
                MessageHandler.NotifyError(this, Resources.NoSaveStrategy);
                strategy = null;
                State = TransferState.Failed;
                return;
            }

            bool result = strategy.SaveParameterSet(this);
            State = result ? TransferState.Successful : TransferState.Failed;
            service.OnSaveParameterSetFinished(Device, result);
        }

        /// <summary>
        /// Stops the running save.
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
            MessageHandler.NotifyError(this, transferError == null ? string.Empty : transferError.ToString());
        }

        public void NotifyError(IParameterResult parameterResult)
        {
            MessageHandler.NotifyError(this, String.Format(CultureSettings.RegionalSettings, Resources.ErrorWritingParameter, parameterResult.Parameter.Id));
        }
    }
}
