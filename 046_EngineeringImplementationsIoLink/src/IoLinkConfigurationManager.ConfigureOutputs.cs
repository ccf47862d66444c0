/*
 * Builds the output side of an IO-Link terminal configuration. It matches the active process data
 * output usage against per-signal bit descriptions. It then fills the terminal configuration set
 * with one output mapping entry per mapped signal, adds stuffing entries for bit gaps, and sets up
 * a binary or analog signal block whenever a flow goes through a signal pool.
 * ConfigureOutputSignalFlows drives this work and relies on InsertStuffingEntryIfNeeded,
 * GetMinValue, GetMaxValue and CreateParameterValue to turn computed numbers into parameter values
 * through ParameterManager. Two smaller helpers write the terminal function selection value and
 * compose a text identifier for a terminal function.
 */
namespace Engineering.Implementations.IoLink
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;

    using Iodd.ApplicationConfiguration;

    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Communication.Contracts.Model;
    using Lanrovel.Engineering.IoLink.Contracts.Model;
    using Lanrovel.Engineering.IoLink.Contracts.Services;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Services;
    using Lanrovel.Model.Device;

    public partial class IoLinkConfigurationManager : IIoLinkConfigurationManager
    {
        /// <summary>
        /// Configures the FB input processing for process data output.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="terminalFunction">The terminal function.</param>
        /// <param name="terminalConfigurationSet">The set</param>
        private string ConfigureOutputSignalFlows(IDevice device, TerminalFunction terminalFunction, TerminalConfigurationSet terminalConfigurationSet)
        {
            // A null return means either success or nothing to configure, and a string return is
            // an error message. A set without terminal capabilities is left untouched.
            if (terminalConfigurationSet?.TerminalCapabilities == null)
            {
                return null;
            }

            // The capabilities give the limits checked below: how many output mapping entries
            // exist and how many binary and analog signal blocks can be handed out.
            ITerminalCapabilities terminalCapabilities = terminalConfigurationSet.TerminalCapabilities;

            // A function without an output usage in its active process data usage has no output
            // signals, so no output mapping is written at all, not even the entry count.
            if (terminalFunction?.ApplicationConfiguration?.PdCollectionUsage?.ActivePdUsage?.ProcessDataOutUsage == null)
            {
                return null;
            }

            PdUsage processDataUsage = terminalFunction.ApplicationConfiguration?.PdCollectionUsage?.ActivePdUsage;

            // The usage Id is the key used to find the loaded process data description, so an
            // empty Id cannot be resolved and ends the method with an error.
            if (processDataUsage == null || string.IsNullOrEmpty(processDataUsage.Id))
            {
                return "Invalid or empty PdUsage Id";
            }

            // Filled with one wrapper per signal, holding bit offset, bit length and the raw
            // description when available. The main loop looks up each flow's destination bit
            // offset in this map, and a missing key means the flow is skipped.
            SortedDictionary<int, SignalDescriptionWrapper> signalDescriptions = new SortedDictionary<int, SignalDescriptionWrapper>();

            // Two sources for the signal layout: the loaded device description when its process
            // data Id is known, or the usage configured earlier.
            if (terminalFunction.IoLinkDeviceDescription != null && !ProcessDataIdIsUnknown(terminalFunction))
            {
                // Looks up the description for the active usage Id. Every check that follows must
                // pass before any signal is taken from that description.
                Iodd.Abstractions.PdDescription pdDescription = terminalFunction.IoLinkDeviceDescription?.PdCollectionDescription?.GetPdDescription(processDataUsage.Id);

                if (pdDescription == null)
                {
                    return "Missing description for ProcessDataUsage " + processDataUsage.Id;
                }

                Iodd.Abstractions.PdiDescription pdiOutDescription = pdDescription.PdiOutDescription;
                if (pdiOutDescription == null)
                {
                    return "Missing description for ProcessDataOutUsage of PdUsage " + processDataUsage.Id;
                }

                if (string.IsNullOrEmpty(processDataUsage.ProcessDataOutUsage.Id))
                {
                    return "Invalid or empty ProcessDataOutUsage Id";
                }

                // string.Equals here is an ordinal, case-sensitive comparison, so the configured
                // output usage must name exactly the same description entry.
                if (!processDataUsage.ProcessDataOutUsage.Id.Equals(pdiOutDescription.Id))
                {
                    return "Mismatch of ProcessDataOutUsage Id and PdiDescription Id";
                }

                // The description's own keys are kept as map keys, and the wrapper copies the
                // signal's bit offset and length.
                foreach (int key in pdiOutDescription.SignalDescriptions.Keys)
                {
                    Iodd.Abstractions.PdiSignalDescription signalDescription = pdiOutDescription.SignalDescriptions[key];
                    SignalDescriptionWrapper signalDescriptionWrapper = new SignalDescriptionWrapper(signalDescription.BitOffset, signalDescription.BitLength, signalDescription);
                    signalDescriptions.Add(key, signalDescriptionWrapper);
                }
            }
            else
            {
                // a description for the used process data was not yet loaded, determine signal descriptionsbased on the used process data, that were configured previously 
                DetermineSignalDescriptionWrappers(terminalFunction, signalDescriptions, Iodd.Abstractions.PdiDescription.Direction.Out);
            }

            // Maps every destination bit offset to its flow, so a flow that writes to several
            // offsets shows up once per offset. Being sorted, the loop below walks offsets in
            // ascending order, which the stuffing gap calculation depends on. SortedDictionary.Add
            // throws ArgumentException if two flows name the same offset.
            SortedDictionary<int, Iodd.ApplicationConfiguration.OutputSignalFlow> processDataOutSignalFlows = new SortedDictionary<int, OutputSignalFlow>();
            if (processDataUsage.ProcessDataOutUsage != null)
            {
                foreach (Iodd.ApplicationConfiguration.OutputSignalFlow flow in processDataUsage.ProcessDataOutUsage.SignalFlows)
                {
                    foreach (int destBitOffset in flow.DestinationBitOffsets)
                    {
                        processDataOutSignalFlows.Add(destBitOffset, flow);
                    }
                }
            }

            // currentBitOffset is the end of the last mapped signal. currentMappingSubIndex is the
            // next free mapping subindex, starting at 1 because subindex 0 holds the entry count.
            // The two block counters are 1-based positions into the binary and analog block lists.
            int currentBitOffset = 0;
            int currentMappingSubIndex = 1;
            int currentBinarySignalBlockIndex = 1;
            int currentAnalogSignalBlockIndex = 1;
            // Each flow gets at most one signal block. Later destination offsets of the same flow
            // reuse the block instead of taking a new one.
            Dictionary<OutputSignalFlow, OutputSignalBlock> outputSignalBlocks = new Dictionary<OutputSignalFlow, OutputSignalBlock>();
            foreach (int bitOffset in processDataOutSignalFlows.Keys)
            {
                SignalDescriptionWrapper signalDescriptionWrapper;
                // A destination offset with no matching signal description gets no mapping entry
                // and does not move currentBitOffset.
                if (!signalDescriptions.TryGetValue(bitOffset, out signalDescriptionWrapper))
                {
                    continue;
                }

                if (signalDescriptionWrapper == null)
                {
                    continue;
                }

                // Capacity check before any entry is written. For example, with 4 mapping
                // addresses, subindex 5 fails here.
                if (terminalCapabilities.Output.MappingAddressList.Count < currentMappingSubIndex)
                {
                    return string.Format("Count of needed output mapping entries exceeds maximum ({0})", terminalCapabilities.Output.MappingAddressList.Count);
                }

                // If the signal starts after the current bit position, the gap first takes its own
                // mapping subindex as a stuffing entry. Capacity is then checked again because the
                // signal itself needs the next subindex.
                if (InsertStuffingEntryIfNeeded(device, new IndexId(terminalCapabilities.Output.MappingSubIndexZero.Index, currentMappingSubIndex), bitOffset, currentBitOffset, terminalConfigurationSet, Iodd.Abstractions.PdiDescription.Direction.Out))
                {
                    // After stuffing, the position jumps to the start of this signal, so the bit
                    // length added at the end of the loop lands on the signal's end.
                    currentBitOffset = signalDescriptionWrapper.BitOffset;
                    currentMappingSubIndex++;
                    if (terminalCapabilities.Output.MappingAddressList.Count < currentMappingSubIndex)
                    {
                        return string.Format("Count of needed output mapping entries exceeds maximum ({0})", terminalCapabilities.Output.MappingAddressList.Count);
                    }
                }

                // The subindex is taken and advanced here, so even if the value cannot be built,
                // the count at subindex zero would include this slot. The method returns an error
                // in that case anyway.
                IndexId mappingObject = new IndexId(terminalCapabilities.Output.MappingSubIndexZero.Index, currentMappingSubIndex++);
                uint? newMappingValue = null;

                OutputSignalFlow processDataOutSignalFlow = processDataOutSignalFlows[bitOffset];
                // A flow either routes through a signal pool, which needs a signal block whose
                // output value is then mapped, or maps a device parameter directly as the source.
                // If it does neither, the error further down is returned.
                if (processDataOutSignalFlow.SignalPool != null)
                {
                    // Create new entry in SignalBlock ConfigurationSet
                    OutputSignalBlock signalBlock = null;
                    if (outputSignalBlocks.ContainsKey(processDataOutSignalFlow))
                    {
                        signalBlock = outputSignalBlocks[processDataOutSignalFlow];
                    }
                    else
                    {
                        SignalBlockConfigurationSet signalBlockConfigurationSet = null;

                        // Blocks are handed out in list order, one per new flow, with separate
                        // counters for binary and analog pools. A pool type other than those two
                        // leaves signalBlock null and hits the error below.
                        if (processDataOutSignalFlow.SignalPool.Type == SignalPoolType.Binary)
                        {
                            if (currentBinarySignalBlockIndex > terminalCapabilities.Output.BinarySignalBlockList.Count)
                            {
                                return string.Format("Count of needed signal pool items for binary outputs exceeds maximum ({0})", terminalCapabilities.Output.BinarySignalBlockList.Count);
                            }

                            // The counter is 1-based, so the post-increment minus one reads the
                            // current list position and then moves to the next. For example, the
                            // first binary flow takes element 0 and leaves the counter at 2.
                            signalBlock = terminalCapabilities.Output.BinarySignalBlockList[currentBinarySignalBlockIndex++ - 1];
                            signalBlockConfigurationSet = terminalConfigurationSet.GetBinaryOutputSignalBlockConfigurationSet(signalBlock.BlockIndex);
                        }
                        else if (processDataOutSignalFlow.SignalPool.Type == SignalPoolType.Analog)
                        {
                            if (currentAnalogSignalBlockIndex > terminalCapabilities.Output.AnalogSignalBlockList.Count)
                            {
                                return string.Format("Count of needed signal pool items for analog outputs exceeds maximum ({0})", terminalCapabilities.Output.AnalogSignalBlockList.Count);
                            }

                            signalBlock = terminalCapabilities.Output.AnalogSignalBlockList[currentAnalogSignalBlockIndex++ - 1];
                            signalBlockConfigurationSet = terminalConfigurationSet.GetAnalogOutputSignalBlockConfigurationSet(signalBlock.BlockIndex);
                        }

                        if (signalBlock == null)
                        {
                            return "Error while determining free output signal block ";
                        }

                        // A source selection value is written only for binary pools whose block
                        // has a selection parameter. The value is passed as a device value.
                        if (processDataOutSignalFlow.SignalPool.SourceSignalSelectionValue.HasValue &&
                            null != signalBlock.SourceSelectionAddress &&
                            processDataOutSignalFlow.SignalPool.Type == SignalPoolType.Binary)
                        {
                            IParameter parameter = this.ParameterManager.GetParameter(device, signalBlock.SourceSelectionAddress);
                            if (parameter == null)
                            {
                                return "Source selection parameter " + signalBlock.SourceSelectionAddress.IdString + " not found.";
                            }

                            ConfigurationSetParameterValue configurationSetParameterValue = this.CreateParameterValue(
                                parameter, 
                                null,
                                processDataOutSignalFlow.SignalPool.SourceSignalSelectionValue.Value,
                                ParameterValuePurpose.Configuration);

                            if (configurationSetParameterValue == null)
                            {
                                return "Creation of parameter value for " + parameter.Id.IdString + " failed";
                            }

                            signalBlockConfigurationSet.NewInputSourceValue = configurationSetParameterValue;
                        }

                        // A pool with a source parameter gets the block's input mapping pointed at
                        // that parameter. The mapping value packs the index into bits 16 and up,
                        // the subindex into bits 8 to 15 and a length into the low byte.
                        if (processDataOutSignalFlow.SignalPool.SourceParameter != null)
                        {
                            IndexId sourceAddress = new IndexId(
                                processDataOutSignalFlow.SignalPool.SourceParameter.Index,
                                processDataOutSignalFlow.SignalPool.SourceParameter.SubIndex);
                            IParameter parameter = this.ParameterManager.GetParameter(device, sourceAddress);
                            if (parameter == null)
                            {
                                return "Source parameter " + sourceAddress.IdString + " not found";
                            }

                            // Both the source parameter and the block's input mapping parameter
                            // must exist on the device, or the method returns an error naming the
                            // missing address.
                            IParameter inputMappingParameter = this.ParameterManager.GetParameter(device, signalBlock.InputMappingAddress);
                            if (inputMappingParameter == null)
                            {
                                return "Signal block input mapping parameter " + signalBlock.InputMappingAddress.IdString + " not found";
                            }

                            // Example: index 0x3000 and subindex 1 give 0x30000000 + 0x100 =
                            // 0x30000100. The switch below then adds the length bits.
                            uint inputMappingValue = Convert.ToUInt32((processDataOutSignalFlow.SignalPool.SourceParameter.Index << 16) + (processDataOutSignalFlow.SignalPool.SourceParameter.SubIndex << 8));

                            // Fixed-size types OR in their width in bits: 1 << 3 = 8, 2 << 3 = 16,
                            // 4 << 3 = 32. So an Int16 source at 0x3000:1 yields 0x30000110.
                            switch (parameter.ItemDataType)
                            {
                                case ItemDataType.Bool:
                                case ItemDataType.Byte:

                                    // bit offset is always 0
                                    inputMappingValue |= 1 << 3;
                                    break;

                                case ItemDataType.Int16:
                                case ItemDataType.UInt16:

                                    // bit offset is always 0
                                    inputMappingValue |= 2 << 3;
                                    break;

                                case ItemDataType.Int32:
                                case ItemDataType.UInt32:

                                    // bit offset is always 0
                                    inputMappingValue |= 4 << 3;
                                    break;

                                default:
                                    // Other source types take the signal's own bit length instead.
                                    // A length of zero or less adds nothing.
                                    if (signalDescriptionWrapper.BitLength > 0)
                                    {
                                        inputMappingValue += Convert.ToUInt32(signalDescriptionWrapper.BitLength);
                                    }

                                    break;
                            }

                            ConfigurationSetParameterValue configurationSetParameterValue = this.CreateParameterValue(
                                inputMappingParameter,
                                null,
                                inputMappingValue,
                                ParameterValuePurpose.Configuration);

                            if (configurationSetParameterValue == null)
                            {
                                return "Creation of parameter value for " + inputMappingParameter.Id.IdString + " failed";
                            }

                            signalBlockConfigurationSet.NewInputMappingValue = configurationSetParameterValue;
                        }

                        // The output data type depends on the signal's description, so it is
                        // skipped when no raw description was available. Integer writes 0 and
                        // UInteger writes 1. Any other type, such as Float32, ends the method with
                        // an error.
                        if (null != signalBlock.OutputTypeAddress && signalDescriptionWrapper.SignalDescription != null)
                        {
                            IParameter parameter = this.ParameterManager.GetParameter(device, signalBlock.OutputTypeAddress);
                            if (parameter == null)
                            {
                                return "Signal block output type parameter " + signalBlock.OutputTypeAddress.IdString + " not found";
                            }

                            ConfigurationSetParameterValue configurationSetParameterValue;
                            if (signalDescriptionWrapper.SignalDescription.DataType == Iodd.Abstractions.PdiSignalDescription.SignalDataType.Integer)
                            {
                                configurationSetParameterValue = this.CreateParameterValue(parameter, null, 0, ParameterValuePurpose.Configuration);
                            }
                            else if (signalDescriptionWrapper.SignalDescription.DataType == Iodd.Abstractions.PdiSignalDescription.SignalDataType.UInteger)
                            {
                                configurationSetParameterValue = this.CreateParameterValue(parameter, null, 1, ParameterValuePurpose.Configuration);
                            }
                            else
                            {
                                return string.Format("Unsupported output data type {0}", signalDescriptionWrapper.SignalDescription.DataType);
                            }

                            signalBlockConfigurationSet.NewOutputDataTypeValue = configurationSetParameterValue;
                        }

                        // The valid-bits value is the signal's bit length, for example 12 for a
                        // 12-bit signal.
                        if (null != signalBlock.OutputValidBitsAddress)
                        {
                            IParameter parameter = this.ParameterManager.GetParameter(device, signalBlock.OutputValidBitsAddress);
                            if (parameter == null)
                            {
                                return "Signal block output valid bits parameter " + signalBlock.OutputValidBitsAddress.IdString + " not found";
                            }

                            ConfigurationSetParameterValue configurationSetParameterValue = this.CreateParameterValue(
                                parameter, 
                                null, 
                                signalDescriptionWrapper.BitLength,
                                ParameterValuePurpose.Configuration);

                            signalBlockConfigurationSet.NewOutputValidBitsValue = configurationSetParameterValue;
                        }

                        // Only analog blocks get output range limits, and only when a raw
                        // description supplies the data type.
                        if (processDataOutSignalFlow.SignalPool.Type == SignalPoolType.Analog)
                        {
                            if (null != signalBlock.MinOutputValueAddress && 
                                signalDescriptionWrapper.SignalDescription != null)
                            {
                                IParameter parameter = this.ParameterManager.GetParameter(device, signalBlock.MinOutputValueAddress);
                                if (parameter == null)
                                {
                                    return "Signal block min output parameter " + signalBlock.MinOutputValueAddress.IdString + " not found";
                                }

                                // For an 8-bit Integer signal this yields -128, raised to the
                                // parameter's own low limit if that limit is higher.
                                int minValue = GetMinValue(
                                    signalDescriptionWrapper.SignalDescription.DataType,
                                    signalDescriptionWrapper.BitLength,
                                    parameter);

                                ConfigurationSetParameterValue configurationSetParameterValue = this.CreateParameterValue(
                                    parameter, 
                                    null, 
                                    minValue,
                                    ParameterValuePurpose.Configuration);

                                signalBlockConfigurationSet.NewMinOutputValueValue = configurationSetParameterValue;
                            }

                            if (null != signalBlock.MaxOutputValueAddress &&
                                signalDescriptionWrapper.SignalDescription != null)
                            {
                                IParameter parameter = this.ParameterManager.GetParameter(device, signalBlock.MaxOutputValueAddress);
                                if (parameter == null)
                                {
                                    return "Signal block max output parameter " + signalBlock.MaxOutputValueAddress.IdString + " not found";
                                }

                                // For a 16-bit UInteger signal this yields 65535, lowered to the
                                // parameter's high limit if that limit is smaller.
                                int maxValue = GetMaxValue(
                                    signalDescriptionWrapper.SignalDescription.DataType,
                                    signalDescriptionWrapper.BitLength,
                                    parameter);

                                ConfigurationSetParameterValue configurationSetParameterValue = this.CreateParameterValue(
                                    parameter,
                                    null,
                                    maxValue,
                                    ParameterValuePurpose.Configuration);

                                signalBlockConfigurationSet.NewMaxOutputValueValue = configurationSetParameterValue;
                            }
                        }

                        // Settings from the pool come after the computed values, so a setting that
                        // lands on a known block address overwrites what was set above, for
                        // example a computed min output value. A setting whose parameter is
                        // missing on the device, or whose value cannot be built, is skipped
                        // without an error.
                        if (processDataOutSignalFlow.SignalPool.ConfigurationSettingList != null)
                        {
                            foreach (var configurationSetting in processDataOutSignalFlow.SignalPool.ConfigurationSettingList)
                            {
                                // The address is the block's configuration base plus the setting's
                                // offset. For example, base x:10 with offset 3 gives x:13.
                                IndexId indexId = new IndexId(
                                                     signalBlock.ConfigurationBaseAddress.Index,
                                                     signalBlock.ConfigurationBaseAddress.SubIndex + configurationSetting.SubIndexOffset);
                                IParameter parameter = this.ParameterManager.GetParameter(device, indexId);
                                if (parameter != null)
                                {
                                    ConfigurationSetParameterValue configurationSetParameterValue =
                                        this.GetConfigurationParameterValue(parameter, configurationSetting);

                                    if (configurationSetParameterValue != null)
                                    {
                                        // The computed address is matched against each known block
                                        // address in a fixed order, and the first match decides
                                        // which field gets the value. An address matching none of
                                        // them is kept through SetNewConfigurationValue.
                                        if (indexId.Equals(signalBlock.InputTypeAddress))
                                        {
                                            signalBlockConfigurationSet.NewInputDataTypeValue = configurationSetParameterValue;
                                        }
                                        else if (indexId.Equals(signalBlock.InputValidBitsAddress))
                                        {
                                            signalBlockConfigurationSet.NewInputValidBitsValue = configurationSetParameterValue;
                                        }
                                        else if (indexId.Equals(signalBlock.MinInputValueAddress))
                                        {
                                            signalBlockConfigurationSet.NewMinInputValueValue = configurationSetParameterValue;
                                        }
                                        else if (indexId.Equals(signalBlock.MaxInputValueAddress))
                                        {
                                            signalBlockConfigurationSet.NewMaxInputValueValue = configurationSetParameterValue;
                                        }
                                        else if (indexId.Equals(signalBlock.MinOutputValueAddress))
                                        {
                                            signalBlockConfigurationSet.NewMinOutputValueValue = configurationSetParameterValue;
                                        }
                                        else if (indexId.Equals(signalBlock.MaxOutputValueAddress))
                                        {
                                            signalBlockConfigurationSet.NewMaxOutputValueValue = configurationSetParameterValue;
                                        }
                                        else if (indexId.Equals(signalBlock.InputMappingAddress))
                                        {
                                            signalBlockConfigurationSet.NewInputMappingValue = configurationSetParameterValue;
                                        }
                                        else if (indexId.Equals(signalBlock.SourceSelectionAddress))
                                        {
                                            signalBlockConfigurationSet.NewInputSourceValue = configurationSetParameterValue;
                                        }
                                        else if (indexId.Equals(signalBlock.OutputTypeAddress))
                                        {
                                            signalBlockConfigurationSet.NewOutputDataTypeValue = configurationSetParameterValue;
                                        }
                                        else if (indexId.Equals(signalBlock.OutputValidBitsAddress))
                                        {
                                            signalBlockConfigurationSet.NewOutputValidBitsValue = configurationSetParameterValue;
                                        }
                                        else
                                        {
                                            // Unknow configuration setting --> remember it in dictionary
                                            signalBlockConfigurationSet.SetNewConfigurationValue(configurationSetParameterValue);
                                        }
                                    }
                                }
                            }
                        }

                        // Activation is written last for a new block. A missing parameter or a
                        // value that cannot be built is skipped without an error.
                        if (null != signalBlock.ActivationAddress)
                        {
                            IParameter parameter = this.ParameterManager.GetParameter(device, signalBlock.ActivationAddress);
                            if (parameter != null)
                            {
                                ConfigurationSetParameterValue configurationSetParameterValue = this.CreateParameterValue(parameter, null, signalBlock.ActivationValue, ParameterValuePurpose.Configuration);
                                if (configurationSetParameterValue != null)
                                {
                                    signalBlockConfigurationSet.NewActivationValue = configurationSetParameterValue;
                                }
                            }
                        }

                        // Registered only after full setup, so a flow that fails partway never
                        // ends up in the reuse map.
                        outputSignalBlocks.Add(processDataOutSignalFlow, signalBlock);
                    }

                    // The mapping entry points at the block's output value, not at the pool's
                    // source. For example, output at 0x2000:2 with an 8-bit signal gives
                    // 0x20000000 + 0x200 + 8 = 0x20000208.
                    newMappingValue = Convert.ToUInt32((signalBlock.OutputValueAddress.Index << 16) + (signalBlock.OutputValueAddress.SubIndex << 8) + signalDescriptionWrapper.BitLength);
                }
                else if (processDataOutSignalFlow.SourceParameter != null)
                {
                    // A direct source must exist as a device parameter. The mapping value is still
                    // built from the flow's raw index and subindex, in the same packed layout as
                    // the block case.
                    IndexId sourceAddress = new IndexId(
                            processDataOutSignalFlow.SourceParameter.Index,
                            processDataOutSignalFlow.SourceParameter.SubIndex);
                    IParameter parameter = this.ParameterManager.GetParameter(device, sourceAddress);
                    if (parameter == null)
                    {
                        return string.Format("Source parameter 0x{0:X4}:{1:D} not found", processDataOutSignalFlow.SourceParameter.Index, processDataOutSignalFlow.SourceParameter.SubIndex);
                    }

                    newMappingValue = Convert.ToUInt32((processDataOutSignalFlow.SourceParameter.Index << 16) + (processDataOutSignalFlow.SourceParameter.SubIndex << 8) + signalDescriptionWrapper.BitLength);
                }

                if (!newMappingValue.HasValue)
                {
                    return "Error while determining new mapping value for output signal";
                }

                // The mapping parameter at the reserved subindex receives the packed value as a
                // device value and is stored among the output mapping values.
                IParameter mappingParameter = this.ParameterManager.GetParameter(device, mappingObject);
                ConfigurationSetParameterValue newMappingValueConfigurationSetParameterValue = this.CreateParameterValue(
                    mappingParameter,
                    null,
                    newMappingValue,
                    ParameterValuePurpose.Configuration);
                terminalConfigurationSet.SetNewIoLinkOutputMappingValue(newMappingValueConfigurationSetParameterValue);

                // Moves the position to the end of this signal so the next gap is measured from
                // there. For example, a signal at 0 with length 8 followed by one at 16 leads to a
                // stuffing entry for 8 bits.
                currentBitOffset += signalDescriptionWrapper.BitLength;
            }

            // Subindex zero receives the number of entries written, stuffing included. For
            // example, two signals with one gap use subindices 1 to 3, leaving the counter at 4,
            // so 3 is written. With no mapped signals, 0 is written.
            var mappingSubObjectZero = ParameterManager.GetParameter(device, terminalCapabilities.Output.MappingSubIndexZero);
            ConfigurationSetParameterValue mappingSubObjectZeroValue = CreateParameterValue(mappingSubObjectZero, null, currentMappingSubIndex - 1, ParameterValuePurpose.Configuration);
            terminalConfigurationSet.NewIoLinkOutputMappingSubObjectZeroValue = mappingSubObjectZeroValue;

            return null;
        }

        /// <summary>
        /// Writes a stuffing mapping entry for the bit gap between the current position and the
        /// next signal, and reports whether it did. The caller must then move to the next subindex.
        /// The direction picks the input or output mapping collection, so the same helper serves
        /// both sides.
        /// </summary>
        private bool InsertStuffingEntryIfNeeded(IDevice device, IndexId mappingObject, int pdiSignalElementBitOffset, int currentBitOffset, TerminalConfigurationSet terminalConfigurationSet, Iodd.Abstractions.PdiDescription.Direction direction)
        {
            // The signal must not start before the current position: a negative difference makes
            // Convert.ToUInt32 throw OverflowException. Equal offsets give 0 and write nothing.
            uint offset = Convert.ToUInt32(pdiSignalElementBitOffset - currentBitOffset);
            if (0 < offset)
            {
                // Example: a gap of 4 bits gives 327680 + 4 = 327684.
                uint stuffingMappingValue = 327680 + offset; // 0x50000 + Offset
                IParameter parameter = this.ParameterManager.GetParameter(device, mappingObject);
                ConfigurationSetParameterValue configurationSetParameterValue = this.CreateParameterValue(parameter, null, stuffingMappingValue, ParameterValuePurpose.Configuration);
                if (direction == Iodd.Abstractions.PdiDescription.Direction.In)
                {
                    terminalConfigurationSet.SetNewIoLinkInputMappingValue(configurationSetParameterValue);
                }
                else
                {
                    terminalConfigurationSet.SetNewIoLinkOutputMappingValue(configurationSetParameterValue);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the lowest output value to write for an analog signal. For Integer it is
        /// -(2^(bitLength-1)), raised to the parameter's low limit when the parameter has a linear
        /// option. Float32 gives the raw bits of float.MinValue. All other types return 0, and any
        /// exception also yields 0.
        /// </summary>
        private static int GetMinValue(Iodd.Abstractions.PdiSignalDescription.SignalDataType dataType, int bitLength, IParameter minValueParameter)
        {
            try
            {
                if (Iodd.Abstractions.PdiSignalDescription.SignalDataType.Integer == dataType)
                {
                    // Math.Pow returns a double, but powers of two convert to long exactly. For
                    // example, bitLength 16 gives -32768.
                    long minValue = -1 * Convert.ToInt64(Math.Pow(2, bitLength - 1));
                    ILinearValue optionMinValue = minValueParameter.Option as ILinearValue;
                    if (optionMinValue != null)
                    {
                        // Math.Max keeps the tighter of the two bounds. A low limit of -100 on an
                        // 8-bit signal turns -128 into -100.
                        minValue = Math.Max(Convert.ToInt64(optionMinValue.LowLimit.DeviceValue), minValue);
                    }

                    return Convert.ToInt32(minValue);
                }

                if (Iodd.Abstractions.PdiSignalDescription.SignalDataType.Float32 == dataType)
                {
                    // The float's IEEE bit pattern is reinterpreted as an Int32, so the parameter
                    // receives the raw bits rather than a numeric conversion of the float.
                    return BitConverter.ToInt32(BitConverter.GetBytes(float.MinValue), 0);
                }

                return 0;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns the highest output value to write. Integer gives 2^(bitLength-1) - 1 and
        /// UInteger gives 2^bitLength - 1, each lowered to the parameter's high limit when it has a
        /// linear option. Float32 gives the raw bits of float.MaxValue. Other types return 0, and
        /// any exception also yields 0.
        /// </summary>
        private static int GetMaxValue(Iodd.Abstractions.PdiSignalDescription.SignalDataType dataType, int bitLength, IParameter maxValueParameter)
        {
            try
            { 
                if (Iodd.Abstractions.PdiSignalDescription.SignalDataType.Integer == dataType)
                {
                    // For example, bitLength 8 gives 127, and bitLength 16 gives 32767.
                    long maxValue = Convert.ToInt64(Math.Pow(2, bitLength - 1)) - 1;
                    ILinearValue optionMaxValue = maxValueParameter.Option as ILinearValue;
                    if (optionMaxValue != null)
                    {
                        maxValue = Math.Min(Convert.ToInt64(optionMaxValue.HighLimit.DeviceValue), maxValue);
                    }

                    return Convert.ToInt32(maxValue);
                }

                if (Iodd.Abstractions.PdiSignalDescription.SignalDataType.UInteger == dataType)
                {
                    // For example, bitLength 8 gives 255. A high limit of 200 would lower it to
                    // 200 through Math.Min below.
                    long maxValue = Convert.ToInt64(Math.Pow(2, bitLength)) - 1;
                    ILinearValue optionMaxValue = maxValueParameter.Option as ILinearValue;
                    if (optionMaxValue != null)
                    {
                        maxValue = Math.Min(Convert.ToInt64(optionMaxValue.HighLimit.DeviceValue), maxValue);
                    }

                    return Convert.ToInt32(maxValue);
                }

                if (Iodd.Abstractions.PdiSignalDescription.SignalDataType.Float32 == dataType)
                {
                    return BitConverter.ToInt32(BitConverter.GetBytes(float.MaxValue), 0);
                }

                return 0;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Wraps a parameter value for the configuration set. When a device value is given, it is
        /// converted with the invariant culture to the CLR type for the parameter's item data type
        /// and passed as the device value. Otherwise the engineering value is converted to the
        /// parameter's value type. If either conversion or creation throws, the raw values are
        /// passed unconverted as a fallback.
        /// </summary>
        private ConfigurationSetParameterValue CreateParameterValue(IParameter parameter, object engineeringValue, object deviceValue, ParameterValuePurpose purpose = ParameterValuePurpose.None)
        {
            try
            {
                if (deviceValue != null)
                {
                    // Converting first lets callers pass int, uint or long freely. For example, an
                    // int 3 becomes a byte for a Byte parameter.
                    object deviceValueTyped = Convert.ChangeType(deviceValue, parameter.ItemDataType.GetDataType(), CultureInfo.InvariantCulture);
                    return new ConfigurationSetParameterValue(this.ParameterManager.CreateParameterValue(parameter, null, deviceValueTyped), purpose);
                }

                object engineeringValueTyped = Convert.ChangeType(engineeringValue, parameter.ValueDataType, CultureInfo.InvariantCulture);
                return new ConfigurationSetParameterValue(this.ParameterManager.CreateParameterValue(parameter, engineeringValueTyped, null), purpose);
            }
            catch
            {
                return new ConfigurationSetParameterValue(this.ParameterManager.CreateParameterValue(parameter, engineeringValue, deviceValue), purpose);
            }
        }

        /// <summary>
        /// Writes the terminal function selection value when the set has a selection parameter and
        /// does nothing otherwise. Each predefined source has a fixed device value, and any other
        /// source uses the value stored on the function.
        /// </summary>
        private void ConfigureTerminalFunctionSelection(TerminalFunction terminalFunction, TerminalConfigurationSet terminalConfigurationSet)
        {
            if (terminalConfigurationSet.TerminalFunctionSelectionParameter == null)
            {
                return;
            }

            int deviceValue;
            if (terminalFunction.Source == TerminalFunction.FunctionSource.PredefinedSimple)
            {
                deviceValue = 1;  // Predefined-simple
            }
            else if (terminalFunction.Source == TerminalFunction.FunctionSource.PredefinedExpert)
            {
                deviceValue = 3; // Free expert mode
            }
            else
            {
                deviceValue = terminalFunction.FunctionSelectionParameterDeviceValue;
            }

            // The choice is passed as a device value, so CreateParameterValue converts it to the
            // parameter's item type.
            terminalConfigurationSet.NewTerminalFunctionSelectionValue = this.CreateParameterValue(terminalConfigurationSet.TerminalFunctionSelectionParameter, null, deviceValue, ParameterValuePurpose.Configuration);
        }

        /// <summary>
        /// Builds an identifier from the selection value, adding vendor Id, device Id and file name
        /// only when each is present. For example, 5, 310, 42 and "dev.xml" give
        /// "5_VId310_DId42_dev.xml", and 5 with all others null gives "5".
        /// </summary>
        internal static string GetIoLinkBasedTerminalFunctionIdentifierInternal(int terminalFunctionSelectionDeviceValue, uint? vendorId, uint? deviceId, string ioddFileName)
        {
            // Invariant culture keeps the digits independent of the current locale, so the same
            // inputs always yield the same identifier.
            string terminalFunctionId = terminalFunctionSelectionDeviceValue.ToString(CultureInfo.InvariantCulture);
            if (vendorId.HasValue)
            {
                terminalFunctionId = terminalFunctionId + "_VId" + vendorId.Value.ToString(CultureInfo.InvariantCulture);
            }

            if (deviceId.HasValue)
            {
                terminalFunctionId = terminalFunctionId + "_DId" + deviceId.Value.ToString(CultureInfo.InvariantCulture);
            }

            if (ioddFileName != null)
            {
                terminalFunctionId = terminalFunctionId + "_" + ioddFileName;
            }

            return terminalFunctionId;
        }
    }
}
