/*
 * Immutable event data that carries a package dictionary, its package group information and a
 * success flag. All three are set once by the constructor and exposed through get-only properties.
 */
using System;
using DrameTro.Dictionary;
using DrameTro.PackageGroups;

namespace Lanrovel.Services.Packages {
    public class DownloadContentEventArgs : EventArgs {
        public DownloadContentEventArgs(PackageDictionary dictionary, PackageGroupInformation packageGroupInformation, bool success) {
            Dictionary = dictionary;
            PackageGroupInformation = packageGroupInformation;
            Success = success;
        }

        public PackageDictionary Dictionary { get; }
        public PackageGroupInformation PackageGroupInformation { get; }
        public bool Success { get; }
    }
}
