/*
 * Turns an .ldp archive whose first main document is a motor document into an installable package,
 * and refreshes that module in existing packages. CreatePackage opens the archive, reads the motor
 * identity and the optional PN item, and fills the manifest. It sets the content type, install
 * strategy, an invariant package name plus one localized name per other available culture, display
 * nodes and properties. It then adds the archive as a module at the archive's own version.
 * UpdatePackage delegates to UpdatePackageModule, which adds the module when it is absent or when
 * the archive's version is newer. Each method that opens an archive closes it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Lanrovel.Engineering.Ldp;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using DorsaVo;
using Lanrovel.Engineering.PackageBuilder.Contracts.Services;
using Lanrovel.Implementations.PackageBuilder.Properties;
using Lanrovel.Engineering;
using System.ComponentModel;

namespace Lanrovel.Implementations.PackageBuilder.Strategies
{
    internal class MotorDescriptionBuildupStrategy : IBuildupPackageStrategy
    {
        #region Public Methods
        public bool IsSupported(FileInfo moduleFile)
        {
            return IsMotorDescription(moduleFile);
        }

        [Localizable(false)]
        public LPK CreatePackage(FileInfo moduleFile)
        {
            // IsMotorDescription throws ArgumentNullException for a null file, so a null file
            // never reaches the second check below.
            if (!IsMotorDescription(moduleFile))
                throw new BuildPackageException(Resources.DeviceDescriptionNotValid);

            if (moduleFile == null)
                throw new BuildPackageException(Resources.DeviceDescriptionNotValid);

            var packageFileName = moduleFile.FullName;

            LDP ldp = new LDP();
            var package = new LPK();
            try
            {
                ldp.Open(packageFileName, FileAccess.Read);
                IList<string> mainDocumentNames = ldp.GetMainDocumentNames();

                // Only the first main document is used; an archive without any main document is
                // rejected.
                if (mainDocumentNames.Count == 0)
                    throw new BuildPackageException(Resources.DeviceDescriptionNotValid);
                // The string table cultures of that document are loaded with it, so the localized
                // product names used below are available.
                IList<CultureInfo> cultures = ldp.GetCulturesOfStringTables(mainDocumentNames[0]);
                LXD lxd = ldp.GetLXD(mainDocumentNames[0], cultures);

                // Besides the motor flag, a motor identity is required because every name and node
                // below reads from it.
                if (!lxd.IsMotorDocument || lxd.Motor.MotorIdentity == null)
                {
                    throw new BuildPackageException(Resources.DeviceDescriptionNotValid);
                }

                PackageManifest manifest = package.PackageManifest;

                // User motors get their own content type but are shown under the same view as
                // standard motor descriptions.
                if (lxd.Motor.MotorIdentity.UserMotor)
                {
                    manifest.Content = "UserMotorDescription";
                    manifest.ContentForView = "MotorDescription";
                }
                else
                {
                    manifest.Content = "MotorDescription";
                }

                var devIdProp = lxd.Motor.GetProperty("UserPackageId");
                // The user package strategy is chosen only for a user motor whose UserPackageId
                // property exists and is non-empty; every other motor gets the standard motor
                // strategy.
                if (lxd.Motor.MotorIdentity.UserMotor && devIdProp != null  && !String.IsNullOrEmpty(devIdProp.Value))
                {
                   manifest.InstallStrategyName = "MotorWithUserPackageIdInstallStrategy";
                }
                else
                {
                    manifest.InstallStrategyName = "MotorDescriptionInstallStrategy";
                }
                LXDMotorDataItem powerInstructionElement = null;
                var motorDataSetPowerInstruction = 0.0;
                // Both the partition and its PN item are optional. When either is missing,
                // powerInstructionElement stays null, and the 0.0 default is never shown in a
                // name.
                var motorGenralPartition = lxd.Motor.MotorDataSet.GetPartition("Allgemeine Daten");                
                if (motorGenralPartition != null)
                {
                    powerInstructionElement = motorGenralPartition.GetItem("PN");
                    if (powerInstructionElement != null)
                    {
                        // Parsed with the LXD numeric format provider; a value that cannot be
                        // parsed throws, and the archive is still closed by the finally block.
                        motorDataSetPowerInstruction = Double.Parse(powerInstructionElement.Value, System.Globalization.NumberStyles.Float, LXD.NUMERICFORMATPROVIDER);
                    }
                }

                // set standard names. Culture depending names can be set below.
                if (powerInstructionElement != null)
                {
                    if (powerInstructionElement.Unit == null)
                    {
                        // The default unit is written back to the element, so the localized names
                        // built below see the same unit.
                        powerInstructionElement.Unit = "kW";
                    }
                    if (lxd.Motor.MotorIdentity.UserMotor)
                    {
                        manifest.PackageName.Text = string.Format(CultureInfo.InvariantCulture, "{0} [{1}{2}]",
                                                                                                   lxd.Motor.
                                                                                                       MotorIdentity.
                                                                                                       ProductName,
                                                                                                   motorDataSetPowerInstruction,
                                                                                                   powerInstructionElement.Unit);
                    }
                    else
                    {
                        // Invariant formatting; for example, product M1 with PN 1.5, unit kW and
                        // C86 value 123 gives "M1 [1.5kW C86=123]".
                        manifest.PackageName.Text = string.Format(CultureInfo.InvariantCulture, "{0} [{1}{2} C86={3}]", lxd.Motor.MotorIdentity.ProductName, motorDataSetPowerInstruction, powerInstructionElement.Unit, lxd.Motor.MotorIdentity.LanrovelMotorIdC86);
                    }
                }
                else
                {
                    if (lxd.Motor.MotorIdentity.UserMotor)
                    {
                        // A user motor without a PN item is named by its product name alone.
                        manifest.PackageName.Text = string.Format(CultureInfo.InvariantCulture, "{0}", lxd.Motor.MotorIdentity.ProductName);
                    }
                    else
                    {
                        manifest.PackageName.Text = string.Format(CultureInfo.InvariantCulture, "{0} [C86={1}]", lxd.Motor.MotorIdentity.ProductName, lxd.Motor.MotorIdentity.LanrovelMotorIdC86);
                    }
                }
                
                foreach (CultureInfo culture in lxd.AvailableLocalizations)
                {
                    // The document's own culture gets no localized entry here; only the other
                    // available cultures do.
                    if (!culture.Equals(lxd.Culture))
                    {
                        var localizedText = "";
                        if (powerInstructionElement != null)
                        {
                            if (powerInstructionElement.Unit == null)
                            {
                                powerInstructionElement.Unit = "kW";
                            }
                            if(lxd.Motor.MotorIdentity.UserMotor)
                            {
                                // Formatted with the target culture, so the number follows its
                                // decimal separator; for example, de-DE renders 1.5 as "M1
                                // [1,5kW]".
                                localizedText = string.Format(culture, "{0} [{1}{2}]", lxd.Motor.MotorIdentity.ProductNameElement.GetLocalizedCDATA(culture), motorDataSetPowerInstruction, powerInstructionElement.Unit);
                            }
                            else
                            {
                                localizedText = string.Format(culture, "{0} [{1}{2} C86={3}]", lxd.Motor.MotorIdentity.ProductNameElement.GetLocalizedCDATA(culture), motorDataSetPowerInstruction, powerInstructionElement.Unit, lxd.Motor.MotorIdentity.LanrovelMotorIdC86);
                            }
                        }
                        else
                        {
                            if (lxd.Motor.MotorIdentity.UserMotor)
                            {
                                localizedText = string.Format(culture, "{0}",
                                                              lxd.Motor.MotorIdentity.ProductNameElement.
                                                                  GetLocalizedCDATA(culture));
                            }
                            else
                            {
                                // Same shape as the invariant name, but the product name is taken
                                // from the element's text for this culture.
                                localizedText = string.Format(culture, "{0} [C86={1}]", lxd.Motor.MotorIdentity.ProductNameElement.
                                                                  GetLocalizedCDATA(culture), lxd.Motor.MotorIdentity.LanrovelMotorIdC86);
                            }
                        }
                        // Each localized name is stored alongside the invariant Text set above.
                        manifest.PackageName.SetLocalizedText(culture, localizedText);
                    }
                }


                if (lxd.Motor.MotorIdentity.UserMotor)
                {
                    // User motors are grouped by vendor and then product family, while standard
                    // motors use the product family alone.
                    manifest.SetDisplayNodes(new[] { lxd.Motor.MotorIdentity.VendorName, lxd.Motor.MotorIdentity.ProductFamily }, CultureInfo.InvariantCulture);
                    // Only user motors are installed with a GUID.
                    manifest.Properties.Add("InstallGuid", "true");
                    if (lxd.Motor.InComplete)
                        manifest.Properties.Add("InComplete", "true");
                    // The UserPackageId property is copied whenever it exists, even when empty,
                    // although the strategy choice above needs a non-empty value.
                    if (devIdProp != null)
                        manifest.Properties.Add("UserPackageId", devIdProp.Value);
                }
                else
                {
                    manifest.SetDisplayNodes(new[] { lxd.Motor.MotorIdentity.ProductFamily }, CultureInfo.InvariantCulture);
                    // The manifest version is raised to at least 2.0, and a higher existing
                    // version is kept.
                    if (manifest.Version == null || manifest.Version < new Version(2, 0))
                    {
                        manifest.Version = new Version(2, 0);
                    }
                }

                package.AddModule(moduleFile, moduleFile.Name, ldp.Version);
            }
            finally
            {
                // Closes the archive even when a check above throws BuildPackageException.
                ldp.Close();
            }

            return package;
        }
        
        /// <summary>
        /// Returns null when UpdatePackageModule changed nothing, so callers can tell an unchanged
        /// package from an updated one.
        /// </summary>
        public LPK UpdatePackage(FileInfo packageFile, FileInfo moduleFile)
        {
            LPK package = LPK.Open(packageFile, FileAccess.ReadWrite);
            PackageModule extractedModule = UpdatePackageModule(package, moduleFile);
            if (extractedModule != null)
                return package;
            return null;
        }

        [Localizable(false)]
        public PackageModule UpdatePackageModule(LPK package, FileInfo moduleFile)
        {
            // A missing package is an argument error, while a missing module file simply means
            // there is nothing to update.
            if (package == null)
                throw new ArgumentNullException(nameof(package));

            if (moduleFile == null)
                return null;

            // The current module is looked up before the archive is opened, and its version is
            // compared with the archive version below.
            var module = package.GetModule(moduleFile);
            LDP ldp = new LDP();
            PackageModule result = null;
            try
            {
                ldp.Open(moduleFile.FullName, FileAccess.Read);
                if (module == null)
                {
                    // A package without this module always receives it, at the archive's version.
                    result = package.AddModule(moduleFile, moduleFile.Name, ldp.Version);
                }
                else
                {
                    // The module is added only for a strictly newer archive. For example,
                    // installed 1.2 with archive 1.3 adds it, while 1.3 against 1.3 leaves the
                    // result null.
                    if (ldp.Version > module.Version)
                    {
                        result = package.AddModule(moduleFile, moduleFile.Name, ldp.Version);
                    }
                }
            }
            finally
            {
                ldp.Close();
            }

            return result;
        }
        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// Returns, if the supplied file is a motor description file.
        /// </summary>
        /// <param name="moduleFile">The module file which should be checked</param>
        /// <returns>true, if the file is a motor description file</returns>
        private bool IsMotorDescription(FileInfo moduleFile)
        {
            // Only a null file throws; every other failure below yields false.
            if (moduleFile == null)
                throw new ArgumentNullException(nameof(moduleFile));

            if (!moduleFile.Exists)
                return false;

            // The extension is checked before the archive is opened, so other files are rejected
            // cheaply.
            if (string.Compare(moduleFile.Extension, ".ldp", StringComparison.OrdinalIgnoreCase) != 0)
                return false;

            LDP ldpContent = new LDP();

            try
            {
                ldpContent.Open(moduleFile.FullName, FileAccess.Read);

                IList<string> mainDocumentNames = ldpContent.GetMainDocumentNames();

                if (mainDocumentNames.Count == 0)
                    return false;
                // The document is read without cultures, since only the motor flag is needed here.
                return ldpContent.GetLXD(mainDocumentNames[0]).IsMotorDocument;
            }
            catch (Exception)
            {
                // Any failure to open or parse the archive marks the file as unsupported instead
                // of propagating.
                return false;
            }
            finally
            {
                // Closes the archive on every path, including the early false returns.
                ldpContent.Close();
            }
        }

        #endregion Private Methods
    }
}
