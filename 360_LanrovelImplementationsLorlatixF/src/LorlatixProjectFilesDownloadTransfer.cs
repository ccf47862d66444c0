using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationData.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.Model;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.Strategies;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.SystemFacade;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using Microsoft.Practices.Unity;
using System;

namespace Lanrovel.Implementations.LorlatixFilesTransfer
{
    /// <summary>
    /// Provides the implementation of the transfer needed to achieve the download of Lanrovel project files for Lorlatix devices.
    /// Keep in mind that the strategy will only be called in the <see cref="Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.Strategies.ILorlatixFilesDownload.DownloadLorlatixProjectFiles"/>
    /// method. For this reason the protperties of the transfer are copied to that method.
    /// </summary>
    public class LorlatixProjectFilesDownloadTransfer : ILorlatixProjectsFilesDownloadTransfer, ITransfer, ILorlatixProjectsFilesTransferNotification, IParameterSetTransferNotification
    {
        /// <summary>
        /// The strategy to use for the transfer.
        /// </summary>
        private ILorlatixFilesDownload strategy;

        /// <summary>
        /// Contains context specific data for the download.
        /// </summary>
        private ILorlatixProjectsFilesDownloadParameter downloadParameter;

        /// <summary>
        /// Contains the project files.
        /// </summary>
        private IApplicationDataFile applicationDataFileLocal;

        /// <summary>
        /// Provides access to device specific functionality.
        /// </summary>
        private IDeviceStrategyManager deviceStrategyManager;

        /// <summary>
        /// Provides access to the state of the controller.
        /// </summary>
        private IControllerState controllerState;

        /// <summary>
        /// Provides access to the state of the application.
        /// </summary>
        private IApplicationState applicationState;

