namespace Lanrovel.Engineering.PackageDictionaries.PackageGroups
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Provides information about package groups.
    /// </summary>
    public class PackageGroupInformation : IEnumerable<PackageGroup>
    {
        /// <summary>
        /// Groups keep their insertion order and names are not checked for duplicates; the writer
        /// fails later if two groups share a name.
        /// </summary>
        private readonly List<PackageGroup> packageGroups = new List<PackageGroup>(); 


        /// <summary>
        /// Gets a list of all known package groups.
        /// </summary>
        public IEnumerable<PackageGroup> PackageGroups => this.packageGroups;


        /// <summary>
        /// Adds a new package group.
        /// </summary>
        /// <param name="packageGroup">package group</param>
        public void Add(PackageGroup packageGroup)
        {
            // Adding the same name twice gives two groups, and only the first one is found by
            // name.
            this.packageGroups.Add(packageGroup);
        }


        /// <summary>
        /// Gets the package group of a specific package object specified by package ID and version.
        /// </summary>
        /// <param name="packageId">package ID</param>
        /// <param name="packageVersion">package version</param>
        /// <returns>
        /// package group of the specified package identification.
        /// </returns>
        public PackageGroup GetPackageGroup(Guid packageId, Version packageVersion)
        {
            // Groups are scanned in insertion order, so the first matching group wins. Because
            // PackageId and PackageVersion are called directly, a null object in a group would
            // throw here.
            foreach (var packageGroup in this.packageGroups)
            {
                foreach (var packageObject in packageGroup.PackageObjects)
                {
                    if (packageObject.PackageId.Equals(packageId) && packageObject.PackageVersion.Equals(packageVersion))
                        return packageGroup;
                }
            }

            return null;
        }


        /// <summary>
        /// Gets a package group of a specific name.
        /// </summary>
        /// <param name="groupName">package group name</param>
        /// <returns>
        /// package group of the searched package group name.
        /// </returns>
        public PackageGroup GetPackageGroup(string groupName)
        {
            // The comparison is ordinal and case-sensitive. A group with a null Name throws, and
            // null is returned when nothing matches.
            return this.packageGroups.FirstOrDefault(packageGroup => packageGroup.Name.Equals(groupName));
        }


        /// <summary>
        /// Gets the package object of a specific package object specified by package ID.
        /// </summary>
        /// <param name="packageId">package ID</param>
        /// <returns>
        /// package object of the given package ID.
        /// </returns>
        public PackageObject GetPackageObject(Guid packageId)
        {
            // This matches on ID alone, so it returns the first object of any version.
            foreach (var packageGroup in this.packageGroups)
            {
                foreach (var packageObject in packageGroup.PackageObjects)
                {
                    if (packageObject.PackageId.Equals(packageId))
                        return packageObject;
                }
            }

            return null;
        }


        /// <summary>
        /// Gets an enumerator that iterates through the package group collection.
        /// </summary>
        /// <returns>
        /// An enumerator that iterates through the collection.
        /// </returns>
        public IEnumerator<PackageGroup> GetEnumerator()
        {
            return this.packageGroups.GetEnumerator();
        }


        /// <summary>
        /// Gets an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
