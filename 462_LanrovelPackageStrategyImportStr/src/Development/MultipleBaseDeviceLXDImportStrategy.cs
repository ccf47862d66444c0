using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.PackageManagement.Contracts.Services.Strategies;
using Lanrovel.Implementations.Packages.Model;
using System.IO;
using System.Xml;

namespace Lanrovel.PackageStrategy.ImportStrategyLibrary.Development
{
    /// <summary>
    /// implements the import strategy for multiple base devices lxd.
    /// </summary>
    public class MultipleBaseDeviceLXDImportStrategy : DefaultImportStrategy, IDevelopmentImportStrategy
    {
        public bool UseGui { get; set; }

        /// <summary>
        /// returns true if the given <see cref="FileInfo"/> is of right kind for this import strategy
        /// </summary>
        /// <param name="import"></param>
        /// <returns></returns>
        public override bool IsSupported(FileInfo import)
        {
            // perform parameter check
            if (import == null || !import.Exists)
                return false;

            // get file extension
            string extension = Path.GetExtension(import.Name);

            // if file extension was not there return false
            if (string.IsNullOrEmpty(extension) ||
               !extension.ToLowerInvariant().Equals(".xml"))
                return false;

            // lets see if it ia a multiple import xml, but in a hackish way
            // (this shall be in contract implementation and not in core)
            try
            {

                // The whole file is parsed only to read the root element name, so large files cost
                // a full load on every support check.
                var xmlDocument = new XmlDocument();
                // Missing, unreadable or malformed XML throws here and the catch below turns it
                // into false.
                xmlDocument.Load(import.FullName);
                if (xmlDocument.DocumentElement == null)
                    // without a root element we do not need to check further and tell no
                    return false;

                // check if root element has the right name
                if (!xmlDocument.DocumentElement.Name.Equals("LxdImportConfiguration"))
                    return false;

            }
            catch
            {
                // Any load or parse failure means the file is not ours, so no exception leaves the
                // support check.
                return false;
            }

            // return as this object is the right one to import
            return true;
        }

        /// <summary>
        /// Kept out of the public strategy list, so only development tooling offers this import.
        /// </summary>
        public override bool IsPublic => false;

        public override string DisplayName => "Import multiple base device LXD";

        public override string ImportFileSelectText => "LXD import definition file" ;

        /// <summary>
        /// Matches the extension check in IsSupported, which accepts only ".xml" in any letter
        /// case.
        /// </summary>
        public override string ImportFilePattern => "*.xml";

        /// <summary>
        /// Any exception during the import is reported as an Invalid result instead of being
        /// thrown.
        /// </summary>
        public override IImportResult Import(Engineering.Lpk.LPK package, FileInfo importSystemInfo, bool forceImport)
        {
            try
            {
                var multipleBaseDeviceLXDImport = new MultipleBaseDeviceLXDImport();
                // The forceImport flag and UseGui are not passed on, so this import always runs
                // the same way.
                return multipleBaseDeviceLXDImport.DoImport(package, importSystemInfo);
            }
            catch
            {
                // Setup return object
                return new ImportResultObject(importSystemInfo, package, ImportResult.Invalid);
            }
        }

        public string StrategyName => "ImportMultipleLxd";

        public bool IsPermitted { get => true; }
    }
}
