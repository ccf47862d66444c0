using System;
using System.IO;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageDictionaries.DictionaryView;

namespace Lanrovel.Engineering.PackageDictionaries.PackageGroups
{
    /// <summary>
    /// Classifies packages of content type "Device module description".
    /// </summary>
    internal class PackageGroupStrategyDeviceModuleDescription : IPackageGroupStrategy
    {
        /// <summary>
        /// Determines whether the specified file is a supported package for the specific strategy.
        /// </summary>
        /// <param name="packageFile">package file</param>
        /// <returns>
        /// true, if the specified file is a supported package for the specific strategy. Else false.
        /// </returns>
        public bool Supports(FileInfo packageFile)
        {
            using (var package = LPK.Open(packageFile, FileAccess.Read))
                return this.Supports(package);
        }


        /// <summary>
        /// Determines whether the specified package is supported by the specific strategy.
        /// </summary>
        /// <param name="package">package</param>
        /// <returns>
        /// true, if the specified package is supported by the specific strategy. Else false.
        /// </returns>
        public bool Supports(LPK package)
        {
            if (package == null)
                throw new ArgumentNullException(nameof(package));

            // An exact, case-sensitive match; a different content type makes the factory try the
            // next strategy.
            return package.PackageManifest.Content.Equals("DeviceModuleDescription");
        }


        /// <summary>
        /// Gets the package classification of the given package file.
        /// </summary>
        /// <param name="packageFile">package file</param>
        /// <param name="packageDictionaryView">package dictionary view</param>
        /// <returns>
        /// package classification.
        /// </returns>
        public PackageClassification GetPackageClassification(FileInfo packageFile, PackageDictionaryView packageDictionaryView)
        {
            using (var package = LPK.Open(packageFile, FileAccess.Read))
                return this.GetPackageClassification(package, packageDictionaryView);
        }


        /// <summary>
        /// Gets the package classification of the given package.
        /// </summary>
        /// <param name="package">package</param>
        /// <param name="packageDictionaryView">package dictionary view</param>
        /// <returns>
        /// package classification.
        /// </returns>
        public PackageClassification GetPackageClassification(LPK package, PackageDictionaryView packageDictionaryView)
        {
            if (package == null)
                throw new ArgumentNullException(nameof(package));

            if (IsLxdDeviceModuleDescriptionPackage(package.PackageManifest))
                return GetLxdClassification(package, packageDictionaryView);

            return null;
        }


        /// <summary>
        /// Determines whether the specified package manifest is a Lanrovel xml device module description package.
        /// </summary>
        /// <param name="packageManifest">package manifest</param>
        /// <returns>
        /// true, if the specified package manifest is a Lanrovel xml device module description package. Else false.
        /// </returns>
        private static bool IsLxdDeviceModuleDescriptionPackage(PackageManifest packageManifest)
        {
            foreach (var module in packageManifest.Modules)
            {
                if (module.Name.ToUpperInvariant().EndsWith(".LDP"))
                    return true;
            }

            return false;
        }


