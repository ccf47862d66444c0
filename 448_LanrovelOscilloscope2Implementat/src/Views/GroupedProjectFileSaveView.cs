/*
 * Shows a save dialog page that lists the files of the oscillogram group stored in the current
 * project and lets the user choose a name to save under, either by typing it or by picking an
 * existing entry. RefreshView fills the list from the project storage adapter, reading each file's
 * XML to find a recording or upload time and falling back to the storage time stamp. Every change
 * to the name box runs ValidateFilename, which colors the box, enables the external-save button
 * and tells the hosting ParentDialog whether it may commit. The list rows carry their
 * IGroupedFileInfo in Tag, which SelectedFileInfo, the delete button and the double-click handler
 * read back. CreateMemento and SetMemento carry the control size and column layout from one
 * instance to the next.
 */
#region ***** using *****

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;

#endregion ***** using *****

namespace Lanrovel.Oscilloscope2.Implementations.View.Views
{
    /// <summary>
    /// Popup dialog view for choosing a project file name to save to; it must be hosted by a dialog
    /// that assigns ParentDialog before the user can commit.
    /// </summary>
    public class GroupedProjectFileSaveView : UserControl, IGroupedProjectFileSaveView
    {
        #region Constructor

        /// <summary>
        /// Throws for a null tool base, then builds the controls and fills the list at once, so the
        /// list reflects the project contents at creation time.
        /// </summary>
        public GroupedProjectFileSaveView(IToolBase toolBase)
        {
            if (toolBase == null)
                throw new ArgumentNullException("toolBase");

            _toolBase = toolBase;
            // The "as" cast yields null when the frame adapter does not support grouped project
            // storage; RefreshView then leaves the list empty.
            _projectFrame = _toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter() as IGroupedProjectFileStorageFrameAdapter;
            IsExternalFileSaveSelected = false;

            InitializeComponent();
            RefreshView();
            // Nothing is selected right after filling the list, so this starts the delete button
            // disabled.
            DeleteFileButton.Enabled = FilesListView.SelectedItems.Count > 0;
        }

        #endregion Constructor

        #region IGroupedProjectFileSelectionView-Implementierung

        /// <summary>
        /// Referenz zum ToolBase-Objekt
        /// </summary>
        public IToolBase ToolBase
        {
            get { return _toolBase; }
        }

        /// <summary>
        /// Referenz zum Presenter-Objekt
        /// </summary>
        public IPresenter Presenter { get; set;}

