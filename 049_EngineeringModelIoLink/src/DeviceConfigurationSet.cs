/*
 * Builds and tracks a pending configuration for one device: one terminal configuration set per
 * terminal, plus writable signal consumer and parameter bag parameters. The constructor creates
 * the terminal sets, and Initialize then fills the terminal sets and the three parameter
 * dictionaries through the getParameter delegate. Reset and the SetNew methods record pending
 * values in the private New dictionaries, and ActualValues holds the current device values they
 * are compared against. FillTransferList runs last: it collects every pending value that differs
 * from its actual value into a transfer list, with a matching ParameterChange entry for each.
 */
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Model.Device;
using Lanrovel.Model.Parameter;
using DorsaVo;

namespace Engineering.Model.IoLink
{
    public class DeviceConfigurationSet
    {
        /// <summary>
        /// Keyed by terminal number, from 1 to CountOfTerminals, as filled in the constructor; the
        /// sorted key keeps the terminals in ascending order.
        /// </summary>
        public SortedDictionary<int, TerminalConfigurationSet> TerminalConfigurationSets = new SortedDictionary<int, TerminalConfigurationSet>();

        /// <summary>
        /// Writable parameters listed in BinarySignalPoolConsumerList, filled by Initialize;
        /// ResetDestinationUsage checks this dictionary before the analog one.
        /// </summary>
        public Dictionary<IndexId, IParameter> BinarySignalConsumerParameters { get; } = new Dictionary<IndexId, IParameter>();

        public Dictionary<IndexId, IParameter> AnalogSignalConsumerParameters { get; } = new Dictionary<IndexId, IParameter>();

        /// <summary>
        /// Writable parameters listed in DeviceConfigurationSetParameterBag; pending values for
        /// them are kept in NewParameterBagValues and sent with the Common role.
        /// </summary>
        public Dictionary<IndexId, IParameter> ParameterBag { get; } = new Dictionary<IndexId, IParameter>();

        /// <summary>
        /// Current device values, keyed like the parameter dictionaries; nothing in this class
        /// writes to it, yet Reset and FillTransferList read it to decide what changed.
        /// </summary>
        public SortedDictionary<IndexId, IParameterValue> ActualValues = new SortedDictionary<IndexId, IParameterValue>();

        /// <summary>
        /// Pending binary consumer values, keyed by the parameter's IndexId; a later value for the
        /// same key replaces the earlier one.
        /// </summary>
        private Dictionary<IndexId, ConfigurationSetParameterValue> NewBinarySignalConsumerValues { get; } =
            new Dictionary<IndexId, ConfigurationSetParameterValue>();

        /// <summary>
        /// For each binary consumer, maps an integer device value to the display text given when
        /// that value was set; FillTransferList reads it to fill NewValueText.
        /// </summary>
        private Dictionary<IndexId, Dictionary<int, string>> NewBinarySignalConsumerValueTexts { get; } =
            new Dictionary<IndexId, Dictionary<int, string>>();

        private Dictionary<IndexId, ConfigurationSetParameterValue> NewAnalogSignalConsumerValues { get; } =
            new Dictionary<IndexId, ConfigurationSetParameterValue>();

        private Dictionary<IndexId, Dictionary<int, string>> NewAnalogSignalConsumerValueTexts { get; } =
            new Dictionary<IndexId, Dictionary<int, string>>();

        /// <summary>
        /// Pending parameter bag values; unlike the consumer dictionaries these have no text
        /// lookup.
        /// </summary>
        private Dictionary<IndexId, ConfigurationSetParameterValue> NewParameterBagValues { get; } =
            new Dictionary<IndexId, ConfigurationSetParameterValue>();

        /// <summary>
        /// Constructs an instance of the <see cref="DeviceConfigurationSet"/> class.
        /// </summary>
        /// <param name="device">The device in use.</param>
        /// <param name="deviceCapabilities">Specifies the capabilities of the device in use.</param>
        public DeviceConfigurationSet(IDevice device, IDeviceCapabilities deviceCapabilities)
        {
            Device = device;
            DeviceCapabilities = deviceCapabilities;

            // Terminal numbers start at 1, so a device with CountOfTerminals 0 gets no terminal
            // sets.
            for (var terminalNumber = 1; terminalNumber <= deviceCapabilities.CountOfTerminals; terminalNumber++)
            {
                var terminalCapabilities = deviceCapabilities.GetTerminalCapabilities(terminalNumber);

                var terminalConfigurationSet = new TerminalConfigurationSet(this, terminalCapabilities);
                TerminalConfigurationSets.Add(terminalNumber, terminalConfigurationSet);
            }
        }

