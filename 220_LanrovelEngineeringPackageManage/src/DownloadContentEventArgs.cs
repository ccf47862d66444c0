/*
 * Holds the data of an event about downloaded content: the package dictionary, the package group
 * information and whether the download succeeded. All three values are set in the constructor and
 * can only be read afterwards.
 */
namespace Lanrovel.Engineering.PackageManagement.Contracts.Services
{
    using System;
    using Lanrovel.Engineering.PackageDictionaries.Dictionary;
    using Lanrovel.Engineering.PackageDictionaries.PackageGroups;

    public class DownloadContentEventArgs : EventArgs
    {
        public DownloadContentEventArgs(PackageDictionary dictionary, PackageGroupInformation packageGroupInformation, bool success)
        {
            Dictionary = dictionary;
            PackageGroupInformation = packageGroupInformation;
            Success = success;
        }

        public PackageDictionary Dictionary { get; }

        public PackageGroupInformation PackageGroupInformation { get; }

        public bool Success { get; }
    }
}
