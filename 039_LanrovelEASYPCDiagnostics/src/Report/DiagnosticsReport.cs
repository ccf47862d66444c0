/*
 * Builds, opens and saves a diagnostics report, which is a zip archive holding the XML file
 * ServiceReport.xml plus section folders of copied files. CreateReport or Load must run before the
 * other methods, because both set up the shared archive and diagnosticsDocument fields on a
 * working zip in the system temporary directory. Callers then add or read sections, either as XML
 * elements under the document root or as files in archive folders. Save writes the XML into the
 * archive and copies the whole zip to the target path, and CloseReport deletes the working zip and
 * clears the state. SectionsFolder caches where section folders live so that lookups agree with
 * the layout of a loaded archive.
 */
using System.IO;
using System.Linq;
using System.Xml;
using System.ComponentModel.Composition;
using System;
using System.Collections.Generic;
using System.Globalization;
using Lanrovel.Engineering;
using Xceed.FileSystem;
using Xceed.Zip;
using Lanrovel.EASYPCDiagnostics.HelperClasses;
using Lanrovel.EASYPCDiagnostics.Properties;

namespace Lanrovel.EASYPCDiagnostics.Report
{
    /// <summary>
    /// Exported for MEF, so a composition container can create and supply this class.
    /// </summary>
    [Export]
    public class DiagnosticsReport
    {
        private ZipArchive archive;
        private XmlDocument diagnosticsDocument;
        const string SectionName = "Logs";
        const string EasyPcDiagnosticElement = "EasyPCDiagnostic";
        const string ReportFileName = "ServiceReport.xml";
        const string VersionAttribute = "Version";
        /// <summary>
        /// Version written into new documents; Load rejects any document that declares a higher
        /// number.
        /// </summary>
        const int DocumentVersion = 2;
        /// <summary>
        /// Version of the open document, which decides where GetSectionData looks for sections;
        /// Load sets it to 1 when the root has no Version attribute.
        /// </summary>
        int currentDocumentVersion;
        /// <summary>
        /// Cache behind SectionsFolder; it must be reset whenever the archive changes.
        /// </summary>
        private AbstractFolder? sectionsFolder;
        private readonly DirectoryInfo temporaryDirectory;
        /// <summary>
        /// Working zip used by the current report; it is replaced by each CreateReport or Load and
        /// deleted by CloseReport.
        /// </summary>
        private string temporaryArchiveFilePath;

        public DiagnosticsReport()
        {
            // The Xceed licence must be set before CreateReport or Load builds a ZipArchive.
            Licenser.LicenseKey = Engineering.Strings.Text.XceedZip70;
            temporaryDirectory = SystemManager.TemporaryDirectory;
        }

        public void CreateReport()
        {
            try
            {
                // A GUID file name keeps each report's working zip separate from any other in the
                // temporary directory.
                temporaryArchiveFilePath = Path.Combine(temporaryDirectory.FullName,Guid.NewGuid().ToString() + ".zip");
                DiskFile diskFile = new DiskFile(temporaryArchiveFilePath);
                archive = new ZipArchive(diskFile);
                CreateReportFile();
                // A new report is not loaded and has no saved file yet; IsLoaded false makes Save
                // add the Logs folder and makes SectionsFolder use the archive root.
                IsLoaded = false;
                ReportFile = null;
            }
            catch (Exception ex)
            {
                // Failures are only logged, so the caller does not learn of them from this method.
                EasyPCDiagnosticsLogger.Log(ex.Message,EasyPCDiagnosticsLogType.Error);
            }
        }

        public void CloseReport()
        {
            try
            {
                // A failed delete is logged, and the state below is still cleared.
                if (File.Exists(temporaryArchiveFilePath))
                {
                    File.Delete(temporaryArchiveFilePath);
                }
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
            }

            archive = null;
            sectionsFolder = null;
            diagnosticsDocument = null;
            IsLoaded = false;
        }

        /// <summary>
        /// archive is set by CreateReport and Load and cleared by CloseReport, or by Load when no
        /// report XML is found.
        /// </summary>
        public bool HasReport => archive != null;

        public bool IsLoaded { get; private set; }

        public FileInfo? ReportFile { get; private set; }

