namespace Lanrovel.Engineering.Customization.Contracts.Model
{
	/// <summary>
	/// Provides customization for settings.
	/// </summary>
	public interface ISettingsCustomization
	{
		/// <summary>
		/// Gets a value indicating whether show safety setting edit password setting should be visible or not.
		/// </summary>
		bool ShowSafetyEditPasswordSetting { get; }

		/// <summary>
		/// Gets a value indicating whether to show the setting configuration on the settings.
		/// </summary>
		bool ShowLegacyConnectionSetting { get; }

		/// <summary>
		/// Gets a value indicating whether the language settings should be shown.
		/// </summary>
		bool ShowLanguageSetting { get; }
	}
}
