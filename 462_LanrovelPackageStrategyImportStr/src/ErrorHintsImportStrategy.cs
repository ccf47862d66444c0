using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.PackageStrategy.ImportStrategyLibrary.Properties;
using Lanrovel.Engineering.Lpk;
using DorsaVo;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Implementations.Packages.Model;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering;
using System.Xml;

namespace Lanrovel.PackageStrategy.ImportStrategyLibrary
{
    /// <summary>
    /// Import strategy for Lanrovel error hints documents.
    /// </summary>
    public class ErrorHintsImportStrategy : DefaultImportStrategy
    {
        /// <summary>
        /// Check if this import strategy is supported for the selected import file type
        /// </summary>
        /// <param name="import">File info of the selected import file</param>
        /// <returns>True if this import strategy is suited to import the selected file, False if not</returns>
        public override bool IsSupported(FileInfo import)
        {
            if (import == null)
            {
                throw new ArgumentNullException("import");
            }

            if (!import.Exists)
            {
                return false;
            }

            // Check if import is an error hints package config file
            bool result = IsErrorHintsPackageConfig(import);
            return result;           
        }

        /// <summary>
        /// Returns the user readable display name of this import strategy
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return Resources.ErrorHintsImportText;
            }
        }

        /// <summary>
        /// File type pattern which is displayed in the file select dialog i.e. *.xml
        /// </summary>
        public override string ImportFilePattern
        {
            get { return "*.xml"; }
        }

        /// <summary>
        /// Text which is displayed in the file select dialog
        /// </summary>
        public override string ImportFileSelectText
        {
            get { return Resources.ErrorHintsSelectText; }
        }

        /// <summary>
        /// Import the selected error hints file.
        /// </summary>
        /// <param name="package">The target package to import the selected error hints file</param>
        /// <param name="importInfo">The target file to import</param>
        /// <returns>
        /// The import result object describing the outcome of the operation, including the error description on failure.
        /// </returns>
        public override IImportResult Import(Engineering.Lpk.LPK package, FileInfo importInfo, bool forceImport)
        {
            if (package == null)
            {
                throw new ArgumentNullException("package");
            }

            if (importInfo == null)
            {
                throw new ArgumentNullException("importInfo");
            }

            if (!importInfo.Exists)
            {
                throw new ArgumentException("importInfo does not exists.");
            }

            // Read error hints package config:
            var errorHintsPackageConfigData = ReadPackageConfig(importInfo);

            // A failed result is expected to carry an ErrorObject; the message is passed to the
            // caller as the failure text.
            if (errorHintsPackageConfigData.HasError || (errorHintsPackageConfigData.ResultObject == null))
            {
                return new ImportResultObject(importInfo, package, ImportResult.Fail, errorHintsPackageConfigData.ErrorObject.ToString());
            }

            // Get the import directory
            var importDirInfo = new DirectoryInfo(errorHintsPackageConfigData.ResultObject.ImportDirectory);

            if (!importDirInfo.Exists)
            {
                return new ImportResultObject(importInfo, package, ImportResult.Fail,
                    string.Format(CultureSettings.InvariantSettings, "Import directory {0} not found",
                    importDirInfo.FullName));
            }

            // Check whether to update the manifest xml data or not:
            var updateManifest = ManifestDataUpdateNeeded(package, errorHintsPackageConfigData.ResultObject);

            // Get the error hints XML files list from the import directory:
            var xmlFiles = new Dictionary<FileInfo, ErrorHintsXmlData>();
            var filesToImport = new List<string>();

            // Access package manager service:
            var packageManager = SystemManager.GetService<IPackageManager>();

            // Any single unreadable or incomplete XML file in the directory aborts the whole
            // import before the package is changed, so a partial update never happens.
            foreach (FileInfo xmlFile in importDirInfo.GetFiles(@"*.xml"))
            {
                // Read error hints document info:
                var errorHintsXmlData = ReadErrorHintsXmlData(xmlFile);

                if (errorHintsXmlData.HasError || (errorHintsXmlData.ResultObject == null))
                {
                    // Pass to caller:
                    return new ImportResultObject(importInfo, package, ImportResult.Fail, errorHintsXmlData.ErrorObject.ToString());
                }
                else
                {
                    // Dictionary.Add throws on a duplicate key, but each FileInfo here is a
                    // distinct object, so two files never collide; later steps match modules by
                    // file name only.
                    xmlFiles.Add(xmlFile, errorHintsXmlData.ResultObject);

                    var module = package.GetModule(xmlFile.Name);

                    // A module is imported when it is absent or its stored version is lower than
                    // the document version; an equal or higher stored version keeps the packaged
                    // copy.
                    if ((module == null) || !(module.Version >= errorHintsXmlData.ResultObject.DocumentVersion))
                    {
                        filesToImport.Add(xmlFile.Name);
                    }

                    continue;
                }
            }

            // Log all files to remove:
            var filesToRemove = new List<PackageModule>();

            // A package module is obsolete when no XML file in the import directory has its exact
            // name; the name comparison is ordinal and case-sensitive.
            foreach (PackageModule packageModule in package.Modules)
            {
                bool fileInList = false;

                foreach (FileInfo xmlFile in xmlFiles.Keys)
                {
                    if (xmlFile.Name.Equals(packageModule.Name))
                    {
                        fileInList = true;
                        break;
                    }                    
                }

                if (!fileInList)
                {
                    filesToRemove.Add(packageModule);
                }
            }
            
            // Check whether anything is to do or not:
            if (!updateManifest && (filesToImport.Count == 0) && (filesToRemove.Count == 0))
            {
                // Nothing to do, the package data is already up-to-date.
                return new ImportResultObject(importInfo, package, ImportResult.Successful);
            }

            // Set manifest capability: Encoded Type Pattern
            bool first = true;
            // With no XML files the empty-package check below returns before etp reaches the
            // manifest, so etp is set when it does.
            string etp = null;

            // All error hint files must share one EncodedTypePattern because the manifest holds a
            // single value; the first file sets the reference and any differing file fails the
            // import before the package is changed.
            foreach (var xmlFileItem in xmlFiles.Values)
            {
                if (first)
                {
                    etp = xmlFileItem.EncodedTypePattern;
                    first = false;
                    continue;
                }
                else
                {
                    // The reader rejects an empty pattern, so etp is non-null once the first file
                    // has been seen.
                    if (!etp.Equals(xmlFileItem.EncodedTypePattern))
                    {
                        return new ImportResultObject(importInfo, package, ImportResult.Fail, @"Non-unique EncodedTypePattern information in error hint files");
                    }
                }
            }

            // Remove obsolete/old xml files first to avoid symbol name duplicates:
            foreach (PackageModule packageModule in filesToRemove)
            {
                package.RemoveModule(packageModule.Name);
            }

            // Import error hints xml files:
            foreach (var item in xmlFiles)
            {
                // Check whether to add or not:
                if (filesToImport.Contains(item.Key.Name))
                {
                    // Update files list for package manager:
                    packageManager.AddModule(package, item.Key, item.Value.DocumentVersion);
                }
            }

            // Check whether modules have been added:
            if (!package.Modules.Any())
            {
                // No module files, return error string:
                return new ImportResultObject(importInfo, package, ImportResult.Fail, @"Resulting package does not contain any module files");
            }

            // Set manifest data to recognize this package by the installation readiness check modules:
            package.PackageManifest.Content = @"Help";
            package.PackageManifest.InstallStrategyName = @"ErrorHintsStrategy";
            package.PackageManifest.Properties["InstallGuid"] = "true";
            package.PackageManifest.Properties["HelpType"] = "ErrorHints";

            package.PackageManifest.Properties["DeviceEncodedTypePattern"] = etp;

            // Update package manifest data:

            // Increase the package version (Minor + 1):
            package.PackageManifest.Version = new Version(package.PackageManifest.Version.Major, package.PackageManifest.Version.Minor + 1);

            // Package name(s):

            // Update neutral (en-US) culture data:
            if (errorHintsPackageConfigData.ResultObject.PackageNames.ContainsKey(LXD.CiEnUs))
            {
                package.PackageManifest.PackageName.Text = errorHintsPackageConfigData.ResultObject.PackageNames[LXD.CiEnUs];
            }

            // Update localized (e.g. de-DE) culture data:
            foreach (var item in errorHintsPackageConfigData.ResultObject.PackageNames)
            {
                package.PackageManifest.PackageName.SetLocalizedText(item.Key, item.Value);
            }

            // Display nodes:

            // Update neutral (en-US) culture data:
            if (errorHintsPackageConfigData.ResultObject.DisplayNodes.ContainsKey(LXD.CiEnUs))
            {
                package.PackageManifest.SetDisplayNodes(errorHintsPackageConfigData.ResultObject.DisplayNodes[LXD.CiEnUs], CultureInfo.InvariantCulture);
            }

            // Update localized (e.g. de-DE) culture data:
            string[] firstNodes = null;

            // Dictionary enumeration order is not guaranteed, so "first" is whichever culture
            // enumerates first, not necessarily the first in the config file.
            foreach (var item in errorHintsPackageConfigData.ResultObject.DisplayNodes)
            {
                if (firstNodes == null)
                {
                    firstNodes = item.Value;
                }

                package.PackageManifest.SetDisplayNodes(item.Value, item.Key);
            }

            // In case the en-US culture data was NOT pushed, use the first culture data for invariant culture:
            if (!errorHintsPackageConfigData.ResultObject.DisplayNodes.ContainsKey(LXD.CiEnUs))
            {
                package.PackageManifest.SetDisplayNodes(firstNodes, CultureInfo.InvariantCulture);
            }

            // Forced signals that the package was changed; the target LPK path from the config is
            // passed so the caller knows where the package goes.
            return new ImportResultObject(importInfo, package, ImportResult.Forced, errorHintsPackageConfigData.ResultObject.TargetLpkFile);
        }

        /// <summary>
        /// Returns true as soon as any configured package name or display path differs from the
        /// manifest, which forces a rewrite even when no module changed.
        /// </summary>
        private static bool ManifestDataUpdateNeeded(Engineering.Lpk.LPK package, ErrorHintsPackageConfigData errorHintsPackageConfigData)
        {
            foreach (var item in errorHintsPackageConfigData.PackageNames)
            {
                var text = package.PackageManifest.PackageName.GetLocalizedText(item.Key);

                if (string.IsNullOrEmpty(text))
                {
                    return true;
                }

                // Exact, case-sensitive comparison; any difference in spelling counts as a change.
                if (!text.Equals(item.Value))
                {
                    return true;
                }
            }

            foreach (var item in errorHintsPackageConfigData.DisplayNodes)
            {
                var nodes = new ReadOnlyCollection<string>(item.Value);
                var nodesText = package.PackageManifest.DisplayNodesText.GetLocalizedText(item.Key);

                var splitNodes = PackageManifest.SplitDisplayNodes(nodesText);

                // A null split result means that culture has no display path yet in the manifest.
                if (splitNodes == null)
                {
                    return true;
                }

                // Only the configured nodes are compared; extra trailing nodes already in the
                // manifest are not detected. For example, config "A@B" against manifest "A@B@C"
                // reports no change.
                for (int index = 0; index < nodes.Count; index++)
                {
                    if (index >= splitNodes.Count)
                    {
                        return true;
                    }

                    string node = nodes[index];
                    string splitNode = splitNodes[index];

                    if (!node.Equals(splitNode))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Reads needed data from a specified error hints XML data file
        /// </summary>
        /// <param name="xmlFile">File info object describing the error hints XML data file</param>
        /// <returns>Result object: ResultObject -> The error hints document data; ErrorObject -> Error message in case of failure</returns>
        private static IResult<ErrorHintsXmlData> ReadErrorHintsXmlData(FileInfo xmlFile)
        {
            if (xmlFile == null)
            {
                throw new ArgumentNullException("xmlFile");
            }

            if (!xmlFile.Exists)
            {
                return new Result<ErrorHintsXmlData>(null, string.Format(CultureSettings.InvariantSettings, "Error hints file {0} does not exist", xmlFile.FullName));
            }

            var data = new ErrorHintsXmlData();

            try
            {
                var xml = new XmlDocument();

                xml.Load(xmlFile.FullName);

                if (xml.DocumentElement == null)
                {
                    return new Result<ErrorHintsXmlData>(null, "Missing DocumentElement in error hints package config file");
                }

                // Document Information:
                var docInformationNode = xml.DocumentElement.SelectSingleNode("DocumentInformation");

                if (docInformationNode == null)
                {
                    return new Result<ErrorHintsXmlData>(null, "Missing DocumentInformation element in error hints file");
                }

                var docInformationNodeElement = docInformationNode as XmlElement;

                if (docInformationNodeElement == null)
                {
                    return new Result<ErrorHintsXmlData>(null, "Missing DocumentInformation element in error hints file");
                }

                // GetAttribute returns an empty string when the attribute is absent, so the
                // emptiness check covers both a missing and an empty value.
                var docVersion = docInformationNodeElement.GetAttribute("DocumentVersion");

                if (string.IsNullOrEmpty(docVersion))
                {
                    return new Result<ErrorHintsXmlData>(null, "Missing DocumentVersion information in error hints file");
                }

                // The Version constructor throws on text such as "1" or "abc"; the catch below
                // turns this into a failed result with the exception message.
                data.DocumentVersion = new Version(docVersion);

                // Device information:
                var deviceNode = xml.DocumentElement.SelectSingleNode("Device");

                if (deviceNode == null)
                {
                    return new Result<ErrorHintsXmlData>(null, "Missing Device element in error hints file");
                }

                var deviceNodeElement = deviceNode as XmlElement;

                if (deviceNodeElement == null)
                {
                    return new Result<ErrorHintsXmlData>(null, "Missing Device element in error hints file");
                }

                var etp = deviceNodeElement.GetAttribute("EncodedTypePattern");

                if (string.IsNullOrEmpty(etp))
                {
                    return new Result<ErrorHintsXmlData>(null, "Missing EncodedTypePattern information in error hints file");
                }

                data.EncodedTypePattern = etp;
            }
            catch (Exception ex)
            {
                return new Result<ErrorHintsXmlData>(null, ex.Message);
            }

            return new Result<ErrorHintsXmlData>(data);
        }

        /// <summary>
        /// Reads needed data from a specified error hints package config file
        /// </summary>
        /// <param name="packageConfigFile">File info object describing the error hints package config file</param>
        /// <returns>Result object: ResultObject -> The error hints package config data; ErrorObject -> Error message in case of failure</returns>
        private static IResult<ErrorHintsPackageConfigData> ReadPackageConfig(FileInfo packageConfigFile)
        {
            if (packageConfigFile == null)
            {
                throw new ArgumentNullException("packageConfigFile");
            }

            if (!packageConfigFile.Exists)
            {
                return new Result<ErrorHintsPackageConfigData>(null, string.Format(CultureSettings.InvariantSettings, "Error hints package config file {0} does not exist", packageConfigFile.FullName));
            }

            var data = new ErrorHintsPackageConfigData();

            try
            {
                var xml = new XmlDocument();

                xml.Load(packageConfigFile.FullName);

                if (xml.DocumentElement == null)
                {
                    return new Result<ErrorHintsPackageConfigData>(null, "Missing DocumentElement in error hints package config file");
                }

                var packageNode = xml.DocumentElement.SelectSingleNode("Package");

                if (packageNode == null)
                {
                    return new Result<ErrorHintsPackageConfigData>(null, "Missing Package element in error hints package config file");
                }

                // Find target LPK file:
                var targetNode = packageNode.SelectSingleNode("TargetLpkFile");

                if (targetNode == null)
                {
                    return new Result<ErrorHintsPackageConfigData>(null, "Missing TargetLpkFile element in error hints package config file");
                }

                // Check for XmlElement:
                var targetElement = targetNode as XmlElement;

                if (targetElement == null)
                {
                    return new Result<ErrorHintsPackageConfigData>(null, "Missing TargetLpkFile element in error hints package config file");
                }

                data.TargetLpkFile = targetElement.GetAttribute("FullName");

                if (string.IsNullOrEmpty(data.TargetLpkFile))
                {
                    return new Result<ErrorHintsPackageConfigData>(null, "Invalid TargetLpkFile in error hints package config file");
                }

                // Get package names:
                var packageNames = packageNode.SelectNodes("Name");

                // At least one Name element is required; elements without a Culture attribute fail
                // the whole config read.
                if ((packageNames == null) || (packageNames.Count == 0))
                {
                    return new Result<ErrorHintsPackageConfigData>(null, "Missing Name element(s) in error hints package config file");
                }

                data.PackageNames = new Dictionary<CultureInfo, string>();

                foreach (var packageName in packageNames)
                {
                    var packageNameE = packageName as XmlElement;

                    if (packageNameE != null)
                    {
                        string cultureString = packageNameE.GetAttribute("Culture");

                        if (string.IsNullOrEmpty(cultureString))
                        {
                            return new Result<ErrorHintsPackageConfigData>(null, "Missing Culture attribute in Name element in error hints package config file");
                        }

                        string packageNameString = packageNameE.InnerText;

                        // Dictionary.Add throws on a repeated culture, and an unknown culture name
                        // makes the CultureInfo constructor throw; both end in the catch below as
                        // a failed result.
                        data.PackageNames.Add(new CultureInfo(cultureString), packageNameString);
                    }
                }

                if (data.PackageNames.Count == 0)
                {
                    return new Result<ErrorHintsPackageConfigData>(null, "No valid package name definitions in error hints package config file");
                }

                // Display nodes:
                var sepChars = new[] { "@" };
                var displayNodes = packageNode.SelectNodes("DisplayNodes");

                if ((displayNodes == null) || (displayNodes.Count == 0))
                {
                    return new Result<ErrorHintsPackageConfigData>(null, "Missing DisplayNode element(s) in error hints package config file");
                }

                data.DisplayNodes = new Dictionary<CultureInfo, string[]>();

                foreach (var displayNode in displayNodes)
                {
                    var displayNodeE = displayNode as XmlElement;

                    if (displayNodeE != null)
                    {
                        string cultureString = displayNodeE.GetAttribute("Culture");

                        if (string.IsNullOrEmpty(cultureString))
                        {
                            return new Result<ErrorHintsPackageConfigData>(null, "Missing Culture attribute in Name element in error hints package config file");
                        }

                        string[] displayNodeString = displayNodeE.InnerText.Split(sepChars, StringSplitOptions.None);

                        data.DisplayNodes.Add(new CultureInfo(cultureString), displayNodeString);
                    }
                }

                if (data.DisplayNodes.Count == 0)
                {
                    return new Result<ErrorHintsPackageConfigData>(null, "No valid display node definitions in error hints package config file");
                }

                // Import directory:
                var dirNode = xml.DocumentElement.SelectSingleNode("ImportDirectory");

                if (dirNode == null)
                {
                    return new Result<ErrorHintsPackageConfigData>(null, "Missing ImportDirectory element in error hints package config file");
                }

                // Check for XmlElement:
                var dirElement = dirNode as XmlElement;

                if (dirElement == null)
                {
                    return new Result<ErrorHintsPackageConfigData>(null, "Missing ImportDirectory element in error hints package config file");
                }

                // A relative directory name resolves against the process working directory, not
                // the config file location.
                data.ImportDirectory = dirElement.GetAttribute("Name");

                if (string.IsNullOrEmpty(data.ImportDirectory))
                {
                    return new Result<ErrorHintsPackageConfigData>(null, "Invalid ImportDirectory in error hints package config file");
                }
            }
            catch (Exception ex)
            {
                return new Result<ErrorHintsPackageConfigData>(null, ex.Message);
            }

            return new Result<ErrorHintsPackageConfigData>(data);
        }

        /// <summary>
        /// Indicates whether the import file itself is added to the package
        /// </summary>
        public override bool ContainsImportFile
        {
            get { return false; }
        }

        /// <remarks>
        /// Data structure to store the error hints package config data
        /// </remarks>
        internal class ErrorHintsPackageConfigData
        {
            internal string ImportDirectory;

            internal string TargetLpkFile
            {
                get;
                set;
            }

            internal Dictionary<CultureInfo, string> PackageNames                 
            {
                get;
                set;
            }

            internal Dictionary<CultureInfo, string[]> DisplayNodes
            {
                get;
                set;
            }
        }

        /// <remarks>
        /// Data structure to store the error hints xml data
        /// </remarks>
        internal class ErrorHintsXmlData
        {
            internal string EncodedTypePattern
            {
                get;
                set;
            }

            internal Version DocumentVersion
            {
                get;
                set;
            }
        } 

        /// <summary>
        /// Test if the specified file is an error hints package configuration file.
        /// </summary>
        /// <param name="file">The file to check.</param>
        /// <returns>true if an error hints package configuration has been found false otherwise.</returns>
        private static bool IsErrorHintsPackageConfig(FileInfo file)
        {
            try
            {
                var xml = new XmlDocument();

                xml.Load(file.FullName);

                if (xml.DocumentElement == null)
                {
                    return false;
                }

                // Only the root element name decides support; the content is validated later,
                // during Import.
                return xml.DocumentElement.Name.Equals("ErrorHintsPackageConfig");
            }
            catch
            {
                // The file was not well formed or not readable
                return false;
            }
        }
    }
}