        /// <summary>
        /// Gibt an, ob die Ansicht schreibgeschützt ist
        /// </summary>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Zeigt die Daten neu an.
        /// </summary>
        public void RefreshView()
        {
            // Clearing first lets RefreshView be called repeatedly without duplicating rows, and
            // leaves an empty list on the early returns below.
            FilesListView.Items.Clear();

            // in Design-Time gibt es kein ToolBase-Objekt
            if (_toolBase == null)
                return;

            if (_projectFrame == null)
                return;

            // Regional culture of the frame environment; every time stamp shown in the list is
            // formatted with it.
            CultureInfo cultureInfo = ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().RegionalCulture;

            foreach (IGroupedFileInfo groupedFileInfo in
                _projectFrame.GetFileInfoFromProject(_toolBase, _toolBase.DeviceFacade.OscillogramGroupName))
            {
                // The file holding the oscilloscope's last settings lives in the same group but is
                // never listed, so it cannot be picked or deleted here.
                if (groupedFileInfo.FileName == _toolBase.DeviceFacade.OscilloscopeLastSettingsFileName)
                    continue;

                ListViewItem item = new ListViewItem(groupedFileInfo.FileName);
                // Default time stamp is the one the project storage reports; it is replaced only
                // when the file's own XML yields a parsable date.
                var timeStamp = groupedFileInfo.TimeStamp.ToString(cultureInfo);
                try
                {
                    // The whole file is loaded into memory and parsed as XML; a file that is not
                    // well-formed XML throws here and keeps the default time stamp.
                    byte[] oscillogramArray = _projectFrame.GetFileFromProject(_toolBase, groupedFileInfo);

                    var xmlDocument = new XmlDocument();
                    xmlDocument.Load(new MemoryStream(oscillogramArray));

                    // Upload-Time aus der Datei holen
                    string uploadDateTime = string.Empty;
                    // Vom Upoad, alt Sirius? Endung .gco
                    XmlNode selectNode = xmlDocument.SelectSingleNode("/Oscillogram/UploadDateTime");
                    // Three XML layouts are probed in turn, and the first one that gives a
                    // non-empty text wins.
                    if (selectNode != null)
                        uploadDateTime = selectNode.InnerText;

                    // Only reached when the first path is missing or empty, so a file with a
                    // non-empty UploadDateTime never looks at RecordingDateTime.
                    if (string.IsNullOrEmpty(uploadDateTime))
                    {
                        // Vom Download, neu GDC 2: Endung .gdo
                        selectNode = xmlDocument.SelectSingleNode("/GDO/RecordingDateTime");
                        if (selectNode != null)
                            uploadDateTime = selectNode.InnerText;
                    }

                    // If none of the three paths gives text, uploadDateTime stays empty, no
                    // parsing happens and the storage time stamp is shown.
                    if (string.IsNullOrEmpty(uploadDateTime))
                    {
                        // Vom Download, neu GDC 2: Endung .gdt
                        selectNode = xmlDocument.SelectSingleNode("/Trend/RecordingDateTime");
                        if (selectNode != null)
                            uploadDateTime = selectNode.InnerText;
                    }

                    // Nach < GDC 2 kein Zeitstempel vorhanden und somit nicht geparst.

                    // Invariant codierter String nach CultureInfo parsen
                    if (!string.IsNullOrEmpty(uploadDateTime))
                        timeStamp = DateTime.Parse(uploadDateTime, CultureInfo.InvariantCulture).ToString(cultureInfo);
                }
                catch (Exception exception)
                {
                    // Reading and parsing failures, including a date text that DateTime.Parse
                    // rejects under the invariant culture, are reported without interrupting the
                    // loop, and the row is still added with the default time stamp.
                    ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError(exception.Message, exception);
                }
                item.SubItems.Add(timeStamp);
                // The file info kept in Tag is what SelectedFileInfo later returns for the
                // selected row.
                item.Tag = groupedFileInfo;

                FilesListView.Items.Add(item);
            }
        }
        #endregion ExtendedConfigurationSelectionView-Implementierung

        #region IViewContainerPopupDialogView-Implementierung

        /// <summary>
        /// Bezug zum Schalter-Container-Objekt
        /// </summary>
        public IViewContainerPopupDialog ParentDialog { get; set; }

        /// <summary>
        /// Gibt <c>True</c> zurück, wenn die View neu geladen werden kann.
        /// </summary>
        public bool IsReloadable
        {
            get { return (false); }
        }

        /// <summary>
        /// View neu laden.
        /// </summary>
        public void Reload()
        {
        }

        /// <summary>
        /// Setzt den Standard-Eingabefokus
        /// </summary>
        public void SetDefaultFocus()
        {
        }

        /// <summary>
        /// wird aufgerufen beim Schließen des Dialogboxcontainers
        /// </summary>
        public void Close()
        {

        }

        /// <summary>
        /// Text of the name box; reading returns whatever is typed, even when it failed validation.
        /// </summary>
        public string FileName
        {
            set
            {
                FilenameTextBox.Text = value;
                // Validation is called directly because assigning the same text again does not
                // raise TextChanged, so the red color and button state would not be refreshed
                // otherwise.
                ValidateFilename();
            }
            get { return FilenameTextBox.Text; }
        }

        /// <summary>
        /// Set only by the external-save button and cleared again by any invalid name, so the
        /// caller can tell after commit which way the user chose to save.
        /// </summary>
        public bool IsExternalFileSaveSelected { get; private set; }

        #endregion IViewContainerPopupDialogView-Implementierung 

        #region Helper

