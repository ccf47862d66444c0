/*
 * Classifies packages whose manifest Content is "DeviceModuleDescription" along the same lines as
 * the device description strategy, but only for packages with an .ldp module; any other package
 * gets null. The object version comes from the first .ldp module's first preview, preferring the
 * device module's software identification and falling back to the device's. The group name comes
 * from the shared GetGroupName and is refined by prefixes of the first module's name. Errors while
 * classifying give null.
 */
using System;
using System.IO;
using Lanrovel.Engineering.Ldp;
using DrameTro.DictionaryView;

namespace DrameTro.PackageGroups
{
    internal class PackageGroupStrategyDeviceModuleDescription : IPackageGroupStrategy
    {
        public bool Supports(FileInfo packageFile)
        {
            using (var package = LPK.Open(packageFile, FileAccess.Read))
                return Supports(package);
        }

        public bool Supports(LPK package)
        {
            if (package == null) throw new ArgumentNullException(nameof(package));

            return package.PackageManifest.Content.Equals("DeviceModuleDescription");
        }

        public PackageClassification GetPackageClassification(FileInfo packageFile, PackageDictionaryView packageDictionaryView)
        {
            using (var package = LPK.Open(packageFile, FileAccess.Read))
                return GetPackageClassification(package, packageDictionaryView);
        }

        public PackageClassification GetPackageClassification(LPK package, PackageDictionaryView packageDictionaryView)
        {
            if (package == null) throw new ArgumentNullException(nameof(package));

            if (IsLxdDeviceModuleDescriptionPackage(package.PackageManifest))
            {
                return GetLxdClassification(package, packageDictionaryView);
            }

            return null;
        }

