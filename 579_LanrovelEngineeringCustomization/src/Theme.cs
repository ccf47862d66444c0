/*
 * Builds the wizard's navigation colors from an optional theme XML element. If that element or its
 * WizardTheme child is absent, the defaults from WizardTheme are returned. Otherwise each color is
 * parsed separately from its own child element.
 */
using System;
using System.Drawing;
using System.Xml.Linq;
using Lanrovel.Engineering.Customization.Contracts.Model;

namespace Lanrovel.Engineering.Customization
{
    internal class Theme : ITheme
    {
        private readonly XElement themeElement;

        public Theme(XElement themeElement)
        {
            this.themeElement = themeElement;
        }

        public IWizardTheme WizardTheme
        {
            get
            {
                var wizardThemeElement = themeElement
                    ?.Element("WizardTheme");

                if (wizardThemeElement == null)
                {
                    return new WizardTheme();
                }

                // Once a WizardTheme element exists, a missing or unparsable color child yields
                // Color.Empty, not the default.
                return new WizardTheme
                {
                    NavigationBackColor = GetColor(wizardThemeElement, "NavigationBackColor"),
                    NavigationForeColor = GetColor(wizardThemeElement, "NavigationForeColor"),
                    NavigationAccentColor = GetColor(wizardThemeElement, "NavigationAccentColor")
                };
            }
        }

        private Color GetColor(XElement wizardThemeElement, string colorElementName)
        {
            var element = wizardThemeElement?.Element(colorElementName)?.Value;
            if (element == null)
            {
                return Color.Empty;
            }
            // ColorTranslator.FromHtml accepts values such as "#FF0000" or a color name. Any parse
            // exception is swallowed, so one bad color does not abort loading.
            try
            {
                return ColorTranslator.FromHtml(element);
            }
            catch (Exception)
            {
                return Color.Empty;
            }
        }
    }
}
