namespace Lanrovel.Implementations.Packages.PackagesFilter
{
    using System;
    using System.Collections.Generic;

    using Engineering.Lpk.Manifest;
    using Engineering.PackageDictionaries.PackageGroups;
    using Engineering.PackageManagement.Contracts.Model;

    /// <summary>
    /// Base class for filtering packages
    /// </summary>
    internal abstract class PackagesFilterBase : ISelectablePackagesFilter, IPackagesFilter
    {
        /// <summary>
        /// Gets a value indicating whether this instance is the default filter.
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is the reset filter.
        /// </summary>
        public bool IsResetFilter { get; set; }

        /// <summary>
        /// Gets the packages filter identifier.
        /// </summary>
        public abstract string Id { get; }

        /// <summary>
        /// Filters the specified packages.
        /// </summary>
        /// <param name="packages">The packages to filter.</param>
        /// <param name="packageGroupInformation"></param>
        /// <returns>The filtered packages.</returns>
        public abstract IEnumerable<PackageManifest> Filter(IEnumerable<PackageManifest> packages, PackageGroupInformation packageGroupInformation);

        /// <summary>
        /// Gets the name of a filter
        /// </summary>
        public abstract string Text { get; }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            var filter = obj as ISelectablePackagesFilter;
            // Equality is by Id alone, across any ISelectablePackagesFilter implementation, and
            // matches GetHashCode below.
            return filter != null && filter.Id.Equals(this.Id);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // Throws if a subclass returns a null Id.
            return Id.GetHashCode();
        }

        /// <summary>
        /// Returns a string that represents this instance.
        /// </summary>
        /// <returns>
        /// A string that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return Text;
        }

        /// <summary>
        /// Groups packages by product group name from packageGroupInformation, keeping input order
        /// within each group. A package with no group object goes to resultList when it is given,
        /// and is dropped otherwise.
        /// </summary>
        protected static Dictionary<string, List<PackageObjectInfo>> GroupPackages(IEnumerable<PackageManifest> packages, PackageGroupInformation packageGroupInformation, List<PackageManifest> resultList)
        {
            var dict = new Dictionary<string, List<PackageObjectInfo>>();

            foreach (var package in packages)
            {
                // packageGroupInformation must not be null here, or this call throws.
                var packageObject = packageGroupInformation.GetPackageObject(package.Id);
                if (packageObject != null)
                {
                    var groupName = packageObject.PackageGroup.Name;
                    List<PackageObjectInfo> packageObjectInfoList;
                    if (!dict.ContainsKey(groupName))
                    {
                        packageObjectInfoList = new List<PackageObjectInfo>();
                        dict.Add(groupName, packageObjectInfoList);
                    }
                    else
                    {
                        packageObjectInfoList = dict[groupName];
                    }
                    packageObjectInfoList.Add(new PackageObjectInfo(packageObject.ObjectVersion, package));
                }
                else
                {
                    resultList?.Add(package);
                }
            }
            return dict;
        }

        /// <summary>
        /// Returns null for an empty list; the &gt; comparison in NewerPackagesFilter then treats
        /// every object version as higher.
        /// </summary>
        protected Version GetHighestObjectVersion(List<PackageObjectInfo> objectInfoList)
        {
            Version highest = null;
            foreach (var packageObjectInfo in objectInfoList)
            {
                if (highest == null || packageObjectInfo.ObjectVersion > highest)
                {
                    highest = packageObjectInfo.ObjectVersion;
                }
            }
            return highest;
        }
    }
}
