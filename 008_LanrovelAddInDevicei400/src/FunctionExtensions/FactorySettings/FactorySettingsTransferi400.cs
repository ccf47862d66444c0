/*
 * Runs a reset sequence on an i400 device as a transfer job. Execute reads the flags in
 * ResetOptionSelections, sets the controller to Inhibit, and writes the selected command
 * parameters in a fixed order. It can then save the parameter set and finally set the controller
 * Online. Progress and errors go to the ITransferMessageHandler passed to Execute, which is kept
 * in MessageHandler so the notification callbacks below can forward to it. The two write helpers
 * use IIndexParameterManager and block the calling thread while the device works, and State moves
 * from Running to either Failed at the first failing step or Successful at the end.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.FactorySettings.Contracts.Model;
using Lanrovel.Engineering.FactorySettings.Contracts.SystemFacade;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Model;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Services;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using System;
using System.Threading;
using System.Globalization;

namespace Lanrovel.AddIn.Devicei400.FunctionExtensions.FactorySettings
{
    public class FactorySettingsTransferi400 : IFactorySettingsTransfer, ITransfer, IFactorySettingsNotification
                                               , IParameterSetTransferNotification
    {
        /// <summary>
        /// Backing fields that Unity fills through the Dependency properties, or that the getters
        /// fill on demand.
        /// </summary>
        private IControllerState controllerState;
        private IDeviceStrategyManager deviceStrategyManager;

        #region ITransfer

        public ITransferMessageHandler MessageHandler
        {
            get; private set;
        }
   
        [Dependency]
        public IControllerState ControllerState
        {
            get
            {
                // If nothing was injected yet, asks SystemManager to inject this object's
                // dependencies, so the property also works when the object was not built by the
                // container.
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
         
        [Dependency]
        public IDeviceStrategyManager DeviceStrategyManager
        {
            get
            {
                // Same on-demand injection as ControllerState.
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

        public TransferState State
        {
            get;
            private set;
        }

        public bool IsSequential
        {
            get
            {
                return false;
            }
        }

        public IDevice Device
        {
            get;
            set;
        }

        /// <summary>
        /// Must be set before Execute, which reads its flags without a null check.
        /// </summary>
        public ResetOptionSelectioni400 ResetOptionSelections
        {
            get;
            set;                                       
        }

        public void Execute(ITransferMessageHandler messageHandler)
        {
            State = TransferState.Running;

            MessageHandler = messageHandler;

            // Starts at 1 for the inhibit step, then adds one per selected flag among six;
            // SaveParameterSetAfterLoading is not counted.
            var count = 0;
            count++;
            if (ResetOptionSelections.LoadSavedParameterSet)
            {
                count++;
            }
            if (ResetOptionSelections.LoadOemParameterSet)
            {
                count++;
            }
            if (ResetOptionSelections.LoadFactorySetting)
            {
                count++;
            }
            if (ResetOptionSelections.DeleteLogbook)
            {
                count++;
            }
            if (ResetOptionSelections.DeletePLCApplication)
            {
                count++;
            }
            if (ResetOptionSelections.Enable)
            {
                count++;
            }

            // Integer share of progress per step; count is at least 1, so the division is defined.
            // Example: with LoadFactorySetting and Enable selected, count is 3 and each step adds
            // 100 / 3 = 33.
            count = 100 / count;

            var progress = 0;
            // Taken from SystemManager rather than the ControllerState property; if it is null or
            // the device has no controller state, both the inhibit and the enable steps are
            // skipped.
            var controllerStateService = SystemManager.GetService<IControllerState>();


            //Set Inhibit
            if (controllerStateService != null && controllerStateService.HasControllerState(this.Device))
            {
                messageHandler.NotifyMessage(this, Strings.SetInhibit, false);
                messageHandler.NotifyProgress(this, progress, 100, Strings.SetInhibit);
                progress += count;
                // Inhibit is set before any command parameter is written, and only the Enable step
                // at the end sets Online again.
                controllerStateService.SetControllerState(this.Device, Lanrovel.Model.Device.ControllerState.Inhibit);
            }

            //b) Load Saved Parameter Set
            if (ResetOptionSelections.LoadSavedParameterSet)
            {
                // Writes 1 to index 8226 with this subindex and waits until the device reads back
                // 0; later steps use the same index with other subindices. On failure Execute
                // returns at once, so later steps, including Enable, do not run and no final
                // progress is sent.
                if (WriteParameter(8226, 4))
                {
                    messageHandler.NotifyMessage(this, Strings.LoadSavedParameterSet, false);
                    messageHandler.NotifyProgress(this, progress, 100, Strings.LoadSavedParameterSet);
                    progress += count;
                }
                else
                {
                    State = TransferState.Failed;
                    return;
                }
            }

            //c) Load OEM parameter Set
            if (ResetOptionSelections.LoadOemParameterSet)
            {
                if (WriteParameter(8226, 5))
                {
                    messageHandler.NotifyMessage(this, Strings.LoadOemParameterSet, false);
                    messageHandler.NotifyProgress(this, progress, 100, Strings.LoadOemParameterSet);
                    progress += count;
                }
                else
                {
                    State = TransferState.Failed;
                    return;
                }
            }

            //d) Load factory setting
            if (ResetOptionSelections.LoadFactorySetting)
            {
                if (WriteParameter(8226, 1))
                {
                    messageHandler.NotifyMessage(this, Strings.LoadFactorySetting, false);
                    messageHandler.NotifyProgress(this, progress, 100, Strings.LoadFactorySetting);
                    progress += count;
                }
                else
                {
                    State = TransferState.Failed;
                    return;
                }
            }

            //e) Save Parameter Set
            if (ResetOptionSelections.SaveParameterSetAfterLoading)
            {
                // Looked up per device. A missing strategy fails the transfer, while
                // CanSaveParameterSet being false skips the step and a false result from
                // SaveParameterSet does not fail it.
                var saveParameterSetStrategyService = DeviceStrategyManager.GetStrategy<Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies.ISaveParameterSet>(this.Device);
                if (saveParameterSetStrategyService != null)
                {
                    if (saveParameterSetStrategyService.CanSaveParameterSet)
                    {
                        messageHandler.NotifyMessage(this, Strings.SaveParameterSet, false);
                        messageHandler.NotifyProgress(this, progress, 100, Strings.SaveParameterSet);
                        progress += count;
                        // Passes this object as the notification target, so the strategy's
                        // progress, error and log callbacks reach MessageHandler through the
                        // methods below.
                        var success = saveParameterSetStrategyService.SaveParameterSet(this);
                        if (success)
                        {
                            var saveParameterSetNotificationService = SystemManager.GetService<Lanrovel.Engineering.ParameterSetTransfer.Contracts.Services.ISaveParameterSet>();
                            if (saveParameterSetNotificationService != null)
                            {
                                saveParameterSetNotificationService.OnSaveParameterSetFinished(this.Device, success);
                                // Fixed two second pause after the finished notification, before
                                // the next step starts.
                                Thread.Sleep(2000);
                            }
                        }
                    }
                }
                else
                {
                    State = TransferState.Failed;
                    return;
                }
            }

            //f) Delete logbook
            if (ResetOptionSelections.DeleteLogbook)
            {
                // Uses the fixed-wait helper on index 8198, subindex 3, which does not poll for
                // completion.
                if (WriteParameterToDeleteLogbook(8198, 3))
                {
                    messageHandler.NotifyMessage(this, Strings.DeleteLogbook, false);
                    messageHandler.NotifyProgress(this, progress, 100, Strings.DeleteLogbook);                                                           
                }
                else
                {
                    State = TransferState.Failed;
                    return;
                }
            }

            //g) Delete PLC application
            if (ResetOptionSelections.DeletePLCApplication)
            {
                if (WriteParameter(8226, 49))
                {
                    messageHandler.NotifyMessage(this, Strings.DeletePLCApplication, false);
                    messageHandler.NotifyProgress(this, progress, 100, Strings.DeletePLCApplication);
                }
                else 
                {
                    State = TransferState.Failed;
                    return;
                }
            }

            //h) Release Inhibit
            if (ResetOptionSelections.Enable)
            {
                if (controllerStateService != null && controllerStateService.HasControllerState(this.Device))
                {
                    messageHandler.NotifyMessage(this, Strings.Enable, false);
                    messageHandler.NotifyProgress(this, progress, 100, Strings.Enable);
                    progress += count;
                    controllerStateService.SetControllerState(this.Device, Lanrovel.Model.Device.ControllerState.Online);
                }
            }

            // Sent only when every selected step passed; it forces the bar to 100 whatever the
            // rounded per-step shares added up to.
            messageHandler.NotifyProgress(this, 100, 100, string.Empty);

            State = TransferState.Successful;

        }

        public void Abort()
        {
        }

        public string EndingMessage
        {
            get { return null; }
        }

        /// <summary>
        /// Forwards to MessageHandler, so it relies on Execute having stored the handler first.
        /// </summary>
        public void NotifyProgress(int current, int max, string message)
        {
            MessageHandler.NotifyProgress(this, current, max, message);
        }

        public void NotifyError(object transferError)
        {
            // A null error is still reported, as an empty string.
            var errorString = "";
            if (transferError != null)
            {
                errorString = transferError.ToString();
            }

            this.MessageHandler.NotifyError(this, errorString);
        }

        public void NotifyError(IParameterResult parameterResult)
        {
            // Results without an Error are ignored; otherwise the message is the parameter id and
            // the error joined by " - ", formatted with the regional settings.
            var error = parameterResult.Error;
            if (error == null)
            {
                return;
            }
            this.MessageHandler.NotifyError(this, String.Format(CultureSettings.RegionalSettings, "{0} - {1}",
                parameterResult.Parameter.Id, error));
        }

        public void NotifyLogMessage(string message)
        {
            this.MessageHandler.NotifyMessage(this, message, false);
        }

        #endregion ITransfer

        /// <summary>
        /// Writes 0, converted to the parameter's data type, then sleeps a fixed four seconds
        /// without reading back. Returns false on a write error but does not report it to
        /// MessageHandler.
        /// </summary>
        private bool WriteParameterToDeleteLogbook(int index, int subIndex)
        {
            var parameterManager = SystemManager.GetService<IIndexParameterManager>();
            var inParameter = parameterManager.GetIndexParameter(Device, index, subIndex);
            // ChangeType gives the value the parameter's declared type before CreateParameterValue
            // builds the write value.
            var inValue = Convert.ChangeType(0, inParameter.ValueDataType, CultureInfo.InvariantCulture);
            var wParameterValue = parameterManager.CreateParameterValue(inParameter, null, inValue);
            var wResult = parameterManager.Write(wParameterValue);
            Thread.Sleep(4000);

            if (!wResult.HasError) return true;
            
            return false;
        }

        /// <summary>
        /// Writes 1, converted to the parameter's data type, then waits for the device to reset the
        /// value to 0. Write and read errors are reported to MessageHandler before returning false.
        /// </summary>
        private bool WriteParameter(int index, int subIndex)
        {
            var parameterManager = SystemManager.GetService<IIndexParameterManager>();
            var inParameter = parameterManager.GetIndexParameter(Device, index, subIndex);
            var inValue = Convert.ChangeType(1, inParameter.ValueDataType, CultureInfo.InvariantCulture);
            var wParameterValue = parameterManager.CreateParameterValue(inParameter, null, inValue);
            var wResult = parameterManager.Write(wParameterValue);

            if (wResult.HasError)
            {
                this.MessageHandler.NotifyError(this, wResult.Error.ToString());
                return false;
            }
            

            // Polls every 500 ms until 30 seconds have passed, which gives about 60 reads; a read
            // value of 0 ends the wait with success.
            var timeout = DateTime.Now.AddSeconds(30);

            while (DateTime.Now < timeout)
            {
                Thread.Sleep(500);

                var rPatameterResult = parameterManager.Read(inParameter);
                if (rPatameterResult.HasError)
                {
                    this.MessageHandler.NotifyError(this, rPatameterResult.Error.ToString());
                    return false;
                }

                var rvalue = Convert.ToUInt32(rPatameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
                if (rvalue == 0)
                {
                    return true;
                }

                
            }

            // Reached only when the value did not return to 0 before the timeout.
            this.MessageHandler.NotifyError(this, "Timeout");
            return false;
        }

    }
}
