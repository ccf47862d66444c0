namespace Lanrovel.MotorDescriptionEditor.Properties
{
	using System.Configuration;

	/// <summary>
	/// The smallest value allowed for each numeric property, by property name (invariant culture).
	/// </summary>
	internal sealed class ValidationMinimumValue : ApplicationSettingsBase
	{
		private static readonly ValidationMinimumValue defaultInstance = (ValidationMinimumValue)Synchronized(new ValidationMinimumValue());

		public static ValidationMinimumValue Default
		{
			get { return defaultInstance; }
		}

		[ApplicationScopedSetting]
		[DefaultSettingValue("0")]
		public string RatedCurrent
		{
			get { return (string)this["RatedCurrent"]; }
		}

		[ApplicationScopedSetting]
		[DefaultSettingValue("0")]
		public string RatedFrequency
		{
			get { return (string)this["RatedFrequency"]; }
		}

		[ApplicationScopedSetting]
		[DefaultSettingValue("0")]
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
