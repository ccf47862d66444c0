/*
 * Carries the settings of an existing input signal flow over into a newly created one, so that a
 * device's input keeps its configuration when its signal flow is rebuilt. The single method
 * branches on the new flow's signal pool type: binary pools take the first binary signal block of
 * the terminal's input capabilities, analog pools take the first analog block. Each setting the
 * block has an address for is built through InitializeConfigurationSetting from the block's
 * configuration base subindex, that address and a start value. The start value is a default
 * derived from data type and bit length, replaced by the old flow's device value when one exists.
 * Destination usages of the old pool are then appended to the new pool.
 */
using System;
using System.Linq;
using Iodd;
using static Iodd.Abstractions.PdiSignalDescription;
using Iodd.ApplicationConfiguration;
using Lanrovel.Engineering;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
// Ambiguity resolutions
using Parameter = Iodd.ApplicationConfiguration.Parameter;

namespace Engineering.Implementations.IoLink
{
  public partial class IoLinkConfigurationManager : IIoLinkConfigurationManager, IComponent
  {
    /// <summary>
    /// Does nothing when the new flow or its pool is null or the pool type is neither binary nor
    /// analog; oldInputSignalFlow may be null, in which case only defaults are used, while
    /// terminalCapabilities must not be null because it is dereferenced directly.
    /// </summary>
    private void InitializeSignalFlowWithOldConfiguration(IDevice device, InputSignalFlow newInputSignalFlow, int bitLength, SignalDataType dataType, ITerminalCapabilities terminalCapabilities, InputSignalFlow oldInputSignalFlow)
    {
      if (newInputSignalFlow?.SignalPool != null && newInputSignalFlow.SignalPool.Type == SignalPoolType.Binary)
      {
        // A null Input yields a null block and skips the whole branch; when Input is set, the
        // block list must hold at least one entry.
        var signalBlock = terminalCapabilities.Input?.BinarySignalBlockList[0];
        if (signalBlock != null)
        {
          var parameters = GetConfigurationParameter(device, signalBlock);
          if (parameters != null && (ParameterId)null != signalBlock.InversionAddress)
          {
            // New binary pools start with inversion 0; an old inversion setting replaces this with
            // its device value, whatever that value is.
            int? inversion = 0;
            if (null != oldInputSignalFlow?.SignalPool?.Inversion)
              inversion = oldInputSignalFlow.SignalPool.Inversion.DeviceValue;

            newInputSignalFlow.SignalPool.Inversion = InitializeConfigurationSetting<ConfigurationSettingAllowedValue>(device, ParameterManager, newInputSignalFlow.SignalPool, signalBlock.ConfigurationBaseAddress.SubIndex, signalBlock.InversionAddress, inversion);
          }

          // Usages are copied whenever a block exists, even when no parameters were found or the
          // block has no inversion address.
          if (null != oldInputSignalFlow?.SignalPool?.DestinationUsageList)
          {
            foreach (var oldSignalPoolDestinationUsageList in oldInputSignalFlow.SignalPool.DestinationUsageList)
            {
              newInputSignalFlow.SignalPool.AddDestinationUsage(oldSignalPoolDestinationUsageList);
            }
          }
        }
      }
      else if (newInputSignalFlow?.SignalPool != null && newInputSignalFlow.SignalPool.Type == SignalPoolType.Analog)
      {
        // A non-null block here implies Input is non-null, which is what lets the Float32Support
        // check below dereference Input without a null guard.
        var signalBlock = terminalCapabilities.Input?.AnalogSignalBlockList[0];
        if (signalBlock != null)
        {
          var parameters = GetConfigurationParameter(device, signalBlock);
          // Only the settings depend on the configuration parameters; the destination usage copy
          // at the end of this branch runs without them.
          if (parameters != null)
          {
            if ((ParameterId)null != signalBlock.OutputMappingAddress)
            {
              if (null != oldInputSignalFlow?.SignalPool?.DestinationParameter)
              {
                // A new Parameter is built from the old index and subindex instead of assigning
                // the old object; without an old value the new pool's destination parameter is
                // left untouched.
                newInputSignalFlow.SignalPool.DestinationParameter = new Parameter(oldInputSignalFlow.SignalPool.DestinationParameter.Index, oldInputSignalFlow.SignalPool.DestinationParameter.SubIndex);
              }
            }

            if ((ParameterId)null != signalBlock.InputTypeAddress)
            {
              // Boolean maps to 0, UInteger to 1 and Float32 to 2, the last only when the terminal
              // supports Float32; for example a Float32 signal on a terminal without that support
              // starts as null unless the old flow supplies a value.
              int? inputType = null;
              if (dataType == SignalDataType.Boolean)
              {
                inputType = 0;
              }
              else if (dataType == SignalDataType.UInteger)
              {
                inputType = 1;
              }
              else if (dataType == SignalDataType.Float32 && terminalCapabilities.Input.Float32Support)
              {
                inputType = 2;
              }

              if (null != oldInputSignalFlow?.SignalPool?.InputType)
                inputType = oldInputSignalFlow.SignalPool.InputType.DeviceValue;

              newInputSignalFlow.SignalPool.InputType = InitializeConfigurationSetting<ConfigurationSettingAllowedValue>(device, ParameterManager, newInputSignalFlow.SignalPool, signalBlock.ConfigurationBaseAddress.SubIndex, signalBlock.InputTypeAddress, inputType);
            }

            if ((ParameterId)null != signalBlock.InputValidBitsAddress)
            {
              // Defaults to the signal's bit length, so a 16 bit signal starts with 16 valid bits.
              long? inputValidBits = bitLength;
              if (null != oldInputSignalFlow?.SignalPool?.InputValidBits)
                inputValidBits = oldInputSignalFlow.SignalPool.InputValidBits.DeviceValue;

              newInputSignalFlow.SignalPool.InputValidBits = InitializeConfigurationSetting<ConfigurationSettingLinearValue>(device, ParameterManager, newInputSignalFlow.SignalPool, signalBlock.ConfigurationBaseAddress.SubIndex, signalBlock.InputValidBitsAddress, inputValidBits);
            }

            if ((ParameterId)null != signalBlock.MinInputValueAddress)
            {
              var parameterPair = ParameterManager.GetParameter(device, signalBlock.MinInputValueAddress);
              // The default comes from GetMinValue using the data type, bit length and the device
              // parameter read at this address; an old value is narrowed to int before replacing
              // it.
              var minInputValue = GetMinValue(dataType, bitLength, parameterPair);
              if (null != oldInputSignalFlow?.SignalPool?.MinInputValue)
                minInputValue = (int)oldInputSignalFlow.SignalPool.MinInputValue.DeviceValue;

              newInputSignalFlow.SignalPool.MinInputValue = InitializeConfigurationSetting<ConfigurationSettingLinearValue>(device, ParameterManager, newInputSignalFlow.SignalPool, signalBlock.ConfigurationBaseAddress.SubIndex, signalBlock.MinInputValueAddress, minInputValue);
            }

            if ((ParameterId)null != signalBlock.MaxInputValueAddress)
            {
              var parameterPair = ParameterManager.GetParameter(device, signalBlock.MaxInputValueAddress);
              // Mirrors the minimum: GetMaxValue supplies the default and an old value, narrowed
              // to int, replaces it.
              var maxInputValue = GetMaxValue(dataType, bitLength, parameterPair);
              if (null != oldInputSignalFlow?.SignalPool?.MaxInputValue)
                maxInputValue = (int)oldInputSignalFlow.SignalPool.MaxInputValue.DeviceValue;

              newInputSignalFlow.SignalPool.MaxInputValue = InitializeConfigurationSetting<ConfigurationSettingLinearValue>(device, ParameterManager, newInputSignalFlow.SignalPool, signalBlock.ConfigurationBaseAddress.SubIndex, signalBlock.MaxInputValueAddress, maxInputValue);
            }

            if ((ParameterId)null != signalBlock.OutputTypeAddress)
            {
              // Output type has no derived default, so it stays null unless the old flow carries
              // one.
              int? outputType = null;
              if (null != oldInputSignalFlow?.SignalPool?.OutputType)
                outputType = oldInputSignalFlow.SignalPool.OutputType.DeviceValue;

              newInputSignalFlow.SignalPool.OutputType = InitializeConfigurationSetting<ConfigurationSettingAllowedValue>(device, ParameterManager, newInputSignalFlow.SignalPool, signalBlock.ConfigurationBaseAddress.SubIndex, signalBlock.OutputTypeAddress, outputType);
            }

            if ((ParameterId)null != signalBlock.OutputValidBitsAddress)
            {
              // Like the input valid bits, this defaults to the signal's bit length.
              long? outputValidBits = bitLength;
              if (null != oldInputSignalFlow?.SignalPool?.OutputValidBits)
                outputValidBits = oldInputSignalFlow.SignalPool.OutputValidBits.DeviceValue;

              newInputSignalFlow.SignalPool.OutputValidBits = InitializeConfigurationSetting<ConfigurationSettingLinearValue>(device, ParameterManager, newInputSignalFlow.SignalPool, signalBlock.ConfigurationBaseAddress.SubIndex, signalBlock.OutputValidBitsAddress, outputValidBits);
            }

            if ((ParameterId)null != signalBlock.MinOutputValueAddress)
            {
              // Output limits have no derived default and start as null unless taken from the old
              // flow.
              long? minOutputValue = null;
              if (null != oldInputSignalFlow?.SignalPool?.MinOutputValue)
                minOutputValue = oldInputSignalFlow.SignalPool.MinOutputValue.DeviceValue;

              newInputSignalFlow.SignalPool.MinOutputValue = InitializeConfigurationSetting<ConfigurationSettingLinearValue>(device, ParameterManager, newInputSignalFlow.SignalPool, signalBlock.ConfigurationBaseAddress.SubIndex, signalBlock.MinOutputValueAddress, minOutputValue);
            }

            if ((ParameterId)null != signalBlock.MaxOutputValueAddress)
            {
              long? maxOutputValue = null;
              if (null != oldInputSignalFlow?.SignalPool?.MaxOutputValue)
                maxOutputValue = oldInputSignalFlow.SignalPool.MaxOutputValue.DeviceValue;

              newInputSignalFlow.SignalPool.MaxOutputValue = InitializeConfigurationSetting<ConfigurationSettingLinearValue>(device, ParameterManager, newInputSignalFlow.SignalPool, signalBlock.ConfigurationBaseAddress.SubIndex, signalBlock.MaxOutputValueAddress, maxOutputValue);
            }
          }

          // As in the binary branch, usages are appended whenever an analog block exists, in the
          // order of the old list.
          if (null != oldInputSignalFlow?.SignalPool?.DestinationUsageList)
          {
            foreach (var oldSignalPoolDestinationUsageList in oldInputSignalFlow.SignalPool.DestinationUsageList)
            {
              newInputSignalFlow.SignalPool.AddDestinationUsage(oldSignalPoolDestinationUsageList);
            }
          }
        }
      }
    }
  }
}
