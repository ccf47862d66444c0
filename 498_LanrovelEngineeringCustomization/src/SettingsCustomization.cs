using Lanrovel.Engineering.Customization.Contracts.Model;

namespace Lanrovel.Engineering.Customization.Lanrovel
{
    /// <summary>
    /// The built-in settings page: safety edit password and legacy connection settings shown, the
    /// language setting hidden.
    /// </summary>
    internal class SettingsCustomization : ISettingsCustomization
    {
        public bool ShowSafetyEditPasswordSetting => true;

        public bool ShowLegacyConnectionSetting => true;

        public bool ShowLanguageSetting => false;
    }
}
