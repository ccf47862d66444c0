/*
 * Service contract that recognises restriction files and reads their version, returns a filtered
 * package dictionary, reports a restriction for each package, and raises an event when
 * restrictions change.
 */
using System;
using System.IO;
using DrameTro.Dictionary;
using DrameTro.Manifest;
using Lanrovel.Engineering;

namespace Lanrovel.Services.Packages {
    [Service]
    public interface IPackagesRestrictions {

        PackageDictionary GetFilteredDictionary(PackageDictionary dictionary);

        PackageRestriction GetPackageRestriction(PackageManifest packageManifest);

        bool IsPackagesRestrictionsFile(FileSystemInfo file);
        Version GetPackagesRestrictionsFileVersion(FileSystemInfo file);

        event EventHandler PackagesRestrictionsChanged;
    }

    /// <summary>
    /// None is the first member, so it is the enum's default value.
    /// </summary>
    public enum PackageRestriction {
        None,
        Unusable,
        Deleted
    }
}
