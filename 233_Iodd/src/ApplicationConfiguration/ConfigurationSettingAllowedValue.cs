/*
 * Holds a setting whose integer device value is checked against a sorted table of allowed values
 * with descriptions. ValueText is DeviceValue as invariant-culture text, so the base's Write and
 * Validate see the integer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Iodd.ApplicationConfiguration
{
	/// <summary>
	/// Setting whose device value is one of a list of allowed values, each with its description.
	/// </summary>
	public class ConfigurationSettingAllowedValue : ConfigurationSetting
	{
		/// <summary>
		/// The base constructor's null value text reaches the overridden setter, which ignores it
		/// as unparsable.
		/// </summary>
		public ConfigurationSettingAllowedValue(int index, string id, int value, int delegateValue, SortedDictionary<int, string> descriptionDict, Type deviceDataType)
			: base(null, index, id, ParameterValueType.NonScaled, null)
		{
			DeviceValue = value;
			DefaultDeviceValue = delegateValue;
			AllowedValues = descriptionDict ?? new SortedDictionary<int, string>();
			DeviceDataTypeOfRelatedParameter = deviceDataType;
		}

		public int DeviceValue { get; set; }
		public int DefaultDeviceValue { get; }
		public SortedDictionary<int, string> AllowedValues { get; }
		public Type DeviceDataTypeOfRelatedParameter { get; }

		public override string ValueText
		{
			get { return DeviceValue.ToString(CultureInfo.InvariantCulture); }
			// Unparsable text such as "1.5" leaves DeviceValue unchanged.
			set { if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v)) DeviceValue = v; }
		}

		public new ConfigurationSettingAllowedValue GetClone()
		{
			return (ConfigurationSettingAllowedValue)GetClone(Role);
		}

		public override ConfigurationSetting GetClone(string role)
		{
			// The allowed-value table is copied, so clones do not share it.
			return new ConfigurationSettingAllowedValue(SubIndexOffset, Id, DeviceValue, DefaultDeviceValue, new SortedDictionary<int, string>(AllowedValues), DeviceDataTypeOfRelatedParameter) { Role = role };
		}

		public override string Validate()
		{
			// An empty table allows any value; with keys {0, 1}, a value of 2 is rejected before
			// the base checks run.
			if (0 < AllowedValues.Count && !AllowedValues.ContainsKey(DeviceValue))
				return string.Format("{0} {1}: Value {2} is not allowed", GetType().Name, Role, DeviceValue);
			return base.Validate();
		}
	}
}