        /// <summary>
        /// Gets the package classification of the given Lanrovel xml device module description package.
        /// </summary>
        /// <param name="package">package</param>
        /// <param name="packageDictionaryView">package dictionary view</param>
        /// <returns>
        /// package classification.
        /// </returns>
        private static PackageClassification GetLxdClassification(LPK package, PackageDictionaryView packageDictionaryView)
        {
            try
            {
                var objectVersion = GetObjectVersion(package);

                if (objectVersion == null)
                    return null;

                var packageManifest = package.PackageManifest;
                var packageObject = new PackageObject(objectVersion, packageManifest.Id, packageManifest.Version);
                var groupName = PackageGroupStrategyDeviceDescription.GetGroupName(packageManifest, packageDictionaryView);

                if (string.IsNullOrEmpty(groupName))
                    return null;

                return RefineClassification(new PackageClassification(groupName, packageObject), packageObject, packageManifest);
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// Refines the specified package classification depending on the given package objects.
        /// </summary>
        /// <param name="packageClassification">package classification</param>
        /// <param name="packageObject">package object</param>
        /// <param name="packageManifest">package manifest</param>
        /// <returns>
        /// refined package classification.
        /// </returns>
        private static PackageClassification RefineClassification(PackageClassification packageClassification, PackageObject packageObject, PackageManifest packageManifest)
        {
            // Only the first module is looked at, and it does not have to be the .ldp module.
            string firstModuleName = null;

            foreach (var packageModule in packageManifest.Modules)
            {
                firstModuleName = packageModule.Name;
                break;
            }

            if (firstModuleName == null)
                return null;

            //check technology unit drgfc packages, ex. E84DGFC212_C300_0_v122-47.lpk
            if (firstModuleName.StartsWith("E84DGFC"))
            {
                var strSplit = firstModuleName.Split('_');

                // Split always returns at least one part, so a name with no '_' fails this check
                // and keeps the unrefined classification.
                if (2 <= strSplit.Length)
                {
                    var refinedGroupName = strSplit[0];
                    return new PackageClassification(packageClassification.GroupName + "#" + refinedGroupName, packageObject);
                    
                }
            }

            //check technology outputunits e94aycec packages, ex. E94AYCEC_C300_0_v119-11.lpk
            else if (firstModuleName.StartsWith("E94AYCE") || firstModuleName.StartsWith("E94AYM"))
            {
                var strSplit = firstModuleName.Split('_');

                if (2 <= strSplit.Length)
                {
                    var refinedGroupName = strSplit[0];
                    return new PackageClassification(packageClassification.GroupName + "#" + refinedGroupName, packageObject);
                }
            }

            //check lanrovel ac drive technology fecom packages, ex. 82FAM802_0.lpk, 82FBUS20_0.lpk, 82FCV200_0.lpk, 82FDV050_0.lpk, 82FSCAN220_0.lpk
            else if (firstModuleName.ToUpperInvariant().StartsWith("82F"))
            {
                // The default is the first five characters plus "xxx", e.g. "82FAM802_0.ldp" →
                // "82FAMxxx". The later rules override it in order, and the CANopen rule wins
                // last. Names shorter than 5 characters throw and give null.
                var refinedGroupName = $"{firstModuleName.ToUpperInvariant().Substring(0, 5)}xxx";

                if (firstModuleName.ToUpperInvariant().EndsWith("PT.LDP"))
                    refinedGroupName = $"{refinedGroupName}PT";

                if (firstModuleName.ToUpperInvariant().StartsWith("82FBUS20") || firstModuleName.ToUpperInvariant().StartsWith("82FBUSXX") || firstModuleName.ToUpperInvariant().StartsWith("82FCV") || firstModuleName.ToUpperInvariant().StartsWith("82FDV"))
                    refinedGroupName = Path.GetFileNameWithoutExtension(firstModuleName.ToUpperInvariant());

                if (firstModuleName.ToUpperInvariant().Equals("82FDV030.LDP") || firstModuleName.ToUpperInvariant().Equals("82FUV100.LDP") || firstModuleName.ToUpperInvariant().Equals("82FUV200.LDP"))
                    refinedGroupName = "CANopen";

                return new PackageClassification(packageClassification.GroupName + "#" + refinedGroupName, packageObject);
            }

            //check Unit 217... packages
            else if (firstModuleName.ToUpperInvariant().StartsWith("217"))
            {
                // The suffix is the first four characters, e.g. "2171..." → "2171".
                var refinedGroupName = $"{firstModuleName.ToUpperInvariant().Substring(0, 4)}";
                return new PackageClassification(packageClassification.GroupName + "#" + refinedGroupName, packageObject);
            }
            
            return packageClassification;
        }


        /// <summary>
        /// Gets the object version of the specified package.
        /// </summary>
        /// <param name="package">package</param>
        /// <returns>
        /// object version of specified package.
        /// </returns>
        private static Version GetObjectVersion(LPK package)
        {
            DirectoryInfo moduleExportDirectory = null;
            Ldp.LDP ldp = null;

            try
            {
                // Unlike the device description strategy, this reads package.Modules rather than
                // the manifest modules.
                foreach (var packageModule in package.Modules)
                {
                    if (packageModule.Name.ToUpperInvariant().EndsWith(".LDP"))
                    {
                        var tmpDirectory = new DirectoryInfo(Path.GetTempPath());
                        moduleExportDirectory = tmpDirectory.CreateSubdirectory(packageModule.Name);
                        var moduleFile = package.ExportModuleFile(packageModule, moduleExportDirectory);

                        ldp = new Ldp.LDP();
                        ldp.Open(moduleFile.FullName, FileAccess.Read);

                        var preview = ldp.GetPreviewList();

                        // The DeviceModule identity is preferred when present; otherwise this
                        // falls back to the Device identity, which throws if missing and then
                        // gives null.
                        if (preview[0]?.DeviceModule?.Identity?.LanrovelSoftwareIdentification != null)
                            return preview[0].DeviceModule.Identity.LanrovelSoftwareIdentification.TypedVersion;
                        
                        return preview[0].Device.Identity.LanrovelSoftwareIdentification.TypedVersion;
                    }
                }
            }
            catch
            {
                return null;
            }
            finally
            {
                if (ldp != null && ldp.IsOpen)
                    ldp.Close();

                if (moduleExportDirectory != null && moduleExportDirectory.Exists)
                    moduleExportDirectory.Delete(true);
            }

            return null;
        }
    }
}
