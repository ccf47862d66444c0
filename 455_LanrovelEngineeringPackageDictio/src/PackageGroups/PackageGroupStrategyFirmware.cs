using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.PackageDictionaries.DictionaryView;

namespace Lanrovel.Engineering.PackageDictionaries.PackageGroups
{
    /// <summary>
    /// Classifies packages of content type "Firmware".
    /// </summary>
    internal class PackageGroupStrategyFirmware : IPackageGroupStrategy
    {
        private static readonly Regex Regex3DecimalPoint = new Regex(@" V\d+\.\d+\.\d+\.\d+");
        private static readonly Regex Regex2DecimalPoint = new Regex(@" V\d+\.\d+\.\d+");
        private static readonly Regex Regex1DecimalPoint = new Regex(@" V\d+\.\d+");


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

            // Unlike the other strategies, this comparison returns false instead of throwing when
            // Content is null.
            return package.PackageManifest.Content == "Firmware";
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
            // No exception is caught here, unlike the other strategies; errors reach the caller.
            var packageObject = new PackageObject(GetObjectVersion(manifest), manifest.Id, manifest.Version);

            return RefineClassification(new PackageClassification(PackageGroupStrategyDeviceDescription.GetGroupName(manifest, packageDictionaryView), packageObject), packageObject, manifest);
        }


        /// <summary>
        /// Gets the object version of the specified package manifest.
        /// </summary>
        /// <param name="packageManifest">package manifest</param>
        /// <returns>
        /// object version of specified package manifest.
        /// </returns>
        private static Version GetObjectVersion(Lpk.Manifest.PackageManifest packageManifest)
        {
            var match = Regex3DecimalPoint.Match(packageManifest.PackageName.Text);
            
            if (match.Success)
            {
                var value = match.Value.Substring(2);
                return new Version(value);
            }

            match = Regex2DecimalPoint.Match(packageManifest.PackageName.Text);

            if (match.Success)
            {
                var value = match.Value.Substring(2);
                return new Version(value);
            }

            match = Regex1DecimalPoint.Match(packageManifest.PackageName.Text);

            if (match.Success)
            {
                var value = match.Value.Substring(2);
                return new Version(value);
            }

            // A name with no version number gives 0.0 instead of null, so the package is still
            // classified.
            return new Version(0, 0);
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
            // The checks run in order, and the first match decides the suffix.
            if (packageManifest.PackageName.Text.Contains("9300 vector control"))
            {
                if (packageManifest.PackageName.Text.Contains("400 kW"))
                    return new PackageClassification(packageClassification.GroupName + "#02", packageObject);

                return new PackageClassification(packageClassification.GroupName + "#00", packageObject);
            }

            // Only this check ignores case ("VARIANT 001"); the "LCU" test below is
            // case-sensitive.
            if (packageClassification.GroupName.Contains("9400 HighLine") && packageManifest.PackageName.Text.ToUpperInvariant().Contains("VARIANT 001"))
            {
                if (packageManifest.PackageName.Text.Contains("LCU"))
                    return new PackageClassification(packageClassification.GroupName + "#LCUFU", packageObject);

                return new PackageClassification(packageClassification.GroupName + "#HLDC", packageObject);
            }

            if (packageClassification.GroupName.Contains("i650 motec") && packageManifest.PackageName.Text.Contains("CIP"))
                return new PackageClassification(packageClassification.GroupName + "#CIP", packageObject);

            return packageClassification;
        }
    }
}
