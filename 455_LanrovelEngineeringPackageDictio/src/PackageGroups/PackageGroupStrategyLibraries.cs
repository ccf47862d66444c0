/*
 * Classifies library packages. A package is supported when its manifest Content is exactly
 * Libraries, and its classification is the group Libraries holding an object version taken from
 * the package name. The FileInfo overloads open the package read-only, pass it to the LPK
 * overloads and dispose it afterwards.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageDictionaries.DictionaryView;

namespace Lanrovel.Engineering.PackageDictionaries.PackageGroups
{
    internal class PackageGroupStrategyLibraries : IPackageGroupStrategy
    {
        /// <summary>
        /// The patterns are tried from most parts to fewest, because the shorter pattern would also
        /// match the start of a three-part version.
        /// </summary>
        private static readonly Regex Regex2DecimalPoint =
            new Regex(@" V\d+\.\d+\.\d+");
        private static readonly Regex Regex1DecimalPoint =
            new Regex(@" V\d+\.\d+");
        private static readonly Regex Regex1DecimalPointWithoutV =
            new Regex(@" \d+\.\d+");

        public bool Supports(FileInfo packageFile)
        {
            // The opened package is disposed once the check is done.
            using (var package = LPK.Open(packageFile, FileAccess.Read))
            {
                return Supports(package);
            }
        }

        public bool Supports(LPK package)
        {
            if (package == null)
            {
                throw new ArgumentNullException(nameof(package));
            }

            // An ordinal, case-sensitive comparison.
            return package.PackageManifest.Content.Equals("Libraries");
        }

        public PackageClassification GetPackageClassification(FileInfo packageFile, PackageDictionaryView packageDictionaryView)
        {
            using (var package = LPK.Open(packageFile, FileAccess.Read))
            {
                return GetPackageClassification(package, packageDictionaryView);
            }
        }

        public PackageClassification GetPackageClassification(LPK package, PackageDictionaryView packageDictionaryView)
        {
            if (package == null)
            {
                throw new ArgumentNullException(nameof(package));
            }

            var packageManifest = package.PackageManifest;
            var obj = new PackageObject(GetObjectVersion(packageManifest), packageManifest.Id, packageManifest.Version);
            return new PackageClassification("Libraries", obj);
        }

        /// <summary>
        /// The first match in the name wins. For example, "Base Lib V2.1.3" matches " V2.1.3", and
        /// Substring(2) drops the space and the V, giving 2.1.3. "Base Lib 4.5" reaches the third
        /// pattern, and Substring(1) gives 4.5. A name with no such number gives 0.0.
        /// </summary>
        private static Version GetObjectVersion(PackageManifest packageManifest)
        {
            var matchResult = Regex2DecimalPoint.Match(packageManifest.PackageName.Text);
            if (matchResult.Success)
            {
                return new Version(matchResult.Value.Substring(2));
            }

            var match2Result = Regex1DecimalPoint.Match(packageManifest.PackageName.Text);
            if (match2Result.Success)
            {
                return new Version(match2Result.Value.Substring(2));
            }

            var match3Result = Regex1DecimalPointWithoutV.Match(packageManifest.PackageName.Text);
            if (match3Result.Success)
            {
                return new Version(match3Result.Value.Substring(1));
            }

            return new Version(0, 0);
        }
    }
}
