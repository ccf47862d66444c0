using Iodd.ApplicationConfiguration;

namespace Engineering.Model.IoLink
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Lanrovel.Model.Parameter;
	using Lanrovel.Model.Communication;

	/// <summary>
	/// Class contains static helper methods to extract information from application model objects required for Iodd Engineering API objects
	/// NonIoLinkSignalFlow
	/// </summary>
	public class NonIoLinkSignalFlow
	{
		/// <summary>
		/// Initializes the configuration setting.
		/// </summary>
		/// <param name="parameter">The Engineering parameter.</param>
		/// <param name="subIndexBase">The offset that needs to be subtracted from sub index values to match the sub indices of the IODD with that of the datatype.</param>
		/// <returns>The linear value configuration setting, or null if it cannot be created.</returns>
		protected static ConfigurationSettingLinearValue InitializeConfigurationSettingLinearValue(IParameter parameter, int subIndexBase = 0)
		{
			// Initialize limits.
			var parameterAsIndexId = (parameter?.Id) as IndexId;

			if (parameterAsIndexId == null)
			{
				return null;
			}

			var parameterOptionAsLinearValue = parameter.Option as ILinearValue;
			if (parameterOptionAsLinearValue == null)
			{
				return null;
			}

			try
			{
				// Limits are converted to long; a value too large for long throws and the catch
				// returns null.
				var lowLimit = Convert.ToInt64(parameterOptionAsLinearValue.LowLimit.DeviceValue);
				var highLimit = Convert.ToInt64(parameterOptionAsLinearValue.HighLimit.DeviceValue);

				// With no default value the low limit is used both as the default and as the
				// current value.
				var usedDefaultValue = (long)(parameter.DefaultValue?.DeviceValue != null ? Convert.ToInt64(parameter.DefaultValue.DeviceValue) : lowLimit);

				// Subtracting subIndexBase lines the sub index up with the IODD numbering.
				return new ConfigurationSettingLinearValue(
					parameterAsIndexId.SubIndex - subIndexBase, 
					null,
					usedDefaultValue, 
					usedDefaultValue, 
					lowLimit, 
					highLimit, 
					parameterOptionAsLinearValue.Numerator, 
					parameterOptionAsLinearValue.Denominator, 
					parameter.Unit, 
					GetDeviceDataTypeOfNumericParameter(parameter));
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Initializes the configuration setting.
		/// </summary>
		/// <param name="parameter">The Engineering parameter.</param>
		/// <param name="subIndexBase">The offset that needs to be subtracted from sub index values to match the sub indices of the IODD with that of the datatype.</param>
		/// <returns>The allowed value configuration setting, or null if it cannot be created.</returns>
		protected static ConfigurationSettingAllowedValue InitializeConfigurationSettingAllowedValue(IParameter parameter, int subIndexBase = 0)
		{
			// Initialize allowed values.
			var parameterAsIndexId = (parameter?.Id) as IndexId;

			if (parameterAsIndexId == null)
			{
				return null;
			}

			var parameterOptionAsAllowedValueList = parameter.Option as IAllowedValueList;

			if ((parameterOptionAsAllowedValueList?.AllowedValues == null) || (parameterOptionAsAllowedValueList.AllowedValues.Count == 0))
			{
				return null;
			}

			try
			{
				int defaultValue;

				// An absent default falls back to the first allowed value in the list's
				// enumeration order, or to 0 when its key is null.
				if (parameter.DefaultValue?.DeviceValue != null)
				{
					defaultValue = Convert.ToInt32(parameter.DefaultValue.DeviceValue);
				}
				else
				{
					// No default value available, so use the first allowed value.
					var firstValue = parameterOptionAsAllowedValueList.AllowedValues.First();
					if (firstValue.Key != null)
					{
						defaultValue = Convert.ToInt32(firstValue.Key.DeviceValue);
					}
					else
					{
						defaultValue = 0;
					}
				}

				return new ConfigurationSettingAllowedValue(
					parameterAsIndexId.SubIndex - subIndexBase, 
					null,
					defaultValue, 
					defaultValue,
					GetAllowedValueDescriptions(parameter), 
					GetDeviceDataTypeOfNumericParameter(parameter));
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Maps a parameter's item type to the matching .NET type; null input or an unlisted type
		/// gives typeof(object).
		/// </summary>
		public static Type GetDeviceDataTypeOfNumericParameter(IParameter parameter)
		{
			if (parameter == null)
			{
				return typeof(object);
			}

			switch (parameter.ItemDataType)
			{
				case ItemDataType.Unsigned8:
					return typeof(byte);

				case ItemDataType.Integer8:
					return typeof(sbyte);

				case ItemDataType.Integer16:
					return typeof(short);

				case ItemDataType.Unsigned16:
					return typeof(ushort);

				case ItemDataType.Integer32:
					return typeof(int);

				case ItemDataType.Unsigned32:
					return typeof(uint);

				case ItemDataType.Integer64:
					return typeof(long);

				case ItemDataType.Unsigned64:
					return typeof(ulong);

				case ItemDataType.Float:
					return typeof(float);

				case ItemDataType.Double:
					return typeof(double);
			}

			return typeof(object);
		}

		/// <summary>
		/// Returns all allowed values of the given parameter that can be used by the Iodd engineering API.
		/// Value of returned dictionary: Key = Device value, Value = description
		/// </summary>
		/// <returns>
		/// All allowed values of the given parameter that can be used by the Iodd engineering API.
		/// </returns>
		protected static SortedDictionary<int, string> GetAllowedValueDescriptions(IParameter parameter)
		{
			// Returns null when the parameter has no allowed-value list, and an empty dictionary
			// when the list is empty.
			var parameterOptionAsAllowedValueList = parameter.Option as IAllowedValueList;

			if (parameterOptionAsAllowedValueList == null)
			{
				return null;
			}

			var resultDictionary = new SortedDictionary<int, string>();
			foreach (var allowedValue in parameterOptionAsAllowedValueList.AllowedValues)
			{
				// Adding a device value twice throws; keys beyond int range also throw, as null
				// keys may.
				resultDictionary.Add(Convert.ToInt32(allowedValue.Key.DeviceValue), allowedValue.Value);
			}

			return resultDictionary;
		}
	}
}