        /// <summary>
        /// Gets the <see cref="IDeviceStrategyManager"/> to be used.
        /// </summary>
        [Dependency]
        public IDeviceStrategyManager DeviceStrategyManager
        {
            get
            {
                // The first read of a null field triggers property injection on this instance, so
                // a transfer created with new still gets its services; if injection leaves it
                // null, the property returns null and callers dereferencing it will throw.
                if (this.deviceStrategyManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.deviceStrategyManager;
            }

            set
            {
                this.deviceStrategyManager = value;
            }
        }

        /// <summary>
        /// Gets the <see cref="IControllerState"/> to be used.
        /// </summary>
        [Dependency]
        public IControllerState ControllerState
        {
            get
            {
                // Same lazy injection as DeviceStrategyManager; the value is only resolved the
                // first time it is read while still null.
                if (this.controllerState == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.controllerState;
            }

            set
            {
                this.controllerState = value;
            }
        }

        /// <summary>
        /// Gets the <see cref="IApplicationState"/> to be used.
        /// </summary>
        [Dependency]
        public IApplicationState ApplicationState
        {
            get
            {
                // Same lazy injection as DeviceStrategyManager; the value is only resolved the
                // first time it is read while still null.
                if (this.applicationState == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.applicationState;
            }

            set
            {
                this.applicationState = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LorlatixProjectFilesDownloadTransfer"/> class.
        /// </summary>
        /// <param name="device">The device to do the transfer for.</param>
        public LorlatixProjectFilesDownloadTransfer(IDevice device)
        {
            this.State = TransferState.Initialized;
            this.Device = device;
            // Computed once at construction from the current connection, so a connection opened or
            // changed later is not reflected in IsSequential.
            this.IsSequential = IsSequentialDevice(device);

            // Saving is opt-in; the parameter set is only saved after download when SetSaveOption
            // turns this on.
            this.SaveInDevice = false;
        }

        /// <summary>
        /// Determines if communication to the device is sequential.
        /// </summary>
        /// <param name="device">The device the transfer is performed with.</param>
        /// <returns>True if communnication is sequential.</returns>
        internal static bool IsSequentialDevice(IDevice device)
        {
            IConnectionManager connectionManager = SystemManager.GetService<IConnectionManager>();
            IConnection connection = connectionManager?.GetConnection(device);
            // No connection manager service or no connection for the device both count as
            // non-sequential.
            if (connection == null)
            {
                return false;
            }

            // Only this exact channel name, compared case-sensitively, marks communication as
            // sequential; any other channel returns false.
            if (connection.Channel.Name == "Lanrovel Alrotec OPC Tunnel")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Stores incoming properties.
        /// </summary>
        /// <param name="applicationDataFile">Lanrovel project files.</param>
        /// <param name="parameter">Contains context specific data for the download.</param>
        public void StoreValues(IApplicationDataFile applicationDataFile, ILorlatixProjectsFilesDownloadParameter parameter)
        {
            // The strategy field is only assigned once Execute or PostTransferAction runs, so
            // values can only be replaced before the transfer has started.
            if (this.strategy != null)
            {
                throw new InvalidOperationException("Transfer already started.");
            }

            this.downloadParameter = parameter;
            this.applicationDataFileLocal = applicationDataFile;
        }

        /// <summary>
        /// Gets the message handler passed in Execute method.
        /// </summary>
        public ITransferMessageHandler MessageHandler { get; private set; }

        /// <summary>
        /// Gets the device the transfer is done with.
        /// </summary>
        public IDevice Device { get; }

        /// <summary>
        /// Gets a value indicating whether the current device is sequential or not.
        /// </summary>
        public bool IsSequential { get; }

        /// <summary>
        /// Gets the <see cref="TransferState"/>.
        /// </summary>
        public TransferState State { get; private set; }

        /// <summary>
        /// Gets or sets the flag indicating whether project files of Lorlatix should be saved in the device.
        /// </summary>
        public bool SaveInDevice { get; set; }

        /// <summary>
        /// Gets a value indicating whether the device controller should be inhibited when activating online communication.
        /// </summary>
        public bool InhibitController { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether the current application is supposed to be stopped during the transfer.
        /// </summary>
        public bool StopApplication { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether a application should be started at the end of the transfer.
        /// </summary>
        public bool StartApplication { get; internal set; }

        /// <summary>
        /// Gets a value indicating whether the controller should be enabled after the transfer is done.
        /// </summary>
        /// <remarks>
        /// Some devices support enabling to controller as part for the project files download. This specific device specific functionlaity is provided via this and other functions in this interface.
        /// </remarks>
        public bool EnableController { get; internal set; }

        /// <summary>
        /// Executes the transfer.
        /// </summary>
        /// <param name="messageHandler">The message handler to use while executing the transfer.</param>
        public void Execute(ITransferMessageHandler messageHandler)
        {
            this.State = TransferState.Running;
            this.MessageHandler = messageHandler;

            // find strategy to use in device
            this.strategy = this.DeviceStrategyManager.GetStrategy<ILorlatixFilesDownload>(this.Device);
            // Returning here skips every controller and application state change, the save and the
            // sensor-bus refresh, so the device is left untouched.
            if (this.strategy == null)
            {
                this.State = TransferState.Failed;
                return;
            }

            if (!this.strategy.HasLorlatixProjectFilesDownload)
            {
                this.State = TransferState.Failed;
                return;
            }

            // The controller is inhibited before the application is stopped and before the files
            // are sent; devices without a controller state are silently skipped.
            if (this.InhibitController)
            {
                if (this.ControllerState.HasControllerState(this.Device))
                {
                    this.ControllerState.SetControllerState(this.Device, Model.Device.ControllerState.Inhibit);
                }
            }

            // Only devices reporting read-write application state access are changed; read-only or
            // absent access leaves the application running.
            if (this.StopApplication)
            {
                if (this.ApplicationState.HasApplicationState(this.Device) == ApplicationStateAccess.ReadWrite)
                {
                    this.ApplicationState.SetApplicationState(this.Device, Model.Device.ApplicationState.Stopped);
                }
            }

            // The strategy reports progress, errors and messages back through this object, which
            // is why MessageHandler must be set before this call.
            bool done = this.strategy.DownloadLorlatixProjectFiles(this.applicationDataFileLocal, this.downloadParameter, this);

            // The parameter set is only saved when the download succeeded, saving was requested
            // and the strategy does not opt out of saving after download.
            if (done && this.SaveInDevice && !this.strategy.DontSaveParameterSetAfterDownload)
            {
                var saveParameterSet = this.DeviceStrategyManager.GetStrategy<ISaveParameterSet>(this.Device);
                if (saveParameterSet != null && saveParameterSet.CanSaveParameterSet)
                {
                    saveParameterSet.SaveParameterSet(this);
                }
            }

            // Start and enable run even when the download failed, undoing the earlier stop and
            // inhibit; the application is started before the controller is enabled.
            if (this.StartApplication)
            {
                if (this.ApplicationState.HasApplicationState(this.Device) == ApplicationStateAccess.ReadWrite)
                {
                    this.ApplicationState.SetApplicationState(this.Device, Model.Device.ApplicationState.Running);
                }
            }

            if (this.EnableController)
            {
                if (this.ControllerState.HasControllerState(this.Device))
                {
                    this.ControllerState.SetControllerState(this.Device, Model.Device.ControllerState.Enabled);
                }
            }

            var ioLinkConfigurationManager = SystemManager.GetService<IIoLinkConfigurationManager>();

            // The sensor-bus refresh runs regardless of the download result; any missing service
            // just skips its own step.
            if (ioLinkConfigurationManager != null && ioLinkConfigurationManager.IsIoLinkMaster(this.Device))
            {
                var identification = SystemManager.GetService<ITerminalFunctionIdentification>();
                if (identification != null)
                {
                    identification.RefreshIoddAssignments(this.Device);
                    var mappingObserver = SystemManager.GetService<IIoLinkMappingObserver>();
                    mappingObserver?.StartObservation(this.Device);

                    var itemNameChangeManager = SystemManager.GetService<IParameterManager>();
                    itemNameChangeManager?.RefreshParameterModelExtension(this.Device);
                }
            }

            // The final state depends only on the download result; failures in the save or state
            // steps do not change it.
            this.State = done ? TransferState.Successful : TransferState.Failed;
        }

        /// <summary>
        /// Aborts the current transfer.
        /// </summary>
        public void Abort()
        {
            // Before Execute has found a strategy there is nothing to stop, and the state stays
            // unchanged.
            if (this.strategy == null)
            {
                return;
            }

            this.strategy.Abort();
            this.State = TransferState.Aborted;
        }

        /// <summary>
        /// Activates the transfer action after a device reset for example.
        /// </summary>
        /// <param name="messageHandler">The message handler to use while executing the transfer.</param>
        public void PostTransferAction(ITransferMessageHandler messageHandler)
        {
            // The strategy is looked up again because this can run on a fresh instance, for
            // example after a device reset, before Execute ever ran.
            this.strategy = this.DeviceStrategyManager.GetStrategy<ILorlatixFilesDownload>(this.Device);
            this.strategy?.PostTransferAction(this, messageHandler);
        }

        /// <summary>
        /// Notifiy the progress of the transfer.
        /// </summary>
        /// <param name="current">The current progress value.</param>
        /// <param name="max">The highest progress value.</param>
        /// <param name="message">The message to display.</param>
        public void NotifyProgress(int current, int max, string message)
        {
            // MessageHandler is only set by Execute, so a progress notification before that throws
            // a NullReferenceException.
            this.MessageHandler.NotifyProgress(this, current, max, message);
        }

        /// <summary>
        /// Notifies about an error while executing the transfer.
        /// </summary>
        /// <param name="transferError">Object describing the error.</param>
        public void NotifyError(object transferError)
        {
            // A null error is reported as an empty message rather than being dropped.
            string msg = string.Empty;
            if (transferError != null)
            {
                msg = transferError.ToString();
            }

            // Unlike NotifyMessage, this assumes Execute has already set the handler.
            this.MessageHandler.NotifyError(this, msg);
        }

        /// <summary>
        /// Receives a parameter error while executing the transfer; it is not reported.
        /// </summary>
        /// <param name="parameterResult">The parameter result from the device.</param>
        public void NotifyError(IParameterResult parameterResult)
        {
        }

        /// <summary>
        /// Notify message transfer.
        /// </summary>
        /// <param name="message">Message to be shown.</param>
        /// <param name="preventAutoClose">True if the message-window shall not be closed automatically.</param>
        /// <remarks>
        /// Call this function to show messages to the user which appear while transferring data to the device.
        /// For example, you can use this function to show the user the current transfer state (upload/verifing)
        /// or to show an error if transferring data to to device failed (e.g. 'Device is not connected').
        /// </remarks>
        public void NotifyMessage(string message, bool preventAutoClose = false)
        {
            // Messages arriving before Execute set a handler are dropped.
            this.MessageHandler?.NotifyMessage(this, message, preventAutoClose);
        }
    }
}
