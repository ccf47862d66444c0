/*
 * Packages LDP device description files that hold a device or device module document.
 * IsDeviceDescription opens the LDP and inspects its first main document. CreatePackage reopens it
 * with its string-table cultures so that localized product names are available. It derives the
 * content type, package name, localized names and display nodes from the document's identity and
 * adds the LDP as the only module, versioned with the LDP version. UpdatePackage and
 * UpdatePackageModule add the LDP to an existing package only when it is absent or newer. Every
 * method that opens an LDP closes it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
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
    internal class DeviceDescriptionBuildupStrategy : IBuildupPackageStrategy
    {
        /// <summary>
        /// IsController matches an encoded type against these prefixes with StartsWith. A matching
        /// type is then expected to have two '#'-separated fields.
        /// </summary>
        private static readonly List<string> ControllerEncodedTypePrefixes = new List<string>()
        {
            "243",
            "251",
            "252",
            "253",
            "255",
            "275"
        };
        
        private const string ContentTypeDeviceDescription = "DeviceDescription";

        private const string ContentTypeUserDeviceDescription = "UserDeviceDescription";

        /// <summary>
        /// Throws ArgumentNullException for null via IsDeviceDescription. A missing, non-.ldp or
        /// unreadable file yields false.
        /// </summary>
        public bool IsSupported(FileInfo moduleFile)
        {
            return IsDeviceDescription(moduleFile);
        }

        [Localizable(false)]
        public LPK CreatePackage(FileInfo moduleFile)
        {
            // Validation opens and closes the LDP once; it is opened again below to read the
            // document with its cultures.
            if (!IsDeviceDescription(moduleFile) || moduleFile == null)
                throw new BuildPackageException(Resources.DeviceDescriptionNotValid);

            var ldp = new LDP();
            var lpk = new LPK();

            try
            {
                ldp.Open(moduleFile.FullName, FileAccess.Read);

                var documentPath = ldp.GetMainDocumentNames();
                if (documentPath.Count == 0)
                    throw new BuildPackageException(Resources.DeviceDescriptionNotValid);

                // The cultures are passed to GetLXD so the localized product names read in the
                // loop further down can be resolved.
                var cultures = ldp.GetCulturesOfStringTables(documentPath[0]);
                var lxd = ldp.GetLXD(documentPath[0], cultures);

                LXDIdentity lxdIdentity;
                if (lxd.IsDeviceDocument)
                {
                    lxdIdentity = lxd.Device.Identity;
                }
                else if (lxd.IsDeviceModuleDocument)
                {
                    lxdIdentity = lxd.DeviceModule.Identity;
                }
                else
                {
                    throw new BuildPackageException(Resources.DeviceDescriptionNotValid);
                }

                var packageManifest = lpk.PackageManifest;
                if (lxd.IsDeviceDocument)
                {
                    // Only device documents have their content type derived from the encoded type;
                    // device module documents always get "DeviceModuleDescription".
                    packageManifest.Content = GetContentForDeviceDescription(lxdIdentity);
                    
                    packageManifest.InstallStrategyName = "DeviceDescriptionStrategy";
                }
                else if (lxd.IsDeviceModuleDocument)
                {
                    packageManifest.Content = "DeviceModuleDescription";
                    
                    packageManifest.InstallStrategyName = "DeviceDescriptionStrategy";
                }

                // For example, ProductName "Pump" and ProductRevision "1.2" give "Pump V1.2". The
                // localized variants follow the same pattern with the localized product name.
                packageManifest.PackageName.Text = string.Format(CultureInfo.InvariantCulture,
                    "{0} V{1}", lxdIdentity.ProductName,
                    lxdIdentity.ProductRevision);
                foreach (var culture in lxd.AvailableLocalizations)
                {
                    var localizedText = string.Format(CultureInfo.InvariantCulture,
                        "{0} V{1}", lxdIdentity.ProductNameElement.GetLocalizedCDATA(culture),
                        lxdIdentity.ProductRevision);
                    packageManifest.PackageName.SetLocalizedText(culture, localizedText);
                }

                // An info text of "---" is left out, so the display path is then only the product
                // family.
                packageManifest.SetDisplayNodes(lxdIdentity.ProductInfoText != "---"
                        ? new[]
                        {
                            lxdIdentity.ProductFamily, lxdIdentity.ProductInfoText
                        }
                        : new[]
                        {
                            lxdIdentity.ProductFamily
                        },
                    null);

                // The module carries the LDP version, which UpdatePackageModule later compares
                // against when deciding whether to replace it.
                lpk.AddModule(moduleFile, moduleFile.Name, ldp.Version);
            }
            finally
            {
                ldp.Close();
            }

            return lpk;
        }

        /// <summary>
        /// Returns null when no module was added, either because moduleFile is null or because it
        /// is not newer. In that case the opened package is not handed back.
        /// </summary>
        public LPK UpdatePackage(FileInfo packageFile, FileInfo moduleFile)
        {
            var lpk = LPK.Open(packageFile, FileAccess.ReadWrite);

            return UpdatePackageModule(lpk, moduleFile) != null ? lpk : null;
        }

        /// <summary>
        /// For a given LXD identity, determine the content type for a device description document.
        /// </summary>
        /// <param name="lxdIdentity">LXD identity to get content type for</param>
        /// <returns>Content type of the device description document</returns>
        private static string GetContentForDeviceDescription(LXDIdentity lxdIdentity)
        {
            // The null-conditional chain means a missing identity, identification or encoded type
            // all yield the plain device description content type.
            var encodedType = lxdIdentity?.LanrovelSoftwareIdentification?.EncodedType;
            
            if (encodedType == null)
            {
                return ContentTypeDeviceDescription;
            }

            // A "190" type counts as user content only with exactly three '#' fields whose third
            // is an integer of at least 100. For example, "190#a#120" gives UserDeviceDescription,
            // while "190#a#99" and "190#120" fall through.
            if (encodedType.StartsWith("190"))
            {
                var splitEncodedType = encodedType.Split('#');
                if (splitEncodedType.Length == 3 &&
                    int.TryParse(splitEncodedType[2], out var version) &&
                    version >= 100)
                {
                    return ContentTypeUserDeviceDescription;
                }
            }
            
            // A controller type needs exactly two fields whose second is an integer of at least
            // 100. For example, "251#150" gives UserDeviceDescription, but "251#150#1" has three
            // fields and ends in the default.
            if (IsController(encodedType))
            {
                var splitEncodedType = encodedType.Split('#');
                if (splitEncodedType.Length == 2 &&
                    int.TryParse(splitEncodedType[1], out var version) &&
                    version >= 100)
                {
                    return ContentTypeUserDeviceDescription;
                }
            }

            return ContentTypeDeviceDescription;
        }
        
        /// <summary>
        /// True when the encoded type starts with any listed prefix; the order of the list does not
        /// change the result.
        /// </summary>
        private static bool IsController(string encodedType)
        {
            foreach (var controllerEncodedTypePrefix in ControllerEncodedTypePrefixes)
            {
                if (encodedType.StartsWith(controllerEncodedTypePrefix))
                {
                    return true;
                }
            }

            return false;
        }
        
        [Localizable(false)]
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

        /// <summary>
        /// Checks cheapest first: existence, then a case-insensitive ".ldp" extension, then the
        /// document kind. Any exception while opening or reading makes the file unsupported instead
        /// of failing the caller.
        /// </summary>
        private static bool IsDeviceDescription(FileInfo moduleFile)
        {
            if (moduleFile == null) throw new ArgumentNullException(nameof(moduleFile));

            if (!moduleFile.Exists) return false;

            if (string.Compare(moduleFile.Extension, ".ldp", StringComparison.OrdinalIgnoreCase) != 0) return false;

            var ldp = new LDP();
            try
            {
                ldp.Open(moduleFile.FullName, FileAccess.Read);

                var documentPath = ldp.GetMainDocumentNames();
                if (documentPath.Count == 0) return false;

                // Read without cultures, since only the document kind is needed here.
                var lxd = ldp.GetLXD(documentPath[0]);

                return lxd.IsDeviceDocument || lxd.IsDeviceModuleDocument;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                ldp.Close();
            }
        }
    }
}