        /// <summary>
        /// Set only in the constructor; every getParameter call in this class passes it.
        /// </summary>
        public IDevice Device { get; }

        public IDeviceCapabilities DeviceCapabilities { get; }

        public TerminalConfigurationSet GetTerminalConfigurationSet(int terminalNumber)
        {
            // The indexer throws KeyNotFoundException for a number the constructor did not add,
            // instead of returning null.
            return TerminalConfigurationSets[terminalNumber];
        }

        /// <summary>
        /// Initializes all available input and output terminals of the given device, including all input and output signal blocks,
        /// as well as the signal consumer parameters and the parameter bag.
        /// </summary>
        /// <param name="lxdObjectList">The device object list containing all object set details of the given device.</param>
        /// <param name="deviceCapabilities">The object set capabilities of the given device containing all object set details of the given device.</param>
        /// <param name="supportsIoLinkMaster">Specifies wether the device supports an IoLink master.
        /// This information will be transferred to the input and output terminals to initialize all available input and output signal blocks.</param>
        /// <param name="getParameter">Delegate to get a parameter of the device.</param>
        public void Initialize(LXDObjectList lxdObjectList, IDeviceCapabilities deviceCapabilities, bool supportsIoLinkMaster,
            GetParameterDelegate getParameter)
        {
            // Loops over the count from the deviceCapabilities argument, but each terminal is
            // initialized with the DeviceCapabilities stored by the constructor.
            for (var terminalNumber = 1; terminalNumber <= deviceCapabilities.CountOfTerminals; terminalNumber++)
            {
                var terminalConfigurationSet = GetTerminalConfigurationSet(terminalNumber);
                if (terminalConfigurationSet == null)
                    continue;

                terminalConfigurationSet.Initialize(Device, DeviceCapabilities, lxdObjectList, supportsIoLinkMaster, getParameter);
            }

            if (deviceCapabilities.BinarySignalPoolConsumerList != null)
            {
                foreach (var indexId in deviceCapabilities.BinarySignalPoolConsumerList)
                {
                    // A SubIndex of 0 or more names one parameter. A negative SubIndex stands for
                    // the whole record at that index, which is expanded into one entry per
                    // sub-object.
                    if (indexId.SubIndex >= 0)
                        InitializeParameter(BinarySignalConsumerParameters, indexId, getParameter);
                    else
                        InitializeParametersFromRecord(BinarySignalConsumerParameters, lxdObjectList, indexId.Index, getParameter);
                }
            }

            if (deviceCapabilities.AnalogSignalPoolConsumerList != null)
            {
                foreach (var indexId in deviceCapabilities.AnalogSignalPoolConsumerList)
                {
                    if (indexId.SubIndex >= 0)
                        InitializeParameter(AnalogSignalConsumerParameters, indexId, getParameter);
                    else
                        InitializeParametersFromRecord(AnalogSignalConsumerParameters, lxdObjectList, indexId.Index, getParameter);
                }
            }

            if (deviceCapabilities.DeviceConfigurationSetParameterBag != null)
            {
                foreach (var indexId in deviceCapabilities.DeviceConfigurationSetParameterBag)
                {
                    if (indexId.SubIndex >= 0)
                        InitializeParameter(ParameterBag, indexId, getParameter);
                    else
                        InitializeParametersFromRecord(ParameterBag, lxdObjectList, indexId.Index, getParameter);
                }
            }
        }

        /// <summary>
        /// Adds the parameter only if the delegate returns one with write access; Dictionary.Add
        /// throws ArgumentException if the same IndexId is added twice to one dictionary.
        /// </summary>
        private void InitializeParameter(IDictionary<IndexId, IParameter> list, IndexId indexId, GetParameterDelegate getParameter)
        {
            var parameter = getParameter(Device, indexId);
            if (parameter == null || !parameter.Attributes.HasWriteAccess())
                return;

            list.Add(indexId, parameter);
        }

