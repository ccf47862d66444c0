/*
 * Holds the editable configuration of one terminal and turns it into an ordered list of values to
 * write to a device. The constructor builds one SignalBlockConfigurationSet per binary/analog
 * input/output block listed in the terminal capabilities, keyed by a 1-based block index.
 * Initialize resolves parameters through the supplied delegate: the terminal function selection
 * parameter always, and, only when an IO-Link master is supported, every signal block, the
 * configured vendor/device id parameters and the other writable parameters of the record at
 * ConfigurationIndex. Reset and the SetNew… methods fill the "new" values. FillTransferList then
 * appends only the values whose device value differs from the actual one, recording each
 * difference as a ParameterChange. Initialize therefore has to run before Reset,
 * GetParametersToRead and FillTransferList can see the vendor id, device id and other terminal
 * parameters.
 */
namespace Engineering.Model.IoLink
{
    using System;
    using System.Collections.Generic;

    using Iodd.Abstractions;

    using Lanrovel.Model.Device;
    using Lanrovel.Model.Parameter;

    using DorsaVo;

    /// <summary>
    /// Instances are created per terminal with a device configuration set that supplies the actual
    /// values, which FillTransferList compares against.
    /// </summary>
    public class TerminalConfigurationSet
    {
        /// <summary>
        /// Public field that Reset sets to the default of the vendor id parameter; FillTransferList
        /// writes it only when it is non-null and the vendor id parameter has an IndexId.
        /// </summary>
        public ConfigurationSetParameterValue NewVendorIdValue;

        /// <summary>
        /// Same role as NewVendorIdValue, for the configured device id parameter.
        /// </summary>
        public ConfigurationSetParameterValue NewDeviceIdValue;

        #region member fields
        /// <summary>
        /// Binary input block sets, keyed 1..Count, where key n holds the block at list position
        /// n-1 of Input.BinarySignalBlockList; the four Get… methods and all loops use this same
        /// 1-based key.
        /// </summary>
        private readonly SortedDictionary<int, SignalBlockConfigurationSet> binaryInputSignalBlockConfigurationSets = new SortedDictionary<int, SignalBlockConfigurationSet>();

        private readonly SortedDictionary<int, SignalBlockConfigurationSet> binaryOutputSignalBlockConfigurationSets = new SortedDictionary<int, SignalBlockConfigurationSet>();

        private readonly SortedDictionary<int, SignalBlockConfigurationSet> analogInputSignalBlockConfigurationSets = new SortedDictionary<int, SignalBlockConfigurationSet>();

        private readonly SortedDictionary<int, SignalBlockConfigurationSet> analogOutputSignalBlockConfigurationSets = new SortedDictionary<int, SignalBlockConfigurationSet>();
        #endregion member fields

        #region member properties
        /// <summary>
        /// Actual input mapping entries keyed by address; an address missing here is treated as "no
        /// actual value", so its new mapping entry is always transferred.
        /// </summary>
        public SortedDictionary<IndexId, IParameterValue> ActualIoLinkInputMappingValues { get; } = new SortedDictionary<IndexId, IParameterValue>();

        /// <summary>
        /// Actual output mapping entries, used the same way as ActualIoLinkInputMappingValues for
        /// the output direction.
        /// </summary>
        public SortedDictionary<IndexId, IParameterValue> ActualIoLinkOutputMappingValues { get; } = new SortedDictionary<IndexId, IParameterValue>();
        #endregion member properties

        /// <summary>
        /// Creates every signal block set up front. Input blocks get the input block and a null
        /// output block; output blocks get the reverse. The lists are read here without null
        /// checks, so Input, Output and their four block lists must exist when the object is
        /// constructed.
        /// </summary>
        public TerminalConfigurationSet(DeviceConfigurationSet deviceConfigurationSet, ITerminalCapabilities terminalCapabilities)
        {
            this.DeviceConfigurationSet = deviceConfigurationSet;
            this.TerminalCapabilities = terminalCapabilities;

            // Example: three binary input blocks give keys 1, 2 and 3 for list entries 0, 1 and 2;
            // a key outside 1..Count is never added.
            for (int blockIndex = 1; blockIndex <= terminalCapabilities.Input.BinarySignalBlockList.Count; blockIndex++)
            {
                InputSignalBlock inputSignalBlock = terminalCapabilities.Input.BinarySignalBlockList[blockIndex - 1];
                // The block set receives this terminal as its owner, next to the shared device
                // configuration set.
                SignalBlockConfigurationSet signalBlockConfigurationSet = new SignalBlockConfigurationSet(this.DeviceConfigurationSet, this, inputSignalBlock, null);
                this.binaryInputSignalBlockConfigurationSets.Add(blockIndex, signalBlockConfigurationSet);
            }

            for (int blockIndex = 1; blockIndex <= terminalCapabilities.Output.BinarySignalBlockList.Count; blockIndex++)
            {
                OutputSignalBlock outputSignalBlock = terminalCapabilities.Output.BinarySignalBlockList[blockIndex - 1];
                SignalBlockConfigurationSet signalBlockConfigurationSet = new SignalBlockConfigurationSet(this.DeviceConfigurationSet, this, null, outputSignalBlock);
                this.binaryOutputSignalBlockConfigurationSets.Add(blockIndex, signalBlockConfigurationSet);
            }

            for (int blockIndex = 1; blockIndex <= terminalCapabilities.Input.AnalogSignalBlockList.Count; blockIndex++)
            {
                InputSignalBlock inputSignalBlock = terminalCapabilities.Input.AnalogSignalBlockList[blockIndex - 1];
                SignalBlockConfigurationSet signalBlockConfigurationSet = new SignalBlockConfigurationSet(this.DeviceConfigurationSet, this, inputSignalBlock, null);
                this.analogInputSignalBlockConfigurationSets.Add(blockIndex, signalBlockConfigurationSet);
            }

            for (int blockIndex = 1; blockIndex <= terminalCapabilities.Output.AnalogSignalBlockList.Count; blockIndex++)
            {
                OutputSignalBlock outputSignalBlock = terminalCapabilities.Output.AnalogSignalBlockList[blockIndex - 1];
                SignalBlockConfigurationSet signalBlockConfigurationSet = new SignalBlockConfigurationSet(this.DeviceConfigurationSet, this, null, outputSignalBlock);
                this.analogOutputSignalBlockConfigurationSets.Add(blockIndex, signalBlockConfigurationSet);
            }
        }
        public DeviceConfigurationSet DeviceConfigurationSet { get; }

