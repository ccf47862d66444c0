/*
 * Packages LDP files whose document is an encoder description. Detection looks at the first entry
 * of the LDP preview list. CreatePackage then reopens the file, loads the first main document with
 * its cultures and rejects it unless that document is an encoder document. The package is named by
 * the encoder id, or by its "Package name" text item with localized variants when present. The LDP
 * is added as the only module, versioned with the LDP version. Updates add the LDP to an existing
 * package only when it is absent or newer.
 */
using System;
using System.Globalization;
using System.IO;
using Lanrovel.Engineering.Ldp;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using DorsaVo;
using Lanrovel.Engineering.PackageBuilder.Contracts.Services;
using Lanrovel.Implementations.PackageBuilder.Properties;

namespace Lanrovel.Implementations.PackageBuilder.Strategies
{
    internal class EncoderDescriptionBuildupStrategy : IBuildupPackageStrategy
    {
        /// <summary>
        /// Throws ArgumentNullException for null via GetLxdMainDocument; any other unusable file
        /// gives false.
        /// </summary>
        public bool IsSupported(FileInfo moduleFile)
        {
            return IsEncoderDescription(moduleFile);
        }

        public LPK CreatePackage(FileInfo moduleFile)
        {
            if (moduleFile == null) throw new ArgumentNullException(nameof(moduleFile));
            if (!moduleFile.Exists) throw new FileNotFoundException(@"Module file does not exist", moduleFile.Name);
            // Encoder detection goes through the preview list, while the checks below use the main
            // document, so both must agree before a package is built.
            if (!IsEncoderDescription(moduleFile))
                throw new BuildPackageException(Resources.InvalidModuleFile, moduleFile.Name);

            var ldp = new LDP();
            var lpk = new LPK();

            try
            {
                ldp.Open(moduleFile.FullName, FileAccess.Read);

                var documentPath = ldp.GetMainDocumentNames();
                if (documentPath.Count == 0)
                    throw new BuildPackageException(Resources.DeviceDescriptionNotValid, moduleFile.Name);

                var cultures = ldp.GetCulturesOfStringTables(documentPath[0]);
                var lxd = ldp.GetLXD(documentPath[0], cultures);
                // Main documents of any other kind are rejected even if the preview entry said
                // encoder.
                if (!lxd.IsEncoderDocument) throw new BuildPackageException(Resources.DeviceDescriptionNotValid, moduleFile.Name);

                var packageManifest = lpk.PackageManifest;
                packageManifest.Content = "EncoderDescription";
                packageManifest.InstallStrategyName = "EncoderDescriptionInstallStrategy";
                // The encoder id is the fallback name, used only when no "Package name" text item
                // exists.
                packageManifest.PackageName.Text = lxd.Encoder.EncoderId;
                // When the item exists, its default CDATA replaces the id and each available
                // culture gets its own localized name.
                var nameItem = lxd.Encoder.GetTextItem("Package name");
                if (nameItem != null)
                {
                    packageManifest.PackageName.Text = nameItem.CDATA;
                    foreach (var culture in lxd.AvailableLocalizations)
                    {
                        var localizedText = nameItem.GetLocalizedCDATA(culture);
                        packageManifest.PackageName.SetLocalizedText(culture, localizedText);
                    }
                }

                // Every encoder package gets the same single display node, "Encoder".
                packageManifest.SetDisplayNodes(new[]
                    {
                        "Encoder"
                    },
                    CultureInfo.InvariantCulture);

                // The LDP version becomes the module version used by UpdatePackageModule.
                lpk.AddModule(moduleFile, moduleFile.Name, ldp.Version);
            }
            finally
            {
                ldp.Close();
            }

            return lpk;
        }

        /// <summary>
        /// Returns null when nothing was added; the opened package is then not returned.
        /// </summary>
        public LPK UpdatePackage(FileInfo packageFile, FileInfo moduleFile)
        {
            var lpk = LPK.Open(packageFile, FileAccess.ReadWrite);

            return UpdatePackageModule(lpk, moduleFile) != null ? lpk : null;
        }

        /// <summary>
        /// Adds the LDP when the package has no module for it or when the LDP version is strictly
        /// higher. Otherwise, or for a null moduleFile, it returns null.
        /// </summary>
        public PackageModule UpdatePackageModule(LPK package, FileInfo moduleFile)
        {
            if (package == null) throw new ArgumentNullException(nameof(package));
            if (moduleFile == null) return null;

            var packageModule = package.GetModule(moduleFile);

            var ldp = new LDP();
            PackageModule newModule = null;
            try
            {
                ldp.Open(moduleFile.FullName, FileAccess.Read);

                if (packageModule == null || ldp.Version > packageModule.Version)
                    newModule = package.AddModule(moduleFile, moduleFile.Name, ldp.Version);
            }
            finally
            {
                ldp.Close();
            }

            return newModule;
        }

        private bool IsEncoderDescription(FileInfo file)
        {
            var lxd = GetLxdMainDocument(file);
            return lxd != null && lxd.IsEncoderDocument;
        }
        
        /// <summary>
        /// Returns null for a missing or non-.ldp file and for any exception thrown while opening
        /// or taking the first preview entry. A null file throws.
        /// </summary>
        private static LXD GetLxdMainDocument(FileInfo file)
        {
            if (file == null) throw new ArgumentNullException(nameof(file));

            if (!file.Exists) return null;

            if (string.Compare(file.Extension, ".ldp", StringComparison.OrdinalIgnoreCase) != 0) return null;

            var ldp = new LDP();
            try
            {
                ldp.Open(file.FullName, FileAccess.Read);
                return ldp.GetPreviewList()[0]; 
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                // Runs even after the early return inside try, so the LDP is closed on every path.
                ldp.Close();
            }
        }
    }
}
