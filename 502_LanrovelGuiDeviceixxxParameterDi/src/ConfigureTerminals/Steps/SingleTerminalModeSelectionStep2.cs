using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Lanrovel.Engineering;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Model.NonIoLFlows;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Iodd;
using Iodd.Abstractions;
using Iodd.ApplicationConfiguration;
using Iodd.Repository;
using static Iodd.Abstractions.PdiDescription;



namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.Steps
{
    public class SingleTerminalModeSelectionStep2 : Step2
    {
        #region private attributes

        private readonly IParameterManager parameterManager;
        private readonly IIoLinkDeviceDescriptionManager ioLinkDeviceDescriptionManager;
        private SortedDictionary<int, string> binaryOutputSourceDescriptions;
        private SortedDictionary<int, string> analogOutputSourceDescriptions;

        #endregion

        #region Details

        /// <summary>
        /// Initializes a new instance of the <see cref="SingleTerminalModeSelectionStep2"/> class
        /// </summary>
        /// <param name="sequence">sequence, the step is part of</param>
        /// <param name="terminalNumber">terminal number that's the subject of the configuration sequence</param>
        public SingleTerminalModeSelectionStep2(Sequence2 sequence, int terminalNumber)
            : base(sequence)
        {
            // Create the log only if the debug output is enabled
            if (null != sequence && sequence.DebugLDS00061530Enabled)
            {
                // The log exists only when debug output is enabled. Every use goes through ?., so
                // logging is skipped otherwise.
                LogStringBuilder = new StringBuilder();
            }

            // Initialize the parameter monitoring for the device
            if (null != sequence?.Device)
            {
                // Monitoring is only initialized when the sequence has a device.
                parameterMonitorComponent.Initialize(sequence.Device);
            }

            // Initialize the execution status
            Status = new State(ExecutionStatus.NotStarted);

            // Copy the transfered terminal number
            TerminalNumber = terminalNumber;

            // Initialize the parameter manager
            this.parameterManager = SystemManager.GetService<IParameterManager>();
            // Initialize the ioLink device description manager
            this.ioLinkDeviceDescriptionManager = SystemManager.GetService<IIoLinkDeviceDescriptionManager>();

        }

        /// <summary>
        /// Activates the step and starts the identification, if it has not been done yet or the previous identification has failed.
        /// </summary>
        public override void Activate()
        {
            base.Activate();

            // A step that finished successfully is not identified again on reactivation, so the
            // user's selection is kept. After an error, identification is retried.
            if (Status.ExecutionStatus == ExecutionStatus.NotStarted
                || Status.ExecutionStatus == ExecutionStatus.IdentificationFinishedWithError)
            {
                IdentifyActualTerminalFunction(default(CancellationToken));
            }
        }

        /// <summary>
        /// Identifies the actual terminal function, if it has not been done yet or the actual identification has been failed.
        /// Updates this.Status in the run.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        private void IdentifyActualTerminalFunction(CancellationToken cancellationToken)
        {
            // Progress<T> posts each report to the synchronization context that is current when it
            // is constructed. Creating it here, before Task.Run, lets the Status updates from the
            // worker thread reach the context that called Activate rather than the worker.
            var progress = new Progress<State>(reportedStatusAndProgress => Status = reportedStatusAndProgress);

            // The task is not awaited. Identify catches every exception itself and reports
            // IdentificationFinishedWithError, so failures show up only through Status and never
            // reach this caller.
            Task.Run(() => Identify(progress, new TerminalFunctionIdentificationOptions(
                    determineIdentifierFromDevice: true,
                    determineProductIdFromDevice: true,
                    determineCurrentProcessDataIdFromDevice: false,
                    determineBackupEntriesFromDevice: true,
                    loadDeviceDescriptionsFromFilesystem: false)
                { SignalConsumerValues = Sequence.SignalConsumerValuesAtStart }
                ), cancellationToken);
        }

        /// <summary>
        /// Sets the io-link device description given by the leaflet and creates a new selected terminal function for it,
        /// unless the device is already the selected one.
        /// </summary>
        internal void SetIodd(IoddLeaflet leaflet)
        {
            var ioddReader = new IoddReader();

            try
            {
                var ioddReaderOptions = new IoddReaderOptions
                {
                    LanguageIds = new[] { Lanrovel.Engineering.CultureSettings.Language.TwoLetterISOLanguageName },
                    LanguageIdForAbstractionModel = Lanrovel.Engineering.CultureSettings.Language.TwoLetterISOLanguageName
                };

                // First try to load the ioddDevice and read the identifier

                IoLinkDeviceDescription ioLinkDeviceDescription =
                    ioddReader.Read(leaflet.MainFilePath,
                        ioddReaderOptions);

                // A description without an identifier cannot be compared or turned into a terminal
                // function, so the selection is left untouched.
                if (null == ioLinkDeviceDescription?.Identifier)
                {// cannot do much with the data
                    return;
                }

                if (null != SelectedTerminalFunction?.IoLinkDeviceDescription?.Identifier)
                {
                    // If the same device is chosen again, the current function is kept so that any
                    // configuration already made for it survives.
                    if (ioLinkDeviceDescription.Identifier.Equals(SelectedTerminalFunction.IoLinkDeviceDescription.Identifier))
                    {// this is still the same device, no need to change
                        return;
                    }
                }

                // Calculate the terminal function identifier
                string terminalFunctionIdentifier = this.IoLinkConfigurationManager.GetIoLinkBasedTerminalFunctionIdentifier(
                                                                                        selectedTerminalFunction
                                                                                             .FunctionSelectionParameterDeviceValue,
                                                                                                                  leaflet.VendorId,
                                                                                                                  leaflet.DeviceId,
                                                                                                                  ioLinkDeviceDescription.FileInfo?.Name);

                // Create the terminal function using the newly established vendor and device id
                var newTerminalFunction = new TerminalFunction(this.selectedTerminalFunction.TerminalNumber,
                                                               TerminalFunction.FunctionSource.Identified,
                                                               this.selectedTerminalFunction.FunctionSelectionParameterDeviceValue,
                                                               this.selectedTerminalFunction.SupportedByPresentToolVersion,
                                                               this.selectedTerminalFunction.ValidFromPointOfViewOfDeviceDescription,
                                                               terminalFunctionIdentifier,
                                                               true,
                                                               this.selectedTerminalFunction.DisplayName,
                                                               ioLinkDeviceDescription.Identifier.VendorId,
                                                               ioLinkDeviceDescription.Identifier.DeviceId,
                                                               ioLinkDeviceDescription,
                                                               null)
                {
                    IdOfCurrentProcessData = ioLinkDeviceDescriptionManager.GetIdOfDefaultProcessData(ioLinkDeviceDescription)
                };

                // Copy non iol signal flows of the present selection
                // ==================================================
                if (null != SelectedTerminalFunction?.NonIoLinkInputSignalFlowList)
                {
                    // Initialize the list
                    newTerminalFunction.NonIoLinkInputSignalFlowList = new List<NonIoLinkInputSignalFlow>();
                    // Copy the signal flows to the new object
                    foreach (var input in SelectedTerminalFunction.NonIoLinkInputSignalFlowList)
                    {
                        newTerminalFunction.NonIoLinkInputSignalFlowList.Add(input.GetClone());
                    }
                }
                if (null != SelectedTerminalFunction?.NonIoLinkOutputSignalFlowList)
                {
                    // Initialize the list
                    newTerminalFunction.NonIoLinkOutputSignalFlowList = new List<NonIoLinkOutputSignalFlow>();
                    // Copy the signal flows to the new object
                    foreach (var input in SelectedTerminalFunction.NonIoLinkOutputSignalFlowList)
                    {
                        newTerminalFunction.NonIoLinkOutputSignalFlowList.Add(input.GetClone());
                    }
                }

                // First initialize the default application configuration to get a preinitialized setting
                IoLinkConfigurationManager.InitializeDefaultApplicationConfiguration(Sequence.Device,
                                                                                     newTerminalFunction,
                                                                                     false,
                                                                                     false);

                // Then initialize the default mapping to get a preinitialized setting
                PortMapping inputMapping;
                PortMapping outputMapping;

                this.IoLinkConfigurationManager.CalculateMappingFromCfg(Sequence.Device,
                                                                        newTerminalFunction,
                                                                        out inputMapping,
                                                                        out outputMapping);

                newTerminalFunction.InputMapping = inputMapping;
                newTerminalFunction.OutputMapping = outputMapping;

                IoLinkConfigurationManager.ValidateMapping(Sequence.Device,
                                                           newTerminalFunction);

                IoLinkConfigurationManager.CheckIfMappingRealizesApplicationConfiguration(Sequence.Device,
                                                                                          newTerminalFunction);

                newTerminalFunction.MasterConstraintsViolations =
                    IoLinkConfigurationManager.CheckMasterConstraintsViolations(Sequence.Device,
                                                                                newTerminalFunction);

                // The selection is only replaced once every step has succeeded. Any exception
                // leaves the previous function selected.
                this.SelectedTerminalFunction = newTerminalFunction;
            }
            catch
            {
                // could not read the iodd device description file
            }
        }


        /// <summary>
        /// Selects a pdo
        /// </summary>
        /// <param name="pdoId">pdo id</param>
        /// <param name="useAlreadyExistingSignalConfigurations">use crosslinks and parameter mapping as far as possible</param>
        internal void SelectPdo(string pdoId, bool useAlreadyExistingSignalConfigurations)
        {
            try
            {
                // This rebuilds the function for the new pdo while keeping the device, identifier
                // and display name of the current selection.
                var newTerminalFunction = new TerminalFunction(this.selectedTerminalFunction.TerminalNumber,
                                                               TerminalFunction.FunctionSource.Identified,
                                                               this.selectedTerminalFunction.FunctionSelectionParameterDeviceValue,
                                                               this.selectedTerminalFunction.SupportedByPresentToolVersion,
                                                               this.selectedTerminalFunction.ValidFromPointOfViewOfDeviceDescription,
                                                               this.selectedTerminalFunction.Identifier,
                                                               true,
                                                               this.selectedTerminalFunction.DisplayName,
                                                               this.selectedTerminalFunction.IoLinkDeviceDescription.Identifier.VendorId,
                                                               this.selectedTerminalFunction.IoLinkDeviceDescription.Identifier.DeviceId,
                                                               this.selectedTerminalFunction.IoLinkDeviceDescription,
                                                               null)
                {// Set the new process data id
                    IdOfCurrentProcessData = pdoId
                };

                // Copy non iol signal flows of the present selection
                // ==================================================
                if (null != SelectedTerminalFunction?.NonIoLinkInputSignalFlowList)
                {
                    // Initialize the list
                    newTerminalFunction.NonIoLinkInputSignalFlowList = new List<NonIoLinkInputSignalFlow>();
                    // Copy the signal flows to the new object
                    foreach (var input in SelectedTerminalFunction.NonIoLinkInputSignalFlowList)
                    {
                        newTerminalFunction.NonIoLinkInputSignalFlowList.Add(input.GetClone());
                    }
                }
                if (null != SelectedTerminalFunction?.NonIoLinkOutputSignalFlowList)
                {
                    // Initialize the list
                    newTerminalFunction.NonIoLinkOutputSignalFlowList = new List<NonIoLinkOutputSignalFlow>();
                    // Copy the signal flows to the new object
                    foreach (var input in SelectedTerminalFunction.NonIoLinkOutputSignalFlowList)
                    {
                        newTerminalFunction.NonIoLinkOutputSignalFlowList.Add(input.GetClone());
                    }
                }

                // set predecessor
                newTerminalFunction.Predecessor = this.selectedTerminalFunction;

                // First initialize the default application configuration to get a preinitialized setting
                IoLinkConfigurationManager.InitializeDefaultApplicationConfiguration(Sequence.Device,
                                                                                     newTerminalFunction,
                                                                                     true,
                                                                                     useAlreadyExistingSignalConfigurations);
                // Then initialize the default mapping to get a preinitialized setting
                PortMapping inputMapping;
                PortMapping outputMapping;

                this.IoLinkConfigurationManager.CalculateMappingFromCfg(Sequence.Device,
                                                                        newTerminalFunction,
                                                                        out inputMapping,
                                                                        out outputMapping);

                newTerminalFunction.InputMapping = inputMapping;
                newTerminalFunction.OutputMapping = outputMapping;

                IoLinkConfigurationManager.ValidateMapping(Sequence.Device,
                                                           newTerminalFunction);

                IoLinkConfigurationManager.CheckIfMappingRealizesApplicationConfiguration(Sequence.Device,
                                                                                          newTerminalFunction);

                newTerminalFunction.MasterConstraintsViolations =
                    IoLinkConfigurationManager.CheckMasterConstraintsViolations(Sequence.Device,
                                                                                newTerminalFunction);

                // As in SetIodd, the selection only changes once all steps have succeeded. Any
                // exception below leaves it unchanged.
                this.SelectedTerminalFunction = newTerminalFunction;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Sets the signal to that direction.
        /// </summary>
        /// <param name="signalDirection">The signal direction.</param>
        /// <param name="pdiSignalDescription">The pdi signal description.</param>
        /// <param name="usageType">The usage type.</param>
        internal void SetSignalFlow(Direction signalDirection,
                                  PdiSignalDescription pdiSignalDescription,
                                  UsageType usageType,
                                  int index,
                                  int subIndex)
        {
            // Signal flows need a vendor and device id and an application configuration. Without
            // them the call does nothing and nothing is marked as modified.
            if (null == SelectedTerminalFunction
                || !SelectedTerminalFunction.VendorId.HasValue
                || !SelectedTerminalFunction.DeviceId.HasValue
                || null == SelectedTerminalFunction.ApplicationConfiguration
                )
            {
                return;
            }

            PdDescription pdDescription = null;

            if (SelectedTerminalFunction.IdOfCurrentProcessData != null)
            {
                pdDescription = SelectedTerminalFunction.IoLinkDeviceDescription.PdCollectionDescription.GetPdDescription(SelectedTerminalFunction.IdOfCurrentProcessData);
            }

            // Without a current process data id, or if the id is not found in the collection, no
            // signal can be placed, so the call returns unchanged.
            if (null == pdDescription)
            {
                return;
            }

            if (null == SelectedTerminalFunction.ApplicationConfiguration.PdCollectionUsage)
            {
                SelectedTerminalFunction.ApplicationConfiguration.PdCollectionUsage = new PdCollectionUsage();
            }

            if (null == SelectedTerminalFunction.ApplicationConfiguration.PdCollectionUsage.ActivePdUsage)
            {
                // The timestamp fallback has one-second resolution. Two usages created within the
                // same second therefore get the same id.
                var id = pdDescription.Id ?? "PdUsage_" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");

                PdUsage pdUsage;
                // A new usage is created with only the side for the requested direction. The other
                // side stays null until a signal of that direction is set, which is handled at the
                // in/out null checks below.
                if (signalDirection == Direction.Input)
                {
                    pdUsage = new PdUsage(id, CreateNewPdInUsage(pdDescription.PdiInDescription), null);
                }
                else
                {
                    pdUsage = new PdUsage(id, null, CreateNewPdOutUsage(pdDescription.PdiOutDescription));
                }

                SelectedTerminalFunction.ApplicationConfiguration.PdCollectionUsage.AddPdUsage(pdUsage);
                SelectedTerminalFunction.ApplicationConfiguration.PdCollectionUsage.SetActivePdUsage(pdUsage);
            }

            var pdUsageToBeModified = SelectedTerminalFunction.ApplicationConfiguration.PdCollectionUsage.ActivePdUsage;

            if (null == pdUsageToBeModified)
            {
                return;
            }

            if (signalDirection == Direction.Input)
            {
                if (null == pdUsageToBeModified.ProcessDataInUsage)
                {
                    pdUsageToBeModified.ProcessDataInUsage = CreateNewPdInUsage(pdDescription.PdiInDescription);
                }

                // At most one signal flow is kept per bit offset. Any existing flow at this offset
                // is removed before the new one is added.
                var signalFlow = pdUsageToBeModified.ProcessDataInUsage.GetSignalFlow(pdiSignalDescription.BitOffset);
                if (null != signalFlow)
                {
                    pdUsageToBeModified.ProcessDataInUsage.RemoveSignalFlow(pdiSignalDescription.BitOffset);
                }

                // For UsageType.NotUsed no branch matches, so the removal above is the whole
                // effect and the signal is left unassigned.
                if (usageType == UsageType.BinarySignal)
                {
                    var signalPool = new InputSignalPool(SignalPoolType.Binary);
                    var newSignalFlow = new InputSignalFlow(pdiSignalDescription.BitOffset, signalPool, null);
                    IoLinkConfigurationManager.InitializeSignalFlow(Sequence.Device, newSignalFlow, pdiSignalDescription.BitLength, pdiSignalDescription.DataType, TerminalCapabilities);

                    pdUsageToBeModified.ProcessDataInUsage.AddSignalFlow(newSignalFlow);
                }
                else if (usageType == UsageType.AnalogSignal)
                {
                    var signalPool = new InputSignalPool(SignalPoolType.Analog);
                    var newSignalFlow = new InputSignalFlow(pdiSignalDescription.BitOffset, signalPool, null);
                    IoLinkConfigurationManager.InitializeSignalFlow(Sequence.Device, newSignalFlow, pdiSignalDescription.BitLength, pdiSignalDescription.DataType, TerminalCapabilities);
                    pdUsageToBeModified.ProcessDataInUsage.AddSignalFlow(newSignalFlow);
                }
                else if (usageType == UsageType.MapToParameter)
                {
                    // index and subIndex are only used when the signal is mapped to a parameter;
                    // the pool branches ignore them.
                    var parameter = new Iodd.ApplicationConfiguration.Parameter(index, subIndex);
                    var newSignalFlow = new InputSignalFlow(pdiSignalDescription.BitOffset, null, parameter);
                    IoLinkConfigurationManager.InitializeSignalFlow(Sequence.Device, newSignalFlow, pdiSignalDescription.BitLength, pdiSignalDescription.DataType, TerminalCapabilities);
                    pdUsageToBeModified.ProcessDataInUsage.AddSignalFlow(newSignalFlow);
                }
            }
            else
            {
                if (null == pdUsageToBeModified.ProcessDataOutUsage)
                {
                    pdUsageToBeModified.ProcessDataOutUsage = CreateNewPdOutUsage(pdDescription.PdiOutDescription);
                }

                var signalFlow = pdUsageToBeModified.ProcessDataOutUsage.GetSignalFlow(pdiSignalDescription.BitOffset);
                if (null != signalFlow)
                {
                    pdUsageToBeModified.ProcessDataOutUsage.RemoveSignalFlow(pdiSignalDescription.BitOffset);
                }

                if (usageType == UsageType.BinarySignal)
                {
                    var signalPool = new OutputSignalPool(SignalPoolType.Binary);
                    // Output flows take a list of bit offsets, but one signal always contributes
                    // exactly one offset here.
                    var newSignalFlow = new OutputSignalFlow(new List<int> { pdiSignalDescription.BitOffset }, signalPool, null);
                    IoLinkConfigurationManager.InitializeSignalFlow(Sequence.Device, newSignalFlow, pdiSignalDescription.BitLength, pdiSignalDescription.DataType, TerminalCapabilities);
                    pdUsageToBeModified.ProcessDataOutUsage.AddSignalFlow(newSignalFlow);
                }
                else if (usageType == UsageType.AnalogSignal)
                {
                    var signalPool = new OutputSignalPool(SignalPoolType.Analog);
                    var newSignalFlow = new OutputSignalFlow(new List<int> { pdiSignalDescription.BitOffset }, signalPool, null);
                    IoLinkConfigurationManager.InitializeSignalFlow(Sequence.Device, newSignalFlow, pdiSignalDescription.BitLength, pdiSignalDescription.DataType, TerminalCapabilities);
                    pdUsageToBeModified.ProcessDataOutUsage.AddSignalFlow(newSignalFlow);
                }
                else if (usageType == UsageType.MapToParameter)
                {
                    var parameter = new Iodd.ApplicationConfiguration.Parameter(index, subIndex);
                    var newSignalFlow = new OutputSignalFlow(new List<int> { pdiSignalDescription.BitOffset }, null, parameter);
                    IoLinkConfigurationManager.InitializeSignalFlow(Sequence.Device, newSignalFlow, pdiSignalDescription.BitLength, pdiSignalDescription.DataType, TerminalCapabilities);
                    pdUsageToBeModified.ProcessDataOutUsage.AddSignalFlow(newSignalFlow);
                }
            }

            // Only the master constraints are rechecked after a signal change. The mapping is not
            // recalculated here.
            SelectedTerminalFunction.MasterConstraintsViolations =
                IoLinkConfigurationManager.CheckMasterConstraintsViolations(Sequence.Device,
                                                                            SelectedTerminalFunction);

            UserModifiedSomething = true;

            // The method name is raised as the property name, so listeners must watch for this
            // exact string.
            OnPropertyChanged(nameof(SetSignalFlow));
        }

        /// <summary>
        /// Reinitializes the mapping and application configuration to output the warning, that the configuration, other than the mapping,
        /// had been changed.
        /// </summary>
        internal void ReinitializeMappingAndApplicationConfiguration()
        {
            // If we change this from a simple iol device to an extension based on the simple device
            // we need to reset the terminal function to realize this, because we also want to read the 
            // pqw and pqr parameter mapping and not the weird alias mapping of simple io-link devices.
            if (SelectedTerminalFunction.UsesIoLink
                    && SelectedTerminalFunction.VendorId.HasValue
                    && SelectedTerminalFunction.DeviceId.HasValue
                    && this.IoLinkFunctionStrategy.IoLinkIdentifierIndicateExtensionBox(SelectedTerminalFunction.VendorId.Value,
                                                                                        SelectedTerminalFunction.DeviceId.Value))
            {
                foreach (var alternativeTerminalFunction in this.TerminalFunctionList)
                {
                    if ((alternativeTerminalFunction.UsesIoLink)
                            && (IoLinkFunctionStrategy.TerminalFunctionIsBasedOnExtensionBox(alternativeTerminalFunction))
                            && (alternativeTerminalFunction.VendorId == SelectedTerminalFunction.VendorId)
                            && (alternativeTerminalFunction.DeviceId == SelectedTerminalFunction.DeviceId))
                    {
                        // A copy is selected so that the entry in TerminalFunctionList stays
                        // unchanged.
                        this.SelectedTerminalFunction = new TerminalFunction(alternativeTerminalFunction);
                        return;
                    }
                }

                // Without a matching extension entry nothing is reinitialized and no change
                // notification is raised.
                return;
            }

            // Initialize the default application configuration to get a preinitialized setting
            IoLinkConfigurationManager.InitializeDefaultApplicationConfiguration(Sequence.Device,
                                                                                 SelectedTerminalFunction,
                                                                                 false,
                                                                                 false);
            PortMapping inputMapping;
            PortMapping outputMapping;

            IoLinkConfigurationManager.CalculateMappingFromCfg(Sequence.Device,
                                                               SelectedTerminalFunction,
                                                               out inputMapping,
                                                               out outputMapping);


            SelectedTerminalFunction.InputMapping = inputMapping;
            SelectedTerminalFunction.OutputMapping = outputMapping;

            IoLinkConfigurationManager.ValidateMapping(Sequence.Device,
                                                       SelectedTerminalFunction);
            IoLinkConfigurationManager.CheckIfMappingRealizesApplicationConfiguration(Sequence.Device,
                                                                                      SelectedTerminalFunction);

            SelectedTerminalFunction.MasterConstraintsViolations =
                IoLinkConfigurationManager.CheckMasterConstraintsViolations(Sequence.Device,
                                                                            SelectedTerminalFunction);

            OnPropertyChanged(nameof(ReinitializeMappingAndApplicationConfiguration));
        }

        /// <summary>
        /// Deactivates mapping, that results in not writing the mapping.
        /// This is a critical operation because we might to be able to preset the function without knowing
        /// how to configure. During this period the mapping might be left over as configured by the previous configuring, which
        /// does not fit with the remaining configuration.
        /// To avoid undesred processdata outputs we clear the mapping before writing the function selection parameter,
        /// such that the function selection can be chosen, and in a second step the mapping and other configuration can be set also.
        /// </summary>
        internal void DeactivateMapping()
        {
            // Writing "0" to sub-index zero clears the mapping before the function selection is
            // written, per the summary above. Each direction is handled only if the terminal
            // defines that address.
            if (null != TerminalCapabilities?.Input?.MappingSubIndexZero)
            {
                var parameter = this.parameterManager.GetParameter(Sequence.Device, TerminalCapabilities.Input.MappingSubIndexZero);
                if (null != parameter)
                {
                    var parseResult = this.parameterManager.Parse(parameter, "0");
                    if (null != parseResult)
                    {
                        if (null != parseResult.Value?.DeviceValue)
                        {
                            if (parseResult.Successful)
                            {
                                // A value that cannot be parsed is silently not written, and the
                                // caller is not told.
                                this.parameterManager.Write(parseResult.Value);
                            }
                        }

                    }
                }
            }

            if (null != TerminalCapabilities?.Output?.MappingSubIndexZero)
            {
                var parameter = this.parameterManager.GetParameter(Sequence.Device, TerminalCapabilities.Output.MappingSubIndexZero);
                if (null != parameter)
                {
                    var parseResult = this.parameterManager.Parse(parameter, "0");
                    if (null != parseResult)
                    {
                        if (null != parseResult.Value?.DeviceValue)
                        {
                            if (parseResult.Successful)
                            {
                                this.parameterManager.Write(parseResult.Value);
                            }
                        }

                    }
                }
            }
        }


        /// <summary>
        /// Writes the function selection parameter value, that switches the terminal into the selected mode, e.g. io-link mode
        /// </summary>
        /// <param name="functionSelectionValue">function selection value</param>
        internal void WriteFunctionSelectionParameterValue(int functionSelectionValue)
        {
            // Without a function selection address the terminal's function is fixed, so there is
            // nothing to write.
            if (null == TerminalCapabilities?.TerminalFunctionSelectionAddress)
            {// No function selection parameter defined, e.g. because the selection is fixed at a certain value
                return;
            }

            var parameter = this.parameterManager?.GetParameter(Sequence.Device, TerminalCapabilities.TerminalFunctionSelectionAddress);
            if (null == parameter)
            {
                return;
            }

            // The invariant culture keeps the number free of culture-specific formatting before it
            // is parsed.
            var parseResult = this.parameterManager.Parse(parameter, functionSelectionValue.ToString(CultureInfo.InvariantCulture));
            if (null != parseResult)
            {
                if (null != parseResult.Value?.DeviceValue)
                {
                    if (parseResult.Successful)
                    {
                        this.parameterManager.Write(parseResult.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the current ids.
        /// </summary>
        /// <returns>vendor and device id out of the current vendor or device id parameter</returns>
        internal void RefreshCurrentIds(out uint currentVendorId,
                                        out uint currentDeviceId)
        {
            // Initialize return values with default
            currentVendorId = 0;
            currentDeviceId = 0;

            // Ids exist only on io-link masters. Elsewhere both outputs stay 0.
            if (!this.IsIoLinkMaster)
            {
                return;
            }

            // Read the current vendor id
            if (null != ParameterCurrentVendorId)
            {
                IParameterResult currentVendorIdParameterResult = this.parameterManager?.Read(ParameterCurrentVendorId);
                if (null != currentVendorIdParameterResult)
                {
                    if (null != currentVendorIdParameterResult.ParameterValue?.DeviceValue)
                    {
                        if (!currentVendorIdParameterResult.HasError)
                        {
                            // Convert.ToUInt32 throws for negative or too large device values.
                            // Called from Identify, that ends the identification with an error
                            // status.
                            currentVendorId = Convert.ToUInt32(currentVendorIdParameterResult.ParameterValue.DeviceValue);

                            // A zero id is returned but not stored, so the previously known actual
                            // id is kept.
                            if (0 < currentVendorId)
                            {
                                this.ActualCurrentVendorId = currentVendorId;
                            }
                        }
                    }
                }
            }

            // Read the current device id
            if (null != ParameterCurrentDeviceId)
            {
                IParameterResult currentDeviceIdParameterResult = this.parameterManager?.Read(ParameterCurrentDeviceId);
                if (null != currentDeviceIdParameterResult)
                {
                    if (null != currentDeviceIdParameterResult.ParameterValue?.DeviceValue)
                    {
                        if (!currentDeviceIdParameterResult.HasError)
                        {
                            currentDeviceId = Convert.ToUInt32(currentDeviceIdParameterResult.ParameterValue.DeviceValue);

                            if (0 < currentDeviceId)
                            {
                                this.ActualCurrentDeviceId = currentDeviceId;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the configured ids. 
        /// </summary>
        /// <returns>vendor and device id out of the current vendor or device id parameter</returns>
        internal void RefreshConfiguredIds(out uint configuredVendorId,
                                           out uint configuredDeviceId)
        {
            // Initialize return values with default
            configuredVendorId = 0;
            configuredDeviceId = 0;

            if (!this.IsIoLinkMaster)
            {
                return;
            }

            // Read the configured vendor id
            IParameterResult configuredVendorIdParameterResult = this.parameterManager.Read(ParameterConfiguredVendorId);
            if (null != configuredVendorIdParameterResult)
            {
                if (null != configuredVendorIdParameterResult.ParameterValue?.DeviceValue)
                {
                    if (!configuredVendorIdParameterResult.HasError)
                    {
                        configuredVendorId = Convert.ToUInt32(configuredVendorIdParameterResult.ParameterValue.DeviceValue);

                        if (0 < configuredVendorId)
                        {
                            this.ActualConfiguredVendorId = configuredVendorId;
                        }
                    }
                }
            }

            // Read the configured device id
            configuredVendorIdParameterResult = this.parameterManager.Read(ParameterConfiguredDeviceId);
            if (null != configuredVendorIdParameterResult)
            {
                if (null != configuredVendorIdParameterResult.ParameterValue?.DeviceValue)
                {
                    if (!configuredVendorIdParameterResult.HasError)
                    {
                        configuredDeviceId = Convert.ToUInt32(configuredVendorIdParameterResult.ParameterValue.DeviceValue);

                        if (0 < configuredDeviceId)
                        {
                            this.ActualConfiguredDeviceId = configuredDeviceId;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the validation method.
        /// </summary>
        /// <returns>validation method as far as readable</returns>
        internal void RefreshValidationMethod(out uint? validationMethod)
        {
            // Initialize return values with default
            validationMethod = default(uint?);

            if (!this.IsIoLinkMaster)
            {
                return;
            }

            // Read the validation method
            IParameterResult validationMethodParameterResult = this.parameterManager.Read(ParameterValidationMethod);
            if (null != validationMethodParameterResult)
            {
                if (null != validationMethodParameterResult.ParameterValue?.DeviceValue)
                {
                    if (!validationMethodParameterResult.HasError)
                    {
                        validationMethod = Convert.ToUInt32(validationMethodParameterResult.ParameterValue.DeviceValue);
                        // The comparison on uint? is lifted. A value of zero is returned but does
                        // not replace ActualValidationMethod.
                        if (0 < validationMethod)
                        {
                            this.ActualValidationMethod = validationMethod;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Initializes the selected io-link powerd iol based terminal function.
        /// </summary>
        /// <param name="terminalFunction">selected terminal function</param>
        internal void InitializeIolBasedTerminalFunction(TerminalFunction terminalFunction)
        {
            // First initialize the default application configuration to get a preinitialized setting
            IoLinkConfigurationManager.InitializeDefaultApplicationConfiguration(Sequence.Device,
                                                                                 terminalFunction,
                                                                                 false,
                                                                                 false);

            // Then initialize the default mapping to get a preinitialized setting
            PortMapping inputMapping;
            PortMapping outputMapping;
            IoLinkConfigurationManager.CalculateMappingFromCfg(Sequence.Device,
                                                               terminalFunction,
                                                               out inputMapping,
                                                               out outputMapping);

            terminalFunction.InputMapping = inputMapping;
            terminalFunction.OutputMapping = outputMapping;

            IoLinkConfigurationManager.ValidateMapping(Sequence.Device,
                                                       terminalFunction);
            IoLinkConfigurationManager.CheckIfMappingRealizesApplicationConfiguration(Sequence.Device,
                                                                                      terminalFunction);

            // Check the compatibles with all io-link masters present
            terminalFunction.MasterConstraintsViolations =
                IoLinkConfigurationManager.CheckMasterConstraintsViolations(Sequence.Device,
                                                                            terminalFunction);
        }


        /// <summary>
        /// Identifies the actual terminal function, if it has not been done yet or the actual identification has been failed.
        /// Updates this.Status in the run.
        /// </summary>
        internal void IdentifyActualTerminalFunction(TerminalFunctionIdentificationOptions terminalFunctionIdentificationOptions = null)
        {
            // Passing null uses the same defaults as the Activate path: ids, product id and backup
            // entries are read from the device, and the current process data id is not.
            if (null == terminalFunctionIdentificationOptions)
            {
                terminalFunctionIdentificationOptions = new TerminalFunctionIdentificationOptions(
                    determineIdentifierFromDevice: true,
                    determineProductIdFromDevice: true,
                    determineCurrentProcessDataIdFromDevice: false,
                    determineBackupEntriesFromDevice: true,
                    loadDeviceDescriptionsFromFilesystem: false)
                {
                    SignalConsumerValues = Sequence.SignalConsumerValuesAtStart
                };
            }

            // If the identification service is unavailable, the result is null and
            // ActualTerminalFunction is cleared.
            var terminalFunction = this.TerminalFunctionIdentification?.IdentifyTerminalFunction(Sequence.Device, TerminalNumber, terminalFunctionIdentificationOptions);
            if (null != terminalFunction)
            {
                foreach (var definedTerminalFunction in this.TerminalFunctionList)
                {
                    // Functions are matched by function selection value. If several match, the
                    // flows of the last match win.
                    if (definedTerminalFunction.FunctionSelectionParameterDeviceValue == terminalFunction.FunctionSelectionParameterDeviceValue)
                    {
                        // the inputs and outputs should be updated
                        if (null != definedTerminalFunction.NonIoLinkInputSignalFlowList)
                        {
                            // Initialize the list
                            terminalFunction.NonIoLinkInputSignalFlowList = new List<NonIoLinkInputSignalFlow>();
                            // Copy the signal flows to the new object
                            foreach (var input in definedTerminalFunction.NonIoLinkInputSignalFlowList)
                            {
                                terminalFunction.NonIoLinkInputSignalFlowList.Add(input.GetClone());
                            }
                        }
                        if (null != definedTerminalFunction.NonIoLinkOutputSignalFlowList)
                        {
                            // Initialize the list
                            terminalFunction.NonIoLinkOutputSignalFlowList = new List<NonIoLinkOutputSignalFlow>();
                            // Copy the signal flows to the new object
                            foreach (var input in definedTerminalFunction.NonIoLinkOutputSignalFlowList)
                            {
                                terminalFunction.NonIoLinkOutputSignalFlowList.Add(input.GetClone());
                            }
                        }
                    }
                }
            }

            // Assigned even when null, so a failed identification clears the earlier result.
            ActualTerminalFunction = terminalFunction;
        }

        /// <summary>
        /// Identifies the actual terminal function, if it has not been done yet or the actual identification has been failed. Updates this.Status
        /// in the run.
        /// </summary>
        /// <param name="progress">progress</param>
        /// <param name="terminalFunctionIdentificationOptions">identification options</param>
        [CLSCompliant(false)]
        public void Identify(
                            IProgress<SingleTerminalModeSelectionStep2.State> progress,
                            TerminalFunctionIdentificationOptions terminalFunctionIdentificationOptions)
        {
            LogStringBuilder?.AppendLine("Entered: Identify()");
            LogStringBuilder?.AppendLine("progress: " + (progress != null ? "ok" : "null"));
            LogStringBuilder?.AppendLine("terminalFunctionIdentificationOptions: " + (terminalFunctionIdentificationOptions != null ? "ok" : "null"));

            try
            {
                progress?.Report(new State(ExecutionStatus.Identifying));

                LogStringBuilder?.AppendLine("Progress reported: " + ExecutionStatus.Identifying.ToString());

                // The function list is built only once per step. Later identifications reuse it
                // along with its initialized non io-link flows.
                if (null == TerminalFunctionList)
                {
                    TerminalFunctionList = this.IoLinkConfigurationManager.GetTerminalFunctionList(Sequence.Device, TerminalNumber);
                    if (null != TerminalFunctionList)
                    {
                        // Initialize the non iol signal flows of all terminal functions
                        foreach (var terminalFunction in TerminalFunctionList)
                        {
                            // Adjust signal flows with given settings
                            this.IoLinkFunctionStrategy.UpdateNonIoLinkSignalFlows(Sequence.Device,
                                                                                   terminalFunction,
                                                                                   Sequence.NonIoLinkSignalFlowSettingsAtStart,
                                                                                   Sequence.SignalConsumerValuesAtStart);
                        }
                    }
                }

                LogStringBuilder?.AppendLine("Identification of actual terminal function: start");
                IdentifyActualTerminalFunction(terminalFunctionIdentificationOptions);
                LogStringBuilder?.AppendLine("Identification of actual terminal function: finished");

                if (null != ActualTerminalFunction)
                {
                    LogStringBuilder?.AppendLine("Actual terminal function: " + this.ActualTerminalFunction?.ToString());

                    // The selection is a copy whose predecessor is the identified function. User
                    // edits therefore never change ActualTerminalFunction, and the two can be
                    // compared afterwards.
                    SelectedTerminalFunction = new TerminalFunction(ActualTerminalFunction)
                    {
                        Predecessor = ActualTerminalFunction
                    };
                }
                else
                {
                    LogStringBuilder?.AppendLine("Actual terminal function: null");
                }

                if (null != SelectedTerminalFunction)
                {
                    LogStringBuilder?.AppendLine("Selected terminal function: " + this.SelectedTerminalFunction?.ToString());
                }
                else
                {
                    LogStringBuilder?.AppendLine("Selected terminal function: null");
                }

                // Reading TerminalCapabilities here also fills the field that the lazy parameter
                // getters use.
                if (null != TerminalCapabilities)
                {
                    uint currentVendorId;
                    uint currentDeviceId;
                    RefreshCurrentIds(out currentVendorId,
                                      out currentDeviceId);

                    uint configuredVendorId;
                    uint configuredDeviceId;
                    RefreshConfiguredIds(out configuredVendorId,
                                         out configuredDeviceId);

                    uint? validationMethod;
                    RefreshValidationMethod(out validationMethod);

                    LogStringBuilder?.AppendLine("Refresh done");
                }

                // Success is reported even if no function was identified. Only an exception leads
                // to the error status.
                progress?.Report(new State(ExecutionStatus.IdentificationFinishedSuccessfully));

                LogStringBuilder?.AppendLine("Progress reported: " + ExecutionStatus.IdentificationFinishedSuccessfully.ToString());
            }
            catch (Exception ex)
            {
                LogStringBuilder?.AppendLine("Exception: " + ex.Message + ex.StackTrace);

                progress?.Report(new State(ExecutionStatus.IdentificationFinishedWithError));
            }
        }

        /// <summary>
        /// Gets the expanded io link based terminal function.
        /// </summary>
        /// <param name="userSelectedTerminalFunction">user selected terminal function</param>
        /// <param name="ioLinkDeviceDescription">identified io-link device</param>
        /// <returns>terminal function expanded with initialized device description data</returns>
        internal TerminalFunction GetExpandedIoLinkBasedTerminalFunction(TerminalFunction userSelectedTerminalFunction,
                                                                         IoLinkDeviceDescription ioLinkDeviceDescription)
        {
            // Calculate the terminal function identifier
            string terminalFunctionIdentifier = IoLinkConfigurationManager.GetIoLinkBasedTerminalFunctionIdentifier(userSelectedTerminalFunction.FunctionSelectionParameterDeviceValue,
                                                                                                                  ioLinkDeviceDescription?.Identifier?.VendorId,
                                                                                                                  ioLinkDeviceDescription?.Identifier?.DeviceId,
                                                                                                                  ioLinkDeviceDescription?.FileInfo?.Name);

            // The process data id is read for this terminal and device description, because the
            // caller's function may not carry one.
            var currentProcessDataId =
                IoLinkConfigurationManager.GetIdOfActiveProcessData(Sequence.Device, TerminalNumber, ioLinkDeviceDescription, true, false);

            // Create the terminal function using the newly established vendor and device id
            var newTerminalFunction = new TerminalFunction(userSelectedTerminalFunction.TerminalNumber,
                                                           userSelectedTerminalFunction.Source,
                                                           userSelectedTerminalFunction.FunctionSelectionParameterDeviceValue,
                                                           userSelectedTerminalFunction.SupportedByPresentToolVersion,
                                                           userSelectedTerminalFunction.ValidFromPointOfViewOfDeviceDescription,
                                                           terminalFunctionIdentifier,
                                                           true,
                                                           userSelectedTerminalFunction.DisplayName,
                                                           ioLinkDeviceDescription?.Identifier?.VendorId,
                                                           ioLinkDeviceDescription?.Identifier?.DeviceId,
                                                           ioLinkDeviceDescription,
                                                           null)
            {
                Predecessor = ActualTerminalFunction,
                ProductId = userSelectedTerminalFunction.ProductId,
                IdOfCurrentProcessData = currentProcessDataId
            };

            // Copy non iol signal flows of the present selection
            // ==================================================
            if (null != userSelectedTerminalFunction.NonIoLinkInputSignalFlowList)
            {
                // Initialize the list
                newTerminalFunction.NonIoLinkInputSignalFlowList = new List<NonIoLinkInputSignalFlow>();
                // Copy the signal flows to the new object
                foreach (var input in userSelectedTerminalFunction.NonIoLinkInputSignalFlowList)
                {
                    newTerminalFunction.NonIoLinkInputSignalFlowList.Add(input.GetClone());
                }
            }
            if (null != userSelectedTerminalFunction.NonIoLinkOutputSignalFlowList)
            {
                // Initialize the list
                newTerminalFunction.NonIoLinkOutputSignalFlowList = new List<NonIoLinkOutputSignalFlow>();
                // Copy the signal flows to the new object
                foreach (var output in userSelectedTerminalFunction.NonIoLinkOutputSignalFlowList)
                {
                    newTerminalFunction.NonIoLinkOutputSignalFlowList.Add(output.GetClone());
                }
            }

            // Applies the same defaulting, mapping and constraint steps as SetIodd to the new
            // function before it is returned.
            InitializeIolBasedTerminalFunction(newTerminalFunction);

            return newTerminalFunction;
        }

        #endregion

        #region Helper methodss

        /// <summary>
        /// Creates the new pd in usage.
        /// </summary>
        /// <param name="pdiInDescription">The pdi in description.</param>
        /// <returns></returns>
        private static PdInUsage CreateNewPdInUsage(PdiDescription pdiInDescription)
        {
            // The timestamp id is a fallback used only when the description has no id of its own.
            var id = "PdInUsage_" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
            if (null != pdiInDescription?.Id)
            {
                id = pdiInDescription.Id;
            }

            return new PdInUsage
            {
                Id = id
            };
        }

        /// <summary>
        /// Creates the new pd out usage.
        /// </summary>
        /// <param name="pdiOutDescription">The pdi out description.</param>
        /// <returns></returns>
        private static PdOutUsage CreateNewPdOutUsage(PdiDescription pdiOutDescription)
        {
            var id = "PdOutUsage_" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
            if (null != pdiOutDescription?.Id)
            {
                id = pdiOutDescription.Id;
            }

            return new PdOutUsage
            {
                Id = id
            };
        }

        /// <summary>
        /// Calculates if the selected io-link device provides more signals than the stationary io-link terminal can process
        /// </summary>
        /// <returns>True, if signal processing is not possible</returns>

        private bool CalculateIfIoLinkDeviceProvidesMoreSignalsThanCanBeProcessed(TerminalFunction terminalFunction)
        {

            // When there is no function, device description or matching process data, the result
            // is false. That is, nothing is reported as exceeding capacity.
            var pdDescription = terminalFunction?.IoLinkDeviceDescription?.PdCollectionDescription?.GetPdDescription(terminalFunction.IdOfCurrentProcessData);

            if (null == pdDescription)
            {
                return false;
            }

            bool tooManySignals = false;


            // Calculate if the device provides more binary input signals than the output can handle
            // or if there are input signals of type analog at all, that the output does not provide
            if (null != TerminalCapabilities?.Input && null != pdDescription.PdiInDescription)
            {
                int numberOfBinaryInputSignals = 0;
                int numberOfAnalogInputSignals = 0;
                foreach (var pdiSignalDescription in pdDescription.PdiInDescription.SignalDescriptions.Values)
                {
                    if (pdiSignalDescription.DataType == PdiSignalDescription.SignalDataType.Binary)
                    {
                        if (null != TerminalCapabilities.Input.BinarySignalBlockList)
                        {
                            // The pre-increment counts the current signal before comparing. With 3
                            // binary blocks, the fourth binary signal gives 3 < 4 and marks the
                            // device as too large. When the block list is null, binary signals are
                            // not limited at all.
                            if (TerminalCapabilities.Input.BinarySignalBlockList.Count < ++numberOfBinaryInputSignals)
                            {
                                tooManySignals = true;
                            }
                        }
                    }
                    else if (pdiSignalDescription.DataType == PdiSignalDescription.SignalDataType.UInt16
                                || pdiSignalDescription.DataType == PdiSignalDescription.SignalDataType.Int16
                                || (pdiSignalDescription.DataType == PdiSignalDescription.SignalDataType.Float32 && TerminalCapabilities.Input.Float32Support)
                                )
                    {
                        if (null != TerminalCapabilities.Input.AnalogSignalBlockList)
                        {
                            // Float32 input signals count as analog only when the input supports
                            // Float32. Otherwise they fall through uncounted, and so do all other
                            // data types.
                            if (TerminalCapabilities.Input.AnalogSignalBlockList.Count < ++numberOfAnalogInputSignals)
                            {
                                tooManySignals = true;
                            }
                        }
                    }

                    if (tooManySignals)
                    {
                        break;
                    }
                }
            }

            // If the inputs already exceed the capacity, the outputs are not examined.
            if (tooManySignals)
            {
                return true;
            }


            // Calculate if the device provides more binary output signals than the output can handle
            // or if there are input signals of type analog at all, that the output does not provide
            if (null != TerminalCapabilities?.Output && null != pdDescription.PdiOutDescription)
            {
                int numberOfBinaryInputSignals = 0;
                int numberOfAnalogInputSignals = 0;
                foreach (var pdiSignalDescription in pdDescription.PdiOutDescription.SignalDescriptions.Values)
                {
                    if (pdiSignalDescription.DataType == PdiSignalDescription.SignalDataType.Binary)
                    {
                        if (null != TerminalCapabilities.Output.BinarySignalBlockList)
                        {
                            if (TerminalCapabilities.Output.BinarySignalBlockList.Count < ++numberOfBinaryInputSignals)
                            {
                                tooManySignals = true;
                            }
                        }
                    }
                    else if (pdiSignalDescription.DataType == PdiSignalDescription.SignalDataType.UInt16
                                || pdiSignalDescription.DataType == PdiSignalDescription.SignalDataType.Int16
                                )
                    {
                        if (null != TerminalCapabilities.Output.AnalogSignalBlockList)
                        {
                            // Unlike the input side, Float32 is not counted for outputs. Only
                            // UInt16 and Int16 output signals are checked against the analog
                            // blocks.
                            if (TerminalCapabilities.Output.AnalogSignalBlockList.Count < ++numberOfAnalogInputSignals)
                            {
                                tooManySignals = true;
                            }
                        }
                    }

                    if (tooManySignals)
                    {
                        break;
                    }
                }
            }


            return tooManySignals;
        }

        /// <summary>
        /// Determines the possible pdos and the stepwise chosen pdo to be configured if there are several possible choices
        /// </summary>
        private void DeterminePdoSelectionData()
        {
            if (null == SelectedTerminalFunction?.IoLinkDeviceDescription)
            {
                SelectablePdos = null;
                ActivePdo = null;
                return;
            }

            var firstPdoId = this.ioLinkDeviceDescriptionManager.GetProcessDataConditions(SelectedTerminalFunction.IoLinkDeviceDescription,
                                                                                          out IoLinkParameter ioLinkParameter,
                                                                                          out Dictionary<IoLinkParameterValue, string> possibleDeviceValues);

            // A non-null first pdo id means the device has a single process data, so that id is
            // the only choice and becomes active.
            if (null != firstPdoId)
            {// there is just one process data we do not need to do anything at all
                SelectablePdos = new List<String> { firstPdoId };
                ActivePdo = firstPdoId;
                return;
            }

            // Pdo choices are only offered when the conditions yield more than one device value.
            // With exactly one or none, SelectablePdos and ActivePdo keep whatever values they had
            // before.
            if ((null != possibleDeviceValues) && (1 < possibleDeviceValues.Count))
            {
                var possiblePdoIds = new List<string>();
                string selectedPdo = null;
                foreach (var pdo in possibleDeviceValues.Values)
                {
                    // Initialize the selected pdo
                    if (null == selectedPdo)
                    {
                        selectedPdo = pdo;
                    }

                    // Several device values may map to the same pdo id. Each id is listed once, in
                    // first-seen order.
                    if (!possiblePdoIds.Contains(pdo))
                    {
                        possiblePdoIds.Add(pdo);
                    }
                }



                SelectablePdos = possiblePdoIds;

                // Set the active pdo, if the present identifier is known, else keep the default

                if (null != SelectedTerminalFunction.IdOfCurrentProcessData)
                {
                    ActivePdo = SelectedTerminalFunction.IdOfCurrentProcessData;
                }
            }
        }


        #endregion


        #region Properties


        /// <summary>
        /// Gets the binary output source descriptions.
        /// </summary>
        /// <value>
        /// The binary output source descriptions.
        /// </value>
        public SortedDictionary<int, string> BinaryOutputSourceDescriptions
        {
            get
            {
                // The descriptions are loaded once. A null result is not cached, so the load is
                // retried on each get until it succeeds.
                if (null == binaryOutputSourceDescriptions)
                {
                    if ((null != TerminalCapabilities?.Output?.BinarySignalBlockList)
                        && (0 < TerminalCapabilities.Output.BinarySignalBlockList.Count))
                    {
                        // Only the first block's source selection parameter is read. Its allowed
                        // values are assumed to apply to all binary output blocks.
                        if (null != TerminalCapabilities.Output.BinarySignalBlockList[0].SourceSelectionAddress)
                        {
                            var ouputTargetAddress = this.parameterManager.GetParameter(Sequence.Device, TerminalCapabilities.Output.BinarySignalBlockList[0].SourceSelectionAddress);

                            if (ouputTargetAddress?.Option is IAllowedValueList allowedValuesList)
                            {
                                binaryOutputSourceDescriptions = new SortedDictionary<int, string>();
                                foreach (var item in allowedValuesList.AllowedValues)
                                {
                                    try
                                    {
                                        // Entries whose device value does not convert to int, or
                                        // whose key already exists, throw and are skipped; on a
                                        // duplicate key the first entry is kept.
                                        binaryOutputSourceDescriptions.Add(Convert.ToInt32(item.Key.DeviceValue), item.Value);
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                    }
                }

                return binaryOutputSourceDescriptions;
            }
        }


        /// <summary>
        /// Gets the analog output source descriptions.
        /// </summary>
        /// <value>
        /// The analog output source descriptions.
        /// </value>
        public SortedDictionary<int, string> AnalogOutputSourceDescriptions
        {
            get
            {
                if (null == analogOutputSourceDescriptions)
                {
                    if ((null != TerminalCapabilities?.Output?.AnalogSignalBlockList)
                        && (0 < TerminalCapabilities.Output.AnalogSignalBlockList.Count))
                    {
                        if (null != TerminalCapabilities.Output.AnalogSignalBlockList[0].SourceSelectionAddress)
                        {
                            var ouputTargetAddress = this.parameterManager.GetParameter(Sequence.Device, TerminalCapabilities.Output.AnalogSignalBlockList[0].SourceSelectionAddress);

                            if (ouputTargetAddress?.Option is IAllowedValueList allowedValuesList)
                            {
                                analogOutputSourceDescriptions = new SortedDictionary<int, string>();
                                foreach (var item in allowedValuesList.AllowedValues)
                                {
                                    try
                                    {
                                        analogOutputSourceDescriptions.Add(Convert.ToInt32(item.Key.DeviceValue), item.Value);
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                    }
                }

                return analogOutputSourceDescriptions;
            }
        }
        private IIoLinkFunctionStrategy ioLinkFunctionStrategy;

        /// <summary>
        /// Io-Link Strategy
        /// </summary>
        internal IIoLinkFunctionStrategy IoLinkFunctionStrategy
        {
            // The strategy is looked up once per step for the sequence's device and then cached.
            get { return this.ioLinkFunctionStrategy ?? (this.ioLinkFunctionStrategy = Lanrovel.Engineering.SystemManager.FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(Sequence.Device)); }
        }

        private IDeviceCapabilities deviceCapabilities;

        /// <summary>
        /// devices capabilities
        /// </summary>
        internal IDeviceCapabilities DeviceCapabilities
        {
            get
            {
                // Null is not cached, so the lookup is retried while it keeps failing.
                if ((null == deviceCapabilities) && (null != IoLinkFunctionStrategy))
                {
                    deviceCapabilities = IoLinkFunctionStrategy.GetDeviceCapabilities(Sequence.Device);
                }

                return deviceCapabilities;
            }
        }


        private ITerminalCapabilities terminalCapabilities;

        /// <summary>
        /// terminals capabilities
        /// </summary>
        internal ITerminalCapabilities TerminalCapabilities
        {
            get
            {
                if ((null == terminalCapabilities) && (null != DeviceCapabilities))
                {
                    // The capabilities are cached for this step's terminal number.
                    terminalCapabilities = DeviceCapabilities.GetTerminalCapabilities(TerminalNumber);
                }

                return terminalCapabilities;
            }
        }


        /// <summary>
        /// Terminal number, that is the subject of this configuration sequence
        /// </summary>
        public int TerminalNumber { get; }


        private IIoLinkConfigurationManager ioLinkConfigurationManager;

        /// <summary>
        /// Io-Link Configuration Manager
        /// </summary>
        internal IIoLinkConfigurationManager IoLinkConfigurationManager
        {
            get { return this.ioLinkConfigurationManager ?? (this.ioLinkConfigurationManager = SystemManager.GetService<IIoLinkConfigurationManager>()); }
        }


        private ITerminalFunctionIdentification terminalFunctionIdentification;

        /// <summary>
        /// Io-Link terminal function identification
        /// </summary>
        internal ITerminalFunctionIdentification TerminalFunctionIdentification
        {
            get { return this.terminalFunctionIdentification ?? (this.terminalFunctionIdentification = SystemManager.GetService<ITerminalFunctionIdentification>()); }
        }



        private State status;
        /// <summary>
        /// Status (which includes progress information).
        /// </summary>
        public State Status
        {
            get { return status; }
            set
            {
                // State does not override Equals, so this compares references. Every report
                // creates a new State, so each report raises PropertyChanged even when the status
                // value is unchanged.
                if (status == value)
                {
                    return;
                }
                status = value;
                OnPropertyChanged(nameof(Status));
            }
        }


        /// <summary>
        /// Indicates that the selected terminal function allows to leave, if there is no selected function the function does allow to leave
        /// </summary>
        private bool SelectedTerminalFunctionAllowsToLeave
        {
            get
            {
                if (null == SelectedTerminalFunction)
                {// From a technical perspective it is allowed
                    return true;
                }

                if (!SelectedTerminalFunction.UsesIoLink)
                {
                    return true;
                }

                // A selected io-link function should not have violations, but it might just be because it is the predecessor,
                // and as such the same as the present function
                if ((null != SelectedTerminalFunction.ApplicationConfiguration)
                        && (null != SelectedTerminalFunction.MasterConstraintsViolations)
                        && (0 < SelectedTerminalFunction.MasterConstraintsViolations.Count))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Can the backward navigation be executed? The default prevents this during periods the step executes.
        /// Subclasses might exceptionally override.
        /// </summary>
        public override bool NavigateBackwardEnabled => (Status.ExecutionStatus != ExecutionStatus.Identifying)
                                                            && (SelectedTerminalFunctionAllowsToLeave);

        /// <summary>
        /// Can the forward navigation be executed? The default prevents this during periods the step executes.
        /// Subclasses might exceptionally override.
        /// </summary>
        public override bool NavigateForwardEnabled => (Status.ExecutionStatus != ExecutionStatus.Identifying)
                                                            && (SelectedTerminalFunctionAllowsToLeave);

        /// <summary>
        /// Navigation cancel is only possible once the identification has finished, successfully or with an error
        /// </summary>
        public override bool CancelOrClosedEnabled => Status.ExecutionStatus == ExecutionStatus.IdentificationFinishedSuccessfully
                                                          || Status.ExecutionStatus == ExecutionStatus.IdentificationFinishedWithError;

        /// <summary>
        /// Gets the terminal function list, that contains all available terminal functions
        /// </summary>
        [CLSCompliant(false)]
        public IList<TerminalFunction> TerminalFunctionList { get; private set; }


        /// <summary>
        /// Gets the actual terminal function.
        /// </summary>
        [CLSCompliant(false)]
        public TerminalFunction ActualTerminalFunction { get; private set; }

        /// <summary>
        /// Gets the actual vendor id from device.
        /// </summary>
        [CLSCompliant(false)]
        public uint? ActualCurrentVendorId { get; private set; }

        /// <summary>
        /// Gets the actual device id from device.
        /// </summary>
        [CLSCompliant(false)]
        public uint? ActualCurrentDeviceId { get; private set; }

        /// <summary>
        /// Gets the actual configured vendor id from device.
        /// </summary>
        [CLSCompliant(false)]
        public uint? ActualConfiguredVendorId { get; private set; }

        /// <summary>
        /// Gets the actual configured device id from device.
        /// </summary>
        [CLSCompliant(false)]
        public uint? ActualConfiguredDeviceId { get; private set; }

        /// <summary>
        /// Gets the actual validation method from device.
        /// </summary>
        [CLSCompliant(false)]
        public uint? ActualValidationMethod { get; private set; }

        private TerminalFunction selectedTerminalFunction;

        /// <summary>
        /// Gets the terminal function that is user selected or identified. This property is set to the actual
        /// identified terminal function after the Identification has been completed. If no identified terminal
        /// function is available it is initialized with the selected device type.
        /// </summary>
        [CLSCompliant(false)]
        public TerminalFunction SelectedTerminalFunction
        {
            get { return this.selectedTerminalFunction; }
            set
            {
                // This compares references, so assigning an equal but separate copy is still
                // treated as a change. The first assignment onto a null field does not set
                // UserModifiedSomething, so identification filling in the function is not counted
                // as a user edit.
                if ((null != this.selectedTerminalFunction) && (this.selectedTerminalFunction == value))
                {
                    return;
                }

                if (null != this.selectedTerminalFunction)
                {
                    UserModifiedSomething = true;
                }

                this.selectedTerminalFunction = value;

                // The capacity flag and the pdo selection data are recalculated before
                // PropertyChanged is raised. Listeners reacting to SelectedTerminalFunction
                // therefore already see values that match the new function.
                IoLinkDeviceProvidesMoreSignalsThanCanBeProcessed =
                    CalculateIfIoLinkDeviceProvidesMoreSignalsThanCanBeProcessed(this.selectedTerminalFunction);

                DeterminePdoSelectionData();

                OnPropertyChanged(nameof(SelectedTerminalFunction));
            }
        }


        /// <summary>
        /// Indicates that the identified io-link device provides more signals than the stationary io-link terminal can process
        /// </summary>
        public bool IoLinkDeviceProvidesMoreSignalsThanCanBeProcessed { get; private set; }


        private IParameter parameterCurrentVendorId;
        /// <summary>
        /// Parameter that reads the actual vendor id of the connected product
        /// </summary>
        internal IParameter ParameterCurrentVendorId
        {
            get
            {
                if (null == parameterCurrentVendorId)
                {
                    if (null != terminalCapabilities?.CurrentVendorIdAddress)
                    {
                        parameterCurrentVendorId = this.parameterManager.GetParameter(Sequence.Device, terminalCapabilities.CurrentVendorIdAddress);
                    }
                }
                return parameterCurrentVendorId;
            }
        }

        private IParameter parameterCurrentDeviceId;
        /// <summary>
        /// Parameter that reads the actual device id of the connected product
        /// </summary>
        internal IParameter ParameterCurrentDeviceId
        {
            get
            {
                if (null == parameterCurrentDeviceId)
                {
                    if (null != terminalCapabilities?.CurrentDeviceIdAddress)
                    {
                        parameterCurrentDeviceId = this.parameterManager.GetParameter(Sequence.Device, terminalCapabilities.CurrentDeviceIdAddress);
                    }
                }
                return parameterCurrentDeviceId;
            }
        }



        private IParameter parameterConfiguredVendorId;
        /// <summary>
        /// Parameter that reads the configured vendor id of the connected product
        /// </summary>
        internal IParameter ParameterConfiguredVendorId
        {
            get
            {
                if (null == parameterConfiguredVendorId)
                {
                    // Unlike the current id getters, this does not guard against a null
                    // terminalCapabilities field.
                    if (null != terminalCapabilities.ConfiguredVendorIdAddress)
                    {
                        parameterConfiguredVendorId = this.parameterManager.GetParameter(Sequence.Device, terminalCapabilities.ConfiguredVendorIdAddress);
                    }
                }
                return parameterConfiguredVendorId;
            }
        }

        private IParameter parameterConfiguredDeviceId;
        /// <summary>
        /// Parameter that reads the configured device id of the connected product
        /// </summary>
        internal IParameter ParameterConfiguredDeviceId
        {
            get
            {
                if (null == parameterConfiguredDeviceId)
                {
                    if (null != terminalCapabilities.ConfiguredDeviceIdAddress)
                    {
                        parameterConfiguredDeviceId = this.parameterManager.GetParameter(Sequence.Device, terminalCapabilities.ConfiguredDeviceIdAddress);
                    }
                }
                return parameterConfiguredDeviceId;
            }
        }


        private IParameter parameterValidationMethod;
        /// <summary>
        /// Parameter that reads the validation method
        /// </summary>
        internal IParameter ParameterValidationMethod
        {
            get
            {
                if (null == parameterValidationMethod)
                {
                    if (null != terminalCapabilities.ValidationMethodAddress)
                    {
                        parameterValidationMethod = this.parameterManager.GetParameter(Sequence.Device, terminalCapabilities.ValidationMethodAddress);
                    }
                }
                return parameterValidationMethod;
            }
        }


        private IParameter parameterBackupMethod;
        /// <summary>
        /// Parameter that reads the backup method
        /// </summary>
        internal IParameter ParameterBackupMethod
        {
            get
            {
                if (null == parameterBackupMethod)
                {
                    if (null != terminalCapabilities.BackupMethodAddress)
                    {
                        parameterBackupMethod = this.parameterManager.GetParameter(Sequence.Device, terminalCapabilities.BackupMethodAddress);
                    }
                }
                return parameterBackupMethod;
            }
        }


        private IParameter parameterRevisionIdCheck;
        /// <summary>
        /// Parameter that reads the revision id check
        /// </summary>
        internal IParameter ParameterRevisionIdCheck
        {
            get
            {
                if (null == parameterRevisionIdCheck)
                {
                    if (null != terminalCapabilities.RevisionIdCheckAddress)
                    {
                        parameterRevisionIdCheck = this.parameterManager.GetParameter(Sequence.Device, terminalCapabilities.RevisionIdCheckAddress);
                    }
                }
                return parameterRevisionIdCheck;
            }
        }


        private IParameter parameterPortCycleTime;
        /// <summary>
        /// Parameter that reads the port cycle time
        /// </summary>
        internal IParameter ParameterPortCycleTime
        {
            get
            {
                if (null == parameterPortCycleTime)
                {
                    if (null != terminalCapabilities.PortCycleTimeAddress)
                    {
                        parameterPortCycleTime = this.parameterManager.GetParameter(Sequence.Device, terminalCapabilities.PortCycleTimeAddress);
                    }
                }
                return parameterPortCycleTime;
            }
        }


        private IParameter parameterErrorResponse;
        /// <summary>
        /// Parameter that reads the error response
        /// </summary>
        internal IParameter ParameterErrorResponse
        {
            get
            {
                if (null == parameterErrorResponse)
                {
                    if (null != terminalCapabilities.ErrorResponseAddress)
                    {
                        parameterErrorResponse = this.parameterManager.GetParameter(Sequence.Device, terminalCapabilities.ErrorResponseAddress);
                    }
                }
                return parameterErrorResponse;
            }
        }


        private IParameter parameterWarningResponse;
        /// <summary>
        /// Parameter that reads the warning response
        /// </summary>
        internal IParameter ParameterWarningResponse
        {
            get
            {
                if (null == parameterWarningResponse)
                {
                    if (null != terminalCapabilities.WarningResponseAddress)
                    {
                        parameterWarningResponse = this.parameterManager.GetParameter(Sequence.Device, terminalCapabilities.WarningResponseAddress);
                    }
                }
                return parameterWarningResponse;
            }
        }


        /// <summary>
        /// This is null unless debug output was enabled in the constructor.
        /// </summary>
        internal readonly StringBuilder LogStringBuilder;

        #region Helper

        /// <summary>
        /// Indicates that the user did something that changed the terminal function compared with the default
        /// that was previously set.
        /// </summary>
        internal bool UserModifiedSomething { get; private set; }


        /// <summary>
        /// Indicates that this device is an io-link master
        /// </summary>
        internal bool IsIoLinkMaster => null != IoLinkFunctionStrategy && IoLinkFunctionStrategy.IsIoLinkMaster(Sequence.Device);

        private string activePdo;
        /// <summary>
        /// Gets or sets the active pdo.
        /// </summary>
        /// <value>
        /// The active pdo.
        /// </value>
        internal string ActivePdo
        {
            get { return activePdo; }
            set
            {
                activePdo = value;
                OnPropertyChanged(nameof(ActivePdo));
            }
        }

        /// <summary>
        /// Possible pdos to be selected
        /// </summary>
        internal List<string> SelectablePdos { get; set; }


        #endregion

        #endregion

        #region Additional types

        /// <summary>
        /// NotUsed adds no flow. In SetSignalFlow it only removes an existing one.
        /// </summary>
        internal enum UsageType
        {
            NotUsed,
            BinarySignal,
            AnalogSignal,
            MapToParameter
        }

        /// <summary>
        /// State is immutable. A status change always means a new instance, which the Status setter
        /// relies on to raise notifications.
        /// </summary>
        public class State
        {
            public State(ExecutionStatus executionStatus)
            {
                this.ExecutionStatus = executionStatus;
            }

            public ExecutionStatus ExecutionStatus { get; }

            public override string ToString()
            {
                return $"[{nameof(ExecutionStatus)}={ExecutionStatus}]";
            }
        }

        // Scope note: This is rather a step's sub-state than a step's state. We keep it inside for simplicity
        // because so it is less code for just this experimental use case.
        public enum ExecutionStatus
        {
            NotStarted,
            Identifying,
            IdentificationFinishedWithError,
            IdentificationFinishedSuccessfully
        }

        #endregion
    }

}
