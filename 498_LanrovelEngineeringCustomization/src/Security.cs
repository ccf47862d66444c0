/*
 * Security settings for this customization, where SupportVersion1 is always false.
 */
using Lanrovel.Engineering.Customization.Contracts.Model;

namespace Lanrovel.Engineering.Customization.Lanrovel;

internal class Security : ISecurity
{
    public bool SupportVersion1 => false;
}
