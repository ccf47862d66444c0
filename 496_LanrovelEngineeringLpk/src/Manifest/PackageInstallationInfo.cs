/*
 * Records when and from where a package was installed and the total size of its installed files,
 * all fixed at construction.
 */
using System;

namespace Lanrovel.Engineering.Lpk.Manifest
{
    public class PackageInstallationInfo
    {
        public PackageInstallationInfo(DateTime installationTime, string installationSource, long sizeOfInstalledFiles)
        {
            InstallationTime = installationTime;
            InstallationSource = installationSource;
            SizeOfInstalledFiles = sizeOfInstalledFiles;
        }

        public DateTime InstallationTime { get; private set; }

        public string InstallationSource { get; private set; }

        public long SizeOfInstalledFiles { get; private set; }
    }
}
