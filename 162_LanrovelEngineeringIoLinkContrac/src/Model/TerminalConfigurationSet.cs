using Iodd.Abstractions;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using System;
using System.Collections.Generic;

namespace Lanrovel.Engineering.IoLink.Contracts.Model
{
  /// <summary>
  /// For all terminal related parameters the new parameter values will be collected in this set. The function
  /// of the terminals is not modified directly.
  /// </summary>
  public class TerminalConfigurationSet
  {
    /// <summary>
    /// Constructor taking the device configuration set as well as the specific terminal
    /// capabilities.
    /// </summary>
    /// <param name="deviceConfigurationSet">Device configuration set to which this terminal configuration set
    /// is related to.</param>
    /// <param name="terminalCapabilities">Terminal capabilities to which this terminal configuration set
    /// is related to.</param>
    public TerminalConfigurationSet(DeviceConfigurationSet deviceConfigurationSet, ITerminalCapabilities terminalCapabilities)
    {
      DeviceConfigurationSet = deviceConfigurationSet;
      TerminalCapabilities = terminalCapabilities;

      // instantiate all signal block entries for binary inputs
      for (int index = 1; index <= terminalCapabilities.Input.BinarySignalBlockList.Count; index++)
      {
        InputSignalBlock binarySignalBlock = terminalCapabilities.Input.BinarySignalBlockList[index - 1];
        SignalBlockConfigurationSet signalBlockConfigurationSet = new SignalBlockConfigurationSet(DeviceConfigurationSet, this, binarySignalBlock, null);
        binaryInputSignalBlockConfigurationSets.Add(index, signalBlockConfigurationSet);
      }

      // instantiate all signal block entries for binary ouputs
      for (int index = 1; index <= terminalCapabilities.Output.BinarySignalBlockList.Count; index++)
      {
        OutputSignalBlock binarySignalBlock = terminalCapabilities.Output.BinarySignalBlockList[index - 1];
        SignalBlockConfigurationSet signalBlockConfigurationSet = new SignalBlockConfigurationSet(DeviceConfigurationSet, this, null, binarySignalBlock);
        binaryOutputSignalBlockConfigurationSets.Add(index, signalBlockConfigurationSet);
      }

      // instantiate all signal block entries for analog inputs
      for (int index = 1; index <= terminalCapabilities.Input.AnalogSignalBlockList.Count; index++)
      {
        InputSignalBlock analogSignalBlock = terminalCapabilities.Input.AnalogSignalBlockList[index - 1];
        SignalBlockConfigurationSet signalBlockConfigurationSet = new SignalBlockConfigurationSet(DeviceConfigurationSet, this, analogSignalBlock, null);
        analogInputSignalBlockConfigurationSets.Add(index, signalBlockConfigurationSet);
      }

      // instantiate all signal block entries for analog outputs
      for (int index = 1; index <= terminalCapabilities.Output.AnalogSignalBlockList.Count; index++)
      {
        OutputSignalBlock analogSignalBlock = terminalCapabilities.Output.AnalogSignalBlockList[index - 1];
        SignalBlockConfigurationSet signalBlockConfigurationSet = new SignalBlockConfigurationSet(DeviceConfigurationSet, this, null, analogSignalBlock);
        analogOutputSignalBlockConfigurationSets.Add(index, signalBlockConfigurationSet);
      }
    }

    #region ' Public properties concerning/describing the terminal '

    /// <summary>
    /// Device configuration set to which this terminal configuration set is related to.
    /// </summary>
    public DeviceConfigurationSet DeviceConfigurationSet { get; }

    /// <summary>
    /// Terminal capabilities to which this terminal configuration set is related to.
    /// </summary>
    public ITerminalCapabilities TerminalCapabilities { get; }

    /// <summary>
    /// Device description of this terminal (only for IO-Link devices).
    /// </summary>
    public IoLinkDeviceDescription IoLinkDeviceDescription { get; set; }

    #endregion ' Public properties concerning/describing the terminal '

    #region ' Public properties for accessing terminal related parameters '

    /// <summary>
    /// Terminal parameter to be used to select the terminal function
    /// </summary>
    public IParameter TerminalFunctionSelectionParameter { get; set; }

    /// <summary>
    /// New value for the terminal function selection.
    /// </summary>
    public ConfigurationSetParameterValue NewTerminalFunctionSelectionValue { get; set; }


    #region ' IO-Link related mapping parameters and values '

    /// <summary>
    /// Actual/current value of the sub object 0 of the 'IO-Link input mapping' parameter of this terminal.
    /// </summary>
    public IParameterValue ActualIoLinkInputMappingSubObjectZeroValue { get; set; }

    /// <summary>
    /// Actual/current value of the sub object 0 of the 'IO-Link output mapping' parameter of this terminal.
    /// </summary>
    public IParameterValue ActualIoLinkOutputMappingSubObjectZeroValue { get; set; }

    /// <summary>
    /// New value of the sub object 0 of the 'IO-Link input mapping' parameter of this terminal.
    /// </summary>
    public ConfigurationSetParameterValue NewIoLinkInputMappingSubObjectZeroValue { get; set; }

    /// <summary>
    /// Value (as integer type) of the sub object 0 of the 'IO-Link input mapping' parameter of this terminal (int
    /// type has been chosen for technical simplicity reasons in DSL).
    /// </summary>
    public int NewIoLinkInputMappingSubObjectZeroDeviceValue
    {
      // An unset new value (null reference) or a device value that cannot be converted reads as 0.
      // The mapping transfer then treats that as "no sub index 0 restore".
      get
      {
        try
        {
          return Convert.ToInt32(NewIoLinkInputMappingSubObjectZeroValue.DeviceValue);
        }
        catch
        {
          return 0;
        }
      }
    }

