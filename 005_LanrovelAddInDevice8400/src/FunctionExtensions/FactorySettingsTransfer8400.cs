/*
 * Runs a factory reset on an 8400 device as a sequence of optional steps chosen by
 * ResetOptionSelections. The steps run in this order: inhibit the controller, reset the password,
 * load the default setting, load the saved parameter set, save the parameter set, delete the
 * logbook and reset the CAN node. Each step reports a message and a progress share through the
 * handler passed to Execute, and later pauses the thread with fixed sleeps. The notification
 * methods reuse the stored MessageHandler, and the strategies that run the work receive this
 * object as their notification sink. State ends as the value set by the last step that assigned
 * it.
 */
using Microsoft.Practices.Unity;
using System;
using System.Threading;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.FactorySettings.Contracts.Model;
using Lanrovel.Engineering.FactorySettings.Contracts.Strategies;
using Lanrovel.Engineering.FactorySettings.Contracts.SystemFacade;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Lanrovel.Engineering.Password.Contracts.Services;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Strategies;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;

namespace Lanrovel.AddIn.Device8400.FunctionExtensions
{
    public class FactorySettingsTransfer8400 : IFactorySettingsTransfer, ITransfer, IFactorySettingsNotification, IParameterSetTransferNotification
    {
        private readonly ITracing tracing;

