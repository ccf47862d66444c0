/*
 * Imports an .ldp file that holds an encoder description. IsEncoderDescription accepts a file only
 * if it exists, has the .ldp extension and its first main document is an encoder document. Import
 * opens the file again and compares its version with the package module of the same file name. It
 * then loads the first main document with its string-table cultures and fills the manifest's
 * content, install strategy, package name and display node. Finally it adds the file as the sole
 * module. Every LDP that is opened is closed in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Ldp;
using DorsaVo;
using Lanrovel.Implementations.Packages.Model;
using Lanrovel.PackageStrategy.ImportStrategyLibrary.Properties;
using Lanrovel.Engineering;
using Microsoft.Practices.Unity;
using DependencyAttribute = Microsoft.Practices.Unity.DependencyAttribute;

namespace Lanrovel.PackageStrategy.ImportStrategyLibrary
{
    public class EncoderDescriptionImportStrategy : DefaultImportStrategy
    {
        private IPackageManager packageManager;

        /// <summary>
        /// Unity fills this property when it builds up the instance; otherwise the getter asks
        /// SystemManager to inject services on first read.
        /// </summary>
        [Dependency]
        public IPackageManager PackageManager
        {
            get
            {
                if (this.packageManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                // If injection leaves the field unset, null is returned, and the later AddModule
                // call fails.
                return this.packageManager;
            }

            set { this.packageManager = value; }
        }

        public override bool IsSupported(FileInfo import)
        {
            return IsEncoderDescription(import);
        }

        public override string DisplayName
        {
            get { return Properties.Resources.EncoderDescriptionImportText; }
        }

        public override string ImportFileSelectText
        {
            get { return Properties.Resources.EncoderDescriptionSelectText; }
        }

        public override IImportResult Import(LPK package, FileInfo importInfo, bool forceImport)
        {
            if (package == null)
            {
                throw new ArgumentNullException("package");
            }
            FileInfo importFile = importInfo;

            // A null importInfo throws ArgumentNullException from IsEncoderDescription before the
            // null test here is reached. A missing file, a wrong extension or non-encoder content
            // returns Failed.
            if (!IsEncoderDescription(importInfo) || importInfo == null)
            {
                return new ImportResultObject(importInfo, package, ImportResult.Failed, Properties.Resources.EncoderDescriptionNotValid);
            }

            LDP ldp = new LDP();
            try
            {
                // The file is opened read-only; the finally block closes it on the early returns
                // as well.
                ldp.Open(importFile.FullName, FileAccess.Read);

                // The module is looked up by exact file name, so a file with a different name is
                // never compared and is imported regardless of version.
                PackageModule module = package.GetModule(importFile.Name);

                // Example: module 1.2 against file 1.2 without force returns
                // HasAlreadyNewerOrSameVersion; with force the import goes on.
                if (module != null && module.Version >= ldp.Version && forceImport == false)
                {
                    return new ImportResultObject(importInfo, package, ImportResult.HasAlreadyNewerOrSameVersion);
                }

                IList<string> documentNames = ldp.GetMainDocumentNames();
                if (documentNames.Count == 0)
                {
                    return new ImportResultObject(importInfo, package, ImportResult.Failed, Properties.Resources.EncoderDescriptionNotValid);
                }

                // Only the first main document is used; its string-table cultures are passed on
                // when it is loaded.
                IList<CultureInfo> suppportedLocales = ldp.GetCulturesOfStringTables(documentNames[0]);

                LXD ldpDoc = ldp.GetLXD(documentNames[0], suppportedLocales);

                if (ldpDoc.IsEncoderDocument)
                {
                    package.PackageManifest.Content = "EncoderDescription";
                    package.PackageManifest.InstallStrategyName = "EncoderDescriptionInstallStrategy";
                }
                else
                {
                    // Nothing in the package has been changed yet, so a non-encoder document
                    // leaves the package as it was.
                    return new ImportResultObject(importInfo, package, ImportResult.Failed, Properties.Resources.EncoderDescriptionNotValid);
                }

                package.PackageManifest.PackageName.Text = ldpDoc.Encoder.EncoderId;

                // When the encoder has a "Package name" text item, it replaces EncoderId as the
                // invariant name and supplies one localized name per available localization.
                LXDNamedLocalizedElement packageNameTextItem = ldpDoc.Encoder.GetTextItem("Package name");
                if (packageNameTextItem != null)
                {
                    package.PackageManifest.PackageName.Text = packageNameTextItem.CDATA;

                    foreach (CultureInfo availableLocalization in ldpDoc.AvailableLocalizations)
                    {
                        string localText = packageNameTextItem.GetLocalizedCDATA(availableLocalization);
                        package.PackageManifest.PackageName.SetLocalizedText(availableLocalization, localText);
                    }
                }

                package.PackageManifest.SetDisplayNodes(new[] { "Encoder" }, CultureInfo.InvariantCulture);

                package.ClearModules();

                // ClearModules runs first, so the file becomes the only module, stored under the
                // version read from the LDP.
                this.PackageManager.AddModule(package, importFile, ldp.Version);
            }
            finally
            {
                ldp.Close();
            }

            // Example: "MyEncoder.ldp" gives the proposal "MyEncoder.lpk"; it is returned in the
            // result rather than through GetPackageFileNameProposal.
            string packageFileNameProposal = Path.GetFileNameWithoutExtension(importFile.Name) + ".lpk";

            return new ImportResultObject(importInfo, package, ImportResult.Succeeded, packageFileNameProposal, null);
        }

        /// <summary>
        /// A null argument throws before the try block. Any exception while opening or reading the
        /// file is turned into false.
        /// </summary>
        private static bool IsEncoderDescription(FileInfo import)
        {
            if (import == null)
            {
                throw new ArgumentNullException("import");
            }
            if (!import.Exists)
            {
                return false;
            }

            // The extension test ignores case, so ".LDP" is accepted.
            if (string.Compare(import.Extension, ".ldp", StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }

            var ldp = new LDP();
            try
            {
                ldp.Open(import.FullName, FileAccess.Read);

                IList<string> documentNames = ldp.GetMainDocumentNames();
                if (documentNames.Count == 0)
                {
                    return false;
                }

                // Unlike Import, the document is loaded without a culture list, because only
                // IsEncoderDocument is checked.
                LXD lxdDocument = ldp.GetLXD(documentNames[0]);
                if (lxdDocument.IsEncoderDocument)
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                ldp.Close();
            }

            return false;
        }
    }
}
