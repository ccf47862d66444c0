using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.PackageDictionaries.DictionaryView;

namespace Lanrovel.Engineering.PackageDictionaries.PackageGroups
{
    /// <summary>
    /// Classifies packages of content type "Device description".
    /// </summary>
    internal class PackageGroupStrategyDeviceDescription : IPackageGroupStrategy
    {
        /// <summary>
        /// The three-part pattern is tried first so that "1.2.3" does not lose its last part; "1.2"
        /// is the fallback.
        /// </summary>
        private static readonly Regex Regex2DecimalPoint = new Regex(@"\d+\.\d+\.\d+");
        private static readonly Regex Regex1DecimalPoint = new Regex(@"\d+\.\d+");


        /// <summary>
        /// Determines whether the specified file is a supported package for the specific strategy.
        /// </summary>
        /// <param name="packageFile">package file</param>
        /// <returns>
        /// true, if the specified file is a supported package for the specific strategy. Else false.
        /// </returns>
        public bool Supports(FileInfo packageFile)
        {
            // The opened package is disposed once the check is done, which closes the file.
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

            // The check is ordinal and case-sensitive, and a null Content throws.
            return package.PackageManifest.Content.Equals("DeviceDescription");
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

            var manifest = package.PackageManifest;

            // The LDP check comes first, so a package holding both an .ldp module and a
            // Devices_*.zip module is classified as LDP.
            if (IsLxdDeviceDescriptionPackage(manifest))
                return GetLxdClassification(package, packageDictionaryView);
            
            if (IsDevDescDeviceDescriptionPackage(manifest))
                return GetDevDescClassification(manifest);

            return null;
        }



        /// <summary>
        /// Determines whether the specified package manifest is a Lanrovel xml device description package.
        /// </summary>
        /// <param name="packageManifest">package manifest</param>
        /// <returns>
        /// true, if the specified package manifest is a Lanrovel xml device description package. Else false.
        /// </returns>
        private static bool IsLxdDeviceDescriptionPackage(Lpk.Manifest.PackageManifest packageManifest)
        {
            foreach (var module in packageManifest.Modules)
            {
                // This check ignores case, as do the later .ldp lookups.
                if (module.Name.ToUpperInvariant().EndsWith(".LDP"))
                    return true;
            }

            return false;
        }


        /// <summary>
        /// Determines whether the specified package manifest is a devdesc device description package.
        /// </summary>
        /// <param name="packageManifest">package manifest</param>
        /// <returns>
        /// true, if the specified package manifest is a devdesc device description package. Else false.
        /// </returns>
        private static bool IsDevDescDeviceDescriptionPackage(Lpk.Manifest.PackageManifest packageManifest)
        {
            foreach (var module in packageManifest.Modules)
            {
                // The pattern is unanchored, so "Devices_" and ".zip" can appear anywhere in the
                // module name.
                if (Regex.IsMatch(module.Name, @"(All)?Devices_.*\.zip", RegexOptions.IgnoreCase))
                    return true;
            }

            return false;
        }


