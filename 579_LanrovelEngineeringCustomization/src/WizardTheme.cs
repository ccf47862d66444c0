/*
 * Plain holder for three navigation colors; the initial values remain only when the theme has no
 * WizardTheme element.
 */
using System.Drawing;
using Lanrovel.Engineering.Customization.Contracts.Model;

namespace Lanrovel.Engineering.Customization
{
    internal class WizardTheme : IWizardTheme
    {
        public Color NavigationBackColor { get; set; } = Color.FromArgb(36, 88, 166);
        public Color NavigationForeColor { get; set; } = Color.White;
        public Color NavigationAccentColor { get; set; } = Color.DodgerBlue;
    }
}