    /// <summary>
    /// New value of the sub object 0 of the 'IO-Link output mapping' parameter of this terminal.
    /// </summary>
    public ConfigurationSetParameterValue NewIoLinkOutputMappingSubObjectZeroValue { get; set; }

    /// <summary>
    /// Value (as integer type) of the sub object 0 of the 'IO-Link output mapping' parameter of this terminal (int
    /// type has been chosen for technical simplicity reasons in DSL).
    /// </summary>
    public int NewIoLinkOutputMappingSubObjectZeroDeviceValue
    {
      // The same rule applies as for the input value: null or a value that cannot be converted
      // gives 0.
      get
      {
        try
        {
          return Convert.ToInt32(NewIoLinkOutputMappingSubObjectZeroValue.DeviceValue);
        }
        catch
        {
          return 0;
        }
      }
    }

    /// <summary>
    /// Adds the new mapping parameter value to the transfer list.
    /// </summary>
    /// <param name="parameterValue">Parameter value containing a new mapping value.</param>
    /// <param name="newMappingValueList"> List of the new mapping parameter values.</param>
    private void SetNewIoLinkMappingValue(ConfigurationSetParameterValue parameterValue, SortedDictionary<IndexId, ConfigurationSetParameterValue> newMappingValueList)
    {
      // The parameter value, its parameter and its id must all be set, and the id must be an
      // IndexId, or the method throws. A second value for the same IndexId replaces the first.
      if (null == parameterValue?.Parameter?.Id)
      {
        throw new ArgumentNullException("parameterValue");
      }

      IndexId indexId = parameterValue.Parameter.Id as IndexId;
      if (null == indexId)
      {
        throw new ArgumentException("parameterValue");
      }

      if (newMappingValueList.ContainsKey(indexId))
      {
        newMappingValueList[indexId] = parameterValue;
      }
      else
      {
        newMappingValueList.Add(indexId, parameterValue);
      }
    }

    /// <summary>
    /// Save the new mapping value for the input in a member.
    /// </summary>
    /// <param name="parameterValue">Parameter value containing a new input mapping value.</param>
    public void SetNewIoLinkInputMappingValue(ConfigurationSetParameterValue parameterValue)
    {
      SetNewIoLinkMappingValue(parameterValue, newIoLinkInputMappingValueList);
    }

    /// <summary>
    /// Save the new mapping value for the output in a member.
    /// </summary>
    /// <param name="parameterValue">Parameter value containing a new output mapping value.</param>
    public void SetNewIoLinkOutputMappingValue(ConfigurationSetParameterValue parameterValue)
    {
      SetNewIoLinkMappingValue(parameterValue, newIoLinkOutputMappingValueList);
    }

    #endregion ' IO-Link related mapping parameters and values '

    #region ' General purpose parameters and values '

    /// <summary>
    /// Gets the binary signal block index with the given block index between 1 and count
    /// of binary input signal blocks.
    /// </summary>
    /// <param name="blockIndex">Index of binary signal block parameter between 1 and count
    /// of binary input signal blocks.</param>
    /// <returns>Signal block configuration set for the given binary signal block.</returns>
    public SignalBlockConfigurationSet GetBinaryInputSignalBlockConfigurationSet(int blockIndex)
    {
      // Throws KeyNotFoundException for a block number outside 1 to count, since only those keys
      // exist.
      return binaryInputSignalBlockConfigurationSets[blockIndex];
    }

    /// <summary>
    /// Gets the binary signal block index with the given block index between 1 and count
    /// of binary output signal blocks.
    /// </summary>
    /// <param name="blockIndex">Index of binary signal block parameter between 1 and count
    /// of binary output signal blocks.</param>
    /// <returns>Signal block configuration set for the given binary signal block.</returns>
    public SignalBlockConfigurationSet GetBinaryOutputSignalBlockConfigurationSet(int blockIndex)
    {
      return binaryOutputSignalBlockConfigurationSets[blockIndex];
    }

    /// <summary>
    /// Gets the analog signal block index with the given block index between 1 and count
    /// of analog input signal blocks.
    /// </summary>
    /// <param name="blockIndex">Index of analog signal block parameter between 1 and count
    /// of analog input signal blocks.</param>
    /// <returns>Signal block configuration set for the given analog signal block.</returns>
    public SignalBlockConfigurationSet GetAnalogInputSignalBlockConfigurationSet(int blockIndex)
    {
      return analogInputSignalBlockConfigurationSets[blockIndex];
    }

    /// <summary>
    /// Gets the analog signal block index with the given block index between 1 and count
    /// of analog output signal blocks.
    /// </summary>
    /// <param name="blockIndex">Index of analog signal block parameter between 1 and count
    /// of analog output signal blocks.</param>
    /// <returns>Signal block configuration set for the given analog signal block.</returns>
    public SignalBlockConfigurationSet GetAnalogOutputSignalBlockConfigurationSet(int blockIndex)
    {
      return analogOutputSignalBlockConfigurationSets[blockIndex];
    }

    /// <summary>
    /// SortedDictionary of original parameter values of input mapping parameter values (at
    /// the time the values have been read initially). The actual values are updated when
    /// the configuration has been successfully transferred to the device.
    /// </summary>
    public SortedDictionary<IndexId, IParameterValue> ActualIoLinkInputMappingValues { get; } =
      new SortedDictionary<IndexId, IParameterValue>();

    /// <summary>
    /// SortedDictionary of original parameter values of output mapping parameter values (at
    /// the time the values have been read initially). The actual values are updated when
    /// the configuration has been successfully transferred to the device.
    /// </summary>
    public SortedDictionary<IndexId, IParameterValue> ActualIoLinkOutputMappingValues { get; } =
      new SortedDictionary<IndexId, IParameterValue>();