        private static bool IsLxdDeviceModuleDescriptionPackage(DrameTro.Manifest.PackageManifest packageManifest)
        {
            foreach (DrameTro.Manifest.PackageModule module in packageManifest.Modules)
            {
                if (module.Name.ToUpperInvariant().EndsWith(".LDP"))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Version first, then group name, then refinement; a null version or an empty group name
        /// stops with null, and any exception, including an index error in RefineClassification,
        /// also yields null.
        /// </summary>
        private static PackageClassification GetLxdClassification(LPK package, PackageDictionaryView packageDictionaryView)
        {
            try
            {
                var objectVersion = GetObjectVersion(package);

                if (null == objectVersion)
                {
                    return null;
                }

                var PackageManifest = package.PackageManifest;

                var packageObject = new PackageObject(objectVersion, PackageManifest.Id, PackageManifest.Version);
                var packageGroupName = PackageGroupStrategyDeviceDescription.GetGroupName(PackageManifest, packageDictionaryView);

                if (string.IsNullOrEmpty(packageGroupName))
                {
                    return null;
                }

                return RefineClassification(new PackageClassification(packageGroupName, packageObject), packageObject, PackageManifest);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Only the first module's name decides: no modules give null, while an unmatched name, or
        /// a matching branch whose part check fails, gives the classification unchanged.
        /// </summary>
        private static PackageClassification RefineClassification(PackageClassification packageClassification, PackageObject packageObject, DrameTro.Manifest.PackageManifest packageManifest)
        {
            string name = null;

            foreach (DrameTro.Manifest.PackageModule module in packageManifest.Modules)
            {
                name = module.Name;
                break;
            }

            if (name == null)
            {
                return null;
            }

            if (name.StartsWith("E84DGFC"))
            {
                string[] parts = name.Split('_');

                if (2 <= parts.Length)
                {

                    // Keeps the text before the first underscore; the two-part check means names
                    // without an underscore stay unrefined. E.g. "E84DGFC01_2.ldp" gives
                    // "E84DGFC01".
                    string groupNameExtension = parts[0];

                    return new PackageClassification(packageClassification.GroupName + "#" + groupNameExtension, packageObject);
                }
            }
            else if (name.StartsWith("E94AYCE") || name.StartsWith("E94AYM"))
            {
                // examples  "E94AYCEE_SE09_2.ldp", "E94AYCEE_MD16_2.ldp", "E94AYM_MD_13_2.ldp", "E94AYM_CANOPEN_01_2.ldp"
                string[] parts = name.Split('_');

                if (2 <= parts.Length)
                {
                    // For the listed examples this yields "E94AYCEE" or "E94AYM".
                    string groupNameExtension = parts[0];

                    return new PackageClassification(packageClassification.GroupName + "#" + groupNameExtension, packageObject);
                }
            }
            else if (name.ToUpperInvariant().StartsWith("82F"))
            {
                // Later rules override earlier ones: first five characters plus "xxx", then "PT"
                // appended for names ending in PT.LDP, then the whole upper-cased name without
                // extension for the 82FBUS20, 82FBUSXX, 82FCV and 82FDV prefixes, and finally
                // "CANopen" for three exact names. E.g. "82FAB12PT.ldp" gives "82FABxxxPT", while
                // "82FDV030.ldp" ends as "CANopen".
                string groupNameExtension = name.ToUpperInvariant().Substring(0, 5) + "xxx";
                if (name.ToUpperInvariant().EndsWith("PT.LDP"))
                {
                    groupNameExtension = groupNameExtension + "PT";
                }
                if (name.ToUpperInvariant().StartsWith("82FBUS20") || name.ToUpperInvariant().StartsWith("82FBUSXX")
                    || name.ToUpperInvariant().StartsWith("82FCV") || name.ToUpperInvariant().StartsWith("82FDV"))
                {
                    groupNameExtension = Path.GetFileNameWithoutExtension(name.ToUpperInvariant());
                }
                if (name.ToUpperInvariant().Equals("82FDV030.LDP") || name.ToUpperInvariant().Equals("82FUV100.LDP") || name.ToUpperInvariant().Equals("82FUV200.LDP"))
                {
                    groupNameExtension = "CANopen";
                }
                return new PackageClassification(packageClassification.GroupName + "#" + groupNameExtension, packageObject);
            }
            else if (name.ToUpperInvariant().StartsWith("217"))
            {
                // Keeps the first four characters in upper case, e.g. "217a_x.ldp" gives "217A".
                string groupNameExtension = name.ToUpperInvariant().Substring(0, 4);
                return new PackageClassification(packageClassification.GroupName + "#" + groupNameExtension, packageObject);
            }

            return packageClassification; // fallback; return not refined classification
        }

        /// <summary>
        /// Walks package.Modules and exports only the first .ldp module to a temporary subdirectory
        /// named after it; the finally block closes the file and deletes that directory on every
        /// exit.
        /// </summary>
        private static Version GetObjectVersion(LPK package)
        {
            DirectoryInfo tempDirectoryInfo = null;
            LDP ldp = null;
            try
            {
                foreach (DrameTro.Manifest.PackageModule module in package.Modules)
                {
                    if (module.Name.ToUpperInvariant().EndsWith(".LDP"))
                    {
                        DirectoryInfo rootDir = new DirectoryInfo(Path.GetTempPath());
                        tempDirectoryInfo = rootDir.CreateSubdirectory(Path.GetFileName(module.Name));
                        FileInfo ldpFile = package.ExportModuleFile(module, tempDirectoryInfo);
                        ldp = new LDP();
                        ldp.Open(ldpFile.FullName, FileAccess.Read);
                        var previews = ldp.GetPreviewList();

                        // The device module's identification is used when the whole chain up to it
                        // is present; otherwise the device's is read, where a missing link throws
                        // and the catch returns null.
                        var deviceModule = previews[0].DeviceModule;

                        if (deviceModule?.Identity?.LanrovelSoftwareIdentification != null)
                        {
                            return deviceModule.Identity.LanrovelSoftwareIdentification.TypedVersion;
                        }
                        return previews[0].Device.Identity.LanrovelSoftwareIdentification.TypedVersion;
                    }
                }
            }
            catch
            {
                return null;
            }
            finally
            {
                // cleanup
                if (ldp != null && ldp.IsOpen)
                {
                    ldp.Close();
                }

                if (tempDirectoryInfo != null && tempDirectoryInfo.Exists)
                {
                    tempDirectoryInfo.Delete(true);
                }
            }

            // Reached only when no module ends in .ldp.
            return null;
        }
    }
}
