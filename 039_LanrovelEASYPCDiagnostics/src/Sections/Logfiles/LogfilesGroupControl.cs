namespace Lanrovel.EASYPCDiagnostics.Sections.Logfiles
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Windows.Forms;

    using Lanrovel.EASYPCDiagnostics.HelperClasses;

    using Xceed.FileSystem;

    /// <summary>
    /// This control contains the UI for a group of log file.
    /// </summary>
    public class LogfilesGroupControl : UserControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Splits the log text from the log file list
        /// </summary>
        private SplitContainer splitContainer1;

        /// <summary>
        /// List of the log file names
        /// </summary>
        private ListBox listBoxLogfiles;

        /// <summary>
        /// Shows only the selected log file
        /// </summary>
        private RadioButton radioButtonShowLogfile;

        /// <summary>
        /// Shows all log files
        /// </summary>
        private RadioButton radioButtonShowAll;

        /// <summary>
        /// Shows the log file content
        /// </summary>
        private CustomRichtextBox richTextBoxLogfile;

        /// <summary>
        /// logfile name and content
        /// where the key is the logfile name and the value the content
        /// </summary>
        private readonly Dictionary<string, AbstractFile> logfiles = new Dictionary<string, AbstractFile>();

        /// <summary>
        /// Initializes a new instance of the <see cref="LogfilesGroupControl"/> class.
        /// Initializes a new instance of the LogfilesGroupControl class
        /// </summary>
        public LogfilesGroupControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Method for adding a log file
        /// Update list box and rich text box on
        /// adding new log file
        /// </summary>
        /// <param name="fileName">Holds  logfile name</param>
        /// <param name="content">Holds logfile content</param>
        public void AddLogText(string fileName, AbstractFile content)
        {
            // Entries are keyed by file name only. A second file with the same name in the group
            // is ignored and the first is kept. The list box gets exactly the dictionary's keys,
            // so selection lookups find them.
            if (!this.logfiles.ContainsKey(fileName))
            {
                this.logfiles.Add(fileName, content);
                this.listBoxLogfiles.Items.Add(fileName);
            }
        }

        /// <summary>
        /// This method updates the content of logfiles
        /// </summary>
        public void UpdateContent()
        {
            try
            {
                // The box is cleared before each rebuild. In single-file mode with no selection it
                // stays empty.
                this.richTextBoxLogfile.Text = string.Empty;

                if (this.radioButtonShowAll.Checked)
                {
                    // Show-all is the initial mode. Every rebuild reads each file again, and each
                    // file follows a banner line with its name.
                    foreach (var kvp in this.logfiles)
                    {
                        this.richTextBoxLogfile.AppendText("\n*************" + kvp.Key + "****************\n");
                        this.richTextBoxLogfile.AppendText(this.readFile(kvp.Value));
                    }
                }
                else if (this.listBoxLogfiles.SelectedItem != null)
                {
                    var logfileName = this.listBoxLogfiles.SelectedItem.ToString();
                    if (this.logfiles.ContainsKey(logfileName))
                    {
                        this.richTextBoxLogfile.AppendText(this.readFile(this.logfiles[logfileName]));
                    }
                }  
            }
            catch (Exception ex)
            {
                // A read failure stops the rebuild, and the text already appended stays shown.
                EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
            }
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
        /// This method is used for file reading
        /// </summary>
        /// <param name="file">
        /// Holds content of the file
        /// </param>
        /// <returns>
        /// Holds file string
        /// </returns>
        private string readFile(AbstractFile file)
        {
            // This returns an empty string when OpenRead gives no stream. StreamReader detects the
            // encoding from a byte order mark and otherwise reads UTF-8.
            using (var stream = file.OpenRead(FileShare.Read))
            {
                if (stream != null)
                {
                   using (var streamReader = new StreamReader(stream))
                   {
                        var fileString = streamReader.ReadToEnd();
                        streamReader.Close();
                        stream.Close();
                        return fileString;
                   }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Show selected log file
        /// Event OnClick for ListBox
        /// </summary>
        /// <param name="sender">Holds the sender information</param>
        /// <param name="e">Holds the event information</param>
        private void listBoxLogfiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Selecting a file switches to single-file mode. The explicit refresh covers the case
            // where that button was already checked and CheckedChanged does not fire.
            this.radioButtonShowLogfile.Checked = true;
            this.UpdateContent();
        }

        /// <summary>
        /// Show selected log file
        /// Event OnCheckedChanged for RadioButton
        /// </summary>
        /// <param name="sender">Holds the sender information</param>
        /// <param name="e">Holds the event information</param>
        private void radioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Both radio handlers fire on a switch, once for the unchecked button and once for the
            // checked one. Each refreshes only when its own button is checked, so a switch
            // rebuilds once.
            if (this.radioButtonShowLogfile.Checked)
            {
                this.UpdateContent();
            }
        }

        /// <summary>
        /// OnCheckedChanged Event handling for RadioButtonShowAll
        /// </summary>
        /// <param name="sender">Holds the sender information</param>
        /// <param name="e">Holds the event information</param>
        private void radioButtonShowAll_CheckedChanged(object sender, EventArgs e)
        {
            if (this.radioButtonShowAll.Checked)
            {
                this.UpdateContent();
            }
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(LogfilesGroupControl));
            this.splitContainer1 = new SplitContainer();
            this.richTextBoxLogfile = new CustomRichtextBox();
            this.listBoxLogfiles = new ListBox();
            this.radioButtonShowLogfile = new RadioButton();
            this.radioButtonShowAll = new RadioButton();
            ((ISupportInitialize)this.splitContainer1).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();

            // splitContainer1
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.richTextBoxLogfile);
            this.splitContainer1.Panel2.Controls.Add(this.listBoxLogfiles);
            this.splitContainer1.Panel2.Controls.Add(this.radioButtonShowLogfile);
            this.splitContainer1.Panel2.Controls.Add(this.radioButtonShowAll);

            // richTextBoxLogfile
            resources.ApplyResources(this.richTextBoxLogfile, "richTextBoxLogfile");
            this.richTextBoxLogfile.Name = "richTextBoxLogfile";
            this.richTextBoxLogfile.ReadOnly = true;

            // listBoxLogfiles
            resources.ApplyResources(this.listBoxLogfiles, "listBoxLogfiles");
            this.listBoxLogfiles.FormattingEnabled = true;
            this.listBoxLogfiles.Name = "listBoxLogfiles";
            this.listBoxLogfiles.SelectedIndexChanged += new EventHandler(this.listBoxLogfiles_SelectedIndexChanged);

            // radioButtonShowLogfile
            resources.ApplyResources(this.radioButtonShowLogfile, "radioButtonShowLogfile");
            this.radioButtonShowLogfile.Name = "radioButtonShowLogfile";
            this.radioButtonShowLogfile.TabStop = true;
            this.radioButtonShowLogfile.UseVisualStyleBackColor = true;
            this.radioButtonShowLogfile.CheckedChanged += new EventHandler(this.radioButton_CheckedChanged);

            // radioButtonShowAll
            resources.ApplyResources(this.radioButtonShowAll, "radioButtonShowAll");
            this.radioButtonShowAll.Checked = true;
            this.radioButtonShowAll.Name = "radioButtonShowAll";
            this.radioButtonShowAll.TabStop = true;
            this.radioButtonShowAll.UseVisualStyleBackColor = true;
            this.radioButtonShowAll.CheckedChanged += new EventHandler(this.radioButtonShowAll_CheckedChanged);

            // LogfilesGroupControl
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.splitContainer1);
            this.Name = "LogfilesGroupControl";
            resources.ApplyResources(this, "$this");
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((ISupportInitialize)this.splitContainer1).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
