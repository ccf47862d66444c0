/*
 * Builds the process-data signal configuration of an IO-Link terminal function as part of
 * IoLinkConfigurationManager. One path takes a newly created output signal flow and fills each
 * configuration setting that the terminal's first binary or analog output block has an address
 * for. Each value comes from a previous output signal flow where one exists, and from a computed
 * default otherwise. The other path walks a PD description and turns its boolean and numeric
 * signals into input and output signal flows, capped by the terminal's block counts and mapping
 * addresses. It hands each flow to InitializeSignalFlow and registers the resulting PdUsage as the
 * active one on the terminal function.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Engineering;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using Lanrovel.Model.Device;
using Iodd.Abstractions;
using Iodd.ApplicationConfiguration;

namespace Engineering.Implementations.IoLink
{
    public partial class IoLinkConfigurationManager : IIoLinkConfigurationManager, IComponent
    {
        /// <summary>
        /// Fills the signal pool of newOutputSignalFlow, preferring every value already held by
        /// oldOutputSignalFlow. A setting is created only when the terminal's output block has an
        /// address for it, so a missing address leaves that pool property untouched. A null new
        /// flow, or a pool type other than Binary or Analog, changes nothing. Only the first entry
        /// of the matching binary or analog block list is consulted. The result of
        /// GetConfigurationParameter serves purely as a gate: when it is null, no setting is
        /// written.
        /// </summary>
        private void InitializeSignalFlowWithOldConfiguration(IDevice device, OutputSignalFlow newOutputSignalFlow,
            int bitLength, PdiSignalDescription.SignalDataType dataType, ITerminalCapabilities terminalCapabilities,
            OutputSignalFlow? oldOutputSignalFlow)
        {
            if (newOutputSignalFlow?.SignalPool is
                {
                    Type: Iodd.ApplicationConfiguration.SignalPoolType.Binary
                })
            {
                // Index 0 selects the first binary output block; any further blocks in the list
                // are not used here.
                var outputSignalBlock = terminalCapabilities.Output?.BinarySignalBlockList?[0];
                if (outputSignalBlock is not null)
                {
                    var configurationParameterList = GetConfigurationParameter(device, outputSignalBlock);
                    if (configurationParameterList is not null)
                    {
                        if (outputSignalBlock.SourceSelectionAddress is not null)
                        {
                            // Starts at 0, so a new flow with no usable old value ends up with
                            // selection 0 rather than whatever the pool held before.
                            newOutputSignalFlow.SignalPool.SourceSignalSelectionValue = 0;

                            // All three links of the chain must be non-null before the old
                            // selection value is cast to int and copied over.
                            if (oldOutputSignalFlow is not null && oldOutputSignalFlow.SignalPool is not null &&
                                oldOutputSignalFlow.SignalPool.SourceSignalSelectionValue is not null)
                            {
                                newOutputSignalFlow.SignalPool.SourceSignalSelectionValue =
                                    (int)oldOutputSignalFlow.SignalPool.SourceSignalSelectionValue!;
                            }
                        }

                        if (outputSignalBlock.InversionAddress != null)
                        {
                            // Inversion defaults to 0 when the old flow has no inversion setting;
                            // otherwise the old setting's DeviceValue is carried over.
                            int? inversion = 0;
                            if (oldOutputSignalFlow?.SignalPool?.Inversion is not null)
                            {
                                inversion = oldOutputSignalFlow.SignalPool.Inversion.DeviceValue;
                            }

                            // Every setting in this method is built the same way: the device,
                            // ParameterManager, the owning pool, the block's base sub-index and
                            // the per-setting address, plus the initial value chosen just above.
                            newOutputSignalFlow.SignalPool.Inversion =
                                InitializeConfigurationSetting<ConfigurationSettingAllowedValue>(device,
                                    ParameterManager,
                                    newOutputSignalFlow.SignalPool,
                                    outputSignalBlock.ConfigurationBaseAddress.SubIndex,
                                    outputSignalBlock.InversionAddress,
                                    inversion);
                        }
                    }
                }
            }
            else if (newOutputSignalFlow?.SignalPool is
                     {
                         Type: SignalPoolType.Analog
                     })
            {
                // Analog branch: uses the first analog output block and mirrors the binary branch,
                // with one setting per address the block provides.
                var outputSignalBlock = terminalCapabilities.Output?.AnalogSignalBlockList?[0];
                if (outputSignalBlock is not null)
                {
                    var configParameterList = GetConfigurationParameter(device, outputSignalBlock);
                    if (configParameterList is not null)
                    {
                        if (outputSignalBlock.InputMappingAddress is not null)
                        {
                            // The source parameter is only carried over from the old flow; with no
                            // old value, the new pool's SourceParameter is left as it was. A new
                            // Parameter is built from the old Index and SubIndex rather than
                            // reusing the old object.
                            if (oldOutputSignalFlow?.SignalPool?.SourceParameter is not null)
                            {
                                newOutputSignalFlow.SignalPool.SourceParameter = new Parameter(
                                    oldOutputSignalFlow.SignalPool.SourceParameter.Index,
                                    oldOutputSignalFlow.SignalPool.SourceParameter.SubIndex);
                            }
                        }

                        if (outputSignalBlock.InputTypeAddress is not null)
                        {
                            // No default input type: the value passed on is null unless the old
                            // flow had one.
                            int? inputType = null;
                            if (oldOutputSignalFlow?.SignalPool?.InputType is not null)
                            {
                                inputType = oldOutputSignalFlow.SignalPool.InputType.DeviceValue;
                            }

                            newOutputSignalFlow.SignalPool.InputType =
                                InitializeConfigurationSetting<ConfigurationSettingAllowedValue>(device,
                                    ParameterManager,
                                    newOutputSignalFlow.SignalPool,
                                    outputSignalBlock.ConfigurationBaseAddress.SubIndex,
                                    outputSignalBlock.InputTypeAddress,
                                    inputType);
                        }

                        if (outputSignalBlock.InputValidBitsAddress is not null)
                        {
                            // Valid-bit counts default to the signal's bit length, so a 16-bit
                            // signal starts with 16 valid bits unless the old flow stored another
                            // value.
                            long? inputValidBits = bitLength;
                            if (oldOutputSignalFlow?.SignalPool?.InputValidBits is not null)
                            {
                                inputValidBits = oldOutputSignalFlow.SignalPool.InputValidBits.DeviceValue;
                            }

                            newOutputSignalFlow.SignalPool.InputValidBits =
                                InitializeConfigurationSetting<ConfigurationSettingLinearValue>(device,
                                    ParameterManager,
                                    newOutputSignalFlow.SignalPool,
                                    outputSignalBlock.ConfigurationBaseAddress.SubIndex,
                                    outputSignalBlock.InputValidBitsAddress, inputValidBits);
                        }

                        if (outputSignalBlock.MinInputValueAddress is not null)
                        {
                            // Input range limits have no computed default; they are null unless
                            // carried over from the old flow.
                            long? minInputValue = null;
                            if (oldOutputSignalFlow?.SignalPool?.MinInputValue is not null)
                            {
                                minInputValue = oldOutputSignalFlow.SignalPool.MinInputValue.DeviceValue;
                            }

                            newOutputSignalFlow.SignalPool.MinInputValue =
                                InitializeConfigurationSetting<ConfigurationSettingLinearValue>(device,
                                    ParameterManager,
                                    newOutputSignalFlow.SignalPool,
                                    outputSignalBlock.ConfigurationBaseAddress.SubIndex,
                                    outputSignalBlock.MinInputValueAddress, minInputValue);
                        }

                        if (outputSignalBlock.MaxInputValueAddress is not null)
                        {
                            long? maxInputValue = null;
                            if (oldOutputSignalFlow?.SignalPool?.MaxInputValue is not null)
                            {
                                maxInputValue = oldOutputSignalFlow.SignalPool.MaxInputValue.DeviceValue;
                            }

                            newOutputSignalFlow.SignalPool.MaxInputValue =
                                InitializeConfigurationSetting<ConfigurationSettingLinearValue>(device,
                                    ParameterManager,
                                    newOutputSignalFlow.SignalPool,
                                    outputSignalBlock.ConfigurationBaseAddress.SubIndex,
                                    outputSignalBlock.MaxInputValueAddress, maxInputValue);
                        }

                        if (outputSignalBlock.OutputTypeAddress is not null)
                        {
                            // A value derived from dataType is chosen first, and any OutputType
                            // found on the old flow replaces it afterwards.
                            int? outputType = null;
                            if (dataType == PdiSignalDescription.SignalDataType.Integer)
                            {
                                outputType = 1;
                            }
                            else if (dataType == PdiSignalDescription.SignalDataType.Integer)
                            {
                                outputType = 0;
                            }

                            if (oldOutputSignalFlow?.SignalPool?.OutputType is not null)
                            {
                                outputType = oldOutputSignalFlow.SignalPool.OutputType.DeviceValue;
                            }

                            newOutputSignalFlow.SignalPool.OutputType =
                                InitializeConfigurationSetting<ConfigurationSettingAllowedValue>(device,
                                    ParameterManager,
                                    newOutputSignalFlow.SignalPool,
                                    outputSignalBlock.ConfigurationBaseAddress.SubIndex,
                                    outputSignalBlock.OutputTypeAddress, outputType);
                        }

                        // Same rule as the input side: the default is bitLength, which the old
                        // flow's OutputValidBits overrides when present.
                        if (outputSignalBlock.OutputValidBitsAddress is not null)
                        {
                            long? outputValidBits = bitLength;
                            if (oldOutputSignalFlow?.SignalPool?.OutputValidBits is not null)
                            {
                                outputValidBits = oldOutputSignalFlow.SignalPool.OutputValidBits.DeviceValue;
                            }

                            newOutputSignalFlow.SignalPool.OutputValidBits =
                                InitializeConfigurationSetting<ConfigurationSettingLinearValue>(device,
                                    ParameterManager,
                                    newOutputSignalFlow.SignalPool,
                                    outputSignalBlock.ConfigurationBaseAddress.SubIndex,
                                    outputSignalBlock.OutputValidBitsAddress, outputValidBits);
                        }

                        if (outputSignalBlock.MinOutputValueAddress is not null)
                        {
                            // The device parameter at the min-output address is read first so that
                            // GetMinValue can derive a default from it, the data type and the bit
                            // length. The old flow's value still wins when present.
                            var minOutputParameter = ParameterManager.GetParameter(device, outputSignalBlock.MinOutputValueAddress);
                            long minValue = GetMinValue(dataType, bitLength, minOutputParameter);
                            if (oldOutputSignalFlow?.SignalPool?.MinOutputValue is not null)
                            {
                                minValue = oldOutputSignalFlow.SignalPool.MinOutputValue.DeviceValue;
                            }

                            newOutputSignalFlow.SignalPool.MinOutputValue =
                                InitializeConfigurationSetting<ConfigurationSettingLinearValue>(device,
                                    ParameterManager,
                                    newOutputSignalFlow.SignalPool,
                                    outputSignalBlock.ConfigurationBaseAddress.SubIndex,
                                    outputSignalBlock.MinOutputValueAddress, minValue);
                        }

                        if (outputSignalBlock.MaxOutputValueAddress is not null)
                        {
                            // Mirrors the minimum: the default comes from GetMaxValue on the
                            // max-output parameter and is overridden by the old flow's
                            // MaxOutputValue.
                            var maxOutputParameter = ParameterManager.GetParameter(device, outputSignalBlock.MaxOutputValueAddress);
                            long maxValue = GetMaxValue(dataType, bitLength, maxOutputParameter);
                            if (oldOutputSignalFlow?.SignalPool?.MaxOutputValue is not null)
                            {
                                maxValue = oldOutputSignalFlow.SignalPool.MaxOutputValue.DeviceValue;
                            }

                            newOutputSignalFlow.SignalPool.MaxOutputValue =
                                InitializeConfigurationSetting<ConfigurationSettingLinearValue>(device,
                                    ParameterManager,
                                    newOutputSignalFlow.SignalPool,
                                    outputSignalBlock.ConfigurationBaseAddress.SubIndex,
                                    outputSignalBlock.MaxOutputValueAddress, maxValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates a default PD usage for the terminal function from pdDescription. Input and
        /// output sides are built separately. Each side is produced only when both signal
        /// descriptions and a mapping address list exist; otherwise it stays null. The finished
        /// PdUsage is then added to the terminal function's collection and made active.
        /// </summary>
        private void InitializeDefaultPdCollectionUsage(IDevice device,
            TerminalFunction terminalFunction,
            ITerminalCapabilities terminalCapabilities,
            PdDescription pdDescription)
        {
            // Stays null when the description has no input signals or the terminal lists no input
            // mapping addresses; PdUsage then receives null for the input side.
            PdInUsage? newPdInUsage = null;

            if (pdDescription.PdiInDescription?.SignalDescriptions is not null)
            {
                if (terminalCapabilities.Input?.MappingAddressList is not null)
                {
                    newPdInUsage = new PdInUsage()
                    {
                        Id = pdDescription.PdiInDescription.Id
                    };

                    // A SortedDictionary makes the mapping pass below visit signals in ascending
                    // key order, whatever order SignalDescriptions.Keys yields.
                    var mappingList = new SortedDictionary<int, InputSignalFlow>();
                    // Separate counters cap how many boolean and how many numeric signals are
                    // mapped. With two binary blocks, only the first two boolean signals met in
                    // the key enumeration get a flow; later ones are skipped silently.
                    var boolIdx = 1;
                    var floatIdx = 1;

                    foreach (var item in pdDescription.PdiInDescription.SignalDescriptions.Keys)
                    {
                        var signalDescription = pdDescription.PdiInDescription.GetSignalDescription(item);
                        if (signalDescription is not null)
                        {
                            if (signalDescription.DataType == PdiSignalDescription.SignalDataType.Boolean)
                            {
                                // Booleans need a binary signal block; signals of other types
                                // never consume one.
                                if (terminalCapabilities.Input.BinarySignalBlockList is not null &&
                                    boolIdx <= terminalCapabilities.Input.BinarySignalBlockList.Count)
                                {
                                    mappingList.Add(item, new InputSignalFlow(item,
                                        new InputSignalPool(SignalPoolType.Binary), null));
                                    boolIdx++;
                                }
                            }
                            else if (signalDescription.DataType == PdiSignalDescription.SignalDataType.Integer ||
                                     signalDescription.DataType == PdiSignalDescription.SignalDataType.Integer ||
                                     (signalDescription.DataType == PdiSignalDescription.SignalDataType.Float32 &&
                                      terminalCapabilities.Input.Float32Support))
                            {
                                // Float32 signals qualify for an analog block on the input side
                                // only when the terminal reports Float32Support; without it they
                                // are dropped.
                                if (terminalCapabilities.Input.AnalogSignalBlockList is not null &&
                                    floatIdx <= terminalCapabilities.Input.AnalogSignalBlockList.Count)
                                {
                                    mappingList.Add(item, new InputSignalFlow(item,
                                        new InputSignalPool(SignalPoolType.Analog), null));
                                    floatIdx++;
                                }
                            }
                        }
                    }

                    int mappingAddressStart = 0;
                    // The key is handled as a bit position, and each signal consumes one mapping
                    // address. Each gap before a signal consumes one more. Trace: keys 0 and 8
                    // with 8-bit signals move the index 1→2→3, with no gap. A key 20 after a
                    // signal that ended at 16 adds one step for the gap before the signal's own
                    // step.
                    int mappingAddressIdx = 1; //start with 1 to match tile and ModbusAddress 
                    foreach (var item in mappingList.Keys)
                    {
                        var newInputSignalFlow = mappingList[item];
                        if (newInputSignalFlow is not null)
                        {
                            // Stops once every mapping address is taken: with two addresses, a
                            // third gap-free signal finds 2 < 3 and ends the loop.
                            if (terminalCapabilities.Input.MappingAddressList.Count < mappingAddressIdx)
                            {
                                break;
                            }

                            var pdi = pdDescription.PdiInDescription.GetSignalDescription(item);
                            if (pdi is not null)
                            {
                                // The difference between the key and the end of the previous
                                // signal. A key lying before that end makes the subtraction
                                // negative, and Convert.ToUInt32 then throws OverflowException, so
                                // keys must not overlap the preceding signal's bit span.
                                var diff = System.Convert.ToUInt32(item - mappingAddressStart);
                                if (diff > 0)
                                {
                                    // A gap resynchronises the running position to this key and
                                    // uses up a mapping address. The capacity check is repeated
                                    // because that address may have been the last one.
                                    mappingAddressStart = item;
                                    mappingAddressIdx++;

                                    if (terminalCapabilities.Input.MappingAddressList.Count < mappingAddressIdx)
                                    {
                                        break;
                                    }
                                }

                                // Consumes the address for the signal itself, after any gap
                                // address.
                                mappingAddressIdx++;

                                // Per-signal settings are built by InitializeSignalFlow using the
                                // description's bit length and data type. It is called before the
                                // flow is added, so the flow is configured when it joins the
                                // usage.
                                InitializeSignalFlow(device, newInputSignalFlow, pdi.BitLength, pdi.DataType,
                                    terminalCapabilities);

                                newPdInUsage.AddSignalFlow(newInputSignalFlow);

                                // Advances the running position past this signal, so that a
                                // following signal starting exactly here counts as contiguous
                                // (diff 0).
                                mappingAddressStart += pdi.BitLength;
                            }
                        }
                    }
                }
            }

            // The output side follows the same two passes as the input side. The differences are
            // that Float32 signals are never mapped here and that each flow is keyed by a
            // one-element list.
            PdOutUsage? newPdOutUsage = null;
            if (pdDescription.PdiOutDescription?.SignalDescriptions is not null)
            {
                if (terminalCapabilities.Output?.MappingAddressList is not null)
                {
                    newPdOutUsage = new PdOutUsage()
                    {
                        Id = pdDescription.PdiOutDescription.Id
                    };

                    var mappingList = new SortedDictionary<int, OutputSignalFlow>();
                    var boolIdx = 1;
                    var floatIdx = 1;

                    foreach (var item in pdDescription.PdiOutDescription.SignalDescriptions.Keys)
                    {
                        var signalDescription = pdDescription.PdiOutDescription.GetSignalDescription(item);
                        if (signalDescription is not null)
                        {
                            if (signalDescription.DataType == PdiSignalDescription.SignalDataType.Boolean)
                            {
                                if (terminalCapabilities.Output.BinarySignalBlockList is not null &&
                                    boolIdx <= terminalCapabilities.Output.BinarySignalBlockList.Count)
                                {
                                    // OutputSignalFlow takes a list of signal keys; the default
                                    // usage always puts exactly one key in it.
                                    mappingList.Add(item, new OutputSignalFlow(new List<int>() { item },
                                        new OutputSignalPool(SignalPoolType.Binary), null));
                                    boolIdx++;
                                }
                            }
                            else if (signalDescription.DataType == PdiSignalDescription.SignalDataType.Integer ||
                                     signalDescription.DataType == PdiSignalDescription.SignalDataType.Integer)
                            {
                                if (terminalCapabilities.Output.AnalogSignalBlockList is not null &&
                                    floatIdx <= terminalCapabilities.Output.AnalogSignalBlockList.Count)
                                {
                                    mappingList.Add(item, new OutputSignalFlow(new List<int>() { item },
                                        new OutputSignalPool(SignalPoolType.Analog), null));
                                    floatIdx++;
                                }
                            }
                        }
                    }

                    // Address accounting matches the input side: one mapping address per signal
                    // plus one per gap, and the loop stops when the output MappingAddressList runs
                    // out.
                    int mappingAddressStart = 0;
                    int mappingAddressIdx = 1; //start with 1 to match tile and ModbusAddress 
                    foreach (var item in mappingList.Keys)
                    {
                        var newOutputSignalFlow = mappingList[item];
                        if (newOutputSignalFlow is not null)
                        {
                            if (terminalCapabilities.Output.MappingAddressList.Count < mappingAddressIdx)
                            {
                                break;
                            }

                            var pdi = pdDescription.PdiOutDescription.GetSignalDescription(item);
                            if (pdi is not null)
                            {
                                var diff = System.Convert.ToUInt32(item - mappingAddressStart);
                                if (diff > 0)
                                {
                                    mappingAddressStart = item;
                                    mappingAddressIdx++;

                                    if (terminalCapabilities.Output.MappingAddressList.Count < mappingAddressIdx)
                                    {
                                        break;
                                    }
                                }

                                mappingAddressIdx++;

                                InitializeSignalFlow(device, newOutputSignalFlow, pdi.BitLength, pdi.DataType,
                                    terminalCapabilities);

                                // Only signals that passed the capacity checks and have a
                                // description reach the output usage; others remain in mappingList
                                // unused.
                                newPdOutUsage.AddSignalFlow(newOutputSignalFlow);

                                mappingAddressStart += pdi.BitLength;
                            }
                        }
                    }
                }
            }

            // Either side may be null here. Both are null when the description has no signals that
            // the terminal can map.
            var newUsage = new PdUsage(pdDescription.Id, newPdInUsage, newPdOutUsage);
            terminalFunction.ApplicationConfiguration.PdCollectionUsage.AddPdUsage(newUsage);
            // Activating by Id right after adding makes this default usage the current one, in
            // place of any usage that was active before.
            terminalFunction.ApplicationConfiguration.PdCollectionUsage.SetActivePdUsage(newUsage.Id);
        }
    }
}
