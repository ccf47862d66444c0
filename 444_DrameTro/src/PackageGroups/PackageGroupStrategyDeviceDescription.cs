/*
 * Classifies packages whose manifest Content is "DeviceDescription" into a group name and a
 * PackageObject carrying an object version. Module names decide the path: any module ending in
 * .ldp (any case) selects the Lxd path, whose version is read from the first preview of an
 * exported module file and whose group name comes from the dictionary view and is then refined
 * from the first module's name; otherwise a module name matching (All)?Devices_.*\.zip puts the
 * package in the fixed DevDesc group with a version taken from the package name. Errors inside
 * either path yield null, and GetGroupName is shared with the other strategies.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Lanrovel.Engineering.Ldp;
using DorsaVo;
using DrameTro.DictionaryView;
using DrameTro.Manifest;

namespace DrameTro.PackageGroups
{
    internal class PackageGroupStrategyDeviceDescription : IPackageGroupStrategy
    {
        /// <summary>
        /// Tried before the one-dot pattern because that one would stop early: in "SDC_V1.2.3" it
        /// would match 1.2 instead of 1.2.3.
        /// </summary>
        private static readonly Regex Regex2DecimalPoint = new Regex(@"\d+\.\d+\.\d+");

        private static readonly Regex Regex1DecimalPoint = new Regex(@"\d+\.\d+");

        /// <summary>
        /// Opens the package file only for this check and disposes it afterwards; the factory calls
        /// this on each strategy in turn until one matches.
        /// </summary>
        public bool Supports(FileInfo packageFile)
        {
            using (var package = LPK.Open(packageFile, FileAccess.Read))
                return Supports(package);
        }

        public bool Supports(LPK package)
        {
            if (package == null) throw new ArgumentNullException(nameof(package));
            
            // Case-sensitive match on the manifest's Content string.
            return package.PackageManifest.Content.Equals("DeviceDescription");
        }

        public PackageClassification GetPackageClassification(FileInfo packageFile, PackageDictionaryView packageDictionaryView)
        {
            using (var package = LPK.Open(packageFile, FileAccess.Read))
                return GetPackageClassification(package, packageDictionaryView);
        }

        public PackageClassification GetPackageClassification(LPK package, PackageDictionaryView packageDictionaryView)
        {
            if (package == null) throw new ArgumentNullException(nameof(package));

            var PackageManifest = package.PackageManifest;

            // The Lxd test runs first, so a package with both an .ldp module and a Devices_ zip
            // module goes the Lxd way; one matching neither returns null.
            if (IsLxdDeviceDescriptionPackage(PackageManifest))
            {
                return GetLxdClassification(package, packageDictionaryView);
            }

            if (IsDevDescDeviceDescriptionPackage(PackageManifest))
            {
                return GetDevDescClassification(PackageManifest);
            }

            return null;
        }

        private static bool IsLxdDeviceDescriptionPackage(PackageManifest packageManifest)
        {
            foreach (PackageModule module in packageManifest.Modules)
            {
                if (module.Name.ToUpperInvariant().EndsWith(".LDP"))
                {
                    return true;
                }
            }

            return false;
        }

        private static bool IsDevDescDeviceDescriptionPackage(PackageManifest packageManifest)
        {
            foreach (PackageModule module in packageManifest.Modules)
            {
                // Unanchored and case-insensitive, so the pattern can match anywhere in the name,
                // e.g. "AllDevices_2.zip" or "xdevices_a.ZIP".
                if (Regex.IsMatch(module.Name, "(All)?Devices_.*\\.zip", RegexOptions.IgnoreCase))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Any exception, including one from RefineClassification on a module name too short for
        /// its indexes, ends in null.
        /// </summary>
        private static PackageClassification GetLxdClassification(LPK package, PackageDictionaryView packageDictionaryView)
        {
            try
            {
                // A null version means no .ldp module could be read, and classification stops
                // there.
                var objectVersion = GetObjectVersion(package);

                if (null == objectVersion)
                {
                    return null;
                }

                var PackageManifest = package.PackageManifest;

                var packageObject = new PackageObject(objectVersion, PackageManifest.Id, PackageManifest.Version);
                var packageGroupName = GetGroupName(PackageManifest, packageDictionaryView);

                // GetGroupName can return the neutral PackageName text, which may be empty, so an
                // empty group name also gives null.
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
        /// Builds a group name from the dictionary view: the names of the path nodes, in the order
        /// GetViewNodesPath returns them, joined with '#', e.g. nodes "Drives" and "9400" give
        /// "Drives#9400". Falls back to the node's own name when no path is available, and to the
        /// manifest's neutral PackageName text when no node matches.
        /// </summary>
        internal static string GetGroupName(PackageManifest packageManifest, PackageDictionaryView packageDictionaryView)
        {
            var viewNode = packageDictionaryView.SearchViewNode(packageManifest);
            if (viewNode == null)
            {
                // return the default PackageName; better than nothing
                return packageManifest.PackageName.Text;
            }

            var viewNodes = packageDictionaryView.GetViewNodesPath(viewNode);
            if (viewNodes == null)
            {
                // fallback; skip all parent nodes
                return viewNode.Name;
            }

            var viewNodePath = string.Empty;
            // The flag puts '#' only between names, so an empty path gives an empty string and a
            // single node gives its name alone.
            bool first = true;
            foreach (var viewNodeElement in viewNodes)
            {
                if (!first)
                {
                    viewNodePath += "#";
                }
                first = false;
                viewNodePath += viewNodeElement.Name;
            }

            return viewNodePath;
        }

        /// <summary>
        /// Appends a '#'-separated suffix derived from the first module's name, so packages of one
        /// device family split into finer groups. Branches are tested in order and the first
        /// matching prefix decides, even when its inner check then fails and nothing is added.
        /// Returns null when there are no modules and the unchanged classification when no branch
        /// applies; a name too short for a branch's Substring throws, which the caller turns into
        /// null.
        /// </summary>
        private static PackageClassification RefineClassification(PackageClassification packageClassification, PackageObject packageObject, PackageManifest packageManifest)
        {
            string name = null;

            // Only the first module's name is used; the loop exits after one iteration.
            foreach (PackageModule module in packageManifest.Modules)
            {
                name = module.Name;
                break;
            }

            if (name == null)
            {
                return null;
            }

            if (name.StartsWith("Lanrovel_6907"))
            {
                string[] parts = name.Split('_');

                // Needs at least three parts. For example, "Lanrovel_6907_x.ldp" appends
                // "Lanrovel_6907".
                if (3 <= parts.Length)
                {
                    string groupNameExtension = parts[0] + "_" + parts[1];

                    return new PackageClassification(packageClassification.GroupName + "#" + groupNameExtension, packageObject);
                }
            }
            else if (name.StartsWith("32") && name.Substring(5).StartsWith("1C_"))
            {
                // Keeps the first five characters, for example "3254S" from "3254S1C_...".
                string groupNameExtension = name.Substring(0, 5);

                return new PackageClassification(packageClassification.GroupName + "#" + groupNameExtension, packageObject);
            }
            else if (name.StartsWith("71mmv"))
            {
                // Keeps characters 0 to 4, inserts "xx" and adds the character at index 7; e.g.
                // "71mmv1234a" gives "71mmvxx3".
                string groupNameExtension = name.Substring(0, 5) + "xx" + name.Substring(7, 1);

                return new PackageClassification(packageClassification.GroupName + "#" + groupNameExtension, packageObject);
            }
            else if (name.StartsWith("8200") || name.StartsWith("8210") || name.StartsWith("8220"))
            {
                // Same pattern for the 8200, 8210 and 8220 prefixes; e.g. "82001234.ldp" gives
                // "82001xx4".
                string groupNameExtension = name.Substring(0, 5) + "xx" + name.Substring(7, 1);
                return new PackageClassification(packageClassification.GroupName + "#" + groupNameExtension, packageObject);
            }
            else if (name.StartsWith("8215V_xx"))
            {
                // Takes the two characters right after the "8215V_xx" prefix; e.g.
                // "8215V_xx03.ldp" gives "03".
                string groupNameExtension = name.Substring(8, 2);
                return new PackageClassification(packageClassification.GroupName + "#" + groupNameExtension, packageObject);
            }
            else if (name.ToUpperInvariant().StartsWith("82MVV") || name.ToUpperInvariant().StartsWith("82_VV") || name.ToUpperInvariant().StartsWith("82EVV"))
            {
                // Upper-cases the prefix and turns "82EV" into "82_V" so 82EVV and 82_VV modules
                // share a group, and lower-cases the index-7 character; e.g. "82EVV12A.ldp" gives
                // "82_VVxxa".
                string groupNameExtension = name.ToUpperInvariant().Substring(0, 5).Replace("82EV", "82_V") + "xx" + name.ToLowerInvariant().Substring(7, 1);
                return new PackageClassification(packageClassification.GroupName + "#" + groupNameExtension, packageObject);
            }
            else if (name.ToUpperInvariant().StartsWith("82M_V") || name.ToUpperInvariant().StartsWith("82M4V"))
            {

                // Like the branch above but without the replacement; e.g. "82M4V5xB.ldp" gives
                // "82M4Vxxb".
                string groupNameExtension = name.ToUpperInvariant().Substring(0, 5) + "xx" + name.ToLowerInvariant().Substring(7, 1);
                return new PackageClassification(packageClassification.GroupName + "#" + groupNameExtension, packageObject);
            }
            else if ((name.ToUpperInvariant().StartsWith("9300V") || name.ToUpperInvariant().StartsWith("93GLV")) && name.ToUpperInvariant().EndsWith("0.LDP"))
            {
                // this applies to modules 93xxVxx00.ldp and 93GLVxx00.ldp
                string groupNameExtension = name.ToUpperInvariant().Substring(0, 5);
                // Both the prefix and the upper-cased ending 0.LDP must match; e.g.
                // "9300V1200.ldp" gives "9300V".
                return new PackageClassification(packageClassification.GroupName + "#" + groupNameExtension, packageObject);
            }
            else if (name.ToUpperInvariant().StartsWith("93EVV") || name.ToUpperInvariant().StartsWith("93GLEVV"))
            {
                // The first five characters are kept, so "93GLEVV..." names group under "93GLE"
                // and "93EVV..." names under "93EVV".
                string groupNameExtension = name.ToUpperInvariant().Substring(0, 5);
                return new PackageClassification(packageClassification.GroupName + "#" + groupNameExtension, packageObject);
            }
            else if (name.ToUpperInvariant().StartsWith("E84DFGV"))
            {
                // Keeps everything before the first underscore, upper-cased; e.g.
                // "E84DFGV01_3.ldp" gives "E84DFGV01", and a name without underscore yields the
                // whole upper-cased name.
                string groupNameExtension = name.ToUpperInvariant().Split('_')[0].ToUpperInvariant();
                return new PackageClassification(packageClassification.GroupName + "#" + groupNameExtension, packageObject);
            }
            else if (name.ToUpperInvariant().StartsWith("ENECSMOT_A"))
            {
                // Here the group name is kept and only the object version changes. Digits at index
                // 11 and 12 become major and minor, so "ENECSMOT_A_23..." gives version 2.3.
                if (12 < name.Length && char.IsNumber(name[11]) && char.IsNumber(name[12]))
                {
                    var groupObjectVersion = new Version(int.Parse(name.Substring(11, 1)), int.Parse(name.Substring(12, 1)));

                    // Keeps the package id and version but replaces the object version; without
                    // the two digits the branch falls through to the unrefined classification.
                    return new PackageClassification(packageClassification.GroupName, new PackageObject(groupObjectVersion, packageObject.PackageId, packageObject.PackageVersion));
                }
            }
            else if (name.ToUpperInvariant().Contains("IOFW54A"))
            {
                var names = name.ToUpperInvariant().Split('_');
                // Requires IOFW54A at the start of the third underscore-separated part and at
                // least ten characters there, and keeps those ten; e.g. "X_Y_IOFW54A123B_1.ldp"
                // gives "IOFW54A123". IOFW54A anywhere else leaves the classification unrefined.
                if (3 <= names.Length && names[2].ToUpperInvariant().StartsWith("IOFW54A") && 10 <= names[2].Length)
                {
                    string groupNameExtension = names[2].ToUpperInvariant().Substring(0, 10);
                    return new PackageClassification(packageClassification.GroupName + "#" + groupNameExtension, packageObject);
                }
            }
            else if (name.ToUpperInvariant().Contains("IOFW67"))
            {
                // Apparently it not only contains IOFW67 on the first place.
                var names = name.ToUpperInvariant().Split('_');
                var groupNameExtension = string.Empty;
                // Takes the first part containing IOFW67 and keeps its first nine characters; e.g.
                // "A_IOFW67X12_3.ldp" gives "IOFW67X12", while a matching part shorter than nine
                // characters throws.
                foreach (var namePart in names)
                {
                    if (namePart.Contains("IOFW67"))
                    {
                        groupNameExtension = namePart.Substring(0, 9);
                        break;
                    }
                }

                if (!string.IsNullOrEmpty(groupNameExtension))
                {
                    return new PackageClassification(packageClassification.GroupName + "#" + groupNameExtension, packageObject);
                }
            }

            return packageClassification; // fallback; return not refined classification
        }

        /// <summary>
        /// Reads the software version from the first preview of the first module ending in ".ldp",
        /// ignoring case like the test that routes packages here.
        /// </summary>
        private static Version GetObjectVersion(LPK package)
        {
            // Only the first .ldp module is exported and read; the method returns from inside the
            // loop, and the finally block still closes the file and deletes the temporary
            // directory on every exit.
            DirectoryInfo tempDirectoryInfo = null;
            LDP ldp = null;
            try
            {
                foreach (PackageModule module in package.PackageManifest.Modules)
                {
                    if (module.Name.ToUpperInvariant().EndsWith(".LDP"))
                    {
                        DirectoryInfo rootDir = new DirectoryInfo(Path.GetTempPath());
                        // The temporary subdirectory under the system temp path is named after the
                        // module's file name, and the finally block deletes it with its contents.
                        tempDirectoryInfo = rootDir.CreateSubdirectory(Path.GetFileName(module.Name));
                        FileInfo ldpFile = package.ExportModuleFile(module, tempDirectoryInfo);
                        ldp = new LDP();
                        ldp.Open(ldpFile.FullName, FileAccess.Read);
                        var previews = ldp.GetPreviewList();
                        // An empty preview list or any missing link in the identity chain throws,
                        // and the catch turns that into null.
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

            // Reached only when no module name ends in .ldp.
            return null;
        }

        /// <summary>
        /// Takes the first version-like number in the neutral package name, preferring three parts
        /// over two; "SDC_V1.23" yields major 1, minor 23, and the group is always DevDesc. A name
        /// without such a number, or one whose parts Version cannot parse (for instance too large
        /// for an int), gives null.
        /// </summary>
        private static PackageClassification GetDevDescClassification(PackageManifest packageManifest)
        {
            try
            {
                // PackageName example "SDC_V1.23"
                var match = Regex2DecimalPoint.Match(packageManifest.PackageName.Text);
                if (!match.Success)
                {
                    match = Regex1DecimalPoint.Match(packageManifest.PackageName.Text);
                }

                if (match.Success)
                {
                    var objectVersion = new Version(match.Value);
                    var packageObject = new PackageObject(objectVersion, packageManifest.Id, packageManifest.Version);
                    // always use the same group name "DevDesc" for these packages; this way multiple versions of these packages are not imported at the same time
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
