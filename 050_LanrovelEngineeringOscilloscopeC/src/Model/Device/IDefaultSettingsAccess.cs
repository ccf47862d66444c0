namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Device
{
	public interface IDefaultSettingsAccess
	{
		/// <summary>
		/// This loads only the channel defaults, while LoadDefaultSettings covers the general
		/// defaults.
		/// </summary>
		void LoadDefaultChannelSettings();

		/// <summary>
		/// Loads the default settings.
		/// </summary>
		void LoadDefaultSettings();
	}
}
