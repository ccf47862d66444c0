namespace Lanrovel.MotorDescriptionEditor.Properties
{
	using System.Configuration;

	/// <summary>
	/// The number of digits allowed after the decimal point for each numeric property, by property name.
	/// </summary>
	internal sealed class DigitsAfterDecimalPoint : ApplicationSettingsBase
	{
		private static readonly DigitsAfterDecimalPoint defaultInstance = (DigitsAfterDecimalPoint)Synchronized(new DigitsAfterDecimalPoint());

		public static DigitsAfterDecimalPoint Default
		{
			get { return defaultInstance; }
		}

		[ApplicationScopedSetting]
		[DefaultSettingValue("2")]
		public string RatedCurrent
		{
			get { return (string)this["RatedCurrent"]; }
		}

		[ApplicationScopedSetting]
		[DefaultSettingValue("1")]
		public string RatedFrequency
		{
			get { return (string)this["RatedFrequency"]; }
		}

		[ApplicationScopedSetting]
		[DefaultSettingValue("3")]
		public string RatedPower
		{
			get { return (string)this["RatedPower"]; }
		}

		[ApplicationScopedSetting]
		[DefaultSettingValue("0")]
		public string RatedSpeed
		{
			get { return (string)this["RatedSpeed"]; }
		}

		[ApplicationScopedSetting]
		[DefaultSettingValue("0")]
		public string RatedVoltage
		{
			get { return (string)this["RatedVoltage"]; }
		}
	}
}
