namespace Lanrovel.MotorDescriptionEditor.Properties
{
	using System.Configuration;

	/// <summary>
	/// The unit of each motor description property, by property name.
	/// </summary>
	internal sealed class Units : ApplicationSettingsBase
	{
		private static readonly Units defaultInstance = (Units)Synchronized(new Units());

		public static Units Default
		{
			get { return defaultInstance; }
		}

		[ApplicationScopedSetting]
		[DefaultSettingValue("A")]
		public string RatedCurrent
		{
			get { return (string)this["RatedCurrent"]; }
		}

		[ApplicationScopedSetting]
		[DefaultSettingValue("Hz")]
		public string RatedFrequency
		{
			get { return (string)this["RatedFrequency"]; }
		}

		[ApplicationScopedSetting]
		[DefaultSettingValue("kW")]
		public string RatedPower
		{
			get { return (string)this["RatedPower"]; }
		}

		[ApplicationScopedSetting]
		[DefaultSettingValue("rpm")]
		public string RatedSpeed
		{
			get { return (string)this["RatedSpeed"]; }
		}

		[ApplicationScopedSetting]
		[DefaultSettingValue("V")]
		public string RatedVoltage
		{
			get { return (string)this["RatedVoltage"]; }
		}
	}
}
