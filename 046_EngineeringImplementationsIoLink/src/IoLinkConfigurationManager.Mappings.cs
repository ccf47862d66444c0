/*
 * Gathers and checks the IO-Link configuration and process data mapping data that the
 * IoLinkConfigurationManager keeps per device terminal. It works through ParameterManager,
 * LxdDescriptionManager, FunctionStrategyManager, IoLinkMappingObserver and CreateParameterValue.
 * The mappable-parameter methods pick the index parameters whose mapping attribute is set, leaving
 * out addresses that other terminals' signal blocks already occupy; ValidateMapping and
 * MappingsAreIdentical then judge a PortMapping against those parameters or against another
 * mapping. ConfigureTerminal fills a TerminalConfigurationSet with the target vendor ID, device
 * ID, validation flag and settings. ReadActualValues collects the values currently on the device
 * into a DeviceConfigurationSet and funnels every parameter read through
 * ReadParametersAndSaveResults, so a later read of the same address replaces an earlier one.
 */
using System;
using System.Collections.Generic;
using Iodd.Abstractions;
using Iodd.ApplicationConfiguration;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using ParameterAttribute = Lanrovel.Engineering.Parameter.Contracts.Model.ParameterAttributes;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace Engineering.Implementations.IoLink
{
    public partial class IoLinkConfigurationManager : IIoLinkConfigurationManager, IComponent
    {
        /// <summary>
        /// Resolves the configuration parameters behind one signal block. The signal block derives
        /// the indices and sub indices from the object list of the device description, and each
        /// address is looked up through ParameterManager. Addresses without a parameter are dropped
        /// silently, so the result can be shorter than the address list. The result is never null:
        /// a null device or signal block, a missing description or a missing object list all return
        /// the empty list.
        /// </summary>
        private IList<IParameter> GetConfigurationParameter(IDevice device, SignalBlock signalBlock)
        {
            var resultParameters = new List<IParameter>();
            // Both arguments are needed for the description lookup and the parameter lookup, so
            // this exits before any manager is called.
            if (device == null || signalBlock == null) { return resultParameters; }

            var deviceDescription = LxdDescriptionManager.GetLxd(device);
            // Without an object list the signal block has nothing to resolve addresses against.
            if (deviceDescription?.ObjectList == null) { return resultParameters; }

            // 1. configuration indices / sub indices
            var parameterAddresses = signalBlock.GetConfigurationParameterAddresses(deviceDescription.ObjectList);
            // A null address list is treated like an empty one.
            if (parameterAddresses != null)
            {
                foreach (var parameterAddress in parameterAddresses)
                {
                    // get lanrovel configuration parameters
                    var parameter = ParameterManager.GetParameter(device, parameterAddress);

                    // A null result means ParameterManager knows no parameter at this address; it
                    // is skipped rather than reported.
                    if (parameter != null) { resultParameters.Add(parameter); }
                }
            }

            return resultParameters;
        }

        /// <summary>
        /// Compares two port mappings entry by entry and is symmetric in its null handling: two
        /// null mappings count as identical, a single null as different. Both must agree on the sub
        /// object zero value and the entry count, and every sub index of A must exist in B. Because
        /// the counts are equal, this covers all keys of B as well. Lookups go by key, so the order
        /// of the dictionaries does not matter.
        /// </summary>
        private static bool MappingsAreIdentical(PortMapping mappingA, PortMapping mappingB)
        {
            if (mappingA == null && mappingB != null) { return false; }
            if (mappingA != null && mappingB == null) { return false; }
            // At this point both mappings are null, since the two lines above ruled out exactly
            // one being null.
            if (mappingA == null) { return true; }

            if (mappingA.ValueOfSubObjectZero != mappingB.ValueOfSubObjectZero) { return false; }
            // With equal counts and every key of A found in B, the key sets are the same.
            if (mappingA.MappingEntryList.Count != mappingB.MappingEntryList.Count) { return false; }

            var isIdentitical = true;
            foreach (var subIndex in mappingA.MappingEntryList.Keys)
            {
                if (!mappingB.MappingEntryList.ContainsKey(subIndex))
                {
                    return false;
                }

                var mapping = mappingA.MappingEntryList[subIndex];
                // A null entry on either side makes the mappings unequal, even when the other side
                // is null too.
                if (mapping == null) { return false; }
                var otherMapping = mappingB.MappingEntryList[subIndex];
                if (otherMapping == null) { return false; }

                // Entries that are empty on both sides match whatever else they hold; as soon as
                // one side is not empty, the comparison below applies.
                if (!mapping.IsEmpty || !otherMapping.IsEmpty)
                {
                    // Two stuffing entries match when their lengths agree, whatever their
                    // parameters are.
                    if (mapping.IsStuffing && otherMapping.IsStuffing)
                    {
                        if (mapping.DataLength == otherMapping.DataLength)
                        {
                            continue;
                        }
                    }
                    else if (mapping.Parameter.Index == otherMapping.Parameter.Index &&
                             mapping.Parameter.SubIndex == otherMapping.Parameter.SubIndex &&
                             mapping.DataLength == otherMapping.DataLength)
                    {
                        continue;
                    }

                    // The first entry pair that does not match decides the result, so the loop
                    // stops here.
                    isIdentitical = false;
                    break;
                }
            }

            return isIdentitical;
        }

        /// <summary>
        /// Checks a port mapping against the parameters that may be mapped and, if given, the
        /// process data description. The entries are walked in the key order of the dictionary, and
        /// valueOffset adds up the bit lengths of every non-empty entry, stuffing included, so each
        /// entry is checked at the bit position where it starts. A mapping with no non-empty
        /// entries is valid. portMapping must not be null.
        /// </summary>
        private static bool ValidateMapping(
            IList<IIndexParameter> mappableParameters,
            PortMapping portMapping,
            PdiDescription pdiDescription)
        {
            var isValid = true;
            // valueOffset is in bits, because it is compared with the BitLength of the signal
            // descriptions.
            var valueOffset = 0;

            foreach (var subIndex in portMapping.MappingEntryList.Keys)
            {
                var mappingEntry = portMapping.MappingEntryList[subIndex];
                // Null and empty entries are skipped and do not move the offset.
                if (mappingEntry != null && !mappingEntry.IsEmpty)
                {
                    // Stuffing entries are only padding; they skip every check below but still
                    // advance the offset.
                    if (!mappingEntry.IsStuffing)
                    {
                        var isMappable = false;
                        // An entry counts as mappable when its index and sub index match any of
                        // the allowed parameters. The loop keeps going after a hit, but that does
                        // not change the result.
                        foreach (var mappableParameter in mappableParameters)
                        {
                            if (mappingEntry.Parameter.Index == mappableParameter.Index &&
                                mappingEntry.Parameter.SubIndex == mappableParameter.SubIndex)
                            {
                                isMappable = true;
                            }
                        }

                        if (!isMappable)
                        {
                            isValid = false;
                            break;
                        }

                        // The length of a mapped signal must be between 1 and 32 bits, inclusive.
                        if (mappingEntry.DataLength < 1 || mappingEntry.DataLength > 32)
                        {
                            isValid = false;
                            break;
                        }

                        // compare to device description
                        if (pdiDescription != null)
                        {
                            // Example: the entries are stuffing of 4 bits at sub index 1, then a
                            // parameter of 8 bits at sub index 2. When sub index 2 is checked,
                            // valueOffset is 4, so the signal described at offset 4 must exist and
                            // have a BitLength of 8.
                            var signalDescription = pdiDescription.GetSignalDescription(valueOffset);
                            if (signalDescription == null || mappingEntry.DataLength != signalDescription.BitLength)
                            {
                                isValid = false;
                                break;
                            }
                        }

                    }

                    // The offset is advanced after the checks so that the next entry is checked at
                    // its own start position.
                    valueOffset += mappingEntry.DataLength;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Lists the device parameters that a receive mapping on the given terminal may contain.
        /// The device must have an IO-Link function strategy, be an IO-Link master and have
        /// capabilities for this terminal, otherwise the result is empty. The terminal capabilities
        /// serve only as an existence check here. A parameter qualifies when it is an
        /// IIndexParameter with the ReceivePdoMappingAllowed flag set and when no other terminal's
        /// input signal block holds its index and sub index. This result is the allow list that
        /// ValidateMapping checks against.
        /// </summary>
        private IList<IIndexParameter> GetReceiveMappableParameters(IDevice device, int terminalNumber)
        {
            var mappableParameters = new List<IIndexParameter>();
            var functionStrategy = FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(device);
            if (functionStrategy == null) { return mappableParameters; }

            if (!functionStrategy.IsIoLinkMaster(device)) { return mappableParameters; }

            var deviceCapabilities = functionStrategy.GetDeviceCapabilities(device);
            if (deviceCapabilities == null) { return mappableParameters; }

            var terminalCapabilities = deviceCapabilities.GetTerminalCapabilities(terminalNumber);
            if (terminalCapabilities == null) { return mappableParameters; }

            // Only parameters already known to ParameterManager for this device can become
            // mappable.
            var parametersOfDevice = ParameterManager.GetParameters(device);
            // These addresses are held by the signal blocks of the other terminals and must not be
            // offered to this one.
            var constantProcessDataMappingParameters = GetReceiveSignalParametersOfOtherTerminals(
                deviceCapabilities,
                terminalNumber);

            foreach (var parameter in parametersOfDevice)
            {
                var iIndexParameter = parameter as IIndexParameter;
                // Masking and comparing with the flag itself tests that one attribute bit and
                // ignores any other attributes the parameter carries.
                if (iIndexParameter != null && ((iIndexParameter.Attributes & ParameterAttribute.ReceivePdoMappingAllowed)
                                                == ParameterAttribute.ReceivePdoMappingAllowed))
                {
                    var isConstantSignal = false;
                    // The match is on index and sub index only, the same key that ValidateMapping
                    // uses.
                    foreach (var constantProcessDataMappingParameter in constantProcessDataMappingParameters)
                    {
                        if (constantProcessDataMappingParameter.Index == iIndexParameter.Index &&
                            constantProcessDataMappingParameter.SubIndex == iIndexParameter.SubIndex)
                        {
                            isConstantSignal = true;
                            break;
                        }
                    }

                    // if it is a constant signal, another terminal exclusively maps it
                    if (isConstantSignal == false)
                    {
                        mappableParameters.Add(iIndexParameter);
                    }
                }
            }

            return mappableParameters;
        }

        /// <summary>
        /// Transmit counterpart of GetReceiveMappableParameters with the same preconditions. It
        /// tests TransmitPdoMappingAllowed and excludes the output value addresses of the other
        /// terminals. The two methods are meant to stay in step, so a change to one usually belongs
        /// in the other as well.
        /// </summary>
        private IList<IIndexParameter> GetTransmitMappableParameters(IDevice device, int terminalNumber)
        {
            var mappableParameters = new List<IIndexParameter>();
            var functionStrategy = FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(device);
            if (functionStrategy == null) { return mappableParameters; }

            if (!functionStrategy.IsIoLinkMaster(device)) { return mappableParameters; }

            var deviceCapabilities = functionStrategy.GetDeviceCapabilities(device);
            if (deviceCapabilities == null) { return mappableParameters; }

            var terminalCapabilities = deviceCapabilities.GetTerminalCapabilities(terminalNumber);
            if (terminalCapabilities == null) { return mappableParameters; }

            // The parameter list is read only after every precondition has passed, so devices that
            // do not qualify never touch ParameterManager here.
            var parametersOfDevice = ParameterManager.GetParameters(device);
            // Output addresses of the other terminals form the exclusion list for transmit
            // mappings.
            var constantProcessDataMappingParameters = GetTransmitSignalParametersOfOtherTerminals(
                deviceCapabilities,
                terminalNumber);

            foreach (var parameter in parametersOfDevice)
            {
                var iIndexParameter = parameter as IIndexParameter;
                // The same bit-mask test as on the receive side, against the transmit attribute.
                if (iIndexParameter != null && ((iIndexParameter.Attributes & ParameterAttribute.TransmitPdoMappingAllowed)
                                                == ParameterAttribute.TransmitPdoMappingAllowed))
                {
                    var isConstantSignal = false;
                    foreach (var constantProcessDataMappingParameter in constantProcessDataMappingParameters)
                    {
                        if (constantProcessDataMappingParameter.Index == iIndexParameter.Index &&
                            constantProcessDataMappingParameter.SubIndex == iIndexParameter.SubIndex)
                        {
                            isConstantSignal = true;
                            break;
                        }
                    }

                    // if it is a constant signal, another terminal exclusively maps it
                    if (isConstantSignal == false)
                    {
                        mappableParameters.Add(iIndexParameter);
                    }
                }
            }

            return mappableParameters;
        }

        /// <summary>
        /// Collects the input value addresses of the binary and analog signal blocks on every
        /// terminal except the given one. Terminals are numbered from 1 to CountOfTerminals
        /// inclusive: with 4 terminals and terminalNumber 2, terminals 1, 3 and 4 are visited. If
        /// terminalNumber lies outside that range, every terminal is visited. Duplicates are kept,
        /// which does not hurt the containment test of the callers.
        /// </summary>
        private static IList<IndexId> GetReceiveSignalParametersOfOtherTerminals(
            IDeviceCapabilities deviceCapabilities,
            int terminalNumber)
        {
            var constantProcessDataMappingParameters = new List<IndexId>();
            if (deviceCapabilities == null) { return constantProcessDataMappingParameters; }

            for (var i = 1; i <= deviceCapabilities.CountOfTerminals; i++)
            {
                if (i != terminalNumber)
                {
                    var terminalCapabilities = deviceCapabilities.GetTerminalCapabilities(i);
                    // Terminals without capabilities or without an input section add nothing.
                    if (terminalCapabilities?.Input != null)
                    {
                        if (terminalCapabilities.Input.BinarySignalBlockList != null)
                        {
                            foreach (var binaryBlock in terminalCapabilities.Input.BinarySignalBlockList)
                            {
                                // Blocks without an input address are ignored, so only addresses
                                // that are really taken get excluded.
                                if (null
                                    != binaryBlock.InputValueAddress)
                                {
                                    constantProcessDataMappingParameters.Add(binaryBlock.InputValueAddress);
                                }
                            }
                        }

                        // The analog list is handled like the binary one and is added to the same
                        // result list.
                        if (terminalCapabilities.Input.AnalogSignalBlockList != null)
                        {
                            foreach (var binaryBlock in terminalCapabilities.Input.AnalogSignalBlockList)
                            {
                                if (null
                                    != binaryBlock.InputValueAddress)
                                {
                                    constantProcessDataMappingParameters.Add(binaryBlock.InputValueAddress);
                                }
                            }
                        }
                    }
                }
            }

            return constantProcessDataMappingParameters;
        }

        /// <summary>
        /// Output counterpart of GetReceiveSignalParametersOfOtherTerminals. It reads the output
        /// section and the OutputValueAddress of binary and analog blocks, with the same terminal
        /// numbering from 1 and the same skipping of the requested terminal.
        /// </summary>
        private static IList<IndexId> GetTransmitSignalParametersOfOtherTerminals(
            IDeviceCapabilities deviceCapabilities,
            int terminalNumber)
        {
            var constantProcessDataMappingParameters = new List<IndexId>();
            if (deviceCapabilities == null) { return constantProcessDataMappingParameters; }

            for (var i = 1; i <= deviceCapabilities.CountOfTerminals; i++)
            {
                if (i != terminalNumber)
                {
                    var terminalCapabilities = deviceCapabilities.GetTerminalCapabilities(i);
                    // Terminals without an output section add no exclusions.
                    if (terminalCapabilities?.Output != null)
                    {
                        if (terminalCapabilities.Output.BinarySignalBlockList != null)
                        {
                            foreach (var binaryBlock in terminalCapabilities.Output.BinarySignalBlockList)
                            {
                                if (null
                                    != binaryBlock.OutputValueAddress)
                                {
                                    constantProcessDataMappingParameters.Add(binaryBlock.OutputValueAddress);
                                }
                            }
                        }

                        // Analog output blocks add to the same list as the binary ones.
                        if (terminalCapabilities.Output.AnalogSignalBlockList != null)
                        {
                            foreach (var binaryBlock in terminalCapabilities.Output.AnalogSignalBlockList)
                            {
                                if (null
                                    != binaryBlock.OutputValueAddress)
                                {
                                    constantProcessDataMappingParameters.Add(binaryBlock.OutputValueAddress);
                                }
                            }
                        }
                    }
                }
            }

            return constantProcessDataMappingParameters;
        }

        /// <summary>
        /// Writes the target values of one terminal into terminalConfigurationSet and returns an
        /// error text, or null when there is no error. Null is also returned when nothing can be
        /// done: no terminal capabilities, or a missing vendor or device ID. In that case nothing
        /// is written. Steps run in this order: vendor ID, device ID, validation flag set to 1,
        /// then each configuration setting. A missing vendor or device ID parameter stops the
        /// method with a message, and anything set earlier stays in the set.
        /// </summary>
        private string ConfigureTerminal(
            IDevice device,
            TerminalFunction terminalFunction,
            TerminalConfigurationSet terminalConfigurationSet)
        {
            if (device == null || terminalFunction == null || terminalConfigurationSet == null)
            {
                // This is the only error text that does not name a parameter address.
                return "Missing arguments";
            }

            if (terminalConfigurationSet.TerminalCapabilities == null) { return null; }
            var terminalCapabilities = terminalConfigurationSet.TerminalCapabilities;

            // handle vendor ID
            if (terminalFunction.VendorId == null || terminalFunction.DeviceId == null) { return null; }

            var vendorIdParameter = ParameterManager.GetParameter(device, terminalCapabilities.ConfiguredVendorIdAddress);
            if (vendorIdParameter == null)
            {
                // The message names the address so that the caller can tell which parameter the
                // device lacks.
                return $"Missing parameter {terminalCapabilities.ConfiguredVendorIdAddress}";
            }

            var newValueOfVendorId = CreateParameterValue(
                vendorIdParameter,
                null,
                terminalFunction.VendorId.Value,
                ParameterValuePurpose.Configuration);
            // When CreateParameterValue returns null, the set keeps whatever vendor ID value it
            // already held.
            if (newValueOfVendorId != null)
            {
                terminalConfigurationSet.NewVendorIdValue = newValueOfVendorId;
            }

            // handle device id
            var deviceIdParameter = ParameterManager.GetParameter(device, terminalCapabilities.ConfiguredDeviceIdAddress);
            if (deviceIdParameter == null)
            {
                // The vendor ID value may already be stored in the set when this error is
                // returned.
                return $"Missing parameter {terminalCapabilities.ConfiguredDeviceIdAddress}";
            }

            var newValueOfDeviceId = CreateParameterValue(
                deviceIdParameter,
                null,
                terminalFunction.DeviceId.Value,
                ParameterValuePurpose.Configuration);
            if (newValueOfDeviceId != null)
            {
                terminalConfigurationSet.NewDeviceIdValue = newValueOfDeviceId;
            }

            // handle change of configuration value: 0 -> 1
            var configurationChangeParameter = ParameterManager.GetParameter(device, terminalCapabilities.ValidationMethodAddress);
            // The validation parameter is optional: a device without it still gets its settings
            // below.
            if (configurationChangeParameter != null)
            {
                // The value 1 marks the configuration as changed, as the comment above says for
                // the change from 0 to 1.
                var valueOfConfigurationChange = CreateParameterValue(
                    configurationChangeParameter,
                    null,
                    1,
                    ParameterValuePurpose.Configuration);
                if (valueOfConfigurationChange != null)
                {
                    terminalConfigurationSet.SetNewConfigurationValue(valueOfConfigurationChange);
                }
            }

            // loop thru all parameters which are configured by the configuration function
            if (terminalFunction
                    ?.ApplicationConfiguration
                    ?.PortConfiguration
                    ?.ConfigurationSettingList != null)
            {
                // Each setting is addressed by the terminal's ConfigurationIndex plus the
                // setting's SubIndexOffset. For example, ConfigurationIndex 100 and SubIndexOffset
                // 3 give IndexId(100, 3).
                foreach (var configurationSetting in terminalFunction.ApplicationConfiguration.PortConfiguration
                             .ConfigurationSettingList)
                {
                    var parameterId = new IndexId(
                        terminalCapabilities.ConfigurationIndex,
                        configurationSetting.SubIndexOffset);

                    // we assume that the vendor ID and device ID are displayed as dedicated parameters
                    if (parameterId.Equals(terminalCapabilities.ConfiguredVendorIdAddress) ||
                        parameterId.Equals(terminalCapabilities.ConfiguredDeviceIdAddress))
                    {
                        continue;
                    }

                    var parameter = ParameterManager.GetParameter(device, parameterId);
                    // Settings whose address has no parameter on this device are skipped without
                    // an error.
                    if (parameter != null)
                    {
                        var parameterValue = GetConfigurationParameterValue(
                            parameter,
                            configurationSetting);
                        if (parameterValue != null)
                        {
                            terminalConfigurationSet.SetNewConfigurationValue(parameterValue);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Turns one configuration setting into a value for the given parameter, choosing the case
        /// by the setting's type. The order of the tests matters. Allowed-value and linear-value
        /// settings pass their DeviceValue as the value. A VISIBLE_STRING setting passes ValueText
        /// as the second argument of CreateParameterValue. Any other setting passes ValueText as
        /// the third argument, and CreateParameterValue then has to handle it as a value.
        /// </summary>
        private ConfigurationSetParameterValue GetConfigurationParameterValue(
            IParameter parameter,
            ConfigurationSetting configurationSetting)
        {
            if (configurationSetting is ConfigurationSettingAllowedValue)
            {
                return CreateParameterValue(
                    parameter,
                    null,
                    ((ConfigurationSettingAllowedValue)configurationSetting).DeviceValue,
                    ParameterValuePurpose.Configuration);
            }

            if (configurationSetting is ConfigurationSettingLinearValue)
            {
                return CreateParameterValue(
                    parameter,
                    null,
                    ((ConfigurationSettingLinearValue)configurationSetting).DeviceValue,
                    ParameterValuePurpose.Configuration);
            }

            // Only settings that are neither allowed-value nor linear-value settings reach this
            // test of the value type.
            if (configurationSetting.ValueType ==
                ConfigurationSetting.ParameterValueType
                    .VISIBLE_STRING)
            {
                return CreateParameterValue(
                    parameter,
                    configurationSetting.ValueText,
                    null,
                    ParameterValuePurpose.Configuration);
            }

            // This is the fallback for every remaining value type; the text goes into the value
            // slot, not the text slot.
            return CreateParameterValue(
                parameter,
                null,
                configurationSetting.ValueText,
                ParameterValuePurpose.Configuration);
        }

        /// <summary>
        /// Fills deviceConfigurationSet with the values currently on the device. For each terminal
        /// that has capabilities and when the device supports an IO-Link master, the input and
        /// output mappings are read from the device through IoLinkMappingObserver, and their sub
        /// object zero and entries are stored as current parameter values. After that, each
        /// terminal's own parameter list is read into ActualValues. Finally the signal consumer
        /// parameters and the parameter bag are read in one call. Because
        /// ReadParametersAndSaveResults replaces existing keys, this last read wins for addresses
        /// that appear twice.
        /// </summary>
        private void ReadActualValues(
            IDevice device,
            DeviceConfigurationSet deviceConfigurationSet,
            bool supportsIoLinkMaster)
        {
            foreach (var terminalNumber in deviceConfigurationSet.TerminalConfigurationSets.Keys)
            {
                // Terminals with no set or no capabilities are skipped entirely, including their
                // parameter read.
                var terminalConfigurationSet = deviceConfigurationSet.GetTerminalConfigurationSet(terminalNumber);
                var terminalCapabilities = terminalConfigurationSet?.TerminalCapabilities;
                if (terminalCapabilities != null)
                {
                    // read mapping data
                    if (supportsIoLinkMaster)
                    {
                        // input data
                        if (null != terminalCapabilities.Input?.MappingSubIndexZero)
                        {
                            // MappingDataSource.Device asks for the mapping as it is on the
                            // device, which fits the Current purpose used below.
                            var mappingData = IoLinkMappingObserver.GetInputMappingData(
                                device,
                                terminalNumber,
                                MappingDataSource.Device);

                            // byte length of mapping
                            var parameter = ParameterManager.GetParameter(
                                device,
                                terminalCapabilities.Input.MappingSubIndexZero);
                            // Sub object zero holds the value of ValueOfSubObjectZero from the
                            // mapping read from the device.
                            var newValue = CreateParameterValue(
                                parameter,
                                null,
                                mappingData.ValueOfSubObjectZero,
                                ParameterValuePurpose.Current);
                            terminalConfigurationSet.ActualIoLinkInputMappingSubObjectZeroValue =
                                newValue;

                            // mapping value
                            foreach (var subIndex in mappingData.MappingEntryList.Keys)
                            {
                                // Each entry is stored under the index of sub object zero with the
                                // entry's sub index as its key.
                                var parameterId = new IndexId(
                                    terminalCapabilities.Input.MappingSubIndexZero.Index,
                                    subIndex);
                                var mappingEntry =
                                    mappingData.MappingEntryList[subIndex];
                                // Packs one entry into a 32-bit value as index << 16, plus sub
                                // index << 8, plus data length. Example: index 100, sub index 2,
                                // length 16 gives 6553600 + 512 + 16 = 6554128.
                                var mappingValue =
                                    Convert.ToUInt32(
                                        (mappingEntry.Parameter.Index << 16)
                                        + (mappingEntry.Parameter.SubIndex << 8)
                                        + mappingEntry.DataLength);

                                var mappingParameter =
                                    ParameterManager.GetParameter(device, parameterId);
                                var mappingParameterValue =
                                    CreateParameterValue(
                                        mappingParameter,
                                        null,
                                        mappingValue,
                                        ParameterValuePurpose.Current);

                                // Entries are added with Add, so the input mapping dictionary
                                // holds one value per sub index of the mapping read.
                                terminalConfigurationSet.ActualIoLinkInputMappingValues.Add(
                                    parameterId,
                                    mappingParameterValue);
                            }
                        }

                        // output data
                        if (null != terminalCapabilities.Output?.MappingSubIndexZero)
                        {
                            // The output side repeats the input steps against the output mapping
                            // and the output collections of the set.
                            var mappingData = IoLinkMappingObserver.GetOutputMappingData(
                                device,
                                terminalNumber,
                                MappingDataSource.Device);

                            // byte length of mapping
                            var parameter = ParameterManager.GetParameter(
                                device,
                                terminalCapabilities.Output.MappingSubIndexZero);
                            // The value of sub object zero for the output mapping is kept apart
                            // from the input one.
                            var newValue = CreateParameterValue(
                                parameter,
                                null,
                                mappingData.ValueOfSubObjectZero,
                                ParameterValuePurpose.Current);
                            terminalConfigurationSet.ActualIoLinkOutputMappingSubObjectZeroValue =
                                newValue;

                            // mapping value
                            foreach (var subIndex in mappingData.MappingEntryList.Keys)
                            {
                                var parameterId = new IndexId(
                                    terminalCapabilities.Output.MappingSubIndexZero.Index,
                                    subIndex);
                                var mappingEntry =
                                    mappingData.MappingEntryList[subIndex];
                                // The same packing as for input entries: index in bits 16 and up,
                                // sub index in bits 8 to 15, length in the low byte.
                                var mappingValue =
                                    Convert.ToUInt32(
                                        (mappingEntry.Parameter.Index << 16)
                                        + (mappingEntry.Parameter.SubIndex << 8)
                                        + mappingEntry.DataLength);

                                var mappingParameter =
                                    ParameterManager.GetParameter(device, parameterId);
                                var mappingParameterValue =
                                    CreateParameterValue(
                                        mappingParameter,
                                        null,
                                        mappingValue,
                                        ParameterValuePurpose.Current);

                                // Output entries go into their own dictionary, keyed like the
                                // input ones.
                                terminalConfigurationSet.ActualIoLinkOutputMappingValues.Add(
                                    parameterId,
                                    mappingParameterValue);
                            }
                        }
                    }

                    // other parameters necessary for device reset and configuration
                    var listOfParametersToRead = terminalConfigurationSet.GetParametersToRead(
                        supportsIoLinkMaster);
                    // Each terminal's parameters are read in their own call, but all results end
                    // up in the one ActualValues dictionary of the device.
                    ReadParametersAndSaveResults(
                        listOfParametersToRead,
                        deviceConfigurationSet.ActualValues);
                }
            }

            // binary and analog signal consumer parameters
            var parametersForSignalConsumers = new List<IParameter>();
            // Binary and analog consumer parameters and the bag are collected into one list so
            // that they are read together in a single call.
            if (deviceConfigurationSet.BinarySignalConsumerParameters != null)
            {
                parametersForSignalConsumers.AddRange(
                    deviceConfigurationSet.BinarySignalConsumerParameters.Values);
            }

            if (deviceConfigurationSet.AnalogSignalConsumerParameters != null)
            {
                parametersForSignalConsumers.AddRange(
                    deviceConfigurationSet.AnalogSignalConsumerParameters.Values);
            }

            // bag of additional parameters
            if (deviceConfigurationSet.ParameterBag != null)
            {
                parametersForSignalConsumers.AddRange(deviceConfigurationSet.ParameterBag.Values);
            }

            // Runs after every terminal read, so these results replace terminal results stored
            // under the same address.
            ReadParametersAndSaveResults(parametersForSignalConsumers, deviceConfigurationSet.ActualValues);
        }

        /// <summary>
        /// Reads all given parameters in one ParameterManager.Read call and stores each result
        /// under its IndexId. A key that already exists is replaced and a new one is added, so the
        /// latest read wins.
        /// </summary>
        private void ReadParametersAndSaveResults(
            IEnumerable<IParameter> listOfParametersToRead,
            IDictionary<IndexId, IParameterValue> dictionaryWithResults)
        {
            var resultList = this.ParameterManager.Read(listOfParametersToRead);

            foreach (var iParameterResult in resultList)
            {
                // Results whose parameter ID is not an IndexId cannot be keyed in the dictionary
                // and are dropped.
                var indexId = iParameterResult.ParameterValue.Parameter.Id as IndexId;
                if (null == indexId) { continue; }

                // Assigning to an existing key instead of calling Add avoids a duplicate key when
                // the same address is read more than once.
                if (dictionaryWithResults.ContainsKey(indexId))
                {
                    dictionaryWithResults[indexId] = iParameterResult.ParameterValue;
                }
                else
                {
                    dictionaryWithResults.Add(indexId, iParameterResult.ParameterValue);
                }
            }
        }
    }
}