        /// <summary>
        /// Check the filename on valid chars
        /// </summary>
        private static bool IsValidFileName(string expression, bool platformIndependent)
        {
            // These three characters are rejected before the pattern check regardless of which
            // pattern is chosen.
            if (expression.Contains("#"))
                return false;
            if (expression.Contains(">"))
                return false;
            if (expression.Contains("<"))
                return false;

            // This view always passes false, so only the second pattern is used; it needs at least
            // one character, so an empty name fails, and it rejects names such as CON or CON.txt
            // as well as names starting with a dot.
            string sPattern = (platformIndependent) ? @"^(([a-zA-Z]:|\\)\\)?(((\.)|(\.\.)|([^\\/:\*\?""\|<>\. ](([^\\/:\*\?""\|<>\. ])|([^\\/:\*\?""\|<>]*[^\\/:\*\?""\|<>\. ]))?))\\)*[^\\/:\*\?""\|<>\. ](([^\\/:\*\?""\|<>\. ])|([^\\/:\*\?""\|<>]*[^\\/:\*\?""\|<>\. ]))?$" : @"^(?!^(PRN|AUX|CLOCK\$|NUL|CON|COM\d|LPT\d|\..*)(\..+)?$)[^\x00-\x1f\\?*:\"";|/]+$";

            // CultureInvariant keeps the character classes from depending on the current thread
            // culture.
            return Regex.IsMatch(expression, sPattern, RegexOptions.CultureInvariant);
        }

        private void ValidateFilename()
        {
            // Runs on every text change and on each FileName assignment, keeping box color,
            // external-save button and commit permission in step with the current text.
            if (!IsValidFileName(FilenameTextBox.Text, false))
            {
                FilenameTextBox.BackColor = System.Drawing.Color.Red;
                SaveExternalFileButton.Enabled = false;
                // An invalid name also clears an earlier external-save choice, so a stale true
                // cannot survive a later edit.
                IsExternalFileSaveSelected = false;
                // ParentDialog is null until the host assigns it, so validation can run before
                // that without failing.
                if (ParentDialog != null)
                    ParentDialog.IsCommitAllowed = false;
            }
            else
            {
                FilenameTextBox.BackColor = System.Drawing.SystemColors.Window;
                SaveExternalFileButton.Enabled = true;
                if (ParentDialog != null)
                    ParentDialog.IsCommitAllowed = true;
            }
        }

        private IGroupedFileInfo SelectedFileInfo
        {
            get
            {
                // MultiSelect is off, so at most one row is selected and index 0 is the only
                // candidate; rows without an IGroupedFileInfo tag also give null.
                return (FilesListView.SelectedItems.Count > 0) ? (FilesListView.SelectedItems[0].Tag as IGroupedFileInfo) : null;
            }
        }
        #endregion Helper

        #region Implementierung der IMementoView-Schnittstelle

        /// <summary>
        /// Holds only layout values: control size plus display order and width of the two list
        /// columns.
        /// </summary>
        private sealed class GroupedProjectFileSaveViewMemento
        {
            internal int ViewHeight;
            internal int ViewWidth;

            internal int NameColumnDisplayIndex;
            internal int NameColumnWidth;

            internal int TimeStampColumnDisplayIndex;
            internal int TimeStampColumnWidth;
        }

        /// <summary>
        /// Speichert den Zustand der View und deren Daten im Memento.
        /// </summary>
        /// <returns>Das zur View gehörende Memento-Objekt</returns>
        public object CreateMemento()
        {
            GroupedProjectFileSaveViewMemento memento = null;
            try
            {
                // Reads the current size and column layout into a new memento.
                memento = new GroupedProjectFileSaveViewMemento
                {
                    ViewWidth = Width,
                    ViewHeight = Height,

                    NameColumnWidth = NameColumnHeader.Width,
                    NameColumnDisplayIndex = NameColumnHeader.DisplayIndex,

                    TimeStampColumnWidth = TimeStampColumnHeader.Width,
                    TimeStampColumnDisplayIndex = TimeStampColumnHeader.DisplayIndex,
                };
            }
            catch (Exception exception)
            {
                // A failure is only written to debug output, and null is returned so the caller
                // gets no memento instead of an exception.
                Debug.WriteLine(exception.Message);
                memento = null;
                // ignore Exception
            }
            return memento;
        }