    /// <summary>
    /// Sorted dictionary of new parameter values of newly assigned input mapping parameter values.
    /// </summary>
    private readonly SortedDictionary<IndexId, ConfigurationSetParameterValue> newIoLinkInputMappingValueList =
      new SortedDictionary<IndexId, ConfigurationSetParameterValue>();

    /// <summary>
    /// Sorted dictionary of new parameter values of newly assigned output mapping parameter values.
    /// </summary>
    private readonly SortedDictionary<IndexId, ConfigurationSetParameterValue> newIoLinkOutputMappingValueList =
      new SortedDictionary<IndexId, ConfigurationSetParameterValue>();

    #region ' Specialized collections for accessing terminal related parameters '

    /// <summary>
    /// Listing of all binary input signal block parameters related to this terminal. They are recognized
    /// by their index and hold the new parameter values to be used (if they are really used).
    /// </summary>
    private readonly SortedDictionary<int, SignalBlockConfigurationSet> binaryInputSignalBlockConfigurationSets =
      new SortedDictionary<int, SignalBlockConfigurationSet>();

    /// <summary>
    /// Listing of all binary output signal block parameters related to this terminal. They are recognized
    /// by their index and hold the new parameter values to be used (if they are really used).
    /// </summary>
    private readonly SortedDictionary<int, SignalBlockConfigurationSet> binaryOutputSignalBlockConfigurationSets =
      new SortedDictionary<int, SignalBlockConfigurationSet>();

    /// <summary>
    /// Listing of all analog input signal block parameters related to this terminal. They are recognized
    /// by their index and hold the new parameter values to be used (if they are really used).
    /// </summary>
    private readonly SortedDictionary<int, SignalBlockConfigurationSet> analogInputSignalBlockConfigurationSets =
      new SortedDictionary<int, SignalBlockConfigurationSet>();

    /// <summary>
    /// Listing of all analog output signal block parameters related to this terminal. They are recognized
    /// by their index and hold the new parameter values to be used (if they are really used).
    /// </summary>
    private readonly SortedDictionary<int, SignalBlockConfigurationSet> analogOutputSignalBlockConfigurationSets =
      new SortedDictionary<int, SignalBlockConfigurationSet>();

    /// <summary>
    /// Listing of all parameters and their addresses that may be related to a special terminal but are not part
    /// of those addresses already defined in terminal capabilities.
    /// </summary>
    private readonly SortedDictionary<IndexId, IParameter> otherTerminalRelatedParameter =
      new SortedDictionary<IndexId, IParameter>();

    /// <summary>
    /// Listing of all new parameter values of those addresses that may be related to a special terminal but are not part
    /// of those addresses already defined in terminal capabilities.
    /// </summary>
    private readonly Dictionary<IndexId, IParameterValue> newOtherTerminalRelatedValues =
      new Dictionary<IndexId, IParameterValue>();

    /// <summary>
    /// Stores the delivered parameter value in the dictionary 'newOtherTerminalRelatedValues' if its id is
    /// an index id, replacing a value already stored for that id.
    /// A parameter value without an index id will be ignored.
    /// </summary>
    /// <param name="newParameterValue">New parameter value identified to be used for an IO-Link terminal.
    /// </param>
    public void SetNewConfigurationValue(ConfigurationSetParameterValue newParameterValue)
    {
      // Unlike the mapping setters, a null value or a null parameter throws NullReferenceException
      // here, while a non-index id is silently ignored.
      ParameterId parameterId = newParameterValue.Parameter.Id;
      IndexId indexId = (parameterId as IndexId);
      if (null == indexId)
      {
        return;
      }

      if (newOtherTerminalRelatedValues.ContainsKey(indexId))
      {
        newOtherTerminalRelatedValues[indexId] = newParameterValue;
      }
      else
      {
        newOtherTerminalRelatedValues.Add(indexId, newParameterValue);
      }
    }

    /// <summary>
    /// Contains the new parameter value of the parameter 'VendorIdConfigurationParameter'.
    /// This paramter value is only used if the terminals shall be switched into 'IO-Link operation'.
    /// </summary>
    public ConfigurationSetParameterValue NewVendorIdValue;

    /// <summary>
    /// Contains the new parameter value of the parameter 'DeviceIdConfigurationParameter'.
    /// This paramter value is only used if the terminals shall be switched into 'IO-Link operation'.
    /// </summary>
    public ConfigurationSetParameterValue NewDeviceIdValue;

    /// <summary>
    /// Reference of parameter object which is used for setting the configured VendorId value of an
    /// IO-Link device.
    /// </summary>
    public IParameter VendorIdConfigurationParameter { get; private set; }

    /// <summary>
    /// Reference of parameter object which is used for setting the configured DeviceId value of an
    /// IO-Link device.
    /// </summary>
    public IParameter DeviceIdConfigurationParameter { get; private set; }

    #endregion ' Specialized collections for accessing terminal related parameters '

    #endregion ' General purpose parameters and values '

    #endregion ' Public properties for accessing terminal related parameters '

    #region ' Public methods for accessing parameter definitions and configured values '


