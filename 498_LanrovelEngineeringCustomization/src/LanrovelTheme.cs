/*
 * Gives a theme whose wizard colours come from a new LanrovelWizardTheme on each read.
 */
using Lanrovel.Engineering.Customization.Contracts.Model;

namespace Lanrovel.Engineering.Customization.Lanrovel
{
    internal class LanrovelTheme : ITheme
    {
        public IWizardTheme WizardTheme => new LanrovelWizardTheme();

    }
}