        /// <summary>
        /// Stellt den Zustand der View und deren Daten anhand des Memento-Objekts wieder her.
        /// </summary>
        /// <param name="memento">Das Memento-Objekt, das den Zustand der View repräsentiert.</param>
        public void SetMemento(object memento)
        {
            GroupedProjectFileSaveViewMemento projectMemento = memento as GroupedProjectFileSaveViewMemento;
            // Null or a memento from another view type is ignored, leaving the current layout
            // unchanged.
            if (projectMemento == null)
                return;

            Width = projectMemento.ViewWidth;
            Height = projectMemento.ViewHeight;

            // Display index is restored before width for each column.
            NameColumnHeader.DisplayIndex = projectMemento.NameColumnDisplayIndex;
            NameColumnHeader.Width = projectMemento.NameColumnWidth;

            TimeStampColumnHeader.DisplayIndex = projectMemento.TimeStampColumnDisplayIndex;
            TimeStampColumnHeader.Width = projectMemento.TimeStampColumnWidth;

        }

        #endregion Implementierung der IMementoView-Schnittstelle

        #region Event handling

        /// <summary>
        /// Double-clicking a row takes over its name, which also validates it, and commits the
        /// dialog straight away.
        /// </summary>
        private void FilesListView_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            IGroupedFileInfo fileInfo = SelectedFileInfo;
            if (fileInfo == null)
                return;

            FileName = fileInfo.FileName;