        #region Injected Services
        private IControllerState controllerState;
        /// <summary>
        /// If the field is still null, the getter asks SystemManager.InjectServices to fill this
        /// instance, then returns the field. If injection does not set the field, the getter
        /// returns null. The same pattern applies to DeviceStrategyManager.
        /// </summary>
        [Dependency]
        public IControllerState ControllerState
        {
            get
            {
                if (controllerState == null)
                {
                    SystemManager.InjectServices(this);
                }
                return controllerState;
            }

            set
            {
                controllerState = value;
            }
        }
        private IDeviceStrategyManager deviceStrategyManager;
        [Dependency]
        public IDeviceStrategyManager DeviceStrategyManager
        {
            get
            {
                if (deviceStrategyManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return deviceStrategyManager;
            }

            set
            {
                deviceStrategyManager = value;
            }
        }
        #endregion
        public FactorySettingsTransfer8400()
        {
            tracing = SystemManager.GetTracing(this);
        }

        #region IFactorySettingsTransfer

        /// <summary>
        /// Execute sets this to Running at the start, and the later steps overwrite it with
        /// Successful or Failed.
        /// </summary>
        public TransferState State { get; private set; }

        public ITransferMessageHandler MessageHandler { get; private set; }

        public bool IsSequential
        {
            get
            {
                return false;
            }
        }

        public IDevice Device { get; set; }

        public ResetOptionSelection8400 ResetOptionSelections { get; set; }

        /// <summary>
        /// Runs synchronously on the calling thread. ResetOptionSelections and Device must both be
        /// set before the call.
        /// </summary>
        public void Execute(ITransferMessageHandler messageHandler)
        {
            State = TransferState.Running;
            MessageHandler = messageHandler;

            // Counts one base share plus one for each selected option. The base share is counted
            // even when the device has no controller state.
            int step = 0;
            step++;

            if (ResetOptionSelections.RemoveProtection)
            {
                step++;
            }
            if (ResetOptionSelections.LoadSavedParameterSet)
            {
                step++;
            }
            if (ResetOptionSelections.LoadFactorySetting)
            {
                step++;
            }
            if (ResetOptionSelections.SaveParameterSetAfterLoading)
            {
                step++;
            }
            if (ResetOptionSelections.DeleteLogbook)
            {
                step++;
            }
            if (ResetOptionSelections.CanResetNode)
            {
                step++;
            }

            // Integer division gives each step's progress share. For example, with
            // RemoveProtection and DeleteLogbook selected the count is 3, so step is 33 and
            // progress reads 0, 33 and 66 before the final 100.
            step = 100 / step;
            int currentStep = 0;

            // set controller state to 1
            if (ControllerState.HasControllerState(Device))
            {
                messageHandler.NotifyMessage(this, Strings.SetInhibit);
                messageHandler.NotifyProgress(this, currentStep, 100, Strings.SetInhibit);
                currentStep += step;

                // The inhibit request is followed by a one-second pause before any other step
                // runs.
                ControllerState.SetControllerState(Device, Lanrovel.Model.Device.ControllerState.Inhibit);

                Thread.Sleep(1000);
            }

            // reset password
            if (ResetOptionSelections.RemoveProtection)
            {
                messageHandler.NotifyMessage(this, Strings.ResetPassword);
                messageHandler.NotifyProgress(this, currentStep, 100, Strings.ResetPassword);
                currentStep += step;
                IPasswordManager passwordManager = SystemManager.GetService<IPasswordManager>();
                // State is set to Successful before the attempt. It stays Successful when there is
                // no password manager or the device lacks password or master-PIN functionality,
                // and in that case there is no pause either.
                State = TransferState.Successful;
                if ((passwordManager != null) && passwordManager.HasPasswordFunctionality(Device) && passwordManager.HasMasterPinFunctionality(Device))
                {
                        if (passwordManager.SetMasterPin(Device).HasError)
                        {
                            State = TransferState.Failed;
                        }
                        // The ten-second pause follows the master-PIN attempt whether it succeeded
                        // or failed.
                        Thread.Sleep(10000);
                }
            }

            // restore device
            if (ResetOptionSelections.LoadFactorySetting)
            {
                ISetLanrovelDefaultSetting setLanrovelDefaultSettingStrategy = DeviceStrategyManager.GetStrategy<ISetLanrovelDefaultSetting>(Device);
                // A missing strategy marks the transfer Failed, but execution continues with the
                // later steps. An unsupported strategy, by contrast, returns immediately.
                if (setLanrovelDefaultSettingStrategy == null)
                {
                    MessageHandler.NotifyError(this, Strings.NoUploadStrategy);
                    State = TransferState.Failed;
                }
                else
                {
                    if (!setLanrovelDefaultSettingStrategy.CanSetLanrovelDefaultSetting)
                    {
                        MessageHandler.NotifyError(this, Strings.NotSupported);
                        State = TransferState.Failed;
                        // Returning here skips every remaining step and the final 100% progress
                        // report. The same applies to the return after a failed
                        // SetLanrovelDefaultSetting.
                        return;
                    }

                    messageHandler.NotifyMessage(this, Strings.LoadLanrovelDefaultSetting);
                    messageHandler.NotifyProgress(this, currentStep, 100, Strings.LoadLanrovelDefaultSetting);
                    currentStep += step;

                    if (setLanrovelDefaultSettingStrategy.SetLanrovelDefaultSetting(this))
                    {
                        // State holds only the outcome of the last step that set it. A later
                        // success overwrites an earlier ParameterError, and a logbook error
                        // leaves State unchanged.
                        State = TransferState.Successful;
                    }
                    else
                    {
                        State = TransferState.Failed;
                        return;
                    }

                    Thread.Sleep(6000);
                }
            }
            
            //load saved parameter set
            if (ResetOptionSelections.LoadSavedParameterSet)
            {
                messageHandler.NotifyMessage(this, Strings.LoadUserSettings);
                messageHandler.NotifyProgress(this, currentStep, 100, Strings.LoadUserSettings);
                currentStep += step;

                // Passing this works because LoadUserSettings needs a notification that also
                // implements IParameterSetTransferNotification, which this class does.
                if (LoadUserSettings(Device, this))
                {
                    State = TransferState.Successful;
                }
                else
                {
                    State = TransferState.Failed;
                }

                Thread.Sleep(10000);
            }
            
            //save parameter set
            if (ResetOptionSelections.SaveParameterSetAfterLoading)
            {
                Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies.ISaveParameterSet saveParameterSetStrategy = DeviceStrategyManager.GetStrategy<Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies.ISaveParameterSet>(Device);

                // If no save strategy exists or it cannot save, this step is skipped without a
                // message. currentStep does not advance and State is left as it was.
                if ((saveParameterSetStrategy != null) && saveParameterSetStrategy.CanSaveParameterSet)
                {
                    messageHandler.NotifyMessage(this, Strings.SaveUserSetting);
                    messageHandler.NotifyProgress(this, currentStep, 100, Strings.SaveUserSetting);
                    currentStep += step;

                    if (saveParameterSetStrategy.SaveParameterSet(this))
                    {
                        Lanrovel.Engineering.ParameterSetTransfer.Contracts.Services.ISaveParameterSet saveParameterSetService = SystemManager.GetService<Lanrovel.Engineering.ParameterSetTransfer.Contracts.Services.ISaveParameterSet>();
                        if (saveParameterSetService != null)
                        {
                            // Listeners are told the save finished only when it succeeded. A
                            // failed save sends no notification and fails the transfer.
                            saveParameterSetService.OnSaveParameterSetFinished(Device, true);
                            Thread.Sleep(2000);
                        }
                    }
                    else
                    {
                        // A failed save sets Failed, but the logbook and CAN steps still run
                        // afterwards and may overwrite it.
                        State = TransferState.Failed;
                    }
                }
            }

            //delete logbook
            if (ResetOptionSelections.DeleteLogbook)
            {
                messageHandler.NotifyMessage(this, Strings.DeleteLogbook);
                messageHandler.NotifyProgress(this, currentStep, 100, Strings.DeleteLogbook);
                currentStep += step;

                // This step gets the strategy manager from SystemManager directly rather than
                // through the injected DeviceStrategyManager property. A missing or incapable
                // strategy skips the work, but the progress share has already been counted.
                ILogbookStrategy logbookStrategy = SystemManager.GetService<IDeviceStrategyManager>().GetStrategy<ILogbookStrategy>(Device);
                if ((logbookStrategy != null) && logbookStrategy.CanDeleteLogbook)
                {
                    var result = logbookStrategy.DeleteLogbook();
                    if (result.HasError)
                    {
                        // The error text comes from the ToString of ErrorObject, through
                        // NotifyError(object).
                        NotifyError((object)result.ErrorObject);
                    }
                    else
                    {
                        State = TransferState.Successful;
                    }
                    // The two-second pause follows the delete whether it succeeded or failed.
                    Thread.Sleep(2000);
                }
            }
            
            //reset CAN node
            if (ResetOptionSelections.CanResetNode)
            {
                messageHandler.NotifyMessage(this, Strings.ResetCanNode);
                messageHandler.NotifyProgress(this, currentStep, 100, Strings.ResetCanNode);
                currentStep += step;

                if (ResetCanNode(Device, this))
                {
                    State = TransferState.Successful;
                }
                else
                {
                    State = TransferState.Failed;
                }
            }

            // Reached only when no step returned early. It reports completion with an empty
            // message regardless of State.
            messageHandler.NotifyProgress(this, 100, 100, string.Empty);
        }

        public void Abort()
        {

        }

        public string EndingMessage
        {
            get { return null; }
        }
        #endregion

        #region IFactorySettingsNotification
        /// <summary>
        /// MessageHandler is assigned only by Execute, so these notification methods work only
        /// during or after Execute.
        /// </summary>
        public void NotifyProgress(int current, int max, string message)
        {
            MessageHandler.NotifyProgress(this, current, max, message);
        }

        public void NotifyError(object transferError)
        {
            // A null error is reported as an empty message instead of being skipped.
            string errorMessage = "";
            if (transferError != null)
            {
                errorMessage = transferError.ToString();
            }

            MessageHandler.NotifyError(this, errorMessage);
        }

        public void NotifyError(IParameterResult parameterResult)
        {
            // parameterResult itself must not be null. A result without an error produces no
            // notification, and otherwise the message is the parameter Id and the error joined by
            // " - ".
            var parameterError = parameterResult.Error;
            if (parameterError == null)
            {
                return;
            }

            MessageHandler.NotifyError(this,
                String.Format(CultureSettings.RegionalSettings, "{0} - {1}",
                parameterResult.Parameter.Id,
                parameterError));
        }

        public void NotifyLogMessage(string message)
        {
            MessageHandler.NotifyMessage(this, message);
        }
        #endregion

        /// <summary>
        /// Returns true only when both services exist, the item definition is created and the write
        /// of 1 succeeds. Only a failed write is reported to notification. Missing services or a
        /// failed item creation return false silently.
        /// </summary>
        public bool ResetCanNode(IConnectableElement device, IParameterSetTransferNotification notification)
        {
            bool result = false;

            var connectionManager = SystemManager.GetService<IConnectionManager>();
            var communicationService = SystemManager.GetService<ICommunication>();
            if ((communicationService != null) && (connectionManager != null))
            {
                IConnection connection = connectionManager.GetConnection(device);
                // Builds the item definition from the codes 2 and 0x1a as a signed byte with
                // subindex 0 on the device's connection.
                var resultCreateItem = communicationService.CreateItemDefinitionByCode(connection, 2, 0x1a, ItemDataType.SByte /*;Reset CAN node*/, 0);
                if (!resultCreateItem.HasError)
                {
                    var resultWrite = communicationService.Write(connection.Channel, resultCreateItem.ResultObject, 1);
                    if (resultWrite.HasError)
                    {
                        // The whole write result is passed on, so the message text is whatever its
                        // ToString returns.
                        notification.NotifyError((object)resultWrite);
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
        /// Writes 1 as a byte to the item with codes 2 and 6, and returns true only if the write
        /// succeeds. Missing services or a failed item creation return false without a report. A
        /// failed write is reported through a cast to IParameterSetTransferNotification, which
        /// throws if notification does not also implement that interface.
        /// </summary>
        public virtual bool LoadUserSettings(IDevice device, IFactorySettingsNotification notification)
        {
            bool retVal = false;
            var connectionManager = SystemManager.GetService<IConnectionManager>();
            var communicationService = SystemManager.GetService<ICommunication>();
            if ((communicationService != null) && (connectionManager != null))
            {
                Lanrovel.Engineering.Communication.Contracts.Model.IConnection connection = connectionManager.GetConnection(device);

                var resultCreateItem = communicationService.CreateItemDefinitionByCode(connection, 2, 6 /* load own par set */,ItemDataType.SByte, 0);
                if (!resultCreateItem.HasError)
                {
                    var resultWrite = communicationService.Write(connection.Channel, resultCreateItem.ResultObject, (Byte)1);
                    if (resultWrite.HasError)
                    {
                        ((IParameterSetTransferNotification)notification).NotifyError((object)resultWrite);
                    }
                    else
                    {
                        retVal = true;
                    }
                }
            }

            return retVal;
        }
    }
}