        private void InitializeParametersFromRecord(IDictionary<IndexId, IParameter> list, LXDObjectList lxdObjectList, int index, GetParameterDelegate getParameter)
        {
            // Without a sub-object record, for example on an unknown index, nothing is added.
            var lxdObject = lxdObjectList.GetObject(index);
            if (lxdObject?.SubObjectRecord == null)
                return;

            foreach (var lxdSingleRecordSubObject in lxdObject.SubObjectRecord.SubObjects)
            {
                // Only sub-indices 1 to 255 are kept. For example, sub-objects 0 and 256 are
                // skipped, while 1 and 255 are added.
                if (0 == lxdSingleRecordSubObject.SubIndex ||
                    lxdSingleRecordSubObject.SubIndex < 1 || lxdSingleRecordSubObject.SubIndex > byte.MaxValue)
                {
                    continue;
                }

                var indexId = new IndexId(index, lxdSingleRecordSubObject.SubIndex);
                var parameter = getParameter(Device, indexId);
                // Read-only sub-objects are skipped, so a record may add only some of its members.
                if (parameter == null || !parameter.Attributes.HasWriteAccess())
                    continue;

                list.Add(indexId, parameter);
            }
        }

        /// <summary>
        /// Records reset values for every terminal whose function is known and whose mappings are
        /// not marked invalid. It also resets consumers that point to that terminal's input blocks;
        /// nothing is sent until FillTransferList is called.
        /// </summary>
        public void Reset(IList<TerminalFunction> terminalFunctionList,
            GetParameterDelegate getParameter,
            CreateParameterValueDelegate createParameterValue,
            bool supportsIoLinkMaster)
        {
            for (var terminalNumber = 1; terminalNumber <= DeviceCapabilities.CountOfTerminals; terminalNumber++)
            {
                var terminalConfigurationSet = GetTerminalConfigurationSet(terminalNumber);
                // Skips terminals without a configuration set or without capabilities.
                var terminalCapabilities = terminalConfigurationSet?.TerminalCapabilities;
                if (terminalCapabilities == null)
                    continue;

                var terminalFunction = GetTerminalFunction(terminalFunctionList, terminalNumber);
                if (terminalFunction == null)
                    continue;

                // A null validity flag means the state is unknown and does not block the reset;
                // only an explicit false skips the terminal.
                if (terminalFunction.InputMappingIsValid.HasValue && !terminalFunction.InputMappingIsValid.Value)
                    continue;

                if (terminalFunction.OutputMappingIsValid.HasValue && !terminalFunction.OutputMappingIsValid.Value)
                    continue;

                if (terminalConfigurationSet.TerminalFunctionSelectionParameter != null)
                {
                    // The function selection goes back to the device value of the parameter's own
                    // default.
                    terminalConfigurationSet.NewTerminalFunctionSelectionValue = createParameterValue(
                        terminalConfigurationSet.TerminalFunctionSelectionParameter,
                        null,
                        terminalConfigurationSet.TerminalFunctionSelectionParameter.DefaultValue.DeviceValue,
                        ParameterValuePurpose.Reset);
                }

                // Without IO-Link master support, only the function selection above is reset for a
                // terminal.
                if (supportsIoLinkMaster)
                {
                    // The sub-index zero entry and every mapping address are set to device value
                    // 0, for input here and for output below.
                    var parameter = getParameter(Device, terminalCapabilities.Input.MappingSubIndexZero);
                    var newParameterValue = createParameterValue(parameter, null, 0, ParameterValuePurpose.Reset);
                    terminalConfigurationSet.NewIoLinkInputMappingSubObjectZeroValue = newParameterValue;

                    foreach (var mappingAddress in terminalCapabilities.Input.MappingAddressList)
                    {
                        var addressParameter = getParameter(Device, mappingAddress);
                        var newAddressValue = createParameterValue(addressParameter, null, 0, ParameterValuePurpose.Reset);
                        terminalConfigurationSet.SetNewIoLinkInputMappingValue(newAddressValue);
                    }

                    var outputParameter = getParameter(Device, terminalCapabilities.Output.MappingSubIndexZero);
                    var outputNewParameterValue = createParameterValue(outputParameter, null, 0, ParameterValuePurpose.Reset);
                    terminalConfigurationSet.NewIoLinkOutputMappingSubObjectZeroValue = outputNewParameterValue;

                    foreach (var mappingAddress in terminalCapabilities.Output.MappingAddressList)
                    {
                        var addressParameter = getParameter(Device, mappingAddress);
                        var newAddressValue = createParameterValue(addressParameter, null, 0, ParameterValuePurpose.Reset);
                        terminalConfigurationSet.SetNewIoLinkOutputMappingValue(newAddressValue);
                    }

                    // Signal blocks are numbered from 1 up to the block count of the terminal
                    // capabilities.
                    for (var i = 1; i <= terminalCapabilities.Input.BinarySignalBlockList.Count; i++)
                    {
                        terminalConfigurationSet.GetBinaryInputSignalBlockConfigurationSet(i).Reset(createParameterValue);
                    }

                    // Binary consumers whose actual value selects one of this terminal's binary
                    // input blocks go back to their defaults; the analog call below does the same
                    // for analog consumers.
                    ResetSignalConsumer(createParameterValue, BinarySignalConsumerParameters,
                        terminalCapabilities.Input.BinarySignalBlockList);

                    for (var i = 1; i <= terminalCapabilities.Input.AnalogSignalBlockList.Count; i++)
                    {
                        terminalConfigurationSet.GetAnalogInputSignalBlockConfigurationSet(i).Reset(createParameterValue);
                    }

                    ResetSignalConsumer(createParameterValue,
                        AnalogSignalConsumerParameters, terminalCapabilities.Input.AnalogSignalBlockList);

                    // Output blocks are reset too, but no consumer reset is tied to them.
                    for (var i = 1; i <= terminalCapabilities.Output.BinarySignalBlockList.Count; i++)
                    {
                        terminalConfigurationSet.GetBinaryOutputSignalBlockConfigurationSet(i).Reset(createParameterValue);
                    }

                    for (var i = 1; i <= terminalCapabilities.Output.AnalogSignalBlockList.Count; i++)
                    {
                        terminalConfigurationSet.GetAnalogOutputSignalBlockConfigurationSet(i).Reset(createParameterValue);
                    }

                    // The terminal set's own Reset runs after all its blocks and consumers have
                    // been reset.
                    terminalConfigurationSet.Reset(createParameterValue);
                }
            }
        }

