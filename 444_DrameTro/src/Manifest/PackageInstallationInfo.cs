/*
 * Immutable record of when and from where a package was installed and how large its installed
 * files are; all three values are set once through the constructor.
 */
using System;

namespace DrameTro.Manifest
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
