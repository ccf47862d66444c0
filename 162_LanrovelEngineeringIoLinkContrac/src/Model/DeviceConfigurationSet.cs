/*
 * Holds the editable configuration of one device: one TerminalConfigurationSet per terminal, the
 * writable signal-consumer and parameter-bag parameters, the device's actual values, and pending
 * new values. Initialize resolves parameters through the getParameter delegate; Reset and the
 * SetNew methods then record pending values, and Reset only sees consumers that Initialize has
 * collected. FillTransferList gathers every pending value whose device value differs from its
 * actual value, each with a ParameterChange record. Terminal work is delegated to
 * TerminalConfigurationSet, while signal consumers and the parameter bag are handled here.
 * ActualValues is the shared baseline, both for picking which consumers to reset and for dropping
 * unchanged values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.IoLink.Contracts.Model;

public class DeviceConfigurationSet
{
    /// <summary>
    /// Keyed by terminal number from 1 to CountOfTerminals and filled once by the constructor;
    /// because the dictionary is sorted, enumeration follows terminal order.
    /// </summary>
    public SortedDictionary<int, TerminalConfigurationSet> TerminalConfigurationSets = new SortedDictionary<int, TerminalConfigurationSet>();

    /// <summary>
    /// Writable parameters that Initialize collects for binary signal consumers; Reset compares
    /// their actual values with a terminal's block selection values.
    /// </summary>
    public Dictionary<IndexId, IParameter> BinarySignalConsumerParameters { get; } = new Dictionary<IndexId, IParameter>();
    public Dictionary<IndexId, IParameter> AnalogSignalConsumerParameters { get; } = new Dictionary<IndexId, IParameter>();
    /// <summary>
    /// Writable parameters from the capabilities' parameter bag; their new values arrive only
    /// through SetNewParameterBagValue and never carry a value text.
    /// </summary>
    public Dictionary<IndexId, IParameter> ParameterBag { get; } = new Dictionary<IndexId, IParameter>();

    /// <summary>
    /// Current device values keyed by IndexId. When an IndexId has no entry here, FillTransferList
    /// treats any new value for it as a change with a null OldValue.
    /// </summary>
    public SortedDictionary<IndexId, IParameterValue> ActualValues = new SortedDictionary<IndexId, IParameterValue>();

    /// <summary>
    /// Holds one pending value per IndexId; a later Set or Reset for the same IndexId replaces the
    /// earlier one.
    /// </summary>
    private Dictionary<IndexId, ConfigurationSetParameterValue> NewBinarySignalConsumerValues { get; } = new Dictionary<IndexId, ConfigurationSetParameterValue>();
    /// <summary>
    /// Display texts per consumer, keyed by enum value (the new value's device value converted to
    /// int), so FillTransferList can attach the text that belongs to whichever value is finally
    /// transferred.
    /// </summary>
    private Dictionary<IndexId, Dictionary<int, string>> NewBinarySignalConsumerValueTexts { get; } = new Dictionary<IndexId, Dictionary<int, string>>();

    private Dictionary<IndexId, ConfigurationSetParameterValue> NewAnalogSignalConsumerValues { get; } = new Dictionary<IndexId, ConfigurationSetParameterValue>();
    private Dictionary<IndexId, Dictionary<int, string>> NewAnalogSignalConsumerValueTexts { get; } = new Dictionary<IndexId, Dictionary<int, string>>();

    private Dictionary<IndexId, ConfigurationSetParameterValue> NewParameterBagValues { get; } = new Dictionary<IndexId, ConfigurationSetParameterValue>();

    public DeviceConfigurationSet(IDevice device, IDeviceCapabilities deviceCapabilities)
    {
        this.Device = device;
        this.DeviceCapabilities = deviceCapabilities;

        // Terminals are numbered from 1, so a device with CountOfTerminals 4 gets keys 1 to 4, and
        // zero terminals leave the dictionary empty.
        for (var i = 1; i <= deviceCapabilities.CountOfTerminals; i++)
        {
            var terminalCapabilities = deviceCapabilities.GetTerminalCapabilities(i);
            var terminalConfigurationSet = new TerminalConfigurationSet(this, terminalCapabilities);
            this.TerminalConfigurationSets.Add(i, terminalConfigurationSet);
        }
    }

    public IDevice Device { get; }
    public IDeviceCapabilities DeviceCapabilities { get; }

    public TerminalConfigurationSet GetTerminalConfigurationSet(int terminalNumber)
    {
        // Throws KeyNotFoundException for any number that the constructor did not add.
        return TerminalConfigurationSets[terminalNumber];
    }

    /// <summary>
    /// Initializes every terminal, then fills the three parameter dictionaries from the capability
    /// lists. A SubIndex of 0 or more names a single parameter; a negative SubIndex stands for the
    /// whole record at that Index, expanded through lxdObjectList. Dictionary.Add throws on a
    /// repeated IndexId, so an IndexId must not reach the same dictionary twice, and a second call
    /// with the same lists throws.
    /// </summary>
    public void Initialize(LXDObjectList lxdObjectList, IDeviceCapabilities deviceCapabilities,
                           bool supportsIoLinkMaster, GetParameterDelegate getParameter)
    {
        // The loop count comes from the deviceCapabilities argument, not the stored capabilities,
        // so it must not exceed the count the constructor used, or GetTerminalConfigurationSet
        // throws.
        for (var terminalNumber = 1; terminalNumber <= deviceCapabilities.CountOfTerminals; terminalNumber++)
        {
            var terminalConfigurationSet = this.GetTerminalConfigurationSet(terminalNumber);
            terminalConfigurationSet?.Initialize(this.Device, this.DeviceCapabilities,
                                                 lxdObjectList, supportsIoLinkMaster, getParameter);
        }

        // A null list is skipped, so a device without binary consumers leaves
        // BinarySignalConsumerParameters empty.
        if (deviceCapabilities.BinarySignalPoolConsumerList != null)
        {
            foreach (var indexId in deviceCapabilities.BinarySignalPoolConsumerList)
            {
                if (0 <= indexId.SubIndex)
                {
                    this.InitializeParameter(BinarySignalConsumerParameters, indexId, getParameter);
                }
                else
                {
                    this.InitializeParametersFromRecord(BinarySignalConsumerParameters, lxdObjectList, indexId.Index, getParameter);
                }
            }
        }
        if (deviceCapabilities.AnalogSignalPoolConsumerList != null)
        {
            foreach (var indexId in deviceCapabilities.AnalogSignalPoolConsumerList)
            {
                if (0 <= indexId.SubIndex)
                {
                    this.InitializeParameter(AnalogSignalConsumerParameters, indexId, getParameter);
                }
                else
                {
                    this.InitializeParametersFromRecord(AnalogSignalConsumerParameters, lxdObjectList, indexId.Index, getParameter);
                }
            }
        }

        if (deviceCapabilities.DeviceConfigurationSetParameterBag != null)
        {
            foreach (var indexId in deviceCapabilities.DeviceConfigurationSetParameterBag)
            {
                if (0 <= indexId.SubIndex)
                {
                    this.InitializeParameter(ParameterBag, indexId, getParameter);
                }
                else
                {
                    this.InitializeParametersFromRecord(ParameterBag, lxdObjectList, indexId.Index, getParameter);
                }
            }
        }
    }

    /// <summary>
    /// Skips parameters that getParameter cannot resolve and parameters without write access, so
    /// each dictionary holds only writable parameters.
    /// </summary>
    private void InitializeParameter(IDictionary<IndexId, IParameter> list, IndexId indexId, GetParameterDelegate getParameter)
    {
        var parameter = getParameter.Invoke(this.Device, indexId);
        if (parameter == null)
            return;
        if (!parameter.Attributes.HasWriteAccess())
            return;

        list.Add(indexId, parameter);
    }

    /// <summary>
    /// Adds every writable sub-object of the record at index. A missing object, or an object
    /// without a sub-object record, adds nothing.
    /// </summary>
    private void InitializeParametersFromRecord(IDictionary<IndexId, IParameter> list, LXDObjectList lxdObjectList, int index, GetParameterDelegate getParameter)
    {
        var lxdObject = lxdObjectList.GetObject(index);
        if (lxdObject?.SubObjectRecord == null)
            return;

        foreach (var lxdSubObject in lxdObject.SubObjectRecord.SubObjects)
        {
            // Only sub-indices 1 to 255 are looked up: for a record holding sub-objects 0, 1 and
            // 2, only (index, 1) and (index, 2) are tried.
            if (lxdSubObject.SubIndex != 0 && lxdSubObject.SubIndex >= 1 && lxdSubObject.SubIndex <= 255)
            {
                var indexId = new IndexId(index, lxdSubObject.SubIndex);
                var parameter = getParameter.Invoke(Device, indexId);
                if (parameter != null)
                {
                    if (parameter.Attributes.HasWriteAccess())
                    {
                        list.Add(indexId, parameter);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds reset values for each terminal that has capabilities and a matching TerminalFunction;
    /// a terminal with no function in terminalFunctionList is left untouched. A null mapping-valid
    /// flag does not block the reset; only an explicit false skips the terminal.
    /// </summary>
    public void Reset(IList<TerminalFunction> terminalFunctionList, GetParameterDelegate getParameter, CreateParameterValueDelegate createParameterValue, bool supportsIoLinkMaster)
    {
        for (var terminalNumber = 1; terminalNumber <= this.DeviceCapabilities.CountOfTerminals; terminalNumber++)
        {
            var terminalConfigurationSet = GetTerminalConfigurationSet(terminalNumber);
            var terminalCapabilities = terminalConfigurationSet?.TerminalCapabilities;
            if (terminalCapabilities != null)
            {
                var terminalFunction = GetTerminalFunction(terminalFunctionList, terminalNumber);
                if (terminalFunction != null)
                {
                    if (terminalFunction.InputMappingIsValid != null)
                    {
                        if (!terminalFunction.InputMappingIsValid.Value)
                        {
                            // Do not reset something that was not identified because it is in fault.
                            continue;
                        }
                    }
                    if (terminalFunction.OutputMappingIsValid != null)
                    {
                        if (!terminalFunction.OutputMappingIsValid.Value)
                        {
                            // Do not reset something that was not identified because it is in fault.
                            continue;
                        }
                    }

                    // The function selection goes back to the parameter's default device value,
                    // even when supportsIoLinkMaster is false.
                    if (terminalConfigurationSet.TerminalFunctionSelectionParameter != null)
                    {
                        terminalConfigurationSet.NewTerminalFunctionSelectionValue = createParameterValue(terminalConfigurationSet.TerminalFunctionSelectionParameter, null, terminalConfigurationSet.TerminalFunctionSelectionParameter.DefaultValue.DeviceValue, ParameterValuePurpose.Reset);
                    }
                    // Only with master support are sub-index 0 and every mapping entry set to
                    // device value 0, followed by the resets of the signal blocks, the consumers
                    // and the terminal itself.
                    if (supportsIoLinkMaster)
                    {
                        {
                            var parameter = getParameter(this.Device, terminalCapabilities.Input.MappingSubIndexZero);
                            var newParameterValue = createParameterValue(parameter, null, 0, ParameterValuePurpose.Reset);
                            terminalConfigurationSet.NewIoLinkInputMappingSubObjectZeroValue = newParameterValue;
                        }
                        foreach (IndexId mappingAddress in terminalCapabilities.Input.MappingAddressList)
                        {
                            var parameter = getParameter(this.Device, mappingAddress);
                            var newParameterValue = createParameterValue(parameter, null, 0, ParameterValuePurpose.Reset);
                            terminalConfigurationSet.SetNewIoLinkInputMappingValue(newParameterValue);
                        }
                        {
                            var parameter = getParameter(this.Device, terminalCapabilities.Output.MappingSubIndexZero);
                            var newParameterValue = createParameterValue(parameter, null, 0, ParameterValuePurpose.Reset);
                            terminalConfigurationSet.NewIoLinkOutputMappingSubObjectZeroValue = newParameterValue;
                        }
                        foreach (IndexId mappingAddress in terminalCapabilities.Output.MappingAddressList)
                        {
                            var parameter = getParameter(this.Device, mappingAddress);
                            var newParameterValue = createParameterValue(parameter, null, 0, ParameterValuePurpose.Reset);
                            terminalConfigurationSet.SetNewIoLinkOutputMappingValue(newParameterValue);
                        }

                        // Channel numbers are 1-based and run up to the block list's count, so a
                        // list of 3 blocks resets channels 1, 2 and 3.
                        for (int channelNumber = 1; channelNumber <= terminalCapabilities.Input.BinarySignalBlockList.Count; channelNumber++)
                        {
                            var channelConfigurationSet = terminalConfigurationSet.GetBinaryInputSignalBlockConfigurationSet(channelNumber);
                            channelConfigurationSet.Reset(createParameterValue);
                        }
                        // Consumers are reset only when their actual selection points at one of
                        // this terminal's input blocks; output blocks get no consumer reset.
                        ResetSignalConsumer(createParameterValue, BinarySignalConsumerParameters, terminalCapabilities.Input.BinarySignalBlockList);

                        for (int channelNumber = 1; channelNumber <= terminalCapabilities.Input.AnalogSignalBlockList.Count; channelNumber++)
                        {
                            var channelConfigurationSet = terminalConfigurationSet.GetAnalogInputSignalBlockConfigurationSet(channelNumber);
                            channelConfigurationSet.Reset(createParameterValue);
                        }
                        ResetSignalConsumer(createParameterValue, AnalogSignalConsumerParameters, terminalCapabilities.Input.AnalogSignalBlockList);

                        for (int channelNumber = 1; channelNumber <= terminalCapabilities.Output.BinarySignalBlockList.Count; channelNumber++)
                        {
                            var channelConfigurationSet = terminalConfigurationSet.GetBinaryOutputSignalBlockConfigurationSet(channelNumber);
                            channelConfigurationSet.Reset(createParameterValue);
                        }

                        for (int channelNumber = 1; channelNumber <= terminalCapabilities.Output.AnalogSignalBlockList.Count; channelNumber++)
                        {
                            var channelConfigurationSet = terminalConfigurationSet.GetAnalogOutputSignalBlockConfigurationSet(channelNumber);
                            channelConfigurationSet.Reset(createParameterValue);
                        }

                        // The terminal's own reset runs last, after all of its channel blocks.
                        terminalConfigurationSet.Reset(createParameterValue);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the first non-null entry whose TerminalNumber matches, or null; null entries in the
    /// list are skipped.
    /// </summary>
    private TerminalFunction GetTerminalFunction(IEnumerable<TerminalFunction> terminalFunctionList, int terminalNumber)
    {
        foreach (var function in terminalFunctionList)
        {
            if (function != null)
            {
                if (function.TerminalNumber == terminalNumber)
                {
                    return function;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Chooses the pending dictionary by where the IndexId is registered, binary first, and stores
    /// a Reset value holding the parameter's default device value. An IndexId found in neither
    /// dictionary is ignored. Any text recorded earlier for that consumer stays in its text
    /// dictionary.
    /// </summary>
    private void ResetDestinationUsage(CreateParameterValueDelegate createParameterValue, IndexId indexId, IParameter parameter)
    {
        Dictionary<IndexId, ConfigurationSetParameterValue> newSignalConsumerValues = null;
        if (BinarySignalConsumerParameters.ContainsKey(indexId))
        {
            newSignalConsumerValues = this.NewBinarySignalConsumerValues;
        }
        else if (AnalogSignalConsumerParameters.ContainsKey(indexId))
        {
            newSignalConsumerValues = this.NewAnalogSignalConsumerValues;
        }
        if (newSignalConsumerValues != null)
        {
            var newSignalConsumerValue = createParameterValue(parameter, null, parameter.DefaultValue.DeviceValue, ParameterValuePurpose.Reset);
            newSignalConsumerValues[indexId] = newSignalConsumerValue;
        }
    }

    /// <summary>
    /// Scans every consumer of this kind on the whole device, not only those of one terminal. A
    /// consumer is reset when its actual device value, converted to int, equals some block's
    /// DestinationUsageSelectionValue. For example, an actual value of 3 is reset if any block has
    /// selection value 3, and a value of 7 with no such block keeps its pending value. Consumers
    /// without an actual value, and those whose value does not convert to int, are skipped.
    /// </summary>
    private void ResetSignalConsumer(CreateParameterValueDelegate createParameterValue, IDictionary<IndexId, IParameter> signalConsumerList, IList<InputSignalBlock> inputSignalBlockList)
    {
        foreach (var xpair in signalConsumerList)
        {
            if (this.ActualValues.TryGetValue(xpair.Key, out var actualValue))
            {
                try
                {
                    bool found = false;
                    var destinationUsageSelectionValue = Convert.ToInt32(actualValue.DeviceValue);
                    foreach (var inputSignalBlock in inputSignalBlockList)
                    {
                        if (inputSignalBlock.DestinationUsageSelectionValue == destinationUsageSelectionValue)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (found)
                    {
                        ResetDestinationUsage(createParameterValue, xpair.Key, xpair.Value);
                    }
                }
                catch { }
            }
        }
    }

    /// <summary>
    /// Stores the value under its parameter's IndexId and records newValueText under the value's
    /// enum number; a null value, or a parameter Id that is not an IndexId, changes nothing. The
    /// text dictionary is created even when newValueText is null. Texts for other enum values are
    /// kept, so choosing 2 and then 5 keeps both entries, and FillTransferList later picks the one
    /// for the stored value.
    /// </summary>
    public void SetNewBinarySignalConsumerValue(ConfigurationSetParameterValue? newParameterValue, string? newValueText, CreateParameterValueDelegate createParameterValue)
    {
        if (newParameterValue == null)
        {
            return;
        }

        if (!(newParameterValue.Parameter.Id is IndexId indexId))
        {
            return;
        }

        NewBinarySignalConsumerValues[indexId] = newParameterValue;

        if (!NewBinarySignalConsumerValueTexts.ContainsKey(indexId))
        {
            NewBinarySignalConsumerValueTexts.Add(indexId, new Dictionary<int, string>());
        }
        var valueTextPerEnumValueDictionary = NewBinarySignalConsumerValueTexts[indexId];
        if (newValueText == null)
        {
            return;
        }
        try
        {
            // A device value that does not convert to int keeps the stored value but records no
            // text for it.
            var enumValue = Convert.ToInt32(newParameterValue.DeviceValue);
            valueTextPerEnumValueDictionary[enumValue] = newValueText;
        }
        catch
        {
        }
    }

    private void DisconnectOtherSignalConsumerWithSameSelection(IParameterValue newParameterValue, IndexId indexId, Dictionary<IndexId, IParameter> signalConsumerParameters, Dictionary<IndexId, ConfigurationSetParameterValue> newSignalConsumerValues, CreateParameterValueDelegate createParameterValue)
    {
        try
        {
            var enumValue = Convert.ToInt32(newParameterValue.DeviceValue);
            foreach (var signalConsumerIndexId in signalConsumerParameters.Keys)
            {
                if (indexId.Equals(signalConsumerIndexId))
                {
                    continue;
                }
                if (!ActualValues.TryGetValue(signalConsumerIndexId, out var actualValue))
                {
                    continue;
                }
                var connectedTo = Convert.ToInt32(actualValue.DeviceValue);
                if (connectedTo == enumValue)
                {
                    if (connectedTo != 0)
                    {
                        var parameter = signalConsumerParameters[signalConsumerIndexId];
                        if (parameter?.DefaultValue != null)
                        {
                            var disconnectedValue = createParameterValue(parameter, null, 0, ParameterValuePurpose.New);
                            if (disconnectedValue.IsValid)
                            {
                                newSignalConsumerValues[signalConsumerIndexId] = disconnectedValue;
                            }
                        }
                    }
                }
            }
        }
        catch { }
    }

    /// <summary>
    /// Follows the same steps as SetNewBinarySignalConsumerValue, using the analog dictionaries.
    /// </summary>
    public void SetNewAnalogSignalConsumerValue(ConfigurationSetParameterValue? newParameterValue, string? newValueText, CreateParameterValueDelegate createParameterValue)
    {
        if (newParameterValue == null)
        {
            return;
        }

        if (!(newParameterValue.Parameter.Id is IndexId indexId))
        {
            return;
        }

        NewAnalogSignalConsumerValues[indexId] = newParameterValue;

        if (!NewAnalogSignalConsumerValueTexts.ContainsKey(indexId))
        {
            NewAnalogSignalConsumerValueTexts.Add(indexId, new Dictionary<int, string>());
        }
        var valueTextPerEnumValueDictionary = NewAnalogSignalConsumerValueTexts[indexId];
        if (newValueText == null)
        {
            return;
        }
        try
        {
            var enumValue = Convert.ToInt32(newParameterValue.DeviceValue);
            valueTextPerEnumValueDictionary[enumValue] = newValueText;
        }
        catch
        {
        }
    }

    public void SetErrorMessage(string errorMessage)
    {
        ErrorMessage = errorMessage;
    }

    public string? ErrorMessage { get; private set; }

    /// <summary>
    /// Ignores null values and ids that are not an IndexId; a later call for the same IndexId
    /// replaces the earlier value.
    /// </summary>
    public void SetNewParameterBagValue(ConfigurationSetParameterValue? newParameterValue)
    {
        if (newParameterValue == null)
        {
            return;
        }

        if (!(newParameterValue.Parameter.Id is IndexId indexId))
        {
            return;
        }

        NewParameterBagValues[indexId] = newParameterValue;
    }

    /// <summary>
    /// Adds changed values to transferList and a matching ParameterChange to parameterChangeList,
    /// in this order: all terminals, then binary consumers, analog consumers and the parameter bag.
    /// A null transferList adds nothing to either list. Consumer changes are tagged
    /// DestinationUsage and bag changes Common.
    /// </summary>
    public void FillTransferList(List<IParameterValue>? transferList, List<ParameterChange> parameterChangeList, CreateParameterValueDelegate createParameterValue)
    {
        if (transferList == null)
        {
            return;
        }

        for (var terminalIndex = 1; terminalIndex <= this.DeviceCapabilities.CountOfTerminals; terminalIndex++)
        {
            var terminalConfigurationSet = GetTerminalConfigurationSet(terminalIndex);
            terminalConfigurationSet?.FillTransferList(transferList, parameterChangeList, createParameterValue);
        }

        FillTransferList(NewBinarySignalConsumerValues, NewBinarySignalConsumerValueTexts, transferList, parameterChangeList, ParameterChange.ParameterValueRole.DestinationUsage);
        FillTransferList(NewAnalogSignalConsumerValues, NewAnalogSignalConsumerValueTexts, transferList, parameterChangeList, ParameterChange.ParameterValueRole.DestinationUsage);
        FillTransferList(NewParameterBagValues, null, transferList, parameterChangeList, ParameterChange.ParameterValueRole.Common);
    }

    /// <summary>
    /// A value is added only when ActualValues has no entry for its IndexId or CompareDeviceValue
    /// reports a difference. Equal device values are dropped, even when the pending value came from
    /// Reset. For example, actual 4 and new 4 adds nothing, while actual 4 and new 0 adds the value
    /// with OldValue 4.
    /// </summary>
    private void FillTransferList(Dictionary<IndexId, ConfigurationSetParameterValue> parameterValueList, Dictionary<IndexId, Dictionary<int, string>>? newValueTexts, IList<IParameterValue> transferList, List<ParameterChange> parameterChangeList, ParameterChange.ParameterValueRole role)
    {
        foreach (var indexId in parameterValueList.Keys)
        {
            var newParameterValue = parameterValueList[indexId];
            if (newParameterValue != null)
            {
                if (!this.ActualValues.TryGetValue(indexId, out var actualValue) || actualValue.CompareDeviceValue(newParameterValue) != 0)
                {
                    transferList.Add(newParameterValue);
                    string? newValueText = null;
                    try
                    {
                        // The text lookup needs both a text dictionary for this IndexId and an
                        // entry for the new device value. Otherwise, or when the value does not
                        // convert to int, NewValueText stays null.
                        if (newValueTexts != null && newValueTexts.ContainsKey(indexId))
                        {
                            var enumValue = Convert.ToInt32(newParameterValue.DeviceValue);
                            newValueTexts[indexId].TryGetValue(enumValue, out newValueText);
                        }
                    }
                    catch { }
                    // OldValue is the actual value, or null when ActualValues had no entry.
                    var parameterChange = new ParameterChange(newParameterValue.Parameter, role)
                    {
                        OldValue = actualValue,
                        NewValue = newParameterValue,
                        NewValueText = newValueText
                    };
                    parameterChangeList.Add(parameterChange);
                }
            }
        }
    }
}
