/*
 * Builds a device-description package from an XML import configuration. DoImport reads the
 * configuration and locates the listed main documents, IODD directories, cfg files and additional
 * files. It copies them into a temporary folder, validates them, and rewrites strategy lists and
 * PDB ids where needed. It then bundles the documents into an LDP file, signed when a key file is
 * found, and adds it with the additional files as modules of the given LPK. Each step reports
 * failure as false, null or an empty collection, which DoImport turns into a failed result
 * pointing at the per-import log. The static log delegate, import timestamp, temporary folder and
 * list of temporary files are set at the start of DoImport, so the helpers only work after that
 * and in the order DoImport calls them.
 */
using Iodd.Abstractions;
using Lanrovel.Engineering.Compression.Zip;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Schema;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Ldp;
using Lanrovel.Engineering.Lpk;
using Lanrovel.Engineering.Lpk.Manifest;
using DorsaVo;
using Lanrovel.Engineering.PackageManagement.Contracts;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Implementations.Packages.Model;

namespace Lanrovel.PackageStrategy.ImportStrategyLibrary.Development
{
    /// <summary>
    /// All helpers are static and every instance shares the static fields below. Each DoImport call
    /// therefore overwrites the log delegate, the timestamp, the temporary folder and the list of
    /// temporary files of any earlier call. The cached IODD schema is kept across calls.
    /// </summary>
    internal class MultipleBaseDeviceLXDImport
    {
        /// <summary>
        /// Has the shape of ImportLog.WriteLine so the per-import log can be bound to the static
        /// log field. Helpers pass either a finished string or a format text with arguments.
        /// </summary>
        internal delegate void Log(string text, params object[] args);

        /// <summary>
        /// The only root element name LoadLxdImportConfiguration accepts for an import
        /// configuration.
        /// </summary>
        internal const string XmlLxdImportConfiguration = "LxdImportConfiguration";

        /// <summary>
        /// Element and attribute names read from the import configuration and the strategy list
        /// templates. GetAttribute and the XPath selections match them case-sensitively.
        /// </summary>
        private const string XmlName = "Name";
        private const string XmlFile = "File";
        private const string XmlIodd = "Iodd";
        private const string XmlCfgFile = "CfgFile";
        private const string XmlDirectory = "Directory";
        private const string XmlCulture = "Culture";
        private const string XmlPackage = "Package";
        private const string XmlDeveloperPackage = "DeveloperPackage";
        private const string XmlDisplayNodes = "DisplayNodes";
        private const string XmlAdditionalFile = "AdditionalFile";
        private const string XmlProperty = "Property";
        private const string XmlValue = "Value";
        private const string XmlCompany = "Company";

        /// <summary>
        /// Marks failure lines in the log so they stand out among progress messages; some error
        /// lines spell out the same text literally instead.
        /// </summary>
        private const string ErrorPrefix = "ERROR: ";

        /// <summary>
        /// Bound in DoImport to the per-import log and used by every helper. Invoking it before
        /// DoImport has assigned it throws a NullReferenceException.
        /// </summary>
        private static Log log;
        /// <summary>
        /// UTC instant taken once per import. It names the log subfolder and appears in developer
        /// package names, LDP file names and modification entries, so all of them carry the same
        /// time.
        /// </summary>
        private static DateTime importTime;

        /// <summary>
        /// Files created during the import that RemoveTemporaryFiles deletes on success; only
        /// CreateLdp adds to it.
        /// </summary>
        private static List<string> listOfTemporaryFilePaths;
        /// <summary>
        /// The per-import working folder "T" below TemporaryDirectory. The copied main documents,
        /// string tables, data files, IODD archives, cfg copies and the LDP are written here.
        /// </summary>
        private static DirectoryInfo tempDirectory;
        /// <summary>
        /// IODD 1.1 schema read on the first ValidateIodd call and reused for every later IODD and
        /// import.
        /// </summary>
        private static XmlSchema iodd11Schema;

        /// <summary>
        /// Runs the whole import for the configuration file fileInfo and fills package. The result
        /// is Failed with a message at the first step that reports failure, otherwise Successful.
        /// Exceptions the steps do not catch reach the caller, but only after the finally block has
        /// removed the temporary root and closed the log.
        /// </summary>
        public IImportResult DoImport(
            LPK package,
            FileInfo fileInfo)
        {
            // Without the file or its parent folder there is nowhere to resolve relative paths or
            // to place the log, so the import fails before any state is touched.
            if (fileInfo?.Directory == null)
            {
                return new ImportResultObject(null, package, ImportResult.Failed);
            }

            // Refresh drops cached attributes so Exists reflects the file system now, not when the
            // FileInfo was created.
            fileInfo.Refresh();

            if (!fileInfo.Exists)
            {
                return new ImportResultObject(null, package, ImportResult.Failed);
            }

            importTime = DateTime.UtcNow;

            // The folder name is the timestamp as yyyyMMdd_HHmmss_fffff, so 14:05:09.12345 ends it
            // in _140509_12345. Imports at different instants therefore get separate log folders
            // beside the configuration file.
            var formattedTime =
                importTime.ToString("yyyyMMdd_HHmmss_fffff");

            // This folder receives Import.log and the .original.lxd backups written by
            // SaveAndBackupLxd. Unlike the temporary folder, it is kept after the import.
            DirectoryInfo subDirectoryInfo =
                fileInfo.Directory.CreateSubdirectory(formattedTime);

            var logFile =
                new FileInfo(Path.Combine(subDirectoryInfo.FullName, "Import.log"));

            var importLog = new ImportLog(logFile);
            // Every helper logs through this static delegate, so it must be assigned before any of
            // them runs.
            log = importLog.WriteLine;

            // After CreateSubdirectory the folder exists, so this branch deletes and recreates it.
            // That drops files left behind by an earlier import.
            tempDirectory = TemporaryDirectory.CreateSubdirectory("T");
            if (tempDirectory.Exists)
            {
                tempDirectory.Delete(true);
                tempDirectory.Create();
            }

            // A fresh list per import, so RemoveTemporaryFiles only deletes files recorded in this
            // run.
            listOfTemporaryFilePaths = new List<string>();

            try
            {
                // Existing modules are removed first so the package ends up holding only the
                // modules this import adds.
                CleanModules(package);

                // A false result means the configuration could not be loaded or was rejected; the
                // log holds the reason.
                if (!LoadLxdImportConfiguration(
                        fileInfo,
                        out var packageNameList,
                        out var displayNodesList,
                        out var developerPackage,
                        out var importFileDataList,
                        out var additionalFilesForPackageList,
                        out var company))
                {
                    return new ImportResultObject(fileInfo, package, ImportResult.Failed, "Error while reading LXD import configuration.");
                }

                // If every File element lacks a Name attribute, this list is empty even though
                // loading succeeded.
                if (importFileDataList == null ||
                    importFileDataList.Count == 0)
                {
                    return new ImportResultObject(fileInfo, package, ImportResult.Failed, "Faulty or missing file entries in LXD import configuration.");
                }

                // Names are required because the package name, the LDP file name and the fallback
                // display nodes are all derived from them.
                if (packageNameList == null ||
                    packageNameList.Count == 0)
                {
                    return new ImportResultObject(fileInfo, package, ImportResult.Failed, "Missing or faulty package name definition in LXD import configuration." + "\n\nSee '" +
                        logFile.FullName + "'.");
                }

                // Resolves all configured paths against the configuration's folder and copies the
                // main documents with their string tables and data files into the temporary
                // folder. This must precede EvaluateIoddData, which needs the temporary copies and
                // the resolved IODD directories.
                if (!EvaluateFilesAndDirectories(fileInfo.Directory, importFileDataList,
                        additionalFilesForPackageList))
                {
                    return new ImportResultObject(fileInfo, package, ImportResult.Failed, "Error while determining files and/or directories to be imported.");
                }

                // Places the IODD archives and cfg copies in the temporary folder before the
                // structures are identified from the temporary copies below.
                if (!EvaluateIoddData(importFileDataList))
                {
                    return new ImportResultObject(fileInfo, package, ImportResult.Failed, "Error while determining IODD related files and/or directories.");
                }

                // Entries whose identification yields null or throws early are dropped, so this
                // list can be shorter than the file entries; only an empty list fails here.
                var lxdFileStructureList =
                    IdentifyLxdFileStructuresForImport(importFileDataList);

                if (lxdFileStructureList.Count == 0)
                {
                    return new ImportResultObject(fileInfo, package, ImportResult.Failed, "Error while identifying LXD file structures." + "\n\nSee '" +
                        logFile.FullName + "'.");
                }

                // Validation is all or nothing: any failing structure empties the result, so one
                // bad document fails the whole import.
                var validatedLxdFileStructureList =
                    ValidateLxdFileStructure(lxdFileStructureList);

                if (validatedLxdFileStructureList.Count == 0)
                {
                    return new ImportResultObject(fileInfo, package, ImportResult.Failed, "Error while validating LXD file structures." + "\n\nSee '" + logFile.FullName + "'.");
                }

                // May rewrite the temporary main documents. A structure whose save fails is left
                // out, so the result can be non-empty yet shorter than the validated set.
                var updatedLxdFileStructureList =
                    CheckAndUpdateIfNeeded(validatedLxdFileStructureList, fileInfo, subDirectoryInfo);

                if (updatedLxdFileStructureList.Count == 0)
                {
                    return new ImportResultObject(fileInfo, package, ImportResult.Failed, "No file structures checked / updated successfully." + "\n\nSee '" +
                        logFile.FullName + "'.");
                }

                // A null path means creating the LDP threw and was logged; otherwise the file lies
                // in the temporary folder and is recorded for deletion.
                var ldpPath = CreateLdp(updatedLxdFileStructureList, fileInfo,
                                        packageNameList, developerPackage, out var ldp);

                if (ldpPath == null || !File.Exists(ldpPath))
                {
                    return new ImportResultObject(fileInfo, package, ImportResult.Failed, "Creating temporary LDP file failed." + "\n\nSee '" +
                        logFile.FullName + "'.");
                }

                // The opened ldp is passed along because its version becomes the version of the
                // LDP module.
                if (!CreatePackage(package, ldpPath, packageNameList,
                        displayNodesList, ldp, developerPackage, additionalFilesForPackageList, company))
                {
                    return new ImportResultObject(fileInfo, package, ImportResult.Failed, "Creating package failed." + "\n\nSee '" + logFile.FullName + "'.");
                }

                // Reached only on success; on failure the files still disappear when the finally
                // block deletes the temporary root.
                RemoveTemporaryFiles();

                return new ImportResultObject(fileInfo, package, ImportResult.Successful);
            }
            finally
            {
                // Runs on every exit path, exceptions included. Deleting the root also removes the
                // "T" folder and the LDP inside it, after CreatePackage has returned.
                if (TemporaryDirectory != null)
                {
                    TemporaryDirectory.Refresh();
                    if (TemporaryDirectory.Exists)
                    {
                        TemporaryDirectory.Delete(true);
                    }
                }

                // Closed last; the log itself stays in the timestamped folder beside the
                // configuration file.
                importLog.CloseFile();
            }
        }