        /// <summary>
        /// Null entries are ignored; if several entries share a terminal number, the first one
        /// wins.
        /// </summary>
        private TerminalFunction GetTerminalFunction(IEnumerable<TerminalFunction> terminalFunctionList, int terminalNumber)
        {
            return terminalFunctionList.FirstOrDefault(terminalFunction =>
                terminalFunction != null && terminalFunction.TerminalNumber == terminalNumber);
        }

        /// <summary>
        /// Binary consumer parameters are checked first. A key found in neither consumer dictionary
        /// stores nothing, and an existing pending value for the key is replaced.
        /// </summary>
        private void ResetDestinationUsage(CreateParameterValueDelegate createParameterValue, IndexId indexId, IParameter parameter)
        {
            Dictionary<IndexId, ConfigurationSetParameterValue> newValues = null;
            if (BinarySignalConsumerParameters.ContainsKey(indexId))
                newValues = NewBinarySignalConsumerValues;
            else if (AnalogSignalConsumerParameters.ContainsKey(indexId))
                newValues = NewAnalogSignalConsumerValues;

            if (newValues != null)
            {
                var parameterValue = createParameterValue(parameter, null, parameter.DefaultValue.DeviceValue, ParameterValuePurpose.Reset);
                newValues[indexId] = parameterValue;
            }
        }

