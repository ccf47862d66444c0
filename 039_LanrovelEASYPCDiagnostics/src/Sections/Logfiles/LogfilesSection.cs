/*
 * Gathers product log files from a fixed list of folders into the diagnostics report and serves
 * them back for display. RetrieveSectionData searches each location's directory and its subfolders
 * with that location's pattern. It records every match as a Logfile tagged with the location name,
 * then stores each file in the report under the "Logs" section, using that name as the folder.
 * LoadSectionData rebuilds the same list from the report instead of the disk. Both methods clear
 * the shared logfiles list first, so Folders reflects whichever ran last. LogFilesControl reads
 * Folders and GetAllLogFile to build one tab per folder.
 */
namespace Lanrovel.EASYPCDiagnostics.Sections.Logfiles
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.IO;
    using System.Windows.Forms;
    using System.Xml;

    using Lanrovel.EASYPCDiagnostics.HelperClasses;
    using Lanrovel.EASYPCDiagnostics.Properties;
    using Lanrovel.EASYPCDiagnostics.Sections.Logfiles;

    using Xceed.FileSystem;

    /// <summary>
    /// Section for showing the Lanrovel log files
    /// </summary>
    [Export(typeof(SectionBase))]
    public class LogfilesSection : SectionBase
    {
        #region Constants

        /// <summary>
        /// Constant stored for current class name
        /// Name of the section
        /// </summary>
        private const string SectionName = "Logs";
        #endregion Constants

        #region Private Fields

        /// <summary>
        /// a list of log files which should be retrieved
        /// </summary>
        private readonly List<Logfile> logfiles = new List<Logfile>();

        /// <summary>
        /// All the directories where the log files are stored.
        /// </summary>
        private readonly List<LogfilesLocation> logfilesLocations = new List<LogfilesLocation>
                                                    {
                                                        new LogfilesLocation(
                                                            "Engineer",
                                                            new DirectoryInfo(
                                                                Path.Combine(
                                                                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                                                    @"Lanrovel\Engineer")),
                                                            "*.log"),

                                                        new LogfilesLocation(
                                                            "EASY Starter",
                                                            new DirectoryInfo(
                                                                Path.Combine(
                                                                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                                                    @"Lanrovel\EASY Starter")),
                                                            "*.txt"),

                                                        new LogfilesLocation(
                                                            "EASY Starter",
                                                            new DirectoryInfo(
                                                                Path.Combine(
                                                                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                                                    @"Lanrovel\SafetyParameterEditor")),
                                                            "*.log"),

                                                        new LogfilesLocation(
                                                            @"OpcServer\MyDocuments",
                                                            new DirectoryInfo(
                                                                Path.Combine(
                                                                    Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                                                                    @"Lanrovel\Logs")),
                                                            "*.log"),

                                                        new LogfilesLocation(
                                                            @"OpcServer\CommonDocuments",
                                                            new DirectoryInfo(
                                                                Path.Combine(
                                                                    Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments),
                                                                    @"Lanrovel\Logs")),
                                                            "*.log"),

                                                        new LogfilesLocation(
                                                            "PLC Designer",
                                                            new DirectoryInfo(
                                                                Path.Combine(
                                                                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                                                    @"Lanrovel\PLCDesigner")),
                                                            "*.log"),

                                                        new LogfilesLocation(
                                                            @"PLC Designer\OPC",
                                                            new DirectoryInfo(
                                                                Path.Combine(
                                                                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                                                    @"Lanrovel\PLCDesigner\OPC")),
                                                            "*.log"),

                                                        new LogfilesLocation(
                                                            @"Backup Restore",
                                                            new DirectoryInfo(
                                                                Path.Combine(
                                                                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                                                    @"Lanrovel\Backup_Restore_3_0")),
                                                            "*.log"),

                                                        new LogfilesLocation(
                                                            @"Backup Restore",
                                                            new DirectoryInfo(
                                                                Path.Combine(
                                                                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                                                    @"Lanrovel\RaldeRen\RaldeRenNET 2005\Log")),
                                                            "*.log"),

                                                        new LogfilesLocation(
                                                            @"EASY Starter Setup log files",
                                                            new DirectoryInfo(
                                                                Path.Combine(
                                                                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                                                    @"Lanrovel\InstallLogFiles\EASY Starter Setup_1_18")),
                                                            "*.log"),

                                                        new LogfilesLocation(
                                                            @"EASY Starter Setup log files",
                                                            new DirectoryInfo(
                                                                Path.Combine(
                                                                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                                                    @"Lanrovel\InstallLogFiles\EASY Starter Setup_1_19")),
                                                            "*.log"),

                                                        new LogfilesLocation(
                                                            "SOLTANO log files",
                                                            new DirectoryInfo(
                                                                Path.Combine(
                                                                    Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments),
                                                                    @"Logs\SOLTANO")),
                                                            "*.log"),

                                                        new LogfilesLocation(
                                                            "Ld2 log files",
                                                            new DirectoryInfo(
                                                                Path.Combine(
                                                                    Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86),
                                                                    @"LCommunication\Ld2")),                                                           
                                                            "*.txt") 
                                                    };

        #endregion Private Fields

        #region Properties
        /// <summary>
        /// Gets the index of the section
        /// </summary>
        public override int Index
        {
            // Fixed position value compared with the other sections' Index values, such as 80 in
            // NetworkSection.
            get { return 110; }
        }

        /// <summary>
        /// Retrieves the log files data using the locations information
        /// </summary>
        /// <param name="setProgressAction">Needed for progress bar</param>
        public override void RetrieveSectionData(Action<int, string> setProgressAction)
        {
            try
            {
                // Clearing first stops a second retrieval, or an earlier LoadSectionData, from
                // leaving stale or duplicate entries in the list that Folders and the control
                // read.
                this.logfiles.Clear();

                // count files
                var fileCount = 0;

                // Several locations share one name (two "EASY Starter", two "Backup Restore", two
                // "EASY Starter Setup log files"). Their files therefore end up under one report
                // folder and, later, one tab.
                foreach (var l in this.logfilesLocations)
                {
                    // A directory that does not exist is skipped without error, so a product that
                    // is not installed simply contributes no files.
                    if (l.Directory.Exists)
                    {
                        // SearchOption.AllDirectories also walks subfolders, so nested files join
                        // the same group. An exception from this enumeration leaves the loops and
                        // reaches the outer catch.
                        foreach (var file in l.Directory.GetFiles(l.SearchPattern, SearchOption.AllDirectories))
                        {
                            this.logfiles.Add(new Logfile(file, l.Name));
                            // The list was cleared above, so fileCount ends equal to
                            // logfiles.Count.
                            fileCount += 1;
                        }
                    }
                }

                // To provide feedback on the progression
                double progress = 0;
                // Percentage per file, rounded up to a whole number. With 4 files, 100/4 = 25, so
                // progress reports 25, 50, 75, 100. With 0 files the division yields infinity, but
                // the loop below never runs, so step is never used.
                double step = Math.Ceiling((float)100 / fileCount);

                foreach (var logfile in this.logfiles)
                {
                    // Each file has its own try, so one file that cannot be added is logged and
                    // skipped while the remaining files are still added.
                    try
                    {
                        // The location name becomes the report folder. LoadSectionData reads it
                        // back as FolderName, and LogFilesControl turns it into a tab title.
                        this.DiagnosticsReport.AddFile(SectionName, logfile.FolderName, logfile.File);
                    }
                    catch (Exception ex)
                    {
                        // Two entries are logged: first a short line naming the failing file, then
                        // the full exception text including the stack trace.
                        EasyPCDiagnosticsLogger.Log(
                            string.Format(CultureInfo.InvariantCulture, "Can not add file to report: {0}", logfile.File.Name),
                            EasyPCDiagnosticsLogType.Error);

                        EasyPCDiagnosticsLogger.Log(ex.ToString(), EasyPCDiagnosticsLogType.Error);
                    }

                    // Progress advances even when AddFile failed, so the reported value keeps pace
                    // with the loop position.
                    progress += step;
                    // A null callback is allowed; the files are still added, just without progress
                    // feedback.
                    if (setProgressAction != null)
                    {
                        // Because step is a whole number, each value here is an exact multiple of
                        // it, and the conversion does not round further.
                        setProgressAction(Convert.ToInt32(progress), string.Empty);
                    }
                }

                // A throwaway XmlDocument is used only as a factory for the element.
                var doc = new XmlDocument();
                // The element is named "Logs" via ReportSectionName and gets no child elements;
                // the file contents go into the report only through AddFile.
                var sectionDataElement = doc.CreateElement(this.ReportSectionName);

                // This call follows the whole AddFile loop, so it runs only after every file has
                // been attempted.
                this.DiagnosticsReport.AddSectionData(sectionDataElement);
            }
            catch (Exception ex)
            {
                // Failures during directory enumeration land here before any AddFile call, so
                // neither files nor the section element are added to the report.
                EasyPCDiagnosticsLogger.Log(ex.ToString(), EasyPCDiagnosticsLogType.Error);
            }
        }

        /// <summary>
        /// Loads all available log files
        /// </summary>
        public override void LoadSectionData()
        {
            // Loading replaces anything collected by RetrieveSectionData. Entries built here have
            // a name but no FileInfo.
            this.logfiles.Clear();

            // These folder names are the location names stored at retrieval time, for example "PLC
            // Designer\OPC".
            foreach (var folder in this.DiagnosticsReport.GetFolders(SectionName))
            {
                foreach (var fileName in this.DiagnosticsReport.GetFileNames(SectionName, folder))
                {
                    // The name-only constructor leaves File null, which RetrieveFileNames has to
                    // handle.
                    this.logfiles.Add(new Logfile(fileName, folder));
                }
            }
        }

        /// <summary>
        /// Gets display name of section
        /// </summary>
        public override string DisplayName
        {
            // Localized text shown to the user. ReportSectionName stays the fixed "Logs" key
            // whatever the language.
            get { return Resources.LogfilesSectionName; }
        }

        /// <summary>
        /// Gets the name of the diagnostics xml section
        /// </summary>
        public override string ReportSectionName
        {
            // The same constant is passed to every DiagnosticsReport call in this class, so
            // storing and lookup use one key.
            get { return SectionName; }
        }

        /// <summary>
        /// Gets the control which shows this section
        /// </summary>
        public override Control SectionControl
        {
            get
            {
                // Builds a new control on every access. The control keeps this section and reads
                // Folders and GetAllLogFile in its Load handler, so the list must be filled before
                // it loads.
                return new LogFilesControl(this);
            }
        }

        /// <summary>
        /// This method fetches all the folders in which the logfiles are stored.
        /// </summary>
        public IEnumerable<string> Folders
        {
            get
            {
                // Collects distinct folder names in first-seen order. Entries with folders A, B, A
                // yield [A, B].
                var folders = new List<string>();

                foreach (var logFile in this.logfiles)
                {
                    // List.Contains uses the default ordinal string comparison, so names differing
                    // only in case would form separate groups.
                    if (!folders.Contains(logFile.FolderName))
                    {
                        folders.Add(logFile.FolderName);
                    }
                }

                // A fresh list is built on each access. It is empty when nothing has been
                // retrieved or loaded yet.
                return folders;
            }
        }

        /// <summary>
        /// This method retrieves all the log file names stored in different folders.
        /// </summary>
        /// <returns>Returns the log file names</returns>
        public IEnumerable<string> RetrieveFileNames()
        {
            // Duplicates are kept: the same file name found in two folders appears twice.
            var fileNames = new List<string>();
            foreach (var logFile in this.logfiles)
            {
                // Loaded entries have a FileName and take this branch; retrieved entries have a
                // null FileName and fall through.
                if (!string.IsNullOrEmpty(logFile.FileName))
                {
                    fileNames.Add(logFile.FileName);
                }
                else if (logFile.File != null)
                {
                    // FileInfo.Name is the bare name without its directory. Entries with neither a
                    // name nor a file are left out.
                    fileNames.Add(logFile.File.Name);
                }
            }

            // The count may be lower than the number of entries because of the skip above.
            return fileNames;
        }

        /// <summary>
        /// Retrieves all log files from the selected group.
        /// </summary>
        /// <param name="group">Group i.e folder name</param>
        /// <param name="logFileName">constant logFileName</param>
        /// <returns>Retunrs the required file</returns>
        public Stream OpenLogFile(string group, string logFileName)
        {
            // Looks up the file in the report, not on disk, by the same section, folder and name
            // key that AddFile stored.
            return base.DiagnosticsReport.OpenFile(SectionName, group, logFileName);
        }

        /// <summary>
        /// Retrieves all log files from the selected group.
        /// </summary>
        /// <param name="group">Group i.e folder name</param>
        /// <returns>Retunrs the required file array</returns>
        public AbstractFile[] GetAllLogFile(string group)
        {
            // Returns the report's files for one folder. LogFilesControl checks each entry for
            // null and Exists before reading it.
            return base.DiagnosticsReport.GetAllFile(SectionName, group);
        }
        #endregion Properties

        #region Nessted classes, because they are only used from LogfilesSection
        /// <summary>
        /// This class holds all the informations about a certain log file folder.
        /// </summary>
        private class LogfilesLocation
        {
            #region Constructors
            /// <summary>
            /// Initializes a new instance of the <see cref="LogfilesLocation"/> class.
            /// </summary>
            /// <param name="name">The dispay Name of the logfile folder</param>
            /// <param name="directory">The directory where the logfiles are stored</param>
            /// <param name="searchPattern">A pattern of the file names e.g. *.log that all log files are found</param>
            public LogfilesLocation(string name, DirectoryInfo directory, string searchPattern)
            {
                // The private setters mean these values are fixed once the list initializer has
                // built the location.
                this.Name = name;
                this.Directory = directory;
                this.SearchPattern = searchPattern;
            }
            #endregion Constructors

            #region Properties
            /// <summary>
            /// Gets display name of the log file folder
            /// </summary>
            public string Name { get; private set; }

            /// <summary>
            /// Gets the directory where the logfiles are stored
            /// </summary>
            public DirectoryInfo Directory { get; private set; }

            /// <summary>
            /// Gets the search pattern of the file name e.g. *.log
            /// </summary>
            public string SearchPattern { get; private set; }
            #endregion Properties
        }

        /// <summary>
        /// Holds single log file
        /// </summary>
        private class Logfile
        {
            #region Constructors
            /// <summary>
            /// Initializes a new instance of the <see cref="Logfile"/> class.
            /// </summary>
            /// <param name="file">file instance</param>
            /// <param name="folderName">Folder name</param>
            public Logfile(FileInfo file, string folderName)
            {
                // Used during retrieval: the entry keeps the on-disk FileInfo, and FileName stays
                // null.
                this.File = file;
                this.FolderName = folderName;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="Logfile"/> class.
            /// </summary>
            /// <param name="fileName">file name</param>
            /// <param name="folderName">Folder name</param>
            public Logfile(string fileName, string folderName)
            {
                // Used when loading from the report: only the stored name is known, and File stays
                // null.
                this.FileName = fileName;
                this.FolderName = folderName;
            }

            #endregion Constructors

            #region Properties
            /// <summary>
            /// Gets or sets file instance
            /// </summary>
            public FileInfo File { get; private set; }

            /// <summary>
            /// Gets or sets file name
            /// </summary>
            public string FileName { get; private set; }

            /// <summary>
            /// Gets or sets Folder name
            /// </summary>
            public string FolderName { get; private set; }
            #endregion Properties
        }
        #endregion Nested classes, because they are only used from LogfilesSection
    }
}
