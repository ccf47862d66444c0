using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Model;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using Lanrovel.Model.ProjectManager;
using System;
using System.Collections.Generic;

namespace Lanrovel.Implementations.ParameterSetTransfer
{
    /// <summary>
    /// A single download run for one device: values are stored first, then Execute drives
    /// controller, application and strategy, and the strategy reports progress and errors back
    /// through this object.
    /// </summary>
    public class CompleteParameterSetDownloadTransfer : IParameterSetDownloadTransfer, IParameterSetTransferNotification
    {
        private IDeviceStrategyManager deviceStrategyManager;

        /// <summary>
        /// Gets or sets the device strategy manager.
        /// </summary>
        /// <value>
        /// The device strategy manager.
        /// </value>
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
        
        private IControllerState controllerState;

        /// <summary>
        /// Gets or sets the controller state.
        /// </summary>
        /// <value>
        /// The controller state.
        /// </value>
        [Dependency]
        public IControllerState ControllerState
        {
            get
            {
                if (this.controllerState == null)
                {
                    SystemManager.InjectServices(this);
                }
                return this.controllerState;
            }
            set { this.controllerState = value; }
        }

       
        private IApplicationState applicationState;

        /// <summary>
        /// Gets or sets the application state.
        /// </summary>
        /// <value>
        /// The application state.
        /// </value>
        [Dependency]
        public IApplicationState ApplicationState
        {
            get
            {
                if (this.applicationState == null)
                {
                    SystemManager.InjectServices(this);
                }
                return this.applicationState;
            }
            set { this.applicationState = value; }
        }

        private ICompleteParameterSetDownload strategy;

        private Dictionary<int, ReadOnlyCollection<IParameterValue>> values;
        private int parameterSetToLoad;
        private IDictionary<AbstractFile, string> safety;

        /// <summary>
        /// Initializes a new instance of the <see cref="CompleteParameterSetDownloadTransfer"/> class.
        /// </summary>
        public CompleteParameterSetDownloadTransfer(IDevice device)
        {
            State = TransferState.Initialized;
            Device = device;
            IsSequential = IsSequentialDevice(device);
        }

        /// <summary>
        /// Used by both transfer types to decide at construction whether the device's connection
        /// runs over the tunnel channel; a missing connection manager or connection counts as not
        /// sequential.
        /// </summary>
        internal static bool IsSequentialDevice(IDevice device)
        {
            IConnectionManager cm = SystemManager.GetService<IConnectionManager>();
            if (cm == null)
            {
                return false;
            }
            // The cast throws InvalidCastException if the device does not also implement
            // IConnectableElement.
            IConnection connection = cm.GetConnection((IConnectableElement)device);
            if (connection == null)
            {
                return false;
            }
            // Matched by exact channel name; renaming the channel changes the result to false.
            if (connection.Channel.Name == "Lanrovel Digitec OPC Tunnel") return true;
            return false;
        }

        /// <summary>
        /// Gets the message handler.
        /// </summary>
        /// <value>
        /// The message handler.
        /// </value>
        public ITransferMessageHandler MessageHandler { get; private set; }
        
        /// <summary>
        /// Stores the values.
        /// </summary>
        /// <param name="parameterSet"></param>
        /// <param name="parameterValues">The parameter values.</param>
        /// <param name="safetyData">containing the file to be loaded and the id</param>
        public void StoreValues(int parameterSet, Dictionary<int, IEnumerable<IParameterValue>> parameterValues, IDictionary<AbstractFile, string> safetyData)
        {
            // Once Execute has resolved a strategy, stored values can no longer be replaced.
            if (strategy != null)
            {
                throw new InvalidOperationException("Transfer already started.");
            }
            safety = safetyData;
            parameterSetToLoad = parameterSet;
            // A new dictionary is built on every call, so earlier values are dropped; duplicate
            // keys cannot occur because the source is itself a dictionary.
            values = new Dictionary<int, ReadOnlyCollection<IParameterValue>>();
            foreach (KeyValuePair<int, IEnumerable<IParameterValue>> v in parameterValues)
            {
                values.Add(v.Key, new ReadOnlyCollection<IParameterValue>(v.Value));
            }
        }

