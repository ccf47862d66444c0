/*
 * Classifies packages whose manifest Content is "Libraries" into the single fixed group Libraries,
 * so the dictionary view is not consulted. Only the object version varies, parsed from the neutral
 * package name.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using DrameTro.DictionaryView;

namespace DrameTro.PackageGroups
{
    internal class PackageGroupStrategyLibraries : IPackageGroupStrategy
    {
        private static readonly Regex Regex2DecimalPoint = new Regex(@" V\d+\.\d+\.\d+");

        private static readonly Regex Regex1DecimalPoint = new Regex(@" V\d+\.\d+");

        private static readonly Regex Regex1DecimalPointWithoutV = new Regex(@" \d+\.\d+");

        public bool Supports(FileInfo packageFile)
        {
            using (var package = LPK.Open(packageFile, FileAccess.Read))
                return Supports(package);
        }

        public bool Supports(LPK package)
        {
            if (package == null) throw new ArgumentNullException(nameof(package));

            return package.PackageManifest.Content.Equals("Libraries");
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

            return new PackageClassification("Libraries", packageObject);
        }

        private static Version GetObjectVersion(DrameTro.Manifest.PackageManifest packageManifest)
        {
            var match = Regex2DecimalPoint.Match(packageManifest.PackageName.Text);
            if (match.Success)
            {
                return new Version(match.Value.Substring(2)); // skip " V"
            }

            match = Regex1DecimalPoint.Match(packageManifest.PackageName.Text);
            if (match.Success)
            {
                return new Version(match.Value.Substring(2)); // skip " V"
            }

            // Only reached when no V form matched; e.g. "Lib 2.10" gives major 2, minor 10.
            match = Regex1DecimalPointWithoutV.Match(packageManifest.PackageName.Text);
            if (match.Success)
            {
                return new Version(match.Value.Substring(1)); // skip blank
            }

            return new Version(0, 0); // in doubt zero version
        }
    }
}
