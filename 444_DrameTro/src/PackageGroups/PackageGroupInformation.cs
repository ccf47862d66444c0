using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DrameTro.PackageGroups
{
    /// <summary>
    /// Class representing the package group information. 
    /// </summary>
    public class PackageGroupInformation : IEnumerable<PackageGroup>
    {
        /// <summary>
        /// Gets the package groups.
        /// </summary>
        public IEnumerable<PackageGroup> PackageGroups => packageGroups;

        /// <summary>
        /// Adds a package group.
        /// </summary>
        /// <param name="packageGroup">The package group.</param>
        public void Add(PackageGroup packageGroup)
        {
            // Neither null nor duplicate names are rejected. Lookup by name then returns the first
            // match, and the writer throws on the duplicate.
            packageGroups.Add(packageGroup);
        }

        /// <summary>
        /// Gets the package group by package identifier and version.
        /// </summary>
        /// <param name="packageId">The package identifier.</param>
        /// <param name="packageVersion">The package version.</param>
        /// <returns>- <see cref="PackageGroup"/> if exists otherwise <c>null</c>- </returns>
        public PackageGroup GetPackageGroup(Guid packageId, Version packageVersion)
        {
            foreach (PackageGroup packageGroup in packageGroups)
            {
                foreach (PackageObject packageObject in packageGroup.PackageObjects)
                {
                    // Needs exact Version equality: 1.0 and 1.0.0 differ because an unset build
                    // part compares as -1. The first matching group in insertion order wins.
                    if (packageObject.PackageId.Equals(packageId) && packageObject.PackageVersion.Equals(packageVersion))
                        return packageGroup;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the package group by group name
        /// </summary>
        /// <param name="groupName">Name of the group.</param>
        /// <returns>- <see cref="PackageGroup"/> if exists otherwise <c>null</c>- </returns>
        public PackageGroup GetPackageGroup(string groupName)
        {
            // Case-sensitive ordinal comparison.
            return packageGroups.FirstOrDefault(packageGroup => packageGroup.Name.Equals(groupName));
        }

        /// <summary>
        /// Gets the package object by package identifier.
        /// Resturns the first package object with the given identifier.
        /// </summary>
        /// <param name="packageId">The package identifier.</param>
        /// <returns>- <see cref="PackageObject"/> or <c>null</c> if not exists.</returns>
        public PackageObject GetPackageObject(Guid packageId)
        {
            foreach (PackageGroup packageGroup in packageGroups)
            {
                foreach (PackageObject packageObject in packageGroup.PackageObjects)
                {
                    // The version is ignored. With several versions of one package, the first in
                    // group and insertion order is returned.
                    if (packageObject.PackageId.Equals(packageId))
                        return packageObject;
                }
            }
            return null;
        }

        #region IEnumerable implementation

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<PackageGroup> GetEnumerator()
        {
            return packageGroups.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        /// <summary>
        /// Keeps insertion order.
        /// </summary>
        private readonly List<PackageGroup> packageGroups = new List<PackageGroup>();
    }
}