        public ITerminalCapabilities TerminalCapabilities { get; }

        /// <summary>
        /// Only stored here; no method in this class reads it.
        /// </summary>
        public IoLinkDeviceDescription IoLinkDeviceDescription { get; set; }

        /// <summary>
        /// Set by Initialize only when the capabilities name a function selection address; it stays
        /// null otherwise and is then left out of GetParametersToRead.
        /// </summary>
        public IParameter TerminalFunctionSelectionParameter { get; set; }

        /// <summary>
        /// Written last in FillTransferList. Its parameter id also excludes that address from the
        /// generic other-value loop, so the value is never sent twice.
        /// </summary>
        public ConfigurationSetParameterValue NewTerminalFunctionSelectionValue { get; set; }

        /// <summary>
        /// Actual value of sub-object 0 of the input mapping. Null is treated like a differing
        /// value, so it forces a rewrite of sub-object 0.
        /// </summary>
        public IParameterValue ActualIoLinkInputMappingSubObjectZeroValue { get; set; }

        public IParameterValue ActualIoLinkOutputMappingSubObjectZeroValue { get; set; }

        public ConfigurationSetParameterValue NewIoLinkInputMappingSubObjectZeroValue { get; set; }

        /// <summary>
        /// Integer form of the new input sub-object 0 value. Any exception is mapped to 0: a null
        /// property (NullReferenceException), a non-numeric DeviceValue (FormatException) or a
        /// value beyond Int32 (OverflowException). A 0 result means the new value is not appended
        /// after the mapping entries.
        /// </summary>
        public int NewIoLinkInputMappingSubObjectZeroDeviceValue
        {
            get
            {
                try
                {
                    return Convert.ToInt32(this.NewIoLinkInputMappingSubObjectZeroValue.DeviceValue);
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// New sub-object 0 value for the output mapping. Without it, output mapping entries are
        /// still transferred, but with no sub-object 0 writes around them.
        /// </summary>
        public ConfigurationSetParameterValue NewIoLinkOutputMappingSubObjectZeroValue { get; set; }

        /// <summary>
        /// Same conversion as the input counterpart: for example, DeviceValue "4" gives 4, while an
        /// unconvertible value gives 0.
        /// </summary>
        public int NewIoLinkOutputMappingSubObjectZeroDeviceValue
        {
            get
            {
                try
                {
                    return Convert.ToInt32(this.NewIoLinkOutputMappingSubObjectZeroValue.DeviceValue);
                }
                catch
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// New input mapping entries keyed by address; FillTransferListWithIoLinkMappingEntries
        /// reads them in the order of the capabilities' MappingAddressList, not in key order.
        /// </summary>
        private readonly SortedDictionary<IndexId, ConfigurationSetParameterValue> newIoLinkInputMappingValueList = new SortedDictionary<IndexId, ConfigurationSetParameterValue>();

        private readonly SortedDictionary<IndexId, ConfigurationSetParameterValue> newIoLinkOutputMappingValueList = new SortedDictionary<IndexId, ConfigurationSetParameterValue>();

        /// <summary>
        /// Validates a mapping value and stores it under its IndexId. A later call for the same
        /// address replaces the earlier value, so the last call wins.
        /// </summary>
        private void SetNewIoLinkMappingValue(ConfigurationSetParameterValue parameterValue, SortedDictionary<IndexId, ConfigurationSetParameterValue> newMappingValueList)
        {
            // A null value, a null Parameter or a null Id all reach this check through the
            // null-conditional chain and throw ArgumentNullException.
            if (null == parameterValue?.Parameter?.Id)
            {
                throw new ArgumentNullException(nameof(parameterValue));
            }

            // Ids of any other type than IndexId are rejected with ArgumentException.
            if (!(parameterValue.Parameter.Id is IndexId parameterId))
            {
                throw new ArgumentException(nameof(parameterValue));
            }

            if (newMappingValueList.ContainsKey(parameterId))
            {
                newMappingValueList[parameterId] = parameterValue;
            }
            else
            {
                newMappingValueList.Add(parameterId, parameterValue);
            }
        }

        public void SetNewIoLinkInputMappingValue(ConfigurationSetParameterValue parameterValue)
        {
            this.SetNewIoLinkMappingValue(parameterValue, this.newIoLinkInputMappingValueList);
        }

        public void SetNewIoLinkOutputMappingValue(ConfigurationSetParameterValue parameterValue)
        {
            this.SetNewIoLinkMappingValue(parameterValue, this.newIoLinkOutputMappingValueList);
        }

        /// <summary>
        /// Throws KeyNotFoundException for any index outside 1..Count of the matching capabilities
        /// list, for example 0.
        /// </summary>
        public SignalBlockConfigurationSet GetBinaryInputSignalBlockConfigurationSet(int blockIndex)
        {
            return this.binaryInputSignalBlockConfigurationSets[blockIndex];
        }

        public SignalBlockConfigurationSet GetBinaryOutputSignalBlockConfigurationSet(int blockIndex)
        {
            return this.binaryOutputSignalBlockConfigurationSets[blockIndex];
        }

        public SignalBlockConfigurationSet GetAnalogInputSignalBlockConfigurationSet(int blockIndex)
        {
            return this.analogInputSignalBlockConfigurationSets[blockIndex];
        }

        public SignalBlockConfigurationSet GetAnalogOutputSignalBlockConfigurationSet(int blockIndex)
        {
            return this.analogOutputSignalBlockConfigurationSets[blockIndex];
        }

        /// <summary>
        /// Resolved in InitializePortConfigurationParameter, so it stays null if Initialize ran
        /// without IO-Link master support or the capabilities have no vendor id address.
        /// </summary>
        public IParameter VendorIdConfigurationParameter { get; private set; }

        public IParameter DeviceIdConfigurationParameter { get; private set; }

        /// <summary>
        /// Writable, non-factory parameters of the configuration record, excluding the vendor and
        /// device id addresses; rebuilt on each initialization.
        /// </summary>
        private readonly SortedDictionary<IndexId, IParameter> otherTerminalRelatedParameter = new SortedDictionary<IndexId, IParameter>();

        /// <summary>
        /// New values for other terminal parameters, filled by Reset and SetNewConfigurationValue;
        /// FillTransferList walks it in dictionary order.
        /// </summary>
        private readonly Dictionary<IndexId, IParameterValue> newOtherTerminalRelatedValues = new Dictionary<IndexId, IParameterValue>();

        /// <summary>
        /// Discards all pending other-parameter values, then sets the vendor id, the device id and
        /// every other terminal parameter to its default device value with purpose Reset. Mapping
        /// entries, signal blocks and the function selection value are not touched.
        /// </summary>
        public void Reset(CreateParameterValueDelegate createParameterValue)
        {
            this.newOtherTerminalRelatedValues.Clear();

            // Skipped when the parameter was never resolved, so NewVendorIdValue keeps whatever it
            // held before.
            if (this.VendorIdConfigurationParameter != null)
            {
                this.NewVendorIdValue = createParameterValue(this.VendorIdConfigurationParameter, null, this.VendorIdConfigurationParameter.DefaultValue.DeviceValue,
                    ParameterValuePurpose.Reset);
            }

            if (this.DeviceIdConfigurationParameter != null)
            {
                this.NewDeviceIdValue = createParameterValue(this.DeviceIdConfigurationParameter, null, this.DeviceIdConfigurationParameter.DefaultValue.DeviceValue,
                    ParameterValuePurpose.Reset);
            }

            foreach (IndexId parameterId in this.otherTerminalRelatedParameter.Keys)
            {
                IParameter parameter = this.otherTerminalRelatedParameter[parameterId];
                ConfigurationSetParameterValue parameterValue = createParameterValue(parameter, null, parameter.DefaultValue.DeviceValue, ParameterValuePurpose.Reset);
                if (this.newOtherTerminalRelatedValues.ContainsKey(parameterId))
                {
                    this.newOtherTerminalRelatedValues[parameterId] = parameterValue;
                }
                else
                {
                    this.newOtherTerminalRelatedValues.Add(parameterId, parameterValue);
                }
            }
        }

        /// <summary>
        /// Stores a new value for any IndexId, including addresses not in
        /// otherTerminalRelatedParameter. A value whose id is not an IndexId is ignored without
        /// error, and a null value or Parameter throws NullReferenceException.
        /// </summary>
        public void SetNewConfigurationValue(ConfigurationSetParameterValue newParameterValue)
        {
            if (!(newParameterValue.Parameter.Id is IndexId address))
            {
                return;
            }

            // Replaces an existing entry so the latest value for an address wins.
            if (this.newOtherTerminalRelatedValues.ContainsKey(address))
            {
                this.newOtherTerminalRelatedValues[address] = newParameterValue;
            }
            else
            {
                this.newOtherTerminalRelatedValues.Add(address, newParameterValue);
            }
        }
        /// <summary>
        /// The function selection parameter is resolved in every case. Everything else, including
        /// the vendor/device id and other terminal parameters, is set up only when
        /// supportsIoLinkMaster is true.
        /// </summary>
        public void Initialize(IDevice device, IDeviceCapabilities deviceCapabilities, LXDObjectList lxdObjectList, bool supportsIoLinkMaster, GetParameterDelegate getParameter)
        {
            // ReSharper disable once InvertIf
            if (TerminalCapabilities.TerminalFunctionSelectionAddress != null)
            {
                TerminalFunctionSelectionParameter = getParameter(device, TerminalCapabilities.TerminalFunctionSelectionAddress);
            }

            if (supportsIoLinkMaster)
            {
                if (this.TerminalCapabilities.Input.BinarySignalBlockList != null)
                {
                    for (int blockIndex = 1; blockIndex <= this.TerminalCapabilities.Input.BinarySignalBlockList.Count; blockIndex++)
                    {
                        SignalBlockConfigurationSet signalBlockConfigurationSet = this.GetBinaryInputSignalBlockConfigurationSet(blockIndex);
                        // Each block kind gets its own parameter count from the device
                        // capabilities; the blocks are initialized in the order binary in, analog
                        // in, binary out, analog out.
                        signalBlockConfigurationSet.Initialize(device, deviceCapabilities, lxdObjectList, getParameter, deviceCapabilities.CountOfBinaryInputSignalBlockParameters);
                    }
                }

                if (this.TerminalCapabilities.Input.AnalogSignalBlockList != null)
                {
                    for (int blockIndex = 1; blockIndex <= this.TerminalCapabilities.Input.AnalogSignalBlockList.Count; blockIndex++)
                    {
                        SignalBlockConfigurationSet signalBlockConfigurationSet = this.GetAnalogInputSignalBlockConfigurationSet(blockIndex);
                        signalBlockConfigurationSet.Initialize(device, deviceCapabilities, lxdObjectList, getParameter, deviceCapabilities.CountOfAnalogInputSignalBlockParameters);
                    }
                }

                if (this.TerminalCapabilities.Output.BinarySignalBlockList != null)
                {
                    for (int blockIndex = 1; blockIndex <= this.TerminalCapabilities.Output.BinarySignalBlockList.Count; blockIndex++)
                    {
                        SignalBlockConfigurationSet signalBlockConfigurationSet = this.GetBinaryOutputSignalBlockConfigurationSet(blockIndex);
                        signalBlockConfigurationSet.Initialize(device, deviceCapabilities, lxdObjectList, getParameter, deviceCapabilities.CountOfBinaryOutputSignalBlockParameters);
                    }
                }

                if (this.TerminalCapabilities.Output.AnalogSignalBlockList != null)
                {
                    for (int blockIndex = 1; blockIndex <= this.TerminalCapabilities.Output.AnalogSignalBlockList.Count; blockIndex++)
                    {
                        SignalBlockConfigurationSet signalBlockConfigurationSet = this.GetAnalogOutputSignalBlockConfigurationSet(blockIndex);
                        signalBlockConfigurationSet.Initialize(device, deviceCapabilities, lxdObjectList, getParameter, deviceCapabilities.CountOfAnalogOutputSignalBlockParameters);
                    }
                }

                // Runs after the signal blocks have been initialized.
                this.InitializePortConfigurationParameter(device, lxdObjectList, getParameter);
            }
        }

        /// <summary>
        /// Resolves the vendor and device id parameters and puts their addresses on an ignore list.
        /// The record scan then leaves them out of otherTerminalRelatedParameter, so they are
        /// handled only through their dedicated properties.
        /// </summary>
        private void InitializePortConfigurationParameter(IDevice device, LXDObjectList lxdObjectList, GetParameterDelegate getParameter)
        {
            List<IndexId> ignoreRelatedParameterAddressList = new List<IndexId>();

            if (this.TerminalCapabilities.ConfiguredVendorIdAddress != null)
            {
                ignoreRelatedParameterAddressList.Add(this.TerminalCapabilities.ConfiguredVendorIdAddress);
                this.VendorIdConfigurationParameter = getParameter(device, this.TerminalCapabilities.ConfiguredVendorIdAddress);
            }

            if (this.TerminalCapabilities.ConfiguredDeviceIdAddress != null)
            {
                ignoreRelatedParameterAddressList.Add(this.TerminalCapabilities.ConfiguredDeviceIdAddress);
                this.DeviceIdConfigurationParameter = getParameter(device, this.TerminalCapabilities.ConfiguredDeviceIdAddress);
            }

            // Clearing first lets Initialize run again: without it, list.Add would throw
            // ArgumentException for addresses that were already loaded.
            this.otherTerminalRelatedParameter.Clear();
            InitializeParametersFromRecordRange(device, this.otherTerminalRelatedParameter, lxdObjectList, this.TerminalCapabilities.ConfigurationIndex,
                ignoreRelatedParameterAddressList, getParameter);
        }

        /// <summary>
        /// Loads all parameter of a given record range (LXD) into list
        /// </summary>
        private void InitializeParametersFromRecordRange(IDevice device, IDictionary<IndexId, IParameter> list, LXDObjectList lxdObjectList, int index,
            IList<IndexId> ignoreList, GetParameterDelegate getParameter)
        {
            // A missing object or an object without a record sub-object adds nothing, which leaves
            // the list empty.
            LXDObject lxdObject = lxdObjectList.GetObject(index);

            if (lxdObject?.SubObjectRecord == null)
            {
                return;
            }

            LXDSingleRecordSubObject[] subObjectArray = lxdObject.SubObjectRecord.SubObjects;

            foreach (LXDSingleRecordSubObject lxdSubObject in subObjectArray)
            {
                // Keeps only sub-indices 1 to 255, except 0x1A; everything else is skipped.
                if ((0 == lxdSubObject.SubIndex) || (0x001 > lxdSubObject.SubIndex) || (0xFF < lxdSubObject.SubIndex) || (0x1A == lxdSubObject.SubIndex))
                {
                    continue;
                }

                // The address combines the record index with the entry's sub-index, so it matches
                // the ids used for the vendor/device id ignore list.
                IndexId relatedParameterAddress = new IndexId(index, lxdSubObject.SubIndex);

                if ((ignoreList != null) && ignoreList.Contains(relatedParameterAddress))
                {
                    continue;
                }

                IParameter relatedParameter = getParameter(device, relatedParameterAddress);

                // Keeps only resolved parameters that have write access and lack the
                // FactoryParameter flag. A duplicate sub-index in the record would make Add throw.
                if ((relatedParameter != null) && relatedParameter.Attributes.HasWriteAccess() && (0 == (relatedParameter.Attributes & ParameterAttributes.FactoryParameter)))
                {
                    list.Add(relatedParameterAddress, relatedParameter);
                }
            }
        }

        /// <summary>
        /// Builds the list of parameters to read in this order: function selection, signal blocks
        /// (binary in, analog in, binary out, analog out), vendor id, device id, then the other
        /// terminal parameters. Without IO-Link master support, at most the function selection
        /// parameter is returned.
        /// </summary>
        public IList<IParameter> GetParametersToRead(bool supportsIoLinkMaster)
        {
            List<IParameter> parameterToReadList = new List<IParameter>();

            // ReSharper disable once InvertIf
            if (this.TerminalFunctionSelectionParameter != null)
            {
                parameterToReadList.Add(this.TerminalFunctionSelectionParameter);
            }

            if (supportsIoLinkMaster)
            {
                // Lists that are null are skipped here, unlike in the constructor.
                if (this.TerminalCapabilities.Input?.BinarySignalBlockList != null)
                {
                    for (int blockIndex = 1; blockIndex <= this.TerminalCapabilities.Input.BinarySignalBlockList.Count; blockIndex++)
                    {
                        SignalBlockConfigurationSet signalBlockConfigurationSet = this.GetBinaryInputSignalBlockConfigurationSet(blockIndex);
                        if (signalBlockConfigurationSet != null)
                        {
                            parameterToReadList.AddRange(signalBlockConfigurationSet.GetParameterToRead());
                        }
                    }
                }

                if (this.TerminalCapabilities.Input?.AnalogSignalBlockList != null)
                {
                    for (int blockIndex = 1; blockIndex <= this.TerminalCapabilities.Input.AnalogSignalBlockList.Count; blockIndex++)
                    {
                        SignalBlockConfigurationSet signalBlockConfigurationSet = this.GetAnalogInputSignalBlockConfigurationSet(blockIndex);
                        if (signalBlockConfigurationSet != null)
                        {
                            parameterToReadList.AddRange(signalBlockConfigurationSet.GetParameterToRead());
                        }
                    }
                }

                if (this.TerminalCapabilities.Output?.BinarySignalBlockList != null)
                {
                    for (int blockIndex = 1; blockIndex <= this.TerminalCapabilities.Output.BinarySignalBlockList.Count; blockIndex++)
                    {
                        SignalBlockConfigurationSet signalBlockConfigurationSet = this.GetBinaryOutputSignalBlockConfigurationSet(blockIndex);
                        if (signalBlockConfigurationSet != null)
                        {
                            parameterToReadList.AddRange(signalBlockConfigurationSet.GetParameterToRead());
                        }
                    }
                }

                if (this.TerminalCapabilities.Output?.AnalogSignalBlockList != null)
                {
                    for (int blockIndex = 1; blockIndex <= this.TerminalCapabilities.Output.AnalogSignalBlockList.Count; blockIndex++)
                    {
                        SignalBlockConfigurationSet signalBlockConfigurationSet = this.GetAnalogOutputSignalBlockConfigurationSet(blockIndex);
                        if (signalBlockConfigurationSet != null)
                        {
                            parameterToReadList.AddRange(signalBlockConfigurationSet.GetParameterToRead());
                        }
                    }
                }

                if (this.VendorIdConfigurationParameter != null)
                {
                    parameterToReadList.Add(this.VendorIdConfigurationParameter);
                }

                if (this.DeviceIdConfigurationParameter != null)
                {
                    parameterToReadList.Add(this.DeviceIdConfigurationParameter);
                }

                if (this.otherTerminalRelatedParameter != null && 0 < this.otherTerminalRelatedParameter.Count)
                {
                    parameterToReadList.AddRange(this.otherTerminalRelatedParameter.Values);
                }
            }

            return parameterToReadList;
        }

        /// <summary>
        /// Appends values in a fixed order: mapping entries, signal blocks (binary in, analog in,
        /// binary out, analog out), vendor id, device id, other terminal values, and the function
        /// selection last. transferList receives the values to write, and parameterChangeList
        /// receives one old/new pair per transferred value.
        /// </summary>
        public void FillTransferList(List<IParameterValue> transferList, List<ParameterChange> parameterChangeList, CreateParameterValueDelegate createParameterValue)
        {
            FillTransferListWithIoLinkMappingEntries(transferList, parameterChangeList, createParameterValue);

            if (this.TerminalCapabilities?.Input?.BinarySignalBlockList != null)
            {
                for (int blockIndex = 1; blockIndex <= this.TerminalCapabilities.Input.BinarySignalBlockList.Count; blockIndex++)
                {
                    this.GetBinaryInputSignalBlockConfigurationSet(blockIndex).FillTransferList(transferList, parameterChangeList, createParameterValue);
                }
            }

            if (this.TerminalCapabilities?.Input?.AnalogSignalBlockList != null)
            {
                for (int blockIndex = 1; blockIndex <= this.TerminalCapabilities.Input.AnalogSignalBlockList.Count; blockIndex++)
                {
                    this.GetAnalogInputSignalBlockConfigurationSet(blockIndex).FillTransferList(transferList, parameterChangeList, createParameterValue);
                }
            }

            if (this.TerminalCapabilities?.Output?.BinarySignalBlockList != null)
            {
                for (int blockIndex = 1; blockIndex <= this.TerminalCapabilities.Output.BinarySignalBlockList.Count; blockIndex++)
                {
                    this.GetBinaryOutputSignalBlockConfigurationSet(blockIndex).FillTransferList(transferList, parameterChangeList, createParameterValue);
                }
            }

            if (this.TerminalCapabilities?.Output?.AnalogSignalBlockList != null)
            {
                for (int blockIndex = 1; blockIndex <= this.TerminalCapabilities.Output.AnalogSignalBlockList.Count; blockIndex++)
                {
                    this.GetAnalogOutputSignalBlockConfigurationSet(blockIndex).FillTransferList(transferList, parameterChangeList, createParameterValue);
                }
            }

            // Null when the vendor id parameter is missing or its id is not an IndexId; that
            // disables both the vendor id transfer and the vendor id skip in the loop below.
            IndexId vendorIdParameterId = this.VendorIdConfigurationParameter?.Id as IndexId;

            // We do only transfer parameter, if actual value is missing or differs from new value
            if ((vendorIdParameterId != null) && (this.NewVendorIdValue != null))
            {
                // When TryGetValue fails, actualValue is null, so a missing actual value always
                // leads to a transfer.
                if (!this.DeviceConfigurationSet.ActualValues.TryGetValue(vendorIdParameterId, out IParameterValue actualValue) ||
                    actualValue.CompareDeviceValue(this.NewVendorIdValue) != 0)
                {
                    transferList.Add(this.NewVendorIdValue);

                    // Whenever the value is transferred this condition also holds, so each
                    // transfer gets a ParameterChange, with OldValue null if no actual value
                    // existed.
                    if ((actualValue == null) || (actualValue.CompareDeviceValue(this.NewVendorIdValue) != 0))
                    {
                        parameterChangeList.Add(new ParameterChange(this.VendorIdConfigurationParameter, ParameterChange.ParameterValueRole.Common)
                        {
                            OldValue = actualValue,
                            NewValue = this.NewVendorIdValue
                        });
                    }
                }
            }

            // Built like vendorIdParameterId, and used the same way for the device id.
            IndexId deviceIdParameterId = this.DeviceIdConfigurationParameter?.Id as IndexId;

            // We do only transfer parameter, if actual value is missing or differs from new value
            if ((deviceIdParameterId != null) && (this.NewDeviceIdValue != null))
            {
                if (!this.DeviceConfigurationSet.ActualValues.TryGetValue(deviceIdParameterId, out IParameterValue actualValue) ||
                    actualValue.CompareDeviceValue(this.NewDeviceIdValue) != 0)
                {
                    transferList.Add(this.NewDeviceIdValue);

                    if ((actualValue == null) || (actualValue.CompareDeviceValue(this.NewDeviceIdValue) != 0))
                    {
                        parameterChangeList.Add(new ParameterChange(this.DeviceIdConfigurationParameter, ParameterChange.ParameterValueRole.Common)
                        {
                            OldValue = actualValue,
                            NewValue = this.NewDeviceIdValue
                        });
                    }
                }
            }

            // Taken from the new value's own parameter. Without a
            // NewTerminalFunctionSelectionValue, no address is excluded from the loop below and
            // nothing is written at the end.
            IndexId terminalFunctionSelectionParameterId = this.NewTerminalFunctionSelectionValue?.Parameter?.Id as IndexId;
            // Values stored through SetNewConfigurationValue for the vendor id, device id or
            // function selection address are skipped here, because those are written through their
            // dedicated branches.
            foreach (IndexId parameterId in this.newOtherTerminalRelatedValues.Keys)
            {
                IParameterValue parameterValue = this.newOtherTerminalRelatedValues[parameterId];
                // Null entries are ignored and produce neither a transfer nor a change record.
                if (parameterValue != null)
                {
                    // Skip parameter, if VendorId parameter is handled by port configuration
                    if ((vendorIdParameterId != null) && (parameterId == vendorIdParameterId))
                    {
                        continue;
                    }

                    // Skip parameter, if DeviceId parameter is handled by port configuration
                    if ((deviceIdParameterId != null) && (parameterId == deviceIdParameterId))
                    {
                        continue;
                    }

                    // Skip parameter, if terminal function selection parameter is handled by port configuration
                    if ((terminalFunctionSelectionParameterId != null) && (parameterId == terminalFunctionSelectionParameterId))
                    {
                        continue;
                    }

                    // We do only transfer parameter, if actual value is missing or differs from new value
                    if (!this.DeviceConfigurationSet.ActualValues.TryGetValue(parameterId, out IParameterValue actualValue) || actualValue.CompareDeviceValue(parameterValue) != 0)
                    {
                        transferList.Add(parameterValue);

                        if ((actualValue == null) || (actualValue.CompareDeviceValue(parameterValue) != 0))
                        {
                            parameterChangeList.Add(new ParameterChange(parameterValue.Parameter, ParameterChange.ParameterValueRole.Common)
                            {
                                OldValue = actualValue,
                                NewValue = parameterValue
                            });
                        }
                    }
                }
            }

            // We DO transfer the parameter hidden in the port configuration
            if ((terminalFunctionSelectionParameterId != null) && (this.NewTerminalFunctionSelectionValue != null))
            {
                // We do only transfer parameter, if actual value is missing or differs from new value
                if (!this.DeviceConfigurationSet.ActualValues.TryGetValue(terminalFunctionSelectionParameterId, out IParameterValue actualValue) ||
                    actualValue.CompareDeviceValue(this.NewTerminalFunctionSelectionValue) != 0)
                {
                    // The change record refers to TerminalFunctionSelectionParameter, while the
                    // address used for the comparison comes from the new value's parameter.
                    transferList.Add(this.NewTerminalFunctionSelectionValue);

                    if ((actualValue == null) || (actualValue.CompareDeviceValue(this.NewTerminalFunctionSelectionValue) != 0))
                    {
                        parameterChangeList.Add(new ParameterChange(this.TerminalFunctionSelectionParameter, ParameterChange.ParameterValueRole.Common)
                        {
                            OldValue = actualValue,
                            NewValue = this.NewTerminalFunctionSelectionValue
                        });
                    }
                }
            }
        }

        /// <summary>
        /// For each direction that has a sub-index 0 in its capabilities, collects the changed
        /// mapping entries into a local list and wraps them in sub-object 0 writes before adding
        /// them to transferList. Example: actual sub-object 0 is 2, the new one is 3 and one entry
        /// changed, giving [sub0=0, entry, sub0=3]. With actual 0, new 2 and one changed entry, the
        /// result is [entry, sub0=2].
        /// </summary>
        private void FillTransferListWithIoLinkMappingEntries(List<IParameterValue> transferList, List<ParameterChange> parameterChangeList, CreateParameterValueDelegate createParameterValue)
        {
            if (this.TerminalCapabilities?.Input?.MappingSubIndexZero != null)
            {
                List<IParameterValue> transferListForInputMapping = new List<IParameterValue>();
                // Transfer order follows MappingAddressList. Addresses without a stored new value,
                // or with a null one, are skipped.
                foreach (IndexId address in this.TerminalCapabilities.Input.MappingAddressList)
                {
                    if (this.newIoLinkInputMappingValueList.ContainsKey(address))
                    {
                        ConfigurationSetParameterValue newParameterValue = this.newIoLinkInputMappingValueList[address];
                        if (newParameterValue != null)
                        {
                            IParameterValue actualParameterValue = null;
                            if (this.ActualIoLinkInputMappingValues.ContainsKey(address))
                            {
                                actualParameterValue = this.ActualIoLinkInputMappingValues[address];
                            }

                            // A missing actual entry counts as different, so that entry is
                            // transferred and recorded as a MappingEntry change.
                            if (actualParameterValue == null || actualParameterValue.CompareDeviceValue(newParameterValue) != 0)
                            {
                                transferListForInputMapping.Add(newParameterValue);
                                parameterChangeList.Add(new ParameterChange(newParameterValue.Parameter, ParameterChange.ParameterValueRole.MappingEntry)
                                {
                                    OldValue = actualParameterValue,
                                    NewValue = newParameterValue
                                });
                            }
                        }
                    }
                }

                // Without a new sub-object 0 value, the changed entries are still transferred, but
                // nothing is written around them.
                if (this.NewIoLinkInputMappingSubObjectZeroValue != null)
                {
                    // Sub-object 0 is rewritten when any entry changed, or when its own actual
                    // value is missing or different. With unchanged entries and equal values,
                    // nothing at all is sent for this direction.
                    if (0 < transferListForInputMapping.Count || this.ActualIoLinkInputMappingSubObjectZeroValue == null ||
                        this.ActualIoLinkInputMappingSubObjectZeroValue.CompareDeviceValue(this.NewIoLinkInputMappingSubObjectZeroValue) != 0)
                    {
                        // Ensure that sub object 0 is 0 at the beginning, before editing of subobjects
                        if ((this.ActualIoLinkInputMappingSubObjectZeroValue?.DeviceValue == null) || 0 < Convert.ToInt32(this.ActualIoLinkInputMappingSubObjectZeroValue.DeviceValue))
                        {
                            // The leading value 0 is created through the delegate with purpose
                            // Undefined. It is skipped only when the actual sub-object 0 is
                            // already 0 or less.
                            transferListForInputMapping.Insert(0, createParameterValue(this.NewIoLinkInputMappingSubObjectZeroValue.Parameter, null, 0, ParameterValuePurpose.Undefined));
                        }

                        // Update sub object 0 at the end of subobject configuration
                        if ((this.NewIoLinkInputMappingSubObjectZeroValue != null) && (0 < this.NewIoLinkInputMappingSubObjectZeroDeviceValue))
                        {
                            // Uses the converted device value, so a new value of 0, or one that
                            // cannot be converted, is not appended. Example: actual 2 and new 0
                            // give only [sub0=0].
                            transferListForInputMapping.Add(this.NewIoLinkInputMappingSubObjectZeroValue);
                        }
                    }

                    // This change record depends only on sub-object 0 itself, not on whether any
                    // entries changed.
                    if (this.ActualIoLinkInputMappingSubObjectZeroValue == null ||
                        this.ActualIoLinkInputMappingSubObjectZeroValue.CompareDeviceValue(this.NewIoLinkInputMappingSubObjectZeroValue) != 0)
                    {
                        parameterChangeList.Add(new ParameterChange(this.NewIoLinkInputMappingSubObjectZeroValue.Parameter, ParameterChange.ParameterValueRole.MappingEntry)
                        {
                            OldValue = this.ActualIoLinkInputMappingSubObjectZeroValue,
                            NewValue = this.NewIoLinkInputMappingSubObjectZeroValue
                        });
                    }
                }

                // The whole block, including its sub-object 0 writes, is appended as one unit,
                // ahead of everything else FillTransferList adds.
                transferList.AddRange(transferListForInputMapping);
            }

            // Mirrors the input handling, using the output capabilities and the output
            // dictionaries.
            if (this.TerminalCapabilities?.Output?.MappingSubIndexZero != null)
            {
                List<IParameterValue> transferListForOutputMapping = new List<IParameterValue>();
                foreach (IndexId address in this.TerminalCapabilities.Output.MappingAddressList)
                {
                    if (this.newIoLinkOutputMappingValueList.ContainsKey(address))
                    {
                        ConfigurationSetParameterValue newParameterValue = this.newIoLinkOutputMappingValueList[address];
                        if (newParameterValue != null)
                        {
                            IParameterValue actualParameterValue = null;
                            if (this.ActualIoLinkOutputMappingValues.ContainsKey(address))
                            {
                                actualParameterValue = this.ActualIoLinkOutputMappingValues[address];
                            }

                            if (actualParameterValue == null || actualParameterValue.CompareDeviceValue(newParameterValue) != 0)
                            {
                                transferListForOutputMapping.Add(newParameterValue);
                                parameterChangeList.Add(new ParameterChange(newParameterValue.Parameter, ParameterChange.ParameterValueRole.MappingEntry)
                                {
                                    OldValue = actualParameterValue,
                                    NewValue = newParameterValue
                                });
                            }
                        }
                    }
                }

                if (this.NewIoLinkOutputMappingSubObjectZeroValue != null)
                {
                    // Same trigger as for the input: changed entries, or a missing or different
                    // actual sub-object 0.
                    if (0 < transferListForOutputMapping.Count || this.ActualIoLinkOutputMappingSubObjectZeroValue == null ||
                        this.ActualIoLinkOutputMappingSubObjectZeroValue.CompareDeviceValue(this.NewIoLinkOutputMappingSubObjectZeroValue) != 0)
                    {
                        // Ensure that sub object 0 is 0 at the beginning, before editing of subobjects
                        if ((this.ActualIoLinkOutputMappingSubObjectZeroValue?.DeviceValue == null) ||
                            0 < Convert.ToInt32(this.ActualIoLinkOutputMappingSubObjectZeroValue.DeviceValue))
                        {
                            // Leading zero write for the output mapping, created the same way as
                            // for the input.
                            transferListForOutputMapping.Insert(0, createParameterValue(this.NewIoLinkOutputMappingSubObjectZeroValue.Parameter, null, 0, ParameterValuePurpose.Undefined));
                        }

                        // Update sub object 0 at the end of subobject configuration
                        if ((this.NewIoLinkOutputMappingSubObjectZeroValue != null) && (0 < this.NewIoLinkOutputMappingSubObjectZeroDeviceValue))
                        {
                            // Appended only when the converted new output value is greater than 0.
                            transferListForOutputMapping.Add(this.NewIoLinkOutputMappingSubObjectZeroValue);
                        }
                    }

                    if (this.ActualIoLinkOutputMappingSubObjectZeroValue == null ||
                        this.ActualIoLinkOutputMappingSubObjectZeroValue.CompareDeviceValue(this.NewIoLinkOutputMappingSubObjectZeroValue) != 0)
                    {
                        parameterChangeList.Add(new ParameterChange(this.NewIoLinkOutputMappingSubObjectZeroValue.Parameter, ParameterChange.ParameterValueRole.MappingEntry)
                        {
                            OldValue = this.ActualIoLinkOutputMappingSubObjectZeroValue,
                            NewValue = this.NewIoLinkOutputMappingSubObjectZeroValue
                        });
                    }
                }

                // The output mapping block follows the input mapping block in transferList.
                transferList.AddRange(transferListForOutputMapping);
            }
        }

        /// <summary>
        /// Returns the live dictionary, so changes made through it skip the id checks in
        /// SetNewIoLinkInputMappingValue.
        /// </summary>
        public SortedDictionary<IndexId, ConfigurationSetParameterValue> NewInputMappingParameterValues => this.newIoLinkInputMappingValueList;

        /// <summary>
        /// Live output dictionary, with the same caveat as NewInputMappingParameterValues.
        /// </summary>
        public SortedDictionary<IndexId, ConfigurationSetParameterValue> NewOutputMappingParameterValues => this.newIoLinkOutputMappingValueList;
    }
}
