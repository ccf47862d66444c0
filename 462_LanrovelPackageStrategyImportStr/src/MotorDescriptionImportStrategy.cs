/*
 * Imports a motor description container (an .ldp file) into a package. IsSupported and Import both
 * rely on IsMotorDescription, which opens the file and checks that its first preview document is a
 * motor document. Import then opens the file again and skips it when the package already holds a
 * module of that name with an equal or newer version, unless forced. Otherwise it reads the first
 * main document and fills the manifest's content, install strategy, invariant and localized names
 * and display nodes from the motor identity. Finally it replaces all modules with this one file
 * through the lazily resolved PackageManager, and the container is closed on every path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

using Lanrovel.Engineering;
using Lanrovel.Engineering.Ldp;
using DorsaVo;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageManagement.Contracts;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Implementations.Packages.Model;
using Lanrovel.PackageStrategy.ImportStrategyLibrary.Properties;

using Microsoft.Practices.Unity;

namespace Lanrovel.PackageStrategy.ImportStrategyLibrary
{
    /// <summary>
    /// Strategy to import Motor descriptions
    /// </summary>
    public class MotorDescriptionImportStrategy : DefaultImportStrategy
    {
        #region Fields

        /// <summary>
        /// Backing field for the [Dependency] setter; it stays null until something assigns it.
        /// </summary>
        private IPackageManager packageManager;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Injected package manager
        /// </summary>
        [Dependency]
        public IPackageManager PackageManager
        {
            get
            {
                // When nothing has been assigned yet, the getter asks SystemManager to inject
                // services into this instance before returning the field; if that leaves the field
                // unset, null is returned.
                if (packageManager == null)
                {
                    // Inject services temporary
                    SystemManager.InjectServices(this);
                }

                return packageManager;
            }
            set { packageManager = value; }
        }

        #endregion Properties

        #region Overrides

        /// <summary>
        /// Indicates whether the super package is supported
        /// </summary>
        /// <param name="import">The import's system info</param>
        /// <returns>True if the import system info contents a lanrovel motor description
        /// false otherwise</returns>
        public override bool IsSupported(FileInfo import)
        {
            // Delegates to IsMotorDescription, so a null file throws ArgumentNullException here,
            // while a missing, wrongly named or unreadable file yields false.
            return IsMotorDescription(import);
        }

        /// <summary>
        /// The display name of this import 
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return Resources.MotorDescriptionImportText;
            }
        }

        /// <summary>
        /// The import file selection text
        /// </summary>
        public override string ImportFileSelectText
        {
            get
            {
                return Resources.MotorDescriptionSelectText;
            }
        }

        /// <summary>
        /// Imports the given system info file to the given package
        /// </summary>
        /// <param name="package">The package to import to</param>
        /// <param name="importInfo">The file to import</param>
        /// <param name="forceImport">Indicates whether the package shall be imported forced even if it is available with a newer revision</param>
        /// <returns>The result of the import</returns>
        public override IImportResult Import(LPK package, FileInfo importInfo,
            bool forceImport)
        {
            if (package == null)
            {
                throw new ArgumentNullException("package");
            }

            // The file is checked again even if IsSupported ran before, which opens the container
            // a second time; the null test short-circuits first, so null input yields a Failure
            // result instead of the helper's exception.
            if (importInfo == null || !IsMotorDescription(importInfo))
            {
                return new ImportResultObject(importInfo, package, ImportResult.Failure, Resources.MotorDescriptionNotValid);
            }

            // Import
            LDP ldp = new LDP();
            // The finally runs ldp.Close on every early return and on exceptions, which are not
            // caught here and reach the caller.
            try
            {
                ldp.Open(importInfo.FullName, FileAccess.Read);

                #region Check revision

                // Modules are matched by file name only, so a file with the same name from another
                // folder counts as the same module.
                Engineering.Lpk.Manifest.PackageModule module = package.GetModule(importInfo.Name);
                // Example: an existing module at 1.2 and ldp.Version 1.2 gives NotRequired; ldp
                // 1.3 or forceImport true continues. Without an existing module the import always
                // proceeds.
                if (module != null && module.Version >= ldp.Version && !forceImport)
                {
                    // Not newer, do not add it to the package
                    return new ImportResultObject(importInfo, package, ImportResult.NotRequired);
                }

                #endregion

                // Get just the motor description from this package
                IList<string> documentNames = ldp.GetMainDocumentNames();
                // Only the first main document is used; any further documents in the container are
                // ignored.
                if (documentNames.Count == 0)
                {
                    return new ImportResultObject(importInfo, package, ImportResult.Failure, Resources.MotorDescriptionNotValid);
                }

                // String tables of every culture found for that document are loaded, so the
                // localized product names used below can be read.
                IList<CultureInfo> supportedCultures = ldp.GetCulturesOfStringTables(documentNames[0]);
                LXD lxd = ldp.GetLXD(documentNames[0], supportedCultures);
                // A file that passed the preview check can still fail here, because the full
                // document is read separately from the preview list.
                if (!lxd.IsMotorDocument || lxd.Motor.MotorIdentity == null)
                {
                    return new ImportResultObject(importInfo, package, ImportResult.Failure, Resources.MotorDescriptionNotValid);
                }

                #region Fill package manifest properties

                // User motors get their own Content value while ContentForView still says
                // MotorDescription; for standard motors ContentForView is left as it was.
                if (lxd.Motor.MotorIdentity.UserMotor)
                {
                    package.PackageManifest.Content = "UserMotorDescription";
                    package.PackageManifest.ContentForView = "MotorDescription";
                }
                else
                {
                    package.PackageManifest.Content = "MotorDescription";
                }

                LXDProperty userPackageIdProperty = lxd.Motor.GetProperty("UserPackageId");
                // A user motor gets the UserPackageId install strategy only when that property
                // exists and has a non-empty value; otherwise the plain motor strategy is set.
                if (lxd.Motor.MotorIdentity.UserMotor && userPackageIdProperty != null && !String.IsNullOrEmpty(userPackageIdProperty.Value))
                {
                    package.PackageManifest.InstallStrategyName = "MotorWithUserPackageIdInstallStrategy";
                }
                else
                {
                    package.PackageManifest.InstallStrategyName = "MotorDescriptionInstallStrategy";
                }
                
                // Package name = Product Family + Technical Data.Power
                LXDMotorDataItem powerItem = null;
                double powerValue = 0;
                // Power comes from item PN of partition "Allgemeine Daten"; if either is missing,
                // powerItem stays null and the names are built without a power part.
                LXDMDSPartition technicalDataPartition = lxd.Motor.MotorDataSet.GetPartition("Allgemeine Daten");
                if (technicalDataPartition != null)
                {
                    powerItem = technicalDataPartition.GetItem("PN");
                    if (powerItem != null)
                    {
                        // Parsing uses LXD's numeric format provider; a non-numeric value throws
                        // FormatException, which leaves Import after the finally has closed the
                        // container.
                        powerValue = Double.Parse(powerItem.Value, NumberStyles.Float, LXD.NUMERICFORMATPROVIDER);
                    }
                }

                if (powerItem != null)
                {
                    // A missing unit defaults to kW and is written back onto the item, so the
                    // localized names below see it too.
                    if (powerItem.Unit == null) powerItem.Unit = "kW";
                    // Example: product X100, power 5.5, unit kW and identifier 123 give "X100
                    // [5.5kW C86=123]" for a standard motor and "X100 [5.5kW]" for a user motor.
                    if (lxd.Motor.MotorIdentity.UserMotor)
                    {
                        package.PackageManifest.PackageName.Text = String.Format(CultureInfo.InvariantCulture, "{0} [{1}{2}]",
                            lxd.Motor.MotorIdentity.ProductName, powerValue, powerItem.Unit);
                    }
                    else
                    {
                        package.PackageManifest.PackageName.Text = String.Format(CultureInfo.InvariantCulture, "{0} [{1}{2} C86={3}]",
                            lxd.Motor.MotorIdentity.ProductName, powerValue, powerItem.Unit, lxd.Motor.MotorIdentity.LanrovelMotorIdC86);
                    }
                }
                else
                {
                    // Without a power item, the example above gives "X100" for a user motor and
                    // "X100 [C86=123]" otherwise.
                    if (lxd.Motor.MotorIdentity.UserMotor)
                    {
                        package.PackageManifest.PackageName.Text = String.Format(CultureInfo.InvariantCulture, "{0}",
                            lxd.Motor.MotorIdentity.ProductName);
                    }
                    else
                    {
                        package.PackageManifest.PackageName.Text = String.Format(CultureInfo.InvariantCulture, "{0} [C86={1}]",
                            lxd.Motor.MotorIdentity.ProductName, lxd.Motor.MotorIdentity.LanrovelMotorIdC86);
                    }
                }

                // The same naming rules are repeated for each localization, but formatted with
                // that culture, so 5.5 appears as 5,5 under de-DE, and the product name is that
                // culture's localized text.
                foreach (CultureInfo culture in lxd.AvailableLocalizations)
                {
                    string localizedText;
                    if (powerItem != null)
                    {
                        if (powerItem.Unit == null) powerItem.Unit = "kW";
                        if (lxd.Motor.MotorIdentity.UserMotor)
                        {
                            localizedText = String.Format(culture, "{0} [{1}{2}]",
                                lxd.Motor.MotorIdentity.ProductNameElement.GetLocalizedCDATA(culture), powerValue, powerItem.Unit);
                        }
                        else
                        {
                            localizedText = String.Format(culture, "{0} [{1}{2} C86={3}]",
                                lxd.Motor.MotorIdentity.ProductNameElement.GetLocalizedCDATA(culture), powerValue, powerItem.Unit, lxd.Motor.MotorIdentity.LanrovelMotorIdC86);
                        }
                    }
                    else
                    {
                        if (lxd.Motor.MotorIdentity.UserMotor)
                        {
                            localizedText = String.Format(culture, "{0}",
                                lxd.Motor.MotorIdentity.ProductNameElement.GetLocalizedCDATA(culture));
                        }
                        else
                        {
                            localizedText = String.Format(culture, "{0} [C86={1}]",
                                lxd.Motor.MotorIdentity.ProductNameElement.GetLocalizedCDATA(culture), lxd.Motor.MotorIdentity.LanrovelMotorIdC86);
                        }
                    }

                    package.PackageManifest.PackageName.SetLocalizedText(culture, localizedText);
                }

                // User motors are listed under vendor and then product family and receive extra
                // manifest properties; standard motors are listed under product family only.
                if (lxd.Motor.MotorIdentity.UserMotor)
                {
                    string[] displayNodes = new string[]
                    {
                        lxd.Motor.MotorIdentity.VendorName, // manufacturer
                        lxd.Motor.MotorIdentity.ProductFamily   // product family
                    };
                    package.PackageManifest.SetDisplayNodes(displayNodes, CultureInfo.InvariantCulture);

                    // append properties necessary for InstallGuid/InComplete process
                    package.PackageManifest.Properties.Add("InstallGuid", "true");
                    if (lxd.Motor.InComplete)
                    {
                        package.PackageManifest.Properties.Add("InComplete", "true");
                    }
                    // UserPackageId is copied whenever the property exists, even with an empty
                    // value, unlike the install strategy choice above.
                    if (userPackageIdProperty != null)
                    {
                        package.PackageManifest.Properties.Add("UserPackageId", userPackageIdProperty.Value);
                    }
                }
                else
                {
                    // Standard motors also get the manifest version raised to at least 2.0; an
                    // already higher version is kept.
                    string[] displayNodes = new string[]
                    {
                        lxd.Motor.MotorIdentity.ProductFamily   // product family
                    };
                    package.PackageManifest.SetDisplayNodes(displayNodes, CultureInfo.InvariantCulture);
                    // Motor packages carry at least the technological version 2.0
                    if (package.PackageManifest.Version < new Version(2, 0))
                    {
                        package.PackageManifest.Version = new Version(2, 0);
                    }
                }

                #endregion
                
                #region Add file to the package

                package.ClearModules();
                // All earlier modules are cleared first, so the package ends up holding only this
                // file, versioned with the container's own version.
                PackageManager.AddModule(package, importInfo, ldp.Version);

                #endregion
            }
            finally
            {
                // Close runs before the success result is built below, so the returned package no
                // longer depends on the open container.
                ldp.Close();
            }

            // The success result carries a suggested package file name, the import file's base
            // name with .lpk; for example, motor.ldp gives motor.lpk.
            string importFileName = Path.GetFileNameWithoutExtension(importInfo.Name) + ".lpk";
            return new ImportResultObject(importInfo, package, ImportResult.Success, importFileName);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Simple method to determine whether the given file is our motor description
        /// </summary>
        /// <param name="import">The system info describing an given file</param>
        /// <returns>True if it is our motor description, false otherwise</returns>
        private static bool IsMotorDescription(FileInfo import)
        {
            // Throws on null, unlike Import, which reports a null file as a Failure result.
            if (import == null)
            {
                throw new ArgumentNullException("import");
            }

            // A file that does not exist is rejected before any parsing.
            if (!import.Exists)
            {
                return false;
            }

            // The extension test ignores case, so .LDP also passes; it runs before the container
            // is opened, so files with other extensions are never read.
            if (String.Compare(import.Extension, ".ldp", StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }

            LDP ldp = new LDP();
            // Any exception while opening or reading is caught and turned into false, so a corrupt
            // or foreign container simply counts as unsupported.
            try
            {
                ldp.Open(import.FullName, FileAccess.Read);
                // A container without main documents is rejected here, matching the Failure that
                // Import would report for it.
                if (ldp.GetMainDocumentNames().Count == 0)
                {
                    return false;
                }

                IList<LXD> previewList = ldp.GetPreviewList();
                if (previewList == null || previewList.Count == 0)
                {
                    return false;
                }

                // Only the first preview entry decides whether the file is a motor description.
                return previewList[0].IsMotorDocument;
            }
            catch (Exception)
            {
                // Wrong/unknown file
                return false;
            }
            finally
            {
                ldp.Close();
            }
        }

        #endregion Helpers
    }
}
