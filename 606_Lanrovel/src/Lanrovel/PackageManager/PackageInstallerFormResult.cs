/*
 * Holds what the package installer form returns: the install selection and install flag, fixed at
 * construction, plus a target folder assigned afterwards.
 */
using System.IO;

namespace Lanrovel.PackageManager
{
    internal class PackageInstallerFormResult
    {
        public PackageInstallerFormResult(InstallSelection installSelection, bool installPackages)
        {
            InstallSelection = installSelection;
            InstallPackages = installPackages;
        }

        public InstallSelection InstallSelection { get; }
        
        /// <summary>
        /// The constructor does not set this, so it stays null until a caller assigns it.
        /// </summary>
        public DirectoryInfo TargetFolder { get; set; }

        public bool InstallPackages { get; }
    }
}
