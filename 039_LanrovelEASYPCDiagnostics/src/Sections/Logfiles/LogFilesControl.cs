namespace Lanrovel.EASYPCDiagnostics.Sections.Logfiles
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Windows.Forms;
    using Lanrovel.EASYPCDiagnostics.HelperClasses;
    using Lanrovel.EASYPCDiagnostics.Properties;

    /// <summary>
    /// Shows the last log files
    /// </summary>
    public class LogFilesControl : UserControl
    {
        /// <summary>
        /// LogFilesSection holds the log file content
        /// </summary>
        private readonly LogfilesSection logFilesSection;

        /// <summary>
        /// Path of EasyStarter
        /// </summary>
        private const string EasyStarterPath = "EASY Starter";

        /// <summary>
        /// Path of EasyStarter setup
        /// </summary>
        private const string EasyStarterSetupPath = "EASY Starter Setup";

        /// <summary>
        /// Path of Engineer
        /// </summary>
        private const string EngineerPath = "Engineer";

        /// <summary>
        /// Path of OpcServerMyDocumentsPath
        /// </summary>
        private const string OpcServerMyDocumentsPath = @"OpcServer\MyDocuments";

        /// <summary>
        /// Path of OpcServerCommonDocumentsPath
        /// </summary>
        private const string OpcServerCommonDocumentsPath = @"OpcServer\CommonDocuments";

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Tab control holding one tab page per log file group
        /// </summary>
        private TabControl tabControlLogFiles;

        /// <summary>
        /// Initializes a new instance of the <see cref="LogFilesControl"/> class.
        /// Initializes a new instance of the LogFilesControl class
        /// </summary>
        public LogFilesControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LogFilesControl"/> class.
        /// </summary>
        /// <param name="logFilesSection">Holds logFilesSection content</param>
        public LogFilesControl(LogfilesSection logFilesSection)
            : this()
        {
            // The parameterless constructor leaves this null, and the Load handler then adds no
            // tabs.
            this.logFilesSection = logFilesSection;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Load event of LogfilesControl
        /// Reads all the log files
        /// </summary>
        /// <param name="sender">Holds the sender information</param>
        /// <param name="e">Holds the event information</param>
        private void LogfilesControl_Load(object sender, EventArgs e)
        {
            if (this.logFilesSection == null)
            {
                return;
            }

            // There is one tab per group name, in the order Folders returns them. An exception in
            // one group is logged, and the next group still gets its tab.
            foreach (var logFileGroup in this.logFilesSection.Folders)
            {
                try
                {
                    var tabName = RetrieveTabPageName(logFileGroup);
                    var tabPageControl = new TabPage { Text = tabName };
                    var logfilesGroupControl = new LogfilesGroupControl { Dock = DockStyle.Fill };
                    tabPageControl.Controls.Add(logfilesGroupControl);
                    // The tab is added before its files. A group that fails part-way still shows a
                    // tab holding the files added so far.
                    this.tabControlLogFiles.TabPages.Add(tabPageControl);

                    // The files come from the diagnostics report, not from disk.
                    foreach (var logFile in this.logFilesSection.GetAllLogFile(logFileGroup))
                    {
                        if (logFile != null && logFile.Exists)
                        {
                            // Opening and closing at once only checks that the file can be read;
                            // the group control reads the text later. An exception here skips the
                            // rest of this group, including UpdateContent.
                            using (var stream = logFile.OpenRead(FileShare.Read))
                            {
                                if (stream != null)
                                {
                                    stream.Close();
                                    logfilesGroupControl.AddLogText(logFile.Name, logFile);
                                }
                            }
                        }
                    }

                    // This fills the text box once, after all files are added. The group control
                    // starts in show-all mode.
                    logfilesGroupControl.UpdateContent();
                }
                catch (Exception ex)
                {
                    EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
                }
            }
        }

        /// <summary>
        /// This static method retrieves the name of the tabpage using the logfile group
        /// </summary>
        /// <param name="logFileGroup">Holds logfile group name</param>
        /// <returns>Returns tab pages name</returns>
        private static string RetrieveTabPageName(string logFileGroup)
        {
            // A null or empty group name gives an empty tab text.
            string tabName = string.Empty;
            try
            {
                // Contains is a case-sensitive ordinal match against the group names used in
                // LogfilesSection. Setup must be tested before Starter, because "EASY Starter
                // Setup log files" also contains "EASY Starter".
                if (!string.IsNullOrEmpty(logFileGroup))
                {
                    if (logFileGroup.Contains(EasyStarterSetupPath))
                    {
                        tabName = Resources.EasyStarterSetupTabPage;
                    }
                    else if (logFileGroup.Contains(EasyStarterPath))
                    {
                        tabName = Resources.EasyStarterTabPage;
                    }
                    else if (logFileGroup.Contains(EngineerPath))
                    {
                        tabName = Resources.EngineerTabPage;
                    }
                    else if (logFileGroup.Contains(OpcServerMyDocumentsPath))
                    {
                        tabName = Resources.OpcServerMyDocument;
                    }
                    else if (logFileGroup.Contains(OpcServerCommonDocumentsPath))
                    {
                        tabName = Resources.OpcServerCommonDocument;
                    }
                    else
                    {
                        // Groups that match nothing, e.g. "PLC Designer" or "SOLTANO log files", use
                        // the group name itself as the tab text.
                        tabName = logFileGroup;
                    }
                }

                return tabName;
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
                return tabName;
            }
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(LogFilesControl));
            this.tabControlLogFiles = new TabControl();
            this.SuspendLayout();

            // tabControlLogFiles
            resources.ApplyResources(this.tabControlLogFiles, "tabControlLogFiles");
            this.tabControlLogFiles.Name = "tabControlLogFiles";
            this.tabControlLogFiles.SelectedIndex = 0;

            // LogFilesControl
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.tabControlLogFiles);
            this.Name = "LogFilesControl";
            this.Load += new EventHandler(this.LogfilesControl_Load);
            this.ResumeLayout(false);
        }
    }
}
