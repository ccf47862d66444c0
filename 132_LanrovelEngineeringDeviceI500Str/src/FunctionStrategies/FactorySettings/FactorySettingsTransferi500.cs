/*
 * Runs a reset job on an i500 device as a transfer. Execute works through the flags in
 * ResetOptionSelections in a fixed order: it inhibits the controller, removes protection, starts
 * device-side loads through index parameters, optionally saves the parameter set, clears the
 * logbook and PLC application, and finally enables the controller. Each device-side command goes
 * through WriteParameter, which writes 1 to an index and subindex and polls until the device reads
 * back 0. The bit helpers read or patch a single bit of another parameter. Progress and errors go
 * to the handler that Execute stores in MessageHandler, and the notification callbacks forward
 * into that same handler. A failed step sets State to ERROR and returns at once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading;
using Lanrovel.AddIn.Devicei500.FunctionExtensions.FactorySettings;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.DeviceI500.Strategies.Properties;
using Lanrovel.Engineering.FactorySettings.Contracts.Model;
using Lanrovel.Engineering.FactorySettings.Contracts.SystemFacade;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Services;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Engineering.DeviceI500.Strategies.FunctionStrategies.FactorySettings;

/// <summary>
///     Class for Factory setting Transfer for i500
/// </summary>

public class FactorySettingsTransferi500 : IFactorySettingsTransfer, ITransfer, IFactorySettingsNotification, IParameterSetTransferNotification
{
    /// <summary>
    /// Backing fields for the [Dependency] properties below. Each is filled either by its setter or
    /// by SystemManager.InjectServices when its getter first finds it null.
    /// </summary>
    private IControllerState controllerState;

    private IDeviceStrategyManager deviceStrategyManager;

    private IIoLinkConfigurationManager ioLinkConfigurationManager;

    private ITerminalFunctionIdentification terminalFunctionIdentification;

    private IIoLinkDeviceDescriptionManager ioLinkDeviceDescriptionManager;

    /// <summary>
    ///     get the controller state updater
    /// </summary>

    [Dependency]
    public IControllerState ControllerState
    {
        // Lazy getter: when the field is null, it asks SystemManager to inject services into this
        // whole instance, which may fill the other dependency fields too. It then returns whatever
        // the field holds afterwards.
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

    /// <summary>
    ///     gets or sets the device strategy manager
    /// </summary>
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

    /// <summary>
    ///     get the ioLinkConfigurationManager
    /// </summary>
    [Dependency]
    public IIoLinkConfigurationManager IoLinkConfigurationManager
    {
        get
        {
            if (ioLinkConfigurationManager == null)
            {
                SystemManager.InjectServices(this);
            }
            return ioLinkConfigurationManager;
        }
        set
        {
            ioLinkConfigurationManager = value;
        }
    }

    /// <summary>
    ///     get the terminalFunctionIdentificationManager
    /// </summary>
    [Dependency]
    public ITerminalFunctionIdentification TerminalFunctionIdentification
    {
        get
        {
            if (terminalFunctionIdentification == null)
            {
                SystemManager.InjectServices(this);
            }
            return terminalFunctionIdentification;
        }
        set
        {
            terminalFunctionIdentification = value;
        }
    }

    /// <summary>
    ///     get the ioLinkDeviceDescriptionManager
    /// </summary>
    [Dependency]
    public IIoLinkDeviceDescriptionManager IoLinkDeviceDescriptionManager
    {
        get
        {
            if (ioLinkDeviceDescriptionManager == null)
            {
                SystemManager.InjectServices(this);
            }
            return ioLinkDeviceDescriptionManager;
        }
        set
        {
            ioLinkDeviceDescriptionManager = value;
        }
    }

    /// <summary>
    ///     Get the MessageHandler which handles messages for the transfer
    /// </summary>
    public ITransferMessageHandler MessageHandler { get; private set; }

    /// <summary>
    ///     Get the current state of the transfer
    /// </summary>
    public TransferState State { get; private set; }

    /// <summary>
    ///     Transfer can be executed sequential with other transfers
    /// </summary>
    public bool IsSequential => false;

    /// <summary>
    ///     Gets or sets the device
    /// </summary>
    public IDevice Device { get; set; }

    /// <summary>
    ///     Gets or sets the Reset option user selections
    /// </summary>
    public ResetOptionSelectioni500 ResetOptionSelections { get; set; }

    /// <summary>
    ///     Executes the transfer
    /// </summary>
    /// <param name="messageHandler">the message handler</param>
    public void Execute(ITransferMessageHandler messageHandler)
    {
        // State stays RUNNING for the whole synchronous run. Every early return below replaces it
        // with ERROR, and only reaching the end sets FINISHED.
        State = TransferState.RUNNING;
        MessageHandler = messageHandler;
        // progressStep first counts the steps: one base step plus one per selected option flag
        // below. It then becomes the percentage that each reported step advances.
        int progressStep = 0;
        progressStep++;
        if (ResetOptionSelections.RemoveProtection)
        {
            progressStep++;
        }
        if (ResetOptionSelections.LoadSavedParameterSet)
        {
            progressStep++;
        }
        if (ResetOptionSelections.LoadOemParameterSet)
        {
            progressStep++;
        }
        if (ResetOptionSelections.LoadFactorySetting)
        {
            progressStep++;
        }
        if (ResetOptionSelections.LoadFactorySettingWithoutCommunication)
        {
            progressStep++;
        }
        if (ResetOptionSelections.DeleteLogbook)
        {
            progressStep++;
        }
        if (ResetOptionSelections.DeletePLCApplication)
        {
            progressStep++;
        }
        if (ResetOptionSelections.Enable)
        {
            progressStep++;
        }
        // Integer division. The count starts at 1, so it never divides by zero. Example: with
        // RemoveProtection and LoadFactorySetting selected the count is 3, so each step adds 100 /
        // 3 = 33.
        progressStep = 100 / progressStep;
        int progress = 0;
        // Fetched directly from SystemManager rather than through the ControllerState property. A
        // null service skips both the inhibit step here and the Enable step at the end.
        IControllerState controllerStateService = SystemManager.GetService<IControllerState>();
        // The controller is inhibited only when the selection was applied online and the device
        // reports a controller state.
        if (ResetOptionSelections.AppliedOnlineState == OnlineState.Online && controllerStateService != null && controllerStateService.HasControllerState(Device))
        {
            messageHandler.NotifyMessage(this, Resources.SetInhibit, false);
            messageHandler.NotifyProgress(this, progress, 100, Resources.SetInhibit);
            progress += progressStep;
            controllerStateService.SetControllerState(Device, Lanrovel.Model.Device.ControllerState.Inhibited);
        }
        if (ResetOptionSelections.RemoveProtection)
        {
            // When no write-access protection service is available, RemoveProtection is skipped
            // without any message or failure.
            IWriteAccessProtectionManager writeAccessProtectionManager = SystemManager.GetService<IWriteAccessProtectionManager>();
            if (writeAccessProtectionManager != null)
            {
                messageHandler.NotifyMessage(this, Resources.RemoveProtection, false);
                messageHandler.NotifyProgress(this, progress, 100, Resources.RemoveProtection);
                progress += progressStep;
                writeAccessProtectionManager.RemoveProtection(Device);
            }
        }
        if (ResetOptionSelections.LoadSavedParameterSet)
        {
            // WriteParameter writes 1 to index 8226, subindex 4, and waits until it reads back 0.
            // The message and progress are reported only after that succeeds, and a failure ends
            // the whole run.
            if (WriteParameter(8226, 4))
            {
                messageHandler.NotifyMessage(this, Resources.LoadSavedParameterSet, false);
                messageHandler.NotifyProgress(this, progress, 100, Resources.LoadSavedParameterSet);
                progress += progressStep;
            }
            else
            {
                State = TransferState.ERROR;
                return;
            }
        }
        // Same write-and-poll handshake as above, on subindex 5 of the same index.
        if (ResetOptionSelections.LoadOemParameterSet)
        {
            if (WriteParameter(8226, 5))
            {
                messageHandler.NotifyMessage(this, Resources.LoadOemParameterSet, false);
                messageHandler.NotifyProgress(this, progress, 100, Resources.LoadOemParameterSet);
                progress += progressStep;
            }
            else
            {
                State = TransferState.ERROR;
                return;
            }
        }
        // Both factory-setting flags share this block so that bit 0 of index 8228, subindex 1, can
        // be read first and, when online, written back at the end.
        if (ResetOptionSelections.LoadFactorySettingWithoutCommunication || ResetOptionSelections.LoadFactorySetting)
        {
            // ReadParameter returns false when the parameter is missing or unreadable, so in that
            // case the restore below writes the bit as false.
            bool savedBitValue = ReadParameter(8228, 1, 0);
            if (ResetOptionSelections.AppliedOnlineState == OnlineState.Online)
            {
                // Online with LoadFactorySettingWithoutCommunication, the bit is set before the
                // load on index 8226, subindex 1, is started; otherwise the bit is cleared. The
                // results of these bit writes are not checked.
                if (ResetOptionSelections.LoadFactorySettingWithoutCommunication)
                {
                    WriteParameter(8228, 1, 0, value: true);
                    if (WriteParameter(8226, 1))
                    {
                        messageHandler.NotifyMessage(this, Resources.LoadFactorySettingWithoutCommunication, false);
                        messageHandler.NotifyProgress(this, progress, 100, Resources.LoadFactorySettingWithoutCommunication);
                        progress += progressStep;
                    }
                    else
                    {
                        State = TransferState.ERROR;
                        return;
                    }
                }
                else
                {
                    WriteParameter(8228, 1, 0, value: false);
                }
            }
            // If both flags are set online, the load on index 8226, subindex 1, runs a second time
            // here with the bit still set, and progress advances twice.
            if (ResetOptionSelections.LoadFactorySetting)
            {
                // Offline there is no device handshake. Verified default values are written
                // through the index parameter manager instead, with no message or progress update.
                if (ResetOptionSelections.AppliedOnlineState == OnlineState.Online)
                {
                    if (WriteParameter(8226, 1))
                    {
                        messageHandler.NotifyMessage(this, Resources.LoadFactorySetting, false);
                        messageHandler.NotifyProgress(this, progress, 100, Resources.LoadFactorySetting);
                        progress += progressStep;
                    }
                    else
                    {
                        State = TransferState.ERROR;
                        return;
                    }
                }
                else if (!SetAllParameterToDefaultSettings())
                {
                    State = TransferState.ERROR;
                    return;
                }
            }
            // Writes back the bit value read at the start of this block. This line is reached only
            // if none of the loads above returned early.
            if (ResetOptionSelections.AppliedOnlineState == OnlineState.Online)
            {
                WriteParameter(8228, 1, 0, savedBitValue);
            }
        }
        if (ResetOptionSelections.SaveParameterSetAfterLoading)
        {
            // A missing save strategy fails the run. A strategy whose CanSaveParameterSet is false
            // is skipped without a message.
            Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies.ISaveParameterSet strategy = DeviceStrategyManager.GetStrategy<Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies.ISaveParameterSet>(Device);
            if (strategy != null)
            {
                if (strategy.CanSaveParameterSet)
                {
                    messageHandler.NotifyMessage(this, Resources.SaveParameterSet, false);
                    messageHandler.NotifyProgress(this, progress, 100, Resources.SaveParameterSet);
                    progress += progressStep;
                    // This instance is passed to the strategy, so the strategy's progress, error
                    // and log callbacks arrive in NotifyProgress, NotifyError and NotifyLogMessage
                    // below and reach MessageHandler.
                    if (strategy.SaveParameterSet(this))
                    {
                        Lanrovel.Engineering.ParameterSetTransfer.Contracts.Services.ISaveParameterSet saveParameterSetService = SystemManager.GetService<Lanrovel.Engineering.ParameterSetTransfer.Contracts.Services.ISaveParameterSet>();
                        if (saveParameterSetService != null)
                        {
                            saveParameterSetService.OnSaveParameterSetFinished(Device, success: true);
                            // After the save service is told that the save succeeded, the run
                            // waits two seconds before the next step. A false result from
                            // SaveParameterSet skips this notification but does not fail the run.
                            Thread.Sleep(2000);
                        }
                    }
                }
            }
            else
            {
                State = TransferState.ERROR;
                return;
            }
        }
        if (ResetOptionSelections.DeleteLogbook)
        {
            // Writes 0 to index 8198, subindex 3, and waits a fixed four seconds instead of
            // polling. The step is reported, but progress is not advanced here.
            if (WriteParameterToDeleteLogbook(8198, 3))
            {
                messageHandler.NotifyMessage(this, Resources.DeleteLogbook, false);
                messageHandler.NotifyProgress(this, progress, 100, Resources.DeleteLogbook);
            }
            else
            {
                State = TransferState.ERROR;
                return;
            }
        }
        if (ResetOptionSelections.DeletePLCApplication)
        {
            // Uses the same write-1-then-poll-for-0 handshake, on index 8226, subindex 49.
            if (WriteParameter(8226, 49))
            {
                messageHandler.NotifyMessage(this, Resources.DeletePLCApplication, false);
                messageHandler.NotifyProgress(this, progress, 100, Resources.DeletePLCApplication);
            }
            else
            {
                State = TransferState.ERROR;
                return;
            }
        }
        // Sets the EnableInhibited controller state under the same service checks as the inhibit
        // step, but without requiring the selection to be online.
        if (ResetOptionSelections.Enable && controllerStateService != null && controllerStateService.HasControllerState(Device))
        {
            messageHandler.NotifyMessage(this, Resources.Enable, false);
            messageHandler.NotifyProgress(this, progress, 100, Resources.Enable);
            progress += progressStep;
            controllerStateService.SetControllerState(Device, Lanrovel.Model.Device.ControllerState.EnableInhibited);
        }
        // Progress is set to 100 no matter what the per-step sum reached, since integer division
        // rounds each step down.
        messageHandler.NotifyProgress(this, 100, 100, string.Empty);
        // Runs only for IO-Link masters. It refreshes IODD assignments, starts mapping observation
        // and refreshes the parameter model extension, and the null-conditional calls skip any
        // service that is not available.
        if (IoLinkConfigurationManager != null && IoLinkConfigurationManager.IsIoLinkMaster(Device))
        {
            TerminalFunctionIdentification?.RefreshIoddAssignments(Device);
            SystemManager.GetService<IIoLinkMappingObserver>()?.StartObservation(Device);
            SystemManager.GetService<IParameterManager>()?.RefreshParameterModelExtension(Device);
        }
        State = TransferState.FINISHED;
    }

    /// <summary>
    /// Returns true whenever the index parameter manager is available. The outcome of the bulk
    /// Write is not inspected, and parameters whose default value is not verified are left out of
    /// the write.
    /// </summary>
    private bool SetAllParameterToDefaultSettings()
    {
        bool result = false;
        IIndexParameterManager indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
        if (indexParameterManager != null)
        {
            ReadOnlyCollection<IParameter> parameters = indexParameterManager.GetParameters(Device);
            List<IParameterValue> defaultValues = new List<IParameterValue>();
            foreach (IParameter parameter in parameters)
            {
                if (parameter.DefaultValue.IsVerified)
                {
                    IParameterValue parameterValue = indexParameterManager.CreateParameterValue(parameter, null, parameter.DefaultValue.DeviceValue);
                    defaultValues.Add(parameterValue);
                }
            }
            indexParameterManager.Write(defaultValues);
            result = true;
        }
        return result;
    }

    /// <summary>
    ///     Abort the transfer
    ///     Only abort is allowed, if the State is TransferState.RUNNING or TransferState.WAITING
    /// </summary>
    public void Abort()
    {
    }

    /// <summary>
    ///     Gets the message sent, if a job has been finished without errors
    /// </summary>
    public string EndingMessage => null;

    /// <summary>
    ///     Reports the current progress
    /// </summary>
    /// <param name="current">Progresses last reported value</param>
    /// <param name="max">Progresses maximum value</param>
    /// <param name="message">Progresses message</param>
    public void NotifyProgress(int current, int max, string message)
    {
        // These notification methods forward into MessageHandler, which is assigned only in
        // Execute. They therefore expect to be called during a run, for example by the save
        // strategy.
        MessageHandler.NotifyProgress(this, current, max, message);
    }

    /// <summary>
    ///     Reports an error occurred during message processing
    /// </summary>
    /// <param name="transferError">Transfer error object</param>
    public void NotifyError(object transferError)
    {
        // A null error object is reported with an empty message.
        string message = "";
        if (transferError != null)
        {
            message = transferError.ToString();
        }
        MessageHandler.NotifyError(this, message);
    }

    /// <summary>
    ///     Reports an error occurred during parameter acquisition
    /// </summary>
    /// <param name="parameterResult">variable having value and parameter details</param>
    public void NotifyError(IParameterResult parameterResult)
    {
        // Results without an error are ignored. Example: a parameter with Id P1 and error text X
        // is reported as "P1 - X", formatted with the regional culture settings.
        object error = parameterResult.Error;
        if (error != null)
        {
            MessageHandler.NotifyError(this, string.Format(CultureSettings.RegionalSettings, "{0} - {1}", parameterResult.Parameter.Id, error));
        }
    }

    /// <summary>
    ///     Log notification message
    /// </summary>
    public void NotifyLogMessage(string message)
    {
        MessageHandler.NotifyMessage(this, message, false);
    }

    /// <summary>
    /// Writes 0, converted to the parameter's own data type, then sleeps four seconds before
    /// checking the write result. Unlike WriteParameter, it reports no error text itself.
    /// </summary>
    private bool WriteParameterToDeleteLogbook(int index, int subIndex)
    {
        IIndexParameterManager indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
        IIndexParameter indexParameter = indexParameterManager.GetIndexParameter(Device, index, subIndex);
        object value = Convert.ChangeType(0, indexParameter.ValueDataType, CultureInfo.InvariantCulture);
        IParameterValue parameterValue = indexParameterManager.CreateParameterValue(indexParameter, null, value);
        IParameterResult parameterResult = indexParameterManager.Write(parameterValue);
        Thread.Sleep(4000);
        if (!parameterResult.HasError)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Handshake for device-side commands: writes 1 in the parameter's data type, then polls every
    /// 500 ms for up to 30 seconds until the value reads back 0. Write errors, read errors and the
    /// timeout are each reported through MessageHandler and return false.
    /// </summary>
    private bool WriteParameter(int index, int subIndex)
    {
        IIndexParameterManager indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
        IIndexParameter indexParameter = indexParameterManager.GetIndexParameter(Device, index, subIndex);
        object value = Convert.ChangeType(1, indexParameter.ValueDataType, CultureInfo.InvariantCulture);
        IParameterValue parameterValue = indexParameterManager.CreateParameterValue(indexParameter, null, value);
        IParameterResult parameterResult = indexParameterManager.Write(parameterValue);
        if (parameterResult.HasError)
        {
            MessageHandler.NotifyError(this, parameterResult.Error.ToString());
            return false;
        }
        // The deadline is taken after the write. Because of the 500 ms sleep before each read, the
        // first read happens half a second after the write, and there are at most about 60 reads.
        DateTime dateTime = DateTime.Now.AddSeconds(30.0);
        while (DateTime.Now < dateTime)
        {
            Thread.Sleep(500);
            IParameterResult readResult = indexParameterManager.Read(indexParameter);
            if (readResult.HasError)
            {
                MessageHandler.NotifyError(this, readResult.Error.ToString());
                return false;
            }
            // Zero means the device has finished; any non-zero value keeps the loop polling.
            if (Convert.ToUInt32(readResult.ParameterValue.Value, CultureInfo.InvariantCulture) == 0)
            {
                return true;
            }
        }
        MessageHandler.NotifyError(this, "Timeout");
        return false;
    }

    /// <summary>
    /// Read-modify-write of one bit, so the other bits keep the values read from the device.
    /// Example: with bitIndex 0, a read value of 4 becomes 5 for true, and a read value of 5
    /// becomes 4 for false.
    /// </summary>
    private bool WriteParameter(int index, int subIndex, int bitIndex, bool value)
    {
        IIndexParameterManager indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
        IIndexParameter indexParameter = indexParameterManager.GetIndexParameter(Device, index, subIndex);
        // A missing parameter or a failed read returns false without a message; only a failed
        // write is reported.
        if (indexParameter != null)
        {
            IParameterResult parameterResult = indexParameterManager.Read(indexParameter);
            if (parameterResult.HasError)
            {
                return false;
            }
            int bitsValue = Convert.ToInt32(parameterResult.ParameterValue.Value);
            int bitMask = 1 << bitIndex;
            bitsValue = ((!value) ? (bitsValue & ~bitMask) : (bitsValue | bitMask));
            IParameterValue parameterValue = indexParameterManager.CreateParameterValue(indexParameter, null, bitsValue);
            IParameterResult writeResult = indexParameterManager.Write(parameterValue);
            if (writeResult.HasError)
            {
                MessageHandler.NotifyError(this, writeResult.Error.ToString());
                return false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reads one bit of a parameter and returns false when the parameter is missing or unreadable.
    /// </summary>
    private bool ReadParameter(int index, int subIndex, int bitIndex)
    {
        IIndexParameterManager indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
        IIndexParameter indexParameter = indexParameterManager.GetIndexParameter(Device, index, subIndex);
        if (indexParameter != null)
        {
            IParameterResult parameterResult = indexParameterManager.Read(indexParameter);
            if (parameterResult.HasError)
            {
                return false;
            }
            // The masked value is compared with 1, which matches a set bit for bitIndex 0 as used
            // in Execute: 5 & 1 = 1 gives true, and 4 & 1 = 0 gives false.
            if ((Convert.ToInt32(parameterResult.ParameterValue.Value) & (1 << bitIndex)) == 1)
            {
                return true;
            }
        }
        return false;
    }
}