        /// <summary>
        /// Uses ServiceReport.xml at the archive root when it exists; otherwise, if the root holds
        /// exactly one folder with exactly one .xml file directly inside, that file is used. With
        /// two top-level folders, the root lookup result is returned as it stands.
        /// </summary>
        private AbstractFile? ServiceReportFile
        {
            get
            {
                AbstractFile? file = archive.RootFolder.GetFile(ReportFileName);
                if (file == null || !file.Exists)
                {
                    AbstractFolder[] folders = archive.RootFolder.GetFolders(false);
                    if (folders.Length == 1)
                    {
                        AbstractFile[] files = folders[0].GetFiles(false, "*.xml");
                        if (files.Length == 1)
                        {
                            file = files[0];
                        }
                    }
                }

                return file;
            }
        }

        public bool Load(FileInfo fileInfo)
        {
            // The report is opened from a working copy in the temporary directory, so saving never
            // writes into the opened file. CloseReport deletes this copy again.
            temporaryArchiveFilePath = Path.Combine(temporaryDirectory.FullName, Guid.NewGuid().ToString() + ".zip");
            File.Copy(fileInfo.FullName, temporaryArchiveFilePath, true);
            archive = new ZipArchive(new DiskFile(temporaryArchiveFilePath));
            // The cached sections folder belongs to the previous archive, so it is cleared before
            // anything reads it.
            sectionsFolder = null;
            AbstractFile? serviceReportFile = ServiceReportFile;
            if (serviceReportFile != null && serviceReportFile.Exists)
            {
                diagnosticsDocument = new XmlDocument();
                // The document is read completely before the stream is closed.
                Stream stream = serviceReportFile.OpenRead(FileShare.Read);
                diagnosticsDocument.Load(stream);
                stream.Close();
                if (diagnosticsDocument.DocumentElement != null)
                {
                    string attribute = diagnosticsDocument.DocumentElement.GetAttribute(VersionAttribute);
                    // A missing Version attribute means a version 1 document; a numeric value
                    // above DocumentVersion, such as "3", makes Load log an error and return
                    // false.
                    if (!string.IsNullOrEmpty(attribute))
                    {
                        if (int.TryParse(attribute, out int version))
                        {
                            currentDocumentVersion = version;
                            if (currentDocumentVersion > DocumentVersion)
                            {
                                EasyPCDiagnosticsLogger.Log(Resources.DocumentVersionError,EasyPCDiagnosticsLogType.Error);
                                return false;
                            }
                        }
                    }
                    else
                    {
                        currentDocumentVersion = 1;
                    }
                }

                IsLoaded = true;
                ReportFile = fileInfo;
                return true;
            }

            // No report XML was found, so the report is discarded; the working copy stays on disk
            // until CloseReport deletes it.
            archive = null;
            diagnosticsDocument = null;
            IsLoaded = false;
            ReportFile = null;
            sectionsFolder = null;

            return false;
        }

        /// <summary>
        /// Writes the XML, adds collected log files for new reports, and copies the archive to
        /// fileInfo. With isTemporary true, ReportFile keeps its earlier value.
        /// </summary>
        public void Save(FileInfo fileInfo, bool isTemporary)
        {
            if(!HasReport)
            {
                return;
            }

            // The XML is always written to ServiceReport.xml at the archive root, even when a
            // loaded report kept it in a subfolder.
            Stream stream = archive.CreateFile(ReportFileName, true).OpenWrite(true);
            diagnosticsDocument.Save(stream);
            stream.Close();

            // Only new reports collect the .log files; a loaded report keeps the files it already
            // had.
            if (!IsLoaded)
            {
                string certificateOperationPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), "Logs\\SOLTANO");
                DirectoryInfo certificateOperationFolder = new DirectoryInfo(certificateOperationPath);
                if (certificateOperationFolder.Exists)
                {
                    // Subfolders are searched too, and the folder is copied only if it holds at
                    // least one .log file.
                    FileInfo[] fileList = certificateOperationFolder.GetFiles("*.log", SearchOption.AllDirectories);
                    if (fileList != null && fileList.Count() > 0)
                    {
                        AbstractFolder folder = archive.RootFolder.GetFolder(SectionName) ??
                                            archive.RootFolder.CreateFolder(SectionName);
                        DiskFolder diskFolder = new DiskFolder(certificateOperationFolder.FullName);
                        // Copies the log folder into the Logs section, creating that section if
                        // needed.
                        diskFolder.CopyTo(folder, true);
                    }
                }
            }

