/*
 * Supplies no release-notes links: every package, language and teaser request gets null.
 */
using PELTELOR.ELREVIA.Installer;

namespace InstallerCustomization;

internal class PackageInfoProvider : PELTELOR.ELREVIA.Installer.Customization.IPackageInfoProvider
{
    public string GetNotesUrl(IPackageId package, string proposal, bool teaser, string language)
    {
        return null;
    }
}
