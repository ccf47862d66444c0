/*
 * Reads and writes the configuration parameters of SliceIO modules on a device as a string-keyed
 * dictionary. GetData and SetData classify a module from the numeric EncodedType in its
 * description (digital, analog, input, output, counter or one of the named SliceIOModuleType
 * values) and route to matching Get/Set helpers that share one key scheme, so a dictionary from
 * GetData can be passed back to SetData. Each helper turns the module into parameter index and
 * sub-index pairs. The sub-index comes from the module's position among earlier modules of the
 * same device, which the offset methods find by walking DeviceModuleManager's module list in
 * order. Digital settings are bit-packed in bytes and changed by read-modify-write, and the three
 * services are resolved lazily and cached in fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Engineering.SliceIO.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.StrategyLibrary;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.StrategyLibrary
{
  /// <summary>
  /// Holds no per-module state: apart from the cached service references and the fixed index
  /// tables, every query re-reads descriptions and the device's module list, so results follow the
  /// current configuration.
  /// </summary>
  [StrategyComponent]
  public class SliceIOModuleDataAccessCAN : IModuleDataAccess
  {
    /// <summary>
    /// Resolved from SystemManager on first use and cached; if the lookup yields null, the ?? tries
    /// it again on the next access. The other two service properties follow the same pattern.
    /// </summary>
    public IParameterManager ParameterManager
    {
      get
      {
        return this.parameterManager ?? (this.parameterManager = SystemManager.GetService<IParameterManager>());
      }
    }

    public IDescriptionManager DescriptionManager
    {
      get
      {
        return this.descriptionManager ?? (this.descriptionManager = SystemManager.GetService<IDescriptionManager>());
      }
    }

    public IDeviceModuleManager DeviceModuleManager
    {
      get
      {
        return this.deviceModuleManager ?? (this.deviceModuleManager = SystemManager.GetService<IDeviceModuleManager>());
      }
    }

    /// <summary>
    /// Returns a Dictionary&lt;string, object&gt; typed as object, and a null module gives an empty
    /// dictionary. Branch order matters: the STM310 check comes first, then digital input, then
    /// digital output, and every other module (analog, counter, the other named types) falls
    /// through to GetModuleData. Keys carry the channel index local to the module, e.g.
    /// "ChannelInverting.0", not its position on the device.
    /// </summary>
    public object GetData(IDeviceModule module)
    {
      Dictionary<string, object> dictionary = new Dictionary<string, object>();
      if (module == null)
      {
        return dictionary;
      }
      if (this.IsSpecifiedModule(module, SliceIOModuleType.STM310_1PT100_2DIGI_IN_OUT_STD))
      {
        this.GetS310ModuleData(module, dictionary);
      }
      else if (this.IsDigital(module) && this.IsInput(module))
      {
        this.GetDigitalInputModuleData(module, dictionary);
      }
      else if (this.IsDigital(module) && this.IsOutput(module))
      {
        this.GetDigitalOutputModuleData(module, dictionary);
      }
      else
      {
        this.GetModuleData(module, dictionary);
      }
      return dictionary;
    }

    /// <summary>
    /// Mirror of GetData with the same routing order and key names. Data that is not a
    /// Dictionary&lt;string, object&gt; is ignored without error, and keys missing from the
    /// dictionary leave the matching parameters untouched.
    /// </summary>
    public void SetData(IDeviceModule module, object data)
    {
      if (module == null)
      {
        return;
      }
      Dictionary<string, object> dictionary;
      if ((dictionary = (data as Dictionary<string, object>)) == null)
      {
        return;
      }
      if (this.IsSpecifiedModule(module, SliceIOModuleType.STM310_1PT100_2DIGI_IN_OUT_STD))
      {
        this.SetS310ModuleData(module, dictionary);
        return;
      }
      if (this.IsDigital(module) && this.IsInput(module))
      {
        this.SetDigitalInputModuleData(module, dictionary);
        return;
      }
      if (this.IsDigital(module) && this.IsOutput(module))
      {
        this.SetDigitalOutputModuleData(module, dictionary);
        return;
      }
      this.SetModuleData(module, dictionary);
    }

    /// <summary>
    /// Classifies by parsing the description's EncodedType as an integer; a null module, a missing
    /// description or a non-numeric type all give false. The other Is* methods repeat the same
    /// parse-and-range pattern.
    /// </summary>
    public bool IsDigital(IDeviceModule module)
    {
      if (module == null)
      {
        return false;
      }
      IDeviceModuleDescription description = this.DescriptionManager.GetDescription(module);
      if (description == null)
      {
        return false;
      }
      int moduleID;
      if (!int.TryParse(description.Identity.EncodedType, out moduleID))
      {
        return false;
      }
      // Digital spans two ranges that IsInput and IsOutput split: 1–153 are digital inputs and
      // 257–409 digital outputs, so for example 258 is both digital and output.
      return (moduleID >= 1 && moduleID <= 153) || (moduleID >= 257 && moduleID <= 409);
    }

    public bool IsAnalog(IDeviceModule module)
    {
      if (module == null)
      {
        return false;
      }
      IDeviceModuleDescription description = this.DescriptionManager.GetDescription(module);
      if (description == null)
      {
        return false;
      }
      int moduleID;
      if (!int.TryParse(description.Identity.EncodedType, out moduleID))
      {
        return false;
      }
      // Analog uses 1025–1177, which IsInput also accepts, and 1281–1433, which IsOutput accepts.
      return (moduleID >= 1025 && moduleID <= 1177) || (moduleID >= 1281 && moduleID <= 1433);
    }

    public bool IsCounter(IDeviceModule module)
    {
      if (module == null)
      {
        return false;
      }
      IDeviceModuleDescription description = this.DescriptionManager.GetDescription(module);
      if (description == null)
      {
        return false;
      }
      int moduleID;
      if (!int.TryParse(description.Identity.EncodedType, out moduleID))
      {
        return false;
      }
      // Counters are 2241–2244 plus 2497. Because IsSSI matches 2497, every SSI module is also a
      // counter, and counters fall in neither the input nor the output ranges.
      return (moduleID >= 2241 && moduleID <= 2244) || moduleID == 2497;
    }

    /// <summary>
    /// Exact match of the parsed EncodedType against one number; within this class it tests for
    /// type 1281 when module offsets are computed.
    /// </summary>
    private bool IsOfType(IDeviceModule module, int typeNumber)
    {
      if (module == null)
      {
        return false;
      }
      IDeviceModuleDescription description = this.DescriptionManager.GetDescription(module);
      if (description == null)
      {
        return false;
      }
      int moduleID;
      return int.TryParse(description.Identity.EncodedType, out moduleID) && moduleID == typeNumber;
    }

    /// <summary>
    /// Maps each named SliceIOModuleType to a fixed EncodedType number and compares it with the
    /// module's parsed type. An enum value without a case leaves moduleID at 0, so it matches only
    /// a module whose type parses to 0.
    /// </summary>
    public bool IsSpecifiedModule(IDeviceModule module, SliceIOModuleType sliceIOModuleType)
    {
      int moduleID = 0;
      if (module == null)
      {
        return false;
      }
      IDeviceModuleDescription description = this.DescriptionManager.GetDescription(module);
      if (description == null)
      {
        return false;
      }
      switch (sliceIOModuleType)
      {
        case SliceIOModuleType.STR001_ECI:
          moduleID = 3841;
          break;
        case SliceIOModuleType.STM310_1PT100_2DIGI_IN_OUT_STD:
          moduleID = 3905;
          break;
        case SliceIOModuleType.EPM_S620_INC_2DIGI01:
          moduleID = 2305;
          break;
        case SliceIOModuleType.RSM_ABBA:
          moduleID = 3585;
          break;
        case SliceIOModuleType.RSM_AB:
          moduleID = 3649;
          break;
      }
      int numericEncodedType;
      return int.TryParse(description.Identity.EncodedType, out numericEncodedType) && numericEncodedType == moduleID;
    }

    /// <summary>
    /// True only for type 2497, the counter type that the 5400 counter offset skips and the 5410
    /// offset counts.
    /// </summary>
    public bool IsSSI(IDeviceModule module)
    {
      if (module == null)
      {
        return false;
      }
      IDeviceModuleDescription description = this.DescriptionManager.GetDescription(module);
      if (description == null)
      {
        return false;
      }
      int moduleID;
      return int.TryParse(description.Identity.EncodedType, out moduleID) && moduleID == 2497;
    }

    /// <summary>
    /// Input covers digital 1–153 and analog 1025–1177. Counters and the named module types match
    /// neither this method nor IsOutput.
    /// </summary>
    public bool IsInput(IDeviceModule module)
    {
      if (module == null)
      {
        return false;
      }
      IDeviceModuleDescription description = this.DescriptionManager.GetDescription(module);
      if (description == null)
      {
        return false;
      }
      int moduleID;
      if (!int.TryParse(description.Identity.EncodedType, out moduleID))
      {
        return false;
      }
      return (moduleID >= 1 && moduleID <= 153) || (moduleID >= 1025 && moduleID <= 1177);
    }

    public bool IsOutput(IDeviceModule module)
    {
      if (module == null)
      {
        return false;
      }
      IDeviceModuleDescription description = this.DescriptionManager.GetDescription(module);
      if (description == null)
      {
        return false;
      }
      int moduleID;
      if (!int.TryParse(description.Identity.EncodedType, out moduleID))
      {
        return false;
      }
      return (moduleID >= 257 && moduleID <= 409) || (moduleID >= 1281 && moduleID <= 1433);
    }

    /// <summary>
    /// Looks the channel count up by the exact EncodedType string rather than the parsed number. A
    /// type absent from the table, or one written with extra characters such as leading zeros,
    /// yields 0, and the loops over channels then do nothing.
    /// </summary>
    public int GetNumberOfChannels(IDeviceModule module)
    {
      if (module == null)
      {
        return 0;
      }
      IDeviceModuleDescription description = this.DescriptionManager.GetDescription(module);
      if (description == null)
      {
        return 0;
      }
      string encodedType = description.Identity.EncodedType;
      switch (encodedType)
      {
        case "2241":
        case "2242":
        case "2497":
          return 1;
        case "1":
        case "2":
        case "257":
        case "258":
        case "259":
        case "265":
        case "1025":
        case "1026":
        case "1027":
        case "1031":
        case "1035":
        case "1036":
        case "1281":
        case "1282":
        case "3841":
        case "3905":
        case "2305":
        case "2244":
        case "2243":
          return 2;
        case "3":
        case "4":
        case "8":
        case "260":
        case "261":
        case "264":
        case "266":
        case "1028":
        case "1029":
        case "1030":
        case "1283":
        case "1284":
          return 4;
        case "5":
        case "7":
        case "262":
        case "263":
        case "3585":
        case "2625":
          return 8;
        default:
          return 0;
      }
    }

    /// <summary>
    /// Digital modules get the byte-aligned bit position from GetDigitalChannelOffset; every other
    /// module, including counters and named types, gets the plain running channel count from
    /// GetAnalogChannelOffset.
    /// </summary>
    public int GetChannelOffset(IDeviceModule module)
    {
      if (this.IsDigital(module))
      {
        return this.GetDigitalChannelOffset(module);
      }
      return this.GetAnalogChannelOffset(module);
    }

    /// <summary>
    /// Counts the SliceIO modules that come before the given module on its device and match the
    /// requested categories, giving a zero-based position that callers turn into a sub-index by
    /// adding 1. An earlier module counts when it matches a requested category (digital or analog)
    /// and a requested direction (input or output). Counters and named types match no direction, so
    /// they count only through the separate counter branch. Throws InvalidOperationException if the
    /// module is not among the device's SliceIO modules.
    /// </summary>
    public int GetModuleOffset(IDeviceModule module, bool digitalModules, bool analogModules, bool inputModules, bool outputModules, bool counterModules)
    {
      int offset = 0;
      bool moduleFound = false;
      IDevice device = this.DeviceModuleManager.GetDevice(module);
      // The target's own type is checked once before the loop; if it is a named type or type 1281,
      // the counter branch is enabled even when counterModules is false.
      bool isStr001Eci = this.IsSpecifiedModule(module, SliceIOModuleType.STR001_ECI);
      bool isStm310 = this.IsSpecifiedModule(module, SliceIOModuleType.STM310_1PT100_2DIGI_IN_OUT_STD);
      bool isEpmS620 = this.IsSpecifiedModule(module, SliceIOModuleType.EPM_S620_INC_2DIGI01);
      bool isRsmAbba = this.IsSpecifiedModule(module, SliceIOModuleType.RSM_ABBA);
      bool isRsmAb = this.IsSpecifiedModule(module, SliceIOModuleType.RSM_AB);
      bool isType1281 = this.IsOfType(module, 1281);
      foreach (IDeviceModule deviceModule in this.DeviceModuleManager.GetDeviceModules(device))
      {
        // Modules in other slot types are skipped entirely: they are neither counted nor able to
        // match the target.
        if (this.DescriptionManager.GetDescription(deviceModule).SlotType.Equals("SliceIO", StringComparison.OrdinalIgnoreCase))
        {
          // Stops at the target, so only modules before it add to the offset.
          if (deviceModule == module)
          {
            moduleFound = true;
            break;
          }
          bool categoryMatches = false;
          if (digitalModules && this.IsDigital(deviceModule))
          {
            categoryMatches = true;
          }
          else if (analogModules && this.IsAnalog(deviceModule))
          {
            categoryMatches = true;
          }
          else if (counterModules || isStr001Eci || isStm310 || isEpmS620 || isRsmAbba || isRsmAb || isType1281)
          {
            if (this.IsCounter(deviceModule) || this.IsSpecifiedModule(deviceModule, SliceIOModuleType.STR001_ECI) || this.IsSpecifiedModule(deviceModule, SliceIOModuleType.STM310_1PT100_2DIGI_IN_OUT_STD) || this.IsSpecifiedModule(deviceModule, SliceIOModuleType.EPM_S620_INC_2DIGI01) || this.IsSpecifiedModule(deviceModule, SliceIOModuleType.RSM_ABBA) || this.IsSpecifiedModule(deviceModule, SliceIOModuleType.RSM_AB) || this.IsOfType(deviceModule, 1281))
            {
              offset++;
            }
          }
          bool directionMatches = false;
          if (inputModules && this.IsInput(deviceModule))
          {
            directionMatches = true;
          }
          else if (outputModules && this.IsOutput(deviceModule))
          {
            directionMatches = true;
          }
          // Example through the private overload for a digital input target: two earlier digital
          // inputs and one analog input give offset 2, because analogModules is false for that
          // target.
          if (categoryMatches && directionMatches)
          {
            offset++;
          }
        }
      }
      if (!moduleFound)
      {
        throw new InvalidOperationException("Module not found!");
      }
      return offset;
    }

    /// <summary>
    /// Returns a one-based start position for the target counter: 1 plus the channel counts of
    /// every earlier non-SSI counter on the device, whatever its slot type. Example: earlier
    /// counters of types 2241 (1 channel) and 2243 (2 channels) give 1 + 1 + 2 = 4. The target must
    /// itself be a non-SSI counter; otherwise the loop never reaches it and the method throws.
    /// </summary>
    public int GetCounterIndex5400Offset(IDeviceModule module)
    {
      int offset = 1;
      bool moduleFound = false;
      IDevice device = this.DeviceModuleManager.GetDevice(module);
      foreach (IDeviceModule deviceModule in this.DeviceModuleManager.GetDeviceModules(device))
      {
        if (this.IsCounter(deviceModule) && !this.IsSSI(deviceModule))
        {
          int numberOfChannels = this.GetNumberOfChannels(deviceModule);
          if (deviceModule == module)
          {
            moduleFound = true;
            break;
          }
          offset += numberOfChannels;
        }
      }
      if (!moduleFound)
      {
        throw new InvalidOperationException("Module not found!");
      }
      return offset;
    }

    /// <summary>
    /// Returns a one-based position for the target among earlier modules of the kind the given
    /// index selects, with each earlier match adding a fixed step: 2 per EPM_S620 for
    /// 0x5420/0x5620, 1 per STM310 for 0x5440, 15 per STM310 for 0x5640, 15 per STR001_ECI for
    /// 0x5430, and 8 per RSM module for 0x5450/0x5650. Non-matching modules are skipped by
    /// continue, so a target that fails the index's filter is never reached and the method throws.
    /// </summary>
    public int GetCounterIndexOffset(IDeviceModule module, int index)
    {
      int offset = 1;
      int step = 1;
      bool moduleFound = false;
      IDevice device = this.DeviceModuleManager.GetDevice(module);
      foreach (IDeviceModule deviceModule in this.DeviceModuleManager.GetDeviceModules(device))
      {
        // An index with no case filters nothing, so every module of the device counts with the
        // initial step of 1.
        switch (index)
        {
          case 0x5420:
          case 0x5620:
            if (!this.IsSpecifiedModule(deviceModule, SliceIOModuleType.EPM_S620_INC_2DIGI01))
            {
              continue;
            }
            step = 2;
            break;
          case 0x5440:
            if (!this.IsSpecifiedModule(deviceModule, SliceIOModuleType.STM310_1PT100_2DIGI_IN_OUT_STD))
            {
              continue;
            }
            break;
          case 0x5640:
            if (!this.IsSpecifiedModule(deviceModule, SliceIOModuleType.STM310_1PT100_2DIGI_IN_OUT_STD))
            {
              continue;
            }
            step = 15;
            break;
          case 0x5430:
            if (!this.IsSpecifiedModule(deviceModule, SliceIOModuleType.STR001_ECI))
            {
              continue;
            }
            step = 15;
            break;
          case 0x5450:
            if (!this.IsSpecifiedModule(deviceModule, SliceIOModuleType.RSM_ABBA) && !this.IsSpecifiedModule(deviceModule, SliceIOModuleType.RSM_AB))
            {
              continue;
            }
            step = 8;
            break;
          case 0x5650:
            if (!this.IsSpecifiedModule(deviceModule, SliceIOModuleType.RSM_ABBA) && !this.IsSpecifiedModule(deviceModule, SliceIOModuleType.RSM_AB))
            {
              continue;
            }
            step = 8;
            break;
        }
        // Example for 0x5450 with one earlier RSM_ABBA module: the result is 1 + 8 = 9.
        if (deviceModule == module)
        {
          moduleFound = true;
          break;
        }
        offset += step;
      }
      if (!moduleFound)
      {
        throw new InvalidOperationException("Module not found!");
      }
      return offset;
    }

    /// <summary>
    /// One-based position of the target among the device's SSI modules: 1 plus the number of
    /// earlier SSI modules. Throws if the target is not SSI, because non-SSI modules are never
    /// compared with it.
    /// </summary>
    public int GetCounterIndex5410Offset(IDeviceModule module)
    {
      int offset = 1;
      bool moduleFound = false;
      IDevice device = this.DeviceModuleManager.GetDevice(module);
      foreach (IDeviceModule deviceModule in this.DeviceModuleManager.GetDeviceModules(device))
      {
        if (this.IsSSI(deviceModule))
        {
          if (deviceModule == module)
          {
            moduleFound = true;
            break;
          }
          offset++;
        }
      }
      if (!moduleFound)
      {
        throw new InvalidOperationException("Module not found!");
      }
      return offset;
    }

    /// <summary>
    /// Returns the empty array held in the field, so callers receive no index numbers.
    /// </summary>
    public int[] GetModuleSpecificIndexListOfBaseDevice()
    {
      return this.moduleSpecificIndexInBaseDevice;
    }

    /// <summary>
    /// Each channel's inverting flag is one bit in a byte-wide parameter at index 24578. The
    /// channel's device-wide bit position comes from GetDigitalChannelOffset; its sub-index is the
    /// byte number (position / 8 + 1) and its bit is position % 8. Example: offset 6 and local
    /// channel 4 give position 10, sub-index 2, bit 2. Channels whose parameter is missing or whose
    /// read fails are left out of the dictionary.
    /// </summary>
    private void GetDigitalInputModuleData(IDeviceModule module, IDictionary<string, object> values)
    {
      int channelOffset = this.GetChannelOffset(module);
      for (int i = 0; i < this.GetNumberOfChannels(module); i++)
      {
        int channelPosition = channelOffset + i;
        // The double division followed by an int cast truncates toward zero, which for
        // non-negative positions equals integer division by 8.
        int subIndex = (int)((double)channelPosition / 8.0) + 1;
        int bitNumber = channelPosition % 8;
        IDevice device = this.DeviceModuleManager.GetDevice(module);
        IParameter parameter = this.ParameterManager.GetParameter(device, new IndexId(24578, subIndex));
        if (parameter != null)
        {
          IParameterResult parameterResult = this.ParameterManager.Read(parameter);
          if (!parameterResult.HasError)
          {
            // The read value is cast to byte, so the parameter is handled as one byte of eight
            // channel bits. The key uses the local channel index i, not the device-wide position.
            values.Add("ChannelInverting." + i.ToString(), GetBitInValue((byte)parameterResult.ParameterValue.Value, bitNumber));
          }
        }
      }
    }

    /// <summary>
    /// Read-modify-write per channel: reads the current byte, replaces only this channel's bit with
    /// the bool under "ChannelInverting.i", and writes the whole byte back, so the other channels
    /// sharing the byte keep their read values. Each channel re-reads the byte before changing it.
    /// A missing key skips the channel, and a value that is not a bool makes the cast throw.
    /// </summary>
    private void SetDigitalInputModuleData(IDeviceModule module, IDictionary<string, object> values)
    {
      if (module == null)
      {
        return;
      }
      if (values == null)
      {
        return;
      }
      int channelOffset = this.GetChannelOffset(module);
      for (int i = 0; i < this.GetNumberOfChannels(module); i++)
      {
        int channelPosition = channelOffset + i;
        int subIndex = (int)((double)channelPosition / 8.0) + 1;
        int bitNumber = channelPosition % 8;
        IDevice device = this.DeviceModuleManager.GetDevice(module);
        IParameter parameter = this.ParameterManager.GetParameter(device, new IndexId(24578, subIndex));
        if (parameter != null)
        {
          IParameterResult parameterResult = this.ParameterManager.Read(parameter);
          if (!parameterResult.HasError)
          {
            string key = "ChannelInverting." + i.ToString();
            if (values.ContainsKey(key))
            {
              bool bitValue = (bool)values[key];
              byte value = SetBitInValue((byte)parameterResult.ParameterValue.Value, bitNumber, bitValue);
              this.WriteParameterValue(parameter, value);
            }
          }
        }
      }
    }

    /// <summary>
    /// Reads four byte-wide bit parameters per channel: 25090 (inverting), 25088 (output state),
    /// 25094 (error state) and 25095 (error value), with the same sub-index and bit number as the
    /// input case. The reads are nested, so a missing parameter or a failed read stops the
    /// remaining keys for that channel, and a channel may yield only its first one, two or three
    /// entries.
    /// </summary>
    private void GetDigitalOutputModuleData(IDeviceModule module, IDictionary<string, object> values)
    {
      int channelOffset = this.GetChannelOffset(module);
      for (int i = 0; i < this.GetNumberOfChannels(module); i++)
      {
        int channelPosition = channelOffset + i;
        int subIndex = (int)((double)channelPosition / 8.0) + 1;
        int bitNumber = channelPosition % 8;
        IDevice device = this.DeviceModuleManager.GetDevice(module);
        IParameter parameter = this.ParameterManager.GetParameter(device, new IndexId(25090, subIndex));
        if (parameter != null)
        {
          IParameterResult parameterResult = this.ParameterManager.Read(parameter);
          if (!parameterResult.HasError)
          {
            values.Add("ChannelInverting." + i.ToString(), GetBitInValue((byte)parameterResult.ParameterValue.Value, bitNumber));
            parameter = this.ParameterManager.GetParameter(device, new IndexId(25088, subIndex));
            if (parameter != null)
            {
              parameterResult = this.ParameterManager.Read(parameter);
              if (!parameterResult.HasError)
              {
                values.Add("OutputState." + i.ToString(), GetBitInValue((byte)parameterResult.ParameterValue.Value, bitNumber));
                parameter = this.ParameterManager.GetParameter(device, new IndexId(25094, subIndex));
                if (parameter != null)
                {
                  parameterResult = this.ParameterManager.Read(parameter);
                  if (!parameterResult.HasError)
                  {
                    values.Add("ErrorState." + i.ToString(), GetBitInValue((byte)parameterResult.ParameterValue.Value, bitNumber));
                    parameter = this.ParameterManager.GetParameter(device, new IndexId(25095, subIndex));
                    if (parameter != null)
                    {
                      parameterResult = this.ParameterManager.Read(parameter);
                      if (!parameterResult.HasError)
                      {
                        values.Add("ErrorValue." + i.ToString(), GetBitInValue((byte)parameterResult.ParameterValue.Value, bitNumber));
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Writes nothing for a channel unless all four parameters exist, all four read without error
    /// and all four keys are present. Each written byte is the read value with only this channel's
    /// bit replaced, so other channels' bits are kept. The writes run in the order output state,
    /// inverting, error state, error value.
    /// </summary>
    private void SetDigitalOutputModuleData(IDeviceModule module, IDictionary<string, object> values)
    {
      if (module == null)
      {
        return;
      }
      if (values == null)
      {
        return;
      }
      int channelOffset = this.GetChannelOffset(module);
      for (int i = 0; i < this.GetNumberOfChannels(module); i++)
      {
        int channelPosition = channelOffset + i;
        int subIndex = (int)((double)channelPosition / 8.0) + 1;
        int bitNumber = channelPosition % 8;
        IDevice device = this.DeviceModuleManager.GetDevice(module);
        IParameter parameter = this.ParameterManager.GetParameter(device, new IndexId(25090, subIndex));
        if (parameter != null)
        {
          IParameterResult parameterResult = this.ParameterManager.Read(parameter);
          if (!parameterResult.HasError)
          {
            string key = "ChannelInverting." + i.ToString();
            if (values.ContainsKey(key))
            {
              bool bitValue = (bool)values[key];
              byte value = SetBitInValue((byte)parameterResult.ParameterValue.Value, bitNumber, bitValue);
              IParameter outputStateParameter = this.ParameterManager.GetParameter(device, new IndexId(25088, subIndex));
              if (outputStateParameter != null)
              {
                parameterResult = this.ParameterManager.Read(outputStateParameter);
                if (!parameterResult.HasError)
                {
                  key = "OutputState." + i.ToString();
                  if (values.ContainsKey(key))
                  {
                    bitValue = (bool)values[key];
                    byte outputStateBits = SetBitInValue((byte)parameterResult.ParameterValue.Value, bitNumber, bitValue);
                    IParameter errorStateParameter = this.ParameterManager.GetParameter(device, new IndexId(25094, subIndex));
                    if (errorStateParameter != null)
                    {
                      parameterResult = this.ParameterManager.Read(errorStateParameter);
                      if (!parameterResult.HasError)
                      {
                        key = "ErrorState." + i.ToString();
                        if (values.ContainsKey(key))
                        {
                          bitValue = (bool)values[key];
                          byte errorStateBits = SetBitInValue((byte)parameterResult.ParameterValue.Value, bitNumber, bitValue);
                          IParameter errorValueParameter = this.ParameterManager.GetParameter(device, new IndexId(25095, subIndex));
                          if (errorValueParameter != null)
                          {
                            parameterResult = this.ParameterManager.Read(errorValueParameter);
                            if (!parameterResult.HasError)
                            {
                              key = "ErrorValue." + i.ToString();
                              if (values.ContainsKey(key))
                              {
                                bitValue = (bool)values[key];
                                byte errorValueBits = SetBitInValue((byte)parameterResult.ParameterValue.Value, bitNumber, bitValue);
                                // All four writes come after the last read and key check, so a
                                // check that fails partway leaves every parameter of this channel
                                // unchanged.
                                this.WriteParameterValue(outputStateParameter, outputStateBits);
                                this.WriteParameterValue(parameter, value);
                                this.WriteParameterValue(errorStateParameter, errorStateBits);
                                this.WriteParameterValue(errorValueParameter, errorValueBits);
                              }
                            }
                          }
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Reads the module-wide function parameters at indices 12544 through 12585 (the loop bound is
    /// exclusive), all at sub-index GetModuleOffset + 1, which is the module's one-based position
    /// among matching modules. Only parameters that exist, carry ReadAccess and read without error
    /// are added, under "ModuleFunction.&lt;index&gt;".
    /// </summary>
    private void GetModuleData(IDeviceModule module, Dictionary<string, object> values)
    {
      IDevice device = this.DeviceModuleManager.GetDevice(module);
      int subIndex = this.GetModuleOffset(module) + 1;
      for (int i = 12544; i < 12586; i++)
      {
        IParameter parameter = this.ParameterManager.GetParameter(device, new IndexId(i, subIndex));
        if (parameter != null && (parameter.Attributes & ParameterAttributes.ReadAccess) == ParameterAttributes.ReadAccess)
        {
          IParameterResult parameterResult = this.ParameterManager.Read(parameter);
          if (!parameterResult.HasError)
          {
            values.Add("ModuleFunction." + i.ToString(), parameterResult.ParameterValue.Value);
          }
        }
      }
      // SSI, STR001_ECI and STM310 modules stop after the module functions, and GetS310ModuleData
      // handles the STM310 channel parameters. For SSI, GetIndexArray would reach the counter
      // branch, whose offset method never finds an SSI module and throws.
      if (this.IsSSI(module) || this.IsSpecifiedModule(module, SliceIOModuleType.STR001_ECI) || this.IsSpecifiedModule(module, SliceIOModuleType.STM310_1PT100_2DIGI_IN_OUT_STD))
      {
        return;
      }
      int numberOfChannels;
      int subIndexChannelFunction;
      // Each index from the returned table is paired with consecutive sub-indices, one per
      // channel, starting at the module's first channel sub-index; keys are
      // "ChannelFunction.<channel>.<index>". Example: an analog input with analog offset 4 and 2
      // channels reads sub-indices 5 and 6 at each of the five analog input indices.
      IEnumerable<int> indexArray = this.GetIndexArray(module, out numberOfChannels, out subIndexChannelFunction);
      if (indexArray != null)
      {
        foreach (int index in indexArray)
        {
          for (int j = 0; j < numberOfChannels; j++)
          {
            IParameter channelParameter = this.ParameterManager.GetParameter(device, new IndexId(index, subIndexChannelFunction + j));
            if (channelParameter != null && (channelParameter.Attributes & ParameterAttributes.ReadAccess) == ParameterAttributes.ReadAccess)
            {
              IParameterResult channelResult = this.ParameterManager.Read(channelParameter);
              if (!channelResult.HasError)
              {
                values.Add("ChannelFunction." + j.ToString() + "." + index.ToString(), channelResult.ParameterValue.Value);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Adds to the module function entries one value at index 21568 and fifteen at 22080. Since
    /// 21568 is 0x5440, its sub-index is 2 for the first STM310 on the device, 3 for the second,
    /// and so on. Since 22080 is 0x5640, each earlier STM310 moves the base by 15, and the loop
    /// adds 1 to 15: the first STM310 reads sub-indices 2–16, the second 17–31.
    /// </summary>
    private void GetS310ModuleData(IDeviceModule module, Dictionary<string, object> values)
    {
      IDevice device = this.DeviceModuleManager.GetDevice(module);
      this.GetModuleData(module, values);
      int subIndex = this.GetCounterIndexOffset(module, 21568) + 1;
      IParameter parameter = this.ParameterManager.GetParameter(device, new IndexId(21568, subIndex));
      if (parameter != null && (parameter.Attributes & ParameterAttributes.ReadAccess) == ParameterAttributes.ReadAccess)
      {
        IParameterResult parameterResult = this.ParameterManager.Read(parameter);
        if (!parameterResult.HasError)
        {
          // GetModuleData returns before adding any ChannelFunction keys for STM310, so these keys
          // cannot collide with its entries and Add does not throw on a duplicate.
          values.Add("ChannelFunction." + 1.ToString() + "." + 21568.ToString(), parameterResult.ParameterValue.Value);
        }
      }
      subIndex = this.GetCounterIndexOffset(module, 22080);
      for (int i = 1; i < 16; i++)
      {
        IParameter channelParameter = this.ParameterManager.GetParameter(device, new IndexId(22080, subIndex + i));
        if (channelParameter != null && (channelParameter.Attributes & ParameterAttributes.ReadAccess) == ParameterAttributes.ReadAccess)
        {
          IParameterResult channelResult = this.ParameterManager.Read(channelParameter);
          if (!channelResult.HasError)
          {
            values.Add("ChannelFunction." + i.ToString() + "." + 22080.ToString(), channelResult.ParameterValue.Value);
          }
        }
      }
    }

    /// <summary>
    /// Walks the same parameters as GetModuleData, with a successful read serving only as a gate. A
    /// parameter is written when it exists, has ReadAccess, reads without error and the dictionary
    /// holds a non-null value under its key. Keys absent from the dictionary leave their parameters
    /// as they are, so a partial dictionary updates only what it names.
    /// </summary>
    private void SetModuleData(IDeviceModule module, Dictionary<string, object> values)
    {
      IDevice device = this.DeviceModuleManager.GetDevice(module);
      int subIndex = this.GetModuleOffset(module) + 1;
      for (int i = 12544; i < 12586; i++)
      {
        IParameter parameter = this.ParameterManager.GetParameter(device, new IndexId(i, subIndex));
        if (parameter != null && (parameter.Attributes & ParameterAttributes.ReadAccess) == ParameterAttributes.ReadAccess && this.ParameterManager.Read(parameter).HasError == false)
        {
          string key = "ModuleFunction." + i.ToString();
          if (values.ContainsKey(key))
          {
            object value = values[key];
            if (value != null)
            {
              this.WriteParameterValue(parameter, value);
            }
          }
        }
      }
      // Same early exit as GetModuleData, which keeps the two methods on identical key sets.
      if (this.IsSSI(module) || this.IsSpecifiedModule(module, SliceIOModuleType.STR001_ECI) || this.IsSpecifiedModule(module, SliceIOModuleType.STM310_1PT100_2DIGI_IN_OUT_STD))
      {
        return;
      }
      int numberOfChannels;
      int subIndexChannelFunction;
      IEnumerable<int> indexArray = this.GetIndexArray(module, out numberOfChannels, out subIndexChannelFunction);
      if (indexArray != null)
      {
        foreach (int index in indexArray)
        {
          for (int j = 0; j < numberOfChannels; j++)
          {
            IParameter channelParameter = this.ParameterManager.GetParameter(device, new IndexId(index, subIndexChannelFunction + j));
            if (channelParameter != null && (channelParameter.Attributes & ParameterAttributes.ReadAccess) == ParameterAttributes.ReadAccess && this.ParameterManager.Read(channelParameter).HasError == false)
            {
              string channelKey = "ChannelFunction." + j.ToString() + "." + index.ToString();
              if (values.ContainsKey(channelKey))
              {
                object channelValue = values[channelKey];
                if (channelValue != null)
                {
                  this.WriteParameterValue(channelParameter, channelValue);
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Write counterpart of GetS310ModuleData with the same sub-index arithmetic, so a dictionary
    /// read from one STM310 module writes back to the same parameters.
    /// </summary>
    private void SetS310ModuleData(IDeviceModule module, Dictionary<string, object> values)
    {
      IDevice device = this.DeviceModuleManager.GetDevice(module);
      this.SetModuleData(module, values);
      int subIndex = this.GetCounterIndexOffset(module, 21568) + 1;
      IParameter parameter = this.ParameterManager.GetParameter(device, new IndexId(21568, subIndex));
      if (parameter != null && (parameter.Attributes & ParameterAttributes.ReadAccess) == ParameterAttributes.ReadAccess && this.ParameterManager.Read(parameter).HasError == false)
      {
        string key = "ChannelFunction." + 1.ToString() + "." + 21568.ToString();
        if (values.ContainsKey(key) && values[key] != null)
        {
          this.WriteParameterValue(parameter, values[key]);
        }
      }
      subIndex = this.GetCounterIndexOffset(module, 22080);
      for (int i = 1; i < 16; i++)
      {
        IParameter channelParameter = this.ParameterManager.GetParameter(device, new IndexId(22080, subIndex + i));
        if (channelParameter != null && (channelParameter.Attributes & ParameterAttributes.ReadAccess) == ParameterAttributes.ReadAccess && this.ParameterManager.Read(channelParameter).HasError == false)
        {
          string channelKey = "ChannelFunction." + i.ToString() + "." + 22080.ToString();
          if (values.ContainsKey(channelKey))
          {
            object value = values[channelKey];
            if (value != null)
            {
              this.WriteParameterValue(channelParameter, value);
            }
          }
        }
      }
    }

    /// <summary>
    /// Picks the table of channel parameter indices for the module's kind and returns through the
    /// out parameters the channel count and the sub-index of the first channel. Checks run in the
    /// order analog input, analog output, counter, EPM_S620, RSM. Anything else returns null with
    /// both outs at 0, and callers then skip channel parameters.
    /// </summary>
    private IEnumerable<int> GetIndexArray(IDeviceModule module, out int numberOfChannels, out int subIndexChannelFunction)
    {
      subIndexChannelFunction = 0;
      numberOfChannels = 0;
      if (this.IsAnalog(module) && this.IsInput(module))
      {
        subIndexChannelFunction = this.GetAnalogChannelOffset(module) + 1;
        numberOfChannels = this.GetNumberOfChannels(module);
        return this.analogInputChannelsIndices;
      }
      if (this.IsAnalog(module) && this.IsOutput(module))
      {
        subIndexChannelFunction = this.GetAnalogChannelOffset(module) + 1;
        numberOfChannels = this.GetNumberOfChannels(module);
        return this.analogOutputChannelsIndices;
      }
      if (this.IsCounter(module))
      {
        // Counter sub-indices come from the running channel count of earlier non-SSI counters, so
        // this branch throws for an SSI module; both callers return before reaching here for SSI.
        subIndexChannelFunction = this.GetCounterIndex5400Offset(module) + 1;
        numberOfChannels = this.GetNumberOfChannels(module);
        return this.counterChannelsIndices;
      }
      if (this.IsSpecifiedModule(module, SliceIOModuleType.EPM_S620_INC_2DIGI01))
      {
        // Because 21536 is 0x5420, each earlier EPM_S620 moves the first sub-index by 2, matching
        // its two channels: the first such module gets 2, the second 4.
        subIndexChannelFunction = this.GetCounterIndexOffset(module, 21536) + 1;
        numberOfChannels = this.GetNumberOfChannels(module);
        return this.epmS620ModuleChannelIndices;
      }
      if (this.IsSpecifiedModule(module, SliceIOModuleType.RSM_ABBA) || this.IsSpecifiedModule(module, SliceIOModuleType.RSM_AB))
      {
        // Because 21584 is 0x5450, each earlier RSM module advances the offset by 8. The RSM_AB
        // type has no entry in GetNumberOfChannels, so its channel count is 0 and none of its
        // channel parameters are read or written.
        subIndexChannelFunction = this.GetCounterIndexOffset(module, 21584) + 1;
        numberOfChannels = this.GetNumberOfChannels(module);
        return this.rsModuleChannelIndices;
      }
      return null;
    }

    /// <summary>
    /// Tests one bit; bitNumber stays within 0–7 here because callers pass position % 8.
    /// </summary>
    private static bool GetBitInValue(byte value, int bitNumber)
    {
      return (value & (byte)(1 << bitNumber)) > 0;
    }

    /// <summary>
    /// Returns value with one bit set or cleared and the other seven unchanged. Example: value
    /// 0b0000_0101, bit 1, true gives 0b0000_0111.
    /// </summary>
    private static byte SetBitInValue(byte value, int bitNumber, bool bitValue)
    {
      if (bitValue)
      {
        return (byte)(value | (1 << bitNumber));
      }
      return (byte)(value & ~(1 << bitNumber));
    }

    /// <summary>
    /// Wraps the given value for the parameter and hands it to ParameterManager.Write; every write
    /// in this class goes through this method.
    /// </summary>
    private void WriteParameterValue(IParameter parameter, object value)
    {
      IParameterValue parameterValue = this.ParameterManager.CreateParameterValue(parameter, value, value);
      this.ParameterManager.Write(parameterValue);
    }

    /// <summary>
    /// Sums the channel counts of earlier SliceIO modules that are not digital and share the
    /// target's input flag. The test is "not digital" rather than "analog", and counters and named
    /// types are not inputs, so for a target that is not an input their channels count too.
    /// Example: an analog input after a 2-channel and a 4-channel analog input gets offset 6.
    /// Throws InvalidOperationException if the target is never reached.
    /// </summary>
    private int GetAnalogChannelOffset(IDeviceModule module)
    {
      int offset = 0;
      bool moduleFound = false;
      bool isInput = this.IsInput(module);
      IDevice device = this.DeviceModuleManager.GetDevice(module);
      // The query pairs each module with its description only to filter on slot type, then yields
      // the modules in the manager's order.
      using (IEnumerator<IDeviceModule> enumerator = (from deviceModule in this.DeviceModuleManager.GetDeviceModules(device)
                                                      select new
                                                      {
                                                        deviceModule = deviceModule,
                                                        moduleDescription = this.DescriptionManager.GetDescription(deviceModule)
                                                      } into p
                                                      where p.moduleDescription.SlotType.Equals("SliceIO", StringComparison.OrdinalIgnoreCase)
                                                      select p.deviceModule).GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          IDeviceModule deviceModule = enumerator.Current;
          if (deviceModule == module)
          {
            moduleFound = true;
            break;
          }
          if (!this.IsDigital(deviceModule) && isInput == this.IsInput(deviceModule))
          {
            offset += this.GetNumberOfChannels(deviceModule);
          }
        }
      }
      if (!moduleFound)
      {
        throw new InvalidOperationException("Module not found!");
      }
      return offset;
    }

    /// <summary>
    /// Packs the digital modules of the target's direction into bytes in module order, moving any
    /// module that would straddle a byte boundary to the start of the next byte. The result is the
    /// target's first bit position, which callers split into sub-index and bit.
    /// </summary>
    private int GetDigitalChannelOffset(IDeviceModule module)
    {
      int offset = 0;
      bool moduleFound = false;
      bool isInput = this.IsInput(module);
      IDevice device = this.DeviceModuleManager.GetDevice(module);
      foreach (IDeviceModule deviceModule in this.DeviceModuleManager.GetDeviceModules(device))
      {
        if (this.DescriptionManager.GetDescription(deviceModule).SlotType.Equals("SliceIO", StringComparison.OrdinalIgnoreCase) && this.IsDigital(deviceModule) && isInput == this.IsInput(deviceModule))
        {
          int padding = 0;
          int numberOfChannels = this.GetNumberOfChannels(deviceModule);
          int usedInByte = offset % 8;
          // Example: with 6 bits used, a 4-channel module would need bits 6–9, so 2 bits of
          // padding move it to position 8. A 2-channel module at position 6 fits in bits 6–7 and
          // gets no padding, and a module starting on a byte boundary is never padded.
          if (usedInByte > 0 && usedInByte + numberOfChannels > 8)
          {
            padding = 8 - usedInByte;
          }
          // Padding is applied to the target as well, so its returned start is the aligned
          // position.
          if (deviceModule == module)
          {
            offset += padding;
            moduleFound = true;
            break;
          }
          offset += padding + numberOfChannels;
        }
      }
      if (!moduleFound)
      {
        throw new InvalidOperationException("Module not found!");
      }
      return offset;
    }

    /// <summary>
    /// Classifies the target with its own flags, so it is compared only with modules of the same
    /// category and direction, plus the counter branch for counters, named types and type 1281.
    /// </summary>
    private int GetModuleOffset(IDeviceModule module)
    {
      return this.GetModuleOffset(module, this.IsDigital(module), this.IsAnalog(module), this.IsInput(module), this.IsOutput(module), this.IsCounter(module));
    }

    /// <summary>
    /// Channel parameter index tables returned by GetIndexArray. Each index is read or written once
    /// per channel at consecutive sub-indices.
    /// </summary>
    private readonly int[] analogInputChannelsIndices = new int[]
    {
      25601, 25633, 25636, 25637, 25638
    };

    private readonly int[] analogOutputChannelsIndices = new int[]
    {
      25617, 25667, 25668
    };

    /// <summary>
    /// Used for non-SSI counter modules, whose first sub-index comes from
    /// GetCounterIndex5400Offset.
    /// </summary>
    private readonly int[] counterChannelsIndices = new int[]
    {
      21504, 21505, 21506, 21507, 22016, 22017, 22018
    };

    /// <summary>
    /// The first entry, 21584, is also the 0x5450 index whose offset rule sets the first sub-index
    /// for RSM modules.
    /// </summary>
    private readonly int[] rsModuleChannelIndices = new int[]
    {
      21584, 22096
    };

    /// <summary>
    /// The first entry, 21536, is likewise the 0x5420 index used for EPM_S620 sub-index offsets.
    /// </summary>
    private readonly int[] epmS620ModuleChannelIndices = new int[]
    {
      21536, 22048, 22049
    };

    /// <summary>
    /// Empty, so GetModuleSpecificIndexListOfBaseDevice yields no indices.
    /// </summary>
    private readonly int[] moduleSpecificIndexInBaseDevice = new int[0];

    /// <summary>
    /// Backing field for the lazily resolved service; null until first use.
    /// </summary>
    private IParameterManager parameterManager;

    private IDescriptionManager descriptionManager;

    private IDeviceModuleManager deviceModuleManager;

    private const string OutputState = "OutputState";

    private const string ChannelInvertingKey = "ChannelInverting";

    private const string ErrorState = "ErrorState";

    private const string ErrorValue = "ErrorValue";

    private const string ModuleFunction = "ModuleFunction";

    private const string ChannelFunction = "ChannelFunction";
  }
}
