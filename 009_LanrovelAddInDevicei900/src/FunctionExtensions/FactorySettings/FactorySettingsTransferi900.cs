/*
 * Runs a factory-reset sequence on one device, following the choices held in ResetOptionSelections
 * and reporting through the ITransferMessageHandler that Execute receives. Execute steps through a
 * fixed order: inhibit the controller, remove write protection, load default or application
 * factory settings, save the parameter set, delete the logbook, then enable the controller. Each
 * selected option counts for an equal share of the progress bar. A failing step sets State to
 * Aborted and returns at once. The private helpers write parameters by index and subindex, or
 * write verified default values as one batch. The notification methods forward to MessageHandler,
 * which is only assigned inside Execute, so they work only once Execute has started.
 */
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.AddIn.DeviceI900;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.FactorySettings.Contracts.Model;
using Lanrovel.Engineering.FactorySettings.Contracts.Strategies;
using Lanrovel.Engineering.FactorySettings.Contracts.SystemFacade;
using Lanrovel.Engineering.ParameterMenu.Contracts.Model;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Services;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace Lanrovel.AddIn.Devicei900.FunctionExtensions.FactorySettings
{
    using Microsoft.Practices.Unity;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
    using Lanrovel.Engineering.FactorySettings.Contracts.Model;
    using Lanrovel.Engineering.FactorySettings.Contracts.SystemFacade;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Services;
    using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
    using Lanrovel.Model.Device;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using TransferState = Lanrovel.Engineering.DataTransferManager.Contracts.Model.TransferState;
    using Lanrovel.Engineering.ParameterMenu.Contracts.Model;
    using System.Windows.Forms;
    using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Services;
    using System.Threading;
    using Lanrovel.Engineering.FactorySettings.Contracts.Strategies;
    using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;

    /// <summary>
    /// Factory settings transfer
    /// </summary>
    public class FactorySettingsTransferi900 : IFactorySettingsTransfer, ITransfer, IFactorySettingsNotification,IParameterSetTransferNotification
    {
        #region Private fields

        /// <summary>
        /// Backing field for the lazily injected ControllerState property.
        /// </summary>
        private IControllerState controllerState;
        /// <summary>
        /// Backing field for the lazily injected DeviceStrategyManager property; Execute reads it
        /// through the property when saving user data.
        /// </summary>
        private IDeviceStrategyManager deviceStrategyManager;

        #endregion

        #region IDataTransfer Members

        /// <summary>
        /// Gets the message handler.
        /// </summary>
        /// <value>
        /// The message handler.
        /// </value>
        public ITransferMessageHandler MessageHandler { get; private set; }

        #endregion IDataTransfer Members

        #region Injected members

        /// <summary>
        /// Controller state
        /// </summary>
        [Dependency]
        public IControllerState ControllerState
        {
            // If no value has been set, SystemManager.InjectServices is called on this instance
            // and the field is then read again. A value set during that call is returned;
            // otherwise the result is still null.
            get
            {
                if (this.controllerState == null)
                {
                    SystemManager.InjectServices(this);
                }

                return this.controllerState;
            }
            // The setter is the target of the [Dependency] attribute, so injection and manual
            // assignment both land in the backing field.
            set { this.controllerState = value; }
        }

        /// <summary>
        /// Device strategy manager
        /// </summary>
        [Dependency]
        public IDeviceStrategyManager DeviceStrategyManager
        {
            // Uses the same lazy pattern as ControllerState: the first read with no value calls
            // SystemManager.InjectServices on this instance, then returns whatever the field holds
            // afterwards.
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

        #endregion Inject members

        #region Public Properties

        /// <summary>
        /// Gets the transfer state.
        /// </summary>
        public TransferState State { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is sequential.
        /// </summary>
        /// <value>
        /// <c>True</c> if this instance is sequential; otherwise, <c>false</c>.
        /// </value>
        public bool IsSequential
        {
            get { return false; }
        }

        /// <summary>
        /// Gets or sets the target device.
        /// </summary>
        /// <value>
        /// The target device.
        /// </value>
        public IDevice Device { get; set; }

        /// <summary>
        /// Gets or sets a value for the reset options
        /// </summary>
        public ResetOptionSelectioni900 ResetOptionSelections { get; set; }

        #endregion Public Properties

        #region ITransfer Members

        /// <summary>
        /// Executes the data transfer.
        /// </summary>
        /// <param name="messageHandler">The message handler.</param>
        public void Execute(ITransferMessageHandler messageHandler)
        {
            // State stays Active until the end of the method, unless an early return sets it to
            // Aborted.
            State = TransferState.Active;

            // MessageHandler must be stored before any step runs, because WriteParameter and the
            // notification callbacks report through this property rather than through the
            // parameter.
            MessageHandler = messageHandler;

            int percentIncrement = 0;
            // ResetOptionSelections must already be set; it is dereferenced here without a null
            // check. The online flag also decides between the device-write path and the offline
            // default-value path in the later steps.
            bool onlineEquipment = this.ResetOptionSelections.AppliedOnlineState == OnlineState.Online;
            if (onlineEquipment)
            {
                percentIncrement++;
            }
            if (this.ResetOptionSelections.RemoveProtection)
            {
                percentIncrement++;
            }
            if (this.ResetOptionSelections.LoadDefaultSetting == true)
            {
                percentIncrement++;
            }
            if (this.ResetOptionSelections.ApplicationLoadFactorySetting == true)
            {
                percentIncrement++;
            }
            if (this.ResetOptionSelections.SaveUserData == true)
            {
                percentIncrement++;
            }
            if (this.ResetOptionSelections.DeleteLogbook == true)
            {
                percentIncrement++;
            }
            if (this.ResetOptionSelections.EnableInverter == true)
            {
                percentIncrement++;
            }

            // Integer division gives each step's share. Example: online with RemoveProtection and
            // LoadDefaultSetting selected gives 3 steps, so 100 / 3 = 33 and the reports go 0, 33,
            // 66. The closing call then reports 100. With no steps selected, the share stays 0.
            if (percentIncrement != 0)
                percentIncrement = 100 / percentIncrement;
            else percentIncrement = 0;

            int percentage = 0;
            // This is fetched once through SystemManager rather than the injected ControllerState
            // property. The same instance serves both the inhibit step at the start and the enable
            // step at the end.
            IControllerState controllerStateService = SystemManager.GetService<IControllerState>();
            if (onlineEquipment)
            {
                if (controllerStateService != null)
                {
                    if (controllerStateService.HasControllerState(this.Device))
                    {
                        // Progress is reported before the inhibit is applied, so the value shown
                        // is the percentage reached before this step.
                        messageHandler.NotifyMessage(this, Strings.SetInhibit, false);
                        messageHandler.NotifyProgress(this, percentage, 100, Strings.SetInhibit);
                        percentage += percentIncrement;

                        controllerStateService.SetControllerState(this.Device, Lanrovel.Model.Device.ControllerState.Inhibit);
                    }
                }
            }

            // This step is silently skipped when no IWriteAccessProtectionManager service is
            // available. In that case the percentage does not advance and execution continues.
            if (this.ResetOptionSelections.RemoveProtection == true)
            {
                IWriteAccessProtectionManager writeAccessProtectionManager = SystemManager.GetService<IWriteAccessProtectionManager>();

                if (writeAccessProtectionManager != null)
                {
                    messageHandler.NotifyMessage(this, Strings.RemoveProtection, false);
                    messageHandler.NotifyProgress(this, percentage, 100, Strings.RemoveProtection);
                    percentage += percentIncrement;
                    writeAccessProtectionManager.RemoveProtection(Device);
                }
            }

            if (this.ResetOptionSelections.LoadDefaultSetting == true)
            {
                // Online, the device is sent a command through WriteParameter, which waits until
                // the written value reads back as zero. Offline, every parameter with a verified
                // default value is written instead.
                if (ResetOptionSelections.AppliedOnlineState == OnlineState.Online)
                {
                    if(WriteParameter(8226, 1))
                    {
                        messageHandler.NotifyMessage(this, Strings.LoadDefaultSettings, false);
                        messageHandler.NotifyProgress(this, percentage, 100, Strings.LoadDefaultSettings);
                        percentage += percentIncrement;
                    }
                    else
                    {
                        // Returning here skips every later step, including re-enabling the
                        // controller and the final 100 percent report.
                        State = TransferState.Aborted;
                        return;
                    }
                }
                else
                {
                    // Offline, SetAllParameterToDefaultSettings returns false only when no
                    // IIndexParameterManager service is found. That is the only way this branch
                    // aborts.
                    if(!SetAllParameterToDefaultSettings())
                    {
                        State = TransferState.Aborted;
                        return;
                    }                    
                }                
            }

            // This follows the same online and offline split as LoadDefaultSetting, with a
            // different subindex. Offline, it writes only the application parameter group rather
            // than every parameter.
            if (this.ResetOptionSelections.ApplicationLoadFactorySetting == true)
            {
                if (ResetOptionSelections.AppliedOnlineState == OnlineState.Online)
                {
                    if (WriteParameter(8226, 39))
                    {
                        messageHandler.NotifyMessage(this, Strings.ApplicationLoadFactorySetting, false);
                        messageHandler.NotifyProgress(this, percentage, 100, Strings.ApplicationLoadFactorySetting);
                        percentage += percentIncrement;
                    }
                    else
                    {
                        State = TransferState.Aborted;
                        return;
                    }
                }
                else
                {
                    if (!SetApplicationParameterToDefaultSettings())
                    {
                        State = TransferState.Aborted;
                        return;
                    }
                }
            }

            if (ResetOptionSelections.SaveUserData==true)
            {
                // The strategy is resolved per device through the lazily injected
                // DeviceStrategyManager property.
                Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies.ISaveParameterSet saveParameterSetService = this.DeviceStrategyManager.GetStrategy<Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies.ISaveParameterSet>(this.Device);   
                if (saveParameterSetService != null)
                {
                    // If the strategy exists but cannot save, or SaveParameterSet returns false,
                    // the step is passed over without aborting. The percentage then only advances
                    // when CanSaveParameterSet is true.
                    if(saveParameterSetService.CanSaveParameterSet)
                    {
                        messageHandler.NotifyMessage(this, Strings.SaveParameterSet,false);
                        messageHandler.NotifyProgress(this, percentage, 100, Strings.SaveParameterSet);
                        percentage += percentIncrement;
                        // Passing this lets the strategy report through this class's notification
                        // interface, whose methods forward to MessageHandler.
                        if(saveParameterSetService.SaveParameterSet(this))
                        {
                            Lanrovel.Engineering.ParameterSetTransfer.Contracts.Services.ISaveParameterSet saveParameterSetManager = SystemManager.GetService<Lanrovel.Engineering.ParameterSetTransfer.Contracts.Services.ISaveParameterSet>();
                            if (saveParameterSetManager != null)
                            {
                                // The save manager is told the save succeeded. The calling thread
                                // then blocks for two seconds before the logbook and enable steps
                                // run.
                                saveParameterSetManager.OnSaveParameterSetFinished(Device, true);
                                Thread.Sleep(2000);
                            }                            
                        }                        
                    }
                }
                else
                {
                    // Only a missing save strategy aborts the SaveUserData step.
                    State = TransferState.Aborted;
                    return;
                }
            }

            if (ResetOptionSelections.DeleteLogbook == true)
            {
                // Unlike WriteParameter, this helper does not poll for completion. It waits a
                // fixed time and judges success only by the write result.
                if (WriteParameterToDeleteLogbook(8226, 15))
                {
                    messageHandler.NotifyMessage(this, Strings.DeleteLogbook, false);
                    messageHandler.NotifyProgress(this, percentage, 100, Strings.DeleteLogbook);
                    percentage += percentIncrement;
                }
                else
                {
                    State = TransferState.Aborted;
                    return;
                }
            }

            // Enabling is not limited to the online state, unlike the inhibit step. It needs only
            // the controller state service and a device that reports having a controller state.
            if (ResetOptionSelections.EnableInverter == true && controllerStateService != null)
            {
                if (controllerStateService.HasControllerState(this.Device))
                {
                    messageHandler.NotifyMessage(this, Strings.Enable, false);
                    messageHandler.NotifyProgress(this, percentage, 100, Strings.Enable);
                    percentage += percentIncrement;
                    controllerStateService.SetControllerState(this.Device, Lanrovel.Model.Device.ControllerState.Enabled);
                }
            }

            // The final report always shows 100 of 100, which covers any remainder left by the
            // integer division of the step share.
            this.MessageHandler.NotifyProgress(this, 100, 100, string.Empty);

            this.State = TransferState.Finished;
        }

        /// <summary>
        /// Aborts this instance.
        /// </summary>
        public void Abort()
        {
        }

        /// <summary>
        /// Gets the ending message.
        /// </summary>
        /// <value>
        /// The ending message.
        /// </value>
        public string EndingMessage
        {
            // No ending message is supplied, so callers get null.
            get { return null; }
        }
        #endregion

        #region IMapNotification Members

        /// <summary>
        /// Notifies the progress.
        /// </summary>
        /// <param name="current">The current.</param>
        /// <param name="max">The max.</param>
        /// <param name="message">The message.</param>
        public void NotifyProgress(int current, int max, string message)
        {
            // Forwards progress from a called strategy unchanged. It throws if Execute has not yet
            // set MessageHandler.
            this.MessageHandler.NotifyProgress(this, current, max, message);
        }

        #endregion

        #region IBaseNotification Members

        /// <summary>
        /// Notifies the error.
        /// </summary>
        /// <param name="transferError">The transfer error.</param>
        public void NotifyError(object transferError)
        {
            // A null error object is sent as an empty string, so the handler always receives a
            // string.
            string error = "";
            if(transferError != null)
            {
                error = transferError.ToString();
            }
            this.MessageHandler.NotifyError(this, error);
        }

        /// <summary>
        /// Notifies the error.
        /// </summary>
        /// <param name="parameterResult">The parameter result.</param>
        public void NotifyError(IParameterResult parameterResult)
        {
            // Results without an error are ignored. Otherwise the text has the form "id - error",
            // formatted with CultureSettings.RegionalSettings.
            object error = parameterResult.Error;
            if (error != null)
            {
                this.MessageHandler.NotifyError(this, string.Format(CultureSettings.RegionalSettings, "{0} - {1}", parameterResult.Parameter.Id, error));
            }
        }

        /// <summary>
        /// Notifies the log message.
        /// </summary>
        /// <param name="message">The message.</param>
        public void NotifyLogMessage(string message)
        {
            // Log messages are passed on as non-error messages, the same way Execute reports its
            // own steps.
            this.MessageHandler.NotifyMessage(this, message, false);
        }

        #endregion IBaseNotification Members

        /// <summary>
        /// Writes the value 1 to the parameter at index and subindex, blocks for four seconds, then
        /// returns true only if the write reported no error. A failure is not forwarded to
        /// MessageHandler.
        /// </summary>
        private bool WriteParameterToDeleteLogbook(int index,int subIndex)
        {
            IIndexParameterManager parameterService = SystemManager.GetService<IIndexParameterManager>();
            var irParameter = parameterService.GetIndexParameter(this.Device, index, subIndex);
            // Convert.ChangeType turns the integer 1 into the parameter's own value type, for
            // example a byte or an unsigned integer, using invariant culture.
            var value = Convert.ChangeType(1, irParameter.ValueDataType, System.Globalization.CultureInfo.InvariantCulture);
            var irParameterValue = parameterService.CreateParameterValue(irParameter, null, value);
            var i = parameterService.Write(irParameterValue);

            Thread.Sleep(4000);

            if (!i.HasError)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the value 1 to the parameter at index and subindex, then polls it every 500 ms
        /// for up to 30 seconds. It returns true as soon as a read yields zero.
        /// </summary>
        private bool WriteParameter(int index, int subIndex)
        {
            IIndexParameterManager parameterService = SystemManager.GetService<IIndexParameterManager>();
            var irParameter = parameterService.GetIndexParameter(this.Device, index, subIndex);
            var value = Convert.ChangeType(1, irParameter.ValueDataType, CultureInfo.InvariantCulture);
            var irParameterValue = parameterService.CreateParameterValue(irParameter, null, value);
            var irParameterResult = parameterService.Write(irParameterValue);

            // A write error is sent to MessageHandler before returning false, so callers only need
            // to set State.
            if (irParameterResult.HasError)
            {
                this.MessageHandler.NotifyError(this, irParameterResult.Error.ToString());
                return false;
            }

            // The deadline is fixed before polling starts. Each pass sleeps first, so the first
            // read happens 500 ms after the write, and at most about 60 reads occur.
            DateTime dt = DateTime.Now.AddSeconds(30);

            while (DateTime.Now < dt)
            {
                System.Threading.Thread.Sleep(500);
                var irParameterResultRead = parameterService.Read(irParameter);
                if (irParameterResultRead.HasError)
                {
                    this.MessageHandler.NotifyError(this, irParameterResultRead.Error.ToString());
                    return false;
                }
                // The value read back is converted to UInt32, so it must be a non-negative number
                // that fits that range. A zero is taken as completion.
                if (Convert.ToUInt32(irParameterResultRead.ParameterValue.Value, System.Globalization.CultureInfo.InvariantCulture) == 0)
                {
                    return true;
                }
            }

            // The loop ends without a zero reading, and the handler receives the text "Timeout".
            this.MessageHandler.NotifyError(this, "Timeout");
            return false;
        }

        private bool WriteParameter(int index, int subIndex,int bitIndex,int value)
        {
            IIndexParameterManager parameterService = SystemManager.GetService<IIndexParameterManager>();
            var irParameter = parameterService.GetIndexParameter(this.Device, index, subIndex);
            if (irParameter != null)
            {
                var irParameterResult = parameterService.Read(irParameter);
                if (irParameterResult.HasError)
                {
                    return false;
                }
                int irParameterResultValue = Convert.ToInt32(irParameterResult.ParameterValue.Value);
                int bitValue = value << bitIndex;
                irParameterResultValue |= bitValue;
                var irParameterValue = parameterService.CreateParameterValue(irParameter, null, irParameterResultValue);
                var irParameterResult1 = parameterService.Write(irParameterValue);

                if (irParameterResult1.HasError)
                {
                    this.MessageHandler.NotifyError(this, irParameterResult1.Error.ToString());
                    return false;
                }
                return true;
            }
            return false;
        }

        private int ReadParameter(int index, int subIndex,int bitIndex)
        {
            IIndexParameterManager parameterService = SystemManager.GetService<IIndexParameterManager>();
            var irParameter = parameterService.GetIndexParameter(this.Device, index, subIndex);
            if (irParameter != null)
            {
                var irParameterResult = parameterService.Read(irParameter);
                if (irParameterResult.HasError)
                {
                    return 0;
                }
                int irParameterResultValue = Convert.ToInt32(irParameterResult.ParameterValue.Value);
                
                if((irParameterResultValue & (1<<bitIndex)) != 0)
                {
                    return irParameterResultValue;
                }
                else
                {
                    return 0;
                }
            }
            return 0;
        }

        /// <summary>
        /// Collects a write value for every parameter of the device whose default is verified, then
        /// writes them all in one batch call.
        /// </summary>
        private bool SetAllParameterToDefaultSettings()
        {
            bool returnValue = false;
            IIndexParameterManager indexParameterService = SystemManager.GetService<IIndexParameterManager>();
            if (indexParameterService != null)
            {
                var parameterList = indexParameterService.GetParameters(Device);

                var parameterValueList = new List<IParameterValue>();
                foreach (IParameter parameterItem in parameterList)
                {
                    // Parameters whose default value is not verified are left untouched rather
                    // than being written with an unverified value.
                    if (parameterItem.DefaultValue.IsVerified)
                    {
                        var parameterValue = indexParameterService.CreateParameterValue(parameterItem, null, parameterItem.DefaultValue.DeviceValue);
                        parameterValueList.Add(parameterValue);
                    }
                }

                // The batch write's return value is not inspected. This method therefore reports
                // true whenever the service exists.
                indexParameterService.Write(parameterValueList);
                returnValue = true;
            }

            return returnValue;
        }

        /// <summary>
        /// Looks up the device description and asks the parameter description mediator for the
        /// member ids of the group named "Has_TA_Default". It then writes the verified default of
        /// each of those parameters as one batch.
        /// </summary>
        private bool SetApplicationParameterToDefaultSettings()
        {
            IDescriptionManager descriptionManagerInterface = SystemManager.GetService<IDescriptionManager>();
            IParameterDescriptionMediator mediator = SystemManager.GetService<IParameterDescriptionMediator>();
            IDeviceDescription deviceDescription = descriptionManagerInterface.GetDescription(Device);
            ReadOnlyCollection<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterId> groupId = mediator.GetParameterGroupMemberIds(deviceDescription, "Has_TA_Default");
            IIndexParameterManager parameterService = SystemManager.GetService<IIndexParameterManager>();
            var parameterValueList = new List<IParameterValue>();
            foreach (var obj in groupId)
            {
                var irParameter = parameterService.GetParameter(this.Device, obj);
                // Only verified defaults are collected, matching SetAllParameterToDefaultSettings.
                // An empty group leads to a batch write with an empty list.
                if (irParameter.DefaultValue.IsVerified)
                {
                    var irParameterValue = parameterService.CreateParameterValue(irParameter, null, irParameter.DefaultValue.DeviceValue);
                    parameterValueList.Add(irParameterValue);
                }
            }
            parameterService.Write(parameterValueList);
            // This always returns true, so the offline ApplicationLoadFactorySetting step never
            // aborts through this method's return value.
            return true;
        }

       private IMenuDescription FindMenu(IMenuDescription menu,string menuText)
        {
            if(menu == null)
            {
                return null;
            }

            if(menu.Text == menuText)
            {
                return menu;
            }
            foreach (IMenuDescription submenu in menu.SubMenus)
            {
                IMenuDescription foundMenu = FindMenu(submenu, menuText);
                if (foundMenu != null)
                {
                    return foundMenu;
                }
            }

            return null;
        }
    }
}