            // The target file is overwritten with the archive's zip.
            archive.ZipFile.CopyTo(new DiskFile(fileInfo.FullName), true);
            //  If the File Info is temporary, for the current action - this is a new report that has not been saved by the user
            if (!isTemporary)
            {
                ReportFile = fileInfo;
            }
        }

        /// <summary>
        /// Treats the save as a user save, so ReportFile becomes fileInfo.
        /// </summary>
        public void Save(FileInfo fileInfo) => Save(fileInfo, false);

        /// <summary>
        /// Imports the element into this document as a deep copy and appends it under the root
        /// element. It throws for a null element or when no report exists, and adds nothing when
        /// the document has no root element.
        /// </summary>
        public void AddSectionData(XmlElement sectionElement)
        {

            if (sectionElement == null)
            {
                throw new ArgumentNullException(nameof(sectionElement));
            }
            if(diagnosticsDocument == null)
            {
                throw new InvalidOperationException(@"Diagnostic report is not created.");
            }

            if (diagnosticsDocument.DocumentElement != null)
            {
                XmlElement documentElement = diagnosticsDocument.DocumentElement;
                if (documentElement == null)
                {
                    throw new InvalidOperationException(@"Diagnostic report is not created.");
                }

                XmlNode newNode = diagnosticsDocument.ImportNode(sectionElement, true);
                documentElement.AppendChild(newNode);
            }
        }

        /// <summary>
        /// sectionName is evaluated as an XPath relative to the section container, and the first
        /// match is returned as an element. For example, "Hardware" finds a child &lt;Hardware&gt;.
        /// Version 1 documents keep their sections under the root's first child, and a non-element
        /// first child throws.
        /// </summary>
        public XmlElement? GetSectionData(string sectionName)
        {
            if (diagnosticsDocument==null)
            {
                throw new InvalidOperationException(@"Diagnostic report is not created.");
            }

            if (diagnosticsDocument.DocumentElement != null)
            {
                XmlElement? documentElement;
                if (currentDocumentVersion == 1)
                {
                    documentElement = diagnosticsDocument.DocumentElement.ChildNodes[0] as XmlElement;
                }
                else
                {
                    documentElement = diagnosticsDocument.DocumentElement;
                }

                if(documentElement == null)
                {
                    throw new InvalidOperationException(@"Diagnostic report is not created.");
                }

                return documentElement.SelectSingleNode(sectionName) as XmlElement;
            }

            return null;
        }

        public bool IsSectionAvailable(string sectionName)
        {
            // The Logs section is stored as a folder, not as XML, so it is checked in the archive.
            if (sectionName == SectionName && SectionsFolder != null)
            {
                return SectionsFolder.GetFolder(SectionName).Exists;
            }
            return GetSectionData(sectionName) != null;
        }

        /// <summary>
        /// Creates the section folder and the optional subfolder on demand at the archive root,
        /// then copies the disk file into them. Copy errors from the zip library are logged, and
        /// other exceptions propagate.
        /// </summary>
        public void AddFile(string sectionName, string? folderName, FileSystemInfo file)
        {
            AbstractFolder folder = archive.RootFolder.GetFolder(sectionName) ?? archive.RootFolder.CreateFolder(sectionName);
            AbstractFolder targetFolder;
            if (!string.IsNullOrEmpty(folderName))
            {
                targetFolder = folder.GetFolder(folderName) ?? folder.CreateFolder(folderName);
            }
            else
            {
                targetFolder = folder;
            }
            DiskFile diskFile = new DiskFile(file.FullName);
            try
            {
                diskFile.CopyTo(targetFolder, true);
            }
            catch (FileSystemIOException exc)
            {
                EasyPCDiagnosticsLogger.Log(exc.Message,EasyPCDiagnosticsLogType.Error);
            }
        }

        public void AddFile(string sectionName,FileSystemInfo file)
        {
            AddFile(sectionName,null, file);
        }

        /// <summary>
        /// Returns a read stream that the caller must close, or null when the folder or the file
        /// does not exist.
        /// </summary>
        public Stream? OpenFile(string sectionName, string folderName, string fileName)
        {
            AbstractFolder? folder = GetFolder(sectionName, folderName);
            if (folder == null)
            {
                return null;
            }

            AbstractFile? file = folder.GetFile(fileName);
            if (file == null || !file.Exists)
            {
                return null;
            }
            else
            {
                return file.OpenRead(FileShare.Read);
            }
        }

        /// <summary>
        /// Lists every file in the folder and its subfolders, or returns null when the folder
        /// cannot be resolved.
        /// </summary>
        public AbstractFile[]? GetAllFile(string sectionName, string folderName)
        {
            AbstractFolder? folder = GetFolder(sectionName, folderName);
            if (folder == null)
            {
                return null;
            }
            else
            {
                return folder.GetFiles(true);
            }
        }

        /// <summary>
        /// Returns the full names of all folders nested anywhere inside the section, or an empty
        /// list when the section is missing.
        /// </summary>
        public IEnumerable<string> GetFolders(string sectionName)
        {
            List<string> folderNames = new List<string>();
            if (SectionsFolder != null && SectionsFolder.Exists)
            {
                AbstractFolder? section = SectionsFolder.GetFolder(sectionName);
                if (section != null && section.Exists)
                {
                    AbstractFolder[]? folders = section.GetFolders(true);
                    if (folders != null && folders.Any())
                    {
                        folderNames.AddRange(folders.Select(folder => folder.FullName));
                    }
                }
            }
            return folderNames;
        }

        /// <summary>
        /// Only files directly in the folder are listed; an empty folderName lists the section
        /// folder itself.
        /// </summary>
        public IEnumerable<string> GetFileNames(string sectionName, string? folderName)
        {
            List<string> fileNames = new List<string>();
            AbstractFolder? folder = GetFolder(sectionName, folderName);
            if (folder != null && folder.Exists)
            {
                fileNames.AddRange(folder.GetFiles(false).Select(file => file.Name));
            }
            return fileNames;
        }

        /// <summary>
        /// Starts an empty document whose root element is EasyPCDiagnostic with Version "2" in
        /// invariant culture, and records that version for GetSectionData.
        /// </summary>
        private void CreateReportFile()
        {
            diagnosticsDocument = new XmlDocument();
            XmlElement diagnosticsElement = diagnosticsDocument.CreateElement(EasyPcDiagnosticElement);
            diagnosticsElement.SetAttribute(VersionAttribute,DocumentVersion.ToString(CultureInfo.InvariantCulture));
            diagnosticsDocument.AppendChild(diagnosticsElement);
            currentDocumentVersion = DocumentVersion;
        }

        /// <summary>
        /// The result is cached after the first lookup. A new report uses the root. A loaded report
        /// uses the root when the XML sits there, otherwise the single top-level folder, and the
        /// value stays null if there are several. CloseReport and Load clear the cache.
        /// </summary>
        private AbstractFolder? SectionsFolder
        {
            get
            {
                if (sectionsFolder == null)
                {
                    if (!IsLoaded)
                    {
                        sectionsFolder = archive.RootFolder;
                    }
                    else
                    {
                        AbstractFile? file = archive.RootFolder.GetFile(ReportFileName);
                        if(file!=null && file.Exists)
                        {
                            sectionsFolder = archive.RootFolder;
                        }
                        else{
                            AbstractFolder[] folders = archive.RootFolder.GetFolders(false);
                            if (folders.Length == 1)
                            {
                                sectionsFolder = folders[0];
                            }
                        }
                    }
                }
                return sectionsFolder;
            }
        }

        /// <summary>
        /// With an empty folderName the section folder itself is returned even if it does not
        /// exist, so callers check Exists. For example, ("Logs", null) gives the Logs folder under
        /// SectionsFolder.
        /// </summary>
        private AbstractFolder? GetFolder(string sectionName, string? folderName)
        {
            AbstractFolder? folder = null;
            if (SectionsFolder != null && SectionsFolder.Exists)
            {
                AbstractFolder? section = SectionsFolder.GetFolder(sectionName);
                if (string.IsNullOrEmpty(folderName))
                {
                    folder = section;
                }
                else if (section != null && section.Exists)
                {
                    folder = section.GetFolder(folderName);
                }
            }
            return folder;
        }
    }
}