        /// <summary>
        /// A consumer is reset when its actual device value, read as an integer, equals the
        /// DestinationUsageSelectionValue of any block in the given list. For example, an actual
        /// value of 3 against blocks with selection values 2 and 3 resets it; 4 leaves it
        /// unchanged.
        /// </summary>
        private void ResetSignalConsumer(CreateParameterValueDelegate createParameterValue, IDictionary<IndexId, IParameter> signalConsumerList,
            IList<InputSignalBlock> inputSignalBlockList)
        {
            foreach (var signalConsumer in signalConsumerList)
            {
                // Consumers with no actual value are skipped, since there is nothing to compare.
                if (!ActualValues.TryGetValue(signalConsumer.Key, out var actualParameterValue))
                    continue;

                // A device value that cannot be converted to an integer throws inside the try, and
                // that consumer is left unchanged.
                try
                {
                    var potentialPlug = false;

                    var potentialPlugValue = System.Convert.ToInt32(actualParameterValue.DeviceValue);
                    foreach (var terminalCapabilities in inputSignalBlockList)
                    {
                        if (terminalCapabilities.DestinationUsageSelectionValue == potentialPlugValue)
                        {
                            potentialPlug = true;
                            break;
                        }
                    }

                    if (potentialPlug)
                    {
                        ResetDestinationUsage(createParameterValue, signalConsumer.Key, signalConsumer.Value);
                    }
                }
                catch
                {
                    // ignore
                }
            }
        }

        /// <summary>
        /// Stores the pending value and, if text is given, the text for its integer device value.
        /// For example, a device value of 5 with text "A" sets the entry for 5 to "A" without
        /// touching texts stored for other values.
        /// </summary>
        public void SetNewBinarySignalConsumerValue(ConfigurationSetParameterValue newParameterValue, string newValueText,
            CreateParameterValueDelegate createParameterValue)
        {
            if (newParameterValue == null)
                return;

            // Values whose parameter Id is not an IndexId are ignored, since every dictionary here
            // is keyed by IndexId.
            var indexId = newParameterValue.Parameter.Id as IndexId;
            if (null == indexId)
                return;

            NewBinarySignalConsumerValues[indexId] = newParameterValue;

            // The text dictionary for a key is created even when newValueText is null, so it
            // exists once a value has been set.
            if (!NewBinarySignalConsumerValueTexts.ContainsKey(indexId))
                NewBinarySignalConsumerValueTexts.Add(indexId, new Dictionary<int, string>());

            var dictionary = NewBinarySignalConsumerValueTexts[indexId];

            if (newValueText == null)
                return;

            // If the device value cannot be converted to an integer, the value stays stored but
            // its text is dropped.
            try
            {
                var deviceValue = System.Convert.ToInt32(newParameterValue.DeviceValue);
                dictionary[deviceValue] = newValueText;
            }
            catch
            {
                //ignore
            }
        }

        private void DisconnectOtherSignalConsumerWithSameSelection(IParameterValue newParameterValue, IndexId indexId,
            Dictionary<IndexId, IParameter> signalConsumerParameters, Dictionary<IndexId, ConfigurationSetParameterValue> newSignalConsumerValues,
            CreateParameterValueDelegate createParameterValue)
        {
            try
            {
                var newDeviceValue = System.Convert.ToInt32(newParameterValue.DeviceValue);
                foreach (var otherIndexId in signalConsumerParameters.Keys)
                {
                    if (indexId.Equals(otherIndexId))
                        continue;

                    if (!ActualValues.TryGetValue(otherIndexId, out var parameterValue))
                        continue;

                    var actualDeviceValue = System.Convert.ToInt32(parameterValue.DeviceValue);
                    if (actualDeviceValue != newDeviceValue ||
                        actualDeviceValue == 0)
                    {
                        continue;
                    }

                    var otherSignalConsumerParameter = signalConsumerParameters[otherIndexId];
                    if (otherSignalConsumerParameter?.DefaultValue == null)
                        continue;

                    var signalConsumerValue = createParameterValue(
                        otherSignalConsumerParameter,
                        null,
                        0,
                        ParameterValuePurpose.New);

                    if (signalConsumerValue.IsValid)
                        newSignalConsumerValues[otherIndexId] = signalConsumerValue;
                }
            }
            catch
            {
                // ignore
            }
        }

        /// <summary>
        /// Works like SetNewBinarySignalConsumerValue, but uses the analog dictionaries.
        /// </summary>
        public void SetNewAnalogSignalConsumerValue(ConfigurationSetParameterValue newParameterValue, string newValueText,
            CreateParameterValueDelegate createParameterValue)
        {
            if (newParameterValue == null)
                return;

            var indexId = newParameterValue.Parameter.Id as IndexId;
            if (null == indexId)
                return;

            NewAnalogSignalConsumerValues[indexId] = newParameterValue;

            if (!NewAnalogSignalConsumerValueTexts.ContainsKey(indexId))
                NewAnalogSignalConsumerValueTexts.Add(indexId, new Dictionary<int, string>());

            var dictionary = NewAnalogSignalConsumerValueTexts[indexId];

            if (newValueText == null)
                return;

            try
            {
                var deviceValue = System.Convert.ToInt32(newParameterValue.DeviceValue);
                dictionary[deviceValue] = newValueText;
            }
            catch
            {
                //ignore
            }
        }

