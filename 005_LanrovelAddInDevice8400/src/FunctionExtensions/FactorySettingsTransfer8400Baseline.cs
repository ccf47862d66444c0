/*
 * Carries out a factory-settings reset on a device as a sequence of optional steps chosen through
 * ResetOptionSelections. In order, these are: inhibit the controller, load the default setting,
 * load the saved parameter set, save the parameter set, delete the logbook and run ResetCanNode.
 * Execute drives the steps, reports progress and messages to the handler it receives, and stores
 * that handler so the notification callbacks can report through it. Services come either from lazy
 * injection in property getters or from direct service lookups.
 */
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.FactorySettings.Contracts.Model;
using Lanrovel.Engineering.FactorySettings.Contracts.SystemFacade;
using Lanrovel.Engineering.FactorySettings.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Strategies;
using Lanrovel.Model.Device;
using System.Threading;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using IControllerState = Lanrovel.Engineering.Device.Contracts.Services.IControllerState;

namespace Lanrovel.AddIn.Device8400.FunctionExtensions
{
    public class FactorySettingsTransfer8400Baseline : IFactorySettingsTransfer, ITransfer, IFactorySettingsNotification, IParameterSetTransferNotification
    {
        private readonly Engineering.ITracing tracing;
        private IControllerState controllerState;
        private IDeviceStrategyManager deviceStrategyManager;
 

