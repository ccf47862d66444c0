/*
 * Rebuilds the application configuration of one IO-Link master terminal from the device's
 * capabilities, keeping the values already stored on the terminal.
 * PreciseAndCompleteApplicationConfiguration first builds a new port configuration and writes the
 * stored port settings into it. It then rebuilds the input and output process-data usages: each
 * signal flow gets a new signal pool, which InitializeSignalFlow fills with defaults before the
 * stored pool settings overwrite them. Every rebuilt object gets ReInitializeGenericData only
 * after all its values are written, and it then replaces the old object on the terminal.
 * GetIoLinkBasedTerminalFunctionIdentifier only forwards its arguments to an internal variant.
 */
using Iodd.Abstractions;
using Iodd.ApplicationConfiguration;
using System;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Engineering;

namespace Engineering.Implementations.IoLink
{
  public partial class IoLinkConfigurationManager : IIoLinkConfigurationManager
  {
    /// <see cref="IIoLinkConfigurationManager.PreciseAndCompleteApplicationConfiguration(IDevice, TerminalFunction)"/>
    public void PreciseAndCompleteApplicationConfiguration(IDevice device, TerminalFunction terminalFunction)
    {
      // Each early return below pairs this call with LeaveService, so a trace that is entered is
      // also left when the device is not a usable master.
      tracing.EnterService(device, terminalFunction);

      if (device == null)
        throw new ArgumentNullException(nameof(device));
      // A null terminal function and a terminal function without an application configuration both
      // count as a bad terminalFunction argument, because everything below reads or replaces
      // ApplicationConfiguration.
      if (terminalFunction?.ApplicationConfiguration == null)
        throw new ArgumentNullException(nameof(terminalFunction));

      // The IO-Link strategy is resolved per device; with no strategy, or for a device that is not
      // an IO-Link master, the method returns and leaves the terminal configuration as it was.
      IIoLinkFunctionStrategy functionStrategy = FunctionStrategyManager.GetFunctionStrategy<IIoLinkFunctionStrategy>(device);
      if (functionStrategy == null || !functionStrategy.IsIoLinkMaster(device))
      {
        tracing?.LeaveService();
        return;
      }

      // Without device capabilities there are no addresses to match settings against, so the
      // configuration stays unchanged.
      IDeviceCapabilities deviceCapabilities = functionStrategy.GetDeviceCapabilities(device);
      if (deviceCapabilities == null)
      {
        tracing?.LeaveService();
        return;
      }

      // Capabilities are looked up by terminal number; a terminal the device does not describe is
      // left untouched.
      ITerminalCapabilities terminalCapabilities = deviceCapabilities.GetTerminalCapabilities(terminalFunction.TerminalNumber);
      if (terminalCapabilities == null)
      {
        tracing?.LeaveService();
        return;
      }

      // The terminal's configuration parameter and capabilities seed a new PortConfiguration; the
      // stored settings below are written over these initial values.
      var terminalConfigurationParameter = functionStrategy.GetTerminalConfigurationParameter(device, terminalFunction.TerminalNumber);
      PortConfiguration portConfiguration = InitializePortConfiguration(terminalConfigurationParameter, terminalCapabilities);

      // If no port settings are stored, the new port configuration keeps its initial values and
      // still replaces the old one.
      if (terminalFunction.ApplicationConfiguration.PortConfiguration?.ConfigurationSettingList != null)
      {

        // Port settings are matched by comparing SubIndexOffset directly with each capability
        // address's SubIndex, with no base address added; the first match that parses wins through
        // continue, and a setting that matches no address is dropped.
        foreach (ConfigurationSetting configurationSetting in terminalFunction.ApplicationConfiguration.PortConfiguration.ConfigurationSettingList)
        {
          // One out variable serves all integer checks; a setting whose text fails to parse falls
          // through to the later address checks.
          int deviceValue;
          //localize port configuration BaseValidationMethodAddress
          if (configurationSetting.SubIndexOffset == terminalCapabilities.ValidationMethodAddress.SubIndex && int.TryParse(configurationSetting.ValueText, out deviceValue))
          {
            portConfiguration.ValidationMethod.DeviceValue = deviceValue;
            continue;
          }
          //localize port configuration BackupResponseAddress
          if (configurationSetting.SubIndexOffset == terminalCapabilities.BackupMethodAddress.SubIndex && int.TryParse(configurationSetting.ValueText, out deviceValue))
          {
            portConfiguration.BackupMethod.DeviceValue = deviceValue;
            continue;
          }
          //localize port configuration BaseRevIDCheckAddress
          if (configurationSetting.SubIndexOffset == terminalCapabilities.RevisionIdCheckAddress.SubIndex && int.TryParse(configurationSetting.ValueText, out deviceValue))
          {
            portConfiguration.RevisionIdCheck.DeviceValue = deviceValue;
            continue;
          }
          //localize port configuration PortModeTimeBaseBaseAddress
          if (configurationSetting.SubIndexOffset == terminalCapabilities.PortCycleTimeAddress.SubIndex)
          {
            // The cycle time is stored either as a raw integer device value or as a scaled number
            // that must be converted back; any other value type, or text that does not parse,
            // leaves the initial cycle time unchanged.
            if (configurationSetting.ValueType == ConfigurationSetting.ParameterValueType.NonScaled && int.TryParse(configurationSetting.ValueText, out int dev))
            {
              portConfiguration.PortCycleTime.DeviceValue = dev;
            }
            else if (configurationSetting.ValueType == ConfigurationSetting.ParameterValueType.Scaled && double.TryParse(configurationSetting.ValueText, out double dev2))
            {
              //calculate non scaled value before setting PortCycleTime
              //code it encapsulated in the DeviceValue property of the PortCycleTime itself
              double result = dev2 * ((double)portConfiguration.PortCycleTime.Denominator / portConfiguration.PortCycleTime.Numerator);
              // Worked example: with Numerator 4 and Denominator 10, a scaled 2.5 gives 2.5 * 10 /
              // 4 = 6.25, rounded to 6; the cast to double before the division prevents integer
              // division, and Math.Round rounds midpoints to even, so 6.5 becomes 6.
              result = Math.Round(result, 0); // plcSendTime is an integer value. We have to round here to avoid crashes/inconsitent behaviour.
              // The value is already whole here; Convert.ToInt32 still throws OverflowException if
              // the scaled value falls outside the int range.
              portConfiguration.PortCycleTime.DeviceValue = Convert.ToInt32(result);
            }
            // This continue runs whether or not parsing succeeded, so a cycle-time setting never
            // reaches the error and warning checks.
            continue;
          }
          //localize port configuration ErrorResponseAddress
          if (configurationSetting.SubIndexOffset == terminalCapabilities.ErrorResponseAddress.SubIndex && int.TryParse(configurationSetting.ValueText, out deviceValue))
          {
            portConfiguration.ErrorResponse.DeviceValue = deviceValue;
            continue;
          }
          //localize port configuration WarningResponseAddress
          if (configurationSetting.SubIndexOffset == terminalCapabilities.WarningResponseAddress.SubIndex && int.TryParse(configurationSetting.ValueText, out deviceValue))
          {
            portConfiguration.WarningResponse.DeviceValue = deviceValue;
            continue;
          }
        }
      }
      //has to be executed after all settings are initialized
      portConfiguration.ReInitializeGenericData();

      // The whole PortConfiguration object is replaced, so any reference to the previous port
      // configuration no longer reflects the terminal.
      terminalFunction.ApplicationConfiguration.PortConfiguration = portConfiguration;

      // The process-data description for the currently selected process data drives the signal
      // rebuild; if the device description, its collection or the entry is missing, only the port
      // configuration is updated.
      PdDescription ioDescription = terminalFunction.IoLinkDeviceDescription?.PdCollectionDescription?.GetPdDescription(terminalFunction.IdOfCurrentProcessData);
      if (ioDescription != null)
      {
        // The stored input usage is the source of the signal flows; a missing collection usage or
        // active usage skips the input rebuild.
        PdInUsage pdInUsage = terminalFunction.ApplicationConfiguration.PdCollectionUsage?.ActivePdUsage?.ProcessDataInUsage;

        // The input side is rebuilt only when both a stored usage and an input description exist;
        // otherwise the stored input usage is kept as is.
        if (pdInUsage != null && ioDescription.PdiInDescription != null)
        {
          // Only the first binary block and the first analog block of the terminal's input
          // capabilities are used for every flow.
          InputSignalBlock binarySignalBlock = terminalCapabilities.Input?.BinarySignalBlockList[0];
          InputSignalBlock analogSignalBlock = terminalCapabilities.Input?.AnalogSignalBlockList[0];

          // A new usage keeps only the Id of the old one; every flow is recreated, so the old
          // flows and pools are only read.
          PdInUsage newPdInUsage = new PdInUsage()
          {
            Id = pdInUsage.Id
          };

          foreach (InputSignalFlow signalFlow in pdInUsage.SignalFlows)
          {
            // The signal description is found by the flow's source bit offset; its bit length and
            // data type feed the defaults in InitializeSignalFlow.
            PdiSignalDescription signalDescription = ioDescription.PdiInDescription.GetSignalDescription(signalFlow.SourceBitOffset);

            if (signalFlow.SignalPool != null)
            {
              // The new pool has the same type as the stored one but starts empty; the stored pool
              // supplies only setting values and destination usages.
              InputSignalPool signalPool = new InputSignalPool(signalFlow.SignalPool.Type);
              InputSignalFlow newSignalFlow = new InputSignalFlow(signalFlow.SourceBitOffset, signalPool, signalFlow.DestinationParameter);

              // Defaults must be set before the stored settings are written, because the writes
              // below go into the settings objects that InitializeSignalFlow creates.
              InitializeSignalFlow(device, newSignalFlow, signalDescription.BitLength, signalDescription.DataType, terminalCapabilities);

              if (signalFlow.SignalPool.ConfigurationSettingList != null)
              {
                // A binary pool accepts only the inversion setting; here an address matches when
                // base SubIndex plus SubIndexOffset equals it, e.g. base 10 with offset 2 matches
                // an inversion address at sub-index 12.
                if (signalPool.Type == SignalPoolType.Binary && binarySignalBlock != null)
                {
                  // binary in
                  foreach (ConfigurationSetting configurationSetting in signalFlow.SignalPool.ConfigurationSettingList)
                  {
                    // A binary setting whose address or text does not match is ignored; a pool
                    // type other than binary or analog gets no settings at all.
                    int deviceValue;
                    //localize port configuration InversionAddress
                    if (binarySignalBlock.InversionAddress.SubIndex == (binarySignalBlock.ConfigurationBaseAddress.SubIndex + configurationSetting.SubIndexOffset) && int.TryParse(configurationSetting.ValueText, out deviceValue))
                    {
                      signalPool.Inversion.DeviceValue = deviceValue;
                      continue;
                    }
                  }
                }
                else if (signalPool.Type == SignalPoolType.Analog && analogSignalBlock != null)
                {
                  // analog in
                  foreach (ConfigurationSetting configurationSetting in signalFlow.SignalPool.ConfigurationSettingList)
                  {
                    int deviceValue;
                    // Input and output types are parsed as int, while valid bits and value limits
                    // are parsed as long, matching the property types they are written to.
                    if (analogSignalBlock.InputTypeAddress.SubIndex == (analogSignalBlock.ConfigurationBaseAddress.SubIndex + configurationSetting.SubIndexOffset) && int.TryParse(configurationSetting.ValueText, out deviceValue))
                    {
                      signalPool.InputType.DeviceValue = deviceValue;
                      continue;
                    }
                    //localize port configuration InputValidBitsAddress
                    long linearDeviceValue;
                    // The same out variable serves the remaining long-valued checks, so each
                    // successful match writes its own parsed value before continue.
                    if (analogSignalBlock.InputValidBitsAddress.SubIndex == (analogSignalBlock.ConfigurationBaseAddress.SubIndex + configurationSetting.SubIndexOffset) && long.TryParse(configurationSetting.ValueText, out linearDeviceValue))
                    {
                      signalPool.InputValidBits.DeviceValue = linearDeviceValue;
                      continue;
                    }
                    // MinInputValueAddress
                    if (analogSignalBlock.MinInputValueAddress.SubIndex == (analogSignalBlock.ConfigurationBaseAddress.SubIndex + configurationSetting.SubIndexOffset) && long.TryParse(configurationSetting.ValueText, out linearDeviceValue))
                    {
                      signalPool.MinInputValue.DeviceValue = linearDeviceValue;
                      continue;
                    }
                    // MaxInputValueAddress
                    if (analogSignalBlock.MaxInputValueAddress.SubIndex == (analogSignalBlock.ConfigurationBaseAddress.SubIndex + configurationSetting.SubIndexOffset) && long.TryParse(configurationSetting.ValueText, out linearDeviceValue))
                    {
                      signalPool.MaxInputValue.DeviceValue = linearDeviceValue;
                      continue;
                    }
                    // An analog pool on the input side also accepts output-type and output-range
                    // settings when the block defines those addresses.
                    if (analogSignalBlock.OutputTypeAddress.SubIndex == (analogSignalBlock.ConfigurationBaseAddress.SubIndex + configurationSetting.SubIndexOffset) && int.TryParse(configurationSetting.ValueText, out deviceValue))
                    {
                      signalPool.OutputType.DeviceValue = deviceValue;
                      continue;
                    }
                    //localize port configuration OutputValidBitsAddress
                    if (analogSignalBlock.OutputValidBitsAddress.SubIndex == (analogSignalBlock.ConfigurationBaseAddress.SubIndex + configurationSetting.SubIndexOffset) && long.TryParse(configurationSetting.ValueText, out linearDeviceValue))
                    {
                      signalPool.OutputValidBits.DeviceValue = linearDeviceValue;
                      continue;
                    }
                    // MinOutputValueAddress
                    if (analogSignalBlock.MinOutputValueAddress.SubIndex == (analogSignalBlock.ConfigurationBaseAddress.SubIndex + configurationSetting.SubIndexOffset) && long.TryParse(configurationSetting.ValueText, out linearDeviceValue))
                    {
                      signalPool.MinOutputValue.DeviceValue = linearDeviceValue;
                      continue;
                    }
                    // MaxOutputValueAddress
                    if (analogSignalBlock.MaxOutputValueAddress.SubIndex == (analogSignalBlock.ConfigurationBaseAddress.SubIndex + configurationSetting.SubIndexOffset) && long.TryParse(configurationSetting.ValueText, out linearDeviceValue))
                    {
                      signalPool.MaxOutputValue.DeviceValue = linearDeviceValue;
                      continue;
                    }
                  }
                }
              }
              //has to be executed after all settings are initialized
              signalPool.ReInitializeGenericData();

              // Destination usages are recreated from index and sub-index alone, so only these two
              // values of each stored parameter are carried over.
              if (signalFlow.SignalPool.DestinationUsageList != null)
              {
                foreach (Parameter destParam in signalFlow.SignalPool.DestinationUsageList)
                  signalPool.AddDestinationUsage(new Parameter(destParam.Index, destParam.SubIndex));
              }

              // The pool receives the same destination parameter as its flow.
              signalPool.DestinationParameter = signalFlow.DestinationParameter;

              newPdInUsage.AddSignalFlow(newSignalFlow);
            }
            else
            {
              // A flow without a signal pool is kept with its source offset and destination
              // parameter and gets no configuration.
              InputSignalFlow newSignalFlow = new InputSignalFlow(signalFlow.SourceBitOffset, null, signalFlow.DestinationParameter);
              newPdInUsage.AddSignalFlow(newSignalFlow);
            }
          }

          // PdCollectionUsage and ActivePdUsage are non-null here, because pdInUsage was read
          // through them.
          terminalFunction.ApplicationConfiguration.PdCollectionUsage.ActivePdUsage.ProcessDataInUsage = newPdInUsage;
        }

        // The output side follows the same steps as the input side, using the output description
        // and output capabilities.
        PdOutUsage pdOutUsage = terminalFunction.ApplicationConfiguration.PdCollectionUsage?.ActivePdUsage?.ProcessDataOutUsage;

        if (pdOutUsage != null && ioDescription.PdiOutDescription != null)
        {
          // Only the first block is used; a missing or empty output block list gives none.
          OutputSignalBlock binarySignalBlock = terminalCapabilities.Output?.BinarySignalBlockList?.FirstOrDefault();
          // Unlike the input path, these lookups yield null instead of failing when a list is
          // missing or empty, and a null block skips that pool type's settings.
          OutputSignalBlock analogSignalBlock = terminalCapabilities.Output?.AnalogSignalBlockList?.FirstOrDefault();

          PdOutUsage newPdOutUsage = new PdOutUsage()
          {
            Id = pdOutUsage.Id
          };

          // Every stored output flow is rebuilt, and its order is kept in the new usage.
          foreach (OutputSignalFlow signalFlow in pdOutUsage.SignalFlows)
          {
            //construct list of destinationBitOffsets
            List<int> destOffset = new List<int>();
            // The destination offsets are copied into a new list for the rebuilt flow.
            foreach (int offset in signalFlow.DestinationBitOffsets)
              destOffset.Add(offset);

            // The output signal description is found by the first destination bit offset of the
            // flow.
            PdiSignalDescription signalDescription = ioDescription.PdiOutDescription.GetSignalDescription(signalFlow.DestinationBitOffsets[0]);

            if (signalFlow.SignalPool != null)
            {
              OutputSignalPool signalPool = new OutputSignalPool(signalFlow.SignalPool.Type);
              OutputSignalFlow newSignalFlow = new OutputSignalFlow(destOffset, signalPool, signalFlow.SourceParameter);

              // As on the input side, defaults are written before the stored settings.
              InitializeSignalFlow(device, newSignalFlow, signalDescription.BitLength, signalDescription.DataType, terminalCapabilities);

              if (signalFlow.SignalPool.ConfigurationSettingList != null)
              {
                // Binary output pools take only the inversion setting, matched as base SubIndex
                // plus offset.
                if (signalPool.Type == SignalPoolType.Binary && binarySignalBlock != null)
                {
                  //binary out
                  foreach (ConfigurationSetting configurationSetting in signalFlow.SignalPool.ConfigurationSettingList)
                  {
                    int deviceValue;
                    //localize port configuration InversionAddress
                    if (binarySignalBlock.InversionAddress.SubIndex == (binarySignalBlock.ConfigurationBaseAddress.SubIndex + configurationSetting.SubIndexOffset) && int.TryParse(configurationSetting.ValueText, out deviceValue))
                    {
                      signalPool.Inversion.DeviceValue = deviceValue;
                      continue;
                    }
                  }
                }
                else if (signalPool.Type == SignalPoolType.Analog && analogSignalBlock != null)
                {
                  // analog out
                  foreach (ConfigurationSetting configurationSetting in signalFlow.SignalPool.ConfigurationSettingList)
                  {
                    int deviceValue;
                    // Analog output pools are matched against the same address set as analog input
                    // pools, including the input-type and input-range addresses.
                    if (analogSignalBlock.InputTypeAddress.SubIndex == (analogSignalBlock.ConfigurationBaseAddress.SubIndex + configurationSetting.SubIndexOffset) && int.TryParse(configurationSetting.ValueText, out deviceValue))
                    {
                      signalPool.InputType.DeviceValue = deviceValue;
                      continue;
                    }
                    //localize port configuration InputValidBitsAddress
                    long linearDeviceValue;
                    if (analogSignalBlock.InputValidBitsAddress.SubIndex == (analogSignalBlock.ConfigurationBaseAddress.SubIndex + configurationSetting.SubIndexOffset) && long.TryParse(configurationSetting.ValueText, out linearDeviceValue))
                    {
                      signalPool.InputValidBits.DeviceValue = linearDeviceValue;
                      continue;
                    }
                    // MinInputValueAddress
                    if (analogSignalBlock.MinInputValueAddress.SubIndex == (analogSignalBlock.ConfigurationBaseAddress.SubIndex + configurationSetting.SubIndexOffset) && long.TryParse(configurationSetting.ValueText, out linearDeviceValue))
                    {
                      signalPool.MinInputValue.DeviceValue = linearDeviceValue;
                      continue;
                    }
                    // MaxInputValueAddress
                    if (analogSignalBlock.MaxInputValueAddress.SubIndex == (analogSignalBlock.ConfigurationBaseAddress.SubIndex + configurationSetting.SubIndexOffset) && long.TryParse(configurationSetting.ValueText, out linearDeviceValue))
                    {
                      signalPool.MaxInputValue.DeviceValue = linearDeviceValue;
                      continue;
                    }
                    if (analogSignalBlock.OutputTypeAddress.SubIndex == (analogSignalBlock.ConfigurationBaseAddress.SubIndex + configurationSetting.SubIndexOffset) && int.TryParse(configurationSetting.ValueText, out deviceValue))
                    {
                      signalPool.OutputType.DeviceValue = deviceValue;
                      continue;
                    }
                    //localize port configuration OutputValidBitsAddress
                    if (analogSignalBlock.OutputValidBitsAddress.SubIndex == (analogSignalBlock.ConfigurationBaseAddress.SubIndex + configurationSetting.SubIndexOffset) && long.TryParse(configurationSetting.ValueText, out linearDeviceValue))
                    {
                      signalPool.OutputValidBits.DeviceValue = linearDeviceValue;
                      continue;
                    }
                    // MinOutputValueAddress
                    if (analogSignalBlock.MinOutputValueAddress.SubIndex == (analogSignalBlock.ConfigurationBaseAddress.SubIndex + configurationSetting.SubIndexOffset) && long.TryParse(configurationSetting.ValueText, out linearDeviceValue))
                    {
                      signalPool.MinOutputValue.DeviceValue = linearDeviceValue;
                      continue;
                    }
                    // MaxOutputValueAddress
                    if (analogSignalBlock.MaxOutputValueAddress.SubIndex == (analogSignalBlock.ConfigurationBaseAddress.SubIndex + configurationSetting.SubIndexOffset) && long.TryParse(configurationSetting.ValueText, out linearDeviceValue))
                    {
                      signalPool.MaxOutputValue.DeviceValue = linearDeviceValue;
                      continue;
                    }
                  }
                }
              }
              //has to be executed after all settings are initialized
              signalPool.ReInitializeGenericData();

              // The source selection value is copied after ReInitializeGenericData; it is taken
              // directly from the stored pool.
              signalPool.SourceSignalSelectionValue = signalFlow.SignalPool.SourceSignalSelectionValue;

              // The pool receives the same source parameter as its flow.
              signalPool.SourceParameter = signalFlow.SourceParameter;

              newPdOutUsage.AddSignalFlow(newSignalFlow);
            }
            else
            {
              // An output flow without a pool keeps only its destination offsets and source
              // parameter.
              OutputSignalFlow newSignalFlow = new OutputSignalFlow(destOffset, null, signalFlow.SourceParameter);
              newPdOutUsage.AddSignalFlow(newSignalFlow);
            }
          }
          // This replaces the stored output usage in the same active usage that supplied it.
          terminalFunction.ApplicationConfiguration.PdCollectionUsage.ActivePdUsage.ProcessDataOutUsage = newPdOutUsage;
        }
      }
      // Normal completion leaves the trace here, whether or not any process data was rebuilt.
      tracing?.LeaveService();
    }


