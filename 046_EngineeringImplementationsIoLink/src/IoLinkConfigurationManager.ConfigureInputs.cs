/*
 * Builds the pending IO-Link input configuration of one terminal. For each input signal flow of
 * the active process-data usage, it reserves the next input mapping entry and computes a packed
 * mapping value. When the flow uses a signal pool, it also fills a binary or analog input signal
 * block with destination, type, valid-bits, range, configuration and activation values.
 * ConfigureInputSignalFlows first collects signal descriptions keyed by offset, either from the
 * device description or, through ProcessDataIdIsUnknown and DetermineSignalDescriptionWrappers,
 * from the terminal's existing port mapping. All new values are stored on the passed
 * TerminalConfigurationSet and its device set. The method returns null on success and an error
 * text at the first failure, without undoing values stored before that failure.
 */
using Lanrovel.Engineering.Infrastructure.ProgressNotification;
using System;
using System.Collections.Generic;
using System.Linq;

using Lanrovel.Model.Device;
using Lanrovel.Engineering;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Iodd.ApplicationConfiguration;
using Iodd.Abstractions;

namespace Engineering.Implementations.IoLink
{
    public partial class IoLinkConfigurationManager : IIoLinkConfigurationManager, IComponent
    {
        /// <summary>
        /// Returns null both on success and when there is nothing to configure, so callers can only
        /// tell failures apart by a non-null message. The terminal capabilities bound the work: the
        /// mapping address list limits how many mapping entries may be used, and the binary and
        /// analog signal block lists limit how many pooled flows of each type may be placed.
        /// </summary>
        private string ConfigureInputSignalFlows(IDevice device, TerminalFunction terminalFunction, TerminalConfigurationSet terminalConfigurationSet, IIoLinkFunctionStrategy ioLinkFunctionStrategy)
        {
            // Missing capabilities or a missing input usage are not errors: the method ends with
            // null and leaves the configuration set untouched, not even the used-entries count.
            if (terminalConfigurationSet?.TerminalCapabilities == null)
            {
                return null;
            }
            ITerminalCapabilities terminalCapabilities = terminalConfigurationSet.TerminalCapabilities;

            if (terminalFunction?.ApplicationConfiguration?.PdCollectionUsage?.ActivePdUsage?.ProcessDataInUsage == null)
            {
                return null;
            }

            PdUsage pdUsage = terminalFunction.ApplicationConfiguration?.PdCollectionUsage?.ActivePdUsage;
            // This check only fires when the active usage exists but has no Id, because a null
            // usage was already rejected above.
            if (pdUsage == null || string.IsNullOrEmpty(pdUsage.Id))
            {
                return "Invalid or empty PdUsage Id";

            }

            // Sorted by key so the wrappers are held in offset order; each flow later looks up its
            // wrapper by SourceBitOffset, and a flow without a matching key is skipped.
            SortedDictionary<int, SignalDescriptionWrapper> descriptionWrapperOfSourceBitoffsets = new SortedDictionary<int, SignalDescriptionWrapper>();
            // Falls back to the terminal's current port mapping when there is no device
            // description or the current process data Id is not among its descriptions; wrappers
            // built that way carry no signal description, so the later input type and min/max
            // steps are skipped for them.
            if ((terminalFunction.IoLinkDeviceDescription == null) || ProcessDataIdIsUnknown(terminalFunction))
            {
                DetermineSignalDescriptionWrappers (terminalFunction, descriptionWrapperOfSourceBitoffsets, Iodd.Abstractions.PdiDescription.Direction.In);

            }
            else
            {
                // Retrieve pdDescription that exists to a pdUsage, with the help of the pdUsageId
                PdDescription pdDescription = terminalFunction.IoLinkDeviceDescription?.PdCollectionDescription?.GetPdDescription(pdUsage.Id);
                // Each of the following checks returns an error before any value has been stored,
                // so a mismatching description leaves the configuration set unchanged.
                if (pdDescription == null)
                {
                    return "Missing description for ProcessDataUsage " + pdUsage.Id;
                }
                // Extract the processDataInDescription, with all its signal descriptions
                PdiDescription pdiInDescription = pdDescription.PdiInDescription;
                if (pdiInDescription == null)
                {
                    return "Missing description for ProcessDataInUsage of PdUsage " + pdUsage.Id;
                }
                if (String.IsNullOrEmpty(pdUsage.ProcessDataInUsage.Id))
                {
                    return "Invalid or empty ProcessDataInUsage Id";
                }
                // The usage and the description must name the same process-data-in Id; Equals is
                // an ordinal, case-sensitive string comparison.
                if (!pdUsage.ProcessDataInUsage.Id.Equals(pdiInDescription.Id))
                {
                    return "Mismatch of ProcessDataInUsage Id and PdiDescription Id";
                }

                // Keys are copied as they stand from SignalDescriptions and are matched later
                // against each flow's SourceBitOffset; the wrapper's own offset and length come
                // from the description.
                foreach (int signalKey in pdiInDescription.SignalDescriptions.Keys)
                {
                    var signalDescriptionFromDescription = pdiInDescription.SignalDescriptions[signalKey];
                    var signalDescriptionWrapper = new SignalDescriptionWrapper(signalDescriptionFromDescription.BitOffset, signalDescriptionFromDescription.BitLength, signalDescriptionFromDescription);
                    descriptionWrapperOfSourceBitoffsets.Add(signalKey, signalDescriptionWrapper);
                }
            }

            // sourceBitOffset tracks the bit position right after the last mapped signal, so gaps
            // can be detected; ioLinkMappingIndex is the 1-based subindex of the next free mapping
            // entry; the two block counters are 1-based positions in the binary and analog block
            // lists.
            int sourceBitOffset = 0;
            int ioLinkMappingIndex = 1;
            int paramIndexBinSignalBlock = 1;
            int paramIndexAnlgSignalBlock = 1;

            foreach (var inputSignalFlow in pdUsage.ProcessDataInUsage.SignalFlows)
            {
                // Flows whose source offset has no wrapper consume no mapping entry and produce no
                // error.
                if (descriptionWrapperOfSourceBitoffsets.TryGetValue(inputSignalFlow.SourceBitOffset, out var signalDescriptionWrapper) && signalDescriptionWrapper != null)
                {
                    // The index is checked before use: with three mapping addresses, indices 1 to
                    // 3 pass and a fourth signal fails here because 3 < 4.
                    if (terminalCapabilities.Input.MappingAddressList.Count < ioLinkMappingIndex)
                    {
                        return string.Format("Count of needed input mapping entries exceeds maximum ({0})", terminalCapabilities.Input.MappingAddressList.Count);
                    }
                    // When the helper reports that it used the current entry for stuffing, the
                    // signal moves to the next entry and the tracked offset jumps to the signal's
                    // own offset. For example, after a signal at 0 with length 8 the tracked
                    // offset is 8; if the next signal starts at 16, stuffing may fill entry 2 and
                    // the signal then takes entry 3.
                    if (InsertStuffingEntryIfNeeded(device, new IndexId(terminalCapabilities.Input.MappingSubIndexZero.Index, ioLinkMappingIndex), inputSignalFlow.SourceBitOffset, sourceBitOffset, terminalConfigurationSet, Iodd.Abstractions.PdiDescription.Direction.In))
                    {
                        sourceBitOffset = signalDescriptionWrapper.BitOffset;
                        ioLinkMappingIndex++;
                        // Checked again because the stuffing entry used up one of the limited
                        // mapping entries.
                        if (terminalCapabilities.Input.MappingAddressList.Count < ioLinkMappingIndex)
                        {
                            return string.Format("Count of needed input mapping entries exceeds maximum ({0})", terminalCapabilities.Input.MappingAddressList.Count);
                        }
                    }

                    // Post-increment: the address uses the current subindex, and the counter then
                    // points at the next free entry, which the count written to subindex zero at
                    // the end relies on.
                    var inputMappingAddress = new IndexId(terminalCapabilities.Input.MappingSubIndexZero.Index, ioLinkMappingIndex++);

                    // Stays null only when the flow has neither a signal pool nor a destination
                    // parameter; that case is rejected after the branches.
                    uint? newIoLinkInputValue = null;
                    if (inputSignalFlow.SignalPool != null)
                    {
                        InputSignalBlock signalBlock = null;
                        SignalBlockConfigurationSet signalBlockConfigurationSet = null;
                        if (inputSignalFlow.SignalPool.Type == SignalPoolType.Binary)
                        {
                            // The counters grow only across pooled flows of the same type, so
                            // binary and analog blocks are handed out independently in list order.
                            if (paramIndexBinSignalBlock > terminalCapabilities.Input.BinarySignalBlockList.Count) {
                                return string.Format("Count of needed signal pool items for binary inputs exceeds maximum ({0})", terminalCapabilities.Input.BinarySignalBlockList.Count);
                            }
                            // Converts the 1-based counter to a 0-based list index and then
                            // advances it; the first binary flow takes element 0 and sets the
                            // counter to 2.
                            signalBlock = terminalCapabilities.Input.BinarySignalBlockList[paramIndexBinSignalBlock++-1];
                            signalBlockConfigurationSet = terminalConfigurationSet.GetBinaryInputSignalBlockConfigurationSet(signalBlock.BlockIndex);
                        }
                        else if (inputSignalFlow.SignalPool.Type == SignalPoolType.Analog)
                        {
                            if (paramIndexAnlgSignalBlock > terminalCapabilities.Input.AnalogSignalBlockList.Count)
                            {
                                return string.Format("Count of needed signal pool items for analog inputs exceeds maximum ({0})", terminalCapabilities.Input.AnalogSignalBlockList.Count);
                            }
                            signalBlock = terminalCapabilities.Input.AnalogSignalBlockList[paramIndexAnlgSignalBlock++-1];
                            signalBlockConfigurationSet = terminalConfigurationSet.GetAnalogInputSignalBlockConfigurationSet(signalBlock.BlockIndex);
                        }
                        // Reached with null when the pool type is neither Binary nor Analog.
                        if (signalBlock == null)
                        {
                            return "Error while determining free input signal block ";
                        }

                        // Packs the block's input value address and the signal length into one
                        // word as index in bits 16 and up, subindex in bits 8 to 15 and bit length
                        // in the low byte. For example, index 0x3000, subindex 2 and length 16
                        // give 0x30000210.
                        newIoLinkInputValue = Convert.ToUInt32((signalBlock.InputValueAddress.Index << 16) + (signalBlock.InputValueAddress.SubIndex << 8) + signalDescriptionWrapper.BitLength);

                        // Bind all destination parameter(s) (active source, alternative source, ...) to source
                        if (inputSignalFlow.SignalPool.DestinationUsageList != null)
                        {
                            // Every destination usage parameter gets the block's
                            // DestinationUsageSelectionValue, so all of them select this block as
                            // their source.
                            foreach (Iodd.ApplicationConfiguration.Parameter destinationUsage in inputSignalFlow.SignalPool.DestinationUsageList)
                            {
                                var paramId = new IndexId(destinationUsage.Index, destinationUsage.SubIndex);
                                IParameter destinationUsageParameter = ParameterManager.GetParameter(device, paramId);
                                if (destinationUsageParameter == null)
                                {
                                    return "Destination usage parameter " + paramId.IdString + " not found";
                                }

                                // A null purpose-built value means the value could not be created
                                // for this parameter, and the whole configuration stops with an
                                // error.
                                var destinationUsageParameterValue = CreateParameterValue(destinationUsageParameter, null, signalBlock.DestinationUsageSelectionValue, ParameterValuePurpose.LocalInitialisation);
                                if (destinationUsageParameterValue == null)
                                {
                                    return "Creation of parameter value for " + destinationUsageParameter.Id.IdString + " failed";
                                }

                                // The signal name is looked up per destination usage and is
                                // prefixed with the terminal name only when one is found; a null
                                // name is passed on as it is.
                                string signalName = this.IoLinkDeviceDescriptionManager.GetSignalName(terminalFunction.IoLinkDeviceDescription, pdUsage.Id, Iodd.Abstractions.PdiDescription.Direction.In, inputSignalFlow.SourceBitOffset);
                                if (signalName != null)
                                {
                                    signalName = ioLinkFunctionStrategy.GetTerminalNamePrefix(device, terminalCapabilities.TerminalNumber) + signalName;
                                }

                                // Create parameter values for destination parameters and fill it up with the ConsumerValue
                                if (signalBlock.Type == SignalPoolType.Binary)
                                {
                                    // The consumer value is stored on the device-wide
                                    // configuration set, not on the block set, using the block's
                                    // type to choose the binary or analog store.
                                    terminalConfigurationSet.DeviceConfigurationSet.SetNewBinarySignalConsumerValue(destinationUsageParameterValue, signalName, CreateParameterValue);
                                }
                                else
                                {
                                    terminalConfigurationSet.DeviceConfigurationSet.SetNewAnalogSignalConsumerValue(destinationUsageParameterValue, signalName, CreateParameterValue);
                                }
                            }
                        }

                        // Bind destination parameter to ouput mapping address
                        if (inputSignalFlow.SignalPool.DestinationParameter != null)
                        {
                            // The destination parameter must exist on the device, but only its
                            // index and subindex are used to build the value.
                            var paramId = new IndexId(inputSignalFlow.SignalPool.DestinationParameter.Index, inputSignalFlow.SignalPool.DestinationParameter.SubIndex);
                            IParameter destinationParameter = ParameterManager.GetParameter(device, paramId);
                            if (destinationParameter == null)
                            {
                                return "Destination parameter " + paramId.IdString + " not found";
                            }

                            IParameter outputMappingParameter = ParameterManager.GetParameter(device, signalBlock.OutputMappingAddress);
                            if (outputMappingParameter == null)
                            {
                                return "Signal block output mapping parameter " + signalBlock.OutputMappingAddress.IdString + " not found";
                            }

                            // Uses the same packing as the input value: for index 0x2000, subindex
                            // 1 and length 8, the output mapping value is 0x20000108.
                            uint destinationParameterValue = System.Convert.ToUInt32((inputSignalFlow.SignalPool.DestinationParameter.Index << 16) + (inputSignalFlow.SignalPool.DestinationParameter.SubIndex << 8) + signalDescriptionWrapper.BitLength);
                            var outputMappingParameterValue = CreateParameterValue(outputMappingParameter, null, destinationParameterValue, ParameterValuePurpose.LocalInitialisation);
                            if (outputMappingParameterValue == null)
                            {
                                return "Creation of parameter value for " + outputMappingParameter.Id.IdString + " failed";
                            }

                            signalBlockConfigurationSet.NewOutputMappingValue = outputMappingParameterValue;
                        }

                        // Only wrappers built from the device description carry a
                        // SignalDescription, so wrappers built from the port mapping leave the
                        // input type unset here.
                        if (signalBlock.InputTypeAddress != null && signalDescriptionWrapper.SignalDescription != null)
                        {
                            IParameter inputTypeParameter = ParameterManager.GetParameter(device, signalBlock.InputTypeAddress);
                            if (inputTypeParameter == null)
                            {
                                return "Signal block input type parameter " + signalBlock.InputTypeAddress.IdString + " not found";
                            }

                            ConfigurationSetParameterValue inputTypeParameterValue;
                            // Boolean, UInteger and Float32 are written as 0, 1 and 2. Float32 is
                            // accepted only when the terminal reports Float32 support; otherwise
                            // it, like any other type, ends the configuration with an error.
                            switch (signalDescriptionWrapper.SignalDescription.DataType)
                            {
                                case PdiSignalDescription.SignalDataType.Boolean: inputTypeParameterValue = CreateParameterValue(inputTypeParameter, null, 0, ParameterValuePurpose.LocalInitialisation); break;
                                case PdiSignalDescription.SignalDataType.UInteger: inputTypeParameterValue = CreateParameterValue(inputTypeParameter, null, 1, ParameterValuePurpose.LocalInitialisation); break;
                                case PdiSignalDescription.SignalDataType.Float32 when terminalCapabilities.Input.Float32Support: inputTypeParameterValue = CreateParameterValue(inputTypeParameter, null, 2, ParameterValuePurpose.LocalInitialisation); break;
                                default:
                                    return string.Format("Unsupported input data type {0}", signalDescriptionWrapper.SignalDescription.DataType);
                            }
                            signalBlockConfigurationSet.NewInputDataTypeValue = inputTypeParameterValue;
                        }

                        // The valid-bits value is the signal's bit length, so an 8-bit signal
                        // writes 8. Unlike other steps, the created value is stored without a null
                        // check.
                        if (signalBlock.InputValidBitsAddress != null)
                        {
                            IParameter inputValidBitsParameter = ParameterManager.GetParameter(device, signalBlock.InputValidBitsAddress);
                            if (inputValidBitsParameter == null)
                            {
                                return "Signal block input valid bits parameter " + signalBlock.InputValidBitsAddress.IdString + " not found";
                            }

                            ConfigurationSetParameterValue inputValidBitsParameterValue = CreateParameterValue(inputValidBitsParameter, null, signalDescriptionWrapper.BitLength, ParameterValuePurpose.LocalInitialisation);
                            signalBlockConfigurationSet.NewInputValidBitsValue = inputValidBitsParameterValue;
                        }

                        // Range limits are derived only for analog pools, from the signal's data
                        // type and bit length together with the device's min or max parameter.
                        if (inputSignalFlow.SignalPool.Type == SignalPoolType.Analog)
                        {
                            if (signalBlock.MinInputValueAddress != null && signalDescriptionWrapper.SignalDescription != null)
                            {
                                IParameter inputMinParameter = ParameterManager.GetParameter(device, signalBlock.MinInputValueAddress);
                                if (inputMinParameter == null)
                                {
                                    return "Signal block min input parameter " + signalBlock.MinInputValueAddress.IdString + " not found";
                                }
                                int adjustedMinValue = GetMinValue(signalDescriptionWrapper.SignalDescription.DataType, signalDescriptionWrapper.BitLength, inputMinParameter);

                                ConfigurationSetParameterValue inputMinParameterValue = CreateParameterValue(inputMinParameter, null, adjustedMinValue, ParameterValuePurpose.LocalInitialisation);
                                signalBlockConfigurationSet.NewMinInputValueValue = inputMinParameterValue;
                            }

                            if (signalBlock.MaxInputValueAddress != null && signalDescriptionWrapper.SignalDescription != null)
                            {
                                IParameter inputMaxParameter = ParameterManager.GetParameter(device, signalBlock.MaxInputValueAddress);
                                if (inputMaxParameter == null)
                                {
                                    return "Signal block max input parameter " + signalBlock.MaxInputValueAddress.IdString + " not found";
                                }
                                int adjustedMaxValue = GetMaxValue(signalDescriptionWrapper.SignalDescription.DataType, signalDescriptionWrapper.BitLength, inputMaxParameter);

                                ConfigurationSetParameterValue inputMaxParameterValue = CreateParameterValue(inputMaxParameter, null, adjustedMaxValue, ParameterValuePurpose.LocalInitialisation);
                                signalBlockConfigurationSet.NewMaxInputValueValue = inputMaxParameterValue;
                            }
                        }

                        // Bind configuration parameter(s) to input signal block base address
                        if (inputSignalFlow.SignalPool.ConfigurationSettingList != null)
                        {
                            // These settings run after the derived values, so a setting whose
                            // address matches a known block parameter overwrites what was set
                            // above, such as the input type, valid bits, range or output mapping.
                            foreach (var configurationSetting in inputSignalFlow.SignalPool.ConfigurationSettingList)
                            {
                                // The parameter address is the block's configuration base subindex
                                // plus the setting's offset: a base subindex of 10 and an offset
                                // of 3 give subindex 13 at the base index.
                                var paramId = new IndexId(signalBlock.ConfigurationBaseAddress.Index, signalBlock.ConfigurationBaseAddress.SubIndex + configurationSetting.SubIndexOffset);
                                IParameter parameter = ParameterManager.GetParameter(device, paramId);
                                // Unlike the steps above, a missing parameter or a value that
                                // cannot be built is skipped silently instead of ending with an
                                // error.
                                if (parameter != null)
                                {
                                    ConfigurationSetParameterValue configurationSetParameterValue = GetConfigurationParameterValue(parameter, configurationSetting);
                                    if (configurationSetParameterValue != null)
                                    {
                                        // The chain is checked in order and the first matching
                                        // address wins; an address that matches none is stored as
                                        // a general configuration value of the block.
                                        if (paramId.Equals(signalBlock.OutputTypeAddress))
                                        {
                                            signalBlockConfigurationSet.NewOutputDataTypeValue = configurationSetParameterValue;
                                        }
                                        else if (paramId.Equals(signalBlock.OutputValidBitsAddress))
                                        {
                                            signalBlockConfigurationSet.NewOutputValidBitsValue = configurationSetParameterValue;
                                        }
                                        else if (paramId.Equals(signalBlock.MinInputValueAddress))
                                        {
                                            signalBlockConfigurationSet.NewMinInputValueValue = configurationSetParameterValue;
                                        }
                                        else if (paramId.Equals(signalBlock.MaxInputValueAddress))
                                        {
                                            signalBlockConfigurationSet.NewMaxInputValueValue = configurationSetParameterValue;
                                        }
                                        else if (paramId.Equals(signalBlock.MinOutputValueAddress))
                                        {
                                            signalBlockConfigurationSet.NewMinOutputValueValue = configurationSetParameterValue;
                                        }
                                        else if (paramId.Equals(signalBlock.MaxOutputValueAddress))
                                        {
                                            signalBlockConfigurationSet.NewMaxOutputValueValue = configurationSetParameterValue;
                                        }
                                        else if (paramId.Equals(signalBlock.InputTypeAddress))
                                        {
                                            signalBlockConfigurationSet.NewInputDataTypeValue = configurationSetParameterValue;
                                        }
                                        else if (paramId.Equals(signalBlock.InputValidBitsAddress))
                                        {
                                            signalBlockConfigurationSet.NewInputValidBitsValue = configurationSetParameterValue;
                                        }
                                        else if (paramId.Equals(signalBlock.OutputMappingAddress))
                                        {
                                            signalBlockConfigurationSet.NewOutputMappingValue = configurationSetParameterValue;
                                        }
                                        else
                                        {
                                            signalBlockConfigurationSet.SetNewConfigurationValue(configurationSetParameterValue);
                                        }
                                    }
                                }
                            }
                        }

                        // Activation is optional: a missing parameter or a value that cannot be
                        // built leaves the block's activation value unchanged, without an error.
                        if (signalBlock.ActivationAddress != null)
                        {
                            IParameter activationParameter = ParameterManager.GetParameter(device, signalBlock.ActivationAddress);
                            if (activationParameter != null)
                            {
                                ConfigurationSetParameterValue activationValue = CreateParameterValue(activationParameter, null, signalBlock.ActivationValue, ParameterValuePurpose.LocalInitialisation);
                                if (activationValue != null)
                                {
                                    signalBlockConfigurationSet.NewActivationValue = activationValue;
                                }
                            }
                        }
                    }
                    else if (inputSignalFlow.DestinationParameter != null)
                    {
                        // if no signal pool is used the new ioLink mapping value can be determined
                        // so the existing destination parameter should exist
                        var paramId = new IndexId(inputSignalFlow.DestinationParameter.Index, inputSignalFlow.DestinationParameter.SubIndex);
                        // Only the parameter's existence is checked; the mapping value is packed
                        // from its index, subindex and the signal length in the same way as for
                        // pooled signals.
                        IParameter parameter = ParameterManager.GetParameter(device, paramId);
                        if (parameter == null)
                        {
                            // Formats the index as four upper-case hex digits and the subindex as
                            // a decimal number.
                            return string.Format("Destination parameter 0x{0:X4}:{1:D} not found", inputSignalFlow.DestinationParameter.Index, inputSignalFlow.DestinationParameter.SubIndex);
                        }

                        newIoLinkInputValue = Convert.ToUInt32((inputSignalFlow.DestinationParameter.Index << 16) + (inputSignalFlow.DestinationParameter.SubIndex << 8) + signalDescriptionWrapper.BitLength);
                    }

                    // Reached when the flow names neither a signal pool nor a destination
                    // parameter.
                    if (!newIoLinkInputValue.HasValue)
                    {
                        return "Error while determining new mapping value for input signal";
                    }

                    // The mapping entry reserved earlier for this signal gets the packed value,
                    // and the tracked offset then moves past the signal so the next signal's gap
                    // can be measured.
                    IParameter inputMappingParameter = ParameterManager.GetParameter(device, inputMappingAddress);
                    var newInputMappingParameterValue = CreateParameterValue(inputMappingParameter, null, newIoLinkInputValue, ParameterValuePurpose.LocalInitialisation);

                    terminalConfigurationSet.SetNewIoLinkInputMappingValue(newInputMappingParameterValue);
                    sourceBitOffset += signalDescriptionWrapper.BitLength;
                }
            }

            // After the loop the counter is one past the last used entry, so subtracting one gives
            // the number of used entries: two signals without stuffing leave the counter at 3 and
            // write 2. With no mapped flows, 0 is written.
            IParameter mappingSubIndexZeroParameter = ParameterManager.GetParameter(device, terminalCapabilities.Input.MappingSubIndexZero);
            ConfigurationSetParameterValue newMappingUsedEntriesValue = CreateParameterValue(mappingSubIndexZeroParameter, null, ioLinkMappingIndex - 1, ParameterValuePurpose.LocalInitialisation);
            terminalConfigurationSet.NewIoLinkInputMappingSubObjectZeroValue = newMappingUsedEntriesValue;

            return null;
        }

