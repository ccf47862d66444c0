using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace DrameTro.Dictionary
{
    /// <summary>
    ///     A class to manage packages in its repository
    /// </summary>
    [Serializable]
    public class PackageDictionary
    {
        /// <summary>
        /// Keys are compared with PackageManifest's own Equals and GetHashCode, while Add and Merge
        /// also keep at most one entry per package Id. A null value means the package has no file
        /// information.
        /// </summary>
        private readonly Dictionary<Manifest.PackageManifest, PackageFileInfo> packages =
            new Dictionary<Manifest.PackageManifest, PackageFileInfo>();

        /// <summary>
        ///     Create a new instance of DrameTro.Dictionary.PackageDictionary
        /// </summary>
        public PackageDictionary()
        {
        }

        /// <summary>
        ///     Create a new instance of DrameTro.Dictionary.PackageDictionary.
        /// </summary>
        /// <param name="dictionary">A dictionary from which to copy its properties.</param>
        public PackageDictionary(PackageDictionary dictionary)
        {
            // A null source yields an empty dictionary with no File. SavedAt is never copied, so
            // the copy always starts with the default SavedAt.
            if (dictionary != null)
            {
                // Copies the map itself, so adding or removing on either dictionary leaves the
                // other unchanged. The manifests and PackageFileInfo objects are still shared
                // between the two.
                packages = new Dictionary<Manifest.PackageManifest, PackageFileInfo>(dictionary.packages);
                File = dictionary.File;
            }
        }

        /// <summary>
        ///     File of the dictionary
        /// </summary>
        public FileInfo File { get; set; }

        /// <summary>
        ///     Gets the date and time when the dictionary was saved.
        /// </summary>
        /// <value>The date and time when saved.</value>
        public DateTime SavedAt { get; set; }

        /// <summary>
        ///     Gets the package manifests of the dictionary
        /// </summary>
        public IEnumerable<Manifest.PackageManifest> PackageManifests => packages.Keys;

        /// <summary>
        ///     Gets the number of packages managed by the dictionary
        /// </summary>
        public int Count => packages.Count;

        /// <summary>
        ///     Add a new package to the package dictionary
        /// </summary>
        /// <param name="packageManifest">The package information of a package to add.</param>
        public void Add(Manifest.PackageManifest packageManifest)
        {
            Add(packageManifest, null);
        }

        /// <summary>
        ///     Add a new package to the package dictionary
        /// </summary>
        /// <param name="packageManifest">The package information of a package to add.</param>
        /// <param name="packageFileInfo">The file information of the given package.</param>
        public void Add(Manifest.PackageManifest packageManifest, PackageFileInfo packageFileInfo)
        {
            // Replacement is by Id, not by manifest equality: an entry with the same Id is dropped
            // first, so the dictionary never holds two manifests for one Id.
            if (Contains(packageManifest.Id))
            {
                Manifest.PackageManifest oldVersion = GetPackage(packageManifest.Id);
                Remove(oldVersion);
            }

            // Dictionary.Add throws on a key already present, but the removal above covers any key
            // with the same Id. A null manifest has already thrown at packageManifest.Id.
            packages.Add(packageManifest, packageFileInfo);
        }

        /// <summary>
        ///     Check if the package files are stored in the given repository
        /// </summary>
        /// <param name="manifest"></param>
        public bool Contains(Manifest.PackageManifest manifest)
        {
            return packages.ContainsKey(manifest);
        }

        /// <summary>
        ///     Check if the package files are stored in the given repository
        /// </summary>
        /// <param name="id">ID of package</param>
        public bool Contains(Guid id)
        {
            // Linear scan over all keys, so each call costs O(n). Add and Merge call it once per
            // package, which makes loading n packages O(n²).
            foreach (Manifest.PackageManifest packageManifest in PackageManifests)
            {
                if (packageManifest.Id.Equals(id))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        ///     Get the package manifest with the specified ID
        /// </summary>
        /// <param name="id">The identifier of the package to return.</param>
        /// <returns>
        ///     The package specified by <paramref name="id" />.
        /// </returns>
        public Manifest.PackageManifest GetPackage(Guid id)
        {
            // Returns null when no manifest has this Id.
            return PackageManifests.FirstOrDefault(packageManifest => packageManifest.Id.Equals(id));
        }

        /// <summary>
        ///     Get the package manifest which is represented by the given manifest information
        /// </summary>
        /// <param name="identification">The information about the package to search for.</param>
        /// <returns>
        ///     The package manifest specified by <paramref name="identification" />.
        /// </returns>
        public Manifest.PackageManifest GetPackage(Manifest.PackageManifest identification)
        {
            // Returns the stored instance, not the argument, which matters when two manifests
            // compare equal but carry different data. Returns null when none matches.
            return PackageManifests.FirstOrDefault(packageManifest => packageManifest.Equals(identification));
        }

        /// <summary>
        ///     Merge the current dictionary with another dictionary
        /// </summary>
        /// <param name="packageDictionary">Dictionary to merge into the current dictionary.</param>
        public virtual void Merge(PackageDictionary packageDictionary)
        {
            // Unlike Add, a package whose Id is already present keeps the current entry. Entries
            // coming from the other dictionary never replace existing ones.
            foreach (KeyValuePair<Manifest.PackageManifest, PackageFileInfo> keyValuePair in packageDictionary.packages)
            {
                if (!Contains(keyValuePair.Key.Id))
                {
                    // The PackageFileInfo object is shared with the other dictionary, not copied.
                    packages.Add(keyValuePair.Key, keyValuePair.Value);
                }
            }
        }

        /// <summary>
        ///     Remove a package from the package dictionary
        /// </summary>
        /// <param name="packageManifest">Package manifest.</param>
        public void Remove(Manifest.PackageManifest packageManifest)
        {
            if (packages.ContainsKey(packageManifest))
            {
                packages.Remove(packageManifest);
            }
        }

        /// <summary>
        ///     Search in the package dictionary for packages contains a specified module.
        /// </summary>
        /// <param name="moduleName">The name of the module.</param>
        /// <returns>All package manifests which contains the given module</returns>
        public ReadOnlyCollection<Manifest.PackageManifest> SearchPackages(string moduleName)
        {
            List<Manifest.PackageManifest> foundPackages = new List<Manifest.PackageManifest>();

            foreach (Manifest.PackageManifest packageManifest in PackageManifests)
            {
                foreach (Manifest.PackageModule module in packageManifest.Modules)
                {
                    // Exact, case-sensitive comparison of names. A manifest is added once for
                    // every matching module, so it can appear more than once in the result.
                    if (module.Name == moduleName)
                    {
                        foundPackages.Add(packageManifest);
                    }
                }
            }

            return new ReadOnlyCollection<Manifest.PackageManifest>(foundPackages);
        }

        /// <summary>
        ///     Reset the dictionary to the default, empty values.
        /// </summary>
        internal virtual void Reset()
        {
            // SavedAt is not reset, so it keeps the value from the previous load until a new value
            // is read.
            packages.Clear();
            File = null;
        }

        /// <summary>
        ///     Return the PackageFileInfo object of the given package manifest.
        /// </summary>
        /// <param name="packageManifest">The package manifest.</param>
        public PackageFileInfo GetPackageFileInfo(Manifest.PackageManifest packageManifest)
        {
            if (packages.ContainsKey(packageManifest))
            {
                return packages[packageManifest];
            }

            return null;
        }

        /// <summary>
        ///     Add or replace a PackageFileInfo.
        /// </summary>
        /// <param name="packageManifest">The package manifest.</param>
        /// <param name="packageFileInfo">The file information.</param>
        public void AddPackageFileInfo(Manifest.PackageManifest packageManifest, PackageFileInfo packageFileInfo)
        {
            // Unlike Add, this matches by manifest equality rather than by Id, so a different
            // manifest with an existing Id becomes a second entry.
            if (!packages.ContainsKey(packageManifest))
            {
                packages.Add(packageManifest, packageFileInfo);
            }
            else
            {
                packages[packageManifest] = packageFileInfo;
            }
        }

        /// <summary>
        /// Set the content folder for all packages.
        /// </summary>
        /// <param name="contentFolder">The content folder.</param>
        public void SetContentFolder(string contentFolder)
        {
            // Entries added without file information hold null, and the loop skips them.
            foreach (PackageFileInfo info in packages.Values)
            {
                if (info != null)
                {
                    info.ContentFolder = contentFolder;
                }
            }
        }
    }
}
