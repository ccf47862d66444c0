/*
 * Keeps one configuration setting as a raw device value that must lie between LowerLimit and
 * UpperLimit. It derives the shown value and the shown limits by scaling with Numerator /
 * Denominator, and CalculateDeviceValue converts a shown value back. Setting DeviceValue, directly
 * or through ValueText, raises ValueChanged only when the number actually changes. Clones carry
 * the role that GetClone is given, and Validate checks the range before the base check runs.
 */
using System;
using System.Globalization;

namespace Iodd.ApplicationConfiguration
{
	/// <summary>
	/// Setting with a device value between two limits; the shown value is the device value scaled
	/// by Numerator / Denominator.
	/// </summary>
	public class ConfigurationSettingLinearValue : ConfigurationSetting
	{
		private long deviceValue;

		public ConfigurationSettingLinearValue(int index, string id, long value, long delegateValue, long lowerLimit, long upperLimit,
			int numerator, int denominator, string unit, Type deviceDataType)
			: base(null, index, id, ParameterValueType.NonScaled, null)
		{
			DefaultDeviceValue = delegateValue;
			LowerLimit = lowerLimit;
			UpperLimit = upperLimit;
			Numerator = numerator;
			Denominator = denominator;
			Unit = unit;
			DeviceDataTypeOfRelatedParameter = deviceDataType;
			// DeviceValue is assigned last, through its setter; no handler can be attached yet, so
			// construction raises no ValueChanged.
			DeviceValue = value;
		}

		public event EventHandler ValueChanged;

		// Nullable for the terminal configuration assistant (502), which shows "?" where no default is known.
		public long? DefaultDeviceValue { get; }
		public long LowerLimit { get; }
		public long UpperLimit { get; }
		public int Numerator { get; }
		public int Denominator { get; }
		public string Unit { get; }
		public Type DeviceDataTypeOfRelatedParameter { get; }

		public long DeviceValue
		{
			get { return deviceValue; }
			set
			{
				// The comparison is taken before the store, so assigning the number the setting
				// already holds raises no event.
				bool changed = deviceValue != value;
				deviceValue = value;
				if (changed)
					ValueChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public override string ValueText
		{
			get { return DeviceValue.ToString(CultureInfo.InvariantCulture); }
			// Text that is not a whole number in the invariant culture, such as "12.5", is ignored
			// and leaves DeviceValue unchanged.
			set { if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out long v)) DeviceValue = v; }
		}

		/// <summary>
		/// The scaled value: device value * Numerator / Denominator.
		/// </summary>
		public double Value => Denominator == 0 ? DeviceValue : (double)DeviceValue * Numerator / Denominator;

		// The terminal configuration assistant's (502) names for the limits: as device values and scaled.
		public long LowLimitDeviceValue => LowerLimit;
		public long HighLimitDeviceValue => UpperLimit;
		/// <summary>
		/// These limits are scaled like Value: with LowerLimit 5, Numerator 1 and Denominator 10
		/// the result is 0.5. A zero Denominator returns the raw limit.
		/// </summary>
		public double LowLimit => Denominator == 0 ? LowerLimit : (double)LowerLimit * Numerator / Denominator;
		public double HighLimit => Denominator == 0 ? UpperLimit : (double)UpperLimit * Numerator / Denominator;

		public long CalculateDeviceValue(double value)
		{
			// This is the inverse of Value, rounded with Math.Round's default round-half-to-even
			// rule. Example: 25.04 with Numerator 1 and Denominator 10 gives 250.4, then 250. A
			// zero Numerator only rounds the value.
			return Numerator == 0 ? (long)Math.Round(value) : (long)Math.Round(value * Denominator / Numerator);
		}

		public new ConfigurationSettingLinearValue GetClone()
		{
			return (ConfigurationSettingLinearValue)GetClone(Role);
		}

		public override ConfigurationSetting GetClone(string role)
		{
			// A null DefaultDeviceValue is passed to the clone as 0.
			return new ConfigurationSettingLinearValue(SubIndexOffset, Id, DeviceValue, DefaultDeviceValue ?? 0, LowerLimit, UpperLimit, Numerator, Denominator, Unit, DeviceDataTypeOfRelatedParameter) { Role = role };
		}

		public override string Validate()
		{
			// Both limits are inclusive, and a range failure is reported before any base check.
			if (DeviceValue < LowerLimit || DeviceValue > UpperLimit)
				return string.Format("{0} {1}: Value {2} outside {3}..{4}", GetType().Name, Role, DeviceValue, LowerLimit, UpperLimit);
			return base.Validate();
		}
	}
}
