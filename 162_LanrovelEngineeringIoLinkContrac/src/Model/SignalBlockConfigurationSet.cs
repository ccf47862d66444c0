/*
 * Keeps the pending configuration of one signal block of a device. It tracks which device
 * parameters belong to the block, what new values are intended for them, and which of those differ
 * from the device's actual values. Initialize must run first: it resolves the block's dedicated
 * parameters through the lookup delegate and collects the remaining writable sub-indices of the
 * block's configuration record. Reset then fills the new values with defaults, callers may
 * override single values through the public fields or SetNewConfigurationValue, and
 * GetParameterToRead lists what to read back. FillTransferList compares new values with
 * DeviceConfigurationSet.ActualValues and emits only changed values, wrapped in a
 * deactivate-then-reactivate sequence when an activation parameter exists.
 */
using System;
using System.Collections.Generic;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.IoLink.Contracts.Model
{
    /// <summary>
    /// Holds either an input or an output signal block, never both. Many members branch on which
    /// one is set, since input source and input mapping exist only for output blocks and output
    /// mapping only for input blocks.
    /// </summary>
    public class SignalBlockConfigurationSet
    {
        /// <summary>
        /// Each private parameter below is paired with a public new-value field. The parameter is
        /// resolved by Initialize and stays null when the block has no address for it or the lookup
        /// finds nothing; Reset, GetParameterToRead and FillTransferList then skip that pair.
        /// </summary>
        private IParameter inputSourceParameter;
        /// <summary>
        /// Public and writable by callers. Reset overwrites it only when its parameter is known;
        /// otherwise a previously assigned value is kept.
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
        /// Activation is handled apart from the other pairs. Reset sets it to the block's
        /// deactivation value instead of the parameter default, and FillTransferList uses it to
        /// switch the block off before the other writes and back on after them.
        /// </summary>
        private IParameter activationParameter;
        public ConfigurationSetParameterValue NewActivationValue;

        /// <summary>
        /// Writable parameters of the configuration record that have no dedicated field, keyed by
        /// IndexId. The sorted order fixes the order in which they are read and written.
        /// </summary>
        private readonly SortedDictionary<IndexId, IParameter> otherSignalBlockRelatedParameter = new SortedDictionary<IndexId, IParameter>();
        /// <summary>
        /// New values for the record parameters. SetNewConfigurationValue accepts entries for any
        /// IndexId, not only keys of the dictionary above, and FillTransferList writes whatever
        /// this dictionary contains.
        /// </summary>
        private readonly SortedDictionary<IndexId, ConfigurationSetParameterValue> newOtherSignalBlockRelatedValues = new SortedDictionary<IndexId, ConfigurationSetParameterValue>();

        /// <summary>
        /// Only one block is stored: a non-null input block wins and the output block argument is
        /// then ignored. If both are null, SignalBlock is null and Initialize fails with a
        /// NullReferenceException on its first address check.
        /// </summary>
        public SignalBlockConfigurationSet(DeviceConfigurationSet deviceConfigurationSet, TerminalConfigurationSet terminalConfigurationSet, InputSignalBlock inputSignalBlock, OutputSignalBlock outputSignalBlock)
        {
            if (inputSignalBlock != null)
            {
                this.InputSignalBlock = inputSignalBlock;
            }
            else
            {
                OutputSignalBlock = outputSignalBlock;
            }

            this.DeviceConfigurationSet = deviceConfigurationSet;
            this.TerminalConfigurationSet = terminalConfigurationSet;
        }

        /// <summary>
        /// Returns whichever block the constructor stored, typed as the common base so the shared
        /// address properties can be read without checking the direction.
        /// </summary>
        public SignalBlock SignalBlock => this.InputSignalBlock != null ? (SignalBlock)this.InputSignalBlock : this.OutputSignalBlock;

        public InputSignalBlock InputSignalBlock { get; }

        public OutputSignalBlock OutputSignalBlock { get; }

        public DeviceConfigurationSet DeviceConfigurationSet { get; }

        public TerminalConfigurationSet TerminalConfigurationSet { get; }

        /// <summary>
        /// Discards all pending record values and sets each known parameter's new value to its
        /// default device value, tagged with ParameterValuePurpose.Reset; every value is built by
        /// the delegate. Must follow Initialize, because before that every parameter field is null
        /// and only the record dictionary gets cleared.
        /// </summary>
        public void Reset(CreateParameterValueDelegate createParameterValue)
        {
            // Cleared first so that values set earlier through SetNewConfigurationValue, including
            // ids outside the current record set, do not survive the reset.
            this.newOtherSignalBlockRelatedValues.Clear();
            // Source selection and input mapping belong only to output blocks; Initialize never
            // resolves them for an input block.
            if (this.OutputSignalBlock != null)
            {
                if (this.inputSourceParameter != null)
                    this.NewInputSourceValue = createParameterValue(this.inputSourceParameter, null, this.inputSourceParameter.DefaultValue.DeviceValue, ParameterValuePurpose.Reset);
                if (this.inputMappingParameter != null)
                    this.NewInputMappingValue = createParameterValue(this.inputMappingParameter, null, this.inputMappingParameter.DefaultValue.DeviceValue, ParameterValuePurpose.Reset);
            }

            if (this.inputDataTypeParameter != null)
                this.NewInputDataTypeValue = createParameterValue(this.inputDataTypeParameter, null, this.inputDataTypeParameter.DefaultValue.DeviceValue, ParameterValuePurpose.Reset);
            if (this.inputValidBitsParameter != null)
                this.NewInputValidBitsValue = createParameterValue(this.inputValidBitsParameter, null, this.inputValidBitsParameter.DefaultValue.DeviceValue, ParameterValuePurpose.Reset);
            if (this.minInputValueParameter != null)
                this.NewMinInputValueValue = createParameterValue(this.minInputValueParameter, null, this.minInputValueParameter.DefaultValue.DeviceValue, ParameterValuePurpose.Reset);
            if (this.maxInputValueParameter != null)
                this.NewMaxInputValueValue = createParameterValue(this.maxInputValueParameter, null, this.maxInputValueParameter.DefaultValue.DeviceValue, ParameterValuePurpose.Reset);

            if (this.outputDataTypeParameter != null)
                this.NewOutputDataTypeValue = createParameterValue(this.outputDataTypeParameter, null, this.outputDataTypeParameter.DefaultValue.DeviceValue, ParameterValuePurpose.Reset);
            if (this.outputValidBitsParameter != null)
                this.NewOutputValidBitsValue = createParameterValue(this.outputValidBitsParameter, null, this.outputValidBitsParameter.DefaultValue.DeviceValue, ParameterValuePurpose.Reset);
            if (this.minOutputValueParameter != null)
                this.NewMinOutputValueValue = createParameterValue(this.minOutputValueParameter, null, this.minOutputValueParameter.DefaultValue.DeviceValue, ParameterValuePurpose.Reset);
            if (this.maxOutputValueParameter != null)
                this.NewMaxOutputValueValue = createParameterValue(this.maxOutputValueParameter, null, this.maxOutputValueParameter.DefaultValue.DeviceValue, ParameterValuePurpose.Reset);

            // The activation value is reset to the block's DeactivationValue, not to the parameter
            // default. FillTransferList appends a new activation write only when this value
            // converts to a positive integer.
            if (this.activationParameter != null)
                this.NewActivationValue = createParameterValue(this.activationParameter, null, this.SignalBlock.DeactivationValue, ParameterValuePurpose.Reset);

            // Output mapping belongs only to input blocks.
            if (this.InputSignalBlock != null && this.outputMappingParameter != null)
                this.NewOutputMappingValue = createParameterValue(this.outputMappingParameter, null, this.outputMappingParameter.DefaultValue.DeviceValue, ParameterValuePurpose.Reset);

            // The dictionary was cleared above and the keys of the sorted source are unique. As a
            // result, ContainsKey is false for each key and the indexer assignment adds the
            // default value.
            foreach (IndexId indexId in otherSignalBlockRelatedParameter.Keys)
            {
                IParameter parameter = otherSignalBlockRelatedParameter[indexId];
                ConfigurationSetParameterValue otherSignalBlockRelatedValue = createParameterValue(parameter, null, parameter.DefaultValue.DeviceValue, ParameterValuePurpose.Reset);

                if (this.newOtherSignalBlockRelatedValues.ContainsKey(indexId))
                    this.newOtherSignalBlockRelatedValues.Add(indexId, otherSignalBlockRelatedValue);
                else
                    this.newOtherSignalBlockRelatedValues[indexId] = otherSignalBlockRelatedValue;
            }
        }

        /// <summary>
        /// Stores a caller-chosen value for a record parameter, replacing any earlier value with
        /// the same id. A value whose parameter id is not an IndexId is ignored without notice. A
        /// null value, or a value without a parameter, throws a NullReferenceException.
        /// </summary>
        public void SetNewConfigurationValue(ConfigurationSetParameterValue newParameterValue)
        {
            if (!(newParameterValue.Parameter.Id is IndexId otherSignalBlockIndexId))
                return;

            if (this.newOtherSignalBlockRelatedValues.ContainsKey(otherSignalBlockIndexId))
                this.newOtherSignalBlockRelatedValues[otherSignalBlockIndexId] = newParameterValue;
            else
                this.newOtherSignalBlockRelatedValues.Add(otherSignalBlockIndexId, newParameterValue);
        }

        /// <summary>
        /// Resolves the parameters of this block from the device and must run before the other
        /// methods that use them. Each dedicated address the block defines is looked up and also
        /// put on an ignore list, so the later record scan does not collect the same sub-index a
        /// second time. The address stays on the ignore list even when the lookup returns null.
        /// </summary>
        public void Initialize(IDevice device, IDeviceCapabilities deviceCapabilities, LXDObjectList lxdObjectList, GetParameterDelegate getParameter, int countOfParameters)
        {
            var ignoreParameterList = new List<IndexId>();
            if (this.OutputSignalBlock != null)
            {
                if (this.OutputSignalBlock.SourceSelectionAddress != null)
                {
                    ignoreParameterList.Add(this.OutputSignalBlock.SourceSelectionAddress);
                    this.inputSourceParameter = getParameter(device, this.OutputSignalBlock.SourceSelectionAddress);
                }

                if (this.OutputSignalBlock.InputMappingAddress != null)
                {
                    ignoreParameterList.Add(this.OutputSignalBlock.InputMappingAddress);
                    this.inputMappingParameter = getParameter(device, this.OutputSignalBlock.InputMappingAddress);
                }
            }

            // From here on the addresses come from the shared SignalBlock, so they apply to input
            // and output blocks alike.
            if (this.SignalBlock.InputTypeAddress != null)
            {
                ignoreParameterList.Add(this.SignalBlock.InputTypeAddress);
                this.inputDataTypeParameter = getParameter(device, this.SignalBlock.InputTypeAddress);
            }

            if (this.SignalBlock.InputValidBitsAddress != null)
            {
                ignoreParameterList.Add(this.SignalBlock.InputValidBitsAddress);
                this.inputValidBitsParameter = getParameter(device, this.SignalBlock.InputValidBitsAddress);
            }

            if (this.SignalBlock.MinInputValueAddress != null)
            {
                ignoreParameterList.Add(this.SignalBlock.MinInputValueAddress);
                this.minInputValueParameter = getParameter(device, this.SignalBlock.MinInputValueAddress);
            }

            if (this.SignalBlock.MaxInputValueAddress != null)
            {
                ignoreParameterList.Add(this.SignalBlock.MaxInputValueAddress);
                this.maxInputValueParameter = getParameter(device, this.SignalBlock.MaxInputValueAddress);
            }

            if (this.SignalBlock.OutputTypeAddress != null)
            {
                ignoreParameterList.Add(this.SignalBlock.OutputTypeAddress);
                this.outputDataTypeParameter = getParameter(device, this.SignalBlock.OutputTypeAddress);
            }

            if (this.SignalBlock.OutputValidBitsAddress != null)
            {
                ignoreParameterList.Add(this.SignalBlock.OutputValidBitsAddress);
                this.outputValidBitsParameter = getParameter(device, this.SignalBlock.OutputValidBitsAddress);
            }

            if (this.SignalBlock.MinOutputValueAddress != null)
            {
                ignoreParameterList.Add(this.SignalBlock.MinOutputValueAddress);
                this.minOutputValueParameter = getParameter(device, this.SignalBlock.MinOutputValueAddress);
            }

            if (this.SignalBlock.MaxOutputValueAddress != null)
            {
                ignoreParameterList.Add(this.SignalBlock.MaxOutputValueAddress);
                this.maxOutputValueParameter = getParameter(device, this.SignalBlock.MaxOutputValueAddress);
            }

            if (this.SignalBlock.ActivationAddress != null)
            {
                ignoreParameterList.Add(this.SignalBlock.ActivationAddress);
                this.activationParameter = getParameter(device, this.SignalBlock.ActivationAddress);
            }

            // The output mapping address exists only on input blocks, so the direction is checked
            // before it is read.
            if (this.InputSignalBlock != null && this.InputSignalBlock.OutputMappingAddress != null)
            {
                ignoreParameterList.Add(this.InputSignalBlock.OutputMappingAddress);
                this.outputMappingParameter = getParameter(device, this.InputSignalBlock.OutputMappingAddress);
            }

            // Cleared so that a second call to Initialize rebuilds the record set instead of
            // failing on duplicate keys in Add.
            this.otherSignalBlockRelatedParameter.Clear();
            // Scans the sub-indices just after the block's base address. With base sub-index 10
            // and countOfParameters 5, the range is 11 to 15 inclusive. A countOfParameters of
            // zero or less gives an empty range (for example 11 to 10), so no record parameters
            // are collected.
            InitializeParametersFromRecordRange(device, this.otherSignalBlockRelatedParameter, lxdObjectList, this.SignalBlock.ConfigurationBaseAddress.Index,
                        this.SignalBlock.ConfigurationBaseAddress.SubIndex + 1, this.SignalBlock.ConfigurationBaseAddress.SubIndex + countOfParameters, ignoreParameterList, getParameter);
        }

        /// <summary>
        /// Adds to list every writable parameter found in one record object whose sub-index lies in
        /// the inclusive range and is not on the ignore list. When the object or its sub-object
        /// record is missing, the method returns and list stays as the caller left it.
        /// </summary>
        private void InitializeParametersFromRecordRange(IDevice device, IDictionary<IndexId, IParameter> list, LXDObjectList lxdObjectList, int index, int subIndexStart, int subIndexEnd, IList<IndexId> ignoreList, GetParameterDelegate getParameter)
        {
            var configuration = lxdObjectList.GetObject(index);
            if (configuration?.SubObjectRecord == null)
                return;

            foreach (var field in configuration.SubObjectRecord.SubObjects)
            {
                // Sub-index 0 is skipped even when the range would include it.
                if (field.SubIndex == 0 || field.SubIndex < subIndexStart || field.SubIndex > subIndexEnd)
                    continue;

                var parameterId = new IndexId(index, field.SubIndex);
                // A null ignore list means nothing is excluded; otherwise the check relies on
                // IndexId equality.
                if (ignoreList != null && ignoreList.Contains(parameterId))
                    continue; // skip signal block mappings of this signal block

                var parameter = getParameter(device, parameterId);
                // Parameters the lookup cannot find, or that lack write access, are not collected,
                // so this set neither reads nor writes them.
                if (parameter == null || !parameter.Attributes.HasWriteAccess())
                    continue;

                // Add throws ArgumentException if the key is already present, for example when the
                // record lists the same sub-index twice or list was not emptied beforehand.
                list.Add(parameterId, parameter);
            }
        }

        /// <summary>
        /// Builds a fresh list of every resolved parameter. The dedicated ones come first in a
        /// fixed order: source and input mapping, input range, output range, activation, then
        /// output mapping. The record parameters follow in ascending IndexId order. Before
        /// Initialize the result is empty.
        /// </summary>
        public IList<IParameter> GetParameterToRead()
        {
            var parameterToRead = new List<IParameter>();

            if (this.OutputSignalBlock != null)
            {
                if (this.inputSourceParameter != null) parameterToRead.Add(this.inputSourceParameter);
                if (this.inputMappingParameter != null) parameterToRead.Add(this.inputMappingParameter);
            }
            if (this.inputDataTypeParameter != null) parameterToRead.Add(this.inputDataTypeParameter);
            if (this.inputValidBitsParameter != null) parameterToRead.Add(this.inputValidBitsParameter);
            if (this.minInputValueParameter != null) parameterToRead.Add(this.minInputValueParameter);
            if (this.maxInputValueParameter != null) parameterToRead.Add(this.maxInputValueParameter);

            if (this.outputDataTypeParameter != null) parameterToRead.Add(this.outputDataTypeParameter);
            if (this.outputValidBitsParameter != null) parameterToRead.Add(this.outputValidBitsParameter);
            if (this.minOutputValueParameter != null) parameterToRead.Add(this.minOutputValueParameter);
            if (this.maxOutputValueParameter != null) parameterToRead.Add(this.maxOutputValueParameter);

            if (this.activationParameter != null) parameterToRead.Add(this.activationParameter);

            if (this.InputSignalBlock != null && this.outputMappingParameter != null)
                parameterToRead.Add(this.outputMappingParameter);

            parameterToRead.AddRange(this.otherSignalBlockRelatedParameter.Values);

            return parameterToRead;
        }

        /// <summary>
        /// Appends to transferList the values to write, and to parameterChangeList one entry per
        /// changed parameter. A value counts as changed when the device has no actual value for its
        /// IndexId or CompareDeviceValue is non-zero; unchanged values are dropped. Values are
        /// gathered in a local list first, so the activation step can put a deactivation write at
        /// the front before everything is appended after any entries transferList already holds.
        /// </summary>
        public void FillTransferList(List<IParameterValue> transferList, List<ParameterChange> parameterChangeList, CreateParameterValueDelegate createParameterValue)
        {
            var parameterValueList = new List<IParameterValue>();

            // Each block below follows one pattern: the parameter must be resolved with an IndexId
            // id, and a new value must be set. When TryGetValue fails, oldParameterValue is null
            // and that null is recorded as the change's OldValue.
            var indexId = this.inputSourceParameter?.Id as IndexId;
            if (indexId != null && this.NewInputSourceValue != null)
            {
                if (!this.DeviceConfigurationSet.ActualValues.TryGetValue(indexId, out var oldParameterValue) ||
                    oldParameterValue.CompareDeviceValue(this.NewInputSourceValue) != 0)
                {
                    parameterValueList.Add(this.NewInputSourceValue);
                    // The role SourceSignal marks the source selection. Both mapping parameters
                    // use MappingEntry, and the rest use Common.
                    this.AddParameterChange(parameterChangeList, oldParameterValue, this.NewInputSourceValue, ParameterChange.ParameterValueRole.SourceSignal);
                }
            }

            indexId = this.inputMappingParameter?.Id as IndexId;
            if (indexId != null && this.NewInputMappingValue != null)
            {
                if (!this.DeviceConfigurationSet.ActualValues.TryGetValue(indexId, out var oldParameterValue) ||
                    oldParameterValue.CompareDeviceValue(this.NewInputMappingValue) != 0)
                {
                    parameterValueList.Add(this.NewInputMappingValue);
                    this.AddParameterChange(parameterChangeList, oldParameterValue, this.NewInputMappingValue, ParameterChange.ParameterValueRole.MappingEntry);
                }
            }

            indexId = this.inputDataTypeParameter?.Id as IndexId;
            if (indexId != null && this.NewInputDataTypeValue != null)
            {
                if (!this.DeviceConfigurationSet.ActualValues.TryGetValue(indexId, out var oldParameterValue) ||
                    oldParameterValue.CompareDeviceValue(this.NewInputDataTypeValue) != 0)
                {
                    parameterValueList.Add(this.NewInputDataTypeValue);
                    this.AddParameterChange(parameterChangeList, oldParameterValue, this.NewInputDataTypeValue, ParameterChange.ParameterValueRole.Common);
                }
            }

            indexId = this.inputValidBitsParameter?.Id as IndexId;
            if (indexId != null && this.NewInputValidBitsValue != null)
            {
                if (!this.DeviceConfigurationSet.ActualValues.TryGetValue(indexId, out var oldParameterValue) ||
                    oldParameterValue.CompareDeviceValue(this.NewInputValidBitsValue) != 0)
                {
                    parameterValueList.Add(this.NewInputValidBitsValue);
                    this.AddParameterChange(parameterChangeList, oldParameterValue, this.NewInputValidBitsValue, ParameterChange.ParameterValueRole.Common);
                }
            }

            indexId = this.minInputValueParameter?.Id as IndexId;
            if (indexId != null && this.NewMinInputValueValue != null)
            {
                if (!this.DeviceConfigurationSet.ActualValues.TryGetValue(indexId, out var oldParameterValue) ||
                    oldParameterValue.CompareDeviceValue(this.NewMinInputValueValue) != 0)
                {
                    parameterValueList.Add(this.NewMinInputValueValue);
                    this.AddParameterChange(parameterChangeList, oldParameterValue, this.NewMinInputValueValue, ParameterChange.ParameterValueRole.Common);
                }
            }

            indexId = this.maxInputValueParameter?.Id as IndexId;
            if (indexId != null && this.NewMaxInputValueValue != null)
            {
                if (!this.DeviceConfigurationSet.ActualValues.TryGetValue(indexId, out var oldParameterValue) ||
                    oldParameterValue.CompareDeviceValue(this.NewMaxInputValueValue) != 0)
                {
                    parameterValueList.Add(this.NewMaxInputValueValue);
                    this.AddParameterChange(parameterChangeList, oldParameterValue, this.NewMaxInputValueValue, ParameterChange.ParameterValueRole.Common);
                }
            }

            indexId = this.outputDataTypeParameter?.Id as IndexId;
            if (indexId != null && this.NewOutputDataTypeValue != null)
            {
                if (!this.DeviceConfigurationSet.ActualValues.TryGetValue(indexId, out var oldParameterValue) ||
                    oldParameterValue.CompareDeviceValue(this.NewOutputDataTypeValue) != 0)
                {
                    parameterValueList.Add(this.NewOutputDataTypeValue);
                    this.AddParameterChange(parameterChangeList, oldParameterValue, this.NewOutputDataTypeValue, ParameterChange.ParameterValueRole.Common);
                }
            }

            indexId = this.outputValidBitsParameter?.Id as IndexId;
            if (indexId != null && this.NewOutputValidBitsValue != null)
            {
                if (!this.DeviceConfigurationSet.ActualValues.TryGetValue(indexId, out var oldParameterValue) ||
                    oldParameterValue.CompareDeviceValue(this.NewOutputValidBitsValue) != 0)
                {
                    parameterValueList.Add(this.NewOutputValidBitsValue);
                    this.AddParameterChange(parameterChangeList, oldParameterValue, this.NewOutputValidBitsValue, ParameterChange.ParameterValueRole.Common);
                }
            }

            indexId = this.minOutputValueParameter?.Id as IndexId;
            if (indexId != null && this.NewMinOutputValueValue != null)
            {
                if (!this.DeviceConfigurationSet.ActualValues.TryGetValue(indexId, out var oldParameterValue) ||
                    oldParameterValue.CompareDeviceValue(this.NewMinOutputValueValue) != 0)
                {
                    parameterValueList.Add(this.NewMinOutputValueValue);
                    this.AddParameterChange(parameterChangeList, oldParameterValue, this.NewMinOutputValueValue, ParameterChange.ParameterValueRole.Common);
                }
            }

            indexId = this.maxOutputValueParameter?.Id as IndexId;
            if (indexId != null && this.NewMaxOutputValueValue != null)
            {
                if (!this.DeviceConfigurationSet.ActualValues.TryGetValue(indexId, out var oldParameterValue) ||
                    oldParameterValue.CompareDeviceValue(this.NewMaxOutputValueValue) != 0)
                {
                    parameterValueList.Add(this.NewMaxOutputValueValue);
                    this.AddParameterChange(parameterChangeList, oldParameterValue, this.NewMaxOutputValueValue, ParameterChange.ParameterValueRole.Common);
                }
            }

            indexId = this.outputMappingParameter?.Id as IndexId;
            if (indexId != null && this.NewOutputMappingValue != null)
            {
                if (!this.DeviceConfigurationSet.ActualValues.TryGetValue(indexId, out var oldParameterValue) ||
                    oldParameterValue.CompareDeviceValue(this.NewOutputMappingValue) != 0)
                {
                    parameterValueList.Add(this.NewOutputMappingValue);
                    this.AddParameterChange(parameterChangeList, oldParameterValue, this.NewOutputMappingValue, ParameterChange.ParameterValueRole.MappingEntry);
                }
            }

            // Record values are checked in ascending IndexId order; null entries are skipped.
            foreach (IndexId otherSignalBlockRelatedParameterId in this.newOtherSignalBlockRelatedValues.Keys)
            {
                ConfigurationSetParameterValue modelConfiguratonSetParameter =
                        this.newOtherSignalBlockRelatedValues[otherSignalBlockRelatedParameterId];
                if (modelConfiguratonSetParameter == null)
                    continue;

                if (!this.DeviceConfigurationSet.ActualValues.TryGetValue(otherSignalBlockRelatedParameterId, out var oldParameterValue) ||
                    oldParameterValue.CompareDeviceValue(modelConfiguratonSetParameter) != 0)
                {
                    parameterValueList.Add(modelConfiguratonSetParameter);
                    this.AddParameterChange(parameterChangeList, oldParameterValue, modelConfiguratonSetParameter, ParameterChange.ParameterValueRole.Common);
                }
            }

            // Activation is handled last because its writes depend on whether anything else is
            // being transferred.
            indexId = this.activationParameter?.Id as IndexId;
            if (indexId != null && this.NewActivationValue != null)
            {
                this.DeviceConfigurationSet.ActualValues.TryGetValue(indexId, out var oldParameterValue);
                // The block is touched when any other value changed, when the device's activation
                // value is unknown, or when the activation itself changes.
                if (0 < parameterValueList.Count || oldParameterValue == null || oldParameterValue.CompareDeviceValue(this.NewActivationValue) != 0)
                {
                    // A deactivation write goes first unless the device's value is known to be
                    // zero or negative. Example: with old activation 1, new activation 1 and only
                    // the minimum input changed, the result is [deactivate, min input, activation
                    // 1]. With old 0 and new 0, it is just [min input]. Convert.ToInt32 throws
                    // when the stored value cannot be converted.
                    if (oldParameterValue == null || oldParameterValue.DeviceValue == null || 0 < Convert.ToInt32(oldParameterValue.DeviceValue))
                        parameterValueList.Insert(0, createParameterValue(this.activationParameter, null, this.SignalBlock.DeactivationValue, ParameterValuePurpose.Undefined));
                    // The new activation is written last, and only when it is positive. A block
                    // whose new activation is zero or below therefore stays deactivated after its
                    // configuration is written.
                    if (this.NewActivationValue != null && 0 < Convert.ToInt32(NewActivationValue.DeviceValue))
                        parameterValueList.Add(this.NewActivationValue);
                }
                // The change list records activation only when it actually differs or is unknown.
                // The inserted deactivation write gets no change entry of its own, so change order
                // and transfer order can differ.
                if (oldParameterValue == null || oldParameterValue.CompareDeviceValue(this.NewActivationValue) != 0)
                    this.AddParameterChange(parameterChangeList, oldParameterValue, this.NewActivationValue, ParameterChange.ParameterValueRole.Common);
            }

            transferList.AddRange(parameterValueList);
        }

        /// <summary>
        /// Records the change under the parameter of the new value. OldValue is null when the
        /// device had no actual value for it.
        /// </summary>
        private void AddParameterChange(List<ParameterChange> parameterChangeList, IParameterValue oldParameterValue, IParameterValue newParameterValue, ParameterChange.ParameterValueRole role)
        {
            var parameterChange = new ParameterChange(newParameterValue.Parameter, role) { OldValue = oldParameterValue, NewValue = newParameterValue };
            parameterChangeList.Add(parameterChange);
        }
    }
}
