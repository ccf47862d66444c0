/*
 * Keeps, for each package group, the newest offered packages by object version. Offered packages
 * with no package object go straight into the result without filtering. Per group, the two highest
 * offered object versions are taken. Any of them that upgrades an installed Id to a higher Version
 * is kept. Then offered and installed candidates are ranked together, and the top two that are not
 * installed are added. Installed manifests come from the module repository, resolved on first use
 * unless assigned.
 */
namespace Lanrovel.Implementations.Packages.PackagesFilter
{
    using System.Collections.Generic;

    using Engineering;
    using Engineering.Lpk.Manifest;
    using Engineering.PackageDictionaries.PackageGroups;
    using Engineering.PackageManagement.Contracts.Model;
    using Engineering.PackageManagement.Contracts.Services;

    using System.Linq;
    using System;

    /// <summary>
    /// Filters packages, based on: Filters only the newest package
    /// </summary>
    internal class NewestPackagesFilter : PackagesFilterBase
    {
        /// <summary>
        /// Backing field, null until ModuleRepository is first read or explicitly set.
        /// </summary>
        private IModuleRepository moduleRepository;

        /// <summary>
        /// Gets the packages filter identifier.
        /// </summary>
        public override string Id
        {
            // Matched by PackagesFilterProvider.GetPackagesFilter, which also marks this filter as
            // the default.
            get { return "1"; }
        }

        /// <summary>
        /// Filters the specified packages.
        /// </summary>
        /// <param name="packages">The packages to filter.</param>
        /// <param name="packageGroupInformation"></param>
        /// <returns>The filtered packages.</returns>
        public override IEnumerable<PackageManifest> Filter(IEnumerable<PackageManifest> packages, PackageGroupInformation packageGroupInformation)
        {
            // check if packages have a corresponding PackageObject (which is used to get the ObjectVersion)
            var resultList = new List<PackageManifest>();
            // Passing resultList sends packages with no package object directly into the result.
            var dict = GroupPackages(packages, packageGroupInformation, resultList);
            // Grouped with a null list, so installed packages with no package object are left out
            // of the ranking.
            var dictInstalled = GroupPackages(ModuleRepository.InstalledPackagesDictionary.PackageManifests, packageGroupInformation, null);
            // Installed Id to Version; ToDictionary throws if two installed manifests share an Id.
            var installedPackages = ModuleRepository.InstalledPackagesDictionary.PackageManifests.ToDictionary(packageManifest => packageManifest.Id, packageManifest => packageManifest.Version);
            // Only the newest package is used
            foreach (var keyValuePair in dict)
            {
                List<PackageObjectInfo> installedHighest2Objects = null;
                if (dictInstalled.ContainsKey(keyValuePair.Key))
                {
                    // Top two installed entries in this group by object version; stays null when
                    // nothing from the group is installed.
                    installedHighest2Objects = dictInstalled[keyValuePair.Key].OrderByDescending(x => x.ObjectVersion).Take(2).ToList();
                }
                // Offered object versions 3.0, 2.5 and 2.0 keep only 3.0 and 2.5.
                var highest = keyValuePair.Value.OrderByDescending(x => x.ObjectVersion).Take(2).ToList();

                foreach (var packageObjectInfo in highest)
                {
                    var id = packageObjectInfo.PackageManifest.Id;
                    // An upgrade of an installed Id is kept whatever its rank against the
                    // installed entries.
                    if (installedPackages.ContainsKey(id) && packageObjectInfo.PackageManifest.Version > installedPackages[id])
                    {
                        resultList.Add(packageObjectInfo.PackageManifest);
                    }
                }

                // Keyed by manifest, so an installed manifest equal to an offered one enters the
                // ranking once.
                var manifests = highest.ToDictionary(x => x.PackageManifest, y => y);
                if (installedHighest2Objects != null)
                {
                    foreach (var packageObjectInfo in installedHighest2Objects)
                    {
                        if (!manifests.ContainsKey(packageObjectInfo.PackageManifest))
                            manifests.Add(packageObjectInfo.PackageManifest, packageObjectInfo);
                    }
                }

                // Offered 3.0 not installed, with 2.5 and 2.0 installed: the top two are 3.0 and
                // 2.5, so 3.0 is added and 2.5 is skipped as installed. With only 1.0 offered,
                // nothing is added here.
                var mostRecent = manifests.Values.OrderByDescending(x => x.ObjectVersion).Take(2);
                foreach (var objectInfo in mostRecent)
                {
                    var package = objectInfo.PackageManifest;
                    // Only packages not yet installed are added, and never twice.
                    if (!installedPackages.ContainsKey(package.Id) &&
                        !resultList.Contains(package))
                        resultList.Add(package);
                }
            }

            return resultList;
        }

        /// <summary>
        /// Returns true as soon as the object version beats any single entry, and false for an
        /// empty list.
        /// </summary>
        private bool IsHigherVersion(PackageObjectInfo objectInfo, IEnumerable<PackageObjectInfo> highestObjectInfos)
        {
            foreach (var highestObjectInfo in highestObjectInfos)
            {
                if (objectInfo.ObjectVersion > highestObjectInfo.ObjectVersion)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the text.
        /// </summary>
        public override string Text
        {
            get { return Implementations.Packages.Properties.Resources.PackagesFilterNewestPackages; }
        }

        /// <summary>
        /// Resolved once through SystemManager and cached; the internal setter lets another
        /// repository be used instead.
        /// </summary>
        internal IModuleRepository ModuleRepository
        {
            get
            {
                if (this.moduleRepository == null)
                {
                    this.moduleRepository = SystemManager.GetService<IModuleRepository>();
                }
                return this.moduleRepository;
            }
            set { this.moduleRepository = value; }
        }
    }
}