        public FactorySettingsTransfer8400Baseline()
        {
            this.tracing = Engineering.SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Set only inside Execute. It stays Running when none of the steps that ran records an
        /// outcome, for example when only the controller inhibit runs. Otherwise it holds the
        /// outcome of the last step that set it.
        /// </summary>
        public TransferState State { get; private set; }

        public bool IsSequential
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Null until Execute runs, so NotifyProgress, NotifyError and NotifyLogMessage can only
        /// report during or after Execute.
        /// </summary>
        public ITransferMessageHandler MessageHandler { get; private set; }
      
        public IDevice Device { get; set; }

        /// <summary>
        /// Must be set before Execute, which reads its flags without a null check.
        /// </summary>
        public ResetOptionSelection8400Baseline ResetOptionSelections{get; set;}

        /// <summary>
        /// On a read with no stored value, asks the system manager to inject services into this
        /// instance and then returns whatever the field holds. DeviceStrategyManager below works
        /// the same way.
        /// </summary>
        [Microsoft.Practices.Unity.DependencyAttribute()]
        public IControllerState ControllerState
        {
            get
            {
                if (this.controllerState == null)
                {
                    Lanrovel.Engineering.SystemManager.InjectServices(this);
                }

                return this.controllerState;
            }
            set
            {
                this.controllerState = value;
            }
        }

        [Microsoft.Practices.Unity.DependencyAttribute()]
        public IDeviceStrategyManager DeviceStrategyManager
        {
            get
            {
                if (this.deviceStrategyManager == null)
                {
                    Lanrovel.Engineering.SystemManager.InjectServices(this);
                }

                return this.deviceStrategyManager;
            }
            set
            {
                this.deviceStrategyManager = value;
            }
        }

        public void Execute(ITransferMessageHandler messageHandler)
        {
            this.State = TransferState.Running;
            this.MessageHandler = messageHandler;
            // The step count starts at one for the controller inhibit and adds one per selected
            // option; each step's share is 100 divided by that count using integer division.
            // Example: LoadFactorySetting and DeleteLogbook selected gives 3 steps at 33 each, so
            // a device with controller state reports 0, 33 and 66 before the closing 100. Without
            // controller state the inhibit share is still counted, but the first selected step
            // reports at 0.
            int stepOneHundredPercent = 0;
            stepOneHundredPercent++;

            if (this.ResetOptionSelections.LoadSavedParameterSet)
            {
                stepOneHundredPercent++;
            }

            if (this.ResetOptionSelections.LoadFactorySetting)
            {
                stepOneHundredPercent++;
            }

            if (this.ResetOptionSelections.SaveParameterSetAfterLoading)
            {
                stepOneHundredPercent++;
            }

            if (this.ResetOptionSelections.DeleteLogbook)
            {
                stepOneHundredPercent++;
            }          
            
            if (this.ResetOptionSelections.CanResetNode)
            {
                stepOneHundredPercent++;
            }

            stepOneHundredPercent = 100 / stepOneHundredPercent;
            int step = 0;

            // Only devices that report a controller state are inhibited, and this happens before
            // any reset step.
            if (this.ControllerState.HasControllerState(this.Device))
            {
                messageHandler.NotifyMessage(this, Strings.SetInhibit);
                messageHandler.NotifyProgress(this, step, 100, Strings.SetInhibit);
                step = step + stepOneHundredPercent;
                this.ControllerState.SetControllerState(this.Device, Model.Device.ControllerState.Inhibit);
                Thread.Sleep(1000);
            }

            if (this.ResetOptionSelections.LoadFactorySetting)
            {
                // The default setting is loaded through a device strategy. Without one, an error
                // is reported, State is Failed and the following steps still run. An unsupported
                // strategy or a failed load ends Execute at once, without the closing progress
                // report.
                ISetLanrovelDefaultSetting setLanrovelDefaultSetting = DeviceStrategyManager.GetStrategy<ISetLanrovelDefaultSetting>(this.Device);

                if (setLanrovelDefaultSetting == null)
                {
                    MessageHandler.NotifyError(this, Strings.NoUploadStrategy);
                    this.State = TransferState.Failed;
                }
                else
                {
                    if (!setLanrovelDefaultSetting.CanSetLanrovelDefaultSetting)
                    {
                        MessageHandler.NotifyError(this, Strings.NotSupported);
                        this.State = TransferState.Failed;
                        return;
                    }

                    messageHandler.NotifyMessage(this, Strings.LoadLanrovelDefaultSetting);
                    messageHandler.NotifyProgress(this, step, 100, Strings.LoadLanrovelDefaultSetting);
                    step = step + stepOneHundredPercent;
                    // Passes this transfer as the notification target, so the strategy's reports
                    // go through MessageHandler.
                    if (setLanrovelDefaultSetting.SetLanrovelDefaultSetting(this))
                    {
                        this.State = TransferState.Successful;
                    }
                    else
                    {
                        this.State = TransferState.Failed;
                        return;
                    }

                    Thread.Sleep(6000);
                }
            }

            if (this.ResetOptionSelections.LoadSavedParameterSet)
            {
                messageHandler.NotifyMessage(this, Strings.LoadUserSettings);
                messageHandler.NotifyProgress(this, step, 100, Strings.LoadUserSettings);
                step = step + stepOneHundredPercent;
                // LoadUserSettings is virtual, so a derived transfer can change how saved settings
                // are loaded. A failure marks State as Failed, and the later steps still run.
                if (this.LoadUserSettings(this.Device, this))
                {
                    this.State = TransferState.Successful;
                }
                else
                {
                    this.State = TransferState.Failed;
                }

                Thread.Sleep(10000);
            }
            
            if (this.ResetOptionSelections.SaveParameterSetAfterLoading)
            {
                // A missing or unsupported save strategy skips the step silently, without
                // advancing the progress step or changing State.
                ISaveParameterSet saveParameterSet = DeviceStrategyManager.GetStrategy<ISaveParameterSet>(this.Device);

                if (saveParameterSet != null && saveParameterSet.CanSaveParameterSet)
                {
                    messageHandler.NotifyMessage(this, Strings.SaveUserSetting);
                    messageHandler.NotifyProgress(this, step, 100, Strings.SaveUserSetting);
                    step = step + stepOneHundredPercent;
                    if (saveParameterSet.SaveParameterSet(this))
                    {
                        // After a successful save, the parameter-set service, when one is
                        // registered, is told the save finished for this device.
                        Lanrovel.Engineering.ParameterSetTransfer.Contracts.Services.ISaveParameterSet saveParameterSetService = Lanrovel.Engineering.SystemManager.GetService<Lanrovel.Engineering.ParameterSetTransfer.Contracts.Services.ISaveParameterSet>();
                        if (saveParameterSetService != null)
                        {
                            saveParameterSetService.OnSaveParameterSetFinished(this.Device, true);
                            Thread.Sleep(2000);
                        }
                    }
                    else
                    {
                        this.State = TransferState.Failed;
                    }
                }
            }

            if (this.ResetOptionSelections.DeleteLogbook)
            {
                messageHandler.NotifyMessage(this, Strings.DeleteLogbook);
                messageHandler.NotifyProgress(this, step, 100, Strings.DeleteLogbook);
                step = step + stepOneHundredPercent;
                // The logbook strategy comes from a service lookup rather than the
                // DeviceStrategyManager property. A delete error goes to NotifyError(object),
                // which reports its text, and leaves State unchanged.
                ILogbookStrategy logbookStrategy = Engineering.SystemManager.GetService<IDeviceStrategyManager>().GetStrategy<ILogbookStrategy>(this.Device);
                if (logbookStrategy != null && logbookStrategy.CanDeleteLogbook)
                {
                    var resultRequest = logbookStrategy.DeleteLogbook();
                    if (resultRequest.HasError)
                    {
                        this.NotifyError(resultRequest.ErrorObject);
                    }
                    else
                    {
                        this.State = TransferState.Successful;
                    }

                    Thread.Sleep(2000);
                }
            }

            if (this.ResetOptionSelections.CanResetNode)
            {
                messageHandler.NotifyMessage(this, Strings.ResetCanNode);
                messageHandler.NotifyProgress(this, step, 100, Strings.ResetCanNode);
                step = step + stepOneHundredPercent;
                if (this.ResetCanNode(this.Device, this))
                {
                    this.State = TransferState.Successful;
                }
                else
                {
                    this.State = TransferState.Failed;
                }
            }

            // Reached only when no step returned early; it reports 100 with an empty message.
            messageHandler.NotifyProgress(this, 100, 100, string.Empty); 
        }

        /// <summary>
        /// Does nothing, so a running Execute cannot be stopped through this call.
        /// </summary>
        public void Abort()
        {
        }

        public string EndingMessage
        {
            get 
            {
                return null; 
            }
        }

        public void NotifyProgress(int current, int max, string message)
        {
            this.MessageHandler.NotifyProgress(this, current, max, message);
        }

        /// <summary>
        /// A null error is reported as empty text; otherwise its ToString is used.
        /// </summary>
        public void NotifyError(object transferError)
        {
            string errorText = string.Empty;
            if (transferError != null)
            {
                errorText = transferError.ToString();
            }

            this.MessageHandler.NotifyError(this, errorText);
        }

        /// <summary>
        /// Results without an error are ignored. Otherwise the message joins the parameter id and
        /// the error as "{id} - {error}", formatted with the regional settings.
        /// </summary>
        public void NotifyError(Engineering.Parameter.Contracts.Model.IParameterResult parameterResult)
        {
            var error = parameterResult.Error;
            if (error == null)
            {
                return;
            }

            this.MessageHandler.NotifyError(this, string.Format(Engineering.CultureSettings.RegionalSettings, "{0} - {1}", parameterResult.Parameter.Id, error));
        }

        public void NotifyLogMessage(string message)
        {
            this.MessageHandler.NotifyMessage(this, message);
        }

        /// <summary>
        /// Writes the value 1 to the item defined from the given codes over the device's connection
        /// channel. Returns false with no report when either service is missing or the item
        /// definition has an error; only a failed write is passed to the notification.
        /// </summary>
        public bool ResetCanNode(IDevice device, IParameterSetTransferNotification notification)
        {
            bool result = false;
            IConnectionManager connectionManager = Lanrovel.Engineering.SystemManager.GetService<IConnectionManager>();
            ICommunication communication = Lanrovel.Engineering.SystemManager.GetService<ICommunication>();
            if (communication != null && connectionManager!=null)
            {
                IConnection connection = connectionManager.GetConnection(device);
                var resultDefinition = communication.CreateItemDefinitionByCode(connection, 2, 26, Engineering.Communication.Contracts.Model.ItemDataType.SByte, 0);
                if (!resultDefinition.HasError)
                {
                    var resultWrite = communication.Write(connection.Channel, resultDefinition.ResultObject, 1);
                    if (resultWrite.HasError)
                    {
                        notification.NotifyError(resultWrite);
                    }
                    else
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Follows the same path as ResetCanNode with a different item and a byte value of 1. The
        /// notification must also implement IParameterSetTransferNotification, because a write
        /// error is reported through a cast to that interface; Execute passes this transfer, which
        /// implements both.
        /// </summary>
        public virtual bool LoadUserSettings(IDevice device, IFactorySettingsNotification notification)
        {
            bool result = false;
            IConnectionManager connectionManager = Lanrovel.Engineering.SystemManager.GetService<IConnectionManager>();
            ICommunication communication = Lanrovel.Engineering.SystemManager.GetService<ICommunication>();
            if (communication != null && connectionManager != null)
            {
                IConnection connection = connectionManager.GetConnection(device);
                var resultDefinition = communication.CreateItemDefinitionByCode(connection, 2, 2, Engineering.Communication.Contracts.Model.ItemDataType.SByte, 0);
                if (!resultDefinition.HasError)
                {
                    var resultWrite = communication.Write(connection.Channel, resultDefinition.ResultObject, (byte)0x01);
                    if (resultWrite.HasError)
                    {
                        ((IParameterSetTransferNotification)notification).NotifyError(resultWrite);
                    }
                    else
                    {
                        result = true;
                    }
                }
            }

            return result;
        }
    }
}
