using Iodd.ApplicationConfiguration;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using System;
using System.Linq;
using System.Collections.Generic;

namespace Lanrovel.Engineering.IoLink.Contracts.Model.NonIoLFlows
{
  /// <summary>
  /// Helper methods for the derived classes
  /// </summary>
  public class NonIoLinkSignalFlow
  {
    /// <summary>
    /// Create a Iodd.ApplicationConfiguration.ConfigurationSettingLinearValue object for a Parameter
    /// </summary>
    /// <param name="parameter"></param>
    /// <param name="subIndexBase"></param>
    /// <returns></returns>
    protected static ConfigurationSettingLinearValue InitializeConfigurationSettingLinearValue(IParameter parameter, int subIndexBase = 0)
    {
      // Only parameters addressed by an IndexId can become a setting; any other id, or a null
      // parameter, gives null.
      IndexId indexId = parameter?.Id as IndexId;
      if (indexId == null)
      {
        return null;
      }

      // create ConfigurationSettingLinearValue
      ILinearValue linearValue = parameter.Option as ILinearValue;
      // A parameter without a linear value option has no limits to copy, so no setting is created.
      if (linearValue == null)
      {
        return null;
      }
      try
      {
        // The whole conversion is wrapped so that a limit or default that cannot be converted to a
        // 64-bit integer yields null instead of an exception; a limit that is itself null also
        // ends up here.
        long lowLimit = Convert.ToInt64(linearValue.LowLimit.DeviceValue);
        long highLimit = Convert.ToInt64(linearValue.HighLimit.DeviceValue);
        // Without a device default the low limit is used, so a range of 10..100 with no default
        // gives a setting of 10.
        long defaultValue = (parameter.DefaultValue?.DeviceValue != null) ? Convert.ToInt64(parameter.DefaultValue.DeviceValue) : lowLimit;

        // As the written setpoint in iodd API is not used, use defaultValue for config settings-> set using communication
        return new ConfigurationSettingLinearValue(
          index: indexId.SubIndex - subIndexBase,
          id: null,
          value: defaultValue,
          delegateValue: defaultValue,
          lowerLimit: lowLimit,
          upperLimit: highLimit,
          numerator: linearValue.Numerator,
          denominator: linearValue.Denominator,
          unit: parameter.Unit,
          deviceDataType: GetDeviceDataTypeOfNumericParameter(parameter)
        );
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="parameter"></param>
    /// <param name="subIndexBase"></param>
    /// <returns></returns>
    protected static ConfigurationSettingAllowedValue InitializeConfigurationSettingAllowedValue(IParameter parameter, int subIndexBase = 0)
    {
      IndexId indexId = parameter?.Id as IndexId;
      // Requires an allowed value list with at least one entry, which the fallback to the first
      // entry below depends on.
      if ((indexId == null) || !((parameter.Option as IAllowedValueList)?.AllowedValues?.Count > 0))
      {
        return null;
      }

      try
      {
        IAllowedValueList allowedValueList = (IAllowedValueList)parameter.Option;

        // create ConfigurationSettingAllowedValue
        int defaultDeviceValue = 0;
        if (parameter.DefaultValue?.DeviceValue != null)
        {
          // Throws for default values outside the 32-bit range, which the catch below turns into
          // null.
          defaultDeviceValue = Convert.ToInt32(parameter.DefaultValue.DeviceValue);
        }
        else
        {
          // The first entry in the list's own order is the fallback default; a null key leaves the
          // default at zero.
          KeyValuePair<IParameterValue, string> firstValue = allowedValueList.AllowedValues.First();
          if (firstValue.Key != null)
          {
            defaultDeviceValue = Convert.ToInt32(firstValue.Key.DeviceValue);
          }
        }

        // As the written setpoint in iodd API is not used, use defaultValue for config settings-> set using communication
        return new ConfigurationSettingAllowedValue(
          index: indexId.SubIndex - subIndexBase,
          id: null,
          value: defaultDeviceValue,
          delegateValue: defaultDeviceValue,
          descriptionDict: GetAllowedValueDescriptions(parameter),
          deviceDataType: GetDeviceDataTypeOfNumericParameter(parameter)
        );
      }
      catch
      {
        // Any conversion failure, including a duplicate key while building the description
        // dictionary, makes the whole setting null.
        return null;
      }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="parameter"></param>
    /// <returns></returns>
    public static Type GetDeviceDataTypeOfNumericParameter(IParameter parameter)
    {
      // A null parameter or an unlisted data type maps to Object rather than failing.
      if (parameter == null)
      {
        return typeof(Object);
      }

      switch (parameter.ItemDataType)
      {
        case Communication.Contracts.Model.ItemDataType.Byte:
          return typeof(byte);
        case Communication.Contracts.Model.ItemDataType.SByte:
          return typeof(sbyte);

        case Communication.Contracts.Model.ItemDataType.Int16:
          return typeof(short);
        case Communication.Contracts.Model.ItemDataType.UInt16:
          return typeof(ushort);

        case Communication.Contracts.Model.ItemDataType.Int32:
          return typeof(int);
        case Communication.Contracts.Model.ItemDataType.UInt32:
          return typeof(uint);

        case Communication.Contracts.Model.ItemDataType.Int64:
          return typeof(long);
        case Communication.Contracts.Model.ItemDataType.UInt64:
          return typeof(ulong);

        case Communication.Contracts.Model.ItemDataType.Float:
          return typeof(float);
        case Communication.Contracts.Model.ItemDataType.Double:
          return typeof(double);
      }
      return typeof(Object);
    }

    /// <summary>
    /// Get a SortedDictionary, holding all allowed value device values of the parameter as key and their corresponding text as value
    /// </summary>
    /// <param name="parameter"></param>
    /// <returns>a SortedDictionary of key = allowed value device value and value = allowed value text</returns>
    protected static SortedDictionary<int, string> GetAllowedValueDescriptions(IParameter parameter)
    {
      // Returns null instead of an empty dictionary when the option is not an allowed value list.
      IAllowedValueList allowedValueList = parameter.Option as IAllowedValueList;
      if (allowedValueList == null)
      {
        return null;
      }
      SortedDictionary<int, string> descriptionDict = new SortedDictionary<int, string>();
      foreach (KeyValuePair<IParameterValue, string> allowedValue in allowedValueList.AllowedValues)
      {
        // Add throws when two allowed values convert to the same integer, and a null key throws
        // before that; callers get the exception.
        descriptionDict.Add(Convert.ToInt32(allowedValue.Key.DeviceValue), allowedValue.Value);
      }
      return descriptionDict;
    }
  }
}
