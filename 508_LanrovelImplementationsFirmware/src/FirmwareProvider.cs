//------------------------------------------------------------------------------
// <summary>
//   Provider class for Global Drive, 9400, 8400, i300 or iX00 firmware files.
//   All Functions for checking the firmware compatibility for download, collecting the firmware files,
//   getting the communiation channel and create the control code sequences for shutdown and initiating boot mode are in one place.
// </summary>
//------------------------------------------------------------------------------
namespace Lanrovel.Implementations.Firmware
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;

    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Communication.Contracts.Model;
    using Lanrovel.Engineering.Firmware.Contracts.Model;
    using Lanrovel.Engineering.Firmware.Contracts.Services;
    using Lanrovel.Engineering.Firmware.Contracts.Strategies;
    using Lanrovel.Engineering.Lpk.Manifest;    
    using Lanrovel.Engineering.PackageManagement.Contracts.Services;
    
    /// <summary>
    /// Provider Class for Firmware Handling
    /// </summary>
    [Component]
    internal class FirmwareProvider : IFirmwareProvider
    {
        #region Constants

        /// <summary>
        /// Constant value "8400"
        /// </summary>
        private const string ProductFamily8400 = "8400";

        /// <summary>
        /// Constant value "8400communicationmodules"
        /// </summary>
        private const string ProductFamily8400Module = "8400communicationmodules";

        /// <summary>
        /// Constant value "9400"
        /// </summary>
        private const string ProductFamily9400 = "9400";

        /// <summary>
        /// Constant value "i500"
        /// </summary>
        private const string ProductFamilyi500 = "i500";

        /// <summary>
        /// Constant value "i900"
        /// </summary>
        private const string ProductFamilyi900 = "i900";

        /// <summary>
        /// Constant value "cX00"
        /// </summary>
        private const string ProductFamilycX00 = "cX00";

        #endregion

        /// <summary>
        /// This field is static, so every instance shares it. Only GetFirmwareFiles and
        /// GetInterfaceForFirmwareFile assign it, each from its own instance.
        /// GetOverrideDescriptions and the catch handlers in GetDisplayText call Debug on it. One
        /// of the two assigning methods must therefore run before those paths are reached.
        /// </summary>
        private static ITracing _tracing;

        /// <summary>
        /// The collected errors.
        /// </summary>
        private static List<string> errors;

        /// <summary>
        /// The command codes.
        /// </summary>
        private readonly IDictionary<string, int[]> commandCodes = new Dictionary<string, int[]>();

        /// <summary>Get the Tool Version set from outside the plugin</summary>
        /// <value>Tool Version = Setting by application</value>
        public string ToolVersion { get; set; }

        /// <summary>Get the Filepath-PackageManifest-Binding (out parameter of GetFirmwareFiles()</summary>
        /// <value>FirmwareFilePackageManifestIdManagement = Id Data</value>
        /// <remarks>New public Parameter for qualification test</remarks>
        public IDictionary<string, PackageManifest> FirmwareFilePackageManifestIdManagement { get; set; }

        #region Interface function
        #region IFirmwareProvider

        /// <summary>
        ///     Used to get a list of available firmware files based on the search paths given in the function parameter.
        /// </summary>
        /// <param name="searchPaths">List of search paths to search in.</param>
        /// <param name="overrideDescriptionsFolder">The folder of the config path.</param>
        /// <returns>General firmware information.</returns>
        public ReadOnlyCollection<IFirmware> GetFirmwareFiles(IEnumerable<string> searchPaths, string configPath, string overrideDescriptionsFolder)
        {
            // GetFirmwareFiles works in three phases. It collects the .lfw modules of installed
            // firmware packages. It then gathers candidate directories from those modules and from
            // the search paths. Last, it lists every .lfw file in those directories. The static
            // errors list is created here on first use. Nothing in this class ever clears it, so
            // messages from earlier calls, and from other instances, stay visible through
            // LastErrors. configPath and overrideDescriptionsFolder are not read by this method.
            if (errors == null)
            {
                errors = new List<string>();
            }

            // The map from full file path to manifest is rebuilt from scratch on every call. After
            // a call it holds only the packages found by that scan; entries from earlier scans are
            // gone.
            FirmwareFilePackageManifestIdManagement = new Dictionary<string, PackageManifest>();

            IModuleRepositoryAccess moduleRepositoryAccess = SystemManager.GetService<IModuleRepositoryAccess>();

            // Get all packages marked as 'Firmware' and 'install' state independent on 'validation' state ...
            Lanrovel.Engineering.IReadOnlyCollection<PackageManifest> listOfFwPackageManifests = moduleRepositoryAccess.GetInstalledPackages("Firmware");

            // This list collects every module path the package filter returned, including paths
            // that no longer exist on disk. The existence check only governs the manifest map
            // below.
            List<FileInfo> firmwareFilesFromFwPackages = new List<FileInfo>();

            // A package is skipped only when it carries a ToolVersion property and
            // ToolVersionValid rejects it. ToolVersionValid writes the reason into errors. A
            // package whose Properties is null or empty, or that has no ToolVersion key, is
            // accepted. If the application never set ToolVersion, each package that declares a
            // ToolVersion is rejected and adds one "Tool version is not set." message.
            foreach (PackageManifest packageManifest in listOfFwPackageManifests)
            {
                // Check minimal engineering version
                if (packageManifest.Properties != null
                    && packageManifest.Properties.Any()
                    && packageManifest.Properties.Contains("ToolVersion")
                    && !this.ToolVersionValid(packageManifest.Properties["ToolVersion"], packageManifest.PackageName.Text))
                {
                    continue;
                }

                // extract paths of *.lfw files only ...
                ReadOnlyCollection<FileInfo> moduleFiles = moduleRepositoryAccess.GetModules(packageManifest, this.ModuleFilter);

                foreach (FileInfo file in moduleFiles)
                {
                    // The first manifest that names a path wins. If two packages ship the same
                    // full path, the second is ignored in the map, although its file still goes
                    // into the list below.
                    if (file.Exists && !this.FirmwareFilePackageManifestIdManagement.ContainsKey(file.FullName))
                    {
                        this.FirmwareFilePackageManifestIdManagement.Add(file.FullName, packageManifest);
                    }
                }

                firmwareFilesFromFwPackages.AddRange(moduleFiles);
            }

            ReadOnlyCollection<FileInfo> firmwareFiles = new ReadOnlyCollection<FileInfo>(firmwareFilesFromFwPackages);

            Dictionary<string, DirectoryInfo> directories = new Dictionary<string, DirectoryInfo>();

            // This loop reduces the package modules to their parent directories, with no
            // duplicates because the dictionary is keyed by directory path. Null entries, paths
            // without a directory part, and directories that do not exist are dropped.
            foreach (FileInfo firmwareFile in firmwareFiles)
            {
                if (firmwareFile == null)
                {
                    continue;
                }

                FileInfo fileInfo = new FileInfo(firmwareFile.FullName);

                string directoryName = fileInfo.DirectoryName;
                if (string.IsNullOrEmpty(directoryName))
                {
                    continue;
                }

                DirectoryInfo directory;
                // An exception from the DirectoryInfo constructor, for example for an invalid
                // path, skips this one file and does not end the scan.
                try
                {
                    directory = new DirectoryInfo(directoryName);
                }
                catch (Exception)
                {
                    continue;
                }

                if (directory.Exists && !directories.ContainsKey(fileInfo.DirectoryName))
                {
                    directories.Add(fileInfo.DirectoryName, directory);
                }
            }

            // A search path adds only its immediate subdirectories. The path itself and any deeper
            // levels are not added. Example: for a search path C:\Fw that holds C:\Fw\A\x.lfw and
            // C:\Fw\y.lfw, folder A is scanned and y.lfw is not. searchPaths must not be null,
            // because foreach would throw.
            foreach (string path in searchPaths)
            {
                DirectoryInfo searchDirectory = new DirectoryInfo(path);
                if (!searchDirectory.Exists)
                {
                    continue;
                }

                DirectoryInfo[] subDirectories = searchDirectory.GetDirectories();
                if (!subDirectories.Any())
                {
                    continue;
                }

                // A subdirectory already added from a package module keeps its first
                // DirectoryInfo, because the key is the full directory path.
                foreach (DirectoryInfo subDirectory in subDirectories)
                {
                    if (subDirectory.Exists && !directories.ContainsKey(subDirectory.FullName))
                    {
                        directories.Add(subDirectory.FullName, subDirectory);
                    }
                }
            }

            // Tracing is assigned before the loop, because the catch below uses the static field.
            // The loop reads all files in each collected directory. An .lfw file that sits next to
            // package modules is therefore listed even if no package contains it.
            _tracing = SystemManager.GetTracing(this);
            List<IFirmware> firmware = new List<IFirmware>();

            foreach (KeyValuePair<string, DirectoryInfo> directoryInfo in directories)
            {
                // UnauthorizedAccessException and IOException both derive from SystemException. A
                // directory that cannot be read, or that was removed after collection, is traced
                // and skipped, and the other directories are still listed.
                try
                {
                    FileInfo[] filesInDirectory = directoryInfo.Value.GetFiles();
                    if (!filesInDirectory.Any())
                    {
                        continue;
                    }

                    firmware.AddRange(EvaluateFirmwareDataMinimal(filesInDirectory));
                }
                catch (SystemException exc)
                {
                    _tracing.Debug("GetFirmwareFile - SystemException:{0}", exc);
                }
            }

            // Each entry carries only FileName and FullFileName, and no file is opened. Header
            // parsing, typing and description lookup happen in EvaluateFirmwareData, which
            // GetInterfaceForFirmwareFile reaches.
            return new ReadOnlyCollection<IFirmware>(firmware);
        }

        /// <summary>
        ///     Access the message  database parser
        /// </summary>
        public ReadOnlyCollection<string> LastErrors
        {
            // Returns null until some method has created the static list. After that it returns
            // the messages collected so far by any instance.
            get
            {
                if (errors == null)
                {
                    return null;
                }

                return new ReadOnlyCollection<string>(errors);
            }
        }

        /// <summary>
        /// This is a cheap listing with no file access beyond existence. Extension matching ignores
        /// case and tests only the end. Example: "a.LFW" is accepted, while "a.lfw.bak" is rejected
        /// because its extension is ".bak".
        /// </summary>
        private static IEnumerable<FirmwareBase> EvaluateFirmwareDataMinimal(IEnumerable<FileInfo> firmwareFiles)
        {
            List<FirmwareBase> firmwareList = new List<FirmwareBase>();

            foreach (FileInfo info in firmwareFiles)
            {
                if (info.Exists && !string.IsNullOrEmpty(info.Extension) && info.Extension.EndsWith("lfw", StringComparison.OrdinalIgnoreCase))
                {
                    firmwareList.Add(new FirmwareBase { FileName = info.Name, FullFileName = info.FullName });
                }
            }

            return firmwareList;
        }

        /// <summary>
        /// Evaluates the firmware data.
        /// </summary>
        /// <param name="firmwareFiles">The firmware files.</param>
        /// <param name="configPath">The config path.</param>
        /// <param name="overrideDescriptions">The override descriptions.</param>
        /// <returns>List of <see cref="EvalFirmwareResult" /></returns>
        private static IEnumerable<EvalFirmwareResult> EvaluateFirmwareData(IEnumerable<FileInfo> firmwareFiles, string configPath, IDictionary<string, string> overrideDescriptions)
        {
            // EvaluateFirmwareData builds a typed firmware object for each .lfw file. It tries the
            // binary reader first and falls back to the XML reader. It then copies the header
            // fields, adds package and description data, and grades each result through Error.
            // Files that fail the existence or extension test, and binary files whose processing
            // returns nonzero, produce no result at all.
            List<EvalFirmwareResult> firmwareList = new List<EvalFirmwareResult>();
            foreach (FileInfo lfwFile in firmwareFiles)
            {
                if (!lfwFile.Exists || string.IsNullOrEmpty(lfwFile.Extension) || !lfwFile.Extension.EndsWith("lfw", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                // Error codes: 0 means usable, 1 means no display text could be read, and 2 means
                // reading the Global Drive cfg file failed. Code 2 is assigned after code 1 and
                // replaces it. GetInterfaceForFirmwareFile drops every result with a nonzero code.
                EvalFirmwareResult evalResult = new EvalFirmwareResult { Error = 0, FwName = lfwFile.Name };
                FirmwareBase firmwareBase = null;
                bool success = false;
                bool availableBin = true;

                // Both variables start on the same binary reader. lfwFileData may later be
                // replaced by an XML reader. availableLfwFile keeps pointing at the binary reader,
                // and later steps still read Content, ExtendedComment and FullVersion from it,
                // even on the XML path.
                ILfwFileElements lfwFileData = new LfwFile();
                LfwFile availableLfwFile = (LfwFile)lfwFileData;
                // There are three outcomes. Open, validate and ProcessLfw returning 0 means
                // success. Open and validate with a nonzero process result leaves success false
                // while availableBin stays true, so the file yields no result. A failed open or
                // validation sends the file to the XML fallback.
                if (availableLfwFile.OpenExBinFile(lfwFile.FullName) && availableLfwFile.ValidateLfw())
                {
                    int lfwEvaluationResult = availableLfwFile.ProcessLfw();
                    if (lfwEvaluationResult == 0)
                    {
                        success = true;
                    }
                }
                else
                {
                    availableBin = false;
                }

                // The binary file is closed on every path, before the XML reader is created for
                // the same file.
                availableLfwFile.CloseExBinFile();
                if (!availableBin)
                {
                    // On the XML path, success is set without checking the parsed XML content
                    // further.
                    lfwFileData = new LfwXmlFile(lfwFile.FullName);
                    success = true;
                }

                if (success)
                {
                    switch (lfwFileData.TargetSystem)
                    {
                        case TargetType.Ism:
                            // An IsM object is built only when the data came from the XML reader.
                            // A binary file that reports this target leaves firmwareBase null, and
                            // the metadata block below is then skipped.
                            if (lfwFileData is LfwXmlFile lfwXmlFile)
                            {
                                // The archive path comes from replacing ".lfw" in the full path.
                                // Example: C:\fw\ism.lfw becomes C:\fw\ism.tar.gz. Replace is
                                // case-sensitive and replaces every occurrence, so a path ending
                                // in ".LFW" is left unchanged.
                                firmwareBase = new FirmwareIsM(new FileInfo(lfwFile.FullName.Replace(".lfw", ".tar.gz")));
                                // Every entry of the XML file list is registered on the IsM object
                                // with its index, tag and file name, in the order the list returns
                                // them.
                                foreach (LfwXmlFirmwareEntry fwe in lfwXmlFile.FileList)
                                {
                                    ((FirmwareIsM)firmwareBase).AddFirmwareElement(fwe.index, fwe.tag, fwe.fileName);
                                }
                            }

                            break;
                        case TargetType.GlobalDrive:
                            firmwareBase = new GdFirmware();
                            break;
                        case TargetType.x9400:
                            firmwareBase = new Firmware9400();
                            break;
                        case TargetType.x8400:
                            firmwareBase = new Firmware8400();

                            // 8400 and i300 objects take Content and ExtendedComment from the
                            // binary reader. ExtendedComment is assigned only when it is not null,
                            // so the object keeps its own default otherwise.
                            var fw8400 = firmwareBase as Firmware8400;
                            fw8400.Content = availableLfwFile.Content;
                            if (availableLfwFile.ExtendedComment != null)
                            {
                                fw8400.ExCommentData = availableLfwFile.ExtendedComment;
                            }

                            break;
                        case TargetType.x3300:
                            firmwareBase = new Firmwarei300();

                            var fwi300 = firmwareBase as Firmwarei300;
                            fwi300.Content = availableLfwFile.Content;
                            if (availableLfwFile.ExtendedComment != null)
                            {
                                fwi300.ExCommentData = availableLfwFile.ExtendedComment;
                            }

                            break;
                        // iX00 and cX00 objects receive the whole binary reader through
                        // SetExternalBin instead of single copied fields.
                        case TargetType.ix00:
                            firmwareBase = new FirmwareiX00();
                            ((FirmwareiX00)firmwareBase).SetExternalBin(availableLfwFile);
                            break;
                        case TargetType.cX00:
                            firmwareBase = new FirmwarecX00();
                            ((FirmwarecX00)firmwareBase).SetExternalBin(availableLfwFile);
                            break;
                        // An unrecognised target still yields a plain FirmwareBase. The file is
                        // evaluated and graded like any other.
                        default:
                            firmwareBase = new FirmwareBase();
                            break;
                    }

                    if (firmwareBase != null)
                    {
                        // Every override pair (former section and XML path) is copied into each
                        // firmware object's AssignSectionToFile.
                        if (overrideDescriptions != null)
                        {
                            foreach (KeyValuePair<string, string> item in overrideDescriptions)
                            {
                                firmwareBase.AssignSectionToFile.Add(item.Key, item.Value);
                            }
                        }

                        // Variant and comment come from the extended header fields. Version is the
                        // short form, and FullVersion below keeps the complete string.
                        firmwareBase.RawEkz = lfwFileData.Ekz;
                        firmwareBase.ModelName = lfwFileData.Model;
                        firmwareBase.VariantName = lfwFileData.VariantExtended;
                        firmwareBase.Version = lfwFileData.FwVersion;

                        // check for MCI and replace Major with actual App-Lib major version
                        if (firmwareBase.Version.StartsWith("X", StringComparison.Ordinal))
                        {
                            string[] strings = availableLfwFile.FullVersion.Split('.');
                            if (strings.Length == 4 && int.TryParse(strings[0], out int appLibMajor))
                            {
                                firmwareBase.Version = firmwareBase.Version.Replace("X", string.Format(CultureInfo.InvariantCulture, "{0}", appLibMajor));
                            }
                        }

                        firmwareBase.FullVersion = lfwFileData.FullVersion;

                        firmwareBase.SizeHeader = lfwFileData.HeaderSize;
                        // The binary size is the total file length minus the header. Example: a
                        // 1000-byte file with a 64-byte header gives SizeBin 936.
                        firmwareBase.SizeBin = (uint)(lfwFileData.LengthExBinFile - lfwFileData.HeaderSize);
                        firmwareBase.MainVersionFromLfwHeader = lfwFileData.MainVersionFromLfwHeader;
                        firmwareBase.BuildNumber = lfwFileData.BuildNumber;
                        firmwareBase.AuthorName = lfwFileData.AuthorName;
                        firmwareBase.AuthorSurName = lfwFileData.AuthorSurName;
                        firmwareBase.BuildDate = lfwFileData.BuildDate;
                        firmwareBase.TargetSystem = (uint)lfwFileData.TargetSystem;
                        firmwareBase.Comment = lfwFileData.CommentExtended;
                    }

                    // The manifest is looked up per file. Files outside any installed package keep
                    // no package name or version.
                    PackageManifest manifest = SystemManager.GetService<IModuleRepositoryAccess>().GetPackageManifest(lfwFile);

                    if (manifest != null)
                    {
                        firmwareBase.PackageName = manifest.PackageName.GetLocalizedText(CultureSettings.RegionalSettings);
                        firmwareBase.PackageVersion = manifest.Version.ToString();
                    }

                    firmwareBase.FullFileName = lfwFile.FullName;
                    firmwareBase.FileName = lfwFile.Name;

                    // The description file is the override path registered for this VariantName,
                    // if there is one, and DescriptionOverride records that it was used. Otherwise
                    // it is the .xml file beside the .lfw.
                    string overrideDescriptionFileName = null;
                    if (overrideDescriptions != null && overrideDescriptions.TryGetValue(firmwareBase.VariantName, out overrideDescriptionFileName))
                    {
                        firmwareBase.DescriptionOverride = true;
                    }

                    if (string.IsNullOrEmpty(overrideDescriptionFileName))
                    {
                        // The extension test above guarantees that the name ends in "lfw".
                        // Dropping three characters and adding "xml" turns C:\fw\a.lfw into
                        // C:\fw\a.xml.
                        overrideDescriptionFileName = lfwFile.FullName.Remove(lfwFile.FullName.Length - 3);
                        overrideDescriptionFileName = overrideDescriptionFileName + "xml";
                    }

                    if (File.Exists(overrideDescriptionFileName))
                    {
                        // Description text is read with the FirmwareDescription folder under
                        // configPath. The firmware's own errors are appended only when the static
                        // list already exists. If no earlier step created it, these messages are
                        // not kept.
                        firmwareBase.DisplayText = firmwareBase.ReadConfigXml(overrideDescriptionFileName, Path.Combine(configPath, "FirmwareDescription"));
                        firmwareBase.FullConfigFileName = overrideDescriptionFileName;
                        if (errors != null && firmwareBase.Errors != null)
                        {
                            errors.AddRange(firmwareBase.Errors);
                        }
                    }

                    // A missing or empty description gives the placeholder text and marks the
                    // result with Error 1.
                    if (string.IsNullOrEmpty(firmwareBase.DisplayText))
                    {
                        firmwareBase.DisplayText = "unknown";
                        evalResult.Error = 1;
                    }

                    // Only Global Drive firmware needs its cfg file, looked up under
                    // configPath\CfgFiles by the name in DescriptionFile.
                    if (firmwareBase is GdFirmware fwGd && !fwGd.ReadCfgFile(Path.Combine(configPath, "CfgFiles"), fwGd.DescriptionFile))
                    {
                        evalResult.Error = 2;
                    }

                    evalResult.Fw = firmwareBase;
                    firmwareList.Add(evalResult);
                }
            }

            // When exactly two results remain, both are 8400 firmware without errors, and exactly
            // one of them is a boot loader, the two merge into one. Example: app.lfw (not a boot
            // loader) and boot.lfw (a boot loader) give a single result for app.lfw, with
            // BootLoader set to boot.lfw. Two boot loaders or two applications stay as two
            // entries.
            if (firmwareList.Count == 2)
            {
                IFirmware8400 fw1 = firmwareList[0].Fw as IFirmware8400;
                var fw1result = firmwareList[0].Error;
                IFirmware8400 fw2 = firmwareList[1].Fw as IFirmware8400;
                var fw2result = firmwareList[1].Error;
                if (fw1 != null && fw2 != null && fw1result == 0 && fw2result == 0)
                {
                    if (((IBootProtocol8400)fw1).IsBootLoader && !((IBootProtocol8400)fw2).IsBootLoader)
                    {
                        firmwareList.Clear();
                        fw2.BootLoader = fw1;
                        firmwareList = new List<EvalFirmwareResult>
                        {
                            new EvalFirmwareResult { Error = 0, Fw = fw2, FwName = fw2.FileName }
                        };
                    }

                    if (!((IBootProtocol8400)fw1).IsBootLoader && ((IBootProtocol8400)fw2).IsBootLoader)
                    {
                        firmwareList.Clear();
                        fw1.BootLoader = fw2;
                        firmwareList = new List<EvalFirmwareResult>
                        {
                            new EvalFirmwareResult { Error = 0, Fw = fw1, FwName = fw1.FileName }
                        };
                    }
                }
            }

            // The returned order matches the input file order, apart from the two-file boot loader
            // merge.
            return new ReadOnlyCollection<EvalFirmwareResult>(firmwareList);
        }

        /// <summary>
        /// Gets the override descriptions for the firmwares.
        /// </summary>
        /// <param name="configFile">The config file.</param>
        /// <returns>Dictionary.</returns>
        private static Dictionary<string, string> GetOverrideDescriptions(string configFile)
        {
            // GetOverrideDescriptions maps each description XML's former section string to the
            // file's full path. It returns null, not an empty dictionary, when the folder is
            // missing, is empty, or holds no .xml file with a section.
            Dictionary<string, string> descriptionsForFirmwares = null;
            DirectoryInfo cfgFiles = new DirectoryInfo(configFile);
            if (!cfgFiles.Exists)
            {
                return descriptionsForFirmwares;
            }

            FileInfo[] possibleFiles = cfgFiles.GetFiles();
            if (!possibleFiles.Any())
            {
                return descriptionsForFirmwares;
            }

            foreach (var item in possibleFiles)
            {
                // The comparison is ordinal and case-sensitive, so "a.XML" is not read.
                if (string.CompareOrdinal(item.Extension, ".xml") != 0)
                {
                    continue;
                }

                // FirmwareConfigReader supplies the key. Files without a former section are
                // skipped silently.
                string formerSection = FirmwareConfigReader.GetFormerSectionString(item.FullName);
                if (string.IsNullOrEmpty(formerSection))
                {
                    continue;
                }

                if (descriptionsForFirmwares == null)
                {
                    descriptionsForFirmwares = new Dictionary<string, string>();
                }

                try
                {
                    // When two files declare the same section, the first file found keeps the key.
                    // The duplicate is recorded as "section: An item with the same key has already
                    // been added." and is traced. Any ArgumentException from Add is recorded in
                    // the same form.
                    if (!descriptionsForFirmwares.ContainsKey(formerSection))
                    {
                        descriptionsForFirmwares.Add(formerSection, item.FullName);
                    }
                    else
                    {
                        if (errors == null)
                        {
                            errors = new List<string>();
                        }

                        errors.Add(string.Format(CultureInfo.InvariantCulture, "{0}: {1}", formerSection, "An item with the same key has already been added."));
                        // This relies on the static tracing field. GetInterfaceForFirmwareFile
                        // assigns it before calling this method.
                        _tracing.Debug("FirmwareProvider - GetOverrideDescriptions - Error: {0}", "An item with the same key has already been added.");
                    }
                }
                catch (ArgumentException exc)
                {
                    if (errors == null)
                    {
                        errors = new List<string>();
                    }

                    errors.Add(string.Format(CultureInfo.InvariantCulture, "{0}: {1}", formerSection, exc.Message));
                    _tracing.Debug("FirmwareProvider - GetOverrideDescriptions - ArgumentException: {0}", exc);
                }
            }

            return descriptionsForFirmwares;
        }

        /// <summary>
        /// Creates a temporary Interface to the firmware.
        /// </summary>
        /// <param name="firmwarePaths">The firmware path.</param>
        /// <param name="configPath">The config path.</param>
        /// <param name="overrideDescriptionsFolder">The override description folder.</param>
        /// <returns>If null, no supporting firmware found. Else Interface</returns>
        public FirmwareInterface GetInterfaceForFirmwareFile(IEnumerable<string> firmwarePaths, string configPath, string overrideDescriptionsFolder)
        {
            // Tracing is assigned first, because GetOverrideDescriptions, called next, writes to
            // it when it finds duplicates.
            _tracing = SystemManager.GetTracing(this);

            // Overrides are read before the null check on firmwarePaths. A null or empty folder
            // string means no overrides.
            Dictionary<string, string> overrideDescriptions = null;
            if (!string.IsNullOrEmpty(overrideDescriptionsFolder))
            {
                overrideDescriptions = GetOverrideDescriptions(overrideDescriptionsFolder);
            }

            // Null paths return null. An empty list instead returns an interface whose Firmware
            // and Revisions are both null.
            if (firmwarePaths == null)
            {
                return null;
            }

            List<FileInfo> fwFileNames = new List<FileInfo>();
            foreach (string path in firmwarePaths)
            {
                FileInfo info = new FileInfo(path);
                fwFileNames.Add(info);
            }

            // Firmware becomes the first usable result, and Revisions maps each usable file name
            // to its firmware. Example: [a.lfw with Error 1, b.lfw, c.lfw] gives Firmware b and
            // Revisions {b, c}. The same file name from two folders keeps only the first.
            FirmwareInterface q = new FirmwareInterface { Firmware = null, Revisions = null };
            foreach (EvalFirmwareResult eval in EvaluateFirmwareData(fwFileNames, configPath, overrideDescriptions))
            {
                if (eval.Fw == null || eval.Error != 0)
                {
                    continue;
                }

                if (q.Firmware == null)
                {
                    q.Firmware = eval.Fw;
                }

                if (q.Revisions == null)
                {
                    q.Revisions = new Dictionary<string, IFirmware>();
                }

                if (!q.Revisions.ContainsKey(eval.FwName))
                {
                    q.Revisions.Add(eval.FwName, eval.Fw);
                }
            }

            return q;
        }

        /// <summary>
        /// Gets the download strategy for different firmware files.
        /// </summary>
        /// <param name="firmware">The firmware.</param>
        /// <param name="downloadCommunication">The download communication.</param>
        /// <returns>
        /// Interface to execute the different Download strategies.
        /// </returns>
        public IFirmwareDownload GetDownloadStrategy(IFirmware firmware, string downloadCommunication)
        {
            // The type checks run in sequence, and a later match overwrites an earlier strategy.
            // cX00 and IsM firmware, and an i300 on an unlisted channel, get null.
            IFirmwareDownload strategy = null;

            if (firmware is IFirmwareGlobalDrive)
            {
                strategy = SystemManager.GetStrategy<IFirmwareDownload>("FirmwareDownloadGd");
            }

            if (firmware is IFirmware9400)
            {
                strategy = SystemManager.GetStrategy<IFirmwareDownload>("FirmwareDownload9400");
            }

            if (firmware is IFirmware8400)
            {
                strategy = SystemManager.GetStrategy<IFirmwareDownload>("FirmwareDownload8400");
            }

            // i300 firmware on any other channel, such as "FTP" or "SoltanoEthernet", gets no
            // strategy, and null is returned.
            if (firmware is IFirmwarei300)
            {
                // For i300, the channel decides the strategy. DiagnosisAdapter and OnboardUsb use
                // the i300 strategy, and Controller uses the FTP strategy.
                if (downloadCommunication == "DiagnosisAdapter"
                    || downloadCommunication == "OnboardUsb")
                {
                    strategy = SystemManager.GetStrategy<IFirmwareDownload>("FirmwareDownloadi300");
                }

                if (downloadCommunication == "Controller")
                {
                    strategy = SystemManager.GetStrategy<IFirmwareDownload>("FirmwareDownloadFtp");
                }
            }

            // Every iX00 subtype uses the FTP strategy, whatever channel is passed.
            if (firmware is IFirmwareiX00)
            {
                strategy = SystemManager.GetStrategy<IFirmwareDownload>("FirmwareDownloadFtp");
            }

            return strategy;
        }

        /// <summary>
        /// Writes the raw codes for check Lock argument.
        /// </summary>
        /// <param name="firmware">The firmware.</param>
        /// <returns>
        /// List of codes for the Read-Statement
        /// </returns>
        public ReadOnlyCollection<IRawCodeDescription> GetCheckLockCodeSequence(IFirmware firmware)
        {
            // For firmware that is not cX00 the result is an empty collection, not null. The cX00
            // entry reads index 8229, subindex 1, as a WString tagged LockState.
            List<IRawCodeDescription> lockCheckSequence = new List<IRawCodeDescription>();

            if (firmware is IFirmwarecX00)
            {
                lockCheckSequence.Add(
                    AddIndexToSequence(ProductFamilycX00, 8229, 1, ItemDataType.WString, CodeDescriptionTag.LockState));
            }

            return new ReadOnlyCollection<IRawCodeDescription>(lockCheckSequence);
        }

        /// <summary>
        /// Writes the raw codes for Lock argument.
        /// </summary>
        /// <param name="firmware">The firmware.</param>
        /// <param name="lockCmd">The lock command.</param>
        /// <returns>
        /// List of codes for the Write-Statement
        /// </returns>
        public ReadOnlyCollection<IRawCodeDescription> GetSetLockCodeSequence(IFirmware firmware, byte[] lockCmd)
        {
            List<IRawCodeDescription> lockSequence = new List<IRawCodeDescription>();

            if (firmware is IFirmwarecX00)
            {
                // The lock command bytes go out as a hidden WString write to index 8229, subindex
                // 1. The eight-argument helper sets the write direction and makes the sequence
                // wait for the result.
                lockSequence.Add(
                    AddIndexToSequence(
                        ProductFamilycX00, 
                        8229, 
                        1, 
                        ItemDataType.WString, 
                        false, 
                        lockCmd, 
                        CheckType.NotChecked, 
                        true));
            }

            return new ReadOnlyCollection<IRawCodeDescription>(lockSequence);
        }

        /// <summary>
        /// Gets the optical tracking code sequence.
        /// </summary>
        /// <param name="firmware">The firmware.</param>
        /// <param name="activate">if set to <c>true</c> [activate].</param>
        /// <returns>
        /// Collection of all codes
        /// </returns>
        public ReadOnlyCollection<IRawCodeDescription> GetOpticalTrackingCodeSequence(IFirmware firmware, bool activate)
        {
            // GetOpticalTrackingCodeSequence returns two entries per matching family: the control
            // flags first, then the state. With activate false, both stay as the tag-only helper
            // built them, with no value assigned. With activate true, both become writes.
            List<IRawCodeDescription> opticalTrackingCodeSequence = new List<IRawCodeDescription>();

            IFirmwareiX00 firmwareiX00 = firmware as IFirmwareiX00;
            // Among iX00 firmware, only CoreMc and Limited qualify, so Standalone gets no entries.
            // Firmware of none of the listed types gets an empty collection.
            if ((firmwareiX00 != null && (firmwareiX00.SubType == IxSubType.CoreMc || firmwareiX00.SubType == IxSubType.Limited)) || firmware is IFirmwarei300 || firmware is IFirmwarecX00 || firmware is IFirmwareIsM)
            {
                // laser tracking set control flags
                var setControlFlags = AddIndexToSequence(
                    ProductFamilyi500, 8225, 2, ItemDataType.Unsigned16, CodeDescriptionTag.OpticalTrackingControlFlags);

                // Deactivate -- the controlword remains 000A Hex if full control over the drive
                if (activate)
                {
                    setControlFlags.Direction = false;
                    setControlFlags.Value = 10;    // deactivate
                }

                // The flags entry is added before the state entry. A consumer that processes the
                // list in order therefore writes the flags before the state value.
                opticalTrackingCodeSequence.Add(setControlFlags);

                // laser tracking state machine state
                var setState = AddIndexToSequence(
                    ProductFamilyi500, 8225, 1, ItemDataType.Unsigned8, CodeDescriptionTag.OpticalTrackingState);

                // Activate
                if (activate)
                {
                    setState.Direction = false;
                    setState.Value = 1;    // activate
                }

                opticalTrackingCodeSequence.Add(setState);
            }

            // 8400 firmware uses codes instead of indices: code 181, subcode 1 for the flags and
            // code 2, subcode 27 for the state. On activation it writes the same 10 and 1 as the
            // index-based branch.
            if (firmware is IFirmware8400)
            {
                // laser tracking set control flags
                var setControlFlags = AddCodeToSequence(
                    ProductFamily8400, 181, 1, ItemDataType.Unsigned16, CodeDescriptionTag.OpticalTrackingControlFlags);

                // Deactivate -- the controlword remains 000A Hex if full control over the drive
                if (activate)
                {
                    setControlFlags.Direction = false;
                    setControlFlags.Value = 10;    // deactivate
                }

                opticalTrackingCodeSequence.Add(setControlFlags);

                // laser tracking state machine state
                var setState = AddCodeToSequence(
                    ProductFamily8400, 2, 27, ItemDataType.Unsigned8, CodeDescriptionTag.OpticalTrackingState);

                // Activate
                if (activate)
                {
                    setState.Direction = false;
                    setState.Value = 1;    // activate
                }

                opticalTrackingCodeSequence.Add(setState);
            }

            // 9400 firmware uses code 182, subcode 0 for the flags and a 32-bit state at code 2,
            // subcode 0. It writes 27 instead of 1 on activation.
            if (firmware is IFirmware9400)
            {
                // laser tracking set control flags
                var setControlFlags = AddCodeToSequence(
                    ProductFamily8400, 182, 0, ItemDataType.Unsigned16, CodeDescriptionTag.OpticalTrackingControlFlags);

                // Deactivate -- the controlword remains 000A Hex if full control over the drive
                if (activate)
                {
                    setControlFlags.Direction = false;
                    setControlFlags.Value = 10;    // deactivate
                }

                opticalTrackingCodeSequence.Add(setControlFlags);

                // laser tracking state machine state
                var setState = AddCodeToSequence(
                    ProductFamily8400, 2, 0, ItemDataType.Unsigned32, CodeDescriptionTag.OpticalTrackingState);

                // Activate
                if (activate)
                {
                    setState.Direction = false;
                    setState.Value = 27;    // activate
                }

                opticalTrackingCodeSequence.Add(setState);
            }

            return new ReadOnlyCollection<IRawCodeDescription>(opticalTrackingCodeSequence);
        }

        /// <summary>
        /// Writes the raw codes for shutdown sequence.
        /// </summary>
        /// <param name="firmware">The firmware.</param>
        /// <param name="downloadCommunication">The download communication.</param>
        /// <returns>
        /// List of codes for shutdown
        /// </returns>
        public ReadOnlyCollection<IRawCodeDescription> GetRebootSequence(IFirmware firmware, string downloadCommunication)
        {
            // IsM reboot writes 1 to index 8226, subindex 35. It then reads the same item back,
            // expecting 0 and ignoring errors. The read is the only step with wait set, so the
            // sequence blocks on it.
            if (firmware is IFirmwareIsM)
            {
                return new ReadOnlyCollection<IRawCodeDescription>(
                    new List<IRawCodeDescription>
                    {
                        AddIndexToSequence(ProductFamilyi500, 8226, 35, ItemDataType.Unsigned8, false, 1, CheckType.NotChecked, false),
                        AddIndexToSequence(ProductFamilyi500, 8226, 35, ItemDataType.Unsigned8, true, 0, CheckType.IgnoreErrors, false, true)
                    });
            }

            // The i300 reboot only applies to the "SoltanoEthernet" channel. The value at 11776 is
            // written first and reset to 0 after the UDP setting, so the middle write sits between
            // the two. Every other firmware or channel returns null.
            if (firmware is IFirmwarei300 && downloadCommunication == "SoltanoEthernet")
            {
                byte[] udpPort = { 0xCD, 0x0F, 0, 0, 0, 0 };
                // The two outer writes are hidden and the middle one is not. The byte array goes
                // out unchanged as the WString value at 11804, subindex 2.
                return new ReadOnlyCollection<IRawCodeDescription>(
                    new List<IRawCodeDescription>
                    {
                        AddIndexToSequence(ProductFamilyi500, 11776, 1, ItemDataType.Unsigned32, false, 38100, CheckType.NotChecked, true),
                        AddIndexToSequence(ProductFamilyi500, 11804, 2, ItemDataType.WString, false, udpPort, CheckType.NotChecked, false),
                        AddIndexToSequence(ProductFamilyi500, 11776, 1, ItemDataType.Unsigned32, false, 0, CheckType.NotChecked, true)
                    });
            }

            // Null, not an empty collection, means that no reboot sequence exists for this
            // firmware or channel.
            return null;
        }

        /// <summary>
        /// Checks the download strategy.
        /// </summary>
        /// <param name="firmware">The firmware.</param>
        /// <param name="guidKey">The unique identifier key.</param>
        /// <returns>
        /// True
        /// </returns>
        public bool CheckDownloadStrategy(IFirmware firmware, string guidKey)
        {
            // Null or unrecognised firmware gives false without calling ProvideStrategy, because
            // && short-circuits. Only known types decide the result through their own
            // ProvideStrategy for the key.
            bool extractable = firmware is IFirmwareGlobalDrive ||
                               firmware is IFirmware9400 ||
                               firmware is IFirmware8400 ||
                               firmware is IFirmwareiX00 ||
                               firmware is IFirmwarei300 ||
                               firmware is IFirmwarecX00 ||
                               firmware is IFirmwareIsM;

            return extractable && firmware.ProvideStrategy(guidKey);
        }

        /// <summary>
        /// Collects the displayable text.
        /// </summary>
        /// <param name="firmware">The firmware.</param>
        /// <param name="texts">The texts.</param>
        /// <param name="extend">If true, extended text information are provided.</param>
        /// <param name="onlyBasics">If true, just basic information are provided</param>
        /// <returns>
        /// Collected Displayable Text
        /// </returns>
        public ReadOnlyCollection<string> GetDisplayText(IFirmware firmware, IDictionary<string, string> texts, bool extend, bool onlyBasics)
        {
            // GetDisplayText builds the text as fragments. Each line is one entry, followed by a
            // separate Environment.NewLine entry. Which blocks appear depends on onlyBasics and
            // extend, and localized labels come from texts when they are present.
            string tempFormatString = "{0}, {1}";
            List<string> tempText = new List<string>();

            try
            {
                if (!onlyBasics)
                {
                    // The first full-mode line is surname, then name, with trailing '\0'
                    // characters removed, for example "Surname, Name". The next line is "Variant
                    // (Build: 12)".
                    tempText.Add(string.Format(CultureInfo.InvariantCulture, tempFormatString, firmware.AuthorSurName.TrimEnd('\0'), firmware.AuthorName.TrimEnd('\0')));
                    tempText.Add(Environment.NewLine);
                    tempFormatString = "{0} (Build: {1})";
                    tempText.Add(string.Format(CultureInfo.InvariantCulture, tempFormatString, firmware.VariantName.TrimEnd('\0'), firmware.BuildNumber));
                    tempText.Add(Environment.NewLine);
                }

                // The version line is always added and comes from DisplayVersion.
                tempFormatString = "{0}";
                tempText.Add(this.DisplayVersion(firmware));
                tempText.Add(Environment.NewLine);

                // In basic mode, the build number follows the version on its own line as "(Build:
                // 12)", and author, variant and comment are left out.
                if (onlyBasics)
                {
                    tempFormatString = "(Build: {0})";
                    tempText.Add(string.Format(CultureInfo.InvariantCulture, tempFormatString, firmware.BuildNumber));
                    tempText.Add(Environment.NewLine);
                }

                if (extend)
                {
                    // With a "lfwCreationDate" label in texts, the date line reads "date (label)".
                    // Otherwise only the trimmed build date is formatted.
                    if (texts != null && texts.TryGetValue("lfwCreationDate", out string productionDataTingsLanguage))
                    {
                        tempText.Add(string.Format(CultureInfo.InvariantCulture, "{0} ({1})", firmware.BuildDate.TrimEnd('\0'), productionDataTingsLanguage));
                    }
                    else
                    {
                        tempText.Add(string.Format(CultureInfo.InvariantCulture, tempFormatString, firmware.BuildDate.TrimEnd('\0')));
                    }

                    tempText.Add(Environment.NewLine);
                }

                // The comment line is added only in full mode and only when it is not empty.
                if (!onlyBasics && !string.IsNullOrEmpty(firmware.Comment))
                {
                    tempText.Add(string.Format(CultureInfo.InvariantCulture, tempFormatString, firmware.Comment.TrimEnd('\0')));
                    tempText.Add(Environment.NewLine);
                }
            }
            catch (FormatException exc)
            {
                // A null text field ends this block with a NullReferenceException that is caught
                // here. Fragments added before the failure remain, and the content and platform
                // sections below still run. The handlers need the static tracing field to be set.
                _tracing.Debug("FirmwareProvider - GetDisplayText - FormatException: {0}", exc);
            }
            catch (NullReferenceException exc)
            {
                _tracing.Debug("FirmwareProvider - GetDisplayText - ArgumentNullException: {0}", exc);
            }

            // The storage-content section applies to firmware that reports multiple-controller
            // content, except when Content equals 0x1080. A "Content" label from texts replaces
            // the default header.
            if (firmware is IMultipleControllerHandling fwMultipleControllerHandling && fwMultipleControllerHandling.Content != 0x1080)
            {
                if (texts != null && texts.TryGetValue("Content", out var contentNumber))
                {
                    tempText.Add(contentNumber);
                }
                else
                {
                    tempText.Add("Content:");
                }

                tempText.Add(Environment.NewLine);
                int count = 1;

                ushort content;
                // If reading Content throws InvalidCastException, it counts as 0. The header is
                // still printed, but no numbered lines follow.
                try
                {
                    content = fwMultipleControllerHandling.Content;
                }
                catch (InvalidCastException)
                {
                    content = 0x0000;
                }

                // Each set bit, checked from 0x0001 up to 0x0080, adds one numbered line, and
                // count grows only for set bits. Example: Content 0x0005 gives "1) CU internal
                // Flash" and "2) BU Flash".
                if ((content & 0x0001) != 0)
                {
                    if (texts != null && texts.TryGetValue("CU internal Flash", out var cuInternalFlash))
                    {
                        tempFormatString = cuInternalFlash;
                    }
                    else
                    {
                        tempFormatString = "{0})\tCU internal Flash";
                    }

                    // A localized format string taken from texts must contain a {0} placeholder,
                    // which receives the running number. Formatting uses the regional settings
                    // rather than the invariant culture.
                    tempText.Add(string.Format(CultureSettings.RegionalSettings, tempFormatString, count));
                    tempText.Add(Environment.NewLine);
                    count++;
                }

                if ((content & 0x0002) != 0)
                {
                    if (texts != null && texts.TryGetValue("CU external Flash", out var cuExternalFlash))
                    {
                        tempFormatString = cuExternalFlash;
                    }
                    else
                    {
                        tempFormatString = "{0})\tCU external Flash";
                    }

                    tempText.Add(string.Format(CultureSettings.RegionalSettings, tempFormatString, count));
                    tempText.Add(Environment.NewLine);
                    count++;
                }

                if ((content & 0x0004) != 0)
                {
                    if (texts != null && texts.TryGetValue("BU Flash", out var buFlash))
                    {
                        tempFormatString = buFlash;
                    }
                    else
                    {
                        tempFormatString = "{0})\tBU Flash";
                    }

                    tempText.Add(string.Format(CultureSettings.RegionalSettings, tempFormatString, count));
                    tempText.Add(Environment.NewLine);
                    count++;
                }

                if ((content & 0x0008) != 0)
                {
                    if (texts != null && texts.TryGetValue("2nd CU Flash", out var secondCuFlash))
                    {
                        tempFormatString = secondCuFlash;
                    }
                    else
                    {
                        tempFormatString = "{0})\t2nd CU Flash";
                    }

                    tempText.Add(string.Format(CultureSettings.RegionalSettings, tempFormatString, count));
                    tempText.Add(Environment.NewLine);
                    count++;
                }

                if ((content & 0x0010) != 0)
                {
                    if (texts != null && texts.TryGetValue("Module MCI 1", out var moduleMci1))
                    {
                        tempFormatString = moduleMci1;
                    }
                    else
                    {
                        tempFormatString = "{0})\tModule MCI 1";
                    }

                    tempText.Add(string.Format(CultureSettings.RegionalSettings, tempFormatString, count));
                    tempText.Add(Environment.NewLine);
                    count++;
                }

                if ((content & 0x0020) != 0)
                {
                    if (texts != null && texts.TryGetValue("Module MCI 2", out var moduleMci2))
                    {
                        tempFormatString = moduleMci2;
                    }
                    else
                    {
                        tempFormatString = "{0})\tModule MCI 2";
                    }

                    tempText.Add(string.Format(CultureSettings.RegionalSettings, tempFormatString, count));
                    tempText.Add(Environment.NewLine);
                    count++;
                }

                if ((content & 0x0040) != 0)
                {
                    if (texts != null && texts.TryGetValue("EEPROM", out var eeprom))
                    {
                        tempFormatString = eeprom;
                    }
                    else
                    {
                        tempFormatString = "{0})\tEEPROM";
                    }

                    tempText.Add(string.Format(CultureSettings.RegionalSettings, tempFormatString, count));
                    tempText.Add(Environment.NewLine);
                    count++;
                }

                if ((content & 0x0080) != 0)
                {
                    if (texts != null && texts.TryGetValue("FPGA", out var fpga))
                    {
                        tempFormatString = fpga;
                    }
                    else
                    {
                        tempFormatString = "{0})\tFPGA";
                    }

                    tempText.Add(string.Format(CultureSettings.RegionalSettings, tempFormatString, count));
                    tempText.Add(Environment.NewLine);
                }
            }

            // Supported platforms are listed only for CoreMc and Limited iX00 firmware, and only
            // when texts supplies a "SupportedHWPlatforms" label. Example: label "Platforms:" with
            // HwPlatform "1,2" gives "Platforms: V1, V2", after the trailing comma is trimmed.
            if (firmware is IFirmwareiX00 fix)
            {
                if (fix.SubType == IxSubType.CoreMc || fix.SubType == IxSubType.Limited)
                {
                    if (texts != null && texts.TryGetValue("SupportedHWPlatforms", out string supportedHWPlatforms))
                    {
                        List<string> sort = fix.HwPlatform.Split(',').ToList();
                        if (sort.Any())
                        {
                            foreach (var item in sort)
                            {
                                supportedHWPlatforms += " V" + item + ",";
                            }

                            tempText.Add(supportedHWPlatforms.TrimEnd(','));
                            tempText.Add(Environment.NewLine);
                        }
                    }
                }
            }

            // In extended mode, iX00 external files are listed one per line with the "File"
            // format. An archive contributes one line for each file inside it, not one for the
            // archive.
            if (firmware is IFirmwareiX00 firmwareiX00Ext && extend && firmwareiX00Ext.ListOfExternalFiles != null && firmwareiX00Ext.ListOfExternalFiles.Any())
            {
                tempText.Add(Environment.NewLine);
                if (texts != null && texts.TryGetValue("Content", out var contentNumber))
                {
                    tempText.Add(contentNumber);
                }
                else
                {
                    tempText.Add("Content:");
                }

                tempText.Add(Environment.NewLine);
                if (texts != null && texts.TryGetValue("File", out var fileNumber))
                {
                    tempFormatString = fileNumber;
                }
                else
                {
                    tempFormatString = "File:\t{0}";
                }

                foreach (IExternalFile item in firmwareiX00Ext.ListOfExternalFiles)
                {
                    if (item.IsArchive)
                    {
                        foreach (ExternalArchiveFile externalArchiveFile in item.ArchiveFiles)
                        {
                            tempText.Add(string.Format(CultureSettings.RegionalSettings, tempFormatString, externalArchiveFile.GetDisplayName));
                            tempText.Add(Environment.NewLine);
                        }
                    }
                    else
                    {
                        tempText.Add(string.Format(CultureSettings.RegionalSettings, tempFormatString, item.File.Name));
                        tempText.Add(Environment.NewLine);
                    }
                }
            }

            return new ReadOnlyCollection<string>(tempText);
        }

        /// <summary>Returns the display verison of the firmware</summary>
        /// <param name="fw">Firmware</param>
        /// <returns>string with display version</returns>
        public string DisplayVersion(IFirmware fw)
        {
            // Without a full version the text is "V??".
            if (string.IsNullOrEmpty(fw.FullVersion))
            {
                return "V??";
            }

            // When the build number carries release information, the full version is shown as it
            // is, with one leading "V" added if it lacks one. Example: "1.4.2" gives "V1.4.2".
            if (fw.UseBuildNumberForReleaseInformation)
            {
                if (fw.FullVersion.StartsWith("V", StringComparison.InvariantCultureIgnoreCase))
                {
                    return fw.FullVersion.TrimEnd('\0');
                }

                return "V" + fw.FullVersion.TrimEnd('\0');
            }

            string[] version = fw.FullVersion.TrimEnd('\0').Split('.');
            if (version.Length == 4)
            {
                try
                {
                    if (Convert.ToInt32(version[3], CultureInfo.InvariantCulture) == 0)
                    {
                        return string.Format(
                            CultureInfo.InvariantCulture,
                            "V{0}.{1}.{2}.{3:D4}",
                            version[0],
                            version[1],
                            version[2],
                            fw.BuildNumber);
                    }

                    if (fw.FullVersion.StartsWith("V") == false)
                    {
                        return "V" + fw.FullVersion.TrimEnd('\0');
                    }

                    return fw.FullVersion.TrimEnd('\0');
                }
                catch (FormatException)
                {
                    // A last part that is not numeric falls back to the prefixed full version. Any
                    // part count other than four also ends at the plain prefix below.
                    return "V" + fw.FullVersion.TrimEnd('\0');
                }
            }

            return "V" + fw.FullVersion.TrimEnd('\0');
        }

        /// <summary>Get the version of the firmware file in an array with size of 4 as uint</summary>
        /// <param name="fw">firmware object</param>
        /// <returns>version object</returns>
        internal static uint[] VersionByElements(IFirmware fw)
        {
            // VersionByElements returns null for null firmware or an empty FullVersion, and
            // otherwise always four numbers. Example: "3.1.2" gives [3,1,2,0]. Unless
            // UseBuildNumberForReleaseInformation is set, the last slot is replaced by
            // BuildNumber.
            if (fw == null)
            {
                return null;
            }

            string fullVersion = fw.FullVersion;
            if (string.IsNullOrEmpty(fullVersion))
            {
                return null;
            }

            uint[] versionArray = new uint[4];
            string[] version = fullVersion.TrimEnd('\0').Split('.');
            if (version.Length == 0)
            {
                return versionArray;
            }

            try
            {
                uint position = 0;
                foreach (string part in version)
                {
                    // A part that does not parse leaves its slot at 0 but still advances the
                    // position, and parts after the fourth are ignored. Example: "1.x.3.4.5" gives
                    // [1,0,3,4].
                    if (uint.TryParse(part, NumberStyles.Integer, CultureInfo.InvariantCulture, out uint tmp))
                    {
                        if (position < 4)
                        {
                            versionArray[position] = tmp;
                        }
                    }

                    position++;
                }

                if (!fw.UseBuildNumberForReleaseInformation)
                {
                    versionArray[3] = (uint)fw.BuildNumber;
                }
            }
            catch
            {
                return null;
            }

            return versionArray;
        }

        /// <summary>
        /// Get the indices or codes of the firmware (version, build, type, cuNetNr, ...)
        /// </summary>
        /// <param name="firmware">The firmware</param>
        /// <param name="downloadCommunication">The download communication.</param>
        /// <returns>raw code description list</returns>
        public ReadOnlyCollection<IRawCodeDescription> GetInfoCodeSequence(IFirmware firmware, string downloadCommunication)
        {
            // Global Drive gets null, and so does any type that none of the branches below
            // matches.
            if (firmware is IFirmwareGlobalDrive)
            {
                return null;
            }

            IFirmware9400 fw9400 = firmware as IFirmware9400;
            IFirmware8400 fw8400 = firmware as IFirmware8400;
            if (fw9400 != null || fw8400 != null)
            {
                // The product family string is chosen in three steps: 9400 firmware uses "9400",
                // other 8400 firmware uses "8400", and 8400 MCI firmware uses the
                // communication-module family.
                string productFamily = fw9400 != null ? ProductFamily9400 : ProductFamily8400;

                if (fw8400 != null && fw8400.IsMci)
                {
                    productFamily = ProductFamily8400Module;
                }

                // The first two entries are shared by 9400 and 8400: a displayed read of code 200
                // for the firmware check box and of code 99 for the display version.
                List<IRawCodeDescription> codeSequence = new List<IRawCodeDescription>
                {
                    AddInfoCodeToSequence(productFamily, 200, 0, ItemDataType.String50, CodeDescriptionTag.CheckBoxFw),
                    AddInfoCodeToSequence(productFamily, 99, 0, ItemDataType.String50, CodeDescriptionTag.TextBoxFwDisplayVers)
                };

                // 9400 reads its build at code 199, subcode 0, and the network node number at code
                // 210, subcode 1. 8400 reads its build at subcode 1 instead.
                if (fw9400 != null)
                {
                    codeSequence.Add(
                        AddInfoCodeToSequence(productFamily, 199, 0, ItemDataType.String50, CodeDescriptionTag.TextBoxFwBuild));
                    codeSequence.Add(
                        AddCodeToSequence(productFamily, 210, 1, ItemDataType.String50, CodeDescriptionTag.NetworkNodeNumber));
                }

                if (fw8400 != null)
                {
                    codeSequence.Add(
                        AddInfoCodeToSequence(productFamily, 199, 1, ItemDataType.String50, CodeDescriptionTag.TextBoxFwBuild));

                    // Non-Motec 8400 firmware reads code 201 at subcodes 2 and 5. Motec firmware
                    // reads code 13902 only over FTP and only when it is not MCI. MCI firmware
                    // then adds displayed reads of 13900 and 13902.
                    if (fw8400.IsMotec == false)
                    {
                        codeSequence.Add(
                            AddCodeToSequence(productFamily, 201, 2, ItemDataType.String50, CodeDescriptionTag.Div0));
                        codeSequence.Add(
                            AddCodeToSequence(productFamily, 201, 5, ItemDataType.String50, CodeDescriptionTag.Div0));
                    }
                    else
                    {
                        if (downloadCommunication == "FTP" && fw8400.IsMci == false)
                        {
                            codeSequence.Add(
                                AddCodeToSequence(productFamily, 13902, 0, ItemDataType.String50, CodeDescriptionTag.TextBox13902));
                        }
                    }

                    if (fw8400.IsMci)
                    {
                        codeSequence.Add(
                            AddInfoCodeToSequence(productFamily, 13900, 0, ItemDataType.String50, CodeDescriptionTag.TextBox13900));
                        codeSequence.Add(
                            AddInfoCodeToSequence(productFamily, 13902, 0, ItemDataType.String50, CodeDescriptionTag.TextBox13902FpgaVersion));
                    }
                }

                return new ReadOnlyCollection<IRawCodeDescription>(codeSequence);
            }

            IFirmwarei300 fwi300 = firmware as IFirmwarei300;
            IFirmwareIsM fwISm = firmware as IFirmwareIsM;
            if (fwi300 != null || fwISm != null)
            {
                // IsM firmware passes a null i300 here, so SpecializeType returns an empty string
                // and IsM takes the default branch. Type "50" or "5X" reads only index 8192,
                // subindex 1, for the check box. All other types read 8194, subindex 4, and add a
                // display-version read.
                var productIdent = this.SpecializeType(fwi300);
                var codes = new List<IRawCodeDescription>();

                switch (productIdent)
                {
                    case "50":
                        codes.Add(AddInfoIndexToSequence(ProductFamilyi500, 8192, 1, ItemDataType.String50, CodeDescriptionTag.CheckBoxFw));
                        break;
                    case "5X":
                        codes.Add(AddInfoIndexToSequence(ProductFamilyi500, 8192, 1, ItemDataType.String50, CodeDescriptionTag.CheckBoxFw));
                        break;
                    default:
                        codes.Add(AddInfoIndexToSequence(ProductFamilyi500, 8194, 4, ItemDataType.String50, CodeDescriptionTag.CheckBoxFw));
                        codes.Add(AddIndexToSequence(ProductFamilyi500, 8192, 1, ItemDataType.String50, CodeDescriptionTag.TextBoxFwDisplayVersI300));
                        break;
                }

                // Every i300 and IsM sequence ends with the display version at 8192, subindex 4,
                // and the build at 8193.
                codes.Add(AddInfoIndexToSequence(ProductFamilyi500, 8192, 4, ItemDataType.String50, CodeDescriptionTag.TextBoxFwDisplayVers));
                codes.Add(AddInfoIndexToSequence(ProductFamilyi500, 8193, 0, ItemDataType.String50, CodeDescriptionTag.TextBoxFwBuild));

                return new ReadOnlyCollection<IRawCodeDescription>(codes);
            }

            // && binds tighter than ||, so cX00 firmware always enters here. iX00 firmware enters
            // only for the CoreMc and Limited subtypes.
            if (firmware is IFirmwareiX00 firmwareiX00 && (firmwareiX00.SubType == IxSubType.CoreMc || firmwareiX00.SubType == IxSubType.Limited) || firmware is IFirmwarecX00)
            {
                List<IRawCodeDescription> codeSequence = new List<IRawCodeDescription>
                {
                    AddInfoIndexToSequence(ProductFamilyi900, 4120, 2, ItemDataType.Unsigned32, CodeDescriptionTag.CheckBoxFw),
                    AddInfoIndexToSequence(ProductFamilyi900, 4106, 0, ItemDataType.String50, CodeDescriptionTag.TextBoxFwDisplayVers),
                    AddInfoIndexToSequence(ProductFamilyi900, 8193, 0, ItemDataType.String50, CodeDescriptionTag.TextBoxFwBuild),
                    AddIndexToSequence(ProductFamilyi900, 8210, 1, ItemDataType.Unsigned8, CodeDescriptionTag.TextBoxMciNodenumber)
                };

                // The first entry, the 32-bit value at 4120, subindex 2, is marked for hexadecimal
                // display.
                codeSequence[0].HexadecimalDisplay = true;
                return new ReadOnlyCollection<IRawCodeDescription>(codeSequence);
            }

            return null;
        }

        /// <summary>
        /// Get the indices or codes for eStop state of the firmware (version, build, type, cuNetNr, ...)
        /// </summary>
        /// <param name="firmware">The firmware</param>
        /// <param name="downloadCommunication">The download communication.</param>
        /// <returns>
        /// raw code description list
        /// </returns>
        public ReadOnlyCollection<IRawCodeDescription> GetVersionCodeSequence(IFirmware firmware, string downloadCommunication)
        {
            // Only the six listed channel names get a version sequence. Any other channel,
            // including "ComPort" and "Controller", returns null before the firmware type is
            // checked.
            if (downloadCommunication != "FTP" &&
                downloadCommunication != "SFTP" &&
                downloadCommunication != "DiagnosisAdapter" &&
                downloadCommunication != "OnboardUsb" &&
                downloadCommunication != "OPCUA" && 
                downloadCommunication != "SoltanoEthernet")
            {
                return null;
            }

            if (firmware is IFirmwareGlobalDrive)
            {
                return null;
            }

            if (firmware is IFirmware9400)
            {
                return new ReadOnlyCollection<IRawCodeDescription>(
                    new List<IRawCodeDescription>
                    {
                        AddInfoCodeToSequence(ProductFamily8400, 99, 0, ItemDataType.String50, CodeDescriptionTag.TextBoxFwDisplayVers),
                    });
            }

            // MCI 8400 firmware reads its version from 13902 in the module family. Other 8400
            // firmware reads code 99. Both entries carry the same tag, so callers receive either
            // value under one name.
            if (firmware is IFirmware8400 fw8400)
            {
                List<IRawCodeDescription> codes = new List<IRawCodeDescription>();

                if (fw8400.IsMci)
                {
                    codes.Add(AddInfoCodeToSequence(ProductFamily8400Module, 13902, 0, ItemDataType.String50, CodeDescriptionTag.TextBox13902FpgaVersion));
                }
                else
                {
                    codes.Add(AddInfoCodeToSequence(ProductFamily8400, 99, 0, ItemDataType.String50, CodeDescriptionTag.TextBox13902FpgaVersion));
                }

                return new ReadOnlyCollection<IRawCodeDescription>(codes);
            }

            if (firmware is IFirmwarei300 || firmware is IFirmwareIsM)
            {
                return new ReadOnlyCollection<IRawCodeDescription>(
                    new List<IRawCodeDescription>
                    {
                        AddInfoIndexToSequence(ProductFamilyi500, 8192, 4, ItemDataType.String50, CodeDescriptionTag.TextBoxFwDisplayVers)
                    });
            }

            IFirmwareiX00 firmwareiX00 = firmware as IFirmwareiX00;
            if (firmwareiX00 != null && (firmwareiX00.SubType == IxSubType.CoreMc || firmwareiX00.SubType == IxSubType.Limited) || firmware is IFirmwarecX00)
            {
                return new ReadOnlyCollection<IRawCodeDescription>(
                    new List<IRawCodeDescription>
                    {
                        AddInfoIndexToSequence(ProductFamilyi900, 4106, 0, ItemDataType.String50, CodeDescriptionTag.TextBoxFwDisplayVers)
                    });
            }

            return null;
        }

        /// <summary>
        /// Gets the hardware platform sequence.
        /// </summary>
        /// <param name="firmware">The firmware.</param>
        /// <returns>Collection of codes</returns>
        public ReadOnlyCollection<IRawCodeDescription> GetHardwarePlatformSequence(IFirmware firmware)
        {
            // The result is an empty collection, not null, for anything except CoreMc or Limited
            // iX00 firmware. Those read the 32-bit value at 8200, subindex 0.
            List<IRawCodeDescription> tempNumberOfCodeElements = new List<IRawCodeDescription>();
            if (firmware is IFirmwareiX00 firmwareiX00)
            {
                if (firmwareiX00.SubType == IxSubType.CoreMc || firmwareiX00.SubType == IxSubType.Limited)
                {
                    tempNumberOfCodeElements.Add(
                        AddInfoIndexToSequence(ProductFamilyi900, 8200, 0, ItemDataType.Unsigned32, CodeDescriptionTag.Div0));
                }
            }

            return new ReadOnlyCollection<IRawCodeDescription>(tempNumberOfCodeElements);
        }

        /// <summary>
        /// Specializes the type.
        /// </summary>
        /// <param name="firmwarei300">The firmwarei300.</param>
        /// <returns>typeContent</returns>
        private string SpecializeType(IFirmwarei300 firmwarei300)
        {
            // SpecializeType returns characters 5 and 6 of FirmwareType, or an empty string for
            // null firmware, an empty type, or a type shorter than six characters. Example:
            // "ABCD50XY" gives "50".
            if (firmwarei300 == null)
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(firmwarei300.FirmwareType))
            {
                return string.Empty;
            }

            if (firmwarei300.FirmwareType.Length < 6)
            {
                return string.Empty;
            }

            var typeContent = firmwarei300.FirmwareType.Substring(4, 2);
            return typeContent;
        }

        /// <summary>
        /// Get the codes to check the ControllerInhibit state of the firmware
        /// </summary>
        /// <param name="firmware">The firmware</param>
        /// <returns>
        /// code based collection <see cref="Lanrovel.Engineering.ReadOnlyCollection{T}" />
        /// </returns>
        public ReadOnlyCollection<IRawCodeDescription> GetControllerInhibitSourceSequence(IFirmware firmware)
        {
            // Each family reads a different inhibit source. 8400 reads code 158, and i300 reads
            // index 24641. iX00 CoreMc and Limited read the inhibit register plus the subdrive
            // combination value. cX00 reads only the subdrive value. CheckControllerInhibitResult
            // expects exactly these counts and tags.
            if (firmware is IFirmware8400)
            {
                return new ReadOnlyCollection<IRawCodeDescription>(
                    new List<IRawCodeDescription>
                    {
                        AddCodeToSequence(ProductFamily8400, 158, 0, ItemDataType.Unsigned16, CodeDescriptionTag.Div0)
                    });
            }

            if (firmware is IFirmwarei300)
            {
                return new ReadOnlyCollection<IRawCodeDescription>(
                    new List<IRawCodeDescription>
                    {
                        AddIndexToSequence(ProductFamilyi500, 24641, 0, ItemDataType.Unsigned16, CodeDescriptionTag.Div0)
                    });
            }

            // A Standalone iX00 matches no branch and, unless it is also cX00, gets null.
            if (firmware is IFirmwareiX00 firmwareiX00)
            {
                if (firmwareiX00.SubType == IxSubType.CoreMc || firmwareiX00.SubType == IxSubType.Limited)
                {
                    return new ReadOnlyCollection<IRawCodeDescription>(
                        new List<IRawCodeDescription>
                        {
                            AddIndexToSequence(ProductFamilyi900, 24641, 0, ItemDataType.Unsigned16, CodeDescriptionTag.ControllerInhibitReg),
                            AddIndexToSequence(ProductFamilyi900, 22544, 1, ItemDataType.Unsigned8, CodeDescriptionTag.SubDrvWholeComb)
                        });
                }
            }

            if (firmware is IFirmwarecX00)
            {
                return new ReadOnlyCollection<IRawCodeDescription>(
                    new List<IRawCodeDescription>
                    {
                        AddIndexToSequence(ProductFamilyi900, 22544, 1, ItemDataType.Unsigned8, CodeDescriptionTag.SubDrvWholeComb)
                    });
            }

            return null;
        }

        /// <summary>
        /// Stops the PLC code sequence.
        /// </summary>
        /// <param name="firmware">The firmware.</param>
        /// <returns>
        /// Code Sequence <see cref="Lanrovel.Engineering.ReadOnlyCollection{T}" />
        /// </returns>
        public ReadOnlyCollection<IRawCodeDescription> StopPlcCodeSequence(IFirmware firmware)
        {
            // CoreMc iX00 and cX00 get the same pattern. The first step writes 1 to 8226, subindex
            // 45. The second reads the same item back, expecting 0, ignoring errors and waiting
            // for it. Every other type gets null.
            IFirmwareiX00 firmwareiX00 = firmware as IFirmwareiX00;
            if (firmwareiX00 != null && firmwareiX00.SubType == IxSubType.CoreMc)
            {
                return new ReadOnlyCollection<IRawCodeDescription>(
                    new List<IRawCodeDescription>
                    {
                        AddIndexToSequence(ProductFamilyi900, 8226, 45, ItemDataType.Unsigned8, false, 1, CheckType.NotChecked, false),
                        AddIndexToSequence(ProductFamilyi900, 8226, 45, ItemDataType.Unsigned8, true, 0, CheckType.IgnoreErrors, false, true),
                    });
            }

            if (firmware is IFirmwarecX00)
            {
                return new ReadOnlyCollection<IRawCodeDescription>(
                    new List<IRawCodeDescription>
                    {
                        AddIndexToSequence(ProductFamilyi900, 8226, 45, ItemDataType.Unsigned8, false, 1, CheckType.NotChecked, false),
                        AddIndexToSequence(ProductFamilyi900, 8226, 45, ItemDataType.Unsigned8, true, 0, CheckType.IgnoreErrors, false, true),
                    });
            }

            return null;
        }

        /// <summary>
        /// Get the codes to switch the device to boot mode
        /// </summary>
        /// <param name="firmware">The firmware</param>
        /// <returns>
        /// code based collection <see cref="Lanrovel.Engineering.ReadOnlyCollection{T}" />
        /// </returns>
        /// <remarks>Additionally to be used for switching back on reload</remarks>
        public ReadOnlyCollection<IRawCodeDescription> GetForceToBootModeCodeSequence(IFirmware firmware)
        {
            // The 9400 sequence alternates writes and checked reads. Code 150 is read and checked
            // as a boot status against 128, and the last read of code 3 ignores errors and waits.
            // The expected read values are boxed as uint, while the written values are boxed as
            // int.
            if (firmware is IFirmware9400)
            {
                return new ReadOnlyCollection<IRawCodeDescription>(
                    new List<IRawCodeDescription>
                    {
                        // 41
                        AddCodeToSequence(ProductFamily9400, 2, 0, ItemDataType.Unsigned32, false, 41, CheckType.NotChecked, false),

                        // 128
                        AddCodeToSequence(ProductFamily9400, 150, 0, ItemDataType.Unsigned16, true, (uint)128, CheckType.ReadBootStatus, false),

                        // 32
                        AddCodeToSequence(ProductFamily9400, 2, 0, ItemDataType.Unsigned32, false, 32, CheckType.NotChecked, false),

                        // 2097152
                        AddCodeToSequence(ProductFamily9400, 3, 0, ItemDataType.Unsigned32, true, (uint)2097152, CheckType.IgnoreErrors, false, true),

                        // 10000
                        AddCodeToSequence(ProductFamily9400, 2, 0, ItemDataType.Unsigned32, false, 10000, CheckType.NotChecked, false, false)
                    });
            }

            IFirmware8400 fw8400Motion = firmware as IFirmware8400;
            if (fw8400Motion != null)
            {
                // Every 8400 sequence starts with two steps: a write of 0 to code 2, subcode 16,
                // then a boot-status read of code 150 expected to be 128. The steps after them
                // depend on Motec and MCI.
                List<IRawCodeDescription> reloadCodesList = new List<IRawCodeDescription>
                {
                    // 0 BootState
                    AddCodeToSequence(ProductFamily8400, 2, 16, ItemDataType.Unsigned8, false, 0, CheckType.NotChecked, false),

                    // 128
                    AddCodeToSequence(ProductFamily8400, 150, 0, ItemDataType.Unsigned16, true, (uint)128, CheckType.ReadBootStatus, false)
                };

                // Non-Motec firmware writes fixed values to codes 304 and 305 and then writes 1 to
                // code 302. MCI firmware uses subcode 14 in the module family, and other firmware
                // uses subcode 6. Motec firmware writes a different pair to 304 and 305, then the
                // 16-bit value 170 to code 307 with wait disabled.
                if (!fw8400Motion.IsMotec)
                {
                    reloadCodesList.Add(
                        AddCodeToSequence(ProductFamily8400, 304, 0, ItemDataType.Unsigned32, false, 318550000, CheckType.NotChecked, true));
                    reloadCodesList.Add(
                        AddCodeToSequence(ProductFamily8400, 305, 0, ItemDataType.Unsigned32, false, 326990000, CheckType.NotChecked, true));

                    if (!fw8400Motion.IsMci)
                    {
                        reloadCodesList.Add(
                            AddCodeToSequence(ProductFamily8400, 302, 6, ItemDataType.Unsigned8, false, 1, CheckType.NotChecked, false));
                    }
                    else
                    {
                        reloadCodesList.Add(
                            AddCodeToSequence(ProductFamily8400Module, 302, 14, ItemDataType.Unsigned8, false, 1, CheckType.NotChecked, false));
                    }
                }
                else
                {
                    reloadCodesList.Add(
                        AddCodeToSequence(ProductFamily8400, 304, 0, ItemDataType.Unsigned32, false, 165740000, CheckType.NotChecked, true));
                    reloadCodesList.Add(
                        AddCodeToSequence(ProductFamily8400, 305, 0, ItemDataType.Unsigned32, false, 169790000, CheckType.NotChecked, true));

                    // add TFtpOptions
                    reloadCodesList.Add(
                        AddCodeToSequence(ProductFamily8400, 307, 0, ItemDataType.Unsigned16, false, 170, CheckType.NotChecked, false, false));
                }

                return new ReadOnlyCollection<IRawCodeDescription>(reloadCodesList);
            }

            // i300 firmware writes three 32-bit values to index 12031, subindices 1 to 3, in that
            // order. None of the writes is hidden.
            IFirmwarei300 firmwarei300 = firmware as IFirmwarei300;
            if (firmwarei300 != null)
            {
                return new ReadOnlyCollection<IRawCodeDescription>(
                    new List<IRawCodeDescription>
                    {
                        // ArgStartUp8ControllerReset11 = 439041101; // for  8.2
                        AddIndexToSequence(ProductFamilyi500, 12031, 1, ItemDataType.Unsigned32, false, 439041101, CheckType.NotChecked, false),
                        
                        // ArgStartUp8ControllerReset52 = 1295788826; // for 9.2
                        AddIndexToSequence(ProductFamilyi500, 12031, 2, ItemDataType.Unsigned32, false, 1295788826, CheckType.NotChecked, false),
                        
                        // Application Boot Mode
                        AddIndexToSequence(ProductFamilyi500, 12031, 3, ItemDataType.Unsigned32, false, 1, CheckType.NotChecked, false)
                    });
            }

            // Any other type, including iX00, cX00, IsM and Global Drive, gets null.
            return null;
        }

        /// <summary>
        ///     Get the codes to check all necessary process conditions in order to
        ///     detect a state of the firmware from the controller.
        ///     Conditions which must be always given for memory card operations or other specific operations
        ///     This State listing provides an overview of all drive states based on the status.
        /// </summary>
        /// <param name="firmware">The firmware</param>
        /// <param name="name">The name</param>
        /// <param name="subName">The subName</param>
        /// <returns>
        /// code based collection <see cref="Lanrovel.Engineering.ReadOnlyCollection{T}" />
        /// List of codes for boot reload
        /// </returns>
        public ReadOnlyCollection<IRawCodeDescription> GetCodeSequenceByName(IFirmware firmware, string name, string subName)
        {
            // GetCodeSequenceByName returns an empty collection, never null, for an unknown name
            // or a firmware type that does not match the case.
            var codeCollection = new List<IRawCodeDescription>();

            IFirmware8400 fw8400 = firmware as IFirmware8400;
            IFirmwarei300 fwi300 = firmware as IFirmwarei300;

            switch (name)
            {
                case "EraseRetain":
                    {
                        if (fw8400 == null)
                        {
                            break;
                        }

                        // EraseRetain writes fixed values to codes 304 and 305. It writes 1 to
                        // 302/7, reads 302/7 back expecting 0 (ignoring errors and waiting), and
                        // finally writes 0 to 304 and 305. Every step is hidden.
                        codeCollection = new List<IRawCodeDescription>
                        {
                            AddCodeToSequence(ProductFamily8400, 304, 0, ItemDataType.Unsigned32, false, 318550000, CheckType.NotChecked, true),
                            AddCodeToSequence(ProductFamily8400, 305, 0, ItemDataType.Unsigned32, false, 326990000, CheckType.NotChecked, true),
                            AddCodeToSequence(ProductFamily8400, 302, 7, ItemDataType.Unsigned8, false, 1, CheckType.NotChecked, true),
                            AddCodeToSequence(ProductFamily8400, 302, 7, ItemDataType.Unsigned8, true, 0, CheckType.IgnoreErrors, true, true),
                            AddCodeToSequence(ProductFamily8400, 304, 0, ItemDataType.Unsigned32, false, 0, CheckType.NotChecked, true),
                            AddCodeToSequence(ProductFamily8400, 305, 0, ItemDataType.Unsigned32, false, 0, CheckType.NotChecked, true)
                        };

                        break;
                    }

                case "MarriageBuCu":
                    {
                        if (fw8400 == null)
                        {
                            break;
                        }

                        // MarriageBuCu first pulses code 2, subcode 1, with a visible write of 1
                        // and a read expecting 0. It writes 304 and 305 and writes 8 to code 309.
                        // It then pulses 302/5 and 302/2 the same way and returns 304 and 305 to
                        // 0.
                        codeCollection = new List<IRawCodeDescription>
                        {
                            AddCodeToSequence(ProductFamily8400, 2, 1, ItemDataType.Unsigned8, false, 1, CheckType.NotChecked, false),
                            AddCodeToSequence(ProductFamily8400, 2, 1, ItemDataType.Unsigned8, true, 0, CheckType.IgnoreErrors, false, true),
                            AddCodeToSequence(ProductFamily8400, 304, 0, ItemDataType.Unsigned32, false, 318550000, CheckType.NotChecked, true),
                            AddCodeToSequence(ProductFamily8400, 305, 0, ItemDataType.Unsigned32, false, 326990000, CheckType.NotChecked, true),
                            AddCodeToSequence(ProductFamily8400, 309, 0, ItemDataType.Unsigned8, false, 8, CheckType.NotChecked, true),
                            AddCodeToSequence(ProductFamily8400, 302, 5, ItemDataType.Unsigned8, false, 1, CheckType.NotChecked, true),
                            AddCodeToSequence(ProductFamily8400, 302, 5, ItemDataType.Unsigned8, true, 0, CheckType.IgnoreErrors, true, true),
                            AddCodeToSequence(ProductFamily8400, 302, 2, ItemDataType.Unsigned8, false, 1, CheckType.NotChecked, true),
                            AddCodeToSequence(ProductFamily8400, 302, 2, ItemDataType.Unsigned8, true, 0, CheckType.IgnoreErrors, true, true),
                            AddCodeToSequence(ProductFamily8400, 304, 0, ItemDataType.Unsigned32, false, 0, CheckType.NotChecked, true),
                            AddCodeToSequence(ProductFamily8400, 305, 0, ItemDataType.Unsigned32, false, 0, CheckType.NotChecked, true)
                        };
                        break;
                    }

                case "ResetFpga":
                    {
                        // CU factory reset sequence
                        // 13302	2	20	u8	Do	via Modulbus/IBS(1)	Module reset: This is where the FPGA of the communication module is compiled	20	-	Specifies the start condition of the communications module. use special codes
                        // 13302	2	40	u8	Do	via Modulbus/IBS(1)	Module reset: Configure the FPGA of the communications module with the content of factory firmware	40	-	Specifies the start condition of the communications module. use special codes
                        // 13302	2	60	u8	Do	via Modulbus/IBS(1)	Module reset: Load application software	60	-	Specifies the start condition of the communications module. use special codes
                        // 13302	2	80	u8	Do	via Modulbus/IBS(1)	Module reset: Load factory firmware	80	-	Specifies the start condition of the communications module. use special codes
                        // 13302	2	0	u8	Do	via Modulbus/IBS(1)	Module reset: End condition	0	-	Specifies the start condition of the communications module. use special codes
                        // 13302	2	1	u8	Do	via Modulbus/IBS(1)	Module reset: Specifies that no FPGA reset has taken place	1	-	Specifies the start condition of the communications module. use special codes
                        if (fw8400 != null && fw8400.IsMci)
                        {
                            // Only MCI 8400 firmware gets the module reset list. Other 8400
                            // firmware gets an empty collection for this name.
                            codeCollection = new List<IRawCodeDescription>
                            {
                                AddCodeToSequence(ProductFamily8400, 13302, 2, ItemDataType.Unsigned8, false, 20, CheckType.NotChecked, true),
                                AddCodeToSequence(ProductFamily8400, 13302, 2, ItemDataType.Unsigned8, false, 40, CheckType.NotChecked, true),
                                AddCodeToSequence(ProductFamily8400, 13302, 2, ItemDataType.Unsigned8, false, 60, CheckType.NotChecked, true),
                                AddCodeToSequence(ProductFamily8400, 13302, 2, ItemDataType.Unsigned8, false, 80, CheckType.NotChecked, true),
                                AddCodeToSequence(ProductFamily8400, 13302, 2, ItemDataType.Unsigned8, false, 0, CheckType.NotChecked, true),
                                AddCodeToSequence(ProductFamily8400, 13302, 2, ItemDataType.Unsigned8, false, 1, CheckType.NotChecked, true)
                            };
                        }

                        // CU factory reset sequence
                        if (fwi300 != null)
                        {
                            // For i300 the same six values are written to code 9276, subcode 2.
                            // This assignment comes after the 8400 one, so it would replace it for
                            // an object that matched both.
                            codeCollection = new List<IRawCodeDescription>
                            {
                                AddCodeToSequence(ProductFamilyi500, 9276, 2, ItemDataType.Unsigned8, false, 20, CheckType.NotChecked, true),
                                AddCodeToSequence(ProductFamilyi500, 9276, 2, ItemDataType.Unsigned8, false, 40, CheckType.NotChecked, true),
                                AddCodeToSequence(ProductFamilyi500, 9276, 2, ItemDataType.Unsigned8, false, 60, CheckType.NotChecked, true),
                                AddCodeToSequence(ProductFamilyi500, 9276, 2, ItemDataType.Unsigned8, false, 80, CheckType.NotChecked, true),
                                AddCodeToSequence(ProductFamilyi500, 9276, 2, ItemDataType.Unsigned8, false, 0, CheckType.NotChecked, true),
                                AddCodeToSequence(ProductFamilyi500, 9276, 2, ItemDataType.Unsigned8, false, 1, CheckType.NotChecked, true)
                            };
                        }
                    }
                    
                    break;
            }

            return new ReadOnlyCollection<IRawCodeDescription>(codeCollection);
        }

        /// <summary>
        /// Returns a set of codes specially for one firmware type
        /// </summary>
        /// <param name="firmware">The firmware.</param>
        /// <param name="name">The name of the set.</param>
        /// <param name="subName">The sub name of the set.</param>
        /// <returns>Dictionary with control identifier</returns>
        public IDictionary<string, IRawCodeDescription> GetSetOfControlCodes(IFirmware firmware, string name, string subName)
        {
            // GetSetOfControlCodes returns the entries under fixed keys: StartProgramming (a write
            // of 1), StatusProgramming, StatusProcess and, for some types, StatusReset. Unmatched
            // names or types give an empty dictionary.
            Dictionary<string, IRawCodeDescription> dictionary = new Dictionary<string, IRawCodeDescription>();

            IFirmwarei300 fw300 = firmware as IFirmwarei300;
            IFirmware8400 fw8400 = firmware as IFirmware8400;
            IFirmwareiX00 firmwareiX00 = firmware as IFirmwareiX00;
            IFirmwarecX00 firmwarecX00 = firmware as IFirmwarecX00;

            switch (name)
            {
                case "InternalDeviceProgramming":
                    {
                        if (firmwareiX00 != null || firmwarecX00 != null)
                        {
                            // For iX00 and cX00 all three entries address index 9276, subindex 1.
                            // The start entry writes 1, and both status entries read that same
                            // item.
                            int firmware8200PrgMode = 9276;
                            int firmware8200PrgModeIndex = 1;
                            int firmware8205PrgStatus = 9276;
                            int firmware8205PrgStatusIndex = 1;

                            RawCodeDescription startProgramming = AddIndexToSequence(ProductFamilyi900, firmware8200PrgMode, firmware8200PrgModeIndex, ItemDataType.Unsigned8, false, 1, CheckType.NotChecked, false);
                            dictionary.Add("StartProgramming", startProgramming);

                            RawCodeDescription statusProgramming = AddIndexToSequence(ProductFamilyi900, firmware8200PrgMode, firmware8200PrgModeIndex, ItemDataType.Unsigned8, CodeDescriptionTag.Div0);
                            dictionary.Add("StatusProgramming", statusProgramming);

                            RawCodeDescription statusProcess = AddIndexToSequence(ProductFamilyi900, firmware8205PrgStatus, firmware8205PrgStatusIndex, ItemDataType.Unsigned8, CodeDescriptionTag.Div0);
                            dictionary.Add("StatusProcess", statusProcess);
                        }

                        // For i300, StatusProcess reads 9278, subindex 1, instead. StatusReset
                        // reads 9276, subcode 2, as a code in the module family rather than as an
                        // index.
                        if (fw300 != null)
                        {
                            int firmware8200PrgMode = 9276;
                            int firmware8200PrgModeIndex = 1;
                            int firmware8207DeviceState = 9278;
                            int firmware8207DeviceStateIndex = 1;

                            RawCodeDescription startProgramming = AddIndexToSequence(ProductFamilyi500, firmware8200PrgMode, firmware8200PrgModeIndex, ItemDataType.Unsigned8, false, 1, CheckType.NotChecked, false);
                            dictionary.Add("StartProgramming", startProgramming);

                            RawCodeDescription statusProgramming = AddIndexToSequence(ProductFamilyi500, firmware8200PrgMode, firmware8200PrgModeIndex, ItemDataType.Unsigned8, CodeDescriptionTag.Div0);
                            dictionary.Add("StatusProgramming", statusProgramming);

                            RawCodeDescription statusProcess = AddIndexToSequence(ProductFamilyi500, firmware8207DeviceState, firmware8207DeviceStateIndex, ItemDataType.Unsigned8, CodeDescriptionTag.Div0);
                            dictionary.Add("StatusProcess", statusProcess);

                            RawCodeDescription statusReset = AddCodeToSequence(
                                ProductFamily8400Module,
                                firmware8200PrgMode,
                                2,
                                ItemDataType.Unsigned8,
                                CodeDescriptionTag.Div0);
                            dictionary.Add("StatusReset", statusReset);
                        }

                        // 8400 firmware starts programming by writing 1 to module code 13302,
                        // subcode 1. It reads the same item for programming status and code 13303
                        // for process status.
                        if (fw8400 != null)
                        {
                            RawCodeDescription startProgramming = AddCodeToSequence(
                                ProductFamily8400Module,
                                13302,
                                1,
                                ItemDataType.Unsigned8,
                                false,
                                1,
                                CheckType.NotChecked,
                                false);
                            dictionary.Add("StartProgramming", startProgramming);

                            RawCodeDescription cwFpgaManuStart = AddCodeToSequence(
                                ProductFamily8400Module,
                                13302,
                                1,
                                ItemDataType.Unsigned8,
                                CodeDescriptionTag.Div0);
                            dictionary.Add("StatusProgramming", cwFpgaManuStart);

                            RawCodeDescription status = AddCodeToSequence(
                                ProductFamily8400Module,
                                13303,
                                0,
                                ItemDataType.Unsigned8,
                                CodeDescriptionTag.Div0);
                            dictionary.Add("StatusProcess", status);

                            // Only MCI 8400 firmware gets a StatusReset entry, at 13302, subcode
                            // 2.
                            if (fw8400.IsMci)
                            {
                                RawCodeDescription statusReset = AddCodeToSequence(
                                    ProductFamily8400Module,
                                    13302,
                                    2,
                                    ItemDataType.Unsigned8,
                                    CodeDescriptionTag.Div0);
                                dictionary.Add("StatusReset", statusReset);
                            }
                        }

                        break;
                    }

                case "StateMachineState":
                    {
                        // StateMachineState gives i300 firmware two reads of index 9102, at
                        // subindices 184 and 185. Other types get an empty dictionary.
                        if (fw300 != null)
                        {
                            RawCodeDescription state1 = AddIndexToSequence(
                                ProductFamilyi500,
                                9102,
                                184,
                                ItemDataType.Unsigned8,
                                CodeDescriptionTag.Div0);
                            dictionary.Add("State1", state1);

                            RawCodeDescription state2 = AddIndexToSequence(
                                ProductFamilyi500,
                                9102,
                                185,
                                ItemDataType.Unsigned8,
                                CodeDescriptionTag.Div0);
                            dictionary.Add("State2", state2);
                        }
                    }

                    break;
            }

            return dictionary;
        }

        /// <summary>
        /// Gets the command codes.
        /// </summary>
        private void GetCommmandCodes()
        {
            // GetCommmandCodes clears the dictionary first. If the file under the user's Personal
            // folder cannot be opened, the method returns with an empty map.
            this.commandCodes.Clear();

            TextReader tr;
            try
            {
                tr = new StreamReader(
                    Path.Combine(
                        Path.Combine(
                            Environment.GetFolderPath(Environment.SpecialFolder.Personal), @"Lanrovel\Logs\FirmwareLoader"),
                        "CommandCodes.txt"));
            }
            catch (Exception)
            {
                return;
            }

            // Each line has the form name=number_subindex. Example: "Reset=13302_2" maps "Reset"
            // to [13302, 2]. A line without '=' or '_' throws IndexOutOfRangeException and is
            // skipped. A repeated name throws on Add, and the first entry is kept.
            while (true)
            {
                string line = tr.ReadLine();
                if (!string.IsNullOrEmpty(line))
                {
                    string[] splitLine = line.Split('=');

                    try
                    {
                        string index = splitLine[1];
                        string[] splitIndex = index.Split('_');

                        if (!int.TryParse(splitIndex[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out int result))
                        {
                            continue;
                        }

                        if (!int.TryParse(splitIndex[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out int subindex))
                        {
                            continue;
                        }

                        // Lines whose number or subindex does not parse as an invariant integer
                        // are skipped by the continue statements above.
                        this.commandCodes.Add(splitLine[0], new[] { result, subindex });
                    }
                    catch (Exception)
                    {
                    }
                }

                // ReadLine returns null at end of file, which ends the loop. Empty lines are
                // passed over without stopping it.
                if (line == null)
                {
                    break;
                }
            }

            tr.Close();
        }

        /// <summary>
        ///     Gets the communication options the download function can support; the firmware definition
        ///     used is the firmware's product family.
        /// </summary>
        public ReadOnlyCollection<string> GetDownloadCommunication(IFirmware firmware, out string fwDefinition)
        {
            // Null firmware gives a null definition. The overload below then returns null as well,
            // because no type matches.
            fwDefinition = firmware?.ProductFamily;
            return GetDownloadCommunication(firmware);
        }

        /// <summary>
        ///     Gets the communication options the download function can support.
        /// </summary>
        /// <param name="firmware">The firmware.</param>
        /// <returns>string List</returns>
        public ReadOnlyCollection<string> GetDownloadCommunication(IFirmware firmware)
        {
            // One firmware object can match several checks, and its options add up in the order of
            // the checks. When nothing matches, the result is null, not an empty collection.
            List<string> returnValue = new List<string>();
            if (firmware is IFirmwareGlobalDrive)
            {
                returnValue.Add("ComPort");
            }

            if (firmware is IFirmware9400)
            {
                returnValue.Add("DiagnosisAdapter");
            }

            if (firmware is IFirmware8400 fix8400)
            {
                returnValue.Add("DiagnosisAdapter");

                // && short-circuits, so ConvertLfwHeader is called only when the extended format
                // is below 2.
                if (fix8400.SupportsEthernetDownload && (fix8400.TypeOfExtendedFormat >= 2 || fix8400.ConvertLfwHeader() != null))
                {
                    returnValue.Add("FTP");
                }
            }

            if (firmware is IFirmwarei300 fwi300)
            {
                returnValue.Add("DiagnosisAdapter");

                if (fwi300.SupportsOnboardUsbDownload)
                {
                    returnValue.Add("OnboardUsb");
                }

                if (fwi300.SupportsEthernetDownload && fwi300.TypeOfExtendedFormat >= 2)
                {
                    try
                    {
                        var versionParse = Version.Parse(Regex.Replace(fwi300.FullVersion, "[^0-9.]", string.Empty));

                        // 7.x.x.x
                        if (versionParse.Major >= 7)
                        {
                            returnValue.Add("SoltanoEthernet");
                        }
                        else
                        {
                            returnValue.Add("FTP");
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                if (fwi300.DownloadToControllerSupported)
                {
                    returnValue.Add("Controller");
                }
            }

            // Each iX00 subtype has its own list. Standalone offers both Controller options.
            // CoreMc offers SFTP, optionally Controller, OPCUA and removable media. Limited offers
            // ControllerNew and SFTP.
            if (firmware is IFirmwareiX00 fiX00)
            {
                switch (fiX00.SubType)
                {
                    case IxSubType.Standalone:
                        returnValue.Add("Controller");
                        returnValue.Add("ControllerNew");
                        break;
                    case IxSubType.CoreMc:
                        returnValue.Add("SFTP");
                        if (fiX00.DownloadToControllerSupported)
                        {
                            returnValue.Add("Controller");
                        }

                        returnValue.Add("OPCUA");
                        returnValue.Add("RemovableDataMedia");
                        break;
                    case IxSubType.Limited:
                        returnValue.Add("ControllerNew");
                        returnValue.Add("SFTP");
                        break;
                }
            }

            if (firmware is IFirmwarecX00)
            {
                returnValue.Add("OPCUA");
                returnValue.Add("RemovableDataMedia");
            }

            // IsM firmware always offers USB and the TCP/IP Ethernet channel.
            if (firmware is IFirmwareIsM)
            {
                returnValue.Add("OnboardUsb");
                returnValue.Add("SoltanoEthernet");
            }

            return returnValue.Count > 0 ? new ReadOnlyCollection<string>(returnValue) : null;
        }

        /// <summary>
        /// Gets the communication channel name, from the particular firmware.
        /// </summary>
        /// <param name="firmware">The firmware.</param>
        /// <param name="downloadConnection">The download connection.</param>
        /// <returns>string List</returns>
        public ReadOnlyCollection<string> GetCommunicationChannelName(IFirmware firmware, string downloadConnection)
        {
            // GetCommunicationChannelName maps a channel option and a firmware type to the name of
            // the connection to open. OnboardUsb maps to the same name for any firmware, while the
            // other channels depend on the type. Combinations with no entry return null.
            var communicationChannelName = new List<string>();
            IFirmware8400 fw8400 = firmware as IFirmware8400;
            IFirmwarei300 fwi300 = firmware as IFirmwarei300;
            IFirmwareiX00 fiX00 = firmware as IFirmwareiX00;
            IFirmwarecX00 fcX00 = firmware as IFirmwarecX00;
            IFirmwareIsM fISm = firmware as IFirmwareIsM;

            switch (downloadConnection)
            {
                case "OnboardUsb":
                    communicationChannelName.Add("EASY USB");
                    break;
                case "DiagnosisAdapter":
                    if (firmware is IFirmware9400)
                    {
                        communicationChannelName.Add("DDCMP");
                    }

                    if (fw8400 != null)
                    {
                        // On the diagnosis adapter, Motec 8400 firmware uses "AIF Mode 6". All
                        // other 8400, 9400 and i300 firmware uses "DDCMP".
                        communicationChannelName.Add(fw8400.IsMotec ? "AIF Mode 6" : "DDCMP");
                    }

                    if (fwi300 != null)
                    {
                        communicationChannelName.Add("DDCMP");
                    }

                    break;
                case "FTP":
                    if (fw8400 != null)
                    {
                        communicationChannelName.Add("Ethernet NRT");
                    }

                    if (fwi300 != null)
                    {
                        communicationChannelName.Add("Ethernet NRT");
                    }

                    break;
                case "SFTP":
                    if (fiX00 != null)
                    {
                        communicationChannelName.Add("Ethernet NRT");
                    }

                    break;
                case "OPCUA":
                    // Over OPC UA, cX00 and CoreMc iX00 get a channel name. A Limited iX00 gets
                    // none, so the method returns null.
                    if (fcX00 != null || (fiX00 != null && fiX00.SubType == IxSubType.CoreMc))
                    {
                        communicationChannelName.Add("EASY OPC UA");
                    }

                    break;
                case "SoltanoEthernet":
                    if (fISm is not null || fwi300 is not null)
                    {
                        communicationChannelName.Add("EASY TCP/IP");
                    }

                    break;
                // Controller-based and removable-media downloads need no live connection and
                // report "None".
                case "Controller":
                case "ControllerNew":
                case "RemovableDataMedia":
                    communicationChannelName.Add("None");
                    break;
            }

            return communicationChannelName.Count > 0 ? new ReadOnlyCollection<string>(communicationChannelName) : null;
        }

        /// <summary>
        /// Checks the controller inhibit result.
        /// </summary>
        /// <param name="firmware">The firmware.</param>
        /// <param name="readResults">The read results.</param>
        /// <param name="itemCodeTagRelations">The item code tag relations.</param>
        /// <returns>The control result</returns>
        public uint CheckControllerInhibitResult(IFirmware firmware, ReadOnlyCollection<IResult<IItemDefinition, object>> readResults, IDictionary<IItemDefinition, CodeDescriptionTag> itemCodeTagRelations)
        {
            // Global Drive, 9400 and any unmatched type report Success without reading the
            // results. A Standalone iX00 ends at the final Success as well.
            if (firmware is IFirmwareGlobalDrive)
            {
                return (uint)ControllerInhibitResults.Success;
            }

            if (firmware is IFirmware9400)
            {
                return (uint)ControllerInhibitResults.Success;
            }

            if (firmware is IFirmwarei300)
            {
                // i300 expects exactly one result without an error. Anything else is Unknown, and
                // a value that cannot be cast is Error.
                if (readResults == null || readResults.Count != 1 || readResults[0].HasError)
                {
                    return (uint)ControllerInhibitResults.Unknown;
                }

                ushort result;
                try
                {
                    result = Convert.ToUInt16(readResults[0].ResultObject, CultureInfo.InvariantCulture);
                }
                catch (InvalidCastException)
                {
                    return (uint)ControllerInhibitResults.Error;
                }

                // Bit 2 (0x0004) of the i300 value decides the result. Example: 0x0006 gives
                // ControllerSource, and 0x0003 gives NotControllerSource.
                return (result & 0x0004) == 0 ? (uint)ControllerInhibitResults.NotControllerSource : (uint)ControllerInhibitResults.ControllerSource;
            }

            if (firmware is IFirmware8400)
            {
                if (readResults == null || readResults.Count != 1 || readResults[0].HasError)
                {
                    return (uint)ControllerInhibitResults.Unknown;
                }

                // The 8400 bits are tested in priority order: bit 0, then bits 1 and 2, then bit
                // 10. Example: 0x0401 gives PlcMode, 0x0406 gives Controller, 0x0400 gives
                // ControllerStart, and 0x0008 gives OtherSource.
                uint result;
                try
                {
                    result = Convert.ToUInt32(readResults[0].ResultObject, CultureInfo.InvariantCulture);
                }
                catch (InvalidCastException)
                {
                    return (uint)ControllerInhibitResults.Error;
                }

                // if _inhibitFlag & 0x00000001 (bit 0)
                if ((result & 0x00000001) == 0x1)
                {
                    // "PLC Mode"
                    return (uint)ControllerInhibitResults.PlcMode;
                }

                // if _inhibitFlag & 0x00000002 (bit 1) || _inhibitFlag & 0x00000004 (bit 2)
                if ((result & 0x00000002) == 0x2 || (result & 0x00000004) == 0x4)
                {
                    // "Controller"
                    return (uint)ControllerInhibitResults.Controller;
                }

                // if _inhibitFlag & 0x00000400 (bit 10)
                if ((result & 0x00000400) == 0x400)
                {
                    // "Controller Start"
                    return (uint)ControllerInhibitResults.ControllerStart;
                }

                // "Other Source"
                return (uint)ControllerInhibitResults.OtherSource;
            }

            IFirmwareiX00 fix = firmware as IFirmwareiX00;
            if (fix != null)
            {
                if (fix.SubType == IxSubType.CoreMc || fix.SubType == IxSubType.Limited)
                {
                    // CoreMc and Limited iX00 need exactly two results and a non-empty tag map.
                    // Each result is matched to its role through the tag registered for its item
                    // definition, and results without a tag are ignored.
                    if (readResults == null || readResults.Count != 2)
                    {
                        return (uint)ControllerInhibitResults.Unknown;
                    }

                    if (itemCodeTagRelations == null || !itemCodeTagRelations.Any())
                    {
                        return (uint)ControllerInhibitResults.Unknown;
                    }

                    // The register defaults to 4 and the subdrive value to 1. Only resultSet
                    // proves the register was actually read. A register result with an error
                    // returns Unknown at once.
                    ushort result = 4;
                    bool resultSet = false;
                    byte subdriveResult = 1;
                    bool subdriveResultSet = false;
                    foreach (IResult<IItemDefinition, object> resultValue in readResults)
                    {
                        CodeDescriptionTag codeDescriptionTag = CodeDescriptionTag.Div0;
                        if (itemCodeTagRelations.TryGetValue(resultValue.ContextObject, out var tempTag))
                        {
                            codeDescriptionTag = tempTag;
                        }

                        switch (codeDescriptionTag)
                        {
                            case CodeDescriptionTag.ControllerInhibitReg:
                                if (resultValue.HasError)
                                {
                                    return (uint)ControllerInhibitResults.Unknown;
                                }

                                try
                                {
                                    result = Convert.ToUInt16(resultValue.ResultObject, CultureInfo.InvariantCulture);
                                    resultSet = true;
                                }
                                catch (InvalidCastException)
                                {
                                    return (uint)ControllerInhibitResults.Error;
                                }

                                break;

                            case CodeDescriptionTag.SubDrvWholeComb:
                                if (resultValue.HasError)
                                {
                                    subdriveResultSet = false;
                                }

                                try
                                {
                                    subdriveResult = Convert.ToByte(resultValue.ResultObject, CultureInfo.InvariantCulture);
                                    subdriveResultSet = true;
                                }
                                catch (InvalidCastException)
                                {
                                    return (uint)ControllerInhibitResults.Error;
                                }

                                break;
                        }
                    }

                    // Without a tagged register reading the outcome is Error, even when the
                    // subdrive value was read.
                    if (!resultSet)
                    {
                       return (uint)ControllerInhibitResults.Error;
                    }

                    // check info for controller inhibit sources
                    uint subdriveStartInfo = 0x00000000;

                    // A subdrive value of 1 adds the flag 0x10 to the result. Example: register
                    // 0x0004 and subdrive 1 give ControllerInhibit | 0x10. Register 0x0000 and
                    // subdrive 0 give plain NoControllerInhibit.
                    if (subdriveResultSet && subdriveResult == 1)
                    {
                        subdriveStartInfo = 0x00000010;
                    }

                    return (result & 0x00000004) == 0 ? ((uint)ControllerInhibitResults.NoControllerInhibit | subdriveStartInfo) : ((uint)ControllerInhibitResults.ControllerInhibit | subdriveStartInfo);
                }
            }

            if (firmware is IFirmwarecX00)
            {
                // cX00 expects exactly one result and a non-empty tag map. A register-tagged
                // result is ignored for this type.
                if (readResults == null || readResults.Count != 1)
                {
                    return (uint)ControllerInhibitResults.Unknown;
                }

                if (itemCodeTagRelations == null || !itemCodeTagRelations.Any())
                {
                    return (uint)ControllerInhibitResults.Unknown;
                }

                // The subdrive value starts at 1. A missing, untagged or error-flagged reading
                // therefore leaves it at 1 and reports SubDriveStartInhibit. Only a successful
                // read of a value other than 1 gives NoControllerInhibit.
                byte subdriveResult = 1;
                foreach (IResult<IItemDefinition, object> resultValue in readResults)
                {
                    CodeDescriptionTag codeDescriptionTag = CodeDescriptionTag.Div0;
                    if (itemCodeTagRelations.TryGetValue(resultValue.ContextObject, out var tempTag))
                    {
                        codeDescriptionTag = tempTag;
                    }

                    switch (codeDescriptionTag)
                    {
                        case CodeDescriptionTag.ControllerInhibitReg:
                            // Not used for this type of device.
                            break;

                        case CodeDescriptionTag.SubDrvWholeComb:
                            if (resultValue.HasError)
                            {
                                break;
                            }

                            try
                            {
                                subdriveResult = Convert.ToByte(resultValue.ResultObject, CultureInfo.InvariantCulture);
                            }
                            catch (InvalidCastException)
                            {
                                return (uint)ControllerInhibitResults.Error;
                            }

                            break;
                    }
                }

                if (subdriveResult == 1)
                {
                    return (uint)ControllerInhibitResults.SubDriveStartInhibit;
                }

                return (uint)ControllerInhibitResults.NoControllerInhibit;
            }

            return (uint)ControllerInhibitResults.Success;
        }

        /// <summary>
        /// Gets the download strategy for a batch file string attribute.
        /// </summary>
        /// <param name="batchAttribut">The batch attribute.</param>
        /// <returns>Download strategy interface for batch start attribute.</returns>
        public ICommandLineParser GetBatchValidationStrategy(string batchAttribut)
        {
            // Null or empty attributes give null. Leading '-' and '/' characters are removed and
            // the comparison ignores case. Example: "--8400Batch" and "/8400batch" both select the
            // 8400 validator.
            if (string.IsNullOrEmpty(batchAttribut))
            {
                return null;
            }

            batchAttribut = batchAttribut.TrimStart('-', '/');

            if (string.Compare(batchAttribut, "9400batch", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return SystemManager.GetStrategy<ICommandLineParser>("Validate9400CommandLine");
            }

            if (string.Compare(batchAttribut, "8400batch", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return SystemManager.GetStrategy<ICommandLineParser>("Validate8400CommandLine");
            }

            if (string.Compare(batchAttribut, "i300batch", StringComparison.OrdinalIgnoreCase) == 0
                || string.Compare(batchAttribut, "i500batch", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return SystemManager.GetStrategy<ICommandLineParser>("ValidateI300CommandLine");
            }

            if (string.Compare(batchAttribut, "i500motecBatch", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return SystemManager.GetStrategy<ICommandLineParser>("ValidateI500MotecCommandLine");
            }

            // The bare word "batch" selects the Global Drive validator. Any other unmatched
            // attribute returns null.
            if (string.Compare(batchAttribut, "batch", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return SystemManager.GetStrategy<ICommandLineParser>("ValidateGdCommandLine");
            }

            if (string.Compare(batchAttribut, "i900batch", StringComparison.OrdinalIgnoreCase) == 0
                || string.Compare(batchAttribut, "i750batch", StringComparison.OrdinalIgnoreCase) == 0
                || string.Compare(batchAttribut, "c500batch", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return SystemManager.GetStrategy<ICommandLineParser>("ValidateI900CommandLine");
            }

            return null;
        }
        #endregion
        #endregion

        /// <summary>
        /// Adds the code to command sequence.
        /// </summary>
        /// <param name="productFamily">The product family.</param>
        /// <param name="code">The code.</param>
        /// <param name="subcode">The sub code.</param>
        /// <param name="dt">The data type.</param>
        /// <param name="read">if set to <c>true</c> [read] send the code in read mode.</param>
        /// <param name="hide">if set to <c>true</c> [hide].</param>
        /// <param name="value">The value.</param>
        /// <param name="checkType">Type of the check.</param>
        /// <returns>
        /// Returns an Raw Code Description
        /// </returns>
        private static RawCodeDescription AddCodeToSequence(string productFamily, int code, int subcode, ItemDataType dt, bool read, object value, CheckType checkType, bool hide)
        {
            // AddCodeToSequence, in its eight-argument form, builds a write when read is false:
            // the value is set, the direction is false, the check is forced to NotChecked and the
            // sequence waits. A read keeps the given check type, and keeps the value only as the
            // expected result when a check is requested. Reads do not wait.
            RawCodeDescription result = new RawCodeDescription()
            {
                ProductFamily = productFamily,
                Code = code,
                SubCode = subcode,
                DataType = dt,
                Hide = hide,
                CodeDescriptionTag = CodeDescriptionTag.Div0
            };

            if (!read)
            {
                result.CheckTypeReadResult = CheckType.NotChecked;
                result.Direction = false;
                result.Value = value;
                result.WaitForResult = true;
            }
            else
            {
                result.CheckTypeReadResult = checkType;
                if (checkType != CheckType.NotChecked)
                {
                    result.Value = value;
                }

                result.WaitForResult = false;
            }

            return result;
        }

        /// <summary>
        /// Adds the code to command sequence.
        /// </summary>
        /// <param name="productFamily">The product family.</param>
        /// <param name="code">The code.</param>
        /// <param name="subcode">The sub code.</param>
        /// <param name="dt">The data type.</param>
        /// <param name="read">if set to <c>true</c> [read] send the code in read mode.</param>
        /// <param name="hide">if set to <c>true</c> [hide].</param>
        /// <param name="value">The value.</param>
        /// <param name="checkType">Type of the check.</param>
        /// <param name="wait">if set to <c>true</c> [wait].</param>
        /// <returns>
        /// Returns an Raw Code Description
        /// </returns>
        private static RawCodeDescription AddCodeToSequence(string productFamily, int code, int subcode, ItemDataType dt, bool read, object value, CheckType checkType, bool hide, bool wait)
        {
            // The nine-argument form takes the check type and the wait flag exactly as passed, for
            // writes as well. That lets a read wait on a result, or a write skip waiting, as the
            // boot and reboot sequences do.
            RawCodeDescription result = new RawCodeDescription()
            {
                ProductFamily = productFamily,
                Code = code,
                SubCode = subcode,
                DataType = dt,
                Hide = hide,
                CheckTypeReadResult = checkType,
                WaitForResult = wait,
                CodeDescriptionTag = CodeDescriptionTag.Div0
            };

            // A read with NotChecked gets no value, so Value keeps whatever RawCodeDescription
            // sets by default.
            if (!read)
            {
                result.Direction = false;
                result.Value = value;
            }
            else if (checkType != CheckType.NotChecked)
            {
                result.Value = value;
            }

            return result;
        }

        /// <summary>
        /// Adds the code to command sequence with the code description tag.
        /// </summary>
        /// <param name="productFamily">The product family.</param>
        /// <param name="code">The code.</param>
        /// <param name="subcode">The sub code.</param>
        /// <param name="dt">The data type.</param>
        /// <param name="codeDescriptionTag">Code description tag</param>
        /// <returns>
        /// Returns an Raw Code Description
        /// </returns>
        private static RawCodeDescription AddCodeToSequence(string productFamily, int code, int subcode, ItemDataType dt, CodeDescriptionTag codeDescriptionTag)
        {
            // The tag-only form sets no direction, value or wait flag. Those stay at the
            // RawCodeDescription defaults, which the sequence builders use for plain reads.
            RawCodeDescription result = new RawCodeDescription()
            {
                ProductFamily = productFamily,
                Code = code,
                SubCode = subcode,
                DataType = dt,
                CheckTypeReadResult = CheckType.NotChecked,
                CodeDescriptionTag = codeDescriptionTag
            };

            return result;
        }

        /// <summary>
        /// Adds the information code to command sequence with the code description tag.
        /// </summary>
        /// <param name="productFamily">The product family.</param>
        /// <param name="code">The code.</param>
        /// <param name="subcode">The sub code.</param>
        /// <param name="dt">The data type.</param>
        /// <param name="codeDescriptionTag">Code description tag</param>
        /// <returns>
        /// Returns an Raw Code Description
        /// </returns>
        private static RawCodeDescription AddInfoCodeToSequence(string productFamily, int code, int subcode, ItemDataType dt, CodeDescriptionTag codeDescriptionTag)
        {
            // The info forms differ from the tag-only form only by Display being true, which marks
            // values meant to be shown.
            RawCodeDescription result = new RawCodeDescription()
            {
                ProductFamily = productFamily,
                Code = code,
                SubCode = subcode,
                DataType = dt,
                CheckTypeReadResult = CheckType.NotChecked,
                Display = true,
                CodeDescriptionTag = codeDescriptionTag
            };

            return result;
        }

        /// <summary>
        /// Adds the index to command sequence.
        /// </summary>
        /// <param name="productFamily">The product family.</param>
        /// <param name="index">The index.</param>
        /// <param name="subIndex">The sub index.</param>
        /// <param name="dt">The data type.</param>
        /// <param name="read">if set to <c>true</c> [read] send the code in read mode.</param>
        /// <param name="hide">if set to <c>true</c> [hide].</param>
        /// <param name="value">The value.</param>
        /// <param name="checkType">Type of the check.</param>
        /// <returns>
        /// Returns an Raw Code Description
        /// </returns>
        private static RawCodeDescription AddIndexToSequence(string productFamily, int index, int subIndex, ItemDataType dt, bool read, object value, CheckType checkType, bool hide)
        {
            // The index variants delegate to the matching code helper and then set IsIndex, so the
            // same code and subcode fields carry an index and subindex.
            var temp = AddCodeToSequence(productFamily, index, subIndex, dt, read, value, checkType, hide);
            temp.IsIndex = true;
            return temp;
        }

        /// <summary>
        /// Adds the index to command sequence.
        /// </summary>
        /// <param name="productFamily">The product family.</param>
        /// <param name="index">The index.</param>
        /// <param name="subIndex">The sub index.</param>
        /// <param name="dt">The data type.</param>
        /// <param name="read">if set to <c>true</c> [read] send the code in read mode.</param>
        /// <param name="hide">if set to <c>true</c> [hide].</param>
        /// <param name="value">The value.</param>
        /// <param name="checkType">Type of the check.</param>
        /// <param name="wait">if set to <c>true</c> [wait].</param>
        /// <returns>
        /// Returns an Raw Code Description
        /// </returns>
        private static RawCodeDescription AddIndexToSequence(string productFamily, int index, int subIndex, ItemDataType dt, bool read, object value, CheckType checkType, bool hide, bool wait)
        {
            var temp = AddCodeToSequence(productFamily, index, subIndex, dt, read, value, checkType, hide, wait);
            temp.IsIndex = true;
            return temp;
        }

        /// <summary>
        /// Adds the index to command sequence with the code description tag.
        /// </summary>
        /// <param name="productFamily">The product family.</param>
        /// <param name="index">The index.</param>
        /// <param name="subIndex">The sub index.</param>
        /// <param name="dt">The data type.</param>
        /// <param name="codeDescriptionTag">Code description tag</param>
        /// <returns>
        /// Returns an Raw Code Description
        /// </returns>
        private static RawCodeDescription AddIndexToSequence(string productFamily, int index, int subIndex, ItemDataType dt, CodeDescriptionTag codeDescriptionTag)
        {
            RawCodeDescription temp = AddCodeToSequence(productFamily, index, subIndex, dt, codeDescriptionTag);
            temp.IsIndex = true;
            return temp;
        }

        /// <summary>
        /// Adds the information index to command sequence with the code description tag.
        /// </summary>
        /// <param name="productFamily">The product family.</param>
        /// <param name="index">The index.</param>
        /// <param name="subindex">The subindex.</param>
        /// <param name="dt">The data type.</param>
        /// <param name="codeDescriptionTag">Code description tag</param>
        /// <returns>
        /// Returns an Raw Code Description
        /// </returns>
        private static RawCodeDescription AddInfoIndexToSequence(string productFamily, int index, int subindex, ItemDataType dt, CodeDescriptionTag codeDescriptionTag)
        {
            var temp = AddInfoCodeToSequence(productFamily, index, subindex, dt, codeDescriptionTag);
            temp.IsIndex = true;
            return temp;
        }

        /// <summary>
        /// Check Minimal Version
        /// </summary>
        /// <param name="manifest">The manifest.</param>
        /// <returns>True if installed version fits to manifest properties, else False and error text.</returns>
        private bool CheckMinimalVersion(PackageManifest manifest)
        {
            // Properties must not be null here, because this method has no null or empty guard of
            // its own. A package without a ToolVersion key passes.
            if (!manifest.Properties.Contains("ToolVersion"))
            {
                return true;
            }

            string toolVersion = manifest.Properties["ToolVersion"];
            return ToolVersionValid(toolVersion, manifest.PackageName.Text);
        }

        /// <summary>
        /// Defined the filter for modules in firmware packages.
        /// </summary>
        /// <param name="packageModule">Package module property.</param>
        /// <returns>True if the file extension suits the defined filter.</returns>
        private bool ModuleFilter(PackageModule packageModule)
        {
            // Only module names ending in ".lfw" pass. The default string comparison is
            // case-sensitive, so "FW.LFW" is not selected.
            return packageModule.Name.EndsWith(".lfw");
        }

        /// <summary>
        /// Internal structure to represent a revision found at the firmware folder(s).
        /// </summary>
        private class Fw94RevisionInfo
        {
            /// <summary>
            /// Gets or sets file Index
            /// </summary>
            public uint RevisionNumber
            {
                get;
                set;
            }

            /// <summary>
            /// Gets or sets file Path
            /// </summary>
            public string RevisionFile
            {
                get;
                set;
            }

            /// <summary>
            /// Gets or sets file Number
            /// </summary>
            public int RevisionIndex
            {
                get;
                set;
            }

            /// <summary>
            /// Gets or sets a value indicating whether is own
            /// </summary>
            public bool Own
            {
                get;
                set;
            }

            /// <summary>
            /// Gets or sets a value indicating whether is to find
            /// </summary>
            public bool ToFind
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Helper structure
        /// </summary>
        private struct EvalFirmwareResult
        {
            /// <summary>
            /// The firmware
            /// </summary>
            public IFirmware Fw;

            /// <summary>
            /// The error
            /// </summary>
            public int Error;

            /// <summary>
            /// The firmware name
            /// </summary>
            public string FwName;
        }

        /// <summary>
        /// ToolVersionValid fails when the application never set ToolVersion and records "Tool
        /// version is not set." in that case. It passes when the package requires no version.
        /// Otherwise CompareVersions decides, and a failure records a message naming the package
        /// and the version it requires.
        /// </summary>
        private bool ToolVersionValid(string manifestToolVersion, string packageName)
        {
            // Check installed Engineering version
            if (string.IsNullOrEmpty(ToolVersion))
            {
                if (errors == null)
                {
                    errors = new List<string>();
                }

                errors.Add("Tool version is not set.");

                return false;
            }

            // Check required Engineering version
            if (string.IsNullOrEmpty(manifestToolVersion))
            {
                return true;
            }

            // CompareVersions takes the installed tool version first and the package requirement
            // second.
            if (CompareVersions(ToolVersion, manifestToolVersion) == false)
            {
                if (errors == null)
                {
                    errors = new List<string>();
                }

                errors.Add(string.Format(CultureSettings.RegionalSettings, "Package '{0}' requires tool version: {1}", packageName, manifestToolVersion));

                return false;
            }

            return true;
        }

        /// <summary>
        /// CompareVersions returns true when the tool version is at least the package version. Only
        /// as many parts as the package version has are compared, and the tool needs at least that
        /// many. Examples: tool "4.2.1" against "4.2" gives true, "4.1" against "4.2" gives false,
        /// and "4" against "4.0" gives false. A part that is not numeric gives false.
        /// </summary>
        private static bool CompareVersions(string exeVersion, string packageVersion)
        {
            string[] version2 = exeVersion.Split('.');
            string[] version1 = packageVersion.Split('.');
            try
            {
                for (int pos = 0; pos < version1.Length; pos++)
                {
                    if (version2.Length <= pos)
                    {
                        return false;
                    }

                    int v1 = Convert.ToInt32(version1[pos], CultureInfo.InvariantCulture);
                    int v2 = Convert.ToInt32(version2[pos], CultureInfo.InvariantCulture);

                    // The first differing part decides the result. Equal parts continue, and
                    // equality through the package's last part counts as satisfied.
                    if (v1 < v2)
                    {
                        return true;
                    }

                    if (v1 == v2)
                    {
                        if (pos == (version1.Length - 1))
                        {
                            return true;
                        }

                        continue;
                    }

                    if (v1 > v2)
                    {
                        return false;
                    }
                }
            }
            catch (FormatException)
            {
                return false;
            }

            return false;
        }
    }
}
