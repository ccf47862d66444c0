/*
 * Configures and queries the output side of IO-Link terminals. InitializeSignalFlow fills a signal
 * pool's configuration settings from the first binary or analog output block of a terminal.
 * GetActiveBinaryOutputs matches the terminal's output mapping entries against its binary blocks
 * to build display names keyed by block index. GetParameterValuePool reads parameters into a pool,
 * GetAllowedSelectionParameters picks the parameters offered for a scenario, and
 * GetIdOfActiveProcessData works out which process data variant is active and can persist it. The
 * methods share ParameterManager, SystemManager, IoLinkDeviceDescriptionManager and the optional
 * tracing; each exit that returns a value pairs its EnterService call with LeaveService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Iodd.Abstractions;
using Iodd.ApplicationConfiguration;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Model.ResultsAndErrors;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;

namespace Engineering.Implementations.IoLink
{
    /// <summary>
    /// The configuration manager for the IO-Link device strategy.
    /// </summary>
    public partial class IoLinkConfigurationManager : IIoLinkConfigurationManager
    {
        #region IIoLinkConfigurationManager

        /// <inheritdoc cref="IIoLinkConfigurationManager.InitializeSignalFlow"/>
        public void InitializeSignalFlow(IDevice device, OutputSignalFlow signalFlow, int bitLength, Iodd.Abstractions.PdiSignalDescription.SignalDataType dataType, ITerminalCapabilities terminalCapabilities)
        {
            // The pool type chooses the branch. A null flow, a null pool, or a pool that is
            // neither Binary nor Analog leaves everything untouched.
            if (signalFlow?.SignalPool != null && signalFlow.SignalPool.Type == SignalPoolType.Binary)
            {
                // Only the first binary block is configured. A missing Output, or a missing or
                // empty list, gives no block.
                OutputSignalBlock binarySignalBlock = terminalCapabilities.Output?.BinarySignalBlockList?.FirstOrDefault();
                if (binarySignalBlock != null)
                {
                    // The parameter list only acts as a gate here. If it is null, none of the
                    // block's settings are initialized.
                    IList<IParameter> configurationParameter = GetConfigurationParameter(device, binarySignalBlock);
                    if (configurationParameter != null)
                    {
                        // Source
                        if (null != binarySignalBlock.SourceSelectionAddress)
                        {
                            // The source selection is reset straight to 0 on the pool, not built
                            // through InitializeConfigurationSetting like the other settings.
                            signalFlow.SignalPool.SourceSignalSelectionValue = 0;
                        }
                        // Inversion
                        if (null != binarySignalBlock.InversionAddress)
                        {
                            // Inversion is addressed relative to the block's configuration base
                            // SubIndex and gets 0 as its initial value.
                            signalFlow.SignalPool.Inversion = InitializeConfigurationSetting<ConfigurationSettingAllowedValue>(device, ParameterManager, signalFlow.SignalPool, binarySignalBlock.ConfigurationBaseAddress.SubIndex,
                                binarySignalBlock.InversionAddress,
                                0);
                        }
                    }
                }
            }
            else if (signalFlow?.SignalPool != null && signalFlow.SignalPool.Type == SignalPoolType.Analog)
            {
                // As for binary, only the first analog block is used, and an empty list gives none.
                OutputSignalBlock analogSignalBlock = terminalCapabilities.Output?.AnalogSignalBlockList?.FirstOrDefault();
                if (analogSignalBlock != null)
                {
                    // As in the binary branch, a null configuration parameter list skips every
                    // analog setting below.
                    IList<IParameter> configurationParameter = GetConfigurationParameter(device, analogSignalBlock);
                    if (configurationParameter != null)
                    {
                        // InputType
                        if (null != analogSignalBlock.InputTypeAddress)
                        {
                            // The input-side settings get no explicit initial value, unlike the
                            // output-side settings further down.
                            signalFlow.SignalPool.InputType = InitializeConfigurationSetting<ConfigurationSettingAllowedValue>(device, ParameterManager, signalFlow.SignalPool, analogSignalBlock.ConfigurationBaseAddress.SubIndex,
                                analogSignalBlock.InputTypeAddress);
                        }
                        // InputValidBits
                        if (null != analogSignalBlock.InputValidBitsAddress)
                        {
                            signalFlow.SignalPool.InputValidBits = InitializeConfigurationSetting<ConfigurationSettingLinearValue>(device, ParameterManager, signalFlow.SignalPool, analogSignalBlock.ConfigurationBaseAddress.SubIndex,
                                analogSignalBlock.InputValidBitsAddress);
                        }
                        // MinInputValue
                        if (null != analogSignalBlock.MinInputValueAddress)
                        {
                            signalFlow.SignalPool.MinInputValue = InitializeConfigurationSetting<ConfigurationSettingLinearValue>(device, ParameterManager, signalFlow.SignalPool, analogSignalBlock.ConfigurationBaseAddress.SubIndex,
                                analogSignalBlock.MinInputValueAddress);
                        }
                        // MaxInputValue
                        if (null != analogSignalBlock.MaxInputValueAddress)
                        {
                            signalFlow.SignalPool.MaxInputValue = InitializeConfigurationSetting<ConfigurationSettingLinearValue>(device, ParameterManager, signalFlow.SignalPool, analogSignalBlock.ConfigurationBaseAddress.SubIndex,
                                analogSignalBlock.MaxInputValueAddress);
                        }

                        // OutputType
                        if (null != analogSignalBlock.OutputTypeAddress)
                        {
                            // The initial output type comes from the signal's data type. UInteger
                            // gives 1 and Integer gives 0. Any other type leaves it null, so no
                            // value is passed.
                            int? outputType = null;
                            if (dataType == Iodd.Abstractions.PdiSignalDescription.SignalDataType.UInteger)
                            {
                                outputType = 1;
                            }
                            else if (dataType == Iodd.Abstractions.PdiSignalDescription.SignalDataType.Integer)
                            {
                                outputType = 0;
                            }
                            signalFlow.SignalPool.OutputType = InitializeConfigurationSetting<ConfigurationSettingAllowedValue>(device, ParameterManager, signalFlow.SignalPool, analogSignalBlock.ConfigurationBaseAddress.SubIndex,
                                analogSignalBlock.OutputTypeAddress, outputType);
                        }
                        // OutputValidBits
                        if (null != analogSignalBlock.OutputValidBitsAddress)
                        {
                            // Output valid bits start at the signal's bit length, so a 12-bit
                            // signal gives 12.
                            int? value = bitLength;
                            signalFlow.SignalPool.OutputValidBits = InitializeConfigurationSetting<ConfigurationSettingLinearValue>(device, ParameterManager, signalFlow.SignalPool, analogSignalBlock.ConfigurationBaseAddress.SubIndex,
                                analogSignalBlock.OutputValidBitsAddress, value);
                        }
                        // MinOutputValue
                        if (null != analogSignalBlock.MinOutputValueAddress)
                        {
                            // The parameter is read first so that GetMinValue can combine it with
                            // the data type and bit length to produce the initial minimum.
                            IParameter parameter = ParameterManager.GetParameter(device, analogSignalBlock.MinOutputValueAddress);
                            int minValue = GetMinValue(dataType, bitLength, parameter);
                            signalFlow.SignalPool.MinOutputValue = InitializeConfigurationSetting<ConfigurationSettingLinearValue>(device, ParameterManager, signalFlow.SignalPool, analogSignalBlock.ConfigurationBaseAddress.SubIndex,
                                analogSignalBlock.MinOutputValueAddress,
                                minValue);
                        }
                        // MaxOutputValue
                        if (null != analogSignalBlock.MaxOutputValueAddress)
                        {
                            // This mirrors the minimum: GetMaxValue derives the initial maximum
                            // from the data type, the bit length and the parameter at the max
                            // address.
                            IParameter parameter = ParameterManager.GetParameter(device, analogSignalBlock.MaxOutputValueAddress);
                            int maxValue = GetMaxValue(dataType, bitLength, parameter);
                            signalFlow.SignalPool.MaxOutputValue = InitializeConfigurationSetting<ConfigurationSettingLinearValue>(device, ParameterManager, signalFlow.SignalPool, analogSignalBlock.ConfigurationBaseAddress.SubIndex,
                                analogSignalBlock.MaxOutputValueAddress,
                                maxValue);
                        }
                    }
                }
            }
        }

        /// <inheritdoc cref="IIoLinkConfigurationManager.GetActiveBinaryOutputs"/>
        public SortedDictionary<int, string> GetActiveBinaryOutputs(IDevice device, TerminalFunction terminalFunction)
        {
            tracing?.EnterService(device, terminalFunction);

            // The argument checks run after EnterService, so a null argument throws once tracing
            // has already been entered.
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }
            if (terminalFunction == null)
            {
                throw new ArgumentNullException(nameof(terminalFunction));
            }

            SortedDictionary<int, string> result = new SortedDictionary<int, string>();
            // Returns an empty result when the terminal does not use IO-Link, has no mapping
            // entries, or has a sub-object-zero value of 0. A value of 0 counts as no mapped
            // entries even if the list is filled.
            if (!terminalFunction.UsesIoLink || terminalFunction.OutputMapping?.MappingEntryList == null || 0 >= terminalFunction.OutputMapping.MappingEntryList.Count
                || 0 == terminalFunction.OutputMapping.ValueOfSubObjectZero)
            {
                tracing?.LeaveService();
                return result;
            }

            IIoLinkFunctionStrategy strategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(device);
            // Names can only be built through an IO-Link master strategy. Without one, the result
            // stays empty.
            if (strategy == null || !strategy.IsIoLinkMaster(device))
            {
                tracing?.LeaveService();
                return result;
            }

            IDeviceCapabilities deviceCapabilities = strategy.GetDeviceCapabilities(device);
            if (deviceCapabilities == null)
            {
                tracing?.LeaveService();
                return result;
            }

            // get the signal blocks of the terminal
            ITerminalCapabilities terminalCapabilities = deviceCapabilities.GetTerminalCapabilities(terminalFunction.TerminalNumber);
            // A terminal without capabilities, without an output section or without a binary block
            // list yields an empty result.
            if (terminalCapabilities?.Output?.BinarySignalBlockList == null)
            {
                tracing?.LeaveService();
                return result;
            }

            // for each signal block...
            foreach (OutputSignalBlock binarySignalBlock in terminalCapabilities.Output.BinarySignalBlockList)
            {
                // check if the signal block has a valid parameter
                if (null == binarySignalBlock.OutputValueAddress)
                {
                    // A block with no output value address cannot match any mapping entry, so it
                    // is skipped.
                    continue;
                }

                // for each mapping entry...
                foreach (int mappingBitIndex in terminalFunction.OutputMapping.MappingEntryList.Keys)
                {
                    // check if this is the used (non empty, non-stuffing) signal block
                    MappingEntry mappingEntry = terminalFunction.OutputMapping.MappingEntryList[mappingBitIndex];
                    // Only mapping entries that carry a real signal take part. Null, empty and
                    // stuffing entries are ignored.
                    if (mappingEntry == null || mappingEntry.IsEmpty || mappingEntry.IsStuffing)
                    {
                        continue;
                    }

                    // A block and a mapping entry belong together only when both Index and
                    // SubIndex of the block's output value address match the entry's parameter.
                    if (binarySignalBlock.OutputValueAddress.Index != mappingEntry.Parameter.Index ||
                        binarySignalBlock.OutputValueAddress.SubIndex != mappingEntry.Parameter.SubIndex)
                    {
                        continue;
                    }

                    // The bit offset places the entry within the output mapping and is passed to
                    // the signal-name lookup. The terminal name prefix is then put in front of
                    // that name.
                    int bitOffset = terminalFunction.OutputMapping.GetBitOffset(mappingEntry);
                    string previewBitUse = strategy.GetTerminalNamePrefix(device, terminalFunction.TerminalNumber) + IoLinkDeviceDescriptionManager.GetOutputSignalName(device, terminalFunction.TerminalNumber, null, bitOffset);
                    // Results are keyed by block index, so the dictionary returns them sorted by
                    // block index whatever the list order. A second matching entry for the same
                    // block would make Add throw, because SortedDictionary rejects duplicate keys.
                    result.Add(binarySignalBlock.BlockIndex, previewBitUse); // unknown interpretation of BIt use names by IODD, therefore provide our own.
                }
            }

            tracing?.LeaveService(result);
            return result;
        }

        /// <inheritdoc cref="IIoLinkConfigurationManager.GetParameterValuePool"/>
        public IParameterValuePool GetParameterValuePool(IDevice device, IEnumerable<IParameter> parameters)
        {
            tracing?.EnterService(device, parameters);

            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            // The pool is created before reading, so it is returned even if reading fails.
            ParameterValuePool pool = new ParameterValuePool(device);
            try
            {
                // A null or empty parameter sequence returns an empty pool without reading
                // anything. Any exception from Read is swallowed by the catch below.
                if (parameters != null && parameters.Any())
                {
                    pool.Read(parameters); // pool also contains parameters, that were not read because of a read error
                }
            }
            catch
            {
                // nothing to do
            }

            tracing?.LeaveService(pool);
            return pool;
        }

        /// <inheritdoc cref="IIoLinkConfigurationManager.GetAllowedSelectionParameters"/>
        public IList<IParameter> GetAllowedSelectionParameters(IDevice device, ParameterSelectionScenario parameterSelectionScenario)
        {
            tracing?.EnterService(device, parameterSelectionScenario);

            List<IParameter> selectionParameterList = new List<IParameter>();
            // A scenario without a case leaves the list empty, so the caller gets an empty list
            // rather than null.
            switch (parameterSelectionScenario)
            {
                case ParameterSelectionScenario.DirectInputMapping:
                    DetermineSelectionParametersForDirectInputMapping(device, selectionParameterList);
                    break;
                case ParameterSelectionScenario.DirectOutputMapping:
                    DetermineSelectionParametersForDirectOutputMapping(device, selectionParameterList);
                    break;
                case ParameterSelectionScenario.SourceParameterForOutputSav:
                    DetermineSourceParameterForOutputSav(device, selectionParameterList);
                    break;
            }

            tracing?.LeaveService(selectionParameterList);
            return selectionParameterList;
        }

        /// <inheritdoc cref="IIoLinkConfigurationManager.GetIdOfActiveProcessData"/>
        public string GetIdOfActiveProcessData(IDevice device, int terminalNumber, Iodd.Abstractions.IoLinkDeviceDescription ioLinkDeviceDescription, bool enforceReadFromDevice = false, bool save = true)
        {
            tracing?.EnterService(device, terminalNumber);

            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            // is detected process data condition defined for current IODD?
            if (ioLinkDeviceDescription == null)
            {
                // With no device description there is nothing to evaluate. Null is returned and
                // nothing is saved.
                tracing?.LeaveService();
                return null;
            }
            // read the (determined) current active process data from the devic
            // therefore, retrieve a parameter and a list of possible values
            // then, compare the read value with the possible ones
            string processDataId = IoLinkDeviceDescriptionManager.GetProcessDataConditions(ioLinkDeviceDescription, out IoLinkParameter ioLinkParameter, out Dictionary<IoLinkParameterValue, string> valueList);
            // The description may settle the id by itself. If it returns an id, or defines no
            // candidate values, that result is returned as is (possibly null) without saving.
            if (null != processDataId || null == valueList || 0 == valueList.Count)
            {
                tracing?.LeaveService(processDataId);
                return processDataId;
            }
            IConnectionManager connectionManager = SystemManager.GetService<IConnectionManager>();
            // This and each later failure path return null. When save is true, they first store
            // null as the saved id, which replaces any earlier value.
            if (connectionManager == null)
            {
                if (save)
                {
                    IoLinkDeviceDescriptionManager.SaveIdOfActiveProcessData(device, terminalNumber, null);
                }
                tracing?.LeaveService();
                return null;
            }
            ConnectionState deviceConnectionState = connectionManager.GetConnectionState(device);
            // The saved id is used when a device read is not forced, or when the device is
            // disconnected. For example, with enforceReadFromDevice false, a connected device and
            // a saved id, the saved id is returned without reading. A null saved id falls through
            // to the checks below.
            if (!enforceReadFromDevice || ConnectionState.Disconnected == deviceConnectionState)
            {
                // BUT: process data description parameter must be written whenever starting a new project with existing device description (not read from the device,
                // but connection established), to propagate save value to device description manager. The IODD device description manager has save value due to processing
                // of the modified (because importing a new IODD) project, and therefore cannot return null!
                string voidOrPeristedIodd = IoLinkDeviceDescriptionManager.GetSavedIdOfActiveProcessData(device, terminalNumber);
                if (voidOrPeristedIodd != null)
                {
                    tracing?.LeaveService(voidOrPeristedIodd);
                    return voidOrPeristedIodd;
                }
            }

            // first, check if the device is connected
            if (ConnectionState.Connected != deviceConnectionState)
            {
                // Reached for any state other than Connected. This includes a disconnected device
                // with no saved id, which ends here with null.
                if (save)
                {
                    IoLinkDeviceDescriptionManager.SaveIdOfActiveProcessData(device, terminalNumber, null);
                }
                tracing?.LeaveService();
                return null;
            }
            // get the strategy of the device
            IIoLinkFunctionStrategy strategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(device);
            if (strategy == null || !strategy.IsIoLinkMaster(device))
            {
                if (save)
                {
                    IoLinkDeviceDescriptionManager.SaveIdOfActiveProcessData(device, terminalNumber, null);
                }
                tracing?.LeaveService();
                return null;
            }

            // get the address of the IO-Link index parameters which must be read to determine the actual process data selection
            IDeviceCapabilities deviceCapabilities = strategy.GetDeviceCapabilities(device);
            // The communication parameter address tells where on the device the selection value
            // must be read. Without it, no read is possible.
            if (deviceCapabilities == null || null == deviceCapabilities.CommunicationParameterAddress)
            {
                if (save)
                {
                    IoLinkDeviceDescriptionManager.SaveIdOfActiveProcessData(device, terminalNumber, null);
                }
                tracing?.LeaveService();
                return null;
            }
            // The IIndexParameterManager service is used without a null check, unlike the
            // connection manager and the communication service.
            IIndexParameter indexParameter = SystemManager.GetService<IIndexParameterManager>().GetIndexParameter(device, deviceCapabilities.CommunicationParameterAddress.Index, deviceCapabilities.CommunicationParameterAddress.SubIndex);
            if (indexParameter == null)
            {
                if (save)
                {
                    IoLinkDeviceDescriptionManager.SaveIdOfActiveProcessData(device, terminalNumber, null);
                }
                tracing?.LeaveService();
                return null;
            }

            IIoLinkParameterCommunication2 communicationService = SystemManager.GetService<IIoLinkParameterCommunication2>();
            if (communicationService == null)
            {
                if (save)
                {
                    IoLinkDeviceDescriptionManager.SaveIdOfActiveProcessData(device, terminalNumber, null);
                }
                tracing?.LeaveService();
                return null;
            }
            // The read uses the condition parameter from the description, the index parameter at
            // the communication address, and the terminal number. A missing value or a reported
            // read error is treated as no answer.
            ParameterReadResult readResult = communicationService.Read(ioLinkParameter, indexParameter, terminalNumber, 10);
            if (readResult?.ParameterValue == null || readResult.ParameterReadError != null)
            {
                if (save)
                {
                    IoLinkDeviceDescriptionManager.SaveIdOfActiveProcessData(device, terminalNumber, null);
                }
                tracing?.LeaveService();
                return null;
            }

            // determine the possible entry that corresponds to the read value
            string result = null;
            // The first candidate whose value is identical to the read value gives the id. If none
            // matches, the result stays null.
            foreach (IoLinkParameterValue parameterValue in valueList.Keys)
            {
                if (parameterValue.Identical(readResult.ParameterValue))
                {
                    result = valueList[parameterValue];
                    break;
                }
            }

            // When save is true, the outcome is stored even if it is null, so an unmatched read
            // clears any earlier saved id for the terminal.
            if (save)
            {
                IoLinkDeviceDescriptionManager.SaveIdOfActiveProcessData(device, terminalNumber, result);
            }
            tracing?.LeaveService(result);
            return result;
        }
        #endregion
    }
}