        /// <summary>
        /// Only stores the message; nothing else in this class reads ErrorMessage.
        /// </summary>
        public void SetErrorMessage(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Replaces any earlier pending value for the same IndexId; a null value or a non-IndexId
        /// Id is ignored.
        /// </summary>
        public void SetNewParameterBagValue(ConfigurationSetParameterValue newParameterValue)
        {
            if (newParameterValue == null)
                return;

            var indexId = newParameterValue.Parameter.Id as IndexId;
            if (null == indexId)
                return;

            NewParameterBagValues[indexId] = newParameterValue;
        }

        /// <summary>
        /// Appends to both lists in a fixed order: terminal sets in ascending number, then binary
        /// consumers, analog consumers and the parameter bag. A null transferList adds nothing to
        /// either list.
        /// </summary>
        public void FillTransferList(List<IParameterValue> transferList, List<ParameterChange> parameterChangeList, CreateParameterValueDelegate createParameterValue)
        {
            if (transferList == null)
                return;

            for (var terminalNumber = 1; terminalNumber <= DeviceCapabilities.CountOfTerminals; terminalNumber++)
            {
                var terminalConfigurationSet = GetTerminalConfigurationSet(terminalNumber);
                terminalConfigurationSet?.FillTransferList(transferList, parameterChangeList, createParameterValue);
            }

            FillTransferList(NewBinarySignalConsumerValues, NewBinarySignalConsumerValueTexts, transferList, parameterChangeList,
                ParameterChange.ParameterValueRole.DestinationUsage);

            FillTransferList(NewAnalogSignalConsumerValues, NewAnalogSignalConsumerValueTexts, transferList, parameterChangeList,
                ParameterChange.ParameterValueRole.DestinationUsage);

            // The parameter bag has no text dictionary, so its changes always carry a null
            // NewValueText.
            FillTransferList(NewParameterBagValues, null, transferList, parameterChangeList,
                ParameterChange.ParameterValueRole.Common);
        }

        /// <summary>
        /// Emits a pending value only when it differs from its actual value. It adds the value to
        /// transferList and a ParameterChange with the old value, the new value, the role and any
        /// stored text for the new device value.
        /// </summary>
        private void FillTransferList(Dictionary<IndexId, ConfigurationSetParameterValue> parameterValueList,
            Dictionary<IndexId, Dictionary<int, string>> newValueTexts, IList<IParameterValue> transferList,
            List<ParameterChange> parameterChangeList, ParameterChange.ParameterValueRole role)
        {
            foreach (var indexId in parameterValueList.Keys)
            {
                var newParameterValue = parameterValueList[indexId];
                if (newParameterValue == null)
                    continue;

                // An equal device value (CompareDeviceValue returns 0) means nothing changes, so
                // no entry is made. With no actual value the pending value is always sent, and
                // OldValue stays null.
                if (ActualValues.TryGetValue(indexId, out var actualParameterValue))
                {
                    if (actualParameterValue.CompareDeviceValue(newParameterValue) == 0)
                        continue;
                }

                transferList.Add(newParameterValue);

                string newValueText = null;

                try
                {
                    // Text is looked up by the new integer device value. For example, texts {5:
                    // "A"} and a new device value of 5 give "A"; a device value of 6 gives null.
                    if (newValueTexts != null && newValueTexts.ContainsKey(indexId))
                    {
                        var deviceValue = System.Convert.ToInt32(newParameterValue.DeviceValue);
                        newValueTexts[indexId].TryGetValue(deviceValue, out newValueText);
                    }
                }
                catch
                {
                    //ignore
                }

                // The ParameterChange is added only after the value itself, so the two lists stay
                // the same length for the entries this method adds.
                parameterChangeList.Add(new ParameterChange(newParameterValue.Parameter, role)
                {
                    OldValue = actualParameterValue,
                    NewValue = newParameterValue,
                    NewValueText = newValueText
                });
            }
        }
    }
}
