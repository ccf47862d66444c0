/*
 * Classifies packages whose manifest Content is "Firmware". The object version is parsed from a "
 * V"-prefixed version in the neutral package name, trying four, three, then two parts, and
 * defaults to 0.0. The group name comes from the shared GetGroupName and is refined from the
 * package name for two product lines. This path has no catch, so exceptions reach the caller.
 */
using DrameTro.DictionaryView;
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace DrameTro.PackageGroups
{
    internal class PackageGroupStrategyFirmware : IPackageGroupStrategy
    {
        private static readonly Regex Regex3DecimalPoint = new Regex(@" V\d+\.\d+\.\d+\.\d+");

        private static readonly Regex Regex2DecimalPoint = new Regex(@" V\d+\.\d+\.\d+");

        private static readonly Regex Regex1DecimalPoint = new Regex(@" V\d+\.\d+");

        public bool Supports(FileInfo packageFile)
        {
            using (var package = LPK.Open(packageFile, FileAccess.Read))
                return Supports(package);
        }

        public bool Supports(LPK package)
        {
            if (package == null) throw new ArgumentNullException(nameof(package));

            // String equality, so a null Content simply doesn't match.
            return package.PackageManifest.Content == "Firmware";
        }

        public PackageClassification GetPackageClassification(FileInfo packageFile, PackageDictionaryView packageDictionaryView)
        {
            using (var package = LPK.Open(packageFile, FileAccess.Read))
                return GetPackageClassification(package, packageDictionaryView);
        }

        public PackageClassification GetPackageClassification(LPK package, PackageDictionaryView packageDictionaryView)
        {
            if (package == null) throw new ArgumentNullException(nameof(package));

            var packageManifest = package.PackageManifest;
            var packageObject = new PackageObject(GetObjectVersion(packageManifest), packageManifest.Id, packageManifest.Version);
            var packageGroupName = PackageGroupStrategyDeviceDescription.GetGroupName(packageManifest, packageDictionaryView);

            return RefineClassification(new PackageClassification(packageGroupName, packageObject), packageObject, packageManifest);
        }

        private static Version GetObjectVersion(DrameTro.Manifest.PackageManifest packageManifest)
        {
            // Each pattern needs a blank before the V, so a name starting directly with "V1.2" has
            // no match and the version stays 0.0.
            var match = Regex3DecimalPoint.Match(packageManifest.PackageName.Text);
            if (match.Success)
            {
                return new Version(match.Value.Substring(2)); // skip blank and V
            }

            match = Regex2DecimalPoint.Match(packageManifest.PackageName.Text);
            if (match.Success)
            {
                return new Version(match.Value.Substring(2)); // skip blank and V
            }

            match = Regex1DecimalPoint.Match(packageManifest.PackageName.Text);
            if (match.Success)
            {
                return new Version(match.Value.Substring(2)); // skip blank and V
            }
            
            return new Version(0, 0); // in doubt zero version
        }

        /// <summary>
        /// Names containing "9300 vector control" get "#02" when they also mention "400 kW" and
        /// "#00" otherwise; in a group containing "9400 HighLine", names with "VARIANT 001" in any
        /// case get "#LCUFU" if they contain "LCU" (case-sensitive) and "#HLDC" otherwise.
        /// Everything else keeps its group.
        /// </summary>
        private static PackageClassification RefineClassification(PackageClassification packageClassification, PackageObject packageObject, DrameTro.Manifest.PackageManifest packageManifest)
        {
            if (packageManifest.PackageName.Text.Contains("9300 vector control"))
            {
                if(packageManifest.PackageName.Text.Contains("400 kW"))
                {
                    return new PackageClassification(packageClassification.GroupName + "#02", packageObject);
                }
                else
                {
                    return new PackageClassification(packageClassification.GroupName + "#00", packageObject);
                }
            }
            else if(packageClassification.GroupName.Contains("9400 HighLine") && packageManifest.PackageName.Text.ToUpperInvariant().Contains("VARIANT 001"))
            {
                if (packageManifest.PackageName.Text.Contains("LCU"))
                {
                    return new PackageClassification(packageClassification.GroupName + "#LCUFU", packageObject);
                }
                else
                {
                    return new PackageClassification(packageClassification.GroupName + "#HLDC", packageObject);
                }
            }

            return packageClassification; // fallback; return not refined classification
        }
    }
}
