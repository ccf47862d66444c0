/*
 * Fixed wizard navigation colours: an opaque custom RGB background, built by FromArgb with alpha
 * 255, white text and a DodgerBlue accent.
 */
using System.Drawing;
using Lanrovel.Engineering.Customization.Contracts.Model;

namespace Lanrovel.Engineering.Customization.Lanrovel
{
    internal class LanrovelWizardTheme : IWizardTheme
    {
        public Color NavigationBackColor => Color.FromArgb(0x24, 0x58, 0xA6);

        public Color NavigationForeColor => Color.White;

        public Color NavigationAccentColor => Color.DodgerBlue;

    }
}