        /// <summary>
        /// Gets the package classification of the given Lanrovel xml device description package.
        /// </summary>
        /// <param name="package">package</param>
        /// <param name="packageDictionaryView">package dictionary view</param>
        /// <returns>
        /// package classification.
        /// </returns>
        private static PackageClassification GetLxdClassification(LPK package, PackageDictionaryView packageDictionaryView)
        {
            // Any exception, including one from RefineClassification, gives null, meaning the
            // package is unclassified.
            try
            {
                var objectVersion = GetObjectVersion(package);

                if (objectVersion == null)
                    return null;

                var packageManifest = package.PackageManifest;
                var packageObject = new PackageObject(objectVersion, packageManifest.Id, packageManifest.Version);
                var groupName = GetGroupName(packageManifest, packageDictionaryView);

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
        /// Gets the group name of the specified package manifest.
        /// </summary>
        /// <param name="packageManifest">package manifest</param>
        /// <param name="packageDictionaryView">package dictionary view</param>
        /// <returns>
        /// group name.
        /// </returns>
        internal static string GetGroupName(Lpk.Manifest.PackageManifest packageManifest, PackageDictionaryView packageDictionaryView)
        {
            // Fallback order: the manifest package name when no view node is found, the node's own
            // name when no path exists, and otherwise the path names joined by '#'. For example,
            // path A, B, C gives "A#B#C".
            var viewNode = packageDictionaryView.SearchViewNode(packageManifest);

            if (viewNode == null)
                return packageManifest.PackageName.Text;

            var viewNodesPath = packageDictionaryView.GetViewNodesPath(viewNode);

            if (viewNodesPath == null)
                return viewNode.Name;

            var result = string.Empty;
            var first = true;

            foreach (var item in viewNodesPath)
            {
                if (!first)
                    result += "#";

                first = false;
                result += item.Name;
            }

            return result;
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
        private static PackageClassification RefineClassification(PackageClassification packageClassification, PackageObject packageObject, Lpk.Manifest.PackageManifest packageManifest)
        {
            string moduleFileName = null;

            foreach (var packageModule in packageManifest.Modules)
            {
                if (packageModule.Name.ToUpperInvariant().EndsWith(".LDP"))
                {
                    moduleFileName = packageModule.Name;
                    break;
                }
            }

            // A package with no ".ldp" module gives no classification at all, not the unrefined
            // one.
            if (moduleFileName == null)
                return null;

            //check lanrovel ac drive technology packages, ex: 6907_06_70_00 v05.lpk
            if (moduleFileName.StartsWith("Lanrovel_6907"))
            {
                var strSplit = moduleFileName.Split('_');

                //Minimum is 'Lanrovel_6907_06_70_00 v05.lpk' => 3 Elements
                if (3 <= strSplit.Length)
                {
                    var refinedGroupName = $"{strSplit[0]}_{strSplit[1]}";
                    return new PackageClassification(packageClassification.GroupName + "#" + refinedGroupName, packageObject);
                }

                return packageClassification;
            }

            //check lanrovel ac drive technology packages, ex: 3254S1C_hf_08_11V_0,0.lpk
            if (moduleFileName.StartsWith("32") && moduleFileName.Substring(5).StartsWith("1C_"))
            {
                var refinedGroupName = moduleFileName.Substring(0, 5);
                return new PackageClassification(packageClassification.GroupName + "#" + refinedGroupName, packageObject);
            }

            //check lanrovel ac drive technology packages, ex. 71mmv1141_0.lpk
            if (moduleFileName.StartsWith("71mmv"))
            {
                // Characters 0–4, then "xx", then character 7. For example, "71mmv1141_0.ldp" →
                // "71mmvxx4". A name shorter than 8 characters throws and gives null.
                var refinedGroupName = $"{moduleFileName.Substring(0, 5)}xx{moduleFileName.Substring(7, 1)}";
                return new PackageClassification(packageClassification.GroupName + "#" + refinedGroupName, packageObject);
            }

            //check lanrovel ac drive technology packages, ex. 8200vc1101_0.lpk, 8200vc1101H_0.lpk, 8200mc1131_0.lpk, 8200tcc0131_0.lpk, 8210gs1132_0.lpk, 8210tcs0131_0.lpk, 8210gcb131_0.lpk, 8220gc 1101_0.lpk
            if (moduleFileName.StartsWith("8200") || moduleFileName.StartsWith("8210") || moduleFileName.StartsWith("8220"))
            {
                var refinedGroupName = $"{moduleFileName.Substring(0, 5)}xx{moduleFileName.Substring(7, 1)}";
                return new PackageClassification(packageClassification.GroupName + "#" + refinedGroupName, packageObject);
            }

            //check Servo Drive 8215 packages
            if (moduleFileName.StartsWith("8215V_xx"))
            {
                // This takes the two characters right after "8215V_xx"; a name of 9 characters or
                // fewer throws.
                var refinedGroupName = moduleFileName.Substring(8, 2);
                return new PackageClassification(packageClassification.GroupName + "#" + refinedGroupName, packageObject);
            }

            //check lanrovel ac drive technology mds packages, ex. 82mvv301_0.lpk, 82_vv301_0.lpk, 82EVV212_0.lpk
            if (moduleFileName.ToUpperInvariant().StartsWith("82MVV") || moduleFileName.ToUpperInvariant().StartsWith("82_VV") || moduleFileName.ToUpperInvariant().StartsWith("82EVV"))
            {
                // The prefix is compared in uppercase, with "82EV" rewritten to "82_V", and the
                // lowercase character 7 is appended. For example, "82EVV212_0.ldp" → "82_VVxx2".
                var refinedGroupName = $"{moduleFileName.ToUpperInvariant().Substring(0, 5)}".Replace("82EV", "82_V") + $"xx{moduleFileName.ToLowerInvariant().Substring(7, 1)}";
                return new PackageClassification(packageClassification.GroupName + "#" + refinedGroupName, packageObject);
            }

            //check lanrovel ac drive technology mds packages, ex. 82M_V1001.lpk, 82M4V501.lpk
            if (moduleFileName.ToUpperInvariant().StartsWith("82M_V") || moduleFileName.ToUpperInvariant().StartsWith("82M4V"))
            {
                var refinedGroupName = $"{moduleFileName.ToUpperInvariant().Substring(0, 5)}xx{moduleFileName.ToLowerInvariant().Substring(7, 1)}";
                return new PackageClassification(packageClassification.GroupName + "#" + refinedGroupName, packageObject);
            }

            //check lanrovel ac drive technology nimes packages, ex. 9300v120_0.lpk, 9300v130_0.lpk, 9300v150_0.lpk, 9300v170_0.lpk, 9300v180_0.lpk
            if (moduleFileName.ToUpperInvariant().StartsWith("9300V") || moduleFileName.ToUpperInvariant().StartsWith("93GLV"))
            {
                // Only names ending in "0.LDP" are refined; other 9300V/93GLV names fall through
                // to the later checks.
                if (moduleFileName.ToUpperInvariant().EndsWith("0.LDP"))
                {
                    var refinedGroupName = $"{moduleFileName.ToUpperInvariant().Substring(0, 5)}";
                    return new PackageClassification(packageClassification.GroupName + "#" + refinedGroupName, packageObject);
                }
            }

            //check lanrovel ac drive technology nimea packages, ex. 93EVV301_0.lpk, 93evv401_1.lpk, 93GLEVV301_0.lpk, 93GLEVV401_1.lpk
            if (moduleFileName.ToUpperInvariant().StartsWith("93EVV") || moduleFileName.ToUpperInvariant().StartsWith("93GLEVV"))
            {
                // Only the first five characters are kept, so "93GLEVV..." becomes "93GLE".
                var refinedGroupName = $"{moduleFileName.ToUpperInvariant().Substring(0, 5)}";
                return new PackageClassification(packageClassification.GroupName + "#" + refinedGroupName, packageObject);
            }

            //check lanrovel drive technology e84dfgv packages, ex. E84DFGV302_C300_0.LDP
            if (moduleFileName.ToUpperInvariant().StartsWith("E84DFGV"))
            {
                // The suffix is everything before the first '_'. For example,
                // "E84DFGV302_C300_0.LDP" → "E84DFGV302".
                var strSplit = moduleFileName.ToUpperInvariant().Split('_');
                var refinedGroupName = $"{strSplit[0].ToUpperInvariant()}";
                return new PackageClassification(packageClassification.GroupName + "#" + refinedGroupName, packageObject);
            }

            //check lanrovel drive technology encsmot_a packages, ex. ENECSMOT_A_01_1_11.ldp
            if (moduleFileName.ToUpperInvariant().StartsWith("ENECSMOT_A"))
            {
                // For this family the group stays as it is. The object version is replaced by the
                // major and minor digits found at positions 11 and 12.
                if (moduleFileName.Length > 12)
                {
                    if (Char.IsNumber(moduleFileName[11]) && Char.IsNumber(moduleFileName[12]))
                    {
                        // Char.IsNumber also accepts non-ASCII digits, which int.Parse rejects;
                        // that throws and the outer catch gives null.
                        var newPackageVersion = new Version(int.Parse(moduleFileName.Substring(11, 1)), int.Parse(moduleFileName.Substring(12, 1)));
                        return new PackageClassification(packageClassification.GroupName, new PackageObject(newPackageVersion, packageObject.PackageId, packageObject.PackageVersion));
                    }
                }
            }

            //check technology outputunits iofw54a packages, ex. technology_outputunits_iofw54a_000_1.lpk
            else if (moduleFileName.ToUpperInvariant().Contains("IOFW54A"))
            {
                //Technology_outputunits_iofw54a_000_1.ldp
                var strSplit = moduleFileName.ToUpperInvariant().Split('_');

                if (3 <= strSplit.Length)
                {
                    // The third '_' part must start with IOFW54A and be at least 10 characters
                    // long. The suffix is its first 10 characters, e.g. "IOFW54A000".
                    if (strSplit[2].ToUpperInvariant().StartsWith("IOFW54A") && 10 <= strSplit[2].Length)
                    {
                        var refinedGroupName = $"{strSplit[2].ToUpperInvariant().Substring(0, 10)}";
                        return new PackageClassification(packageClassification.GroupName + "#" + refinedGroupName, packageObject);
                    }
                }
            }

            //check technology units iofw67 packages, ex. IOFW672_Technology_Unit_v36_A.lpk (32_IO_FW672_Technology_Unit_v36_RevA.lpk), iofw674
            else if (moduleFileName.ToUpperInvariant().Contains("IOFW67"))
            {
                //32_IO_FW672_Technology_Unit_v36_RevA.lpk
                var strSplit = moduleFileName.ToUpperInvariant().Split('_');
                var innerGroupName = string.Empty;

                foreach (var str in strSplit)
                {
                    if(str.Contains("IOFW67"))
                    {
                        // The part containing IOFW67 must be at least 9 characters long, or
                        // Substring throws and the result is null.
                        innerGroupName = str.Substring(0, 9);
                        break;
                    }
                }
                if (!string.IsNullOrEmpty(innerGroupName))
                {
                    return new PackageClassification(packageClassification.GroupName + "#" + innerGroupName, packageObject);
                }
            }

            //check technology units iofw68 packages, ex. IOFW684_Technology_Unit_v30.lpk, 32_IO-FW681_Technology_Unit_v30_RevA.lpk
            else if (moduleFileName.ToUpperInvariant().Contains("IOFW68"))
            {
                // The first 20 characters of the whole name are used; a name shorter than 20
                // characters throws and gives null.
                var refinedGroupName = $"{moduleFileName.ToUpperInvariant().Substring(0, 20)}";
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
                // Only the first ".ldp" module is read, and the method returns from inside the loop.
                foreach (var packageModule in package.PackageManifest.Modules)
                {
                    if (packageModule.Name.ToUpperInvariant().EndsWith(".LDP"))
                    {
                        var tmpDirectory = new DirectoryInfo(Path.GetTempPath());
                        // The subdirectory is named after the module, and all of it is deleted in
                        // finally. A name that clashes with an existing temp folder shares that
                        // folder and removes it.
                        moduleExportDirectory = tmpDirectory.CreateSubdirectory(packageModule.Name);
                        var moduleFile = package.ExportModuleFile(packageModule, moduleExportDirectory);

                        ldp = new Ldp.LDP();
                        ldp.Open(moduleFile.FullName, FileAccess.Read);
                        var preview = ldp.GetPreviewList();
                        // The version comes from the first preview entry only. An empty list or a
                        // missing identity throws, and the method returns null.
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


        /// <summary>
        /// Determines the package classification of packages with content type "DeviceDescription" and package name "DevDesc".
        /// </summary>
        /// <param name="packageManifest">PackageManifest of LPK</param>
        /// <returns>PackageClassification object of the current LPK package</returns>
        private static PackageClassification GetDevDescClassification(Lpk.Manifest.PackageManifest packageManifest)
        {
            try
            {
                // This searches the package name, not the module. For example, "DevDesc 1.2.3" →
                // Version 1.2.3, always in the fixed group "DevDesc".
                var match = Regex2DecimalPoint.Match(packageManifest.PackageName.Text);

                if (!match.Success)
                {
                    match = Regex1DecimalPoint.Match(packageManifest.PackageName.Text);
                }

                //Check if there was a match at all
                if (match.Success)
                {
                    // The Version constructor can throw on parts too large for an int; that is
                    // caught and gives null.
                    var packageObject = new PackageObject(new Version(match.Value), packageManifest.Id, packageManifest.Version);
                    return new PackageClassification("DevDesc", packageObject);
                }
            }
            catch
            {
                return null;
            }

            return null;
        }
    }
}