        /// <summary>
        /// Gets the state.
        /// </summary>
        /// <value>
        /// The state.
        /// </value>
        public TransferState State { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is sequential.
        /// </summary>
        /// <value>
        /// If <c>true</c>, this instance is sequential; otherwise, <c>false</c>.
        /// </value>
        public bool IsSequential { get; private set; }

        /// <summary>
        /// Executes the specified message handler.
        /// </summary>
        /// <param name="messageHandler">The message handler.</param>
        public void Execute(ITransferMessageHandler messageHandler)
        {
            // MessageHandler must be set before any NotifyProgress or NotifyError call, since
            // those forward to it without a null check.
            State = TransferState.Running;
            MessageHandler = messageHandler;
            strategy = (ICompleteParameterSetDownload)DeviceStrategyManager.GetStrategy<ICompleteParameterSetDownload>(Device);
            if (strategy == null)
            {
                MessageHandler.NotifyError(this, Resources.NoDownloadStrategy);
                State = TransferState.Failed;
                return;
            }

            // A strategy may exist yet report no support, which also fails the transfer before any
            // device state changes.
            if (!strategy.HasParameterSetDownload)
            {
                MessageHandler.NotifyError(this, Resources.NotSupported);
                State = TransferState.Failed;
                return;
            }

            // The controller is inhibited and the application stopped before writing, and only
            // when the device exposes those states with the needed access.
            if (InhibitController && ControllerState.HasControllerState(Device))
            {
                ControllerState.SetControllerState(Device, Lanrovel.Model.Device.ControllerState.Inhibit);
            }
            if (StopApplication && ApplicationState.HasApplicationState(Device) == ApplicationStateAccess.ReadWrite)
            {
                ApplicationState.SetApplicationState(Device, Lanrovel.Model.Device.ApplicationState.Stopped);
            }
            // Start and enable run after the download whatever its result, so a failed download
            // still leaves the device running if those options were set.
            bool result = strategy.DownloadParameterSet(parameterSetToLoad, values, safety, this);
            if (StartApplication && ApplicationState.HasApplicationState(Device) == ApplicationStateAccess.ReadWrite)
            {
                ApplicationState.SetApplicationState(Device, Lanrovel.Model.Device.ApplicationState.Running);
            }
            if(EnableController && ControllerState.HasControllerState(Device))
            {
                ControllerState.SetControllerState(Device, Lanrovel.Model.Device.ControllerState.Enabled);
            }

            if (result)
            {
                State = TransferState.Successful;
            }
            else
            {
                State = TransferState.Failed;
            }
        }

        /// <summary>
        /// Stops transfer and disables it's features.
        /// </summary>
        public void Abort()
        {
            // Abort before Execute has resolved a strategy does nothing and leaves the state
            // unchanged.
            if (strategy == null)
            {
                return;
            }

            strategy.Abort();

            State = TransferState.Aborted;
        }

        #region Parameters

        /// <summary>
        /// Gets or sets the device.
        /// </summary>
        /// <value>
        /// The device.
        /// </value>
        public IDevice Device { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether to inhibit controller before download.
        /// </summary>
        /// <value>
        /// The inhibit controller.
        /// </value>
        public bool InhibitController { get; internal set; }

        /// <summary>
        /// Gets or sets a value indicating whether to stop application before download.
        /// </summary>
        /// <value>
        /// The stop application.
        /// </value>
        public bool StopApplication { get; internal set; }

        /// <summary>
        /// Gets or sets a value indicating whether to start application after download.
        /// </summary>
        /// <value>
        /// The start application.
        /// </value>
        public bool StartApplication { get; internal set; }

        /// <summary>
        /// Gets or sets a value indicating whether to enable controller after download.
        /// </summary>
        /// <value>
        /// The enable controller.
        /// </value>
        public bool EnableController { get; internal set; }

        /// <summary>
        /// Gets or sets a value indicating whether to load lanrovel default setting before download.
        /// </summary>
        /// <value>
        /// The load lanrovel default setting.
        /// </value>
        public bool LoadLanrovelDefaultSetting { get; internal set; }

        /// <summary>
        /// Gets or sets a value indicating whether to save user setting after download.
        /// </summary>
        /// <value>
        /// The save user setting.
        /// </value>
        public bool SaveUserSetting { get; internal set; }

        #endregion

        #region Notifications

        /// <summary>
        /// Report progress of parameter set transfer to system.
        /// </summary>
        /// <param name="current">Current value.</param>
        /// <param name="max">Maximum value</param>
        /// <param name="message">Optional message giving additional information about transfer state</param>
        public void NotifyProgress(int current, int max, string message)
        {
            MessageHandler.NotifyProgress(this, current, max, message);
        }

        /// <summary>
        /// Report an error during parameter set transfer to system.
        /// </summary>
        /// <param name="transferError">Error object containing error description or content or null, 
        /// if no further information about error available.</param>
        public void NotifyError(object transferError)
        {
            // A null error object is reported as an empty text instead of being dropped.
            var text = "";
            if (transferError != null)
            {
                text = transferError.ToString();
            }
            MessageHandler.NotifyError(this, text);
        }

        /// <summary>
        /// Report an parameter error during parameter set transfer to system.
        /// </summary>
        /// <param name="parameterResult">Result of failed parameter write access.</param>
        public void NotifyError(IParameterResult parameterResult)
        {
            // The parameter id is formatted with the regional settings into the error resource
            // text.
            MessageHandler.NotifyError(this, String.Format(CultureSettings.RegionalSettings, Resources.ErrorWritingParameter, parameterResult.Parameter.Id));
        }

        #endregion
    }
}
