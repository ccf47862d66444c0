/*
 * Reads visibility switches for settings from the optional Settings element of the main program,
 * re-reading the XML on every access. A missing element or text that does not parse gives each
 * switch its default.
 */
using System;
using Lanrovel.Engineering.Customization.Contracts.Model;
using System.Xml.Linq;

namespace Lanrovel.Engineering.Customization
{
    public class SettingsCustomization : ISettingsCustomization
    {
        #region fields

        private readonly XElement settingsElement;
        #endregion

        #region construction

        internal SettingsCustomization(XElement settingsElement)
        {
            this.settingsElement = settingsElement;
        }
        #endregion

        #region ISettingsCustomization members

        public bool ShowSafetyEditPasswordSetting
        {
            get
            {
                bool visibility;
                // bool.TryParse yields false for null, so a missing Settings element or child
                // leaves the password setting visible.
                if (bool.TryParse(settingsElement?.Element("ShowSafetyEditPassword")?.Value, out visibility))
                {
                    return visibility;
                }

                return true;
            }
        }

        public bool ShowLegacyConnectionSetting
        {
            get
            {
                bool visibility;
                // Shown unless ShowLegacyConnection parses to false.
                if (bool.TryParse(settingsElement?.Element("ShowLegacyConnection")?.Value, out visibility))
                {
                    return visibility;
                }

                return true;
            }
        }

        public bool ShowLanguageSetting
        {

            get
            {
                // Unlike the other two switches, the language setting defaults to hidden and
                // appears only when ShowLanguage parses to true.
                string showLanguageInfo = this.settingsElement?.Element("ShowLanguage")?.Value;
                if (showLanguageInfo != null)
                {
                    bool showLanguage;
                    if (Boolean.TryParse(showLanguageInfo, out showLanguage))
                    {
                        return showLanguage;
                    }
                }

                return false;
            }
        }
        #endregion
    }
}
