/*
 * Tracks one I/O signal block's writable device parameters and the values planned for them, then
 * turns those values into an ordered write list and change records. Initialize resolves the named
 * parameters (source selection, mappings, data types, valid bits, min/max ranges, activation)
 * through the getParameter delegate. It also gathers every other writable sub-index of the block's
 * configuration record into a sorted dictionary. Reset, SetNewConfigurationValue and the public
 * New...Value fields fill the planned values, and GetParameterToRead lists what to read back.
 * FillTransferList compares the planned values with DeviceConfigurationSet.ActualValues, emits
 * only those that differ, and wraps them in a deactivate/reactivate pair on the activation
 * parameter. Initialize must run first, because the parameter fields stay null until it does.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Model.Device;
using Lanrovel.Model.Parameter;

namespace Engineering.Model.IoLink
{
    /// <summary>
    /// Holds either an input or an output signal block, not both. Members that apply to only one
    /// kind are gated on which block is set: input source and input mapping for output blocks,
    /// output mapping for input blocks.
    /// </summary>
    public class SignalBlockConfigurationSet
    {
        /// <summary>
        /// Initialize resolves each private IParameter below from the matching address on
        /// SignalBlock; it stays null when the block has no such address. The public field after
        /// each one holds the value planned for it, written by Reset or directly by callers and
        /// read by FillTransferList.
        /// </summary>
        private IParameter inputSourceParameter;
        /// <summary>
        /// A null planned value means nothing is planned, and FillTransferList skips that
        /// parameter.
        /// </summary>
        public ConfigurationSetParameterValue NewInputSourceValue;
        private IParameter inputMappingParameter;
        public ConfigurationSetParameterValue NewInputMappingValue;
        private IParameter inputDataTypeParameter;
        public ConfigurationSetParameterValue NewInputDataTypeValue;
        private IParameter inputValidBitsParameter;
        public ConfigurationSetParameterValue NewInputValidBitsValue;
        private IParameter minInputValueParameter;
        public ConfigurationSetParameterValue NewMinInputValueValue;
        private IParameter maxInputValueParameter;
        public ConfigurationSetParameterValue NewMaxInputValueValue;
        private IParameter outputMappingParameter;
        public ConfigurationSetParameterValue NewOutputMappingValue;
        private IParameter outputDataTypeParameter;
        public ConfigurationSetParameterValue NewOutputDataTypeValue;
        private IParameter outputValidBitsParameter;
        public ConfigurationSetParameterValue NewOutputValidBitsValue;
        private IParameter minOutputValueParameter;
        public ConfigurationSetParameterValue NewMinOutputValueValue;
        private IParameter maxOutputValueParameter;
        public ConfigurationSetParameterValue NewMaxOutputValueValue;
        /// <summary>
        /// Activation is handled apart from the rest. Reset plans the block's deactivation value
        /// for it, and FillTransferList uses it to switch the block off before the other writes and
        /// back on after them.
        /// </summary>
        private IParameter activationParameter;
        public ConfigurationSetParameterValue NewActivationValue;

        /// <summary>
        /// Writable record parameters that have no dedicated field, keyed by address. Initialize
        /// fills this dictionary, and it keeps entries in its key order, so reads and writes of
        /// these parameters follow that order.
        /// </summary>
        private readonly SortedDictionary<IndexId, IParameter> otherSignalBlockRelatedParameter
            = new SortedDictionary<IndexId, IParameter>();

        /// <summary>
        /// Planned values for the record parameters, plus any IndexId-addressed value passed to
        /// SetNewConfigurationValue. Reset clears it, and FillTransferList skips null entries.
        /// </summary>
        private readonly SortedDictionary<IndexId, ConfigurationSetParameterValue> newOtherSignalBlockRelatedValues
            = new SortedDictionary<IndexId, ConfigurationSetParameterValue>();

        /// <summary>
        /// The input block wins when both blocks are passed, and the output block is then dropped.
        /// So exactly one of the two properties is non-null, unless both arguments are null.
        /// </summary>
        public SignalBlockConfigurationSet(DeviceConfigurationSet deviceConfigurationSet,
            TerminalConfigurationSet terminalConfigurationSet, InputSignalBlock inputSignalBlock,
            OutputSignalBlock outputSignalBlock)
        {
            if (inputSignalBlock != null)
            {
                InputSignalBlock = inputSignalBlock;
            }
            else
            {
                OutputSignalBlock = outputSignalBlock;
            }

            DeviceConfigurationSet = deviceConfigurationSet;
            TerminalConfigurationSet = terminalConfigurationSet;
        }

        /// <summary>
        /// Returns whichever block the constructor kept. Initialize takes its shared addresses from
        /// here, and Reset and FillTransferList take DeactivationValue from here, so it must not be
        /// null when they run.
        /// </summary>
        public SignalBlock SignalBlock
        {
            get
            {
                if (InputSignalBlock != null)
                {
                    return InputSignalBlock;
                }

                return OutputSignalBlock;
            }
        }

        /// <summary>
        /// Null for output blocks.
        /// </summary>
        public InputSignalBlock InputSignalBlock { get; }

        /// <summary>
        /// Set only when no input block was passed to the constructor.
        /// </summary>
        public OutputSignalBlock OutputSignalBlock { get; }

        /// <summary>
        /// Its ActualValues map, keyed by IndexId, is the baseline that FillTransferList compares
        /// planned values against.
        /// </summary>
        public DeviceConfigurationSet DeviceConfigurationSet { get; }

        public TerminalConfigurationSet TerminalConfigurationSet { get; }

        /// <summary>
        /// Replaces each planned value with its parameter's default device value, except
        /// activation, which gets SignalBlock.DeactivationValue. Every assignment is guarded by a
        /// null check, so a parameter Initialize did not resolve keeps whatever its New field
        /// already held.
        /// </summary>
        public void Reset(CreateParameterValueDelegate createParameterValue)
        {
            // Values set earlier through SetNewConfigurationValue are dropped here, including
            // those for addresses outside otherSignalBlockRelatedParameter.
            newOtherSignalBlockRelatedValues.Clear();

            // Input source and input mapping apply only to output blocks, matching Initialize.
            if (OutputSignalBlock != null)
            {
                if (null != inputSourceParameter)
                {
                    NewInputSourceValue = createParameterValue(inputSourceParameter, null,
                        inputSourceParameter.DefaultValue.DeviceValue, ParameterValuePurpose.Reset);
                }

                if (null != inputMappingParameter)
                {
                    NewInputMappingValue = createParameterValue(inputMappingParameter, null,
                        inputMappingParameter.DefaultValue.DeviceValue, ParameterValuePurpose.Reset);
                }
            }

            if (null != inputDataTypeParameter)
            {
                NewInputDataTypeValue = createParameterValue(inputDataTypeParameter, null,
                    inputDataTypeParameter.DefaultValue.DeviceValue, ParameterValuePurpose.Reset);
            }

            if (null != inputValidBitsParameter)
            {
                NewInputValidBitsValue = createParameterValue(inputValidBitsParameter, null,
                    inputValidBitsParameter.DefaultValue.DeviceValue, ParameterValuePurpose.Reset);
            }

            if (null != minInputValueParameter)
            {
                NewMinInputValueValue = createParameterValue(minInputValueParameter, null,
                    minInputValueParameter.DefaultValue.DeviceValue, ParameterValuePurpose.Reset);
            }

            if (null != maxInputValueParameter)
            {
                NewMaxInputValueValue = createParameterValue(maxInputValueParameter, null,
                    maxInputValueParameter.DefaultValue.DeviceValue, ParameterValuePurpose.Reset);
            }

            if (null != outputDataTypeParameter)
            {
                NewOutputDataTypeValue = createParameterValue(outputDataTypeParameter, null,
                    outputDataTypeParameter.DefaultValue.DeviceValue, ParameterValuePurpose.Reset);
            }

            if (null != outputValidBitsParameter)
            {
                NewOutputValidBitsValue = createParameterValue(outputValidBitsParameter, null,
                    outputValidBitsParameter.DefaultValue.DeviceValue, ParameterValuePurpose.Reset);
            }

            if (null != minOutputValueParameter)
            {
                NewMinOutputValueValue = createParameterValue(minOutputValueParameter, null,
                    minOutputValueParameter.DefaultValue.DeviceValue, ParameterValuePurpose.Reset);
            }

            if (null != maxOutputValueParameter)
            {
                NewMaxOutputValueValue = createParameterValue(maxOutputValueParameter, null,
                    maxOutputValueParameter.DefaultValue.DeviceValue, ParameterValuePurpose.Reset);
            }

            // Activation resets to the block's deactivation value, not to the parameter's default.
            if (null != activationParameter)
            {
                NewActivationValue = createParameterValue(activationParameter, null, SignalBlock.DeactivationValue,
                    ParameterValuePurpose.Reset);
            }

            // Output mapping applies only to input blocks.
            if (InputSignalBlock != null)
            {
                if (null != outputMappingParameter)
                {
                    NewOutputMappingValue = createParameterValue(outputMappingParameter, null,
                        outputMappingParameter.DefaultValue.DeviceValue, ParameterValuePurpose.Reset);
                }
            }

            // Every record parameter gets a fresh default entry. The dictionary was cleared at the
            // start, so each address is new at this point.
            foreach (var address in otherSignalBlockRelatedParameter.Keys)
            {
                var parameter = otherSignalBlockRelatedParameter[address];
                var newValue = createParameterValue(parameter, null, parameter.DefaultValue.DeviceValue,
                    ParameterValuePurpose.Reset);

                if (newOtherSignalBlockRelatedValues.ContainsKey(address))
                {
                    newOtherSignalBlockRelatedValues.Add(address, newValue);
                }
                else
                {
                    newOtherSignalBlockRelatedValues[address] = newValue;
                }
            }
        }

        /// <summary>
        /// Stores a planned value under its parameter's address, replacing any earlier value for
        /// that address. Values whose parameter Id is not an IndexId are ignored without error. The
        /// entry lands in the record dictionary even when the address belongs to a named field, so
        /// FillTransferList then writes it with role Common.
        /// </summary>
        public void SetNewConfigurationValue(ConfigurationSetParameterValue newParameterValue)
        {
            var indexIdAddress = newParameterValue.Parameter.Id as IndexId;
            if (null == indexIdAddress)
            {
                return;
            }

            if (newOtherSignalBlockRelatedValues.ContainsKey(indexIdAddress))
            {
                newOtherSignalBlockRelatedValues[indexIdAddress] = newParameterValue;
            }
            else
            {
                newOtherSignalBlockRelatedValues.Add(indexIdAddress, newParameterValue);
            }
        }

        /// <summary>
        /// Resolves the block's named parameters through getParameter and records each dedicated
        /// address in ignoreList, then scans the configuration record for the remaining writable
        /// sub-indices. countOfParameters sets how many sub-indices after
        /// ConfigurationBaseAddress.SubIndex belong to the block. For example, base sub-index 10
        /// with a count of 4 scans sub-indices 11 through 14.
        /// </summary>
        public void Initialize(IDevice device, IDeviceCapabilities deviceCapabilities,
            DorsaVo.LXDObjectList lxdObjectList, GetParameterDelegate getParameter, int countOfParameters)
        {
            // Dedicated addresses go here so the record scan below does not also put the same
            // parameter into otherSignalBlockRelatedParameter.
            var ignoreList = new List<IndexId>();

            if (OutputSignalBlock != null)
            {
                if (null != OutputSignalBlock.SourceSelectionAddress)
                {
                    ignoreList.Add(OutputSignalBlock.SourceSelectionAddress);
                    // If getParameter returns null, the field stays null and every later use of it
                    // is skipped.
                    inputSourceParameter = getParameter(device, OutputSignalBlock.SourceSelectionAddress);
                }

                if (null != OutputSignalBlock.InputMappingAddress)
                {
                    ignoreList.Add(OutputSignalBlock.InputMappingAddress);
                    inputMappingParameter = getParameter(device, OutputSignalBlock.InputMappingAddress);
                }
            }

            // The remaining addresses come from SignalBlock and so apply to both block kinds.
            if (null != SignalBlock.InputTypeAddress)
            {
                ignoreList.Add(SignalBlock.InputTypeAddress);
                inputDataTypeParameter = getParameter(device, SignalBlock.InputTypeAddress);
            }

            if (null != SignalBlock.InputValidBitsAddress)
            {
                ignoreList.Add(SignalBlock.InputValidBitsAddress);
                inputValidBitsParameter = getParameter(device, SignalBlock.InputValidBitsAddress);
            }

            if (null != SignalBlock.MinInputValueAddress)
            {
                ignoreList.Add(SignalBlock.MinInputValueAddress);
                minInputValueParameter = getParameter(device, SignalBlock.MinInputValueAddress);
            }

            if (null != SignalBlock.MaxInputValueAddress)
            {
                ignoreList.Add(SignalBlock.MaxInputValueAddress);
                maxInputValueParameter = getParameter(device, SignalBlock.MaxInputValueAddress);
            }

            if (null != SignalBlock.OutputTypeAddress)
            {
                ignoreList.Add(SignalBlock.OutputTypeAddress);
                outputDataTypeParameter = getParameter(device, SignalBlock.OutputTypeAddress);
            }

            if (null != SignalBlock.OutputValidBitsAddress)
            {
                ignoreList.Add(SignalBlock.OutputValidBitsAddress);
                outputValidBitsParameter = getParameter(device, SignalBlock.OutputValidBitsAddress);
            }

            if (null != SignalBlock.MinOutputValueAddress)
            {
                ignoreList.Add(SignalBlock.MinOutputValueAddress);
                minOutputValueParameter = getParameter(device, SignalBlock.MinOutputValueAddress);
            }

            if (null != SignalBlock.MaxOutputValueAddress)
            {
                ignoreList.Add(SignalBlock.MaxOutputValueAddress);
                maxOutputValueParameter = getParameter(device, SignalBlock.MaxOutputValueAddress);
            }

            if (null != SignalBlock.ActivationAddress)
            {
                ignoreList.Add(SignalBlock.ActivationAddress);
                activationParameter = getParameter(device, SignalBlock.ActivationAddress);
            }

            if (InputSignalBlock != null)
            {
                if (null != InputSignalBlock.OutputMappingAddress)
                {
                    ignoreList.Add(InputSignalBlock.OutputMappingAddress);
                    outputMappingParameter = getParameter(device, InputSignalBlock.OutputMappingAddress);
                }
            }

            // Cleared so that a second Initialize call does not make the record scan's Add throw
            // on addresses already present.
            otherSignalBlockRelatedParameter.Clear();

            // The range is inclusive on both ends and starts one past the base sub-index, so the
            // base entry itself is never scanned.
            InitializeParametersFromRecordRange(device, otherSignalBlockRelatedParameter, lxdObjectList,
                SignalBlock.ConfigurationBaseAddress.Index, SignalBlock.ConfigurationBaseAddress.SubIndex + 1,
                SignalBlock.ConfigurationBaseAddress.SubIndex + countOfParameters, ignoreList, getParameter);
        }

        /// <summary>
        /// Adds to list each sub-object of the record at index whose sub-index lies within
        /// subIndexStart..subIndexEnd inclusive. It must also not be 0, not be in ignoreList,
        /// resolve to a parameter and have write access. Returns without change when the object
        /// list has no object at that index or the object has no record.
        /// </summary>
        private static void InitializeParametersFromRecordRange(IDevice device,
            IDictionary<IndexId, IParameter> list, DorsaVo.LXDObjectList lxdObjectList, int index,
            int subIndexStart,
            int subIndexEnd, IList<IndexId> ignoreList, GetParameterDelegate getParameter)
        {
            var xmlObject = lxdObjectList.GetObject(index);
            if (xmlObject?.SubObjectRecord == null)
            {
                return;
            }

            foreach (DorsaVo.LXDSingleRecordSubObject xmlSubObject in xmlObject.SubObjectRecord.SubObjects)
            {
                // Sub-index 0 is never taken, whatever the range says.
                if (xmlSubObject.SubIndex == 0)
                {
                    continue;
                }

                if (xmlSubObject.SubIndex < subIndexStart)
                {
                    continue;
                }

                if (subIndexEnd < xmlSubObject.SubIndex)
                {
                    continue;
                }

                var address = new IndexId(index, xmlSubObject.SubIndex);

                // A null ignoreList turns this filter off.
                if (null != ignoreList && ignoreList.Contains(address))
                {
                    continue;
                }

                // Addresses that getParameter cannot resolve are skipped.
                var parameter = getParameter(device, address);
                if (parameter == null)
                {
                    continue;
                }

                // Only parameters with write access are kept, so Initialize never fills the record
                // dictionary with read-only entries.
                if (!parameter.Attributes.HasWriteAccess())
                {
                    continue;
                }

                // Dictionary.Add throws if the address is already present, which is why Initialize
                // clears the target first.
                list.Add(address, parameter);
            }
        }

        /// <summary>
        /// Lists the resolved parameters in the same order Reset assigns them, followed by the
        /// record parameters in key order. Nulls and the source and mapping parameters that do not
        /// apply to this block kind are skipped. For an output block with every address defined and
        /// two record parameters, that gives 2 + 9 + 2 = 13 entries.
        /// </summary>
        public IList<IParameter> GetParameterToRead()
        {
            var list = new List<IParameter>();

            if (OutputSignalBlock != null)
            {
                if (null != inputSourceParameter)
                {
                    list.Add(inputSourceParameter);
                }

                if (null != inputMappingParameter)
                {
                    list.Add(inputMappingParameter);
                }
            }

            if (null != inputDataTypeParameter)
            {
                list.Add(inputDataTypeParameter);
            }

            if (null != inputValidBitsParameter)
            {
                list.Add(inputValidBitsParameter);
            }

            if (null != minInputValueParameter)
            {
                list.Add(minInputValueParameter);
            }

            if (null != maxInputValueParameter)
            {
                list.Add(maxInputValueParameter);
            }

            if (null != outputDataTypeParameter)
            {
                list.Add(outputDataTypeParameter);
            }

            if (null != outputValidBitsParameter)
            {
                list.Add(outputValidBitsParameter);
            }

            if (null != minOutputValueParameter)
            {
                list.Add(minOutputValueParameter);
            }

            if (null != maxOutputValueParameter)
            {
                list.Add(maxOutputValueParameter);
            }

            if (null != activationParameter)
            {
                list.Add(activationParameter);
            }

            if (InputSignalBlock != null)
            {
                if (null != outputMappingParameter)
                {
                    list.Add(outputMappingParameter);
                }
            }

            list.AddRange(otherSignalBlockRelatedParameter.Values);
            return list;
        }

        /// <summary>
        /// Appends each planned value that differs from DeviceConfigurationSet.ActualValues to
        /// transferList, and records one ParameterChange for each in parameterChangeList. A value
        /// differs when the device has no actual value at its address or CompareDeviceValue returns
        /// non-zero. The order is fixed: named parameters, then record values, then the activation
        /// handling, which can put a deactivation write in front of all of them.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public void FillTransferList(List<IParameterValue> transferList,
            List<ParameterChange> parameterChangeList, CreateParameterValueDelegate createParameterValue)
        {
            // Values are collected locally first so the deactivation write can be inserted at
            // position 0 before anything reaches transferList.
            var newParameterValues = new List<IParameterValue>();

            // Parameters whose Id is not an IndexId are skipped, because ActualValues is looked up
            // by IndexId.
            var inputSourceIndexId = inputSourceParameter?.Id as IndexId;
            if (null != inputSourceIndexId && NewInputSourceValue != null)
            {
                IParameterValue oldParameterValue;
                // When TryGetValue fails, oldParameterValue is null, and the change is recorded
                // with no old value.
                if (!DeviceConfigurationSet.ActualValues.TryGetValue(inputSourceIndexId, out oldParameterValue) ||
                    oldParameterValue.CompareDeviceValue(NewInputSourceValue) != 0)
                {
                    newParameterValues.Add(NewInputSourceValue);
                    // Roles vary by parameter: source selection uses SourceSignal, both mappings
                    // use MappingEntry, and all others use Common.
                    AddParameterChange(parameterChangeList, oldParameterValue, NewInputSourceValue,
                        ParameterChange.ParameterValueRole.SourceSignal);
                }
            }

            var inputMappingIndexId = inputMappingParameter?.Id as IndexId;
            if (null != inputMappingIndexId && NewInputMappingValue != null)
            {
                IParameterValue oldParameterValue;
                if (!DeviceConfigurationSet.ActualValues.TryGetValue(inputMappingIndexId, out oldParameterValue) ||
                    oldParameterValue.CompareDeviceValue(NewInputMappingValue) != 0)
                {
                    newParameterValues.Add(NewInputMappingValue);
                    AddParameterChange(parameterChangeList, oldParameterValue, NewInputMappingValue,
                        ParameterChange.ParameterValueRole.MappingEntry);
                }
            }

            var inputDataTypeIndexId = inputDataTypeParameter?.Id as IndexId;
            if (null != inputDataTypeIndexId && NewInputDataTypeValue != null)
            {
                IParameterValue oldParameterValue;
                if (!DeviceConfigurationSet.ActualValues.TryGetValue(inputDataTypeIndexId, out oldParameterValue) ||
                    oldParameterValue.CompareDeviceValue(NewInputDataTypeValue) != 0)
                {
                    newParameterValues.Add(NewInputDataTypeValue);
                    AddParameterChange(parameterChangeList, oldParameterValue, NewInputDataTypeValue,
                        ParameterChange.ParameterValueRole.Common);
                }
            }

            var validBitsIndexId = inputValidBitsParameter?.Id as IndexId;
            if (null != validBitsIndexId && NewInputValidBitsValue != null)
            {
                IParameterValue oldParameterValue;
                if (!DeviceConfigurationSet.ActualValues.TryGetValue(validBitsIndexId, out oldParameterValue) ||
                    oldParameterValue.CompareDeviceValue(NewInputValidBitsValue) != 0)
                {
                    newParameterValues.Add(NewInputValidBitsValue);
                    AddParameterChange(parameterChangeList, oldParameterValue, NewInputValidBitsValue,
                        ParameterChange.ParameterValueRole.Common);
                }
            }

            var minInputValueIndexId = minInputValueParameter?.Id as IndexId;
            if (null != minInputValueIndexId && NewMinInputValueValue != null)
            {
                IParameterValue oldParameterValue;
                if (!DeviceConfigurationSet.ActualValues.TryGetValue(minInputValueIndexId, out oldParameterValue) ||
                    oldParameterValue.CompareDeviceValue(NewMinInputValueValue) != 0)
                {
                    newParameterValues.Add(NewMinInputValueValue);
                    AddParameterChange(parameterChangeList, oldParameterValue, NewMinInputValueValue,
                        ParameterChange.ParameterValueRole.Common);
                }
            }

            var maxInputValueIndexId = maxInputValueParameter?.Id as IndexId;
            if (null != maxInputValueIndexId && NewMaxInputValueValue != null)
            {
                IParameterValue oldParameterValue;
                if (!DeviceConfigurationSet.ActualValues.TryGetValue(maxInputValueIndexId, out oldParameterValue) ||
                    oldParameterValue.CompareDeviceValue(NewMaxInputValueValue) != 0)
                {
                    newParameterValues.Add(NewMaxInputValueValue);
                    AddParameterChange(parameterChangeList, oldParameterValue, NewMaxInputValueValue,
                        ParameterChange.ParameterValueRole.Common);
                }
            }

            var outputDataTypeIndexId = outputDataTypeParameter?.Id as IndexId;
            if (null != outputDataTypeIndexId && NewOutputDataTypeValue != null)
            {
                IParameterValue oldParameterValue;
                if (!DeviceConfigurationSet.ActualValues.TryGetValue(outputDataTypeIndexId, out oldParameterValue) ||
                    oldParameterValue.CompareDeviceValue(NewOutputDataTypeValue) != 0)
                {
                    newParameterValues.Add(NewOutputDataTypeValue);
                    AddParameterChange(parameterChangeList, oldParameterValue, NewOutputDataTypeValue,
                        ParameterChange.ParameterValueRole.Common);
                }
            }

            var outputValidBitsIndexId = outputValidBitsParameter?.Id as IndexId;
            if (null != outputValidBitsIndexId && NewOutputValidBitsValue != null)
            {
                IParameterValue oldParameterValue;
                if (!DeviceConfigurationSet.ActualValues.TryGetValue(outputValidBitsIndexId, out oldParameterValue) ||
                    oldParameterValue.CompareDeviceValue(NewOutputValidBitsValue) != 0)
                {
                    newParameterValues.Add(NewOutputValidBitsValue);
                    AddParameterChange(parameterChangeList, oldParameterValue, NewOutputValidBitsValue,
                        ParameterChange.ParameterValueRole.Common);
                }
            }

            var minOutputValueIndexId = minOutputValueParameter?.Id as IndexId;
            if (null != minOutputValueIndexId && NewMinOutputValueValue != null)
            {
                IParameterValue oldParameterValue;
                if (!DeviceConfigurationSet.ActualValues.TryGetValue(minOutputValueIndexId, out oldParameterValue) ||
                    oldParameterValue.CompareDeviceValue(NewMinOutputValueValue) != 0)
                {
                    newParameterValues.Add(NewMinOutputValueValue);
                    AddParameterChange(parameterChangeList, oldParameterValue, NewMinOutputValueValue,
                        ParameterChange.ParameterValueRole.Common);
                }
            }

            var maxOutputValueIndexId = maxOutputValueParameter?.Id as IndexId;
            if (null != maxOutputValueIndexId && NewMaxOutputValueValue != null)
            {
                IParameterValue oldParameterValue;
                if (!DeviceConfigurationSet.ActualValues.TryGetValue(maxOutputValueIndexId, out oldParameterValue) ||
                    oldParameterValue.CompareDeviceValue(NewMaxOutputValueValue) != 0)
                {
                    newParameterValues.Add(NewMaxOutputValueValue);
                    AddParameterChange(parameterChangeList, oldParameterValue, NewMaxOutputValueValue,
                        ParameterChange.ParameterValueRole.Common);
                }
            }

            // No block-kind check is needed here, because Initialize assigns
            // outputMappingParameter only for input blocks.
            var outputMappingIndexId = outputMappingParameter?.Id as IndexId;
            if (null != outputMappingIndexId && NewOutputMappingValue != null)
            {
                IParameterValue oldParameterValue;
                if (!DeviceConfigurationSet.ActualValues.TryGetValue(outputMappingIndexId, out oldParameterValue) ||
                    oldParameterValue.CompareDeviceValue(NewOutputMappingValue) != 0)
                {
                    newParameterValues.Add(NewOutputMappingValue);
                    AddParameterChange(parameterChangeList, oldParameterValue, NewOutputMappingValue,
                        ParameterChange.ParameterValueRole.MappingEntry);
                }
            }

            // Record values follow the named ones, in the dictionary's key order.
            foreach (var address in newOtherSignalBlockRelatedValues.Keys)
            {
                var newParameterValue = newOtherSignalBlockRelatedValues[address];

                if (newParameterValue == null)
                {
                    continue;
                }

                IParameterValue oldParameterValue;
                if (!DeviceConfigurationSet.ActualValues.TryGetValue(address, out oldParameterValue) ||
                    oldParameterValue.CompareDeviceValue(newParameterValue) != 0)
                {
                    newParameterValues.Add(newParameterValue);
                    AddParameterChange(parameterChangeList, oldParameterValue, newParameterValue,
                        ParameterChange.ParameterValueRole.Common);
                }
            }

            // Activation is handled last because its writes depend on whether anything else is
            // being written.
            var activationIndexId = activationParameter?.Id as IndexId;
            if (null != activationIndexId && NewActivationValue != null)
            {
                IParameterValue oldParameterValue;
                // The lookup result is not needed: a missing actual value leaves oldParameterValue
                // null, which the checks below treat as a change.
                DeviceConfigurationSet.ActualValues.TryGetValue(activationIndexId, out oldParameterValue);
                // disable communication before changing the value, so no faults are created
                if ((0 < newParameterValues.Count) || (oldParameterValue == null) ||
                    (oldParameterValue.CompareDeviceValue(NewActivationValue) != 0))
                {
                    // The deactivation is written first whenever the device's activation is
                    // unknown or positive; a device already at 0 or below is not switched off
                    // again. Example: actual 1, planned 1 and one data-type change gives
                    // [deactivate, data type, activation 1]. Actual 0, planned 0 and one change
                    // gives just [data type].
                    if (oldParameterValue?.DeviceValue == null || 0 < Convert.ToInt32(oldParameterValue.DeviceValue))
                    {
                        // This value is created here rather than taken from NewActivationValue,
                        // and no ParameterChange is recorded for it.
                        newParameterValues.Insert(0, createParameterValue(activationParameter, null,
                            SignalBlock.DeactivationValue, ParameterValuePurpose.Undefined));
                    }

                    // re-enable communication
                    if (NewActivationValue != null && 0 < Convert.ToInt32(NewActivationValue.DeviceValue))
                    {
                        // Appended at the end so re-enabling follows every other write; a planned
                        // value of 0 or below leaves the block off.
                        newParameterValues.Add(NewActivationValue);
                    }
                }

                // The change record depends only on the activation value itself. A block switched
                // off and back on around other writes, with no net change, gets no activation
                // entry.
                if (oldParameterValue == null || oldParameterValue.CompareDeviceValue(NewActivationValue) != 0)
                {
                    AddParameterChange(parameterChangeList, oldParameterValue, NewActivationValue,
                        ParameterChange.ParameterValueRole.Common);
                }
            }


            // transferList is not cleared, so several sets can append to one list.
            transferList.AddRange(newParameterValues);
        }

        /// <summary>
        /// oldParameterValue may be null when the device had no actual value. newParameterValue
        /// must not be null, because its Parameter is read.
        /// </summary>
        private void AddParameterChange(List<ParameterChange> parameterChangeList, IParameterValue oldParameterValue,
            IParameterValue newParameterValue, ParameterChange.ParameterValueRole role)
        {
            var parameterChange = new ParameterChange(newParameterValue.Parameter, role)
            {
                OldValue = oldParameterValue,
                NewValue = newParameterValue
            };
            parameterChangeList.Add(parameterChange);
        }
    }
}