    /// <summary>
    /// Resets all members to their default values. New parameter values will be replaced by new configuration
    /// values.
    /// </summary>
    /// <param name="createParameterValue">Delegate to be used for creating values (in context of transfer list).
    /// </param>
    public void Reset(CreateParameterValueDelegate createParameterValue)
    {
      // All other new values are dropped, and defaults are created only for parameters found by
      // Initialize. VendorId and DeviceId keep their old new-values when their parameters are
      // null.
      newOtherTerminalRelatedValues.Clear();

      // Create default value for VendorId parameter
      if (null != VendorIdConfigurationParameter)
      {
        // Reset values are built from the parameter's default device value with the Reset purpose,
        // so FillTransferList writes them only where they differ from the device.
        NewVendorIdValue = createParameterValue(VendorIdConfigurationParameter, null,
          VendorIdConfigurationParameter.DefaultValue.DeviceValue, ParameterValuePurpose.Reset);
      }

      // Create default value for DeviceId parameter
      if (null != DeviceIdConfigurationParameter)
      {
        NewDeviceIdValue = createParameterValue(DeviceIdConfigurationParameter, null,
          DeviceIdConfigurationParameter.DefaultValue.DeviceValue, ParameterValuePurpose.Reset);
      }

      // Create default value for all other Parameter
      foreach (IndexId indexId in otherTerminalRelatedParameter.Keys)
      {
        IParameter parameter = otherTerminalRelatedParameter[indexId];
        ConfigurationSetParameterValue parameterValue = createParameterValue(parameter, null,
          parameter.DefaultValue.DeviceValue, ParameterValuePurpose.Reset);
        if (newOtherTerminalRelatedValues.ContainsKey(indexId))
        {
          newOtherTerminalRelatedValues[indexId] = parameterValue;
        }
        else
        {
          newOtherTerminalRelatedValues.Add(indexId, parameterValue);
        }
      }
    }

    /// <summary>
    /// Initializes this terminal configuration set and will read
    /// all terminal related parameters (including referenced ids, texts and range checks).
    /// </summary>
    /// <param name="device">Device to read the parameter values from.</param>
    /// <param name="deviceCapabilities">Capabilities object which contains extended
    /// device informations (e.g. quantity and addresses of supported input and output terminals.</param>
    /// <param name="lxdObjectList">Object list containing all parameters from device description file. It must
    /// be given for reading all related referenced parameters in range sub indexes.
    /// sub indexes from 'start index'+'countOfBinaryInputsignalBlockPara' to
    /// 'start index'+'countOfBinaryInputsignalBlockPara' +'countOfBinaryOutputSignalBlockPara'.</param>
    /// <param name="supportsIoLinkMaster">Flag indicating whether the device supports the IO-Link master function.</param>
    /// <param name="getParameter">Delegate to be used for reading both the parameter definitions.</param>
    public void Initialize(IDevice device, IDeviceCapabilities deviceCapabilities, LXDObjectList lxdObjectList,
      bool supportsIoLinkMaster, GetParameterDelegate getParameter)
    {

      if (null != TerminalCapabilities.TerminalFunctionSelectionAddress)
      {
        TerminalFunctionSelectionParameter = getParameter(device, TerminalCapabilities.TerminalFunctionSelectionAddress);
      }
      // Without IO-Link master support, only the terminal function selection parameter is read.
      // The signal blocks and port parameters stay uninitialized and their getters return empty or
      // null results.
      if (supportsIoLinkMaster)
      {
        // initialize/read all sub signal block parameters
        if (TerminalCapabilities.Input.BinarySignalBlockList != null)
        {
          for (int index = 1; index <= TerminalCapabilities.Input.BinarySignalBlockList.Count; index++)
          {
            GetBinaryInputSignalBlockConfigurationSet(index).Initialize(device, deviceCapabilities, lxdObjectList, 
              getParameter, deviceCapabilities.CountOfBinaryInputSignalBlockParameters);
          }
        }
        if (TerminalCapabilities.Input.AnalogSignalBlockList != null)
        {
          for (int index = 1; index <= TerminalCapabilities.Input.AnalogSignalBlockList.Count; index++)
          {
            GetAnalogInputSignalBlockConfigurationSet(index).Initialize(device, deviceCapabilities, lxdObjectList,
               getParameter, deviceCapabilities.CountOfAnalogInputSignalBlockParameters);
          }
        }

        if (TerminalCapabilities.Output.BinarySignalBlockList != null)
        {
          for (int index = 1; index <= TerminalCapabilities.Output.BinarySignalBlockList.Count; index++)
          {
            GetBinaryOutputSignalBlockConfigurationSet(index).Initialize(device, deviceCapabilities, lxdObjectList,
              getParameter, deviceCapabilities.CountOfBinaryOutputSignalBlockParameters);
          }
        }
        if (TerminalCapabilities.Output.AnalogSignalBlockList != null)
        {
          for (int index = 1; index <= TerminalCapabilities.Output.AnalogSignalBlockList.Count; index++)
          {
            GetAnalogOutputSignalBlockConfigurationSet(index).Initialize(device, deviceCapabilities, lxdObjectList,
              getParameter, deviceCapabilities.CountOfAnalogOutputSignalBlockParameters);
          }
        }

        // initialize configuration parameters
        InitializePortConfigurationParameter(device, lxdObjectList, getParameter);
      }
    }

    /// <summary>
    /// Initializes the parameters which are located in the 'Port configuration (record)'
    /// skipping VendorId and DeviceId, which are already defined in the
    /// terminal capabilities.
    /// </summary>
    /// <param name="device">Device holding all parameters.</param>
    /// <param name="lxdObjectList"></param>
    /// <param name="getParameter">Delegate to be used for reading both the parameter definitions.</param>
    private void InitializePortConfigurationParameter(IDevice device, LXDObjectList lxdObjectList, GetParameterDelegate getParameter)
    {
      // VendorId and DeviceId are excluded from the record scan so they are not listed twice among
      // the other port parameters.
      List<IndexId> list = new List<IndexId>();
      if (null != TerminalCapabilities.ConfiguredVendorIdAddress)
      {
        list.Add(TerminalCapabilities.ConfiguredVendorIdAddress);
        VendorIdConfigurationParameter = getParameter(device, TerminalCapabilities.ConfiguredVendorIdAddress);
      }
      if (null != TerminalCapabilities.ConfiguredDeviceIdAddress)
      {
        list.Add(TerminalCapabilities.ConfiguredDeviceIdAddress);
        DeviceIdConfigurationParameter = getParameter(device, TerminalCapabilities.ConfiguredDeviceIdAddress);
      }

      // Cleared before refilling, because InitializeParametersFromRecordRange uses Add, which
      // would throw on duplicate keys if Initialize ran again.
      otherTerminalRelatedParameter.Clear();
      InitializeParametersFromRecordRange(device, otherTerminalRelatedParameter, lxdObjectList,
        TerminalCapabilities.ConfigurationIndex, list, getParameter);
    }

