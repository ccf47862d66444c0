namespace Lanrovel.MotorDescriptionEditor.Properties
{
	using System.Configuration;

	/// <summary>
	/// The largest value allowed for each numeric property, by property name (invariant culture).
	/// </summary>
	internal sealed class ValidationMaximumValue : ApplicationSettingsBase
	{
		private static readonly ValidationMaximumValue defaultInstance = (ValidationMaximumValue)Synchronized(new ValidationMaximumValue());

		public static ValidationMaximumValue Default
		{
			get { return defaultInstance; }
		}

		[ApplicationScopedSetting]
		[DefaultSettingValue("10000")]
		public string RatedCurrent
		{
			get { return (string)this["RatedCurrent"]; }
		}

		[ApplicationScopedSetting]
		[DefaultSettingValue("1000")]
		public string RatedFrequency
		{
			get { return (string)this["RatedFrequency"]; }
		}

		[ApplicationScopedSetting]
		[DefaultSettingValue("10000")]
		public string RatedPower
		{
			get { return (string)this["RatedPower"]; }
		}

		[ApplicationScopedSetting]
		[DefaultSettingValue("100000")]
		public string RatedSpeed
		{
			get { return (string)this["RatedSpeed"]; }
		}

		[ApplicationScopedSetting]
		[DefaultSettingValue("1000")]
		public string RatedVoltage
		{
			get { return (string)this["RatedVoltage"]; }
		}
	}
}