        /// <summary>
        /// Returns true when there is no current process data Id, or when the description lists
        /// process data and none of them has that Id. A missing or empty list counts as known, so
        /// the device description path is still taken in that case.
        /// </summary>
        private static bool ProcessDataIdIsUnknown(TerminalFunction terminalFunction)
        {
            if (terminalFunction?.IdOfCurrentProcessData == null)
            {
                return true;
            }

            if (terminalFunction.IoLinkDeviceDescription?.PdCollectionDescription.ProcessDataDescriptions == null || terminalFunction.IoLinkDeviceDescription.PdCollectionDescription.ProcessDataDescriptions.Count == 0)
            {
                return false;
            }

            // look for the ID of the current process data, and return false if it exists
            foreach (Iodd.Abstractions.PdDescription pdDescription in terminalFunction.IoLinkDeviceDescription.PdCollectionDescription.ProcessDataDescriptions)
            {
                // The comparison uses the description's Id as the receiver, so a description
                // without an Id would make this line throw.
                if (pdDescription.Id.Equals(terminalFunction.IdOfCurrentProcessData)) 
                {
                    return false;
                }
            }
            
            return true;
        }

        /// <summary>
        /// Fills the dictionary with wrappers taken from the terminal's current input or output
        /// port mapping, keyed by each entry's bit offset. The wrappers carry no signal
        /// description. The method adds nothing when the mapping is missing or its validity flag is
        /// unset or false.
        /// </summary>
        private static void DetermineSignalDescriptionWrappers(TerminalFunction terminalFunction, IDictionary<int, SignalDescriptionWrapper> descriptionDataOfAllSignals, Iodd.Abstractions.PdiDescription.Direction direction)
        {
            if (terminalFunction == null || descriptionDataOfAllSignals == null)
            {
                return;
            }

            if (direction == Iodd.Abstractions.PdiDescription.Direction.In)
            {
                if (terminalFunction.InputMapping == null)
                {
                    return;
                }
                // A validity flag without a value is treated the same as false, so the dictionary
                // stays empty.
                if (!terminalFunction.InputMappingIsValid.HasValue || !terminalFunction.InputMappingIsValid.Value) 
                {
                    return;
                }
            }
            else
            {
                if (terminalFunction.OutputMapping == null) 
                {
                    return;
                }

                if (!terminalFunction.OutputMappingIsValid.HasValue || !terminalFunction.OutputMappingIsValid.Value) 
                {
                    return;
                }
            }


            // The input mapping is the default, and it is replaced only for the Out direction,
            // matching the checks above.
            PortMapping signalsInfo = terminalFunction.InputMapping;
            if (direction == Iodd.Abstractions.PdiDescription.Direction.Out)
            {
                signalsInfo = terminalFunction.OutputMapping;
            }

            if (signalsInfo?.MappingEntryList == null)
            {
                return;
            }

            // iterate over mapping entry list, non empty, non stuffing entries
            foreach (MappingEntry mappingEntry in signalsInfo.MappingEntryList.Values)
            {
                // Empty and stuffing entries are not real signals, so they get no wrapper; flows
                // pointing at their offsets are skipped later.
                if (mappingEntry.IsEmpty || mappingEntry.IsStuffing)
                {
                    continue;
                }

                // The offset comes from the mapping itself and the length from the entry's
                // DataLength. For example, an entry at offset 8 with DataLength 4 is stored as key
                // 8, covering bits 8 to 11.
                int signalBitOffset = signalsInfo.GetBitOffset(mappingEntry);
                int signalBitLength = mappingEntry.DataLength; 
                SignalDescriptionWrapper defaultSignalDescription = new SignalDescriptionWrapper(signalBitOffset, signalBitLength, null);

                // Removing before adding avoids the exception Add throws on a duplicate key; when
                // two entries share an offset, the later one in the list wins.
                if (descriptionDataOfAllSignals.ContainsKey(signalBitOffset))
                {
                    descriptionDataOfAllSignals.Remove(signalBitOffset);
                }
                descriptionDataOfAllSignals.Add(signalBitOffset, defaultSignalDescription);
            }
        }
    }
}