    /// <summary>
    /// Read all parameter from the parameter record at the given index and fill them into the given list.
    /// The identification will be done by all sub indexes of the record, except the sub index 0 which
    /// will be ignored.
    /// Only parameters with read and write access will be added to the list.
    /// </summary>
    /// <param name="device">Device holding all parameters.</param>
    /// <param name="list">SortedDictionary to fill with parameters to be read in.</param>
    /// <param name="lxdObjectList"></param>
    /// <param name="index">Index and starting point of record range to read the parameters from.
    /// starting with sub index 1 up to sub index 255.</param>
    /// <param name="ignoreList">Optional list of index ids which must not be part of the collection.
    /// </param>
    /// <param name="getParameter">Delegate to be used for reading both the parameter definitions.</param>
    private void InitializeParametersFromRecordRange(
      IDevice device,
      IDictionary<IndexId, IParameter> list,
      LXDObjectList lxdObjectList,
      int index,
      IList<IndexId> ignoreList,
      GetParameterDelegate getParameter)
    {
      // A missing object or one that is not a record leaves the list empty, with no exception.
      var lxdObject = lxdObjectList.GetObject(index);
      if (lxdObject?.SubObjectRecord == null)
      {
        return;
      }

      foreach (LXDSingleRecordSubObject subObject in lxdObject.SubObjectRecord.SubObjects)
      {
        if (subObject.SubIndex == 0)
        {
          continue;
        }
        if (subObject.SubIndex < 1 || subObject.SubIndex > 255)
        {
          continue;
        }
        // Sub index 26 is skipped on purpose because its object size cannot be read with acyclic
        // access.
        if (subObject.SubIndex == 26)
        {
          continue; // Object size is not accessible via acyclic access
        }

        IndexId indexId = new IndexId(index, subObject.SubIndex);

        if (null != ignoreList && ignoreList.Contains(indexId))
        {
          continue;
        }
        IParameter parameter = getParameter(device, indexId); // This may also be a Record itself!!!

        // Only writable parameters that are not cyclic data are kept, because only those can be
        // written in a configuration transfer.
        if (null != parameter && parameter.Attributes.HasWriteAccess())
        {
          if ((parameter.Attributes & ParameterAttributes.CyclicData) != ParameterAttributes.CyclicData)
          {
            list.Add(indexId, parameter);
          }
        }
      }
    }

    /// <summary>
    /// Gets all parameters to be read in case of an IO-Link device.
    /// This list contains the parameters of terminal function selection parameter, all parameters of all signal block
    /// parameters, vendor id parameter, device id parameter and all other terminal related parameters (if any)
    /// on success.
    /// </summary>
    public IList<IParameter> GetParametersToRead(bool supportsIoLinkMaster)
    {
      List<IParameter> parameterList = new List<IParameter>();

      if (null != TerminalFunctionSelectionParameter)
      {
        parameterList.Add(TerminalFunctionSelectionParameter);
      }

      if (supportsIoLinkMaster)
      {
        // add all parameters from the signal block parameters to the parameter list
        if (TerminalCapabilities.Input?.BinarySignalBlockList != null)
        {
          for (int blockNumber = 1; blockNumber <= TerminalCapabilities.Input.BinarySignalBlockList.Count; blockNumber++)
          {
            SignalBlockConfigurationSet signalBlockConfigurationSet =
              GetBinaryInputSignalBlockConfigurationSet(blockNumber);
            if (null != signalBlockConfigurationSet)
            {
              parameterList.AddRange(signalBlockConfigurationSet.GetParameterToRead());
            }
          }
        }
        if (TerminalCapabilities.Input?.AnalogSignalBlockList != null)
        {
          for (int blockNumber = 1; blockNumber <= TerminalCapabilities.Input.AnalogSignalBlockList.Count; blockNumber++)
          {
            SignalBlockConfigurationSet signalBlockConfigurationSet =
              GetAnalogInputSignalBlockConfigurationSet(blockNumber);
            if (null != signalBlockConfigurationSet)
            {
              parameterList.AddRange(signalBlockConfigurationSet.GetParameterToRead());
            }
          }
        }
        if (TerminalCapabilities.Output?.BinarySignalBlockList != null)
        {
          for (int blockNumber = 1; blockNumber <= TerminalCapabilities.Output.BinarySignalBlockList.Count; blockNumber++)
          {
            SignalBlockConfigurationSet signalBlockConfigurationSet =
              GetBinaryOutputSignalBlockConfigurationSet(blockNumber);
            if (null != signalBlockConfigurationSet)
            {
              parameterList.AddRange(signalBlockConfigurationSet.GetParameterToRead());
            }
          }
        }
        if (TerminalCapabilities.Output?.AnalogSignalBlockList != null)
        {
          for (int blockNumber = 1; blockNumber <= TerminalCapabilities.Output.AnalogSignalBlockList.Count; blockNumber++)
          {
            SignalBlockConfigurationSet signalBlockConfigurationSet =
              GetAnalogOutputSignalBlockConfigurationSet(blockNumber);
            if (null != signalBlockConfigurationSet)
            {
              parameterList.AddRange(signalBlockConfigurationSet.GetParameterToRead());
            }
          }
        }

        if (null != VendorIdConfigurationParameter)
        {
          parameterList.Add(VendorIdConfigurationParameter);
        }
        if (null != DeviceIdConfigurationParameter)
        {
          parameterList.Add(DeviceIdConfigurationParameter);
        }

        // Other port parameters are appended last, after VendorId and DeviceId. They are present
        // only after Initialize ran with IO-Link master support.
        if (null != otherTerminalRelatedParameter && 0 < otherTerminalRelatedParameter.Count)
        {
          parameterList.AddRange(otherTerminalRelatedParameter.Values);
        }
      }

      return parameterList;
    }

