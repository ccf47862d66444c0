/*
 * Merges a base firmware LXD description and a technology application (TA) LXD into a new LXD file
 * structure. The TA's objects, templates, menus, parameter groups and error entries are folded
 * into the in-memory base document, and a small set of base objects may be redefined under strict
 * rules. Identity data, string tables and short text tables are then updated per culture from a
 * package configuration file. One LxdMergeData instance carries all state between the steps, and
 * Merge runs argument checks, configuration reading, merging into a temporary directory, and
 * validation with comparison against the target directory in that order, because each step reads
 * fields the step before it set. Merging the main document must come before the string tables: it
 * fixes the target file name and temporary path, and it records which RIDs were redefined and
 * which select texts were added.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using Lanrovel.Engineering.Ldp;
using DescriptionDataFunctions.i900.Contracts;
using DorsaVo;

namespace DescriptionDataFunctions.i900.LxdMerge
{
    /// <summary>
    /// Methods for merging XML based LXD files of a base firmware and a technology application (TA)
    /// </summary>
    public static class LxdMergeFunctions
    {
        #region constants and static data

        private const string LogSeparator = "--------------------------------------------------------------------------------";

        /// <summary>
        /// Joins a base text to a TA suffix, and RemoveSuffix cuts at its first occurrence, so
        /// merging again replaces a suffix instead of stacking a second one: with suffix "New",
        /// "Drive - Old" becomes "Drive - New".
        /// </summary>
        private const string SuffixSeparator = " - ";

        /// <summary>
        /// Prefix of the modification note added to the main document and to each string table; the
        /// machine name is appended to it.
        /// </summary>
        private const string MergeModificationText = "Base and application (re-)merged at ";

        /// <summary>
        /// Objects which may be mirrored or redefined by a TA
        /// </summary>
        private static readonly List<IndexId> MirrorOrPermittedRedefines = new List<IndexId>
        {
            new IndexId(0x2824, 0),
            new IndexId(0x282A, 4),
            new IndexId(0x2830, 0),
            new IndexId(0x2831, 0),
            new IndexId(0x2833, 0),
            new IndexId(0x284E, 1),
            new IndexId(0x2902, 0),
            new IndexId(0x2946, 1),
            new IndexId(0x2946, 2),
            new IndexId(0x2981, 0),
            new IndexId(0x2983, 0),
            new IndexId(0x2984, 0),
            new IndexId(0x2D01, 1),
            new IndexId(0x2D01, 2),
            new IndexId(0x2D01, 3),
            new IndexId(0x2D01, 4),
            new IndexId(0x2D01, 5),
            new IndexId(0x2D01, 6),
            new IndexId(0x2D01, 7),
            new IndexId(0x2D01, 8),
            new IndexId(0x2D02, 1),
            new IndexId(0x2D02, 2),
            new IndexId(0x2D03, 1),
            new IndexId(0x2D03, 2),
            new IndexId(0x2D03, 3),
            new IndexId(0x2D03, 4),
            new IndexId(0x603F, 0),
            new IndexId(0x6040, 0),
            new IndexId(0x6041, 0),
            new IndexId(0x6042, 0),
            new IndexId(0x6044, 0),
            new IndexId(0x6046, 1),
            new IndexId(0x6046, 2),
            new IndexId(0x6048, 1),
            new IndexId(0x6048, 2),
            new IndexId(0x6049, 1),
            new IndexId(0x6049, 2),
            new IndexId(0x605A, 0),
            new IndexId(0x605B, 0),
            new IndexId(0x605E, 0),
            new IndexId(0x6060, 0),
            new IndexId(0x6061, 0),
            new IndexId(0x6064, 0),
            new IndexId(0x606C, 0),
            new IndexId(0x6071, 0),
            new IndexId(0x6077, 0),
            new IndexId(0x607A, 0),
            new IndexId(0x607C, 0),
            new IndexId(0x607E, 0),
            new IndexId(0x6098, 0),
            new IndexId(0x6099, 1),
            new IndexId(0x6099, 2),
            new IndexId(0x609A, 0),
            new IndexId(0x60B1, 0),
            new IndexId(0x60B2, 0),
            new IndexId(0x60B8, 0),
            new IndexId(0x60B9, 0),
            new IndexId(0x60BA, 0),
            new IndexId(0x60BB, 0),
            new IndexId(0x60BC, 0),
            new IndexId(0x60BD, 0),
            new IndexId(0x60C0, 0),
            new IndexId(0x60C2, 1),
            new IndexId(0x60C2, 2),
            new IndexId(0x60E0, 0),
            new IndexId(0x60E1, 0),
            new IndexId(0x60F4, 0),
            new IndexId(0x60FA, 0),
            new IndexId(0x60FD, 0),
            new IndexId(0x60FE, 1),
            new IndexId(0x60FF, 0),
            new IndexId(0x6502, 0)
        };

        /// <summary>
        /// Objects which are really redefined (all other permitted objects are only mirrored)
        /// </summary>
        private static readonly List<IndexId> PermittedRedefines = new List<IndexId>
        {
            new IndexId(0x6040, 0),
            new IndexId(0x282A, 4),
            new IndexId(0x605A, 0),
            new IndexId(0x605B, 0),
            new IndexId(0x605E, 0),
            new IndexId(0x6060, 0),
            new IndexId(0x6061, 0),
            new IndexId(0x607E, 0),
            new IndexId(0x6502, 0)
        };

        /// <summary>
        /// Separates the parts of an encoded type string. GetEncodedTypeOfMergedLxd and
        /// UpdateObject1018Sub2 both split on it, so the part positions they read depend on this
        /// one character.
        /// </summary>
        private static readonly char[] EncodedTypeSplitter = new char[] { '#' };

        #endregion

        #region public methods

        /// ------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Merges base firmware LXD and TA LXD and updates the target file structure
        /// </summary>
        /// <param name="log">log (optional)</param>
        /// <param name="lxdMergeData">merge data</param>
        /// <returns>target LXD file structure</returns>
        /// ------------------------------------------------------------------------------------------------------------
        public static LXDFileStructure Merge(IDescriptionDataFunctionsLog log, LxdMergeData lxdMergeData)
        {
            // A null log is replaced so that every later step can write to it unconditionally. The
            // four steps share lxdMergeData and must run in this order: argument checks load the
            // schema and fix the target directory, configuration reading supplies TaNumber and the
            // texts the merge needs, merging writes the temporary structure, and the last step
            // validates that structure and compares it with the target directory.
            IDescriptionDataFunctionsLog usedLog = log ?? new DefaultDescriptionDataFunctionsLog(true, null);
            CheckArgumentsAndPrepare(usedLog, lxdMergeData);
            // Returns early when the caller has already filled LxdMergeConfigData, so preset
            // configuration takes precedence over the package configuration file.
            ReadLxdMergeConfigData(usedLog, lxdMergeData);
            CreateTemporaryFileStructure(usedLog, lxdMergeData);
            ValidateAndUpdateLxdFileStructure(usedLog, lxdMergeData);
            // Points either at freshly written files or, when nothing differed, at the files
            // already present in the target directory; UpdatedLxdFileStructure tells the two cases
            // apart.
            return lxdMergeData.TargetLxdFileStructure;
        }

        /// ------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Determines the encoded type of the merged LXD
        /// </summary>
        /// <param name="encodedTypeOfNeutralLxd">encoded type of the base LXD</param>
        /// <param name="taNumber">TA number</param>
        /// <returns>encoded type</returns>
        /// ------------------------------------------------------------------------------------------------------------
        public static string GetEncodedTypeOfMergedLxd(string encodedTypeOfNeutralLxd, int taNumber)
        {
            // Splits into all '#'-separated parts, but only the first two are used, and only in
            // the branch below.
            string[] parts = encodedTypeOfNeutralLxd.Split(EncodedTypeSplitter);
            // Types starting with "1900" keep exactly their first two parts and get the TA number
            // as the third: "1900#ab#cd#ef" with TA 7 gives "1900#ab#7". Such a type needs at
            // least one '#' so that parts[1] exists.
            if (encodedTypeOfNeutralLxd.StartsWith("1900"))
            {
                return parts[0] + EncodedTypeSplitter[0] + parts[1] + EncodedTypeSplitter[0] + taNumber;
            }
            // Other types drop everything after the last '#' and append the TA number, so
            // "AB#cd#5" with TA 7 gives "AB#cd#7". With no '#', or with '#' only at position 0,
            // the whole text is kept: "AB" gives "AB#7".
            string prefix = encodedTypeOfNeutralLxd;
            int splitterPosition = encodedTypeOfNeutralLxd.LastIndexOf(EncodedTypeSplitter[0]);
            if (0 < splitterPosition)
            {
                prefix = encodedTypeOfNeutralLxd.Substring(0, splitterPosition);
            }
            return prefix + EncodedTypeSplitter[0] + taNumber;
        }

        /// ------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Reads the LXD merge configuration data from the package configuration file
        /// </summary>
        /// <param name="log">log</param>
        /// <param name="data">merge data</param>
        /// ------------------------------------------------------------------------------------------------------------
        public static void ReadLxdMergeConfigData(IDescriptionDataFunctionsLog log, LxdMergeData data)
        {
            log.WriteLine(LogSeparator);
            log.WriteLine("Reading LXD merge configuration data from file:");
            log.WriteLine(data.TaPackageConfigFile.FullName);
            log.WriteLine(string.Empty);
            // Configuration already present on data is reused as is; in that case the file is not
            // even checked for existence.
            if (data.LxdMergeConfigData != null)
            {
                log.WriteLine("LXD merge configuration data already known.");
                log.WriteLine("Reading {0} skipped.", data.TaPackageConfigFile.FullName);
                log.WriteLine("OK");
                log.WriteLine("");
                return;
            }
            // A missing file is reported as DescriptionDataFunctionException instead of the
            // FileNotFoundException that XmlDocument.Load would raise.
            if (!File.Exists(data.TaPackageConfigFile.FullName))
            {
                throw new DescriptionDataFunctionException(string.Format(CultureInfo.InvariantCulture, "File not found: {0}", data.TaPackageConfigFile.FullName));
            }
            // A null XmlResolver stops the loader from fetching external resources, such as a DTD
            // or entities, that the configuration file refers to.
            XmlDocument xmlDocument = new XmlDocument { XmlResolver = null };
            try
            {
                xmlDocument.Load(data.TaPackageConfigFile.FullName);
            }
            catch (Exception ex)
            {
                // Load and parse errors are wrapped, and the original exception is kept as the
                // inner exception.
                throw new DescriptionDataFunctionException(string.Format(CultureInfo.InvariantCulture, "Error while loading {0}", data.TaPackageConfigFile.FullName), ex);
            }
            // The overload that takes the XmlDocument does the actual parsing and fills
            // data.LxdMergeConfigData, TaNumber and TaVersion.
            ReadLxdMergeConfigData(log, data, xmlDocument);
            log.WriteLine("OK");
            log.WriteLine("");
        }

        #endregion

        #region preparation and validation

        private static void CheckArgumentsAndPrepare(IDescriptionDataFunctionsLog log, LxdMergeData lxdMergeData)
        {
            log.WriteLine(LogSeparator);
            log.WriteLine("Checking arguments for LXD merge");
            // The executing assembly's folder is where the default schema file LXD.xsd is looked
            // for when the caller gives no schema file.
            string executionDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (string.IsNullOrEmpty(executionDirectory))
            {
                throw new DescriptionDataFunctionException("Error while determining execution directory.");
            }
            log.WriteLine("Execution directory name: {0}", executionDirectory);

            string schemaFilePath;
            if (lxdMergeData.LxdSchemaFile != null)
            {
                // Refresh updates the cached FileInfo state, so Exists reflects the disk now
                // rather than the moment the caller created the object.
                lxdMergeData.LxdSchemaFile.Refresh();
                if (!lxdMergeData.LxdSchemaFile.Exists)
                {
                    throw new DescriptionDataFunctionException("LXD schema file not found: " + lxdMergeData.LxdSchemaFile);
                }
                schemaFilePath = lxdMergeData.LxdSchemaFile.FullName;
            }
            else
            {
                // Falls back to LXD.xsd next to the executing assembly; a missing default schema
                // aborts just as a missing explicit one does.
                schemaFilePath = Path.Combine(executionDirectory, "LXD.xsd");
                if (!File.Exists(schemaFilePath))
                {
                    throw new DescriptionDataFunctionException("Missing LXD schema file: \n\"" + schemaFilePath + "\"");
                }
            }
            if (string.IsNullOrEmpty(schemaFilePath))
            {
                throw new DescriptionDataFunctionException("Undefined LXD schema file path");
            }
            try
            {
                // The loaded schema is stored on lxdMergeData and used later both for validation
                // and for CompareAndUpdateLXDFileStructure.
                lxdMergeData.LxdSchema = LXDValidator.LoadXmlSchema(schemaFilePath);
            }
            catch (Exception ex)
            {
                throw new DescriptionDataFunctionException("Error while loading LXD schema.", ex);
            }
            log.WriteLine("LXD schema: {0}", schemaFilePath);

            // TaPackageConfigFile is required, because ReadLxdMergeConfigData, which Merge calls
            // next, loads it.
            if (lxdMergeData.TaPackageConfigFile == null)
            {
                throw new DescriptionDataFunctionException("Invalid argument: TaPackageConfigFile");
            }
            lxdMergeData.TaPackageConfigFile.Refresh();
            if (!lxdMergeData.TaPackageConfigFile.Exists)
            {
                throw new DescriptionDataFunctionException("File not found: " + lxdMergeData.TaPackageConfigFile.FullName);
            }
            log.WriteLine("Package configuration file: {0}", lxdMergeData.TaPackageConfigFile.FullName);

            // The temp directory must already exist; merging later creates and wipes a subfolder
            // "T" inside it, but never the temp directory itself.
            if (lxdMergeData.TempDirectory == null)
            {
                throw new DescriptionDataFunctionException("Invalid argument: TempDirectory");
            }
            lxdMergeData.TempDirectory.Refresh();
            if (!lxdMergeData.TempDirectory.Exists)
            {
                throw new DescriptionDataFunctionException("Directory not found: " + lxdMergeData.TempDirectory.FullName);
            }
            log.WriteLine("Temp directory: {0}", lxdMergeData.TempDirectory.FullName);

            if (lxdMergeData.LxdTargetDirectory != null)
            {
                lxdMergeData.LxdTargetDirectory.Refresh();
                if (!lxdMergeData.LxdTargetDirectory.Exists)
                {
                    throw new DescriptionDataFunctionException("Directory not found: " + lxdMergeData.LxdTargetDirectory.FullName);
                }
                log.WriteLine("LXD target directory: {0}", lxdMergeData.LxdTargetDirectory.FullName);
            }
            else
            {
                // Without an explicit target, the temp directory also serves as the target, so the
                // compare and update step works against the files in the temp directory.
                lxdMergeData.LxdTargetDirectory = lxdMergeData.TempDirectory;
                log.WriteLine("LXD target directory: automatically set to {0}", lxdMergeData.LxdTargetDirectory.FullName);
            }
            log.WriteLine("OK");
            log.WriteLine(string.Empty);
        }

        private static void CreateTemporaryFileStructure(IDescriptionDataFunctionsLog log, LxdMergeData data)
        {
            log.WriteLine(LogSeparator);
            log.WriteLine("Identifying base device file structure");
            // IdentifyLXDFileStructure locates the main document's companion files; its
            // per-culture path lists decide which string tables are read below.
            data.BaseLxdFileStructure = LXDFileStructure.IdentifyLXDFileStructure(data.BaseLxdFile.FullName);
            ReportLxdFileStructureContent(log, data.BaseLxdFileStructure, string.Empty);
            log.WriteLine("OK");
            log.WriteLine("");

            log.WriteLine(LogSeparator);
            log.WriteLine("Identifying TA file structure");
            data.TaLxdFileStructure = LXDFileStructure.IdentifyLXDFileStructure(data.TaLxdFile.FullName);
            ReportLxdFileStructureContent(log, data.TaLxdFileStructure, string.Empty);
            log.WriteLine("OK");
            log.WriteLine("");

            // One reader is reused for every document. Each base string table and short text table
            // found by the identification is read and stored by culture.
            LXDReader reader = new LXDReader();
            log.WriteLine(LogSeparator);
            log.WriteLine("Reading:");
            log.WriteLine(data.BaseLxdFile.FullName);
            data.BaseLxd = reader.Read(data.BaseLxdFile.FullName);
            foreach (CultureInfo culture in data.BaseLxdFileStructure.StringTablePathList.Keys)
            {
                log.WriteLine("Reading:");
                log.WriteLine(data.BaseLxdFileStructure.StringTablePathList[culture]);
                LXD stringTable = reader.Read(data.BaseLxdFileStructure.StringTablePathList[culture]);
                data.BaseLxdStringTables.Add(culture, stringTable);
            }
            foreach (CultureInfo culture in data.BaseLxdFileStructure.ShortTxtStringTablePathList.Keys)
            {
                log.WriteLine("Reading:");
                log.WriteLine(data.BaseLxdFileStructure.ShortTxtStringTablePathList[culture]);
                LXD shortTextStringTable = reader.Read(data.BaseLxdFileStructure.ShortTxtStringTablePathList[culture]);
                data.BaseLxdShortTextStringTables.Add(culture, shortTextStringTable);
            }

            log.WriteLine("Reading:");
            log.WriteLine(data.TaLxdFile.FullName);
            data.TaLxd = reader.Read(data.TaLxdFile.FullName);
            // The TA lists are checked for null and count before they are read, so a TA without
            // string tables or short text tables is accepted.
            if (data.TaLxdFileStructure.StringTablePathList != null && 0 < data.TaLxdFileStructure.StringTablePathList.Count)
            {
                foreach (CultureInfo culture in data.TaLxdFileStructure.StringTablePathList.Keys)
                {
                    log.WriteLine("Reading:");
                    log.WriteLine(data.TaLxdFileStructure.StringTablePathList[culture]);
                    LXD stringTable = reader.Read(data.TaLxdFileStructure.StringTablePathList[culture]);
                    data.TaLxdStringTables.Add(culture, stringTable);
                }
            }
            if (data.TaLxdFileStructure.ShortTxtStringTablePathList != null && 0 < data.TaLxdFileStructure.ShortTxtStringTablePathList.Count)
            {
                foreach (CultureInfo culture in data.TaLxdFileStructure.ShortTxtStringTablePathList.Keys)
                {
                    log.WriteLine("Reading:");
                    log.WriteLine(data.TaLxdFileStructure.ShortTxtStringTablePathList[culture]);
                    LXD shortTextStringTable = reader.Read(data.TaLxdFileStructure.ShortTxtStringTablePathList[culture]);
                    data.TaLxdShortTextStringTables.Add(culture, shortTextStringTable);
                }
            }

            // Classifies every TA object as an addition or a redefinition and checks the
            // redefinitions against the permitted lists before the base document is changed in any
            // way.
            DetermineAddAndRedefineData(log, data);
            log.WriteLine("OK");
            log.WriteLine(string.Empty);

            log.WriteLine(LogSeparator);
            log.WriteLine("Merging data");
            log.WriteLine(string.Empty);
            // The merged encoded type comes from the base document's type and the TA number read
            // from configuration; both the identity update and the target file name need it.
            data.TaEncodedType = GetEncodedTypeOfMergedLxd(data.BaseLxd.Device.Identity.LanrovelSoftwareIdentification.EncodedType, data.TaNumber);
            // Must run before the string tables: it sets TargetLxdFileName and
            // TempLxdMainDocumentFilePath, from which the string table paths are built, and it
            // fills the RID dictionaries and TA-related select texts that the string table merge
            // reads.
            MergeMainDocument(log, data);
            // String tables are merged whenever the base has any. Cultures without a TA string
            // table keep the base entries and still get the culture-specific updates.
            if (data.BaseLxdStringTables != null && 0 < data.BaseLxdStringTables.Count)
            {
                MergeStringTables(log, data);
            }
            MergeShortTextStringTables(log, data);

            // Additional files come from the configuration file, from the caller, or both. They
            // are copied into a folder beside the temporary main document named after the target
            // file without its extension, so target "A_0102.lxd" gives folder "A_0102".
            bool hasAdditionalFilesByConfig = data.LxdMergeConfigData.AdditionalFilesForLxdDefinedByConfig != null && 0 < data.LxdMergeConfigData.AdditionalFilesForLxdDefinedByConfig.Count;
            bool hasAdditionalFilesByCaller = data.AdditionalFilesForLxdDefinedByCaller != null && 0 < data.AdditionalFilesForLxdDefinedByCaller.Count;
            if (hasAdditionalFilesByConfig || hasAdditionalFilesByCaller)
            {
                string dataFileDirectoryName = Path.GetFileNameWithoutExtension(data.TargetLxdFileName);
                if (string.IsNullOrEmpty(dataFileDirectoryName))
                {
                    throw new DescriptionDataFunctionException("Error while determining data file directory for temporary LXD file structure");
                }
                string tempLxdDirectory = Path.GetDirectoryName(data.TempLxdMainDocumentFilePath);
                if (string.IsNullOrEmpty(tempLxdDirectory))
                {
                    throw new DescriptionDataFunctionException("Error while determining directory for temporary LXD file structure");
                }
                string dataFileDirectory = Path.Combine(tempLxdDirectory, dataFileDirectoryName);
                if (!Directory.Exists(dataFileDirectory))
                {
                    Directory.CreateDirectory(dataFileDirectory);
                }
                if (data.LxdMergeConfigData.AdditionalFilesForLxdDefinedByConfig != null)
                {
                    foreach (FileInfo additionalFile in data.LxdMergeConfigData.AdditionalFilesForLxdDefinedByConfig)
                    {
                        string destinationPath = Path.Combine(dataFileDirectory, additionalFile.Name);
                        // CopyTo without overwrite throws IOException if the destination exists,
                        // which happens when two additional files from either list share a name,
                        // since both lists copy into the same folder.
                        additionalFile.CopyTo(destinationPath);
                        log.WriteLine("Additional file: {0}", destinationPath);
                    }
                }
                if (data.AdditionalFilesForLxdDefinedByCaller != null)
                {
                    foreach (FileInfo additionalFile in data.AdditionalFilesForLxdDefinedByCaller)
                    {
                        string destinationPath = Path.Combine(dataFileDirectory, additionalFile.Name);
                        additionalFile.CopyTo(destinationPath);
                        log.WriteLine("Additional file: {0}", destinationPath);
                    }
                }
            }

            // Identifying from the written main document picks up the string tables, short text
            // tables and data files written above, so the structure reflects what is actually on
            // disk.
            data.TempLxdFileStructure = LXDFileStructure.IdentifyLXDFileStructure(data.TempLxdMainDocumentFilePath);
            log.WriteLine(string.Empty);
            log.WriteLine(string.Format(CultureInfo.InvariantCulture, "Temporary LXD file structure successfully created: {0}", data.TempLxdFileStructure.MainDocumentPath));
            log.WriteLine("OK");
            log.WriteLine("");
        }

        private static void ValidateAndUpdateLxdFileStructure(IDescriptionDataFunctionsLog log, LxdMergeData data)
        {
            // The same options serve both the explicit validation and the compare and update call;
            // string pool checking is off in both.
            LxdValidationOptions validationOptions = new LxdValidationOptions { BeyondSchemaValidation = true, CheckStringPool = false };
            log.WriteLine(LogSeparator);
            log.WriteLine("Validating created temporary file structure");
            try
            {
                // Validation runs before anything touches the target directory, so a temporary
                // structure that fails validation never reaches it.
                LXDFileStructure.ValidateWithExceptionResult(data.TempLxdFileStructure, data.LxdSchema, validationOptions);
            }
            catch (Exception ex)
            {
                log.WriteLineError("Created temporary LXD file structure is invalid!");
                log.WriteLine(string.Empty);
                log.WriteLine(ex.Message);
                log.WriteLine(string.Empty);
                throw new DescriptionDataFunctionException("Created temporary LXD file structure is invalid!\n" + ex.Message);
            }
            log.WriteLine("OK");
            log.WriteLine("");

            log.WriteLine(LogSeparator);
            log.WriteLine("Compare & update target file structure");
            // Compares the temporary structure with the existing files in the target directory
            // using the IgnoreDescriptiveData mode; a null result is treated as no change and
            // handled below.
            LXDFileStructure updatedFileStructure = LDPServiceProvider.CompareAndUpdateLXDFileStructure(
                data.TempLxdFileStructure,
                data.LxdTargetDirectory.FullName,
                LXDServiceProvider.LXDCompareMode.IgnoreDescriptiveData,
                LXDServiceProvider.LXDUpdateMode.Binary,
                data.LxdSchema,
                validationOptions);
            if (updatedFileStructure == null)
            {
                log.WriteLine("No changes made compared with already existing LXD files.");
                // With no update, the target structure is read from the target directory under the
                // temporary main document's name, which equals TargetLxdFileName.
                string targetMainDocumentPath = Path.Combine(data.LxdTargetDirectory.FullName, data.TempLxdFileStructure.MainDocumentName);
                LXDFileStructure targetFileStructure = LXDFileStructure.IdentifyLXDFileStructure(targetMainDocumentPath);
                // The structure is identified a second time only when RemoveObsoleteElements
                // returns true.
                if (Common.RemoveObsoleteElements(targetFileStructure, data.TempLxdFileStructure))
                {
                    targetFileStructure = LXDFileStructure.IdentifyLXDFileStructure(targetMainDocumentPath);
                }
                data.TargetLxdFileStructure = targetFileStructure;
                // UpdatedLxdFileStructure stays null to tell callers that the target files were
                // not rewritten.
                data.UpdatedLxdFileStructure = null;
            }
            else
            {
                data.TargetLxdFileStructure = updatedFileStructure;
                data.UpdatedLxdFileStructure = updatedFileStructure;
            }
            log.WriteLine("OK");
            log.WriteLine("");
        }

        private static void CheckPermissibilityOfMirroringOrRedefine(LxdMergeData data)
        {
            // Every redefinition found must be covered by MirrorOrPermittedRedefines or the merge
            // aborts. Covered entries pass here whether they are only mirrored or really
            // redefined; FilterMirroredObjects separates the two afterwards, so this check must
            // run first.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            if (data.IndexIdsOfRedefinedSimpleObjects != null)
            {
                foreach (IndexId indexId in data.IndexIdsOfRedefinedSimpleObjects)
                {
                    bool permitted = false;
                    foreach (IndexId permittedIndexId in MirrorOrPermittedRedefines)
                    {
                        // A simple object passes if the list has an entry for its index whose
                        // subindex is 0 or -1. For example 0x6040 passes through (0x6040, 0),
                        // while 0x6046 as a simple object fails because only subindices 1 and 2
                        // are listed for it.
                        if (permittedIndexId.Index == indexId.Index && (permittedIndexId.SubIndex == 0 || -1 == permittedIndexId.SubIndex))
                        {
                            permitted = true;
                            break;
                        }
                    }
                    if (!permitted)
                    {
                        throw new DescriptionDataFunctionException(string.Format("Invalid attempt to redefine {0} (is fixed by base firmware).", indexId));
                    }
                }
            }
            if (data.IndexIdsOfRedefinedRecordSubObjects != null)
            {
                foreach (IndexId indexId in data.IndexIdsOfRedefinedRecordSubObjects)
                {
                    bool permitted = false;
                    foreach (IndexId permittedIndexId in MirrorOrPermittedRedefines)
                    {
                        // A record sub object needs an entry with the same index and the same
                        // subindex, or an entry with subindex -1: 0x2D01:3 passes, while 0x2D01:9
                        // throws.
                        if (permittedIndexId.Index == indexId.Index && (indexId.SubIndex == permittedIndexId.SubIndex || -1 == permittedIndexId.SubIndex))
                        {
                            permitted = true;
                            break;
                        }
                    }
                    if (!permitted)
                    {
                        throw new DescriptionDataFunctionException(string.Format("Invalid attempt to redefine {0} (is fixed by base firmware).", indexId));
                    }
                }
            }
        }

        #endregion

        #region main document

        private static void MergeMainDocument(IDescriptionDataFunctionsLog log, LxdMergeData data)
        {
            log.WriteLine("Merging / updating main document");
            // Templates are cloned before objects. All structural merges run before the identity
            // and select text updates, which look up 0x1018, 0x4000 and 0x2013 in the already
            // merged object list.
            MergeObjectTemplates(log, data);
            MergeObjects(log, data);
            MergeMenu(log, data);
            MergeParameterGroups(log, data);
            MergeErrorList(log, data);
            UpdateMainDocumentIdentity(log, data);
            UpdateObject1018Sub2(log, data);
            UpdateObject4000(log, data);
            UpdateObject2013Sub1(log, data);

            // The description information is rebuilt from scratch: every child is removed, then
            // creation time, document version and PDBID are set anew.
            // UseDescriptionInformationDataOfPredecessorFile may replace these values below.
            if (data.BaseLxd.DescriptionInformation == null)
            {
                data.BaseLxd.CreateChild<LXDDescriptionInfo>();
            }
            while (0 < data.BaseLxd.DescriptionInformation.ChildCount)
            {
                data.BaseLxd.DescriptionInformation.RemoveChild(0);
            }

            DateTime now = DateTime.Now;
            DateTimeFormatInfo dateTimeFormatInfo = new DateTimeFormatInfo();
            // The sortable pattern with the invariant culture gives a culture-independent
            // timestamp of the form yyyy-MM-ddTHH:mm:ss.
            data.BaseLxd.DescriptionInformation.Creation = now.ToString(dateTimeFormatInfo.SortableDateTimePattern, CultureInfo.InvariantCulture);
            data.BaseLxd.DescriptionInformation.DocumentVersion = "1.0.0.0";
            data.BaseLxd.DescriptionInformation.PDBID = CreatePdbId(now);

            // The file name is built from a fixed prefix, the merged encoded type and the major
            // and minor parts of the identity version. With major 1 and minor 2, the hexadecimal
            // format gives "0x00010002" and the other format gives "0102".
            Version typedVersion = data.BaseLxd.Device.Identity.LanrovelSoftwareIdentification.TypedVersion;
            StringBuilder fileName = new StringBuilder("Lanrovel_");
            fileName.Append(data.TaEncodedType + "_");
            if (Common.FileNameVersionFormatToBeUsed == Common.FileNameVersionFormat.HexdecimalWith8OverallCharsAndLeading0X)
            {
                fileName.Append("0x" + typedVersion.Major.ToString("X4", CultureInfo.InvariantCulture) + typedVersion.Minor.ToString("X4", CultureInfo.InvariantCulture));
            }
            else
            {
                fileName.Append(typedVersion.Major.ToString("D2", CultureInfo.InvariantCulture) + typedVersion.Minor.ToString("D2", CultureInfo.InvariantCulture));
            }
            fileName.Append(".lxd");
            // TargetLxdFileName names the main document, the string table files and the additional
            // file folder, and it is also the name under which a predecessor file is searched in
            // the target directory.
            data.TargetLxdFileName = fileName.ToString();

            // Runs once TargetLxdFileName is known and before the new modification is created, so
            // predecessor modifications are cloned in first and the new entry is added after them,
            // before sorting.
            UseDescriptionInformationDataOfPredecessorFile(data);

            LXDModification modification = data.BaseLxd.DescriptionInformation.CreateChild<LXDModification>();
            modification.DateTime = now.ToString(dateTimeFormatInfo.SortableDateTimePattern, CultureInfo.InvariantCulture);
            modification.CDATA = MergeModificationText + Environment.MachineName;
            data.BaseLxd.DescriptionInformation.SortChildElements();

            // TID enrichment is optional and runs only when a search directory is given and
            // exists; it works on the in-memory base document before it is written.
            if (data.TidMappingSearchDirectory != null && Directory.Exists(data.TidMappingSearchDirectory))
            {
                TidManager.EnrichLxdWithTids(new TidManagerLogWriteLine(new TidManagerLogWrapper(log).WriteLine), data.BaseLxd, data.TidMappingSearchDirectory);
            }

            // The "T" subfolder is deleted and recreated on every merge, so string tables and
            // additional files from an earlier run cannot leak into the new structure.
            DirectoryInfo tempLxdDirectory = new DirectoryInfo(Path.Combine(data.TempDirectory.FullName, "T"));
            if (tempLxdDirectory.Exists)
            {
                tempLxdDirectory.Delete(true);
            }
            tempLxdDirectory.Create();
            data.TempLxdMainDocumentFilePath = Path.Combine(tempLxdDirectory.FullName, data.TargetLxdFileName);
            if (File.Exists(data.TempLxdMainDocumentFilePath))
            {
                File.Delete(data.TempLxdMainDocumentFilePath);
            }
            log.WriteLine("Writing main document to:");
            log.WriteLine(data.TempLxdMainDocumentFilePath);
            LXDWriter writer = new LXDWriter();
            try
            {
                // The document is written with the base document's own culture.
                writer.Write(data.BaseLxd, data.TempLxdMainDocumentFilePath, data.BaseLxd.Culture);
            }
            catch (Exception ex)
            {
                throw new DescriptionDataFunctionException("Error while writing " + data.TempLxdMainDocumentFilePath, ex);
            }
            log.WriteLine("OK");
            log.WriteLine(string.Empty);
        }

        private static void MergeObjects(IDescriptionDataFunctionsLog log, LxdMergeData data)
        {
            // Applies the id lists built by DetermineAddAndRedefineData to the base object list in
            // four passes: whole objects, record sub objects, simple redefinitions and record sub
            // object redefinitions.
            if (log == null)
            {
                throw new ArgumentNullException("log");
            }
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            if (data.BaseLxd == null || data.BaseLxd.Device == null || data.BaseLxd.Device.ObjectList == null)
            {
                throw new DescriptionDataFunctionException("Missing base lxd data for determining add and redefine data");
            }
            if (data.TaLxd == null || data.TaLxd.Application == null || data.TaLxd.Application.ObjectList == null)
            {
                throw new DescriptionDataFunctionException("Missing TA lxd data for determining add and redefine data");
            }

            // Added objects are cloned from the TA; an index whose TA object cannot be found is
            // skipped without notice.
            foreach (IndexId indexId in data.IndexIdsOfAddedObjects)
            {
                LXDObject taObject = data.TaLxd.Application.ObjectList.GetObject(indexId.Index);
                if (taObject != null)
                {
                    taObject.CloneTo(data.BaseLxd.Device.ObjectList);
                    log.WriteLine("Object added: {0}", indexId.ToString());
                }
            }

            // Sub objects are added only to record objects that exist in the base;
            // DetermineAddAndRedefineData creates these ids only for indices present as record
            // objects in both documents.
            foreach (IndexId indexId in data.IndexIdsOfAddedRecordSubObjects)
            {
                LXDObject taObject = data.TaLxd.Application.ObjectList.GetObject(indexId.Index);
                if (taObject != null && taObject.IsRecordObject)
                {
                    LXDSingleRecordSubObject taSubObject = taObject.SubObjectRecord.GetRecordSubObject(indexId.SubIndex);
                    if (taSubObject != null)
                    {
                        LXDObject baseObject = data.BaseLxd.Device.ObjectList.GetObject(indexId.Index);
                        if (baseObject != null)
                        {
                            taSubObject.CloneTo(baseObject.SubObjectRecord);
                            log.WriteLine("Record sub object added: {0}", indexId.ToString());
                            baseObject.SubObjectRecord.SortChildElements();
                        }
                    }
                }
            }

            // Only ids kept by FilterMirroredObjects reach this loop, so objects that are only
            // mirrored keep their base definition. A TA or base object that is not simple throws.
            foreach (IndexId indexId in data.IndexIdsOfRedefinedSimpleObjects)
            {
                LXDObject taObject = data.TaLxd.Application.ObjectList.GetObject(indexId.Index);
                if (taObject == null)
                {
                    continue;
                }
                if (!taObject.IsSimpleObject)
                {
                    throw new DescriptionDataFunctionException(string.Format("Unexpected structure of TA object {0}", indexId));
                }
                LXDObject baseObject = data.BaseLxd.Device.ObjectList.GetObject(indexId.Index);
                if (baseObject != null)
                {
                    if (!baseObject.IsSimpleObject)
                    {
                        throw new DescriptionDataFunctionException(string.Format("Unexpected structure of base object {0}", indexId));
                    }
                    // The redefinition edits baseObject in place. The TA object is only read,
                    // apart from its bit texts and select texts, which may be cloned into the
                    // base.
                    EvaluateRedefinition(log, data, baseObject, taObject, indexId.ToString());
                    log.WriteLine("Simple object redefined: {0}", indexId.ToString());
                }
            }

            foreach (IndexId indexId in data.IndexIdsOfRedefinedRecordSubObjects)
            {
                LXDObject taObject = data.TaLxd.Application.ObjectList.GetObject(indexId.Index);
                if (taObject == null)
                {
                    continue;
                }
                if (!taObject.IsRecordObject)
                {
                    throw new DescriptionDataFunctionException(string.Format("Unexpected structure of TA object {0}", taObject.Index));
                }
                LXDSingleRecordSubObject taSubObject = taObject.GetRecordSubObject(indexId.SubIndex);
                if (taSubObject == null)
                {
                    continue;
                }
                LXDObject baseObject = data.BaseLxd.Device.ObjectList.GetObject(indexId.Index);
                if (baseObject == null)
                {
                    continue;
                }
                if (!baseObject.IsRecordObject)
                {
                    throw new DescriptionDataFunctionException(string.Format("Unexpected structure of base object {0}", baseObject.Index));
                }
                LXDSingleRecordSubObject baseSubObject = baseObject.GetRecordSubObject(indexId.SubIndex);
                if (baseSubObject != null)
                {
                    EvaluateRedefinition(log, data, baseSubObject, taSubObject, indexId.ToString());
                    log.WriteLine("Record sub object redefined: {0}", indexId.ToString());
                }
            }

            // Sorting at the end puts the cloned objects into the list's order.
            data.BaseLxd.Device.ObjectList.SortChildElements();
        }

        private static void MergeObjectTemplates(IDescriptionDataFunctionsLog log, LxdMergeData data)
        {
            if (log == null)
            {
                throw new ArgumentNullException("log");
            }
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            // Uses the same presence checks as MergeObjects.
            if (data.BaseLxd?.Device?.ObjectList == null)
            {
                throw new DescriptionDataFunctionException("Missing base lxd data for determining add and redefine data");
            }
            if (data.TaLxd?.Application?.ObjectList == null)
            {
                throw new DescriptionDataFunctionException("Missing TA lxd data for determining add and redefine data");
            }
            // A TA without templates leaves the base unchanged; otherwise every TA template is
            // cloned, with no check against templates already in the base.
            if (data.TaLxd.Application.ObjectList.ObjectTemplates == null || data.TaLxd.Application.ObjectList.ObjectTemplates.Count == 0)
            {
                return;
            }
            foreach (LXDObjectTemplate objectTemplate in data.TaLxd.Application.ObjectList.ObjectTemplates)
            {
                objectTemplate.CloneTo(data.BaseLxd.Device.ObjectList);
            }
        }

        private static void EvaluateRedefinition(IDescriptionDataFunctionsLog log, LxdMergeData data, LXDObjectElementsGroup baseLxdObjectElementsGroup, LXDObjectElementsGroup taLxdObjectElementsGroup, string context)
        {
            if (log == null)
            {
                throw new ArgumentNullException("log");
            }
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            if (baseLxdObjectElementsGroup == null)
            {
                throw new ArgumentNullException("baseLxdObjectElementsGroup");
            }
            if (taLxdObjectElementsGroup == null)
            {
                throw new ArgumentNullException("taLxdObjectElementsGroup");
            }
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            // Both sides need a parameter type and the two must be equal, so a TA may change texts
            // or ranges but never the kind of parameter.
            if (baseLxdObjectElementsGroup.ParameterType == null || taLxdObjectElementsGroup.ParameterType == null)
            {
                throw new DescriptionDataFunctionException(string.Format("Missing parameter type information for {0}", context));
            }
            if (!baseLxdObjectElementsGroup.ParameterType.Value.Equals(taLxdObjectElementsGroup.ParameterType.Value))
            {
                throw new DescriptionDataFunctionException(string.Format("Invalid attempt to redefine parameter type of {0}", context));
            }

            // Structural fields are checked first, so texts and limits are changed only on
            // definitions that are otherwise identical.
            CheckForDirtyRedefinitions(baseLxdObjectElementsGroup, taLxdObjectElementsGroup, context);
            // RIDs are gathered from the base group before any TA text is added, so the dictionary
            // holds base RIDs with their base fallback texts. MergeStringTables later skips TA
            // string entries for these RIDs unless a bit text change has recorded them in
            // RidsAndFallbackTextsOfReallyChangedTexts.
            DetermineRidsAndFallbackTexts(baseLxdObjectElementsGroup, data.RidsAndFallbackTextsOfAllRedefinitionElements);

            // The first kind that matches on both sides wins, tested as value list, then bit
            // field, then linear value; a type that is none of these on both sides throws.
            if (baseLxdObjectElementsGroup.ParameterType.IsAllowedValueList && taLxdObjectElementsGroup.ParameterType.IsAllowedValueList)
            {
                AddSelectTexts(log, data, baseLxdObjectElementsGroup, taLxdObjectElementsGroup, context);
                return;
            }
            if (baseLxdObjectElementsGroup.ParameterType.IsBitField && taLxdObjectElementsGroup.ParameterType.IsBitField)
            {
                AddOrRedefineBitTexts(log, data, baseLxdObjectElementsGroup, taLxdObjectElementsGroup, context);
                return;
            }
            if (baseLxdObjectElementsGroup.ParameterType.IsLinearValue && taLxdObjectElementsGroup.ParameterType.IsLinearValue)
            {
                AddOrExtendLinearValueRange(log, data, baseLxdObjectElementsGroup, taLxdObjectElementsGroup, context);
                return;
            }
            throw new DescriptionDataFunctionException(string.Format("Invalid redefinition of {0}", context));
        }

        private static void CheckForDirtyRedefinitions(LXDObjectElementsGroup baseLxdObjectElementsGroup, LXDObjectElementsGroup taLxdObjectElementsGroup, string context)
        {
            if (baseLxdObjectElementsGroup == null)
            {
                throw new ArgumentNullException("baseLxdObjectElementsGroup");
            }
            if (taLxdObjectElementsGroup == null)
            {
                throw new ArgumentNullException("taLxdObjectElementsGroup");
            }
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            // The data type is compared only when both sides define one; if either side lacks it,
            // the check passes.
            if (baseLxdObjectElementsGroup.DataType != null && taLxdObjectElementsGroup.DataType != null)
            {
                if (!baseLxdObjectElementsGroup.DataType.Value.Equals(taLxdObjectElementsGroup.DataType.Value))
                {
                    throw new DescriptionDataFunctionException(string.Format("Invalid attempt to redefine data type for {0}", context));
                }
                string baseByteLength = baseLxdObjectElementsGroup.DataType.ByteLength;
                string taByteLength = taLxdObjectElementsGroup.DataType.ByteLength;
                if (!string.IsNullOrEmpty(baseByteLength) && !string.IsNullOrEmpty(taByteLength) && !baseByteLength.Equals(taByteLength))
                {
                    throw new DescriptionDataFunctionException(string.Format("Invalid attempt to redefine data type (byte length) for {0}", context));
                }
                // The byte length must be present on both sides or absent on both: base "4" with
                // an empty TA value throws here, just as base "4" with TA "2" throws above.
                if (string.IsNullOrEmpty(baseByteLength) != string.IsNullOrEmpty(taByteLength))
                {
                    throw new DescriptionDataFunctionException(string.Format("Invalid attempt to redefine data type (byte length) for {0}", context));
                }
            }

            // Each base attribute must reappear in the TA with the same value, except Invisible
            // and PDOMapping, which are skipped.
            if (baseLxdObjectElementsGroup.Attributes != null && taLxdObjectElementsGroup.Attributes != null)
            {
                for (int i = 0; i < baseLxdObjectElementsGroup.Attributes.AttributesCount; i++)
                {
                    string key = baseLxdObjectElementsGroup.Attributes.GetAttributeKey(i);
                    if (key.Equals("Invisible") || key.Equals("PDOMapping"))
                    {
                        continue;
                    }
                    string taValue = null;
                    // If the TA omits CinhDependend or ExcludeFromDownload, the value counts as
                    // "false": base "false" with no TA value passes, while base "true" with no TA
                    // value throws for different values.
                    if (key.Equals("CinhDependend"))
                    {
                        taValue = "false";
                    }
                    else if (key.Equals("ExcludeFromDownload"))
                    {
                        taValue = "false";
                    }
                    if (taLxdObjectElementsGroup.Attributes.HasAttribute(key))
                    {
                        taValue = taLxdObjectElementsGroup.Attributes.GetAttributeValue(key);
                    }
                    // Any other attribute that the TA omits fails here as missing.
                    if (taValue == null)
                    {
                        throw new DescriptionDataFunctionException(string.Format("Invalid attempt ro redefine attributes for {0} (missing: {1})", context, key));
                    }
                    if (!baseLxdObjectElementsGroup.Attributes.GetAttributeValue(key).Equals(taValue))
                    {
                        throw new DescriptionDataFunctionException(string.Format("Invalid attempt to redefine attributes for {0} (different values for {1})", context, key));
                    }
                }
                for (int i = 0; i < taLxdObjectElementsGroup.Attributes.AttributesCount; i++)
                {
                    string key = taLxdObjectElementsGroup.Attributes.GetAttributeKey(i);
                    if (!taLxdObjectElementsGroup.Attributes.HasAttribute(key))
                    {
                        throw new DescriptionDataFunctionException(string.Format("Invalid attempt to redefine attributes for {0} (additional: {1})", context, key));
                    }
                }
            }

            // Numerator and denominator are compared with Equals and decimals with inequality; the
            // display factor is checked only when both sides define one.
            if (baseLxdObjectElementsGroup.DisplayFactor != null && taLxdObjectElementsGroup.DisplayFactor != null)
            {
                if (!baseLxdObjectElementsGroup.DisplayFactor.Numerator.Equals(taLxdObjectElementsGroup.DisplayFactor.Numerator))
                {
                    throw new DescriptionDataFunctionException(string.Format("Invalid attempt to redefine display factor (numerator) for {0}", context));
                }
                if (!baseLxdObjectElementsGroup.DisplayFactor.Denominator.Equals(taLxdObjectElementsGroup.DisplayFactor.Denominator))
                {
                    throw new DescriptionDataFunctionException(string.Format("Invalid attempt to redefine display factor (denominator) for {0}", context));
                }
                if (baseLxdObjectElementsGroup.DisplayFactor.Decimals != taLxdObjectElementsGroup.DisplayFactor.Decimals)
                {
                    throw new DescriptionDataFunctionException(string.Format("Invalid attempt to redefine display factor (decimals) for {0}", context));
                }
            }
        }

        private static void AddOrExtendLinearValueRange(IDescriptionDataFunctionsLog log, LxdMergeData data, LXDObjectElementsGroup baseLxdObjectElementsGroup, LXDObjectElementsGroup taLxdObjectElementsGroup, string context)
        {
            if (log == null)
            {
                throw new ArgumentNullException("log");
            }
            if (baseLxdObjectElementsGroup == null)
            {
                throw new ArgumentNullException("baseLxdObjectElementsGroup");
            }
            if (taLxdObjectElementsGroup == null)
            {
                throw new ArgumentNullException("taLxdObjectElementsGroup");
            }
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            // A TA without both limits is logged and ignored, which leaves the base limits intact.
            if (taLxdObjectElementsGroup.Limits == null || string.IsNullOrEmpty(taLxdObjectElementsGroup.Limits.LowLimit) || string.IsNullOrEmpty(taLxdObjectElementsGroup.Limits.HighLimit))
            {
                log.WriteLine(string.Format("Incomplete data for adding / extending linear value range in {0}", context));
                return;
            }

            // A base without limits simply takes the TA's, and the range checks below do not
            // apply.
            if (baseLxdObjectElementsGroup.Limits == null)
            {
                baseLxdObjectElementsGroup.CreateChild<LXDLimits>();
            }
            else
            {
                double baseLowLimit;
                // Limits are parsed with LXD.CiEnUs and NumberStyles.Float, so "-1.5e3" parses and
                // "1,000" does not. Any value that fails to parse ends the method without changing
                // anything.
                if (!double.TryParse(baseLxdObjectElementsGroup.Limits.LowLimit, NumberStyles.Float, LXD.CiEnUs, out baseLowLimit))
                {
                    return;
                }
                double taLowLimit;
                if (!double.TryParse(taLxdObjectElementsGroup.Limits.LowLimit, NumberStyles.Float, LXD.CiEnUs, out taLowLimit))
                {
                    return;
                }
                // The TA may only widen the range. With base [0,100], TA [-10,200] passes, TA
                // [5,100] throws on LowLimit and TA [0,50] throws on HighLimit.
                if (baseLowLimit < taLowLimit)
                {
                    throw new DescriptionDataFunctionException(string.Format("Invalid restriction of linear value range of {0} (LowLimit)", context));
                }
                double baseHighLimit;
                if (!double.TryParse(baseLxdObjectElementsGroup.Limits.HighLimit, NumberStyles.Float, LXD.CiEnUs, out baseHighLimit))
                {
                    return;
                }
                double taHighLimit;
                if (!double.TryParse(taLxdObjectElementsGroup.Limits.HighLimit, NumberStyles.Float, LXD.CiEnUs, out taHighLimit))
                {
                    return;
                }
                if (baseHighLimit > taHighLimit)
                {
                    throw new DescriptionDataFunctionException(string.Format("Invalid restriction of linear value range of {0} (HighLimit)", context));
                }
                // An inverted TA range is rejected; after the two checks above this can arise only
                // if the base range itself was inverted.
                if (taLowLimit > taHighLimit)
                {
                    throw new DescriptionDataFunctionException(string.Format("LowLimit greater HighLimit in redefined linear value range of {0}", context));
                }
            }

            // The TA strings are copied verbatim, so their formatting is kept.
            baseLxdObjectElementsGroup.Limits.LowLimit = taLxdObjectElementsGroup.Limits.LowLimit;
            baseLxdObjectElementsGroup.Limits.HighLimit = taLxdObjectElementsGroup.Limits.HighLimit;
            log.WriteLine(string.Format("Limits [{0},{1}] set for {2}", taLxdObjectElementsGroup.Limits.LowLimit, taLxdObjectElementsGroup.Limits.HighLimit, context));
        }

        private static void AddOrRedefineBitTexts(IDescriptionDataFunctionsLog log, LxdMergeData data, LXDObjectElementsGroup baseLxdObjectElementsGroup, LXDObjectElementsGroup taLxdObjectElementsGroup, string context)
        {
            if (log == null)
            {
                throw new ArgumentNullException("log");
            }
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            if (baseLxdObjectElementsGroup == null)
            {
                throw new ArgumentNullException("baseLxdObjectElementsGroup");
            }
            if (taLxdObjectElementsGroup == null)
            {
                throw new ArgumentNullException("taLxdObjectElementsGroup");
            }
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            // Missing or empty TA bit texts are logged and ignored.
            if (taLxdObjectElementsGroup.BitTextList == null || taLxdObjectElementsGroup.BitTextList.BitTexts == null || taLxdObjectElementsGroup.BitTextList.BitTexts.Count == 0)
            {
                log.WriteLine(string.Format("Incomplete data for adding / redefining bit text in {0}", context));
                return;
            }
            if (baseLxdObjectElementsGroup.BitTextList == null)
            {
                baseLxdObjectElementsGroup.CreateChild<LXDBitTextList>();
            }

            // The base RIDs are collected before anything is cloned, so only RIDs that were
            // already in the base count as conflicts.
            List<string> baseRids = new List<string>();
            foreach (LXDBitText baseBitText in baseLxdObjectElementsGroup.BitTextList.BitTexts)
            {
                baseRids.Add(baseBitText.RID);
            }

            foreach (LXDBitText taBitText in taLxdObjectElementsGroup.BitTextList.BitTexts)
            {
                LXDBitText matchingBaseBitText = null;
                foreach (LXDBitText baseBitText in baseLxdObjectElementsGroup.BitTextList.BitTexts)
                {
                    // Bit texts are matched by BitPos, not by RID.
                    if (taBitText.BitPos.Equals(baseBitText.BitPos))
                    {
                        matchingBaseBitText = baseBitText;
                        break;
                    }
                }
                // A bit position unknown to the base is cloned in, then its RID is checked against
                // the base RIDs, and a reused RID aborts the merge.
                if (matchingBaseBitText == null)
                {
                    taBitText.CloneTo(baseLxdObjectElementsGroup.BitTextList);
                    if (baseRids.Contains(taBitText.RID))
                    {
                        throw new DescriptionDataFunctionException(string.Format("Conflict: redefined RID of bit text for position {0} in {1} already used in base.", taBitText.BitPos, context));
                    }
                    log.WriteLine(string.Format("Bit text {0} - {1} added for {2}", taBitText.BitPos, taBitText.CDATA, context));
                }
                else if (!matchingBaseBitText.CDATA.Equals(taBitText.CDATA))
                {
                    // A known position with a different text is redefined in place, and its RID is
                    // recorded with the new text so that MergeStringTables takes that RID's
                    // translations from the TA string tables. Equal texts change nothing.
                    matchingBaseBitText.CDATA = taBitText.CDATA;
                    data.RidsAndFallbackTextsOfReallyChangedTexts.Add(taBitText.RID, taBitText.CDATA);
                    log.WriteLine(string.Format("Bit text {0} - {1} redefined for {2}", taBitText.BitPos, taBitText.CDATA, context));
                }
            }
            baseLxdObjectElementsGroup.BitTextList.SortChildElements();
        }

        private static void AddSelectTexts(IDescriptionDataFunctionsLog log, LxdMergeData data, LXDObjectElementsGroup baseLxdObjectElementsGroup, LXDObjectElementsGroup taLxdObjectElementsGroup, string context)
        {
            if (log == null)
            {
                throw new ArgumentNullException("log");
            }
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            if (baseLxdObjectElementsGroup == null)
            {
                throw new ArgumentNullException("baseLxdObjectElementsGroup");
            }
            if (taLxdObjectElementsGroup == null)
            {
                throw new ArgumentNullException("taLxdObjectElementsGroup");
            }
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            // Unlike bit texts and limits, a missing TA select list is an error rather than a log
            // entry.
            if (taLxdObjectElementsGroup.SelectList == null || taLxdObjectElementsGroup.SelectList.SelectTexts == null)
            {
                throw new DescriptionDataFunctionException(string.Format("Incomplete data for adding select text to {0}", context));
            }
            if (baseLxdObjectElementsGroup.SelectList == null)
            {
                baseLxdObjectElementsGroup.CreateChild<LXDSelectList>();
            }

            List<string> baseRids = new List<string>();
            foreach (LXDSelectText baseSelectText in baseLxdObjectElementsGroup.SelectList.SelectTexts)
            {
                baseRids.Add(baseSelectText.RID);
            }

            foreach (LXDSelectText taSelectText in taLxdObjectElementsGroup.SelectList.SelectTexts)
            {
                bool valueKnown = false;
                // Values already in the base are skipped, so a TA can add values but never change
                // the text of an existing one.
                foreach (LXDSelectText baseSelectText in baseLxdObjectElementsGroup.SelectList.SelectTexts)
                {
                    if (taSelectText.Value.Equals(baseSelectText.Value))
                    {
                        valueKnown = true;
                        break;
                    }
                }
                if (valueKnown)
                {
                    continue;
                }
                // A new value whose RID is already used by a base select text aborts the merge
                // before anything is cloned.
                if (baseRids.Contains(taSelectText.RID))
                {
                    throw new DescriptionDataFunctionException(string.Format("Conflict: redefined RID of select text with value {0} in {1} is already used in base.", taSelectText.Value, context));
                }
                taSelectText.CloneTo(baseLxdObjectElementsGroup.SelectList);
                log.WriteLine(string.Format("Select text {0} - {1} added to {2}", taSelectText.Value, taSelectText.CDATA, context));
            }
            baseLxdObjectElementsGroup.SelectList.SortChildElements();
        }

        private static void MergeMenu(IDescriptionDataFunctionsLog log, LxdMergeData data)
        {
            // Runs only when both documents have a menu. Every TA sub menu is cloned into the base
            // menu, with no check for entries already there.
            if (data == null || data.TaLxd == null || data.TaLxd.Application == null || data.TaLxd.Application.Menu == null)
            {
                return;
            }
            if (data.BaseLxd == null || data.BaseLxd.Device == null || data.BaseLxd.Device.Menu == null)
            {
                return;
            }
            int clonedCount = 0;
            foreach (LXDSubMenu subMenu in data.TaLxd.Application.Menu.SubMenus)
            {
                subMenu.CloneTo(data.BaseLxd.Device.Menu);
                clonedCount++;
            }
            log.WriteLine("{0} sub menu entries cloned.", clonedCount);
        }

        private static void MergeParameterGroups(IDescriptionDataFunctionsLog log, LxdMergeData data)
        {
            // Groups are matched by name. A TA group unknown to the base is first created empty,
            // then all of the TA group's children are cloned into it.
            if (data == null || data.TaLxd == null || data.TaLxd.Application == null || data.TaLxd.Application.ParameterGroupList == null ||
                data.TaLxd.Application.ParameterGroupList.ParameterGroups == null || data.TaLxd.Application.ParameterGroupList.ParameterGroups.Count == 0)
            {
                return;
            }
            if (data.BaseLxd == null || data.BaseLxd.Device == null)
            {
                return;
            }
            if (data.BaseLxd.Device.ParameterGroupList == null)
            {
                data.BaseLxd.Device.CreateChild<LXDParameterGroupList>();
            }
            foreach (LXDParameterGroup taParameterGroup in data.TaLxd.Application.ParameterGroupList.ParameterGroups)
            {
                LXDParameterGroup baseParameterGroup = data.BaseLxd.Device.ParameterGroupList.GetParameterGroup(taParameterGroup.Name);
                if (baseParameterGroup == null)
                {
                    baseParameterGroup = data.BaseLxd.Device.ParameterGroupList.CreateChild<LXDParameterGroup>();
                    baseParameterGroup.Name = taParameterGroup.Name;
                    if (log != null)
                    {
                        log.WriteLine("Parameter group {0} created.", baseParameterGroup.Name);
                    }
                }
                for (int i = 0; i < taParameterGroup.ChildCount; i++)
                {
                    taParameterGroup.GetChild(i).CloneTo(baseParameterGroup);
                }
                if (log != null)
                {
                    log.WriteLine("{0} entries for parameter group {1} cloned.", taParameterGroup.ChildCount, baseParameterGroup.Name);
                }
                baseParameterGroup.SortChildElements();
                // The group named "Has_TA_Default" also drives default value overrides. Objects
                // were merged earlier, so its references can also point at objects that the TA
                // added.
                if (taParameterGroup.Name.Equals("Has_TA_Default"))
                {
                    OverwriteDefaultValues(log, data, taParameterGroup);
                }
            }
            data.BaseLxd.Device.ParameterGroupList.SortChildElements();
        }

        private static void OverwriteDefaultValues(IDescriptionDataFunctionsLog log, LxdMergeData data, LXDParameterGroup lxdParameterGroup)
        {
            if (log != null)
            {
                log.WriteLine("Overwriting default values using definitions in parameter group");
            }
            if (data == null || data.BaseLxd == null || data.BaseLxd.Device == null || data.BaseLxd.Device.ObjectList == null ||
                data.BaseLxd.Device.ObjectList.Objects == null || data.BaseLxd.Device.ObjectList.Objects.Count == 0)
            {
                return;
            }
            if (lxdParameterGroup == null || lxdParameterGroup.Objects == null || lxdParameterGroup.Objects.Count == 0)
            {
                return;
            }
            // Each reference that carries a Value sets a default. A simple object is changed only
            // for a reference with subindex 0, and a record sub object only for a subindex above
            // 0; a reference with subindex 1 to a simple object is ignored.
            foreach (LXDObjectRef objectRef in lxdParameterGroup.Objects)
            {
                if (string.IsNullOrEmpty(objectRef.Value))
                {
                    continue;
                }
                LXDObject baseObject = data.BaseLxd.Device.ObjectList.GetObject(objectRef.Index);
                if (baseObject == null)
                {
                    continue;
                }
                if (baseObject.IsSimpleObject)
                {
                    if (objectRef.SubIndex == 0)
                    {
                        SetDefaultValue(baseObject, objectRef.Value);
                    }
                }
                else if (baseObject.IsRecordObject)
                {
                    if (0 < objectRef.SubIndex && baseObject.SubObjectRecord != null)
                    {
                        LXDSingleRecordSubObject subObject = baseObject.SubObjectRecord.GetRecordSubObject(objectRef.SubIndex);
                        if (subObject != null)
                        {
                            SetDefaultValue(subObject, objectRef.Value);
                        }
                    }
                }
            }
        }

        private static void SetDefaultValue(LXDElement lxdElement, string value)
        {
            // Reuses an existing Default child or creates one, and removes any old Value attribute
            // before adding the new one, so the element ends up with only the new value.
            LXDElement defaultElement = lxdElement.GetFirstChildWith("Default");
            if (defaultElement == null)
            {
                defaultElement = lxdElement.CreateChild<LXDElement>("Default");
            }
            else
            {
                defaultElement.RemoveAttribute("Value");
            }
            defaultElement.AddAttribute("Value", value);
        }

        private static void MergeErrorList(IDescriptionDataFunctionsLog log, LxdMergeData data)
        {
            if (data == null || data.TaLxd == null || data.TaLxd.Application == null || data.TaLxd.Application.ErrorList == null)
            {
                return;
            }
            if (data.BaseLxd == null || data.BaseLxd.Device == null)
            {
                return;
            }
            if (data.BaseLxd.Device.ErrorList == null)
            {
                data.BaseLxd.Device.CreateChild<LXDErrorList>();
            }
            // Every TA error list child is cloned, then the list is sorted with
            // LxdErrorListChildElementComparer, so errors are ordered numerically by index and
            // subindex and origins come after them.
            for (int i = 0; i < data.TaLxd.Application.ErrorList.ChildCount; i++)
            {
                data.TaLxd.Application.ErrorList.GetChild(i).CloneTo(data.BaseLxd.Device.ErrorList);
            }
            data.BaseLxd.Device.ErrorList.SortChildElements(new LxdErrorListChildElementComparer());
            if (log != null)
            {
                log.WriteLine("{0} error list entries cloned.", data.TaLxd.Application.ErrorList.ChildCount);
            }
        }

        private static void UpdateMainDocumentIdentity(IDescriptionDataFunctionsLog log, LxdMergeData data)
        {
            // Sets the merged encoded type and flags the product code as complete.
            data.BaseLxd.Device.Identity.LanrovelSoftwareIdentification.EncodedType = data.TaEncodedType;
            data.BaseLxd.Device.Identity.LanrovelSoftwareIdentification.AddProperty("ProductCodeComplete", "true");
            log.WriteLine("EncodedType set to: {0}", data.BaseLxd.Device.Identity.LanrovelSoftwareIdentification.EncodedType);

            // The version changes only for TA numbers of 100 or more with a non-zero TA version;
            // otherwise the base version stays and is only logged.
            if (100 <= data.TaNumber && data.TaVersion != 0)
            {
                string resultingVersion = GetResultingVersion(log, data);
                if (resultingVersion != null)
                {
                    data.BaseLxd.Device.Identity.LanrovelSoftwareIdentification.Version = resultingVersion;
                }
            }
            log.WriteLine("Version set to: {0}", data.BaseLxd.Device.Identity.LanrovelSoftwareIdentification.Version);

            if (100 <= data.TaNumber && data.TaVersion != 0)
            {
                LXDElement productRevision = data.BaseLxd.Device.Identity.GetFirstChildWith("ProductRevision");
                if (productRevision != null)
                {
                    Version typedVersion = data.BaseLxd.Device.Identity.LanrovelSoftwareIdentification.TypedVersion;
                    productRevision.Text = typedVersion.Major.ToString(CultureInfo.InvariantCulture) + "." + typedVersion.Minor.ToString(CultureInfo.InvariantCulture);
                }
            }
            log.WriteLine("ProductRevision set to: {0}", data.BaseLxd.Device.Identity.ProductRevision);

            // Only en-US entries are used here; other cultures are handled in the string tables. A
            // full text wins over the suffix form, and configuration reading requires an en-US
            // entry in at least one of the two.
            LXDElement productNameElement = data.BaseLxd.Device.Identity.ProductNameElement;
            if (data.LxdMergeConfigData.ProductNameList.ContainsKey(LXD.CiEnUs))
            {
                productNameElement.CDATA = data.LxdMergeConfigData.ProductNameList[LXD.CiEnUs];
            }
            else if (data.LxdMergeConfigData.ProductNameSuffixList.ContainsKey(LXD.CiEnUs))
            {
                // The suffix form replaces the existing suffix: "Drive - Basic" with suffix "Pos"
                // becomes "Drive - Pos".
                productNameElement.CDATA = RemoveSuffix(productNameElement.CDATA) + SuffixSeparator + data.LxdMergeConfigData.ProductNameSuffixList[LXD.CiEnUs];
            }
            log.WriteLine("ProductName set to: {0}", productNameElement.CDATA);

            LXDElement productInfoTextElement = data.BaseLxd.Device.Identity.ProductInfoTextElement;
            if (data.LxdMergeConfigData.ProductInfoTextList.ContainsKey(LXD.CiEnUs))
            {
                productInfoTextElement.CDATA = data.LxdMergeConfigData.ProductInfoTextList[LXD.CiEnUs];
            }
            else if (data.LxdMergeConfigData.ProductInfoTextSuffixList.ContainsKey(LXD.CiEnUs))
            {
                productInfoTextElement.CDATA = RemoveSuffix(productInfoTextElement.CDATA) + SuffixSeparator + data.LxdMergeConfigData.ProductInfoTextSuffixList[LXD.CiEnUs];
            }
            log.WriteLine("ProductInfoText set to: {0}", productInfoTextElement.CDATA);

            // The vendor name is replaced only for TA numbers of 100 or more with a configured
            // name, and only if the identity has a VendorName child.
            if (100 <= data.TaNumber && !string.IsNullOrEmpty(data.LxdMergeConfigData.VendorName))
            {
                LXDElement vendorName = data.BaseLxd.Device.Identity.GetFirstChildWith("VendorName");
                if (vendorName != null)
                {
                    vendorName.CDATA = data.LxdMergeConfigData.VendorName;
                }
            }
        }

        private static void UpdateObject1018Sub2(IDescriptionDataFunctionsLog log, LxdMergeData data)
        {
            // Needs record object 0x1018 with a non-empty select list at subindex 2; otherwise
            // nothing happens and TaRelatedLxdSelectTextsOf1018Sub2 keeps its previous value.
            LXDObject identityObject = data.BaseLxd.Device.ObjectList.GetObject(0x1018);
            if (identityObject == null || !identityObject.IsRecordObject)
            {
                return;
            }
            LXDSingleRecordSubObject productCodeSubObject = identityObject.SubObjectRecord.GetRecordSubObject(2);
            if (productCodeSubObject == null || productCodeSubObject.SelectList == null || productCodeSubObject.SelectList.ChildCount == 0)
            {
                return;
            }

            // The first part of the merged encoded type is read as a hexadecimal number; a part
            // that does not parse ends the method.
            string[] encodedTypeParts = data.TaEncodedType.Split(EncodedTypeSplitter);
            uint typeCode;
            if (!uint.TryParse(encodedTypeParts[0], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out typeCode))
            {
                return;
            }
            // The first six characters of the second part form six bits, most significant first,
            // so "101100" gives 44. Any character other than '0' or '1' ends the method, and the
            // second part must exist with at least six characters.
            uint variantBits = 0u;
            for (int i = 0; i <= 5; i++)
            {
                variantBits <<= 1;
                if (encodedTypeParts[1][i] == '1')
                {
                    variantBits++;
                }
                else if (encodedTypeParts[1][i] != '0')
                {
                    return;
                }
            }

            // The base code is the type code shifted left by six plus the variant bits, then
            // shifted left by ten and masked, and the same mask is applied to each candidate
            // value. Type "1A" with variants "101100" gives 26·64+44 = 1708, shifted 0x1AB000,
            // masked 0x1A8000.
            const uint ProductCodeMask = 0xFFFFCFFFu;
            uint productCodeBase = (typeCode << 6) + variantBits;
            uint maskedProductCodeBase = (productCodeBase << 10) & ProductCodeMask;
            Dictionary<uint, LXDSelectText> relatedSelectTexts = new Dictionary<uint, LXDSelectText>();
            foreach (LXDSelectText selectText in productCodeSubObject.SelectList.SelectTexts)
            {
                uint value;
                // Select texts whose decimal values match after masking are related, and each
                // value plus the TA number becomes a product code: value 1736704 (0x1A8000) with
                // TA number 5 gives 1736709. A duplicate product code makes Dictionary.Add throw.
                if (uint.TryParse(selectText.Value, out value) && (value & ProductCodeMask) == maskedProductCodeBase)
                {
                    uint productCode = value + Convert.ToUInt32(data.TaNumber);
                    relatedSelectTexts.Add(productCode, selectText);
                }
            }

            data.TaRelatedLxdSelectTextsOf1018Sub2 = new List<LXDSelectText>();
            foreach (KeyValuePair<uint, LXDSelectText> relatedSelectText in relatedSelectTexts)
            {
                LXDSelectText productCodeSelectText = null;
                // A select text that already has the product code as its value is reused;
                // otherwise one is created with a RID holding the eight-digit hex code, so 1736709
                // gives "I1018_S2_V0x001A8005".
                foreach (LXDSelectText selectText in productCodeSubObject.SelectList.SelectTexts)
                {
                    uint value;
                    if (uint.TryParse(selectText.Value, out value) && value == relatedSelectText.Key)
                    {
                        productCodeSelectText = selectText;
                        break;
                    }
                }
                if (productCodeSelectText == null)
                {
                    productCodeSelectText = productCodeSubObject.SelectList.CreateChild<LXDSelectText>();
                    productCodeSelectText.RID = "I1018_S2_V0x" + relatedSelectText.Key.ToString("X8", CultureInfo.InvariantCulture);
                    productCodeSelectText.Value = relatedSelectText.Key.ToString(CultureInfo.InvariantCulture);
                    log.WriteLine("Additional SelectText for 0x1018:2 added:");
                }
                else
                {
                    log.WriteLine("SelectText for 0x1018:2 modified");
                }

                // The text is the full en-US text if configured. Otherwise it is the base product
                // name without its suffix plus the en-US suffix, where TA numbers below 100 take
                // the name from the select text matching the sub object's default. If neither is
                // configured, the merge aborts.
                if (data.LxdMergeConfigData.SelectTextFor1018Sub2List.ContainsKey(LXD.CiEnUs))
                {
                    productCodeSelectText.CDATA = data.LxdMergeConfigData.SelectTextFor1018Sub2List[LXD.CiEnUs];
                }
                else if (data.LxdMergeConfigData.SelectTextFor1018Sub2SuffixList.ContainsKey(LXD.CiEnUs))
                {
                    string productName = RemoveSuffix(data.BaseLxd.Device.Identity.ProductNameElement.CDATA);
                    if (data.TaNumber < 100)
                    {
                        productName = GetProductNameFor1018Sub2(productCodeSubObject, productName);
                    }
                    productCodeSelectText.CDATA = productName + SuffixSeparator + data.LxdMergeConfigData.SelectTextFor1018Sub2SuffixList[LXD.CiEnUs];
                }
                else
                {
                    throw new DescriptionDataFunctionException("Missing fallback definition for select text in 0x1018:2");
                }
                // Every related select text, new or reused, is collected so MergeStringTables can
                // write its translations.
                data.TaRelatedLxdSelectTextsOf1018Sub2.Add(productCodeSelectText);
                log.WriteLine("Value: {0} / SelectText: {1}", productCodeSelectText.Value, productCodeSelectText.CDATA);
            }
            productCodeSubObject.SelectList.SortChildElements();
        }

        private static string GetProductNameFor1018Sub2(LXDSingleRecordSubObject lxdSingleRecordSubObject1018Sub2, string candidate)
        {
            // Returns the text of the select text whose value equals the sub object's default,
            // both parsed as decimal integers. With no default, a default that does not parse, or
            // no match, the candidate is returned.
            if (lxdSingleRecordSubObject1018Sub2?.Default == null || lxdSingleRecordSubObject1018Sub2.SelectList == null || lxdSingleRecordSubObject1018Sub2.SelectList.SelectTexts.Count == 0)
            {
                return candidate;
            }
            uint defaultValue;
            if (!uint.TryParse(lxdSingleRecordSubObject1018Sub2.Default, NumberStyles.Integer, CultureInfo.InvariantCulture, out defaultValue))
            {
                return candidate;
            }
            foreach (LXDSelectText selectText in lxdSingleRecordSubObject1018Sub2.SelectList.SelectTexts)
            {
                uint value;
                if (uint.TryParse(selectText.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) && value == defaultValue)
                {
                    return selectText.CDATA;
                }
            }
            return candidate;
        }

        private static void UpdateObject4000(IDescriptionDataFunctionsLog log, LxdMergeData data)
        {
            if (data == null || data.BaseLxd == null || data.BaseLxd.Device == null)
            {
                return;
            }
            // Applies only to TA numbers up to 99, and only when object 0x4000 is a simple object
            // with select texts and configured texts exist; otherwise TaRelatedLxdSelectTextOf4000
            // is left unchanged.
            LXDObject applicationObject = data.BaseLxd.Device.ObjectList.GetObject(0x4000);
            if (applicationObject == null || !applicationObject.IsSimpleObject || applicationObject.SelectList == null || applicationObject.SelectList.ChildCount == 0)
            {
                return;
            }
            if (data.LxdMergeConfigData.SelectTextFor4000List == null || data.LxdMergeConfigData.SelectTextFor4000List.Count == 0)
            {
                return;
            }
            if (99 < data.TaNumber)
            {
                return;
            }

            // Reset before the search, so a value that is already present leaves it null and
            // MergeStringTables then writes no 0x4000 translations.
            data.TaRelatedLxdSelectTextOf4000 = null;
            LXDSelectText knownSelectText = null;
            foreach (LXDSelectText selectText in applicationObject.SelectList.SelectTexts)
            {
                int value;
                if (int.TryParse(selectText.Value, out value) && value == data.TaNumber)
                {
                    knownSelectText = selectText;
                    break;
                }
            }
            if (knownSelectText != null)
            {
                log.WriteLine("SelectTect for 0x4000 is already known");
                return;
            }

            // A new select text for TA number 12 gets RID "I4000_V12" and value "12".
            data.TaRelatedLxdSelectTextOf4000 = applicationObject.SelectList.CreateChild<LXDSelectText>();
            data.TaRelatedLxdSelectTextOf4000.RID = "I4000_V" + data.TaNumber.ToString(CultureInfo.InvariantCulture);
            data.TaRelatedLxdSelectTextOf4000.Value = data.TaNumber.ToString(CultureInfo.InvariantCulture);
            log.WriteLine("Additional SelectText for 0x4000 added:");
            // Without an en-US text there is no fallback CDATA for the new entry, so the merge
            // aborts.
            if (!data.LxdMergeConfigData.SelectTextFor4000List.ContainsKey(LXD.CiEnUs))
            {
                throw new DescriptionDataFunctionException("Missing fallback definition for select text in 0x4000");
            }
            data.TaRelatedLxdSelectTextOf4000.CDATA = data.LxdMergeConfigData.SelectTextFor4000List[LXD.CiEnUs];
            log.WriteLine("Value: {0} / SelectText: {1}", data.TaRelatedLxdSelectTextOf4000.Value, data.TaRelatedLxdSelectTextOf4000.CDATA);
            applicationObject.SelectList.SortChildElements();
        }

        private static void UpdateObject2013Sub1(IDescriptionDataFunctionsLog log, LxdMergeData data)
        {
            if (data == null || data.BaseLxd == null || data.BaseLxd.Device == null)
            {
                return;
            }
            LXDObject taObject = data.BaseLxd.Device.ObjectList.GetObject(0x2013);
            if (taObject == null || !taObject.IsRecordObject)
            {
                return;
            }
            LXDSingleRecordSubObject taSelectionSubObject = taObject.GetRecordSubObject(1);
            if (taSelectionSubObject == null || taSelectionSubObject.SelectList == null)
            {
                return;
            }

            // Unlike 0x4000, an existing select text for the TA number is kept as the related
            // entry, so its translations are still updated in MergeStringTables.
            data.TaRelatedLxdSelectTextOf2013Sub1 = null;
            foreach (LXDSelectText selectText in taSelectionSubObject.SelectList.SelectTexts)
            {
                int value;
                if (int.TryParse(selectText.Value, out value) && value == data.TaNumber)
                {
                    data.TaRelatedLxdSelectTextOf2013Sub1 = selectText;
                    break;
                }
            }

            if (data.TaRelatedLxdSelectTextOf2013Sub1 != null)
            {
                log.WriteLine("SelectTect for 0x2013:1 is already known");
            }
            else
            {
                data.TaRelatedLxdSelectTextOf2013Sub1 = taSelectionSubObject.SelectList.CreateChild<LXDSelectText>();
                data.TaRelatedLxdSelectTextOf2013Sub1.RID = "I2013_S1_V" + data.TaNumber.ToString(CultureInfo.InvariantCulture);
                data.TaRelatedLxdSelectTextOf2013Sub1.Value = data.TaNumber.ToString(CultureInfo.InvariantCulture);
                // "User TA" remains the text only when the configuration has no en-US entry for
                // 0x2013:1.
                data.TaRelatedLxdSelectTextOf2013Sub1.CDATA = "User TA";
                log.WriteLine("Additional SelectTect for 0x2013:1 added:");
                if (data.LxdMergeConfigData.SelectTextFor2013Sub1List.ContainsKey(LXD.CiEnUs))
                {
                    data.TaRelatedLxdSelectTextOf2013Sub1.CDATA = data.LxdMergeConfigData.SelectTextFor2013Sub1List[LXD.CiEnUs];
                }
                log.WriteLine("Value: {0} / SelectText: {1}", data.TaRelatedLxdSelectTextOf2013Sub1.Value, data.TaRelatedLxdSelectTextOf2013Sub1.CDATA);
                taSelectionSubObject.SelectList.SortChildElements();
            }

            // The default of 0x2013:1 is set to the TA number whether the select text was found or
            // added.
            LXDElement defaultElement = taSelectionSubObject.GetFirstChildWith("Default");
            if (defaultElement == null)
            {
                defaultElement = taSelectionSubObject.CreateChild<LXDElement>("Default");
            }
            if (defaultElement.HasAttribute("Value"))
            {
                defaultElement.RemoveAttribute("Value");
            }
            defaultElement.AddAttribute("Value", data.TaNumber.ToString(CultureInfo.InvariantCulture));
        }

        private static void UseDescriptionInformationDataOfPredecessorFile(LxdMergeData data)
        {
            // A file with the target name in the target directory counts as the predecessor, and
            // only its preview is read.
            string predecessorFilePath = Path.Combine(data.LxdTargetDirectory.FullName, data.TargetLxdFileName);
            if (!File.Exists(predecessorFilePath))
            {
                return;
            }
            LXD predecessor = new LXDReader().ReadPreview(predecessorFilePath);
            if (predecessor == null || predecessor.DescriptionInformation == null)
            {
                return;
            }
            // Keeping the predecessor's PDBID and creation time lets a new merge to the same
            // target continue that document's identity.
            if (!string.IsNullOrEmpty(predecessor.DescriptionInformation.PDBID))
            {
                data.BaseLxd.DescriptionInformation.PDBID = predecessor.DescriptionInformation.PDBID;
            }
            if (!string.IsNullOrEmpty(predecessor.DescriptionInformation.Creation))
            {
                data.BaseLxd.DescriptionInformation.Creation = predecessor.DescriptionInformation.Creation;
            }
            if (!string.IsNullOrEmpty(predecessor.DescriptionInformation.DocumentVersion))
            {
                Version predecessorVersion = predecessor.DescriptionInformation.TypedDocumentVersion;
                Version documentVersion = new Version(predecessorVersion.Major, predecessorVersion.Minor, Math.Max(predecessorVersion.Build, 0), predecessorVersion.Revision + 1);
                data.BaseLxd.DescriptionInformation.DocumentVersion = documentVersion.ToString();
            }
            // Every predecessor modification is copied, so the history grows by one entry per
            // merge.
            foreach (LXDModification modification in predecessor.DescriptionInformation.Modifications)
            {
                modification.CloneTo(data.BaseLxd.DescriptionInformation);
            }
        }

        private static string CreatePdbId(DateTime dateTime)
        {
            // Produces "PDB" followed by zero-padded day, month, four-digit year, 24-hour hour,
            // minute and second, the pattern ddMMyyyyHHmmss, 17 characters in all.
            return "PDB" +
                dateTime.Day.ToString("D2", CultureInfo.InvariantCulture) +
                dateTime.Month.ToString("D2", CultureInfo.InvariantCulture) +
                dateTime.Year.ToString("D4", CultureInfo.InvariantCulture) +
                dateTime.Hour.ToString("00", CultureInfo.InvariantCulture) +
                dateTime.Minute.ToString("00", CultureInfo.InvariantCulture) +
                dateTime.Second.ToString("00", CultureInfo.InvariantCulture);
        }

        private static string GetResultingVersion(IDescriptionDataFunctionsLog log, LxdMergeData data)
        {
            // Returns null without BaseLxdOriginalVersion, and the caller then keeps the current
            // version.
            if (data == null || data.BaseLxdOriginalVersion == null)
            {
                return null;
            }
            Version originalVersion = data.BaseLxdOriginalVersion;
            int minor = originalVersion.Minor;
            if (0 <= data.TaVersion && 255 >= data.TaVersion)
            {
                minor = originalVersion.Minor + data.TaVersion;
            }
            else
            {
                log.WriteLine("TAVersion '{0}' out of range 0..255", data.TaVersion);
            }
            return new Version(
                originalVersion.Major,
                minor,
                0 <= originalVersion.Build ? originalVersion.Build : 0,
                0 <= originalVersion.Revision ? originalVersion.Revision : 0).ToString();
        }

        #endregion

        #region string tables

        private static void MergeStringTables(IDescriptionDataFunctionsLog log, LxdMergeData data)
        {
            if (log == null)
            {
                throw new ArgumentNullException("log");
            }
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            log.WriteLine("Merging / updating string tables");
            // Only base cultures are processed; a TA string table for a culture the base lacks is
            // ignored.
            foreach (CultureInfo culture in data.BaseLxdStringTables.Keys)
            {
                log.WriteLine(string.Format(CultureInfo.InvariantCulture, "Updating string table for culture: {0}", culture));
                LXD stringTableLxd = data.BaseLxdStringTables[culture];

                if (data.TaLxdStringTables.ContainsKey(culture))
                {
                    LXD taStringTableLxd = data.TaLxdStringTables[culture];
                    int addedCount = 0;
                    int redefinedCount = 0;
                    foreach (LXDLocalizedElement taEntry in taStringTableLxd.StringTable.StringTableEntries)
                    {
                        // TA entries for RIDs of redefined base elements are skipped unless a bit
                        // text change recorded them; for recorded ones the base entry's text is
                        // replaced, or a new entry is added if the base has none.
                        if (data.RidsAndFallbackTextsOfAllRedefinitionElements.ContainsKey(taEntry.RID))
                        {
                            if (!data.RidsAndFallbackTextsOfReallyChangedTexts.ContainsKey(taEntry.RID))
                            {
                                continue;
                            }
                            LXDLocalizedElement baseEntry = null;
                            foreach (LXDLocalizedElement entry in stringTableLxd.StringTable.StringTableEntries)
                            {
                                if (taEntry.RID.Equals(entry.RID))
                                {
                                    baseEntry = entry;
                                    entry.CDATA = taEntry.CDATA;
                                    redefinedCount++;
                                    break;
                                }
                            }
                            if (baseEntry == null)
                            {
                                stringTableLxd.StringTable.AddStringTableEntry(taEntry.RID, taEntry.CDATA);
                                addedCount++;
                            }
                        }
                        else
                        {
                            // Every other TA entry is cloned in as new, which may add a second
                            // entry for a RID the base already has; RemoveTextDuplicates keeps
                            // only the first of them.
                            taEntry.CloneTo(stringTableLxd.StringTable);
                            addedCount++;
                        }
                    }
                    log.WriteLine("{0} string table entries added.", addedCount);
                    log.WriteLine("{0} string table entries redefined.", redefinedCount);
                }
                else
                {
                    log.WriteLine(string.Format(CultureInfo.InvariantCulture, "Missing string table for culture {0} in TA source data.", culture));
                }

                // Identity texts per culture follow the same rule as the main document, full text
                // before suffix form. In the suffix form the culture's own translation is
                // preferred over the main document's en-US text, and then its suffix is replaced.
                if (data.LxdMergeConfigData.ProductNameList.ContainsKey(culture))
                {
                    string rid = data.BaseLxd.Device.Identity.ProductNameElement.RID;
                    string productName = data.LxdMergeConfigData.ProductNameList[culture];
                    AddOrUpdateStringTableEntry(stringTableLxd.StringTable, rid, productName);
                    log.WriteLine("ProductName for culture {0} set to: {1}", culture, productName);
                }
                else if (data.LxdMergeConfigData.ProductNameSuffixList.ContainsKey(culture))
                {
                    string rid = data.BaseLxd.Device.Identity.ProductNameElement.RID;
                    string productName = data.BaseLxd.Device.Identity.ProductNameElement.CDATA;
                    if (stringTableLxd.StringTable.Contains(rid))
                    {
                        productName = stringTableLxd.StringTable.GetString(rid);
                    }
                    productName = RemoveSuffix(productName) + SuffixSeparator + data.LxdMergeConfigData.ProductNameSuffixList[culture];
                    AddOrUpdateStringTableEntry(stringTableLxd.StringTable, rid, productName);
                    log.WriteLine("ProductName for culture {0} set to: {1}", culture, productName);
                }

                if (data.LxdMergeConfigData.ProductInfoTextList.ContainsKey(culture))
                {
                    string rid = data.BaseLxd.Device.Identity.ProductInfoTextElement.RID;
                    string productInfoText = data.LxdMergeConfigData.ProductInfoTextList[culture];
                    AddOrUpdateStringTableEntry(stringTableLxd.StringTable, rid, productInfoText);
                    log.WriteLine("ProductInfoText for culture {0} set to: {1}", culture, productInfoText);
                }
                else if (data.LxdMergeConfigData.ProductInfoTextSuffixList.ContainsKey(culture))
                {
                    string rid = data.BaseLxd.Device.Identity.ProductInfoTextElement.RID;
                    string productInfoText = data.BaseLxd.Device.Identity.ProductInfoTextElement.CDATA;
                    if (stringTableLxd.StringTable.Contains(rid))
                    {
                        productInfoText = stringTableLxd.StringTable.GetString(rid);
                    }
                    productInfoText = RemoveSuffix(productInfoText) + SuffixSeparator + data.LxdMergeConfigData.ProductInfoTextSuffixList[culture];
                    AddOrUpdateStringTableEntry(stringTableLxd.StringTable, rid, productInfoText);
                    log.WriteLine("ProductInfoText for culture {0} set to: {1}", culture, productInfoText);
                }

                // Each select text added or reused in 0x1018:2 gets a culture text: the full text,
                // or the existing translation (else the en-US CDATA) with its suffix replaced. A
                // culture in neither list leaves the entry unchanged.
                if (data.TaRelatedLxdSelectTextsOf1018Sub2 != null)
                {
                    foreach (LXDSelectText selectText in data.TaRelatedLxdSelectTextsOf1018Sub2)
                    {
                        if (data.LxdMergeConfigData.SelectTextFor1018Sub2List.ContainsKey(culture))
                        {
                            string text = data.LxdMergeConfigData.SelectTextFor1018Sub2List[culture];
                            AddOrUpdateStringTableEntry(stringTableLxd.StringTable, selectText.RID, text);
                            log.WriteLine("ProductCode related SelectText in 0x1018:2 for culture {0} set to: {1}", culture, text);
                        }
                        else if (data.LxdMergeConfigData.SelectTextFor1018Sub2SuffixList.ContainsKey(culture))
                        {
                            string rid = selectText.RID;
                            string text = selectText.CDATA;
                            if (stringTableLxd.StringTable.Contains(rid))
                            {
                                text = stringTableLxd.StringTable.GetString(rid);
                            }
                            text = RemoveSuffix(text) + SuffixSeparator + data.LxdMergeConfigData.SelectTextFor1018Sub2SuffixList[culture];
                            AddOrUpdateStringTableEntry(stringTableLxd.StringTable, rid, text);
                            log.WriteLine("ProductCode related SelectText in 0x1018:2 for culture {0} set to: {1}", culture, text);
                        }
                    }
                }

                // 0x4000 is handled only when UpdateObject4000 created an entry, which also needs
                // a TA number below 100.
                if (data.TaNumber < 100 && data.TaRelatedLxdSelectTextOf4000 != null)
                {
                    if (data.LxdMergeConfigData != null && data.LxdMergeConfigData.SelectTextFor4000List != null && data.LxdMergeConfigData.SelectTextFor4000List.ContainsKey(culture))
                    {
                        string text = data.LxdMergeConfigData.SelectTextFor4000List[culture];
                        AddOrUpdateStringTableEntry(stringTableLxd.StringTable, data.TaRelatedLxdSelectTextOf4000.RID, text);
                        log.WriteLine("TA related SelectText in 0x4000 for culture {0} set to: {1}", culture, text);
                    }
                    else
                    {
                        log.WriteLine(string.Format(CultureInfo.InvariantCulture, "Missing select text definition for value {0} in 0x4000 for culture {1}.", data.TaNumber, culture));
                    }
                }

                // 0x2013:1 receives a translation only where one is configured for this culture.
                if (data.TaRelatedLxdSelectTextOf2013Sub1 != null && data.LxdMergeConfigData.SelectTextFor2013Sub1List.ContainsKey(culture))
                {
                    string text = data.LxdMergeConfigData.SelectTextFor2013Sub1List[culture];
                    AddOrUpdateStringTableEntry(stringTableLxd.StringTable, data.TaRelatedLxdSelectTextOf2013Sub1.RID, text);
                    log.WriteLine("TA related SelectText in 0x2013:1 for culture {0} set to: {1}", culture, text);
                }

                stringTableLxd.DescriptionInformation.Creation = DateTime.Now.ToString(new DateTimeFormatInfo().SortableDateTimePattern, CultureInfo.InvariantCulture);
                stringTableLxd.DescriptionInformation.DocumentVersion = "1.0.0.0";
                LXDModification modification = stringTableLxd.DescriptionInformation.CreateChild<LXDModification>();
                modification.DateTime = stringTableLxd.DescriptionInformation.Creation;
                modification.CDATA = MergeModificationText + Environment.MachineName;
                stringTableLxd.DescriptionInformation.SortChildElements();
                // Duplicates are removed after all updates, so entries added by
                // AddOrUpdateStringTableEntry are included.
                stringTableLxd = RemoveTextDuplicates(stringTableLxd);

                string filePath = GetTempStringTableFilePath(data, culture, ".lxd");
                log.WriteLine("Writing string table document to: ");
                log.WriteLine(filePath);
                LXDWriter writer = new LXDWriter();
                try
                {
                    writer.Write(stringTableLxd, filePath, stringTableLxd.Culture);
                }
                catch (Exception ex)
                {
                    throw new DescriptionDataFunctionException("Error while writing " + filePath, ex);
                }
                log.WriteLine("OK");
                log.WriteLine(string.Empty);
            }
        }

        private static LXD RemoveTextDuplicates(LXD stringTableLxd)
        {
            if (stringTableLxd?.StringTable?.StringTableEntries == null)
            {
                return stringTableLxd;
            }
            if (stringTableLxd.StringTable.StringTableEntries.Count == 0)
            {
                return stringTableLxd;
            }
            // Keeps the first entry for each RID hash code in enumeration order and removes the
            // later ones. Removal happens after the loop because the entry collection is being
            // enumerated.
            List<int> ridHashCodes = new List<int>();
            List<LXDLocalizedElement> duplicates = new List<LXDLocalizedElement>();
            foreach (LXDLocalizedElement entry in stringTableLxd.StringTable.StringTableEntries)
            {
                int ridHashCode = entry.RID.GetHashCode();
                if (ridHashCodes.Contains(ridHashCode))
                {
                    duplicates.Add(entry);
                }
                else
                {
                    ridHashCodes.Add(ridHashCode);
                }
            }
            foreach (LXDLocalizedElement duplicate in duplicates)
            {
                stringTableLxd.StringTable.RemoveChild(duplicate);
            }
            return stringTableLxd;
        }

        private static void MergeShortTextStringTables(IDescriptionDataFunctionsLog log, LxdMergeData data)
        {
            if (log == null)
            {
                throw new ArgumentNullException("log");
            }
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            // Runs for every base short text culture even without TA data, so each base short text
            // table is written into the temporary structure.
            foreach (CultureInfo culture in data.BaseLxdShortTextStringTables.Keys)
            {
                log.WriteLine(string.Format(CultureInfo.InvariantCulture, "Updating short text string table for culture: {0}", culture));
                LXD shortTextStringTableLxd = data.BaseLxdShortTextStringTables[culture];
                if (data.TaLxdShortTextStringTables.ContainsKey(culture))
                {
                    LXD taShortTextStringTableLxd = data.TaLxdShortTextStringTables[culture];
                    // TA entries are added through AddStringTableEntry, with no check against RIDs
                    // already in the base table.
                    if (taShortTextStringTableLxd?.StringTable?.StringTableEntries != null)
                    {
                        foreach (LXDLocalizedElement taEntry in taShortTextStringTableLxd.StringTable.StringTableEntries)
                        {
                            shortTextStringTableLxd.StringTable.AddStringTableEntry(taEntry.RID, taEntry.CDATA);
                        }
                        log.WriteLine("{0} short text string table entries added.", taShortTextStringTableLxd.StringTable.StringTableEntries.Count);
                    }
                    else
                    {
                        log.WriteLine(string.Format(CultureInfo.InvariantCulture, "Incomplete data for merging short text string table for culture {0} in TA source data.", culture));
                    }
                }
                else
                {
                    log.WriteLine(string.Format(CultureInfo.InvariantCulture, "Missing short text string table for culture {0} in TA source data.", culture));
                }

                string filePath = GetTempStringTableFilePath(data, culture, ".ShortTxt.lxd");
                log.WriteLine("Writing short text string table document to: ");
                log.WriteLine(filePath);
                LXDWriter writer = new LXDWriter();
                try
                {
                    writer.Write(shortTextStringTableLxd, filePath, shortTextStringTableLxd.Culture);
                }
                catch (Exception ex)
                {
                    throw new DescriptionDataFunctionException("Error while writing " + filePath, ex);
                }
                log.WriteLine("OK");
                log.WriteLine(string.Empty);
            }
        }

        private static string GetTempStringTableFilePath(LxdMergeData data, CultureInfo culture, string extension)
        {
            // The string table paths depend on TempLxdMainDocumentFilePath and TargetLxdFileName,
            // so MergeMainDocument must have run first.
            string tempLxdDirectory = Path.GetDirectoryName(data.TempLxdMainDocumentFilePath);
            if (tempLxdDirectory == null)
            {
                throw new DescriptionDataFunctionException("Error while determining temporary LXD directory.");
            }
            // String tables are placed in a per-culture subfolder, named "<target
            // name>.<culture><extension>". Example: "Lanrovel_X_0102.de-DE.lxd".
            string cultureDirectory = Path.Combine(tempLxdDirectory, culture.ToString());
            if (!Directory.Exists(cultureDirectory))
            {
                Directory.CreateDirectory(cultureDirectory);
            }
            string filePath = Path.Combine(cultureDirectory, Path.GetFileNameWithoutExtension(data.TargetLxdFileName) + "." + culture + extension);
            // An old file at the path is deleted so that the writer starts from nothing.
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
            return filePath;
        }

        private static void AddOrUpdateStringTableEntry(LXDStringTable lxdStringTable, string rid, string text)
        {
            // Removes the first entry with this RID, if there is one, then adds a new entry, so
            // the RID carries the given text; further entries with the same RID are left in place.
            if (lxdStringTable.Contains(rid))
            {
                LXDLocalizedElement existingEntry = null;
                foreach (LXDLocalizedElement entry in lxdStringTable.StringTableEntries)
                {
                    if (entry.RID.Equals(rid))
                    {
                        existingEntry = entry;
                        break;
                    }
                }
                if (existingEntry != null)
                {
                    lxdStringTable.RemoveChild(existingEntry);
                }
            }
            lxdStringTable.AddStringTableEntry(rid, text);
        }

        private static string RemoveSuffix(string text)
        {
            // Cuts at the first " - " and trims: "Drive - Basic - X" becomes "Drive". Text without
            // the separator is returned unchanged, and a base text that itself contains " - "
            // loses everything after it.
            if (text.Contains(SuffixSeparator))
            {
                int separatorPosition = text.IndexOf(SuffixSeparator, StringComparison.Ordinal);
                return text.Substring(0, separatorPosition).Trim();
            }
            return text;
        }

        #endregion

        #region configuration data

        private static void ReadLxdMergeConfigData(IDescriptionDataFunctionsLog log, LxdMergeData data, XmlDocument xmlDocument)
        {
            if (data.LxdMergeConfigData != null)
            {
                log.WriteLine("LXD merge configuration data already known.");
                log.WriteLine("Reading skipped.");
                log.WriteLine("OK");
                log.WriteLine("");
                return;
            }
            if (xmlDocument.DocumentElement == null)
            {
                throw new DescriptionDataFunctionException("Missing root element in package configuration file");
            }
            data.LxdMergeConfigData = new LxdMergeConfigData();
            // String arguments are read first, because every culture text and the vendor name are
            // formatted with them.
            object[] stringArguments = ReadStringArguments(log, xmlDocument);
            // The Lxd element must be a direct child of the root element.
            XmlElement lxdElement = xmlDocument.DocumentElement.SelectSingleNode("Lxd") as XmlElement;
            if (lxdElement == null)
            {
                throw new DescriptionDataFunctionException("Missing Lxd element in package configuration file");
            }

            // The TA and TAVersion attributes are optional and the fields keep their current
            // values when they are absent; a value that is present must parse as a non-negative
            // integer.
            string taNumberText = lxdElement.GetAttribute("TA");
            if (!string.IsNullOrEmpty(taNumberText))
            {
                if (!int.TryParse(taNumberText, out data.TaNumber))
                {
                    throw new DescriptionDataFunctionException("Error while parsing TA number in package configuration file");
                }
                if (0 > data.TaNumber)
                {
                    throw new DescriptionDataFunctionException("Invalid TA number in package configuration file");
                }
                log.WriteLine("TA number: {0}", data.TaNumber);
            }

            string taVersionText = lxdElement.GetAttribute("TAVersion");
            if (!string.IsNullOrEmpty(taVersionText))
            {
                if (!int.TryParse(taVersionText, out data.TaVersion))
                {
                    throw new DescriptionDataFunctionException("Error while parsing TA version in package configuration file");
                }
                if (0 > data.TaVersion)
                {
                    throw new DescriptionDataFunctionException("Invalid TA version in package configuration file");
                }
                log.WriteLine("TA version: {0}", data.TaVersion);
            }

            // Paths starting with "//" search the whole document, not only below Lxd, while
            // ProductName, ProductInfoText, their suffix forms and AdditionalFile are read only as
            // direct children of Lxd. When such elements exist, one of them must be for en-US.
            XmlNodeList nodes = lxdElement.SelectNodes("//SelectTextFor1018Sub2");
            if (nodes != null && 0 < nodes.Count)
            {
                if (!ReadCultureSpecificTexts(log, nodes, "SelectTextFor1018Sub2", stringArguments, data.LxdMergeConfigData.SelectTextFor1018Sub2List))
                {
                    throw new DescriptionDataFunctionException("Missing SelectTextFor1018Sub2 for culture " + LXD.CiEnUs);
                }
            }

            nodes = lxdElement.SelectNodes("//SelectTextFor1018Sub2Suffix");
            if (nodes != null && 0 < nodes.Count)
            {
                if (!ReadCultureSpecificTexts(log, nodes, "SelectTextFor1018Sub2Suffix", stringArguments, data.LxdMergeConfigData.SelectTextFor1018Sub2SuffixList))
                {
                    throw new DescriptionDataFunctionException("Missing SelectTextFor1018Sub2Suffix for culture " + LXD.CiEnUs);
                }
            }

            // The product name needs an en-US entry in the full form or the suffix form; either
            // one is enough, and both may be given.
            bool productNameFallbackDefined = false;
            nodes = lxdElement.SelectNodes("ProductNameSuffix");
            if (nodes != null && ReadCultureSpecificTexts(log, nodes, "ProductNameSuffix", stringArguments, data.LxdMergeConfigData.ProductNameSuffixList))
            {
                productNameFallbackDefined = true;
            }
            nodes = lxdElement.SelectNodes("ProductName");
            if (nodes != null && ReadCultureSpecificTexts(log, nodes, "ProductName", stringArguments, data.LxdMergeConfigData.ProductNameList))
            {
                productNameFallbackDefined = true;
            }
            if (!productNameFallbackDefined)
            {
                throw new DescriptionDataFunctionException(string.Format(CultureInfo.InvariantCulture, "Package configuration file does not contain a definition how to set fallback product name for culture {0}!", LXD.CiEnUs));
            }

            bool productInfoTextFallbackDefined = false;
            nodes = lxdElement.SelectNodes("ProductInfoTextSuffix");
            if (nodes != null && ReadCultureSpecificTexts(log, nodes, "ProductInfoTextSuffix", stringArguments, data.LxdMergeConfigData.ProductInfoTextSuffixList))
            {
                productInfoTextFallbackDefined = true;
            }
            nodes = lxdElement.SelectNodes("ProductInfoText");
            if (nodes != null && ReadCultureSpecificTexts(log, nodes, "ProductInfoText", stringArguments, data.LxdMergeConfigData.ProductInfoTextList))
            {
                productInfoTextFallbackDefined = true;
            }
            if (!productInfoTextFallbackDefined)
            {
                throw new DescriptionDataFunctionException(string.Format(CultureInfo.InvariantCulture, "Package configuration file does not contain a definition how to set fallback product info text for culture {0}!", LXD.CiEnUs));
            }

            // Texts for 0x4000 are read only for TA numbers below 100, matching UpdateObject4000;
            // if they are missing, this is only logged.
            if (data.TaNumber < 100)
            {
                nodes = lxdElement.SelectNodes("//SelectTextFor4000");
                if (nodes == null || nodes.Count == 0)
                {
                    log.WriteLine("Missing or invalid entry for SelectTextFor4000");
                }
                else if (!ReadCultureSpecificTexts(log, nodes, "SelectTextFor4000", stringArguments, data.LxdMergeConfigData.SelectTextFor4000List))
                {
                    throw new DescriptionDataFunctionException("Missing SelectTextFor4000 for culture " + LXD.CiEnUs);
                }
            }

            // Takes the first VendorName anywhere in the document and formats it with the string
            // arguments if any exist.
            XmlNode vendorNameNode = lxdElement.SelectSingleNode("//VendorName");
            if (vendorNameNode != null)
            {
                XmlElement vendorNameElement = vendorNameNode as XmlElement;
                if (vendorNameElement == null)
                {
                    throw new DescriptionDataFunctionException("Invalid VendorName in package configuration file");
                }
                string vendorName = vendorNameElement.InnerText;
                if (stringArguments.Length != 0)
                {
                    vendorName = string.Format(CultureInfo.InvariantCulture, vendorNameElement.InnerText, stringArguments);
                }
                data.LxdMergeConfigData.VendorName = vendorName;
            }

            nodes = lxdElement.SelectNodes("//SelectTextFor2013Sub1");
            if (nodes != null && 0 < nodes.Count)
            {
                if (!ReadCultureSpecificTexts(log, nodes, "SelectTextFor2013Sub1", stringArguments, data.LxdMergeConfigData.SelectTextFor2013Sub1List))
                {
                    throw new DescriptionDataFunctionException("Missing SelectTextFor2013Sub1 for culture " + LXD.CiEnUs);
                }
            }

            // AdditionalFile elements without a Path are skipped, relative paths resolve against
            // the current working directory, and a missing file aborts the merge.
            nodes = lxdElement.SelectNodes("AdditionalFile");
            if (nodes != null)
            {
                foreach (object node in nodes)
                {
                    XmlElement additionalFileElement = node as XmlElement;
                    if (additionalFileElement == null)
                    {
                        throw new DescriptionDataFunctionException("Invalid AdditionalFile in package configration file");
                    }
                    string path = additionalFileElement.GetAttribute("Path");
                    if (string.IsNullOrEmpty(path))
                    {
                        continue;
                    }
                    FileInfo additionalFile = new FileInfo(path);
                    if (!additionalFile.Exists)
                    {
                        throw new DescriptionDataFunctionException("File not found: " + additionalFile.FullName);
                    }
                    data.LxdMergeConfigData.AdditionalFilesForLxdDefinedByConfig.Add(additionalFile);
                    log.WriteLine(string.Format(CultureInfo.InvariantCulture, "Additional file for LXD file structure: {0}", additionalFile.FullName));
                }
            }
        }

        /// ------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Reads culture specific texts of the given elements
        /// </summary>
        /// <returns>true if a text for the fallback culture (en-US) has been read</returns>
        /// ------------------------------------------------------------------------------------------------------------
        private static bool ReadCultureSpecificTexts(IDescriptionDataFunctionsLog log, XmlNodeList nodes, string elementName, object[] stringArguments, IDictionary<CultureInfo, string> texts)
        {
            bool fallbackCultureFound = false;
            foreach (object node in nodes)
            {
                XmlElement element = node as XmlElement;
                if (element == null)
                {
                    throw new DescriptionDataFunctionException("Invalid " + elementName + " in package configuration file");
                }
                string cultureName = element.GetAttribute("Culture");
                if (string.IsNullOrEmpty(cultureName))
                {
                    throw new DescriptionDataFunctionException("Invalid or missing Culture attribute for " + elementName + " element in package configuration file");
                }
                // new CultureInfo(name, false) throws CultureNotFoundException for unknown names;
                // false turns off user overrides of culture settings.
                CultureInfo culture = new CultureInfo(cultureName, false);
                if (culture.Equals(LXD.CiEnUs))
                {
                    fallbackCultureFound = true;
                }
                string text = element.InnerText;
                // With string arguments present, the text is a format string: argument 0 "Pro"
                // turns "Drive {0}" into "Drive Pro", and literal braces must be doubled. Without
                // arguments the text is used verbatim.
                if (stringArguments.Length != 0)
                {
                    text = string.Format(CultureInfo.InvariantCulture, element.InnerText, stringArguments);
                }
                // IDictionary.Add throws ArgumentException if the same culture appears twice for
                // this element.
                texts.Add(culture, text);
                log.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1}: {2}", elementName, culture, text));
            }
            return fallbackCultureFound;
        }

        private static object[] ReadStringArguments(IDescriptionDataFunctionsLog log, XmlDocument xmlDocument)
        {
            log.WriteLine("Reading string arguments from config file");
            if (xmlDocument == null || xmlDocument.DocumentElement == null)
            {
                return new object[0];
            }
            Dictionary<int, string> stringArguments = new Dictionary<int, string>();
            XmlNodeList nodes = xmlDocument.DocumentElement.SelectNodes("StringArgument");
            if (nodes == null || nodes.Count == 0)
            {
                return new object[0];
            }
            // Elements that are not XmlElement are skipped; a missing or non-integer Index
            // attribute aborts the merge.
            int maxIndex = -1;
            foreach (object node in nodes)
            {
                XmlElement element = node as XmlElement;
                if (element == null)
                {
                    continue;
                }
                int index;
                if (!int.TryParse(element.GetAttribute("Index"), out index))
                {
                    throw new DescriptionDataFunctionException("Error while parsing StringArgument in package configuration data file.");
                }
                if (stringArguments.ContainsKey(index))
                {
                    throw new DescriptionDataFunctionException(string.Format(CultureInfo.InvariantCulture, "Package configuration file contains multiple string arguments with index {0}.", index));
                }
                stringArguments.Add(index, element.InnerText);
                if (index > maxIndex)
                {
                    maxIndex = index;
                }
            }
            // Indices must be exactly 0 to n-1 with no gaps, and duplicates were rejected above.
            // Indices 0,1,2 pass, while 0,2 give a maximum of 2 against a count of 2 and fail, and
            // a lone -1 gives -1 against 1 and fails.
            if (maxIndex + 1 != stringArguments.Count)
            {
                throw new DescriptionDataFunctionException("Inconsistent string argument definition in package configuration file.");
            }
            object[] result = new object[0];
            if (0 < stringArguments.Count)
            {
                result = new object[stringArguments.Count];
                // Each argument lands at its own index, so argument i fills placeholder {i}.
                foreach (int index in stringArguments.Keys)
                {
                    result[index] = stringArguments[index];
                }
            }
            return result;
        }

        #endregion

        #region reporting

        internal static void ReportLxdFileStructureContent(IDescriptionDataFunctionsLog log, LXDFileStructure lxdFileStructure, string prefix)
        {
            // Writes each path of the structure on its own line with the prefix in front; both
            // source structures are reported with an empty prefix.
            log.WriteLine("{0}Main document: '{1}'", prefix, lxdFileStructure.MainDocumentPath);
            if (0 < lxdFileStructure.StringTablePathList.Count)
            {
                foreach (KeyValuePair<CultureInfo, string> entry in lxdFileStructure.StringTablePathList)
                {
                    log.WriteLine("{0}String table '{1}': '{2}'", prefix, entry.Key, entry.Value);
                }
            }
            if (0 < lxdFileStructure.SimpleTxtStringTablePathList.Count)
            {
                foreach (KeyValuePair<CultureInfo, string> entry in lxdFileStructure.SimpleTxtStringTablePathList)
                {
                    log.WriteLine("{0}Simple text string table '{1}': '{2}'", prefix, entry.Key, entry.Value);
                }
            }
            if (0 < lxdFileStructure.ShortTxtStringTablePathList.Count)
            {
                foreach (KeyValuePair<CultureInfo, string> entry in lxdFileStructure.ShortTxtStringTablePathList)
                {
                    log.WriteLine("{0}Short text string table '{1}': '{2}'", prefix, entry.Key, entry.Value);
                }
            }
            if (0 < lxdFileStructure.DataFilePathList.Count)
            {
                foreach (string dataFilePath in lxdFileStructure.DataFilePathList)
                {
                    log.WriteLine("{0}Data file: '{1}'", prefix, dataFilePath);
                }
            }
        }

        #endregion

        #region add and redefine data

        private static void DetermineAddAndRedefineData(IDescriptionDataFunctionsLog log, LxdMergeData data)
        {
            if (log == null)
            {
                throw new ArgumentNullException("log");
            }
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            if (data.BaseLxd == null || data.BaseLxd.Device == null || data.BaseLxd.Device.ObjectList == null)
            {
                throw new DescriptionDataFunctionException("Missing base lxd data for determining add and redefine data");
            }
            if (data.TaLxd == null || data.TaLxd.Application == null || data.TaLxd.Application.ObjectList == null)
            {
                throw new DescriptionDataFunctionException("Missing TA lxd data for determining add and redefine data");
            }

            // Classifies each TA object against the base by index. An absent object is added
            // whole, simple objects on both sides become a redefinition at subindex 0, record
            // objects on both sides are split into sub objects that are added or redefined, and
            // any other mix aborts.
            foreach (LXDObject taObject in data.TaLxd.Application.ObjectList.Objects)
            {
                LXDObject baseObject = data.BaseLxd.Device.ObjectList.GetObject(taObject.Index);
                if (baseObject == null)
                {
                    IndexId indexId = new IndexId(taObject.Index);
                    data.IndexIdsOfAddedObjects.Add(indexId);
                    log.WriteLine("TA wants to add: {0}", indexId);
                }
                else if (taObject.IsSimpleObject && baseObject.IsSimpleObject)
                {
                    IndexId indexId = new IndexId(taObject.Index, 0);
                    data.IndexIdsOfRedefinedSimpleObjects.Add(indexId);
                    log.WriteLine("TA wants to redefine: {0}", indexId);
                }
                else if (taObject.IsRecordObject && baseObject.IsRecordObject)
                {
                    foreach (LXDSingleRecordSubObject taSubObject in taObject.SubObjectRecord.SubObjects)
                    {
                        IndexId indexId = new IndexId(taObject.Index, taSubObject.SubIndex);
                        LXDSingleRecordSubObject baseSubObject = baseObject.SubObjectRecord.GetRecordSubObject(taSubObject.SubIndex);
                        if (baseSubObject == null)
                        {
                            data.IndexIdsOfAddedRecordSubObjects.Add(indexId);
                            log.WriteLine("TA wants to add record sub object: {0}", indexId);
                        }
                        else
                        {
                            data.IndexIdsOfRedefinedRecordSubObjects.Add(indexId);
                            log.WriteLine("TA wants to redefine record sub object: {0}", indexId);
                        }
                    }
                }
                else
                {
                    throw new DescriptionDataFunctionException(string.Format("Invalid combination of object structures for redefinition of 0x{0:X4}", taObject.Index));
                }
            }

            // The checks run only when something is redefined, and added objects and sub objects
            // are never checked against the lists. The permission check must come before
            // filtering, because it also has to see the entries that are only mirrored.
            if (0 < data.IndexIdsOfRedefinedSimpleObjects.Count || 0 < data.IndexIdsOfRedefinedRecordSubObjects.Count)
            {
                CheckPermissibilityOfMirroringOrRedefine(data);
                FilterMirroredObjects(data);
            }
        }

        private static void DetermineRidsAndFallbackTexts(LXDElement lxdElement, Dictionary<string, string> ridsAndRelatedFallbackTexts)
        {
            if (lxdElement == null)
            {
                throw new ArgumentNullException("lxdElement");
            }
            if (ridsAndRelatedFallbackTexts == null)
            {
                throw new ArgumentNullException("ridsAndRelatedFallbackTexts");
            }
            // Walks the element tree depth first. A localized element contributes its RID and text
            // and its children are not visited, and the first text seen for a RID is kept.
            LXDLocalizedElement localizedElement = lxdElement as LXDLocalizedElement;
            if (localizedElement != null)
            {
                if (!ridsAndRelatedFallbackTexts.ContainsKey(localizedElement.RID))
                {
                    ridsAndRelatedFallbackTexts.Add(localizedElement.RID, localizedElement.CDATA);
                }
                return;
            }
            if (!lxdElement.HasChilds)
            {
                return;
            }
            for (int i = 0; i < lxdElement.ChildCount; i++)
            {
                DetermineRidsAndFallbackTexts(lxdElement.GetChild(i), ridsAndRelatedFallbackTexts);
            }
        }

        private static void FilterMirroredObjects(LxdMergeData data)
        {
            // Keeps only ids listed in PermittedRedefines. The others passed the permission check
            // as mirrors and are dropped here, so MergeObjects leaves their base definition
            // unchanged: 0x6041 is dropped, while 0x6040 is kept and redefined.
            List<IndexId> redefinedSimpleObjects = new List<IndexId>();
            foreach (IndexId indexId in data.IndexIdsOfRedefinedSimpleObjects)
            {
                if (IsPermittedForRedefine(indexId))
                {
                    redefinedSimpleObjects.Add(indexId);
                }
            }
            data.IndexIdsOfRedefinedSimpleObjects = redefinedSimpleObjects;

            List<IndexId> redefinedRecordSubObjects = new List<IndexId>();
            foreach (IndexId indexId in data.IndexIdsOfRedefinedRecordSubObjects)
            {
                if (IsPermittedForRedefine(indexId))
                {
                    redefinedRecordSubObjects.Add(indexId);
                }
            }
            data.IndexIdsOfRedefinedRecordSubObjects = redefinedRecordSubObjects;
        }

        private static bool IsPermittedForRedefine(IndexId indexId)
        {
            // Matches on the index and the exact subindex, or on any subindex for an entry with
            // -1. Simple object ids carry subindex 0, so simple 0x6040 matches (0x6040, 0), and
            // record id 0x282A:4 matches its own entry.
            foreach (IndexId permittedIndexId in PermittedRedefines)
            {
                if (permittedIndexId.Index == indexId.Index && (permittedIndexId.SubIndex == indexId.SubIndex || -1 == permittedIndexId.SubIndex))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        // helpers
        #region LxdMergeFunctions.LxdErrorListChildElementComparer (private class)
        /// ------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// Class which compares two LXDElement instances of an error list
        /// so that errors are ordered by index and subindex and origins come last
        /// </summary>
        /// ------------------------------------------------------------------------------------------------------------
        internal class LxdErrorListChildElementComparer : IComparer<LXDElement>
        {
            #region IComparer<LXDElement> Members

            /// --------------------------------------------------------------------------------------------------------
            /// <summary>
            /// Compare method
            /// </summary>
            /// <param name="x">LXDElement</param>
            /// <param name="y">LXDElement</param>
            /// <returns>an integer value &gt; 0 if x &gt; y, an integer value &lt; 0 if x &lt; y, else 0</returns>
            /// --------------------------------------------------------------------------------------------------------
            public int Compare(LXDElement x, LXDElement y)
            {
                // Errors sort before origins. Two errors compare by the numeric parts of their
                // RIDs when both parse and otherwise by ordinal RID, origins compare by ordinal
                // ID, and any other pairing counts as equal.
                LXDError errorX = x as LXDError;
                if (errorX != null)
                {
                    LXDError errorY = y as LXDError;
                    if (errorY != null)
                    {
                        if (errorX.RID != null && errorY.RID != null)
                        {
                            // RIDs look like: Err_4111.7 where 4111 is converted to decimal value and 7 the subindex
                            if (errorX.RID.StartsWith("Err_") && errorX.RID.Contains(".") && 
                                errorY.RID.StartsWith("Err_") && errorY.RID.Contains("."))
                            {
                                int indexPosX = errorX.RID.IndexOf('.');
                                int indexPosY = errorY.RID.IndexOf('.');
                                // The dot must lie after "Err_" with at least one character
                                // between them, and it must not be the last character of the RID.
                                if (4 < indexPosX && 4 < indexPosY && indexPosX < errorX.RID.Length - 1 && indexPosY < errorY.RID.Length - 1)
                                {
                                    string sIndexX = errorX.RID.Substring(4, indexPosX - 4);
                                    string sSubIndexX = errorX.RID.Substring(indexPosX + 1);
                                    string sIndexY = errorY.RID.Substring(4, indexPosY - 4);
                                    string sSubIndexY = errorY.RID.Substring(indexPosY + 1);
                                    long indexX;
                                    long indexY;
                                    long subIndexX;
                                    long subIndexY;
                                    if (long.TryParse(sIndexX, out indexX) && long.TryParse(sIndexY, out indexY) && 
                                        long.TryParse(sSubIndexX, out subIndexX) &&  long.TryParse(sSubIndexY, out subIndexY))
                                    {
                                        // Numeric comparison puts "Err_512.10" before
                                        // "Err_4111.7", where ordinal comparison would put
                                        // "Err_4111.7" first; for equal indices the subindex
                                        // decides, so ".7" precedes ".10".
                                        int intermediateResult = indexX.CompareTo(indexY);
                                        if (intermediateResult != 0)
                                        {
                                            return intermediateResult;
                                        }
                                        else
                                        {
                                            return subIndexX.CompareTo(subIndexY);
                                        }
                                    }
                                }
                            }
                            if (errorX.RID == null || errorY.RID == null)
                            {
                                return 0;
                            }
                            // RIDs outside the pattern, or with parts that are not numbers, are
                            // compared ordinally.
                            return String.Compare(errorX.RID, errorY.RID, StringComparison.Ordinal);
                        }
                        // When either RID is null, non-negative Numbers decide; otherwise
                        // String.Compare places a null RID before any other.
                        if (0 <= errorX.Number && 0 <= errorY.Number)
                        {
                            return errorX.Number.CompareTo(errorY.Number);
                        }
                        return String.Compare(errorX.RID, errorY.RID, StringComparison.Ordinal);
                    }
                    // An error against an origin returns -1, so errors precede origins, and an
                    // error against any other element returns 0.
                    LXDOrigin originY = y as LXDOrigin;
                    if (null != originY)
                    {
                        return -1;
                    }
                    return 0;
                }
                LXDOrigin originX = x as LXDOrigin;
                if (null != originX)
                {
                    // An origin against an error returns 1, the mirror of the case above.
                    if (y is LXDError)
                    {
                        return 1;
                    }
                    LXDOrigin originY = y as LXDOrigin;
                    if (null != originY)
                    {
                        // Two origins are ordered by their IDs with ordinal comparison.
                        return String.Compare(originX.ID, originY.ID, StringComparison.Ordinal);
                    }
                    return 0;
                }
                return 0;
            }

            #endregion
        }
        #endregion
    }
}
