/*
 * Reads a loader application archive from disk, works out which kind it is, and exposes its parsed
 * metadata through properties. The constructor first calls GetApplicationArchiveSubType to
 * classify the path by extension and content. It then branches. Classic .lfl archives and .lda
 * device applications both have ProjectExportList.xml parsed into ident, curve, file list,
 * parameter set, file and safety data. An .lfl archive that instead holds PlcDesignerExport or
 * RaldeRenNetExport folders becomes LfLExportFolder entries. Encrypted entries are opened through
 * GetStreamFromAbstractFile and turned into XML roots by GetXmlRootFromStream. Most failures set
 * HandlerState and HandlerErrorIndex instead of throwing, so callers read those after
 * construction.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationData.Contracts.Model;
using Lanrovel.Engineering.ApplicationData.Contracts.Services;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Lanrovel.Engineering.Compression.FileSystem;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Compression.FileSystem.Folder;
using Lanrovel.Engineering.Compression.FileSystem.Exceptions;
using Lanrovel.Engineering.Compression.Zip;
using Lanrovel.Engineering.Compression.Zip.Exceptions;

namespace Lanrovel.Implementations.ApplicationData
{
    /// <summary>
    /// All parsing happens in the constructor, so an instance is a snapshot of one archive. Which
    /// properties are filled depends on ArchiveSubType: ExportFolders only for LflIncludedFolders,
    /// and the ident, curve, file and safety data for LflClassic and Lda.
    /// </summary>
    internal class ApplicationArchiveHandler : IDisposable
    {
        // Defines file name of export folder content description
        const string ExportFolderContent = "ExportFolderContent.xml";

        /// <summary>
        /// Names of entries looked up inside the archive or the device application preview.
        /// Loader.pwd is read from the Safety folder in classic archives and opened by name in .lda
        /// previews.
        /// </summary>
        public const string ProjectExportList = "ProjectExportList.xml";
        public const string UserParXml = "UserPar.xml";
        public const string LoaderPwd = "Loader.pwd";

        // Export folder content description file
        private const int ExportFolderContentFileVersionMajor = 1;
        private const int ExportFolderContentFileVersionMinor = 0;

        /// <summary>
        /// Filled by ParseIdent from the children of the ProjectExportList.xml root, in both the
        /// classic and the Lda branch.
        /// </summary>
        public LfLIdent Ident { get; internal set; }
        public LfLFileListInfo FileListInfo { get; internal set; }
        public LfLParamSet ParamSet { get; internal set; }
        public LfLCurveData CurveData { get; internal set; }
        /// <summary>
        /// Holds the File entries of ProjectExportList.xml. Each entry gets empty SubFolder and
        /// StoreFolder strings and a Name that is required.
        /// </summary>
        public ReadOnlyCollection<LfLFile> FilesInProjectExportList { get; internal set; }

        /// <summary>
        /// True only when the preview reports safety files and a safety parameter checksum other
        /// than zero. Set only in the Lda branch.
        /// </summary>
        public bool LdaHasSocSafety { get; internal set; }
        /// <summary>
        /// Set only in the Lda branch, from the LoaderPwd node. When that branch does not reach
        /// ParseSafetyLoaderPwd, it keeps the bool default of false, even though the parser itself
        /// defaults to true.
        /// </summary>
        public bool UseLoaderPwd { get; internal set; }
        public ReadOnlyCollection<LfLSafety> SafetyFiles { get; internal set; }

        /// <summary>
        /// Raw bytes of Loader.pwd, read one at a time until the end of the stream. Set only in the
        /// Lda branch.
        /// </summary>
        public byte[] LdaLoaderPwd { get; internal set; }

        /// <summary>
        /// In classic archives this means Safety/Loader.pwd exists. In .lda files it means the
        /// preview returned a stream for Loader.pwd.
        /// </summary>
        public bool ContainsLoaderPassword { get; internal set; }

        public LfLSafeParam SafeParam { get; internal set; }

        /// <summary>
        /// Has one entry for each export folder whose ExportFolderContent.xml parsed. It stays null
        /// unless at least one folder parsed and neither parse failed.
        /// </summary>
        public ReadOnlyCollection<LfLExportFolder> ExportFolders { get; internal set; }
        /// <summary>
        /// HandlerState is the success flag and HandlerErrorIndex holds an LfLErrorMessage value
        /// cast to int. GetApplicationArchiveSubType sets them first, and the constructor branch
        /// may then overwrite them.
        /// </summary>
        public bool HandlerState { get; set; }
        public int HandlerErrorIndex { get; set; }
        public ApplicationArchiveSubType ArchiveSubType { get; internal set; }
        /// <summary>
        /// Copied from IDeviceApplicationPreview.EncodedType once an .lda preview opens.
        /// </summary>
        public string LdaEncodedType { get; private set; }

        public ApplicationArchiveHandler(string applicationArchive)
        {
            // Classification runs before the switch and may already set HandlerState to false. For
            // Undefined, the default case leaves that error in place.
            this.ArchiveSubType = this.GetApplicationArchiveSubType(applicationArchive);
            switch (this.ArchiveSubType)
            {
                case ApplicationArchiveSubType.LflIncludedFolders:
                    // The ZipArchive is built here without a try block. Detection has already
                    // opened the same path once successfully.
                    ZipArchive lflZip = new ZipArchive(new DiskFile(applicationArchive));
                    List<LfLExportFolder> exportFolders = new List<LfLExportFolder>();
                    // The PlcDesignerExport and RaldeRenNetExport folders are each optional. Each
                    // one that holds ExportFolderContent.xml adds one entry to ExportFolders, so
                    // the list has 0, 1 or 2 entries.
                    AbstractFolder srcFolders = lflZip.GetFolder("PlcDesignerExport");

                    // Each folder counts only if its ExportFolderContent.xml exists, can be
                    // decrypted and is well-formed XML. Otherwise it is skipped and adds no entry.
                    if (srcFolders != null && srcFolders.Exists)
                    {
                        AbstractFile srcFile = srcFolders.GetFile(ExportFolderContent);
                        if (srcFile != null && srcFile.Exists)
                        {
                            Stream exportFolderContentFile = GetStreamFromAbstractFile(lflZip, srcFile);
                            if (exportFolderContentFile != null)
                            {
                                XmlElement root = this.GetXmlRootFromStream(exportFolderContentFile);
                                if (root != null)
                                {
                                    try
                                    {
                                        LfLExportFolder factoryApp = ParseExportFolderContent("PlcDesignerExport", root);
                                        // The search is recursive (true), so files in subfolders
                                        // count as well. The description file itself is left out
                                        // of NumberOfFiles and SizeOfFiles. For example, two files
                                        // of 100 and 50 bytes plus ExportFolderContent.xml give a
                                        // count of 2 and a size of 150.
                                        AbstractFile[] filesInFactory = srcFolders.GetFiles(true);
                                        for (int i = 0; i < filesInFactory.Length; i++)
                                        {
                                            if (string.Compare(filesInFactory[i].Name, ExportFolderContent, StringComparison.OrdinalIgnoreCase) != 0)
                                            {
                                                factoryApp.NumberOfFiles += 1;
                                                factoryApp.SizeOfFiles += filesInFactory[i].Size;
                                            }
                                        }

                                        exportFolders.Add(factoryApp);
                                    }
                                    catch (ParserException)
                                    {
                                        this.HandlerState = false;
                                        this.HandlerErrorIndex = (int)LfLErrorMessage.ParserException;
                                        // This break leaves the whole switch, not just the try.
                                        // The RaldeRenNetExport folder is then never read, and
                                        // ExportFolders stays null.
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // Reached only when the PlcDesignerExport block did not break. The steps
                    // repeat for the second folder and append after any PlcDesignerExport entry.
                    AbstractFolder scopeFolders = lflZip.GetFolder("RaldeRenNetExport");
                    if (scopeFolders != null && scopeFolders.Exists)
                    {
                        AbstractFile srcFile = scopeFolders.GetFile(ExportFolderContent);
                        if (srcFile != null && srcFile.Exists)
                        {
                            Stream exportFolderContentFile = GetStreamFromAbstractFile(lflZip, srcFile);
                            if (exportFolderContentFile != null)
                            {
                                XmlElement root = this.GetXmlRootFromStream(exportFolderContentFile);
                                if (root != null)
                                {
                                    try
                                    {
                                        LfLExportFolder scopeApp = ParseExportFolderContent("RaldeRenNetExport", root);
                                        AbstractFile[] filesInScope = scopeFolders.GetFiles(true);
                                        for (int i = 0; i < filesInScope.Length; i++)
                                        {
                                            if (string.Compare(filesInScope[i].Name, ExportFolderContent, StringComparison.OrdinalIgnoreCase) != 0)
                                            {
                                                scopeApp.NumberOfFiles += 1;
                                                scopeApp.SizeOfFiles += filesInScope[i].Size;
                                            }
                                        }

                                        exportFolders.Add(scopeApp);
                                    }
                                    catch (ParserException)
                                    {
                                        this.HandlerState = false;
                                        this.HandlerErrorIndex = (int)LfLErrorMessage.ParserException;
                                        // As with the first folder, this leaves the switch, so an
                                        // entry already added for PlcDesignerExport is not
                                        // published and ExportFolders stays null.
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // An empty list means neither folder yielded a usable description, which is
                    // reported as a parser error rather than as missing data.
                    if (exportFolders.Count == 0)
                    {
                        this.HandlerState = false;
                        this.HandlerErrorIndex = (int)LfLErrorMessage.ParserException;
                    }
                    else
                    {
                        this.HandlerState = true;
                        this.HandlerErrorIndex = (int)LfLErrorMessage.NoError;
                        this.ExportFolders = new ReadOnlyCollection<LfLExportFolder>(exportFolders);
                    }

                    break;
                case ApplicationArchiveSubType.LflClassic:
                    ZipArchive TwoPwZip = new ZipArchive(new DiskFile(applicationArchive));
                    // If GetFile returns null, calling OpenRead on it inside
                    // GetStreamFromAbstractFile throws and is caught there, so the null-stream
                    // check below also covers a missing list.
                    AbstractFile exportFile = TwoPwZip.GetFile(ProjectExportList);
                    Stream exportStream = GetStreamFromAbstractFile(TwoPwZip, exportFile);
                    if (exportStream == null)
                    {
                        this.HandlerState = false;
                        this.HandlerErrorIndex = (int)LfLErrorMessage.ParserException;
                        break;
                    }

                    XmlElement exportRoot = this.GetXmlRootFromStream(exportStream);
                    if (exportRoot == null)
                    {
                        this.HandlerState = false;
                        this.HandlerErrorIndex = (int)LfLErrorMessage.ParserException;
                        break;
                    }

                    // ParseIdent runs outside the try block, so a ParserException from a
                    // non-integer Application Credit attribute is not turned into HandlerState
                    // here and leaves the constructor.
                    this.Ident = ParseIdent(exportRoot.ChildNodes);

                    try
                    {
                        this.CurveData = ParseCurveData(exportRoot.ChildNodes);
                        this.FileListInfo = ParseFileListInfo(exportRoot.ChildNodes);
                        this.ParamSet = ParseParamSet(exportRoot.ChildNodes);
                        this.FilesInProjectExportList = ParseFilesInProjectExportList(exportRoot.ChildNodes);
                        this.SafetyFiles = ParseSafety(exportRoot.ChildNodes);
                        // Only the existence of Safety/Loader.pwd is checked. Its bytes are not
                        // read in the classic branch, so LdaLoaderPwd stays null.
                        AbstractFolder safetyFolder = TwoPwZip.GetFolder("Safety");
                        if (safetyFolder != null && safetyFolder.Exists)
                        {
                            AbstractFile safetyFile = safetyFolder.GetFile(LoaderPwd);
                            if (safetyFile != null && safetyFile.Exists)
                            {
                                this.ContainsLoaderPassword = true;
                            }
                        }
                    }
                    catch (ParserException)
                    {
                        this.HandlerState = false;
                        this.HandlerErrorIndex = (int)LfLErrorMessage.ParserException;
                        break;
                    }

                    // Reached only when every parser above returned. Any ParserException has
                    // already broken out of the switch.
                    this.HandlerState = true;
                    this.HandlerErrorIndex = (int)LfLErrorMessage.NoError;

                    break;

                case ApplicationArchiveSubType.Lda:

                    // The manager comes from the service locator, and the preview is opened from
                    // the path itself rather than through the ZIP classes.
                    var deviceApplicationManager = SystemManager.GetService<IDeviceApplicationManager>();
                    IDeviceApplicationPreview preview = deviceApplicationManager.OpenPreview(new FileInfo(applicationArchive));
                    // No preview means nothing can be read. HandlerState keeps the value from
                    // detection, which does not set it for .lda, so it stays false.
                    if (preview == null)
                    {
                        break;
                    }

                    LdaEncodedType = preview.EncodedType;

                    //Load PM.ExportedCustomizedFiles

                    var projectExportListStream = deviceApplicationManager.OpenRead(preview, ProjectExportList, FileType.General);
                  #region ProjectExportList handling
                    // ProjectExportList.xml is optional in an .lda file. Without it the ident,
                    // curve, file list and safety properties stay null, and the safety block below
                    // still runs.
                    if (projectExportListStream != null)
                    {
                        XmlElement projectExportListRoot = this.GetXmlRootFromStream(projectExportListStream);
                        if (projectExportListRoot == null)
                        {
                            this.HandlerState = false;
                            this.HandlerErrorIndex = (int)LfLErrorMessage.ParserException;
                            break;
                        }

                        // As in the classic branch, ParseIdent sits outside the try, so its
                        // ParserException is not caught here.
                        this.Ident = ParseIdent(projectExportListRoot.ChildNodes);

                        try
                        {
                            this.CurveData = ParseCurveData(projectExportListRoot.ChildNodes);
                            this.FileListInfo = ParseFileListInfo(projectExportListRoot.ChildNodes);
                            this.ParamSet = ParseParamSet(projectExportListRoot.ChildNodes);
                            this.FilesInProjectExportList = ParseFilesInProjectExportList(projectExportListRoot.ChildNodes);
                            // Beyond the classic branch, .lda files also parse the LoaderPwd flag
                            // and the SafeParam node.
                            this.UseLoaderPwd = ParseSafetyLoaderPwd(projectExportListRoot.ChildNodes);
                            this.SafetyFiles = ParseSafety(projectExportListRoot.ChildNodes);
                            this.SafeParam = ParseSafeParam(projectExportListRoot.ChildNodes);

                            // The stream is closed only when all parsers succeed. A
                            // ParserException skips this call.
                            projectExportListStream.Close();
                        }
                        catch (ParserException)
                        {
                            this.HandlerState = false;
                            this.HandlerErrorIndex = (int)LfLErrorMessage.ParserException;
                            break;
                        }
                    }
                    #endregion

                    try
                    {
                        //Load PM.ExportedFactorySafety
                        this.LdaHasSocSafety = preview.HasSafetyFiles && preview.SafetyParameterChecksum != 0;
                        if (preview.HasSafetyFiles)
                        {
                            var pwdStream = deviceApplicationManager.OpenRead(preview, LoaderPwd, FileType.General);
                            if (pwdStream != null)
                            {
                                this.ContainsLoaderPassword = true;
                                List<byte> data = new List<byte>();
                                BinaryReader reader = new BinaryReader(pwdStream);
                                // The password file is read byte by byte until ReadByte throws
                                // EndOfStreamException, which marks the end of the data. An empty
                                // file yields an empty array, not null.
                                while (true)
                                {
                                    try
                                    {
                                        data.Add(reader.ReadByte());
                                    }
                                    catch (EndOfStreamException)
                                    {
                                        reader.Close();
                                        break;
                                    }
                                }
                                pwdStream.Close();
                                this.LdaLoaderPwd = data.ToArray();
                            }
                        }
                    }
                    catch (ItemDoesNotExistException)
                    {
                        // ignore
                    }

                    // Only HandlerState is set on this path. HandlerErrorIndex keeps whatever
                    // value it had before.
                    this.HandlerState = true;
 
                    break;


                default:
                    break;
            }
            ;
        }

        /// <summary>
        /// The checks run in a fixed order. First comes an empty path, then a missing file, then a
        /// file that cannot be opened as a ZIP archive, then a missing extension, and finally the
        /// extension itself. Each failure returns Undefined with NoData. Because the ZIP open comes
        /// before the extension switch, an .lda file also has to open as a ZIP archive to be
        /// classified.
        /// </summary>
        private ApplicationArchiveSubType GetApplicationArchiveSubType(string applicationArchive)
        {
            if (string.IsNullOrEmpty(applicationArchive))
            {
                this.HandlerState = false;
                this.HandlerErrorIndex = (int)LfLErrorMessage.NoData;
                return ApplicationArchiveSubType.Undefined;
            }

            FileInfo fileInfo = new FileInfo(applicationArchive);
            if (!fileInfo.Exists)
            {
                this.HandlerState = false;
                this.HandlerErrorIndex = (int)LfLErrorMessage.NoData;
                return ApplicationArchiveSubType.Undefined;
            }

            ZipArchive zipArchive;
            try
            {
                zipArchive = new ZipArchive(new DiskFile(applicationArchive));
            }
            catch (Exception)
            {
                this.HandlerState = false;
                this.HandlerErrorIndex = (int)LfLErrorMessage.NoData;
                return ApplicationArchiveSubType.Undefined;
            }

            if (string.IsNullOrEmpty(fileInfo.Extension))
            {
                this.HandlerState = false;
                this.HandlerErrorIndex = (int)LfLErrorMessage.NoData;
                return ApplicationArchiveSubType.Undefined;
            }

            // The extension is compared in lower case, so ".LFL" and ".Lda" match too. Any other
            // extension falls through to the Undefined result at the end.
            switch(fileInfo.Extension.ToLower())
            {
                case ".lfl":
                {
                    // Test passwords
                    if (!this.CheckZipPasswort(zipArchive, LorlatixLoaderApplicationData.OldPassword) || !this.CheckZipPasswort(zipArchive, LorlatixLoaderApplicationData.NewPassword))
                    {
                        this.HandlerState = false;
                        this.HandlerErrorIndex = (int)LfLErrorMessage.NoData;
                        return ApplicationArchiveSubType.Undefined;
                    }

                    // A root-level ProjectExportList.xml takes priority: an archive that holds it
                    // and an export folder is treated as LflClassic.
                    AbstractFile exportFile = zipArchive.GetFile(ProjectExportList);
                    if (exportFile != null && exportFile.Exists)
                    {
                        this.HandlerState = true;
                        return ApplicationArchiveSubType.LflClassic;
                    }
                    AbstractFolder factoryFolder = zipArchive.GetFolder("PlcDesignerExport");
                    if (factoryFolder != null && factoryFolder.Exists)
                    {
                        AbstractFile exportFolderContentFile = factoryFolder.GetFile(ExportFolderContent);
                        if (exportFolderContentFile != null && exportFolderContentFile.Exists)
                        {
                            this.HandlerState = true;
                            return ApplicationArchiveSubType.LflIncludedFolders;
                        }
                    }
                    AbstractFolder scopeFolder = zipArchive.GetFolder("RaldeRenNetExport");
                    if (scopeFolder != null && scopeFolder.Exists)
                    {
                        AbstractFile exportFolderContentFile = scopeFolder.GetFile(ExportFolderContent);
                        if (exportFolderContentFile != null && exportFolderContentFile.Exists)
                        {
                            this.HandlerState = true;
                            return ApplicationArchiveSubType.LflIncludedFolders;
                        }
                    }

                    this.HandlerState = false;
                    this.HandlerErrorIndex = (int)LfLErrorMessage.NoData;
                    return ApplicationArchiveSubType.Undefined;
                }
                case ".lda":
                {
                    // An .lda file is accepted on its extension alone. HandlerState is not set
                    // here, so it keeps its current value until the constructor's Lda branch sets
                    // it.
                    return ApplicationArchiveSubType.Lda;
                }
            }

            this.HandlerState = false;
            this.HandlerErrorIndex = (int)LfLErrorMessage.NoData;
            return ApplicationArchiveSubType.Undefined;
        }

        /// <summary>
        /// Sets the archive-wide DefaultDecryptionPassword and extracts every entry into a
        /// throwaway MemoryFolder. It returns true when extraction succeeds or fails only with
        /// InvalidDecryptionPasswordException, and false for any other ZipException. Exceptions
        /// that are not ZipException are not caught.
        /// </summary>
        private bool CheckZipPasswort(ZipArchive zip, string password)
        {
            try
            {
                // copy to memory and don't check overwrite
                MemoryFolder mem = new MemoryFolder();
                zip.DefaultDecryptionPassword = password;
                // Copying everything into memory forces each entry to be decrypted and read, which
                // is what surfaces the ZipException being tested.
                zip.CopyFilesTo(mem, false, true);
            }
            catch (ZipException zipException)
            {
                if (!(zipException is InvalidDecryptionPasswordException))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Nothing is released: the handler keeps no reference to the archives, previews or streams
        /// it opened, only parsed values and the password bytes.
        /// </summary>
        public void Dispose()
        {
        }

        #region Export list parsing
        /// <summary>
        /// Reads a FileVersion attribute of the form major.minor from the root. For example,
        /// "1.0.3" splits into three parts, and the first two give major 1 and minor 0. The loop
        /// stops at the first FileVersion whose first two parts both parse. The folder description
        /// itself is built afterwards by HandleExportFolder from the same root.
        /// </summary>
        private static LfLExportFolder ParseExportFolderContent(string source, XmlElement root)
        {
            if (root == null)
            {
                return null;
            }

            uint versionMajor = 0;
            uint versionMinor = 0;
            foreach (XmlAttribute attribute in root.Attributes)
            {
                if (attribute == null || string.IsNullOrEmpty(attribute.Name))
                {
                    continue;
                }

                try
                {
                    if (string.Compare(attribute.Name, "FileVersion", StringComparison.CurrentCultureIgnoreCase) == 0 && !string.IsNullOrEmpty(attribute.InnerText))
                    {
                        string[] versionParts = attribute.InnerText.Split('.');
                        if (versionParts.Length >= 2
                            && uint.TryParse(versionParts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out versionMajor)
                            && uint.TryParse(versionParts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out versionMinor))
                        {
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception while reading an attribute becomes a ParserException naming
                    // the section, the root element and the attribute, which the constructor maps
                    // to HandlerErrorIndex.
                    throw new ParserException("ExportFolderContent", root.Name, attribute.Name);
                }
            }

            return HandleExportFolder(source, root);
        }

        /// <summary>
        /// Name and Source are both set to the folder name passed in, such as PlcDesignerExport. An
        /// element without children returns with only those and an optional StorePath, leaving
        /// Ident, VisuIdent and Files unset.
        /// </summary>
        private static LfLExportFolder HandleExportFolder(string source, XmlNode exportFolder)
        {
            if (exportFolder == null)
            {
                return null;
            }

            LfLExportFolder folder = new LfLExportFolder { Source = source, Name = source };
            if (exportFolder.Attributes != null)
            {
                XmlAttribute storePath = exportFolder.Attributes["StorePath"];
                if (storePath != null)
                {
                    folder.StorePath = storePath.InnerText;
                }
            }

            if (!exportFolder.HasChildNodes)
            {
                return folder;
            }

            XmlNodeList childNodes = exportFolder.ChildNodes;
            // All three parsers scan the same direct children, each picking out its own element
            // names and ignoring the rest.
            folder.Ident = ParseIdent(childNodes);
            folder.VisuIdent = ParseVisuIdent(childNodes);
            folder.Files = ParseFiles(childNodes);
            return folder;
        }

        /// <summary>
        /// Scans only the direct children. Version nodes fill FirmwareVersion and
        /// ModuleSlot1Version, and a later Version overwrites an earlier one. The first Ident node
        /// fills the Ident fields. Each later Ident node becomes a CompatibleDataPair, but only
        /// when it has both a non-empty Firmware and a non-empty License. For example, Ident
        /// Firmware="A" License="B" followed by Ident Firmware="C" License="D" gives IdentFirmware
        /// "A" and one compatible pair, C and D.
        /// </summary>
        private static LfLIdent ParseIdent(XmlNodeList nodes)
        {
            LfLIdent ident = new LfLIdent();
            bool identFound = false;
            List<CompatibleDataPair> compatibleIdents = new List<CompatibleDataPair>();

            foreach (XmlNode node in nodes)
            {
                if (string.Compare(node.Name, "Version", StringComparison.OrdinalIgnoreCase) == 0 && node.Attributes != null)
                {
                    XmlAttribute attribute = node.Attributes["Firmware"];
                    if (attribute != null)
                    {
                        ident.FirmwareVersion = attribute.InnerText;
                    }
                    attribute = node.Attributes["ModuleSlot1"];
                    if (attribute != null)
                    {
                        ident.ModuleSlot1Version = attribute.InnerText;
                    }
                }

                if (string.Compare(node.Name, "Ident", StringComparison.OrdinalIgnoreCase) == 0 && node.Attributes != null)
                {
                    if (identFound)
                    {
                        // further ident entries describe compatible firmware/license pairs
                        XmlAttribute firmwareAttribute = node.Attributes["Firmware"];
                        string firmware = firmwareAttribute != null ? firmwareAttribute.InnerText : string.Empty;
                        XmlAttribute licenseAttribute = node.Attributes["License"];
                        string license = licenseAttribute != null ? licenseAttribute.InnerText : string.Empty;

                        if (!string.IsNullOrEmpty(firmware) && !string.IsNullOrEmpty(license))
                        {
                            compatibleIdents.Add(new CompatibleDataPair(firmware, license));
                        }
                        continue;
                    }

                    identFound = true;
                    XmlAttribute attribute = node.Attributes["Firmware"];
                    if (attribute != null)
                    {
                        ident.IdentFirmware = attribute.InnerText;
                    }
                    attribute = node.Attributes["ModuleSlot1"];
                    if (attribute != null)
                    {
                        ident.IdentModuleSlot1 = attribute.InnerText;
                    }
                    attribute = node.Attributes["ModuleSlot2"];
                    if (attribute != null)
                    {
                        ident.IdentModuleSlot2 = attribute.InnerText;
                    }
                    attribute = node.Attributes["MemoryModule"];
                    if (attribute != null)
                    {
                        ident.IdentMemoryModule = attribute.InnerText;
                    }
                    attribute = node.Attributes["SafetyModule"];
                    if (attribute != null)
                    {
                        ident.IdentSafetyModule = attribute.InnerText;
                    }
                    attribute = node.Attributes["License"];
                    if (attribute != null)
                    {
                        ident.IdentLicense = attribute.InnerText;
                    }
                }

                if (string.Compare(node.Name, "Application", StringComparison.OrdinalIgnoreCase) == 0 && node.Attributes != null)
                {
                    XmlAttribute credit = node.Attributes["Credit"];
                    if (credit != null)
                    {
                        ident.ApplicationCredit = ParseIntegerAttribute(credit, "Application", node.Name, "Credit");
                    }
                }
            }

            // CompatibleIdent is assigned only when at least one pair was found, so with none it
            // keeps the default from the LfLIdent constructor.
            if (compatibleIdents.Count > 0)
            {
                ident.CompatibleIdent = compatibleIdents;
            }

            return ident;
        }

        /// <summary>
        /// Only Display and Platform are read. If several VisuIdent nodes exist, each attribute
        /// takes the value from the last node that carries it.
        /// </summary>
        private static LfLVisuIdent ParseVisuIdent(XmlNodeList nodes)
        {
            LfLVisuIdent visuIdent = new LfLVisuIdent();
            foreach (XmlNode node in nodes)
            {
                if (string.Compare(node.Name, "VisuIdent", StringComparison.OrdinalIgnoreCase) == 0 && node.Attributes != null)
                {
                    XmlAttribute attribute = node.Attributes["Display"];
                    if (attribute != null)
                    {
                        visuIdent.Display = attribute.InnerText;
                    }
                    attribute = node.Attributes["Platform"];
                    if (attribute != null)
                    {
                        visuIdent.Platform = attribute.InnerText;
                    }
                }
            }

            return visuIdent;
        }

        /// <summary>
        /// Every File child becomes an entry in document order, with no required attributes, so a
        /// File element with no attributes adds an entry whose fields are all unset.
        /// </summary>
        private static ReadOnlyCollection<LfLFile> ParseFiles(XmlNodeList nodes)
        {
            List<LfLFile> files = new List<LfLFile>();
            foreach (XmlNode node in nodes)
            {
                LfLFile file = new LfLFile();
                if (string.Compare(node.Name, "File", StringComparison.OrdinalIgnoreCase) == 0 && node.Attributes != null)
                {
                    XmlAttribute attribute = node.Attributes["SubFolder"];
                    if (attribute != null)
                    {
                        file.SubFolder = attribute.InnerText;
                    }
                    attribute = node.Attributes["Name"];
                    if (attribute != null)
                    {
                        file.Name = attribute.InnerText;
                    }
                    attribute = node.Attributes["StoreFolder"];
                    if (attribute != null)
                    {
                        file.StoreFolder = attribute.InnerText;
                    }
                    attribute = node.Attributes["Comment"];
                    if (attribute != null)
                    {
                        file.Comment = attribute.InnerText;
                    }
                    files.Add(file);
                }
            }

            return new ReadOnlyCollection<LfLFile>(files);
        }

        /// <summary>
        /// ContainsCurveData becomes true as soon as any CurveData element with attributes appears,
        /// even one with no known attributes. The flags Password and MMdepend become true for any
        /// non-zero integer, for example "1" or "-1". A non-integer value throws ParserException.
        /// </summary>
        private static LfLCurveData ParseCurveData(XmlNodeList nodes)
        {
            LfLCurveData curveData = new LfLCurveData();
            foreach (XmlNode node in nodes)
            {
                if (string.Compare(node.Name, "CurveData", StringComparison.OrdinalIgnoreCase) != 0 || node.Attributes == null)
                {
                    continue;
                }

                curveData.ContainsCurveData = true;

                XmlAttribute attribute = node.Attributes["Password"];
                if (attribute != null)
                {
                    curveData.CurvePasswordDependend = ParseIntegerAttribute(attribute, "CurveData", node.Name, "Password") != 0;
                }
                attribute = node.Attributes["MMdepend"];
                if (attribute != null)
                {
                    curveData.CurveMemoryModuleDependend = ParseIntegerAttribute(attribute, "CurveData", node.Name, "MMdepend") != 0;
                }
                attribute = node.Attributes["MMSerialNumber"];
                if (attribute != null)
                {
                    curveData.CurveMemoryModuleSerialNumber = attribute.InnerText;
                }
                attribute = node.Attributes["FileGuid"];
                if (attribute != null)
                {
                    curveData.CurveFileGuid = attribute.InnerText;
                }
                attribute = node.Attributes["TimeStamp"];
                if (attribute != null)
                {
                    curveData.CurveTimeStamp = ParseIntegerAttribute(attribute, "CurveData", node.Name, "TimeStamp");
                }
                attribute = node.Attributes["MechanicaldataNumber"];
                if (attribute != null)
                {
                    curveData.CurveMechanicalDataNumber = ParseIntegerAttribute(attribute, "CurveData", node.Name, "MechanicaldataNumber");
                }
                attribute = node.Attributes["MechanicaldataName"];
                if (attribute != null)
                {
                    curveData.CurveMechanicalDataName = attribute.InnerText;
                }
                attribute = node.Attributes["MinMMLicence"];
                if (attribute != null)
                {
                    curveData.CurveMinMemoryModuleLicence = ParseIntegerAttribute(attribute, "CurveData", node.Name, "MinMMLicence");
                }
            }

            return curveData;
        }

        /// <summary>
        /// ApplName is taken as text and NumberOfFiles must be an integer. This is the count
        /// declared in the list, not one computed from the archive.
        /// </summary>
        private static LfLFileListInfo ParseFileListInfo(XmlNodeList nodes)
        {
            LfLFileListInfo fileListInfo = new LfLFileListInfo();
            foreach (XmlNode node in nodes)
            {
                if (string.Compare(node.Name, "FileListInfo", StringComparison.OrdinalIgnoreCase) == 0 && node.Attributes != null)
                {
                    XmlAttribute attribute = node.Attributes["ApplName"];
                    if (attribute != null)
                    {
                        fileListInfo.ApplicationName = attribute.InnerText;
                    }
                    attribute = node.Attributes["NumberOfFiles"];
                    if (attribute != null)
                    {
                        fileListInfo.NumberOfFiles = ParseIntegerAttribute(attribute, "FileListInfo", node.Name, "NumberOfFiles");
                    }
                }
            }

            return fileListInfo;
        }

        /// <summary>
        /// Communication and Motor are true for any non-zero integer. Without a ParamSet node both
        /// keep the LfLParamSet defaults.
        /// </summary>
        private static LfLParamSet ParseParamSet(XmlNodeList nodes)
        {
            LfLParamSet paramSet = new LfLParamSet();
            foreach (XmlNode node in nodes)
            {
                if (string.Compare(node.Name, "ParamSet", StringComparison.OrdinalIgnoreCase) == 0 && node.Attributes != null)
                {
                    XmlAttribute attribute = node.Attributes["Communication"];
                    if (attribute != null)
                    {
                        paramSet.ParamsetContainsCommunication = ParseIntegerAttribute(attribute, "ParamSet", node.Name, "Communication") != 0;
                    }
                    attribute = node.Attributes["Motor"];
                    if (attribute != null)
                    {
                        paramSet.ParamsetContainsMotor = ParseIntegerAttribute(attribute, "ParamSet", node.Name, "Motor") != 0;
                    }
                }
            }

            return paramSet;
        }

        /// <summary>
        /// DownloadSafeParam starts as true, so it is false only when a SafeParam node has Download
        /// set to an integer value of 0.
        /// </summary>
        private static LfLSafeParam ParseSafeParam(XmlNodeList nodes)
        {
            LfLSafeParam safeParam = new LfLSafeParam { DownloadSafeParam = true };
            foreach (XmlNode node in nodes)
            {
                if (string.Compare(node.Name, "SafeParam", StringComparison.OrdinalIgnoreCase) == 0 && node.Attributes != null)
                {
                    XmlAttribute attribute = node.Attributes["Download"];
                    if (attribute != null)
                    {
                        safeParam.DownloadSafeParam = ParseIntegerAttribute(attribute, "SafeParam", node.Name, "Download") != 0;
                    }
                }
            }

            return safeParam;
        }

        /// <summary>
        /// Elements named File are kept in document order. A File without a non-empty Name throws
        /// ParserException, which makes the whole list fail, not just that entry. Comment is set
        /// only when it is non-empty.
        /// </summary>
        private static ReadOnlyCollection<LfLFile> ParseFilesInProjectExportList(XmlNodeList nodes)
        {
            List<LfLFile> files = new List<LfLFile>();
            foreach (XmlNode node in nodes)
            {
                if (string.Compare(node.Name, "File", StringComparison.OrdinalIgnoreCase) != 0)
                {
                    continue;
                }

                LfLFile file = new LfLFile();
                file.SubFolder = string.Empty;
                file.StoreFolder = string.Empty;
                if (node.Attributes != null)
                {
                    XmlAttribute attribute = node.Attributes["Name"];
                    if (attribute == null || string.IsNullOrEmpty(attribute.InnerText))
                    {
                        throw new ParserException("File", node.Name, "Name");
                    }
                    file.Name = attribute.InnerText;

                    attribute = node.Attributes["Comment"];
                    if (attribute != null && !string.IsNullOrEmpty(attribute.InnerText))
                    {
                        file.Comment = attribute.InnerText;
                    }
                }
                files.Add(file);
            }

            return new ReadOnlyCollection<LfLFile>(files);
        }

        /// <summary>
        /// Name is required and becomes FileName. TransferName falls back to FileName when it is
        /// missing or empty, so Safety Name="a.bin" gives "a.bin" for both. A missing Name throws
        /// ParserException.
        /// </summary>
        private static ReadOnlyCollection<LfLSafety> ParseSafety(XmlNodeList nodes)
        {
            List<LfLSafety> safetyFiles = new List<LfLSafety>();
            foreach (XmlNode node in nodes)
            {
                if (string.Compare(node.Name, "Safety", StringComparison.OrdinalIgnoreCase) != 0)
                {
                    continue;
                }

                LfLSafety safety = new LfLSafety();
                if (node.Attributes != null)
                {
                    XmlAttribute attribute = node.Attributes["Name"];
                    if (attribute == null || string.IsNullOrEmpty(attribute.InnerText))
                    {
                        throw new ParserException("Safety", node.Name, "Name");
                    }
                    safety.FileName = attribute.InnerText;

                    attribute = node.Attributes["TransferName"];
                    safety.TransferName = attribute != null && !string.IsNullOrEmpty(attribute.InnerText) ? attribute.InnerText : safety.FileName;

                    attribute = node.Attributes["Comment"];
                    if (attribute != null && !string.IsNullOrEmpty(attribute.InnerText))
                    {
                        safety.Comment = attribute.InnerText;
                    }
                }
                safetyFiles.Add(safety);
            }

            return new ReadOnlyCollection<LfLSafety>(safetyFiles);
        }

        /// <summary>
        /// Defaults to true when there is no LoaderPwd node or no IsUsed attribute. IsUsed="0"
        /// gives false and any other integer gives true. With several nodes, the last one that
        /// carries IsUsed decides.
        /// </summary>
        private static bool ParseSafetyLoaderPwd(XmlNodeList nodes)
        {
            bool isUsed = true;
            foreach (XmlNode node in nodes)
            {
                if (string.Compare(node.Name, "LoaderPwd", StringComparison.OrdinalIgnoreCase) == 0 && node.Attributes != null)
                {
                    XmlAttribute attribute = node.Attributes["IsUsed"];
                    if (attribute != null)
                    {
                        isUsed = ParseIntegerAttribute(attribute, "LoaderPwd", node.Name, "IsUsed") != 0;
                    }
                }
            }

            return isUsed;
        }

        /// <summary>
        /// Parses with NumberStyles.Integer and the invariant culture, so surrounding whitespace
        /// and a leading sign are accepted. For example, " -5 " gives -5, while "1.5", "0x10" or an
        /// empty value throw ParserException carrying the section, node and attribute names for the
        /// caller.
        /// </summary>
        private static int ParseIntegerAttribute(XmlAttribute attribute, string section, string nodeName, string attributeName)
        {
            int value;
            if (!int.TryParse(attribute.InnerText, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                throw new ParserException(section, nodeName, attributeName);
            }

            return value;
        }
        #endregion

        #region further Archive handling
        /// <summary>
        /// First tries the old loader password. Only an InvalidDecryptionPasswordException leads to
        /// a second try with the new password. Any other failure, including a null file, returns
        /// null. The password is set on the archive as a whole, so the last password tried stays in
        /// effect for later reads from the same archive.
        /// </summary>
        internal static Stream GetStreamFromAbstractFile(ZipArchive lflArchive, AbstractFile file)
        {
            Stream stream;
            try
            {
                lflArchive.DefaultDecryptionPassword = LorlatixLoaderApplicationData.OldPassword;
                stream = file.OpenRead();
            }
            catch (ZipException zipException)
            {
                if (!(zipException is InvalidDecryptionPasswordException))
                {
                    return null;
                }

                try
                {
                    lflArchive.DefaultDecryptionPassword = LorlatixLoaderApplicationData.NewPassword;
                    stream = file.OpenRead();
                }
                catch (ZipException)
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }

            if (stream == null)
            {
                return null;
            }

            return stream;
        }

        /// <summary>
        /// Returns null when the stream holds no XML that loads or no document element, so callers
        /// need only one null check. The stream is not closed here.
        /// </summary>
        private XmlElement GetXmlRootFromStream(Stream stream)
        {
            // Create document
            XmlDocument xmlDoc = new XmlDocument { XmlResolver = null };
            try
            {
                // Load streamfile into document
                xmlDoc.Load(stream);
            }
            catch (Exception)
            {
                return null;
            }

            // get root element
            XmlElement root = xmlDoc.DocumentElement;
            if (root == null)
            {
                return null;
            }

            return root;
        }
        #endregion
    }
}
