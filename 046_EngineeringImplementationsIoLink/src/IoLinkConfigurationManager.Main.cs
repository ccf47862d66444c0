/*
 * Uses the device's IO-Link function strategy to build a device configuration set, read the
 * device's current values into it and fill the new values of each terminal, then turns that set
 * into a transfer list. It also compares the mapping calculated from a terminal's configuration
 * with the one the mapping observer reports, checks observed mappings, and rebuilds a terminal's
 * default application configuration. The service properties inject themselves on first use, and
 * tracing works only after StartUp. GetTransferList needs a set from GetDeviceConfigurationSet,
 * and CalculateMappingFromCfg and CheckMasterConstraintsViolations each build a fresh set for one
 * terminal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Engineering.ComponentModel.FunctionStrategies;
using Iodd.ApplicationConfiguration;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Engineering.Implementations.IoLink
{
    /// <summary>
    /// The services and the entry points of the configuration manager; the other partial files hold the steps they call.
    /// </summary>
    [Component]
    public partial class IoLinkConfigurationManager : IIoLinkConfigurationManager, IComponent
    {
        /// <summary>
        /// Assigned only in StartUp, so it stays null before that and every call on it goes through
        /// the null-conditional operator.
        /// </summary>
        private ITracing tracing;
        private IParameterManager parameterManager;
        private ILxdDescriptionManager lxdDescriptionManager;
        private IIoLinkDeviceDescriptionManager ioLinkDeviceDescriptionManager;
        private IIoLinkMappingObserver ioLinkMappingObserver;

        /// <summary>The parameter manager.</summary>
        [Dependency]
        public IParameterManager ParameterManager
        {
            // When the field is still null, all dependency properties of this instance are
            // injected at once, and the setter stores the value. If injection supplies nothing,
            // the getter still returns null.
            get { if (this.parameterManager == null) SystemManager.InjectServices(this); return this.parameterManager; }
            set { this.parameterManager = value; }
        }

        /// <summary>The device description (LXD) manager.</summary>
        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager
        {
            get { if (this.lxdDescriptionManager == null) SystemManager.InjectServices(this); return this.lxdDescriptionManager; }
            set { this.lxdDescriptionManager = value; }
        }

        /// <summary>The IO-Link device description (IODD) manager.</summary>
        [Dependency]
        public IIoLinkDeviceDescriptionManager IoLinkDeviceDescriptionManager
        {
            get { if (this.ioLinkDeviceDescriptionManager == null) SystemManager.InjectServices(this); return this.ioLinkDeviceDescriptionManager; }
            set { this.ioLinkDeviceDescriptionManager = value; }
        }

        /// <summary>The observer of the port mappings.</summary>
        [Dependency]
        public IIoLinkMappingObserver IoLinkMappingObserver
        {
            get { if (this.ioLinkMappingObserver == null) SystemManager.InjectServices(this); return this.ioLinkMappingObserver; }
            set { this.ioLinkMappingObserver = value; }
        }

        /// <summary>
        /// Read from SystemManager on each access rather than cached, so it follows whatever
        /// manager is current.
        /// </summary>
        private static FunctionStrategyManager FunctionStrategyManager => SystemManager.FunctionStrategyManager;

        /// <inheritdoc />
        public void StartUp()
        {
            // Injection is skipped before the system is initialized; the property getters then
            // inject lazily on first access. Tracing is fetched in either case.
            if (SystemManager.IsInitialized)
            {
                SystemManager.InjectServices(this);
            }

            this.tracing = SystemManager.GetTracing(this);
        }

        /// <inheritdoc />
        public bool IsIoLinkMaster(IDevice device)
        {
            // A device with no IO-Link function strategy never counts as a master.
            var functionStrategy = FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(device);
            return functionStrategy != null && functionStrategy.IsIoLinkMaster(device);
        }

        /// <inheritdoc />
        public IList<TerminalFunction> GetTerminalFunctionList(IDevice device, int terminalNumber)
        {
            var functionStrategy = FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(device);
            // A missing strategy or a null list from it both give an empty list, so callers never
            // receive null.
            return functionStrategy?.GetTerminalFunctionList(device, terminalNumber) ?? new List<TerminalFunction>();
        }

        /// <inheritdoc />
        public DeviceConfigurationSet GetDeviceConfigurationSet(IDevice device, List<TerminalFunction> terminalFunctionList)
        {
            // Every exit must call LeaveService to balance this EnterService, including the early
            // return below.
            tracing?.EnterService(device, terminalFunctionList);
            var functionStrategy = FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(device);
            var deviceCapabilities = functionStrategy?.GetDeviceCapabilities(device);
            // No strategy or no capabilities gives a null set with no error message, not a set
            // carrying an error.
            if (deviceCapabilities == null)
            {
                tracing?.LeaveService();
                return null;
            }

            var supportsIoLinkMaster = functionStrategy.IsIoLinkMaster(device);
            var deviceConfigurationSet = new DeviceConfigurationSet(device, deviceCapabilities);
            // Initialize creates the terminal configuration sets that ReadActualValues walks, so
            // it must come first, and Reset runs only once the actual values are in the set.
            deviceConfigurationSet.Initialize(LxdDescriptionManager.GetLxd(device)?.ObjectList, deviceCapabilities, supportsIoLinkMaster, (d, id) => ParameterManager.GetParameter(d, id));
            ReadActualValues(device, deviceConfigurationSet, supportsIoLinkMaster);
            deviceConfigurationSet.Reset(terminalFunctionList, (d, id) => ParameterManager.GetParameter(d, id), CreateParameterValue, supportsIoLinkMaster);

            // A null list is treated as empty here, while Reset above still receives the null.
            foreach (var terminalFunction in terminalFunctionList ?? new List<TerminalFunction>())
            {
                var terminalConfigurationSet = deviceConfigurationSet.GetTerminalConfigurationSet(terminalFunction.TerminalNumber);
                // Functions for a terminal the set does not know are skipped without an error.
                if (terminalConfigurationSet == null)
                {
                    continue;
                }

                terminalConfigurationSet.IoLinkDeviceDescription = terminalFunction.IoLinkDeviceDescription;
                ConfigureTerminalFunctionSelection(terminalFunction, terminalConfigurationSet);
                // The chain stops at the first non-null error text. For example, if
                // ConfigureTerminal returns a missing-parameter text, the signal-flow steps and
                // the non-IO-Link completion are not run for that terminal. Non-masters skip both
                // signal-flow steps but still reach the final completion.
                var errorMessage = ConfigureTerminal(device, terminalFunction, terminalConfigurationSet)
                    ?? (supportsIoLinkMaster ? ConfigureInputSignalFlows(device, terminalFunction, terminalConfigurationSet, functionStrategy) : null)
                    ?? (supportsIoLinkMaster ? ConfigureOutputSignalFlows(device, terminalFunction, terminalConfigurationSet) : null)
                    ?? functionStrategy.CompleteConfigurationSetForNonIoLinkSignalFlows(device, terminalFunction, deviceConfigurationSet, CreateParameterValue);
                if (errorMessage != null)
                {
                    deviceConfigurationSet.SetErrorMessage(errorMessage);
                }
            }

            // The device-wide completion runs even when a terminal has already recorded an error.
            var completeError = functionStrategy.CompleteConfigurationSet(device, terminalFunctionList, deviceConfigurationSet, CreateParameterValue);
            if (completeError != null)
            {
                deviceConfigurationSet.SetErrorMessage(completeError);
            }

            tracing?.LeaveService();
            return deviceConfigurationSet;
        }

        /// <inheritdoc />
        public IResult<IList<IParameterValue>> GetTransferList(IDevice device, DeviceConfigurationSet deviceConfigurationSet, out List<ParameterChange> parameterChangeList)
        {
            // The out list is assigned before any check, so callers get an empty list even on the
            // error returns.
            parameterChangeList = new List<ParameterChange>();
            if (deviceConfigurationSet == null)
            {
                return new Result<IList<IParameterValue>>(null, "Missing configuration set");
            }

            // A set that carries an error never yields a transfer list; its text becomes the
            // result's message.
            if (deviceConfigurationSet.ErrorMessage != null)
            {
                return new Result<IList<IParameterValue>>(null, deviceConfigurationSet.ErrorMessage);
            }

            var transferList = new List<IParameterValue>();
            deviceConfigurationSet.FillTransferList(transferList, parameterChangeList, CreateParameterValue);
            return new Result<IList<IParameterValue>>(transferList);
        }

        /// <inheritdoc />
        public IDictionary<IParameterValue, string> GetFilteredAllowedValues(IDevice device, IParameter parameter)
        {
            var functionStrategy = FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(device);
            if (functionStrategy == null || parameter == null)
            {
                return null;
            }

            var id = parameter.Id as IndexId;
            // A parameter counts as analog only when its id matches an analog signal consumer of
            // the device; otherwise it is treated as binary, including when its id is not an
            // IndexId.
            var signalPoolType = functionStrategy.GetAnalogIoLinkSignalConsumer(device).Any(p => p.Id.Equals(id)) ? Iodd.ApplicationConfiguration.SignalPoolType.Analog : Iodd.ApplicationConfiguration.SignalPoolType.Binary;
            // The observed input mappings of all terminals are passed so that the strategy can
            // filter against them.
            return functionStrategy.GetFilteredAllowedValuesOfSignalConsumer(device, parameter, GetActualInputMapping(device), signalPoolType);
        }

        /// <inheritdoc />
        public string GetValueTextReplacement(IDevice device, IParameterValue parameterValue)
        {
            var functionStrategy = FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(device);
            return functionStrategy?.GetValueTextReplacement(device, parameterValue, GetActualInputMapping(device));
        }

        /// <inheritdoc />
        public void ValidateMapping(IDevice device, TerminalFunction terminalFunction)
        {
            // Null arguments leave the terminal function untouched.
            if (device == null || terminalFunction == null)
            {
                return;
            }

            // The description may be null; ValidateMapping then checks only mappability and entry
            // length.
            var pdDescription = terminalFunction.IoLinkDeviceDescription?.PdCollectionDescription?.GetPdDescription(terminalFunction.IdOfCurrentProcessData);
            terminalFunction.InputMapping = IoLinkMappingObserver.GetInputMappingData(device, terminalFunction.TerminalNumber, MappingDataSource.Observer);
            terminalFunction.OutputMapping = IoLinkMappingObserver.GetOutputMappingData(device, terminalFunction.TerminalNumber, MappingDataSource.Observer);
            // Null means the observer reported no mapping, not that validation failed. Input is
            // checked against receive-mappable parameters and the PDI-in description, output
            // against transmit-mappable ones and the PDI-out description.
            terminalFunction.InputMappingIsValid = terminalFunction.InputMapping == null ? (bool?)null : ValidateMapping(GetReceiveMappableParameters(device, terminalFunction.TerminalNumber), terminalFunction.InputMapping, pdDescription?.PdiInDescription);
            terminalFunction.OutputMappingIsValid = terminalFunction.OutputMapping == null ? (bool?)null : ValidateMapping(GetTransmitMappableParameters(device, terminalFunction.TerminalNumber), terminalFunction.OutputMapping, pdDescription?.PdiOutDescription);
        }

        /// <inheritdoc />
        public bool CheckIfMappingRealizesApplicationConfiguration(IDevice device, TerminalFunction terminalFunction)
        {
            // Two null mappings count as identical, so a terminal with no mapping capabilities and
            // no observed mappings is reported as realized.
            CalculateMappingFromCfg(device, terminalFunction, out var portMappingIn, out var portMappingOut);
            var actualIn = IoLinkMappingObserver.GetInputMappingData(device, terminalFunction.TerminalNumber, MappingDataSource.Observer);
            var actualOut = IoLinkMappingObserver.GetOutputMappingData(device, terminalFunction.TerminalNumber, MappingDataSource.Observer);
            terminalFunction.MappingRealizesApplicationConfiguration = MappingsAreIdentical(portMappingIn, actualIn) && MappingsAreIdentical(portMappingOut, actualOut);
            // The stored flag is nullable; comparing with true turns it into the plain result.
            return terminalFunction.MappingRealizesApplicationConfiguration == true;
        }

        /// <inheritdoc />
        public void CalculateMappingFromCfg(IDevice device, TerminalFunction terminalFunction, out PortMapping portMappingIn, out PortMapping portMappingOut)
        {
            // Both outputs stay null unless the matching capability exists.
            portMappingIn = null;
            portMappingOut = null;
            // Only this one function is passed, so the set is configured for this terminal alone,
            // and the device is read again each time.
            var deviceConfigurationSet = GetDeviceConfigurationSet(device, new List<TerminalFunction> { terminalFunction });
            var terminalConfigurationSet = deviceConfigurationSet?.GetTerminalConfigurationSet(terminalFunction.TerminalNumber);
            var terminalCapabilities = terminalConfigurationSet?.TerminalCapabilities;
            if (terminalCapabilities == null)
            {
                return;
            }

            if (terminalCapabilities.Input?.MappingSubIndexZero != null)
            {
                // Built from the new target values of the set, not the actual ones, so the result
                // shows what the configuration would write.
                portMappingIn = ToPortMapping(terminalCapabilities.Input.MappingSubIndexZero, terminalFunction.TerminalNumber, terminalConfigurationSet.NewIoLinkInputMappingSubObjectZeroDeviceValue, terminalConfigurationSet.NewInputMappingParameterValues);
            }

            if (terminalCapabilities.Output?.MappingSubIndexZero != null)
            {
                portMappingOut = ToPortMapping(terminalCapabilities.Output.MappingSubIndexZero, terminalFunction.TerminalNumber, terminalConfigurationSet.NewIoLinkOutputMappingSubObjectZeroDeviceValue, terminalConfigurationSet.NewOutputMappingParameterValues);
            }
        }

        /// <inheritdoc />
        public IList<ValidationMasterConstraintsError> CheckMasterConstraintsViolations(IDevice device, TerminalFunction terminalFunction)
        {
            var violations = new List<ValidationMasterConstraintsError>();
            var deviceConfigurationSet = GetDeviceConfigurationSet(device, new List<TerminalFunction> { terminalFunction });
            // Any error in the set yields exactly one violation, always tagged with the input
            // direction whichever step failed. A null set gives no violation.
            if (deviceConfigurationSet?.ErrorMessage != null)
            {
                violations.Add(new ValidationMasterConstraintsError(Iodd.Abstractions.PdiDescription.Direction.In));
            }

            terminalFunction.MasterConstraintsViolations = violations;
            return violations;
        }

        /// <inheritdoc />
        public void InitializeDefaultApplicationConfiguration(IDevice device, TerminalFunction terminalFunction, bool useOldPortConfiguration = false, bool useOldSignalConfiguration = false)
        {
            tracing?.EnterService(device, terminalFunction);
            var functionStrategy = FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(device);
            var terminalCapabilities = functionStrategy?.GetDeviceCapabilities(device)?.GetTerminalCapabilities(terminalFunction.TerminalNumber);
            // Missing capabilities leave the existing application configuration in place.
            if (terminalCapabilities == null)
            {
                tracing?.LeaveService();
                return;
            }

            // The old configuration is kept before it is replaced, so its port and signal parts
            // can seed the new one.
            var oldConfiguration = terminalFunction.ApplicationConfiguration;
            terminalFunction.ApplicationConfiguration = new Iodd.ApplicationConfiguration.ApplicationConfiguration();
            // Old port values are offered only when the flag asks for them; otherwise the port
            // configuration is built from defaults alone.
            terminalFunction.ApplicationConfiguration.PortConfiguration = InitializePortConfiguration(
                functionStrategy.GetTerminalConfigurationParameter(device, terminalFunction.TerminalNumber),
                terminalCapabilities,
                useOldPortConfiguration ? oldConfiguration?.PortConfiguration : null);

            var pdDescription = terminalFunction.IoLinkDeviceDescription?.PdCollectionDescription?.GetPdDescription(terminalFunction.IdOfCurrentProcessData);
            // Without a process data description, the new configuration gets only its port
            // configuration.
            if (pdDescription != null)
            {
                // The old usage is handed over and then brought in line with the current
                // description. When the flag is set but there is no old usage, the defaults are
                // built instead.
                if (useOldSignalConfiguration && oldConfiguration?.PdCollectionUsage != null)
                {
                    terminalFunction.ApplicationConfiguration.PdCollectionUsage = oldConfiguration.PdCollectionUsage;
                    InitializePdCollectionUsageWithOldConfiguration(device, terminalFunction, terminalCapabilities, pdDescription);
                }
                else
                {
                    InitializeDefaultPdCollectionUsage(device, terminalFunction, terminalCapabilities, pdDescription);
                }
            }

            tracing?.LeaveService();
        }

        private Dictionary<int, PortMapping> GetActualInputMapping(IDevice device)
        {
            var result = new Dictionary<int, PortMapping>();
            var deviceCapabilities = FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(device)?.GetDeviceCapabilities(device);
            // Terminals run from 1 to CountOfTerminals inclusive; terminals with no observed
            // mapping get no key, and a device without a strategy gives an empty dictionary.
            for (var terminalNumber = 1; terminalNumber <= (deviceCapabilities?.CountOfTerminals ?? 0); terminalNumber++)
            {
                var mapping = IoLinkMappingObserver.GetInputMappingData(device, terminalNumber, MappingDataSource.Observer);
                if (mapping != null)
                {
                    result[terminalNumber] = mapping;
                }
            }

            return result;
        }

        // Builds the setting of the parameter at the index id; a given device value becomes its current value.
        private static T InitializeConfigurationSetting<T>(IDevice device, IParameterManager parameterManager, ParameterId indexId, int subIndexBase, long? deviceValue) where T : ConfigurationSetting
        {
            var parameter = parameterManager.GetParameter(device, indexId);
            // The linear builder is used only when T is exactly ConfigurationSettingLinearValue;
            // any other T uses the allowed-value builder. If the built object is not a T, the cast
            // below returns null.
            ConfigurationSetting configurationSetting = typeof(T) == typeof(ConfigurationSettingLinearValue)
                ? (ConfigurationSetting)InitializeConfigurationSettingLinearValue(parameter, subIndexBase)
                : InitializeConfigurationSettingAllowedValue(parameter, subIndexBase);
            if (configurationSetting != null && deviceValue.HasValue)
            {
                // Invariant culture keeps the text free of local formatting, so 1000 becomes
                // "1000" and -5 becomes "-5". A null value leaves the builder's own text.
                configurationSetting.ValueText = deviceValue.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            return configurationSetting as T;
        }

        // A mapping entry value holds index (16 bits), sub index (8 bits) and bit length (8 bits).
        private static PortMapping ToPortMapping(IndexId subIndexZero, int terminalNumber, int valueOfSubObjectZero, IDictionary<IndexId, ConfigurationSetParameterValue> entries)
        {
            var portMapping = new PortMapping(subIndexZero.Index) { PortNumber = terminalNumber, ValueOfSubObjectZero = valueOfSubObjectZero };
            // Only subindices 1 up to the subobject-zero value are taken. For example, with a
            // value of 2, entries 1 and 2 are used and entry 3 is dropped; subindex 0 is never an
            // entry.
            foreach (var entry in entries.Where(e => e.Key.SubIndex >= 1 && e.Key.SubIndex <= valueOfSubObjectZero))
            {
                // Convert.ToUInt32 throws when the stored device value is negative or too large
                // for 32 bits.
                var value = Convert.ToUInt32(entry.Value.DeviceValue);
                // Example: 0x00400210 gives index 0x40, subindex 2 and length 16. The index keeps
                // all bits above 16, and the subindex and length take one byte each.
                portMapping.MappingEntryList[entry.Key.SubIndex] = new MappingEntry { Parameter = new IndexId((int)(value >> 16), (int)((value >> 8) & 0xFF)), DataLength = (int)(value & 0xFF) };
            }

            return portMapping;
        }
    }
}
