/*
 * Keeps package manifests as keys, each paired with a file info that may be null, along with the
 * dictionary's file and its save time. Add first removes any entry with the same package Id. Merge
 * only takes entries whose Id is not present yet, so existing entries win. Lookups by Id, or by Id
 * and version, scan every key in turn. The reader and writer fill and save this object, and Reset
 * empties it before a reload into the same instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Lanrovel.Engineering.Lpk.Manifest;

namespace Lanrovel.Engineering.PackageDictionaries.Dictionary
{
    [Serializable]
    public class PackageDictionary
    {
        /// <summary>
        /// The value is null for manifests added without file info, and GetPackageFileInfo returns
        /// null for those just as it does for unknown manifests.
        /// </summary>
        private readonly Dictionary<PackageManifest, PackageFileInfo> packages = new Dictionary<PackageManifest, PackageFileInfo>();

        public PackageDictionary()
        {

        }

        /// <summary>
        /// Copies the entry table into a new table that shares the same manifest and file info
        /// objects. It copies File but not SavedAt. A null source gives an empty dictionary.
        /// </summary>
        public PackageDictionary(PackageDictionary dictionary)
        {
            if (dictionary != null)
            {
                packages = new Dictionary<PackageManifest, PackageFileInfo>(dictionary.packages);
                File = dictionary.File;
            }
        }

        public FileInfo File { get; set; }

        public DateTime SavedAt { get; set; }

        public IEnumerable<PackageManifest> PackageManifests
        {
            get { return packages.Keys; }
        }

        public int Count => packages.Count;

        public void Add(PackageManifest packageManifest)
        {
            Add(packageManifest, null);
        }

        /// <summary>
        /// Adds a package to the dictionary.
        /// </summary>
        /// <param name="packageManifest">The package.</param>
        /// <param name="packageFileInfo">The package file info.</param>
        public void Add(PackageManifest packageManifest, PackageFileInfo packageFileInfo)
        {
            // A stored entry with the same Id but a different version is replaced. Removing it
            // first also keeps Dictionary.Add from throwing when an equal manifest is added again.
            if (Contains(packageManifest.Id))
            {
                var removePackage = GetPackage(packageManifest.Id);
                Remove(removePackage);
            }

            packages.Add(packageManifest, packageFileInfo);
        }

        public bool Contains(PackageManifest manifest)
        {
            return packages.ContainsKey(manifest);
        }

        public bool Contains(Guid id)
        {
            foreach (var packageManifest in PackageManifests)
            {
                if (packageManifest.Id.Equals(id))
                {
                    return true;
                }
            }

            return false;
        }

        public PackageManifest GetPackage(Guid id)
        {
            // Returns the first manifest in key order whose Id matches, or null when none does.
            return PackageManifests.FirstOrDefault(packageManifest => packageManifest.Id.Equals(id));
        }

        public PackageManifest GetPackage(PackageIdentifier identification)
        {
            return
                PackageManifests.FirstOrDefault(
                    packageManifest =>
                        packageManifest.Id.Equals(identification.Id) &&
                        packageManifest.Version.Equals(identification.Version));
        }

        public PackageManifest GetPackage(PackageManifest identification)
        {
            return PackageManifests.FirstOrDefault(packageManifest => packageManifest.Equals(identification));
        }

        /// <summary>
        /// The other dictionary's file info objects are shared, not copied. Its File and SavedAt
        /// are ignored.
        /// </summary>
        public virtual void Merge(PackageDictionary packageDictionary)
        {
            foreach (var pair in packageDictionary.packages)
            {
                if (!Contains(pair.Key.Id))
                {
                    packages.Add(pair.Key, pair.Value);
                }
            }
        }

        public void Remove(PackageManifest packageManifest)
        {
            if (packages.ContainsKey(packageManifest))
            {
                packages.Remove(packageManifest);
            }
        }

        /// <summary>
        /// Searches and returns all packages containing the searchString in the module name.
        /// </summary>
        /// <param name="moduleName">The module name.</param>
        /// <returns>A list of packages matching the search string.</returns>
        public ReadOnlyCollection<PackageManifest> SearchPackages(string moduleName)
        {
            // A manifest is added once for each matching module, so a package with two modules of
            // that name appears twice. The name comparison is exact and case sensitive.
            var list = new List<PackageManifest>();
            foreach (var packageManifest in PackageManifests)
            {
                foreach (var module in packageManifest.Modules)
                {
                    if (module.Name == moduleName)
                    {
                        list.Add(packageManifest);
                    }
                }
            }

            return new ReadOnlyCollection<PackageManifest>(list);
        }

        /// <summary>
        /// Clears entries and File but keeps SavedAt. The reader overwrites SavedAt only when the
        /// file has a DateTime attribute it can parse.
        /// </summary>
        internal virtual void Reset()
        {
            packages.Clear();
            File = null;
        }

        public PackageFileInfo GetPackageFileInfo(PackageManifest packageManifest)
        {
            if (packages.ContainsKey(packageManifest))
            {
                return packages[packageManifest];
            }

            return null;
        }

        /// <summary>
        /// Unlike Add, this does not look for other entries with the same Id. A different manifest
        /// with an existing Id is stored beside it.
        /// </summary>
        public void AddPackageFileInfo(PackageManifest packageManifest, PackageFileInfo packageFileInfo)
        {
            if (!packages.ContainsKey(packageManifest))
            {
                packages.Add(packageManifest, packageFileInfo);
            }
            else
            {
                packages[packageManifest] = packageFileInfo;
            }
        }

        public void SetContentFolder(string contentFolder)
        {
            foreach (var packageFileInfo in packages.Values)
            {
                // Entries added without file info hold null and are skipped.
                if (packageFileInfo != null)
                {
                    packageFileInfo.ContentFolder = contentFolder;
                }
            }
        }
    }
}
