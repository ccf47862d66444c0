/*
 * Picks, from offered manifests, those newer than what is installed, by two passes whose results
 * are merged. The group pass groups both sets by package group name. In each group that has
 * installed members, an offered package counts when its Id is installed with a lower Version, or
 * when its Id is not installed and its object version beats the group's highest installed object
 * version. The Id pass keeps any offered package whose Id is installed with a lower Version, even
 * without a package group. Installed manifests come from the module repository, resolved on first
 * use unless assigned.
 */
namespace Lanrovel.Implementations.Packages.PackagesFilter
{
    using System.Collections.Generic;
    using System.Linq;
    using Engineering;
    using Engineering.Lpk.Manifest;
    using Engineering.PackageDictionaries.PackageGroups;
    using Engineering.PackageManagement.Contracts.Model;
    using Engineering.PackageManagement.Contracts.Services;
    using System;

    /// <summary>
    /// Filters packages, based on: Filters newer packages
    /// </summary>
    internal class NewerPackagesFilter : PackagesFilterBase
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
            // This Id is what PackagesFilterBase.Equals and GetHashCode compare and what
            // PackagesFilterProvider.GetPackagesFilter matches.
            get { return "2"; }
        }

        /// <summary>
        /// Gets the text.
        /// </summary>
        public override string Text
        {
            get { return Implementations.Packages.Properties.Resources.PackagesFilterNewerPackages; }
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

        /// <summary>
        /// Filters the specified packages.
        /// </summary>
        /// <param name="packages">The packages to filter.</param>
        /// <param name="packageGroupInformation"></param>
        /// <returns>The filtered packages.</returns>
        public override IEnumerable<PackageManifest> Filter(IEnumerable<PackageManifest> packages, PackageGroupInformation packageGroupInformation)
        {
            var installedPackages = ModuleRepository.InstalledPackagesDictionary.PackageManifests;
            // Materialized once so both passes enumerate the same sequence.
            var packagesList = packages.ToList();

            // This pass's list becomes the final result; the Id pass only appends to it.
            var newerPackagesFromPackageGroups = GetNewerPackagesFromPackageGroups(packagesList, packageGroupInformation, installedPackages);
            var packageWithoutPackageGroups = GetPackageWithNewerPackageVersion(packagesList, installedPackages);
            foreach (var pack in packageWithoutPackageGroups)
            {
                // A manifest found by both passes is added once.
                if (!newerPackagesFromPackageGroups.Contains(pack))
                {
                    newerPackagesFromPackageGroups.Add(pack);
                }
            }
            return newerPackagesFromPackageGroups;
        }

        private List<PackageManifest> GetNewerPackagesFromPackageGroups(IEnumerable<PackageManifest> packages, PackageGroupInformation packageGroupInformation, IEnumerable<PackageManifest> installedPackages)
        {
            var resultList = new List<PackageManifest>();

            // A null result list means packages without a package object are dropped from this
            // pass; the Id pass can still pick them up.
            var dict = GroupPackages(packages, packageGroupInformation, null);
            var installedDict = GroupPackages(installedPackages, packageGroupInformation, null);


            foreach (var keyValuePair in dict)
            {
                // Groups with nothing installed are skipped, so a package from a group with no
                // installed members never comes out of this pass.
                if (installedDict.ContainsKey(keyValuePair.Key))
                {
                    var installedObjectInfos = installedDict[keyValuePair.Key];
                    var installedHighestObjectVersion = GetHighestObjectVersion(installedObjectInfos);
                    // Maps installed Id to Version within the group; ToDictionary throws if two
                    // installed manifests in one group share an Id.
                    var installedPackageDict = installedDict[keyValuePair.Key].ToDictionary(objectInfo => objectInfo.PackageManifest.Id, objectInfo => objectInfo.PackageManifest.Version);

                    foreach (var objectInfo in keyValuePair.Value)
                    {
                        var packageId = objectInfo.PackageManifest.Id;
                        if (installedPackageDict.ContainsKey(packageId))
                        {
                            // Same Id: installed Version 1.2 and offered 1.3 gives a match;
                            // offered 1.2 gives none.
                            if (objectInfo.PackageManifest.Version > installedPackageDict[packageId])
                            {
                                resultList.Add(objectInfo.PackageManifest);
                            }
                        }
                        else
                        {
                            // New Id in a known group: highest installed object version 2.0 and
                            // offered 2.1 gives a match; offered 2.0 does not.
                            if (objectInfo.ObjectVersion > installedHighestObjectVersion)
                            {
                                resultList.Add(objectInfo.PackageManifest);
                            }
                        }
                    }

                }
            }
            return resultList;
        }

        private IEnumerable<PackageManifest> GetPackageWithNewerPackageVersion(IEnumerable<PackageManifest> packages, IEnumerable<PackageManifest> installedPackages)
        {
            var resultList = new List<PackageManifest>();

            var listInstalledPackages = installedPackages.ToList();
            foreach (var packageManifest in packages)
            {
                // First installed manifest with the same Id; offered packages that are not
                // installed are ignored here.
                var installedPackageManifest = listInstalledPackages.FirstOrDefault(pm => pm.Id == packageManifest.Id);

                if (installedPackageManifest != null)
                {
                    if (installedPackageManifest.Version < packageManifest.Version)
                    {
                        resultList.Add(packageManifest);
                    }
                }
            }
            return resultList;
        }
    }
}