            ParentDialog.Commit();
        }

        private void DeleteFileButton_Click(object sender, EventArgs e)
        {
            IGroupedFileInfo fileInfo = SelectedFileInfo;
            if (fileInfo == null)
                return;

            // Asks for confirmation in a separate popup dialog; nothing is deleted unless that
            // dialog is committed.
            IViewContainerPopupDialog requestDialog = _toolBase.ViewFactory.CreatePopupDialog<IViewContainerPopupDialog>(_toolBase);
            ISimpleRequestView simpleRequestView = _toolBase.ViewFactory.CreateView<ISimpleRequestView>(_toolBase);
            simpleRequestView.RequestText = ViewResources.RequestDeleteProjectFile;

            requestDialog.View = simpleRequestView;
            requestDialog.ShowPopupDialog();
            if (!requestDialog.IsCommitted)
                return;

            // Deletes in the project storage and removes only the selected row; the list is not
            // reloaded from the project.
            _projectFrame.DeleteFileFromProject(_toolBase, fileInfo);
            ListViewItem lvi = FilesListView.SelectedItems[0];
            FilesListView.Items.Remove(lvi);
        }

        private void FilesListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The delete button follows the selection; when the selection becomes empty the name
            // box keeps its last text.
            DeleteFileButton.Enabled = FilesListView.SelectedItems.Count > 0;

            IGroupedFileInfo fileInfo = SelectedFileInfo;
            if (fileInfo == null)
                return;

            // Picking a row copies its name into the box, which runs validation through the
            // FileName setter.
            FileName = fileInfo.FileName;
        }

        private void SaveExternalFileButton_Click(object sender, EventArgs e)
        {
            // The flag is set before committing so the caller sees it when it handles the commit.
            IsExternalFileSaveSelected = true;
            ParentDialog.Commit();
        }

        private void FilenameTextBox_TextChanged(object sender, EventArgs e)
        {
            ValidateFilename();
        }

        /// <summary>
        /// Passes straight through to the check box; the view itself never reads the value.
        /// </summary>
        public bool SaveAsExternalFileUntilRestart
        {
            get
            {
                return SaveAlwaysAsExternalFileCheckBox.Checked;
            }
            set
            {
                SaveAlwaysAsExternalFileCheckBox.Checked = value;
            }
        }

        #endregion

        #region Implementierung der IDisposable-Schnittstelle

        /// <summary>
        /// Sämtliche von der View belegten Ressourcen freigeben.
        /// </summary>
        public void CleanUp()
        {
        }

        #endregion Implementierung der IDisposable-Schnittstelle

        #region Windows-Forms-Generated

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes only the designer component container; the tool base and storage adapter
            // are left untouched.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(GroupedProjectFileSaveView));
            this.MainPanel = new System.Windows.Forms.Panel();
            this.SaveExternalFileButton = new System.Windows.Forms.Button();
            this.FilenameTextBox = new System.Windows.Forms.TextBox();
            this.DeleteFileButton = new System.Windows.Forms.Button();
            this.FilesListView = new System.Windows.Forms.ListView();
            this.NameColumnHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.TimeStampColumnHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.label1 = new System.Windows.Forms.Label();
            this.SaveAlwaysAsExternalFileCheckBox = new System.Windows.Forms.CheckBox();
            this.MainPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainPanel
            // 
            resources.ApplyResources(this.MainPanel, "MainPanel");
            this.MainPanel.Controls.Add(this.SaveAlwaysAsExternalFileCheckBox);
            this.MainPanel.Controls.Add(this.SaveExternalFileButton);
            this.MainPanel.Controls.Add(this.FilenameTextBox);
            this.MainPanel.Controls.Add(this.DeleteFileButton);
            this.MainPanel.Controls.Add(this.FilesListView);
            this.MainPanel.Controls.Add(this.label1);
            this.MainPanel.Name = "MainPanel";
            // 
            // SaveExternalFileButton
            // 
            resources.ApplyResources(this.SaveExternalFileButton, "SaveExternalFileButton");
            this.SaveExternalFileButton.Name = "SaveExternalFileButton";
            this.SaveExternalFileButton.UseVisualStyleBackColor = true;
            this.SaveExternalFileButton.Click += new System.EventHandler(this.SaveExternalFileButton_Click);
            // 
            // FilenameTextBox
            // 
            resources.ApplyResources(this.FilenameTextBox, "FilenameTextBox");
            this.FilenameTextBox.Name = "FilenameTextBox";
            this.FilenameTextBox.TextChanged += new System.EventHandler(this.FilenameTextBox_TextChanged);
            // 
            // DeleteFileButton
            // 
            resources.ApplyResources(this.DeleteFileButton, "DeleteFileButton");
            this.DeleteFileButton.Name = "DeleteFileButton";
            this.DeleteFileButton.UseVisualStyleBackColor = true;
            this.DeleteFileButton.Click += new System.EventHandler(this.DeleteFileButton_Click);
            // 
            // FilesListView
            // 
            resources.ApplyResources(this.FilesListView, "FilesListView");
            this.FilesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.NameColumnHeader,
            this.TimeStampColumnHeader});
            this.FilesListView.FullRowSelect = true;
            this.FilesListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.FilesListView.MultiSelect = false;
            this.FilesListView.Name = "FilesListView";
            this.FilesListView.UseCompatibleStateImageBehavior = false;
            this.FilesListView.View = System.Windows.Forms.View.Details;
            this.FilesListView.SelectedIndexChanged += new System.EventHandler(this.FilesListView_SelectedIndexChanged);
            this.FilesListView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.FilesListView_MouseDoubleClick);
            // 
            // NameColumnHeader
            // 
            resources.ApplyResources(this.NameColumnHeader, "NameColumnHeader");
            // 
            // TimeStampColumnHeader
            // 
            resources.ApplyResources(this.TimeStampColumnHeader, "TimeStampColumnHeader");
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // SaveAlwaysAsExternalFileCheckBox
            // 
            resources.ApplyResources(this.SaveAlwaysAsExternalFileCheckBox, "SaveAlwaysAsExternalFileCheckBox");
            this.SaveAlwaysAsExternalFileCheckBox.Name = "SaveAlwaysAsExternalFileCheckBox";
            this.SaveAlwaysAsExternalFileCheckBox.UseVisualStyleBackColor = true;
            // 
            // GroupedProjectFileSaveView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.MainPanel);
            this.Name = "GroupedProjectFileSaveView";
            resources.ApplyResources(this, "$this");
            this.MainPanel.ResumeLayout(false);
            this.MainPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel MainPanel;
        private readonly IToolBase _toolBase;
        private readonly IGroupedProjectFileStorageFrameAdapter _projectFrame;

        #endregion Windows-Forms-Generated

        #region IView
        /// <summary>
        /// Explicit interface members return the control's own size, so the popup host can size
        /// itself from it.
        /// </summary>
        int IPopupDialogView.Width { get { return Width; } }
        int IPopupDialogView.Height { get { return Height; } }

        private System.Windows.Forms.Button DeleteFileButton;
        private System.Windows.Forms.ListView FilesListView;
        private System.Windows.Forms.ColumnHeader NameColumnHeader;
        private System.Windows.Forms.ColumnHeader TimeStampColumnHeader;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox FilenameTextBox;
        private System.Windows.Forms.Button SaveExternalFileButton;
        private System.Windows.Forms.CheckBox SaveAlwaysAsExternalFileCheckBox;
        #endregion IView
    }
}