    /// <summary>
    /// Forwards all four arguments unchanged to the internal variant and returns its result.
    /// </summary>
    public  string GetIoLinkBasedTerminalFunctionIdentifier(int terminalFunctionSelectionDeviceValue, uint? vendorId, uint? deviceId, string ioddFileName)
    {
      return GetIoLinkBasedTerminalFunctionIdentifierInternal(terminalFunctionSelectionDeviceValue, vendorId, deviceId, ioddFileName);
    }


    /// <summary>
    /// For input signalflows where SignalPool != NULL initializes ConfigurationValue for signalpool attributes
    /// </summary>
    public void InitializeSignalFlow(IDevice device, InputSignalFlow signalFlow, int bitLength, PdiSignalDescription.SignalDataType dataType, ITerminalCapabilities terminalCapabilities)
    {
      // Only flows that have a pool are initialized; the pool type selects binary or analog
      // defaults, and any other type leaves the pool unchanged.
      if (signalFlow?.SignalPool != null && signalFlow.SignalPool.Type == SignalPoolType.Binary)
      {
        //initialize configuration settings with default values
        InputSignalBlock binarySignalBlock = terminalCapabilities.Input?.BinarySignalBlockList[0];
        // With no binary block the pool keeps whatever settings it already had.
        if (binarySignalBlock != null)
        {
          // The configuration parameter list is only checked for null here; a null list skips the
          // inversion default.
          IList<IParameter> configParameter = GetConfigurationParameter(device, binarySignalBlock);
          // Inversion is initialized with device value 0, and only when the block defines an
          // inversion address.
          if (configParameter != null && ParameterId.Empty != binarySignalBlock.InversionAddress)
            signalFlow.SignalPool.Inversion = InitializeConfigurationSetting<ConfigurationSettingAllowedValue>(device, ParameterManager, signalFlow.SignalPool, binarySignalBlock.ConfigurationBaseAddress.SubIndex, binarySignalBlock.InversionAddress, 0);

        }
      }
      else if (signalFlow?.SignalPool != null && signalFlow.SignalPool.Type == SignalPoolType.Analog)
      {
        //initialize configuration settings with default values
        InputSignalBlock analogSignalBlock = terminalCapabilities.Input?.AnalogSignalBlockList[0];
        // With no analog block the pool keeps its existing settings.
        if (analogSignalBlock != null)
        {
          IList<IParameter> configParameter = GetConfigurationParameter(device, analogSignalBlock);
          // A null configuration parameter list skips all analog defaults.
          if (configParameter != null)
          {
            // The input type default follows the data type: UInteger gives 0, Integer gives 1, and
            // Float32 gives 2 only when the input supports Float32.
            if (ParameterId.Empty != analogSignalBlock.InputTypeAddress)
            {
              int? deviceValue = null;
              if (dataType == PdiSignalDescription.SignalDataType.UInteger)
                deviceValue = 0;
              else if (dataType == PdiSignalDescription.SignalDataType.Integer)
                deviceValue = 1;
              else if (dataType == PdiSignalDescription.SignalDataType.Float32)
              {
                // For Float32 without support, and for other data types, the default stays null
                // and is passed on as null.
                if (terminalCapabilities.Input.Float32Support)
                  deviceValue = 2;
              }

              signalFlow.SignalPool.InputType = InitializeConfigurationSetting<ConfigurationSettingAllowedValue>(device, ParameterManager, signalFlow.SignalPool, analogSignalBlock.ConfigurationBaseAddress.SubIndex, analogSignalBlock.InputTypeAddress, deviceValue);
            }
            // Valid bits default to the signal's bit length, e.g. a 16-bit signal gives 16.
            if (ParameterId.Empty != analogSignalBlock.InputValidBitsAddress)
              signalFlow.SignalPool.InputValidBits = InitializeConfigurationSetting<ConfigurationSettingLinearValue>(device, ParameterManager, signalFlow.SignalPool, analogSignalBlock.ConfigurationBaseAddress.SubIndex, analogSignalBlock.InputValidBitsAddress, bitLength);
            if (ParameterId.Empty != analogSignalBlock.MinInputValueAddress)
            {
              // The minimum default is derived from the data type, the bit length and the device
              // parameter at the minimum-value address.
              IParameter param = ParameterManager.GetParameter(device, analogSignalBlock.MinInputValueAddress);
              int value = GetMinValue(dataType, bitLength, param);
              signalFlow.SignalPool.MinInputValue = InitializeConfigurationSetting<ConfigurationSettingLinearValue>(device, ParameterManager, signalFlow.SignalPool, analogSignalBlock.ConfigurationBaseAddress.SubIndex, analogSignalBlock.MinInputValueAddress, value);

            }
            if (ParameterId.Empty != analogSignalBlock.MaxInputValueAddress)
            {
              IParameter param = ParameterManager.GetParameter(device, analogSignalBlock.MaxInputValueAddress);
              // The maximum default is derived the same way from the parameter at the
              // maximum-value address.
              int value = GetMaxValue(dataType, bitLength, param);
              signalFlow.SignalPool.MaxInputValue = InitializeConfigurationSetting<ConfigurationSettingLinearValue>(device, ParameterManager, signalFlow.SignalPool, analogSignalBlock.ConfigurationBaseAddress.SubIndex, analogSignalBlock.MaxInputValueAddress, value);

            }

            // The output-side settings are created without a default value argument, unlike the
            // input-side settings above.
            if (ParameterId.Empty != analogSignalBlock.OutputTypeAddress)
              signalFlow.SignalPool.OutputType = InitializeConfigurationSetting<ConfigurationSettingAllowedValue>(device, ParameterManager, signalFlow.SignalPool, analogSignalBlock.ConfigurationBaseAddress.SubIndex, analogSignalBlock.OutputTypeAddress);

            // Output valid bits, like the output limits below, receive no value derived from the
            // signal description.
            if (ParameterId.Empty != analogSignalBlock.OutputValidBitsAddress)
              signalFlow.SignalPool.OutputValidBits = InitializeConfigurationSetting<ConfigurationSettingLinearValue>(device, ParameterManager, signalFlow.SignalPool, analogSignalBlock.ConfigurationBaseAddress.SubIndex, analogSignalBlock.OutputValidBitsAddress);
            if (ParameterId.Empty != analogSignalBlock.MinOutputValueAddress)
              signalFlow.SignalPool.MinOutputValue = InitializeConfigurationSetting<ConfigurationSettingLinearValue>(device, ParameterManager, signalFlow.SignalPool, analogSignalBlock.ConfigurationBaseAddress.SubIndex, analogSignalBlock.MinOutputValueAddress);
            if (ParameterId.Empty != analogSignalBlock.MaxOutputValueAddress)
              signalFlow.SignalPool.MaxOutputValue = InitializeConfigurationSetting<ConfigurationSettingLinearValue>(device, ParameterManager, signalFlow.SignalPool, analogSignalBlock.ConfigurationBaseAddress.SubIndex, analogSignalBlock.MaxOutputValueAddress);

          }
        }
      }
    }

  }
}