    #region ' FillTransferList '

    /// <summary>
    /// Fills the transfer list with all parameter values for which new values have been assigned.
    /// </summary>
    /// <param name="transferList">List of parameter to be filled with new values.</param>
    /// <param name="parameterChangeList">List of detected parameter changes.</param>
    /// <param name="createParameterValue">Function to create parameter values in the context of the transfer list.</param>
    public void FillTransferList(List<IParameterValue> transferList, 
      List<ParameterChange> parameterChangeList, CreateParameterValueDelegate createParameterValue)
    {
      // The mapping entries come first, then the signal blocks, then VendorId, DeviceId and other
      // port parameters. The terminal function selection is last, so every setting is already in
      // place when the function switches.
      FillTransferListWithIoLinkMappingEntries(transferList, parameterChangeList, createParameterValue);

      // append all new signal block parameter values to the transfer list
      if (TerminalCapabilities?.Input?.BinarySignalBlockList != null)
      {
        for (int blockNumber = 1; blockNumber <= TerminalCapabilities.Input.BinarySignalBlockList.Count; blockNumber++)
        {
          GetBinaryInputSignalBlockConfigurationSet(blockNumber).FillTransferList(transferList, parameterChangeList, createParameterValue);
        }
      }
      if (TerminalCapabilities?.Input?.AnalogSignalBlockList != null)
      {
        for (int blockNumber = 1; blockNumber <= TerminalCapabilities.Input.AnalogSignalBlockList.Count; blockNumber++)
        {
          GetAnalogInputSignalBlockConfigurationSet(blockNumber).FillTransferList(transferList, parameterChangeList, createParameterValue);
        }
      }

      if (TerminalCapabilities?.Output?.BinarySignalBlockList != null)
      {
        for (int blockNumber = 1; blockNumber <= TerminalCapabilities.Output.BinarySignalBlockList.Count; blockNumber++)
        {
          GetBinaryOutputSignalBlockConfigurationSet(blockNumber).FillTransferList(transferList, parameterChangeList, createParameterValue);
        }
      }
      if (TerminalCapabilities?.Output?.AnalogSignalBlockList != null)
      {
        for (int blockNumber = 1; blockNumber <= TerminalCapabilities.Output.AnalogSignalBlockList.Count; blockNumber++)
        {
          GetAnalogOutputSignalBlockConfigurationSet(blockNumber).FillTransferList(transferList, parameterChangeList, createParameterValue);
        }
      }

      // collect all terminal related parameter values...

      // ... the vendor id parameter value ...
      IndexId vendorIdAddress = VendorIdConfigurationParameter?.Id as IndexId;
      if (null != vendorIdAddress && null != NewVendorIdValue)
      {
        IParameterValue actualValue;
        // A value is sent when no actual value is known for the address or when it differs from
        // the actual value. In the first case actualValue is null, so the change record gets a
        // null OldValue.
        if (!DeviceConfigurationSet.ActualValues.TryGetValue(vendorIdAddress, out actualValue) ||
          actualValue.CompareDeviceValue(NewVendorIdValue) != 0)
        {
          transferList.Add(NewVendorIdValue);
          if (actualValue == null || actualValue.CompareDeviceValue(NewVendorIdValue) != 0)
          {
            // add parameter change
            parameterChangeList.Add(new ParameterChange(VendorIdConfigurationParameter, 
              ParameterChange.ParameterValueRole.Common)
            {
              OldValue = actualValue,
              NewValue = NewVendorIdValue
            });
          }
        }
      }

      // ... the device id parameter value ...
      IndexId deviceIdAddress = DeviceIdConfigurationParameter?.Id as IndexId;
      if (null != deviceIdAddress && null != NewDeviceIdValue)
      {
        IParameterValue actualValue;
        if (!DeviceConfigurationSet.ActualValues.TryGetValue(deviceIdAddress, out actualValue) ||
          actualValue.CompareDeviceValue(NewDeviceIdValue) != 0)
        {
          transferList.Add(NewDeviceIdValue);
          if (actualValue == null || actualValue.CompareDeviceValue(NewDeviceIdValue) != 0)
          {
            // add parameter change
            parameterChangeList.Add(new ParameterChange(DeviceIdConfigurationParameter, 
              ParameterChange.ParameterValueRole.Common)
            {
              OldValue = actualValue,
              NewValue = NewDeviceIdValue
            });
          }
        }
      }

      // ... the other terminal related parameters...
      IndexId terminalFunctionIndexId = NewTerminalFunctionSelectionValue?.Parameter?.Id as IndexId;
      // Values stored for the VendorId, DeviceId or terminal function addresses are skipped here
      // so that each address is written only once, in its own step.
      foreach (var indexId in newOtherTerminalRelatedValues.Keys)
      {
        IParameterValue newParameterValue = newOtherTerminalRelatedValues[indexId];
        if (newParameterValue == null)
          continue; // new parameter value is not set -> must not be transferred!

        // IndexId is compared here with ==. The skip works only if that operator compares by value
        // or the same instance is stored.
        if (null != vendorIdAddress && indexId == vendorIdAddress)
          continue; // VendorIdValue has already been added back in the step before (-> transfer only once)

        if (null != deviceIdAddress && indexId == deviceIdAddress)
          continue; // DeviceIdValue has already been added back in the step before (-> transfer only once)

        if (null != terminalFunctionIndexId && indexId == terminalFunctionIndexId)
          continue; // TerminalFunctionValue is added in the following step (-> transfer only once)

        IParameterValue actualValue;
        if (!DeviceConfigurationSet.ActualValues.TryGetValue(indexId, out actualValue) ||
          actualValue.CompareDeviceValue(newParameterValue) != 0)
        {
          transferList.Add(newParameterValue);
          if (actualValue == null || actualValue.CompareDeviceValue(newParameterValue) != 0)
          {
            // add parameter change
            parameterChangeList.Add(new ParameterChange(newParameterValue.Parameter, 
              ParameterChange.ParameterValueRole.Common)
            {
              OldValue = actualValue,
              NewValue = newParameterValue
            });
          }
        }
      }

      // ... and the terminal function selection value!
      if (null != terminalFunctionIndexId && null != NewTerminalFunctionSelectionValue)
      {
        IParameterValue actualValue;
        if (!DeviceConfigurationSet.ActualValues.TryGetValue(terminalFunctionIndexId, out actualValue) ||
          actualValue.CompareDeviceValue(NewTerminalFunctionSelectionValue) != 0)
        {
          transferList.Add(NewTerminalFunctionSelectionValue);
          if (actualValue == null || actualValue.CompareDeviceValue(NewTerminalFunctionSelectionValue) != 0)
          {
            // add parameter change
            parameterChangeList.Add(new ParameterChange(TerminalFunctionSelectionParameter,
              ParameterChange.ParameterValueRole.Common)
            {
              OldValue = actualValue,
              NewValue = NewTerminalFunctionSelectionValue
            });
          }
        }
      }
    }

