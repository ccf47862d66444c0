using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.FactorySettings.Contracts.Strategies;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Model;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;

namespace Lanrovel.Implementations.ParameterSetTransfer
{
    /// <summary>
    /// A parameter download run that can load factory defaults first and save user settings and
    /// refresh IO-Link data afterwards.
    /// </summary>
    public class ParameterSetDownloadTransfer : IParameterSetDownloadTransfer, IParameterSetTransferNotification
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

        private ISaveParameterSet saveParameterSet;

        private ISetLanrovelDefaultSetting setLanrovelDefaultSetting;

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

        private IParameterSetDownload strategy;

        private Dictionary<int, ReadOnlyCollection<IParameterValue>> values;

        private int parameterSetToLoad;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterSetDownloadTransfer"/> class.
        /// </summary>
        public ParameterSetDownloadTransfer(IDevice device)
        {
            State = TransferState.Initialized;
            Device = device;
            // The sequential check is shared with the complete download transfer.
            IsSequential = CompleteParameterSetDownloadTransfer.IsSequentialDevice(device);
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
        public void StoreValues(int parameterSet, Dictionary<int, IEnumerable<IParameterValue>> parameterValues)
        {
            if (strategy != null)
            {
                throw new InvalidOperationException("Transfer already started.");
            }
            parameterSetToLoad = parameterSet;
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
            State = TransferState.Running;
            MessageHandler = messageHandler;
            // Example: sets {1: 3 values, 2: null, 3: 0 values} give sum 3; null collections are
            // skipped, and only a total of 0 fails the transfer.
            int sum = 0;
            // Execute assumes StoreValues ran first; otherwise values is null and this throws.
            foreach (ReadOnlyCollection<IParameterValue> collection in values.Values)
            {
                if (collection != null)
                {
                    sum += collection.Count;
                }
            }

            if (sum == 0)
            {
                MessageHandler.NotifyError(this, Resources.NoParameterValues);
                State = TransferState.Failed;
                return;
            }

            strategy = (IParameterSetDownload)DeviceStrategyManager.GetStrategy<IParameterSetDownload>(Device);
            if (strategy == null)
            {
                MessageHandler.NotifyError(this, Resources.NoDownloadStrategy);
                State = TransferState.Failed;
                return;
            }

            if (!strategy.HasParameterSetDownload)
            {
                MessageHandler.NotifyError(this, Resources.NotSupported);
                State = TransferState.Failed;
                return;
            }

            if (InhibitController && ControllerState.HasControllerState(Device))
            {
                ControllerState.SetControllerState(Device, Lanrovel.Model.Device.ControllerState.Inhibit);
            }
            if (StopApplication && ApplicationState.HasApplicationState(Device) == ApplicationStateAccess.ReadWrite)
            {
                ApplicationState.SetApplicationState(Device, Lanrovel.Model.Device.ApplicationState.Stopped);
            }
            // Stays true when defaults are not requested, so the download goes ahead.
            bool result = true;

            if (LoadLanrovelDefaultSetting)
            {
                // When defaults are requested but cannot be set, result stays false and the
                // download is skipped entirely.
                result = false;
                this.setLanrovelDefaultSetting = (ISetLanrovelDefaultSetting)DeviceStrategyManager.GetStrategy<ISetLanrovelDefaultSetting>(Device);
                if (setLanrovelDefaultSetting != null && setLanrovelDefaultSetting.CanSetLanrovelDefaultSetting)
                {
                    MessageHandler.NotifyMessage(this, Resources.LoadLanrovelDefaultSetting, false);
                    result = setLanrovelDefaultSetting.SetLanrovelDefaultSetting(this);
                }
            }

            bool errorOcurred = false;

            // The application start, controller enable and IO-Link refresh sit inside this branch,
            // so a skipped download leaves the controller inhibited and the application stopped.
            if (result)
            {
                // Despite its name, errorOcurred holds the strategy's result; true leads to
                // Finished.
                errorOcurred = strategy.DownloadParameterSet(parameterSetToLoad, values, this);

                // Saving is attempted after the download whatever its outcome; the finished
                // notification goes out only when the save itself reports true.
                if (SaveUserSetting)
                {
                    this.saveParameterSet = (ISaveParameterSet)DeviceStrategyManager.GetStrategy<ISaveParameterSet>(Device);
                    if (saveParameterSet != null && saveParameterSet.CanSaveParameterSet)
                    {
                        MessageHandler.NotifyMessage(this, Resources.SaveUserSetting, false);
                        if (saveParameterSet.SaveParameterSet(this))
                        {
                            Engineering.ParameterSetTransfer.Contracts.Services.ISaveParameterSet service = SystemManager.GetService<Engineering.ParameterSetTransfer.Contracts.Services.ISaveParameterSet>();
                            if (service != null)
                            {
                                service.OnSaveParameterSetFinished(Device, true);
                            }
                        }
                    }
                }
                if (StartApplication && ApplicationState.HasApplicationState(this.Device) == ApplicationStateAccess.ReadWrite)
                {
                    ApplicationState.SetApplicationState(this.Device, Lanrovel.Model.Device.ApplicationState.Running);
                }
                if (EnableController && ControllerState.HasControllerState(this.Device))
                {
                    ControllerState.SetControllerState(this.Device, Lanrovel.Model.Device.ControllerState.Enabled);
                }

                Engineering.IoLink.Contracts.Services.IIoLinkConfigurationManager oln = SystemManager.GetService<Engineering.IoLink.Contracts.Services.IIoLinkConfigurationManager>();
                // For IO-Link masters, IODD assignments are refreshed before mapping observation
                // restarts and the parameter model extension is rebuilt, so they reflect the newly
                // written values.
                if ((oln != null) && (oln.IsIoLinkMaster(Device)))
                {
                    Engineering.IoLink.Contracts.Services.ITerminalFunctionIdentification iFuncId = SystemManager.GetService<Engineering.IoLink.Contracts.Services.ITerminalFunctionIdentification>();
                    if (iFuncId != null)
                    {
                        iFuncId.RefreshIoddAssignments(Device);
                        Engineering.IoLink.Contracts.Services.IIoLinkMappingObserver iomapObserver = SystemManager.GetService<Engineering.IoLink.Contracts.Services.IIoLinkMappingObserver>();
                        if (iomapObserver != null)
                        {
                            iomapObserver.StartObservation(Device);
                        }
                        Engineering.Parameter.Contracts.Services.IParameterManager pm = SystemManager.GetService<Engineering.Parameter.Contracts.Services.IParameterManager>();
                        if (pm != null)
                        {
                            pm.RefreshParameterModelExtension(Device);
                        }
                    }
                }
            }
            if (errorOcurred)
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
            MessageHandler.NotifyError(this, String.Format(CultureSettings.RegionalSettings, Resources.ErrorWritingParameter, parameterResult.Parameter.Id));
        }

        #endregion
    }
}
