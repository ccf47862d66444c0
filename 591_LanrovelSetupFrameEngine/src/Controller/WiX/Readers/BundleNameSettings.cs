using System.Globalization;

namespace Lanrovel.Setup.Frame.Engine.Controller.WiX.Readers
{
    /// <summary>Which schema the bootstrapper application data file follows.</summary>
    public enum WixVersion
    {
        V4,
        V5
    }

    /// <summary>
    /// The BundleNameSettings row: the translation key of the setup's name, the company and the version shown
    /// in the long title (VersionMask is a format over the parts of VersionFull, e.g. "{0}.{1}").
    /// </summary>
    public class BundleNameSettings
    {
        public string BundleNameTranslationKey { get; set; }

        public string Company { get; set; }

        public string VersionFull { get; set; }

        public string VersionMask { get; set; }

        public bool TryTranslateSetupNameShort(IWxlTranslations translations, out string title)
        {
            title = string.IsNullOrWhiteSpace(this.BundleNameTranslationKey) || translations == null
                        ? null
                        : translations[CultureInfo.CurrentUICulture]?[this.BundleNameTranslationKey];
            return !string.IsNullOrWhiteSpace(title);
        }

        public bool TryTranslateSetupNameLong(IWxlTranslations translations, out string title)
        {
            if (!this.TryTranslateSetupNameShort(translations, out title))
            {
                return false;
            }

            var version = this.VersionFull;
            if (!string.IsNullOrWhiteSpace(this.VersionMask) && !string.IsNullOrWhiteSpace(version))
            {
                version = string.Format(this.VersionMask, version.Split('.'));
            }

            title = string.Join(" ", new[] { this.Company, title, version }).Trim().Replace("  ", " ");
            return true;
        }
    }
}
