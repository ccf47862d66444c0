/*
 * Reads package restrictions from XML files shipped as modules of installed packages whose Content
 * is PackagesAttributes, and applies them to package dictionaries and installs. The first call to
 * GetFilteredDictionary, GetPackageRestriction or OnInstallingPackage, or any call to Reset,
 * rebuilds the manifest-to-restriction map from every such file. After each rebuild it asks the
 * module repository to remove each package marked Deleted. GetFilteredDictionary drops Hidden and
 * Deleted packages from a copy of the given dictionary, and OnInstallingPackage returns an error
 * message for a Deleted package.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Lanrovel.Engineering;
using Lanrovel.Engineering.PackageDictionaries.Dictionary;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Implementations.Packages.Properties;

namespace Lanrovel.Implementations.Packages.Attributes
{
    internal class PackagesRestriction
    {
        private readonly PackagesAttributes packagesAttributes;
        private readonly ITracing tracing;
        /// <summary>
        /// Null until the first read; afterwards holds the restriction of each package Id and
        /// Version found, keyed by a PackageManifest built from just those two values.
        /// </summary>
        private Dictionary<PackageManifest, PackageRestriction> packageRestrictions;

        private const string PackagesRestrictionsNode = "PackagesRestrictions";
        private const string VersionAttribute = "Version";
        private const string PackageNode = "Package";
        private const string IdNode = "Id";
        private const string VersionNode = "Version";
        private const string RestrictionNode = "Restriction";
        private const string PackagesAttributesContent = "PackagesAttributes";

        public PackagesRestriction(PackagesAttributes packagesAttributes)
        {
            this.packagesAttributes = packagesAttributes;
            tracing = SystemManager.GetTracing(this);
        }

        /// <summary>
        /// Rebuilds the map from the packages installed now, which also repeats the removal of
        /// packages marked Deleted.
        /// </summary>
        public void Reset()
        {
            ReadPackagesRestrictions();
        }

        /// <summary>
        /// Makes its removals on a new PackageDictionary built from the given one; packages
        /// restricted as None or anything other than Hidden or Deleted stay in place.
        /// </summary>
        public PackageDictionary GetFilteredDictionary(PackageDictionary dictionary)
        {
            if (packageRestrictions == null)
            {
                ReadPackagesRestrictions();
            }

            if (packageRestrictions == null)
            {
                return dictionary;
            }

            var filtererdDictionary = new PackageDictionary(dictionary);
            // Iterates the restriction keys rather than the dictionary, so only packages that are
            // both restricted and present are looked at.
            foreach (PackageManifest packageManifest in packageRestrictions.Keys)
            {
                if (filtererdDictionary.Contains(packageManifest))
                {
                    PackageRestriction packageRestriction = packageRestrictions[packageManifest];
                    if (packageRestriction == PackageRestriction.Hidden || packageRestriction == PackageRestriction.Deleted)
                    {
                        filtererdDictionary.Remove(packageManifest);
                    }
                }
            }

            return filtererdDictionary;
        }

        /// <summary>
        /// Returns None for a package absent from the map; the lookup relies on PackageManifest
        /// equality against keys made from Id and Version.
        /// </summary>
        public PackageRestriction GetPackageRestriction(PackageManifest packageManifest)
        {
            if (packageRestrictions == null)
            {
                ReadPackagesRestrictions();
            }

            if (packageRestrictions != null && packageRestrictions.ContainsKey(packageManifest))
            {
                return packageRestrictions[packageManifest];
            }

            return PackageRestriction.None;
        }

        /// <summary>
        /// Throws on null; returns false for a missing file, a directory or other non-file entry,
        /// unreadable XML, or a root element not named PackagesRestrictions.
        /// </summary>
        public static bool IsPackagesRestrictionsFile(FileSystemInfo file)
        {
            if (file == null)
            {
                throw new ArgumentNullException(nameof(file));
            }

            if (!file.Exists)
            {
                return false;
            }

            return OpenPackagesRestrictionsFile(file) != null;
        }

        /// <summary>
        /// Reads the Version attribute on the root element: Version="1.2" gives 1.2, a missing
        /// attribute gives null, and an unparsable one such as "abc" is traced and gives null.
        /// </summary>
        public Version GetPackagesRestrictionsFileVersion(FileSystemInfo file)
        {
            if (file == null)
            {
                throw new ArgumentNullException(nameof(file));
            }

            if (!file.Exists)
            {
                return null;
            }

            XmlDocument xmlDocument = OpenPackagesRestrictionsFile(file);
            if (xmlDocument?.DocumentElement == null)
            {
                return null;
            }

            string versionAttribute = xmlDocument.DocumentElement.GetAttribute(VersionAttribute);
            if (string.IsNullOrEmpty(versionAttribute))
            {
                return null;
            }

            try
            {
                return new Version(versionAttribute);
            }
            catch (Exception exception)
            {
                tracing.Exception("Read version attribute failed", exception);
            }

            return null;
        }

        /// <summary>
        /// A null result lets the install go ahead; a package marked Deleted gets a localized
        /// message naming the package, formatted with the regional culture settings.
        /// </summary>
        public string OnInstallingPackage(PackageManifest manifest)
        {
            if (manifest == null)
            {
                return null;
            }

            if (packageRestrictions == null)
            {
                ReadPackagesRestrictions();
            }

            if (packageRestrictions != null)
            {
                if (packageRestrictions.ContainsKey(manifest))
                {
                    if (packageRestrictions[manifest] == PackageRestriction.Deleted)
                    {
                        return string.Format(
                            CultureSettings.RegionalSettings,
                            Resources.ImportOfDeletedPackage,
                            manifest.PackageName.Text);
                    }
                }
            }

            return null;
        }

        private IModuleRepository ModuleRepository => packagesAttributes.ModuleRepository;

        /// <summary>
        /// Any exception from Load is swallowed, so a malformed or unreadable file yields null, the
        /// same as a wrong root element.
        /// </summary>
        private static XmlDocument OpenPackagesRestrictionsFile(FileSystemInfo restrictionsFile)
        {
            var restrictionsFileInfo = restrictionsFile as FileInfo;
            if (restrictionsFileInfo == null)
            {
                return null;
            }

            var restrictionsXmlDocument = new XmlDocument();
            try
            {
                restrictionsXmlDocument.Load(restrictionsFileInfo.FullName);

                if (restrictionsXmlDocument.DocumentElement != null && restrictionsXmlDocument.DocumentElement.Name == PackagesRestrictionsNode)
                {
                    return restrictionsXmlDocument;
                }
            }
            catch
            {
                // do nothing
            }

            return null;
        }

        private void ReadPackagesRestrictions()
        {
            // The map is replaced before reading, so entries from earlier reads never survive a
            // reset.
            packageRestrictions = new Dictionary<PackageManifest, PackageRestriction>();
            foreach (FileSystemInfo file in GetModuleFiles())
            {
                if (IsPackagesRestrictionsFile(file))
                {
                    ReadRestrictionsFile(file);
                }
            }

            // Runs after all files are read, so a package marked Deleted in any of them is removed
            // from the repository.
            RemoveDeletedPackages();
        }

        /// <summary>
        /// Collects module files of installed packages whose Content is exactly PackagesAttributes;
        /// packages with no or other Content, no strategy, or no resulting module file contribute
        /// nothing.
        /// </summary>
        private IEnumerable<FileSystemInfo> GetModuleFiles()
        {
            var moduleFiles = new List<FileSystemInfo>();
            var installedPackages = ModuleRepository.GetInstalledPackagesDictionary(true);
            foreach (var installedPackage in installedPackages.PackageManifests)
            {
                if (installedPackage.Content == null)
                {
                    continue;
                }

                if (installedPackage.Content != PackagesAttributesContent)
                {
                    continue;
                }

                foreach (var module in installedPackage.Modules)
                {
                    // The strategy is looked up per package manifest; when it is null the
                    // null-conditional call skips that module.
                    var strategy = PackageStrategyManager.GetStrategy(installedPackage);
                    var moduleFile = strategy?.GetModuleFile(installedPackage, module, ModuleRepository.GlobalInstallationFolder);
                    if (moduleFile != null)
                    {
                        moduleFiles.Add(moduleFile);
                    }
                }
            }

            return moduleFiles;
        }

        /// <summary>
        /// An entry with an invalid Id or Version is traced and skipped. An unknown Restriction
        /// value is traced and stored as None.
        /// </summary>
        private void ReadRestrictionsFile(FileSystemInfo restrictionsFile)
        {
            XmlDocument xmlDocument = OpenPackagesRestrictionsFile(restrictionsFile);
            XmlNodeList packagesNodes = xmlDocument?.DocumentElement?.SelectNodes(PackageNode);
            if (packagesNodes != null)
            {
                foreach (XmlNode packageNode in packagesNodes)
                {
                    Guid packageId;
                    Version version;
                    try
                    {
                        packageId = new Guid(PackageHelper.Read(packageNode, IdNode));
                        version = new Version(PackageHelper.Read(packageNode, VersionNode));
                    }
                    catch (Exception exception)
                    {
                        tracing.Exception("Can not read package id or version", exception);
                        continue;
                    }
                    string restriction = PackageHelper.Read(packageNode, RestrictionNode);
                    PackageRestriction restrictionType;
                    try
                    {
                        // Parsing ignores case, so "hidden" and "Hidden" both give Hidden; an
                        // empty value throws ArgumentException and a null one
                        // ArgumentNullException, which derives from it, so both end as None.
                        restrictionType = (PackageRestriction)Enum.Parse(typeof(PackageRestriction), restriction, true);
                    }
                    catch (ArgumentException exception)
                    {
                        restrictionType = PackageRestriction.None;
                        tracing.Exception("Can not read restriction type", exception);
                    }

                    var package = new PackageManifest(packageId, version);
                    // The first entry for a given Id and Version wins, both within a file and
                    // across files in the order GetModuleFiles returns them.
                    if (!packageRestrictions.ContainsKey(package))
                    {
                        packageRestrictions.Add(package, restrictionType);
                    }
                }
            }
        }

        private void RemoveDeletedPackages()
        {
            var packageRestrictionsToDelete = new List<PackageManifest>();
            foreach (KeyValuePair<PackageManifest, PackageRestriction> packageRestriction in packageRestrictions)
            {
                if (packageRestriction.Value == PackageRestriction.Deleted)
                {
                    packageRestrictionsToDelete.Add(packageRestriction.Key);
                }
            }

            // Called even when no package is marked Deleted, in which case the list passed is
            // empty.
            ModuleRepository.RemovePackages(packageRestrictionsToDelete);
        }
    }
}