    /// <summary>
    /// Appends the iolink mapping parameter entries to the transfer list.
    /// The new mapping parameter values will be added if an mapping entry
    /// is available in the mapping list, a new parameter value is available
    /// in the new map and the new value does not exist in the actual/current
    /// value map.
    /// </summary>
    /// <param name="transferList">List of parameter to be filled with new values.</param>
    /// <param name="parameterChangeList">List of detected parameter changes.</param>
    /// <param name="createParameterValue">Function to create parameter values in the context of the transfer list.</param>
    private void FillTransferListWithIoLinkMappingEntries(List<IParameterValue> transferList,
      List<ParameterChange> parameterChangeList, CreateParameterValueDelegate createParameterValue)
    {
      if (null != TerminalCapabilities?.Input?.MappingSubIndexZero)
      {
        // create the mapping entries list
        List<IParameterValue> newParameterValues = new List<IParameterValue>();
        // Entries are sent in the order of the capabilities' MappingAddressList and not in the key
        // order of the dictionary. New values whose address is not in that list are never
        // transferred.
        foreach (var indexId in TerminalCapabilities.Input.MappingAddressList)
        {
          if (newIoLinkInputMappingValueList.ContainsKey(indexId))
          {
            var mappingValue = newIoLinkInputMappingValueList[indexId];
            if (mappingValue != null)
            {
              IParameterValue actualValue = null;
              if (ActualIoLinkInputMappingValues.ContainsKey(indexId))
              {
                actualValue = ActualIoLinkInputMappingValues[indexId];
              }
              // When no actual value was read, the entry counts as changed and is always sent.
              if (actualValue == null || actualValue.CompareDeviceValue(mappingValue) != 0)
              {
                newParameterValues.Add(mappingValue);
                parameterChangeList.Add(new ParameterChange(mappingValue.Parameter,
                  ParameterChange.ParameterValueRole.MappingEntry)
                {
                  OldValue = actualValue,
                  NewValue = mappingValue
                });
              }
            }
          }
        }
        {
          // Add mapping parameter at subindex zero to the end of list if the there were any mapping entries
          // (new mapping entry or overwriting of existing entries) are available
          if (NewIoLinkInputMappingSubObjectZeroValue != null)
          {
            // The sub index 0 value is sent whenever a mapping entry changed, even if its own
            // value is unchanged, because the entries may only be rewritten inside a reset and
            // restore of the sub index 0 value.
            if (0 < newParameterValues.Count ||
              null == ActualIoLinkInputMappingSubObjectZeroValue ||
              ActualIoLinkInputMappingSubObjectZeroValue.CompareDeviceValue(NewIoLinkInputMappingSubObjectZeroValue) != 0)
            {
              // make sure that at least the mapping subindex(0) parameter value will be transfered first
              if (null == ActualIoLinkInputMappingSubObjectZeroValue?.DeviceValue ||
                  0 < Convert.ToInt32(ActualIoLinkInputMappingSubObjectZeroValue.DeviceValue))
              {
                // reset the subindex(0) parameter value before transferring any other mapping entry
                newParameterValues.Insert(0, createParameterValue(NewIoLinkInputMappingSubObjectZeroValue.Parameter, 
                  null, 0, ParameterValuePurpose.Undefined));
              }

              // A new sub index 0 value of 0, or one that cannot be converted, is not appended, so
              // the reset to 0 at the front is the final state. For example, an actual value of 3
              // and a new value of 2 with one changed entry gives the order: 0, the entry, then 2.
              if (null != NewIoLinkInputMappingSubObjectZeroValue && 0 < NewIoLinkInputMappingSubObjectZeroDeviceValue)
              {
                //make sure that the mapping subindex(0) parameter value will be transfered LAST
                // (after the mapping entry parameter values have been applied)
                newParameterValues.Add(NewIoLinkInputMappingSubObjectZeroValue);
              }
            }
            // The change record for sub index 0 depends only on its own old and new values. A
            // transfer forced only by changed entries therefore adds no change record for sub
            // index 0.
            if (ActualIoLinkInputMappingSubObjectZeroValue == null || 
              ActualIoLinkInputMappingSubObjectZeroValue.CompareDeviceValue(NewIoLinkInputMappingSubObjectZeroValue) != 0)
            {
              parameterChangeList.Add(new ParameterChange(
                NewIoLinkInputMappingSubObjectZeroValue.Parameter,
                ParameterChange.ParameterValueRole.MappingEntry)
              {
                OldValue = ActualIoLinkInputMappingSubObjectZeroValue,
                NewValue = NewIoLinkInputMappingSubObjectZeroValue
              });
            }
          }
          // The mapping writes stay as one contiguous block, with the reset first, then the
          // entries in MappingAddressList order, then the final sub index 0 value.
          // FillTransferList places this block before all other terminal writes.
          transferList.AddRange(newParameterValues);       // add the new values to the transferlist...
        }
      }

      // Check for differences in the output mappings
      if (null != TerminalCapabilities?.Output?.MappingSubIndexZero)
      {
        // create the mapping entries list
        List<IParameterValue> newParameterValues = new List<IParameterValue>();
        // Only addresses in the output MappingAddressList are transferred, in that list's order.
        foreach (var indexId in TerminalCapabilities.Output.MappingAddressList)
        {
          if (newIoLinkOutputMappingValueList.ContainsKey(indexId))
          {
            var mappingValue = newIoLinkOutputMappingValueList[indexId];
            if (mappingValue != null)
            {
              IParameterValue actualValue = null;
              if (ActualIoLinkOutputMappingValues.ContainsKey(indexId))
              {
                actualValue = ActualIoLinkOutputMappingValues[indexId];
              }
              if (actualValue == null || actualValue.CompareDeviceValue(mappingValue) != 0)
              {
                newParameterValues.Add(mappingValue);
                // add parameter change
                parameterChangeList.Add(new ParameterChange(mappingValue.Parameter,
                  ParameterChange.ParameterValueRole.MappingEntry)
                {
                  OldValue = actualValue,
                  NewValue = mappingValue
                });
              }
            }
          }
        }
        {
          // Add mapping parameter at subindex zero to the end of list if the there were any mapping entries
          // (new mapping entry or overwriting of existing entries) are available
          if (NewIoLinkOutputMappingSubObjectZeroValue != null)
          {
            // The rules match the input mapping above: any changed entry forces the reset and
            // restore of sub index 0.
            if (0 < newParameterValues.Count ||
              null == ActualIoLinkOutputMappingSubObjectZeroValue ||
              ActualIoLinkOutputMappingSubObjectZeroValue.CompareDeviceValue(NewIoLinkOutputMappingSubObjectZeroValue) != 0)
            {
              // reset the subindex(0) parameter value before transferring any other mapping entry
              if (null == ActualIoLinkOutputMappingSubObjectZeroValue?.DeviceValue ||
                  0 < Convert.ToInt32(ActualIoLinkOutputMappingSubObjectZeroValue.DeviceValue))
              {
                newParameterValues.Insert(0, createParameterValue(NewIoLinkOutputMappingSubObjectZeroValue.Parameter, 
                  null, 0, 
                  ParameterValuePurpose.Undefined));
              }
              // A new value of 0 or one that cannot be converted is not appended again, so the
              // device ends with sub index 0 equal to 0.
              if (null != NewIoLinkOutputMappingSubObjectZeroValue && 0 < NewIoLinkOutputMappingSubObjectZeroDeviceValue)
              {
                //make sure that the mapping subindex(0) parameter value will be transfered LAST
                // (after the mapping entry parameter values have been applied)
                newParameterValues.Add(NewIoLinkOutputMappingSubObjectZeroValue);
              }
            }
            if (ActualIoLinkOutputMappingSubObjectZeroValue == null ||
              ActualIoLinkOutputMappingSubObjectZeroValue.CompareDeviceValue(NewIoLinkOutputMappingSubObjectZeroValue) != 0)
            {
              parameterChangeList.Add(new ParameterChange(
                NewIoLinkOutputMappingSubObjectZeroValue.Parameter,
                ParameterChange.ParameterValueRole.MappingEntry)
              {
                OldValue = ActualIoLinkOutputMappingSubObjectZeroValue,
                NewValue = NewIoLinkOutputMappingSubObjectZeroValue
              });
            }
          }
          transferList.AddRange(newParameterValues);       // add the new values to the transferlist...
        }
      }
    }

    #endregion ' FillTransferList '

    #region ' Read-only collections for accessing the new parameter values locally'

    /// <summary>
    /// Returns all explicitely set (/changed) mapping values for IO-Link input mapping addresses.
    /// </summary>
    public SortedDictionary<IndexId, ConfigurationSetParameterValue> NewInputMappingParameterValues
    {
      get
      {
        return newIoLinkInputMappingValueList;
      }
    }

    /// <summary>
    /// Returns all explicitely set (/changed) mapping values for IO-Link output mapping addresses.
    /// </summary>
    public SortedDictionary<IndexId, ConfigurationSetParameterValue> NewOutputMappingParameterValues
    {
      get
      {
        return newIoLinkOutputMappingValueList;
      }
    }
    #endregion ' Read-only collections for accessing the new parameter values locally'

    #endregion ' Public methods for accessing parameter definitions and configured values '

  }
}