        /// <summary>
        /// Removes modules through the package manager one at a time, always taking the current
        /// first element, until none are left. It does not iterate over a collection that each
        /// removal changes.
        /// </summary>
        private static void CleanModules(LPK package)
        {
            var packageManager = SystemManager.GetService<IPackageManager>();

            while (package.Modules.Any())
            {
                packageManager.RemoveModule(package, package.Modules.ElementAt(0));
            }
        }

        /// <summary>
        /// For each file entry with IODD directories, validates each directory's main IODD and zips
        /// the directory's files. The archive goes into a folder named after the main document,
        /// beside its temporary copy. An optional cfg file is validated against the parsed IODD and
        /// copied into the same folder. Returns false at the first problem; an empty or null input
        /// counts as success.
        /// </summary>
        private static bool EvaluateIoddData(ICollection<ImportFileData> importFileDataList)
        {
            if (importFileDataList == null ||
                importFileDataList.Count == 0)
            {
                return true;
            }

            foreach (var importFileData in importFileDataList)
            {
                if (importFileData.SourceIoddDirectories == null ||
                    importFileData.SourceIoddDirectories.Count == 0)
                {
                    continue;
                }

                // DirectoryName is null only for a path without a parent, such as a drive root;
                // the archives need a parent folder to sit in.
                if (importFileData.TempImportLxdMainDocumentFile.DirectoryName == null)
                {
                    var text =
                        ErrorPrefix + "Directory of LXD main document " + importFileData.TempImportLxdMainDocumentFile.Name + " could be determined!";

                    log(text);
                    return false;
                }

                // Example: for a main document Device.lxd copied into the temporary folder,
                // archives and cfg copies go to the subfolder Device there.
                var zipDirectoryPath =
                    Path.Combine(importFileData.TempImportLxdMainDocumentFile.DirectoryName,
                        Path.GetFileNameWithoutExtension(importFileData.SourceLxdMainDocumentFile.Name));

                // Directory names are used exactly as written in the configuration and serve as
                // keys for both the resolved directories and the cfg files.
                foreach (var key in importFileData.IoddDirectoryAttributes)
                {
                    if (importFileData.SourceIoddDirectories == null ||
                        !importFileData.SourceIoddDirectories.TryGetValue(key, out var ioddDirectory))
                    {
                        continue;
                    }

                    // The main IODD is the first file whose name ends with IODD1.1.xml in any
                    // letter case.
                    var ioddMainFile = GetIoddMainFile(ioddDirectory);
                    if (ioddMainFile == null)
                    {
                        var text = ErrorPrefix + "No IODD main file found in directory " + ioddDirectory.FullName + "!";

                        log(text);
                        return false;
                    }

                    // The parsed IODD is kept because the cfg file of the same directory is
                    // validated against it further down.
                    var errorMessage =
                        ValidateIodd(ioddMainFile, out var iodd);
                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        var text =
                            ErrorPrefix + "IODD main file " + ioddMainFile.Name + " is invalid (" + errorMessage + ")!";

                        log(text);
                        return false;
                    }

                    // Created only when needed, so main documents without IODD directories get no
                    // empty folder.
                    if (!Directory.Exists(zipDirectoryPath))
                    {
                        Directory.CreateDirectory(zipDirectoryPath);
                    }

                    // The archive takes the IODD main file's name with .zip:
                    // Vendor-Device-IODD1.1.xml becomes Vendor-Device-IODD1.1.zip.
                    var iodd11File =
                        Path.Combine(zipDirectoryPath,
                            Path.GetFileNameWithoutExtension(ioddMainFile.Name) + ".zip");
                    // An archive of the same name from an earlier run is removed before the new
                    // one is written.
                    if (File.Exists(iodd11File))
                    {
                        File.Delete(iodd11File);
                    }

                    // Only files directly in the IODD directory are zipped; GetFiles without a
                    // SearchOption does not descend into subfolders.
                    var ioddFiles = Directory.GetFiles(ioddDirectory.FullName, "*.*");
                    QuickZip.Zip(iodd11File, true, false, false, ioddFiles);

                    // The cfg file is optional and is found under the same directory name as its
                    // IODD.
                    if (importFileData.SourceCfgFiles != null &&
                        0 < importFileData.SourceCfgFiles.Count &&
                        importFileData.SourceCfgFiles.TryGetValue(key, out var cfgFile))
                    {
                        var cfgFileError = ValidateCfg(cfgFile, iodd);
                        if (!string.IsNullOrEmpty(cfgFileError))
                        {
                            var text =
                                ErrorPrefix + "Cfg file " + cfgFile.Name + " is invalid (" + cfgFileError + ")!";

                            log(text);
                            return false;
                        }

                        // The copy keeps the cfg file's own name and overwrites an earlier copy of
                        // that name.
                        File.Copy(cfgFile.FullName,
                                  Path.Combine(zipDirectoryPath, Path.GetFileName(cfgFile.Name)),
                                  true);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the first file whose upper-cased name ends with IODD1.1.XML, or null. When
        /// several files match, the winner depends on the order GetFiles returns.
        /// </summary>
        private static FileInfo GetIoddMainFile(DirectoryInfo ioddDirectory)
        {
            foreach (var file in ioddDirectory.GetFiles("*.*"))
            {
                if (file.Name.ToUpperInvariant().EndsWith("IODD1.1.XML"))
                {
                    return file;
                }
            }

            return null;
        }

        /// <summary>
        /// Turns any schema reading event into an exception, which ValidateIodd catches and returns
        /// as its message.
        /// </summary>
        private static void ReadIoddSchemaEventHandler(object sender,
                                                       ValidationEventArgs validationEventArgs)
        {
            throw new Exception("Error while reading IODD1.1 schema: " + validationEventArgs.Message,
                validationEventArgs.Exception);
        }

        /// <summary>
        /// Returns null when the IODD is accepted and its file name contains its release date,
        /// otherwise a message. The parsed description comes back through iodd whenever reading
        /// succeeded, even if a later check fails.
        /// </summary>
        private static string ValidateIodd(FileInfo ioddMainFile, out IoLinkDeviceDescription iodd)
        {
            iodd = null;

            try
            {
                // The schema must be at IODD_1_1/IODD1.1.xsd next to the executing assembly. It is
                // read once and cached in the static field for every later IODD.
                if (iodd11Schema == null)
                {
                    var assemblyLocation =
                        System.Reflection.Assembly.GetExecutingAssembly().Location
                        ?? throw new Exception("Error while determine assembly location");

                    var executionDirectory =
                        Path.GetDirectoryName(assemblyLocation);

                    if (string.IsNullOrEmpty(executionDirectory))
                    {
                        throw new Exception("Error while determining execution directory");
                    }

                    var ioddschemaPath =
                        Path.Combine(executionDirectory, "IODD_1_1");

                    if (!Directory.Exists(ioddschemaPath))
                    {
                        throw new DirectoryNotFoundException("Directory not found: " + ioddschemaPath);
                    }

                    var ioddSchemaFilePath =
                        Path.Combine(ioddschemaPath, "IODD1.1.xsd");

                    if (!File.Exists(ioddSchemaFilePath))
                    {
                        throw new FileNotFoundException("File not found: " + ioddSchemaFilePath);
                    }

                    iodd11Schema =
                        XmlSchema.Read(new XmlTextReader(ioddSchemaFilePath),
                                       ReadIoddSchemaEventHandler);
                }

                var ioddReader = new Iodd.IoddReader();

                var ioddReaderOptions =
                    new Iodd.IoddReaderOptions
                    {
                        IoddSchema = iodd11Schema
                    };

                // IsAccepted below reports whether the reader accepted the document against the
                // supplied schema.
                iodd = ioddReader.Read(ioddMainFile.FullName, ioddReaderOptions);

                if (!iodd.IsAccepted)
                {
                    return "IODD " + ioddMainFile.Name + " is invalid or corrupted!";
                }

                // A release date written as YYYY-MM-DD must appear as YYYYMMDD somewhere in the
                // file name; Contains compares ordinally and case-sensitively.
                if (!ioddMainFile.Name.Contains(iodd.ReleaseDate.Replace("-", string.Empty)))
                {
                    return "Release date in file name " + ioddMainFile.Name + " does not match release date as given in IODD!";
                }
            }
            catch (Exception exception)
            {
                // Every failure, including a missing schema folder or file, is returned as a
                // message rather than thrown.
                return exception.Message;
            }

            return null;
        }

        /// <summary>
        /// Reads the application configuration against the parsed IODD. Returns null when the file
        /// is fine or when reading yields no object or no FileInfo. A release date mismatch or any
        /// exception becomes the returned message.
        /// </summary>
        private static string ValidateCfg(FileInfo cfgFile,
                                          IoLinkDeviceDescription ioLinkDeviceDescription)
        {
            try
            {
                var ac =
                    Iodd.ApplicationConfiguration.ApplicationConfiguration.Read(
                        cfgFile, ioLinkDeviceDescription, false);

                // Same rule as for the IODD: the release date without hyphens must occur in the
                // cfg file's name.
                if (ac?.FileInfo != null &&
                    !ac.FileInfo.Name.Contains(
                        ac.Identifier.ReleaseDate.Replace("-", string.Empty)))
                {
                    return "Release date in file name " + ac.FileInfo.Name + " does not match release date as given in ApplicationConfiguration!";
                }
            }
            catch (Exception exception)
            {
                return exception.Message;
            }

            return null;
        }

        /// <summary>
        /// Parses the import configuration into its out values. Returns false on a load error, a
        /// wrong root, no File elements, a culture given twice for names or display nodes, or an
        /// empty or repeated Iodd Directory within one File. Package settings come only from a
        /// Package element directly under the root; without it the developer flag stays true and
        /// the lists stay empty.
        /// </summary>
        private static bool LoadLxdImportConfiguration(FileSystemInfo fileInfo,
                                                out IDictionary<CultureInfo, string> packageNameList,
                                                out IDictionary<CultureInfo, string> displayNodesList,
                                                out bool developerPackage,
                                                out IList<ImportFileData> importFileDataList,
                                                out IList<AdditionalFileForPackage> additionalFilesForPackageList,
                                                out string company)
        {
            log("---------------------------------------------------------------------------------------------------");
            log("Loading LXD import definition file...");
            log("");

            // Outputs are created up front so every return path hands out non-null collections,
            // though they may be partly filled when false is returned.
            packageNameList = new Dictionary<CultureInfo, string>();
            displayNodesList = new Dictionary<CultureInfo, string>();

            // Default for a missing Package element, a missing DeveloperPackage attribute, or an
            // attribute value that is not a valid bool.
            developerPackage = true;

            importFileDataList = new List<ImportFileData>();
            additionalFilesForPackageList = new List<AdditionalFileForPackage>();

            company = null;

            var xmlDocument = new XmlDocument();

            try
            {
                xmlDocument.Load(fileInfo.FullName);
            }
            catch (Exception exception)
            {
                log(
                    ErrorPrefix + "Exception while reading LXD import definition file: \n\n{0}\n\n{1}\n\n{2}",
                    exception.Message,
                    exception.Source,
                    exception.StackTrace);
                return false;
            }

            if (xmlDocument.DocumentElement == null)
            {
                log(ErrorPrefix + "Missing DocumentElement in LXD import definition file!");
                return false;
            }

            if (!xmlDocument.DocumentElement.Name.Equals(XmlLxdImportConfiguration))
            {
                log(ErrorPrefix + "Invalid DocumentElement in LXD import definition file!");
                return false;
            }

            // The // path finds File elements at any depth below the root, not only direct
            // children.
            var fileNodes = xmlDocument.DocumentElement.SelectNodes("//" + XmlFile);
            if (fileNodes == null ||
                fileNodes.Count <= 0)
            {
                log(ErrorPrefix + "No file entries with import definitions found!");
                return false;
            }

            log(string.Format(CultureInfo.InvariantCulture,
                              "{0} file entries found.",
                              fileNodes.Count));

            // SelectSingleNode with a plain name looks only at direct children of the root.
            if (xmlDocument.DocumentElement.SelectSingleNode(XmlPackage) is XmlElement package)
            {
                var stringValue =
                    package.GetAttribute(XmlDeveloperPackage);

                if (!string.IsNullOrEmpty(stringValue))
                {
                    // bool.TryParse accepts true or false in any letter case; anything else falls
                    // back to true.
                    if (!bool.TryParse(stringValue,
                        out developerPackage))
                    {
                        developerPackage = true;
                    }
                }

                if (package.SelectSingleNode(XmlCompany) is XmlElement companyNode &&
                    !string.IsNullOrEmpty(companyNode.InnerText))
                {
                    company = companyNode.InnerText;

                    log(string.Format(CultureInfo.InvariantCulture,
                                      "Company definition found: {0}",
                                      company));
                }

                var nameNodes = package.SelectNodes(XmlName);
                if (nameNodes != null)
                {
                    foreach (var node in nameNodes)
                    {
                        if (!(node is XmlElement nameNode))
                        {
                            continue;
                        }

                        var cultureName = nameNode.GetAttribute(XmlCulture);
                        if (string.IsNullOrEmpty(cultureName) ||
                            string.IsNullOrEmpty(nameNode.InnerText))
                        {
                            continue;
                        }

                        // An unknown culture name makes the CultureInfo constructor throw, and
                        // nothing in this method catches it.
                        var culture = new CultureInfo(cultureName);
                        // A second name for the same culture empties the list and rejects the
                        // whole configuration instead of picking one.
                        if (packageNameList.ContainsKey(culture))
                        {
                            packageNameList.Clear();

                            log("ERROR: Import configuration file contains multiple package names for same culture '{0}'!",
                                culture);
                            return false;
                        }

                        packageNameList.Add(culture, nameNode.InnerText);
                    }
                }

                log(string.Format(CultureInfo.InvariantCulture,
                                  "{0} package name definition(s) found.",
                                  packageNameList.Count));

                // Display node values are stored as written; SetDisplayNode later splits them at @
                // into a path of nodes.
                var displayNodes = package.SelectNodes(XmlDisplayNodes);
                if (displayNodes != null)
                {
                    foreach (var node in displayNodes)
                    {
                        if (!(node is XmlElement displayNode))
                        {
                            continue;
                        }

                        var cultureName = displayNode.GetAttribute(XmlCulture);
                        if (string.IsNullOrEmpty(cultureName) ||
                            string.IsNullOrEmpty(displayNode.InnerText))
                        {
                            continue;
                        }

                        var culture = new CultureInfo(cultureName);
                        if (displayNodesList.ContainsKey(culture))
                        {
                            displayNodesList.Clear();

                            log("ERROR: Import configuration file contains multiple display nodes for same culture '{0}'!",
                                culture);
                            return false;
                        }

                        displayNodesList.Add(culture, displayNode.InnerText);
                    }
                }

                log(string.Format(CultureInfo.InvariantCulture,
                                  "{0} display node definition(s) found.",
                                  displayNodesList.Count));

                var additionalFileNodes =
                    package.SelectNodes(XmlAdditionalFile);

                if (additionalFileNodes != null)
                {
                    foreach (var additionalFileNode in additionalFileNodes)
                    {
                        if (!(additionalFileNode is XmlElement additionalFileElement))
                        {
                            continue;
                        }

                        var fileName =
                            additionalFileElement.GetAttribute(XmlName);

                        if (string.IsNullOrEmpty(fileName))
                        {
                            continue;
                        }

                        // The entry is added before its properties are read, so a file with no
                        // valid properties is still packaged. Properties lacking a Name or a Value
                        // are skipped.
                        var additionalFileForPackage =
                            new AdditionalFileForPackage(fileName);

                        additionalFilesForPackageList.Add(additionalFileForPackage);

                        var propertyNodes =
                            additionalFileElement.SelectNodes(XmlProperty);

                        if (propertyNodes == null)
                        {
                            continue;
                        }

                        foreach (var propertyNode in propertyNodes)
                        {
                            if (!(propertyNode is XmlElement propertyElement))
                            {
                                continue;
                            }

                            var propertyName =
                                propertyElement.GetAttribute(XmlName);

                            if (string.IsNullOrEmpty(propertyName))
                            {
                                continue;
                            }

                            var propertyValue =
                                propertyElement.GetAttribute(XmlValue);

                            if (string.IsNullOrEmpty(propertyValue))
                            {
                                continue;
                            }

                            additionalFileForPackage.AdditionalFileProperties.Add(
                                propertyName, propertyValue);
                        }
                    }
                }
            }

            // File elements without a Name attribute are skipped silently, so the logged count
            // above can exceed the number of entries.
            foreach (var node in fileNodes)
            {
                if (!(node is XmlElement fileElement))
                {
                    continue;
                }

                var fileName = fileElement.GetAttribute(XmlName);
                if (string.IsNullOrEmpty(fileName))
                {
                    continue;
                }

                var importFileData = new ImportFileData
                {
                    FileNameAttributeValue = fileName
                };

                importFileDataList.Add(importFileData);

                log(string.Format(CultureInfo.InvariantCulture,
                                  "Import file: {0}",
                                  fileName));

                if (fileElement.HasChildNodes)
                {
                    var ioddNodes = fileElement.SelectNodes(XmlIodd);
                    if (ioddNodes != null)
                    {
                        foreach (var ioddNode in ioddNodes)
                        {
                            if (!(ioddNode is XmlElement ioddElement))
                            {
                                continue;
                            }

                            var ioddDirectory =
                                ioddElement.GetAttribute(XmlDirectory);

                            if (string.IsNullOrEmpty(ioddDirectory))
                            {
                                log("ERROR: Iodd directory attribute value is null or empty!");
                                return false;
                            }

                            log(string.Format(CultureInfo.InvariantCulture,
                                              "Iodd directory: {0}",
                                              ioddDirectory));

                            if (importFileData.IoddDirectoryAttributes == null)
                            {
                                importFileData.IoddDirectoryAttributes = new List<string>();
                            }

                            // The same Directory twice within one File rejects the configuration;
                            // the same directory under different File elements is allowed.
                            if (importFileData.IoddDirectoryAttributes.Contains(ioddDirectory))
                            {
                                log("ERROR: Iodd from directory " + ioddDirectory + " already added!");
                                return false;
                            }

                            importFileData.IoddDirectoryAttributes.Add(ioddDirectory);

                            // CfgFile is optional. When present it is stored under the IODD
                            // directory name so later steps can pair it with that IODD.
                            var cfgFileAttributeValue =
                                ioddElement.GetAttribute(XmlCfgFile);

                            if (string.IsNullOrEmpty(cfgFileAttributeValue))
                            {
                                continue;
                            }

                            log(string.Format(CultureInfo.InvariantCulture,
                                              "Cfg file: {0}",
                                              cfgFileAttributeValue));

                            if (importFileData.CfgFileAttributes == null)
                            {
                                importFileData.CfgFileAttributes = new Dictionary<string, string>();
                            }

                            if (importFileData.CfgFileAttributes.ContainsKey(ioddDirectory))
                            {
                                log("ERROR: Cfg file for Iodd directory " + ioddDirectory + " already added!");
                                return false;
                            }

                            importFileData.CfgFileAttributes.Add(ioddDirectory,
                                                                 cfgFileAttributeValue);
                        }
                    }
                }
            }

            // OK is logged only when names were found, but true is returned either way; DoImport
            // checks the name list itself.
            if (0 < fileNodes.Count && 0 < packageNameList.Count)
            {
                log("OK");
                log("");
            }

            return true;
        }

        /// <summary>
        /// Resolves every configured name against the configuration's folder and fills the FileInfo
        /// and DirectoryInfo fields of each entry. It also copies the main documents with their
        /// string tables and data files into the temporary folder. Returns false at the first
        /// missing file or directory, leaving earlier entries already resolved and copied.
        /// </summary>
        private static bool EvaluateFilesAndDirectories(DirectoryInfo directory,
                                                 IList<ImportFileData> importFileDataList,
                                                 IList<AdditionalFileForPackage> additionalFilesForPackageList)
        {
            log("---------------------------------------------------------------------------------------------------");
            log("Locating main document and string table files...");
            log("");

            foreach (var importFileData in importFileDataList)
            {
                var lxdFilePath =
                    Path.Combine(directory.FullName, importFileData.FileNameAttributeValue);

                if (!File.Exists(lxdFilePath))
                {
                    log("File not found '" + lxdFilePath + "'!");
                    return false;
                }

                importFileData.SourceLxdMainDocumentFile =
                    new FileInfo(lxdFilePath);

                log("LXD main document file " + importFileData.SourceLxdMainDocumentFile.FullName + " located");

                // The copy keeps only the file name, so two entries with the same name in
                // different subfolders land on the same temporary path and the later one
                // overwrites the earlier.
                importFileData.TempImportLxdMainDocumentFile =
                    importFileData.SourceLxdMainDocumentFile.CopyTo(
                        Path.Combine(tempDirectory.FullName,
                        importFileData.SourceLxdMainDocumentFile.Name), true);

                // Identification runs on the source path, so string tables and data files are
                // found relative to the original document and copied next to the temporary one.
                IdentifyAndCopyStringTablesAndDataFiles(
                    importFileData.SourceLxdMainDocumentFile,
                    importFileData.TempImportLxdMainDocumentFile);

                if (importFileData.IoddDirectoryAttributes == null)
                {
                    continue;
                }

                foreach (var ioddDirectoryName in importFileData.IoddDirectoryAttributes)
                {
                    var ioddDirectoryPath =
                        Path.Combine(directory.FullName, ioddDirectoryName);

                    if (!Directory.Exists(ioddDirectoryPath))
                    {
                        log("ERROR: Iodd directory not found '" + ioddDirectoryPath + "'!");
                        return false;
                    }

                    var ioddDirectory = new DirectoryInfo(ioddDirectoryPath);

                    if (importFileData.SourceIoddDirectories == null)
                    {
                        importFileData.SourceIoddDirectories =
                            new Dictionary<string, DirectoryInfo>();
                    }

                    // Add cannot meet a duplicate key here because LoadLxdImportConfiguration
                    // already rejects a repeated directory within one file entry.
                    importFileData.SourceIoddDirectories.Add(
                        ioddDirectoryName, ioddDirectory);

                    if (importFileData.CfgFileAttributes == null ||
                        !importFileData.CfgFileAttributes.TryGetValue(
                            ioddDirectoryName,
                            out var cfgFileAttributeValue))
                    {
                        continue;
                    }

                    var cfgFilePath =
                        Path.Combine(directory.FullName, cfgFileAttributeValue);

                    if (!File.Exists(cfgFilePath))
                    {
                        log("ERROR: Cfg file not found '" + cfgFilePath + "'!");
                        return false;
                    }

                    if (importFileData.SourceCfgFiles == null)
                    {
                        importFileData.SourceCfgFiles = new Dictionary<string, FileInfo>();
                    }

                    var cfgFileInfo =
                        new FileInfo(cfgFilePath);

                    importFileData.SourceCfgFiles.Add(ioddDirectoryName, cfgFileInfo);
                }
            }

            log("OK");
            log("");

            log("---------------------------------------------------------------------------------------------------");
            log("Locating additional files...");
            log("");

            // Additional files are resolved only after all file entries succeeded; each gets the
            // FileInfo that CreatePackage later adds as a module.
            foreach (var additionalFile in additionalFilesForPackageList)
            {
                var additionalFilePath =
                    Path.Combine(directory.FullName,
                    additionalFile.FileNameAttributeValue);

                if (!File.Exists(additionalFilePath))
                {
                    log("File not found '" + additionalFilePath + "'!");
                    return false;
                }

                additionalFile.AdditionalFile =
                    new FileInfo(additionalFilePath);

                log("Additional file " + additionalFile.AdditionalFile.FullName + " located");
            }

            log("OK");
            log("");

            return true;
        }

        /// <summary>
        /// Copies the string tables and data files of a main document into the folder of its
        /// temporary copy. Each string table goes into a subfolder named after its culture, such as
        /// de-DE. Every data file goes into a subfolder named after the main document without
        /// extension. Missing source files are skipped and existing targets are overwritten.
        /// </summary>
        private static void IdentifyAndCopyStringTablesAndDataFiles(
            FileInfo sourceLxdMainDocumentFile,
            FileInfo destinationLxdMainDocumentFile)
        {
            var destinationDirectory = destinationLxdMainDocumentFile.DirectoryName;

            if (destinationDirectory == null)
            {
                return;
            }

            // Identification may yield null; the null-conditional checks below then skip every
            // block.
            var lxdFileStructure =
                LXDFileStructure.IdentifyLXDFileStructure(
                    sourceLxdMainDocumentFile.FullName);

            if (lxdFileStructure?.StringTablePathList != null)
            {
                foreach (var cultureInfo in lxdFileStructure.StringTablePathList.Keys)
                {
                    var stringTablePath =
                        lxdFileStructure.StringTablePathList[cultureInfo];

                    if (stringTablePath == null)
                    {
                        continue;
                    }

                    // All three kinds of string tables share the culture folder, so a later file
                    // with the same name overwrites an earlier one.
                    var stringTableDirectory =
                        Path.Combine(destinationDirectory, cultureInfo.ToString());

                    if (!Directory.Exists(stringTableDirectory))
                    {
                        Directory.CreateDirectory(stringTableDirectory);
                    }

                    var stringTableFilePath =
                        Path.Combine(stringTableDirectory,
                        Path.GetFileName(stringTablePath));

                    if (File.Exists(stringTablePath))
                    {
                        File.Copy(stringTablePath, stringTableFilePath, true);
                    }
                }
            }

            if (lxdFileStructure?.ShortTxtStringTablePathList != null)
            {
                foreach (var cultureInfo in lxdFileStructure.ShortTxtStringTablePathList.Keys)
                {
                    var stringTablePath =
                        lxdFileStructure.ShortTxtStringTablePathList[cultureInfo];

                    if (stringTablePath == null)
                    {
                        continue;
                    }

                    var stringTableDirectory =
                        Path.Combine(destinationDirectory, cultureInfo.ToString());

                    if (!Directory.Exists(stringTableDirectory))
                    {
                        Directory.CreateDirectory(stringTableDirectory);
                    }

                    var stringTableFilePath =
                        Path.Combine(stringTableDirectory,
                        Path.GetFileName(stringTablePath));

                    if (File.Exists(stringTablePath))
                    {
                        File.Copy(stringTablePath, stringTableFilePath, true);
                    }
                }
            }

            if (lxdFileStructure?.SimpleTxtStringTablePathList != null)
            {
                foreach (var cultureInfo in lxdFileStructure.SimpleTxtStringTablePathList.Keys)
                {
                    var stringTablePath =
                        lxdFileStructure.SimpleTxtStringTablePathList[cultureInfo];

                    if (stringTablePath == null)
                    {
                        continue;
                    }

                    var stringTableDirectory =
                        Path.Combine(destinationDirectory, cultureInfo.ToString());

                    if (!Directory.Exists(stringTableDirectory))
                    {
                        Directory.CreateDirectory(stringTableDirectory);
                    }

                    var stringTableFilePath =
                        Path.Combine(stringTableDirectory,
                        Path.GetFileName(stringTablePath));

                    if (File.Exists(stringTablePath))
                    {
                        File.Copy(stringTablePath, stringTableFilePath, true);
                    }
                }
            }

            if (lxdFileStructure?.DataFilePathList != null)
            {
                foreach (var dataFilePath in lxdFileStructure.DataFilePathList)
                {
                    var dataFileDirectory =
                        Path.Combine(destinationDirectory,
                        lxdFileStructure.MainDocumentNameWithoutExtension);

                    if (!Directory.Exists(dataFileDirectory))
                    {
                        Directory.CreateDirectory(dataFileDirectory);
                    }

                    var dataFilePathInDirectory =
                        Path.Combine(dataFileDirectory,
                        Path.GetFileName(dataFilePath));

                    if (File.Exists(dataFilePath))
                    {
                        File.Copy(dataFilePath, dataFilePathInDirectory, true);
                    }
                }
            }
        }

        /// <summary>
        /// Identifies a file structure from each temporary main document and logs what it found. A
        /// null identification skips the entry. An exception is logged and drops the entry only if
        /// it occurs before the structure is added; one thrown while logging afterwards leaves it
        /// in the list.
        /// </summary>
        private static IList<LXDFileStructure> IdentifyLxdFileStructuresForImport(
            IList<ImportFileData> importFileDataList)
        {
            log("---------------------------------------------------------------------------------------------------");
            log("Identifying LXD file structures for import...");
            log("");

            var lxdFileStructureList = new List<LXDFileStructure>();

            foreach (var importFileData in importFileDataList)
            {
                try
                {
                    // Identification uses the temporary copy, which already has the string tables,
                    // data files and IODD archives beside it.
                    var lxdFileStructure =
                        LXDFileStructure.IdentifyLXDFileStructure(
                            importFileData.TempImportLxdMainDocumentFile.FullName);

                    if (lxdFileStructure == null)
                    {
                        continue;
                    }

                    lxdFileStructureList.Add(lxdFileStructure);

                    log("File structure related to '" + lxdFileStructure.MainDocumentName + "' identified");

                    log("Main document:");
                    log("\t{0}\t",
                        lxdFileStructure.MainDocumentName
                    );
                    // The logged time is that of the source document, not of the temporary copy.
                    log("\t(last modified on: {0})",
                        importFileData.SourceLxdMainDocumentFile.LastWriteTimeUtc.ToString(
                            "r", DateTimeFormatInfo.InvariantInfo));

                    if (0 < lxdFileStructure.StringTablePathList.Count)
                    {
                        log("{0} string table document(s) identified:",
                            lxdFileStructure.StringTablePathList.Count);

                        foreach (var stringTablePath in lxdFileStructure.StringTablePathList.Values)
                        {
                            var stringTableFile =
                                new FileInfo(stringTablePath);

                            // Refresh loads current attributes; for a file that does not exist,
                            // LastWriteTimeUtc reports a fixed default instead of throwing.
                            stringTableFile.Refresh();

                            log("\t{0}\t",
                                stringTableFile.FullName
                            );
                            log("\t(last modified on: {0})",
                                stringTableFile.LastWriteTimeUtc.ToString("r",
                                    DateTimeFormatInfo.InvariantInfo));
                        }
                    }
                    else
                    {
                        log("No string table document identified.");
                    }

                    if (0 < lxdFileStructure.ShortTxtStringTablePathList.Count)
                    {
                        log("{0} short text string table document(s) identified:",
                            lxdFileStructure.ShortTxtStringTablePathList.Count);

                        foreach (var stringTablePath in lxdFileStructure.ShortTxtStringTablePathList.Values)
                        {
                            var stringTableFile =
                                new FileInfo(stringTablePath);

                            stringTableFile.Refresh();

                            log("\t{0}\t",
                                stringTableFile.FullName
                            );
                            log("\t(last modified on: {0})",
                                stringTableFile.LastWriteTimeUtc.ToString("r",
                                    DateTimeFormatInfo.InvariantInfo));
                        }
                    }
                    else
                    {
                        log("No short text string table document identified.");
                    }

                    if (0 < lxdFileStructure.SimpleTxtStringTablePathList.Count)
                    {
                        log("{0} simple text string table document(s) identified:",
                            lxdFileStructure.SimpleTxtStringTablePathList.Count);

                        foreach (var stringTablePath in lxdFileStructure.SimpleTxtStringTablePathList.Values)
                        {
                            var stringTableFile =
                                new FileInfo(stringTablePath);

                            stringTableFile.Refresh();

                            log("\t{0}\t",
                                stringTableFile.FullName
                            );
                            log("\t(last modified on: {0})",
                                stringTableFile.LastWriteTimeUtc.ToString("r",
                                    DateTimeFormatInfo.InvariantInfo));
                        }
                    }
                    else
                    {
                        log("No simple text string table document identified.");
                    }

                    if (0 < lxdFileStructure.DataFilePathList.Count)
                    {
                        log("{0} simple text string table document(s) identified:",
                            lxdFileStructure.DataFilePathList.Count);

                        foreach (var stringTablePath in lxdFileStructure.DataFilePathList)
                        {
                            var dataFile =
                                new FileInfo(stringTablePath);

                            dataFile.Refresh();

                            log("\t{0}\t",
                                dataFile.FullName
                            );
                            log("\t(last modified on: {0})",
                                dataFile.LastWriteTimeUtc.ToString("r",
                                    DateTimeFormatInfo.InvariantInfo));
                        }
                    }
                    else
                    {
                        log("No data file identified.");
                    }
                }
                catch (Exception exception)
                {
                    // The failure is only logged and the loop goes on with the next entry.
                    log(exception.Message);
                    log(exception.Source);
                    log(exception.StackTrace);
                    log("");
                }

                log("");
            }

            log(string.Format(CultureInfo.InvariantCulture,
                              "{0} file structures identified.",
                              lxdFileStructureList.Count));

            log("OK");
            log("");

            return lxdFileStructureList;
        }

        /// <summary>
        /// Validates each structure against the LXD schema, reads its main document and requires a
        /// device document with a non-empty EncodedType not used by an earlier structure. Any
        /// failure clears the result and returns it empty, so callers get either all structures
        /// with their parsed documents or none. A missing schema also yields an empty result.
        /// </summary>
        private static IDictionary<LXDFileStructure, LXD> ValidateLxdFileStructure(
            IEnumerable<LXDFileStructure> identifiedLxdFileStructureList)
        {
            log("---------------------------------------------------------------------------------------------------");
            log("Starting LXD validation...");
            log("");

            var validatedLxdFileStructureList = new Dictionary<LXDFileStructure, LXD>();

            // The entry assembly locates the fallback schema; without one this method throws
            // instead of returning an empty result.
            var executablePath = System.Reflection.Assembly.GetEntryAssembly()?.Location;

            if (executablePath == null)
            {
                throw new Exception("Error while determining assembly location");
            }

            // LXD.xsd in the cached current directory wins; the entry assembly's folder is tried
            // only when it is absent there.
            var schemaPath =
                Path.Combine(CurrentDirectory.FullName, "LXD.xsd");

            if (!File.Exists(schemaPath))
            {
                schemaPath = Path.Combine(Path.GetDirectoryName(executablePath), "LXD.xsd");
            }

            if (string.IsNullOrEmpty(schemaPath))
            {
                log("LXD schema path is empty - validation aborted!");
                return validatedLxdFileStructureList;
            }

            if (!File.Exists(schemaPath))
            {
                log("LXD schema not found - validation aborted!");
                return validatedLxdFileStructureList;
            }

            log("Loading LXD schema...");

            // A null schema returns the empty result without a log line of its own.
            var xmlSchema = LXDValidator.LoadXmlSchema(schemaPath);

            if (xmlSchema == null)
            {
                return validatedLxdFileStructureList;
            }

            foreach (var lxdFileStructure in identifiedLxdFileStructureList)
            {
                log("Validating file structure related to '" + lxdFileStructure.MainDocumentName + "'...");

                // validate file structure
                var validationException =
                    LXDFileStructure.ValidateWithExceptionResult(lxdFileStructure, xmlSchema, true);

                if (validationException != null)
                {
                    var text =
                        "File structure related to '" + lxdFileStructure.MainDocumentNameWithoutExtension +
                        "' is invalid!";

                    log(text);

                    // The validation message may span several lines; each non-empty line is logged
                    // on its own.
                    var messageLines = validationException.Message.Split(new[] { "\n" },
                        StringSplitOptions.RemoveEmptyEntries);

                    foreach (var messageLine in messageLines)
                    {
                        log(messageLine);
                    }

                    log("");

                    validatedLxdFileStructureList.Clear();
                    return validatedLxdFileStructureList;
                }

                // if LXD valid, then check also, if there is already an LXD for the same device available
                var lxdReader = new LXDReader();

                LXD lxd;
                try
                {
                    lxd =
                        lxdReader.Read(lxdFileStructure.MainDocumentPath);
                }
                catch (Exception readerException)
                {
                    log("Error while reading '" + lxdFileStructure.MainDocumentName + "': " +
                        readerException.Message);

                    validatedLxdFileStructureList.Clear();
                    return validatedLxdFileStructureList;
                }

                // Only device documents are accepted, since the EncodedType checked below lives
                // under Device.
                if (!lxd.IsDeviceDocument)
                {
                    log(
                        "Main document is not a device document! File structure will be ignored!");

                    validatedLxdFileStructureList.Clear();
                    return validatedLxdFileStructureList;
                }

                // EncodedType keys both the duplicate check and the template lookup, so it must be
                // present.
                if (lxd.Device.Identity?.LanrovelSoftwareIdentification == null ||
                    string.IsNullOrEmpty(lxd.Device.Identity.LanrovelSoftwareIdentification.EncodedType))
                {
                    log(
                        "Incomplete identification data (EncodedType) in main document! File structure will be ignored!");

                    validatedLxdFileStructureList.Clear();
                    return validatedLxdFileStructureList;
                }

                // ensure there is no file structure with same device EncodedType already available
                var lxdEncodedType = string.Empty;

                // Linear search over the documents already accepted, comparing EncodedType
                // ordinally and case-sensitively. Values differing only in case count as
                // different.
                foreach (var validatedLxd in validatedLxdFileStructureList.Values)
                {
                    if (validatedLxd.Device.Identity.LanrovelSoftwareIdentification.EncodedType.Equals(
                        lxd.Device.Identity.LanrovelSoftwareIdentification.EncodedType))
                    {
                        lxdEncodedType =
                            validatedLxd.Device.Identity.LanrovelSoftwareIdentification.EncodedType;

                        break;
                    }
                }

                if (!string.IsNullOrEmpty(lxdEncodedType))
                {
                    log("There is more than one LXD document with same 'EncodedType' ({0})!", lxdEncodedType);
                    validatedLxdFileStructureList.Clear();
                    return validatedLxdFileStructureList;
                }

                validatedLxdFileStructureList.Add(lxdFileStructure, lxd);
            }

            log(string.Format(CultureInfo.InvariantCulture,
                              "{0} file structure(s) validated.",
                              validatedLxdFileStructureList.Count));

            log("OK");
            log("");

            return validatedLxdFileStructureList;
        }

        /// <summary>
        /// For each validated document, makes its StrategyList match the template for its
        /// EncodedType and assigns a PDBID if it has none. The main document is saved and backed up
        /// only when something changed. A missing template empties the result and stops; a failed
        /// save drops only that structure.
        /// </summary>
        private static IList<LXDFileStructure> CheckAndUpdateIfNeeded(
            IEnumerable<KeyValuePair<LXDFileStructure, LXD>>
                validatedLxdFileStructureList, FileInfo lxdImportDefinitionFileInfo,
           DirectoryInfo subDirectoryInfo)
        {
            log("---------------------------------------------------------------------------------------------------");
            log("Checking StrategyList and PDB Id...");
            log("");

            var updatedLxdFileStructureList = new List<LXDFileStructure>();

            foreach (var fileStructure in validatedLxdFileStructureList)
            {
                var lxdFileStructure = fileStructure.Key;

                var lxdDocument = fileStructure.Value;

                log("Checking '{0}'...",
                    lxdFileStructure.MainDocumentPath
                );

                var strategyListModified = false;

                // check and update strategy list
                var strategyListTemplate =
                    GetStrategyListTemplate(lxdImportDefinitionFileInfo, lxdDocument,
                                            out var strategyListTemplateFile);

                // The template file beside the import configuration is reloaded for every
                // document; null means it is missing, empty or has no match.
                if (strategyListTemplate == null)
                {
                    updatedLxdFileStructureList.Clear();
                    return updatedLxdFileStructureList;
                }

                if (lxdDocument.Device.StrategyList != null)
                {
                    log("LXD main document already contains StrategyList.");

                    // The comparison ignores order. Any difference in strategy or implementation
                    // names triggers a full rebuild from the template.
                    if (!CompareStrategyList(strategyListTemplate, lxdDocument))
                    {
                        log("StrategyList differs from template. Starting update");

                        UpdateStrategyList(strategyListTemplateFile, strategyListTemplate,
                            lxdDocument);

                        strategyListModified = true;
                    }
                    else
                    {
                        log("Existing StrategyList is identical with template. No update needed.");
                    }
                }
                else
                {
                    log("StrategyList is missing. Starting creation...");

                    UpdateStrategyList(strategyListTemplateFile, strategyListTemplate,
                        lxdDocument);

                    strategyListModified = true;
                }

                // check and update PDB id
                var pdbIdModified = false;

                // Created so the PDBID check below has an element to read and write.
                if (lxdDocument.DescriptionInformation == null)
                {
                    log("Creating DescriptionInformation...");

                    lxdDocument.CreateChild<LXDDescriptionInfo>("DescriptionInformation");
                }

                if (string.IsNullOrEmpty(lxdDocument.DescriptionInformation.PDBID))
                {
                    // Waiting over a second before reading the clock keeps PDBIDs of documents
                    // processed one after another distinct, since the id resolves only to whole
                    // seconds.
                    Thread.Sleep(1100);

                    var now = DateTime.UtcNow;

                    // PDB followed by day, month, four-digit year, hour, minute and second in UTC,
                    // each zero-padded: 17 characters. At 9:05:03 the last six are 090503.
                    lxdDocument.DescriptionInformation.PDBID =
                        "PDB" +
                        now.Day.ToString(
                                CultureInfo.InvariantCulture).PadLeft(
                                2, '0') +
                        now.Month.ToString(
                                CultureInfo.InvariantCulture).PadLeft(
                                2, '0') +
                        now.Year.ToString(
                            CultureInfo.InvariantCulture).PadLeft(
                            4, '0') +
                        now.Hour.ToString(
                                CultureInfo.InvariantCulture).PadLeft(
                                2, '0') +
                        now.Minute.ToString(
                                CultureInfo.InvariantCulture).PadLeft(
                                2, '0') +
                        now.Second.ToString(
                                CultureInfo.InvariantCulture).PadLeft(
                                2, '0');

                    log("PDBID set to {0}",
                        lxdDocument.DescriptionInformation.PDBID
                    );

                    pdbIdModified = true;
                }

                if (!pdbIdModified)
                {
                    log("PDBID already exists. No update needed.");
                }

                // Unchanged documents are neither rewritten nor backed up.
                if ((strategyListModified || pdbIdModified) &&
                    !SaveAndBackupLxd(lxdFileStructure, lxdDocument, subDirectoryInfo))
                {
                    log("Error while saving modified LXD file structure related to '{0}'",
                        lxdFileStructure.MainDocumentName);

                    log("");
                    // A failed save only skips this structure; the others continue and may still
                    // be packaged.
                    continue;
                }

                updatedLxdFileStructureList.Add(lxdFileStructure);

                log("");
            }

            log("OK");
            log("");

            return updatedLxdFileStructureList;
        }

        /// <summary>
        /// Builds the package's main name from the en-US name when present, otherwise from the
        /// first key the dictionary yields. Developer packages wrap it as Developer package: name
        /// [time UTC], with the import time in the invariant general date and time format. With no
        /// names at all, the result is Developer package.
        /// </summary>
        private static string GetDefaultPackageName(IDictionary<CultureInfo, string>
                                             packageNameList,
                                         bool developerPackage)
        {
            var cultureInfo = new CultureInfo("en-US");
            if (developerPackage)
            {
                if (packageNameList.TryGetValue(cultureInfo, out var name))
                {
                    return string.Format(
                        CultureInfo.InvariantCulture, "Developer package: {0} [{1} UTC]",
                        name, importTime);
                }

                // Returns on its first key, so the loop just takes the first entry when en-US is
                // absent.
                foreach (var culture in packageNameList.Keys)
                {
                    return string.Format(
                        CultureInfo.InvariantCulture, "Developer package: {0} [{1} UTC]",
                        packageNameList[culture], importTime);
                }
            }

            if (packageNameList.TryGetValue(cultureInfo, out var value))
            {
                return string.Format(
                    CultureInfo.InvariantCulture, "{0}",
                    value);
            }

            foreach (var culture in packageNameList.Keys)
            {
                return string.Format(
                    CultureInfo.InvariantCulture, "{0}",
                    packageNameList[culture]);
            }

            return "Developer package";
        }

        /// <summary>
        /// Sets the manifest's content, install strategy, per-culture names, version, company and
        /// display nodes. It then replaces the modules with the LDP and each additional file. Any
        /// exception is logged and yields false; the manifest may already be partly updated by
        /// then.
        /// </summary>
        private static bool CreatePackage(LPK package, string ldpPath,
            IDictionary<CultureInfo, string> packageNameList,
            IDictionary<CultureInfo, string> displayNodesList,
            LDP ldp, bool developerPackage, IList<AdditionalFileForPackage> additionalFilesForPackageList,
            string company)
        {
            log("---------------------------------------------------------------------------------------------------");
            log("Starting packaging...");
            log("");

            var success = true;

            try
            {
                package.PackageManifest.Content = "DeviceDescription";
                package.PackageManifest.InstallStrategyName = "DeviceDescriptionStrategy";

                package.PackageManifest.PackageName.Text = GetDefaultPackageName(packageNameList,
                    developerPackage);

                // Each culture gets its name in the same form as the default, so developer names
                // carry the same import time in every language.
                foreach (var culture in packageNameList.Keys)
                {
                    string packageName;
                    if (developerPackage)
                    {
                        packageName = string.Format(
                            CultureInfo.InvariantCulture, "Developer package: {0} [{1} UTC]",
                            packageNameList[culture],
                            importTime);
                    }
                    else
                    {
                        packageName = string.Format(
                            CultureInfo.InvariantCulture, "{0}",
                            packageNameList[culture]);
                    }

                    log("Package name ({0}): {1}",
                        culture, packageName);

                    package.PackageManifest.SetPackageName(packageName, culture);
                }

                package.PackageManifest.Version =
                    new Version(package.PackageManifest.Version.Major,
                                package.PackageManifest.Version.Minor + 1);

                // The minor version was just raised by one, so 2.3 becomes 2.4; a package that has
                // never been saved is reset to 1.0 instead.
                if (!package.IsSaved)
                {
                    package.PackageManifest.Version = new Version(1, 0);
                }

                log("Package version: {0}", package.PackageManifest.Version);

                package.PackageManifest.Company = !string.IsNullOrEmpty(company) ? company : null;

                if (package.PackageManifest.Company != null)
                {
                    log("Company: {0}",
                        package.PackageManifest.Company);
                }

                // Must come after the names, because the fallback display nodes are derived from
                // the PackageName text set above.
                SetDisplayNode(package, developerPackage, displayNodesList);

                package.ClearModules();

                var packageManager =
                    SystemManager.GetService<IPackageManager>();

                var ldpFile =
                    new FileInfo(ldpPath);

                // The LDP module takes the LDP's own version, which CreateLdp sets to 1.0.0.0.
                packageManager.AddModule(package, ldpFile, ldp.Version);

                log("Package module added: {0}", ldpFile.Name);

                if (additionalFilesForPackageList != null &&
                    0 < additionalFilesForPackageList.Count)
                {
                    foreach (var additionalFile in additionalFilesForPackageList)
                    {
                        var module =
                            packageManager.AddModule(package, additionalFile.AdditionalFile,
                                                     new Version(1, 0, 0, 0));

                        log("Package module added: {0}", additionalFile.AdditionalFile.Name);

                        if (additionalFile.AdditionalFileProperties == null)
                        {
                            continue;
                        }

                        foreach (var property in additionalFile.AdditionalFileProperties.Keys)
                        {
                            if (string.IsNullOrEmpty(property))
                            {
                                continue;
                            }

                            var propertyValue =
                                additionalFile.AdditionalFileProperties[property];

                            if (string.IsNullOrEmpty(propertyValue))
                            {
                                continue;
                            }

                            module.Properties.Add(property, propertyValue);

                            log("Package module property added: {0}={1}",
                                property, propertyValue);
                        }

                        // The first additional file with a .lsp extension, in any letter case,
                        // adds InstallGuid=true to the manifest; later ones find the property and
                        // skip.
                        if (!additionalFile.AdditionalFile.Extension.ToUpperInvariant()
                            .EndsWith(".LSP") || package.PackageManifest.Properties.Contains(
                                "InstallGuid"))
                        {
                            continue;
                        }

                        package.PackageManifest.Properties.Add("InstallGuid", "true");
                    }
                }
            }
            catch (Exception exception)
            {
                var text =
                    "Error while creating LPK: " + exception.Message;

                log(text);

                log("");

                success = false;
            }

            if (success)
            {
                log("Package Id: {0}",
                    package.PackageManifest.IdString
                );
                log("Package version: {0}",
                    package.PackageManifest.Version
                );

                if (package.PackageManifest.Company != null)
                {
                    log("Company: {0}",
                        package.PackageManifest.Company
                    );
                }

                log("Packaging finished successfully");
                log("OK");
            }

            log("");

            return success;
        }

        /// <summary>
        /// Deletes each recorded temporary file that still exists, logging but ignoring failures,
        /// then deletes the "T" folder with its content. When nothing was recorded it returns at
        /// once, leaving the folder to the cleanup in DoImport.
        /// </summary>
        private static void RemoveTemporaryFiles()
        {
            if (listOfTemporaryFilePaths == null ||
                listOfTemporaryFilePaths.Count == 0)
            {
                return;
            }

            log("---------------------------------------------------------------------------------------------------");
            log("Removing temporary files:...");
            log("");

            foreach (var file in listOfTemporaryFilePaths)
            {
                if (!File.Exists(file))
                {
                    continue;
                }

                try
                {
                    log("Deleting:");
                    log("\t{0}", Path.GetFileName(file)
                    );

                    File.Delete(file);
                }
                catch
                {
                    log("Error while removing temporary file: {0}",
                        file
                    );
                }
            }

            // Recursive deletion; unlike the file loop above, a failure here is not caught.
            tempDirectory.Delete(true);

            log("OK");

            log("");
        }

        /// <summary>
        /// Loads an RSA key pair from XML whose root is either SignatureKey, wrapping the key XML
        /// with an optional Id attribute, or RSAKeyValue itself. Returns false on any exception.
        /// That includes a file without private key parts, since ExportParameters(true) needs them;
        /// rsaParameters then stays empty.
        /// </summary>
        private static bool ReadSignatureKeyInfoFromXml(string filePath,
                                                        out RSAParameters rsaParameters, out string signatureKeyId)
        {
            rsaParameters = new RSAParameters();
            signatureKeyId = string.Empty;
            try
            {
                signatureKeyId = null;
                var rsa = new RSACryptoServiceProvider();

                var sr = new StreamReader(filePath,
                                          Encoding.UTF8);

                var xmlDocument = new XmlDocument();
                xmlDocument.Load(sr);
                sr.Close();

                if (xmlDocument.DocumentElement == null)
                {
                    throw new ApplicationException("Missing document element!");
                }

                // The wrapper's InnerXml is the key XML that FromXmlString expects.
                if (xmlDocument.DocumentElement.Name.Equals("SignatureKey"))
                {
                    // skip SignatureKey root tag
                    var signatureData = xmlDocument.DocumentElement.InnerXml;

                    rsa.FromXmlString(signatureData);

                    if (xmlDocument.DocumentElement.HasAttribute("Id"))
                    {
                        signatureKeyId = xmlDocument.DocumentElement.GetAttribute("Id");
                    }
                }
                else if (xmlDocument.DocumentElement.Name.Equals("RSAKeyValue"))
                {
                    // For a bare RSAKeyValue root, the whole file text is passed to FromXmlString,
                    // so the file is read a second time.
                    sr = new StreamReader(filePath,
                                          Encoding.UTF8);
                    var signatureData = sr.ReadToEnd();
                    rsa.FromXmlString(signatureData);
                    sr.Close();
                }
                else
                {
                    throw new ApplicationException("Unexpected format of signature key file!");
                }

                rsaParameters = rsa.ExportParameters(true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Searches StrategyListTemplates.xml beside the import configuration, in document order,
        /// through the root's child elements. It returns the StrategyList of the first child whose
        /// EncodedType pattern matches the document's EncodedType and which holds exactly one
        /// StrategyList at any depth. Returns null when nothing qualifies; a template file that
        /// cannot be parsed throws out of this method.
        /// </summary>
        private static XmlElement GetStrategyListTemplate(FileInfo lxdImportDefinitionFileInfo,
                                                          LXD lxd, out FileInfo strategyListTemplateFile)
        {
            strategyListTemplateFile =
                new FileInfo(Path.Combine(lxdImportDefinitionFileInfo.Directory
                    .FullName, "StrategyListTemplates.xml"));

            if (!strategyListTemplateFile.Exists)
            {
                log("File with StrategyList templates not found - aborted!");
                log("");
                return null;
            }

            log("Loading StrategyList template file:");

            log("\t{0}",
                strategyListTemplateFile.FullName
            );

            log("\t(last modified on: {0})",
                strategyListTemplateFile.LastWriteTimeUtc.ToString("r", DateTimeFormatInfo.InvariantInfo));

            var xmlDocument = new XmlDocument();
            xmlDocument.Load(strategyListTemplateFile.FullName);

            if (xmlDocument.DocumentElement == null ||
                xmlDocument.DocumentElement.ChildNodes.Count == 0)
            {
                log("StrategyList template file is empty - aborted!");
                log("");
                return null;
            }

            // Only element children of the root are considered; comments or text between them
            // are skipped.
            foreach (var element in xmlDocument.DocumentElement.ChildNodes.OfType<XmlElement>())
            {
                var encodedType =
                    element.GetAttribute("EncodedType");

                // The attribute is used as an unanchored regular expression, so ABC matches an
                // EncodedType such as xABCy. A matching child with zero or several StrategyList
                // elements is passed over and the search goes on.
                if (string.IsNullOrEmpty(encodedType) ||
                    !new System.Text.RegularExpressions.Regex(encodedType).IsMatch(
                        lxd.Device.Identity.LanrovelSoftwareIdentification.EncodedType))
                {
                    continue;
                }

                var strategyLists =
                    element.GetElementsByTagName("StrategyList");

                if (strategyLists.Count == 1)
                {
                    log("Matching StrategyList template found.");
                    return strategyLists[0] as XmlElement;
                }
            }

            log("No matching StrategyList template found for EncodedType='{0}'!",
                lxd.Device.Identity.LanrovelSoftwareIdentification.EncodedType);

            log("");

            return null;
        }

        /// <summary>
        /// True only when the document's strategies and the template's named strategies form the
        /// same set by name and each pair has the same implementation names; order is ignored.
        /// Template children without a Name are skipped in both passes.
        /// </summary>
        private static bool CompareStrategyList(XmlElement strategyListTemplate, LXD lxd)
        {
            foreach (var strategy in lxd.Device.StrategyList.Strategies)
            {
                XmlElement xmlStrategy = null;

                foreach (var element in strategyListTemplate.ChildNodes.OfType<XmlElement>())
                {
                    var value = element.GetAttribute(XmlName);

                    if (string.IsNullOrEmpty(value) ||
                        !value.Equals(strategy.Name))
                    {
                        continue;
                    }

                    xmlStrategy = element;
                    break;
                }

                if (xmlStrategy == null)
                {
                    return false;
                }

                if (!CompareImplementationNames(strategy, xmlStrategy))
                {
                    return false;
                }
            }

            // The second pass catches template strategies the document lacks, which the first pass
            // cannot see.
            foreach (var element in strategyListTemplate.ChildNodes.OfType<XmlElement>())
            {
                var value =
                    element.GetAttribute(XmlName);

                if (string.IsNullOrEmpty(value))
                {
                    continue;
                }

                var strategy = lxd.Device.StrategyList.GetStrategy(value);

                if (strategy == null)
                {
                    return false;
                }

                if (!CompareImplementationNames(strategy, element))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Compares implementation names as sets in both directions. Any template implementation
        /// element without a Name makes the result false, whereas CompareStrategyList skips
        /// strategy elements without a Name.
        /// </summary>
        private static bool CompareImplementationNames(LXDStrategy lxdStrategy,
                                                       XmlElement xmlStrategy)
        {
            foreach (var name in lxdStrategy.ImplementationNames)
            {
                var isPresent = false;

                foreach (var element in xmlStrategy.ChildNodes.OfType<XmlElement>())
                {
                    var value = element.GetAttribute(XmlName);

                    if (string.IsNullOrEmpty(value))
                    {
                        return false;
                    }

                    if (!value.Equals(name))
                    {
                        continue;
                    }

                    isPresent = true;
                    break;
                }

                if (!isPresent)
                {
                    return false;
                }
            }

            foreach (var element in xmlStrategy.ChildNodes.OfType<XmlElement>())
            {
                var value = element.GetAttribute(XmlName);

                if (string.IsNullOrEmpty(value))
                {
                    return false;
                }

                if (!lxdStrategy.ImplementationNames.Contains(value))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Replaces the document's StrategyList with one built from the template's child elements.
        /// If the document has a version, its last component is raised. If it has
        /// DescriptionInformation, a modification entry with the import time is put first.
        /// </summary>
        private static void UpdateStrategyList(FileInfo strategyListTemplateFile,
                                               IEnumerable xmlStrategyList, LXD lxd)
        {
            if (lxd.Device.StrategyList != null)
            {
                // The list is rebuilt rather than edited, so strategies missing from the template
                // disappear.
                lxd.Device.RemoveChild(lxd.Device.StrategyList);
            }

            var strategyList = lxd.Device.CreateChild<LXDStrategyList>();

            foreach (var xmlStrategy in xmlStrategyList.OfType<XmlElement>())
            {
                var strategy = strategyList.CreateChild<LXDStrategy>();

                strategy.Name =
                    xmlStrategy.GetAttribute(XmlName);

                foreach (var xmlImplementation in xmlStrategy.ChildNodes.OfType<XmlElement>())
                {
                    var implementation = strategy.CreateChild<LXDImplementation>();

                    implementation.Name =
                        xmlImplementation.GetAttribute(XmlName);
                }
            }

            // The new list goes directly after AdapterUsing when present, otherwise first in
            // Device.
            if (lxd.Device.AdapterUsing != null)
            {
                lxd.Device.SetIndexOfChild(strategyList,
                    lxd.Device.IndexOfChild(lxd.Device.AdapterUsing) + 1);
            }
            else
            {
                lxd.Device.SetIndexOfChild(strategyList, 0);
            }

            if (lxd.DescriptionInformation != null &&
                !string.IsNullOrEmpty(lxd.DescriptionInformation.DocumentVersion))
            {
                var build = 1;

                var version = lxd.DescriptionInformation.TypedDocumentVersion;

                if (version.Revision >= 0)
                {
                    build = version.Revision + 1;
                }

                var documentVersion = new Version(version.Major, version.Minor, Math.Max(version.Build, 0), build);

                lxd.DescriptionInformation.DocumentVersion = documentVersion.ToString();
                log("LXD document version updated to " + lxd.DescriptionInformation.DocumentVersion);
            }

            if (lxd.DescriptionInformation != null)
            {
                var modification = lxd.DescriptionInformation.CreateChild<LXDModification>();
                var format = new DateTimeFormatInfo();
                // A new DateTimeFormatInfo is invariant, and its sortable pattern gives
                // yyyy-MM-ddTHH:mm:ss without a zone marker, although importTime is UTC.
                modification.DateTime = importTime.ToString(format.SortableDateTimePattern);

                modification.CDATA = "StrategyList updated using template file modified at " +
                                     strategyListTemplateFile.LastWriteTimeUtc.ToString(
                                         "r", DateTimeFormatInfo.InvariantInfo);

                // Index 0 puts the newest modification first in the history.
                lxd.DescriptionInformation.SetIndexOfChild(modification, 0);
                log("LXD modification history updated");
            }
        }

        private static string CreateLdp(IEnumerable<LXDFileStructure> lxdFileStructureList,
            FileInfo lxdImportDefinitionFileInfo,
            IDictionary<CultureInfo, string> packageNameList,
            bool developerPackage,
            out LDP ldp)
        {
            log("---------------------------------------------------------------------------------------------------");
            log("Starting LDP creation...");
            log("");

            ldp = null;

            string targetPath;

            try
            {
                var signatureKeyId = string.Empty;
                var rsaParameters = new RSAParameters();
                var signaturePrivateKeyFile = string.Empty;
                var signatureKeyOkay = false;

                var localDirectory =
                    Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

                if (!string.IsNullOrEmpty(localDirectory) && Directory.Exists(localDirectory))
                {
                    // Uses the first LdpSignature*.private file beside the executing assembly;
                    // with several, the winner depends on GetFiles order. Without a readable key,
                    // the LDP stays unsigned.
                    foreach (var file in Directory.GetFiles(localDirectory, "*.private"))
                    {
                        var fileName = Path.GetFileName(file);

                        if (string.IsNullOrEmpty(fileName) ||
                            !fileName.StartsWith("LdpSignature"))
                        {
                            continue;
                        }

                        signaturePrivateKeyFile = file;
                        break;
                    }
                }

                if (!string.IsNullOrEmpty(signaturePrivateKeyFile) &&
                    File.Exists(signaturePrivateKeyFile))
                {
                    signatureKeyOkay = ReadSignatureKeyInfoFromXml(
                        signaturePrivateKeyFile, out rsaParameters, out signatureKeyId);

                    log(signatureKeyOkay
                        ? "Signature key file successfully read"
                        : "Reading signature key file failed");
                }

                // The file name depends on the developer flag and the import time; see
                // GetLdpFileName.
                targetPath = Path.Combine(tempDirectory.FullName,
                                          GetLdpFileName(developerPackage, packageNameList));

                ldp = new LDP();
                ldp.Create(targetPath, "LDP/Device");

                log("Temporary LDP created:");
                log("\t{0}", Path.GetFileName(targetPath));

                foreach (var lxdFileStructure in lxdFileStructureList)
                {
                    ldp.Add(lxdFileStructure);
                    log("LXD file structure related to '{0}' added to LDP.",
                        lxdFileStructure.MainDocumentName
                    );
                }

                // Signing happens after all structures are added and before the version is set and
                // the LDP is closed.
                if (signatureKeyOkay)
                {
                    ldp.SignContent(rsaParameters, signatureKeyId);
                }

                ldp.Version = new Version(1, 0, 0, 0);
                ldp.Close();

                log("LDP closed");

                listOfTemporaryFilePaths.Add(targetPath);
            }
            catch (Exception exception)
            {
                var logText =
                    string.Format("Error while creating LDP for '{0}': {1}",
                        lxdImportDefinitionFileInfo, exception.Message);

                log(logText);

                log("");

                targetPath = null;
            }

            log("OK");
            log("");

            return targetPath;
        }

        /// <summary>
        /// Builds the LDP file name from the en-US package name, or the first available one.
        /// Spaces, colons, hyphens, semicolons, dots, square brackets and slashes become
        /// underscores. Example: My Device 1.0 gives My_Device_1_0.ldp. As a developer package it
        /// gives Dvl, then the UTC import time as yyyyMMddHHmmss, then _My_Device_1_0.ldp.
        /// </summary>
        private static string GetLdpFileName(bool developerPackage, IDictionary<CultureInfo, string> packageNameList)
        {
            var packageName = string.Empty;
            var cultureInfo = new CultureInfo("en-US");

            if (packageNameList.TryGetValue(cultureInfo, out var name))
            {
                packageName = name;
            }
            else
            {
                foreach (var culture in packageNameList.Keys)
                {
                    packageName = packageNameList[culture];
                    break;
                }
            }

            packageName =
                packageName.Replace(" ", "_").Replace(":", "_").Replace("-", "_")
                    .Replace(":", "_").Replace(";", "_").Replace(".", "_")
                    .Replace("[", "_").Replace("]", "_").Replace("/", "_");

            if (developerPackage)
            {
                return string.Format(CultureInfo.InvariantCulture,
                                     "Dvl{0}{1}{2}{3}{4}{5}_{6}.ldp",
                                     importTime.Year.ToString(
                                                   CultureInfo.InvariantCulture).PadLeft(
                                                   4, '0'),
                                     importTime.Month.ToString(
                                                   CultureInfo.InvariantCulture).PadLeft(
                                                   2, '0'),
                                     importTime.Day.ToString(
                                                   CultureInfo.InvariantCulture).PadLeft(
                                                   2, '0'),
                                     importTime.Hour.ToString(
                                                   CultureInfo.InvariantCulture).PadLeft(
                                                   2, '0'),
                                     importTime.Minute.ToString(
                                                   CultureInfo.InvariantCulture).PadLeft(
                                                   2, '0'),
                                     importTime.Second.ToString(
                                                   CultureInfo.InvariantCulture).PadLeft(
                                                   2, '0'), packageName);
            }

            return string.Format(CultureInfo.InvariantCulture,
                                 "{0}.ldp",
                                 packageName);
        }

        /// <summary>
        /// Copies the current main document to name.original.lxd in the import's log folder, then
        /// overwrites the main document with the modified LXD. The backup is taken first, so the
        /// previous content survives a failed write. Any exception is logged and returns false.
        /// </summary>
        private static bool SaveAndBackupLxd(LXDFileStructure lxdFileStructure, LXD lxd,
                                             DirectoryInfo subDirectoryInfo)
        {
            var backupTargetPath =
                Path.Combine(subDirectoryInfo.FullName,
                        lxdFileStructure.MainDocumentNameWithoutExtension +
                        ".original.lxd");

            try
            {
                File.Copy(lxdFileStructure.MainDocumentPath, backupTargetPath, true);

                log("Original LXD copied to:");
                log("\t{0}",
                    backupTargetPath
                );

                var lxdWriter = new LXDWriter();
                lxdWriter.Write(lxd, lxdFileStructure.MainDocumentPath);

                log("Updated LXD saved to:");
                log("\t{0}",
                    lxdFileStructure.MainDocumentPath
                );
            }
            catch (Exception exception)
            {
                log(exception.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Developer packages always get the single node Developer packages for the invariant
        /// culture, CiEnUs and CiDeDe. Otherwise the configured display nodes are used, or nodes
        /// derived from the package name when none are configured.
        /// </summary>
        private static void SetDisplayNode(LPK package, bool developerPackage,
                                           IDictionary<CultureInfo, string> displayNodesList)
        {
            if (developerPackage)
            {
                log("Setting DisplayNodes for \"Developer package\"...");

                package.PackageManifest.SetDisplayNodes(new[]
                {
                    "Developer packages"
                }, CultureInfo.InvariantCulture);

                package.PackageManifest.SetDisplayNodes(new[]
                {
                    "Developer packages"
                }, LXD.CiEnUs);

                package.PackageManifest.SetDisplayNodes(new[]
                {
                    "Developer packages"
                }, LXD.CiDeDe);

                return;
            }

            if (displayNodesList != null &&
                0 < displayNodesList.Count)
            {
                log("Setting DisplayNodes as defined by LXD import file...");

                var delimiter = new[]
                {
                    '@'
                };

                foreach (var keyValuePair in displayNodesList)
                {
                    if (string.IsNullOrEmpty(keyValuePair.Value))
                    {
                        continue;
                    }

                    // A@B@C gives the path A, B, C, logged as [A, B, C]; empty segments, as in
                    // A@@C, stay as empty strings.
                    var displayNodes = keyValuePair.Value.Split(delimiter);

                    if (displayNodes.Length == 0)
                    {
                        continue;
                    }

                    var nodeArray = new string[displayNodes.Length];
                    var text = "[";

                    for (var i = 0; i < displayNodes.Length; i++)
                    {
                        if (string.IsNullOrEmpty(displayNodes[i]))
                        {
                            nodeArray[i] = string.Empty;
                        }
                        else
                        {
                            nodeArray[i] = displayNodes[i];
                        }

                        text += nodeArray[i];

                        if (i < displayNodes.Length - 1)
                        {
                            text += ", ";
                        }
                    }

                    text += "]";

                    package.PackageManifest.SetDisplayNodes(nodeArray, keyValuePair.Key);

                    log(string.Format("DisplayNodes {0}: {1}", keyValuePair.Key, text)
                    );

                    // The en-US path is also stored for the invariant culture, so it serves as the
                    // default.
                    if (!keyValuePair.Key.Equals(LXD.CiEnUs))
                    {
                        continue;
                    }

                    package.PackageManifest.SetDisplayNodes(nodeArray, CultureInfo.InvariantCulture);
                }
            }
            else
            {
                log("Setting fallback DisplayNodes...");

                // The package name is cut before its last " V", or before its last underscore when
                // " V" is missing or at the start; with neither it stays whole. Example: Drive X
                // V1.2 gives Drive X.
                var deviceName = package.PackageManifest.PackageName.Text;

                var versionPosition = deviceName.LastIndexOf(" V", StringComparison.InvariantCulture);
                if (versionPosition <= 0)
                {
                    versionPosition = deviceName.LastIndexOf("_", StringComparison.InvariantCulture);
                }

                if (versionPosition > 0)
                {
                    deviceName = deviceName.Substring(0, versionPosition).Trim();
                }

                // The four checks are independent, so a name holding several of these substrings
                // keeps the nodes of the last match. A name matching none gets no display nodes.
                if (package.PackageManifest.PackageName.Text.Contains("i510"))
                {
                    package.PackageManifest.SetDisplayNodes(new[]
                    {
                        "Inverter",
                        "i510",
                        deviceName
                    }, CultureInfo.InvariantCulture);

                    package.PackageManifest.SetDisplayNodes(new[]
                    {
                        "Inverter",
                        "i510",
                        deviceName
                    }, LXD.CiEnUs);

                    package.PackageManifest.SetDisplayNodes(new[]
                    {
                        "Umrichter",
                        "i510",
                        deviceName
                    }, LXD.CiDeDe);
                }

                if (package.PackageManifest.PackageName.Text.Contains("i550"))
                {
                    package.PackageManifest.SetDisplayNodes(new[]
                    {
                        "Inverter",
                        "i550",
                        deviceName
                    }, CultureInfo.InvariantCulture);

                    package.PackageManifest.SetDisplayNodes(new[]
                    {
                        "Inverter",
                        "i550",
                        deviceName
                    }, LXD.CiEnUs);

                    package.PackageManifest.SetDisplayNodes(new[]
                    {
                        "Umrichter",
                        "i550",
                        deviceName
                    }, LXD.CiDeDe);
                }

                if (package.PackageManifest.PackageName.Text.Contains("VS "))
                {
                    package.PackageManifest.SetDisplayNodes(new[]
                    {
                        "Inverter",
                        "VS",
                        deviceName
                    }, CultureInfo.InvariantCulture);

                    package.PackageManifest.SetDisplayNodes(new[]
                    {
                        "Inverter",
                        "VS",
                        deviceName
                    }, LXD.CiEnUs);

                    package.PackageManifest.SetDisplayNodes(new[]
                    {
                        "Umrichter",
                        "VS",
                        deviceName
                    }, LXD.CiDeDe);
                }

                if (package.PackageManifest.PackageName.Text.Contains("DSV "))
                {
                    package.PackageManifest.SetDisplayNodes(new[]
                    {
                        "Inverter",
                        "DSV",
                        deviceName
                    }, CultureInfo.InvariantCulture);

                    package.PackageManifest.SetDisplayNodes(new[]
                    {
                        "Inverter",
                        "DSV",
                        deviceName
                    }, LXD.CiEnUs);

                    package.PackageManifest.SetDisplayNodes(new[]
                    {
                        "Umrichter",
                        "DSV",
                        deviceName
                    }, LXD.CiDeDe);
                }
            }
        }

        /// <summary>
        /// Root temporary folder DeveloperPackagesTemp under the common application data folder,
        /// created on access when missing. DoImport deletes it with all its content when it
        /// finishes.
        /// </summary>
        public static DirectoryInfo TemporaryDirectory
        {
            get
            {
                if (tempDirectory == null)
                {
                    var developmentDirectory =
                        new DirectoryInfo(
                            Path.Combine(
                                Environment.GetFolderPath(Environment.SpecialFolder
                                    .CommonApplicationData), "Lanrovel"));

                    if (!developmentDirectory.Exists)
                    {
                        developmentDirectory.Create();
                    }

                    temporaryDirectory =
                        new DirectoryInfo(
                            Path.Combine(developmentDirectory.FullName,
                            "DeveloperPackagesTemp"));
                }

                // Refresh before Exists, so a folder deleted at the end of an earlier import is
                // recreated here.
                temporaryDirectory.Refresh();

                if (!temporaryDirectory.Exists)
                {
                    temporaryDirectory.Create();
                }

                return temporaryDirectory;
            }
        }

        private static DirectoryInfo temporaryDirectory;

        private static DirectoryInfo currentDirectory;

        /// <summary>
        /// Read on first access and cached, so later changes to the process working directory do
        /// not affect the LXD schema lookup.
        /// </summary>
        public static DirectoryInfo CurrentDirectory =>
            currentDirectory ??
                (currentDirectory =
                    new DirectoryInfo(Directory.GetCurrentDirectory()));
    }
}
