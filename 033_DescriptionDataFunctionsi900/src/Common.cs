/*
 * Produces plain-text reports about LDP files, packages and exported LXD file structures, decodes
 * encoded software types into numeric product codes, reads indexed string arguments from XML, and
 * deletes files that an updated LXD structure no longer has. ReportLdpContent and
 * ReportPackageContent export content into a throw-away GUID-named subdirectory of a caller-given
 * temp directory, report each exported file and then delete that subdirectory. When no existing
 * temp directory is given, they fall back to logging names only. ReportLdpContent hands each
 * exported structure to ReportLxdFileStructureContent, and each exported-file line carries size,
 * UTC write time and an MD5 hash from CalculateFileHash. All members are static, and
 * FileNameVersionFormatToBeUsed is a writable field shared by all callers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml;
using DescriptionDataFunctions.i900.Contracts;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Ldp;
using Lanrovel.Engineering.Lpk;
using DorsaVo;

namespace DescriptionDataFunctions.i900
{
    public static class Common
    {
        public enum FileNameVersionFormat
        {
            DezimalWith4OverallChars,
            HexdecimalWith8OverallCharsAndLeading0X
        }

        /// <summary>
        /// Writable static field, so a value set by one caller is seen by every other caller in the
        /// process; it starts as the hexadecimal member.
        /// </summary>
        public static FileNameVersionFormat FileNameVersionFormatToBeUsed = FileNameVersionFormat.HexdecimalWith8OverallCharsAndLeading0X;

        /// <summary>
        /// Cultures probed, in this order, when ReportPackageContent logs localized package names
        /// and display-node texts; a culture with no localized text is skipped.
        /// </summary>
        public static readonly System.Collections.ObjectModel.ReadOnlyCollection<CultureInfo> SupportedCultures =
            new System.Collections.ObjectModel.ReadOnlyCollection<CultureInfo>(new List<CultureInfo> {LXD.CiEnUs, LXD.CiDeDe});

        /// <summary>
        /// The '#' separator: GetProductCodeFromEncodedType checks for this character at positions
        /// 4 and 11 and also passes the array to String.Split.
        /// </summary>
        public static readonly char[] EncodedTypeSplitter = {'#'};

        /// <summary>
        /// Property name whose presence, with any non-null value, makes
        /// GetProductCodeFromEncodedType parse the third encoded-type component and report
        /// productCodeComplete as true.
        /// </summary>
        private const string ProductCodeComplete = "ProductCodeComplete";

        /// <summary>
        /// Opens the LDP read-only and logs its header fields, property bag, signature key id (or
        /// &lt;empty&gt;) and signatures before handling main documents; the LDP is closed only
        /// after all reporting steps have run.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
        public static void ReportLdpContent(IDescriptionDataFunctionsLog log, FileInfo ldpFile, DirectoryInfo tempDirectory)
        {
            var ldp = new LDP();
            ldp.Open(ldpFile.FullName, FileAccess.Read);

            log.WriteLine("ContentType: {0}", ldp.ContentType);
            log.WriteLine("Version: {0}", ldp.Version);
            log.WriteLine("Created: {0}", ldp.Created);
            log.WriteLine("Creator: {0}", ldp.Creator);
            log.WriteLine("Modified: {0}", ldp.Modified);
            log.WriteLine("LastModifiedBy: {0}", ldp.LastModifiedBy);

            if (null != ldp.PropertyBag)
            {
                foreach (var kv in ldp.PropertyBag)
                {
                    log.WriteLine("Property: {0} = {1}", kv.Key, kv.Value);
                }
            }

            if (!String.IsNullOrEmpty(ldp.SignatureKeyId))
            {
                log.WriteLine("Signature key id: {0}", ldp.SignatureKeyId);
            }
            else
            {
                log.WriteLine("Signature key id: <empty>");
            }

            if (null != ldp.Signatures)
            {
                foreach (var kv in ldp.Signatures)
                {
                    log.WriteLine("Signature: {0} - {1}", kv.Key, kv.Value);
                }
            }

            // Only a null list triggers the banner; an empty list takes the else branch, creates
            // and deletes the temp subdirectory, and logs nothing per document.
            if (null == ldp.GetMainDocumentNames())
            {
                log.WriteLine("=======================================================================================================================================");
                log.WriteLine("ATTENTION! LDP file does not contain any main documents. Check this!");
                log.WriteLine("=======================================================================================================================================");
            }
            else
            {
                DirectoryInfo tempLdpContentDir = null;

                if (null != tempDirectory)
                {
                    // Refresh updates the cached Exists value, so a directory created or removed
                    // after the DirectoryInfo was built is seen correctly; a null or missing temp
                    // directory leaves tempLdpContentDir null and switches to name-only logging.
                    tempDirectory.Refresh();
                    if (tempDirectory.Exists)
                    {
                        // A fresh GUID name keeps this call's export apart from other content in
                        // the temp directory, so the recursive delete below removes only what this
                        // call exported.
                        tempLdpContentDir = tempDirectory.CreateSubdirectory(Guid.NewGuid().ToString());
                        tempLdpContentDir.Create();
                    }
                }

                foreach (var mainLxdDocName in ldp.GetMainDocumentNames())
                {
                    if (null != tempLdpContentDir)
                    {
                        // Each main document is exported with its related files into the shared
                        // subdirectory and reported with an empty prefix.
                        LXDFileStructure lxdFileStructure = ldp.ExportLXDFileStructure(mainLxdDocName, tempLdpContentDir.FullName);

                        ReportLxdFileStructureContent(log, lxdFileStructure, string.Empty);
                    }
                    else
                    {
                        log.WriteLine("LXD file structure related to main document: {0}", mainLxdDocName);
                    }
                }

                if (null != tempLdpContentDir)
                {
                    // Recursive delete of all exported files, done once every main document has
                    // been reported.
                    tempLdpContentDir.Delete(true);
                }
            }
            ldp.Close();
        }

        /// <summary>
        /// Logs manifest id, version, content, package name and display-node text, then each
        /// localized variant found for SupportedCultures. Modules are handled like LDP main
        /// documents: exported through the package builder into a GUID subdirectory and reported
        /// with size, round-trip UTC write time and MD5 hash. Without an existing temp directory,
        /// each module gets name and version only, and a null or empty module list yields the
        /// warning banner.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
        public static void ReportPackageContent(IDescriptionDataFunctionsLog log, LPK package, DirectoryInfo tempDirectory)
        {
            log.WriteLine("Package Id: {0}", package.PackageManifest.Id);
            log.WriteLine("Package version: {0}", package.PackageManifest.Version);
            log.WriteLine("Content: {0}", package.PackageManifest.Content);
            log.WriteLine("Package name: {0}", package.PackageManifest.PackageName);
            foreach (var culture in SupportedCultures)
            {
                // GetLocalizedText is called twice per culture; a null result means no text for
                // that culture, and no line is logged.
                if (null != package.PackageManifest.PackageName.GetLocalizedText(culture))
                {
                    log.WriteLine("Package name {0}: {1}", culture, package.PackageManifest.PackageName.GetLocalizedText(culture));
                }
            }
            log.WriteLine("Display nodes: {0}", package.PackageManifest.DisplayNodesText.Text);
            foreach (var culture in SupportedCultures)
            {
                if (null != package.PackageManifest.DisplayNodesText.GetLocalizedText(culture))
                {
                    log.WriteLine("Display nodes {0}: {1}", culture, package.PackageManifest.DisplayNodesText.GetLocalizedText(culture));
                }
            }

            if (null == package.Modules || !package.Modules.Any())
            {
                log.WriteLine("=======================================================================================================================================");
                log.WriteLine("ATTENTION! Package does not contain modules. Check this!");
                log.WriteLine("=======================================================================================================================================");
            }
            else
            {
                DirectoryInfo tempPackageContentDir = null;

                if (null != tempDirectory)
                {
                    tempDirectory.Refresh();
                    if (tempDirectory.Exists)
                    {
                        tempPackageContentDir = tempDirectory.CreateSubdirectory(Guid.NewGuid().ToString());
                        tempPackageContentDir.Create();
                    }
                }

                foreach (var packageModule in package.Modules)
                {
                    if (null != tempPackageContentDir)
                    {
                        // ExportPackageModule writes the module out so that its size, write time
                        // and hash can be taken from the file it returns.
                        FileInfo tempExportPackageModuleFile = Les.PackageBuilder.ExportPackageModule(package, packageModule, tempPackageContentDir);

                        var reportPackageModuleInfo = string.Format(CultureInfo.InvariantCulture, "Package module: {0} / Version: {1} / Bytes: {2} / LastWriteTimeUtc: {3:O} / MD5 hash: {4}", packageModule.Name, packageModule.Version, tempExportPackageModuleFile.Length,
                                                                    tempExportPackageModuleFile.LastWriteTimeUtc, CalculateFileHash(tempExportPackageModuleFile));
                        log.WriteLine(reportPackageModuleInfo);
                    }
                    else
                    {
                        log.WriteLine("Package module: {0} / Version: {1}", packageModule.Name, packageModule.Version);
                    }
                }

                if (null != tempPackageContentDir)
                {
                    tempPackageContentDir.Delete(true);
                }
            }
        }

        /// <summary>
        /// Hashes the whole file content with MD5 and returns it in Base64; 16 hash bytes always
        /// give 24 characters. The hash object and the read stream are both disposed on return or
        /// exception.
        /// </summary>
        private static string CalculateFileHash(FileInfo file)
        {
            using (var md5 = MD5.Create())
            {
                using (var stream = file.OpenRead())
                {
                    return Convert.ToBase64String(md5.ComputeHash(stream));
                }
            }
        }

        /// <summary>
        /// Logs one line per file of an exported LXD structure: the main document, then each string
        /// table, each simple text string table and each data file, every line starting with
        /// prefix. The first three kinds are opened with LXDReader.ReadPreview to take their
        /// DocumentVersion; data files are only measured and hashed. A missing version is logged as
        /// an empty string.
        /// </summary>
        public static void ReportLxdFileStructureContent(IDescriptionDataFunctionsLog log, LXDFileStructure lxdFileStructure, string prefix)
        {
            var reader = new LXDReader();

            var mainDocumentInfo = new FileInfo(lxdFileStructure.MainDocumentPath);
            var mainDocumentLxdFile = reader.ReadPreview(mainDocumentInfo.FullName);
            var mainDocumentVersion = "";

            // The version is read only when the DocumentVersion attribute exists, so a document
            // lacking it logs an empty version.
            if (null != mainDocumentLxdFile.DescriptionInformation && mainDocumentLxdFile.DescriptionInformation.HasAttribute("DocumentVersion"))
            {
                mainDocumentVersion = mainDocumentLxdFile.DescriptionInformation.DocumentVersion;
            }

            var reportMainDocumentInfo = string.Format(CultureInfo.InvariantCulture, "{0}Main document: {1} / Version: {2} / Bytes: {3} / LastWriteTimeUtc: {4:O} / MD5 hash: {5}",
                                                       prefix, mainDocumentInfo.Name, mainDocumentVersion, mainDocumentInfo.Length, mainDocumentInfo.LastWriteTimeUtc, CalculateFileHash(mainDocumentInfo));
            log.WriteLine(reportMainDocumentInfo);

            if (0 < lxdFileStructure.StringTablePathList.Count)
            {
                foreach (var kv in lxdFileStructure.StringTablePathList)
                {
                    var stringTableFileInfo = new FileInfo(kv.Value);
                    var stringTableLxdFile = reader.ReadPreview(stringTableFileInfo.FullName);
                    var stringTableVersion = "";

                    if (null != stringTableLxdFile.DescriptionInformation && stringTableLxdFile.DescriptionInformation.HasAttribute("DocumentVersion"))
                    {
                        stringTableVersion = stringTableLxdFile.DescriptionInformation.DocumentVersion;
                    }

                    var reportStringTableInfo = string.Format(CultureInfo.InvariantCulture, "{0}String table document: {1} / Version: {2} / Bytes: {3} / LastWriteTimeUtc: {4:O} / MD5 hash: {5}",
                                                              prefix, stringTableFileInfo.Name, stringTableVersion, stringTableFileInfo.Length, stringTableFileInfo.LastWriteTimeUtc, CalculateFileHash(stringTableFileInfo));
                    log.WriteLine(reportStringTableInfo);
                }
            }

            if (0 < lxdFileStructure.SimpleTxtStringTablePathList.Count)
            {
                foreach (var kv in lxdFileStructure.SimpleTxtStringTablePathList)
                {
                    var simpleTxtStringTableFileInfo = new FileInfo(kv.Value);
                    var simpleTxtStringTableLxdFile = reader.ReadPreview(simpleTxtStringTableFileInfo.FullName);
                    var simpleTxtStringTableVersion = "";

                    // Unlike the string tables above, simple text tables are checked for a
                    // non-empty DocumentVersion value rather than for the attribute's presence.
                    if (null != simpleTxtStringTableLxdFile.DescriptionInformation && !String.IsNullOrEmpty(simpleTxtStringTableLxdFile.DescriptionInformation.DocumentVersion))
                    {
                        simpleTxtStringTableVersion = simpleTxtStringTableLxdFile.DescriptionInformation.DocumentVersion;
                    }

                    var reportSimpleTxtStringTableInfo = string.Format(CultureInfo.InvariantCulture, "{0}Simple text string table document: {1} / Version: {2} / Bytes: {3} / LastWriteTimeUtc: {4:O} / MD5 hash: {5}",
                                                                       prefix, simpleTxtStringTableFileInfo.Name, simpleTxtStringTableVersion, simpleTxtStringTableFileInfo.Length, simpleTxtStringTableFileInfo.LastWriteTimeUtc, CalculateFileHash(simpleTxtStringTableFileInfo));
                    log.WriteLine(reportSimpleTxtStringTableInfo);
                }
            }

            // Data files are plain paths, not keyed entries, and carry no version.
            if (0 < lxdFileStructure.DataFilePathList.Count)
            {
                foreach (var dataFile in lxdFileStructure.DataFilePathList)
                {
                    var dataFileInfo = new FileInfo(dataFile);
                    var reportDataFileInfo = string.Format(CultureInfo.InvariantCulture, "{0}Data file: {1} / Bytes: {2} / LastWriteTimeUtc: {3:O} / MD5 hash: {4}",
                                                           prefix, dataFileInfo.Name, dataFileInfo.Length, dataFileInfo.LastWriteTimeUtc, CalculateFileHash(dataFileInfo));
                    log.WriteLine(reportDataFileInfo);
                }
            }
        }

        /// <summary>
        /// Turns an EncodedType of the form 4 hex characters, '#', 6 binary digits, '#', rest into
        /// numbers. applicationNeutralPart is the hex value shifted left 6 plus the 6-bit value;
        /// u32CompletedEncodedType is that value shifted left 10 plus the decimal third part, which
        /// is parsed only when the ProductCodeComplete property is present and is 0 otherwise.
        /// Example: "00A1#101001#3" with the property gives 161&lt;&lt;6+41 = 10345 and
        /// 10345&lt;&lt;10+3 = 10593283; without the property it gives 10593280. Any malformed part
        /// returns false.
        /// </summary>
        public static bool GetProductCodeFromEncodedType(LXDLanrovelSoftwareIdentification lxdLanrovelSoftwareIdentification, out uint u32CompletedEncodedType, out uint applicationNeutralPart,
                                                         out bool productCodeComplete)
        {
            // The outputs start at zero or false, so early false returns hand back neutral values;
            // a failure while parsing the third part still leaves applicationNeutralPart and
            // productCodeComplete already set.
            u32CompletedEncodedType = 0;
            applicationNeutralPart = 0;
            productCodeComplete = false;

            // With '#' required at indices 4 and 11, at least 12 characters are needed; exactly 12
            // leaves an empty third part.
            if (12 > lxdLanrovelSoftwareIdentification.EncodedType.Length)
            {
                return false;
            }

            if (!(lxdLanrovelSoftwareIdentification.EncodedType[4].Equals(EncodedTypeSplitter[0]) && lxdLanrovelSoftwareIdentification.EncodedType[11].Equals(EncodedTypeSplitter[0])))
            {
                return false;
            }

            // Split 32 bit to three components
            // Component #1: 24 bit - Lanrovel SRNAT
            // Component #2: 6 bit - Lanrovel DCF (internally used to signal inter alia asynchronous operation)
            // Component #3: 2 bit - for the application neutral part: fixed 0; for the complete OS ready part: variant number

            var components = lxdLanrovelSoftwareIdentification.EncodedType.Split(EncodedTypeSplitter);
            // A '#' anywhere else adds components and is rejected here, so the second part is
            // exactly the 6 characters at indices 5 to 10.
            if (3 != components.Length)
            {
                return false;
            }

            // Lanrovel SRNAT
            uint lanrovelSrnat;
            // HexNumber accepts hex digits without a 0x prefix; four hex characters give at most
            // 0xFFFF.
            if (!UInt32.TryParse(components[0], NumberStyles.HexNumber, CultureSettings.InvariantSettings, out lanrovelSrnat))
            {
                return false;
            }

            // Lanrovel DCF
            uint lanrovelDcf = 0;
            // Builds the value most significant bit first: "101001" yields 1, 2, 5, 10, 20, 41.
            // Any character other than '0' or '1' fails the whole decode.
            for (var i = 0; i <= 5; i++)
            {
                lanrovelDcf = lanrovelDcf << 1;
                if (components[1][i] == '1')
                {
                    ++lanrovelDcf;
                }
                else if (components[1][i] != '0')
                {
                    return false;
                }
            }

            // With at most 16 bits from the first part, the result fits in 22 bits; for example,
            // 0xFFFF gives 0x3FFFC0 plus up to 63.
            applicationNeutralPart = (lanrovelSrnat << 6) + lanrovelDcf;

            uint productCodeRanking = 0;
            var productCodeCompleteValue = lxdLanrovelSoftwareIdentification.GetPropertyValue(ProductCodeComplete);
            // Only the presence of the property matters; its value is not examined.
            if (null != productCodeCompleteValue)
            {
                productCodeComplete = true;
                // NumberStyles.None allows decimal digits only, so a sign, whitespace or an empty
                // third part fails.
                if (!UInt32.TryParse(components[2], NumberStyles.None, CultureSettings.InvariantSettings, out productCodeRanking))
                {
                    return false;
                }
            }

            // The shift frees the low 10 bits for the ranking: a 22-bit neutral part shifted by 10
            // fills exactly 32 bits, and a ranking below 1024 leaves the upper bits untouched.
            u32CompletedEncodedType = (applicationNeutralPart << 10) + productCodeRanking;
            return true;
        }

        /// <summary>
        /// Collects the text of the root element's direct StringArgument children into an array
        /// ordered by their Index attribute, so the values can serve as positional format
        /// arguments. Indices must be distinct and cover 0..n-1: indices 2, 0, 1 in document order
        /// give [text0, text1, text2], while 0 and 2 alone fail the count check. A missing
        /// document, root or StringArgument element yields an empty array.
        /// </summary>
        public static object[] ReadStringArguments(XmlDocument xmlDocument)
        {
            if (null == xmlDocument || null == xmlDocument.DocumentElement)
            {
                return new object[0];
            }

            var indexToArgumentMapping = new Dictionary<int, string>();

            var xmlNodeList = xmlDocument.DocumentElement.SelectNodes("StringArgument");
            if (null == xmlNodeList || 0 == xmlNodeList.Count)
            {
                return new object[0];
            }

            var maximumIndexValue = -1;
            foreach (var node in xmlNodeList)
            {
                var element = node as XmlElement;
                if (null != element)
                {
                    int index;
                    // A missing Index attribute reads as an empty string and fails here too.
                    if (!int.TryParse(element.GetAttribute("Index"), out index))
                    {
                        throw new DescriptionDataFunctionException(string.Format(CultureInfo.InvariantCulture, "Error while parsing StringArgument in package configuration data file."));
                    }

                    if (indexToArgumentMapping.ContainsKey(index))
                    {
                        throw new DescriptionDataFunctionException(string.Format(CultureInfo.InvariantCulture, "Package configuration file contains multiple string arguments with index {0}.", index));
                    }

                    indexToArgumentMapping.Add(index, element.InnerText);
                    if (index > maximumIndexValue)
                    {
                        maximumIndexValue = index;
                    }
                }
            }

            // With distinct non-negative indices, the count equals the largest index plus one only
            // when no index is skipped: {0,1,2} gives 3 = 2+1, while {0,2} gives 2, not 3.
            if (maximumIndexValue + 1 != indexToArgumentMapping.Count)
            {
                throw new DescriptionDataFunctionException(string.Format(CultureInfo.InvariantCulture, "Inconsistent string argument definition in package configuration file."));
            }

            var result = new object[0];
            if (0 < indexToArgumentMapping.Count)
            {
                result = new object[indexToArgumentMapping.Count];
                // Dictionary order is not relied on; each value is placed at its own index.
                foreach (var index in indexToArgumentMapping.Keys)
                {
                    result[index] = indexToArgumentMapping[index];
                }
            }

            return result;
        }

        /// <summary>
        /// Deletes files of the existing target structure that the newly built temp structure
        /// lacks. These are string tables and simple text tables whose key is absent from the temp
        /// structure, and data files whose file name matches no temp data file name. Returns true
        /// when at least one delete was issued. Only disk files are removed; the passed structures'
        /// collections are left unchanged, so the existing structure still names the deleted paths.
        /// </summary>
        public static bool RemoveObsoleteElements(LXDFileStructure alreadyExistingTargetFileStructure, LXDFileStructure tempFileStructure)
        {
            var fileStructureHasChanged = false;

            // Remove obsolete strings?
            foreach (var alreadyExistingCulture in alreadyExistingTargetFileStructure.StringTablePathList.Keys)
            {
                if (!tempFileStructure.StringTablePathList.ContainsKey(alreadyExistingCulture))
                {
                    File.Delete(alreadyExistingTargetFileStructure.StringTablePathList[alreadyExistingCulture]);
                    fileStructureHasChanged = true;
                }
            }

            foreach (var alreadyExistingCulture in alreadyExistingTargetFileStructure.SimpleTxtStringTablePathList.Keys)
            {
                if (!tempFileStructure.SimpleTxtStringTablePathList.ContainsKey(alreadyExistingCulture))
                {
                    File.Delete(alreadyExistingTargetFileStructure.SimpleTxtStringTablePathList[alreadyExistingCulture]);
                    fileStructureHasChanged = true;
                }
            }

            // Remove obsolete data files?
            foreach (var alreadyExistingDataFile in alreadyExistingTargetFileStructure.DataFilePathList)
            {
                // Data files are matched by file name alone with ordinal, case-sensitive equality:
                // the same name in another folder counts as present, and a name differing only in
                // case counts as absent.
                var alreadyExistingDataFileName = Path.GetFileName(alreadyExistingDataFile);

                if (null != alreadyExistingDataFileName)
                {
                    var found = false;
                    foreach (var tempDataFile in tempFileStructure.DataFilePathList)
                    {
                        var tempDataFileName = Path.GetFileName(tempDataFile);
                        if ((null != tempDataFileName) && alreadyExistingDataFileName.Equals(tempDataFileName))
                        {
                            found = true;
                        }
                    }

                    if (!found)
                    {
                        File.Delete(alreadyExistingDataFile);
                        fileStructureHasChanged = true;
                    }
                }
            }

            return fileStructureHasChanged;
        }
    }
}
